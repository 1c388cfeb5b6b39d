/*
 * Shows one character's shop details: name, level bar, two stat rows, skill text and icon, buy or
 * upgrade button and a row of skin buttons. Init(type) reads the level from
 * SGStorage.charactersLevel, adding an entry if none exists, parses comma-separated rows from
 * PlayerControl.characterData, and rebuilds the stat rows and skin buttons. OnSkinClick puts the
 * chosen skin's texture on the preview model and sets the price, owned and notice state.
 * OnBuySkinClick pays in stars or gems, marks the skin owned in SGStorage.Skins and re-runs
 * OnSkinClick. OnDisable saves the chosen skin, so a skin must be chosen before the component is
 * disabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CharacterInfosComp : MonoBehaviour
{
	public UIShop main;
	public Image skillIcon;
	public Text skillName;
	public Text skillInfo;
	public Text nameText;
	public Text noticeText;
	public Image levelFill;

	public Text levelText;

	public Image priceSkinIcon;

	public Button buySkinBtn;

	public GameObject selected;

	public Text skinPriceText;

	public GameObject skinBtnHolder;

	public SkinBtnComp skinBtnPrf;

	public GameObject optPrf;

	public GameObject buyBtn;

	public GameObject upgradeBtn;

	public Transform optPos;

	public int price;
	public Text priceText;
	/// <summary>
	/// Stat rows made by Init, kept so that the next Init can destroy them before it makes new
	/// ones.
	/// </summary>
	private List<GameObject> optPrfCache = new List<GameObject>();
	/// <summary>
	/// Skin buttons made by the latest Init; the list is cleared at the start of each rebuild.
	/// </summary>
	private List<SkinBtnComp> sBtnList = new List<SkinBtnComp>();

	public static CharacterInfosComp instance;

	public CharInfoModelComp model;

    public Text candyAmountTxt;
    public Image candyIcon;
    /// <summary>
    /// The last button passed to OnSkinClick with its toggle on; OnBuySkinClick and OnDisable both
    /// act on it.
    /// </summary>
    private SkinBtnComp curChooseSkin;
	private SkinBtnComp defaultSkin;
	/// <summary>
	/// Set by Init to true only when the character's level is above 0; when false, OnSkinClick
	/// hides the buy button and shows the notice.
	/// </summary>
	private bool canBuySkin;
	/// <summary>
	/// Copy of Init's unlock result, read by OnDisable to decide what to save.
	/// </summary>
	private bool isCharUnlock;

	private void Awake()
	{
		// Static access for other code; if several copies wake, the last one to run Awake is kept.
		instance = this;
	}

	// Use this for initialization
	private void Start()
	{
		noticeText.gameObject.SetActive(false);
	}

	// Update is called once per frame
	private void Update()
	{
	}

	public void OnCollectionsClick()
	{
	}

    private void OnEnable()
    {
        noticeText.gameObject.SetActive(false);

        // During feature tutorial step 3, the upgrade button is highlighted and the tutorial text
        // is shown each time the panel is enabled.
        if (GameController.instance.featureTutorial && GameController.instance.curFeatureTutStep == 3)
        {
            UIController.instance.SetBlackBgForBtn(upgradeBtn);
            UIController.instance.ShowTutText(GameController.instance.configStrings[211]);
        }

    }

	public void OnSkinClick(SkinBtnComp btn)
	{
		// A button whose toggle is off changes nothing, so only the skin being turned on updates
		// the preview.
		if (!btn.toggle.isOn)
		{
			return;
		}
		// Looks up the child named "Character_" plus the model's name and swaps the main texture
		// on that renderer's material.
		model.model.transform.Find("Character_" + model.model.name).GetComponent<SkinnedMeshRenderer>().material.SetTexture("_MainTex", btn.data.skinTexture);

		curChooseSkin = btn;

		buySkinBtn.gameObject.SetActive(true);

		selected.SetActive(false);

		int priceStarToCompare = curChooseSkin.data.priceStar;
		int priceGemToCompare = curChooseSkin.data.priceGem;

		buySkinBtn.interactable = true;

        bool useStar = false;
		priceSkinIcon.gameObject.SetActive(true);

		// Stars are used only when the star price is above 0 and the gem price is 0 or less. Star
		// 500, gem 0 shows a star and 500; star 500, gem 20 shows a gem and 20; star 0, gem 0
		// shows a gem and 0.
		if (priceStarToCompare > 0 && priceGemToCompare <= 0)
		{
			useStar = true;
		}

		if (useStar)
		{
			priceSkinIcon.sprite = UIController.instance.starIcon;
			skinPriceText.text = priceStarToCompare.ToString();
		}
		else
		{
			priceSkinIcon.sprite = UIController.instance.gemIcon;
			skinPriceText.text = priceGemToCompare.ToString();
		}
        noticeText.gameObject.SetActive(false);
        // An owned skin shows the selected marker instead of the buy button.
        if (curChooseSkin.data.isUnlock)
		{
			buySkinBtn.gameObject.SetActive(false);

			selected.SetActive(true);
		}

		// This check runs last, so a locked character overrides the owned state: no buy button, no
		// marker, and the notice is shown.
		if (!canBuySkin)
		{
			buySkinBtn.gameObject.SetActive(false);
			noticeText.gameObject.SetActive(true);

			selected.SetActive(false);
		}
	}

	public void OnBuySkinClick()
	{
		// Uses the same currency rule as OnSkinClick. Stars are taken at once with no
		// confirmation; gems are taken only after the player confirms in a dialog.
		int priceStarToCompare = curChooseSkin.data.priceStar;
		int priceGemToCompare = curChooseSkin.data.priceGem;
		bool useStar = false;

		if (priceStarToCompare > 0 && priceGemToCompare <= 0)
		{
			useStar = true;
		}

		if (useStar)
		{
			if (PlayerControl.instance.CheckIfEnoughCoin(priceStarToCompare))
			{
				PlayerControl.instance.MinusCoin(priceStarToCompare, "Buy Skin");
				curChooseSkin.data.isUnlock = true;

				// The ownership key joins the model name and the skin name with no separator. It
				// is set to 1 and committed after the coins are taken.
				string key = model.model.name + curChooseSkin.data.skinName;
				SGStorage.Skins[key] = 1;

				// Re-running OnSkinClick now that isUnlock is true hides the buy button and shows
				// the selected marker.
				OnSkinClick(curChooseSkin);

				AnalyticsController.AnalyticsSkin(key);

				SGStorage.Commit();
			}
			else
			{
                // Too few stars: the dialog shows configStrings[93], and confirming opens the
                // in-app purchase flow tagged "BuySkinByStar".
                UIController.instance.ShowMessageDialog((bool result) =>
                {
                    if(result)
                        MainMenu.instance.OnIAPClick("BuySkinByStar");
                    return true;
                }, true, GameController.instance.configStrings[93]);

			}
		}
		else
		{
			if (SGStorage.IsEnoughGem(priceGemToCompare))
			{
                // The prompt puts the price in slot {4}, right after configStrings[191], giving
                // "[191] 20 [74](s) [192] SkinName?". The callback spends the gems and closes the
                // dialog itself.
                UIController.instance.ShowMessageDialog((bool result) =>
                {
                    if (result)
                    {
                        SGStorage.SubGem(priceGemToCompare, "Buy Skin");
                        curChooseSkin.data.isUnlock = true;
                        string key = model.model.name + curChooseSkin.data.skinName;
                        SGStorage.Skins[key] = 1;

                        OnSkinClick(curChooseSkin);

                        AnalyticsController.AnalyticsSkin(key);

                        SGStorage.Commit();
                        UIController.instance.HideMessageDialog();
                    }
                    return true;
                }, true, string.Format("{0} {4} {1}(s) {2} {3}?", GameController.instance.configStrings[191], GameController.instance.configStrings[74],
                    GameController.instance.configStrings[192], curChooseSkin.data.skinName, priceGemToCompare));
				
			}
			else
			{
                // Too few gems: the dialog shows configStrings[50], and confirming opens the
                // purchase flow tagged "BuySkinByGem".
                UIController.instance.ShowMessageDialog((bool result) =>
                {
                    if (result)
                        MainMenu.instance.OnIAPClick("BuySkinByGem");
                    return true;
                }, true, GameController.instance.configStrings[50]);
			}
		}
	}

	private void OnDisable()
	{
		// Expects a skin to have been chosen since Init; the worn skin is kept only if owned, the
		// character is unlocked and a model exists, else "Default" is saved. A locked character is
		// not the active one, so its choice leaves the saved skin alone.
		if (curChooseSkin.data.isUnlock && isCharUnlock && PlayerControl.instance.curModel != null)
		{
			// The name saved under "CurrentSkin" is the one Init compares against to preselect a
			// skin button.
			PlayerControl.instance.SetSkin(curChooseSkin.skinName);
			PlayerPrefs.SetString("CurrentSkin", curChooseSkin.skinName);
		}
		else if (isCharUnlock)
		{
			PlayerPrefs.SetString("CurrentSkin", "Default");
		}
	}

	public void Init(CharacterType type)
	{
		// The level cap used for the bar, the label and the max-level check.
		int maxLevel = 20;
		model.Init(type);
		string typeOfChar = type.ToString();

		int curLevel = 1;

		if (SGStorage.charactersLevel.ContainsKey(typeOfChar))
		{
			curLevel = SGStorage.charactersLevel[typeOfChar];
		}
		else
		{
			// An absent level entry is added as 0, meaning locked, except for Laku, which starts
			// at 1. The entry is added in memory only; this method does not commit it.
			if (type != CharacterType.Laku)
			{
				SGStorage.charactersLevel.Add(typeOfChar, 0);
			}
			else
			{
				SGStorage.charactersLevel.Add(typeOfChar, 1);
			}
            curLevel = SGStorage.charactersLevel[typeOfChar];
		}

		bool isUnlock = false;

		if (curLevel > 0)
		{
			isUnlock = true;
		}

		// Rows from the previous Init are destroyed before the two new rows are made.
		foreach (var spawnPrf in optPrfCache)
		{
			Destroy(spawnPrf);
		}

        // charactersName maps the type to an index into configStrings.
        nameText.text = GameController.instance.configStrings[PlayerControl.instance.charactersName[(int)type]];

		if (isUnlock)
		{
			canBuySkin = true;
		}
		else
		{
			canBuySkin = false;
		}

		buyBtn.SetActive(false);

		// At level 5 the fill is 5/20 = 0.25 and the label reads "LV 5/20".
		levelFill.fillAmount = (float)curLevel / maxLevel;
		levelText.text = "LV " + curLevel + "/" + maxLevel;

		if (!isUnlock)
		{
			buyBtn.SetActive(true);
			upgradeBtn.SetActive(false);
		}
		else
		{
			buyBtn.SetActive(false);
			upgradeBtn.SetActive(true);
		}

		float optHolderPosY = 92;

		// Both stat rows are placed at this local y: 92 for Crin and 20 for every other type.
		if (type != CharacterType.Crin)
		{
			optHolderPosY = 20;
		}

		// Rows are indexed by level. Field 3 feeds the first stat, field 4 the second stat, and
		// fields 5 and 6 give the star and gem price of reaching that level.
		var charConfig = PlayerControl.instance.characterData[typeOfChar];
		float nextLevelPoint = 0;
		float curLevelPoint = 0;
		float upgradeLevelPoint = 0;
        bool isMaxLevel = false;
        int starUpgradeRq = 0;
        int GemToCompare = 0;
        // At level 20 or above the next row is never read, so the config needs rows only up to the
        // cap.
        if (curLevel >= maxLevel)
		{
			isMaxLevel = true;
		}


		if (!isMaxLevel)
		{

			string[] charInfo = charConfig[curLevel + 1].Split(',');

			upgradeLevelPoint = int.Parse(charInfo[4]);
			starUpgradeRq = int.Parse(charInfo[5]);
			GemToCompare = int.Parse(charInfo[6]);

			// The star price wins unless it is 0. Star 0 with gem 30 gives 30; star 200 with gem
			// 30 gives 200.
			price = starUpgradeRq == 0 ? GemToCompare : starUpgradeRq;

			priceText.text = price.ToString();

			// upgradeBtn is active only for unlocked characters (set above), so a locked
			// character's button label is left untouched.
			if (upgradeBtn.activeSelf)
			{
				upgradeBtn.transform.Find("Text").GetComponent<Text>().text = GameController.instance.configStrings[30];

				upgradeBtn.transform.Find("Text").localPosition = new Vector3(0, 30, 0);

				upgradeBtn.transform.Find("Image").gameObject.SetActive(true);

				upgradeBtn.GetComponent<Button>().interactable = true;
			}
			priceText.gameObject.SetActive(true);
		}
		else
		{
			// At the cap the button shows configStrings[94], hides its icon and cannot be pressed,
			// and the price text is hidden.
			if (upgradeBtn.activeSelf)
			{
				upgradeBtn.transform.Find("Text").GetComponent<Text>().text = GameController.instance.configStrings[94];
				upgradeBtn.transform.Find("Text").localPosition = new Vector3(0, 8, 0);

				upgradeBtn.transform.Find("Image").gameObject.SetActive(false);

				upgradeBtn.GetComponent<Button>().interactable = false;
			}

			priceText.gameObject.SetActive(false);
		}

		float nextStarBonus = 0;
		if (!isMaxLevel)
		{
			nextStarBonus = int.Parse(charConfig[curLevel + 1].Split(',')[3]);
		}


		// Level 0 has no row of its own. The second stat's current value then uses the next
		// level's points, and the first stat's value stays 0.
		if (curLevel > 0)
		{

			string[] charInfo = charConfig[curLevel].Split(',');
			curLevelPoint = int.Parse(charInfo[3]);
			nextLevelPoint = int.Parse(charInfo[4]);
		}
		else
		{
			nextLevelPoint = upgradeLevelPoint;
		}

		if (!isUnlock)
		{
			// A locked character shows its candy progress, for example 3 of 5 as "3/5" in red. A
			// positive star price replaces it, and a positive gem price replaces either, so gems
			// take precedence.
			int candyType = int.Parse(charConfig[curLevel + 1].Split(',')[1]);
            int candyAmount = int.Parse(charConfig[curLevel + 1].Split(',')[2]);
            int candyCollectAmount = PlayerControl.instance.candyData[candyType];
			candyIcon.sprite = UIController.instance.candyIcon[candyType];

			candyAmountTxt.text = candyCollectAmount + "/" + candyAmount;
			if (candyCollectAmount >= candyAmount)
			{
				candyAmountTxt.color = Color.green;
			}
			else
			{
				candyAmountTxt.color = Color.red;
			}

			if(starUpgradeRq>0)
			{
				candyIcon.sprite = UIController.instance.starIcon;
				candyAmountTxt.text = starUpgradeRq.ToString();
				candyAmountTxt.color = Color.yellow;
			}

			if(GemToCompare>0)
			{
				candyIcon.sprite = UIController.instance.gemIcon;
				candyAmountTxt.text = GemToCompare.ToString();
				candyAmountTxt.color = Color.yellow;
			}
		}

		var firstStat = Instantiate(optPrf);

		// The first row uses bonus slot 7. Its "next" icon shows when the current value differs
		// from the next level's field 3.
		firstStat.GetComponent<CharacterOptComp>().Init(GameController.instance.bonusName[7], (int)curLevelPoint, (int)nextStarBonus, UIController.instance.bonusIcon[7]);

		firstStat.transform.SetParent(optPos);

		firstStat.transform.localScale = new Vector3(1, 1, 1);

		firstStat.transform.localPosition = new Vector3(0, optHolderPosY, 0);

		optPrfCache.Add(firstStat);

		var secondStat = Instantiate(optPrf);

		// The second row uses the bonus slot whose index equals the type value.
		secondStat.GetComponent<CharacterOptComp>().Init(GameController.instance.bonusName[(int)type], (int)nextLevelPoint, (int)upgradeLevelPoint, UIController.instance.bonusIcon[(int)type]);

		secondStat.transform.SetParent(optPos);

		secondStat.transform.localScale = new Vector3(1, 1, 1);

		secondStat.transform.localPosition = new Vector3(0, optHolderPosY, 0);

		optPrfCache.Add(secondStat);

		// Destroy is deferred, so old skin buttons stay under the holder until the end of the
		// frame, alongside the new ones.
		foreach (Transform t in skinBtnHolder.transform)
		{
			Destroy(t.gameObject);
		}

		isCharUnlock = isUnlock;

		var skins = PlayerControl.instance.charactersSkin[type.ToString()];

		sBtnList.Clear();

		bool checkToggle = false;

		SkinBtnComp defaultSkin = null;

		foreach (var skin in skins)
		{
			var go = Instantiate(skinBtnPrf.gameObject);

			go.transform.SetParent(skinBtnHolder.transform);

			go.transform.localScale = Vector3.one;

			go.transform.localPosition = Vector3.zero;

			var skinBtn = go.GetComponent<SkinBtnComp>();

			skinBtn.Init(skin.Value);

			if (skin.Value.skinName == "Default")
			{
				defaultSkin = skinBtn;
			}

			// Show current skin
			if (skin.Value.skinName == PlayerPrefs.GetString("CurrentSkin", "Default") &&
				(int)type == PlayerPrefs.GetInt("CharType", (int)CharacterType.Laku))
			{
				// The saved skin is preselected only if the saved CharType, Laku when unset,
				// equals this type.
				skinBtn.toggle.isOn = true;

				checkToggle = true;
			}


			sBtnList.Add(skinBtn);
		}

		if (!checkToggle)
		{
			// If nothing matched, the "Default" skin is turned on. With no "Default" skin in the
			// list, no toggle is set here.
			if (defaultSkin)
			{
				defaultSkin.toggle.isOn = true;
			}
		}

		// Viewing an unlocked character makes it the active one: the type is saved and
		// GameController switches character.
		if (isUnlock)
		{
			PlayerPrefs.SetInt("CharType", (int)type);

			GameController.instance.ChangeCharacter();
		}

		// The skill name is at 164 + type and the info at 157 + type; type value 2 gives indices
		// 166 and 159.
		var skillNameIndex = (int)(161 + 3 + type);
		var skillInfoIndex = (int)(154 + 3 + type);

		skillName.text = GameController.instance.configStrings[skillNameIndex];
		skillInfo.text = GameController.instance.configStrings[skillInfoIndex];

		skillIcon.sprite = UIController.instance.skillsIcon[(int)type];

	}
}
