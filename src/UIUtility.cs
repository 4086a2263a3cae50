/*
 * Gives every state of a UIButton the same color: light blue (94, 188 and 255 over 255) when on,
 * mid grey (128 each) when off. It then has the button update its color.
 */
using UnityEngine;

public class UIUtility {
	
	public static void SetState(UIButton button, bool on)
	{
		if (on)
		{
			button.defaultColor = (new Color(94f/255f, 188f/255f, 1f));
			button.hover = (new Color(94f/255f, 188f/255f, 1f));
			button.pressed = (new Color(94f/255f, 188f/255f, 1f));
			button.disabledColor = (new Color(94f/255f, 188f/255f, 1f));
		}
		else
		{
			button.defaultColor = (new Color(128f/255f, 128f/255f, 128f/255f));
			button.hover = (new Color(128f/255f, 128f/255f, 128f/255f));
			button.pressed = (new Color(128f/255f, 128f/255f, 128f/255f));
			button.disabledColor = (new Color(128f/255f, 128f/255f, 128f/255f));
		}
		button.UpdateColor(true, true);
	}
}
