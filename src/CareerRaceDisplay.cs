/*
 * Fills one list panel from a Race and launches it: SetData forwards only Race objects to
 * Populate, and GoRacing ignores locked races.
 */
using UnityEngine;

public class CareerRaceDisplay : MonoBehaviour, IListItem {

	public Race race;
	
	public UILabel name;
	public UILabel opponent;
	public UILabel payout;
	
	public GameObject lockedScreen;
	
	public void SetData(object dataObject) {
		if (dataObject is Race) {
			Populate((Race)dataObject);
		}
	}
	
	public void IsActive() {
		
	}
	
	public void Populate(Race race) {
		this.race = race;
		name.text = race.name;
		opponent.text = race.opponentName;
		// The dollar sign and group separator mean 12500 shows as $12,500 under an English
		// culture.
		payout.text = race.payout.ToString("$0,0");
		lockedScreen.SetActive(race.IsLocked);
	}
	
	public void GoRacing() {
		if (race.IsLocked) {
			return;
		}
		
		GameState.currentRace = race;
		// Range with int bounds excludes the upper bound, so the first argument is 0 or 1.
		UIController.Instance.StartRace(UnityEngine.Random.Range(0, 2), true);
	}
}
