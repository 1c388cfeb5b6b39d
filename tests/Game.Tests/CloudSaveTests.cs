using SeltaDor.RestfulClient;
using SeltaDor.RestfulClient.Game;
using Xunit;

public class CloudSaveTests
{
    static bool SignIn()
    {
        SNSController.LoginFacebook();
        bool? authorized = null;
        MiteNixModule.ValidateAndAuthorizeResult(ok => authorized = ok);
        Play.Until(() => authorized != null);
        return authorized == true;
    }

    [Fact]
    public void ASaveUploadedToTheServerComesBackOnAnotherDevice()
    {
        Play.Start("DialogTest");
        Assert.True(SignIn());
        SGStorage.DeleteGameData();
        SGStorage.AddGold(700);
        SGStorage.Commit();
        ResponseStatus? uploaded = null;
        MiteNixModule.UploadGameData(r => uploaded = r.StatusCode);
        Assert.True(Play.Until(() => uploaded != null));
        Assert.Equal(ResponseStatus.SUCCESS, uploaded);

        SGStorage.DeleteGameData();
        ResponseGetGameData got = null;
        MiteNixModule.DownloadGameData(r => got = r);
        Assert.True(Play.Until(() => got != null));

        Assert.Equal(ResponseStatus.SUCCESS, got.StatusCode);
        Assert.Equal(2200, (int)SGStorage.Gold);
        Assert.Equal(1, SGStorage.Data.Version);
    }

    [Fact]
    public void AnExpiredAccessTokenIsRenewedWithTheRefreshToken()
    {
        Play.Start("DialogTest");
        Assert.True(SignIn());
        string refresh = SGMemorize.RefreshToken;
        SGMemorize.AccessToken = "expired";

        Assert.True(SignIn());
        Assert.NotEqual("expired", SGMemorize.AccessToken);
        Assert.NotEqual(refresh, SGMemorize.RefreshToken);
    }

    [Fact]
    public void WithoutFacebookThereIsNoSession()
    {
        Play.Start("DialogTest");
        SGMemorize.ClearAuthorizeToken();
        SGMemorize.ClearRefreshToken();
        bool? authorized = null;
        MiteNixModule.ValidateAndAuthorizeResult(ok => authorized = ok);
        Play.Until(() => authorized != null);
        Assert.False(authorized);
    }
}
