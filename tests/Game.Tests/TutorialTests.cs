/*
 * Plays a fresh install's first run through the gesture tutorial and then the feature tutorial
 * that follows the first game over, reading the prompt after each step. Hint pulls the gameplay
 * hint out of the screen text, and TutText reads the overlay label; both return null when nothing
 * is shown. The first test copies its saved prefs into a new file and restarts, to check that the
 * finished tutorial stays finished.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TutorialTests
{
    static string Hint(string screen)
    {
        // Returns the text after the six-character "Hint: " prefix on the first matching line. For
        // example, "Hint: Swipe up to jump." gives "Swipe up to jump."
        foreach (string line in screen.Split('\n'))
            if (line.StartsWith("Hint: ")) return line.Substring(6);
        return null;
    }

    [Fact]
    public void TheFirstRunTeachesEachGestureInTurnAndEndsForGood()
    {
        string prefs = Play.NewPrefsFile();
        Host.Start("MainScene");
        // On a first start the menu hides the Shop button.
        Assert.DoesNotContain("[Shop]", Play.Do("wait 3", "screen"));
        Play.Do("click Play", "wait 3");
        PlayerControl player = PlayerControl.instance;
        Assert.Equal("Swipe right to change lane.", Hint(Play.Do("screen")));

        // A lane swipe other than the one asked for still moves the player, from 5 to 3 in
        // curDirectPos, but the hint stays on its gesture.
        Play.Do("swipe left", "wait 0.5");
        Assert.Equal(3, player.curDirectPos);
        Assert.Equal("Swipe right to change lane.", Hint(Play.Do("screen")));

        Play.Do("swipe right", "wait 0.5");
        Assert.Equal(5, player.curDirectPos);
        Assert.Equal("Swipe left to change lane.", Hint(Play.Do("screen")));
        // While a lane change is being taught, swiping up doesn't jump.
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
        // The default of 1 makes this check fail if the Tutorial key was never written.
        Assert.Equal(0, PlayerPrefs.GetInt("Tutorial", 1));

        Host.Quit();
        // Copying the first session's prefs into the new file carries the finished flag across the
        // restart.
        File.Copy(prefs, Play.NewPrefsFile(), true);
        Host.Start("MainScene");
        Assert.Contains("[Shop]", Play.Do("wait 3", "screen"));
        Assert.False(GameController.instance.isTutorialOn);
    }

    static string TutText()
    {
        Text tut = UIController.instance.tutText;
        // Null while the label is hidden, whatever text it still holds.
        return tut.gameObject.activeInHierarchy ? tut.text : null;
    }

    [Fact]
    public void TheFeatureTutorialLeadsFromTheFirstGameOverToAGachaRoll()
    {
        Play.NewPrefsFile();
        Host.Start("MainScene");
        Play.Do("wait 3", "click Play", "wait 3", "swipe right", "wait 0.5", "swipe left", "wait 0.5", "swipe down", "wait 1",
            "swipe up", "wait 1", "doubletap", "wait 0.5", "swipe left");
        Assert.False(GameController.instance.isTutorialOn);
        // The run continues past the tutorial, so a long limit of 60 is allowed for the death that
        // brings up the revive offer.
        Assert.True(Play.Until(() => UIController.instance.curDlg != null && UIController.instance.curDlg.name == "UISaveMe", 60));
        Play.Do("click Skip", "wait 3");
        Assert.Equal("Tap Home to go back to the menu.", TutText());

        Play.Do("click Home", "wait 1");
        Assert.Equal("Tap here to see your characters.", TutText());
        Play.Do("click Character", "wait 1");
        Assert.Equal("Tap Upgrade to make your character stronger.", TutText());
        // Each step the overlay asks for really spends and upgrades, raising Laku and then Magnet
        // to level 2.
        Play.Do("click Upgrade", "wait 1");
        Assert.Equal(2, SGStorage.charactersLevel["Laku"]);
        Assert.Equal("Great! Now tap Home to go back.", TutText());
        Play.Do("click Home", "wait 1");
        Assert.Equal("Now open the shop to upgrade your items.", TutText());
        Play.Do("click Shop", "wait 1");
        Assert.Equal("Upgrade the Magnet so it lasts longer.", TutText());
        Play.Do("click Upgrade", "wait 0.5");
        Assert.Equal(2, SGStorage.Items["Magnet"]);
        Assert.Equal("Great! Upgraded items last longer.", TutText());
        Play.Do("wait 2");
        Assert.Equal("Now tap here to crack an egg for a prize!", TutText());
        // The gacha step needs the tab, the egg, the roll and the take in that order. The closing
        // message then hides after the wait, and FeatureTut is saved as 1.
        Play.Do("click GachaTab", "wait 1", "click OpenGacha", "wait 1", "click Roll", "wait 2.5", "click Take", "wait 0.5");
        Assert.Equal("Well done! Tutorial complete. Have fun!", TutText());
        Play.Do("wait 2.5");
        Assert.Null(TutText());
        Assert.False(GameController.instance.featureTutorial);
        Assert.Equal(1, PlayerPrefs.GetInt("FeatureTut"));
        Assert.Empty(Host.Exceptions);
    }
}
