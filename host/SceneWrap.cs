// The wrap shop: buy wraps and the second layer, pick the top and bottom wraps (the grid shows them all),
// and set a layer's colour (the colour picker), offsets and scales.
using System.Linq;
using UnityEngine;
using static Wiring;

public static partial class Scene
{
    // The wraps' thumbnails; a wrap's own art has the thumbnail's name without "_thumb". "None" is no wrap.
    static readonly string[] WrapThumbs = { "None_thumb", "Wrap1_thumb", "Wrap2_thumb", "Wrap3_thumb" };

    static void BuildWrapShop(GameObject ui, UIController controller, GameObject shop)
    {
        controller.wrapShop = shop;
        Single(shop.AddComponent<SetWrapProperties>());
        WrapScreen screen = shop.AddComponent<WrapScreen>();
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
        // Set at the start to no offset and a scale of 1.
        screen.xOffset = Tuning(edit, "xOffset", -1f, 1f, 0.01f, "0.00", 0.5f);
        screen.yOffset = Tuning(edit, "yOffset", -1f, 1f, 0.01f, "0.00", 0.5f);
        screen.xScale = Tuning(edit, "xScale", 0.5f, 2.5f, 0.01f, "0.00", 0.25f);
        screen.yScale = Tuning(edit, "yScale", 0.5f, 2.5f, 0.01f, "0.00", 0.25f);
        GameObject colour = Child(ui, "WrapColor", false);
        controller.wrapColorPicker = Child<ColorPickerUnityUI>(colour, "Picker");
        screen.controls = new[] { edit, colour };

        screen.wrapGrid = Child(shop, "Wraps");
        screen.wrapGrid.AddComponent<UIGrid>();
        screen.wrapInstancePrefab = Row<WrapButton>("Wrap", b => b.wrapImage = Child<UITexture>(b.gameObject, "Image"));
    }
}
