/*
 * Tests the shop's gems tab: the listed packs, an unpaid purchase, paid gem and starter packs, a
 * receipt the server rejects, and a store error. BuyPaid clicks a row's buy button with
 * SoomlaStore.StandInPays set, runs a check before the grant, waits for the success message, and
 * always resets the flag. Row finds a shop row by title. Balances start at 10 gems and 1500 stars.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Soomla.Store;
using UnityEngine;
using Xunit;

public class IAPTests
{
    static IAPPanelComp Row(string title)
    {
        // FirstOrDefault gives null when no row has the title, which the starter-pack test relies
        // on once the pack is bought.
        return UnityEngine.Object.FindObjectsOfType<IAPPanelComp>().FirstOrDefault(r => r.lblTitle.text == title);
    }

    static string OpenGems()
    {
        Play.StartAtMenu();
        return Play.Do("click Shop", "wait 0.5", "click GemsTab", "wait 0.2", "screen");
    }

    /// <summary>Buys the row's pack with the store stand-in paying; checks before the server's answer, then waits for the grant.</summary>
    static void BuyPaid(string title, Action beforeGrant)
    {
        SoomlaStore.StandInPays = true;
        try
        {
            Row(title).GetComponentInChildren<UnityEngine.UI.Button>().onClick.Invoke();
            beforeGrant();
            Assert.True(Play.Until(() => Play.Do("screen").Contains("Purchase successful!")));
        }
        finally
        {
            SoomlaStore.StandInPays = false;
        }
    }

    [Fact]
    public void ThePacksAreListedAndAnUnpaidPurchaseGrantsNothing()
    {
        Play.StartAtMenu();
        bool loaderShown = false;
        // The handler records whether the loader was up at the moment the purchase was cancelled.
        StoreEvents.OnMarketPurchaseCancelled += item => loaderShown = UIController.IsLoading;
        string list = Play.Do("click Shop", "wait 0.5", "click GemsTab", "wait 0.2", "screen");
        Assert.Contains("Title: Starter Pack\nPrice: 1.99$\n[Buy]\nStars: 5000\nGems: 50\nTrail: Trail", list);
        Assert.Contains("Title: Bag of Gems\nAmount: 120\nPrice: 4.99$", list);
        Assert.Contains("Title: Chest of Stars\nAmount: 30000\nPrice: 9.99$", list);

        string after = Play.Do("click Buy", "wait 0.5", "screen");
        Assert.True(loaderShown);
        Assert.False(UIController.IsLoading);
        Assert.Contains("Title: Chest of Gems", after);
        // The unpaid purchase grants nothing, so both balances are unchanged.
        Assert.Equal(10, (int)SGStorage.Gem);
        Assert.Equal(1500, (int)SGStorage.Gold);
    }

    [Fact]
    public void APaidGemPackIsGrantedAfterTheServersCheckAndKept()
    {
        OpenGems();
        // Gems must still be 10 when the click returns, so the grant waits for the server's
        // answer.
        BuyPaid("Bag of Gems", () => Assert.Equal(10, (int)SGStorage.Gem));
        Assert.Contains("Message: Purchase successful! | Bag of Gems. | You received 120 gems", Play.Do("screen"));
        // 10 + 120 = 130, and the total is still 130 after the reload.
        Assert.Equal(130, (int)SGStorage.Gem);

        Host.Start("MainScene");
        Play.Do("wait 1");
        Assert.Equal(130, (int)SGStorage.Gem);
    }

    [Fact]
    public void TheStarterPackIsGrantedOnce()
    {
        OpenGems();
        BuyPaid("Starter Pack", () => { });
        // 1500 + 5000 = 6500 stars and 10 + 50 = 60 gems; the Rainbow trail is owned.
        Assert.Equal(6500, (int)SGStorage.Gold);
        Assert.Equal(60, (int)SGStorage.Gem);
        Assert.Equal(1, SGStorage.Trails["Rainbow"]);
        Assert.True(SGStorage.IsStarterPackPurchased);
        // Once bought, the row is gone and stays gone after a reload.
        Assert.Null(Row("Starter Pack"));

        Host.Start("MainScene");
        Assert.DoesNotContain("Starter Pack", Play.Do("wait 1", "click Shop", "wait 0.5", "click GemsTab", "wait 0.2", "screen"));
    }

    [Fact]
    public void AReceiptTheServerRejectsGrantsNothing()
    {
        OpenGems();
        var pack = new VirtualCurrencyPack("gem2", "226", "com.example.runnergame.gem2", 120, IAPModel.CURRENCY_DIAMOND_ID,
            new PurchaseWithMarket("com.example.runnergame.gem2", 4.99));
        // Raises the purchase event directly with a purchase token the server does not recognise,
        // bypassing the store.
        StoreEvents.OnMarketPurchase(pack, "", new Dictionary<string, string>
        {
            { "originalJson", "{\"purchaseToken\":\"made-up\"}" }, { "signature", "" }
        });
        Assert.True(Play.Until(() => Play.Do("screen").Contains("Invalid purchase")));
        // The rejected receipt leaves the gems at 10.
        Assert.Equal(10, (int)SGStorage.Gem);
    }

    [Fact]
    public void AStoreErrorShowsItsCode()
    {
        OpenGems();
        StoreEvents.OnUnexpectedStoreError(7);
        string shown = Play.Do("wait 0.5", "screen");
        // The error code is shown in the message, and the shop stays open.
        Assert.Contains("Purchase fail error code 7", shown);
        Assert.Contains("Title: Starter Pack", shown);
    }
}
