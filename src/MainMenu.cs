/*
 * Runs the main menu and the in-game HUD. It opens dialogs from button clicks, copies player stats
 * into HUD widgets every frame, and reacts to Soomla profile events and Bee7 game-wall callbacks.
 * Awake publishes the static instance and subscribes the profile handlers, which OnDestroy removes
 * again. Login, logout and profile-initialized events lead into CheckFacebookState or
 * OnLogoutFinished; these check authorization through MiteNixModule, sync the save with the server
 * and may reload MainScene. Leaderboard data fetched during that sync is cached in a static field,
 * and UpdateNewBeatScore later reads it to pick the score target shown during a run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Soomla.Profile;
using SeltaDor.RestfulClient.Game;
using UnityEngine.Advertisements;

/// <summary>
/// Awake registers this object as the Bee7 listener through SetEventListener(this). The onBee7
/// methods near the end handle the wall's availability, visibility and rewards.
/// </summary>
public class MainMenu : UIDialog, Bee7.Bee7GameWallPlugin.IEventListener
{
    public GameObject btnHolder;
	public GameObject charBtn;
	public GameObject shopBtn;
	public GameObject multiplayBtn;
	/// <summary>
	/// UpdateNewBeatScore fills this notice with the score to beat and an avatar texture, then
	/// activates it.
	/// </summary>
	public HightScoreNoticeComp scoreNotice;
	public GameObject pauseBtn;
	public ParticleSystem chargeBooster;
    public Text noticeText;
    public GameObject questNotice;
    public Text questNoticeReward;
	public GameObject btnRecord;
	
    public GameObject inGameBtn;	

    public Text starText;
    public Text multiplierText;
    public Image skillCharge;
    public GameObject menuBtn;
    /// <summary>
    /// Awake sets this to the most recently awoken menu. PauseMenu reaches ShowRecording through
    /// it.
    /// </summary>
    public static MainMenu instance;
    public GameObject chargeBar;

	public Button btnFacebook;

    public Text distanceText;

    public GameObject warningPr;
    public GameObject warningBG;

    public GameObject[] warnings;
	
	public GameObject[] CdArr;	//visual cooldown arr
	public GameObject skillCooldownPr;	//cooldown prefb

	public Image skillCoolDown;
	public Image skillIcon;
	public GameObject chargeBarEffect;
	/// <summary>
	/// Update subtracts this amount of fill per second from skillCoolDown while isShowSkillCollDown
	/// is true.
	/// </summary>
	private float skillMinus;
	private bool isShowSkillCollDown;

	
	/// <summary>
	/// The cache is static, so it outlives a reload of MainScene. It stays null until
	/// GetFacebookScoreDataList receives a reply.
	/// </summary>
	private static FBScoreDataList leaderboardData;
	
	//bee7
	private static string BEE7_API_KEY = "YOUR_BEE7_API_KEY";
  	private static bool BEE7_SHOW_REWARDS = true;
  	
  	public GameObject btnMoreGame;
	/// <summary>
	/// Holds the plugin's shared instance, which Awake assigns. Update and OnMoreGameClick rely on
	/// it, so neither may run before Awake.
	/// </summary>
	public Bee7.Bee7GameWallPlugin Bee7GameWall
    {
        get;
        set;
    }
	
    public GameObject iconRecording;

    /// <summary>
    /// The profile events are accessed through the class, so each subscription here must be matched
    /// by a removal in OnDestroy. Otherwise the event would keep a destroyed menu after each scene
    /// reload, because every reload creates a new menu that subscribes again.
    /// </summary>
    void Awake()
    {
        instance = this;
        inGameBtn.SetActive(false);
        menuBtn.SetActive(true);
        // Hides multiplayer while GameConst.IS_IN_REVIEW is set. SetupMultiplayBtn repeats the
        // same check for later calls.
        multiplayBtn.SetActive(!GameConst.IS_IN_REVIEW);
        
        ProfileEvents.OnSoomlaProfileInitialized += OnProfileInitialized;
        ProfileEvents.OnLoginFinished += OnLoginFinished;
		ProfileEvents.OnLoginFailed += OnLoginFailed;
		ProfileEvents.OnLogoutFinished += OnLogoutFinished;
		ProfileEvents.OnLoginStarted += OnLoginStarted;
		ProfileEvents.OnLogoutStarted += OnLogoutStarted;
		ProfileEvents.OnLoginCancelled += OnLoginCancelled;
        
        //bee7
        Bee7GameWall = Bee7.Bee7GameWallPlugin.SharedInstance;
  		Bee7GameWall.SetEventListener(this);
  		Bee7GameWall.Initialize(BEE7_API_KEY,BEE7_SHOW_REWARDS);
    }

    void OnDestroy()
    {
        ProfileEvents.OnSoomlaProfileInitialized -= OnProfileInitialized;
        ProfileEvents.OnLoginFinished -= OnLoginFinished;
		ProfileEvents.OnLoginFailed -= OnLoginFailed;
		ProfileEvents.OnLogoutFinished -= OnLogoutFinished;
		ProfileEvents.OnLoginStarted -= OnLoginStarted;
		ProfileEvents.OnLogoutStarted -= OnLogoutStarted;
		ProfileEvents.OnLoginCancelled -= OnLoginCancelled;
    }

    /// <summary>
    /// Shows a notice, then calls MiteNixModule.CheckForUpdate. A successful reply marked invalid
    /// opens a message dialog whose callback opens a URL, and CheckFacebookState is not called on
    /// that path. A valid reply, or a failed request, falls through to CheckFacebookState, so an
    /// unreachable update check does not hold up login handling.
    /// </summary>
    private void OnProfileInitialized()
    {
        UIController.IsLoading = true;
        UISingleton<UIManage>.Instance.AddMessage(string.Format("{0}", GameController.instance.configStrings[184]),
            UINotification.NotificationType.Alerts, true);
        MiteNixModule.CheckForUpdate(
            (rs) =>
            {
                // The flag is lowered before branching. CheckFacebookState raises it again for its
                // own request.
                UIController.IsLoading = false;
                if (rs.StatusCode == SeltaDor.RestfulClient.ResponseStatus.SUCCESS)
                {
                    if (!rs.IsValid)
                    {
                        UIController.instance.ShowMessageDialog(
                            new Callback((bool isYes) =>
                            {
                                Application.OpenURL("https://play.google.com/store/apps/details?id=vn.ralnerex.fairyrush");
                                return true;
                            }), false, GameController.instance.configStrings[151]);
                    }
                    else
                    {
                        if (FB.IsLoggedIn)
                        {
                            UISingleton<UIManage>.Instance.AddMessage(
                                string.Format("{0}", GameController.instance.configStrings[185]),
                                UINotification.NotificationType.Alerts, true);
                        }
                        CheckFacebookState();
                    }
                }
                else
                {
                    CheckFacebookState();
                }
            }
        );
    }
	
	/// <summary>
	/// Clears both stored tokens as soon as a login begins. The loading flag raised here is lowered
	/// by OnLoginCancelled, by OnLoginFailed, or by the callback that CheckFacebookState starts
	/// after OnLoginFinished.
	/// </summary>
	private void OnLoginStarted(Provider p, string payload)
    {
        UIController.IsLoading = true;
        SGMemorize.ClearAuthorizeToken();
        SGMemorize.ClearRefreshToken();
    }
    
	private void OnLoginCancelled(Provider p, string payload)
    {
        UIController.IsLoading = false;
    }
    
	/// <summary>
	/// The callback inside OnLogoutFinished lowers the flag raised here.
	/// </summary>
	private void OnLogoutStarted(Provider p)
    {
        UIController.IsLoading = true;
    }
	
	private void OnLoginFinished(UserProfile UserProfile, string payload)
    {
        CheckFacebookState();
    }
	
	/// <summary>
	/// CheckFacebookState still runs after a failure, so the Facebook button is shown again when no
	/// Facebook login is reported.
	/// </summary>
	private void OnLoginFailed(Provider p, string msg, string payload)
    {
        UISingleton<UIManage>.Instance.AddMessage(string.Format("{0}", GameController.instance.configStrings[186]),
            UINotification.NotificationType.Alerts, true);
        CheckFacebookState();
        UIController.IsLoading = false;
    }
	
	/// <summary>
	/// On logout, the local game data is uploaded while the session is still valid. Tokens and
	/// local data are then wiped and the scene is reloaded, so the next player starts clean; a
	/// save whose upload failed stays, so its progress is not lost.
	/// </summary>
	private void OnLogoutFinished(Provider provider)
    {
        MiteNixModule.ValidateAndAuthorizeResult(
            (rs) => {
                UIController.IsLoading = false;
                // With valid authorization the save is uploaded first. Tokens are cleared in the
                // upload callback whatever the result, but the save is deleted only on success.
                if (rs)
                {
                    UIController.IsLoading = true;
                    MiteNixModule.UploadGameData((upRs) =>
                    {
                        SGMemorize.ClearRefreshToken();
                        SGMemorize.ClearAuthorizeToken();
                        if (upRs.StatusCode == SeltaDor.RestfulClient.ResponseStatus.SUCCESS)
                        {
                            SGStorage.DeleteGameData();
                        }
                        // Reloading rebuilds the menu, and the new menu's Awake subscribes the
                        // profile events again.
                        Application.LoadLevel("MainScene");
                    });
                }
                else
                {
                    // Without valid authorization nothing is uploaded, so the local save is
                    // deleted with no server copy made here.
                    SGMemorize.ClearAuthorizeToken();
                    SGMemorize.ClearRefreshToken();
                    SGStorage.DeleteGameData();
                    Application.LoadLevel("MainScene");
                }
            }
        );
    }
	
    /// <summary>
    /// The Facebook button starts hidden. CheckFacebookState shows it when SNSController reports no
    /// Facebook login.
    /// </summary>
    void Start()
    {
		btnFacebook.gameObject.SetActive(false);
    }

    public void SetupMultiplayBtn()
    {
        multiplayBtn.SetActive(!GameConst.IS_IN_REVIEW);
    }

    public void OnComboClick(GameObject cb)
    {
        // The clicked object's name must be an integer, because int.Parse throws on any other
        // name. For example, an object named "3" starts combo 3.
        StartCoroutine(RandomGeneratePlatform.instance.GeneratePlatformCombo(int.Parse(cb.name)));
    }

    /// <summary>
    /// Copies player state into the HUD every frame. Skill charge is shown as a fraction of 100, so
    /// a charge of 50 fills half the bar.
    /// </summary>
    void Update()
    {
        if (chargeBarEffect.activeSelf)
        {
            // Turns the glow 40 degrees per frame, so its speed depends on frame rate, not on
            // time.
            chargeBarEffect.transform.localEulerAngles += new Vector3(0, 0, 40);
        }

        starText.text = PlayerControl.instance.directMove.stars.ToString();
        multiplierText.text = "x" + PlayerControl.instance.multiplier;
        skillCharge.fillAmount = PlayerStats.instance.skillCharge/100f;
        distanceText.text = PlayerControl.instance.GetCurrentScore().ToString();
        
        // The glow is shown only at a charge of 100 or more, and never for the Crin character. The
        // activeSelf checks keep SetActive from being called every frame.
        if (PlayerStats.instance.skillCharge >= 100 && PlayerControl.instance.cType != CharacterType.Crin)
        {
            if (!chargeBarEffect.activeSelf)
            {
                chargeBarEffect.SetActive(true);
            }
        }
        else
        {
            if (chargeBarEffect.activeSelf)
            {
                chargeBarEffect.SetActive(false);
            }
        }
        
        if (isShowSkillCollDown)
        {
            // Image.fillAmount is clamped to 0..1, so the bar stops at empty. For example, a
            // skillMinus of 0.2 empties a full bar in 5 seconds.
            skillCoolDown.fillAmount -= skillMinus * Time.deltaTime;
        }
        
        // The back key only closes the Bee7 wall when it is visible. Otherwise Escape does nothing
        // here.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
        	if (Bee7GameWall.GameWallVisible)
        	{
        		Bee7GameWall.onBackPressed();
        	}
        }
    }

    public void ChangePauseBtnState(bool isShow)
    {
        pauseBtn.SetActive(isShow);
    }
    
	public void OnEveryPlayClick()
	{
		Everyplay.Show();
	}
	
    public void OnRankingClick()
    {
        UILeaderBoard.FORCE_GET = true;
        UIController.instance.ShowDialog("UILeaderBoard", true);
		AnalyticsController.AnalyticFirstDialogOpen("UILeaderBoard");
    }

    public void OnPauseClick()
    {
        UIController.instance.ShowDialog("UIPause", true);
    }
	
	/// <summary>
	/// Passing true shows the recording icon and hides the record button. Passing false hides the
	/// icon and shows the button only when Everyplay reports both general support and recording
	/// support.
	/// </summary>
	public void ShowRecording(bool show)
	{
		if (show) {
            iconRecording.SetActive(true);
            btnRecord.SetActive(false);
        } else {
            btnRecord.SetActive(Everyplay.IsSupported() && Everyplay.IsRecordingSupported());
            iconRecording.SetActive(false);
        }
	}
	
	public void OnRecordClick()
	{
		// Recording starts only when both support checks pass. Otherwise the click changes
		// nothing.
		if (Everyplay.IsRecordingSupported() && Everyplay.IsSupported())
		{
			Everyplay.StartRecording();
			ShowRecording(true);
		}
		else
		{
		}
			
	}

    public void OnGiftClick()
    {
        UIController.instance.ShowDialog("UIGift", true);
		AnalyticsController.AnalyticFirstDialogOpen("UIGift");
		AnalyticsController.AnalyticDialogOpen(("UIGift"));
    }

    public void OnDailyQuestClick()
    {
        UIController.instance.ShowDialog("UIDailyQuest", true);
		AnalyticsController.AnalyticFirstDialogOpen("UIDailyQuest");
		AnalyticsController.AnalyticDialogOpen(("UIDailyQuest"));
    }

    /// <summary>
    /// The shop handlers read curDlg right after ShowDialog and expect it to be the shop that was
    /// just opened. Each handler then selects one tab.
    /// </summary>
    public void OnCharacterClick()
    {
        UIController.instance.ShowDialog("UIShop", true);
        UIShop shop = UIController.instance.curDlg.GetComponent<UIShop>();
        shop.OnCharacterClick();
		AnalyticsController.AnalyticFirstDialogOpen("Character");
    }

    public void OnShopClick()
    {
        UIController.instance.ShowDialog("UIShop", true);
        UIShop shop = UIController.instance.curDlg.GetComponent<UIShop>();
		AnalyticsController.AnalyticFirstDialogOpen("Item");

        shop.OnItemClick();
    }

    public void OnGachaClick()
    {
        UIController.instance.ShowDialog("UIShop", true);
        UIShop shop = UIController.instance.curDlg.GetComponent<UIShop>();
        shop.OnGachaTabClick();
    }

    /// <summary>
    /// Hides any open message dialog first. The source is passed through to the shop, for example
    /// "Upgrade Item" from MenuItemComp.
    /// </summary>
    public void OnIAPClick(string source)
    {
        //show shop
        UIController.instance.HideMessageDialog();
        UIController.instance.ShowDialog("UIShop", true);
        UIShop shop = UIController.instance.curDlg.GetComponent<UIShop>();
        shop.OnShopClick(source);
    }

    public void ChangeSkillIcon(SkillType type)
    {
        // The enum value indexes skillsIcon, so that array must follow SkillType's order and cover
        // every value.
        skillIcon.sprite = UIController.instance.skillsIcon[(int)type];
    }

    /// <summary>
    /// Ends with ShowRecording(false), so the record button reappears when recording is supported.
    /// </summary>
    public void StartOfflineGame()
    {
        GameController.instance.StartGame();
        GameController.instance.isOnlineGame = false;
        menuBtn.SetActive(false);
		AnalyticsController.AnalyticFirstDialogOpen("PlayGame");
		ShowRecording(false);
    }

    public void ChargeBoosterEfect(bool isPlay)
    {
        if (isPlay)
        {
            chargeBooster.Play();
        }
        else
        {
            chargeBooster.Stop();
        }
    }

    /// <summary>
    /// Multiplayer counterpart of StartOfflineGame. It leaves menuBtn and the record button
    /// unchanged.
    /// </summary>
    public void StartGame()
    {
        GameController.instance.StartGameWithNextpeer();
        GameController.instance.isOnlineGame = true;
		AnalyticsController.AnalyticsMultiplayClick();
		AnalyticsController.AnalyticFirstDialogOpen("Multiplay");
    }

    public void OnAdClick()
    {
        // Only a finished ad grants a gacha egg, one per view. A skipped or failed view grants
        // nothing, and a click while no ad is ready is ignored.
        if (Advertisement.IsReady())
        {
            ShowOptions options = new ShowOptions();
            options.resultCallback = delegate(ShowResult result)
            {
                if (result == ShowResult.Finished)
                {
                    PlayerControl.instance.gachaEgg++;
                }
                else
                {
                }
            };

            Advertisement.Show(null, options);
        }
        else
        {
        }
    }
    public void OnOptionClick()
    {
        UIController.instance.ShowDialog("UIOption", true);
    }
    
    /// <summary>
    /// Shows the Facebook button only when SNSController reports no Facebook login, then checks
    /// authorization. On success it greets the player and downloads the server save. On failure it
    /// shows a notice and only refreshes the leaderboard cache.
    /// </summary>
    public void CheckFacebookState()
    {
    	btnFacebook.gameObject.SetActive(!SNSController.IsFacebookLoggedIn);
    
        UIController.IsLoading = true;
        MiteNixModule.ValidateAndAuthorizeResult(
            (rs) => {
                UIController.IsLoading = false;
                if (rs)
                {
                    // A greeting needs a stored name or a Facebook login. A non-empty Facebook
                    // full name takes priority over the stored name.
                    if (!string.IsNullOrEmpty(SGStorage.FullName) || SNSController.IsFacebookLoggedIn)
                    {
                        string fbName = SGStorage.FullName;
                        if (!string.IsNullOrEmpty(SNSController.FacebookFullName))
                        {
                            fbName = SNSController.FacebookFullName;
                        }
                        string logInString = string.Empty;
						// The greeting string depends on whether a name was stored before. For
						// example, an empty SGStorage.FullName with a Facebook name set picks
						// string 189, and the Facebook name is then saved as FullName.
						if (string.IsNullOrEmpty(SGStorage.FullName))
						{
							// {1} puts the greeting text first, and {0} adds the name after it in
							// italics using Unity rich text.
							logInString = string.Format("{1} <i>{0}</i>", fbName, GameController.instance.configStrings[189]);
						}
						else
						{
							logInString = string.Format("{1} <i>{0}</i>", fbName, GameController.instance.configStrings[190]);
						}

						SGStorage.FullName = fbName;
						UISingleton<UIManage>.Instance.AddMessage(logInString, UINotification.NotificationType.Alerts,
							true);
                    }

                    UIController.IsLoading = true;
                    MiteNixModule.DownloadGameData((dlRs) =>
                    {
                        UIController.IsLoading = false;
                        // The leaderboard is fetched whatever the download result.
                        GetFacebookScoreDataList();
                        // The local save wins when its version is at least the server's. For
                        // example, local 5 against server 5 is uploaded and the scene reloads.
                        // With server 6, nothing is uploaded and no reload happens here. A reply
                        // without game data, as for a new account, uploads the local save too.
                        if (dlRs.StatusCode == SeltaDor.RestfulClient.ResponseStatus.SUCCESS && (dlRs.GameData == null || SGStorage.Data.Version >= dlRs.GameData.Version))
                        {
                            UIController.IsLoading = true;
                            // The upload result is not checked, and the scene reloads either way.
                            MiteNixModule.UploadGameData((upRs) =>
                            {
                                Application.LoadLevel("MainScene");
                            });
                        }
                    });
                }
                else
                {
                    UISingleton<UIManage>.Instance.AddMessage(string.Format("{0}", GameController.instance.configStrings[188]),
                        UINotification.NotificationType.Alerts, true);
					GetFacebookScoreDataList();
                }
            });
    }

    public void FeatureTutContinue()
    {
        // Advances the feature tutorial from step 2 to 3 by highlighting the character button, or
        // from 5 to 6 by highlighting the shop button. Any other step is left unchanged.
        // MenuItemComp.OnUpgradeClick picks up the tutorial at step 6.
        if (GameController.instance.curFeatureTutStep == 2)
        {
            UIController.instance.SetBlackBgForBtn(charBtn);
            UIController.instance.ShowTutText(GameController.instance.configStrings[219]);
            GameController.instance.curFeatureTutStep = 3;
        }
        else if (GameController.instance.curFeatureTutStep == 5)
        {
            UIController.instance.SetBlackBgForBtn(shopBtn);
            UIController.instance.ShowTutText(GameController.instance.configStrings[213]);
            GameController.instance.curFeatureTutStep = 6;
        }
    }
	
	/// <summary>
	/// The cache is replaced only when the callback runs. While a request is pending, or when
	/// FB.IsLoggedIn is false, the older cache stays.
	/// </summary>
	private void GetFacebookScoreDataList() {
		if (FB.IsLoggedIn) {
			FBLeaderBoard.GetBoard(FB.AppId, 0, call => {
				leaderboardData = call;				
			});
		}
	}
	
    public void OnFacebookClick()
    {
        SNSController.LoginFacebook();
    }
    
	private void OnApplicationQuit() {
		
	}
    

	/// <summary>
	/// Reuses cooldown slots. An active slot already showing the same sprite is restarted;
	/// otherwise the first inactive slot is activated. For example, with sprite A in slot 0, a
	/// request for B takes slot 1 and a new request for A restarts slot 0. When every slot is busy
	/// with other sprites, the request is dropped.
	/// </summary>
	public void ShowSkillCooldown(Sprite img, float time)
	{
		for (int i = 0; i < CdArr.Length; ++i)
		{
			if (CdArr[i].activeSelf)
			{
				if (CdArr[i].GetComponent<SkillCooldownComp>().skillIcon.sprite == img)
                {
                    CdArr[i].GetComponent<SkillCooldownComp>().Init(img, time);
                    return;
                }
			}
		}

		for (int i = 0; i < CdArr.Length; ++i)
		{
			if (!CdArr[i].activeSelf)
			{
				CdArr[i].SetActive(true);
				CdArr[i].GetComponent<SkillCooldownComp>().Init(img, time);
				return;
			}
		}

	}

    /// <summary>
    /// Quest and high-score notices share one animation and one text. The reward row is shown here
    /// and hidden in ShowHighScoreNotice.
    /// </summary>
    public void ShowQuestNotice(int reward)
    {
        questNoticeReward.transform.parent.gameObject.SetActive(true);
        questNoticeReward.text = reward.ToString();
        questNotice.GetComponent<Animation>().Play("QuestNotice");
        noticeText.text = GameController.instance.configStrings[124];
    }


    public void ShowHighScoreNotice()
    {
        questNoticeReward.transform.parent.gameObject.SetActive(false);
        questNotice.GetComponent<Animation>().Play("QuestNotice");
        noticeText.text = GameController.instance.configStrings[125];
    }

    public void HideBtn()
    {
        btnHolder.SetActive(false);
    }

    public void ShowBtn()
    {
        btnHolder.SetActive(true);
    }

    /// <summary>
    /// Meant for StartCoroutine, and direction must be a valid index into warnings. Each of 3
    /// rounds toggles the arrow and background for 0.5 s with a sound, then toggles them back for
    /// 0.5 s, so the warning lasts 3 s. Each object ends in its starting state. WaitForSeconds uses
    /// scaled time, so a pause stretches the warning.
    /// </summary>
    public IEnumerator WarningAppear(int direction)
    {
        foreach (var g in warnings)
        {
            g.SetActive(false);
        }

        warningPr.SetActive(true);
        var warningDirection = warnings[direction];
        for (int i = 0; i < 3; ++i)
        {
            warningDirection.SetActive(!warningDirection.activeSelf);
            warningBG.SetActive(!warningBG.activeSelf);
            AudioManager.instance.PlaySound(AudioClipManager.instance.fxWarn);
            yield return new WaitForSeconds(0.5f);
            
            warningDirection.SetActive(!warningDirection.activeSelf);
            warningBG.SetActive(!warningBG.activeSelf);
            yield return new WaitForSeconds(0.5f);
        }
        warningPr.SetActive(false);
    }

    public void SetupBeatScore()
    {
        StartCoroutine(UpdateNewBeatScore());
    }

    /// <summary>
    /// Picks the lowest friend score still above the current score. For example, friends at 120,
    /// 300 and 80 with a current score of 100 give 120. That friend's avatar is downloaded before
    /// the notice is activated. If no friend is above the current score, the target is 0 with the
    /// default avatar.
    /// </summary>
    private IEnumerator UpdateNewBeatScore()
    {
        if (FB.IsLoggedIn && leaderboardData != null && leaderboardData.data != null && leaderboardData.data.Count > 0)
        {
            List<FBScoreData> dataInUse = new List<FBScoreData>();
				float min = 0;
				FBUserData userData = null;
				foreach (FBScoreData scoreData in leaderboardData.data)
				{
					if (scoreData.score > PlayerControl.instance.GetCurrentScore())
					{
						dataInUse.Add(scoreData);
					}
				}
				
				if (dataInUse.Count > 0)
                {
                	min = dataInUse[0].score;
                	userData = dataInUse[0].user;
                	foreach (FBScoreData scoreData in dataInUse)
					{
						if (scoreData.score < min)
						{
							min = scoreData.score;
                            userData = scoreData.user;
						}
					}
                }
				
                if (userData != null)
				{
                    WWW www = new WWW(userData.avatar);
					yield return www;
					scoreNotice.Init(min, www.texture);
                }
				else
				{
					scoreNotice.Init(0, UIController.instance.defaultAvt);
				}
        }
        else
        {
			// Without friend data, or with an empty friend list, the player's own stored high
			// score is the target.
			if (SGStorage.HighScore > PlayerControl.instance.GetCurrentScore())
            {
                scoreNotice.Init(SGStorage.HighScore, UIController.instance.defaultAvt);
            }
            else
			{
				scoreNotice.Init(0, UIController.instance.defaultAvt);
			}
        }
        scoreNotice.gameObject.SetActive(true);
    }
    
    //bee7
    public void onBee7GameWallAvailable(bool available)
	{
		if (available)
		{
			btnMoreGame.SetActive(true);
		}
		else
		{
			btnMoreGame.SetActive(false);
		}
	}
	
  	public void onBee7Reward (string reward)
	{
		// The reward arrives as JSON. Only an integer virtualCurrencyAmount is added as coins and
		// saved at once; when the key is missing, nothing is granted.
		Dictionary<string, object> json = EveryplayDictionaryExtensions.JsonToDictionary(reward);
		int coin = 0;
        if(json.TryGetValue<int>("virtualCurrencyAmount", out coin)) {
            PlayerControl.instance.AddCoin(coin, "Bee7");
            GameController.instance.SaveGame();
        }
	}
	
	/// <summary>
	/// Mirrors wall visibility into UIController.IsLoading.
	/// </summary>
	public void onBee7GameWallVisible(bool visible)
	{
		if (visible) {
			UIController.IsLoading = true;
		} else {
			UIController.IsLoading = false;
		}
	}
	
	public void OnMoreGameClick()
	{
		// The wall is shown only when the plugin reports it as enabled.
		if(Bee7GameWall.isGameWallEnabled())
		{
			Bee7GameWall.showGameWall();
		}
	}
}
