/*
 * Clicks through the menu's shop and character screens, then checks the screen text along with the
 * counters kept in SGStorage and PlayerPrefs. The areas covered are item upgrades and their last
 * level, character unlocks paid in candies or gems, character levels, skins, trails, the candy
 * collection, and what leaving the shop saves. The asserted balances imply an opening 1500 gold
 * and 10 gems; for example, a 1000 purchase leaves 500. Item and Skin find on-screen components by
 * their shown name when a test acts on them directly rather than through a click.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests
{
    /// <summary>
    /// First throws InvalidOperationException when no active MenuItemComp shows that name, because
    /// FindObjectsOfType skips inactive objects.
    /// </summary>
    static MenuItemComp Item(string name)
    {
        return UnityEngine.Object.FindObjectsOfType<MenuItemComp>().First(i => i.nameText.text == name);
    }

    static SkinBtnComp Skin(string name)
    {
        return UnityEngine.Object.FindObjectsOfType<SkinBtnComp>().First(s => s.skinName == name);
    }

    [Fact]
    public void UpgradingAnItemTakesItsPriceAndLengthensItsDuration()
    {
        Play.StartAtMenu();
        string shop = Play.Do("click Shop", "wait 0.5", "screen");
        // Each item lists its name, description, one Fill mark per level, and its price.
        Assert.Contains("[GachaTab]\nHot: HOT\n[GemsTab]\nSale: SALE", shop);
        Assert.Contains("Name: Magnet\nInfo: Pulls in nearby stars for 5s.\nFill: *\n[Upgrade]\nPrice: 500", shop);
        Assert.Contains("Name: Super Speed\nInfo: Dash ahead, invincible, for 4s.\nFill: *\n[Upgrade]\nPrice: 1000", shop);

        // The click upgrades Super Speed. Its 1000 price takes gold from 1500 to 500, its level
        // goes from 1 to 2, its itemData duration from 4 to 5, and its next price becomes 2000.
        string upgraded = Play.Do("click Upgrade", "wait 0.5", "screen");
        Assert.Equal(2, SGStorage.Items["SuperSpeed"]);
        Assert.Equal(500, (int)SGStorage.Gold);
        Assert.Equal(5, PlayerControl.instance.itemData["SuperSpeed"]);
        Assert.Contains("Info: Dash ahead, invincible, for 5s.\nFill: *\nFill: *\n[Upgrade]\nPrice: 2000", upgraded);

        // With 500 gold against a price of 2000 the upgrade is refused, and Yes opens the gems
        // screen without upgrading.
        Assert.Contains("Not enough stars. Buy more?", Play.Do("click Upgrade", "wait 0.5", "screen"));
        Assert.Contains("[GemsBtn]", Play.Do("click Yes", "wait 0.5", "screen"));
        Assert.Equal(2, SGStorage.Items["SuperSpeed"]);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void AnItemAtItsLastLevelShowsMax()
    {
        Play.StartAtMenu();
        // Magnet is set straight to level 5. Then 1500 plus 10000 gold, less the 8000 price,
        // leaves 3500.
        SGStorage.Items["Magnet"] = 5;
        SGStorage.AddGold(10000);
        Play.Do("click Shop", "wait 0.5");
        Assert.Equal("8000", Item("Magnet").priceText.text);
        Item("Magnet").upgradeBtn.onClick.Invoke();

        Assert.Equal(6, SGStorage.Items["Magnet"]);
        Assert.Equal(3500, (int)SGStorage.Gold);
        // Level 6 is the last level: the price reads MAX and the button is disabled.
        Assert.Equal("MAX", Item("Magnet").priceText.text);
        Assert.False(Item("Magnet").upgradeBtn.interactable);
    }

    [Fact]
    public void TheCarouselSelectsAndCandiesUnlock()
    {
        Play.StartAtMenu();
        string laku = Play.Do("click Character", "wait 0.5", "screen");
        Assert.Contains("Name: Laku\nLevel: LV 1/20", laku);

        // Merry's unlock counts Candies[1], 12 held against a need of 10.
        SGStorage.Candies[1] = 12;
        // A drag of -100 moves the carousel one character along; later tests use -200 to reach
        // Teemo and -600 to reach Crin.
        string merry = Play.Do("drag Carousel -100 0", "wait 0.5", "screen");
        Assert.Contains("Name: Merry\nLevel: LV 0/20", merry);
        Assert.Contains("[Unlock]\nLabel: Unlock\nNeed: 12/10", merry);
        // Only showing Merry doesn't select her; CharType stays at Laku's 0 until the unlock.
        Assert.Equal(0, PlayerPrefs.GetInt("CharType"));

        Assert.Contains("Name: Merry\nLevel: LV 1/20", Play.Do("click Unlock", "wait 0.5", "screen"));
        // The unlock spends 10 of the 12 candies, sets level 1, and makes Merry the selected
        // character and the player model.
        Assert.Equal(2, SGStorage.Candies[1]);
        Assert.Equal(1, SGStorage.charactersLevel["Merry"]);
        Assert.Equal((int)CharacterType.Merry, PlayerPrefs.GetInt("CharType"));
        Assert.Equal("Merry", PlayerControl.instance.curModel.name);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void MissingCandiesArePaidInGemsAfterAsking()
    {
        Play.StartAtMenu();
        // Five candies are too few for Teemo, and the gem price asked is 5.
        SGStorage.Candies[2] = 5;
        Play.Do("click Character", "wait 0.5", "drag Carousel -200 0", "wait 0.5");

        Assert.Contains("Not enough candies. Use 5 gems instead?", Play.Do("click Unlock", "wait 0.5", "screen"));
        Assert.Equal(0, SGStorage.charactersLevel["Teemo"]);
        Play.Do("click Yes", "wait 0.5");
        // Only Yes unlocks Teemo. Gems drop from 10 to 5, and the held candies stay at 5.
        Assert.Equal(1, SGStorage.charactersLevel["Teemo"]);
        Assert.Equal(5, (int)SGStorage.Gem);
        Assert.Equal(5, SGStorage.Candies[2]);
    }

    [Fact]
    public void AGemPricedLevelAsksFirstAndSendsToTheShopWithoutGems()
    {
        Play.StartAtMenu();
        Play.Do("click Character", "wait 0.5", "drag Carousel -600 0", "wait 0.5");
        Assert.Contains("Need: 100", Play.Do("screen"));

        Assert.Contains("Upgrade with gems?", Play.Do("click Unlock", "wait 0.5", "screen"));
        // With 10 gems against the price of 100, Yes is refused and Crin stays at level 0.
        Assert.Contains("Not enough gems. Go to the shop?", Play.Do("click Yes", "wait 0.5", "screen"));
        Assert.Equal(0, SGStorage.charactersLevel["Crin"]);

        SGStorage.AddGem(100, "test");
        // With 110 gems the same steps unlock Crin and leave 10.
        Play.Do("click No", "wait 0.5", "click Unlock", "wait 0.5", "click Yes", "wait 0.5");
        Assert.Equal(1, SGStorage.charactersLevel["Crin"]);
        Assert.Equal(10, (int)SGStorage.Gem);
    }

    [Fact]
    public void UpgradesCostTheirLevelsStarsUpToLevelTwenty()
    {
        Play.StartAtMenu();
        Play.Do("click Character", "wait 0.5");
        // Each upgrade costs 500 times the current level. Going from 1 to 2 takes 500 of the 1500
        // gold, 2 to 3 takes the remaining 1000, and 3 to 4 would need 1500 with nothing left.
        Assert.Contains("Level: LV 2/20", Play.Do("click Upgrade", "wait 0.5", "screen"));
        Assert.Equal(1000, (int)SGStorage.Gold);

        Assert.Contains("Not enough stars. Go to the shop?", Play.Do("click Upgrade", "wait 0.5", "click Upgrade", "wait 0.5", "screen"));
        Assert.Equal(3, SGStorage.charactersLevel["Laku"]);

        // From level 19, the 9500 added covers exactly 19 × 500. Level 20 then replaces the
        // Upgrade button with MAX.
        SGStorage.charactersLevel["Laku"] = 19;
        SGStorage.AddGold(9500);
        string max = Play.Do("click Upgrade", "wait 0.5", "screen");
        Assert.Equal(20, SGStorage.charactersLevel["Laku"]);
        Assert.Contains("Level: LV 20/20", max);
        Assert.Contains("Text: MAX", max);
        Assert.DoesNotContain("[Upgrade]", max);
    }

    [Fact]
    public void SkinsPreviewAndAreBoughtWithStarsOrGems()
    {
        Play.StartAtMenu();
        Play.Do("click Character", "wait 0.5");
        // Setting the toggle directly previews the Gold texture on Laku's model before anything is
        // bought.
        Skin("Gold").toggle.isOn = true;
        string gold = Play.Do("wait 0.2", "screen");
        Assert.Contains("[BuySkin]\nSkinPrice: 1000", gold);
        Assert.Equal("Gold", CharacterInfosComp.instance.model.model.transform.Find("Character_Laku")
            .GetComponent<SkinnedMeshRenderer>().material.mainTexture.name);

        Assert.Contains("Owned: Owned", Play.Do("click BuySkin", "wait 0.2", "screen"));
        Assert.Equal(500, (int)SGStorage.Gold);
        // Owned skins are keyed by character name followed by skin name.
        Assert.Equal(1, SGStorage.Skins["LakuGold"]);

        // SkinBtn(Clone) is the name Unity gives instantiated prefab copies. This click selects
        // Night, which is priced in gems, so buying it asks first.
        string night = Play.Do("click SkinBtn(Clone)", "wait 0.2", "click BuySkin", "wait 0.2", "screen");
        Assert.Contains("Spend 5 gems(s) to buy skin Night?", night);
        Play.Do("click Yes", "wait 0.2");
        Assert.Equal(5, (int)SGStorage.Gem);
        Assert.Equal(1, SGStorage.Skins["LakuNight"]);

        // Going Home applies the last skin bought to both the saved CurrentSkin and the player's
        // model.
        Play.Do("click Home", "wait 1");
        Assert.Equal("Night", PlayerPrefs.GetString("CurrentSkin"));
        Assert.Equal("Night", PlayerControl.instance.curModel.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture.name);
    }

    [Fact]
    public void ALockedCharactersSkinsCannotBeBought()
    {
        // The argument adds CurrentSkin Gold to the starting prefs, matching the owned LakuGold
        // entry set next.
        Play.StartAtMenu(",\"CurrentSkin\":\"Gold\"");
        SGStorage.Skins["LakuGold"] = 1;
        Play.Do("click Character", "wait 0.5", "drag Carousel -100 0", "wait 0.5");
        string shown = Play.Do("click SkinBtn(Clone)", "wait 0.2", "screen");
        Assert.Contains("Notice: Unlock this character to buy its skins.", shown);
        Assert.DoesNotContain("[BuySkin]", shown);

        Play.Do("click Home", "wait 1");
        // Looking at a locked character's skin leaves Laku's equipped skin in place.
        Assert.Equal("Gold", PlayerPrefs.GetString("CurrentSkin"));
    }

    [Fact]
    public void TrailsPreviewAndAreBoughtAndEquipped()
    {
        Play.StartAtMenu();
        SGStorage.AddGold(1000);
        // With 2500 gold, item 4 is Ice: it costs 5 of the 10 gems, gets equipped, and is flagged
        // as an unsaved change.
        Play.Do("click Character", "wait 0.5", "click TrailBtn", "wait 0.2", "click 4", "wait 0.2", "click Buy", "wait 0.2");
        Assert.Equal(5, (int)SGStorage.Gem);
        Assert.Equal("Ice", PlayerPrefs.GetString("CurrentTrail"));
        Assert.True(SGStorage.CHANGED);

        string fire = Play.Do("click 3", "wait 0.2", "screen");
        Assert.Contains("[Buy]\nPrice: 2000", fire);
        // Selecting Fire places a clone of it in the trail preview before it is bought.
        Assert.Equal("Fire(Clone)", UnityEngine.Object.FindObjectOfType<UITrail>().trailReview.GetChild(0).name);

        // Buying Fire takes 2000 of the 2500 gold, equips it, and attaches it under the player
        // model's FollowChar/Trail.
        Assert.Contains("Equipped: Equipped", Play.Do("click Buy", "wait 0.2", "screen"));
        Assert.Equal(500, (int)SGStorage.Gold);
        Assert.Equal(1, SGStorage.Trails["Fire"]);
        Assert.Equal("Fire", PlayerPrefs.GetString("CurrentTrail"));
        Assert.NotNull(PlayerControl.instance.curModel.transform.Find("FollowChar/Trail/Fire"));

        // Trail 2 can't be bought with currency. Buy opens the Starter Pack offer instead, and no
        // Rainbow trail is granted.
        string iap = Play.Do("click 2", "wait 0.2", "screen");
        Assert.Contains("AltText: Get it in the Starter Pack.", iap);
        Assert.Contains("Title: Starter Pack", Play.Do("click Buy", "wait 0.5", "screen"));
        Assert.False(SGStorage.Trails.ContainsKey("Rainbow"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TheCandyCollectionShowsTheCandiesHeld()
    {
        Play.StartAtMenu();
        SGStorage.Candies[3] = 7;
        string shown = Play.Do("click Character", "wait 0.5", "click Collections", "wait 0.5", "screen");
        Assert.Contains("Name: Strawberry Candy\nAmount: 0", shown);
        Assert.Contains("Name: Lemon Candy\nAmount: 7", shown);
        Assert.Contains("Name: Grape Candy\nAmount: 0", shown);
        SGStorage.Candies[3] = 8;
        // Reopening the panel shows the changed count, so amounts are read again on each open.
        // Five Amount lines means five candies are listed.
        string again = Play.Do("click Close", "click Collections", "wait 0.5", "screen");
        Assert.Contains("Name: Lemon Candy\nAmount: 8", again);
        Assert.Equal(5, again.Split('\n').Count(l => l.StartsWith("Amount: ")));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void LeavingAfterAChangeSavesAndUploads()
    {
        Play.StartAtMenu();
        SNSController.LoginFacebook();
        Play.Do("wait 1", "click Shop", "wait 0.5", "click Upgrade", "wait 0.2");
        Assert.True(SGStorage.CHANGED);

        Play.Do("click Home");
        // The shop doesn't close on the click itself, so the test polls until UIShop is inactive;
        // by then the change flag is cleared.
        Assert.True(Play.Until(() => !UIController.instance.uiHolder.Find("UIShop").gameObject.activeSelf));
        Assert.False(SGStorage.CHANGED);
        SGStorage.Load();
        Assert.Equal(2, SGStorage.Items["SuperSpeed"]);
        // Deleting the local data and downloading it again restores level 2, which shows the
        // change was uploaded and not only saved on the device.
        SGStorage.DeleteGameData();
        SeltaDor.RestfulClient.Game.ResponseGetGameData got = null;
        MiteNixModule.DownloadGameData(r => got = r);
        Assert.True(Play.Until(() => got != null));
        Assert.Equal(2, SGStorage.Items["SuperSpeed"]);
    }

    [Fact]
    public void LeavingWithoutAChangeClosesAtOnce()
    {
        Play.StartAtMenu();
        // With nothing changed, Home closes the shop within the same step, since the screen is
        // read with no wait.
        Assert.Contains("[Play]", Play.Do("click Shop", "wait 0.5", "click Home", "screen"));
    }
}
