/*
 * Covers the end of a run: the save-me offer, the candy notice, game-over scoring and rewards,
 * uploading the save when signed in, and pause, resume and exit. Runs begin through
 * RunTests.StartRun. DieAndScreen steers the runner into a fence, waits for the UISaveMe dialog
 * and returns the screen text. Tests then click through the following dialogs and compare
 * SGStorage balances, PlayerStats and PlayerControl state, and the screen.
 */
using System.IO;
using System.Linq;
using Soomla.Store;
using UnityEngine;
using Xunit;

public class EndTests
{
    static PlayerControl Player { get { return PlayerControl.instance; } }
    static PlayerStats Stats { get { return PlayerStats.instance; } }

    /// <summary>
    /// Steers into the left lane, where each platform has a fence at 60 (past the one beside the runner, which would
    /// send it back as a near miss), and runs until the save-me offer is up.
    /// </summary>
    internal static string DieAndScreen()
    {
        // Waits up to 5 seconds for the runner's z within a 300-long platform to lie between 80
        // and 200, leaving the fence at 60 behind. For example, z 1090 gives 1090 % 300 = 190,
        // which is inside the window.
        Play.Until(() => Player.transform.position.z % 300 > 80 && Player.transform.position.z % 300 < 200, 5);
        Play.Do("swipe left");
        // Allows up to 15 seconds for the save-me dialog to become the active current dialog.
        Assert.True(Play.Until(() => UIController.instance.curDlg != null && UIController.instance.curDlg.name == "UISaveMe"
            && UIController.instance.curDlg.activeSelf, 15));
        return Play.Do("screen");
    }

    [Fact]
    public void SaveMeCostsTwiceAsMuchEachTimeAndTheAdRevivesOnce()
    {
        RunTests.StartRun();
        Assert.Contains("Price: 1", DieAndScreen());
        Assert.Contains("[Ad]", Play.Do("screen"));
        Assert.Contains("Revive for 1 gems?", Play.Do("click Pay", "wait 0.5", "screen"));
        Play.Do("click Yes", "wait 0.1");
        // The 1-gem revive leaves 9 gems.
        Assert.Equal(9, (int)SGStorage.Gem);
        // A revive restores life and control and turns on god mode.
        Assert.True(Stats.isAlive && Player.canControl && Player.godModeEnable);
        bool blinked = false;
        // blinked is ORed on each poll, so a single frame with the skinned mesh disabled within
        // one second records the blink.
        Play.Until(() => blinked |= !Stats.curModel.GetComponentInChildren<SkinnedMeshRenderer>().enabled, 1);
        Assert.True(blinked);
        Assert.DoesNotContain("[Pay]", Play.Do("screen"));

        // The second death doubles the price to 2.
        Assert.Contains("Price: 2", DieAndScreen());
        Play.Do("click Ad", "wait 0.1");
        Assert.True(Stats.isAlive);
        // After the ad revive the price is still 2, and the Ad button is no longer offered.
        string again = DieAndScreen();
        Assert.Contains("Price: 2", again);
        Assert.DoesNotContain("[Ad]", again);

        // Taking 8 of the 9 gems leaves 1, which is below the price of 2, so Pay leads to the
        // offer to go to the shop.
        SGStorage.SubGem(8, "test");
        Assert.Contains("Not enough gems. Go to the shop?", Play.Do("click Pay", "wait 0.5", "click Yes", "wait 0.5", "screen"));
        Play.Do("click No", "wait 0.5");
        // Declining the shop and skipping reaches game over with its Home button, and the single
        // gem is untouched.
        Assert.Contains("[Home]", Play.Do("click Skip", "wait 0.5", "screen"));
        Assert.Equal(1, (int)SGStorage.Gem);
    }

    [Fact]
    public void GemsBoughtFromTheSaveMeOfferPayForTheRevive()
    {
        RunTests.StartRun();
        // All 10 gems are removed, so even the 1-gem revive cannot be paid.
        SGStorage.SubGem(10, "test");
        DieAndScreen();
        Assert.Contains("Not enough gems. Go to the shop?", Play.Do("click Pay", "wait 0.5", "click Yes", "wait 0.5", "screen"));
        Assert.Contains("Title: Bag of Gems", Play.Do("click Yes", "wait 0.5", "screen"));
        SoomlaStore.StandInPays = true;
        try
        {
            Object.FindObjectsOfType<IAPPanelComp>().First(r => r.lblTitle.text == "Bag of Gems")
                .GetComponentInChildren<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.True(Play.Until(() => Play.Do("screen").Contains("Purchase successful!")));
        }
        finally
        {
            // Resetting in finally keeps later code from inheriting a paying store, even if the
            // click or the wait fails.
            SoomlaStore.StandInPays = false;
        }
        string back = Play.Do("click OK", "wait 0.5", "click Home", "wait 0.5", "screen");
        // Back at the save-me offer the price is still 1, so buying gems did not count as a
        // revive.
        Assert.Contains("[Pay]\nPrice: 1", back);
        Assert.DoesNotContain("Title: Bag of Gems", back);
        Assert.Contains("Revive for 1 gems?", Play.Do("click Pay", "wait 0.5", "screen"));
        Play.Do("click Yes", "wait 0.5");
        // The 120 gems bought minus the 1-gem revive leave 119.
        Assert.Equal(119, (int)SGStorage.Gem);
        Assert.True(Stats.isAlive && Player.canControl);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void TheCandyNoticeShowsEachCandyGatheredThenTheScore()
    {
        RunTests.StartRun(config: c => c.rateItem = 100);
        RunTests.PickUp(ItemType.Candy);
        RunTests.PickUp(ItemType.Candy);
        int kinds = Player.candyEatingOnOneRun.Count;
        int first = Player.candyEatingOnOneRun.Keys.First();
        // The first candy kind gets 100 stored candies, and the notice then says its character can
        // be unlocked.
        Player.candyData[first] = 100;
        DieAndScreen();
        string notice = Play.Do("click Skip", "wait 0.5", "screen");
        // The character name comes from configStrings at 193 plus the character's enum value.
        Assert.Contains("You can unlock " + GameController.instance.configStrings[193 + (int)Player.candyAndChar[first]] + " now!", notice);
        if (kinds > 1)
            Assert.Contains("more candies to unlock", Play.Do("click Tap", "wait 0.5", "screen"));
        Assert.Contains("[Replay]", Play.Do("click Tap", "wait 0.5", "screen"));
        // The per-run candy tally is empty once the notices end.
        Assert.Empty(Player.candyEatingOnOneRun);
    }

    [Fact]
    public void GameOverCountsUpStoresTheHighScoreAndCoinsThenReplaysOrGoesHome()
    {
        RunTests.StartRun();
        Assert.True(Play.Until(() => Stats.stars >= 5, 8));
        int gold = SGStorage.Gold;
        // A high score of 1 makes sure this run's score beats it.
        SGStorage.HighScore = 1;
        // Changing a preference before dying lets the test see that game over rewrites the
        // preferences file.
        PlayerPrefs.SetString("CurrentSkin", "Pink");
        string prefs = System.Environment.GetEnvironmentVariable("GAME_PREFS");
        string saved = File.Exists(prefs) ? File.ReadAllText(prefs) : "";
        DieAndScreen();
        // The score is read as a float and truncated to int. Stars and score are both taken at
        // death, before Skip.
        int stars = Stats.stars, score = (int)(float)Player.GetCurrentScore();
        Player.starBonus = 100;
        Play.Do("click Skip", "wait 0.1");
        UIGameOver over = UIController.instance.curDlg.GetComponent<UIGameOver>();
        // Just after Skip the labels still show the raw score and star count, while the stored
        // totals are already final: gold rises by twice the stars and the high score equals score
        // plus stars.
        Assert.Equal(score.ToString(), over.totalScoreText.text);
        Assert.Equal(stars.ToString(), over.coinText.text);
        Assert.Equal(gold + 2 * stars, (int)SGStorage.Gold);
        Assert.Equal(score + stars, SGStorage.HighScore);
        Assert.NotEqual(saved, File.ReadAllText(prefs));
        Play.Do("wait 1.2");
        // Partway through, the coin label has started counting up.
        Assert.True(int.Parse(over.coinText.text) > stars);
        Play.Do("wait 2");
        // When the count ends, the labels show score + stars and 2 × stars, matching what was
        // stored.
        Assert.Equal((score + stars).ToString(), over.totalScoreText.text);
        Assert.Equal((2 * stars).ToString(), over.coinText.text);

        Play.Do("click Replay", "wait 2");
        Assert.True(GameController.instance.isGameStart && Stats.isAlive);
        // Replay restarts the runner near the start of the track.
        Assert.True(Player.transform.position.z < 200);
        DieAndScreen();
        Play.Do("click Skip", "wait 0.1");
        Assert.Contains("[Play]", Play.Do("click Home", "wait 0.5", "screen"));
        Assert.False(GameController.instance.isGameStart);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void SignedInTheGameOverUploadsTheSave()
    {
        Play.StartAtMenu(wait: 1);
        Play.Do("click Facebook", "wait 3", "click Play");
        Play.Until(() => Player.canControl, 2);
        RandomGeneratePlatform.instance.CancelInvoke("RandomGenerateCombo");
        DieAndScreen();
        Play.Do("click Skip", "wait 2");
        float high = SGStorage.HighScore;
        // The local save is deleted and then downloaded, so a matching high score can only have
        // come from the server copy.
        SGStorage.DeleteGameData();
        SeltaDor.RestfulClient.Game.ResponseGetGameData got = null;
        MiteNixModule.DownloadGameData(r => got = r);
        Assert.True(Play.Until(() => got != null));
        Assert.True(high > 0);
        Assert.Equal(high, SGStorage.HighScore);
    }

    [Fact]
    public void PauseStopsTimeResumeCountsDownAndExitResetsTheRun()
    {
        RunTests.StartRun();
        Play.Do("click Pause", "wait 0.1");
        float z = Player.transform.position.z;
        Assert.Contains("[Resume]", Play.Do("wait 1", "screen"));
        Assert.Equal(0, Time.timeScale);
        // With timeScale at 0 the runner has not moved.
        Assert.Equal(z, Player.transform.position.z);

        // Resume counts down 3, 2, 1 a second apart while the runner stays still. Then the Pause
        // button returns, timeScale is 1 again and the runner moves.
        Assert.Contains("Countdown: 3", Play.Do("click Resume", "wait 0.2", "screen"));
        Assert.Contains("Countdown: 2", Play.Do("wait 1", "screen"));
        Assert.Contains("Countdown: 1", Play.Do("wait 1", "screen"));
        Assert.Equal(z, Player.transform.position.z);
        Assert.Contains("[Pause]", Play.Do("wait 1", "screen"));
        Assert.Equal(1, Time.timeScale);
        Assert.True(Player.transform.position.z > z);

        // Escape brings up the pause dialog with its Exit button.
        Assert.Contains("[Exit]", Play.Do("key Escape", "wait 0.1", "screen"));
        string menu = Play.Do("click Exit", "wait 0.5", "screen");
        Assert.Contains("[Play]", menu);
        Assert.False(GameController.instance.isGameStart);
        // Exiting puts the runner back at z 0.
        Assert.Equal(0, Player.transform.position.z);
        Assert.Empty(Host.Exceptions);
    }
}
