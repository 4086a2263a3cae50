/*
 * Shows one RaceGroup in a list panel. GoRacing loads that group's races into the career list
 * before switching to that screen.
 */
using UnityEngine;

public class RaceGroupDisplay :MonoBehaviour, IListItem {

	public RaceGroup raceGroup;
	
	public UILabel name;
	public UILabel description;
	public UILabel complete;
	public UITexture background;
	
	public GameObject lockedScreen;
	
	public void SetData(object dataObject) {
		if (dataObject is RaceGroup) {
			Populate((RaceGroup)dataObject);
		}
	}
	
	public void IsActive() {
		
	}
	
	public void Populate(RaceGroup group) {
		raceGroup = group;
		name.text = group.name;
		description.text = group.description;
		// With progress 17, State (first race 18) is locked but County (10) is not.
		lockedScreen.SetActive(raceGroup.firstRaceID > GameState.CareerProgress);
		background.mainTexture = (Texture)Resources.Load(raceGroup.background);
		
	}
	
	public void GoRacing() {
		CareerRaceListHandler.Instance.Populate(raceGroup.groupID);
		
		RaceScreen.Instance.ShowCareerRaces();
	}
}
