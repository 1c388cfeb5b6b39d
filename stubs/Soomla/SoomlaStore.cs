// Stand-in for the Soomla Store SDK (billing): the catalog handed to Initialize; a purchase is cancelled unless a test set StandInPays, then it is paid with a fresh receipt.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace Soomla
{
    public static class SoomlaUtils
    {
        public static void LogDebug(string tag, string message)
        {
            UnityEngine.Debug.Log(tag + " " + message);
        }
    }
}

namespace Soomla.Store
{
    public interface IStoreAssets
    {
        VirtualGood[] GetGoods();
        VirtualCurrencyPack[] GetCurrencyPacks();
    }

    public abstract class PurchaseType
    {
    }

    public class PurchaseWithMarket : PurchaseType
    {
        public string ProductId;
        public double Price;

        public PurchaseWithMarket(string productId, double price)
        {
            ProductId = productId;
            Price = price;
        }
    }

    public class VirtualCurrency
    {
        public string Name;
        public string Description;
        public string ItemId;

        public VirtualCurrency(string name, string description, string itemId)
        {
            Name = name;
            Description = description;
            ItemId = itemId;
        }
    }

    public abstract class PurchasableVirtualItem
    {
        public string Name;
        public string Description;
        public string ItemId;
        public PurchaseType PurchaseType;

        protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
        {
            Name = name;
            Description = description;
            ItemId = itemId;
            PurchaseType = purchaseType;
        }
    }

    public abstract class VirtualGood : PurchasableVirtualItem
    {
        protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
        }
    }

    public class VirtualCurrencyPack : PurchasableVirtualItem
    {
        /// <summary>
        /// Unlike Soomla, whose currency pack keeps the currency amount and the currency item id,
        /// this stub drops both arguments.
        /// </summary>
        public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
        }
    }

    public class VirtualCategory
    {
        public string Name;
        public List<string> GoodItemIds;

        public VirtualCategory(string name, List<string> goodItemIds)
        {
            Name = name;
            GoodItemIds = goodItemIds;
        }
    }

    public static class StoreEvents
    {
        public static Action OnSoomlaStoreInitialized = delegate { };
        public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase = delegate { };
        public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled = delegate { };
        public static Action<int> OnUnexpectedStoreError = delegate { };
    }

    public static class SoomlaStore
    {
        /// <summary>
        /// Test-only: a test's own call sets it so that purchases are paid. Nothing in the game or
        /// the start sets it, so the store answers unpaid (the purchase is cancelled).
        /// </summary>
        public static bool StandInPays;

        static IStoreAssets assets;

        public static bool Initialized { get; private set; }

        public static void Initialize(IStoreAssets storeAssets)
        {
            assets = storeAssets;
            Initialized = true;
            StoreEvents.OnSoomlaStoreInitialized();
        }

        /// <summary>
        /// The purchase and cancel events fire before this call returns, while Soomla raises them
        /// later, when the platform store answers. The signature is a base64 SHA-256 hash of
        /// originalJson, not a signature made with a store key.
        /// </summary>
        public static void BuyMarketItem(string productId, string payload)
        {
            PurchasableVirtualItem item = FindByProductId(productId);
            if (item == null)
            {
                SoomlaUtils.LogDebug("SOOMLA SoomlaStore", "No item with product id " + productId);
                return;
            }
            if (!StandInPays)
            {
                StoreEvents.OnMarketPurchaseCancelled(item);
                return;
            }
            string token = Guid.NewGuid().ToString("N");
            string originalJson = JsonConvert.SerializeObject(new Dictionary<string, string>
            {
                { "productId", productId },
                { "purchaseToken", token }
            });
            GameServer.StoreReceipts.Issue(token);
            Dictionary<string, string> extra = new Dictionary<string, string>
            {
                { "originalJson", originalJson },
                { "signature", Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(originalJson))) }
            };
            StoreEvents.OnMarketPurchase(item, payload, extra);
        }

        static PurchasableVirtualItem FindByProductId(string productId)
        {
            if (assets == null)
            {
                return null;
            }
            List<PurchasableVirtualItem> items = new List<PurchasableVirtualItem>(assets.GetCurrencyPacks());
            items.AddRange(assets.GetGoods());
            foreach (PurchasableVirtualItem item in items)
            {
                PurchaseWithMarket market = item.PurchaseType as PurchaseWithMarket;
                if (market != null && market.ProductId == productId)
                {
                    return item;
                }
            }
            return null;
        }
    }
}
