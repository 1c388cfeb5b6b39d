/*
 * Shop dialog covering character selection and upgrades, plus item, in-app purchase and gacha
 * tabs, along with steps of a feature tutorial. OnEnable picks the stored character from
 * PlayerPrefs through OnCharSelectClick, which sets curCharChoose. Update, OnBuyClick and
 * OnUpgradeClick all read curCharChoose. Upgrades use the next level's comma-separated row from
 * PlayerControl.characterData: fields 5 and 6 are coin and gem prices, and fields 1 and 2 are
 * semicolon lists of candy types and amounts. OnUpgradeClick sends priced levels to OnBuyClick and
 * pays the rest in candies, or in gems for the candies that are missing.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIShop : UIDialog
{
    public GameObject shopTabHomeBtn;
    public GameObject homeBtn;
    public GameObject shoppingTab;
    public Transform charChoose;
    /// <summary>
    /// Null until a character is chosen. Update skips scaling while it is null, but the buy and
    /// upgrade handlers read its type directly, so they need a selection first.
    /// </summary>
    public CharSelectedComp curCharChoose;
    public CharacterInfosComp charInfo;

    public GameObject characters;
    public GameObject items;
    public GameObject iapShop;
    public GameObject gachaShop;

    public GameObject charTab;
    public GameObject trailTab;

    public Button charTabBtn;
    public Button trailTabBtn;
    public Button itemBtn;
    public Button iapBtn;
    public Button gachaBtn;

    public GameObject[] charactersModel;

    public Collider leftSide;
    public Collider righSide;

    public Text coin, Gem;

    /// <summary>
    /// Written by CheckRequireCandy as the total of missing candies and read by OnUpgradeClick
    /// right afterwards to price the gem fallback.
    /// </summary>
    int candyNeed;
    /// <summary>
    /// Only x changes, in steps of 100, kept between -600 and 0 by the arrow handlers.
    /// </summary>
    Vector3 posTransform = Vector3.zero;

    void Awake()
    {
    }

    void OnEnable()
    {
        foreach (GameObject character in charactersModel)
        {
            // A missing CharType key reads as 0. If several models match, each is selected in turn
            // and the last one wins.
            if (character.GetComponent<CharSelectedComp>().type == (CharacterType)PlayerPrefs.GetInt("CharType"))
            {
                OnCharSelectClick(character.GetComponent<CharSelectedComp>());
            }
        }
    }

    public void FeatureTutStep4()
    {
        UIController.instance.SetBlackBgForBtn(homeBtn);
        UIController.instance.ShowTutText(GameController.instance.configStrings[212]);
    }

    public void FeatureTutStep8()
    {
        UIController.instance.SetBlackBgForBtn(gachaBtn.gameObject);
        UIController.instance.ShowTutText(GameController.instance.configStrings[216]);
    }

    // Update is called once per frame
    void Update()
    {
        coin.text = PlayerControl.instance.Coin.ToString();
        Gem.text = SGStorage.Gem.ToString();
        if (curCharChoose != null)
        {
            foreach (GameObject character in charactersModel)
            {
                if (character == curCharChoose.gameObject)
                {
                    // The selected model eases toward scale 8 and the others toward 5, closing
                    // 3*deltaTime of the gap each frame. At 60 fps that is 5% of the remaining gap
                    // per frame.
                    character.transform.localScale = Vector3.Lerp(character.transform.localScale, new Vector3(8, 8, 8), 3 * Time.deltaTime);
                }
                else
                {
                    // Unity's Vector3 inequality is approximate, so unselected models stop being
                    // rescaled once they are very close to 5.
                    if (character.transform.localScale != new Vector3(5, 5, 5))
                        character.transform.localScale = Vector3.Lerp(character.transform.localScale, new Vector3(5, 5, 5), 3 * Time.deltaTime);
                }
            }
        }
    }

    public void OnItemClick()
    {
        shoppingTab.SetActive(true);
        items.SetActive(true);
        characters.SetActive(false);
        iapShop.SetActive(false);
        gachaShop.SetActive(false);

        // The button of the open tab is disabled and the others enabled, which marks the current
        // tab.
        itemBtn.interactable = false;
        gachaBtn.interactable = true;
        iapBtn.interactable = true;

        AnalyticsController.AnalyticDialogOpen("ItemUpgradeTab");
    }

    public void OnCharacterClick()
    {
        // The character and trail views hide the shopping tab and leave the item, gacha and IAP
        // buttons as they were.
        shoppingTab.SetActive(false);
        items.SetActive(false);
        characters.SetActive(true);
        iapShop.SetActive(false);
        gachaShop.SetActive(false);

        charTab.SetActive(true);
        trailTab.SetActive(false);

        charTabBtn.interactable = false;
        trailTabBtn.interactable = true;

        AnalyticsController.AnalyticDialogOpen("CharacterTab");
    }

    public void OnTrailClick()
    {
        // Only the shopping tab and the character/trail pair are touched. The item, gacha and IAP
        // panels keep their state.
        shoppingTab.SetActive(false);

        charTab.SetActive(false);
        trailTab.SetActive(true);

        charTabBtn.interactable = true;
        trailTabBtn.interactable = false;

        AnalyticsController.AnalyticDialogOpen("TrailTab");
    }

    public void OnCharSelectClick(CharSelectedComp character)
    {

        curCharChoose = character.GetComponent<CharSelectedComp>();
        // Refills the info panel for the chosen type.
        charInfo.Init(character.GetComponent<CharSelectedComp>().type);
    }

    public void OnGachaTabClick()
    {
        shoppingTab.SetActive(true);
        items.SetActive(false);
        characters.SetActive(false);
        iapShop.SetActive(false);
        gachaShop.SetActive(true);
        itemBtn.interactable = true;
        gachaBtn.interactable = false;
        iapBtn.interactable = true;
        // ga tutorial
        if (GameController.instance.featureTutorial)
        {
            // FeatureTutStep8 highlights the gacha button. Opening the tab during the tutorial
            // sets its parent's UIDepth to 0.
            gachaBtn.transform.parent.GetComponent<UIDepth>().Depth = 0;
        }
        AnalyticsController.AnalyticDialogOpen("GachaTab");

    }

    public void OnGachaClick()
    {
        UIController.instance.ShowDialog("UIGacha", true);
        // Assumes the dialog just shown is the current dialog, and gives the gacha screen a
        // reference back to this shop.
        UIController.instance.curDlg.GetComponent<UIGacha>().main = this;
    }

    public void OnIAPClick()
    {
        // The source string tags analytics with where the purchase view was opened. The upgrade
        // paths pass "Upgrade Character" or "Buy Character" instead.
        OnShopClick("Shop");
    }

    public void OnShopClick(string source)
    {
        shoppingTab.SetActive(true);
        items.SetActive(false);
        characters.SetActive(false);
        iapShop.SetActive(true);
        gachaShop.SetActive(false);
        itemBtn.interactable = true;
        gachaBtn.interactable = true;
        iapBtn.interactable = false;

        AnalyticsController.AnalyticDialogOpen("IAPTab");
        AnalyticsController.AnalyticsPurchaseShowDialog(source);
    }

    public void LeftCharClick()
    {

        // From 0, six RightCharClick calls reach -600 and a seventh is ignored. LeftCharClick
        // climbs back to 0.
        if (posTransform.x < 0)
        {
            posTransform.x += 100;
        }
    }

    public void RightCharClick()
    {

        if (posTransform.x > -600)
        {
            posTransform.x -= 100;
        }
    }

    public void OnHomeClick()
    {
        // With no pending storage changes, the dialog closes at once. Otherwise it saves and
        // closes only inside the BuyOrUpgradeOK callback.
        if (!SGStorage.CHANGED)
        {
            // canResumeGame is set when the shop was opened from the revive or gift flow. It is
            // cleared after OnResume so the resume runs only once.
            if (GameController.instance.canResumeGame)
            {
                UISaveMe.instance.OnResume();
                GameController.instance.canResumeGame = false;
            }
            UIController.instance.HideDialog(name);
            return;
        }

        GameController.instance.SaveGame();
        MiteNixModule.BuyOrUpgradeOK(() =>
        {
            UIController.instance.HideDialog(name);
            if (GameController.instance.canResumeGame)
            {
                UISaveMe.instance.OnResume();
                GameController.instance.canResumeGame = false;
            }
        });

        // ga tutorial done
        if (GameController.instance.featureTutorial)
        {
            // Step 4 advances to 5 only on the save path, because the unchanged path returns
            // early.
            if (GameController.instance.curFeatureTutStep == 4)
            {
                GameController.instance.curFeatureTutStep = 5;
                MainMenu.instance.FeatureTutContinue();
            }
        }
    }

    public void OnPlayClick()
    {
        UIController.instance.HideDialog(name);
        MainMenu.instance.StartGame();
    }

    public void OnBuyClick()
    {
        // Level rows are keyed by level number under the character type's name.
        Dictionary<int, string> configCharUp = PlayerControl.instance.characterData[curCharChoose.type.ToString()];

        int charLv = SGStorage.charactersLevel[curCharChoose.type.ToString()];
        // Level 20 is the cap, because the row for charLv + 1 is read. At 20 the click does
        // nothing.
        if (charLv < 20)
        {
            string configNextLv = configCharUp[charLv + 1];
            // Example: fields 5 and 6 of 200 and 0 make a coin purchase, while 0 and 15 take the
            // gem confirmation path.
            int coinCost = int.Parse(configNextLv.Split(',')[5]);
            int priceGem = int.Parse(configNextLv.Split(',')[6]);
            bool isCoinCost = false;
            if (coinCost >= 0 && priceGem == 0)
            {
                isCoinCost = true;
            }

            if (isCoinCost)
            {
                // The coin path spends immediately with no confirmation dialog.
                if (PlayerControl.instance.CheckIfEnoughCoin(coinCost))
                {
                    PlayerControl.instance.MinusCoin(coinCost, "Character Upgrade");
                    charLv++;
                    AnalyticsController.AnalyticsCharUpgrade(curCharChoose.type.ToString());
                    SGStorage.charactersLevel[curCharChoose.type.ToString()]++;
                    AudioManager.instance.PlaySound(AudioClipManager.instance.fxUpgrade);
                    charInfo.Init(curCharChoose.type);

                    // ga tutorial
                    if (GameController.instance.featureTutorial)
                    {
                        // The tutorial advances from step 3 to 4 only on a coin upgrade.
                        if (GameController.instance.curFeatureTutStep == 3)
                        {
                            GameController.instance.curFeatureTutStep = 4;
                            FeatureTutStep4();
                        }
                    }
                    // Commit persists the new level and coin spend before returning.
                    SGStorage.Commit();
                    return;
                }
                else
                {
                    // Not enough coins: yes opens the IAP tab, and either answer closes the
                    // message.
                    UIController.instance.ShowMessageDialog(new Callback((bool result) =>
                    {
                        if (result)
                        {
                            // open shop tab
                            OnShopClick("Upgrade Character");
                            UIController.instance.HideDialog("UIMessage");
                        }
                        else
                        {
                            UIController.instance.HideDialog("UIMessage");
                        }
                        return true;
                    }), true, GameController.instance.configStrings[93]);
                    return;
                }
            }
            else
            {
                // The gem path asks for confirmation first and checks the balance only after yes.
                UIController.instance.ShowMessageDialog(new Callback((bool result) =>
                {
                    if (result)
                    {
                        if (SGStorage.IsEnoughGem(priceGem))
                        {
                            charLv++;
                            // The level is written before gems are subtracted. This path sends no
                            // upgrade analytics, unlike the coin path.
                            SGStorage.charactersLevel[curCharChoose.type.ToString()] = charLv;
                            AudioManager.instance.PlaySound(AudioClipManager.instance.fxUpgrade);
                            SGStorage.SubGem(priceGem, "Character Upgrade");
                            UIController.instance.HideDialog("UIMessage");
                            charInfo.Init(curCharChoose.type);
                            SGStorage.Commit();
                        }
                        else
                        {
                            // On a gem shortage, a second dialog offers the IAP tab.
                            UIController.instance.ShowMessageDialog(new Callback((bool result2) =>
                            {
                                if (result2)
                                {
                                    // open shop tab
                                    OnShopClick("Upgrade Character");
                                    UIController.instance.HideDialog("UIMessage");
                                }
                                return true;
                            }), true, GameController.instance.configStrings[50]);
                        }
                    }
                    return true;
                }), true, GameController.instance.configStrings[91]);
            }
        }
    }

    /// <summary>
    /// Parses the candy requirement lists, totals the missing candies into candyNeed, and deducts
    /// candies only when every type is covered. Example: types "1;3", amounts "5;2", holding 4 and
    /// 2 gives candyNeed 1, returns false and deducts nothing.
    /// </summary>
    private bool CheckRequireCandy(string configNextLv)
    {
        List<int> candyTypeList = new List<int>();
        List<int> candyAmountList = new List<int>();
        candyNeed = 0;
        for (int i = 0; i < configNextLv.Split(',')[1].Split(';').Length; i++)
        {
            candyTypeList.Add(int.Parse(configNextLv.Split(',')[1].Split(';')[i]));
        }

        for (int i = 0; i < configNextLv.Split(',')[2].Split(';').Length; i++)
        {
            candyAmountList.Add(int.Parse(configNextLv.Split(',')[2].Split(';')[i]));
        }
        bool isAllowUpgradeLv = true;

        for (int i = 0; i < candyTypeList.Count; i++)
        {
            int candyType = candyTypeList[i];
            // Holdings are read from PlayerControl.candyData, while MinusCandy subtracts from
            // SGStorage.Candies.
            int curCandyHave = PlayerControl.instance.candyData[candyType];
            int numCandyRq = candyAmountList[i];
            if (curCandyHave < numCandyRq)
            {
                candyNeed += (numCandyRq - curCandyHave);
                isAllowUpgradeLv = false;
            }
        }
        if (isAllowUpgradeLv)
        {
            for (int i = 0; i < candyTypeList.Count; i++)
            {
                MinusCandy(candyTypeList[i], candyAmountList[i]);
            }
        }

        return isAllowUpgradeLv;
    }

    private void MinusCandy(int candyType, int amount)
    {
        SGStorage.Candies[candyType] -= amount;
    }

    void UpgradeSuccess()
    {
        // Shared by the candy path and the gem fallback of OnUpgradeClick.
        SGStorage.charactersLevel[curCharChoose.type.ToString()]++;
        AudioManager.instance.PlaySound(AudioClipManager.instance.fxUpgrade);
        charInfo.Init(curCharChoose.type);
        SGStorage.Commit();

        AnalyticsController.AnalyticsCharUnlockCandy(curCharChoose.type.ToString());
    }

    public void OnUpgradeClick()
    {
        Dictionary<int, string> configCharUp = PlayerControl.instance.characterData[curCharChoose.type.ToString()];
        int charLv = SGStorage.charactersLevel[curCharChoose.type.ToString()];
        string configNextLv = configCharUp[charLv + 1];
        int coinCost = int.Parse(configNextLv.Split(',')[5]);
        int priceGem = int.Parse(configNextLv.Split(',')[6]);
        // Any positive price hands off to OnBuyClick, which re-reads the same row. Only levels
        // with both prices at or below 0 use candies.
        if (coinCost > 0 || priceGem > 0)
        {
            OnBuyClick();
            return;
        }
        bool success = CheckRequireCandy(configNextLv);
        if (success)
        {
            UpgradeSuccess();
        }
        else
        {
            // Half a gem per missing candy, truncated: 5 missing costs 2 gems, and 1 missing costs
            // 0.
            int GemRq = (int)(candyNeed * 0.5f);
            string mssg = string.Format(GameController.instance.configStrings[48], GemRq);
            UIController.instance.ShowMessageDialog(new Callback((bool result) =>
            {
                if (result == true)
                {
                    if (SGStorage.IsEnoughGem(GemRq))
                    {
                        // Candies are not deducted on this path, because CheckRequireCandy
                        // returned false before deducting anything.
                        UpgradeSuccess();
                        SGStorage.SubGem(GemRq, "Character Unlock");
                        AnalyticsController.AnalyticsCharUnlockGem(curCharChoose.type.ToString());
                        UIController.instance.HideDialog("UIMessage");
                    }
                    else
                    {
                        UIController.instance.ShowMessageDialog(new Callback((bool result2) =>
                        {
                            if (result2)
                            {
                                // open shop tab
                                OnShopClick("Buy Character");
                                UIController.instance.HideDialog("UIMessage");
                            }
                            return true;
                        }), true, GameController.instance.configStrings[50]);
                    }
                }
                else
                {

                }
                return true;
            }), true, mssg);
        }
    }
}
