// Stand-in for the Unibill billing plug-in. It answers unpaid: every purchase fails, unless a
// test's own call sets TestPurchasesSucceed, and then the purchase completes for the item.
using System;

namespace Unibill
{
    public class PurchasableItem
    {
        public string Id { get; internal set; }
    }

    public class PurchaseEvent
    {
        public PurchasableItem PurchasedItem { get; internal set; }
    }

    public class PurchaseFailedEvent
    {
        public string Reason { get; internal set; }
    }
}

public enum UnibillState { SUCCESS }

public static class Unibiller
{
    public static event Action<UnibillState> onBillerReady;
    public static event Action<Unibill.PurchaseEvent> onPurchaseCompleteEvent;
    public static event Action<Unibill.PurchaseFailedEvent> onPurchaseFailed;
    public static event Action<bool> onTransactionsRestored;

    /// <summary>For tests only; the game never pays here.</summary>
    public static bool TestPurchasesSucceed;

    public static void Initialise()
    {
        if (onBillerReady != null) onBillerReady(UnibillState.SUCCESS);
    }

    public static void initiatePurchase(string itemId)
    {
        if (!TestPurchasesSucceed)
        {
            if (onPurchaseFailed != null) onPurchaseFailed(new Unibill.PurchaseFailedEvent { Reason = "unpaid: no store here" });
            return;
        }
        if (onPurchaseCompleteEvent != null)
            onPurchaseCompleteEvent(new Unibill.PurchaseEvent { PurchasedItem = new Unibill.PurchasableItem { Id = itemId } });
    }
}
