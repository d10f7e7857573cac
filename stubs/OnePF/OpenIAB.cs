// Stand-in for OnePF's OpenIAB: billing that answers unpaid. Each call raises its OpenIABEventManager event at once.
using System.Collections.Generic;

namespace OnePF
{
	public static class OpenIAB
	{
		/// <summary>Error code given with every failed purchase.</summary>
		public const int BILLING_UNAVAILABLE = 6;

		static readonly Dictionary<string, Dictionary<string, string>> skuMap = new Dictionary<string, Dictionary<string, string>>();
		/// <summary>Purchases owned and not yet consumed; only OpenIABEventManager.RaisePurchaseSucceeded adds one.</summary>
		internal static readonly List<Purchase> owned = new List<Purchase>();

		/// <summary>The (stand-in) billing service answers, so billingSupportedEvent is raised.</summary>
		public static void init(Options opts)
		{
			OpenIABEventManager.RaiseBillingSupported();
		}

		public static void mapSku(string sku, string storeName, string storeSku)
		{
			if (!skuMap.ContainsKey(storeName)) skuMap[storeName] = new Dictionary<string, string>();
			skuMap[storeName][sku] = storeSku;
		}

		/// <summary>Nothing is ever paid: raises purchaseFailedEvent.</summary>
		public static void purchaseProduct(string sku, string developerPayload = "")
		{
			OpenIABEventManager.RaisePurchaseFailed(BILLING_UNAVAILABLE, "billing unavailable: stand-in answers unpaid (" + sku + ")");
		}

		/// <summary>Raises queryInventorySucceededEvent with the owned purchases (none unless a test added one) and no products.</summary>
		public static void queryInventory()
		{
			OpenIABEventManager.RaiseQueryInventorySucceeded(new Inventory(owned, new List<SkuDetails>()));
		}

		/// <summary>Consumes an owned purchase (consumePurchaseSucceededEvent); anything else fails.</summary>
		public static void consumeProduct(Purchase purchase)
		{
			Purchase p = purchase == null ? null : owned.Find(o => o.Sku == purchase.Sku);
			if (p != null)
			{
				owned.Remove(p);
				OpenIABEventManager.RaiseConsumePurchaseSucceeded(purchase);
			}
			else
			{
				OpenIABEventManager.RaiseConsumePurchaseFailed("consume failed: item not owned");
			}
		}

		public static void restoreTransactions()
		{
			OpenIABEventManager.RaiseRestoreFailed("restore failed: billing unavailable");
		}
	}
}
