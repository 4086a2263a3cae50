/*
 * Drives one drag-racing car through a run: burnout, rolling into the pre-stage and stage beams,
 * launch control, launch, shifting, overrev blow-up and parachutes. The player's car is driven by
 * touches on named UI colliders; a car with isAI set is driven by timers and random delays
 * instead. Initialize resets all run state and subscribes to RaceTiming's Reset, Staged, DQ and
 * GreenLightExpected events, whose handlers set the staged, preStaged and expectedGreenTime state
 * that Update polls each frame. Update writes throttle, brake and clutch overrides to the
 * AxisCarController and gear and rev limits to the Drivetrain, while FixedUpdate applies rigidbody
 * forces for the roll-in and a decaying launch boost. In multiplayer, a copy not owned locally
 * skips this and interpolates toward positions received in OnPhotonSerializeView, while the owned
 * copy reports purge, burnout, parachute and RPM changes through MultiplayerManager.
 */
using System;
using UnityEngine;

public class MobileCarControllerProxy : Photon.MonoBehaviour
{
	public GameObject car;
	
	/// <summary>
	/// Lane of this car; RaceTiming events carrying another lane index are ignored, and runComplete
	/// is read at this index.
	/// </summary>
	public int myLaneIndex;
	public bool isAI = false;
	
	/// <summary>
	/// Rev limit put on the drivetrain while launch control holds the car; the stored maxRPM
	/// replaces it at launch.
	/// </summary>
	public float launchRPM = 5000;
	/// <summary>
	/// Time.time of the last automatic gear change; shiftDelay (0.3 s) must pass after it before
	/// the next one.
	/// </summary>
	public float lastShift;
	
	/// <summary>
	/// AI only: seconds after pre-staging before the AI rolls on to the staged beam, drawn in
	/// Initialize between fullStageDelayMin and fullStageDelayMax.
	/// </summary>
	public float fullStageDelay;
	public float burnoutTime;
	private float lastRPM;
	
	public ParticleSystem[] purge;
	public AudioSource purgeSound;
	
	public ChuteDeployer chuteDeployer;
	
	/// <summary>
	/// Time.time when the player released the screen with launch control active; 0 means no release
	/// yet, and after delayBox seconds triggerLaunch is set.
	/// </summary>
	public float launchReleased;
	
	public bool triggerLaunch;
	
	/// <summary>
	/// Lowest rear grip SetTireGrip starts from before adding a share scaled by burnout quality.
	/// </summary>
	private float tireGripLow = 1.5f;
	
	public ParticleSystem smokeLeft;
	public ParticleSystem smokeRight;
	public ParticleSystem smokeBlowup;
	
	public bool isDyno;
	private float loadTime = 0;
	private float burnoutStartTime = 0;
	private bool braking = false;
	public Transform preStagedBeam;
	public Transform stagedBeam;
	/// <summary>
	/// Its z position is compared with the target beam's z to get the remaining roll-in distance.
	/// </summary>
	public Transform contactPoint;

	private float randomReaction = 0;
	/// <summary>
	/// AI shift threshold; it starts at shiftPoints and after each AI shift is redrawn within the
	/// swing, e.g. 7200 × 0.99..1.01 gives 7128..7272.
	/// </summary>
	private float nextShiftRPM = 0;
	private bool launched = false;
	private bool staged = false;
	private bool preStaged = false;
	private bool greenLight = false;
	private float greenLightTime = 0;
	private float launchedTime = 0;
	private float expectedGreenTime = 0;
	private bool startedPreStage = false;
	private bool burnoutComplete = false;
	private bool burnoutStarted = false;
	private float burnoutStoppedTime = 0;
	public bool blewUp = false;
	private int previousThrottle = -1;
	/// <summary>
	/// -1 means not yet computed for this run; FixedUpdate computes it once on the first physics
	/// step after launch.
	/// </summary>
	private float launchHelperAmount = -1;
	/// <summary>
	/// Burnout quality from 0 to 1 set by SetTireGrip; for the player it scales both rear grip and
	/// the launch boost.
	/// </summary>
	private float gripPercentage = 1;
	/// <summary>
	/// Reset to the current time on every frame without overrev, so its age is how long rpm has
	/// stayed above maximumRevs.
	/// </summary>
	private float startedToOverrevTime = 0;
	
	private bool isDQd = false;
	/// <summary>
	/// Smoothed copy of offsetValue that SyncedMovement uses to place the remote car ahead of its
	/// last received position.
	/// </summary>
	private float currentOffset = 0;
	
	private Transform throttleHandle;
	private AxisCarController carController;
	private Drivetrain carDrivetrain;
	private Axles carAxles;
	private float maxRPM;
	private float throttlePercentage;
	private bool launchControlActivated = false;
	private bool rollForward = false;
	private float originalDrag;
	private float originalFrontGrip;
	public float originalRearGrip;
	
	private bool started = false;
	
	/// **
	/// Pre Race Settings
	/// **
	
	public float maxReaction = 1;
	private float launchHelperMax = 10000;
	
	private float gripGainTime = 2;
	
	private float launchHelperDuration = 1;
	/// <summary>
	/// Maps drivetrain maxPower linearly to a fraction: maxPower 1050 gives (1050-500)/(1600-500) =
	/// 0.5, times launchHelperMax 10000 = 5000 peak force; power at or below 500 gives no boost.
	/// </summary>
	private float launchHelperPowerMax = 1600;
	private float launchHelperPowerMin = 500;
	
	public int shiftPoints = 7200;
	private float shiftDelay = 0.3f;
	public float shiftPointSwingPercentage = 0.01f;
	
	public float fullStageDelayMin = 1;
	public float fullStageDelayMax = 4;
	public float burnoutDelay = 2;
	/// <summary>
	/// Tire temperature gauge value below which ending a burnout by hand shows a warning.
	/// </summary>
	private float burnoutWarning = 30;
	private float minBurnoutTime = 3;
	private float maxBurnoutTime = 5;
	
	/// <summary>
	/// Player engine rpm above which the engine blows up after blowUpThreshold seconds; HandleReset
	/// replaces it with the vehicle's MaxRevs.
	/// </summary>
	private float maximumRevs = 7700;
	
	private float preStagedTime = 5000;
	/// <summary>
	/// One-shot flag so the AI engages launch control only once after full staging.
	/// </summary>
	private bool justFullyStaged = false;
	
	private float blowUpThreshold = 0.6f;
	public bool canBlowUp = true;
		
	public bool doublePurge;
	
	public bool disablePurge;
	
	/// <summary>
	/// Seconds between releasing launch control and launch; for the player it is copied from the
	/// vehicle tune outside hired gun races.
	/// </summary>
	public float delayBox;
	
	void Start ()
	{				
		
	}
	
	void HandleReset ()
	{	
		// Runs on RaceTiming.Reset; max revs come from the current vehicle, else the hired gun
		// vehicle, and stay unchanged if both are null.
		this.Initialize();
		
		if(GameState.CurrentVehicle == null && GameState.CurrentHiredGunVehicle != null)
			maximumRevs = GameState.CurrentHiredGunVehicle.MaxRevs();
		else if(GameState.CurrentVehicle != null)
			maximumRevs = GameState.CurrentVehicle.MaxRevs();
		
	}
	
	/// <summary>
	/// Only the matching lane reacts, and only after Initialize has found the controller; the brake
	/// stays held and roll-in stops, and isDQd is cleared only by Initialize.
	/// </summary>
	void HandleDQ(int laneIndex) {
		if(laneIndex == myLaneIndex && carController != null) {
			isDQd = true;
			this.carController.brakeOverride = true;
			CancelRollForward();
		}
	}
	
	private bool destroyed = false;
	/// <summary>
	/// Removing a handler that was never added does nothing, so this may run before Initialize; the
	/// destroyed flag then stops Initialize, Update, FixedUpdate and the Staged and green-light
	/// handlers.
	/// </summary>
	public void Destroy() {
		RaceTiming.Instance.Reset -= HandleReset;
		RaceTiming.Instance.Staged -= HandleStaged;
		RaceTiming.Instance.DQ -= HandleDQ;
		RaceTiming.Instance.GreenLightExpected -= GreenLightExpected;

		destroyed = true;
	}
	
	public bool IsMine {
		get {
			return this.photonView.isMine;
		}
	}

	public void Initialize ()
	{		
		// In multiplayer only the locally owned copy initializes; a remote copy keeps its
		// controller unset and is picked up later by Update as the network car.
		if(this == null || destroyed || ((this.photonView == null || (this.photonView != null && !this.photonView.isMine)) && GameState.currentRace.type == RaceType.MULTIPLAYER)) return;
		
		carController = this.gameObject.GetComponent<AxisCarController>();
		carDrivetrain = this.gameObject.GetComponent<Drivetrain>();
		carAxles = this.gameObject.GetComponent<Axles>();
		
		SetupPurgeAndParachutes();
		// The purge button is shown for the player outside hired gun races only when the vehicle
		// has nitrous; the AI leaves the shared UI alone.
		if(GameState.currentRace.type != RaceType.HIREDGUN && !isAI) {			
			if(GameState.CurrentVehicle.hasNitrous) {
				UIController.Instance.purgeButton.SetActive(true);
			} else {
				UIController.Instance.purgeButton.SetActive(false);
			}
			
			if(GameState.CurrentVehicle.HasModificationInstalled("Double Purge Kit"))  {
				doublePurge = true;
			} else {
				doublePurge = false;
			}
			
			
		} else if(!isAI) {
			UIController.Instance.purgeButton.SetActive(false);
		}
		
		if(GameState.currentRace.type != RaceType.HIREDGUN && !isAI) {
			if(GameState.CurrentVehicle.hasParachutes) {
				UIController.Instance.parachuteUI.SetActive (true);
			} else {
				UIController.Instance.parachuteUI.SetActive(false);
			}		
		} else if (!isAI) {
			UIController.Instance.parachuteUI.SetActive(false);
		}
		
		// Cleared so that, in multiplayer, Update holds the local car until the opponent's copy
		// has been found and registered.
		if(MultiplayerManager.Instance != null) {
			MultiplayerManager.Instance.hadNetworkedCar = false;
		}
		
		// Removing before adding keeps exactly one subscription however often Initialize runs; the
		// same pattern follows for the other events.
		RaceTiming.Instance.Reset -= HandleReset;
		RaceTiming.Instance.Reset += HandleReset;
				
		// Captured before StartBurnout and SetTireGrip overwrite grip; StopBurnout restores the
		// front from this value.
		originalFrontGrip = carAxles.frontAxle.forwardGripFactor;
		originalRearGrip = carAxles.rearAxle.forwardGripFactor;

		// Zeroing body velocity, rpm and spin of wheels 0 to 3 puts the car at rest; allWheels
		// needs at least four entries.
		carDrivetrain.gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
		
		// Gear index 2 is the same index StartBurnout and the non-FunnyCar launch use.
		carDrivetrain.gear = 2;
		carDrivetrain.rpm = 0;
		carDrivetrain.wheelTireVelo = 0;
		
		carAxles.allWheels[0].angularVelocity = 0;
		carAxles.allWheels[1].angularVelocity = 0;
		carAxles.allWheels[2].angularVelocity = 0;
		carAxles.allWheels[3].angularVelocity = 0;
		
		isDQd = false;
		
		launched = false;
		triggerLaunch = false;
		launchReleased = 0;
		launchHelperAmount = -1;
		staged = false;
		preStaged = false;
		greenLight = false;
		greenLightTime = 0;
		launchedTime = 0;
		expectedGreenTime = 0;
		
		preStagedTime = 5000;
		startedPreStage = false;
		burnoutComplete = false;
		burnoutStarted = false;
		burnoutStoppedTime = 0;
		burnoutStartTime = 0;
		
		lastShift = 0;
		
		throttlePercentage = 0;
		launchControlActivated = false;
		
		rollForward = false;
		
		loadTime = 0;
		burnoutStartTime = 0;
				
		carController.brakeOverride = false;
		carController.throttleOverride = 0;
		// The clutch stays disengaged so the engine revs without driving the wheels until burnout
		// or launch engages it.
		carController.clutchDisengaged = true;
		
		nextShiftRPM = shiftPoints;
		// The AI reaction delay after the expected green time is set to maxReaction on every
		// Initialize.
		randomReaction = maxReaction;
		
		// New random staging delay and burnout length for each run, e.g. burnout between 3 and 5
		// seconds.
		fullStageDelay = UnityEngine.Random.Range (fullStageDelayMin, fullStageDelayMax);
		burnoutTime = UnityEngine.Random.Range (minBurnoutTime, maxBurnoutTime);
		
		RaceTiming.Instance.GreenLightExpected -= GreenLightExpected;
		RaceTiming.Instance.GreenLightExpected += GreenLightExpected;
		
		UIController.Instance.brakeButton.SetActive(false);
		
		RaceTiming.Instance.Staged -= HandleStaged;
		RaceTiming.Instance.Staged += HandleStaged;
		RaceTiming.Instance.DQ -= HandleDQ;
		RaceTiming.Instance.DQ += HandleDQ;
				
		maxRPM = carDrivetrain.maxRPM;
		
		// Drag is set to 0 before being read, so originalDrag holds 0, the value restored when
		// launch control engages.
		carController.gameObject.GetComponent<Rigidbody>().drag = 0;
		originalDrag = carController.gameObject.GetComponent<Rigidbody>().drag;
		
		if (!isAI) {
			UIController.Instance.shiftLabel.text = "Burnout";
			UIController.Instance.tireTemp.SetValue(0);
			
			if(GameState.currentRace.type != RaceType.HIREDGUN)
				delayBox = GameState.CurrentVehicle.tune.delayBox;
		}
		
		// Start of the run; the AI begins its burnout burnoutDelay seconds after this.
		loadTime = Time.time;
    }
	
	public void PullParachutes() {
		chuteDeployer.Deploy();
	}
	
	/// <summary>
	/// Finds the parachute and purge objects by fixed child names, leaving existing references when
	/// a system is absent. The purge sound is the AudioSource whose clip is named purge in any
	/// case, and the last match wins.
	/// </summary>
	public void SetupPurgeAndParachutes() {
		
		Transform parachuteSystem = this.gameObject.transform.FindChild("ParachuteSystem");
		if(parachuteSystem != null) {
			chuteDeployer = parachuteSystem.FindChild("Parachutes").FindChild("ChuteContainer").GetComponent<ChuteDeployer>();
		}
		
		Transform purgeSystem = this.gameObject.transform.FindChild("PurgeSystem");
		if(purgeSystem != null) {
			purge = new ParticleSystem[]{purgeSystem.FindChild ("Purge1").GetComponent<ParticleSystem>(), purgeSystem.FindChild ("Purge2").GetComponent<ParticleSystem>()};
			
			AudioSource[] sounds = this.gameObject.GetComponents<AudioSource>();
			
			foreach(AudioSource audioSource in sounds) {
				if(audioSource.clip.name.ToLower() == "purge") {
					purgeSound = audioSource;
				}
			}
		}
	}

	/// <summary>
	/// Sets the purge effects from an on/off state without touching the network; it needs two purge
	/// systems. Turning on lights the second only with doublePurge, while turning off stops both.
	/// </summary>
	public void Purge(bool on) {
		if(purge == null || purge.Length < 2) {
			Debug.Log ("Purge wasn't setup on network car.");
			return;
		}
		
		if(on && !disablePurge) {
			if(!purge[0].isPlaying || !purge[0].enableEmission) {
				purge[0].Play();
				purge[0].enableEmission = true;
			}
			
			if(doublePurge) {
				if(!purge[1].isPlaying || !purge[1].enableEmission) {
					purge[1].Play();
					purge[1].enableEmission = true;
				}
			}
			
			if(!purgeSound.isPlaying) {
				purgeSound.Play();
			}
			
		} else {
			
			if(purge[0].isPlaying) {
				purge[0].Stop();
				purge[0].enableEmission = false;
			}
			if(purge[1].isPlaying) {
				purge[1].Stop();
				purge[1].enableEmission = false;
			}
			
			if(purgeSound.isPlaying) purgeSound.Stop();
		}
	}
	
	void CancelRollForward() {
		rollForward = false;
	}
	
	void StartRollForward() {		
		rollForward = true;
	}
	
	/// <summary>
	/// Fired by RaceTiming per lane; any stage event brakes the car and ends roll-in so it halts at
	/// the beam. fullyStaged false records the pre-stage time, true marks staged and relabels the
	/// button to Shift.
	/// </summary>
	void HandleStaged(int laneIndex, bool fullyStaged) {
		
		if(this == null || destroyed || (!this.photonView.isMine && GameState.currentRace.type == RaceType.MULTIPLAYER)) return;
		
		if(laneIndex == myLaneIndex) {
			carController.brakeOverride = true;
			throttlePercentage = 0;
			CancelRollForward();
			
			if(fullyStaged) {
				
				if (!isAI) {
					UIController.Instance.shiftLabel.text = "Shift";
				}
			
				staged = true;	
				justFullyStaged = true;

				if (!isAI)
					if(GameState.currentRace.isTutorial) {
						Tutorial.Instance.Staged();
					}
				
			} else {
				
				preStagedTime = Time.time;
				preStaged = true;
			
				if (!isAI)
					if(GameState.currentRace.isTutorial) {
						Tutorial.Instance.PreStaged();
					}
			}
		}
	}

	void GreenLightExpected(int laneIndex, float expectedTime) {
		if(this == null || destroyed || (!this.photonView.isMine && GameState.currentRace.type == RaceType.MULTIPLAYER)) return;
		
		if(laneIndex == myLaneIndex) {
			// The AI launches randomReaction seconds after this time.
			expectedGreenTime = expectedTime;
		}
	}
	
	void FixedUpdate ()
	{
		// Physics runs only on the car this client controls; a remote copy is moved by
		// SyncedMovement instead.
		if(this == null || GameState.currentRace == null || destroyed || (!this.photonView.isMine && GameState.currentRace.type == RaceType.MULTIPLAYER)) return;
		
		if(rollForward) {
			
			carController.brakeOverride = false;
			
			// The target is the pre-stage beam until pre-staged, then the stage beam.
			float dragToPoint = RaceTiming.Instance.preStagedBeam.position.z;
			
			if(preStaged) {
				dragToPoint = RaceTiming.Instance.stagedBeam.position.z;
			}

			float minRollForce = 1;
			if(preStaged) minRollForce = 500;
			// Distance along z between contact point and beam, taken from absolute values;
			// rollForce is 180 per unit clamped, e.g. 10 units gives 1800, and once pre-staged at
			// least 500 so a near car still creeps.
			float distToStaging = Mathf.Abs(Mathf.Abs(contactPoint.position.z) - Mathf.Abs (dragToPoint));
			float rollForce = Mathf.Clamp(distToStaging * 180, minRollForce, 500000);
			// Counterforce growing as the car nears the pre-stage beam: 4 units away gives
			// (17-4)×200 = 2600, applied only inside 5 units and above 0.7 speed.
			float revForce = (17 - distToStaging) * 200;
						
			// The car is pushed only below speed 3, and a 4000 backward force acts above speed 5.
			if(carController.GetComponent<Rigidbody>().velocity.magnitude < 3f) {
				carDrivetrain.GetComponent<Rigidbody>().AddForce(Vector3.forward * rollForce);
			}
			
			if(!preStaged && distToStaging < 5f) {
				if(carController.GetComponent<Rigidbody>().velocity.magnitude > 0.7f) {
					carDrivetrain.GetComponent<Rigidbody>().AddForce(-1 * Vector3.forward * revForce);
				}
			}

			if(carController.GetComponent<Rigidbody>().velocity.magnitude > 5f) {
				carDrivetrain.GetComponent<Rigidbody>().AddForce(-1 * Vector3.forward * 4000);
			}
		}
		
		//Applies a lot of force at the start of the race
		if (launched && Time.time - launchedTime < launchHelperDuration && (GameState.CurrentVehicle == null || GameState.CurrentVehicle.resourceName != "FunnyCar")) {
			
			// Falls linearly from 1 to 0 over launchHelperDuration, so the forward boost fades
			// over the first second after launch; vehicles named FunnyCar get none.
			float helper = 1 - (Time.time - launchedTime) / launchHelperDuration;
			
			// For the player the amount is also scaled by gripPercentage, so a poor burnout
			// weakens the boost too.
			if( launchHelperAmount < 0) {
				launchHelperAmount = (carDrivetrain.maxPower - launchHelperPowerMin) / (launchHelperPowerMax - launchHelperPowerMin);
				if(!isAI)
					launchHelperAmount = launchHelperAmount*launchHelperMax*gripPercentage;
				else
					launchHelperAmount = launchHelperAmount*launchHelperMax;
			}
			
			
			if (helper > 0) {
				if(launchHelperAmount > 0)
					carDrivetrain.GetComponent<Rigidbody>().AddForce(Vector3.forward * (helper * launchHelperAmount));
			}
		}
		
		/**
		 * Funny Car forward force ballast
		 */
		if(launched && GameState.CurrentVehicle != null && GameState.CurrentVehicle.resourceName == "FunnyCar" && Time.time - launchedTime > 2) {
			// A FunnyCar instead gets a constant forward acceleration of 10 from two seconds after
			// launch; ForceMode.Acceleration ignores mass.
			carDrivetrain.GetComponent<Rigidbody>().AddForce(Vector3.forward * 10, ForceMode.Acceleration);
		}
		
	}

	void Update ()
	{
		if(this == null || destroyed || GameState.currentRace == null) return;
		
		// Reparented under the track so the localPosition used by network sync is track-relative.
		if(transform.parent == null) {
			transform.parent = UIController.Instance.track.transform;
		}
		
		if (!this.photonView.isMine && GameState.currentRace.type == RaceType.MULTIPLAYER && !isDyno) {
			
			// The first frame a remote car is seen it is registered, marked networked, placed in
			// the lane opposite the player at fixed start coordinates, and its interpolation
			// points are seeded with that position so it does not slide in from elsewhere.
			if(MultiplayerManager.Instance.networkCar != this) {
				MultiplayerManager.Instance.networkCar = this;
				MultiplayerManager.Instance.HaveNetworkCar();
				UIController.Instance.HideWaiting();
				
				gameObject.GetComponent<Drivetrain>().isNetworkedCar = true;
				
				carDrivetrain = gameObject.GetComponent<Drivetrain>();
				carAxles = gameObject.GetComponent<Axles>();
				
				transform.position = new Vector3(RaceTiming.Instance.lanePositionsX[RaceTiming.Instance.playerLaneIndex == 0 ? 1 : 0], (float) 0.437494, (float) -73.8639);
				latestCorrectPos = transform.position;
				onUpdatePos = transform.position;	
				
				SetupPurgeAndParachutes();
			}
			
			SyncedMovement();
			return;
		}
		
		// The local car waits in multiplayer until the opponent's car is registered.
		if(GameState.currentRace.type == RaceType.MULTIPLAYER && !MultiplayerManager.Instance.hadNetworkedCar) return;
		if(carDrivetrain == null) return;
		
		// After the run the throttle is cut, brakes held and drag 0.2 slows the car; a parachute
		// request from the UI is consumed once by clearing its flag.
		if(RaceTiming.Instance.runComplete[myLaneIndex]) {
			
			throttlePercentage = 0;
			
			carController.throttleOverride = 0;
			carController.fullThrottleOverride = false;
			carController.brakeOverride = true;
			carController.clutchDisengaged = true;
			
			carDrivetrain.gameObject.GetComponent<Rigidbody>().drag = 0.2f;
			
			if(!isAI && UIController.Instance.DeployedChutes) {
				CarCameras.DeployedChutes = true;
				UIController.Instance.DeployedChutes = false;
				
				if(chuteDeployer != null) {
					chuteDeployer.Deploy();
				}
				
				UIController.Instance.RotateParachuteHandle();
				
				if(GameState.currentRace.type == RaceType.MULTIPLAYER && photonView.isMine) {
					MultiplayerManager.Instance.PullParachutes();
				}
			}
		}
		
		// A FunnyCar shifts itself above 9000 rpm; gear stops at the last ratio index, and
		// lastShift still updates so the check repeats each shiftDelay.
		if(launched && GameState.CurrentVehicle != null && GameState.CurrentVehicle.resourceName == "FunnyCar" && carDrivetrain.rpm > 9000 && Time.time - lastShift > shiftDelay) {
			if(carDrivetrain.gear < carDrivetrain.gearRatios.Length - 1) {
				carDrivetrain.gear += 1;
			}
			lastShift = Time.time;
		}
		
		/**
		 * AI specific updates
		 */
		if(isAI) {
			if(launched && carDrivetrain.rpm > nextShiftRPM && Time.time - lastShift > shiftDelay) {
				if(carDrivetrain.gear < carDrivetrain.gearRatios.Length - 1) {
					carDrivetrain.gear += 1;
				}
				lastShift = Time.time;
				nextShiftRPM = shiftPoints*UnityEngine.Random.Range (1-shiftPointSwingPercentage, 1+shiftPointSwingPercentage);
			}
				
			if(!staged && preStaged && Time.time - preStagedTime > fullStageDelay) {
				StartRollForward();
			}
			
			// Matches the player's LaunchControl press: revs limited to launchRPM and full
			// throttle with the clutch disengaged.
			if(staged && !launched && justFullyStaged) {
					carController.clutchDisengaged = true;
					carController.gameObject.GetComponent<Rigidbody>().drag = originalDrag;
					carDrivetrain.maxRPM = launchRPM;
					carDrivetrain.revLimiterTime = 0;
					throttlePercentage = 1;
					launchControlActivated = true;
					justFullyStaged = false;
			}
							
			if(!burnoutStarted && !burnoutComplete && Time.time - loadTime > burnoutDelay) {
				StartBurnout ();
			}
			
			if(burnoutStarted && !burnoutComplete && Time.time - burnoutStartTime > burnoutTime) {
				StopBurnout();
			}
		} else {
			
			//not ai
			
			CheckSpin();
			
			// Holding a touch on Purge before staging lights the purge; on any frame without a
			// held touch, lit systems are put out and one PurgeOff is sent per system.
			if(!isAI && Input.GetMouseButton(0))
			{
				
				RaycastHit hit;
				hit = new RaycastHit();
				
				Ray ray = UIController.Instance.uiCamera.ScreenPointToRay(Input.mousePosition);
				// UI buttons are found by raycasting from the UI camera up to 100 units and
				// matching the collider's GameObject name.
				if(Physics.Raycast(ray, out hit, 100) && hit.collider.gameObject.name == "Purge" && !staged && !launched && purge != null && purge.Length > 0)
				{
					int purgeIndex = 0;
					foreach(ParticleSystem fire in purge)
					{
						if(!fire.enableEmission)
						{
							// Index 0 always lights, index 1 only with doublePurge.
							if(purgeIndex == 0 || (purgeIndex == 1 && doublePurge)) {
                                fire.enableEmission = true;
								fire.Play();
								if(GameState.currentRace.type == RaceType.MULTIPLAYER && photonView.isMine) {
									MultiplayerManager.Instance.PurgeOn();
								}
							}
						}

						if(!purgeSound.isPlaying) {
							purgeSound.Play();
						}

						purgeIndex++;
					}
					purgeIndex = 0;
				}
			} else {
			
				if(purge != null && purge.Length > 0) {
					foreach(ParticleSystem fire in purge)
					{
						if(fire.enableEmission)
						{
							fire.enableEmission = false;
							fire.Stop();
							if(GameState.currentRace.type == RaceType.MULTIPLAYER && photonView.isMine) {
								MultiplayerManager.Instance.PurgeOff();
							}
						}
					}
					if(purgeSound.isPlaying) {
						purgeSound.Stop ();
					}
				}
			}
			
			// Holding LaunchControl while staged limits revs to launchRPM at full throttle with
			// the brake held.
			if(staged && !launched && Input.GetMouseButton(0))
			{
				
				RaycastHit hit;
				hit = new RaycastHit();
				Ray ray = UIController.Instance.uiCamera.ScreenPointToRay(Input.mousePosition);
				if(Physics.Raycast(ray, out hit, 100) && hit.collider.gameObject.name == "LaunchControl" && !launchControlActivated)
				{
					carController.gameObject.GetComponent<Rigidbody>().drag = originalDrag;
					carDrivetrain.maxRPM = launchRPM;
					carDrivetrain.revLimiterTime = 0;
					throttlePercentage = 1;
					launchControlActivated = true;
					carController.brakeOverride = true;
				}
			}
			
			// Rpm above maximumRevs without a break for over blowUpThreshold (0.6 s) blows the
			// engine once: smoke, UI notice, and throttle held at 0.2.
			if(launched && carDrivetrain.rpm > maximumRevs && !blewUp && canBlowUp) {
				if(Time.time - startedToOverrevTime > blowUpThreshold) {
					if(smokeBlowup != null) {
						smokeBlowup.Play();	
					}
					
					UIController.Instance.BlownUp();
					
					carController.fullThrottleOverride = false;
					throttlePercentage = 0.2f;
					
					blewUp = true;
				}
			} else {
				startedToOverrevTime = Time.time;
			}
			
			// Releasing the screen after launch control arms the delay box; launchReleased is
			// cleared only by Initialize.
			if(staged && !launched && Input.GetMouseButtonUp(0) && launchControlActivated) {
				launchReleased = Time.time;
			}
			
			// With delayBox 0.1 and a release at 12.0 s, triggerLaunch is set from 12.1 s on.
			if(launchReleased > 0 && Time.time - launchReleased >= delayBox) {
				triggerLaunch = true;
			}
			
			// Launch: rear grip from burnout quality, launch gear, full throttle, clutch engaged,
			// stored maxRPM and limiter time restored, brake released.
			if(staged && !launched && triggerLaunch && launchControlActivated) {
					SetTireGrip();
					
					if(GameState.CurrentVehicle != null && GameState.CurrentVehicle.resourceName == "FunnyCar") {
						carDrivetrain.gear = 3;
					} else {
						carDrivetrain.gear = 2;
					}
					carController.fullThrottleOverride = true;
					carController.clutchDisengaged = false;
					launchedTime = Time.time;
					launched = true;
					carDrivetrain.maxRPM = maxRPM;
					carDrivetrain.revLimiterTime = 0.1f;
					launchControlActivated = false;
					carController.brakeOverride = false;
					
					if(GameState.currentRace.isTutorial) {
						Tutorial.Instance.Launched();
					}
										
					UIController.Instance.brakeButton.SetActive(true);
				}
			
			// Releasing the screen during a burnout ends it, with a warning if the gauge is under
			// burnoutWarning.
			if(burnoutStarted && !burnoutComplete && Input.GetMouseButtonUp(0)) {
				StopBurnout();
				if(UIController.Instance.tireTemp.value < burnoutWarning) {
					UIController.Instance.PopMessage("Your burnout wasn't long enough, next time make sure to hold down the burnout button until the tire temp guage is in the upper green. A bad burnout will cause your tires to spin on launch.");
				}
			}
			
			if(burnoutStarted && !burnoutComplete) {
				// The gauge rises 15 per second, reaching 30 after 2 s and the automatic stop at
				// 100 after about 6.7 s; after the burnout it falls 0.01 per second.
				UIController.Instance.tireTemp.SetValue((Time.time - burnoutStartTime)*15);
				if(UIController.Instance.tireTemp.value >= 100) {
					StopBurnout();
				}
			} else if(burnoutComplete) {
				UIController.Instance.tireTemp.SetValue(UIController.Instance.tireTemp.value - Time.deltaTime*0.01f);
			}
			
			if(Input.GetMouseButtonDown(0))
			{
				
				RaycastHit hit;
				hit = new RaycastHit();
				Ray ray = UIController.Instance.uiCamera.ScreenPointToRay(Input.mousePosition);
				if(Physics.Raycast(ray, out hit, 100))
				{
					// Shift depends on phase: after launch it moves up a gear, when pre-staged and
					// the player lane is not disqualified it starts roll-in, otherwise before
					// burnout completes it starts the burnout.
					if(hit.collider.gameObject.name == "Shift")
					{						
						if(launched) {
							if(carDrivetrain.gearRatios.Length - 1 > carDrivetrain.gear) {
								carDrivetrain.gear += 1;
							}
						}
						else if(preStaged && !staged && !RaceTiming.Instance.disqualified[RaceTiming.Instance.playerLaneIndex]) {
							StartRollForward();
						}
						else if(!burnoutComplete) {
							StartBurnout();
						}
						
					}
					
					// Pressing Brake after launch cuts throttle; only a release over Brake
					// restores full throttle.
					if(hit.collider.gameObject.name == "Brake" && !blewUp)
					{
						braking = true;
						if(launched) {
							carController.fullThrottleOverride = false;
							carController.brakeOverride = true;
							throttlePercentage = 0;
						}
					}
				}
				
			}
			
			if(Input.GetMouseButtonUp(0)) {
				
				RaycastHit hit;
				hit = new RaycastHit();
				Ray ray = UIController.Instance.uiCamera.ScreenPointToRay(Input.mousePosition);
				if(Physics.Raycast(ray, out hit, 100))
				{	
					if(hit.collider.gameObject.name == "Brake" && !blewUp)
					{
						braking = false;
						if(launched) {
							carController.fullThrottleOverride = true;
							carController.brakeOverride = false;
							throttlePercentage = 1;
						}
					}
				}
			}
		}
		
		if(isAI) {
			// The AI launches randomReaction seconds after the expected green, at the original
			// rear grip, since SetTireGrip returns early for the AI.
			if(staged && !launched && expectedGreenTime != 0 && Time.time - expectedGreenTime > randomReaction) {
				carDrivetrain.gear = 2;
				carController.brakeOverride = false;
				carController.fullThrottleOverride = true;
				carController.clutchDisengaged = false;
				launchedTime = Time.time;
				launched = true;
				
				carAxles.rearAxle.forwardGripFactor = originalRearGrip;
				carAxles.rearAxle.wheels[0].forwardGripFactor = originalRearGrip;
				carAxles.rearAxle.wheels[1].forwardGripFactor = originalRearGrip;
				
				carDrivetrain.maxRPM = maxRPM;
				carDrivetrain.revLimiterTime = 0.1f;
				launchControlActivated = false;	
			}
		}
		
		// While player rear grip is below 80% of originalRearGrip in the first gripGainTime
		// seconds, it is overwritten by a ramp from 0 to that 80%, e.g. 1 s into 2 s with original
		// 5 gives 2; the local gripPercentage hides the field.
		if(!isAI && launched && Time.time - launchedTime < gripGainTime && carAxles.rearAxle.forwardGripFactor < originalRearGrip * 0.8f) {
			float gripPercentage = (Time.time - launchedTime) / gripGainTime;
			float newGrip = originalRearGrip * 0.8f * gripPercentage;
			
			carAxles.rearAxle.forwardGripFactor = newGrip;
			carAxles.rearAxle.wheels[0].forwardGripFactor = newGrip;
			carAxles.rearAxle.wheels[1].forwardGripFactor = newGrip;
		}
		
		// Written every frame, so other code sets throttlePercentage rather than the override.
		if(carController != null)
			carController.throttleOverride = throttlePercentage;

		// RPM is sent only after a change of more than 500 since the last send.
		if(GameState.currentRace.type == RaceType.MULTIPLAYER && photonView.isMine && Mathf.Abs(carDrivetrain.rpm - lastRPM) > 500) {
			MultiplayerManager.Instance.SendRPM((int)carDrivetrain.rpm);
			lastRPM = carDrivetrain.rpm;
		}

		if(carDrivetrain.rpm > 5000 && (carController.fullThrottleOverride || throttlePercentage == 1)) {
			ControlFlames(true, carDrivetrain.rpm);
		} else {
			ControlFlames(false, carDrivetrain.rpm);
		}
		
		ApplyResistance();
	}
	
	public ParticleSystem[] flames;
	/// <summary>
	/// Touches only active flame objects; lifetime grows with rpm, 7500 gives 0.1 and 10000 gives
	/// 0.2, and is 0 at 5000.
	/// </summary>
	void ControlFlames(bool on, float rpm) {
		foreach(ParticleSystem particle in flames) {
			if(particle.gameObject.activeInHierarchy) {
				if(on && particle.isStopped) {
					particle.Play ();
				} else if(!on && particle.isPlaying) {
					particle.Stop();
				}
				
				particle.startLifetime = ((rpm/5000)-1)*0.2f;
				
			}
		}
	}
	
	/// <summary>
	/// Wheelspin is the first powered wheel's slip velocity over gear clamped to 1..6, e.g. 12 in
	/// gear 2 gives 6, showing the traction indicator above 3; it is hidden once the race is over.
	/// </summary>
	void CheckSpin() {
		
		if(carDrivetrain == null) return;
		
		float wheelspin = carDrivetrain.poweredWheels[0].slipVelo/Mathf.Clamp (carDrivetrain.gear, 1, 6);
		
		if(!RaceTiming.Instance.raceOver) {
			if(wheelspin > 3 ) {
				UIController.Instance.ShowTractionControl(true);
			} else if(wheelspin <= 3) {
				UIController.Instance.ShowTractionControl(false);
			}
		} else if (RaceTiming.Instance.raceOver)
			UIController.Instance.ShowTractionControl(false);
	}
	
	/// <summary>
	/// Grip quality peaks with the gauge at 50: 30 gives |1.1 - 0.4| = 0.7 and 0 or 100 give 0.1.
	/// Rear grip is 1.5 + (original - 1.5) × quality but at least half the original, e.g. original
	/// 5 at 30 gives 3.95; a FunnyCar keeps the original.
	/// </summary>
	void SetTireGrip ()
	{
		if (isAI) return;

		float maxRear = (originalRearGrip - tireGripLow);
		gripPercentage = Mathf.Min(Mathf.Abs (1.1f - Mathf.Abs (UIController.Instance.tireTemp.value / 50 - 1)), 1);
		float amountRear = Mathf.Max (tireGripLow + (maxRear * gripPercentage), originalRearGrip/2);

		if(GameState.CurrentVehicle != null && GameState.CurrentVehicle.resourceName == "FunnyCar") {
			amountRear = originalRearGrip;
		}
		
		carAxles.rearAxle.forwardGripFactor = amountRear;
		carAxles.rearAxle.wheels[0].forwardGripFactor = amountRear;
		carAxles.rearAxle.wheels[1].forwardGripFactor = amountRear;
	}
	
	/// <summary>
	/// Front grip 2 and rear grip 0 with clutch engaged, gear index 2 and full throttle; the owned
	/// multiplayer car reports state 1.
	/// </summary>
	void StartBurnout() {
		
		if(GameState.currentRace.type == RaceType.MULTIPLAYER && photonView.isMine) {
			MultiplayerManager.Instance.SendBurnoutState(1);
		}
		
		carAxles.frontAxle.forwardGripFactor = 2.0f;
		carAxles.frontAxle.wheels[0].forwardGripFactor = 2.0f;
		carAxles.frontAxle.wheels[1].forwardGripFactor = 2.0f;
		carAxles.rearAxle.forwardGripFactor = 0.0f;
		carAxles.rearAxle.wheels[0].forwardGripFactor = 0.0f;
		carAxles.rearAxle.wheels[1].forwardGripFactor = 0.0f;
		
		burnoutStartTime = Time.time;
		burnoutStarted = true;
		carController.clutchDisengaged = false;
		carDrivetrain.gear = 2;
		throttlePercentage = 1;
		
		smokeLeft.Play();
		smokeRight.Play();
		
	}
	
	/// <summary>
	/// Ends the burnout for player or AI: front grip restored, rear grip fixed at 5 and rear wheel
	/// inertia at 3, then roll-in toward the pre-stage beam starts.
	/// </summary>
	void StopBurnout() {
		
		if(GameState.currentRace.type == RaceType.MULTIPLAYER && photonView.isMine) {
			MultiplayerManager.Instance.SendBurnoutState(0);
		}
		
		burnoutComplete = true;
		burnoutStarted = false;
		burnoutStoppedTime = Time.time;
		
		carController.clutchDisengaged = true;
		throttlePercentage = 0;
		
		carAxles.frontAxle.forwardGripFactor = originalFrontGrip;
		carAxles.frontAxle.wheels[0].forwardGripFactor = originalFrontGrip;
		carAxles.frontAxle.wheels[1].forwardGripFactor = originalFrontGrip;
		carAxles.rearAxle.forwardGripFactor = 5.0f;
		carAxles.rearAxle.wheels[0].forwardGripFactor = 5.0f;
		carAxles.rearAxle.wheels[1].forwardGripFactor = 5.0f;
		carAxles.rearAxle.wheels[0].rotationalInertia = 3.0f;
		carAxles.rearAxle.wheels[1].rotationalInertia = 3.0f;
		StartRollForward();
		
		smokeLeft.Stop();
		smokeRight.Stop();
		
		if(!isAI) {
			UIController.Instance.shiftLabel.text = "Stage";
			
			if(GameState.currentRace.isTutorial) {
				Tutorial.Instance.BurnoutComplete();
			}
		}
	}
	
	/// <summary>
	/// Mirrors a received burnout state onto the smoke; only smokeLeft is checked, and both are
	/// started or stopped together.
	/// </summary>
	public void SetBurnout(int state) {
		if (state == 0) {
			if (smokeLeft.isPlaying) {
				smokeLeft.Stop ();
				smokeRight.Stop ();
			}
		} else {
			if (!smokeLeft.isPlaying) {
				smokeLeft.Play ();
				smokeRight.Play ();
			}
		}
	}
	
	public void SetThrottle(bool full) {
		this.gameObject.GetComponent<AxisCarController>().fullThrottleOverride = full;
	}

	/// <summary>
	/// A received rpm drives the flames and the drivetrain rpm; carDrivetrain must already be set.
	/// </summary>
	public void SetRPM(int rpm) {
		ControlFlames(rpm > 5000, rpm);
		
		carDrivetrain.rpm = rpm;
	}
	
	/// <summary>
	/// Above speed 127 a backward force of 10 per unit over is applied, e.g. speed 137 gives 100.
	/// </summary>
	public void ApplyResistance() {
		if(carController.GetComponent<Rigidbody>().velocity.magnitude > 127) {
			carDrivetrain.GetComponent<Rigidbody>().AddForce(-1 * Vector3.forward * (10 * (carController.GetComponent<Rigidbody>().velocity.magnitude - 127)));
		}
	}
	
	Vector3 latestCorrectPos = Vector3.zero; 
	Quaternion latestCorrectRot;
	
	private Vector3 correctPlayerPos = Vector3.zero;
    private Quaternion correctPlayerRot = Quaternion.identity;
	Vector3 onUpdatePos;
    float fraction;

    private float offsetValue = 0f;

    /// <summary>
    /// The owner writes local position then rotation, and the receiver reads them in the same
    /// order.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
			Vector3 pos = transform.localPosition;
            Quaternion rot = transform.localRotation;
            
            stream.Serialize(ref pos);
            stream.Serialize(ref rot);
        }
        else
        {
			Vector3 correctPos = Vector3.zero;
			Quaternion correctRot = Quaternion.identity;
            
			stream.Serialize(ref correctPos);
            stream.Serialize(ref correctRot);
			
			Vector3 difference = correctPos - latestCorrectPos;

            // Forward z advance since the previous packet; SyncedMovement uses it to predict
            // position and to set wheel spin.
            offsetValue = correctPos.z - latestCorrectPos.z;

			// Height is fixed at 0.55 whatever was sent.
			latestCorrectPos = new Vector3(correctPos.x, (float) 0.55, correctPos.z);
			onUpdatePos = transform.localPosition;
			// Resetting fraction restarts interpolation from where the car is now toward the new
			// target.
			fraction = 0;
			
			// An inactive copy is switched on and snapped straight to the first received position.
			if(!gameObject.activeSelf) {
				gameObject.SetActive(true);
				transform.localPosition = latestCorrectPos;
			}
							
			latestCorrectRot = correctRot;


        }
    }
	
	float lastUpdate;
	
	/// <summary>
	/// Each frame fraction grows by deltaTime and the lerp factor is fraction × 2, so the car
	/// reaches the target 0.5 s after a packet. With the smoothed offset over 2 the target is
	/// pushed ahead by offset × 4.5, e.g. 3 gives 13.5. After launch the car moves only when the
	/// target is ahead of the lerp start, rotation is held level, and wheels spin at offsetValue ×
	/// 15.
	/// </summary>
	void SyncedMovement() {
		
		fraction = fraction + Time.deltaTime;
		
		Vector3 predictAfterLag = latestCorrectPos;
		currentOffset = Mathf.Lerp (currentOffset, offsetValue, Time.deltaTime);

        if (currentOffset > 2)
        {
            predictAfterLag = new Vector3(latestCorrectPos.x, latestCorrectPos.y, latestCorrectPos.z + (currentOffset * 4.5f));
        }

        if (!launched || predictAfterLag.z > onUpdatePos.z)
			transform.localPosition = Vector3.Lerp(onUpdatePos, predictAfterLag, fraction*2);
		

		transform.localRotation = Quaternion.Euler (0, 0, 0);

		if (offsetValue > 0) {
		
			carAxles.rearAxle.leftWheel.angularVelocity = offsetValue * 15;
			carAxles.rearAxle.rightWheel.angularVelocity = offsetValue * 15;
			
			carAxles.frontAxle.leftWheel.angularVelocity = offsetValue * 15;
			carAxles.frontAxle.rightWheel.angularVelocity = offsetValue * 15;
		} else {
			carAxles.rearAxle.leftWheel.angularVelocity = 0;
			carAxles.rearAxle.rightWheel.angularVelocity = 0;
			
			carAxles.frontAxle.leftWheel.angularVelocity = 0;
			carAxles.frontAxle.rightWheel.angularVelocity = 0;
		}
		
	}
	
	/// <summary>
	/// Each call turns the wheel 100 degrees about its local x axis.
	/// </summary>
	void RotateWheel(Transform wheel) {
		wheel.Rotate (100, 0, 0);
	}
}
