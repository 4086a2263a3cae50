/*
 * Maps a value linearly from the value range onto the angle range and turns the needle to match,
 * starting at the minimum.
 */
using UnityEngine;

public class CircularGauage : MonoBehaviour {

    public float minValue;
    public float maxValue;
    public float minAngle;
    public float maxAngle;
    public Transform needle;
    public float value;

    void Start () {
        SetValue(minValue);
    }

    public void SetValue(float value) {
        value = Mathf.Clamp(value, minValue, maxValue);

        // Example: values 0..200 and angles 0..270 with value 50 give percent 0.25 and angle 67.5;
        // minValue and maxValue must differ.
        float percent = (value - minValue) / (maxValue - minValue);

        float angle = (maxAngle - minAngle) * percent + minAngle;

        needle.localRotation = Quaternion.Euler(0f, 0f, angle);
        this.value = value;
    }
}
