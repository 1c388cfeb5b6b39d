/*
 * Checks the options dialog. The Music, Sound and Tutorial toggles write 0 or 1 to PlayerPrefs
 * under their own names, and their effect on audio and the tutorial is immediate. The language
 * choice is stored as Language and applies after the login reload. The Facebook button label
 * follows the login state in the chosen language.
 */
using UnityEngine;
using Xunit;

public class OptionTests
{
    [Fact]
    public void TogglesAreStoredAndTakeEffect()
    {
        Play.StartAtMenu();
        AudioSource music = AudioManager.instance.musicSource;
        Assert.True(music.isPlaying);
        string options = Play.Do("click Options", "wait 0.5", "screen");
        Assert.Contains("[x] Music", options);
        Assert.Contains("Label: Log in", options);

        // StartAtMenu seeds Tutorial as 0. One click on each toggle therefore turns the tutorial
        // on (1) and turns music and sound off (0).
        Play.Do("click Music", "click Sound", "click Tutorial");
        Assert.False(music.isPlaying);
        Assert.False(AudioManager.instance.isSoundOn);
        Assert.True(GameController.instance.isTutorialOn);
        Assert.Equal(0, PlayerPrefs.GetInt("Music"));
        Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
        Assert.Equal(1, PlayerPrefs.GetInt("Tutorial"));

        // Clicking again restarts the music and stores Tutorial as 0. Sound is not touched and
        // stays off.
        Play.Do("click Music", "click Tutorial");
        Assert.True(music.isPlaying);
        Assert.Equal(0, PlayerPrefs.GetInt("Tutorial"));
    }

    [Fact]
    public void LanguageHoldsForTheNextLoadAndTheFacebookButtonFollowsTheLogin()
    {
        Play.StartAtMenu();
        Play.Do("click Options", "wait 0.5", "click Vietnamese");
        Assert.Equal(1, PlayerPrefs.GetInt("Language"));
        // The "UIOption/" prefix picks the button inside the options dialog, not the menu's
        // Facebook button. Clicking it logs in.
        Assert.Contains("Label: Log out", Play.Do("click UIOption/Facebook", "screen"));

        // The login reloads MainScene, whose strings now come from the Vietnamese column.
        Play.Do("wait 2");
        Assert.Contains("Label: Đăng xuất", Play.Do("click Options", "wait 0.5", "screen"));
        // A second click logs out, and the label then reads the Vietnamese log-in text.
        Play.Do("click UIOption/Facebook", "wait 2");
        Assert.False(FB.IsLoggedIn);
        Assert.Contains("Label: Đăng nhập", Play.Do("click Options", "wait 0.5", "screen"));
    }
}
