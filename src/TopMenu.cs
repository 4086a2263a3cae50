/*
 * Holds an editor-set array of button objects; Start and Update are empty.
 */
using UnityEngine;

public class TopMenu : MonoBehaviour {
    public GameObject[] buttons;

	void Start () {
	
	}
	
	void Update () {
	
	}
}
