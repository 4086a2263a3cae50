/*
 * Runs the upgrade shop screen and switches between a main menu, a bundle page, a style submenu
 * and a filtered modification list. It also sells three fixed upgrade bundles for the current
 * vehicle. Each filter method goes through ApplyFilter, which selects matching entries from
 * Modification.Modifications and hands them to the ItemList. Each bundle purchase checks a
 * per-vehicle DataStore flag, charges through Purchase.Item and installs a fixed set of
 * modification ids, setting the flag only after the purchase completes.
 */
using UnityEngine;
using System.Collections;


public class UpgradeListHandler : MonoBehaviour {

	public ItemList list;
	public GameObject panelPrefab;
	public GameObject mainScreen;
	public GameObject bundles;
	public GameObject styleSubMenu;
	
	/// <summary>
	/// Set by the first instance to run Start; later instances leave it unchanged.
	/// </summary>
	public static UpgradeListHandler Instance;
	
	Hashtable cache = new Hashtable();
	
	public UILabel beginnerCashCost;
	public UILabel beginnerGoldCost;
	
	public UILabel dabblerCashCost;
	public UILabel dabblerGoldCost;
	
	public UILabel proCashCost;
	public UILabel proGoldCost;
	
	// Use this for initialization
	void Start ()
	{
		if (Instance == null)
		{
			Instance = this;
		}
		// The list is filled with engine mods first and then hidden by BackToMain, so the screen
		// opens on the main menu.
		ApplyEngineFilter();
		BackToMain();
	}
	
	public void PurchaseBeginner ()
	{
		// The flag key is per vehicle: resourceName plus _BundleBeginner. A value of 1 means the
		// bundle is already bought, and nothing is charged.
		if (DataStore.GetInt(GameState.CurrentVehicle.resourceName+"_BundleBeginner",0) == 1)
		{
			UIController.Instance.PopMessage("You already purchased this bundle for this vehicle!");
			return;
		}
		
		// ShowBundles passes the same base price through MemberDiscount, so the charged amount and
		// the displayed amount come from the same call.
		PurchaseStatus status = Purchase.Item(Utility.MemberDiscount(9600));
		if (status == PurchaseStatus.COMPLETE)
		{
			int [] ids = new int[6];
			ids[0] = 0;
			ids[1] = 4;
			ids[2] = 8;
			ids[3] = 24;
			ids[4] = 43;
			ids[5] = 53;
			GameState.CurrentVehicle.InstallModifications(ids);
			GameState.CurrentVehicle.LoadUserData();
			UIController.Instance.PopMessage("Bundle installed!");
			DataStore.SetInt(GameState.CurrentVehicle.resourceName+"_BundleBeginner",1);
		}
		else if (status == PurchaseStatus.INSUFFICIENT_FUNDS)
		{
			// Insufficient funds opens the gold purchase screen. Any other status that is not
			// complete shows a generic error and leaves the flag unset.
			UIController.Instance.BuyGold(true);
		}
		else
		{
			UIController.Instance.PopMessage("There was an error :(");
		}
	}
	/// <summary>
	/// Uses the same check, charge, install and flag flow as PurchaseBeginner, with the key suffix
	/// _BundleDabbler and ten ids.
	/// </summary>
	public void PurchaseDabbler ()
	{
		if (DataStore.GetInt(GameState.CurrentVehicle.resourceName+"_BundleDabbler",0) == 1)
		{
			UIController.Instance.PopMessage("You already purchased this bundle for this vehicle!");
			return;
		}
		PurchaseStatus status = Purchase.Item(Utility.MemberDiscount(17200));
		if (status == PurchaseStatus.COMPLETE)
		{
			int [] ids = new int[10];
			ids[0] = 1;
			ids[1] = 9;
			ids[2] = 12;
			ids[3] = 16;
			ids[4] = 20;
			ids[5] = 29;
			ids[6] = 44;
			ids[7] = 49;
			ids[8] = 52;
			ids[9] = 53;
			GameState.CurrentVehicle.InstallModifications(ids);
			GameState.CurrentVehicle.LoadUserData();
			UIController.Instance.PopMessage("Bundle installed!");
			
			DataStore.SetInt(GameState.CurrentVehicle.resourceName+"_BundleDabbler",1);
			
		}
		else if (status == PurchaseStatus.INSUFFICIENT_FUNDS)
		{
			UIController.Instance.BuyGold(true);
		}
		else
		{
			UIController.Instance.PopMessage("There was an error :(");
		}
	}
	/// <summary>
	/// Uses the same flow again with the key suffix _BundlePro and twelve ids; ids 20, 49, 52 and
	/// 53 also appear in other bundles.
	/// </summary>
	public void PurchasePro ()
	{
		if (DataStore.GetInt(GameState.CurrentVehicle.resourceName+"_BundlePro",0) == 1)
		{
			UIController.Instance.PopMessage("You already purchased this bundle for this vehicle!");
			return;
		}
		
		PurchaseStatus status = Purchase.Item(Utility.MemberDiscount(33000));
		if (status == PurchaseStatus.COMPLETE)
		{
			int [] ids = new int[12];
			ids[0] = 3;
			ids[1] = 17;
			ids[2] = 7;
			ids[3] = 20;
			ids[4] = 34;
			ids[5] = 45;
			ids[6] = 48;
			ids[7] = 49;
			ids[8] = 50;
			ids[9] = 51;
			ids[10] = 52;
			ids[11] = 53;
			GameState.CurrentVehicle.InstallModifications(ids);
			GameState.CurrentVehicle.LoadUserData();
			UIController.Instance.PopMessage("Bundle installed!");
			
			DataStore.SetInt(GameState.CurrentVehicle.resourceName+"_BundlePro",1);
		}
		else if (status == PurchaseStatus.INSUFFICIENT_FUNDS)
		{
			UIController.Instance.BuyGold(true);
		}
		else
		{
			UIController.Instance.PopMessage("There was an error :(");
		}
	}
	
	public void ShowBundles()
	{
		// The $0,0 format prints a grouped whole number with a dollar sign, for example 9600 as
		// $9,600 where the culture groups with commas. Gold costs are converted from the
		// discounted cash price.
		beginnerCashCost.text = Utility.MemberDiscount(9600).ToString("$0,0");
		beginnerGoldCost.text = Utility.CashCostToGoldCost(Utility.MemberDiscount(9600)).ToString();
		
		dabblerCashCost.text = Utility.MemberDiscount(17200).ToString("$0,0");
		dabblerGoldCost.text = Utility.CashCostToGoldCost(Utility.MemberDiscount(17200)).ToString();
		
		proCashCost.text = Utility.MemberDiscount(33000).ToString("$0,0");
		proGoldCost.text = Utility.CashCostToGoldCost(Utility.MemberDiscount(33000)).ToString();
			
		mainScreen.SetActive(false);
		bundles.SetActive(true);
	}
	
	public void ApplyEngineFilter ()
	{
		// Passing NONE as the subtype matches only mods without a subtype, because ApplyFilter
		// compares the subtype exactly.
		ApplyFilter(ModificationType.ENGINE, ModificationType.NONE);
	}
	
	public void ApplyExhaustFilter ()
	{
		ApplyFilter(ModificationType.EXHAUST,ModificationType.NONE);
	}
	
	public void ApplyForcedInductionFilter ()
	{
		ApplyFilter(ModificationType.FORCEDINDUCTION,ModificationType.NONE);	
	}
	
	public void ApplyChassisFilter ()
	{
		ApplyFilter(ModificationType.CHASSIS, ModificationType.NONE);
	}
	
	public void ApplyAppearanceFilter ()
	{
		ApplyFilter(ModificationType.APPEARANCE, ModificationType.NONE);
	}
	
	public void ApplyBodyStyleFilter ()
	{
		ApplyFilter(ModificationType.APPEARANCE, ModificationType.BODY_STYLE);
	}
	
	public void ApplyBodyAccessoriesFilter ()
	{
		ApplyFilter(ModificationType.APPEARANCE, ModificationType.BODY_ACCESSORIES);
	}
	
	public void ApplyWheelsFilter ()
	{
		ApplyFilter(ModificationType.APPEARANCE, ModificationType.WHEELS);
	}
	
	public void ApplyWheelColorFilter ()
	{
		ApplyFilter(ModificationType.APPEARANCE, ModificationType.WHEEL_COLORS);
	}
	
	public void ApplyBeadLockColorFilter ()
	{
		ApplyFilter(ModificationType.APPEARANCE, ModificationType.BEAD_LOCKS);
	}
	
	/// <summary>
	/// Hides the main screen and the list; picking a style filter afterwards shows the list again
	/// and hides this submenu.
	/// </summary>
	public void ShowStyleSubMenu ()
	{
		styleSubMenu.SetActive(true);
		mainScreen.SetActive(false);
		list.gameObject.SetActive(false);
	}
	
	public void ApplyDrivelineFilter ()
	{
		ApplyFilter(ModificationType.DRIVELINE, ModificationType.NONE);
	}
	
	public void ApplyMiscFilter ()
	{
		ApplyFilter(ModificationType.TIRES, ModificationType.NONE);
	}
	
	public void BackToMain ()
	{
		mainScreen.SetActive(true);
		bundles.SetActive(false);
		styleSubMenu.SetActive(false);
		list.gameObject.SetActive(false);
	}

	/// <summary>
	/// Makes two passes over Modification.Modifications. The first counts the entries whose type
	/// and subtype both match, and the second copies them in order into an array of exactly that
	/// size. When nothing matches, the list gets an empty array. The refresh flag is passed
	/// straight to list.Instantiate.
	/// </summary>
	public void ApplyFilter (ModificationType type, bool refresh, ModificationType subType = ModificationType.NONE)
	{
		mainScreen.SetActive(false);
		list.gameObject.SetActive(true);
		styleSubMenu.SetActive(false);
		int count = 0;
		for (int i = 0; i < Modification.Modifications.Length; i++)
		{
			if (Modification.Modifications[i].type == type && Modification.Modifications[i].subType == subType)
			{
				count ++;
			}
		}
		Modification [] mods = new Modification[count];
		int index = 0;
		int modIndex = 0;
		for (;index < Modification.Modifications.Length; index++)
		{
			if (Modification.Modifications[index].type == type && Modification.Modifications[index].subType == subType)
			{
				mods[modIndex] = Modification.Modifications[index];
				modIndex ++;
			}
		}
		list.Instantiate(panelPrefab, mods, refresh);
	}
	
	/// <summary>
	/// The filter buttons use this overload, which always passes refresh as false.
	/// </summary>
	public void ApplyFilter(ModificationType type, ModificationType subType = ModificationType.NONE)
	{
		ApplyFilter(type,false, subType);
	}
}
