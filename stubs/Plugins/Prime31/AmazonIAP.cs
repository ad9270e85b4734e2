// Stand-in for Prime31's Amazon in-app purchasing plug-in (AmazonIAP, AmazonIAPManager, AmazonItem, AmazonReceipt):
// the SDK is available, no items are offered and every purchase is answered unpaid.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public class AmazonItem
	{
		public string sku { get; set; }
		public override string ToString() { return "<AmazonItem> sku: " + sku; }
	}

	public class AmazonReceipt
	{
		public string sku { get; set; }
		public override string ToString() { return "<AmazonReceipt> sku: " + sku; }
	}

	public static class AmazonIAP
	{
		public static void initiateItemDataRequest(string[] skus) { AmazonIAPManager.ItemDataAnswered(); }

		/// <summary>No payment is ever taken here: the purchase fails.</summary>
		public static void initiatePurchaseRequest(string sku)
		{
			EngineHost.Print("[billing] purchase failed: " + sku);
			AmazonIAPManager.PurchaseFailed("FAILED: " + sku);
		}
	}

#pragma warning disable CS0067 // events the real plug-in raises (payments, failures) that never fire here
	public static class AmazonIAPManager
	{
		public static event Action itemDataRequestFailedEvent;
		public static event Action<List<string>, List<AmazonItem>> itemDataRequestFinishedEvent;
		public static event Action<string> purchaseFailedEvent;
		public static event Action<AmazonReceipt> purchaseSuccessfulEvent;
		public static event Action purchaseUpdatesRequestFailedEvent;
		public static event Action<List<string>, List<AmazonReceipt>> purchaseUpdatesRequestSuccessfulEvent;
		public static event Action<bool> onSdkAvailableEvent;
		public static event Action<string> onGetUserIdResponseEvent;

		// Answers arrive at the start of the next frame, to the handlers subscribed by then.
		internal static void ItemDataAnswered()
		{
			Later.Run(() =>
			{
				if (onSdkAvailableEvent != null) onSdkAvailableEvent(false);
				if (itemDataRequestFinishedEvent != null) itemDataRequestFinishedEvent(new List<string>(), new List<AmazonItem>());
			});
		}
		internal static void PurchaseFailed(string reason) { Later.Run(() => { if (purchaseFailedEvent != null) purchaseFailedEvent(reason); }); }
	}
}
