/*
 * Wraps the Android in-app purchase manager. Awake publishes the instance and subscribes to the
 * manager's setup, purchase and consume events. Each request stores the caller's callback in a
 * field and then starts the store call. When the matching event arrives, its handler logs the
 * result and passes it to the stored callback. Each kind has only one field, so a newer request
 * replaces the older callback. Purchase also sets the callback that the next consume event will
 * use.
 */
using UnityEngine;
using System;

// In-App Purchase through Google Play billing
public class BelviriaServiceBilling : MonoBehaviour {

	public static BelviriaServiceBilling core;

	private Action<BillingResult> connectCallback;
	private Action<BillingResult> purchaseCallback;
	private Action<BillingResult> consumeCallback;

	void Awake()
	{
		core = this;

		AndroidInAppPurchaseManager.ActionBillingSetupFinished += BillingSetupFinished;
		AndroidInAppPurchaseManager.ActionProductPurchased += ProductPurchased;
		AndroidInAppPurchaseManager.ActionProductConsumed += ProductConsumed;
	}

	void OnDestroy()
	{
		// The manager's events are static, so they would keep calling a destroyed instance unless
		// they are removed here.
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= BillingSetupFinished;
		AndroidInAppPurchaseManager.ActionProductPurchased -= ProductPurchased;
		AndroidInAppPurchaseManager.ActionProductConsumed -= ProductConsumed;
	}

	public void AddProduct(string sku)
	{
		AndroidInAppPurchaseManager.Client.AddProduct(sku);
	}

	// connect to the store, the callback gets the result
	public void Activate(Action<BillingResult> callback)
	{
		connectCallback = callback;
		AndroidInAppPurchaseManager.Client.Connect();
	}

	public void Purchase(string sku, Action<BillingResult> purchaseCallback, Action<BillingResult> consumeCallback)
	{
		if(BelviriaGameData.showLogs)
			Debug.Log("Purchase : " + sku);

		this.purchaseCallback = purchaseCallback;
		this.consumeCallback = consumeCallback;
		AndroidInAppPurchaseManager.Client.Purchase(sku);
	}

	public void Consume(string sku, Action<BillingResult> callback)
	{
		if(BelviriaGameData.showLogs)
			Debug.Log("Consume : " + sku);

		consumeCallback = callback;
		AndroidInAppPurchaseManager.Client.Consume(sku);
	}

	private void BillingSetupFinished(BillingResult result)
	{
		if(BelviriaGameData.showLogs)
			Debug.Log("Billing Connected : " + result.isSuccess + " - " + result.message);

		Call(connectCallback, result);
	}

	private void ProductPurchased(BillingResult result)
	{
		if(BelviriaGameData.showLogs)
			Debug.Log("Product Purchased : " + result.isSuccess + " - " + result.message);

		Call(purchaseCallback, result);
	}

	private void ProductConsumed(BillingResult result)
	{
		if(BelviriaGameData.showLogs)
			Debug.Log("Product Consumed : " + result.isSuccess + " - " + result.message);

		Call(consumeCallback, result);
	}

	/// <summary>
	/// A null callback is skipped, so an event with no pending request is only logged.
	/// </summary>
	private void Call(Action<BillingResult> callback, BillingResult result)
	{
		if(callback != null)
		{
			callback(result);
		}
	}
}
