/*
 * Fills one row of a race list from a Race and starts that race when the row is chosen. Populate
 * must run first: it stores the race and writes the dial label, and StartRace later reads both.
 * Multiplayer races go to the multiplayer manager. Other races get a randomized opponent and are
 * handed to the UI as the current race.
 */
using System;
using UnityEngine;
using Utility = SampleClassLibrary.Utility;

public class MultiplayerRaceLine : MonoBehaviour {

	public UILabel		name;
	public UILabel		comboDetails;
	public UILabel		dial;
	public UILabel		wager;
	public GameObject	membershipIcon;
	public Race			race;
	public UILabel		treeType;
	public UILabel		xpLabel;

	public void Populate (Race race) {
		this.race = race;

		// Only a non-empty opponentRep shows XP. A value that isn't an integer still shows as text
		// but keeps the label's previous color.
		if (race is MultiplayerRace && (race as MultiplayerRace).opponentRep != string.Empty && (race as MultiplayerRace).opponentRep != null)
		{
			xpLabel.text = (race as MultiplayerRace).opponentRep + " xp";

			int xpNumber = -1000000;
							
			if (int.TryParse((race as MultiplayerRace).opponentRep, out xpNumber))
			{
				if (xpNumber < 0)
				{
					xpLabel.color = Color.red;
				}
				else if (xpNumber < 100)
				{
					xpLabel.color = Color.yellow;
				}
				// These checks are independent ifs, so values from 100 to 1000 keep the previous
				// color, and 20000 turns green first and then RGB (1, 0.75, 0).
				if (xpNumber > 1000)
				{
					xpLabel.color = Color.green;
				}
				if (xpNumber > 10000)
				{
					xpLabel.color = new Color(1.0f, 0.75f, 0.0f);
				}
			}
		}
		else
		{
			xpLabel.text = string.Empty;
		}
		
		name.text = race.opponentName;
		
		wager.text = race.payout.ToString("$0,0");

		if (race.payout == 0)
		{
			wager.text = "Friendly";
		}

		if (race.opponentDialIn == 0.0f)
		{
			dial.text = "N/A";
		}
		else
		{
			dial.text = race.opponentDialIn.ToString("0.00");
		}

		// Bracket races overwrite the dial label with a dial-in computed from opponentPowerMin and
		// rounded to 3 places. StartRace parses this text back.
		if (race.isBracket)
		{
			dial.text = Utility.Round(TuneTable.CalculateDialIn(race.opponentPowerMin), 3).ToString();
		}

		if (race.treeType == TreeType.PRO)
		{
			treeType.text = "Pro Tree";
		}
		else
		{
			treeType.text = "Full Tree";
		}

		if (race.DistanceInFeet() == 1320)
		{
			treeType.text = "1/4: " + treeType.text;
		}
		else if (race.DistanceInFeet() == 5280)
		{
			treeType.text = "1 mile: " + treeType.text;
		}
		else if (race.DistanceInFeet() == 2640)
		{
			treeType.text = "1/2: " + treeType.text;
		}
		else
		{
			treeType.text = "1/8: " + treeType.text;
		}


		// The final text is built outward, for example "Any Combo on <tire> 1/4: Pro Tree". A
		// comboType other than 0 or 1 gets no prefix.
		treeType.text = race.RequiredTire() + " " + treeType.text;

		if (race.comboType == 0)
		{
			treeType.text = "Any Combo on " + treeType.text;
		}
		else if (race.comboType == 1)
		{
			treeType.text = "All Motor on " + treeType.text;
		}

		if (race is MultiplayerRace)
		{
			membershipIcon.SetActive((race as MultiplayerRace).hostedByMember);
		}
		else
		{
			membershipIcon.SetActive(false);
		}

		if (race is MultiplayerRace)
		{
			comboDetails.text = race.opponentPoweradder + " on " + (race as MultiplayerRace).tires;
		}
		else
		{
			comboDetails.text = race.opponentPoweradder + " on " + race.OpponentTires;
		}
	}

	public void StartRace () {
		// The race is blocked only when neither the cash nor the gold equivalent of the payout
		// covers it.
		if (race.payout > GameState.Cash && Utility.CashCostToGoldCost(race.payout) > GameState.Gold)
		{
			UIController.Instance.BuyGold("You don't have enough cash for that wager. You can buy gold to continue.");
			return;
		}
		
		if (race is MultiplayerRace)
		{
			MultiplayerManager.Instance.JoinRace(race as MultiplayerRace);
			
			Debug.Log("Multiplayer race");
		}
		else
		{
			Debug.Log(race.opponentName);
			Debug.Log(race.opponentResourceName);
			
			float power = GameState.CurrentVehicle.TotalPower;
			race.type = RaceType.QUICK;
			race.opponentSkill = 0.9f;

			if (!race.isBracket)
			{
				// This sets the opponent's power within 5% above the player's, for example a 400
				// power gives 400 to 420.
				race.opponentPowerMin = UnityEngine.Random.Range(power, power * 1.05f);
			}
			else
			{
				race.opponentDialIn = float.Parse(dial.text);
			}
			
			Debug.Log("Set current race");
			GameState.currentRace = race;
			// The int overload of Random.Range excludes its maximum, so this passes 0 or 1.
			UIController.Instance.StartRace(UnityEngine.Random.Range(0, 2), true);
		}
	}
}
