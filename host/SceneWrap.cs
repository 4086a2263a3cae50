// The wrap shop: buy wraps and the second layer, pick the top and bottom wraps (the grid shows them all),
// and set a layer's colour (the colour picker), offsets and scales.
using System.Linq;
using UnityEngine;
using static Wiring;

public static partial class Scene
{
    // The wraps' thumbnails; a wrap's own art has the thumbnail's name without "_thumb". "None" is no wrap.
    static readonly string[] WrapThumbs = { "None_thumb", "Wrap1_thumb", "Wrap2_thumb", "Wrap3_thumb" };

    static void BuildWrapShop(GameObject ui, UIController controller)
    {
        GameObject shop = controller.wrapShop;
        WrapScreen screen = shop.GetComponent<WrapScreen>();
        // Showing another screen hides the shop, which saves the wrap into the car.
        controller.screens = controller.screens.Concat(new[] { shop }).ToArray();
        Label(controller.wrapShopButton, "Text", "Wrap shop");
        screen.wraps = WrapThumbs.Select(n => (Texture)new Texture2D(1, 1) { name = n }).ToArray();

        screen.buyPanel = Child(shop, "Buy");
        Label(screen.buyPanel, "Text", "Wraps for this car: $5,000 or 50 gold");
        screen.layerPicker = Child(shop, "Layers");
        screen.topImage = Child<UITexture>(Label(screen.layerPicker, "Top", "Top layer").gameObject, "Image");
        screen.topHighlight = Child<UISprite>(screen.topImage.transform.parent.gameObject, "Highlight").gameObject;
        screen.bottomImage = Child<UITexture>(Label(screen.layerPicker, "Bottom", "Bottom layer").gameObject, "Image");
        screen.bottomHighlight = Child<UISprite>(screen.bottomImage.transform.parent.gameObject, "Highlight").gameObject;
        screen.buySecondLayerPanel = Child(shop, "BuySecondLayer");
        Label(screen.buySecondLayerPanel, "Text", "Second layer: free for members, else 10 gold");

        GameObject edit = Child(shop, "Edit", false);
        screen.xOffset = WrapSlider(edit, "xOffset", -1f, 1f, 0.5f);
        screen.yOffset = WrapSlider(edit, "yOffset", -1f, 1f, 0.5f);
        screen.xScale = WrapSlider(edit, "xScale", 0.5f, 2.5f, 0.25f);
        screen.yScale = WrapSlider(edit, "yScale", 0.5f, 2.5f, 0.25f);
        GameObject colour = Child(ui, "WrapColor", false);
        controller.wrapColorPicker = Child<ColorPickerUnityUI>(colour, "Picker");
        screen.controls = new[] { edit, colour };

        screen.wrapGrid = Child(shop, "Wraps");
        screen.wrapGrid.AddComponent<UIGrid>();
        // A wrap's button is a prefab: the grid shows its clones.
        Engine.MakingAssets = true;
        GameObject button = new GameObject("Wrap");
        button.AddComponent<WrapButton>().wrapImage = Child<UITexture>(button, "Image");
        Engine.MakingAssets = false;
        screen.wrapInstancePrefab = button;
    }

    // A slider from min to max, set at the start to no offset or a scale of 1.
    static TuningSlider WrapSlider(GameObject parent, string name, float min, float max, float start)
    {
        TuningSlider slider = Child<TuningSlider>(parent, name);
        slider.minRatio = min;
        slider.maxRatio = max;
        slider.labelFormat = "0.00";
        slider.mySlider = Child<UISlider>(slider.gameObject, "Slider");
        slider.mySlider.value = start;
        slider.valueLabel = Child<UILabel>(slider.gameObject, "Value");
        slider.mySlider.onChange.Add(new EventDelegate(slider, "ValueChange"));
        return slider;
    }
}
