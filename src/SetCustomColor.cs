/*
 * Watches three sliders each frame and sends their colour to the UI controller only when it
 * changes. OnEnable and UpdateSliders reset the remembered colour, so setting the sliders from
 * code sends nothing.
 */
using UnityEngine;

public class SetCustomColor : MonoBehaviour
{
    public UISlider r;
    public UISlider g;
    public UISlider b;

    Color current;

    void OnEnable()
    {
        current = SliderColor();
    }

    void Update()
    {
        Color color = SliderColor();

        if (color != current)
        {
            current = color;
            UIController.Instance.SetColor(color, false);
        }
    }

    public void UpdateSliders(Color color)
    {
        r.value = color.r;
        g.value = color.g;
        b.value = color.b;
        current = SliderColor();
    }

    Color SliderColor()
    {
        return new Color(r.value, g.value, b.value);
    }
}
