/*
 * Tests signing in and out from the menu, and how the local save and the server copy are
 * reconciled. ServerSave downloads the stored game data through MiteNixModule and polls until the
 * callback fires. Shows polls the screen text for up to 3 seconds. SignInAndAddGold leaves a
 * signed-in player whose local gold is 700 above what was loaded, which the logout tests compare
 * against.
 */
using SeltaDor.RestfulClient;
using SeltaDor.RestfulClient.Game;
using Soomla.Profile;
using UnityEngine;
using Xunit;

public class FacebookLoginTests
{
    static ResponseGetGameData ServerSave()
    {
        ResponseGetGameData got = null;
        MiteNixModule.DownloadGameData(r => got = r);
        // Fails the test if the callback never sets got.
        Assert.True(Play.Until(() => got != null));
        return got;
    }

    /// <summary>The alert can be short-lived: the login reloads MainScene as soon as the server answers.</summary>
    static bool Shows(string text)
    {
        return Play.Until(() => Host.ScreenText().Contains(text), 3);
    }

    [Fact]
    public void LoginFromTheMenuGreetsUploadsTheSaveAndReloads()
    {
        Play.StartAtMenu();
        MainMenu menu = MainMenu.instance;
        Play.Do("click Facebook");
        Assert.True(Shows("Welcome, <i>Local Player</i>"));
        Assert.True(SGMemorize.IsAuthorize);
        Assert.True(SGMemorize.HasRefreshToken);
        Assert.Equal("Local Player", SGStorage.FullName);

        Play.Do("wait 2");
        // A different MainMenu instance shows that the scene was reloaded.
        Assert.NotSame(menu, MainMenu.instance);
        Assert.Equal("Local Player", ServerSave().GameData.FullName);
        Assert.Empty(Host.Exceptions);
    }

    /// <summary>Signs in from the menu and adds 700 gold to the local save; gives the gold then held.</summary>
    static int SignInAndAddGold()
    {
        Play.StartAtMenu();
        Play.Do("click Facebook", "wait 2");
        SGStorage.AddGold(700);
        SGStorage.Commit();
        return (int)SGStorage.Gold;
    }

    [Fact]
    public void LogoutUploadsAndClearsAndAHigherServerSaveWinsAtTheNextLogin()
    {
        int gold = SignInAndAddGold();

        Play.Do("click Options", "wait 0.5", "click UIOption/Facebook", "wait 2");
        Assert.False(SGMemorize.IsAuthorize);
        Assert.False(SGMemorize.HasRefreshToken);
        // Logout clears the local save, so the gold no longer matches.
        Assert.NotEqual(gold, (int)SGStorage.Gold);

        Play.Do("click Options", "wait 0.5", "click UIOption/Facebook");
        Assert.True(Shows("Welcome, <i>Local Player</i>"));
        Play.Do("wait 1");
        // Signing in again brings back the higher gold held by the server copy.
        Assert.Equal(gold, (int)SGStorage.Gold);
    }

    [Fact]
    public void ALogoutWhoseUploadFailsKeepsTheLocalSave()
    {
        int gold = SignInAndAddGold();

        // The session is validated in the two frames after the logout; then the network drops, before the upload.
        Play.Do("click Options", "wait 0.5", "click UIOption/Facebook");
        Host.Frame();
        Host.Frame();
        // Stopping the server after those two frames makes the upload fail.
        GameServer.Server.Stop();
        Play.Do("wait 2");
        Assert.False(SGMemorize.IsAuthorize);
        // Authorization is still dropped, but the local gold is kept.
        Assert.Equal(gold, (int)SGStorage.Gold);
    }

    [Fact]
    public void AFailedLoginSaysSo()
    {
        Play.StartAtMenu();
        // Raises the login-failed event directly, without any login attempt.
        ProfileEvents.OnLoginFailed(Provider.FACEBOOK, "denied", "");
        Assert.True(Shows("Login failed. Please try again."));
        // The loading indicator is cleared after the failure.
        Assert.False(UIController.IsLoading);
    }
}
