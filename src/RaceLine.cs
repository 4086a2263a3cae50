/*
 * Shows one race offer and starts it. A bracket race's dial-in is parsed back from the label that
 * SetData filled, so the label text is the value used.
 */
using UnityEngine;

public class RaceLine : MonoBehaviour {

	public Race race;
	
	public UILabel name;
	public UILabel wager;
	public UILabel type;
	public UILabel dial;
	
	
	public void SetData(Race race) {
		this.race = race;
		this.name.text = race.opponentName;
		wager.text = race.payout.ToString("$0,0");
		if (race.isBracket) {
			type.text = "Bracket";
			dial.text = Utility.Round(TuneTable.CalculateDialIn(race.opponentPowerMin), 3).ToString();
		} else {
			type.text = "Heads Up";
		}
	}
	
	public void StartRace() {
		float playerPower = GameState.CurrentVehicle.TotalPower;
		if (!race.isBracket) {
			// Heads-up opponents get a power between the player's and 5% above it, so 500 gives
			// 500 to 525.
			race.opponentPowerMin = UnityEngine.Random.Range(playerPower, playerPower * 1.05f);
		} else {
			race.opponentDialIn = float.Parse (this.dial.text);
		}
		GameState.currentRace = race;
		UIController.Instance.StartRace (UnityEngine.Random.Range(0, 2), true);
		

	}
}
