/*
 * Implements Soomla's IStoreAssets: it is the catalog handed to SoomlaStore.Initialize. It holds
 * two fixed currencies, no goods, currency packs added at runtime through AddCurrencyPack, and the
 * single shared GENERAL_CATEGORY. Each construction reads the persisted version, increments it and
 * saves it, so GetVersion reports a new number every time a model is built.
 */
using System;
using System.Collections.Generic;
using Soomla.Store;
using UnityEngine;
using SeltaDor;
using SeltaDor.Encryption;

public class IAPModel : IStoreAssets
{
	#region VIRTUAL CURRENC' NAMES/DESCRIPTIONS

	public const string CURRENCY_DIAMOND_ID = "currency_diamond";

	public const string CURRENCY_COIN_ID = "currency_coin";

	#endregion

	#region CATALOG VARIABLES - What we're selling

	/// <summary>
	/// Static, so it is shared by all instances and overwritten by each constructor.
	/// </summary>
	public static int Version = 1;

	#region VIRTUAL CURRENCIES - Game Currencies

	/// <summary>
	/// The ids here must match the currency_type strings passed to AddCurrencyPack.
	/// </summary>
	public VirtualCurrency[] CurrencyUnits = new VirtualCurrency[] {
		new VirtualCurrency (
			"Gem",
			string.Empty,
			CURRENCY_DIAMOND_ID
		),
		new VirtualCurrency (
			"Coin",
			string.Empty,
			CURRENCY_COIN_ID
		)
	};

	#endregion

	#region GOODS

	public VirtualGood[] Goods = new VirtualGood[0];

	#endregion

	#region VIRTUAL CURRENCY PACKS - Let players buy game currencies with real money

	private List<VirtualCurrencyPack> _currencyPacks;

	#endregion

	#region VIRTUAL CATEGORIES

	/// <summary>
	/// Holds the same static category object, so ids added later through AddCurrencyPack appear
	/// here.
	/// </summary>
	public VirtualCategory[] Categories = new VirtualCategory[] { GENERAL_CATEGORY };

	#endregion

	#endregion


	public IAPModel ()
	{
		// Example: with 3 stored, Version becomes 4 and 4 is written back. On first run the
		// default 1 becomes 2.
		Version = SecurePlayerPrefs.GetInt ("IAP_MODEL", 1, "SHARED_KEY_PLACEHOLDER");
		Version++;
		SecurePlayerPrefs.SetInt ("IAP_MODEL", Version, "SHARED_KEY_PLACEHOLDER");
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Static and shared by every instance, so product ids accumulate across models. The check in
	/// AddCurrencyPack keeps each id only once.
	/// </summary>
	public static VirtualCategory GENERAL_CATEGORY = new VirtualCategory (
		                                                 "GENERAL", new List<string> (new string[] {  })
	                                                 );

	public void AddCurrencyPack (string name, string desc, string currency_type, string product_id, int quantity,
	                             float price)
	{
		// The product id is also the pack's item id, and the currency id is what the purchase
		// credits.
		VirtualCurrencyPack pack = new VirtualCurrencyPack (
			                           name,
			                           desc,
			                           product_id,
			                           quantity,
			                           currency_type,
			                           new PurchaseWithMarket (product_id, price)
		                           );
		if (_currencyPacks == null) {
			_currencyPacks = new List<VirtualCurrencyPack> ();
		}
		_currencyPacks.Add (pack);
		if (GENERAL_CATEGORY.GoodItemIds.IndexOf (product_id) == -1) {
			GENERAL_CATEGORY.GoodItemIds.Add (product_id);
		}
	}

	//Gets the game version to tell the plugin whether to overwrite user's data with a new version or not		
	public int GetVersion ()
	{
		return Version;
	}

	public VirtualCurrency[] GetCurrencies ()
	{
		return CurrencyUnits;
	}

	public VirtualGood[] GetGoods ()
	{
		return Goods;
	}

	/// <summary>
	/// Returns an array copy, empty when no pack has been added.
	/// </summary>
	public VirtualCurrencyPack[] GetCurrencyPacks ()
	{
		if (_currencyPacks == null) {
			_currencyPacks = new List<VirtualCurrencyPack> ();
		}
		return _currencyPacks.ToArray ();
	}

	public VirtualCategory[] GetCategories ()
	{
		return Categories;
	}
}
