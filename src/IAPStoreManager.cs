/*
 * Sells coin bundles through either Google Play billing or the Amazon store, chosen by
 * Constants.googleNotAmazon. Start collects a product ID from every PurchaseGongerPointsButton in
 * the scene and starts billing, and the billing events then set canMakePayments. Purchase records
 * the bundle's credit and starts one purchase; canLeaveStore stays false until a success or
 * failure event arrives. Credit reaches StoreManager only through an event: on Google after the
 * bought product is consumed, and on Amazon when the purchase succeeds.
 */
using UnityEngine;
using Prime31;
using System.Collections.Generic;

public class IAPStoreManager : MonoBehaviour {
    /// <summary>
    /// Set only by the billing and item-data events; Purchase does nothing while it is false,
    /// unless free purchases are turned on.
    /// </summary>
    private bool canMakePayments;
    /// <summary>
    /// False while a purchase is in flight, and Purchase ignores calls during that time.
    /// </summary>
    private bool canLeaveStore = true;
    /// <summary>
    /// Credit to grant when the pending purchase completes; it stays 0 until Purchase runs.
    /// </summary>
    private int creditAmount;
    private string[] skus;
    /// <summary>
    /// Builds the store product ID from a bundle number: 3 gives points3 on Google and coins3 on
    /// Amazon.
    /// </summary>
    public string getProductIDForCoinBundleNumber(int coinBundleNumber) {
        if (Constants.googleNotAmazon) {
            return "points" + coinBundleNumber;
        }
        else {
            return "coins" + coinBundleNumber;
        }
    }
	void Start () {
        //Find all purchase buttons and get the productIdentifiers
        PurchaseGongerPointsButton[] buttons = FindObjectsOfType(typeof(PurchaseGongerPointsButton)) as PurchaseGongerPointsButton[];
        // There is one SKU per button, so buttons with the same bundle number produce duplicate
        // entries.
        skus = new string[buttons.Length];
        for (int i = 0; i < buttons.Length; i++) {
            skus[i] = getProductIDForCoinBundleNumber(buttons[i].productIdentifierEndNumber);
        }
        //Initialize in app billing
        if (Constants.googleNotAmazon) {
            string base64EncodedPublicKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
            // Google setup continues in billingSupportedEvent, which queries the inventory for
            // skus.
            GoogleIAB.init(base64EncodedPublicKey);
        }
        else {
            // Amazon setup continues in itemDataRequestFinishedEvent or
            // itemDataRequestFailedEvent.
            AmazonIAP.initiateItemDataRequest(skus);
        }
	}
	/// <summary>
	/// Called by PurchaseGongerPointsButton with the button's credit and bundle number.
	/// </summary>
	public void Purchase(int credit, int productIdentifierEndNumber) {
		if (!canLeaveStore) {
            return;
        }
        string productIdentifier = getProductIDForCoinBundleNumber(productIdentifierEndNumber);
        Debug.Log("Attempting to buy id "+productIdentifier);
        // This debug path grants credit immediately, with no store call and without setting
        // canLeaveStore.
        if (GlobalDebug.FREE_IN_APP_PURCHASES)
        {
            StoreManager.addCredit(credit);
            EtceteraAndroid.showAlert("Success", "Purchase successful", "Ok");
        }
        else if (canMakePayments)
        {
            // The credit is saved before the store call because the completion events do not carry
            // a credit amount.
            creditAmount = credit;
            if (Constants.googleNotAmazon) {
                Debug.Log("Google purchase initiated");
                GoogleIAB.purchaseProduct(productIdentifier);
            }
            else {
                Debug.Log("Amazon purchase initiated");
                AmazonIAP.initiatePurchaseRequest(productIdentifier);
            }
            // Cleared again by each purchase success, purchase failure and consume handler.
            canLeaveStore = false;
        }
 
	}
	
    /// <summary>
    /// Handlers are added here and removed in OnDisable. Both methods pick the store by the same
    /// flag, so that flag must not change while the object is enabled, or handlers would stay
    /// attached to the static events.
    /// </summary>
    private void OnEnable() {
        if (Constants.googleNotAmazon) {
            GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
            GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
            GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
            GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
            GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
            GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
            GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
            GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
            GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
        }
        else {
            AmazonIAPManager.itemDataRequestFailedEvent += itemDataRequestFailedEvent;
            AmazonIAPManager.itemDataRequestFinishedEvent += itemDataRequestFinishedEvent;
            AmazonIAPManager.purchaseFailedEvent += purchaseFailureEvent;
            AmazonIAPManager.purchaseSuccessfulEvent += purchaseSuccessfulEvent;
            AmazonIAPManager.purchaseUpdatesRequestFailedEvent += purchaseUpdatesRequestFailedEvent;
            AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent += purchaseUpdatesRequestSuccessfulEvent;
            AmazonIAPManager.onSdkAvailableEvent += onSdkAvailableEvent;
            AmazonIAPManager.onGetUserIdResponseEvent += onGetUserIdResponseEvent;
        }
	}
	
	
	private void OnDisable() {
        if (Constants.googleNotAmazon) {
            GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
            GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
            GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
            GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
            GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
            GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
            GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
            GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
            GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
        }
        else {
            AmazonIAPManager.itemDataRequestFailedEvent -= itemDataRequestFailedEvent;
            AmazonIAPManager.itemDataRequestFinishedEvent -= itemDataRequestFinishedEvent;
            AmazonIAPManager.purchaseFailedEvent -= purchaseFailureEvent;
            AmazonIAPManager.purchaseSuccessfulEvent -= purchaseSuccessfulEvent;
            AmazonIAPManager.purchaseUpdatesRequestFailedEvent -= purchaseUpdatesRequestFailedEvent;
            AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent -= purchaseUpdatesRequestSuccessfulEvent;
            AmazonIAPManager.onSdkAvailableEvent -= onSdkAvailableEvent;
            AmazonIAPManager.onGetUserIdResponseEvent -= onGetUserIdResponseEvent;
        }
	}

    #region Google
    private void billingSupportedEvent() {
        Debug.Log("billingSupportedEvent");
        // The query uses the skus array that Start filled.
        GoogleIAB.queryInventory(skus);
    }
    private void billingNotSupportedEvent(string error) {
        Debug.Log("billingNotSupportedEvent: " + error);
        canMakePayments = false;
    }
    private void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> googleSkus) {
        Debug.Log("queryInventorySucceededEvent");
        Prime31.Utils.logObject(purchases);
        Prime31.Utils.logObject(googleSkus);
        canMakePayments = true;

        // Check the existing inventory for anything we own. If we do, we need to consume it.
        if (GlobalDebug.CONSUME_ALL_IN_APP_PURCHASES_ON_STARTUP) {
            List<string> allInAppGooglePurchases = new List<string>();
            foreach (GooglePurchase purchase in purchases) {
                Debug.Log("Consuming: " + purchase.productId);
                allInAppGooglePurchases.Add(purchase.productId);
            }
            // All owned products are consumed in one call. If consume-success events follow, they
            // add creditAmount, which is still 0 unless Purchase has run.
            GoogleIAB.consumeProducts(allInAppGooglePurchases.ToArray());
        }
    }
    private void queryInventoryFailedEvent(string error) {
        Debug.Log("queryInventoryFailedEvent: " + error);
        canMakePayments = false;
    }
    /// <summary>
    /// Only logs; credit waits for purchaseSucceededEvent and the consume that follows it.
    /// </summary>
    private void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature) {
        Debug.Log("purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature);
    }
    private void purchaseSucceededEvent(GooglePurchase purchase) {
        Debug.Log("purchaseSucceededEvent: " + purchase);
        // Credit is added in consumePurchaseSucceededEvent, not here. Consuming the product allows
        // the same bundle to be bought again.
        GoogleIAB.consumeProduct(purchase.productId);
        EtceteraAndroid.showAlert("Success", "Purchase successful", "Ok");
        canLeaveStore = true;
    }
    private void purchaseFailedEvent(string error, int response) {
        Debug.Log("purchaseFailedEvent: " + error);
        EtceteraAndroid.showAlert("Failure", "Purchase failed", "Ok");
        canLeaveStore = true;
    }

    private void consumePurchaseSucceededEvent(GooglePurchase purchase) {
        Debug.Log("consumePurchaseSucceededEvent: " + purchase);
        StoreManager.addCredit(creditAmount);
        canLeaveStore = true;
    }
    /// <summary>
    /// The consume failed, so the lock is released but no credit is added.
    /// </summary>
    private void consumePurchaseFailedEvent(string error) {
        Debug.Log("consumePurchaseFailedEvent: " + error);
        canLeaveStore = true;
    }
    #endregion


    #region Amazon
    private void itemDataRequestFailedEvent() {
		Debug.Log( "itemDataRequestFailedEvent" );
		canMakePayments = false;
	}


	private void itemDataRequestFinishedEvent( List<string> unavailableSkus, List<AmazonItem> availableItems ) {
		Debug.Log( string.Format( "itemDataRequestFinishedEvent. unavailable skus: {0}, avaiable items: {1}", unavailableSkus.Count, availableItems.Count ) );
		// Set to true even if some skus came back unavailable.
		canMakePayments = true;
	}


	private void purchaseFailureEvent( string reason ) {
		Debug.Log( "purchaseFailedEvent: " + reason );
		canLeaveStore = true;
	}


	private void purchaseSuccessfulEvent( AmazonReceipt receipt ) {
		Debug.Log( "purchaseSuccessfulEvent: " + receipt );
		// Amazon grants credit directly when the purchase succeeds; there is no consume step.
		StoreManager.addCredit(creditAmount);
		canLeaveStore = true;
	}


	/// <summary>
	/// The remaining Amazon handlers only log and change no state.
	/// </summary>
	private void purchaseUpdatesRequestFailedEvent() {
		Debug.Log( "purchaseUpdatesRequestFailedEvent" );
	}


	private void purchaseUpdatesRequestSuccessfulEvent( List<string> revokedSkus, List<AmazonReceipt> receipts ) {
		Debug.Log( "purchaseUpdatesRequestSuccessfulEvent. revoked skus: " + revokedSkus.Count  );
		foreach( var receipt in receipts )
			Debug.Log( receipt );
	}


	private void onSdkAvailableEvent( bool isTestMode ) {
		Debug.Log( "onSdkAvailableEvent. isTestMode: " + isTestMode );
	}


	private void onGetUserIdResponseEvent( string userId ) {
		Debug.Log( "onGetUserIdResponseEvent: " + userId );
	}
    #endregion
}
