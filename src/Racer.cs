/*
 * Empty component with no startup or per-frame behaviour.
 */
using UnityEngine;

public class Racer : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
