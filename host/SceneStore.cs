// The store (the BuyCoins screen: a button for each item the billing service sells, and Restore),
// the results screen's video button, and the unlock code of a requireKey build.
using System.Linq;
using UnityEngine;
using static Wiring;

public static partial class Scene
{
    /// <summary>The device runs a requireKey build: the game asks for its unlock code.</summary>
    public static bool RequireKey;

    static void BuildStore(GameObject buyCoins, GameObject raceOver, UIController controller)
    {
        foreach (string id in Purchase.PurchasableItems.Keys.Cast<string>().OrderBy(k => k))
        {
            int[] reward = (int[])Purchase.PurchasableItems[id];
            string text = reward[2] == 1 ? "Membership and " + reward[0] + " gold" : reward[0] > 0 ? reward[0] + " gold" : reward[1] > 0 ? reward[1].ToString("$0,0") : "Tip";
            Label(buyCoins, id.Substring(id.LastIndexOf('.') + 1), text).gameObject.AddComponent<PurchaseButton>().itemID = id;
        }
        Label(buyCoins, "Restore", "Restore purchases");
        GameObject video = Child(raceOver, "WatchVideo");
        Label(video, "Text", "Watch a video for gold");
        raceOver.GetComponent<DisplayResults>().watchVideo = video;
        controller.requireKey = RequireKey;
    }
}
