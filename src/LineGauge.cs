/*
 * Moves a needle along local x, mapping a clamped value range linearly onto a position range.
 */
using UnityEngine;

public class LineGauge : MonoBehaviour {

    public float minValue;
    public float maxValue;
    public float minPosition;
    public float maxPosition;
    public float needleStartPosition;
    public Transform needle;
    public float value;
	
	void Start () {
        SetValue(needleStartPosition);
	}

    public void SetValue(float value) {
        value = Mathf.Clamp(value, minValue, maxValue);

        // With min 0, max 200 and value 50 this is 0.25, so the needle sits a quarter of the way
        // from minPosition to maxPosition.
        float percent = (value - minValue) / (maxValue - minValue);        
        
        float pos = (maxPosition - minPosition) * percent + minPosition;

        needle.localPosition = new Vector3 (pos, needle.localPosition.y, needle.localPosition.z);
        this.value = value;
    }
}
