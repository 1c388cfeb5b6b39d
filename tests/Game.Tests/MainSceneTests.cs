/*
 * Starts MainScene on a blank prefs file and checks the first start. The splash fades over the
 * intro animation, the save is seeded with default values and the menu appears. It also checks the
 * update prompt that the GAME_SERVER_VERSION variable triggers, and the quit prompt opened by
 * Escape, judged through Host.QuitRequested. Finally it checks the anti-cheat alert raised when an
 * ObscuredInt's hidden field is changed by reflection.
 */
using System;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MainSceneTests
{
    [Fact]
    public void AFirstStartSeedsTheSaveAndReachesTheMenu()
    {
        Play.Start("MainScene");
        Image splash = UIController.instance.splash;
        // At 0.05 seconds the splash is still fading in (alpha below 1) and the update check text
        // is shown.
        Assert.Contains("Checking for updates...", Play.Do("wait 0.05", "screen"));
        Assert.True(splash.gameObject.activeSelf);
        Assert.True(splash.color.a < 1);
        Assert.True(PlayerControl.instance.directMove.curModel.GetComponent<Animation>().IsPlaying("Laku_Introduce"));

        string menu = Play.Do("wait 2", "screen");
        Assert.False(splash.gameObject.activeSelf);
        Assert.Contains("[Play]", menu);
        Assert.Contains("Stars: 0", menu);
        // These are the seeded defaults: Laku at level 1, every item count at 1, 1500 gold and 10
        // gems.
        Assert.Equal(1, SGStorage.charactersLevel["Laku"]);
        Assert.All(SGStorage.Items.Values, n => Assert.Equal(1, n));
        Assert.Equal(1500, (int)SGStorage.Gold);
        Assert.Equal(10, (int)SGStorage.Gem);
        Assert.True(GameConst.NOT_IN_REVIEW);
        Assert.DoesNotContain("A new version", menu);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ANewerVersionOnTheServerAsksForTheUpdate()
    {
        // The variable is cleared in finally so that later tests see no newer version.
        Environment.SetEnvironmentVariable("GAME_SERVER_VERSION", "1.4");
        try
        {
            Play.Start("MainScene");
            Assert.Contains("A new version is available", Play.Do("wait 1", "screen"));
            Play.Do("click OK");
            Assert.Contains(Application.OpenedUrls, u => u.StartsWith("https://play.google.com/store/apps/details"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_SERVER_VERSION", null);
        }
    }

    [Fact]
    public void EscapeAsksBeforeQuitting()
    {
        Play.Start("MainScene");
        string asked = Play.Do("wait 1", "key Escape", "wait 0.5", "screen");
        Assert.Contains("Do you want to quit the game?", asked);
        Assert.Contains("[Yes]", asked);

        // Answering No closes the prompt without requesting a quit.
        Assert.DoesNotContain("quit the game?", Play.Do("click No", "wait 0.5", "screen"));
        Assert.False(Host.QuitRequested);

        Play.Do("key Escape", "wait 0.5", "click Yes");
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void AValueChangedBehindItsKeyIsCaughtAndOkQuits()
    {
        Play.Start("MainScene");
        Play.Do("wait 1");
        FieldInfo stars = typeof(PlayerStats).GetField("stars");
        object value = stars.GetValue(PlayerStats.instance);
        FieldInfo hidden = typeof(ObscuredInt).GetField("hiddenValue", BindingFlags.Instance | BindingFlags.NonPublic);
        // GetValue returns a boxed copy of the struct. SetValue changes the hidden field inside
        // that box, so the stored value changes without going through the obscured type's own
        // setter.
        hidden.SetValue(value, (int)hidden.GetValue(value) ^ 0x40);
        // The changed box must be written back. Without this line PlayerStats keeps its untouched
        // value and nothing is detected.
        stars.SetValue(PlayerStats.instance, value);

        // The alert must appear within half a second, and the game quits only after OK is clicked.
        Assert.Contains("Gotcha, nasty cheater!", Play.Do("wait 0.5", "screen"));
        Assert.False(Host.QuitRequested);
        Play.Do("click OK");
        Assert.True(Host.QuitRequested);
    }
}
