using SeltaDor.RestfulClient.Game;
using UnityEngine;
using Xunit;

public class TestHTTPTests
{
    [Fact]
    public void ThePanelSignsInMovesTheSaveAndTheServerRefusesAnUnissuedReceipt()
    {
        Play.Start("TestHTTP");
        Assert.Contains("Server: http://127.0.0.1:", Play.Do("wait 0.1", "screen"));
        Assert.Contains("Login ok", Play.Do("gui Login Facebook", "gui Send Request Login", "wait 0.5", "screen"));
        Play.Do("gui Logout");
        Assert.False(SGMemorize.IsAuthorize);

        Play.Do("gui ValidateAndAuthorize", "wait 0.5");
        Assert.True(SGMemorize.IsAuthorize);
        Assert.Contains("APIs AccessToken: " + SGMemorize.AccessToken, Play.Do("screen"));
        // The panel uploads 1500 plus 700 gold. After the local data is deleted, the download
        // brings back 2200.
        SGStorage.AddGold(700);
        SGStorage.Commit();
        Play.Do("gui UploadGameData", "wait 0.5");
        SGStorage.DeleteGameData();
        ResponseGetGameData got = null;
        MiteNixModule.DownloadGameData(r => got = r);
        Assert.True(Play.Until(() => got != null));
        Assert.Equal(2200, (int)SGStorage.Gold);

        // The server reports FAIL for a purchase token it never issued.
        string iap = Play.Do("gui Test IAP", "gui Purchase Token=never-issued", "gui Test IAP Purchase", "wait 0.5", "screen");
        Assert.Contains("Purcharse Validate Result: FAIL", iap);
        Assert.Contains("[Login Facebook]", Play.Do("gui Logout Facebook", "wait 0.1", "screen"));
        Assert.Contains("[ ] Debug? ", Play.Do("gui Debug?", "wait 0.1", "screen"));
    }

    [Fact]
    public void ARefusedLoginKeepsTheRefreshToken()
    {
        Play.Start("TestHTTP");
        // The account is made with the Facebook id as password; the panel's login sends its own token.
        Play.Do("wait 0.1", "gui Login Facebook", "gui ValidateAndAuthorize", "wait 0.5", "gui Logout");
        string refresh = SGMemorize.RefreshToken;
        Assert.NotNull(refresh);
        // The server refuses the panel's login, and the refresh token from the earlier
        // authorization stays as it was.
        Assert.Contains("invalid_grant: Wrong username or password", Play.Do("gui Send Request Login", "wait 0.5", "screen"));
        Assert.Equal(refresh, SGMemorize.RefreshToken);
    }
}
