/*
 * Tests the gift dialog. It covers a gift that becomes claimable once its link is opened, the
 * Facebook-linked gifts, an ad that grants a free gacha roll with a cooldown, and rolls for
 * invited friends. Row finds a gift entry by type, including inactive ones. GachaAsked checks that
 * the shop opened on its gacha tab. Claims are checked on screen text and balances, and again
 * after reloading MainScene.
 */
using System;
using System.IO;
using System.Linq;
using SeltaDor.RestfulClient.Game;
using UnityEngine;
using Xunit;

public class GiftTests
{
    static GiftComp Row(GiftType type)
    {
        UIGift gift = UIController.instance.uiHolder.Find("UIGift").GetComponent<UIGift>();
        // Single throws unless exactly one row of the type exists. Passing true includes inactive
        // rows, so hidden gifts can be asserted hidden.
        return gift.grid.GetComponentsInChildren<GiftComp>(true).Single(g => g.type == type);
    }

    /// <summary>The free rolls opened the shop on its gacha tab.</summary>
    static bool GachaAsked()
    {
        GameObject shop = UIController.instance.curDlg;
        // A gacha button that is not interactable is taken to mean the gacha tab is the one shown.
        return shop != null && shop.name == "UIShop" && !shop.GetComponent<UIShop>().gachaBtn.interactable;
    }

    [Fact]
    public void AGiftIsTakenOnceAfterItsLinkIsOpened()
    {
        Play.StartAtMenu();
        // With NOT_IN_REVIEW set false, the RateApp row stays hidden, as checked below.
        GameConst.NOT_IN_REVIEW = false;
        string gifts = Play.Do("click Gift", "wait 1", "screen");
        Assert.Contains("Follow us on Twitter.", gifts);
        // The Take button stays hidden until the action has been done.
        Assert.False(Row(GiftType.FollowTwitter).btnTake.activeSelf);
        Assert.False(Row(GiftType.RateApp).gameObject.activeSelf);

        Play.Do("click Action", "wait 0.5");
        // Application.OpenedUrls records opened links, and one of them must start with the address
        // in the assert.
        Assert.Contains(Application.OpenedUrls, u => u.StartsWith("https://twitter.com/"));
        Assert.True(Row(GiftType.FollowTwitter).btnTake.activeSelf);
        int stars = PlayerControl.instance.Coin;
        Assert.Contains("Gift claimed! You got 1000 stars", Play.Do("click Take", "wait 0.5", "screen"));
        Assert.Equal(stars + 1000, (int)PlayerControl.instance.Coin);
        GiftComp twitter = Row(GiftType.FollowTwitter);
        Assert.True(twitter.check.activeSelf);
        // A claimed row shows only its check mark.
        Assert.False(twitter.btnTake.activeSelf || twitter.btnAction.activeSelf);

        // After a reload the gift is still claimed and is not paid again.
        Host.Start("MainScene");
        Play.Do("wait 2", "click Gift", "wait 1");
        Assert.True(Row(GiftType.FollowTwitter).check.activeSelf);
        Assert.False(Row(GiftType.FollowTwitter).btnTake.activeSelf);
        Assert.Equal(stars + 1000, (int)PlayerControl.instance.Coin);
    }

    [Fact]
    public void LoggedInTheFacebookGiftsAreTakenAndUploaded()
    {
        Play.StartAtMenu();
        Play.Do("click Gift", "wait 1");
        // While logged out, neither Facebook gift can be taken.
        Assert.False(Row(GiftType.FacebookLogin).btnTake.activeSelf);
        Assert.False(Row(GiftType.FanpageLike).btnTake.activeSelf);

        // Logged out, the invite starts the login; the menu comes back signed in.
        Play.Do("click Invite", "wait 2");
        Assert.True(FB.IsLoggedIn);
        Play.Do("click Gift", "wait 1");
        Assert.True(Row(GiftType.FanpageLike).btnTake.activeSelf);
        // With both rows claimable, the first Take claims the fanpage gift. The second Take claims
        // the login gift, which pays 10 gems and then hides its row.
        Play.Do("click Take", "wait 0.5");
        Assert.True(Row(GiftType.FanpageLike).check.activeSelf);
        int gems = SGStorage.Gem;
        Assert.Contains("Gift claimed! You got 10 gems", Play.Do("click Take", "wait 0.5", "screen"));
        Assert.Equal(gems + 10, (int)SGStorage.Gem);
        Assert.False(Row(GiftType.FacebookLogin).gameObject.activeSelf);
        // Waits until loading has ended and no unsaved change is pending.
        Assert.True(Play.Until(() => !UIController.IsLoading && !SGStorage.CHANGED));

        // The local data is deleted and downloaded again, so the gems and the gift flag checked
        // next come from the server.
        SGStorage.DeleteGameData();
        ResponseGetGameData got = null;
        MiteNixModule.DownloadGameData(r => got = r);
        Assert.True(Play.Until(() => got != null));
        Assert.Equal(gems + 10, (int)SGStorage.Gem);
        Assert.Equal(1, SGStorage.giftData["FacebookLogin_key"]);
    }

    [Fact]
    public void AFinishedAdGrantsAFreeRollUntilTheCooldown()
    {
        Play.StartAtMenu();
        Assert.Contains("GiftBadge: !", Play.Do("screen"));
        // The finished ad grants one free roll and opens the shop's gacha tab.
        Play.Do("click Gift", "wait 1", "click Ad", "wait 0.5");
        Assert.True(GameController.instance.isFreeGacha);
        Assert.Equal(1, GameController.instance.numOfFreeGacha);
        Assert.True(GachaAsked());

        // An ad watched just now: the cooldown has not passed.
        PlayerPrefs.SetInt("TIME_CHECK_ADS", GameController.instance.MinuteSince1970());
        PlayerPrefs.Save();
        Host.Start("MainScene");
        // After the reload the badge is gone, the ad button is hidden and the cooldown notice is
        // shown.
        Assert.DoesNotContain("GiftBadge", Play.Do("wait 2", "screen"));
        Play.Do("click Gift", "wait 1");
        UIGift gift = UIController.instance.uiHolder.Find("UIGift").GetComponent<UIGift>();
        Assert.False(gift.advBtn.activeSelf);
        Assert.True(gift.advNotice.activeSelf);
    }

    [Fact]
    public void EachFriendInvitedForTheFirstTimeGrantsARoll()
    {
        Play.StartAtMenu();
        SNSController.LoginFacebook();
        Play.Do("wait 2");
        try
        {
            // Two invitees give two free rolls.
            Environment.SetEnvironmentVariable("GAME_FB_INVITEES", "friend1,friend2");
            Play.Do("click Gift", "wait 1", "click Invite", "wait 0.5");
            Assert.True(GameController.instance.isFreeGacha);
            Assert.Equal(2, GameController.instance.numOfFreeGacha);
            Assert.True(GachaAsked());

            // friend3 is the only name not invited before, so a single roll is granted.
            Environment.SetEnvironmentVariable("GAME_FB_INVITEES", "friend2,friend3,friend1");
            Play.Do("click Invite", "wait 0.5");
            Assert.Equal(1, GameController.instance.numOfFreeGacha);
        }
        finally
        {
            // Clearing the variable keeps it from reaching later tests.
            Environment.SetEnvironmentVariable("GAME_FB_INVITEES", null);
        }
    }
}
