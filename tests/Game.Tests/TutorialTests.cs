using System.IO;
using UnityEngine;
using Xunit;

public class TutorialTests
{
    static string Hint(string screen)
    {
        foreach (string line in screen.Split('\n'))
            if (line.StartsWith("Hint: ")) return line.Substring(6);
        return null;
    }

    [Fact]
    public void TheFirstRunTeachesEachGestureInTurnAndEndsForGood()
    {
        string prefs = Play.NewPrefsFile();
        Host.Start("MainScene");
        Assert.DoesNotContain("[Shop]", Play.Do("wait 3", "screen"));
        Play.Do("click Play", "wait 3");
        PlayerControl player = PlayerControl.instance;
        Assert.Equal("Swipe right to change lane.", Hint(Play.Do("screen")));

        Play.Do("swipe left", "wait 0.5");
        Assert.Equal(3, player.curDirectPos);
        Assert.Equal("Swipe right to change lane.", Hint(Play.Do("screen")));

        Play.Do("swipe right", "wait 0.5");
        Assert.Equal(5, player.curDirectPos);
        Assert.Equal("Swipe left to change lane.", Hint(Play.Do("screen")));
        Play.Do("swipe up", "wait 0.5");
        Assert.False(player.flyUp);
        Play.Do("swipe left", "wait 0.5");
        Assert.Equal(3, player.curDirectPos);
        Assert.Equal("Swipe down to slide.", Hint(Play.Do("screen")));
        Play.Do("swipe down");
        Assert.True(player.slideDown);
        Assert.Equal("Swipe up to jump.", Hint(Play.Do("wait 1", "screen")));
        Play.Do("swipe up");
        Assert.True(player.flyUp);
        Assert.Equal("Double tap to use your skill.", Hint(Play.Do("wait 1", "screen")));
        Play.Do("doubletap", "wait 0.5");
        Assert.Equal("Swipe left or right to dodge.", Hint(Play.Do("screen")));
        Assert.True(GameController.instance.isTutorialOn);

        Play.Do("swipe left", "wait 0.5");
        Assert.Null(Hint(Play.Do("screen")));
        Assert.False(GameController.instance.isTutorialOn);
        Assert.Equal(ConfigGameplay.instance.curOriSpeed, PlayerStats.instance.oriSpeed);
        Assert.Equal(0, PlayerPrefs.GetInt("Tutorial", 1));

        Host.Quit();
        File.Copy(prefs, Play.NewPrefsFile(), true);
        Host.Start("MainScene");
        Assert.Contains("[Shop]", Play.Do("wait 3", "screen"));
        Assert.False(GameController.instance.isTutorialOn);
    }
}
