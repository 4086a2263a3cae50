// Stand-in for Unibill, the outside in-app billing plugin (Unibiller and its item, event and state
// types). There is no store here: the biller starts without errors, every purchase the game starts
// fails unpaid, and there are no transactions to restore. Only a test's own call to
// CompletePurchaseForTest completes a purchase.
using System;
using System.Collections.Generic;

public enum UnibillState
{
    SUCCESS,
    CRITICAL_ERROR
}

public class PurchasableItem
{
    public string Id { get; private set; }

    public PurchasableItem(string id)
    {
        Id = id;
    }
}

public class PurchaseEvent
{
    public PurchasableItem PurchasedItem { get; private set; }

    public PurchaseEvent(PurchasableItem item)
    {
        PurchasedItem = item;
    }
}

public static class Unibiller
{
    public static event Action<UnibillState> onBillerReady;
    public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
    public static event Action<PurchasableItem> onPurchaseFailed;
    public static event Action<PurchasableItem> onPurchaseCancelled;

    static readonly Dictionary<string, PurchasableItem> items = new Dictionary<string, PurchasableItem>();

    // The biller's start-up errors: it starts without any.
    public static string Errors
    {
        get { return string.Empty; }
    }

    public static void Initialise()
    {
        if (onBillerReady != null) onBillerReady(UnibillState.SUCCESS);
    }

    // The player cannot pay here: the store answers that the purchase failed.
    public static void initiatePurchase(string itemId, string developerPayload)
    {
        if (onPurchaseFailed != null) onPurchaseFailed(Item(itemId));
    }

    // This player never bought anything, so the store has nothing to restore and reports nothing.
    public static void restoreTransactions()
    {
    }

    public static void CompletePurchaseForTest(string itemId)
    {
        if (onPurchaseCompleteEvent != null) onPurchaseCompleteEvent(new PurchaseEvent(Item(itemId)));
    }

    static PurchasableItem Item(string id)
    {
        PurchasableItem item;
        if (!items.TryGetValue(id, out item))
        {
            item = new PurchasableItem(id);
            items[id] = item;
        }
        return item;
    }
}
