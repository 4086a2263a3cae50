/*
 * When the scene starts, fills the item list with one prefab panel per RaceGroup, and the first
 * instance to start becomes the shared Instance.
 */
using UnityEngine;
using System.Collections;

public class RaceGroupListHandler : MonoBehaviour {

	
	public ItemList list;
	public GameObject panelPrefab;
	
	public static RaceGroupListHandler Instance;
	
	private Hashtable cache = new Hashtable();
	
	private void Start () {
		if (Instance == null) {
			Instance = this;
		}
		
		Populate ();
	}
	
	public void Populate() {
		list.Instantiate (panelPrefab, RaceGroup.Groups);
	}
}
