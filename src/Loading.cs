/*
 * On start, keeps the screen from sleeping and loads the TrackWork scene.
 */
using UnityEngine;

public class Loading : MonoBehaviour {

	void Start () {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.LoadLevel("TrackWork");
	}
	
	void Update () 
    {
	
	}
}
