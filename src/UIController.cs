/*
 * Runs the game's menus, garage showroom and in-race HUD through one scene-wide instance. Start
 * stores that instance in Instance, subscribes to the race timing's RaceComplete event and opens
 * the Main screen. Screens are switched by GameObject name, and every ShowScreen overload ends in
 * the one that takes a window and four flags; that overload also sets lighting, the friends list,
 * the dyno flag, multiplayer race state and tune save/load. The vehicles array holds display
 * models parallel to the Vehicle.Vehicles catalogue: LoadVehicles sizes it, ShowVehicle
 * instantiates models on demand, and vehicleIndex points into both arrays. Update runs the
 * per-frame effects: the turntable easing, chat reconnection, the blinking blown-engine warning,
 * camera shake and the pause button's visibility.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using ExitGames.Client.Photon.Chat;
using System;
using ExitGames.Client.Photon;
using System.Collections.Generic;

public class UIController : MonoBehaviour
{
    public GameObject[] screens;
    public GameObject[] activeVehicles = new GameObject[2];
    public bool requireKey;
    public CloudManager cloudManager;
	public RaceTiming timing;
	public SetCustomColor customColorPicker;	
    public GameObject enterCode;
    public GameObject header;
	public GameObject topHeader;
	public GameObject background;
    public GameObject track;
    public GameObject carCamera;
    public Transform cameraStart;
    public Camera uiCamera;
    public Transform carCameras;
    public GameObject[] vehicles;
    public GameObject turnTable;
    public GameObject raceUI;
    public GameObject homeUI;
    public GameObject enterDialIn;
    public GameObject loadingScreen;
    public GameObject pauseScreen;
	public GameObject pauseButton;
    public GameObject messageScreen;
	public GameObject buyGoldPopUp;	
    public GameObject brakeButton;
    public GameObject quitWarning;
    public GameObject quitButton;
	public GameObject comingSoon;
    public GameObject rightAnchor;
    public GameObject leftAnchor;
	public GameObject leaderboardButton;
	public UITexture tractionControl;
	public UITexture shiftLight;
    public UILabel quitWarningCost;
    public UILabel messageLabel;
	public UILabel engineState;
	public UILabel tiresState;
	public UILabel repairCost;
	public UILabel repairCostGold;
	public UILabel waitingLabel;
	public GameObject repairSection;
	public GameObject colorPicker;
    /// <summary>
    /// Set by ShowBlownEngine and cleared by StartRace; while it is true, Update blinks the
    /// blownEngine object on and off.
    /// </summary>
    private bool engineBlown;
    public RaceSetup raceSetup;
    public  GameObject blownEngine;
    public GameObject infoBox;
    public GameObject twistedAd;
    public GameObject sun;
    public UILabel winLossRecord;
    public UILabel winStreak;
    public UILabel streakStatus;
	public UILabel dailyRacesStatus;
    public GameObject sessionRecord;
    public GameObject signInPrompt;
    public GameObject streakData;
    public GameObject cameraOil;
    public GameObject dialLabel;
    public UILabel leftDial;    
    public UILabel rightDial;
    public UILabel rightTimingBoard;
    public UILabel leftTimingBoard;
    public Material leftWinLightMaterial;
    public Material rightWinLightMaterial;
    public bool wantedLeaderboard;
    public Vector3 cameraIn;
    public Vector3 cameraOut;
    /// <summary>
    /// ShowScreen sets this to cameraIn or cameraOut when Main opens, depending on inGarage; Start
    /// seeds it from the garage camera's local position.
    /// </summary>
    private Vector3 cameraTarget;
    public float cameraMoveDamping = 1f;
    public bool autoRotate = true;
    public Transform garageCamera;        
    public bool onDyno;
    public RaceScreen raceScreen;
    public DynoRoomScreen dynoScreen;
    public GameObject inviteFriends;
    public Replay replayManager = null;
    public Replay replayManagerReplay = null;
    /// <summary>
    /// Starting amplitude of a shake. ShakeCamera copies it into cameraShakeTargetMagnitude, which
    /// Update then decays toward zero.
    /// </summary>
    public float cameraShakeMagnitude = 1f;
    /// <summary>
    /// Used as the Lerp rate in Update rather than as a length in seconds, so a larger value ends
    /// the shake sooner.
    /// </summary>
    public float cameraShakeDuration = 2f;
    /// <summary>
    /// Current shake amplitude. Update stops shaking the camera once this drops to 0.01 or below.
    /// </summary>
    public float cameraShakeTargetMagnitude = 0f;
    public Vector3 cameraShakeBasePosition;
    /// <summary>
    /// The Main screen uses the two Inside values and every other screen uses the Outside values
    /// for sun intensity and ambient light.
    /// </summary>
    public float sunIntensityOutside = 1.2f;
    public float sunIntensityInside = 0.3f;
    public float ambientLightInside = 0.8f;
    public float ambientLightOutside = 0.8f;
    /// <summary>
    /// ShowScreen records the last window shown here, so the next screen change can save the tune
    /// after leaving the Tune screen.
    /// </summary>
    public string previousScreen = "Main";
    public UILabel gear;
    public UILabel speed;
    public UILabel cash;
    public UILabel gold;
    public UILabel rep;    
    public UILabel aiGear;    
    public UILabel aiRPM;
    public GameObject tutorial;   
    /// <summary>
    /// Seconds between HandleRaceComplete and ShowResults, scheduled with Invoke.
    /// </summary>
    public float raceOverDelay = 3f;
    public CircularGauage tachometer;
    public CircularGauage tireTemp;
    public GameObject shiftLightOn;
    public GameObject shiftLightOff;
    public UILabel shiftLabel;
    public UISlider vehiclePower;
    public UISlider vehicleGrip;
    public UISlider vehicleWeight;
    public UISlider vehicleStrength;
    public GameObject purgeButton;
    public GameObject startWarning;
    public UILabel startCountdown;    
    public GameObject playerDQ;
    public Transform parachuteHandle;
    public GameObject parachuteUI;
    public GameObject vehicleUI;
    public UILabel vehicleCostCash;
    public UILabel vehicleCostGold;
    public GameObject activateVehicle;
    public GameObject vehicleActive;
    public GameObject purchaseVehicle;
    /// <summary>
    /// Decides how Main is shown: false shows the home UI with the active vehicle, true shows the
    /// vehicle browser with cameraOut. Swipes are only measured while this is true.
    /// </summary>
    public bool inGarage = false;    
	
	public GameObject noCar;
	public GameObject tutorialNag;
	public GameObject buyMembership;

    public bool amazonAdLogging;

    public bool DeployedChutes = false;

    public GameObject wrapShopButton;

    public GameObject wrapShop;

    public DisplayResults displayResultsScript;
    public CareerRaceListHandler careerRaceList;
   
    /// <summary>
    /// Assigned in Start before the first ShowScreen call, because ShowScreen itself writes through
    /// Instance.
    /// </summary>
    public static UIController Instance;

    public bool amazonAdTesting;
    public AdProvider adProvider;
    public bool EnableIncentivizedVideo;
    public bool isAmazon;

    /// <summary>
    /// Shared index into both the vehicles display array and the Vehicle.Vehicles catalogue;
    /// LoadVehicles gives the two arrays the same length.
    /// </summary>
    int vehicleIndex = 0;

    /// <summary>
    /// While true, Update eases the turntable toward 325 degrees about z. ShowWrapShop sets it and
    /// every ShowScreen call clears it.
    /// </summary>
    public bool rotateToDefault;
    public ColorPickerUnityUI wrapColorPicker;
    public ColorPickerUnityUI vehicleColorPicker;
    
	public string amazonAppKey = string.Empty;
    // Use this for initialization
    void Start()
    {
        // Full Implementation
        AdmobAd.Instance().Init(null, "YOUR_ADMOB_AD_UNIT_ID_1", null, "YOUR_ADMOB_AD_UNIT_ID_2", null);

        // Now request the interstitial ad
        AdmobAd.Instance().LoadInterstitialAd(true);
		// Unity Ads start only when that provider is selected and the stored EnableVideoAds flag
		// is still 1, which is also its default when unset.
		if(adProvider == AdProvider.Unity && DataStore.GetInt("EnableVideoAds", 1) == 1)
		{
	        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
        }
        // Stops the device from dimming or sleeping while the game runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        timing.RaceComplete += HandleRaceComplete; 
        // Must be set before ShowScreen, which writes Instance.autoRotate at its end and would
        // otherwise dereference null.
        Instance = this;
		ShowScreen("Main");
		background.SetActive(false);
		// Until the tutorial is marked complete, the nag is shown and vehicles are not loaded;
		// TutorialLater, TutorialNever and ShowResults after the tutorial load them instead.
		if(DataStore.GetInt("TutorialComplete",0) != 1)
		{
			tutorialNag.SetActive(true);
		}
		else
		{
			tutorialNag.SetActive(false);
			LoadVehicles();
		}

        // The quit and membership buttons are removed on iOS and Amazon builds.
        if (GameState.isIOS || GameState.isAmazon)
        {
            quitButton.SetActive(false);
            buyMembership.SetActive(false);
        }

        

		HideMessage();
        Instance.RefreshBalances();
        // With requireKey set and the stored BUL flag not 1, the game opens on the code entry
        // screen and the PIN screen is told the game is locked.
        if (requireKey && DataStore.GetInt("BUL", 0) != 1)
        {
            EnterCode();
            EnterPINScreen.Instance.GameLocked();
        }

        cameraTarget = garageCamera.transform.localPosition;
        // Starting pose of the turntable: 90 degrees about z.
        turnTable.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 90f));
        friendsListScreen.CloseImmediate();
        MultiplayerManager.Instance.Connect();
        Application.targetFrameRate = 60;
	}    

    /// <summary>
    /// Hides the invite button only after the InvitedFriends flag has been stored as 1; otherwise
    /// the button is left as it is.
    /// </summary>
    public void HideInviteFriends()
    {
        if (DataStore.GetInt("InvitedFriends", 0) == 1)
        {
            inviteFriends.SetActive(false);
        }
        
    }
    /// <summary>
    /// Also reached from ShowScreen after four Settings screens in a row; the PIN screen is marked
    /// as remote either way.
    /// </summary>
    public void EnterCode()
    {
        enterCode.SetActive(true);
        EnterPINScreen.Instance.isRemote = true;
    }

    void HandleonBillerReady(UnibillState obj)
    {
    }

    public void ShowTwistedAd()
    {
        twistedAd.SetActive(true);
    }
    public void HideTwistedAd()
    {
        twistedAd.SetActive(false);
    }
    public void TwistedLater()
    {
        // TwistedLater stores 1, while TwistedNever and DownloadTwisted store 2, so the stored
        // value tells "later" apart from "never".
        DataStore.SetInt("TwistedAd", 1);
        HideTwistedAd();
    }
    public void TwistedNever()
    {
        DataStore.SetInt("TwistedAd", 2);
        HideTwistedAd();
    }
    public void DownloadTwisted()
    {
        DataStore.SetInt("TwistedAd", 2);
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.rendavo.twisted");
    }

    /// <summary>
    /// Switches the light's alpha only when it currently holds the opposite extreme. Calling it
    /// every frame therefore leaves the color alone, and an in-between alpha such as 0.5 is never
    /// changed.
    /// </summary>
    public void ShowShiftLight(bool show)
    {
        if(shiftLight == null)
            return;

        if (show)
        {
            if(shiftLight.color.a == 0)
            {
                var color = new Color(shiftLight.color.r, shiftLight.color.g, shiftLight.color.b, 1f);
                shiftLight.color = color;
            }
        }
        else 
        {
            if(shiftLight.color.a == 1)
            {
                var color = new Color(shiftLight.color.r, shiftLight.color.g, shiftLight.color.b, 0f);
                shiftLight.color = color;
            }
        }
    }

    /// <summary>
    /// Same alpha toggling as ShowShiftLight: alpha goes 0 to 1 on show and 1 to 0 on hide, and
    /// other values stay as they are.
    /// </summary>
    public void ShowTractionControl(bool show)
    {
        if(tractionControl == null)
            return;

        if (show)
        {
            if(tractionControl.color.a == 0)
            {
                Color color = new Color(tractionControl.color.r, tractionControl.color.g, tractionControl.color.b, 1f);
                tractionControl.color = color;
            }
        }
        else
        {
            if(tractionControl.color.a == 1)
            {
                Color color = new Color(tractionControl.color.r, tractionControl.color.g, tractionControl.color.b, 0f);
                tractionControl.color = color;
            }
        }    
    }

    

    public void ShowCredits()
    {

        ShowScreen("Credits");
        
    }

    


    /// <summary>
    /// Turns every camera off, then enables exactly one view from the stored Camera value (0 to 6).
    /// Value 0 uses carCamera and its audio listener, 1 to 6 activate a named child of carCameras,
    /// and any other value leaves all views off.
    /// </summary>
    public void ShowView()
    {
        DisableCameras();

        switch (DataStore.GetInt("Camera", 0))
        {
            case 0:
                carCamera.GetComponent<AudioListener>().enabled = true;
                carCamera.GetComponent<Camera>().enabled = true;
                break;
            case 1:
                carCameras.FindChild("CameraHood").gameObject.SetActive(true);
                break;
            case 2:
                carCameras.FindChild("CameraRoof").gameObject.SetActive(true);
                break;
            case 3:
                carCameras.FindChild("CameraDriversAway").gameObject.SetActive(true);
                break;
            case 4:
                carCameras.FindChild("CameraPassengers").gameObject.SetActive(true);
                break;
            case 5:
                carCameras.FindChild("CameraPassengerAway").gameObject.SetActive(true);
                break;
            case 6:
                carCameras.FindChild("CameraDrivers").gameObject.SetActive(true);
                break;
        }

    }

    public void DeployParachutes()
    {
        DeployedChutes = true;
    }
    public void RotateParachuteHandle()
    {
        parachuteHandle.rotation = Quaternion.Euler(new Vector3(0, 0, 330));
    }

	
	

    /// <summary>
    /// Starts at 0 no matter what Camera holds in the DataStore, so the first ChangeView always
    /// goes to view 1.
    /// </summary>
    int currentCamera = 0;
    public void ChangeView()
    {
        DisableCameras();

        // Cycles 0 to 6: from 6 the increment gives 7, which wraps back to 0.
        currentCamera ++;

        if(currentCamera > 6)
        {
            currentCamera = 0;
        }

        // With no carCameras the index still advances but nothing is saved or re-enabled, so every
        // view, carCamera included, stays off.
        if (carCameras != null)
        {
            DataStore.SetInt("Camera",currentCamera);
            ShowView();
        }

    }

    public void InviteFriends()
    {

    }
                        
    /// <summary>
    /// Turns off the main car camera and its listener and deactivates every direct child of
    /// carCameras, so ShowView can enable just one.
    /// </summary>
    public void DisableCameras()
    {
        carCamera.GetComponent<AudioListener>().enabled = false;
        carCamera.GetComponent<Camera>().enabled = false;
        if (carCameras != null)
        { 
            
            foreach(Transform cam in carCameras)
            {
                cam.gameObject.SetActive(false);
            }

        }
    }

   
    /// <summary>
    /// Closes the yes/no, wait and info boxes first so the message shows on its own.
    /// </summary>
    public void PopMessage(string message)
    {
        HideAllBoxes();
        messageLabel.text = message;
        messageScreen.SetActive(true);
    }
    /// <summary>
    /// Reads GameState.currentRace without a null check, so a race must already be set. For
    /// multiplayer races, the PIN is added only when the password is non-empty and shorter than 10
    /// characters; for example "4821" is shown, while a 12-character password gives the plain
    /// waiting text.
    /// </summary>
    public void ShowWaiting()
    {

        HideAllBoxes();
        Debug.Log("Showing waiting...");
        infoBox.SetActive(true);

        if (GameState.currentRace.type == RaceType.MULTIPLAYER)
        {
            MultiplayerRace race = ((MultiplayerRace)GameState.currentRace);

            if (race.password != string.Empty && race.password != null && race.password.Length < 10)
            {
                waitingLabel.text = "Waiting for competitor to join.\r\nRace PIN: " + race.password;
            }
            else
            {
                waitingLabel.text = "Waiting for competitor to join.";
            }
        }
        else
        {
            Debug.Log("Not multiplayer");
        }
    }
    public void PopInfo(string text)
    {
        HideAllBoxes();
        waitingLabel.text = text;
        infoBox.SetActive(true);
    }
    public void HideInfo()
    {
        infoBox.SetActive(false);
    }

    /// <summary>
    /// Closes every dialog this class manages except messageScreen and the pause overlays.
    /// </summary>
    public void HideAllBoxes()
    {
        HideYesNoBox();
        HideWaiting();
        HideWaitBox();
		HideInfo();
    }

    public void HideWaiting()
    {
        infoBox.SetActive(false);
    }

    public void HideMessage()
    {        
        messageScreen.SetActive(false);
    }

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so the roll is 0 to 100. Values 0 to 29
    /// pass, which spills oil on the camera about 30 times in 101.
    /// </summary>
    public void BlownUp()
    {
        Instance.ShowBlownEngine();
        Instance.ShakeCamera();
        if (UnityEngine.Random.Range(0, 101) < 30)
        {
            Instance.cameraOil.SetActive(true);
        }
    }

    public void ShowBlownEngine()
    {
        engineBlown = true;
    }

    /// <summary>
    /// Update jitters the camera around the position recorded here, starting at
    /// cameraShakeMagnitude.
    /// </summary>
    public void ShakeCamera()
    {
        cameraShakeBasePosition = carCamera.transform.position;
        cameraShakeTargetMagnitude = cameraShakeMagnitude;
    }

    public void EnterPIN()
    {
        enterCode.SetActive(true);
    }

    /// <summary>
    /// The tutorial race must be in GameState.currentRace before StartRace, which reads it. The
    /// player takes lane 0 against an AI car.
    /// </summary>
    public void TutorialNow()
    {
        GameState.currentRace = Race.Tutorial();
        tutorial.GetComponent<Tutorial>().Initialize();
        StartRace(0, true);
    }

	public void TutorialLater()
	{
		tutorialNag.SetActive(false);
		LoadVehicles();
	}
	
	public void Quit()
	{
		Application.Quit();
	}
	
	public void TutorialNever()
	{
		tutorialNag.SetActive(false);
        DataStore.SetInt("TutorialComplete", 1);
        LoadVehicles();
    }

    /// <summary>
    /// Unfreezes time and restores audio only when sound is enabled, so muted players stay muted. A
    /// Test-n-Tune race also stops replay recording and playback. A multiplayer race with a payout
    /// adds back the member-discounted amount that StartRace took as the wager. The method then
    /// leaves any Photon room, drops stored room options, returns to Main in garage layout without
    /// background, removes the cars and resets timing.
    /// </summary>
    public void ExitGame()
    {
        pauseScreen.SetActive(false);
        if(GameState.EnableSound)
        {
            AudioListener.pause = false;
        }
        Time.timeScale = 1f;

        if (GameState.currentRace != null)
        {
            if (GameState.currentRace.type == RaceType.TESTNTUNE && Instance.replayManager != null && Instance.replayManagerReplay != null)
            {
                Instance.replayManager.StopRecording();
                Instance.replayManagerReplay.StopReplay();
            }

            if (GameState.currentRace.type == RaceType.MULTIPLAYER && GameState.currentRace.payout > 0)
            {
                GameState.AddCash(Utility.MemberDiscount(GameState.currentRace.payout));
            }

        }

        if (PhotonNetwork.connected && PhotonNetwork.inRoom)
        {
            PhotonNetwork.LeaveRoom();
        }

        if (MultiplayerManager.Instance != null)
        {
            MultiplayerManager.Instance.currentRoomOptions = null;
        }

        ShowScreen("Main", true, true, true, false);
        ClearCars();
        timing.initialized = false;
        GameState.NotBusy();
    }
    /// <summary>
    /// Closes the dial-in entry and clears the busy state that StartRace set.
    /// </summary>
    public void CancelDialIn()
    {
        enterDialIn.SetActive(false);
        GameState.NotBusy();
    }

    public void PauseGame()
    {
        PauseGame(true);
    }

	/// <summary>
	/// With the pause screen, the info box is closed so it doesn't sit over it. Without it, only
	/// the quit warning is closed. Both paths freeze play by setting timeScale to 0 and pausing
	/// audio.
	/// </summary>
	public void PauseOn(bool showPauseScreen)
    {
        if (showPauseScreen)
        {
            infoBox.SetActive(false);
            pauseScreen.SetActive(true);
        }
        else
        {
            quitWarning.SetActive(false);
        }
        AudioListener.pause = true;
        Time.timeScale = 0f;
        
    }
    /// <summary>
    /// Counts direct children of the track that carry a MobileCarControllerProxy; more than one
    /// means an opponent's car is present.
    /// </summary>
    public bool MultipleCars()
    {
        int count = 0;
        foreach (Transform child in Instance.track.transform)
        {
            if (child != null)
            {
                MobileCarControllerProxy controller = child.GetComponent<MobileCarControllerProxy>();
                if (controller != null)
                {
                    count++;
                }
            }
        }
        return count > 1;
    }

    /// <summary>
    /// Removes every car on the track. A car with a child named PhotonView is destroyed through
    /// PhotonNetwork using its root PhotonView component, and others with Object.Destroy.
    /// Object.Destroy takes effect at the end of the frame, so the child list being walked does not
    /// change mid-loop.
    /// </summary>
    public void ClearCars()
    {
        foreach (Transform child in Instance.track.transform)
        {
            if (child != null)
            {
                MobileCarControllerProxy controller = child.GetComponent<MobileCarControllerProxy>();
                if (controller != null)
                {
                    controller.Destroy();
                    if (controller.gameObject != null)
                    {
                        if (controller.gameObject.transform.Find("PhotonView") != null)
                        {
                            PhotonNetwork.Destroy(controller.gameObject.GetComponent<PhotonView>());
                        }
                        else
                        {
                            Destroy(controller.gameObject);
                        }
                    }

                    
                }
            }
        }
    }
	
	/// <summary>
	/// Closes both pause overlays. Audio resumes only when sound is enabled, and time runs again at
	/// normal speed.
	/// </summary>
	public void PauseOff()
	{
		pauseScreen.SetActive(false);
        quitWarning.SetActive(false);

        if (GameState.EnableSound)
        {
            AudioListener.pause = false;
        }

		Time.timeScale = 1f;
    }

    /// <summary>
    /// A timeScale of 0 counts as paused, so anything else that freezes time turns the next call
    /// into an unpause.
    /// </summary>
    public void PauseGame(bool showPauseScreen)
    {
        if (Time.timeScale == 0f)
        {
            PauseOff();
        }
        else
        {
			PauseOn(showPauseScreen);
        }
    }


    void OnApplicationPause(bool paused)
    {
    }
    // Update is called once per frame
    void Update()
    {       
		// Press position for swipe measurement; the release position is taken further down and
		// compared in CalculateMove.
		if (Input.GetMouseButtonDown(0))
		{
            touchDown = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		}

        if (rotateToDefault)
        {
            // Lerp with t = deltaTime × 5 closes a fixed share of the remaining angle each frame;
            // at 60 fps t is about 0.083, so roughly 8 percent per frame, easing out near 325
            // degrees.
            turnTable.transform.localRotation = Quaternion.Lerp(turnTable.transform.localRotation, Quaternion.Euler(0, 0, 325), Time.deltaTime * 5f);
        }
        // Retries the chat connection on every frame in which the client is disconnected or
        // uninitialized and the player is logged in.
        if (CommunicationHandler.Instance.communicationClient.State == ChatState.Disconnected || CommunicationHandler.Instance.communicationClient.State == ChatState.Uninitialized)
        {
            if (GameState.LoggedIn)
            {
                CommunicationHandler.Instance.Connect();
            }
        }
        if (engineBlown)
        {
            // Blinks about once a second: at Time.time 1.6 the rounded value 2 is even and the
            // warning shows, and at 2.6 it rounds to 3 and hides.
            if ((Mathf.RoundToInt(Time.time)) % 2 == 0)
            {
                blownEngine.SetActive(true);
            }
            else
            {
                blownEngine.SetActive(false);
            }
        }
        else
        {
            // Checks activeSelf first so the deactivation and its log happen once rather than
            // every frame.
            if (blownEngine.activeSelf)
            {
                Debug.Log("Disabling blown engine");
                blownEngine.SetActive(false);
            }
		}
		if (Input.GetMouseButtonUp(0))
		{
            touchUp = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            CalculateMove();
		}

        if (cameraShakeTargetMagnitude > .01f)
        {
            // One random offset is applied to both x and y, so the camera jitters along a diagonal
            // while z is kept.
            float offset = UnityEngine.Random.Range(-cameraShakeTargetMagnitude, cameraShakeTargetMagnitude);
            carCamera.transform.position = new Vector3(cameraShakeBasePosition.x + offset, cameraShakeBasePosition.y + offset, carCamera.transform.position.z);
            // Exponential decay: with duration 2 at 60 fps about 3.3 percent is lost per frame, so
            // a magnitude of 1 falls below 0.01 after roughly 136 frames, about 2.3 seconds.
            cameraShakeTargetMagnitude = Mathf.Lerp(cameraShakeTargetMagnitude, 0, Time.deltaTime * (cameraShakeDuration));
        }

        // The pause button is hidden during multiplayer races once a second car is on the track,
        // since MultipleCars is true then, and it returns as soon as any of those conditions stops
        // holding.
        if (GameState.currentRace != null && GameState.currentRace.type == RaceType.MULTIPLAYER && pauseButton.activeSelf && MultipleCars())
        {
            pauseButton.SetActive(false);
        }
        else if(!pauseButton.activeSelf)
        {
            if (GameState.currentRace == null || GameState.currentRace.type != RaceType.MULTIPLAYER || !MultipleCars())
            {
                pauseButton.SetActive(true);
            }
        }
           
    }
    private Vector2 touchDown = new Vector2();
    private Vector2 touchUp = new Vector2();
    /// <summary>
    /// Minimum horizontal travel, in screen pixels, for a press and release to count as a swipe.
    /// </summary>
    public int swipeThreshold = 100;
    
   
    public void ShowLeaderboards()
    {
        ShowScreen("Leaderboards");
    }
       
    public void ShowFacebook()
    {
        Application.OpenURL("http://www.facebook.com/NoLimitDragRacing");
    }

    public void FacebookInvite()
    {
    }

    /// <summary>
    /// Wraps forward through the vehicles array: with 5 entries, index 4 goes to 0.
    /// </summary>
    public void NextVehicle()
    {
        if (vehicleIndex == vehicles.Length-1)
        {
            vehicleIndex = 0;
        }
        else
        {
            vehicleIndex++;
        }
        ShowVehicle();
    }

    /// <summary>
    /// Bracket races charge their member-discounted wager here rather than in StartRace, after the
    /// dial-in is stored on the vehicle and in the player's timing lane and the vehicle is saved.
    /// The race screen opens without header or background.
    /// </summary>
    public void SetDialIn(float dialIn)
    {
        GameState.CurrentVehicle.dialIn = dialIn;
        timing.dialIn[GameState.playerLaneIndex] = GameState.CurrentVehicle.dialIn;
        GameState.CurrentVehicle.Save();
        if (GameState.currentRace.payout > 0)
        {
            GameState.SpendCashOrGold(Utility.MemberDiscount(GameState.currentRace.payout));
        }
        ShowScreen("Play", true, false, false, false);
        enterDialIn.SetActive(false);
    }

    /// <summary>
    /// Wraps backward: index 0 goes to the last entry.
    /// </summary>
    public void PreviousVehicle()
    {
        if (vehicleIndex == 0)
        {
            vehicleIndex = vehicles.Length-1;
        }
        else
        {
            vehicleIndex--;
        }
        ShowVehicle();
    }

	public Color GetColor()
	{
		return Vehicle.Vehicles[vehicleIndex].color;
	}
	
	public void SetColor(Color color)
	{
		SetColor(color, true);
	}
	
	/// <summary>
	/// Acts only when the displayed model has ApplyVehicleStyle; vehicles[vehicleIndex] must
	/// already exist. It updates the catalogue entry, recolors the model and saves user data.
	/// Passing false lets a caller change the color without pushing it back into the custom color
	/// sliders.
	/// </summary>
	public void SetColor(Color color, bool updateSliders)
	{
		if(vehicles[vehicleIndex].GetComponent<ApplyVehicleStyle>() != null)
		{
			Vehicle.Vehicles[vehicleIndex].color = color;
			vehicles[vehicleIndex].GetComponent<ApplyVehicleStyle>().SetColor(color);
			Vehicle.SaveUserData(Vehicle.Vehicles[vehicleIndex]);
			if(updateSliders == true)
			{
				customColorPicker.UpdateSliders(color);
			}
		}	
	}
    /// <summary>
    /// Hides the model currently shown, then looks up the active vehicle in the catalogue by
    /// resourceName. If the model is already loaded, its blower, wheelie bars, paint finish,
    /// wheels, accessories and color are refreshed. ShowVehicle then displays it, building it first
    /// if needed. With no active vehicle, only the no-car prompt appears.
    /// </summary>
    public void ShowCurrentVehicle()
    {
        Debug.Log("Showing current vehicle");
        if (vehicles[vehicleIndex] != null)
        {
            vehicles[vehicleIndex].SetActive(false);
        }

        if (GameState.CurrentVehicle == null)
        {
            noCar.SetActive(true);
            return;
        }

        for (int i = 0; i < Vehicle.Vehicles.Length; i++)
        {
            if (Vehicle.Vehicles[i].resourceName == GameState.CurrentVehicle.resourceName)
            {
                vehicleIndex = i;
                if (vehicles[vehicleIndex] != null)
                {
                    var vehicleStyle = vehicles[vehicleIndex].GetComponent<ApplyVehicleStyle>();
                    vehicleStyle.showScoop = GameState.CurrentVehicle.hasBlower;
                    vehicleStyle.showWheelieBars = GameState.CurrentVehicle.hasWheelieBar;

                    // Matte is checked first, so a vehicle with both paint mods installed shows
                    // matte.
                    if (GameState.CurrentVehicle.HasModificationInstalled("Matte Paint"))
                    {
                        vehicleStyle.isMatte = true;
                        vehicleStyle.isExtraGloss = false;
                    }
                    else if (GameState.CurrentVehicle.HasModificationInstalled("Chrome Paint"))
                    {
                        vehicleStyle.isMatte = false;
                        vehicleStyle.isExtraGloss = true;
                    }
                    else
                    {
                        vehicleStyle.isMatte = false;
                        vehicleStyle.isExtraGloss = false;
                    }

                    if (GameState.CurrentVehicle.HasModificationInstalled("Black Wheels"))
                    {
                        Debug.Log("THEY HAVE BLACK WHEELS");
                        vehicleStyle.isBlackWheels = true;
                    }
                    else
                    {
                        Debug.Log("THEY DON'T HAVE BLACK WHEELS");
                        vehicleStyle.isBlackWheels = false;
                    }

                    vehicleStyle.SetAccessories(Style.Translate(vehicleStyle, GameState.CurrentVehicle), false);
                    SetColor(GameState.CurrentVehicle.color);
                }
                ShowVehicle();
                break;
            }
        }
    }

    public void RestorePurchases()
    {
        if (!GameState.IsMember)
        {
            UnibillProxy.Instance.RestorePurchases();
        }
        else
        {
            PopMessage("You're already a member!");
        }
    }

    /// <summary>
    /// Hood wraps come back as a two-element array: index 0 is the scoop hood control and index 1
    /// the cowl hood control.
    /// </summary>
    public TextureScaler CurrentVehicleWrapControl()
    {
        return vehicles[vehicleIndex].GetComponent<ApplyVehicleStyle>().wrapControl;
    }
    public TextureScaler[] CurrentVehicleHoodWrapControls()
    {
        TextureScaler[] controls = new TextureScaler[2];
        controls[0] = vehicles[vehicleIndex].GetComponent<ApplyVehicleStyle>().scoopHoodWrapControl;
        controls[1] = vehicles[vehicleIndex].GetComponent<ApplyVehicleStyle>().cowlHoodWrapControl;
        return controls;
    }

    /// <summary>
    /// Shows the model at vehicleIndex. Repair and color controls appear only when it is the active
    /// vehicle, and the custom picker also needs the Custom Paint mod. The &amp;&amp; stops the
    /// CurrentVehicle lookup when there is no active vehicle.
    /// </summary>
    public void ShowVehicle()
    {
        bool showButtons = false;
        if (GameState.CurrentVehicle != null)
        {
            if (Vehicle.Vehicles[vehicleIndex].resourceName == GameState.CurrentVehicle.resourceName)
            {
                showButtons = true;
            }
        }

        repairSection.SetActive(showButtons);
        colorPicker.SetActive(showButtons);
        customColorPicker.gameObject.SetActive(showButtons && GameState.CurrentVehicle.HasModification(Modification.GetByName("Custom Paint").id));

        // First display of this vehicle builds a static copy from Resources. Its driving and
        // physics components are stripped, it is set to layer 10, and it is placed on the
        // turntable at a fixed offset, two-thirds scale and a 90-degree x rotation. It is kept
        // inactive until the loop below.
        if (vehicles[vehicleIndex] == null)
		{
			vehicles[vehicleIndex] = Instantiate(Resources.Load(Vehicle.Vehicles[vehicleIndex].resourceName)) as GameObject;
			
			
			vehicles[vehicleIndex].SetActive(false);
			Destroy(vehicles[vehicleIndex].GetComponent<AxisCarController>());
            Destroy(vehicles[vehicleIndex].GetComponent<CarDynamics>());
            Destroy(vehicles[vehicleIndex].GetComponent<Drivetrain>());
			Utility.RemoveAllComponents(vehicles[vehicleIndex], true);
			Utility.SetLayer (vehicles[vehicleIndex], 10);
			Destroy(vehicles[vehicleIndex].GetComponent<Rigidbody>());
            vehicles[vehicleIndex].transform.parent = turnTable.transform;
            vehicles[vehicleIndex].transform.localPosition = new Vector3(-0.09f, 0.3f, 0.5f);
            vehicles[vehicleIndex].transform.localScale = new Vector3(.66f, .66f, .66f);
			vehicles[vehicleIndex].transform.localRotation = Quaternion.Euler (new Vector3(90,0,0));
			ApplyVehicleStyle vehicleStyle = vehicles[vehicleIndex].GetComponent<ApplyVehicleStyle>();
			
						
			// Owned vehicles load the saved user data and show their real options and color.
			// Unowned ones get no scoop or wheelie bars and the accessories Style.Translate gives
			// for a null vehicle.
			if(Vehicle.OwnsVehicle(Vehicle.Vehicles[vehicleIndex].resourceName))
			{ 
				Vehicle.LoadUserData(Vehicle.Vehicles[vehicleIndex]);

                vehicleStyle.showScoop = Vehicle.Vehicles[vehicleIndex].hasBlower;
                vehicleStyle.showWheelieBars = Vehicle.Vehicles[vehicleIndex].hasWheelieBar;

                if (Vehicle.Vehicles[vehicleIndex].HasModificationInstalled("Matte Paint"))
                {
                    vehicleStyle.isMatte = true;
                    vehicleStyle.isExtraGloss = false;
                }
                else if (Vehicle.Vehicles[vehicleIndex].HasModificationInstalled("Chrome Paint"))
                {
                    vehicleStyle.isMatte = false;
                    vehicleStyle.isExtraGloss = true;
                }
                else
                {
                    vehicleStyle.isMatte = false;
                    vehicleStyle.isExtraGloss = false;
                }

                Debug.Log("Checking for black wheels");
                if (Vehicle.Vehicles[vehicleIndex].HasModificationInstalled("Black Wheels"))
                {
                    vehicleStyle.isBlackWheels = true;
                    Debug.Log("Has black wheels!");

                }
                else
                {
                    vehicleStyle.isBlackWheels = false;
                    Debug.Log("No black wheels!");
                }


                vehicleStyle.SetAccessories(Style.Translate(vehicleStyle, Vehicle.Vehicles[vehicleIndex]), false);
				SetColor(Vehicle.Vehicles[vehicleIndex].color);			    			  
			}
			else
			{
				vehicleStyle.showScoop = false;
				vehicleStyle.showWheelieBars = false;
				vehicleStyle.SetAccessories(Style.Translate(vehicleStyle, null), false); 
			}
											
		}
		// Exactly the selected model stays active; all other built models are deactivated.
		for (int i = 0; i < vehicles.Length; i ++)
        {
			if (i != vehicleIndex && vehicles[i] != null)
            {
				vehicles[i].SetActive(false);
            }
            else if(vehicles[i] != null)
			{
				vehicles[i].SetActive(true);
			}
		}
        SetVehicleInfo();
	}

    /// <summary>
    /// Any status other than COMPLETE, not just a lack of funds, sends the player to the coin shop.
    /// On success, engine and tire state are both reset to 20.
    /// </summary>
    public void RepairNow()
    {
        PurchaseStatus status = Purchase.Item(GameState.RepairCosts);
        if (status == PurchaseStatus.COMPLETE)
        {
            GameState.EngineState = 20;
            GameState.TireState = 20;

            SetVehicleInfo();
        }
        else
        {
            Instance.ShowScreen("BuyCoins");
        }
    }

    /// <summary>
    /// Loads saved data for the selected catalogue vehicle on every call. The four sliders show its
    /// totals as fractions of the game maximums, so power at half of MAX_POWER reads 0.5. The
    /// buttons then follow one of three states: active, owned but inactive, or for sale.
    /// </summary>
    public void SetVehicleInfo()
    {
        bool showButtons = false;
        if (GameState.CurrentVehicle != null)
        {
            if (Vehicle.Vehicles[vehicleIndex].resourceName == GameState.CurrentVehicle.resourceName)
            {
                showButtons = true;
                engineState.text = Mathf.RoundToInt(GameState.EngineStatePercentage * 100).ToString() + "%";
                tiresState.text = Mathf.RoundToInt(GameState.TireStatePercentage * 100).ToString() + "%";
                repairCost.text = GameState.RepairCosts.ToString("$0");
                repairCostGold.text = Utility.CashCostToGoldCost(GameState.RepairCosts).ToString();
            }
        }
        Vehicle vehicle = Vehicle.Vehicles[vehicleIndex];
        Vehicle.LoadUserData(vehicle);
        vehiclePower.value = vehicle.TotalPower / GameState.MAX_POWER;
        vehicleGrip.value = vehicle.TotalGrip / GameState.MAX_GRIP;
        vehicleWeight.value = vehicle.TotalWeight / GameState.MAX_WEIGHT;
        vehicleStrength.value = vehicle.TotalStrength / GameState.MAX_STRENGTH;
        
		if (GameState.CurrentVehicle != null && vehicle.resourceName == GameState.CurrentVehicle.resourceName)
        {
            vehicleActive.SetActive(true);
            purchaseVehicle.SetActive(false);
            activateVehicle.SetActive(false);

            if (GameState.CurrentVehicle.canHaveWrap)
            {
                wrapShopButton.SetActive(true);
            }
        }
        else if (vehicle.isOwned)
        {
            vehicleActive.SetActive(false);
            purchaseVehicle.SetActive(false);
            activateVehicle.SetActive(true);
            wrapShopButton.SetActive(false);
        }
        else
        {
            vehicleActive.SetActive(false);
            purchaseVehicle.SetActive(true);
            activateVehicle.SetActive(false);

            // Sale price is member-discounted and rounded, shown as cash, for example 25000 as
            // "$25,000", with its gold equivalent beside it.
            int cost = Mathf.RoundToInt(Utility.MemberDiscount(vehicle.cost));
            vehicleCostCash.text = cost.ToString("$0,0");
			vehicleCostGold.text = Utility.CashCostToGoldCost(cost).ToString();

            wrapShopButton.SetActive(false);
        }

        colorPicker.SetActive(showButtons);
        repairSection.SetActive(showButtons);

		// The FunnyCar entry swaps both side anchors for the coming-soon panel.
		if(Vehicle.Vehicles[vehicleIndex].resourceName == "FunnyCar")
		{
			rightAnchor.SetActive(false);
			leftAnchor.SetActive(false);
			comingSoon.SetActive(true);
		}
		else
		{
			comingSoon.SetActive(false);
			rightAnchor.SetActive(true);
			leftAnchor.SetActive(true);
			
		}
    }

    public void ActivateVehicle()
    {
        GameState.CurrentVehicle = Vehicle.Vehicles[vehicleIndex];
        SetVehicleInfo();
        ShowCurrentVehicle();
    }

    /// <summary>
    /// Runs only while the vehicles array is empty, so the first call builds it to match the
    /// catalogue and later calls return at once. It points vehicleIndex at the active vehicle and
    /// shows it, or shows the no-car prompt.
    /// </summary>
    public void LoadVehicles()
    {
        if (vehicles.Length > 0)
		{
            return;
        }
        vehicles = new GameObject[Vehicle.Vehicles.Length];

        if (GameState.CurrentVehicle != null)
        {
            for (int i = 0; i < Vehicle.Vehicles.Length; i++)
            {
                if (GameState.CurrentVehicle.resourceName == Vehicle.Vehicles[i].resourceName)
                {
                    vehicleIndex = i;
                    break;
                }
            }

            ShowCurrentVehicle();
            noCar.SetActive(false);
        }
        else
        {            
			noCar.SetActive(true);
        }
    }


    /// <summary>
    /// Finds the window by GameObject name and opens it with all flags true. The first match wins,
    /// and an unknown name does nothing.
    /// </summary>
    public void ShowScreen(string name)
    {
        foreach (GameObject element in screens)
        {
            if (element.name == name)
            {
                ShowScreen(element, true, true, true, true);
                break;
            }
        }
    }

    public void ShowScreen(string name, bool hideAll, bool showHeader, bool showTopHeader, bool showBackground)
    {
        foreach (GameObject element in screens)
        {
            if (element.name == name)
            {
                ShowScreen(element, hideAll, showHeader, showTopHeader, showBackground);
                break;
            }
        }
    }

  
    /// <summary>
    /// Marks the game busy and builds the race before anything reads it. Non-bracket races open the
    /// Play screen; multiplayer and quick races with a payout spend the member-discounted wager
    /// here. Bracket races instead open dial-in entry, and SetDialIn charges the wager there.
    /// </summary>
    public void StartRace(int playerLaneIndex, bool createAI)
    {
		GameState.Busy();
        engineBlown = false;       
        raceSetup.Setup(playerLaneIndex, createAI);      
        tutorial.SetActive(GameState.currentRace.isTutorial);
		raceUI.SetActive(true);
        if (!GameState.currentRace.isBracket)
        {
            ShowScreen("Play", true, false, false, false);
            if (GameState.currentRace.type == RaceType.MULTIPLAYER || GameState.currentRace.type == RaceType.QUICK)
            {
                if (GameState.currentRace.payout > 0)
                {
                    Debug.Log("TAKING WAGER (UI): " + Utility.MemberDiscount(GameState.currentRace.payout));
                    GameState.SpendCashOrGold(Utility.MemberDiscount(GameState.currentRace.payout));
                }
            }
        }
        else
        {
            HideAll();
            enterDialIn.SetActive(true);
        }

		if(GameState.currentRace.RaceMessage != string.Empty && !GameState.currentRace.IsLocked)
		{
			Instance.PopMessage(GameState.currentRace.RaceMessage);
		}

		// PopMessage overwrites the single label, so on a Pro Tree race this text replaces any
		// RaceMessage shown just before.
		if(GameState.currentRace.treeType == TreeType.PRO)
		{
			Instance.PopMessage("This is a Pro Tree race. All 3 yellows will come on, and four tenths of a second after that the green will turn on. Be ready!");
		}
    }

    public void ShowScreen(GameObject window)
    {
       ShowScreen(window, true, true, true, true);    
    }

    /// <summary>
    /// All window changes end here. When the active vehicle's display name contains FUNNY in any
    /// case, the call returns before changing anything.
    /// </summary>
    public void ShowScreen(GameObject window, bool hideAll, bool showHeader, bool showTopHeader, bool showBackground)
    {
        if (GameState.CurrentVehicle != null && GameState.CurrentVehicle.displayName.ToUpper().Contains("FUNNY"))
        {
            return;
        }

        if(hideAll)
        {
            HideAll();
        }
        // The wrap color picker is closed on every screen change.
        wrapColorPicker.transform.parent.gameObject.SetActive(false);
		
        GoogleAnalytics.instance.LogScreen(window.name);            
            // Only the screen named DynoScreen hides the friends list; every other name brings it
            // back.
            if (window.name == "DynoScreen")
            {
                friendsListScreen.gameObject.SetActive(false);
            }
            else
            {
                friendsListScreen.gameObject.SetActive(true);
            }
        
        if (window.name == "DynoScreen")
        {
            Debug.Log("On Dyno");
            onDyno = true;
        }
        else
        {
            Debug.Log("Not on Dyno");
            onDyno = false;
        }

        // Counts consecutive Settings openings, and any other screen resets the count. On the
        // fourth in a row (Settings ×4) the code entry opens and the count starts again.
        if (window.name == "Settings")
        {
            settingsCount++;
        }
        else
        {
            settingsCount = 0;
        }

        if (settingsCount == 4)
        {
            EnterCode();
            settingsCount = 0;
        }
       

        // Leaving for any screen other than Play or RaceOver closes the info box and leaves the
        // current multiplayer race.
        if (window.name == "Play")
        {
            loadingScreen.SetActive(true);
        }
        else if (window.name != "RaceOver")
        {
            infoBox.SetActive(false);
            if (MultiplayerManager.Instance != null)
            {
                MultiplayerManager.Instance.LeaveRace();
            }          
        }
        // Only the Play screen keeps the busy state that StartRace set.
        if (window.name != "Play")
        {
            GameState.NotBusy();
        }
        // Without an active vehicle, Race and Upgrade return here, after HideAll has already run
        // and before the window is activated.
        if (GameState.CurrentVehicle == null)
        {
			if(window.name == "Race" || window.name == "Upgrade")
            return;
        }
        
        if (window.name == "Race" && GameState.googlePlayReady && !GameState.googlePlayLoggedIn && !GameState.isAmazon)
        {
        }
        else if (window.name == "Race" && DataStore.GetInt("Rated", 0) == 0 && GameState.RaceCount > 10 && !GameState.isAmazon)
        {
            RateMe.askToRate("com.brivoria.nolimit", "Be nice!", "Like No Limit? Rate it!", "Rate Now", "Remind Me Later", "Don't ask again");
        }

        // Main only rebuilds the showroom once vehicles are loaded. It then chooses between the
        // home layout with the active vehicle and camera in, and the garage browser with camera
        // out.
        if (window.name == "Main" && vehicles.Length > 0)
        {
            homeUI.SetActive(!inGarage);

            if(!inGarage)
            {
                cameraTarget = cameraIn;
                ShowCurrentVehicle();  
            }
            else
            {
                cameraTarget = cameraOut;
                ShowVehicle();
            }
        }

        if (window.name == "Main")
        {
            sun.GetComponent<Light>().intensity = sunIntensityInside;
            RenderSettings.ambientIntensity = ambientLightInside;
        }
        else
        {
            sun.GetComponent<Light>().intensity = sunIntensityOutside;
            RenderSettings.ambientIntensity = ambientLightOutside;
        }

        header.SetActive(showHeader);
        topHeader.SetActive(showTopHeader);
        background.SetActive(showBackground);      
        if (inGarage)
        {
            vehicleUI.SetActive(true);
        }
        else
        {
            vehicleUI.SetActive(false);
        }
        window.SetActive(true);
        // Opening Tune loads the tune; the first screen change after Tune saves it, because
        // previousScreen still names Tune at that point.
        if (window.name == "Tune" && vehicles.Length > 0)
        {
            TuneScreen.Instance.LoadTune();
        }
        else if (previousScreen == "Tune")
        {
            TuneScreen.Instance.SaveTune();
        }

        previousScreen = window.name;
        loadingScreen.SetActive(false);
        // Each screen change turns turntable auto-rotation back on and cancels the ease to the
        // default angle that ShowWrapShop started.
        Instance.autoRotate = true;
        rotateToDefault = false;
    }

    public void ShowTune()
    {
        ShowScreen("Tune");
    }

    public void BuyGold()
    {
        BuyGold(false);
    }

    /// <summary>
    /// Always ends on the coin shop. The message names membership only when one is required, the
    /// player is not a member and the build is not iOS or Amazon.
    /// </summary>
    public void BuyGold(bool showMessage, bool membershipRequired)
    {
        if (showMessage)
        {
            if (membershipRequired && !GameState.IsMember)
            {
                if (GameState.isIOS || GameState.isAmazon)
                {
                    Instance.PopMessage("The item you tried to purchase must be purchased with gold. You can buy gold on this screen.");
                }
                else
                {
                    Instance.PopMessage("The item you tried to purchase must be purchased with gold since you are not a No Limit Member. We have taken you to the screen where you can buy gold or become a member.");
                }
            }
            else
            {
                Instance.PopMessage("Looks like you're out of cash! You can buy gold to continue");
            }
        }
        ShowScreen("BuyCoins");
    }
    public void BuyGold(string message)
    {
        Instance.PopMessage(message);
        ShowScreen("BuyCoins");
    }
    public void BuyGold(bool showMessage)
    {
        BuyGold(showMessage, false);
    }
    public void BuyGoldPopUp()
    {
        buyGoldPopUp.SetActive(true);
    }

    public void HideAll() 
    {
        foreach(GameObject window in screens)
        {
            window.SetActive(false);
        }
    }
       
    /// <summary>
    /// inGarage is set before ShowScreen so Main opens in the garage layout with cameraOut.
    /// </summary>
    public void HideNoCar()
    {
        noCar.SetActive(false);
        ShowVehicle();
        inGarage = true;
        ShowScreen("Main", true, true, true, false);
    }
                   
    /// <summary>
    /// Charges the member-discounted price. On success the vehicle is marked owned, saved and made
    /// active. Insufficient funds opens the coin shop with a message, and any other status changes
    /// nothing.
    /// </summary>
    public void BuyVehicle()
    {
        Vehicle vehicle = Vehicle.Vehicles[vehicleIndex];
        PurchaseStatus status = Purchase.Item(Utility.MemberDiscount(vehicle.cost));
        if(status == PurchaseStatus.COMPLETE)
        {
            vehicle.isOwned = true;
            vehicle.Save();
            GameState.CurrentVehicle = vehicle;
            SetVehicleInfo();
        }
        else if (status == PurchaseStatus.INSUFFICIENT_FUNDS)
        {
            BuyGold(true);
        }
		
    }

    public GameObject notificationHeader;
    public UILabel notificationLabel;
    public GameObject yesNoBox;
    public UIButton yesButton;
    public UIButton noButton;
    public UILabel yesButtonText;
    public UILabel noButtonText;
    public UILabel yesNoBoxLabel;
    public UIButton blockButton;
    public GameObject waitBox;
    public UIButton cancelButton;
    public FriendsListScreen friendsListScreen;
    public HostScreen hostScreen;

    int settingsCount;


    /// <summary>
    /// Fills the results view first. Timing boards are written for every race except grudge
    /// multiplayer races, with lane 0 on the left and lane 1 on the right when present. Index 0
    /// must exist, so at least one timeslip is required.
    /// </summary>
    public void HandleRaceComplete(Timeslip[] timeslips)
    {
        displayResultsScript.Populate(timeslips);
		
		if((GameState.currentRace.type == RaceType.MULTIPLAYER && ((MultiplayerRace)GameState.currentRace).multiplayerRaceType != MultiplayerRaceType.GRUDGE) || GameState.currentRace.type != RaceType.MULTIPLAYER)
		{
        leftTimingBoard.text = timeslips[0].finishTime.ToString("0.000");
        if (timeslips.Length > 1)
        {
            rightTimingBoard.text = timeslips[1].finishTime.ToString("0.000");
        }
        
		}
        // The winner's light is full green (0,1,0) and the other a dim 0.1 green; when neither
        // slip won, both stay dim.
        if (timeslips[0].won)
        {
            leftWinLightMaterial.color = new Color(0, 1, 0);
            rightWinLightMaterial.color = new Color(0, .1f, 0);
        }
        else if(timeslips.Length > 1 && timeslips[1].won)
        {
            leftWinLightMaterial.color = new Color(0, .1f, 0);
            rightWinLightMaterial.color = new Color(0, 1, 0);
        }
        else
        {
            leftWinLightMaterial.color = new Color(0, .1f, 0);
            rightWinLightMaterial.color = new Color(0, .1f, 0);
            Debug.Log("DEFAULTED TO NO WIN LIGHTS");
        }
        // Invoke runs on scaled time, so pausing (timeScale 0) also holds back the results screen.
        Invoke("ShowResults", raceOverDelay);
        
    }

    /// <summary>
    /// After the tutorial, Main opens before any vehicles exist, so its showroom branch is skipped;
    /// LoadVehicles then builds the array and shows the active vehicle itself.
    /// </summary>
    void ShowResults()
    {
        if(GameState.currentRace.isTutorial)
        {
            Instance.tutorialNag.SetActive(false);
            Instance.ShowScreen("Main", true, true, true, false);
            LoadVehicles();
        }
        else
        {
            ShowScreen("RaceOver");
        }        
    }

    /// <summary>
    /// Zero gets a literal string because the "0,0" format has two digit placeholders and would
    /// render zero as "00".
    /// </summary>
    public void RefreshBalances()
    {
        if(GameState.Cash == 0)
        {
            cash.text = "$0";
        }
        else
        {
            cash.text = GameState.Cash.ToString("$0,0");        
        }
        
        if(GameState.Gold == 0)
        {
            gold.text = "Gold: 0";
        }
        else
        {
            gold.text = "Gold: " + GameState.Gold.ToString("0,0");
        }
        
        if(GameState.Rep == 0)
        {
            rep.text = "0 RP";
        }
        else
        {
            rep.text = GameState.Rep.ToString("0") + " RP";
        }           
    }

    /// <summary>
    /// Only measured in the garage. A swipe must be mostly horizontal and longer than
    /// swipeThreshold; a press at (500,300) released at (350,320) gives (150,-20), which passes
    /// with a threshold of 100.
    /// </summary>
    private void CalculateMove()
    {
        if(!inGarage)
                return;

        var distance = touchDown-touchUp;
		if((Mathf.Abs(distance.x) > Mathf.Abs(distance.y) && Mathf.Abs(distance.x) > swipeThreshold))
		{
		}
    } 

    public void PurchaseStart()
    {

    }
    /// <summary>
    /// A failing balance snapshot is caught and logged so the success message still appears.
    /// </summary>
    public void PurchaseSucceeded()
    {
        try
        {
            cloudManager.SubmitBalanceSnapshot();
        }
        catch
        {
            Debug.Log("Couldn't make balance snapshot");
        }
        PopMessage("Transaction complete! Good luck with your racing!");
    }

    public void PurchaseFailed()
    {
        PopMessage("Purchase failed. Maybe try again later?");
    }

    public void PurchaseCancelled()
    {

    }



    /// <summary>
    /// The friends list is hidden after ShowScreen, because ShowScreen re-enables it for any screen
    /// not named DynoScreen, and DynoRoom is a different name.
    /// </summary>
    public void DynoNow()
    {
        ShowScreen("DynoRoom", true, true, true, false);
        friendsListScreen.gameObject.SetActive(false);
    }
    /// <summary>
    /// Stops auto-rotation and lets Update ease the turntable to its default angle while the wrap
    /// shop covers the vehicle UI.
    /// </summary>
    public void ShowWrapShop()
    {
        Instance.autoRotate = false;
         rotateToDefault = true;
        vehicleUI.SetActive(false);
        wrapShop.SetActive(true);

        friendsListScreen.gameObject.SetActive(false);
    }

    public void TestRunNow()
    {
        ShowScreen("Race");
        // After the Race screen opens, the race screen's own Tune sub-screen is selected.
        raceScreen.ShowScreen("Tune");
    }

    /// <summary>
    /// Earlier click handlers are cleared before new ones are added, so a reused box never fires
    /// callbacks from a previous question. The block button shows only when a block delegate is
    /// passed. Other open boxes are not closed here.
    /// </summary>
    public void ShowYesNoBox(string yesButtonText, string noButtonText,  EventDelegate yesDelegate, EventDelegate noDelegate, EventDelegate blockDelegate, string content)
    {
        
        this.yesButtonText.text = yesButtonText;
        this.noButtonText.text = noButtonText;

        yesNoBoxLabel.text = content;
        EventDelegate.Clear(yesButton.onClick);
        EventDelegate.Clear(noButton.onClick);
        EventDelegate.Clear(blockButton.onClick);
        EventDelegate.Add(yesButton.onClick, yesDelegate);
        EventDelegate.Add(noButton.onClick, noDelegate);

        if (blockDelegate != null)
        {
            blockButton.gameObject.SetActive(true);
            EventDelegate.Add(blockButton.onClick, blockDelegate);
        }
        else
        {
            blockButton.gameObject.SetActive(false);
        }

        yesNoBox.SetActive(true);
    }

    /// <summary>
    /// Replaces any earlier cancel handler before showing the wait box.
    /// </summary>
    public void ShowWaitBox(EventDelegate cancelDelegate)
    {
        EventDelegate.Clear(cancelButton.onClick);
        EventDelegate.Add(cancelButton.onClick, cancelDelegate);
        waitBox.SetActive(true);
    }

    /// <summary>
    /// StartCoroutine returns at the routine's first yield, so the caller continues at once rather
    /// than waiting.
    /// </summary>
    public void Delay(int seconds)
    {
        StartCoroutine(DelayRoutine(seconds));
    }

    System.Collections.IEnumerator DelayRoutine(int seconds)
    {
        yield return new WaitForSeconds(seconds);
    }
    public void HideWaitBox()
    {
        waitBox.SetActive(false);
    }

    public void HideYesNoBox()
    {
        yesNoBox.SetActive(false);
    }

    /// <summary>
    /// Toggles the friends list based on its open flag and resets its title each time.
    /// </summary>
    public void ShowFriendsList()
    {
        Debug.Log("Showing friends list");
        friendsListScreen.title.text = "Friends List";
        if (friendsListScreen.open)
        {
            friendsListScreen.CloseScreen();
        }
        else
        {
            friendsListScreen.OpenScreen();
        }
    }
}
