using SeltaDor.Encryption;
using UnityEngine;

/// <summary>
/// The game server's token pair. Both tokens live in SecurePlayerPrefs and are read back from
/// there when asked for, so they follow whichever prefs file is in use.
/// </summary>
public static class SGMemorize
{
    private const string ACCESS_TOKEN_KEY = "SGAccessToken";
    private const string REFRESH_TOKEN_KEY = "SGRefreshToken";

    public static string AccessToken
    {
        get { return Read(ACCESS_TOKEN_KEY); }
        set { Write(ACCESS_TOKEN_KEY, value); }
    }

    public static string RefreshToken
    {
        get { return Read(REFRESH_TOKEN_KEY); }
        set { Write(REFRESH_TOKEN_KEY, value); }
    }

    public static bool IsAuthorize
    {
        get { return !string.IsNullOrEmpty(AccessToken); }
    }

    public static bool HasRefreshToken
    {
        get { return !string.IsNullOrEmpty(RefreshToken); }
    }

    public static void Save()
    {
        PlayerPrefs.Save();
    }

    public static void ClearAuthorizeToken()
    {
        AccessToken = null;
        Save();
    }

    public static void ClearRefreshToken()
    {
        RefreshToken = null;
        Save();
    }

    private static string Read(string key)
    {
        return SecurePlayerPrefs.HasKey(key) ? SecurePlayerPrefs.GetString(key) : null;
    }

    private static void Write(string key, string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            SecurePlayerPrefs.DeleteKey(key);
        }
        else
        {
            SecurePlayerPrefs.SetString(key, value);
        }
    }
}
