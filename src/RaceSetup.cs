/*
 * Prepares a drag race by spawning the cars, applying their performance and looks, and setting up
 * the timing system and the track scene. Setup is the entry point and runs the helpers in a fixed
 * order. SetupCars fills playerCar, aiCar and the two controller fields, which ConfigureCars and
 * SetupTiming then read. Race data comes from the static GameState. The two lanes are indexed 0
 * and 1, and the opponent always takes the lane the player does not.
 */
using System;
using UnityEngine;

/// <summary>
/// Sets up the cars, track and timing for a race.
/// </summary>
public class RaceSetup : MonoBehaviour
{
    #region Public Fields

    // Our timing system reference
    public RaceTiming timing;
    /// <summary>
    /// Camera rig that SetupCamera moves to cameraStart and that Setup later points at the player
    /// car.
    /// </summary>
    public CarCameras carCamera;
    public MultiplayerManager multiplayerManager;
    public Transform cameraStart;


    // Tracks
    public GameObject trackCity;
    public GameObject trackCounty;
    public GameObject trackState;
    public GameObject trackNational;
    public GameObject trackCityCenter;
    public GameObject trackWarehouse;
    public GameObject trackWorld;
    public GameObject trackDrag;
    public GameObject trackAirport;

    /// <summary>
    /// Rotated by SetRedline to match the player vehicle's maximum revs.
    /// </summary>
    public GameObject redline;
    /// <summary>
    /// Parent for the spawned cars and for the track pieces that are loaded at runtime.
    /// </summary>
    public GameObject track;
    /// <summary>
    /// Visual-only replay car from a test-n-tune run; SetupCars destroys it at the start of the
    /// next setup.
    /// </summary>
    public GameObject ghostCar;

    /// <summary>
    /// Both are assigned in SetupCars; aiCar is set only when an opponent or a ghost is spawned.
    /// </summary>
    GameObject playerCar;
    GameObject aiCar;

    public Material daySkybox;
    public Material nightSkybox;

    bool createAI;

    /// <summary>
    /// Lane indexes are 0 or 1 and index lanePositions, timing.dialIn, timing.vehicleContact and
    /// UIController.Instance.activeVehicles.
    /// </summary>
    int playerLaneIndex;
    int opponentLaneIndex;

    MobileCarControllerProxy playerCarController;
    MobileCarControllerProxy aiCarController;

    #endregion

    /// <summary>
    /// Sideways offset of each lane, indexed by lane; SetupCars uses the other lane's entry to
    /// place the ghost replay.
    /// </summary>
    public float[] lanePositions = new float[] { -4.404506f, 4.912721f };

    /// <summary>
    /// Setups racers based on chosen settings.
    /// </summary>
    public void Setup(int playerLaneIndex, bool createAI)
    {
        // Clears parachute, chute and oil-camera state left over from a previous race before the
        // new cars exist.
        UIController.Instance.ClearCars();
        UIController.Instance.parachuteHandle.rotation = Quaternion.Euler(0, 0, -1);
        UIController.Instance.DeployedChutes = false;
        UIController.Instance.cameraOil.SetActive(false);
        CarCameras.DeployedChutes = false;

        this.playerLaneIndex = playerLaneIndex;
        // The opponent lane is the other one: lane 0 gives 1, and any other value gives 0.
        this.opponentLaneIndex = playerLaneIndex == 0 ? 1 : 0;
        this.createAI = createAI;

        // Reset on every call so the lane offsets start from the same values each race.
        lanePositions = new float[] { -4.404506f, 4.912721f };
        // Order matters: SetupCars must run before ConfigureCars and SetupTiming, which read
        // playerCar, aiCar and the controllers. SetupTrack runs last and reactivates the drag
        // strip itself for locations 1 to 6.
        SetupCamera();
        SetupCars();
        ConfigureCars();
        SetRedline();
        SetupTiming();
        SetupTrack();

        // The audio listener is paused when sound is turned off.
        AudioListener.pause = !GameState.EnableSound;
        carCamera.SetCar(playerCar.transform);
	}

    /// <summary>
    /// Copies the player's stats and tune onto the player car's components and derives the AI
    /// opponent's power, grip, weight and gearing. It then applies cosmetic settings to both cars.
    /// Both cars must already exist.
    /// </summary>
    public void ConfigureCars()
    {
		// Owned vehicles reload their saved data first; hired-gun races have no CurrentVehicle to
		// load.
		if(GameState.currentRace.type != RaceType.HIREDGUN)
		{
			GameState.CurrentVehicle.LoadUserData();
		}

        // The hired-gun vehicle's totals are used only when there is no CurrentVehicle; the
        // hired-gun branch below replaces all three values with base values anyway.
        float engineLevel = GameState.CurrentVehicle == null ? GameState.CurrentHiredGunVehicle.TotalPower : GameState.CurrentVehicle.TotalPowerTuned;
        float weight = GameState.CurrentVehicle == null ? GameState.CurrentHiredGunVehicle.TotalWeight : GameState.CurrentVehicle.TotalWeight;
        float tires = GameState.CurrentVehicle == null ? GameState.CurrentHiredGunVehicle.TotalGrip : GameState.CurrentVehicle.TotalGrip;

        Debug.Log("My Grip: " + tires);

        WheelieBar wheelieBar = playerCar.GetComponent<WheelieBar>();
        Drivetrain driveTrain = playerCar.GetComponent<Drivetrain>();
        ApplyVehicleStyle appliedStyled = playerCar.GetComponent<ApplyVehicleStyle>();
        SoundController sound = playerCar.GetComponent<SoundController>();
        Axles axles = playerCar.GetComponent<Axles>();
        MobileCarControllerProxy carController = playerCar.GetComponent<MobileCarControllerProxy>();
        // The dashboard is found through a child object named "Dashboard" on the car prefab.
        Dashboard dashboard = playerCar.transform.Find("Dashboard").GetComponent<Dashboard>();
        TuneTable tune = null;

		// Owned-vehicle branch: the stats are scaled by the engine and tire state percentages and
		// the saved tune is used.
		if(GameState.currentRace.type != RaceType.HIREDGUN)
		{
			tune = GameState.CurrentVehicle.tune;

	        //WHEELIE BAR
	        if (wheelieBar != null)
	        {
	            // The wheelie bar is set up only when the modification is installed, and it takes
	            // its height from the vehicle's tune.
	            if (GameState.CurrentVehicle.HasModificationInstalled(Modification.GetByName("Wheelie Bar").id))
	            {
	                wheelieBar.Height = GameState.CurrentVehicle.tune.wheelieBarHeight;
	                wheelieBar.Initialize();
	            }
	            else
	            {
	                Debug.Log("No wheelie bar!");
	            }
	        }

	        //BLACK WHEELS
	        if (GameState.CurrentVehicle.HasModificationInstalled(Modification.GetByName("Black Wheels").id))
	        {
	            // The black-wheel flag is set both ways so a value left from an earlier race does
	            // not carry over.
	            appliedStyled.isBlackWheels = true;
	        }
	        else
	        {
	            appliedStyled.isBlackWheels = false;
	        }

	        //EXTRA GLOSS
	        appliedStyled.isExtraGloss = GameState.CurrentVehicle.HasModification(Modification.GetByName("Chrome Paint").id);

	        //MATTE
	        appliedStyled.isMatte = GameState.CurrentVehicle.HasModification(Modification.GetByName("Matte Paint").id);

	        // Power and torque get the same value, for example 500 power at an engine state of 0.8
	        // gives 400 for both.
	        driveTrain.maxPower = engineLevel * GameState.EngineStatePercentage;
	        driveTrain.maxTorque = engineLevel * GameState.EngineStatePercentage;

			// This one resource gets a fixed mass of 815 instead of the vehicle's weight.
			if(GameState.CurrentVehicle.resourceName == "FunnyCar")
			{
				 playerCar.GetComponent<Rigidbody>().mass = 815;
			}
			else
			{
				playerCar.GetComponent<Rigidbody>().mass = weight;
			}

	        // Grip is written to the axle and to both rear wheels so they match, scaled by tire
	        // state, for example 2.5 × 0.9 = 2.25.
	        axles.rearAxle.forwardGripFactor = tires * GameState.TireStatePercentage;
	        axles.rearAxle.wheels[0].forwardGripFactor = tires * GameState.TireStatePercentage;
	        axles.rearAxle.wheels[1].forwardGripFactor = tires * GameState.TireStatePercentage;
		}else{

            // Hired-gun cars get a tune looked up from the table by base power, with the rear
            // ratio replaced by the table's final ratio.
            tune = TuneTable.GetTune(GameState.CurrentHiredGunVehicle.basePower);
            tune.rearRatio = tune.FinalRatio();
			// Overwriting these locals also changes the inputs to the opponent power and mass
			// calculation further down.
			engineLevel = GameState.CurrentHiredGunVehicle.basePower;
			weight = GameState.CurrentHiredGunVehicle.baseWeight;
			tires = GameState.CurrentHiredGunVehicle.baseGrip;
			// playerCarController was set in SetupCars, so this relies on SetupCars having run
			// first.
			playerCarController.canBlowUp = false;

			// Unlike owned cars, hired-gun stats are not scaled by any state percentage.
			driveTrain.maxPower = engineLevel;
            driveTrain.maxTorque = engineLevel;

            playerCar.GetComponent<Rigidbody>().mass = weight;

            axles.rearAxle.forwardGripFactor = tires;
            axles.rearAxle.wheels[0].forwardGripFactor = tires;
            axles.rearAxle.wheels[1].forwardGripFactor = tires;

			if(wheelieBar != null)
			{
				wheelieBar.Initialize();
			}

			if(playerCar.GetComponent<ApplyVehicleStyle>() != null)
			{
				ApplyVehicleStyle appliedStyle = playerCar.GetComponent<ApplyVehicleStyle>();
				playerCar.GetComponent<WheelieBar>().Initialize();
                appliedStyle.useAlternativeMaterial = true;

                // A scoop is shown when the opponent's power-adder text contains "BLOWN" in any
                // letter case.
                if(GameState.currentRace.opponentPoweradder.ToUpper().Contains("BLOWN"))
                {
					appliedStyle.showScoop = true;
                }else{
					appliedStyle.showScoop = false;
				}

                // Wheelie bars are shown only when the rear grip is above 3.
                if (axles.rearAxle.forwardGripFactor > 3f)
                {
                    appliedStyle.showWheelieBars = true;
                }
                else
                {
					appliedStyle.showWheelieBars = false;
                }

				appliedStyle.SetAccessories(Style.Translate(appliedStyle, null));

			}

		}

		// Tutorial races restart the tutorial from its first step.
		if (GameState.currentRace.isTutorial) {
			Tutorial.Instance.Reset ();
			Tutorial.Instance.ShowStep ();
			Tutorial.Instance.Show ();
		}



        // Slots 2 through 7 receive the tune's first through sixth ratios; lower slots keep the
        // prefab's values.
        driveTrain.gearRatios[2] = tune.firstRatio;
        driveTrain.gearRatios[3] = tune.secondRatio;
        driveTrain.gearRatios[4] = tune.thirdRatio;
        driveTrain.gearRatios[5] = tune.fourthRatio;
        driveTrain.gearRatios[6] = tune.fifthRatio;
        driveTrain.gearRatios[7] = tune.sixthRatio;

        driveTrain.finalDriveRatio = tune.rearRatio;
        driveTrain.maxRPM = tune.maxRPM;
        carController.launchRPM = tune.launchRPM;
        dashboard.shiftLightRPM = tune.shiftLight;

        // Compression, rebound and stiffness are scaled by 1000, while travel is used as given.
        axles.rearAxle.bumpRate = tune.rearCompression * 1000f;
        axles.rearAxle.reboundRate = tune.rearRebound * 1000f;
        axles.rearAxle.suspensionTravel = tune.rearTravel;
        axles.rearAxle.suspensionRate = tune.rearStiffness * 1000f;

        // Stronger engines get a lower no-throttle pitch factor and a louder idle, for example 650
        // power gives factor 4 and volume 0.7. At 300 or below, the prefab's values stay. The
        // power tested here is the value after state scaling.
        if (driveTrain.maxPower > 900f)
        {
            sound.engineNoThrottlePitchFactor = 1f;
            sound.engineNoThrottleVolume = 1f;
        }
        else if (driveTrain.maxPower > 800f)
        {
            sound.engineNoThrottlePitchFactor = 2f;
            sound.engineNoThrottleVolume = 0.9f;
        }
        else if (driveTrain.maxPower > 700f)
        {
            sound.engineNoThrottlePitchFactor = 3f;
            sound.engineNoThrottleVolume = 0.8f;
        }
        else if (driveTrain.maxPower > 600f)
        {
            sound.engineNoThrottlePitchFactor = 4f;
            sound.engineNoThrottleVolume = 0.7f;
        }
        else if (driveTrain.maxPower > 500f)
        {
            sound.engineNoThrottlePitchFactor = 5f;
            sound.engineNoThrottleVolume = 0.6f;
        }
        else if (driveTrain.maxPower > 400f)
        {
            sound.engineNoThrottlePitchFactor = 6f;
            sound.engineNoThrottleVolume = 0.6f;
        }
        else if (driveTrain.maxPower > 300f)
        {
            sound.engineNoThrottlePitchFactor = 7f;
            sound.engineNoThrottleVolume = 0.5f;
        }

        // The throttle pitch factor is the same for every car.
        sound.engineThrottlePitchFactor = 0.4f;
        // Opponent stats are set for every race type except multiplayer and test-n-tune.
        if ((GameState.currentRace.type != RaceType.MULTIPLAYER && GameState.currentRace.type != RaceType.TESTNTUNE))
        {
            // YOUR OPPONENT IS LIKELY AI
            float powerForAI = GameState.currentRace.opponentPowerMin;
            // Marks a power value derived from the player, which later makes the AI use the
            // player's weight.
            bool isStock = false;

            // Hired gun: AI power is the player's base power times skill, for example 600 × 0.95 =
            // 570.
            if(GameState.currentRace.type == RaceType.HIREDGUN)
			{
				powerForAI = engineLevel * GameState.currentRace.opponentSkill;
			}else if(engineLevel > powerForAI && !GameState.currentRace.isBracket) 
            {
                // When the player is stronger than the race's minimum and it is not a bracket
                // race, a value is picked at random around the player's power, for example power
                // 500 and range 0.1 give between 440 and 550.
                float powerBasedOnPlayer = UnityEngine.Random.Range(engineLevel - (engineLevel * (GameState.currentRace.opponentPowerRange * 1.2f)), engineLevel + (engineLevel * GameState.currentRace.opponentPowerRange));
                // Outside quick races, the first value picked is stored under the race id and
                // reused, so retries face the same power.
                if(GameState.currentRace.type != RaceType.QUICK)
                {
                    // The random value is only the fallback; a value already saved for this race
                    // takes priority.
                    float sessionPower = DataStore.GetFloat("RacePower_" + GameState.currentRace.id.ToString(), powerBasedOnPlayer);
                    powerForAI = sessionPower;
                    DataStore.SetFloat("RacePower_" + GameState.currentRace.id.ToString(), sessionPower);
                }else{
                    powerForAI = powerBasedOnPlayer;
                }

                // Capped at 1.3 times the race minimum, for example a minimum of 400 caps the
                // power at 520.
                powerForAI = Mathf.Min(GameState.currentRace.opponentPowerMin * 1.3f, powerForAI);
                isStock = true;
            }

            aiCar.GetComponent<Drivetrain>().maxPower = powerForAI;
            aiCar.GetComponent<Drivetrain>().maxTorque = powerForAI;

            // The AI's gearing, grip, revs, weight, reaction and launch RPM all come from the
            // table entry for its power.
            TuneTable tuneTable = TuneTable.GetTune(powerForAI);


            // Grip varies by ±10% each race.
            float grip = tuneTable.grip * UnityEngine.Random.Range(0.9f,1.1f);

            aiCar.GetComponent<Drivetrain>().finalDriveRatio = tuneTable.FinalRatio();
            aiCar.GetComponent<Axles>().rearAxle.forwardGripFactor = grip;
            aiCar.GetComponent<Axles>().rearAxle.wheels[0].forwardGripFactor = grip;
            aiCar.GetComponent<Axles>().rearAxle.wheels[1].forwardGripFactor = grip;
            aiCar.GetComponent<Drivetrain>().maxRPM = tuneTable.maxRPM;

            // If the table weight is above the player's weight in a non-bracket race, the AI gets
            // 1 to 5% more than the player. Otherwise a player-derived power uses the player's
            // weight, and any other case uses the table weight.
            if (tuneTable.weight > weight && !GameState.currentRace.isBracket)
            {
                aiCar.GetComponent<Rigidbody>().mass = weight * UnityEngine.Random.Range(1.01f, 1.05f);
            }
            else if (isStock)
            {
                aiCar.GetComponent<Rigidbody>().mass = weight;
            }
            else
            {
                aiCar.GetComponent<Rigidbody>().mass = tuneTable.weight;
            }
            // Stored so the cosmetic step below can decide on wheelie bars from the grip that was
            // actually used.
            aiCarController.originalRearGrip = grip;

            // The shift point is skill times (max RPM − 100), for example 0.9 × (8000 − 100) =
            // 7110, rounded to a whole RPM.
            float shiftPoint = GameState.currentRace.opponentSkill * (tuneTable.maxRPM - 100);

            aiCarController.shiftPoints = Mathf.RoundToInt(shiftPoint);
            aiCarController.maxReaction = tuneTable.reaction;
            aiCarController.launchRPM = tuneTable.launchRPM;

            // Only slots 2 through 6 are set for the AI; slot 7 keeps its prefab value.
            aiCar.GetComponent<Drivetrain>().gearRatios[2] = tuneTable.firstRatio;
            aiCar.GetComponent<Drivetrain>().gearRatios[3] = tuneTable.secondRatio;
            aiCar.GetComponent<Drivetrain>().gearRatios[4] = tuneTable.thirdRatio;
            aiCar.GetComponent<Drivetrain>().gearRatios[5] = tuneTable.fourthRatio;
            aiCar.GetComponent<Drivetrain>().gearRatios[6] = tuneTable.fifthRatio;


            Debug.Log("=========================");
        }

        // Owned vehicles: the car's own blower, wheelie bar and parachute flags decide its
        // accessories, replacing what the tune step set.
        if (playerCar.GetComponent<ApplyVehicleStyle>() != null && GameState.currentRace.type != RaceType.HIREDGUN)
        {
            ApplyVehicleStyle appliedStyle = playerCar.GetComponent<ApplyVehicleStyle>();
            appliedStyle.showScoop = GameState.CurrentVehicle.hasBlower;
            appliedStyle.showWheelieBars = GameState.CurrentVehicle.hasWheelieBar;
            appliedStyle.showParachutes = GameState.CurrentVehicle.hasParachutes;
            appliedStyle.isExtraGloss = GameState.CurrentVehicle.HasModification(Modification.GetByName("Chrome Paint").id);
            appliedStyle.isMatte = GameState.CurrentVehicle.HasModification(Modification.GetByName("Matte Paint").id);
            appliedStyle.SetAccessories(Style.Translate(appliedStyle, GameState.CurrentVehicle));


            // In test-n-tune with the ghost on, aiCar is the ghost, so it copies the player's
            // scoop, wheelie bars and style.
            if (GameState.currentRace.type == RaceType.TESTNTUNE)
            {
                if (RaceScreen.Instance.ghostOn)
                {
                    // CHECK FOR AI CAR
                    if (aiCar != null)
                    {
                        ApplyVehicleStyle aiAppliedStyle = aiCar.GetComponent<ApplyVehicleStyle>();
                        aiAppliedStyle.showScoop = GameState.CurrentVehicle.hasBlower;
                        aiAppliedStyle.showWheelieBars = GameState.CurrentVehicle.hasWheelieBar;
                        aiAppliedStyle.SetAccessories(Style.Translate(appliedStyle, GameState.CurrentVehicle));
                    }


                }

            }
        }else if(playerCar.GetComponent<ApplyVehicleStyle>() != null)
		{
			// IS HIRED GUN
			playerCar.GetComponent<ApplyVehicleStyle>().SetAccessories(Style.Translate(playerCar.GetComponent<ApplyVehicleStyle>(), GameState.CurrentHiredGunVehicle));
		}


        // The AI car's look comes from the race's power adder, its grip and the race's opponent
        // colour; test-n-tune is skipped because the ghost was styled above.
        if (aiCar != null)
        {
            if (aiCar.GetComponent<ApplyVehicleStyle>() != null && GameState.currentRace.type != RaceType.TESTNTUNE)
            {
                ApplyVehicleStyle appliedStyle = aiCar.GetComponent<ApplyVehicleStyle>();
                aiCar.GetComponent<WheelieBar>().Initialize();
                appliedStyle.useAlternativeMaterial = true;

                if (GameState.currentRace.opponentPoweradder.ToUpper().Contains("BLOWN"))
                {
                    appliedStyle.showScoop = true;
                }
                else
                {
                    appliedStyle.showScoop = false;
                }

                if (aiCarController != null && aiCarController.originalRearGrip > 3f)
                {
                    appliedStyle.showWheelieBars = true;
                }
                else
                {
                    appliedStyle.showWheelieBars = false;
                }

                // The style is built without a vehicle, and then its colour is replaced with the
                // race's opponent colour.
                Style newStyle = Style.Translate(appliedStyle, null);
                newStyle.Color = GameState.currentRace.opponentColor;
                appliedStyle.SetAccessories(newStyle);
            }
        }
    }

    #region Helpers
    // Setups camera to start position
    void SetupCamera()
    {
        // Puts the camera back at the start pose before the new car is attached.
        carCamera.transform.position = cameraStart.position;
        carCamera.transform.rotation = cameraStart.rotation;
    }

    /// <summary>
    /// Loads a prefab by resource name, puts it under the track with a uniform scale and returns it
    /// inactive, so the caller decides whether to show it.
    /// </summary>
    GameObject CreateTrack(string resourceName)
	{
		GameObject result = (GameObject)Instantiate(Resources.Load(resourceName));
        result.transform.parent = track.transform;
        result.transform.localScale = new Vector3(0.9784736f, 0.9784736f, 0.9784736f);
        result.SetActive(false);
		return result;
	}

	/// <summary>
	/// A track piece that already exists is only hidden. A missing one is created, hidden, only
	/// when the current location is in trackIDs, for example location 5 with IDs {4,5,6}. Passing
	/// by ref lets the new object be stored in the field so later races reuse it.
	/// </summary>
	void SetupOrDisableTrack(ref GameObject go, string resourceName, int[] trackIDs)
	{
		if(go != null)
		{
			go.SetActive (false);
		}else{
			for(int i = 0; i < trackIDs.Length; i++)
			{
				if(GameState.currentRace.locationID == trackIDs[i])
				{
					go = CreateTrack (resourceName);
					break;
				}
			}

		}
	}

    void SetupTrack()
    {
		// The graphics quality defaults to 2 when none is saved and is passed to each shown
		// track's LOD.
		int currentQuality = DataStore.GetInt("GraphicsQuality", 2);
        // Every preset track is hidden first so that only the one for this location is shown
        // below.
        if (trackCity != null)
        {
            trackCity.SetActive(false);
        }
        if (trackCounty != null)
        {
            trackCounty.SetActive(false);
        }
        if (trackState != null)
        {
            trackState.SetActive(false);
        }
        if (trackNational != null)
        {
            trackNational.SetActive(false);
        }

		if(trackAirport != null)
		{
			trackAirport.SetActive(false);
		}


		// These pieces are loaded on demand, so each field stays null until its location is first
		// raced.
		SetupOrDisableTrack(ref trackWarehouse, "TrackAccessories_Warehouse", new int[] { 8 });
		SetupOrDisableTrack(ref trackWorld, "TrackAccessories_World", new int[] { 4, 5, 6 });
		SetupOrDisableTrack(ref trackCityCenter, "TrackAccessories_CityStreet", new int[] { 7 });
		SetupOrDisableTrack(ref trackAirport, "TrackAccessories_Airport", new int[] { 9 });

        if (trackDrag != null)
        {
            trackDrag.SetActive(false);
        }

        // Locations 1 to 3 show the city track, 4 to 6 the world track, and both groups also show
        // the drag strip. Locations 7, 8 and 9 show their own track. Any other ID shows no track.
        switch (GameState.currentRace.locationID)
        {
            case 1:
                trackCity.SetActive(true);
                trackDrag.SetActive(true);
				trackCity.GetComponent<LOD> ().SetLOD (currentQuality);
                break;
            case 2:
                trackCity.SetActive(true);
				trackCity.GetComponent<LOD> ().SetLOD (currentQuality);
                trackDrag.SetActive(true);
                break;
            case 3:
                trackCity.SetActive(true);
				trackCity.GetComponent<LOD> ().SetLOD (currentQuality);
                trackDrag.SetActive(true);
                break;
            case 4:
                trackWorld.SetActive(true);
				trackWorld.GetComponent<LOD> ().SetLOD (currentQuality);
                trackDrag.SetActive(true);
                break;
            case 5:
                trackWorld.SetActive(true);
				trackWorld.GetComponent<LOD> ().SetLOD (currentQuality);
                trackDrag.SetActive(true);
                break;
            case 6:
                trackWorld.SetActive(true);
				trackWorld.GetComponent<LOD> ().SetLOD (currentQuality);
                trackDrag.SetActive(true);
                break;
            case 7:
                trackCityCenter.SetActive(true);
				trackCityCenter.GetComponent<LOD> ().SetLOD (currentQuality);
                break;
            case 8:
                trackWarehouse.SetActive(true);
                break;
            case 9:
                trackAirport.SetActive(true);
                break;

        }

        // Locations 7 and 8 use short draw distances with the same dark fog and the night skybox.
        // Location 9 draws out to 5000, and every other location to 2500, both with the day
        // skybox.
        if(GameState.currentRace.locationID == 7){
            //CITY
            carCamera.GetComponent<Camera>().farClipPlane = 300f;
            RenderSettings.fogStartDistance = 250f;
            RenderSettings.fogEndDistance = 300f;
            RenderSettings.fog = true;
            RenderSettings.fogColor = new Color(0.109803922F, 0.109803922F, 0.109803922F);
            RenderSettings.skybox = nightSkybox;
        }else if(GameState.currentRace.locationID == 8){
            //WAREHOUSE
            carCamera.GetComponent<Camera>().farClipPlane = 500f;
            RenderSettings.fogStartDistance = 200f;
            RenderSettings.fogEndDistance = 500f;
            RenderSettings.fog = true;
            RenderSettings.fogColor = new Color(0.109803922F, 0.109803922F, 0.109803922F);
            RenderSettings.skybox = nightSkybox;
        }else if(GameState.currentRace.locationID == 9)
		{
			carCamera.GetComponent<Camera> ().farClipPlane = 5000f;
			RenderSettings.fogStartDistance = 1000;
			RenderSettings.fogEndDistance = 5000;
			RenderSettings.fog = true;
			RenderSettings.fogColor = new Color (0.56470588235f, 0.63529411765f, 0.64705882353f);
			RenderSettings.skybox = daySkybox;
		} else{
            carCamera.GetComponent<Camera>().farClipPlane = 2500f;
            RenderSettings.fog = true;
            RenderSettings.fogStartDistance = 1000;
            RenderSettings.fogEndDistance = 2500;
            RenderSettings.fogColor = new Color(0.56470588235F, 0.63529411765F, 0.64705882353F);
            RenderSettings.skybox = daySkybox;
        }
    }

    void SetRedline()
    {
		// The drag strip is shown for locations up to 6, matching the cases in SetupTrack that
		// show it.
		if(GameState.currentRace.locationID <= 6){
			trackDrag.SetActive(true);
		}

        if (redline != null)
        {
            // The 7500 default is replaced in both branches below.
            float maxRPM = 7500f;
			if(GameState.currentRace.type == RaceType.HIREDGUN)
			{
				maxRPM = GameState.CurrentHiredGunVehicle.MaxRevs();
			}else{
				maxRPM = GameState.CurrentVehicle.MaxRevs();
			}

            // The angle is linear in max revs, with 39 degrees for every 1500 RPM: 7500 gives 30,
            // 8250 gives 10.5 and 9000 gives −9.
            float maxRPMDifferent = 9000 - maxRPM;

            float scaleDown = 1 - (maxRPMDifferent / 1500);

            float result = scaleDown * -39f + 30;

            redline.transform.rotation = Quaternion.Euler(0, 0, result);
        }
        else
        {
            Debug.Log("REDLINE WAS NULL");
        }
    }

    void SetupCars()
    {
        // Regular races load the prefab locally, while multiplayer spawns it through Photon so the
        // other players see it too.
        if (GameState.currentRace.type != RaceType.HIREDGUN && GameState.currentRace.type != RaceType.MULTIPLAYER)
        {
            playerCar = (GameObject)Instantiate(Resources.Load(GameState.CurrentVehicle.resourceName));
        }
        else if (GameState.currentRace.type == RaceType.MULTIPLAYER)
        {
            playerCar = PhotonNetwork.Instantiate(GameState.CurrentVehicle.resourceName, Vector3.zero, Quaternion.identity, 0);
        }else if (GameState.currentRace.type == RaceType.HIREDGUN) {
			// CurrentHiredGunVehicle is set here from the race id; ConfigureCars and SetRedline
			// read it later.
			GameState.CurrentHiredGunVehicle = Race.HiredGunVehicle (GameState.currentRace.id);
			playerCar = (GameObject)Instantiate (Resources.Load (GameState.CurrentHiredGunVehicle.resourceName));
		}

        // The UI's view cameras are taken from the car's child object named "Cameras".
        UIController.Instance.carCameras = playerCar.transform.Find("Cameras");
		UIController.Instance.ShowView ();

        // GHOST
        if (ghostCar != null)
        {
            // A ghost from the previous setup is removed before any new one is made.
            Debug.Log("Destroying old ghost car");
            Destroy(ghostCar);
            ghostCar = null;
        }

        // Loads this vehicle's saved replay for the ghost and starts a fresh recording that
        // follows the new player car.
        if (GameState.currentRace.type == RaceType.TESTNTUNE && RaceScreen.Instance.ghostOn)
        {
            // LOAD SELECTED REPLAY
            UIController.Instance.replayManagerReplay.Load(GameState.CurrentVehicle.resourceName + "_Replay");
            UIController.Instance.replayManager.Clear();
            UIController.Instance.replayManager.recordTarget = playerCar.transform;
        }

        // Kept in GameState so other code can read the player's lane.
        GameState.playerLaneIndex = playerLaneIndex;
        if (createAI)
        {
            Debug.Log("Creating AI");
            // The opponent's prefab comes from the race data.
            aiCar = (GameObject)Instantiate(Resources.Load(GameState.currentRace.opponentResourceName));
        }
        else
        {
            // ghost mode

            if (GameState.currentRace.type == RaceType.TESTNTUNE && UIController.Instance.replayManagerReplay.replayLoaded && RaceScreen.Instance.ghostOn)
            {
                // The ghost is only made when a replay actually loaded; it uses the player's own
                // prefab.
                Debug.Log("Creating Ghost Car");
                aiCar = (GameObject)Instantiate(Resources.Load(GameState.CurrentVehicle.resourceName));
                ghostCar = aiCar;

                // TOTALLY UNARMED
                Destroy(aiCar.GetComponent<AxisCarController>());
                // The drivetrain, car dynamics, rigidbody and every child mesh collider are
                // removed so the replay can move the ghost without physics.
                Destroy(aiCar.GetComponent<CarDynamics>());
                Destroy(aiCar.GetComponent<Drivetrain>());
                Utility.RemoveAllComponents(aiCar, true);
                Destroy(aiCar.GetComponent<Rigidbody>());
                MeshCollider[] colliders = aiCar.transform.GetComponentsInChildren<MeshCollider>();

                foreach(MeshCollider collider in colliders)
				{
                    Destroy(collider);
				}

                // The replay moves the ghost, and its x position is replaced with the other lane's
                // offset, for example player lane 0 uses lanePositions[1].
                UIController.Instance.replayManagerReplay.replayTarget = aiCar.transform;
                UIController.Instance.replayManagerReplay.overridePositions = new Vector3(1, 0, 0);
                float positionOveride = lanePositions[playerLaneIndex == 0 ? 1 : 0];

                UIController.Instance.replayManagerReplay.positionOverrideValue = new Vector3(positionOveride, 0, 0);

                // The ghost starts hidden.
                aiCar.SetActive(false);
            }
        }

        // The timing system gets the same controller that ConfigureCars uses through
        // playerCarController.
        playerCarController = playerCar.GetComponent<MobileCarControllerProxy>();
		playerCarController.myLaneIndex = playerLaneIndex;
		playerCarController.isAI = false;
        timing.playerCarController = playerCarController;

        if (createAI)
        {
            // The lane set here is replaced with opponentLaneIndex in SetupTiming.
            aiCarController = aiCar.GetComponent<MobileCarControllerProxy>();
            aiCarController.myLaneIndex = playerLaneIndex;
            aiCarController.isAI = true;
            timing.aiCarController = aiCarController;
        }
        // Two slots, one per lane, which SetupTiming fills.
        UIController.Instance.activeVehicles = new GameObject[2];
        playerCar.transform.parent = track.transform;

        if (createAI)
        {
            aiCar.transform.parent = track.transform;
        }
    }

    /// <summary>
    /// Setups the timing system.
    /// </summary>
    void SetupTiming()
    {
        // Clears the timing boards and dims both win lights from the previous race.
        UIController.Instance.leftTimingBoard.text = "----";
        UIController.Instance.rightTimingBoard.text = "----";

        UIController.Instance.leftWinLightMaterial.color = new Color(0f,0.1f,0f);
        UIController.Instance.rightWinLightMaterial.color = new Color(0f, 0.1f, 0f);

        timing.playerCarController = playerCar.GetComponent<MobileCarControllerProxy>();



        // Multiplayer races count as brackets for the BRACKET type and the three INDEX types;
        // other races use the race's own flag.
        if (GameState.currentRace is MultiplayerRace)
        {
            MultiplayerRace mRace = (MultiplayerRace)GameState.currentRace;
            if (mRace.multiplayerRaceType == MultiplayerRaceType.BRACKET || mRace.multiplayerRaceType == MultiplayerRaceType.INDEX590 || mRace.multiplayerRaceType == MultiplayerRaceType.INDEX1050 || mRace.multiplayerRaceType == MultiplayerRaceType.INDEX890)
            {
                timing.isBracket = true;
            }
            else
            {
                timing.isBracket = false;
            }
        }
        else {
            timing.isBracket = GameState.currentRace.isBracket;
        }

        // YOU'RE SETTIN UP THE DIALS
        if (timing.isBracket)
        {
            // Only the opponent's dial-in is written to timing here; the player's dial-in is shown
            // on the board from the vehicle.
            timing.dialIn[opponentLaneIndex] = GameState.currentRace.opponentDialIn;

            UIController.Instance.dialLabel.SetActive(true);

            // The left board shows lane 0, so the player's dial-in goes to whichever side matches
            // the player's lane.
            if (playerLaneIndex == 0)
            {
                UIController.Instance.rightDial.text = timing.dialIn[1].ToString("0.000");
                UIController.Instance.leftDial.text = GameState.CurrentVehicle.dialIn.ToString("0.000");
            }
            else
            {
                UIController.Instance.leftDial.text = timing.dialIn[0].ToString("0.000");
                UIController.Instance.rightDial.text = GameState.CurrentVehicle.dialIn.ToString("0.000");
            }
            Debug.Log("Left: " + UIController.Instance.leftDial.text);
            Debug.Log("Right: " + UIController.Instance.rightDial.text);
        }
        else
        {
            // Heads-up races clear both dial-ins.
            timing.dialIn[opponentLaneIndex] = 0f;
            timing.dialIn[playerLaneIndex] = 0f;
            UIController.Instance.dialLabel.SetActive(false);
        }

        if (createAI)
        {
            // Sets the AI's lane to the opponent lane.
            timing.aiCarController = aiCar.GetComponent<MobileCarControllerProxy>();
            timing.aiCarController.myLaneIndex = opponentLaneIndex;
            timing.aiCarController.isAI = true;
        }

        timing.playerLaneIndex = playerLaneIndex;

        // Each lane's timing point is the car's child object named "FrontWheelContact".
        timing.vehicleContact[playerLaneIndex] = playerCar.transform.Find("FrontWheelContact");
        UIController.Instance.activeVehicles[playerLaneIndex] = playerCar;

        if (createAI)
        {
            timing.vehicleContact[opponentLaneIndex] = aiCar.transform.Find("FrontWheelContact");
            UIController.Instance.activeVehicles[opponentLaneIndex] = aiCar;
        }
		else
        {
            // With no opponent, the opponent lane has no contact point.
            timing.vehicleContact[opponentLaneIndex] = null;
        }

        // Called last, after all timing fields and lanes are set.
        timing.Initialize();
    }
    #endregion
}
