/*
 * Shared constants: the version text, store and social link strings, key names, and reward and
 * price values. Computed properties give the version as a number and the chosen language.
 */
using UnityEngine;

public class GameConst {
    public const string GAME_VERSION = "1.3";
    /// <summary>
    /// Unlike the const members, these two are static fields, so code can change them at run time;
    /// the property below returns the negation of the first.
    /// </summary>
    public static bool NOT_IN_REVIEW = false;
    public static bool IN_REVIEW_IOS = true;
    public static float GAME_VERSION_FLOAT {
        get {
            // float.TryParse writes 0 on failure, so the default 1 survives only an empty version
            // string. "1.3" gives 1.3 whatever the device's culture.
            float rs = 1;
            if (!string.IsNullOrEmpty(GAME_VERSION)) {
                float.TryParse(GAME_VERSION, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out rs);
            }
            return rs;
        }
    }

    //used for control review on store {first time on app store  ios })
    public static bool IS_IN_REVIEW {
        get { return !NOT_IN_REVIEW; }
    }

    public static Language Language{
        get { 
            // Reads the stored int (default 0) and compares it with each enum member's underlying
            // value; any value that matches neither member falls back to English.
            int rs = PlayerPrefs.GetInt("Language",0);
            if(rs == Language.English.GetHashCode()){
                return Language.English;
            }
            if(rs == Language.Vietnamese.GetHashCode()){
                return Language.Vietnamese;
            }
            return Language.English;
        }
    }

    public const string MARKET_ANDROID = "https://play.google.com/store/apps/details?id=com.example.runnergame";

    public const string MARKET_IOS = "https://itunes.apple.com/us/app/idAPP_STORE_ID";

    public const string HOME_PAGE = "http://runnergame.example";

    public const string YOUTUBE = "https://www.youtube.com/channel/YOUTUBE_CHANNEL_ID";
    public const string TWITTER = "https://twitter.com/examplerunnergame";

    public const string PR_CURRENT_TRAIL = "CurrentTrail";
    public const string FACEBOOK_PAGE = "fb://profile/FACEBOOK_PAGE_ID";

    public const float candyGemPrice = 0.5F;
  
    public const int SHARE_REWARD_STAR = 10;

    public const string PR_FB_INVITE_FRIEND = "FB_INVITE";
    public const string TIME_CHECK_ADS = "TIME_CHECK_ADS";
    public const string FacebookPageId = "FACEBOOK_PAGE_ID";

    public const string CURRENT_SKIN = "CurrentSkin";

}
