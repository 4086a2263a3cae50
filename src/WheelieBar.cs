/*
 * Lifts the bar Height inches, converted to units by unitsPerInch, above its Awake position;
 * Initialize sets rather than adds, so repeats never stack.
 */
using UnityEngine;

public class WheelieBar : MonoBehaviour {

    public float Height = 4f;
    public Transform bar;
    public float unitsPerInch = 0.0254f;

    private Vector3 barStart;

    void Awake () {
        if (bar != null)
        {
            barStart = bar.localPosition;
        }
    }

    public void Initialize() {
        if (bar != null)
        {
            bar.localPosition = barStart + new Vector3(0f, Height * unitsPerInch, 0f);
        }
    }
}
