/*
 * Wraps Unity IAP for three consumable products behind a lazily created singleton. Creating the
 * instance registers the products and starts store initialization, and OnInitialized keeps the
 * controller that purchases need. OnPurchaseClicked either starts a real purchase and remembers
 * the caller's callback, or succeeds at once when IAP is off or in the editor. ProcessPurchase
 * then checks the receipt and reports success through that stored callback.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

// 内购总管理
public class CrossIAPManager : IStoreListener
{
	public static string ProductID_Life = "hero.blood";
	public static string ProductID_Torch = "hero.torch";
	public static string ProductID_Reel = "hero.reel";

	private IStoreController controller;
	private IExtensionProvider extensions;
	
	Action<bool> callback;
	
	static CrossIAPManager _instance;
	
	public static CrossIAPManager Ins {
		get {
			if (_instance == null)
			{
				_instance = new CrossIAPManager ();
			}
			return _instance;
		}
	}
	
	
	public CrossIAPManager ()
	{
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		
		builder.AddProduct (ProductID_Life, ProductType.Consumable);
		builder.AddProduct (ProductID_Torch, ProductType.Consumable);
		builder.AddProduct (ProductID_Reel, ProductType.Consumable);
		
		UnityPurchasing.Initialize (this, builder);
	}

	
	public void OnInitialized (IStoreController controller, IExtensionProvider extensions)
	{
		this.controller = controller;
		this.extensions = extensions;
	}
	
	public void OnInitializeFailed (InitializationFailureReason error)
	{
	}
	
	public void OnPurchaseClicked (string productId, Action<bool> cb) {
		if (YUtil.isGameTest) {
			Toast.ShowMsgByKey("Msg.NotAvailable");
			return;
		}
		
		if (YUtil.isIAPON && !YUtil.isEditorRuntime()) {
			TipsLoading.Show(0.3f);
			callback = cb;
			// controller is set only by OnInitialized, so a real purchase requires store
			// initialization to have completed.
			controller.InitiatePurchase (productId);
		} else {
			// With IAP off or in the editor, the purchase is granted immediately without
			// contacting the store.
			if (cb != null) {
				cb(true);
			}
		}
	}
	
	public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs e)
	{
		bool validPurchase = true;
		var validator = new CrossPlatformValidator (null, UnityEngine.Purchasing.Security.AppleTangle.Data (), Application.identifier);
		// Validate throws IAPSecurityException for a receipt that fails the check, and that is the
		// one exception caught here.
		try {
			var result = validator.Validate (e.purchasedProduct.receipt);
			Debug.Log ("Receipt is valid. Contents:");
			foreach (IPurchaseReceipt productReceipt in result) {
				Debug.Log (productReceipt.productID);
				Debug.Log (productReceipt.purchaseDate);
				Debug.Log (productReceipt.transactionID);
			}
		} catch (IAPSecurityException) {
			Debug.Log ("Invalid receipt, not unlocking content");
			validPurchase = false;
		}
		
		if (validPurchase) {
			if (callback != null) {
				callback(true);
				YUtil.isFromIAPSuccess = true;
			}
		} else {
			Toast.ShowMsgByKey("Msg.BuyInvalid");
		}
		
		TipsLoading.Hide();
		// Complete is returned for valid and invalid receipts alike, so the store treats the
		// transaction as finished either way.
		return PurchaseProcessingResult.Complete;
	}
	
	public void OnPurchaseFailed (Product i, PurchaseFailureReason p)
	{
		TipsLoading.Hide();
		Toast.ShowMsgByKey("Msg.BuyFail");
	}
}
