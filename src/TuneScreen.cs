/*
 * Runs the tuning screen. On enable it finds three adjustable modifications by name and covers
 * each tuning section whose modification isn't installed with a block; the fuel section shares the
 * computer one. LoadTune copies the vehicle's TuneTable into the sliders and SaveTune reads them
 * back into a new table and saves the vehicle, while BuyTune and ClearTune replace the table with
 * a generated or default one and reload the sliders. Purchases go through Purchase.Item and send
 * the player to buy gold when funds are short.
 */
using System;
using UnityEngine;

public class TuneScreen : ScreenController
{
    public static TuneScreen Instance;
    public UILabel clearTuneLabel;
    /// <summary>
    /// Armed by the first ClearTune tap and cleared only by the second, so the confirm state
    /// carries over until a clear completes.
    /// </summary>
    public bool reallyClearTune = false;
    public UILabel customeTuneCashCost;
    public UILabel customeTuneGoldCost;
    public TuningSlider firstRatio;
    public TuningSlider secondRatio;
    public TuningSlider thirdRatio;
    public TuningSlider fourthRatio;
    public TuningSlider fifthRatio;
    public TuningSlider sixthRatio;
    public TuningSlider rearRatio;
    public TuningSlider launchRPM;
    public TuningSlider revLimiter;
    public TuningSlider wheelieBarHeight;
    public TuningSlider tirePSI;
    public TuningSlider delayBox;
    public TuningSlider fuelRate;
    public TuningSlider ignitionTiming;
    public TuningSlider rearRebound;
    public TuningSlider rearCompression;
    public TuningSlider rearTravel;
    public TuningSlider rearStiffness;
    public TuningSlider shiftLight;
    public GameObject transmissionBlock;
    public GameObject suspensionBlock;
    public GameObject launchBlock;
    public GameObject mechanicBlock;
    public GameObject fuelBlock;
    public GameObject[] screens;

    /// <summary>
    /// Looked up in OnEnable and read by the buy and block methods, which therefore rely on
    /// OnEnable having run.
    /// </summary>
    private Modification transmissionModification;
    private Modification suspensionModification;
    private Modification launchModification;
    
    void OnEnable()
    {
        TuneScreen.Instance = this;
        ShowScreen("Drivetrain");
        transmissionModification = Modification.GetByName("Adjustable Transmission");
        suspensionModification = Modification.GetByName("Adjustable Suspension");
        launchModification = Modification.GetByName("Adjustable Computer");
        ApplyBlock(transmissionModification, transmissionBlock);
        ApplyBlock(suspensionModification, suspensionBlock);
        ApplyBlock(launchModification, launchBlock);
        // The fuel section unlocks with the same computer modification as the launch section.
        ApplyBlock(launchModification, fuelBlock);
        // Both prices derive from a base of 5000 after member discount; with no discount the cash
        // label reads "$5,000".
        customeTuneCashCost.text = Utility.MemberDiscount(5000).ToString("$0,0");
        customeTuneGoldCost.text = Utility.CashCostToGoldCost(Utility.MemberDiscount(5000)).ToString();
    }

    /// <summary>
    /// Hides the mechanic block only when the vehicle has all three modifications; this checks
    /// HasModification, while ApplyBlock checks HasModificationInstalled.
    /// </summary>
    public void ApplyMechanicBlock()
    {
        if (GameState.CurrentVehicle.HasModification(transmissionModification.id) &&
            GameState.CurrentVehicle.HasModification(suspensionModification.id) &&
            GameState.CurrentVehicle.HasModification(launchModification.id))
        {
            mechanicBlock.SetActive(false);
        }
        else
        {
            mechanicBlock.SetActive(true);
        }
    }

    void OnStart()
    {
        
    }

    /// <summary>
    /// A block covers its section while the modification isn't installed on the current vehicle.
    /// </summary>
    public void ApplyBlock(Modification modification, GameObject block)
    {
        if (GameState.CurrentVehicle.HasModificationInstalled(modification.id))
        {
            block.SetActive(false);
            Debug.Log(block.name + " is installed");
        }
        else
        {
            block.SetActive(true);
            Debug.Log(block.name + " is not installed");
        }
    }

    /// <summary>
    /// A completed purchase adds the modification with true as second argument and hides the block
    /// plus the optional second one; insufficient funds opens the gold purchase, and any other
    /// status does nothing.
    /// </summary>
    public void BuyModification(Modification modification, GameObject block, GameObject block2 = null)
    {
        PurchaseStatus status = Purchase.Item(modification.cost);

        if (status == PurchaseStatus.COMPLETE)
        {
            if (GameState.CurrentVehicle != null)
            {
                GameState.CurrentVehicle.AddModification(modification.id, true);
            }
            block.SetActive(false);
            if (block2 != null)
            {
                block2.SetActive(false);
            }
        }
        else if (status == PurchaseStatus.INSUFFICIENT_FUNDS)
        {
            UIController.Instance.BuyGold();
        }
    }

    public void BuyTransmission()
    {
        BuyModification(transmissionModification, transmissionBlock, null);
    }

    public void BuySuspension()
    {
        BuyModification(suspensionModification, suspensionBlock, null);
    }

    public void BuyLaunch()
    {
        // The launch purchase also unlocks the fuel section, matching how OnEnable blocks it.
        BuyModification(launchModification, launchBlock, fuelBlock);
    }

    public void LoadTune()
    {
        // LoadUserData runs before the tune is read, so the sliders show the tune the vehicle
        // holds after that call.
        GameState.CurrentVehicle.LoadUserData();

        TuneTable tune = GameState.CurrentVehicle.tune;

        firstRatio.Value = tune.firstRatio;
        secondRatio.Value = tune.secondRatio;
        thirdRatio.Value = tune.thirdRatio;
        fourthRatio.Value = tune.fourthRatio;
        fifthRatio.Value = tune.fifthRatio;
        sixthRatio.Value = tune.sixthRatio;
        rearRatio.Value = tune.rearRatio;
        launchRPM.Value = tune.launchRPM;
        revLimiter.Value = tune.maxRPM;
        tirePSI.Value = tune.tirePSI;
        fuelRate.Value = tune.fuelRate;
        ignitionTiming.Value = tune.ignitionTiming;
        rearRebound.Value = tune.rearRebound;
        rearCompression.Value = tune.rearCompression;
        rearTravel.Value = tune.rearTravel;
        rearStiffness.Value = tune.rearStiffness;
        shiftLight.Value = tune.shiftLight;
        delayBox.Value = tune.delayBox;
        wheelieBarHeight.Value = tune.wheelieBarHeight;

    }

    /// <summary>
    /// When Help is requested the mechanic block is refreshed; each panel is shown only if its name
    /// matches, so an unknown name hides all panels.
    /// </summary>
    public override void ShowScreen(string name)
    {
        foreach(GameObject screen in screens)
        {
            if(name == "Help")
            {
               // Check if you have the modifications for this vehicle here.
               ApplyMechanicBlock();

            }

            if (screen.name == name)
            {
                screen.SetActive(true);
            }
            else
            {
                screen.SetActive(false);
            }
        }
    }

    public void BuyTune()
    {
        PurchaseStatus status = Purchase.Item(Utility.MemberDiscount(5000));

        if(status == PurchaseStatus.COMPLETE)
        {
            Debug.Log("Getting tune for power level: " + GameState.CurrentVehicle.TotalPower);
            // The tune comes from TuneTable.GetTune for the vehicle's TotalPower, is saved, then
            // pushed into the sliders.
            GameState.CurrentVehicle.tune = TuneTable.GetTune(GameState.CurrentVehicle.TotalPower);
            GameState.CurrentVehicle.Save();
            LoadTune();
            UIController.Instance.PopMessage("Tune has been applied. Good luck!");

        }else if(status == PurchaseStatus.INSUFFICIENT_FUNDS)
        {
            UIController.Instance.BuyGold(true);

        }else
        {
            UIController.Instance.PopMessage("There was an error :(");
        }
        
    }

    public void ClearTune()
    {
        // Two-tap confirm: the first call warns, relabels the button and arms the flag; the second
        // replaces the tune with defaults, saves, reloads the sliders and disarms.
        if(reallyClearTune)
        {
            TuneTable defaults = new TuneTable();
            defaults.LoadDefaults();
            GameState.CurrentVehicle.tune = defaults;
            GameState.CurrentVehicle.Save();
            LoadTune();
            reallyClearTune = false;
            clearTuneLabel.text = "Stock Tune";
            UIController.Instance.PopMessage("Tune reverted to stock!");

        }else
        {
            UIController.Instance.PopMessage("Doing this will revert the tune back to stock! After tapping \"OK\" you must tap the clear button again to confirm this is really what you want to do!");
            clearTuneLabel.text = "Tap again to confirm.";
            reallyClearTune = true;
        }
    }

    public void SaveTune()
    {
        // A fresh table is filled from the sliders, so any field without a slider keeps what new
        // TuneTable() gives it, not the old tune's value.
        TuneTable tune = new TuneTable();
        tune.firstRatio = firstRatio.Value;
        tune.secondRatio = secondRatio.Value;
        tune.thirdRatio = thirdRatio.Value;
        tune.fourthRatio = fourthRatio.Value;
        tune.fifthRatio = fifthRatio.Value;
        tune.sixthRatio = sixthRatio.Value;
        tune.rearRatio = rearRatio.Value;
        tune.launchRPM = Mathf.RoundToInt(launchRPM.Value);
        tune.maxRPM = revLimiter.Value;
        tune.tirePSI = tirePSI.Value;    
        tune.rearRebound = rearRebound.Value;
        tune.rearCompression = rearCompression.Value;
        tune.rearTravel = rearTravel.Value;
        tune.rearStiffness = rearStiffness.Value;
        // Ignition timing and fuel rate round halves away from zero, so 2.5 becomes 3, while
        // Mathf.RoundToInt rounds halves to the even neighbour, so 2.5 becomes 2.
        tune.ignitionTiming = (int)Math.Round(ignitionTiming.Value, MidpointRounding.AwayFromZero);
        tune.fuelRate = (int)Math.Round(fuelRate.Value, MidpointRounding.AwayFromZero);
        tune.shiftLight = Mathf.RoundToInt(shiftLight.Value);
        tune.wheelieBarHeight = wheelieBarHeight.Value;
        tune.delayBox = delayBox.Value;

        GameState.CurrentVehicle.tune = tune;
        GameState.CurrentVehicle.Save();

        Debug.Log("Saved PSI: " + GameState.CurrentVehicle.tune.tirePSI);
    }

    void Update()
    {
        
    }
}
