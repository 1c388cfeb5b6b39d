using UnityEngine;
using Soomla.Profile;

/// <summary>
/// Sits in MainScene and starts Soomla Profile, whose initialized event begins MainMenu's version
/// check, login state and cloud sync. Its static members give the Facebook sign-in state to the
/// rest of the game and sign in and out through Soomla Profile, so the profile events fire.
/// </summary>
public class SNSController : MonoBehaviour
{
    void Start()
    {
        SoomlaProfile.Initialize();
    }

    public static bool IsFacebookLoggedIn
    {
        get { return SoomlaProfile.IsLoggedIn(Provider.FACEBOOK); }
    }

    /// <summary>
    /// Empty until the signed-in user's profile is known.
    /// </summary>
    public static string FacebookFullName
    {
        get
        {
            UserProfile profile = SoomlaProfile.GetStoredUserProfile(Provider.FACEBOOK);
            return profile == null ? string.Empty : (profile.FirstName + " " + profile.LastName).Trim();
        }
    }

    public static void LoginFacebook()
    {
        SoomlaProfile.Login(Provider.FACEBOOK);
    }

    public static void LogoutFacebook()
    {
        SoomlaProfile.Logout(Provider.FACEBOOK);
    }
}
