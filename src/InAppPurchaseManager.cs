/*
 * Wraps Unibiller for the remove-ads purchase. Start initialises the biller, and
 * OnEnable/OnDisable pair the event subscriptions. Purchase_DisableAds stores a success callback
 * before starting the purchase. When the completion event names the remove-ads item, ads are
 * removed through AdManager and the callback runs once, then is cleared. A failure clears it
 * without calling it.
 */
using UnityEngine;

public class InAppPurchaseManager : MonoBehaviour
{
	public const string RemoveAdsPurchaseItemId = "com.wildtangent.hmb.removeads";

    protected static InAppPurchaseManager instance;
    /// <summary>
    /// Looks up the first InAppPurchaseManager in the scene when none is cached; returns null if
    /// there is none.
    /// </summary>
    public static InAppPurchaseManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<InAppPurchaseManager>();
            }

            return instance;
        }
    }

    protected void Start()
    {
       Unibiller.Initialise();
	}

    protected Callback currentCallback;
	public void OnDisable() {
		Unibiller.onPurchaseFailed -= Unibiller_onPurchaseFailed;
      Unibiller.onPurchaseCompleteEvent -= Unibiller_onPurchaseCompleteEvent;
        Unibiller.onTransactionsRestored -= Unibiller_onTransactionsRestored;
        Unibiller.onBillerReady -= Unibiller_onBillerReady;
		
	}

	public void OnEnable() {
		Unibiller.onPurchaseFailed += Unibiller_onPurchaseFailed;
      Unibiller.onPurchaseCompleteEvent += Unibiller_onPurchaseCompleteEvent;
        Unibiller.onTransactionsRestored += Unibiller_onTransactionsRestored;
        Unibiller.onBillerReady += Unibiller_onBillerReady;
    }
	
	public void Purchase_DisableAds(Callback callbackOnSuccess) {
		
		Debug.Log("Show native dialog");
        // Only one callback is held; starting another purchase before the first finishes replaces
        // it.
        currentCallback = callbackOnSuccess;
		Unibiller.initiatePurchase(InAppPurchaseManager.RemoveAdsPurchaseItemId);
    }

    private void Unibiller_onPurchaseCompleteEvent(Unibill.PurchaseEvent obj)
    {
        switch (obj.PurchasedItem.Id)
        {
            // Other item ids are ignored, leaving any stored callback in place.
            case InAppPurchaseManager.RemoveAdsPurchaseItemId:
                AdManager.Instance.RemoveAds();
                if (currentCallback != null)
                {
                    currentCallback();
                }

                currentCallback = null;  

                break;
        } 
    }
	
    private void Unibiller_onPurchaseFailed(Unibill.PurchaseFailedEvent obj){
        Debug.Log(obj.Reason);
        currentCallback = null;
    }
    private void Unibiller_onTransactionsRestored(bool obj)
    {
    }

    private void Unibiller_onBillerReady(UnibillState obj)
    {
        Debug.Log(obj);

    }


   
}
