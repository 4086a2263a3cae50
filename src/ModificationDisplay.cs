/*
 * Renders one upgrade in the upgrade list and handles its buy, install and uninstall buttons.
 * SetData is the list entry point and forwards Modification objects to SetModification.
 * SetModification reads the current vehicle in GameState to fill the name, prices, icon tint, stat
 * bars and visible purchase controls. The action handlers change the vehicle's modifications, call
 * SetModification again and ask UpgradeListHandler to refilter, so the row and list show the new
 * state. SetModification must run before any handler, because the handlers read the stored
 * modification.
 */
using UnityEngine;

public class ModificationDisplay : MonoBehaviour, IListItem
{

    public UILabel name;
    public UILabel cashCost;
    public UILabel goldCost;
    public UITexture texture;
    public UISlider power;
    public UISlider newPower;
    public UILabel powerAddition;
    public UISlider grip;
    public UISlider newGrip;
    public UILabel gripAddition;
    public UISlider weight;
    public UISlider newWeight;
    public UILabel weightRemoval;
    public UISlider strength;
    public UISlider newStrength;
    public UILabel strengthAddition;
    public GameObject installedLabel;
    public GameObject buyNowButton;
    public GameObject installNowButton;
    public GameObject goldCoins;
    public GameObject orLabel;
    public GameObject addGold;
    public GameObject membersOnly;
    public GameObject goldOnly;
    public UITexture overlay;

    public Modification modification;

    public void Start() {
    }

    /// <summary>
    /// This is for the list logic that runs to start and manage the list this item is apart of
    /// </summary>
    /// <param name="dataObject">
    /// Just a generic object, on this so far, this should just derived from the model that both this item wants to export for presentation 
    /// as well as what the list wants to use for tracking the items.  
    /// </param>
    public void SetData (object dataObject) {
        // Other data types are ignored and leave the row unchanged.
        if (dataObject is Modification) {
            SetModification((Modification)dataObject);
        }
    }

    public void IsActive () {
    }

    
    /// <summary>
    /// Sets the bars, labels and toggles anew on each call, which is why the handlers reuse it to
    /// redraw the row after each action.
    /// </summary>
    public void SetModification(Modification modification) {
        
        powerAddition.gameObject.SetActive(false);
        bool eliminatedByGroup = false;
        // An item counts as installed only if the vehicle owns it; otherwise isInstalled is false.
        bool existsInGarage = GameState.CurrentVehicle.HasModification(modification.id);
        bool isInstalled = existsInGarage ? GameState.CurrentVehicle.HasModificationInstalled(modification.id) : false;
        name.text = modification.name;
        // Both shown prices start from the member-discounted cost, and the gold price is converted
        // from that discounted cash price.
        int memberPrice = Utility.MemberDiscount(modification.cost);
        cashCost.text = memberPrice.ToString("$0,0");
        goldCost.text = Utility.CashCostToGoldCost(memberPrice).ToString();
        membersOnly.SetActive(false);
        goldOnly.SetActive(false);

        // Looks for an installed modification in the same group; if several match, the last in the
        // vehicle's list wins. Group NONE never matches.
        Modification groupModification = null;
        for (int i = 0; i < GameState.CurrentVehicle.modifications.Length; i++) {
            if (GameState.CurrentVehicle.modificationStatus[i] == ModificationStatus.INSTALLED && Modification.Modifications[GameState.CurrentVehicle.modifications[i]].group == modification.group && modification.group != ModificationGroup.NONE) {
                groupModification = Modification.Modifications[GameState.CurrentVehicle.modifications[i]];
            }
        }

        // An installed group member with a higher id marks this one as superseded, so its stat
        // preview shows no gain.
        if (groupModification != null && groupModification.id > modification.id) {
            eliminatedByGroup = true;
        }

        // The icon is loaded from Resources by the path in modification.icon.
        texture.mainTexture = (Texture)Resources.Load(modification.icon);
        
        // The icon is tinted by the colour word before BEADLOCKS in the upper-cased name. Names
        // without such a word stay white.
        if (modification.name.ToUpper().Contains("ORANGE BEADLOCKS")) {
            texture.color = new Color(0.75f, 0.30f, 0.00f);
        } else if (modification.name.ToUpper().Contains("BLUE BEADLOCKS")) {
            texture.color = new Color(0.00f, 0.20f, 0.75f);
        } else if (modification.name.ToUpper().Contains("YELLOW BEADLOCKS")) {
            texture.color = new Color(1.00f, 1.00f, 0.00f);
        } else if (modification.name.ToUpper().Contains("RED BEADLOCKS")) {
            texture.color = new Color(0.50f, 0.00f, 0.00f);
        } else if (modification.name.ToUpper().Contains("WHITE BEADLOCKS")) {
            texture.color = new Color(1.00f, 1.00f, 1.00f);
        } else if (modification.name.ToUpper().Contains("BLACK BEADLOCKS")) {
            texture.color = new Color(0.20f, 0.20f, 0.20f);
        } else if (modification.name.ToUpper().Contains("GREEN BEADLOCKS")) {
            texture.color = new Color(0.0f, 0.5f, 0.00f);
        } else if (modification.name.ToUpper().Contains("GOLD BEADLOCKS")) {
            texture.color = new Color(0.95f, 0.66f, 0.0f);
        } else {
            texture.color = Color.white;
        }

        // Names containing " FRONTS" or " REARS" get a second texture: a copy of the icon, created
        // once and then reused, that shows WheelCenter on top at depth 2 and is tinted by the same
        // colour words. For other names any existing overlay is hidden.
        if (modification.name.ToUpper().Contains(" FRONTS") || modification.name.ToUpper().Contains(" REARS")) {
            if (overlay == null) {
                Debug.Log("CREATING OVERLAY");
                overlay = (UITexture)GameObject.Instantiate(texture);
            }
            overlay.mainTexture = (Texture)Resources.Load("WheelCenter");
            overlay.transform.parent = texture.transform.parent;
            overlay.gameObject.layer = texture.gameObject.layer;
            overlay.depth = 2;
            overlay.transform.position = texture.transform.position;
            overlay.transform.localScale = texture.transform.localScale;
            if (modification.name.ToUpper().Contains("ORANGE FRONTS") || modification.name.ToUpper().Contains("ORANGE REARS")) {
                overlay.color = new Color(0.75f, 0.30f, 0.00f);
            } else if (modification.name.ToUpper().Contains("BLUE FRONTS") || modification.name.ToUpper().Contains("BLUE REARS")) {
                overlay.color = new Color(0.00f, 0.20f, 0.75f);
            } else if (modification.name.ToUpper().Contains("YELLOW FRONTS") || modification.name.ToUpper().Contains("YELLOW REARS")) {
                overlay.color = new Color(1.00f, 1.00f, 0.00f);
            } else if (modification.name.ToUpper().Contains("RED FRONTS") || modification.name.ToUpper().Contains("RED REARS")) {
                overlay.color = new Color(0.50f, 0.00f, 0.00f);
            } else if (modification.name.ToUpper().Contains("WHITE FRONTS") || modification.name.ToUpper().Contains("WHITE REARS")) {
                overlay.color = new Color(1.00f, 1.00f, 1.00f);
            } else if (modification.name.ToUpper().Contains("BLACK FRONTS") || modification.name.ToUpper().Contains("BLACK REARS")) {
                overlay.color = new Color(0.20f, 0.20f, 0.20f);
            } else if (modification.name.ToUpper().Contains("GREEN FRONTS") || modification.name.ToUpper().Contains("GREEN REARS")) {
                overlay.color = new Color(0.0f, 0.5f, 0.00f);
            } else if (modification.name.ToUpper().Contains("GOLD FRONTS") || modification.name.ToUpper().Contains("GOLD REARS")) {
                overlay.color = new Color(0.95f, 0.66f, 0.0f);
            } else {
                overlay.color = Color.white;
            }
            overlay.gameObject.SetActive(true);
        } else {
            if (overlay != null)
                overlay.gameObject.SetActive(false);
        }
        
        // The current bars show the vehicle's totals as fractions of the GameState maxima.
        float shownPower = GameState.CurrentVehicle.TotalPower;
        float shownGrip = GameState.CurrentVehicle.TotalGrip;
        float shownWeight = GameState.CurrentVehicle.TotalWeight;
        float shownStrength = GameState.CurrentVehicle.TotalStrength;

        power.value = shownPower / GameState.MAX_POWER;
        grip.value = shownGrip / GameState.MAX_GRIP;
        weight.value = shownWeight / GameState.MAX_WEIGHT;
        strength.value = shownStrength / GameState.MAX_STRENGTH;

        // Installed or superseded items show no change: the new bars are zero, except weight,
        // which repeats the current bar, and every delta label reads 0%.
        if (isInstalled || eliminatedByGroup) {
            newPower.value = 0;
            newGrip.value = 0;
            newWeight.value = weight.value;
            newStrength.value = 0;
            powerAddition.text = "+0%";
            gripAddition.text = "+0%";
            weightRemoval.text = "-0%";
            strengthAddition.text = "+0%";

        } else {
            // When another group member is installed, the preview starts from totals that exclude
            // it, since buying this one calls UninstallGroup for the group.
            if (groupModification != null) {
                Debug.Log("Current grip: " + shownGrip);
                shownPower = GameState.CurrentVehicle.TotalPowerExcluded(groupModification.id);
                shownGrip = GameState.CurrentVehicle.TotalGripExcluded(groupModification.id);
                shownWeight = GameState.CurrentVehicle.TotalWeightExcluded(groupModification.id);
                shownStrength = GameState.CurrentVehicle.TotalStrengthExcluded(groupModification.id);
                Debug.Log("Current grip: " + shownGrip);
            }

            // Stats are percentages of the base. With power 200, a +10 modification and MAX_POWER
            // 400, the bar becomes 220 / 400 = 0.55. Weight subtracts instead, so it is shown as a
            // reduction.
            newPower.value = (shownPower + shownPower * (modification.power / 100f)) / GameState.MAX_POWER;
            newGrip.value = (shownGrip + shownGrip * (modification.grip / 100f)) / GameState.MAX_GRIP;
            newWeight.value = (shownWeight - shownWeight * (modification.weight / 100f)) / GameState.MAX_WEIGHT;
            newStrength.value = (shownStrength + shownStrength * (modification.strength / 100f)) / GameState.MAX_STRENGTH;

            // The labels round the modification's percentages to whole numbers.
            powerAddition.text = "+" + Mathf.RoundToInt(modification.power) + "%"; ;
            gripAddition.text = "+" + Mathf.RoundToInt(modification.grip) + "%";
            weightRemoval.text = "-" + Mathf.RoundToInt(modification.weight) + "%";
            strengthAddition.text = "+" + Mathf.RoundToInt(modification.strength) + "%";
        }

        // Owned items hide all price controls. They show Install Now if not installed, or the
        // Installed label if installed.
        if (GameState.CurrentVehicle != null && existsInGarage) {
            cashCost.gameObject.SetActive(false);
            goldCost.gameObject.SetActive(false);
            goldCoins.SetActive(false);
            orLabel.SetActive(false);
            addGold.SetActive(false);
            membersOnly.SetActive(false);
            goldOnly.SetActive(false);
            if (isInstalled) {
                buyNowButton.SetActive(false);
                installNowButton.SetActive(false);
                installedLabel.SetActive(true);
            } else {
                buyNowButton.SetActive(false);
                installNowButton.SetActive(true);
                installedLabel.SetActive(false);
            }
        } else {
            cashCost.gameObject.SetActive(true);
            goldCost.gameObject.SetActive(true);
            goldCoins.SetActive(true);
            orLabel.SetActive(true);
            addGold.SetActive(true);
            buyNowButton.SetActive(true);
            installNowButton.SetActive(false);
            installedLabel.SetActive(false);
            // Gold-only items show the members-only and gold-only markers. On iOS the cash price
            // and the members notice are removed, and the marker text says gold is required.
            if (modification.goldOnly) {
                membersOnly.SetActive(true);
                goldOnly.SetActive(true);
                
                if (GameState.isIOS) {
                    cashCost.text = string.Empty;
                    membersOnly.SetActive(false);
                    orLabel.SetActive(false);
                    goldOnly.GetComponent<UILabel>().text = "This is a premium item - you must use gold to purchase!";
                    goldOnly.SetActive(true);
                }
            }
        }
        // Stored last, so the handlers act on whatever this row last displayed.
        this.modification = modification;
    }

    private void Update() {
    }

    public void OnBuyNow() {
        // Uses the same discounted price the row displays and passes the gold-only flag along.
        PurchaseStatus status = Purchase.Item(Utility.MemberDiscount(modification.cost), modification.goldOnly);
        if (status == PurchaseStatus.COMPLETE) {
            // On success, UninstallGroup runs for this group before the modification is added with
            // true. The row and list are then refreshed and a balance snapshot is sent to the
            // cloud.
            if (modification.group != ModificationGroup.NONE) {
                GameState.CurrentVehicle.UninstallGroup(modification.group);
            }
            if (GameState.CurrentVehicle != null) {
                GameState.CurrentVehicle.AddModification(modification.id, true);
            }
            SetModification(modification);
            UpgradeListHandler.Instance.ApplyFilter(modification.type, true, modification.subType);
            UIController.Instance.cloudManager.SubmitBalanceSnapshot();
        } else if (status == PurchaseStatus.INSUFFICIENT_FUNDS) {
            // Insufficient funds opens the gold purchase flow with the gold-only flag; any other
            // status does nothing.
            UIController.Instance.BuyGold(true, modification.goldOnly);
        }
    }

    public void OnBuyGold() {
        UIController.Instance.BuyGold();
    }

    public void OnInstallNow() {
        // Installing calls UninstallGroup for this modification's group before installing it.
        if (modification.group != ModificationGroup.NONE) {
            GameState.CurrentVehicle.UninstallGroup(modification.group);
        }
        if (GameState.CurrentVehicle != null) {
            GameState.CurrentVehicle.InstallModification(modification.id);
        }
        UpgradeListHandler.Instance.ApplyFilter(modification.type, true, modification.subType);
        SetModification(modification);
    }

    public void OnUninstallNow() {
        if (GameState.CurrentVehicle != null) {
            // Removes the modification from the vehicle and redraws the row; the list is not
            // refiltered here.
            GameState.CurrentVehicle.RemoveModification(modification.id);
        }
        SetModification(modification);
    }
}
