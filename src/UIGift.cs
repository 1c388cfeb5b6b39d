/*
 * Runs a gift dialog that grants free gacha pulls in two ways: watching a rewarded ad or inviting
 * Facebook friends. Awake reads the gift config table once and spawns one gift button per row.
 * OnEnable decides, each time the dialog opens, whether the ad button or a notice is shown and
 * whether the invite button appears. The ad route shares a cooldown stored under the
 * TIME_CHECK_ADS PlayerPrefs key, which is written only after an ad finishes. Both routes set
 * GameController's free-gacha flag and count, then hand control to MainMenu.OnGachaClick.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using DG.Tweening;
using System.Linq;
using Facebook;
using Soomla.Profile;
using UnityEngine.Advertisements;
using Pathfinding.Serialization.JsonFx;

public class UIGift : UIDialog
{

    public GameObject fbInvite;
    public GameObject giftPrf;
    public Transform grid;
    public GameObject advBtn;
    public GameObject advNotice;

    /// <summary>
    /// Filled in Awake from the CSV reader. Only its Count is used here, to decide how many gift
    /// buttons to spawn.
    /// </summary>
    public Dictionary<int, string> configGift = new Dictionary<int, string>();

    void OnEnable()
    {
        if (!Application.isPlaying)
            return;
        // The cooldown is checked before ad readiness, so a ready ad stays hidden until enough
        // minutes have passed since the last finished ad.
        if (CheckCanViewAd())
        {
            if (Advertisement.IsReady())
            {
                advBtn.SetActive(true);
                advNotice.SetActive(false);
            }
            else
            {
                advBtn.SetActive(false);
                advNotice.SetActive(true);
            }
        }
        else
        {
            advBtn.SetActive(false);
            advNotice.SetActive(true);
        }

        // The invite button follows the login state at the moment the dialog is enabled and is not
        // refreshed while the dialog stays open.
        if (FB.IsLoggedIn)
        {
            fbInvite.SetActive(true);
        }
        else
        {
            fbInvite.SetActive(false);
        }
    }


    void Awake()
    {
        configGift = CSVReader.instance.ReadCsvFile("ConfigGift");
        // Row i becomes GiftType i, so buttons map to enum values by position and not by the
        // dictionary's keys. For example, three rows give GiftType 0, 1 and 2.
        for (int i = 0; i < configGift.Count; i++)
        {
            GameObject giftBtn = Instantiate(giftPrf);
            // Position and scale are reset after parenting, so each button sits at the grid slot's
            // origin at unit scale whatever the prefab held.
            giftBtn.transform.SetParent(grid);
            giftBtn.transform.localPosition = Vector3.zero;
            giftBtn.transform.localScale = Vector3.one;
            giftBtn.GetComponent<GiftComp>().Init((GiftType)i);
        }

    }

    public void OnCloseClick()
    {
        UIController.instance.HideDialog(name);
    }

    private bool CheckCanViewAd()
    {
        // Both values are minutes since 1970, and a missing key reads as 0. Example: a last ad at
        // minute 1000 with timeCheckAds 30 allows a new ad from minute 1031, since the test is
        // strictly greater than 1030.
        int timeCheckAdsBefore = PlayerPrefs.GetInt("TIME_CHECK_ADS", 0);
        int curServerTime = GameController.instance.MinuteSince1970();
        if (curServerTime > timeCheckAdsBefore + ConfigGameplay.instance.timeCheckAds)
        {
            return true;
        }
        return false;
    }


    public void OnAdClick()
    {
        if (CheckCanViewAd())
        {
            if (Advertisement.IsReady())
            {
                var options = new ShowOptions();
                // Only a Finished result grants the pull and records the time. Skipped or failed
                // ads show a message and leave the cooldown untouched.
                options.resultCallback = result =>
                {
                    if (result == ShowResult.Finished)
                    {
                        GameController.instance.isFreeGacha = true;
                        GameController.instance.numOfFreeGacha = 1;
                        MainMenu.instance.OnGachaClick();
                        int curServerTime = GameController.instance.MinuteSince1970();
                        PlayerPrefs.SetInt("TIME_CHECK_ADS", curServerTime);

                    }
                    else
                    {
                        UIManage.Instance.AddMessage(GameController.instance.configStrings[220], UINotification.NotificationType.Alerts, true);
                    }
                };
                Advertisement.Show(null, options);
            }
            else
            {
                // Switches to the notice if the ad became unavailable after the dialog opened,
                // matching what OnEnable would show.
                advBtn.SetActive(false);
                advNotice.SetActive(true);
            }
        }
        else
        {
            advBtn.SetActive(false);
            advNotice.SetActive(true);
        }
    }

    public void OnInviteClick()
    {
        // When logged out, a click only starts the login, and the player must click again to send
        // invites.
        if (!FB.IsLoggedIn)
        {
            SNSController.LoginFacebook();
            return;
        }
        // Create data for the request
        string message = GameController.instance.configStrings[209];
        List<object> filters = new List<object>();
        // The app_non_users filter limits the request dialog to friends who do not use the app
        // yet.
        filters.Add("app_non_users");

        // Show the Request Dialog
        FB.AppRequest(
            message,
            null,
            filters,
            null,
            10,
            String.Empty,
            "Invite Friends",
            delegate (FBResult result)
            {
                // Any null result, error or empty response ends the callback with no reward.
                if (result == null)
                    return;
                if (!string.IsNullOrEmpty(result.Error))
                    return;
                if (string.IsNullOrEmpty(result.Text))
                    return;

                FriendsInviteList friendsInvites = JsonReader.Deserialize<FriendsInviteList>(result.Text);
                if (friendsInvites.to == null)
                {
                    return;
                }

                // Count starts at the number of invited ids and drops once for each match in the
                // stored list. Example: 4 ids, one invited before, gives 3.
                int count = friendsInvites.to.Count;

                foreach (var newInvite in friendsInvites.to)
                {
                    foreach (var oldInvite in SGStorage.AlreadyInviteFriendList)
                    {
                        if (String.Equals(newInvite, oldInvite))
                        {
                            --count;
                        }
                    }
                }

                // The stored list is extended only after counting, so ids from this request do not
                // cancel themselves out.
                foreach (var newInvite in friendsInvites.to)
                {
                    if (!SGStorage.AlreadyInviteFriendList.Contains(newInvite))
                    {
                        SGStorage.AlreadyInviteFriendList.Add(newInvite);
                    }
                }


                // Rewards are capped at 10 pulls: 12 new friends still give 10, and 0 new friends
                // give nothing.
                if (count > 10)
                {
                    count = 10;
                }
                if (count > 0)
                {
                    GameController.instance.isFreeGacha = true;
                    GameController.instance.numOfFreeGacha = count;
                    MainMenu.instance.OnGachaClick();
                }

            }
        );
    }
}


/// <summary>
/// Shape of the invite response JSON read above. Only the recipient id list in to is used.
/// </summary>
public class FriendsInviteList
{
    public String request;
    public List<String> to;
}
