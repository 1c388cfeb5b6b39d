/*
 * Tests the gacha in the shop. It covers rolling for stars held as SGStorage.Gold, the candy a
 * roll grants toward a locked character, and prize payouts once every character is unlocked. It
 * also covers ten-rolls, the not-enough-stars path and free rolls. OpenGacha starts at the menu
 * and clicks through to the gacha, returning the screen. Candies sums all candy counts. A player
 * starts with 1500 gold, as the first roll leaving 1000 shows.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GachaTests
{
    static string OpenGacha()
    {
        Play.StartAtMenu();
        return Play.Do("click Shop", "wait 0.5", "click GachaTab", "wait 0.2", "click OpenGacha", "wait 0.5", "screen");
    }

    static int Candies() { return SGStorage.Candies.Sum(); }

    [Fact]
    public void ARollTakesItsPriceAndGivesACandyForALockedCharacter()
    {
        // A single roll costs 500 and ten rolls cost 4500.
        Assert.Contains("[Roll]\nPrice: 500\n[Roll10]\nPrice: 4500", OpenGacha());
        string egg = Play.Do("click Roll", "wait 0.5", "screen");
        // 1500 − 500 = 1000.
        Assert.Equal(1000, (int)SGStorage.Gold);
        // While the egg plays, neither button is shown.
        Assert.DoesNotContain("[Take]", egg);
        Assert.DoesNotContain("[Roll]", egg);

        string reward = Play.Do("wait 1.5", "screen");
        Assert.Equal(1, Candies());
        // Candy types are indexed 1 to 5; the one with a count of 1 is the candy just won.
        int type = Enumerable.Range(1, 5).First(t => SGStorage.Candies[t] == 1);
        CharacterType owner = PlayerControl.instance.candyAndChar[type];
        // The number needed is the third comma-separated field of the owner's characterData entry
        // at index 1, minus the candy just won. For example, a field of 10 gives 9.
        int need = int.Parse(PlayerControl.instance.characterData[owner.ToString()][1].Split(',')[2]) - 1;
        Assert.Contains("CandyName: " + UIController.instance.candyNameList[type - 1] + "\nDes: " + need + " more candies to unlock " + owner + ".", reward);

        Assert.Contains("[Roll]", Play.Do("click Take", "wait 1", "screen"));
        Play.Do("click Close", "wait 0.5", "click Home", "wait 1");
        // Reloading from storage after going home shows that the candy and the gold were saved.
        SGStorage.Load();
        Assert.Equal(1, Candies());
        Assert.Equal(1000, (int)SGStorage.Gold);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void NumberKeysDoNotRollAgainWhileARollIsOnShow()
    {
        OpenGacha();
        SGStorage.AddGold(1500);
        // Pressing Alpha3 while a roll is on show must not start another one, so gold falls only
        // from 3000 to 2500.
        Play.Do("click Roll", "wait 0.5", "key Alpha3", "wait 2", "key Alpha3", "wait 0.5");
        Assert.Equal(2500, (int)SGStorage.Gold);
        Assert.Equal(1, Candies());
    }

    [Fact]
    public void EnoughCandiesSayTheCharacterCanBeUnlocked()
    {
        OpenGacha();
        // Every candy type is set to 40.
        for (int t = 1; t <= 5; t++) SGStorage.Candies[t] = 40;
        Assert.Contains("can unlock", Play.Do("click Roll", "wait 2", "screen"));
    }

    [Fact]
    public void WithEveryCharacterUnlockedARollPaysAPrizeByWeight()
    {
        OpenGacha();
        // With every candy's character at level 1, the roll pays a prize instead of a candy.
        foreach (var c in PlayerControl.instance.candyAndChar.Values) SGStorage.charactersLevel[c.ToString()] = 1;
        int gold = SGStorage.Gold, gem = SGStorage.Gem;
        string reward = Play.Do("click Roll", "wait 2", "screen");
        // The gold change plus the 500 price gives a gold prize, and the gem change gives a gem
        // prize. For example, winning 300 gold leaves 1300, and (1300 − 1500 + 500) + 0 = 300.
        int won = (SGStorage.Gold - gold + 500) + (SGStorage.Gem - gem);
        Assert.Contains(new[] { 100, 300, 1000, 1, 5 }, n => n == won);
        // The prize amount is shown where the candy name would be.
        Assert.Contains("CandyName: " + won, reward);
        Assert.Equal(0, Candies());
    }

    [Fact]
    public void TenRollsTakeNinePricesAndFillTenSlotsOneAfterAnother()
    {
        OpenGacha();
        SGStorage.AddGold(3500);
        Play.Do("click Roll10", "wait 1.6");
        // 1500 + 3500 = 5000; ten rolls charge 4500, which leaves 500.
        Assert.Equal(500, (int)SGStorage.Gold);
        UIGacha gacha = Object.FindObjectOfType<UIGacha>();
        // Slots fill one after another: 1 after 1.6 seconds, 2 after another 0.2, and all 10 after
        // 2 more.
        Assert.Equal(1, gacha.multiRw.Cast<Transform>().Count(s => s.childCount > 0));
        Play.Do("wait 0.2");
        Assert.Equal(2, gacha.multiRw.Cast<Transform>().Count(s => s.childCount > 0));
        Play.Do("wait 2");
        Assert.Equal(10, gacha.multiRw.Cast<Transform>().Count(s => s.childCount > 0));
        Assert.Equal(10, Candies());

        Assert.Contains("[Roll10]", Play.Do("click TakeAll", "wait 1", "screen"));
        // TakeAll hides every slot.
        Assert.Equal(0, gacha.multiRw.Cast<Transform>().Count(s => s.gameObject.activeSelf));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void WithoutEnoughStarsTheShopIsOffered()
    {
        OpenGacha();
        // Three rolls spend the 1500, which leaves 0, so a fourth cannot be paid.
        for (int i = 0; i < 3; i++) Play.Do("click Roll", "wait 2", "click Take", "wait 1");
        string asked = Play.Do("click Roll", "wait 0.5", "screen");
        Assert.Contains("Not enough stars. Buy more?", asked);
        Assert.Equal(0, (int)SGStorage.Gold);
        // Accepting the offer opens the Starter Pack.
        Assert.Contains("Title: Starter Pack", Play.Do("click Yes", "wait 0.5", "screen"));
    }

    [Fact]
    public void FreeRollsComeOnceWithoutCharge()
    {
        Play.StartAtMenu();
        GameController.instance.isFreeGacha = true;
        GameController.instance.numOfFreeGacha = 3;
        Play.Do("click Shop", "wait 0.5", "click GachaTab", "wait 0.2", "click OpenGacha", "wait 3");
        // Three candies are granted and gold stays at 1500. The free flag is cleared afterwards.
        Assert.Equal(1500, (int)SGStorage.Gold);
        Assert.Equal(3, Candies());
        Assert.False(GameController.instance.isFreeGacha);

        Play.Do("click TakeAll", "wait 1", "click Close", "wait 0.5", "click OpenGacha", "wait 3");
        // Opening the gacha a second time grants nothing more.
        Assert.Equal(3, Candies());
    }

    [Fact]
    public void ClosingReturnsToTheShop()
    {
        OpenGacha();
        string shop = Play.Do("click Close", "wait 0.5", "screen");
        Assert.DoesNotContain("[Roll]", shop);
        Assert.Contains("[OpenGacha]", shop);
    }
}
