/*
 * Drives the race-hosting screen: each public Choose/Set method is a button handler that lights
 * one button of its group through UIUtility.SetState, unlights the others and records the choice
 * in a field (lane, locationID, distance, tree, tire and combo types, raceType, racePrivate).
 * SetupScreen reapplies race-type defaults, vehicle limits and private or public mode on every
 * enable and after ChooseBracket or ChooseHeadsUp. HostNowPending runs SetupRace, which checks the
 * wager and builds race from the stored fields. It then either creates the race through
 * MultiplayerManager or, when recipientPlayerId is set, sends BuildRaceDetails' summary as a
 * private request.
 */
using UnityEngine;
using System;

public class HostScreen : MonoBehaviour
{
    public UIButton left;
    public UIButton right;
    public UIButton city;
    public UIButton world;
    public UIButton warhouse;
    public UIButton cityCenter;
    public UIButton proTree;
    public UIButton fullTree;
    public UIButton distance1320;
    public UIButton distance660;
    public UIButton customDial;
    public UIButton index590;
    public UIButton index890;
    public UIButton typeNormal;
    public UIButton typeGrudge;
    public UIButton privateRace;
    public UIButton publicRace;
    public UIButton comboAllMotor;
    public UIButton comboAny;
    public UIButton tiresAny;
    public UIButton tiresCurrent;
    public UIButton bracketRace;
    public UIButton headsUpRace;

    public UILabel tiresCurrentLabel;

    public UILabel wager;

    public UILabel title;

    /// <summary>
    /// One-shot flag: when set before the screen is enabled, SetupScreen switches to heads-up once
    /// and clears it.
    /// </summary>
    public bool forceHeadsUp = false;

    /// <summary>
    /// Chosen race mode. SetupScreen switches on it, and the custom dial, index, normal and grudge
    /// handlers overwrite it directly.
    /// </summary>
    public MultiplayerRaceType raceType = MultiplayerRaceType.HEADS_UP;

    public GameObject bracketOptions;
    public GameObject headsUpOptions;

    /// <summary>
    /// Location code handed to the race: 1 for city, 6 for world, 8 for warehouse, 9 for
    /// ChooseAirport, which SetupRace also treats as a 2640 ft track.
    /// </summary>
    public int locationID = 1;
    public int lane = 0;
    /// <summary>
    /// Wager in cash, where 0 means a friendly race; DisplayWager keeps it non-negative.
    /// </summary>
    private int currentWager = 100;
    public bool racePrivate = false;
    /// <summary>
    /// One-shot flag that makes SetupScreen show raceTypeOptions on the next enable; SetupScreen
    /// clears it every time it runs.
    /// </summary>
    public bool showRaceTypeOptions = false;
    public GameObject raceTypeOptions;

    private bool wagerValid = true;

    /// <summary>
    /// Race length in feet: 1320 or 660 from the buttons, or 2640 once SetupRace has run for
    /// location 9.
    /// </summary>
    private int distance = 1320;

    public int tireType = 0;
    public int comboType = 0;
    private TreeType treeType = TreeType.PRO;

    /// <summary>
    /// Player to invite. When non-null the race is private, and hosting sends a request instead of
    /// creating the race.
    /// </summary>
    public string recipientPlayerId;

    /// <summary>
    /// Race built by the last successful SetupRace; HostNow and BuildRaceDetails read it, so
    /// SetupRace has to run first.
    /// </summary>
    public MultiplayerRace race;

    // Use this for initialization
    void Start()
    {
        // Unity calls OnEnable before Start on the first activation, so these defaults land after
        // the first SetupScreen and can override what it chose: left lane, city, full tree, 1320
        // ft, any combo, any tires.
        DisplayWager();

        ChooseLeft();
        ChooseCity();
        ChooseFull();
        Choose1320();
        ChooseAnyCombo();
        ChooseTireAny();
    }

    void SetupScreen()
    {
        Debug.Log("RaceType in Enable: " + raceType.ToString());

        switch (raceType)
        {
            // Bracket races start on custom dial with a full tree. ChoosePro ignores clicks while
            // raceType is BRACKET, so the tree stays full.
            case MultiplayerRaceType.BRACKET: 
                title.text = "Host Bracket Race";
                bracketOptions.SetActive(true);
                headsUpOptions.SetActive(false);
                ChooseCustomDial();
                ChooseFull();
                break;
            // Grudge only flips the type buttons; the bracket and heads-up option panels keep
            // whatever visibility they already had.
            case MultiplayerRaceType.GRUDGE:
                title.text = "Host Grudge Race";
                ChooseGrudgeRace();
                break;
            case MultiplayerRaceType.HEADS_UP:
                title.text = "Host Heads Up Race";
                bracketOptions.SetActive(false);
                headsUpOptions.SetActive(true);
                ChooseNormalRace();
                break;
            // Index types only change the title; raceType keeps its value and no option is reset.
            case MultiplayerRaceType.INDEX1050:
                title.text = "Host 10.50 Index Race";
                break;
            case MultiplayerRaceType.INDEX590:
                title.text = "Host 5.90 Index Race";
                break;
            case MultiplayerRaceType.INDEX890:
                title.text = "Host 8.90 Index Race";
                break;
        }

        tiresCurrentLabel.text = GameState.CurrentVehicle.tires;

        // All-motor is offered only when the current vehicle's ComboType() is 1. Otherwise the
        // button is disabled and the choice falls back to any combo (comboType 0).
        if (GameState.CurrentVehicle.ComboType() != 1)
        {
            comboAllMotor.enabled = false;
            ChooseAnyCombo();
        }
        else
        {
            comboAllMotor.enabled = true;
        }

        // A remembered wager drops to a friendly race only when neither cash nor its gold
        // equivalent covers it. For example, 5000 with 3000 cash is kept as long as
        // Utility.CashCostToGoldCost(5000) does not exceed gold.
        if (currentWager > GameState.Cash && Utility.CashCostToGoldCost(currentWager) > GameState.Gold)
        {
            currentWager = 0;

            DisplayWager();
        }

        // An invited player forces private mode, and SetPublic also refuses while
        // recipientPlayerId is set.
        if (recipientPlayerId != null)
        {
            SetPrivate();
        }
        else
        {
            SetPublic();
        }

        Debug.Log("RaceType in Enable: " + raceType.ToString());

        if (forceHeadsUp)
        {
            // Cleared before ChooseHeadsUp because that handler calls SetupScreen again; if it
            // stayed set, the calls would recurse without end.
            forceHeadsUp = false;

            ChooseHeadsUp();
        }

        if (showRaceTypeOptions)
        {
            raceTypeOptions.SetActive(true);
            showRaceTypeOptions = false;
        }
        else
        {
            raceTypeOptions.SetActive(false);
        }

        showRaceTypeOptions = false;
        forceHeadsUp = false;
    }

    void OnEnable()
    {
        SetupScreen();
    }

    public void ChooseAllMotor()
    {
        UIUtility.SetState(comboAny, false);
        UIUtility.SetState(comboAllMotor, true);

        // 1 selects all-motor only, the same value SetupScreen requires from the vehicle's
        // ComboType(); 0 selects any combo.
        comboType = 1;
    }

    public void ChooseAnyCombo()
    {
        UIUtility.SetState(comboAny, true);
        UIUtility.SetState(comboAllMotor, false);

        comboType = 0;
    }

    public void ClearTires()
    {
        UIUtility.SetState(tiresAny, false);
        UIUtility.SetState(tiresCurrent, false);
    }

    public void ChooseTireAny()
    {
        ClearTires();

        UIUtility.SetState(tiresAny, true);

        tireType = 0;
    }

    public void ChooseTireCurrent()
    {
        ClearTires();

        UIUtility.SetState(tiresCurrent, true);

        // Stores the current vehicle's own tire type code, whereas ChooseTireAny stores 0.
        tireType = GameState.CurrentVehicle.TireType();
    }

    public void SetPrivate()
    {
        racePrivate = true;
        UIUtility.SetState(privateRace, true);
        UIUtility.SetState(publicRace, false);
    }

    public void ChooseBracket()
    {
        raceType = MultiplayerRaceType.BRACKET;

        UIUtility.SetState(bracketRace, true);
        UIUtility.SetState(headsUpRace, false);

        // Re-running SetupScreen applies the title, option panels and defaults of the newly chosen
        // type.
        SetupScreen();
    }

    public void ChooseHeadsUp()
    {
        raceType = MultiplayerRaceType.HEADS_UP;

        UIUtility.SetState(bracketRace, false);
        UIUtility.SetState(headsUpRace, true);

        SetupScreen();
    }

    public void SetPublic()
    {
        // An invitation can't be made public, so the private state set by SetupScreen stays.
        if (recipientPlayerId != null)
        {
            return;
        }

        racePrivate = false;
        UIUtility.SetState(privateRace, false);
        UIUtility.SetState(publicRace, true);
    }

    public void ClearLocation()
    {
        UIUtility.SetState(city, false);
        UIUtility.SetState(world, false);
        UIUtility.SetState(warhouse, false);
        UIUtility.SetState(cityCenter, false);
    }

    public void ChooseCity()
    {
        ClearLocation();

        distance1320.gameObject.SetActive(true);
        distance660.gameObject.SetActive(true);

        UIUtility.SetState(city, true);

        locationID = 1;

        // distance can still be 2640 after hosting at location 9; going back to a track that shows
        // the distance buttons resets it to 1320.
        if (distance > 1320)
        {
            Choose1320();
        }
    }

    public void ChooseCustomDial()
    {
        UIUtility.SetState(customDial, true);
        UIUtility.SetState(index590, false);
        UIUtility.SetState(index890, false);

        // Custom dial is the plain bracket mode, while the index buttons replace raceType with
        // their own index types.
        raceType = MultiplayerRaceType.BRACKET;
    }

    public void Choose590Index()
    {
        UIUtility.SetState(customDial, false);
        UIUtility.SetState(index590, true);
        UIUtility.SetState(index890, false);

        raceType = MultiplayerRaceType.INDEX590;
    }

    public void Choose890Index()
    {
        UIUtility.SetState(customDial, false);
        UIUtility.SetState(index590, false);
        UIUtility.SetState(index890, true);

        raceType = MultiplayerRaceType.INDEX890;
    }

    public void ChooseNormalRace()
    {
        UIUtility.SetState(typeNormal, true);
        UIUtility.SetState(typeGrudge, false);

        raceType = MultiplayerRaceType.HEADS_UP;
    }

    public void ChooseGrudgeRace()
    {
        UIUtility.SetState(typeNormal, false);
        UIUtility.SetState(typeGrudge, true);

        raceType = MultiplayerRaceType.GRUDGE;
    }

    public void ChoosePro()
    {
        // Bracket races keep the full tree; the pro tree can't be chosen for them.
        if (raceType == MultiplayerRaceType.BRACKET)
        {
            return;
        }

        UIUtility.SetState(proTree, true);
        UIUtility.SetState(fullTree, false);

        treeType = TreeType.PRO;
    }

    public void Choose1320()
    {
        distance = 1320;
        UIUtility.SetState(distance1320, true);
        UIUtility.SetState(distance660, false);
    }

    public void Choose660()
    {
        distance = 660;
        UIUtility.SetState(distance1320, false);
        UIUtility.SetState(distance660, true);
    }

    public void ChooseFull()
    {
        UIUtility.SetState(proTree, false);
        UIUtility.SetState(fullTree, true);

        treeType = TreeType.FULL;
    }

    public void ChooseWorld()
    {
        ClearLocation();

        distance1320.gameObject.SetActive(true);
        distance660.gameObject.SetActive(true);

        UIUtility.SetState(world, true);

        locationID = 6;

        if (distance > 1320)
        {
            Choose1320();
        }
    }

    public void ChooseWarehouse()
    {
        ClearLocation();

        distance1320.gameObject.SetActive(true);
        distance660.gameObject.SetActive(true);

        UIUtility.SetState(warhouse, true);

        locationID = 8;

        if (distance > 1320)
        {
            Choose1320();
        }
    }

    public void ChooseAirport()
    {
        ClearLocation();

        // This location offers no distance choice because SetupRace forces 2640 ft for locationID
        // 9, so both distance buttons are hidden.
        distance1320.gameObject.SetActive(false);
        distance660.gameObject.SetActive(false);

        UIUtility.SetState(cityCenter, true);

        locationID = 9;
    }

    public void ChooseLeft()
    {
        UIUtility.SetState(left, true);
        UIUtility.SetState(right, false);

        lane = 0;
    }

    public void ChooseRight()
    {
        UIUtility.SetState(right, true);
        UIUtility.SetState(left, false);

        lane = 1;
    }

    /// <summary>
    /// Steps grow with the wager: +100 below 1000 (up to three characters), +200 below 2000, +500
    /// below 5000, +1000 below 10000, +2000 below 20000, +10000 below 50000, and +20000 above that.
    /// For example, 900 becomes 1000 and then 1200, and 4800 becomes 5300.
    /// </summary>
    public void IncrementWager()
    {
        int inValue = currentWager;

        if (currentWager.ToString().Length <= 3)
        {
            inValue = inValue + 100;
        }
        else if (currentWager < 2000)
        {
            inValue = inValue + 200;
        }
        else if (currentWager < 5000)
        {
            inValue = inValue + 500;
        }
        else if (currentWager < 10000)
        {
            inValue = inValue + 1000;
        }
        else if (currentWager < 20000)
        {
            inValue = inValue + 2000;
        }
        else if (currentWager < 50000)
        {
            inValue = inValue + 10000;
        }
        else
        {
            inValue = inValue + 20000;
        }

        // The raised amount is kept if either cash or gold covers it; otherwise currentWager is
        // unchanged and the label is only redrawn.
        if (inValue < GameState.Cash || Utility.CashCostToGoldCost(inValue) < GameState.Gold)
        {
            currentWager = inValue;
        }

        DisplayWager();
    }

    void DisplayWager()
    {
        // Abs keeps the stored wager non-negative, so a typed -300 becomes 300. Formatting 2500
        // with "$0,0" gives "$2,500", and 0 shows as "Friendly".
        currentWager = Mathf.Abs(currentWager);

        if (currentWager > 0)
            wager.text = currentWager.ToString("$0,0");
        else
        {
            wager.text = "Friendly";
        }
    }

    public void CheckWager()
    {
        // The label text is read because the player may have edited it; "Friendly" is how
        // DisplayWager writes a 0 wager.
        if (wager.text == "Friendly")
        {
            wagerValid = true;

            return;
        }

        // Reset first so that a failed parse leaves a friendly 0 instead of the old amount.
        currentWager = 0;

        try
        {      
            string wagerText = wager.text;
            // Removes "|" characters, group commas and the "$" sign, so "$2,500" parses as 2500.
            // Any other non-numeric text throws and is caught below as invalid.
            wagerText = wagerText.Replace("|", string.Empty);
            wagerText = wagerText.Replace(",", string.Empty);
            wagerText = wagerText.Replace("$", string.Empty);

            currentWager = int.Parse(wagerText);

            DisplayWager();

            // Uses the same either-currency rule as IncrementWager, with strict comparisons, so an
            // amount exactly equal to cash is accepted only if the gold test passes.
            if (currentWager < GameState.Cash || Utility.CashCostToGoldCost(currentWager) < GameState.Gold)
            {
                wagerValid = true;
            }
            else
            {
                wagerValid = false;
            }
        }
        catch
        {
            wagerValid = false;
        }

        if (!wagerValid)
        {
            UIController.Instance.PopMessage("Invalid wager amount");
        }
    }

    public void DecrementWager()
    {
        // Wagers under 100 drop straight to 0 (friendly). Above that, the step is picked from the
        // current value, so 1000 falls by 200 to 800 and 2000 falls by 500 to 1500.
        if (currentWager < 100)
        {
            currentWager = 0;
        }
        else if (currentWager.ToString().Length <= 3)
        {
            currentWager = currentWager - 100;
        }
        else if (currentWager < 2000)
        {
            currentWager = currentWager - 200;
        }
        else if (currentWager < 5000)
        {
            currentWager = currentWager - 500;
        }
        else if (currentWager < 10000)
        {
            currentWager = currentWager - 1000;
        }
        else if (currentWager < 20000)
        {
            currentWager = currentWager - 2000;
        }
        else if (currentWager < 50000)
        {
            currentWager = currentWager - 10000;
        }
        else
        {
            currentWager = currentWager - 20000;
        }

        DisplayWager();
    }

    public void HostNow(string playerId)
    {
        // Uses race from the preceding SetupRace; playerId is null for an open race.
        MultiplayerManager.Instance.CreateRace(race, playerId);
    }

    public bool SetupRace()
    {
        Debug.Log("Race type: " + raceType.ToString());

        // CheckWager both re-reads the label into currentWager and sets wagerValid, so it must run
        // before the race is built.
        CheckWager();

        if (wagerValid)
        {
            Debug.Log("Race type: " + raceType.ToString());

            race = new MultiplayerRace(GameState.RacerName, 0,
                currentWager, GameState.CurrentVehicle.PowerAdder,
                GameState.CurrentVehicle.tires, raceType, string.Empty, treeType, lane, tireType, comboType, 0, string.Empty);

            race.locationID = locationID;

            // Location 9 always races over 2640 ft. The value stays in distance afterwards, which
            // is why the other location handlers reset anything above 1320.
            if (race.locationID == 9)
            {
                Debug.Log("Set distance to 2640!");
                distance = 2640;
            }
            race.SetDistanceInFeet(distance);

            Debug.Log("Distance in HostNow: " + distance);

            // Invitations get a random 10-character password and other private races a fixed one;
            // public races keep whatever the MultiplayerRace constructor set.
            if (recipientPlayerId != null)
            {
                race.password = Utility.RandomString(10);
            }
            else if (racePrivate)
            {
                race.password = "SETIT";
            }

            Debug.Log("Just before create race: " + raceType);
            return true;
        }
        else
        {
            return false;
        }
    }

    public void HostNowPending()
    {
        // Open races are created right away. Invitations instead send the details to
        // recipientPlayerId and create nothing here.
        if (recipientPlayerId == null)
        {
            if (SetupRace())
                HostNow(null);            
        }
        else
        {
            if (SetupRace())
            {
                Debug.Log(BuildRaceDetails());

                CommunicationHandler.Instance.SendPrivateRaceRequest(recipientPlayerId, BuildRaceDetails());
            }
        }
    }

    /// <summary>
    /// Returns seven "|"-separated fields: formatted payout, power adder, tires, tree type, short
    /// distance, location name and race type. It reads race, so SetupRace must have succeeded
    /// first.
    /// </summary>
    public string BuildRaceDetails()
    {
        string details = string.Empty;
        string teamname = string.Empty;

        if (GameState.TeamName != null && GameState.TeamName != string.Empty)
        {
            teamname = " (" + GameState.TeamName + ")";
        }

        details = details + race.payout.ToString("$0,0") + "|";
        details = details + GameState.CurrentVehicle.PowerAdder + "|";
        details = details + GameState.CurrentVehicle.tires + "|";
        details = details + race.treeType + "|";
        details = details + race.DistanceShort() + "|";
        details = details + race.LocationName + "|";
        details += race.multiplayerRaceType.ToString();

        return details;
    }
}
