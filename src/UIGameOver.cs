/*
 * Shows the results of a finished run. One Init stores the run's values for the leaderboard and
 * starts ScoreTween, which counts score and coins up from their base values. The other Init sets
 * the text at once, with the coin bonuses marked in colour. The chosen character's model is shown
 * in its skin, and Soomla login events refresh the leaderboard with the stored _fb_ values. The
 * buttons lead home, to a replay, to the shop, to Facebook sharing of a screenshot and to
 * Everyplay recordings.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIGameOver : UIDialog
{
    public GridLayoutGroup grid;

	/// <summary>
	/// Values last passed to uiLeaderBoard, kept so a login that finishes after Init can pass them
	/// again.
	/// </summary>
	int _fb_distance;
	int _fb_bonus;
	int _fb_total;
    int _fb_coin;
    
    public GameObject starIcon;
    public Text shareText;
    public GameObject textMss;
    public GameObject btnShare, btnViewRecord;
    public Text totalScoreText, coinText;

	float baseScore;
	float bonusScore;

	float baseStar;
	float bonusStar;

    public Transform modelHolder;
	int distance;
    int star;
    int totalScore;
    int coin;

    public GameObject btnUpgrade, btnReplay, btnMenu;

    public UILeaderBoard uiLeaderBoard;

    /// <summary>
    /// Subscribes to the static Soomla login events; OnDestroy removes both handlers so the events
    /// stop calling into a destroyed dialog.
    /// </summary>
    void Awake()
    {
        Soomla.Profile.ProfileEvents.OnLoginFinished += OnLoginFinished;
        Soomla.Profile.ProfileEvents.OnLoginFailed += OnLoginFailed;
    }

    void OnDestroy()
    {
        Soomla.Profile.ProfileEvents.OnLoginFinished -= OnLoginFinished;
        Soomla.Profile.ProfileEvents.OnLoginFailed -= OnLoginFailed;
    }

    /// <summary>
    /// A login that completes while the dialog is hidden is ignored; otherwise the leaderboard is
    /// rebuilt from the values stored by the last Init.
    /// </summary>
    void OnLoginFinished(Soomla.Profile.UserProfile UserProfile, string payload)
    {
        if (!this.gameObject.activeSelf)
            return;
        if (uiLeaderBoard)
        {
            uiLeaderBoard.Init(this, _fb_total, _fb_coin, _fb_distance, _fb_bonus);
        }
    }

    void OnLoginFailed(Soomla.Profile.Provider p, string msg, string payload)
    {
        if (!this.gameObject.activeSelf)
            return;
        uiLeaderBoard.toggleHighScores.isOn = true;
    }

    /// <summary>
    /// StopCoroutine with a name only stops coroutines that were started by name, which is how Init
    /// starts ScoreTween, so hiding the dialog halts the count.
    /// </summary>
    void OnDisable()
    {
        if (!Application.isPlaying)
            return;
        StopCoroutine("ScoreTween");
    }

    /// <summary>
    /// Skips setup in edit mode and before GameController exists. Replay is hidden in online games,
    /// review mode hides the star icon and swaps the share text, and the share and record buttons
    /// appear only with a Facebook login or Everyplay recording support.
    /// </summary>
    void OnEnable()
    {
        if (!Application.isPlaying)
            return;

        if (GameController.instance == null)
            return;

        if (GameController.instance.featureTutorial)
        {
            grid.enabled = false;
        }
        else
        {
            grid.enabled = true;
        }

        textMss.SetActive(false);

        if (GameController.instance.isOnlineGame)
        {
            btnReplay.SetActive(false);
        }
        else
        {
            btnReplay.SetActive(true);
        }

        starIcon.SetActive(!GameConst.IS_IN_REVIEW);

        if (!GameConst.IS_IN_REVIEW)
            shareText.text = GameController.instance.configStrings[207];
        else
            shareText.text = GameController.instance.configStrings[135];

        if(SNSController.IsFacebookLoggedIn)
        {
            btnShare.SetActive(true);
        }
        else
        {
            btnShare.SetActive(false);
        }

        if(Everyplay.IsSupported() && Everyplay.IsRecordingSupported())
        {
            btnViewRecord.SetActive(true);
        }
        else
        {
            btnViewRecord.SetActive(false);
        }
    }

    public void OnViewRecordClick()
    {
        Everyplay.SetMetadata("score", totalScore);
        Everyplay.PlayLastRecording();
    }

    public void OnShareRecordClick()
    {
        Everyplay.ShowSharingModal();
    }

    /// <summary>
    /// Resets the game; at tutorial step 1 it moves to step 2 and resumes the tutorial in the main
    /// menu before the dialog hides.
    /// </summary>
    public void OnHomeClick()
    {
        GameController.instance.ResetToBegining();
        if(GameController.instance.featureTutorial && GameController.instance.curFeatureTutStep == 1)
        {
            GameController.instance.curFeatureTutStep = 2;
            MainMenu.instance.FeatureTutContinue();
        }
        UIController.instance.HideDialog(name);
    }

    public void OnRePlayClick()
    {
        GameController.instance.ResetToBegining();
        MainMenu.instance.StartOfflineGame();
        UIController.instance.HideDialog(name);
    }

    /// <summary>
    /// Captures a screenshot, and once that is done opens the message panel where the share text is
    /// written.
    /// </summary>
    public void OnShareClick()
    {
        ScreenshotCreator ss = GetComponent<ScreenshotCreator>();
        if (ss)
        {
            ss.Capture((tex) =>
            {
                textMss.SetActive(true);
            });
        }
    }

    public void OnCancelShareClick()
    {
        textMss.SetActive(false);
    }

    /// <summary>
    /// Uploads the captured screenshot to Facebook with the typed text and pays 10 coins outside
    /// review mode. It then hides the share button, so a single showing of the dialog shares once.
    /// </summary>
    public void OnShareFbClick(Text text)
    {
        textMss.SetActive(false);
        ScreenshotCreator ss = GetComponent<ScreenshotCreator>();
        if (ss)
        {
            Soomla.Profile.SoomlaProfile.UploadImage(Soomla.Profile.Provider.FACEBOOK, text.text , "current_screenshot.jpeg", ss.CurrentScreenshot, string.Empty, null);
            if (!GameConst.IS_IN_REVIEW)
                PlayerControl.instance.AddCoin(10, "Share FB");
        }
        btnShare.SetActive(false);

    }

    /// <summary>
    /// Cuts the totals to whole numbers for the leaderboard, with coins as baseStar plus bonusStar.
    /// bonusScore is the whole-number gap: a total of 1234.7 and a base of 1000.2 give 234.
    /// </summary>
    public void Init(float baseScore, float baseStar, float totalScore, float bonusStar, float distance)
    {
        float fbTotal = (int)totalScore;
        float fbCoin = baseStar + bonusStar;
        _fb_distance = (int)distance;
        _fb_total = (int)fbTotal;
        _fb_coin = (int)fbCoin;

        this.baseScore = baseScore;
        this.baseStar = baseStar;
        this.bonusStar = bonusStar;
        this.totalScore = (int)totalScore;
        bonusScore = (int)totalScore - (int)baseScore;
        _fb_bonus = (int)bonusScore;
        // Since bonusScore is the whole totalScore minus the whole baseScore, this gives back the
        // total cut to a whole number.
        this.totalScore = (int)baseScore + (int)bonusScore;

        if (uiLeaderBoard)
        {
            uiLeaderBoard.Init(this, (int)fbTotal, (int)fbCoin, (int)distance, (int)bonusScore);
        }

        foreach (Transform child in modelHolder)
        {
            child.gameObject.SetActive(false);
        }

        // CharType is used as the child index under modelHolder and cast to CharacterType for the
        // skin lookup, so the children follow the enum's order.
        int charType = PlayerPrefs.GetInt("CharType", 0);
        string curSkinKey = PlayerPrefs.GetString("CurrentSkin", "Default");
        // As in PlayerControl.SettingSkin, a skin this character lacks or has locked shows as Default.
        int skinId = 0;
        if (!SGStorage.Skins.TryGetValue(((CharacterType)charType).ToString() + curSkinKey, out skinId) || skinId <= 0)
        {
            curSkinKey = "Default";
        }
        Transform pref = modelHolder.GetChild(charType);
        pref.gameObject.SetActive(true);
        SkinnedMeshRenderer skin = pref.GetComponentInChildren<SkinnedMeshRenderer>();

        skin.material.SetTexture("_MainTex", PlayerControl.instance.charactersSkin[((CharacterType)charType).ToString()][curSkinKey].skinTexture);

        // Started by name so OnDisable can stop it.
        StartCoroutine("ScoreTween");
    }

    /// <summary>
    /// The step per frame is 1 for a bonus under 100, 10 from 100 to 999, and bonus/130 from 1000,
    /// so a large bonus takes about 130 steps; 2600 moves by 20. After a one second pause, score
    /// and coins rise together, then any remaining coins play BonusAnim on each step. The last
    /// lines set the exact totals, because a step can pass them.
    /// </summary>
    IEnumerator ScoreTween()
    {
        float totalScore = this.totalScore;
        float totalStar = baseStar + bonusStar;
        

        float scoreRate = 0;
        float starRate = 0;

        float showingScore = 0;
        float showingStar = 0;

        if (bonusScore < 100)
        {
            scoreRate = 1;
        }
        else if (bonusScore >= 100 && bonusScore < 1000)
        {
            scoreRate = 10;
        }
        else if (bonusScore >= 1000)
        {
            scoreRate = bonusScore / 130;
        }

        if (bonusStar < 100)
        {
            starRate = 1;
        }
        else if (bonusStar >= 100 && bonusStar < 1000)
        {
            starRate = 10;
        }
        else if (bonusStar >= 1000)
        {
            starRate = bonusStar / 130;
        }

        showingScore = baseScore;
        showingStar = baseStar;

        AudioManager.instance.PlayLoopingSound(AudioClipManager.instance.lfxScore);

        totalScoreText.text = showingScore.ToString("0");
        coinText.text = showingStar.ToString("0");

        // In the tutorial, the menu button is highlighted with its tutorial text before the count
        // starts.
        if (GameController.instance.featureTutorial)
        {
            UIController.instance.SetBlackBgForBtn(btnMenu);
            UIController.instance.ShowTutText(GameController.instance.configStrings[210]);
        }

        yield return new WaitForSeconds(1);

        while(showingScore < totalScore)
        {

            showingScore += scoreRate;
            if(showingStar < totalStar)
                showingStar += starRate;

            totalScoreText.text = showingScore.ToString("0");
            coinText.text = showingStar.ToString("0");
            yield return new WaitForSeconds(Time.deltaTime);
        }
        while(showingStar < totalStar)
        {
            showingStar += starRate;
            coinText.text = showingStar.ToString("0");
            coinText.GetComponent<Animation>().Play("BonusAnim");
            yield return new WaitForSeconds(Time.deltaTime);
        }

        AudioManager.instance.StopLoopingSound();

        showingScore = totalScore;
        showingStar = totalStar;

        totalScoreText.text = showingScore.ToString("0");
        coinText.text = showingStar.ToString("0");
    }

	/// <summary>
	/// Stores the values and sets the text with no count-up. Each bonus is a whole-number percent
	/// of the run's stars: 250 stars at 20 percent gives 50, shown in green as (+50). The
	/// base-score bonus is shown in blue, using Text rich-text colour tags.
	/// </summary>
	public void Init (int distance, int bonus, int total, int coin, int enemyKillScore, int itemEatScore)
	{
        _fb_distance = distance;
        _fb_bonus = bonus;
        _fb_total = total;
        _fb_coin = coin;

        foreach (Transform child in modelHolder)
        {
            child.gameObject.SetActive(false);
		}
		modelHolder.GetChild(PlayerPrefs.GetInt("CharType")).gameObject.SetActive(true);

        if (uiLeaderBoard)
        {
            uiLeaderBoard.Init(this, total, coin, distance, bonus);
        }

        this.totalScore = total;

        totalScoreText.text = total.ToString();
        int starBonus = (int)PlayerStats.instance.stars * PlayerControl.instance.starBonus / 100;
        int baseScoreBonus = (int)PlayerStats.instance.stars * PlayerControl.instance.baseScoreBonus / 100;

        if(starBonus > 0 && baseScoreBonus > 0)
        {
            coinText.text = coin.ToString() + "<color=green>" + "(+" + starBonus + ")" + "</color>" + "<color=blue>" + "(+" + baseScoreBonus + ")" + "</color>";
        }
        else if(starBonus > 0)
        {
            coinText.text = coin.ToString() + "<color=green>" + "(+" + starBonus + ")" + "</color>";
        }
        else if(baseScoreBonus > 0)
        {
            coinText.text = coin.ToString() + "<color=blue>" + "(+" + baseScoreBonus + ")" + "</color>";
        }
        else
        {
            coinText.text = coin.ToString();
        }
	}

	//Button
	public void OnFacebookClick ()
	{
        uiLeaderBoard.OnConnectFB();
	}

	/// <summary>
	/// Resets the game and closes this dialog before opening the shop.
	/// </summary>
	public void OnUpgradeClick ()
	{
        GameController.instance.ResetToBegining();
        UIController.instance.HideDialog(name);
        MainMenu.instance.OnShopClick();
	}
}
