//import modules
using System;


using UnityEngine;
using UnityEngine.UI;
using Facebook;
//eof:import

public class GiftComp : MonoBehaviour
{
    //PUBLIC:
    public UIGift main;
    public Text mess;
    public Text giftAmountText;
    public Text actionText;
    public GameObject btnTake;
    public GameObject btnAction;
    public GameObject check;
    /// <summary>
    /// Identifies the gift row: its integer value indexes main.configGift, and its name forms the
    /// giftData key.
    /// </summary>
    public GiftType type;

    //PRIVATE
    int rewardAmount;

    //PUBLIC
    public Image icon;
    public Sprite iconStar;
    public Sprite iconGem;
    /// <summary>
    /// True when the config row gives stars; rewardAmount then holds stars, otherwise gems.
    /// </summary>
    public bool IsRewardStar { get; private set; }

    bool isInit;

    //IMP PUBLIC
    public void Init(GiftType type)
    {
        // Init rebuilds the whole row from config and storage, and OnActionClick and TakeGift call
        // it again, so it must give the same result when run repeatedly.
        this.type = type;
        // The config row is comma-separated: field 1 and field 3 index configStrings for the
        // message and the action label, field 2 is stars and field 4 is gems; for example
        // "x,5,0,9,20" gives a 20-gem reward. A non-numeric field makes int.Parse throw.
        string[] config = main.configGift[(int)type].Split(',');

        int star = int.Parse(config[2]);
        int gem = int.Parse(config[4]);
        // Stars take priority, so a row with both a star and a gem amount pays only stars.
        IsRewardStar = star > 0;
        rewardAmount = (IsRewardStar) ? star : gem;
        icon.sprite = IsRewardStar ? iconStar : iconGem;

        giftAmountText.text = rewardAmount.ToString();
        mess.text = GameController.instance.configStrings[int.Parse(config[1])];
        actionText.text = GameController.instance.configStrings[int.Parse(config[3])];


        // Three states: already taken shows the check mark, condition met shows the take button,
        // otherwise the action button. CheckIsTakeGift also adds a 0 entry for keys it has not
        // seen.
        if (CheckIsTakeGift())
        {
            btnTake.SetActive(false);
            btnAction.SetActive(false);
            check.SetActive(true);
            // A Facebook login gift that has been taken hides its whole row.
            if (type == GiftType.FacebookLogin)
            {
                gameObject.SetActive(false);
            }
        }
        else
        {
            if (CheckIfValidTakeReward())
            {
                btnTake.SetActive(true);
                btnAction.SetActive(false);
                check.SetActive(false);
            }
            else
            {
                btnTake.SetActive(false);
                btnAction.SetActive(true);
                check.SetActive(false);
            }
        }

        // Whatever the state set above, the rate-app row stays hidden while GameConst.IS_IN_REVIEW
        // is true.
        if (type == GiftType.RateApp)
        {
            gameObject.SetActive(!GameConst.IS_IN_REVIEW);
        }

        isInit = true;
    }

    /// <summary>
    /// The rate, YouTube and Twitter actions store their PlayerPrefs flag before Init runs again,
    /// so CheckIfValidTakeReward finds the flag and shows the take button. The Facebook actions
    /// depend on FB.IsLoggedIn instead.
    /// </summary>
    public void OnActionClick()
    {
        switch (type)
        {
            case GiftType.FacebookLogin:
                {
                    SNSController.LoginFacebook();
                    break;
                }

            case GiftType.FanpageLike:
                {
                    if (FB.IsLoggedIn)
                    {
                        Application.OpenURL("fb://profile/100000000000000");
                    }
                    else
                    {
                        SNSController.LoginFacebook();
                        // Closes the gift dialog after starting the login.
                        UIController.instance.HideDialog("UIGift");
                    }

                    break;
                }

            case GiftType.RateApp:
                {
                    Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.fairyrush");
                    PlayerPrefs.SetInt("RateApp", 1);
                    break;
                }
            case GiftType.SubYoutube:
                {
                    Application.OpenURL("https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID");
                    PlayerPrefs.SetInt("rw_subcribe_youtube", 1);
                    break;
                }
            case GiftType.FollowTwitter:
                {
                    Application.OpenURL("https://twitter.com/example_account");
                    PlayerPrefs.SetInt("rw_follow_twitter", 1);
                    break;
                }
        }
        Init(type);
    }

    public void TakeGift()
    {
        // This is the same key that CheckIsTakeGift reads, for example "FanpageLike_key"; setting
        // it to 1 marks the gift as taken.
        string key = type.ToString() + "_key";
        if (IsRewardStar)
        {
            PlayerControl.instance.AddCoin(rewardAmount, "Gift");

        }
        else
        {
            SGStorage.AddGem(rewardAmount, "Gift");
        }
        SGStorage.giftData[key] = 1;

        // The message joins configStrings[183], the amount and a unit string, which is index 26
        // for a star reward and index 74 for a gem reward.
        var message = string.Format("{0} {1} {2}", GameController.instance.configStrings[183], rewardAmount, GameController.instance.configStrings[IsRewardStar? 26 : 74]);
        UISingleton<UIManage>.Instance.AddMessage(message, UINotification.NotificationType.Alerts, true);
        GameController.instance.SaveGame();

        MiteNixModule.BuyOrUpgradeOK(null);

        // Running Init again switches the row to its check-mark state.
        Init(type);
    }

    /// <summary>
    /// Any nonzero value counts as taken. A missing key is added with 0, so even this check writes
    /// to giftData.
    /// </summary>
    bool CheckIsTakeGift()
    {
        string key = type.ToString() + "_key";
        if (SGStorage.giftData.ContainsKey(key))
        {
            if (SGStorage.giftData[key] == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        else
        {
            SGStorage.giftData.Add(key, 0);
            return false;
        }
    }

    /// <summary>
    /// Gift types outside this switch return false. For FanpageLike the Graph API answer arrives in
    /// a callback, which itself shows the take button when the response text is non-empty.
    /// </summary>
    bool CheckIfValidTakeReward()
    {
        bool isValid = false;
        switch (type)
        {
            case GiftType.FacebookLogin:
                {
                    if (FB.IsLoggedIn)
                    {
                        isValid = true;
                    }
                    break;
                }
            case GiftType.FanpageLike:
                {
                    if (FB.IsLoggedIn)
                    {
                      
                        FB.API("me/likes/100000000000000", HttpMethod.GET, delegate (FBResult result)
                        {
                            if (!string.IsNullOrEmpty(result.Text))
                            {
                                btnTake.SetActive(true);
                                btnAction.SetActive(false);
                                check.SetActive(false);
                                isValid = true;
                            }
                        });

                    }
                    else
                    {
                        // When the user is not logged in, the action label switches to
                        // configStrings[141].
                        actionText.text = GameController.instance.configStrings[141];
                        isValid = false;
                    }


                    break;
                }
            case GiftType.RateApp:
                {
                    if (PlayerPrefs.GetInt("RateApp", 0) == 0)
                    {
                        isValid = false;
                    }
                    else
                    {
                        isValid = true;
                    }
                    break;
                }
            case GiftType.SubYoutube:
                {
                    isValid = PlayerPrefs.GetInt("rw_subcribe_youtube", 0) != 0;
                    break;
                }
            case GiftType.FollowTwitter:
                {
                    isValid = PlayerPrefs.GetInt("rw_follow_twitter", 0) != 0;
                    break;
                }
        }
        return isValid;
    }
}//eof:GiftComp
