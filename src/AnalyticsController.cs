/*
 * Wraps Unity Analytics calls in static helpers. Each helper builds a fresh dictionary of
 * key/value pairs and sends it as a custom event under a category name such as Purchase, Shop,
 * Gacha, Gameplay or Currency. Callers use them from anywhere without an instance. The only shared
 * state is the IS_BEGIN_GAME flag, which limits the first-dialog event to a single send. Each
 * purchase helper sends two events, a detail event and a funnel step, while in-app purchases go to
 * the transaction API instead of a custom event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;


public class AnalyticsController : MonoBehaviour
{
    void Start()
    {
    }

    /// <summary>
    /// Shared by every caller: it starts true and is cleared by the first AnalyticFirstDialogOpen
    /// call, so only one first-dialog event goes out until some code sets it back to true.
    /// </summary>
    public static bool IS_BEGIN_GAME = true;

    /// <summary>
    /// Uses the same DialogOpen event name as AnalyticDialogOpen but the key FirstDialogOpen, so
    /// the first dialog opened can be told apart from later ones in the data.
    /// </summary>
    public static void AnalyticFirstDialogOpen(string dialogName)
    {
        if (IS_BEGIN_GAME)
        {
            Dictionary<string, object> eventData = new Dictionary<string, object>();
            eventData.Add("FirstDialogOpen", dialogName);
            Analytics.CustomEvent("DialogOpen", eventData);
            // Cleared only after the event is sent, so every later call skips the body and sends
            // nothing.
            IS_BEGIN_GAME = false;
        }
    }

    public static void AnalyticDialogOpen(string dialogName)
    {
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("DialogOpen", dialogName);
        Analytics.CustomEvent("DialogOpen", eventData);
    }


    /// <summary>
    /// Each purchase step sends its detail string to Purchase and a constant 1 to PurchaseFunnel
    /// under a step key (OpenDialog, ClickItem or PurchaseSuccess). The funnel therefore counts
    /// steps without carrying the item or source.
    /// </summary>
    public static void AnalyticsPurchaseShowDialog(string source)
    {
        Dictionary<string, object> dialogPurchaseOpen = new Dictionary<string, object>();
        Dictionary<string, object> funnelOpenDialog = new Dictionary<string, object>();
        funnelOpenDialog.Add("OpenDialog",1);
        dialogPurchaseOpen.Add("Open IAP Dialog", source);
        Analytics.CustomEvent("Purchase", dialogPurchaseOpen);
        Analytics.CustomEvent("PurchaseFunnel", funnelOpenDialog);
    }
    public static void AnalyticsPurchaseItemClick(string itemPkg)
    {
        Dictionary<string, object> dialogClickItem = new Dictionary<string, object>();
        dialogClickItem.Add("Click Item", itemPkg);
        Analytics.CustomEvent("Purchase", dialogClickItem);

        Dictionary<string, object> funelClickItem = new Dictionary<string, object>();
        funelClickItem.Add("ClickItem", 1);
        Analytics.CustomEvent("PurchaseFunnel", funelClickItem);
    }
    public static void AnalyticsPurchaseSuccess(string itemPkg)
    {
        Dictionary<string, object> dialogPurchaseSuccess = new Dictionary<string, object>();
        dialogPurchaseSuccess.Add("Purchase Success", itemPkg);
        Analytics.CustomEvent("Purchase", dialogPurchaseSuccess);

        Dictionary<string, object> funnelPurchaseItemSuccess = new Dictionary<string, object>();
        funnelPurchaseItemSuccess.Add("PurchaseSuccess", 1);
        Analytics.CustomEvent("PurchaseFunnel", funnelPurchaseItemSuccess);
    }
    /// <summary>
    /// The two save-me helpers share the SaveMe key in the Gameplay event and differ only in the
    /// value, ByGem or ByAdvert.
    /// </summary>
    public static void AnalyticsSavemeGem()
    {
        Dictionary<string, object> saveme = new Dictionary<string, object>();
        saveme.Add("SaveMe", "ByGem");
        Analytics.CustomEvent("Gameplay", saveme);
    }

    public static void AnalyticsSavemeAdv()
    {
        Dictionary<string, object> saveme = new Dictionary<string, object>();
        saveme.Add("SaveMe", "ByAdvert");
        Analytics.CustomEvent("Gameplay", saveme);
    }
    public static void AnalyticsCharUnlockGem(string charName)
    {
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("Unlock by gem", charName);
        Analytics.CustomEvent("Shop", eventData);
    }
    public static void AnalyticsCharUnlockCandy(string charName)
    {
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("Unlock by candy", charName);
        Analytics.CustomEvent("Shop", eventData);
    }
    /// <summary>
    /// Character and item upgrades both use the key Upgrade in the Shop event, so the event data
    /// alone does not show which kind was upgraded.
    /// </summary>
    public static void AnalyticsCharUpgrade(string charName)
    {
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("Upgrade", charName);
        Analytics.CustomEvent("Shop", eventData);
    }
    public static void AnalyticsItemUpgrade(string itemName)
    {
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("Upgrade", itemName);
        Analytics.CustomEvent("Shop", eventData);
    }
    public static void AnalyticsTrail(string trailName)
    {
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("Buy trail", trailName);
        Analytics.CustomEvent("Shop", eventData);
    }
    public static void AnalyticsSkin(string skinName)
    {
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("Buy skin", skinName);
        Analytics.CustomEvent("Shop", eventData);
    }

    /// <summary>
    /// Overloaded by argument type. The int version records a spin count under NumOfSpin, while the
    /// string version records usage under UsageOfGacha, the same key the free-spin helper fills
    /// with Free Gacha.
    /// </summary>
    public static void AnalyticsGachaSpin(int numOfSpin)
    {
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("NumOfSpin", numOfSpin);
        Analytics.CustomEvent("Gacha", eventData);
    }

    public static void AnalyticsGachaSpinFree()
    {
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("UsageOfGacha", "Free Gacha");
        Analytics.CustomEvent("Gacha", eventData);
    }

    public static void AnalyticsGachaSpin(string name)
    {
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("UsageOfGacha", name);
        Analytics.CustomEvent("Gacha", eventData);
    }

    /// <summary>
    /// Sends all five run stats together in one Gameplay event; timePlay is passed as a float, so
    /// its fractional seconds are kept.
    /// </summary>
    public static void AnalyticsGameplay(int distance, string charName, int star, int candy, float timePlay)
    {
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("RunDistance", distance);
        eventData.Add("Character", charName);
        eventData.Add("Star", star);
        eventData.Add("Candy", candy);
        eventData.Add("Time Play", timePlay);
        Analytics.CustomEvent("Gameplay", eventData);
    }

    public static void AnalyticsDead(string source)
    {
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("Dead By", source);
        Analytics.CustomEvent("Gameplay", eventData);
    }

    /// <summary>
    /// The key embeds the source, so each source becomes its own parameter name. For example,
    /// source Shop with amount 50 sends key Gem Spend Shop with value 50; the star and earn helpers
    /// follow the same pattern.
    /// </summary>
    public static void AnalyticsGemSpending(string source, int amount)
    {
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("Gem Spend " + source, amount);
        Analytics.CustomEvent("Currency", eventData);
    }

    public static void AnalyticsGemSeeking(string source, int amount)
    {
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("Gem earn " + source, amount);
        Analytics.CustomEvent("Currency", eventData);
    }
    public static void AnalyticsStarSpending(string source, int amount)
    {
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("Star Spend " + source, amount);
        Analytics.CustomEvent("Currency", eventData);
    }

    public static void AnalyticsStarSeeking(string source, int amount)
    {
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("Star earn " + source, amount);
        Analytics.CustomEvent("Currency", eventData);
    }
    /// <summary>
    /// Sends a constant 1 for each completed quest, without identifying which quest it was.
    /// </summary>
    public static void AnalyticsDailyQuest()
    {
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("Quest Complete", 1);
        Analytics.CustomEvent("Gameplay",eventData);
    }

    /// <summary>
    /// Click and play share the Multiplayer key in the Gameplay event, with the values click and
    /// play.
    /// </summary>
    public static void AnalyticsMultiplayClick()
    {
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("Multiplayer", "click");
        Analytics.CustomEvent("Gameplay", eventData);
    }
    public static void AnalyticsMultiplay()
    {
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("Multiplayer", "play");
        Analytics.CustomEvent("Gameplay", eventData);
    }

    /// <summary>
    /// Passes the purchase straight to the Analytics transaction call instead of a custom event,
    /// forwarding receipt and signature unchanged.
    /// </summary>
    public static void AnalyticsIap(string productId, decimal price, string currency,string receipt,string signature)
    {
        Analytics.Transaction(productId, price, currency, receipt, signature);
    }


}
