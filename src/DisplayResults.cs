/*
 * Drives the post-race results screen. Populate takes the two lanes' timeslips and fills the
 * player column (index 0) and the opponent column (index 1) of the label arrays through
 * PopulateSlip. It also applies engine and tire wear, pays or reports winnings by race type, sets
 * the retry and next-race buttons, and, for logged-in players, submits the run so that
 * RunSubmitted can pass the returned run id to SetAchievements for leaderboard scores. OnEnable
 * separately handles bookkeeping in the shared GameState each time the screen is shown: the daily
 * dyno run, win-streak and daily-race gold bonuses, ads scheduled by session race count, rep and
 * friend buttons, and leaving a multiplayer room. The remaining public methods are button handlers
 * that start another race, open other screens, send rep or play a rewarded video.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class DisplayResults : MonoBehaviour
{
	public RaceTiming timing;

	/// <summary>
	/// Set by Populate and read later by HideTimes and SetAchievements, which index it with
	/// RaceTiming's player lane index.
	/// </summary>
	public Timeslip[] timeslips;

	public int myLane;

	public int theirLane;

	/// <summary>
	/// Each per-column label array is indexed 0 for the player and 1 for the opponent, which is how
	/// PopulateSlip and ClearTimes write them.
	/// </summary>
	public UILabel[] dialIn;

	public UILabel[] rt;

	public UILabel[] sixty;

	public UILabel[] sixSixtyET;

	public UILabel[] sixSixtyMPH;

	public UILabel[] quarterET;

	public UILabel[] quarterMPH;

	public UILabel[] overUnder;

	public UILabel[] runFPS;

	public UILabel wonLost;

	public UILabel margin;

	public UILabel them;

	public UILabel totalWinnings;

	public UILabel payout;

	public UILabel sponsorBonus;

	public UILabel note;

	public UILabel engineState;

	public UILabel tiresState;

	public UILabel repairCost;

	public UILabel repairCostGold;

	public UILabel myName;

	public UILabel theirName;

	public UILabel myCombo;

	public UILabel theirCombo;

	/// <summary>
	/// These four heading labels are shared by both columns, and PopulateSlip relabels them to
	/// match the race distance on every call.
	/// </summary>
	public UILabel et1320;

	public UILabel mph1320;

	public UILabel et660;

	public UILabel mph660;

	public UIButton sendRep;

	/// <summary>
	/// Its text, "-" or "+", is the toggle state that HideTimes reads.
	/// </summary>
	public UILabel hideTimes;

	public GameObject hideTimesButton;

	public GameObject repButtons;

	public GameObject repSentLabel;

	public UILabel repSentLabelText;

	public GameObject addFriendButton;

	public GameObject reRaceButton;

	public GameObject nextRace;

	public GameObject retry;

	public GameObject tune;

	public GameObject ybLogo;

	public GameObject bangShiftLogo;

	public GameObject raceIQLogo;

	public GameObject repair;

	public UILabel sponsorText;

	public GameObject sponsorWindow;

	public GameObject watchVideo;

	public CloudManager cloudManager;

	public void OnEnable()
	{
		GameState.NotBusy();
		// Counted per session; the ad schedule below depends on this count.
		GameState.sessionRaceCount++;
		bool adLoading = false;
		try
		{
			// A day is encoded as year * 1000 + day of year, so the comparison still works across
			// a year end: day 365 gives year*1000+365, which is below (year+1)*1000+1. The default
			// is yesterday's encoding, so the very first showing grants the bonus.
			int lastOpenedSum = DataStore.GetInt("LastOpenedSum", DateTime.Now.DayOfYear - 1 + DateTime.Now.Year * 1000);
			int todaySum = DateTime.Now.DayOfYear + DateTime.Now.Year * 1000;
			if (todaySum > lastOpenedSum)
			{
				GameState.AddDynoRuns(1);
				UIController.Instance.PopMessage("You've earned your daily dyno run!");
				// A new day also resets the daily race count and restores ten negative rep uses,
				// the limit that TakeRep enforces.
				GameState.RacesToday = 0;
				GameState.NegativeRepAvailable = 10;
			}
			// Saved on every showing, so the bonus is granted at most once per day. An exception
			// anywhere in this block skips the whole daily step.
			DataStore.SetInt("LastOpenedSum", todaySum);
		}
		catch
		{
			Debug.Log("Had an exception calculating daily dyno bonus");
		}
		if (GameState.currentRace.type != RaceType.MULTIPLAYER)
		{
			UIController.Instance.sessionRecord.SetActive(false);
		}
		else
		{
			UIController.Instance.sessionRecord.SetActive(true);
		}
		bool streakBonusPaid = false;
		// Checked only when the streak is a nonzero multiple of the threshold; with a threshold of
		// 5, streaks of 5, 10 and 15 qualify.
		if (GameState.sessionWinStreak > 0 && GameState.sessionWinStreak % GameState.streakBonusThreshold == 0)
		{
			// Counts distinct opponents in the streak: with A, A, B, B, C recorded the count is 3.
			// The entries are the upper-cased names that HandleStreak adds.
			List<string> uniqueOpponents = new List<string>();
			foreach (string streakOpponent in GameState.streakOpponents)
			{
				if (!uniqueOpponents.Contains(streakOpponent))
				{
					uniqueOpponents.Add(streakOpponent);
				}
			}
			if (uniqueOpponents.Count >= GameState.streakRequiredOpponents)
			{
				UIController.Instance.PopMessage("Win streak at " + GameState.sessionWinStreak + "! " + GameState.streakBonus + " Gold BONUS!");
				GameState.AddGold(GameState.streakBonus);
				// Paying the bonus resets the streak and its opponent list, and the flag
				// suppresses the daily races bonus for this showing.
				streakBonusPaid = true;
				GameState.sessionWinStreak = 0;
				GameState.streakOpponents.Clear();
			}
			else
			{
				UIController.Instance.PopMessage("Win streak at " + GameState.sessionWinStreak + ", but you must race at least " + GameState.streakRequiredOpponents + " other racers to earn the gold bonus.");
			}
		}
		if (GameState.EnableAds)
		{
			// Video ads are considered only for the Unity provider with video ads enabled, and
			// only on even session race counts.
			if (UIController.Instance.adProvider == AdProvider.Unity && (GameState.sessionRaceCount % 4 == 0 || GameState.sessionRaceCount % 2 == 0) && DataStore.GetInt("EnableVideoAds", 1) == 1)
			{
				// Off iPhone, a video plays on counts divisible by 4. On iPhone the count must
				// also be even, so videos play on 6, 12 and so on. For example, count 2 off iPhone
				// shows an interstitial instead, while count 4 shows a video if one is ready.
				if (UnityEngine.Advertisements.Advertisement.IsReady() && ((GameState.sessionRaceCount % 4 == 0 && Application.platform != RuntimePlatform.IPhonePlayer) || (GameState.sessionRaceCount % 3 == 0 && Application.platform == RuntimePlatform.IPhonePlayer)))
				{
					UnityEngine.Advertisements.Advertisement.Show();
				}
				else if (GameState.sessionRaceCount % 2 == 0)
				{
					AdmobAd.Instance().ShowInterstitialAd();
				}
			}
			else if (GameState.sessionRaceCount % 2 == 0)
			{
				// On even counts an interstitial is shown directly; the Unity provider with video
				// ads switched off uses the same interstitial path.
				if (UIController.Instance.adProvider == AdProvider.Admob || (UIController.Instance.adProvider == AdProvider.Unity && DataStore.GetInt("EnableVideoAds", 1) == 0))
				{
					AdmobAd.Instance().ShowInterstitialAd();
				}
				else if (UIController.Instance.adProvider == AdProvider.Amazon)
				{
					if (AmazonAdListener.AdReady)
					{
						AmazonAds.showInterstitialAd();
					}
					else
					{
						AdmobAd.Instance().ShowInterstitialAd();
					}
					// The ready flag is cleared after each attempt, so a later even race needs a
					// fresh load.
					AmazonAdListener.AdReady = false;
				}
			}
			else
			{
				// Odd counts, including the Unity provider with video ads enabled, preload an
				// interstitial that shows once loaded. adLoading then allows the extra ad check
				// near the end of OnEnable.
				adLoading = true;
				if (UIController.Instance.adProvider == AdProvider.Admob)
				{
					AdmobAd.Instance().LoadInterstitialAd(show_when_loaded: true);
				}
				else if (UIController.Instance.adProvider == AdProvider.Amazon)
				{
					AdmobAd.Instance().LoadInterstitialAd(show_when_loaded: true);
					AmazonAds.loadInterstitialAd(20000);
				}
				else if (UIController.Instance.adProvider == AdProvider.Unity)
				{
					AdmobAd.Instance().LoadInterstitialAd(show_when_loaded: true);
				}
			}
		}
		MultiplayerManager.Instance.currentRoomOptions = null;
		// The rewarded video button is shown only when video ads are enabled and a video is ready.
		if (DataStore.GetInt("EnableVideoAds", 1) == 1)
		{
			if (UnityEngine.Advertisements.Advertisement.IsReady())
			{
				watchVideo.SetActive(true);
			}
			else
			{
				watchVideo.SetActive(false);
			}
		}
		else
		{
			watchVideo.SetActive(false);
		}
		// All rep, friend and re-race controls start hidden; only a multiplayer result for a
		// non-guest racer turns them back on here.
		repButtons.SetActive(false);
		repSentLabel.SetActive(false);
		addFriendButton.SetActive(false);
		reRaceButton.SetActive(false);
		if (GameState.currentRace.type == RaceType.MULTIPLAYER && GameState.RacerName.ToUpper() != "GUEST")
		{
			GameState.RacesToday++;
			// Because this is an equality test, the bonus is paid only on the race that reaches
			// the threshold, so at most once until RacesToday is reset.
			if (GameState.RacesToday == GameState.dailyRacesThreshold && !streakBonusPaid)
			{
				GameState.AddGold(GameState.dailyRacesBonus);
				UIController.Instance.PopMessage(GameState.dailyRacesThreshold + " races today! You get " + GameState.dailyRacesBonus + " Gold!");
			}
			repButtons.SetActive(true);
			string opponentId = ((MultiplayerRace)GameState.currentRace).opponentPlayerId.ToString();
			// Hidden when the opponent is already a friend or the opponent id is "0".
			addFriendButton.SetActive(!GameState.HasFriend(opponentId) && opponentId != "0");
			Debug.Log("Opponent PlayerID was: " + ((MultiplayerRace)GameState.currentRace).opponentPlayerId.ToString());
			// Only the host gets the re-race button, which reopens the Host screen aimed at this
			// opponent.
			if (MultiplayerManager.Instance.isHost)
			{
				reRaceButton.SetActive(true);
			}
		}
		if (GameState.currentRace.type == RaceType.MULTIPLAYER)
		{
			UIController.Instance.winLossRecord.text = GameState.sessionWins + "/" + GameState.sessionLosses;
			UIController.Instance.winStreak.text = GameState.sessionWinStreak.ToString();
			// Wins left until the next bonus: with a threshold of 5 and a streak of 3, 5 - 3 = 2;
			// a streak of 0 or 5 gives 5.
			int winsNeeded = GameState.streakBonusThreshold - GameState.sessionWinStreak % GameState.streakBonusThreshold;
			// Clamped at zero; the status text is blanked once the daily threshold is reached.
			int racesNeeded = Mathf.Max(GameState.dailyRacesThreshold - GameState.RacesToday, 0);
			UIController.Instance.streakStatus.text = "Win " + winsNeeded + " more in a row to earn " + GameState.streakBonus + " gold!";
			if (GameState.RacesToday >= GameState.dailyRacesThreshold)
			{
				UIController.Instance.dailyRacesStatus.text = string.Empty;
			}
			else
			{
				UIController.Instance.dailyRacesStatus.text = "Race " + racesNeeded + " more in a row to earn " + GameState.dailyRacesBonus + " gold!";
			}
			UIController.Instance.sessionRecord.SetActive(true);
		}
		// From race 35 on, every fifth race count (35, 40, ...) shows this ad when platform ads
		// are off or an interstitial is only loading, unless the stored TwistedAd value is 2.
		if ((!GameState.EnableAds || adLoading) && GameState.RaceCount > 34 && GameState.RaceCount % 5 == 0 && DataStore.GetInt("TwistedAd", 0) != 2)
		{
			UIController.Instance.ShowTwistedAd();
		}
		if (GameState.currentRace.type == RaceType.MULTIPLAYER)
		{
			// Runs last in OnEnable, so every multiplayer read above happens before leaving.
			MultiplayerManager.Instance.LeaveRace();
		}
	}

	public void Tune()
	{
		UIController.Instance.ShowScreen("Tune");
	}

	/// <summary>
	/// Casts the current race to MultiplayerRace, so the current race must be one or the cast
	/// throws.
	/// </summary>
	public void SendRep()
	{
		repButtons.SetActive(false);
		repSentLabel.SetActive(true);
		repSentLabelText.text = "Rep sent!";
		CommunicationHandler.Instance.SendRepPointAdded(((MultiplayerRace)GameState.currentRace).opponentPlayerId.ToString());
	}

	/// <summary>
	/// Saves the friend locally at once, then sends the same id to the communication client. Hiding
	/// the button keeps it to one request per result.
	/// </summary>
	public void AddFriend()
	{
		GameState.AddFriend(((MultiplayerRace)GameState.currentRace).opponentPlayerId.ToString(), MultiplayerManager.Instance.networkPlayerName, saveNow: true);
		UIController.Instance.PopMessage("Friend added!");
		CommunicationHandler.Instance.communicationClient.AddFriends(new string[] { ((MultiplayerRace)GameState.currentRace).opponentPlayerId.ToString() });
		addFriendButton.SetActive(false);
	}

	/// <summary>
	/// Limited by NegativeRepAvailable, which OnEnable restores to 10 on each new day.
	/// </summary>
	public void TakeRep()
	{
		if (GameState.NegativeRepAvailable > 0)
		{
			repButtons.SetActive(false);
			repSentLabel.SetActive(true);
			GameState.NegativeRepAvailable--;
			repSentLabelText.text = "Rep taken!";
			CommunicationHandler.Instance.SendRepPointRemoved(((MultiplayerRace)GameState.currentRace).opponentPlayerId.ToString());
		}
		else
		{
			UIController.Instance.PopMessage("You cannot send negative rep anymore today. You can only do that 10 times a day.");
		}
	}

	/// <summary>
	/// Uses the current race id as the array index of the next career race, so id 3 loads
	/// CareerRaces[3]; once the id reaches the array length, nothing happens.
	/// </summary>
	public void NextRace()
	{
		if (GameState.currentRace.id < Race.CareerRaces.Length)
		{
			GameState.currentRace = Race.CareerRaces[GameState.currentRace.id];
			// Integer Random.Range excludes the upper bound, so the player lane is 0 or 1.
			UIController.Instance.StartRace(UnityEngine.Random.Range(0, 2), createAI: true);
		}
	}

	public void ReRace()
	{
		UIController.Instance.hostScreen.raceType = ((MultiplayerRace)GameState.currentRace).multiplayerRaceType;
		UIController.Instance.hostScreen.recipientPlayerId = ((MultiplayerRace)GameState.currentRace).opponentPlayerId.ToString();
		UIController.Instance.hostScreen.forceHeadsUp = false;
		UIController.Instance.hostScreen.showRaceTypeOptions = true;
		UIController.Instance.ShowScreen("Host");
	}

	public void RetryRace()
	{
		// Only career-style race types restart against AI, test-and-tune reruns alone, and every
		// other type does nothing.
		if (GameState.currentRace.type == RaceType.CAREER || GameState.currentRace.type == RaceType.CHAMPIONSHIP || GameState.currentRace.type == RaceType.HIREDGUN || GameState.currentRace.type == RaceType.SPONSORSHIP)
		{
			UIController.Instance.StartRace(UnityEngine.Random.Range(0, 2), createAI: true);
		}
		if (GameState.currentRace.type == RaceType.TESTNTUNE)
		{
			StartTuning();
		}
	}

	public void WatchVideo()
	{
		ShowOptions showOptions = new ShowOptions();
		showOptions.pause = true;
		// The game is paused while the video plays, and gold is paid only when the result reports
		// a finished view.
		showOptions.resultCallback = delegate(UnityEngine.Advertisements.ShowResult result)
		{
			if (result == UnityEngine.Advertisements.ShowResult.Finished)
			{
				// Integer Range excludes 11, so the reward is 5 to 10 gold. The button hides only
				// after a finished view, so a skipped video can be retried.
				int goldEarned = UnityEngine.Random.Range(5, 11);
				GameState.AddGold(goldEarned);
				UIController.Instance.PopMessage("You earned " + goldEarned + " gold!");
				watchVideo.SetActive(false);
			}
			else
			{
				UIController.Instance.PopMessage("No gold earned. Video failed or skipped.");
			}
		};
		UnityEngine.Advertisements.Advertisement.Show(null, showOptions);
	}

	public void CloseSponsorWindow()
	{
		sponsorWindow.SetActive(false);
	}

	public void StartTuning()
	{
		// Keeps the player's current lane and creates no AI opponent.
		UIController.Instance.StartRace(RaceScreen.Instance.playerLaneIndex, createAI: false);
	}

	public void PostScreenshot()
	{
	}

	public void Repair()
	{
		// Refreshes the labels after RepairNow so the screen shows the repaired state and the new
		// cost.
		UIController.Instance.RepairNow();
		SetVehicleState();
	}

	public void SetVehicleState()
	{
		// The state values are fractions, scaled and rounded for display: 0.756 shows as "76%".
		engineState.text = Mathf.RoundToInt(GameState.EngineStatePercentage * 100f) + "%";
		tiresState.text = Mathf.RoundToInt(GameState.TireStatePercentage * 100f) + "%";
		repairCost.text = GameState.RepairCosts.ToString("$0");
		// The gold cost is converted from the cash repair cost, except in tutorials or when no
		// vehicle is set.
		if (!GameState.currentRace.isTutorial && GameState.CurrentVehicle != null)
		{
			repairCostGold.text = Utility.CashCostToGoldCost(GameState.RepairCosts).ToString();
		}
		else
		{
			repairCostGold.text = "$0.00";
		}
	}

	public void SubmitScore(int leaderboardId, long runId, float score)
	{
		cloudManager.SubmitScore(leaderboardId, runId, score);
	}

	/// <summary>
	/// Reads the stored timeslips, so it depends on Populate having run for the same race. Scores
	/// go only to 1320-foot races.
	/// </summary>
	public void SetAchievements(long runId)
	{
		float totalET = timeslips[RaceTiming.Instance.playerLaneIndex].finishTime;
		float trap1320MPH = timeslips[RaceTiming.Instance.playerLaneIndex].trap1320MPH;
		if (GameState.currentRace.DistanceInFeet() == 1320)
		{
			if (GameState.currentRace.type != RaceType.HIREDGUN)
			{
				// Runs that are not hired gun races submit ET and trap speed, then one power-adder
				// board chosen in the order blower, turbo, nitrous (else board 4), the
				// block-type-1 board, and at most one tire board matched by exact name or by
				// substring.
				SubmitScore(1, runId, totalET);
				SubmitScore(2, runId, trap1320MPH);
				if (GameState.CurrentVehicle.hasBlower)
				{
					SubmitScore(8, runId, totalET);
				}
				else if (GameState.CurrentVehicle.hasTurbo)
				{
					SubmitScore(9, runId, totalET);
				}
				else if (GameState.CurrentVehicle.hasNitrous)
				{
					SubmitScore(10, runId, totalET);
				}
				else
				{
					SubmitScore(4, runId, totalET);
				}
				if (GameState.CurrentVehicle.BlockType() == 1)
				{
					SubmitScore(11, runId, totalET);
				}
				if (GameState.CurrentVehicle.tires == "Street Tires")
				{
					SubmitScore(3, runId, totalET);
				}
				else if (GameState.CurrentVehicle.tires == "Drag Radials")
				{
					SubmitScore(13, runId, totalET);
				}
				else if (GameState.CurrentVehicle.tires == "ET Streets")
				{
					SubmitScore(6, runId, totalET);
				}
				else if (GameState.CurrentVehicle.tires.Contains("10.5"))
				{
					SubmitScore(5, runId, totalET);
				}
				else if (GameState.CurrentVehicle.tires.Contains("Full Slicks"))
				{
					SubmitScore(7, runId, totalET);
				}
			}
			// The race count is submitted for every 1320-foot run, hired gun races included.
			SubmitScore(12, runId, GameState.RaceCount);
		}
	}

	public void HandleStreak(bool won)
	{
		// Streak counters change only when neither name is a guest. A loss zeroes the streak and
		// its opponent list; a win appends the opponent's upper-cased name, which OnEnable later
		// counts as distinct opponents.
		if (MultiplayerManager.Instance.networkPlayerName.ToUpper() != "GUEST" && GameState.RacerName.ToUpper() != "GUEST")
		{
			repButtons.SetActive(true);
			if (!won)
			{
				GameState.sessionLosses++;
				GameState.sessionWinStreak = 0;
				GameState.streakOpponents.Clear();
			}
			else
			{
				GameState.sessionWins++;
				GameState.sessionWinStreak++;
				GameState.streakOpponents.Add(MultiplayerManager.Instance.networkPlayerName.ToUpper());
			}
		}
		// Guests see a sign-in prompt instead of the streak data.
		if (GameState.RacerName.ToUpper() == "GUEST")
		{
			UIController.Instance.signInPrompt.SetActive(true);
			UIController.Instance.streakData.SetActive(false);
		}
		else
		{
			UIController.Instance.signInPrompt.SetActive(false);
			UIController.Instance.streakData.SetActive(true);
		}
	}

	/// <summary>
	/// Entry point for a finished race. It expects a two-element array indexed by lane, where
	/// RaceTiming's player lane picks the player's slip, and it increments RaceCount once per call.
	/// </summary>
	public void Populate(Timeslip[] timeslips)
	{
		GameState.RaceCount++;
		sponsorWindow.SetActive(false);
		this.timeslips = timeslips;
		// A negative reaction time in either lane marks a redlight and replaces the margin text.
		if (timeslips[1].reactionTime < 0f || timeslips[0].reactionTime < 0f)
		{
			margin.text = "Redlight";
		}
		else
		{
			margin.text = Utility.Round(timeslips[RaceTiming.Instance.playerLaneIndex].margin).ToString();
		}
		int opponentLane;
		// The opponent is simply the other of the two lanes.
		if (RaceTiming.Instance.playerLaneIndex == 0)
		{
			opponentLane = 1;
		}
		else
		{
			opponentLane = 0;
		}
		Debug.Log("1000 ET: " + timeslips[RaceTiming.Instance.playerLaneIndex].thousandFootTime);
		Debug.Log("1000 MPH: " + timeslips[RaceTiming.Instance.playerLaneIndex].trap1000MPH);
		// Name and combo labels are hidden first and shown again only for multiplayer races.
		myName.gameObject.SetActive(value: false);
		theirName.gameObject.SetActive(value: false);
		myCombo.gameObject.SetActive(value: false);
		theirCombo.gameObject.SetActive(value: false);
		PopulateSlip(timeslips[RaceTiming.Instance.playerLaneIndex], 0);
		repair.SetActive(GameState.currentRace.type != RaceType.HIREDGUN);
		if (timeslips.Length > 1)
		{
			PopulateSlip(timeslips[opponentLane], 1);
		}
		// Wear applies except in tutorials, test-and-tune, hired gun races and zero-payout
		// multiplayer races. A blown engine drops engine state straight to 0; otherwise engine and
		// tire state each drop by one.
		if (!GameState.currentRace.isTutorial && GameState.currentRace.type != RaceType.TESTNTUNE && GameState.currentRace.type != RaceType.HIREDGUN)
		{
			bool noWear = false;
			if (GameState.currentRace.type == RaceType.MULTIPLAYER && GameState.currentRace.payout == 0)
			{
				noWear = true;
			}
			if (!noWear)
			{
				if (RaceTiming.Instance.playerCarController.blewUp)
				{
					GameState.EngineState = 0;
				}
				else
				{
					GameState.EngineState--;
				}
				GameState.TireState--;
			}
		}
		// SetVehicleState writes the percentages, and the block below overwrites them with "--"
		// for tutorials and hired gun races.
		SetVehicleState();
		if (!GameState.currentRace.isTutorial && GameState.currentRace.type != RaceType.HIREDGUN)
		{
			engineState.text = Mathf.RoundToInt(GameState.EngineStatePercentage * 100f) + "%";
			tiresState.text = Mathf.RoundToInt(GameState.TireStatePercentage * 100f) + "%";
		}
		else
		{
			engineState.text = "--";
			tiresState.text = "--";
		}
		if (GameState.currentRace.type == RaceType.CAREER || GameState.currentRace.type == RaceType.CHAMPIONSHIP || GameState.currentRace.type == RaceType.HIREDGUN || GameState.currentRace.type == RaceType.SPONSORSHIP)
		{
			if (!GameState.currentRace.isTutorial)
			{
				if (timeslips[RaceTiming.Instance.playerLaneIndex].won)
				{
					// Progress advances by the race's unlock count only when this race is at or
					// beyond current progress, so winning an earlier race again adds nothing.
					if (GameState.CareerProgress <= GameState.currentRace.id)
					{
						GameState.CareerProgress += GameState.currentRace.unlockCount;
					}
					retry.SetActive(value: false);
					nextRace.SetActive(value: true);
					int racesToChampionship = -1;
					int racesToSponsorship = -1;
					int racesToHiredGun = -1;
					// Scans from the current id onward within the same group. Hired gun and
					// sponsorship keep their first match, while championship keeps its last match
					// plus one. Example: id 3 with a hired gun at index 5 and championships at 6
					// and 8 gives 2 and 6.
					for (int i = GameState.currentRace.id; i < Race.CareerRaces.Length; i++)
					{
						if (Race.CareerRaces[i].type == RaceType.HIREDGUN && Race.CareerRaces[i].groupID == GameState.currentRace.groupID && racesToHiredGun == -1)
						{
							racesToHiredGun = i - GameState.currentRace.id;
						}
						if (Race.CareerRaces[i].type == RaceType.CHAMPIONSHIP && Race.CareerRaces[i].groupID == GameState.currentRace.groupID)
						{
							racesToChampionship = i - GameState.currentRace.id + 1;
						}
						if (Race.CareerRaces[i].type == RaceType.SPONSORSHIP && Race.CareerRaces[i].groupID == GameState.currentRace.groupID && racesToSponsorship == -1)
						{
							racesToSponsorship = i - GameState.currentRace.id;
						}
					}
					// Only a positive count produces a note, checked in the order hired gun,
					// sponsorship, championship; when none applies, the note keeps its earlier
					// text.
					if (racesToHiredGun > 0)
					{
						note.text = FormatNote(RaceNote.GetNote("hiredgun").note, racesToHiredGun);
					}
					else if (racesToSponsorship > 0)
					{
						note.text = FormatNote(RaceNote.GetNote("sponsorship").note, racesToSponsorship);
					}
					else if (racesToChampionship > 0)
					{
						note.text = FormatNote(RaceNote.GetNote("championship").note, racesToChampionship);
					}
				}
				else
				{
					note.text = RaceNote.RandomTip;
					retry.SetActive(value: true);
					nextRace.SetActive(value: false);
				}
			}
			else
			{
				note.text = RaceNote.RandomTip;
			}
		}
		else
		{
			note.text = RaceNote.RandomTip;
		}
		if (GameState.currentRace.type == RaceType.MULTIPLAYER || GameState.currentRace.type == RaceType.QUICK)
		{
			if (GameState.currentRace.type == RaceType.MULTIPLAYER)
			{
				myName.gameObject.SetActive(value: true);
				myCombo.gameObject.SetActive(value: true);
				theirCombo.gameObject.SetActive(value: true);
				theirName.gameObject.SetActive(value: true);
				myName.text = GameState.RacerName;
				myCombo.text = GameState.CurrentVehicle.FullComboString();
				theirName.text = MultiplayerManager.Instance.networkPlayerName;
				theirCombo.text = GameState.currentRace.opponentComboString;
			}
			// A disqualified player is handled as a loss even if the slip says the player won.
			if (!timeslips[RaceTiming.Instance.playerLaneIndex].won || RaceTiming.Instance.disqualified[RaceTiming.Instance.playerLaneIndex])
			{
				if (RaceTiming.Instance.disqualified[RaceTiming.Instance.playerLaneIndex])
				{
					margin.text = "DQ";
				}
				// Members lose 80% of the payout, so 1000 becomes 800. This branch only sets
				// labels from the amount.
				int lossCost = GameState.currentRace.calculatedPayout;
				if (GameState.IsMember)
				{
					lossCost = Mathf.RoundToInt((float)lossCost * 0.8f);
				}
				wonLost.text = "You lost!";
				sponsorBonus.text = "---";
				// An opponent finish under 5 seconds on a 1320-foot race turns the result into a
				// player win with full payout.
				if (timeslips[opponentLane].finishTime < 5f && GameState.currentRace.DistanceInFeet() == 1320)
				{
					wonLost.text = "You won!";
					HandleStreak(true);
					payout.text = GameState.currentRace.calculatedPayout.ToString("$0,0");
					totalWinnings.text = GameState.currentRace.calculatedPayout.ToString("$0,0");
					GameState.AddCash(GameState.currentRace.calculatedPayout + Utility.MemberDiscount(GameState.currentRace.calculatedPayout));
				}
				else if (lossCost <= GameState.Cash)
				{
					// When the player's cash covers the loss it is shown in dollars; otherwise it
					// is shown converted to gold.
					HandleStreak(false);
					totalWinnings.text = "-" + lossCost.ToString("$0,0");
					payout.text = "-" + lossCost.ToString("$0,0");
				}
				else
				{
					HandleStreak(false);
					totalWinnings.text = "-" + Utility.CashCostToGoldCost(lossCost) + "g";
					payout.text = "-" + Utility.CashCostToGoldCost(lossCost) + "g";
				}
			}
			else
			{
				if (RaceTiming.Instance.disqualified[opponentLane])
				{
					// On a win, the margin shows "DQ" when the opponent was disqualified.
					margin.text = "DQ";
				}
				wonLost.text = "You won!";
				HandleStreak(true);
				sponsorBonus.text = "---";
				payout.text = GameState.currentRace.calculatedPayout.ToString("$0,0");
				totalWinnings.text = GameState.currentRace.calculatedPayout.ToString("$0,0");
				// The amount credited is the payout plus MemberDiscount of that payout.
				GameState.AddCash(GameState.currentRace.calculatedPayout + Utility.MemberDiscount(GameState.currentRace.calculatedPayout));
			}
		}
		else if (!timeslips[RaceTiming.Instance.playerLaneIndex].won && GameState.currentRace.type != RaceType.TESTNTUNE)
		{
			// A career-style loss pays nothing and shows dashes.
			wonLost.text = "You lost!";
			sponsorBonus.text = "---";
			payout.text = "---";
			totalWinnings.text = "---";
		}
		else if (GameState.currentRace.type == RaceType.TESTNTUNE)
		{
			wonLost.text = "Nice run!";
			sponsorBonus.text = "---";
			// Test-and-tune always credits the fixed TUNE_PAYOUT.
			payout.text = GameState.TUNE_PAYOUT.ToString("$0,0");
			GameState.AddCash(GameState.TUNE_PAYOUT);
			totalWinnings.text = GameState.TUNE_PAYOUT.ToString("$0,0");
		}
		else
		{
			long totalWon = 0L;
			wonLost.text = "You won!";
			if (GameState.currentRace.sponsorName != null)
			{
				sponsorWindow.SetActive(true);
				// Winning a sponsor race stores its bonus under a key built from the sponsor name.
				// The sum below reads three fixed sponsor keys, so a stored sponsorship pays on
				// every later win.
				DataStore.SetInt("Sponsor_" + GameState.currentRace.sponsorName, GameState.currentRace.sponsorBonus);
				// Each of the three known sponsor names shows only its own logo.
				if (GameState.currentRace.sponsorName == "YellowBullet.com")
				{
					ybLogo.SetActive(true);
					bangShiftLogo.SetActive(false);
					raceIQLogo.SetActive(false);
				}
				if (GameState.currentRace.sponsorName == "BangShift.com")
				{
					ybLogo.SetActive(false);
					bangShiftLogo.SetActive(true);
					raceIQLogo.SetActive(false);
				}
				if (GameState.currentRace.sponsorName == "RaceIQ.com")
				{
					ybLogo.SetActive(false);
					bangShiftLogo.SetActive(false);
					raceIQLogo.SetActive(true);
				}
				sponsorText.text = GameState.currentRace.sponsorName + " will now pay you a bonus of " + GameState.currentRace.sponsorBonus.ToString("$0") + " for each race win!";
			}
			else
			{
				sponsorWindow.SetActive(false);
			}
			if (DataStore.GetInt("Sponsor_YellowBullet.com") > 0 || DataStore.GetInt("Sponsor_BangShift.com") > 0 || DataStore.GetInt("Sponsor_RaceIQ.com") > 0)
			{
				// Members get 10% more: a total of 500 becomes 550.
				long sponsorTotal = DataStore.GetInt("Sponsor_YellowBullet.com") + DataStore.GetInt("Sponsor_BangShift.com") + DataStore.GetInt("Sponsor_RaceIQ.com");
				if (GameState.IsMember)
				{
					sponsorTotal = Mathf.RoundToInt((float)sponsorTotal * 1.1f);
				}
				totalWon += sponsorTotal;
				sponsorBonus.text = sponsorTotal.ToString("$0");
			}
			else
			{
				sponsorBonus.text = "---";
			}
			// The total credited is the payout plus the sponsor total, added in one AddCash call.
			totalWon += GameState.currentRace.calculatedPayout;
			payout.text = GameState.currentRace.calculatedPayout.ToString("$0,0");
			totalWinnings.text = totalWon.ToString("$0,0");
			GameState.AddCash(totalWon);
		}
		// Test-and-tune offers retry, quick and multiplayer races offer neither button, and other
		// types offer next on a win and retry on a loss.
		if (GameState.currentRace.type == RaceType.TESTNTUNE)
		{
			retry.SetActive(value: true);
			nextRace.SetActive(value: false);
		}
		else if (GameState.currentRace.type == RaceType.QUICK)
		{
			retry.SetActive(value: false);
			nextRace.SetActive(value: false);
		}
		else if (GameState.currentRace.type != RaceType.MULTIPLAYER)
		{
			if (timeslips[RaceTiming.Instance.playerLaneIndex].won)
			{
				retry.SetActive(value: false);
				nextRace.SetActive(value: true);
			}
			else
			{
				retry.SetActive(value: true);
				nextRace.SetActive(value: false);
			}
		}
		else
		{
			retry.SetActive(value: false);
			nextRace.SetActive(value: false);
		}
		// Only logged-in players submit runs. Opponent and race ids stay 0 outside multiplayer.
		if (GameState.LoggedIn)
		{
			int opponentPlayer = 0;
			int raceId = 0;
			if (GameState.currentRace is MultiplayerRace)
			{
				opponentPlayer = ((MultiplayerRace)GameState.currentRace).opponentPlayerId;
				raceId = ((MultiplayerRace)GameState.currentRace).raceId;
			}
			// Submission also needs a 660-foot time above 0.7 s, a positive finish time and no
			// required key. RunSubmitted receives the response.
			if (timeslips[RaceTiming.Instance.playerLaneIndex].sixSixtyFootTime > 0.7f && timeslips[RaceTiming.Instance.playerLaneIndex].finishTime > 0f && !UIController.Instance.requireKey)
			{
				cloudManager.SubmitRun(timeslips[RaceTiming.Instance.playerLaneIndex], opponentPlayer, raceId, (int)GameState.currentRace.type, GameState.currentRace.isBracket, GameState.currentRace.DistanceInFeet(), GameState.CurrentVehicle.FullComboString(), RunSubmitted);
			}
		}
	}

	public void RunSubmitted(CloudRequest response)
	{
		// Reads RunId from the first response record. Any failure in the lookup or parsing is
		// swallowed, and no scores are submitted then.
		try
		{
			if (response.HasData && response.Response[0] != null && response.Response[0].ContainsKey("RunId"))
			{
				long runId = long.Parse(response.Response[0]["RunId"].ToString());
				SetAchievements(runId);
			}
		}
		catch (Exception)
		{
		}
	}

	private IEnumerator StopRecording(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
	}

	private string FormatNote(string noteText, int count)
	{
		// With a template such as "Win # more race[p]", a count of 2 gives "Win 2 more races" and
		// a count of 1 gives "Win 1 more race".
		noteText = noteText.Replace("#", count.ToString());
		if (count > 1)
		{
			noteText = noteText.Replace("[p]", "s");
		}
		else
		{
			noteText = noteText.Replace("[p]", string.Empty);
		}
		return noteText;
	}

	public void HideTimes()
	{
		// When the label reads "-", both columns are cleared and the label becomes "+". Otherwise
		// only the player column is refilled and the label returns to "-".
		if (hideTimes.text == "-")
		{
			ClearTimes(0);
			ClearTimes(1);
			hideTimes.text = "+";
		}
		else
		{
			PopulateSlip(timeslips[RaceTiming.Instance.playerLaneIndex], 0);
			hideTimes.text = "-";
		}
	}

	/// <summary>
	/// Resets one column to "---" and also clears the shared margin label.
	/// </summary>
	private void ClearTimes(int index)
	{
		dialIn[index].text = "---";
		rt[index].text = "---";
		sixty[index].text = "---";
		sixSixtyET[index].text = "---";
		sixSixtyMPH[index].text = "---";
		quarterET[index].text = "---";
		quarterMPH[index].text = "---";
		overUnder[index].text = "---";
		runFPS[index].text = "---";
		margin.text = "---";
	}

	private void PopulateSlip(Timeslip timeslip, int index)
	{
		// Hidden again on each fill, whichever branch follows.
		hideTimesButton.gameObject.SetActive(value: false);
		// A zero finish time means no completed run, so the column is blanked.
		if (timeslip.finishTime == 0f)
		{
			ClearTimes(index);
			return;
		}
		// In grudge races the opponent column stays blank, and the hide-times control is shown
		// instead.
		if (GameState.currentRace is MultiplayerRace && ((MultiplayerRace)GameState.currentRace).multiplayerRaceType == MultiplayerRaceType.GRUDGE && index != 0)
		{
			hideTimes.gameObject.SetActive(value: true);
			ClearTimes(index);
			return;
		}
		// Dial-in and over/under appear only for bracket races or multiplayer bracket and index
		// types; every other race gets "---".
		if (GameState.currentRace.isBracket || (GameState.currentRace is MultiplayerRace && (((MultiplayerRace)GameState.currentRace).multiplayerRaceType == MultiplayerRaceType.BRACKET || ((MultiplayerRace)GameState.currentRace).multiplayerRaceType == MultiplayerRaceType.INDEX1050 || ((MultiplayerRace)GameState.currentRace).multiplayerRaceType == MultiplayerRaceType.INDEX590 || ((MultiplayerRace)GameState.currentRace).multiplayerRaceType == MultiplayerRaceType.INDEX890)))
		{
			dialIn[index].text = Utility.Round(timeslip.dialTime).ToString();
			// Adds a minus sign when the rounded text of a negative dial time lacks one.
			if (timeslip.dialTime < 0f && !dialIn[index].text.Contains("-"))
			{
				dialIn[index].text = "-" + dialIn[index].text;
			}
			if (timeslip.overUnderTime < 0f)
			{
				// Strips any minus signs from the rounded text and prefixes exactly one, so a
				// negative value shows a single leading minus.
				overUnder[index].text = "-" + Utility.Round(timeslip.overUnderTime).ToString().Replace("-", string.Empty);
			}
			else
			{
				overUnder[index].text = Utility.Round(timeslip.overUnderTime).ToString();
			}
		}
		else
		{
			overUnder[index].text = "---";
			dialIn[index].text = "---";
		}
		if (timeslip.reactionTime < 0f)
		{
			rt[index].text = "-" + Utility.Round(timeslip.reactionTime).ToString().Replace("-", string.Empty);
		}
		else
		{
			rt[index].text = Utility.Round(timeslip.reactionTime).ToString();
		}
		sixty[index].text = Utility.Round(timeslip.sixtyFootTime).ToString();
		// A non-positive frame rate shows "---"; otherwise it is shown as a whole number.
		if (timeslip.runFPS <= 0f)
		{
			runFPS[index].text = "---";
		}
		else
		{
			runFPS[index].text = timeslip.runFPS.ToString("0");
		}
		// The middle and final columns depend on distance: 1320 feet shows the 660 and 1320 marks,
		// 2640 shows quarter and half mile, and 5280 or any other distance shows the 330 and 660
		// foot marks.
		if (GameState.currentRace.DistanceInFeet() == 1320)
		{
			et1320.text = "1/4 ET:";
			mph1320.text = "1/4 MPH:";
			et660.text = "1/8 ET:";
			mph660.text = "1/8 MPH:";
			sixSixtyET[index].text = Utility.Round(timeslip.sixSixtyFootTime).ToString();
			sixSixtyMPH[index].text = Utility.Round(timeslip.trap660MPH).ToString();
			// Prefers the quarter-mile time and falls back to the finish time when it is not
			// positive.
			if (timeslip.quarterMileTime > 0f)
			{
				quarterET[index].text = Utility.Round(timeslip.quarterMileTime).ToString();
			}
			else
			{
				quarterET[index].text = Utility.Round(timeslip.finishTime).ToString();
			}
			quarterMPH[index].text = Utility.Round(timeslip.trap1320MPH).ToString();
		}
		else if (GameState.currentRace.DistanceInFeet() == 2640)
		{
			et1320.text = "1/2 ET:";
			mph1320.text = "1/2 MPH:";
			et660.text = "1/4 ET:";
			mph660.text = "1/4 MPH:";
			sixSixtyET[index].text = Utility.Round(timeslip.quarterMileTime).ToString();
			sixSixtyMPH[index].text = Utility.Round(timeslip.trap1320MPH).ToString();
			quarterET[index].text = Utility.Round(timeslip.halfMileTime).ToString();
			quarterMPH[index].text = Utility.Round(timeslip.trapHalfMileMPH).ToString();
		}
		else if (GameState.currentRace.DistanceInFeet() == 5280)
		{
			et1320.text = "1/8 ET:";
			mph1320.text = "1/8 MPH:";
			et660.text = "330 ET:";
			mph660.text = "330 MPH:";
			sixSixtyET[index].text = Utility.Round(timeslip.threeThirtyFootTime).ToString();
			sixSixtyMPH[index].text = Utility.Round(timeslip.trap330MPH).ToString();
			quarterET[index].text = Utility.Round(timeslip.sixSixtyFootTime).ToString();
			quarterMPH[index].text = Utility.Round(timeslip.trap660MPH).ToString();
		}
		else
		{
			et1320.text = "1/8 ET:";
			mph1320.text = "1/8 MPH:";
			et660.text = "330 ET:";
			mph660.text = "330 MPH:";
			sixSixtyET[index].text = Utility.Round(timeslip.threeThirtyFootTime).ToString();
			sixSixtyMPH[index].text = Utility.Round(timeslip.trap330MPH).ToString();
			quarterET[index].text = Utility.Round(timeslip.sixSixtyFootTime).ToString();
			quarterMPH[index].text = Utility.Round(timeslip.trap660MPH).ToString();
		}
	}
}
