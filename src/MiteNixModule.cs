using System;
using SeltaDor.RestfulClient;
using SeltaDor.RestfulClient.Game;
using UnityEngine;

public class MiteNixModule
{
    public static void CheckForUpdate(Action<ResponseCheckUpdate> callback = null)
    {
        SGRestRequestManager.Instance.SendRequest(new RequestCheckUpdate(), callback);
    }

    public static void CheckReviewMode(Action<ResponseCheckReviewMode> callback = null)
    {
        SGRestRequestManager.Instance.SendRequest(new RequestCheckReviewMode(), callback);
    }

    public static void ValidateIAP(string product_id, string package_name, string purchase_token, Action<SGRestResponseBase> callback = null)
    {
        RuntimePlatform platform = RuntimePlatform.Android;
#if UNITY_IPHONE
        platform = RuntimePlatform.IPhonePlayer;
#else
        platform = RuntimePlatform.Android;
#endif

        RequestValidatePurchase request = new RequestValidatePurchase(platform, product_id, package_name, purchase_token);
        SGRestRequestManager.Instance.SendRequest(request, callback);
    }

    public static void PushScore(int score, Action<ResponseScoreInWeek> callback = null)
    {
        // Nothing to push: the callback still gets the week's standing, so a caller waiting on it
        // (UILeaderBoard's loading state) ends.
        if (score <= 0) { GetScore(callback); return; }
        SGRestRequestManager.Instance.SendRequest(new RequestPushScore(score), callback);
    }

    public static void PushAndGetScore(int score, Action<ResponseScoreInWeek> callback = null)
    {
        if (score <= 0) return;
        SGRestRequestManager.Instance.SendRequest(new RequestPushAndGetInWeekScore(score), callback);
    }

    public static void GetScore(Action<ResponseScoreInWeek> callback = null)
    {
        SGRestRequestManager.Instance.SendRequest(new RequestScoreInWeek(SGMemorize.IsAuthorize), callback);
    }

    public static void BuyOrUpgradeOK(Action callback = null)
    {
        UIController.IsLoading = true;

        ValidateAndAuthorizeResult(rs =>
        {
            UIController.IsLoading = false;
            if (rs)
            {
                UIController.IsLoading = true;
                UploadGameData(dlRs =>
                {
                    UIController.IsLoading = false;

                    // clear chunged flag if upload success
                    if (dlRs.StatusCode == ResponseStatus.SUCCESS)
                    {
                        SGStorage.CHANGED = false;
                    }

                    if (callback != null)
                    {
                        callback();
                    }
                });
            }
            else
            {
                if (callback != null)
                {
                    callback();
                }
            }
        });
    }

    public static void UploadGameData(Action<SGRestResponseBase> callback = null)
    {
        SGRestRequestManager.Instance.SendRequest(new RequestUploadGameData(), callback);
    }

    public static void DownloadGameData(Action<ResponseGetGameData> callback = null)
    {
        SGRestRequestManager.Instance.SendRequest(new RequestGetGameData(), callback);
    }

    public static void ValidateAndAuthorizeResult(Action<bool> callback = null)
    {
        ValidateAndAuthorize(() =>
        {
            if (callback != null)
            {
                callback(SGMemorize.IsAuthorize && SGMemorize.HasRefreshToken);
            }
        });
	}

    public static void ValidateAndAuthorize(Action callback = null)
    {
        // just check in case of has session and refresh_token
        if (SGMemorize.IsAuthorize)
        {
            SGRestRequestManager.Instance.ValidateToken((rs) =>
            {
                if (rs.StatusCode == ResponseStatus.SUCCESS)
                {
                    if (callback != null) { callback(); }
                }
                else
                {
                    if (!FB.IsLoggedIn || string.IsNullOrEmpty(FB.UserId))
                    {
                        SGMemorize.ClearRefreshToken();
						if (callback != null) 
                        { 
                            callback(); 
                        }
                    }
                    else
                    {
                        // have any refresh token avaiable
                        if (SGMemorize.HasRefreshToken)
                        {
                            SGRestRequestManager.Instance.Authorize(RequestAuthorize.Grant.RefreshToken,
                                                                    RequestAuthorize.AuthorizeProvider.FACEBOOK,
                                                                    FB.UserId,
                                                                    (cbRs) =>
                            {
                                if (cbRs.StatusCode == ResponseStatus.SUCCESS)
                                {
                                    if (callback != null) { callback(); }
                                }
                                else
                                {
                                    // make sure refresh token clear before check again.
                                    SGMemorize.ClearRefreshToken();
                                    ValidateAndAuthorize(callback);
                                }
                            });
                        }
                        else // request get refresh token
                        {
                            SGRestRequestManager.Instance.Authorize(RequestAuthorize.Grant.Password,
                                                                    RequestAuthorize.AuthorizeProvider.FACEBOOK,
                                                                    FB.UserId,
                                                                    (cbRs) =>
                            {
                                if (callback != null) { callback(); }            
                            });
                        }
                    }
                }
            });
		}
        else
        {
            // have any refresh token
            if (SGMemorize.HasRefreshToken)
            {
                SGRestRequestManager.Instance.Authorize(RequestAuthorize.Grant.RefreshToken,
                                                        RequestAuthorize.AuthorizeProvider.FACEBOOK,
                                                        FB.UserId,
                                                        (cbRs) =>
                {
                    if (cbRs.StatusCode == ResponseStatus.SUCCESS)
                    {
                        if (callback != null) { callback(); }
                    }
                    else
                    {
                        // make sure refresh token clear before check again.
                        SGMemorize.ClearRefreshToken();
                        ValidateAndAuthorize(callback);
                    }
                });
            }
			else
			{
				if (!FB.IsLoggedIn || string.IsNullOrEmpty(FB.UserId))
				{
					SGMemorize.ClearRefreshToken();
					if (callback != null) 
					{ 
						callback(); 
					}
				}
				else
				{
					SGRestRequestManager.Instance.Authorize(RequestAuthorize.Grant.Password, 
															RequestAuthorize.AuthorizeProvider.FACEBOOK,
															FB.UserId,
															(cbRs) =>
					{
						if (callback != null) { callback(); }            
					});
				}
			}
        }
    }
}
