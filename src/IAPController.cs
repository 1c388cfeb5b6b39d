/*
 * On Start, builds an IAPModel catalog with one currency pack per ConfigIAP entry. It then
 * subscribes the store event handlers and initializes SoomlaStore with that catalog, but only if
 * the store is not yet initialized. Otherwise the catalog is built and discarded. The handlers
 * only write debug logs.
 */
using UnityEngine;
using System.Collections.Generic;
using Soomla;
using Soomla.Store;
using System.Security.Cryptography;
using SeltaDor.Encryption;

public class IAPController : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		IAPModel assets = new IAPModel ();
		foreach (KeyValuePair<int, ConfigIAPModel> item in ConfigManager.Instance.ConfigIAP) {
			ConfigIAPModel model = item.Value;
			if (model == null)
				continue;
			// purchase_id serves as both the pack name and the market product id.
			string name = model.purchase_id;
			string desc = model.desc + string.Empty;
			// A positive gold value makes a coin pack of that many coins; otherwise the pack is
			// diamonds with quantity gem. Example: gold 0 and gem 50 give currency_diamond × 50.
			string currency_type = model.gold > 0 ? IAPModel.CURRENCY_COIN_ID : IAPModel.CURRENCY_DIAMOND_ID;
			string product_id = model.purchase_id;
			int quantity = model.gold > 0 ? model.gold : model.gem;
			assets.AddCurrencyPack (name, desc, currency_type, product_id, quantity, (float)model.price);
		}


		// Handlers are attached only on this first-initialization path, so later instances do not
		// add them again.
		if (!SoomlaStore.Initialized) {
			StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;
			StoreEvents.OnMarketPurchase += OnMarketPurchase;
			StoreEvents.OnMarketPurchaseCancelled += OnMarketPurchaseCancelled;
			SoomlaStore.Initialize (assets);
		}
	}

	public void onSoomlaStoreInitialized ()
	{
		SoomlaUtils.LogDebug ("IAPController", "onSoomlaStoreInitialized()!");
	}

	public void OnMarketPurchase (PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra)
	{
		SoomlaUtils.LogDebug ("SOOMLA/UNITY IAP :::: OnMarketPurchase", "--------------OnMarketPurchase -- " + pvi.ItemId);
		SoomlaUtils.LogDebug ("SOOMLA/UNITY:: payload " + payload, "OnMarketPurchase");
		foreach (KeyValuePair<string, string> item in extra) {
			SoomlaUtils.LogDebug ("SOOMLA/UNITY:: " + item.Key + "::::" + item.Value, "OnMarketPurchase");
		}
	}

	public void OnMarketPurchaseCancelled (PurchasableVirtualItem item)
	{
		SoomlaUtils.LogDebug ("SOOMLA IAP :::: OnMarketPurchaseCancelled", "--------------OnMarketPurchaseCancelled -- " + item.Name);
	}
}
