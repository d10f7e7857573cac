// Stand-in for OnePF's OpenIABEventManager: the billing events (global namespace MonoBehaviour, static events).
using System;
using OnePF;
using UnityEngine;

public class OpenIABEventManager : MonoBehaviour
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<Inventory> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<Purchase> purchaseSucceededEvent;
	public static event Action<int, string> purchaseFailedEvent;
	public static event Action<Purchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;
	public static event Action restoreSucceededEvent;
	public static event Action<string> restoreFailedEvent;
	public static event Action<string> transactionRestoredEvent;

	/// <summary>
	/// For tests only (nothing in the game or the stand-ins calls it): marks the purchase paid and owned, and raises
	/// purchaseSucceededEvent.
	/// </summary>
	public static void RaisePurchaseSucceeded(Purchase purchase)
	{
		OpenIAB.owned.Add(purchase);
		if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase);
	}

	internal static void RaiseBillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
	internal static void RaiseQueryInventorySucceeded(Inventory inv) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(inv); }
	internal static void RaisePurchaseFailed(int code, string message) { if (purchaseFailedEvent != null) purchaseFailedEvent(code, message); }
	internal static void RaiseConsumePurchaseSucceeded(Purchase p) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(p); }
	internal static void RaiseConsumePurchaseFailed(string error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }
	internal static void RaiseRestoreFailed(string error) { if (restoreFailedEvent != null) restoreFailedEvent(error); }
}
