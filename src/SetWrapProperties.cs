/*
 * Ties four WrapScreen sliders to one wrap layer of the current vehicle's texture scalers. Each
 * frame it either loads the sliders from the chosen layer, when layer has changed, or writes
 * changed slider values into the body scaler and, for layer 1, into the hood scalers too. The
 * scale sliders show the negated stored values, so each copy flips the sign.
 */
using UnityEngine;

public class SetWrapProperties : MonoBehaviour
{
    public TextureScaler wrapControl;
    public TextureScaler[] hoodWrapControls;
    public int layer = 1;

    int slidersLayer;
    Vector2 scale;
    Vector2 offset;

    void OnEnable()
    {
        wrapControl = UIController.Instance.CurrentVehicleWrapControl();
        hoodWrapControls = UIController.Instance.CurrentVehicleHoodWrapControls();
        // Zero never equals a real layer, so the first Update after enabling loads the sliders.
        slidersLayer = 0;
    }

    void Update()
    {
        WrapScreen screen = WrapScreen.Instance;
        if (screen == null || wrapControl == null)
        {
            return;
        }

        // Sliders show scale with the opposite sign of the stored control, e.g. a slider at 1
        // stores -1.
        Vector2 newScale = new Vector2(-screen.xScale.Value, -screen.yScale.Value);
        Vector2 newOffset = new Vector2(screen.xOffset.Value, screen.yOffset.Value);

        if (layer != slidersLayer)
        {
            // load the sliders from this layer
            slidersLayer = layer;
            screen.xScale.Value = -(layer == 1 ? wrapControl.layer1ScaleControlX : wrapControl.layer2ScaleControlX);
            screen.yScale.Value = -(layer == 1 ? wrapControl.layer1ScaleControlY : wrapControl.layer2ScaleControlY);
            screen.xOffset.Value = layer == 1 ? wrapControl.layer1OffsetControlX : wrapControl.layer2OffsetControlX;
            screen.yOffset.Value = layer == 1 ? wrapControl.layer1OffsetControlY : wrapControl.layer2OffsetControlY;
            // Recomputed from the loaded values and kept below as the baseline, so loading is not
            // taken for a user change.
            newScale = new Vector2(-screen.xScale.Value, -screen.yScale.Value);
            newOffset = new Vector2(screen.xOffset.Value, screen.yOffset.Value);
        }
        else if (newScale != scale || newOffset != offset)
        {
            Apply(wrapControl, newScale, newOffset);

            if (layer == 1)
            {
                foreach (TextureScaler hoodWrapControl in hoodWrapControls)
                {
                    if (hoodWrapControl != null)
                    {
                        Apply(hoodWrapControl, newScale, newOffset);
                    }
                }
            }
        }

        scale = newScale;
        offset = newOffset;
    }

    void Apply(TextureScaler control, Vector2 scale, Vector2 offset)
    {
        if (layer == 1)
        {
            control.layer1ScaleControlX = scale.x;
            control.layer1ScaleControlY = scale.y;
            control.layer1OffsetControlX = offset.x;
            control.layer1OffsetControlY = offset.y;
        }
        else
        {
            control.layer2ScaleControlX = scale.x;
            control.layer2ScaleControlY = scale.y;
            control.layer2OffsetControlX = offset.x;
            control.layer2OffsetControlY = offset.y;
        }
    }
}
