// Stand-in for Prime31's Google Play in-app billing plug-in (GoogleIAB, GoogleIABManager, GooglePurchase,
// GoogleSkuInfo): billing is available, the inventory is empty and every purchase is answered unpaid.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public class GooglePurchase
	{
		public string productId { get; set; }
		public override string ToString() { return "<GooglePurchase> productId: " + productId; }
	}

	public class GoogleSkuInfo
	{
		public string productId { get; set; }
		public override string ToString() { return "<GoogleSkuInfo> productId: " + productId; }
	}

	public static class GoogleIAB
	{
		public static void init(string publicKey) { GoogleIABManager.BillingSupported(); }

		public static void queryInventory(string[] skus) { GoogleIABManager.InventoryQueried(); }

		/// <summary>No payment is ever taken here: the purchase fails (user cancelled, response 1).</summary>
		public static void purchaseProduct(string sku)
		{
			EngineHost.Print("[billing] purchase failed: " + sku);
			GoogleIABManager.PurchaseFailed("User cancelled: " + sku, 1);
		}

		/// <summary>Nothing is ever owned here, so consuming fails.</summary>
		public static void consumeProduct(string sku) { GoogleIABManager.ConsumeFailed("Item not owned: " + sku); }

		public static void consumeProducts(string[] skus) { foreach (string sku in skus) consumeProduct(sku); }
	}

#pragma warning disable CS0067 // events the real plug-in raises (payments, failures) that never fire here
	public static class GoogleIABManager
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		// Answers arrive at the start of the next frame, to the handlers subscribed by then.
		internal static void BillingSupported() { Later.Run(() => { if (billingSupportedEvent != null) billingSupportedEvent(); }); }
		internal static void InventoryQueried()
		{
			Later.Run(() => { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(new List<GooglePurchase>(), new List<GoogleSkuInfo>()); });
		}
		internal static void PurchaseFailed(string error, int response) { Later.Run(() => { if (purchaseFailedEvent != null) purchaseFailedEvent(error, response); }); }
		internal static void ConsumeFailed(string error) { Later.Run(() => { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }); }
	}
}
