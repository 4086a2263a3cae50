/*
 * Maps a 0-to-1 UISlider onto the range minRatio to maxRatio, shows the value in a label and sizes
 * a fill sprite to the slider's fraction of the background width.
 */
using UnityEngine;

public class TuningSlider : MonoBehaviour {

    public string labelFormat = "0.00";
    public float minRatio = 0.01f;
    public float maxRatio = 6.5f;
    public float range { get { return maxRatio - minRatio; } }
    public float step = 0.01f;
    public UISlider mySlider;
    public UILabel valueLabel;
    public UISprite fillTexture;
    public UISprite backgroundTexture;
    private int fillTextureMax;
    
    public float Value
    {
        get
        {
            // Example: min 0.01, max 6.5, slider 0.5 gives 0.01 + 6.49 × 0.5 = 3.255, then clamped
            // to the range.
            return Mathf.Clamp(minRatio + (range *  mySlider.value), minRatio, maxRatio);
        }
        set
        {
            // Inverse of the getter without clamping, so a value outside the range yields a
            // fraction outside 0 to 1.
            float percentageValue = (value - minRatio) / range;
            Debug.Log("Setting slider: " + value + " : " + percentageValue);
            mySlider.value = percentageValue;
        }
    }
	
	void Start () {
        // The fill width is later scaled from this captured background width.
        fillTextureMax = backgroundTexture.width;
        
        if (labelFormat == "0.000")
        {
            valueLabel.text = Utility.Round(Value, 3).ToString(labelFormat);
        }
        else
        {
            valueLabel.text = Utility.Round(Value, 2).ToString(labelFormat);
        }
        fillTexture.width = Mathf.RoundToInt(fillTextureMax * mySlider.value);
	}
	
	void Update () {
	    
	}

    public void ValueChange()
    {
        if (labelFormat == "0.000")
        {
            valueLabel.text = Utility.Round(Value, 3).ToString(labelFormat);
        }
        else
        {
            valueLabel.text = Utility.Round(Value, 2).ToString(labelFormat);
        }
        fillTexture.width = Mathf.RoundToInt(fillTextureMax * mySlider.value);
    }

    public void Increase()
    {
        // Reads the clamped value and writes it back one step higher.
        this.Value += step;
    }

    public void Decrease()
    {
        this.Value -= step;
    }
}
