/*
 * Turns the object step degrees about its local up axis each physics step.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
    public float step = 1.0f;

	void Start () {
	
	}

    void FixedUpdate()
    {

        transform.Rotate(Vector3.up, step);
    }

}
