using UnityEngine;
using System.Collections.Generic;
using OnePF;
using System;

public class OpenIABHandler : MonoSingleton<OpenIABHandler>
{
	private List<SkuDetails> detailList;

	public bool _isInitialized { get; private set; }

	void OnEnable()
	{
		OpenIABEventManager.billingSupportedEvent += billingSupportedEvent;
		OpenIABEventManager.billingNotSupportedEvent += billingNotSupportedEvent;
		OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		OpenIABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		OpenIABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;
		OpenIABEventManager.purchaseFailedEvent += purchaseFailedEvent;
		OpenIABEventManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		OpenIABEventManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
		OpenIABEventManager.restoreFailedEvent += restoreFailedEvent;
		OpenIABEventManager.restoreSucceededEvent += restoreSucceededEvent;
		OpenIABEventManager.transactionRestoredEvent += transactionRestoredEvent;
	}

	void OnDisable()
	{
		OpenIABEventManager.billingSupportedEvent -= billingSupportedEvent;
		OpenIABEventManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		OpenIABEventManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		OpenIABEventManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		OpenIABEventManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		OpenIABEventManager.purchaseFailedEvent -= purchaseFailedEvent;
		OpenIABEventManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		OpenIABEventManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
		OpenIABEventManager.restoreFailedEvent -= restoreFailedEvent;
		OpenIABEventManager.restoreSucceededEvent -= restoreSucceededEvent;
		OpenIABEventManager.transactionRestoredEvent -= transactionRestoredEvent;
	}

	// Use this for initialization
	void Start()
	{
		#if !UNITY_EDITOR
		DontDestroyOnLoad(this.gameObject);
		#endif
		string googlePlayStore = OpenIAB_iOS.STORE;
		googlePlayStore = OpenIAB_Android.STORE_GOOGLE;
		OpenIAB.mapSku("pm_giftbag_1", googlePlayStore, "pm_giftbag_1");
		OpenIAB.mapSku("pm_giftbag_2", googlePlayStore, "pm_giftbag_2");
		OpenIAB.mapSku("pm_giftbag_3", googlePlayStore, "pm_giftbag_3");
		OpenIAB.mapSku("pm_giftbag4", googlePlayStore, "pm_giftbag4");
		OpenIAB.mapSku("pm_diamond_item1", googlePlayStore, "pm_diamond_item1");
		OpenIAB.mapSku("pm_diamond_item2", googlePlayStore, "pm_diamond_item2");
		OpenIAB.mapSku("pm_diamond_item3", googlePlayStore, "pm_diamond_item3");
		initOpenIAB();
	}

	void initOpenIAB() {
		string key = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

		Options options = new Options();
		options.checkInventoryTimeoutMs = 20000;
		options.discoveryTimeoutMs = 10000;
		options.checkInventory = false;
		options.verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
		options.prefferedStoreNames = new string[] {OpenIAB_Android.STORE_GOOGLE};
		options.availableStoreNames = new string[] {OpenIAB_Android.STORE_GOOGLE};
		options.storeKeys = new Dictionary<string, string> {{OpenIAB_Android.STORE_GOOGLE, key}};
		options.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;

		OpenIAB.init(options);
	}

	public void PurchaseProduct(string SKU)
	{
		Debug.Log("SKU = " + SKU);
		if (_isInitialized)
		{
			OpenIAB.purchaseProduct(SKU, string.Empty);
		}
		else
		{
			initOpenIAB();
		}
	}

	public void RestorePurchase()
	{
		if (_isInitialized)
		{
			OpenIAB.restoreTransactions();
		}
		else 
		{
			initOpenIAB();
		}
	}

	void billingSupportedEvent() {
		_isInitialized = true;
		Debug.Log("billingSupportedEvent");
	}

	public void QueryInventory()
	{
		OpenIAB.queryInventory();
	}

	public List<SkuDetails> GetDetails()
	{
		return detailList;
	}

	private void EndSuccess(List<SkuDetails> list)
	{
		Debug.Log("Buying Success");
		list = detailList;
	}

	void billingNotSupportedEvent(string error) {
		Debug.Log("billingNotSupportedEvent: " + error);
	}

	void queryInventorySucceededEvent(Inventory inventory) {

		Debug.Log("queryInventorySucceededEvent: " + inventory);
		if(inventory != null)
		{
			Debug.Log("queryInventorySucceededEvent: " + inventory.ToString());

			List<Purchase> purch = inventory.GetAllPurchases();
			for(int j = 0; j < purch.Count; j++)
			{
				OpenIAB.consumeProduct(purch[j]);
				Debug.Log("*********="+purch[j]);
			}

			detailList = inventory.GetAllAvailableSkus();
			if(Panel_Mall.Instance != null)
				Panel_Mall.Instance.QuerySuccess(detailList);
			
		}
	}

	void queryInventoryFailedEvent(string error) {
		Debug.Log("queryInventoryFailedEvent: " + error);
	}

	void purchaseSucceededEvent(Purchase purchase) {
		Debug.Log("purchaseSucceededEvent: " + purchase);

		OpenIAB.consumeProduct(purchase);
		string productId = purchase.Sku;
		Debug.Log("productId: " + productId);
		switch(productId)
		{
		case "pm_giftbag4":
			Panel_Mall.Instance.AddItem(3074);
			break;
		case "pm_giftbag_3":
			Panel_Mall.Instance.AddItem(3075);
			break;
		case "pm_giftbag_2":
			Panel_Mall.Instance.AddItem(3076);
			break;
		case "pm_giftbag_1":
			Panel_Mall.Instance.AddItem(3077);
			break;
		case "pm_diamond_item1":
			Panel_Mall.Instance.AddItem(3078);
			break;
		case "pm_diamond_item2":
			Panel_Mall.Instance.AddItem(3079);
			break;
		case "pm_diamond_item3":
			Panel_Mall.Instance.AddItem(3080);
			break;
		default:
			break;
		}

		Action callback = () => {
			if(Panel_Mall.Instance != null)
				Panel_Mall.Instance.CloseMask();
		};
		DataManager.I.TrySaveGameData(callback);
	}

	void purchaseFailedEvent(int errorCode, string errorMessage) {
		Debug.Log("purchaseFailedEvent: " + errorMessage);
		Debug.Log("errorCode :" + errorCode);
		if(Panel_Mall.Instance != null)
		  Panel_Mall.Instance.FailToBuy(errorMessage);
	}

	void consumePurchaseSucceededEvent(Purchase purchase) {
		Debug.Log("consumePurchaseSucceededEvent: " + purchase);
	}

	void consumePurchaseFailedEvent(string error) {
		Debug.Log("consumePurchaseFailedEvent: " + error);
	}

	void restoreFailedEvent(string error) {
		Debug.Log("restoreFailedEvent: " + error);
	}

	void restoreSucceededEvent() {
		Debug.Log("restoreSucceededEvent");
	}

	void transactionRestoredEvent(string sku) {
		Debug.Log("transactionRestoredEvent: " + sku);
	}
}
