using UnityEngine;

public class RotateCS : MonoBehaviour {
	
	public Vector3 rotation;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		if (UIController.Instance.autoRotate)
		{
			// Time.deltaTime equals the fixed step inside FixedUpdate, so rotation is in degrees
			// per second.
			transform.Rotate(rotation * Time.deltaTime);
		}
	}
}
