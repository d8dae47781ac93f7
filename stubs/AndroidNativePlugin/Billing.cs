// Stand-in for the Android Native Plugin's Google Play billing (AndroidInAppPurchaseManager): a stand-in store. It connects
// and lists the products that were added (price computed from the SKU); a purchase answers PurchaseAnswer, which is
// "user cancelled" (unpaid) unless a test sets another answer, so nothing is ever owned.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class BillingResponseCodes {
	public const int BILLING_RESPONSE_RESULT_OK = 0;
	public const int BILLING_RESPONSE_RESULT_USER_CANCELED = 1;
	public const int BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE = 3;
	public const int BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE = 4;
	public const int BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED = 7;
	public const int BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED = 8;
}

public class GoogleProductTemplate {
	public string SKU;
	public string Title;
	public float Price;
	public string PriceCurrencyCode;
}

public class GooglePurchaseTemplate {
	public string SKU;
	public string orderId;
}

public class BillingResult {
	public int response;
	public string message;
	public GooglePurchaseTemplate purchase;

	public bool isSuccess { get { return response == BillingResponseCodes.BILLING_RESPONSE_RESULT_OK; } }
	public bool isFailure { get { return !isSuccess; } }

	public BillingResult(int response, GooglePurchaseTemplate purchase = null) {
		this.response = response;
		this.purchase = purchase;
		switch (response) {
			case BillingResponseCodes.BILLING_RESPONSE_RESULT_OK: message = "OK"; break;
			case BillingResponseCodes.BILLING_RESPONSE_RESULT_USER_CANCELED: message = "User cancelled"; break;
			case BillingResponseCodes.BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE: message = "Billing unavailable"; break;
			case BillingResponseCodes.BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE: message = "Item unavailable"; break;
			case BillingResponseCodes.BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED: message = "Item already owned"; break;
			case BillingResponseCodes.BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED: message = "Item not owned"; break;
			default: message = "Response " + response; break;
		}
	}
}

public class AndroidInventory {
	public List<GoogleProductTemplate> Products = new List<GoogleProductTemplate>();
	public List<GooglePurchaseTemplate> Purchases = new List<GooglePurchaseTemplate>();

	public bool IsProductPurchased(string sku) {
		return Purchases.Any(p => p.SKU == sku);
	}
}

public class AndroidInAppPurchaseManager {
	// what the store answers to a purchase; only a test changes it
	public static int PurchaseAnswer = BillingResponseCodes.BILLING_RESPONSE_RESULT_USER_CANCELED;

	static AndroidInAppPurchaseManager instance;
	public static event Action<BillingResult> ActionBillingSetupFinished;
	public static event Action<BillingResult> ActionProductPurchased;
	public static event Action<BillingResult> ActionProductConsumed;

	List<string> addedSKUs = new List<string>();
	bool connected;
	int orders;

	public AndroidInventory Inventory { get; private set; }

	AndroidInAppPurchaseManager() {
		Inventory = new AndroidInventory();
	}

	static AndroidInAppPurchaseManager() {
		Engine.Resetting += () => {
			instance = null;
			ActionBillingSetupFinished = null;
			ActionProductPurchased = null;
			ActionProductConsumed = null;
			PurchaseAnswer = BillingResponseCodes.BILLING_RESPONSE_RESULT_USER_CANCELED;
		};
	}

	public static AndroidInAppPurchaseManager Instance {
		get {
			if (instance == null) instance = new AndroidInAppPurchaseManager();
			return instance;
		}
	}

	public static AndroidInAppPurchaseManager Client { get { return Instance; } }

	public void AddProduct(string sku) {
		if (!addedSKUs.Contains(sku)) addedSKUs.Add(sku);
	}

	// the store's price points; a SKU's tier is its last character: ...a 0.99, ...b 1.99, ...c 4.99, ...d and later 9.99; digits the same way
	static readonly float[] PricePoints = { 0.99f, 1.99f, 4.99f, 9.99f };

	static float PriceOf(string sku) {
		char c = sku.Length > 0 ? char.ToLowerInvariant(sku[sku.Length - 1]) : 'a';
		int tier = c >= 'a' && c <= 'z' ? c - 'a' : (char.IsDigit(c) ? c - '0' : 0);
		return PricePoints[Math.Min(tier, PricePoints.Length - 1)];
	}

	/// <summary>
	/// Connect succeeds at once and lists only the SKUs passed to AddProduct, each titled by its
	/// part after the last dot and priced in USD. Google Play instead returns the title, price and
	/// local currency set for each product in the store.
	/// </summary>
	public void Connect() {
		connected = true;
		Inventory.Products = addedSKUs.Select(sku => new GoogleProductTemplate {
			SKU = sku,
			Title = sku.Substring(sku.LastIndexOf('.') + 1),
			Price = PriceOf(sku),
			PriceCurrencyCode = "USD"
		}).ToList();
		if (ActionBillingSetupFinished != null) ActionBillingSetupFinished(new BillingResult(BillingResponseCodes.BILLING_RESPONSE_RESULT_OK));
	}

	/// <summary>
	/// The answer comes within this call, with no payment screen and no purchase token or
	/// signature, unlike Google Play, which shows its purchase dialog.
	/// </summary>
	public void Purchase(string sku) {
		GoogleProductTemplate product = Inventory.Products.FirstOrDefault(p => p.SKU == sku);
		BillingResult result;
		if (!connected) {
			result = new BillingResult(BillingResponseCodes.BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE);
		} else if (product == null) {
			result = new BillingResult(BillingResponseCodes.BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE);
		} else if (Inventory.IsProductPurchased(sku)) {
			result = new BillingResult(BillingResponseCodes.BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED);
		} else {
			result = new BillingResult(PurchaseAnswer);
			if (result.isSuccess) {
				orders++;
				result.purchase = new GooglePurchaseTemplate { SKU = sku, orderId = "GPA." + orders.ToString("D4") };
				Inventory.Purchases.Add(result.purchase);
			}
			Engine.Print("Google Play shows the purchase of " + product.Title + " (" + product.PriceCurrencyCode + " " + product.Price + "): " + result.message);
		}
		if (ActionProductPurchased != null) ActionProductPurchased(result);
	}

	/// <summary>
	/// Consuming only drops the purchase from the local inventory, which lets the same SKU be
	/// bought again; nothing reaches Google Play.
	/// </summary>
	public void Consume(string sku) {
		GooglePurchaseTemplate owned = Inventory.Purchases.FirstOrDefault(p => p.SKU == sku);
		BillingResult result;
		if (owned == null) {
			result = new BillingResult(BillingResponseCodes.BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED);
		} else {
			Inventory.Purchases.Remove(owned);
			result = new BillingResult(BillingResponseCodes.BILLING_RESPONSE_RESULT_OK, owned);
		}
		if (ActionProductConsumed != null) ActionProductConsumed(result);
	}
}
