/*
 * Each call forwards to AndroidInAppPurchaseManager, whose static events, subscribed once in
 * Awake, come back to one stored callback per kind. Activate, Purchase and Consume each replace
 * the callback of their kind, so only the latest caller hears an answer. Purchase also sets the
 * consume callback, which a later Consume replaces.
 */
using UnityEngine;

/// <summary>
/// In-app billing over the Android store: products, connection, purchase and consumption.
/// </summary>
public class BelviriaServiceBilling : BelviriaMonoBehaviour
{
	public static BelviriaServiceBilling core;

	System.Action<BillingResult> connectedCallback;
	System.Action<BillingResult> purchasedCallback;
	System.Action<BillingResult> consumedCallback;

	void Awake()
	{
		core = this;
		AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
		AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
		AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
	}

	public void AddProduct(string sku)
	{
		AndroidInAppPurchaseManager.instance.addProduct(sku);
	}

	public void Activate(System.Action<BillingResult> callback)
	{
		connectedCallback = callback;
		AndroidInAppPurchaseManager.instance.loadStore();
	}

	public void Purchase(string sku, System.Action<BillingResult> purchased, System.Action<BillingResult> consumed)
	{
		purchasedCallback = purchased;
		consumedCallback = consumed;
		// Both callbacks are stored before the call, so an answer that arrives at once still finds
		// them.
		AndroidInAppPurchaseManager.instance.purchase(sku);
	}

	public void Consume(string sku, System.Action<BillingResult> consumed)
	{
		consumedCallback = consumed;
		AndroidInAppPurchaseManager.instance.consume(sku);
	}

	void OnBillingConnected(BillingResult result)
	{
		// With no callback stored, the event is dropped.
		if(connectedCallback != null)
		{
			connectedCallback(result);
		}
	}

	void OnProductPurchased(BillingResult result)
	{
		if(purchasedCallback != null)
		{
			purchasedCallback(result);
		}
	}

	void OnProductConsumed(BillingResult result)
	{
		if(consumedCallback != null)
		{
			consumedCallback(result);
		}
	}
}
