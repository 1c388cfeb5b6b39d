//import modules
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Soomla.Profile;
using Soomla.Store;
using Soomla;
using SimpleJSON;
using SeltaDor.RestfulClient;
//eof:import
public class IAPShop : MonoBehaviour
{
    /// <summary>
    /// Maps each config id to its instantiated row, so the row of a bought one-time pack can be
    /// destroyed.
    /// </summary>
    public Dictionary<int, GameObject> cache;

    //EXPORT
    public GameObject iapPrf;
    public Text[] listPriceText;
    public GameObject panel;
    public GameObject listView;//dont remove this

    public Sprite[] icons;

    //EVENT
    static Callback cbPurchase;
    static Callback cbRestore;

    void Start()
    {
        if (cache == null)
            cache = new Dictionary<int, GameObject>();

        // Each row adds 146 to the scroll content height, so three rows grow it by 438 beyond its
        // starting height.
        RectTransform scroll = listView.transform.FindChild("Scroll").AsRectTransform();
        foreach (KeyValuePair<int, ConfigIAPModel> _iap in ConfigManager.Instance.ConfigIAP)
        {
            // Once the starter pack is purchased, one-time packs get no row.
            if (_iap.Value.isAllowOne)
            {
                if (SGStorage.IsStarterPackPurchased)
                    continue;
            }

            var content = Instantiate(iapPrf);
            content.transform.SetParent(scroll);

            var iapPanelComp = content.GetComponent<IAPPanelComp>();
            iapPanelComp.Init(_iap.Key, icons);

            content.transform.localScale = Vector3.one;
            content.transform.localPosition = Vector3.zero;

            float scrollHeight = scroll.GetHeight();
            scrollHeight += 146;
            scroll.SetHeight(scrollHeight);

            cache.Add(_iap.Key, content);


        }
    }

    //events
    void OnEnable()
    {
        // Handlers are attached only while this component is enabled and removed in OnDisable, so
        // a disabled shop does not react to store events. Each enable also resets the view to the
        // gem tab.
        StoreEvents.OnMarketPurchase += OnMarketPurchase;
        StoreEvents.OnMarketPurchaseCancelled += OnMarketPurchaseCancelled;
        StoreEvents.OnUnexpectedStoreError += this.OnUnexpectedErrorInStore;
        OnGemTabClick();
    }

    void OnDisable()
    {
        StoreEvents.OnMarketPurchase -= OnMarketPurchase;
        StoreEvents.OnMarketPurchaseCancelled -= OnMarketPurchaseCancelled;
        StoreEvents.OnUnexpectedStoreError -= this.OnUnexpectedErrorInStore;
    }

    //Event of purchases
    public void OnMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra)
    {
        SoomlaUtils.LogDebug("SOOMLA/UNITY IAP :::: OnMarketPurchase", "--------------OnMarketPurchase -- " + pvi.ItemId);
        SoomlaUtils.LogDebug("SOOMLA/UNITY:: payload " + payload, "OnMarketPurchase");
        foreach (var item in extra)
        {
            SoomlaUtils.LogDebug("SOOMLA/UNITY:: " + item.Key, "OnMarketPurchase");
        }

        //add amount gem or coin into player data
        var config = ConfigIAPModel.GetItemByPurchaseId(pvi.ItemId);
        // A store item id with no matching config is logged and then ignored.
        if (config == null)
            return;

        int gold = config.gold;
        int gem = config.gem;
        bool isGemPurchase = gem > 0;
        decimal cost = config.price;
        // extra must contain "originalJson"; its purchaseToken goes to server validation together
        // with an empty transaction id.
        JSONNode jsonNodeJsonExtra = JSON.Parse(extra["originalJson"]);

        string transactionId = string.Empty;
        string purchaseToken = jsonNodeJsonExtra["purchaseToken"].Value;

        // Rewards are granted only inside this callback and only after a SUCCESS status. The panel
        // and loading state below are restored at once, without waiting for validation.
        MiteNixModule.ValidateIAP(pvi.ItemId, transactionId, purchaseToken,
            rs =>
            {
                if (rs.StatusCode != ResponseStatus.SUCCESS)
                {
                    UIController.instance.ShowMessageDialog(result => true, false, "Invalid purchase");
                    return;
                }

                // A one-time pack sets the purchased flag, grants both gold and gem, applies its
                // trail and destroys its cached row, so it cannot be bought again; Start also
                // skips it on later builds.
                if (config.isAllowOne)
                {
                    SGStorage.IsStarterPackPurchased = true;
                    SGStorage.AddGold(gold);
                    SGStorage.AddGem(gem, "Purchase");
                    //Trail apply for starter pack
                    UITrail.SetTrail(config.trail, false);

                    GameObject obj = null;
                    cache.TryGetValue(config.id, out obj);
                    if (obj)
                    {
                        Destroy(obj);
                    }
                }
                else if (isGemPurchase)
                {
                    SGStorage.AddGem(gem, "Purchase");
                }
                else
                {
                    SGStorage.AddGold(gold);
                }
                SGStorage.Commit();

                // The success dialog and the analytics calls run only inside the BuyOrUpgradeOK
                // callback.
                MiteNixModule.BuyOrUpgradeOK(() =>
                {
                    OnPurchaseSuccess(config);
                    AnalyticsController.AnalyticsIap(pvi.ItemId, cost, "USD", extra["originalJson"], extra["signature"]);
                    AnalyticsController.AnalyticsPurchaseSuccess(config.purchase_id);
                });
            });

        panel.SetActive(true);
        UIController.instance.HideLoading();
      }

    /// <summary>
    /// On a store error, the handler clears the loading state, shows the panel again and reports
    /// the error code in a message dialog.
    /// </summary>
    void OnUnexpectedErrorInStore(int errCode)
    {
        UIController.IsLoading = false;
        panel.SetActive(true);
        UIController.instance.HideLoading();
        UIController.instance.HideDialog("UIMessage");
        UIController.instance.ShowMessageDialog(rs => true, false, "Purchase fail error code " + errCode);
    }

    /// <summary>
    /// A cancelled purchase undoes what OnPurchaseItemClick did: the dialog and loading are hidden
    /// and the panel is shown again.
    /// </summary>
    public void OnMarketPurchaseCancelled(PurchasableVirtualItem item)
    {
        SoomlaUtils.LogDebug("SOOMLA IAP :::: OnMarketPurchaseCancelled", "--------------OnMarketPurchaseCancelled -- " + item.Name);
        UIController.instance.HideDialog("UIMessage");
        UIController.instance.HideLoading();
        panel.SetActive(true);
    }

    //UI EVENT
    public void OnPurchaseItemClick(int id)
    {
        // This hides the panel and shows loading; the purchase, cancel and error handlers above
        // each restore both.
        UIController.instance.ShowLoading();
        ConfigIAPModel _conf = ConfigIAPModel.GetItemById(id);
        var isGemPurchase = _conf.gold > 0;
        AnalyticsController.AnalyticsPurchaseItemClick(_conf.purchase_id);
        var message = string.Empty;
        if (_conf.isAllowOne)
        {
            message = GameController.instance.configStrings[69];
        }
        else
        {
            if (isGemPurchase)
            {
                message = string.Format(GameController.instance.configStrings[69], _conf.gold, _conf.price);
            }
            else
            {
                message = string.Format(GameController.instance.configStrings[70], _conf.gem, _conf.price);
            }
        }

        panel.SetActive(false);
        // Starts the store purchase by purchase_id with an empty payload; the result comes back
        // through the store events subscribed in OnEnable.
        SoomlaStore.BuyMarketItem(_conf.purchase_id, string.Empty);
    }

    public void OnGachaClick()
    {
        UIController.instance.ShowDialog("UIGacha", true);
    }

    public void OnGemTabClick()
    {
        listView.SetActive(true);
    }

    public void OnCoinsTabClick()
    {
        listView.SetActive(false);
    }

    /// <summary>
    /// The message is configStrings[181], a newline and the pack description. Regular packs then
    /// add a period, a newline, configStrings[182], the amount and a unit; a 500-gold pack ends
    /// with "500 " plus configStrings[26].
    /// </summary>
    void OnPurchaseSuccess(ConfigIAPModel config)
    {
        var message = string.Format("{0}\n{1}", GameController.instance.configStrings[181], GameController.instance.configStrings[config.desc]);
        if (!config.isAllowOne)
        {
            message = string.Format("{0}.\n{1}", message, GameController.instance.configStrings[182]);
            if (config.gold > 0)
            {
                message = string.Format("{0} {1} {2}", message, config.gold, GameController.instance.configStrings[26]);
            }
            else
            {
                message = string.Format("{0} {1} {2}", message, config.gem, GameController.instance.configStrings[74]);
            }
        }
        UIController.instance.ShowMessageDialog(isYes => true, false, message);
    
    }
}//eof:IAPShop
