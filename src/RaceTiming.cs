/*
 * Times a two-lane drag race, with lane 0 on the left and lane 1 on the right. Each frame, Update
 * moves every lane from pre-staged to staged by its car's position. After a random delay it runs a
 * full or pro start tree, detects each launch and records interval times by interpolating when a
 * car crosses fixed distances from the starting line. Results collect in the shared timeslips
 * array: once an end condition holds, CalculateSlips sets the winner and RaceComplete fires once.
 * Initialize must run before each race to reset every per-lane array. In multiplayer games the
 * remote lane arrives through the Multiplayer* methods, and the local lane is reported through
 * MultiplayerManager.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

/// <summary>
/// Lane-scoped handlers receive lane index 0 or 1. IntervalTime also passes that lane's shared
/// Timeslip and the mark just reached, which is RACEOVER when the race ends.
/// </summary>
public delegate void IntervalTimeHandler(int laneIndex, Timeslip timeslip, RunStage runStage);
public delegate void YellowLightHandler(int laneIndex, int yellowLightIndex);
public delegate void RedLightHandler(int laneIndex);
public delegate void GreenLightHandler(int laneIndex);
public delegate void DQHandler(int laneIndex);
public delegate void GreenLightExpectedHandler(int laneIndex, float greenTime);
public delegate void StagedHandler(int laneIndex, bool fullyStaged);
public delegate void RaceCompleteHandler(Timeslip[] timeslips);
public delegate void ResetHandler();

public class RaceTiming : MonoBehaviour {
	/// <summary>
	/// Initialize calls Initialize on both proxies; only aiCarController is null-checked first.
	/// </summary>
	public MobileCarControllerProxy playerCarController;
	public MobileCarControllerProxy aiCarController;
	/// <summary>
	/// The z of startingLine is the origin for all run distances and the staging threshold:
	/// pre-stage triggers 0.5 units short of it and stage triggers past it.
	/// </summary>
	public Transform startingLine;
	public Transform preStagedBeam;
	public Transform stagedBeam;
	/// <summary>
	/// There are seven lights per side, indexed as LightOn/LightOff use them: 0 lights at
	/// pre-stage, 1 at stage, 2–4 are the ambers, 5 is green and 6 is lit on a red light or
	/// disqualification.
	/// </summary>
	public GameObject[] leftLights;
	public GameObject[] rightLights;
	public Material lightOn;
	public Material lightOff;

	public event IntervalTimeHandler IntervalTime;
	public event YellowLightHandler YellowLight;
	public event RedLightHandler RedLight;
	public event GreenLightHandler GreenLight;
	public event DQHandler DQ;
	public event GreenLightExpectedHandler GreenLightExpected;
	public event StagedHandler Staged;
	public event RaceCompleteHandler RaceComplete;
	public event ResetHandler Reset;

	public bool raceOver;
	public bool isProTree;
	/// <summary>
	/// There is one contact transform per lane, whose z is tracked. A null entry means that lane
	/// has no car, so its staging and timing checks are skipped.
	/// </summary>
	public Transform[] vehicleContact;
	public bool[] greenOn = new bool[2];
	public bool isBracket;
	/// <summary>
	/// This is the lane the local player drives. Several methods derive the opposing lane from it
	/// as the other index.
	/// </summary>
	public int playerLaneIndex;
	/// <summary>
	/// Zero means no delay has been chosen yet for this race. Initialize clears it and Update picks
	/// a random one on the next frame.
	/// </summary>
	public float baseDelay;
	public bool otherPlayerStaged;

	public UITree uiTree;

	/// <summary>
	/// The previous* arrays hold each lane's last CheckLane sample (distance, clock time, elapsed
	/// run time), which CorrectTime interpolates from.
	/// </summary>
	private float[] previousDistance = new float[2];
	private float[] previousInterval = new float[2];
	private float[] previousTime = new float[2];
	public bool[] runComplete = new bool[2];
	/// <summary>
	/// This is the Time.time at which the race went PENDING, and each lane's afterStageDelay is
	/// measured from it.
	/// </summary>
	private float stagedTime;
	private float[] oneAmberTime = new float[2];
	private float[] twoAmberTime = new float[2];
	private float[] threeAmberTime = new float[2];
	private float[] greenTime = new float[2];
	/// <summary>
	/// This records when a lane's tree sequence began. Zero means it has not begun, and
	/// FullTree/ProTree return early until it is set.
	/// </summary>
	private float[] triggeredTime = new float[2];
	private TreeStatus[] treeStatus = new TreeStatus[2];
	private TreeStatus[] previousTreeStatus = new TreeStatus[2];
	/// <summary>
	/// These are the bracket dial-ins per lane. They set the handicap delay before the tree and the
	/// over/under time in CalculateSlips.
	/// </summary>
	public float[] dialIn = new float[2];
	/// <summary>
	/// This is the number of seconds after stagedTime before a lane's tree starts. Zero for both
	/// lanes marks that the race has not yet gone pending.
	/// </summary>
	private float[] afterStageDelay = new float[2];
	/// <summary>
	/// This is each lane's z when the race went pending; a move of more than 0.1 from it counts as
	/// a launch.
	/// </summary>
	private float[] stagedPosition = new float[2];
	private bool[] hasStaged = new bool[2];
	/// <summary>
	/// This keeps a lane's reaction time from being computed more than once per race.
	/// </summary>
	private bool[] reactionSet = new bool[2];

	/// <summary>
	/// Auto-start state for multiplayer: the countdown begins when exactly one lane is staged and
	/// lasts autoStartTimer seconds.
	/// </summary>
	private float autoStartBegin;
	private bool autoStartActivated;
	private bool[] autoStartReady = new bool[2];
	private float autoStartTimer = 10f;

	/// <summary>
	/// This is set once the auto-start countdown has disqualified the unready lanes, so that block
	/// does not run again this race.
	/// </summary>
	private bool dqComplete;

	public bool initialized;
	public RaceStage raceStage;
	public static RaceTiming Instance = null;

	/// <summary>
	/// The distances are in metres for the named foot marks; for example, 18.288 m is 60 ft and
	/// 402.336 m is 1320 ft. Each MPH trap distance sits 18.288 m (60 ft) before its mark, and the
	/// trap speed formulas in CheckLane depend on that gap.
	/// </summary>
	private float sixtyFootDistance = 18.288f;
	private float sixSixtyMPHTrapDistance = 182.88f;
	private float sixSixtyFootDistance = 201.168f;
	private float threeThirtyMPHTrapDistance = 82.217f;
	private float threeThirtyFootDistance = 100.505f;
	private float thousandFootMPHTrapDistance = 286.512f;
	private float thousandFootDistance = 304.8f;
	private float finishMPHTrapDistance = 384.048f;
	private float finishDistance = 402.336f;
	private float halfMileDistance = 804.672f;
	private float halfMileMPHTrapDistance = 786.384f;
	private float mileDistance = 1609.344f;
	private float mileMPHTrapDistance = 1591.056f;

	public bool[] disqualified = new bool[2];

	public RunStage[] runStage = new RunStage[2];
	public Timeslip[] timeslips = new Timeslip[2];
	/// <summary>
	/// This counts frames from the player's launch until the player's run completes, for
	/// CalculateFPS.
	/// </summary>
	public int frameCount;
	/// <summary>
	/// These are set when any lane finishes, locally or from the network. someoneDoneTime drives
	/// the 20 s race-over fallback and the 15 s rule in CalculateSlips.
	/// </summary>
	public bool someoneDone;
	public float someoneDoneTime;
	public float[] lanePositionsX;

	/// <summary>
	/// This holds the DateTime ticks of the previous multiplayer Update; 0 means no frame has been
	/// seen yet.
	/// </summary>
	public long lastFrameTime;

	void Start() {
       
    }

	public void Initialize() {
		// Instance is assigned before the early return, so the singleton exists even when no lane
		// has a car.
		Instance = this;

		// With neither lane configured, nothing below is reset and initialized keeps its previous
		// value.
		if (vehicleContact[0] == null && vehicleContact[1] == null) {
			return;
		}

		baseDelay = 0;
		otherPlayerStaged = false;
		someoneDone = false;

		someoneDoneTime = 0;

		int opposingIndex;

		if (playerLaneIndex == 0) {
			opposingIndex = 1;
		} else {
			opposingIndex = 0;
		}

		// These are fixed x centres for lanes 0 and 1, and both cars are placed on them at the
		// same start z.
		lanePositionsX = new float[] {-4.404506f, 4.912721f};

		lastFrameTime = 0;
		frameCount = 0;

		autoStartBegin = 0;
		autoStartActivated = false;
		autoStartReady = new bool[2];

		disqualified = new bool[2];

		dqComplete = false;

		raceOver = false;
		timeslips = new Timeslip[2];
		runStage = new RunStage[2];
		// Fresh Timeslip objects are created per race, so CheckLane starts from zeroed times;
		// startTime of 0 is what launch detection requires.
		timeslips[0] = new Timeslip();
		timeslips[1] = new Timeslip();
		initialized = true;
        UIController.Instance.startWarning.SetActive(false);

		raceStage = RaceStage.NONE;
		treeStatus[0] = TreeStatus.NONE;
		treeStatus[1] = TreeStatus.NONE;
		greenOn = new bool[2];
		previousDistance = new float[2];
		previousInterval = new float[2];
		previousTime = new float[2];
		runComplete = new bool[2];
		stagedTime = 0;
		oneAmberTime = new float[2];
		twoAmberTime = new float[2];
		threeAmberTime = new float[2];
		greenTime = new float[2];
		triggeredTime = new float[2];
		treeStatus = new TreeStatus[2];
		previousTreeStatus = new TreeStatus[2];
		afterStageDelay = new float[2];
		stagedPosition = new float[2];
		hasStaged = new bool[2];
		reactionSet = new bool[2];

		if (vehicleContact[playerLaneIndex] != null) {
			// Freezing X position and Y rotation keeps each car in its lane and pointed down the
			// track.
			vehicleContact[playerLaneIndex].parent.transform.position = new Vector3 (lanePositionsX[playerLaneIndex], 0.5f, -75.8639f);
			vehicleContact [playerLaneIndex].parent.gameObject.SetActive (true);
			vehicleContact [playerLaneIndex].parent.transform.GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationY;
		}

		if (vehicleContact[opposingIndex] != null) {
			vehicleContact[opposingIndex].parent.transform.position = new Vector3 (lanePositionsX[opposingIndex], 0.5f, -75.8639f);
			vehicleContact [opposingIndex].parent.gameObject.SetActive (true);
			vehicleContact[opposingIndex].parent.transform.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationY;
		}

		playerCarController.Initialize();

		if (aiCarController != null) {
			aiCarController.Initialize();
		}

		UIController.Instance.playerDQ.SetActive(false);

		TreeLightsOff();

        if (Tutorial.Instance != null)
        {
            Tutorial.Instance.Hide();
        }

		// The race's tree type sets isProTree, which chooses ProTree or FullTree and the delay
		// range in Update.
		if (GameState.currentRace.treeType == TreeType.PRO) {
			uiTree.proTreeLabel.SetActive(true);
			uiTree.fullTreeLabel.SetActive(false);
			isProTree = true;
		} else {
			uiTree.proTreeLabel.SetActive(false);
			uiTree.fullTreeLabel.SetActive(true);
			isProTree = false;
		}

		// Reset fires only after all timing state, positions and lights have been cleared.
		if (Reset != null) {
			Reset();
		}
	}

	/// <summary>
	/// The opponent's dial goes into the lane opposite the player and is shown on that side. For
	/// example, with the player in lane 1 it goes to dialIn[0] and leftDial.
	/// </summary>
	public void SetOpponentDialIn(float opponentDialIn) {
		Debug.Log ("Opponents Dial: " + opponentDialIn);

		if (playerLaneIndex == 0) {
			dialIn [1] = opponentDialIn;
		} else {
			dialIn [0] = opponentDialIn;
		}

		if (playerLaneIndex == 1) {
			UIController.Instance.leftDial.text = opponentDialIn.ToString ("0.000");
		} else {
			UIController.Instance.rightDial.text = opponentDialIn.ToString ("0.000");
		}
	}

	/// <summary>
	/// Each frame runs in this order: detect launches, time running lanes, advance staging, check
	/// the frame gap, start the race, compute reactions, trigger and run the trees, test for race
	/// over, then run the multiplayer auto-start countdown. Launch detection comes before reaction
	/// timing, so a launch is scored in the same frame.
	/// </summary>
	void Update() {
		int opposingIndex;

		if (playerLaneIndex == 0) {
			opposingIndex = 1;
		} else {
			opposingIndex = 0;
		}

		// A lane's entry is true only on the frame it launched; the multiplayer red-light check
		// further down reads it.
		bool[] launchedDetected = new bool[2];

		if (!initialized) {
			return;
		}

		if (vehicleContact [0] != null) {
			// A launch is counted once per race, only while the lane is STAGED or TREESTARTED, and
			// only while startTime is still 0. Absolute z values are compared, so the direction of
			// travel does not matter.
			if (Mathf.Abs(Mathf.Abs(vehicleContact [0].position.z) - Mathf.Abs(stagedPosition [0])) > 0.1f) {
				if (runStage [0] == RunStage.STAGED || runStage [0] == RunStage.TREESTARTED) {
					if (timeslips [0].startTime == 0) {
						Debug.Log ("LEFT LAUNCHED");
						timeslips [0].startTime = Time.time;
						runStage [0] = RunStage.STARTED;
						launchedDetected [0] = true;

						PlayReplay ();
					}
				}
			}
		}

		if (vehicleContact [1] != null) {
			if (Mathf.Abs(Mathf.Abs(vehicleContact [1].position.z) - Mathf.Abs(stagedPosition [1])) > 0.1f) {
				if (runStage [1] == RunStage.STAGED || runStage [1] == RunStage.TREESTARTED) {
					if (timeslips [1].startTime == 0) {
						timeslips [1].startTime = Time.time;
						runStage [1] = RunStage.STARTED;
						launchedDetected [1] = true;

						PlayReplay ();
					}
				}
			}
		}

		// frameCount keeps growing until the player's run is complete.
		if (timeslips [playerLaneIndex].startTime > 0 && !runComplete[playerLaneIndex]) {
			frameCount++;
		}

		if (vehicleContact[0] != null && runStage[0] >= RunStage.STARTED) {
			CheckLane (0);
		}

		if (vehicleContact[1] != null && runStage[1] >= RunStage.STARTED) {
			CheckLane (1);
		}

		// A lane can go from NONE to PRESTAGED and then to STAGED in the same frame, because
		// CheckStaged is tested after CheckPreStaged.
		if (runStage [0] == RunStage.NONE) {
			CheckPreStaged (0);
		}

		if (runStage [1] == RunStage.NONE) {
			CheckPreStaged (1);
		}

		if (runStage [0] == RunStage.PRESTAGED) {
			CheckStaged (0);
		}

		if (runStage [1] == RunStage.PRESTAGED) {
			CheckStaged (1);
		}

		// DateTime ticks are 100 ns, so 30000000 ticks is 3 s. A gap longer than that between
		// frames disqualifies the local lane.
		if (PhotonNetwork.inRoom && GameState.currentRace.type == RaceType.MULTIPLAYER && PhotonNetwork.room.playerCount > 1) {
			long currentTicks = System.DateTime.Now.Ticks;
			if (lastFrameTime > 0 && (currentTicks - lastFrameTime) > 30000000) {
				disqualified[playerLaneIndex] = true;
				Debug.Log("Disqualified due to frame rate");
			}
			lastFrameTime = currentTicks;
		}

		if (runStage [0] >= RunStage.PRESTAGED || runStage [1] >= RunStage.PRESTAGED) {
			if (raceStage < RaceStage.STAGED) {
				CheckRaceStaged ();
			}
		}

		// Example: a full tree gets a random delay between 1 and 5 s, and a pro tree replaces it
		// with one between 0.8 and 1.3 s. Multiplayer sends the value so both sides can share it.
		if (baseDelay == 0) {
			baseDelay = UnityEngine.Random.Range (1f, 5f);

			if(isProTree) {
				baseDelay = UnityEngine.Random.Range (0.8f, 1.3f);
			}

			if (GameState.currentRace.type == RaceType.MULTIPLAYER) {
				MultiplayerManager.Instance.SetBaseDelay (baseDelay);
			}
		}

		// This block starts the race once. After it sets both delays to baseDelay (at least 0.8),
		// the zero checks fail for the rest of the race. A disqualification also starts it, so the
		// tree still runs.
		if (raceStage == RaceStage.STAGED || disqualified[0] || disqualified[1]) {
			if (afterStageDelay [0] == 0 || vehicleContact [0] == null) {
				if (afterStageDelay [1] == 0 || vehicleContact [1] == null) {
					afterStageDelay [0] = baseDelay;
					afterStageDelay [1] = baseDelay;

					stagedTime = Time.time;
					// Bracket example: dialIn[0]=10.5 and dialIn[1]=11.2 give index 0, so lane 0
					// waits baseDelay+0.7 and the quicker dial starts later.
					if (isBracket) {
						float difference = dialIn [0] - dialIn [1];

						int index = 0;

						if (dialIn [0] > dialIn [1]) {
							index = 1;
						}

						afterStageDelay [index] = baseDelay + Mathf.Abs (difference);
					}

					if (vehicleContact [0] != null) {
						stagedPosition [0] = vehicleContact [0].position.z;
					}

					if (vehicleContact [1] != null) {
						stagedPosition [1] = vehicleContact [1].position.z;
					}

					// PENDING together with both lanes forced to STAGED lets the trigger checks
					// below start each tree.
					raceStage = RaceStage.PENDING;

					runStage [0] = RunStage.STAGED;
					treeStatus [0] = TreeStatus.STAGED;
					SetTreeLights (0, false);

					runStage [1] = RunStage.STAGED;
					treeStatus [1] = TreeStatus.STAGED;
					SetTreeLights (1, false);
				}
			}
		}

		// Reaction time is launch time minus green time; for example, green at 10.00 and launch at
		// 10.43 gives 0.43. In multiplayer only the local lane computes its own; the remote lane's
		// arrives in its timeslip.
		if (timeslips [0].startTime > 0 && greenTime [0] > 0 && !reactionSet [0]) {
			if (timeslips [0].reactionTime == 0) {
				if (GameState.currentRace.type != RaceType.MULTIPLAYER || playerLaneIndex == 0) {
					timeslips [0].reactionTime = (timeslips [0].startTime - greenTime [0]);
					reactionSet[0] = true;

					// A negative reaction means the car left before green, so the red light is lit
					// and reported.
					if (timeslips [0].reactionTime < 0d) {
						LightOn (0, 6);
						if (RedLight != null) {
							RedLight (0);
						}

						if (GameState.currentRace.type == RaceType.MULTIPLAYER) {
							MultiplayerManager.Instance.SendRedlighted (playerLaneIndex);
						}
					}
				}
			}
		}

		if (timeslips [1].startTime > 0 && greenTime [1] > 0 && !reactionSet [1]) {
			if (timeslips [1].reactionTime == 0) {
				if (GameState.currentRace.type != RaceType.MULTIPLAYER || playerLaneIndex == 1) {
					timeslips [1].reactionTime = (timeslips [1].startTime - greenTime [1]);
					reactionSet[1] = true;

					if (timeslips [1].reactionTime < 0) {
						LightOn (1, 6);
						if (RedLight != null) {
							RedLight (1);
						}

						if (GameState.currentRace.type == RaceType.MULTIPLAYER) {
							MultiplayerManager.Instance.SendRedlighted (playerLaneIndex);
						}
					}
				}
			}
		}

		// Example: stagedTime 5.0 and delay 2.3 trigger on the first frame after 7.3. Lanes
		// already past STAGED, such as early launchers, are still triggered so their green time
		// exists.
		if (Time.time - stagedTime > afterStageDelay [0] && afterStageDelay [0] > 0) {
			if ((runStage [0] == RunStage.STAGED && raceStage == RaceStage.PENDING) || (runStage [0] > RunStage.STAGED)) {
				if (triggeredTime [0] == 0) {
					triggeredTime [0] = Time.time;
					if (runStage [0] < RunStage.TREESTARTED) {
						runStage [0] = RunStage.TREESTARTED;
					}

					// Listeners learn in advance when green is due on this lane.
					if (GreenLightExpected != null) {
						if (isProTree) {
							GreenLightExpected (0, Time.time + 0.9f);
						} else {
							GreenLightExpected(0, Time.time + 2f);
						}
					}
				}
			}
		}

		if (Time.time - stagedTime > afterStageDelay [1] && afterStageDelay [1] > 0) {
			if ((runStage [1] == RunStage.STAGED && raceStage == RaceStage.PENDING) || (runStage [1] > RunStage.STAGED)) {
				if (triggeredTime [1] == 0) {
					triggeredTime [1] = Time.time;
					if (runStage [1] < RunStage.TREESTARTED) {
						runStage [1] = RunStage.TREESTARTED;
					}

					if (GreenLightExpected != null) {
						if (isProTree) {
							GreenLightExpected (1, Time.time + 0.9f);
						} else {
							GreenLightExpected(1, Time.time + 2f);
						}
					}
				}
			}
		}

		if (runStage [0] >= RunStage.TREESTARTED) {
			HandleTree (0);
		}

		if (runStage [1] >= RunStage.TREESTARTED) {
			HandleTree (1);
		}

		// A local launch before this lane's green is treated as a red light and sent to the other
		// player.
		if (GameState.currentRace.type == RaceType.MULTIPLAYER && greenTime [playerLaneIndex] == 0 && launchedDetected[playerLaneIndex] == true) {
			LightOn (playerLaneIndex, 6);
			MultiplayerManager.Instance.SendRedlighted (playerLaneIndex);
		}

        			// Pressing R reloads the named scene at any point in the race.
        			if(Input.GetKey(KeyCode.R))
			{
				Application.LoadLevel("TrackWork");
			}

		// The race ends when both lanes are complete (a lane without a car counts outside
		// multiplayer). It also ends when one lane is complete and any of these holds: the
		// multiplayer room has one player; the player finished and the opponent is disqualified or
		// there is a single car; the opponent finished and the player is disqualified; or a finish
		// came more than 20 s ago.
		if (((runComplete[0] || (vehicleContact[0] == null && GameState.currentRace.type != RaceType.MULTIPLAYER)) && (runComplete[1] || (vehicleContact[1] == null && GameState.currentRace.type != RaceType.MULTIPLAYER)) && !raceOver) || (((runComplete[0] || runComplete[1])) && ((PhotonNetwork.inRoom && ((GameState.currentRace.type == RaceType.MULTIPLAYER) && (PhotonNetwork.room.playerCount == 1)) && !raceOver) || ((runComplete[playerLaneIndex]) && ((disqualified[opposingIndex] == true || UIController.Instance.MultipleCars() == false) && !raceOver) || ((runComplete[opposingIndex]) && (disqualified[playerLaneIndex] == true) && !raceOver) || ((someoneDone == true) && (Time.time - someoneDoneTime > 20) && (raceOver == false) || ((runComplete[playerLaneIndex]) && (UIController.Instance.MultipleCars() == false) && (raceOver == false))))))) {

			if (GameState.currentRace.type == RaceType.TESTNTUNE && RaceScreen.Instance.ghostOn)
			{
				UIController.Instance.replayManager.StopRecording();
				UIController.Instance.replayManagerReplay.StopReplay();
				UIController.Instance.replayManager.Save(GameState.CurrentVehicle.resourceName + "_Replay");
			}

			// raceOver is set first so this block runs only once per race.
			raceOver = true;
			// Slips are finished before the events fire, so handlers see won, margin and
			// over/under.
			CalculateSlips(playerLaneIndex, opposingIndex);

			if (IntervalTime != null) {
				IntervalTime(0, timeslips[0], RunStage.RACEOVER);
			}

			if (IntervalTime != null) {
				IntervalTime(1, timeslips[1], RunStage.RACEOVER);
			}

			if (RaceComplete != null) {
				RaceComplete(timeslips);
			}
		}

		if (GameState.currentRace != null && GameState.currentRace.type == RaceType.MULTIPLAYER) {
			if (!dqComplete) {
				// The countdown starts when exactly one lane is ready; the other lane must stage
				// before it runs out.
				if (autoStartReady [0] && !autoStartReady [1] || autoStartReady [1] && !autoStartReady [0]) {
					if (!autoStartActivated) {
						autoStartBegin = Time.time;
						autoStartActivated = true;
					}
				}

				if (autoStartActivated) {
					// Once both lanes are ready, the countdown stops and the warning is hidden.
					if (autoStartReady [0] && autoStartReady [1]) {
						autoStartActivated = false;
						UIController.Instance.startWarning.SetActive (false);
						autoStartActivated = false;
					} else {
						// Example: with a 10 s timer, started at 20.0 and now 24.5, 5.5 s remain,
						// so the warning shows because that is under 7.
						float timeRemaining = autoStartTimer - (Time.time - autoStartBegin);

						if (timeRemaining < 7 && !UIController.Instance.startWarning.activeSelf) {
							UIController.Instance.startWarning.SetActive (true);
						}

						// When time runs out, each unready lane is disqualified, red-lit and
						// reported over the network.
						if (timeRemaining < 0) {
							if (!autoStartReady [0]) {
								timeslips [0].disqualified = true;
								if (RedLight != null) {
									RedLight (0);
								}
								LightOn (0, 6);
								disqualified[0] = true;

								if (GameState.currentRace.type == RaceType.MULTIPLAYER) {
									MultiplayerManager.Instance.SendRedlighted (0);
								}

								if (DQ != null) {
									DQ (0);
								}
							}

							if (!autoStartReady [1]) {
								timeslips [1].disqualified = true;
								if (RedLight != null) {
									RedLight (1);
								}
								LightOn (1, 6);
								disqualified[1] = true;

								if (GameState.currentRace.type == RaceType.MULTIPLAYER) {
									MultiplayerManager.Instance.SendRedlighted (1);
								}

								if (DQ != null) {
									DQ (1);
								}
							}

							if (disqualified [playerLaneIndex]) {
								UIController.Instance.playerDQ.SetActive (true);
							}

							UIController.Instance.startWarning.SetActive (false);

							dqComplete = true;
							autoStartActivated = false;
						} else {
							UIController.Instance.startCountdown.text = Utility.Round (timeRemaining, 0).ToString ();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// This fills in over/under, margin and dial for both slips, then sets won through a chain of
	/// rules checked in order. The rules are: lone or disqualified opponent in multiplayer, the 15
	/// s multiplayer rule, red lights, a missing opponent finish, then heads-up or bracket
	/// comparison.
	/// </summary>
	public void CalculateSlips(int playerLaneIndex, int opponentLaneIndex) {
		// Example: finish 10.45 against dial 10.50 gives −0.05, meaning the car ran quicker than
		// its dial.
		timeslips[0].overUnderTime = timeslips[0].finishTime - dialIn[0];
		timeslips[1].overUnderTime = timeslips[1].finishTime - dialIn[1];

		// This is the package of reaction plus over/under. Example: t1=0.45 and t2=0.52 give a
		// margin of 0.07.
		float t1 = timeslips[0].reactionTime + timeslips[0].overUnderTime;
		float t2 = timeslips[1].reactionTime + timeslips[1].overUnderTime;

		float diff = Mathf.Abs(Mathf.Abs(t1) - Mathf.Abs (t2));

		timeslips [0].margin = diff;
		timeslips [1].margin = diff;

		timeslips [0].dialTime = dialIn [0];
		timeslips [1].dialTime = dialIn [1];

		// With a lone player or a disqualified opponent, the player wins unless only the opponent
		// has a finish time.
		if (GameState.currentRace.type == RaceType.MULTIPLAYER && ((PhotonNetwork.inRoom && PhotonNetwork.room.playerCount < 2) || disqualified[opponentLaneIndex] == true)) {
			if (timeslips[playerLaneIndex].finishTime == 0 && timeslips[opponentLaneIndex].finishTime != 0) {
				timeslips[playerLaneIndex].won = false;
				timeslips[opponentLaneIndex].won = true;
			} else {
				timeslips[playerLaneIndex].won = true;
				timeslips[opponentLaneIndex].won = false;
			}

			return;
		}

		// A multiplayer race ending more than 15 s after the last finish goes to lane 0 if it
		// finished, and the losing lane is marked disqualified.
		if (GameState.currentRace.type == RaceType.MULTIPLAYER && (Time.time - someoneDoneTime > 15))
		{
			if (timeslips[0].finishTime > 0)
			{
				timeslips[0].won = true;
				timeslips[1].won = false;
				disqualified[1] = true;
			}
			else
			{
				timeslips[0].won = false;
				timeslips[1].won = true;
				disqualified[0] = true;
			}
		}
		else if (timeslips [0].reactionTime < 0 && timeslips [1].reactionTime < 0) {
			// Neither have a positive RT, lowest negative wins

			if (timeslips[0].reactionTime < timeslips[1].reactionTime) {
				// Example: −0.10 against −0.05 means lane 0's value is lower, so lane 1 wins.
				// Equal values give lane 0 the win.
				timeslips [0].won = false;
				timeslips [1].won = true;
			} else {
				timeslips [0].won = true;
				timeslips [1].won = false;
			}
		} else if (timeslips [0].reactionTime < 0) {
			// First lane redlighted

			timeslips [0].won = false;
			// Only one lane red-lit, and that lane loses.
			timeslips [1].won = true;
		} else if (timeslips [1].reactionTime < 0) {
			// Second lane redlighted

			timeslips [0].won = true;
			timeslips [1].won = false;
		} else if(timeslips[opponentLaneIndex].finishTime == 0 || (timeslips[opponentLaneIndex].quarterMileTime == 0 && GameState.currentRace.DistanceInFeet() >= 1320)) {
			// The player wins if the opponent has no finish, or has no quarter-mile time in a race
			// of 1320 ft or more.
			timeslips[playerLaneIndex].won = true;
			timeslips[opponentLaneIndex].won = false;
		} else if (isBracket == false) {
			// Heads-up racing compares time from green to finish. Example: 10.2+0.5=10.7 beats
			// 10.4+0.4=10.8, so lane 0 wins; ties go to lane 1.
			if (timeslips [0].finishTime + timeslips [0].reactionTime < timeslips [1].finishTime + timeslips [1].reactionTime) {
				timeslips [0].won = true;
				timeslips [1].won = false;
			} else {
				timeslips [0].won = false;
				timeslips [1].won = true;
			}

		} else {
			// Both have a Positive Reaction Time

			if( timeslips[0].overUnderTime < 0 && timeslips[1].overUnderTime < 0 )
			{
				// Both run positive ET, D|ET wins

				if( timeslips[0].overUnderTime > timeslips[1].overUnderTime )
				{
					// Both ran under their dial, so the one closer to it wins; for example, −0.02
					// beats −0.10.
					timeslips[0].won = true;
					timeslips[1].won = false;
				}
				else
				{
					timeslips[0].won = false;
					timeslips[1].won = true;
				}
			}
			else
			{
				// Both are n|ET,

				if( timeslips[0].overUnderTime < 0)
				{
					// Only one lane ran under its dial, and that lane loses.
					timeslips[0].won = false;
					timeslips[1].won = true;
				}
				else
				if( timeslips[1].overUnderTime < 0 )
				{
					timeslips[0].won = true;
					timeslips[1].won = false;
				}
				else
				{
					// No one runs positive ET, ET|D wins

					if( t2 < t1 )
					{
						// The smaller reaction plus over/under wins, and a tie goes to lane 0.
						timeslips[0].won = false;
						timeslips[1].won = true;
					}
					else
					{
						timeslips[0].won = true;
						timeslips[1].won = false;
					}
				}
			}
		}

	}

	/// <summary>
	/// In test-and-tune with the ghost on, each launch starts recording and, if a replay is loaded,
	/// plays it alongside.
	/// </summary>
	void PlayReplay () {
		if (GameState.currentRace.type == RaceType.TESTNTUNE && RaceScreen.Instance.ghostOn) 
		{
			UIController.Instance.replayManager.StartRecording();
			if (UIController.Instance.replayManagerReplay.replayLoaded) {
				UIController.Instance.replayManagerReplay.StartReplay();
			}
		}
	}

	/// <summary>
	/// Every lane must be at least STAGED. A lane without a car is excused outside multiplayer, and
	/// the loop stops at the first lane that blocks.
	/// </summary>
	void CheckRaceStaged() {
		if (raceStage < RaceStage.STAGED) {
			bool isAllStaged = true;

			for (int i = 0; i < runStage.Length && isAllStaged; i++) {
				if (runStage [i] < RunStage.STAGED) {
					if (vehicleContact [i] != null || GameState.currentRace.type == RaceType.MULTIPLAYER) {
						isAllStaged = false;
					}
				}
			}

			if (isAllStaged) {
				raceStage = RaceStage.STAGED;
			}
		}
	}

	/// <summary>
	/// The received timeslip replaces the local one for that lane. Marking the lane complete and
	/// setting someoneDone feeds the race-over test and the 15 s rule. The cast requires the
	/// current race to be a MultiplayerRace.
	/// </summary>
	public void MultiplayerRunComplete(int laneIndex, Timeslip timeslip) {
		someoneDone = true;
		someoneDoneTime = Time.time;
		runComplete [laneIndex] = true;
		timeslips[laneIndex] = timeslip;
		if (((MultiplayerRace)GameState.currentRace).multiplayerRaceType != MultiplayerRaceType.GRUDGE) {
			if (laneIndex == 0) {
				UIController.Instance.leftTimingBoard.text = timeslip.finishTime.ToString("0.000");
			} else if (laneIndex == 1) {
				UIController.Instance.rightTimingBoard.text = timeslip.finishTime.ToString("0.000");
			}
		}
	}

	/// <summary>
	/// This shows a red light sent from the network on the given lane.
	/// </summary>
	public void MultiplayerRedlight(int laneIndex) {
		if (RedLight != null) {
			RedLight(laneIndex);
		}

		LightOn (laneIndex, 6);
	}

	/// <summary>
	/// This applies the remote lane's status. The parameters share the fields' names, so this.
	/// selects the fields. A STAGED status also marks the lane ready for the auto-start countdown.
	/// </summary>
	public void MultiplayerUpdate(TreeStatus treeStatus, RunStage runStage, Timeslip timeslip, int laneIndex) {
		this.treeStatus [laneIndex] = treeStatus;
		this.runStage [laneIndex] = runStage;

		if (Staged != null) {
			if (treeStatus == TreeStatus.PRESTAGED) {
				Staged (laneIndex, false);
			}

			if (treeStatus == TreeStatus.STAGED) {
				Staged (laneIndex, true);

				autoStartReady [laneIndex] = true;
			}
		}

		SetTreeLights (laneIndex, isProTree);
	}

	/// <summary>
	/// The lane counts as pre-staged once its contact passes within 0.5 of the starting line;
	/// Update calls this only while the lane is at NONE.
	/// </summary>
	void CheckPreStaged(int laneIndex) {
		if (vehicleContact [laneIndex] == null) {
			return;
		}

		if (vehicleContact [laneIndex].position.z > startingLine.position.z - 0.5f) {
			runStage [laneIndex] = RunStage.PRESTAGED;
			treeStatus [laneIndex] = TreeStatus.PRESTAGED;
			if (Staged != null) {
				Staged (laneIndex, false);

				if (MultiplayerManager.Instance != null && PhotonNetwork.connected) {
					MultiplayerManager.Instance.UpdateStatus(treeStatus[laneIndex], runStage[laneIndex], timeslips[laneIndex], laneIndex);
				}
			}

			SetTreeLights (laneIndex, isProTree);
		}
	}

	/// <summary>
	/// The lane counts as staged past the starting line. Its z is recorded as the launch reference,
	/// and it is marked ready for auto-start.
	/// </summary>
	void CheckStaged(int laneIndex) {
		if (vehicleContact [laneIndex] == null) {
			return;
		}

		if (vehicleContact [laneIndex].position.z > startingLine.position.z) {
			runStage [laneIndex] = RunStage.STAGED;
			treeStatus [laneIndex] = TreeStatus.STAGED;
			stagedPosition [laneIndex] = vehicleContact [laneIndex].position.z;

			autoStartReady [laneIndex] = true;

			if (Staged != null) {
				Staged (laneIndex, true);

				if (MultiplayerManager.Instance != null && PhotonNetwork.connected) {
					MultiplayerManager.Instance.UpdateStatus(treeStatus[laneIndex], runStage[laneIndex], timeslips[laneIndex], laneIndex);
				}
			}

			SetTreeLights (laneIndex, isProTree);
		}
	}

	/// <summary>
	/// This method is called each frame after launch. It tests which single mark the car crossed
	/// since the last frame, records the interpolated elapsed time, computes trap speeds, and on
	/// the race distance completes the run.
	/// </summary>
	void CheckLane(int laneIndex) {
		if(vehicleContact[laneIndex] == null) {
			return;
		}

		float currentTime = Time.time;
		float interval = currentTime - timeslips [laneIndex].startTime;

		// Distance is measured along z from the starting line, in the same units as the distance
		// fields.
		Vector3 relativePosition = vehicleContact [laneIndex].position - startingLine.position;
		float currentDistance = relativePosition.z;


		// A crossing means the previous sample was below the mark and the current one is beyond
		// it. The branches are exclusive, so at most one mark is recorded per frame, in this
		// order.
		if (previousDistance[laneIndex] < sixtyFootDistance && currentDistance > sixtyFootDistance) {
			timeslips [laneIndex].sixtyFootTime = CorrectTime (currentDistance, currentTime, sixtyFootDistance, laneIndex);
			if (IntervalTime != null) {
				IntervalTime (laneIndex, timeslips [laneIndex], RunStage.SIXTY);
			}
		} else if(previousDistance[laneIndex] < threeThirtyMPHTrapDistance && currentDistance >= threeThirtyMPHTrapDistance) {
			// Trap start times mark the beginning of the 60 ft window that ends at the following
			// mark.
			timeslips [laneIndex].trap330Time = CorrectTime (currentDistance, currentTime, threeThirtyMPHTrapDistance, laneIndex);
		} else if (previousDistance[laneIndex] < threeThirtyFootDistance && currentDistance >= threeThirtyFootDistance) {
			timeslips [laneIndex].threeThirtyFootTime = CorrectTime (currentDistance, currentTime, threeThirtyFootDistance, laneIndex);

			float t = timeslips [laneIndex].threeThirtyFootTime - timeslips [laneIndex].trap330Time;
			// Covering 60 ft in t seconds gives 3600/(88·t) mph; for example, t=0.5 gives about
			// 81.8 before Utility.Round.
			timeslips [laneIndex].trap330MPH = Utility.Round ((60 / (t * 88)) * 60);
		} else if(previousDistance[laneIndex] < sixSixtyMPHTrapDistance && currentDistance > sixSixtyMPHTrapDistance) {
			timeslips [laneIndex].trap660Time = CorrectTime (currentDistance, currentTime, sixSixtyMPHTrapDistance, laneIndex);
		} else if (previousDistance[laneIndex] < sixSixtyFootDistance && currentDistance > sixSixtyFootDistance) {
			timeslips [laneIndex].sixSixtyFootTime = CorrectTime (currentDistance, currentTime, sixSixtyFootDistance, laneIndex);

			float t = timeslips [laneIndex].sixSixtyFootTime - timeslips [laneIndex].trap660Time;
			timeslips [laneIndex].trap660MPH = Utility.Round ((60 / (t * 88)) * 60);

			if (IntervalTime != null) {
				IntervalTime (laneIndex, timeslips [laneIndex], RunStage.SIXSIXTY);
			}

			// A 660-ft race finishes here. The finish time is interpolated to the race's
			// configured distance, and the time is put on the board.
			if (GameState.currentRace.DistanceInFeet() == 660) {
				if (IntervalTime != null) {
					IntervalTime (laneIndex, timeslips [laneIndex], RunStage.FINISHED);
				}

				runComplete [laneIndex] = true;
				// realTimeFinish is the clock time of the finishing frame, which CalculateFPS uses
				// as the end of the run.
				timeslips [laneIndex].realTimeFinish = currentTime;
				timeslips [laneIndex].finishTime = CorrectTime (currentDistance, currentTime, GameState.currentRace.distance, laneIndex);

				SetTimingBoard (laneIndex, timeslips [laneIndex]);
				timeslips [laneIndex].runFPS = CalculateFPS ();

				// In multiplayer, the finish is sent to the other player and starts the shared
				// race-over timers.
				if (GameState.currentRace.type == RaceType.MULTIPLAYER) {
					someoneDone = true;
					someoneDoneTime = Time.time;
					MultiplayerManager.Instance.RunComplete (laneIndex, timeslips [laneIndex]);
				}
			}

			Debug.Log ("Distance was: " + GameState.currentRace.DistanceInFeet());
		} else if(previousDistance[laneIndex] < thousandFootMPHTrapDistance && currentDistance > thousandFootMPHTrapDistance) {
			timeslips [laneIndex].trap1000Time = CorrectTime (currentDistance, currentTime, thousandFootMPHTrapDistance, laneIndex);
		}  else if (previousDistance[laneIndex] < thousandFootDistance && currentDistance > thousandFootDistance) {
			timeslips [laneIndex].thousandFootTime = CorrectTime (currentDistance, currentTime, thousandFootDistance, laneIndex);
			float t = timeslips [laneIndex].thousandFootTime - timeslips [laneIndex].trap1000Time;
			timeslips [laneIndex].trap1000MPH = Utility.Round ((60 / (t * 88)) * 60);

			if (IntervalTime != null) {
				IntervalTime (laneIndex, timeslips [laneIndex], RunStage.THOUSAND);
			}
		} else if (previousDistance[laneIndex] < finishMPHTrapDistance && currentDistance > finishMPHTrapDistance) {
			timeslips [laneIndex].trap1Time = CorrectTime (currentDistance, currentTime, finishMPHTrapDistance, laneIndex);
		}  else if (previousDistance[laneIndex] < halfMileMPHTrapDistance && currentDistance > halfMileMPHTrapDistance) {
			timeslips [laneIndex].trapHalfMileTime = CorrectTime (currentDistance, currentTime, halfMileMPHTrapDistance, laneIndex);
		} else if (previousDistance[laneIndex] < mileMPHTrapDistance && currentDistance > mileMPHTrapDistance) {
			timeslips [laneIndex].trapMileTime = CorrectTime (currentDistance, currentTime, mileMPHTrapDistance, laneIndex);
		} else if (previousDistance[laneIndex] < finishDistance && currentDistance > finishDistance) {
			// finishTime is written only if the run did not already finish at a shorter race
			// distance, while quarterMileTime is always recorded.
			if (!runComplete [laneIndex]) {
				timeslips [laneIndex].realTimeFinish = currentTime;
				timeslips [laneIndex].finishTime = CorrectTime (currentDistance, currentTime, finishDistance, laneIndex);
			}
			timeslips [laneIndex].quarterMileTime = CorrectTime (currentDistance, currentTime, finishDistance, laneIndex);
			float t = timeslips [laneIndex].quarterMileTime - timeslips [laneIndex].trap1Time;
			timeslips [laneIndex].trap1320MPH = Utility.Round ((60 / (t * 88)) * 60);

			// A 1320-ft race finishes at this mark.
			if (GameState.currentRace.DistanceInFeet() == 1320) {
				if (IntervalTime != null) {
					IntervalTime (laneIndex, timeslips [laneIndex], RunStage.FINISHED);
				}

				runComplete [laneIndex] = true;

				SetTimingBoard (laneIndex, timeslips [laneIndex]);
				timeslips [laneIndex].runFPS = CalculateFPS ();

				if (GameState.currentRace.type == RaceType.MULTIPLAYER) {
					someoneDone = true;
					someoneDoneTime = Time.time;
					MultiplayerManager.Instance.RunComplete (laneIndex, timeslips [laneIndex]);
				}
			}

		} else if (previousDistance [laneIndex] < halfMileDistance && currentDistance > halfMileDistance) {
			// This works like the quarter-mile branch: finishTime is set here only when the run
			// did not already finish at an earlier mark.
			if (!runComplete [laneIndex]) {
				timeslips [laneIndex].realTimeFinish = currentTime;
				timeslips [laneIndex].finishTime = CorrectTime (currentDistance, currentTime, halfMileDistance, laneIndex);
			}
			timeslips [laneIndex].halfMileTime = CorrectTime (currentDistance, currentTime, halfMileDistance, laneIndex);
			float t = timeslips [laneIndex].halfMileTime - timeslips [laneIndex].trapHalfMileTime;
			timeslips [laneIndex].trapHalfMileMPH = Utility.Round ((60 / (t * 88)) * 60);

			if (GameState.currentRace.DistanceInFeet() == 2640) {
				if (IntervalTime != null) {
					IntervalTime (laneIndex, timeslips [laneIndex], RunStage.FINISHED);
				}

				runComplete [laneIndex] = true;

				SetTimingBoard (laneIndex, timeslips [laneIndex]);
				timeslips [laneIndex].runFPS = CalculateFPS ();

				if (GameState.currentRace.type == RaceType.MULTIPLAYER) {
					someoneDone = true;
					someoneDoneTime = Time.time;
					MultiplayerManager.Instance.RunComplete (laneIndex, timeslips [laneIndex]);
				}
			}
		}

		// The sample is stored after the checks, so the next frame interpolates between this frame
		// and that one.
		previousDistance [laneIndex] = currentDistance;
		previousTime[laneIndex] = currentTime;
		previousInterval [laneIndex] = interval;
	}

	/// <summary>
	/// Example: 600 frames over a 10 s run give 60. This always measures the player's lane,
	/// whichever lane is finishing.
	/// </summary>
	float CalculateFPS() {
		float finish = runComplete[playerLaneIndex] ? timeslips[playerLaneIndex].realTimeFinish : Time.time;
		return frameCount / (finish - timeslips[playerLaneIndex].startTime);
	}

	void SetTimingBoard(int laneIndex, Timeslip timeslip) {
		if (laneIndex == 0) {
			UIController.Instance.leftTimingBoard.text = timeslip.finishTime.ToString ("0.000");
		} else if (laneIndex == 1) {
			UIController.Instance.rightTimingBoard.text = timeslip.finishTime.ToString ("0.000");
		}
	}

	/// <summary>
	/// This interpolates linearly between the last and current samples. Example: previous 17.0 at
	/// 1.20 s elapsed, current 19.0, dT 0.02 and target 18.288 give a ratio of 0.644 and a result
	/// of about 1.2129. dD is zero only if the car did not move, which the crossing test rules out.
	/// </summary>
	float CorrectTime(float currentDistance, float currentTime, float targetDistance, int laneIndex) {
		float dD = currentDistance - previousDistance[laneIndex];
		float targetDD = targetDistance - previousDistance[laneIndex];

		float dT = currentTime - previousTime [laneIndex];

		float ratio = targetDD / dD;

		return previousInterval [laneIndex] + dT * ratio;
	}

	/// <summary>
	/// Each lane runs its own tree from its own triggeredTime, so bracket lanes light at different
	/// times.
	/// </summary>
	void HandleTree(int laneIndex) {
		if (isProTree) {
			ProTree (laneIndex);
		} else {
			FullTree (laneIndex);
		}
	}


	/// <summary>
	/// A full tree lights ambers at 0.5, 1 and 1.5 s after triggering and green at 2 s. The &lt;
	/// checks stop a status from going back. A late frame can skip a stage; for example, at 1.6 s
	/// it moves from ONE_AMBER straight to THREE_AMBER.
	/// </summary>
	void FullTree(int laneIndex) {
		if (triggeredTime [laneIndex] == 0) {
			return;
		}

		float currentTime = Time.time;

		float timeSinceTriggered = currentTime - triggeredTime [laneIndex];
		TreeStatus lastStatus = treeStatus [laneIndex];

		if (treeStatus [laneIndex] != TreeStatus.GREEN) {
			if (timeSinceTriggered >= 2) {
				treeStatus [laneIndex] = TreeStatus.GREEN;
				greenTime [laneIndex] = Time.time;
				greenOn [laneIndex] = true;
			} else if (timeSinceTriggered >= 1.5f && treeStatus[laneIndex] < TreeStatus.THREE_AMBER) {
				treeStatus [laneIndex] = TreeStatus.THREE_AMBER;
			} else if (timeSinceTriggered >= 1 && treeStatus[laneIndex] < TreeStatus.TWO_AMBER) {
				treeStatus [laneIndex] = TreeStatus.TWO_AMBER;
			} else if (timeSinceTriggered >= 0.5f && treeStatus[laneIndex] < TreeStatus.ONE_AMBER) {
				treeStatus [laneIndex] = TreeStatus.ONE_AMBER;
			}
		}

		if (lastStatus != treeStatus [laneIndex]) {
			SetTreeLights (laneIndex, false);
		}
	}

	/// <summary>
	/// A pro tree lights all three ambers together at 0.5 s and green at 0.87 s.
	/// </summary>
	void ProTree(int laneIndex) {
		if (triggeredTime [laneIndex] == 0) {
			return;
		}

		float currentTime = Time.time;

		float timeSinceTriggered = currentTime - triggeredTime [laneIndex];
		TreeStatus lastStatus = treeStatus [laneIndex];

		if (treeStatus [laneIndex] != TreeStatus.GREEN) {
			if (timeSinceTriggered >= 0.87f) {
				treeStatus [laneIndex] = TreeStatus.GREEN;
				greenTime [laneIndex] = Time.time;
				greenOn [laneIndex] = true;
			} else if (timeSinceTriggered >= 0.5f) {
				treeStatus [laneIndex] = TreeStatus.THREE_AMBER;
			}
		}

		// Lights and events update only when the status changed this frame.
		if (lastStatus != treeStatus [laneIndex]) {
			SetTreeLights (laneIndex, true);
		}
	}

	/// <summary>
	/// Stage lights build up from runStage. Each full-tree amber turns the previous one off, while
	/// a pro tree lights all three ambers at once. Green clears all three ambers. The events fire
	/// on every call whose status matches, including network updates.
	/// </summary>
	void SetTreeLights(int laneIndex, bool isPro) {
		if (runStage [laneIndex] >= RunStage.PRESTAGED) {
			LightOn (laneIndex, 0);
        }

		if (runStage [laneIndex] >= RunStage.STAGED) {
			LightOn (laneIndex, 1);
		}


		if (treeStatus [laneIndex] == TreeStatus.ONE_AMBER) {
			LightOn (laneIndex, 2);

			if (YellowLight != null) {
				YellowLight (laneIndex, 1);
			}
		}

		if (treeStatus [laneIndex] == TreeStatus.TWO_AMBER) {
			LightOff (laneIndex, 2);

			if (YellowLight != null) {
				YellowLight (laneIndex, 2);
			}

			LightOn (laneIndex, 3);
		}

		if (treeStatus [laneIndex] == TreeStatus.THREE_AMBER) {
			if (isPro) {
				LightOn (laneIndex, 2);
				LightOn (laneIndex, 3);
			} else {
				LightOff (laneIndex, 3);
			}

			if (YellowLight != null) {
				YellowLight (laneIndex, 3);
			}

			LightOn (laneIndex, 4);
		}

		if (treeStatus [laneIndex] == TreeStatus.GREEN) {
			LightOff (laneIndex, 2);
			LightOff (laneIndex, 3);
			LightOff (laneIndex, 4);

			LightOn (laneIndex, 5);

			if (GreenLight != null) {
				GreenLight (laneIndex);
			}
		}
	}

	/// <summary>
	/// This turns off all seven lights on both sides, red included.
	/// </summary>
	void TreeLightsOff() {
		LightOff (0, 0);
		LightOff (0, 1);
		LightOff (0, 2);
		LightOff (0, 3);
		LightOff (0, 4);
		LightOff (0, 5);
		LightOff (0, 6);
		LightOff (1, 0);
		LightOff (1, 1);
		LightOff (1, 2);
		LightOff (1, 3);
		LightOff (1, 4);
		LightOff (1, 5);
		LightOff (1, 6);
	}

	/// <summary>
	/// Lane 0 uses the left lights and any other index uses the right; the light is turned on by
	/// swapping its renderer's material.
	/// </summary>
	void LightOn(int laneIndex, int light) {
		if (laneIndex == 0) {
			leftLights [light].GetComponent<Renderer> ().material = lightOn;
		} else {
			rightLights [light].GetComponent<Renderer> ().material = lightOn;
		}
	}

	void LightOff(int laneIndex, int light) {
		if (laneIndex == 0) {
			leftLights [light].GetComponent<Renderer> ().material = lightOff;
		} else {
			rightLights [light].GetComponent<Renderer> ().material = lightOff;
		}
	}
}
