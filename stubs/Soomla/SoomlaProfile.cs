// Stand-in for the Soomla Profile SDK: one local Facebook user (GAME_FB_USER_ID, GAME_FB_USER_NAME) that logs in and out at once, raising the profile events; images it uploads are kept.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Profile
{
    public enum Provider
    {
        FACEBOOK
    }

    public class Reward
    {
    }

    public class UserProfile
    {
        public string ProfileId;
        public string FirstName;
        public string LastName;
    }

    public static class ProfileEvents
    {
        public static Action OnSoomlaProfileInitialized = delegate { };
        public static Action<Provider, string> OnLoginStarted = delegate { };
        public static Action<UserProfile, string> OnLoginFinished = delegate { };
        public static Action<Provider, string, string> OnLoginFailed = delegate { };
        public static Action<Provider, string> OnLoginCancelled = delegate { };
        public static Action<Provider> OnLogoutStarted = delegate { };
        public static Action<Provider> OnLogoutFinished = delegate { };
    }

    public abstract class SocialProvider
    {
    }

    public class FBSocialProvider : SocialProvider
    {
        public void GetUserProfile(Action<UserProfile> success, Action<string> fail)
        {
            UserProfile profile = SoomlaProfile.GetStoredUserProfile(Provider.FACEBOOK);
            if (profile != null)
            {
                success(profile);
            }
            else
            {
                fail("User is not logged in");
            }
        }

        // The local user grants every permission it is asked for.
        public void checkPermission(string permission, Action success, Action<string> fail)
        {
            if (SoomlaProfile.IsLoggedIn(Provider.FACEBOOK))
            {
                success();
            }
            else
            {
                fail("User is not logged in");
            }
        }
    }

    public static class SoomlaProfile
    {
        static bool initialized;
        static UserProfile loggedIn;
        static readonly FBSocialProvider facebook = new FBSocialProvider();

        // As the SDK, a second Initialize does nothing.
        public static void Initialize()
        {
            if (initialized)
            {
                return;
            }
            initialized = true;
            ProfileEvents.OnSoomlaProfileInitialized();
        }

        public static bool IsLoggedIn(Provider provider)
        {
            return loggedIn != null;
        }

        public static UserProfile GetStoredUserProfile(Provider provider)
        {
            return loggedIn;
        }

        public static SocialProvider GetSocialProvider(Provider provider)
        {
            return facebook;
        }

        public static void Login(Provider provider, string payload = "", Reward reward = null)
        {
            ProfileEvents.OnLoginStarted(provider, payload);
            string name = Environment.GetEnvironmentVariable("GAME_FB_USER_NAME") ?? "Local Player";
            string[] names = name.Split(new char[] { ' ' }, 2);
            loggedIn = new UserProfile
            {
                ProfileId = Environment.GetEnvironmentVariable("GAME_FB_USER_ID") ?? "100000000000001",
                FirstName = names[0],
                LastName = names.Length > 1 ? names[1] : string.Empty
            };
            ProfileEvents.OnLoginFinished(loggedIn, payload);
        }

        public static void Logout(Provider provider)
        {
            ProfileEvents.OnLogoutStarted(provider);
            loggedIn = null;
            ProfileEvents.OnLogoutFinished(provider);
        }

        // Images the users posted to their feeds, by user id: the message, the file name and the image.
        static readonly Dictionary<string, List<Tuple<string, string, Texture2D>>> uploads = new Dictionary<string, List<Tuple<string, string, Texture2D>>>();

        // The image goes to the signed-in user's feed; no one signed in, nothing is posted. No code listens to the social action events.
        public static void UploadImage(Provider provider, string message, string fileName, Texture2D tex2D, string payload = "", Reward reward = null)
        {
            if (loggedIn == null)
            {
                return;
            }
            if (!uploads.ContainsKey(loggedIn.ProfileId))
            {
                uploads[loggedIn.ProfileId] = new List<Tuple<string, string, Texture2D>>();
            }
            uploads[loggedIn.ProfileId].Add(Tuple.Create(message, fileName, tex2D));
        }
    }
}
