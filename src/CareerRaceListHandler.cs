/*
 * Keeps the first awakened instance as Instance and fills the list with one panelPrefab per race
 * in a group.
 */
using UnityEngine;

public class CareerRaceListHandler : MonoBehaviour {

	public ItemList list;
	public GameObject panelPrefab;
	
	public static CareerRaceListHandler Instance;
	
	private void Awake () {
		if (Instance == null) {
			Instance = this;
		}
	}
	
	public void Populate(int groupID) {
		list.Instantiate (panelPrefab, Race.GroupRaces(groupID));
	}
}
