/*
 * Runs the gacha egg screen. A paid or free roll locks the buttons and plays the egg-break
 * animation, and ShowReward then grants numOfRw prizes and shows them, either on the main reward
 * card or as cloned cards in the multiRw slots. A prize is a candy when the randomly picked
 * character is still at level zero, and otherwise a star or gem amount drawn by weight from the
 * ConfigGachaPrizes table. Once every prize is shown, canTakeRw lets OnTakeRewardClick clear the
 * cards with Reset and fade the dark backdrop out. The feature tutorial hooks into opening this
 * screen and taking the reward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIGacha : UIDialog
{
    public UIShop main;

    public GridLayoutGroup btnGrid;
    public GameObject rollBtn;
    public GameObject idleEff;
    public GameObject rwHolder;
    public Transform multiRw;
    public GameObject candyDes;

    public Button breakBtn;
    public Button break10Btn;
    public GachaBallComp egg;
    public Image blbg;
    public Image botBlbg;
    public GameObject effect;
    public Image rewardIcon;
    public GameObject gacha;
    public GameObject reward;
    public Text RollBtnText;
    public Text roll10BtnText;

    /// <summary>
    /// Rows of the ConfigGachaPrizes table, each a comma-separated string read through
    /// GetPrizesData. Field 1 is a star amount, field 2 is a gem amount used when field 1 is not
    /// positive, and field 3 is the row's weight.
    /// </summary>
    public Dictionary<int, string> configPrizes = new Dictionary<int, string>();

    private bool canStartRolling = false;
    /// <summary>
    /// Paid rolls made since the screen was opened; OnCloseClick reports the count to analytics and
    /// zeroes it, and free rolls are never added.
    /// </summary>
    private int gachaSpins = 0;

    private string[] candyNameList
    {
        get
        {
            return UIController.instance.candyNameList;
        }
    }

    /// <summary>
    /// Star and gem prizes drawn for the current roll; Reset clears it.
    /// </summary>
    private List<GachaReward> moneyRw = new List<GachaReward>();
    public Text candyName;
    public Text des;
    /// <summary>
    /// Cloned reward cards from a multi-roll. Reset destroys exactly these, so a clone must be
    /// added here to be removed from its slot.
    /// </summary>
    private List<GameObject> curRwList = new List<GameObject>();
    /// <summary>
    /// Prize count of the pending roll, set by OnRollingClick or RollingWithoutMoney and read by
    /// ShowReward, where 1 uses the single card and any other count goes to TweenRw.
    /// </summary>
    private int numOfRw = 0;
    /// <summary>
    /// Set only after the last prize is on show, so OnTakeRewardClick does nothing while cards are
    /// still appearing.
    /// </summary>
    private bool canTakeRw = false;

    /// <summary>
    /// On first activation Unity calls OnEnable before Start. A free roll begun there has already
    /// cleared isFreeGacha, so the check here starts no second one, and its 0.1 second wait lets
    /// the Reset here run before it locks the buttons.
    /// </summary>
    void Start()
    {
        Reset();
        idleEff.SetActive(false);
        if (GameController.instance.isFreeGacha)
        {
            StartCoroutine(RollingWithoutMoney());
        }
        configPrizes = CSVReader.instance.ReadCsvFile("ConfigGachaPrizes");
    }

    /// <summary>
    /// Number keys 3 to 7 trigger paid multi-rolls of that size, going through the same coin check
    /// as the buttons, and like them only while no roll or reward is on show.
    /// </summary>
    void Update()
    {
        if (!breakBtn.interactable) return;
        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            OnRollingClick(3);
        }
        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            OnRollingClick(4);
        }
        if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            OnRollingClick(5);
        }
        if (Input.GetKeyDown(KeyCode.Alpha6))
        {
            OnRollingClick(6);
        }
        if (Input.GetKeyDown(KeyCode.Alpha7))
        {
            OnRollingClick(7);
        }
    }

    void OnEnable()
    {
        botBlbg.gameObject.SetActive(false);
        blbg.gameObject.SetActive(false);
        // Both backdrops start hidden and fully transparent so BlackBgFading can fade them in from
        // zero.
        blbg.color = new Color(blbg.color.r, blbg.color.g, blbg.color.b, 0);
        botBlbg.color = new Color(blbg.color.r, blbg.color.g, blbg.color.b, 0);
        gachaSpins = 0;
        RollBtnText.text = ConfigGameplay.instance.gachaPrice.ToString();
        // The ten-roll button shows nine times the single price, matching the discount
        // OnRollingClick gives to rolls of ten or more.
        roll10BtnText.text = (ConfigGameplay.instance.gachaPrice * 9).ToString();

        if (GameController.instance.isFreeGacha)
        {
            StartCoroutine(RollingWithoutMoney());
        }

        if (GameController.instance.featureTutorial)
        {
            // At tutorial step 8 the roll button is highlighted and the step moves on to 9.
            // btnGrid stays disabled during the tutorial and is enabled again once the tutorial is
            // off.
            if (GameController.instance.curFeatureTutStep == 8)
            {
                UIController.instance.SetBlackBgForBtn(rollBtn);
                UIController.instance.HideTutText();
                GameController.instance.curFeatureTutStep = 9;

                btnGrid.enabled = false;
            }
        }
        else
        {
            btnGrid.enabled = true;
        }
    }

    /// <summary>
    /// The price is gachaPrice times rollNum, minus one gachaPrice for ten or more rolls. With a
    /// price of 100, ten rolls cost 1000 - 100 = 900 and five cost 500. If the coins suffice they
    /// are taken, storage is committed, the egg starts breaking and both break buttons stay locked
    /// until Reset. Otherwise a message offers the BuyGacha purchase.
    /// </summary>
    public void OnRollingClick(int rollNum)
    {
        AnalyticsController.AnalyticsGachaSpin("Spin" + rollNum);
        int price = ConfigGameplay.instance.gachaPrice * rollNum;
        if (rollNum >= 10)
        {
            price -= ConfigGameplay.instance.gachaPrice;
        }
        numOfRw = rollNum;
        if (PlayerControl.instance.CheckIfEnoughCoin(price))
        {
            botBlbg.gameObject.SetActive(true);
            egg.GetComponent<Animation>().Play("EggBreak");
            breakBtn.interactable = false;
            break10Btn.interactable = false;
            PlayerControl.instance.MinusCoin(price, "Gacha");
            gachaSpins += rollNum;
            SGStorage.Commit();
            if (GameController.instance.featureTutorial)
            {
                UIController.instance.DisableBtnBlackBg();
                UIController.instance.HideTutText();
            }
        }
        else
        {
            // The callback opens the purchase only when the player confirms, and returns true
            // either way.
            UIController.instance.ShowMessageDialog(delegate (bool result)
            {
                if (result)
                {
                    MainMenu.instance.OnIAPClick("BuyGacha");
                }
                return true;
            }, true, GameController.instance.configStrings[72]);
        }
    }

    /// <summary>
    /// Grants numOfFreeGacha prizes with no charge. isFreeGacha is cleared before the first wait,
    /// so a second check in the same frame sees it off. After 0.1 seconds the buttons lock and the
    /// egg breaks, as on a paid roll.
    /// </summary>
    public IEnumerator RollingWithoutMoney()
    {
        numOfRw = GameController.instance.numOfFreeGacha;
        GameController.instance.isFreeGacha = false;
        yield return new WaitForSeconds(0.1f);
        botBlbg.gameObject.SetActive(true);
        egg.GetComponent<Animation>().Play("EggBreak");
        breakBtn.interactable = false;
        break10Btn.interactable = false;
        AnalyticsController.AnalyticsGachaSpinFree();
    }

    /// <summary>
    /// For a candy, candyType is 1-based (1 to 5 from the rolls), hence the -1 into candyNameList.
    /// The unlock cost is field 2 of the character's config entry 1. If the player owns fewer
    /// candies, the text says how many are still needed: a cost of 30 with 12 owned shows 18.
    /// Otherwise string 136 is used with the character's enum name. For a money prize, candyType
    /// carries the amount, charType is not read and the description is left blank.
    /// </summary>
    public void InitCasndyDes(int candyType, CharacterType charType, bool isMoneyRw)
    {
        candyDes.SetActive(true);

        if (!isMoneyRw)
        {
            candyName.text = candyNameList[candyType - 1];
            Dictionary<int, string> charConfig = PlayerControl.instance.characterData[charType.ToString()];
            int candyOwn = PlayerControl.instance.candyData[candyType];
            string[] levelUpConfig = GetPrizesData(charConfig[1]);
            int unlockCost = int.Parse(levelUpConfig[2]);
            if (unlockCost - candyOwn > 0)
            {
                des.text = string.Format(GameController.instance.configStrings[131], unlockCost - candyOwn,
                    GameController.instance.configStrings[PlayerControl.instance.charactersName[(int)charType]]);
            }
            else
            {
                des.text = string.Format(GameController.instance.configStrings[136], charType.ToString());
            }
        }
        else
        {
            candyName.text = candyType.ToString();
            des.text = string.Empty;
        }
    }

    /// <summary>
    /// Fades the backdrop in and opens the reward holder. A single roll fills the main card, hides
    /// the break buttons and sets canTakeRw here; any other count hands off to TweenRw, which sets
    /// canTakeRw itself when done.
    /// </summary>
    public void ShowReward()
    {
        StartCoroutine(BlackBgFading(false));
        rwHolder.SetActive(true);
        if (numOfRw == 1)
        {
            // Random.Range on ints leaves out the upper bound, so rw is 1 to 5, each a key of
            // candyAndChar that names a candy's character.
            int rw = UnityEngine.Random.Range(1, 6);
            reward.SetActive(true);
            breakBtn.gameObject.SetActive(false);
            break10Btn.gameObject.SetActive(false);
            // A character at level zero or below earns a candy toward it; otherwise the roll turns
            // into a star or gem prize.
            if (SGStorage.charactersLevel[PlayerControl.instance.candyAndChar[rw].ToString()] <= 0)
            {

                PlayerControl.instance.candyData[rw]++;
                InitCasndyDes(rw, PlayerControl.instance.candyAndChar[rw], false);
                rewardIcon.sprite = UIController.instance.candyIcon[rw];
            }
            else
            {
                // Weighted pick: with weights 50, 30 and 20 the bands are 0 to 50, 50 to 80 and 80
                // to 100, so a roll of 65 passes the first band and lands in the second.
                int roll = UnityEngine.Random.Range(0, 100);
                float rateBonus = 0;
                foreach (KeyValuePair<int, string> item in configPrizes)
                {
                    rateBonus += int.Parse(GetPrizesData(item.Value)[3]);
                }
                float total = 0;
                foreach (KeyValuePair<int, string> item in configPrizes)
                {
                    string[] configItemData = GetPrizesData(item.Value);
                    // Turns the weight into a percent in float maths, as TweenRw does, so the bands
                    // add up to 100 and a roll from 0 to 99 always lands in one.
                    float itemRateBonus = int.Parse(configItemData[3]) * 100f / rateBonus;
                    float totalRate = itemRateBonus + total;

                    if (roll >= total && roll < totalRate)
                    {
                        int rwData = 0;
                        bool isStar = false;
                        // A positive star amount in field 1 makes a star prize, paid through
                        // AddCoin; otherwise field 2 is a gem amount, given through
                        // SGStorage.AddGem.
                        if (int.Parse(configItemData[1]) > 0)
                        {
                            isStar = true;
                            rwData = int.Parse(configItemData[1]);
                        }
                        else
                        {
                            rwData = int.Parse(configItemData[2]);
                        }

                        GachaReward rwItem = new GachaReward();
                        rwItem.amount = rwData;
                        rwItem.icon = isStar ? UIController.instance.starIcon : UIController.instance.gemIcon;
                        rewardIcon.sprite = rwItem.icon;
                        // The amount is passed as candyType so InitCasndyDes shows it as the name;
                        // the character argument is not read on that branch.
                        InitCasndyDes(rwItem.amount, CharacterType.Crin, true);
                        if (isStar)
                        {
                            PlayerControl.instance.AddCoin(rwData, "Gacha");
                        }
                        else
                        {
                            SGStorage.AddGem(rwData, "Gahca");
                        }
                        break;
                    }

                    total += itemRateBonus;
                }
            }
            reward.GetComponent<Animation>().Play("ShowGachaReward");
            canTakeRw = true;
        }
        else
        {
            StartCoroutine(TweenRw());
        }
    }

    /// <summary>
    /// Draws a star or gem row from the field-3 weights using whole-number percents, sets
    /// rewardIcon to its icon and appends it to moneyRw.
    /// </summary>
    private void InitMoneyReward()
    {
        int rw = UnityEngine.Random.Range(0, 100);
        int rateBonus = 0;
        foreach (KeyValuePair<int, string> item in configPrizes)
        {
            rateBonus += int.Parse(GetPrizesData(item.Value)[3]);
        }
        int total = 0;
        foreach (KeyValuePair<int, string> item in configPrizes)
        {
            string[] configItemData = GetPrizesData(item.Value);
            int itemRateBonus = int.Parse(configItemData[3]) * 100 / rateBonus;
            if (rw > total && rw <= itemRateBonus)
            {
                int rwData = 0;
                bool isStar = false;
                if (int.Parse(configItemData[1]) > 0)
                {
                    isStar = true;
                    rwData = int.Parse(configItemData[1]);
                }
                else
                {
                    rwData = int.Parse(configItemData[2]);
                }

                GachaReward rwItem = new GachaReward();
                rwItem.amount = rwData;
                rwItem.icon = isStar ? UIController.instance.starIcon : UIController.instance.gemIcon;
                rewardIcon.sprite = rwItem.icon;
                moneyRw.Add(rwItem);
                break;
            }

            total += itemRateBonus;
        }
    }

    /// <summary>
    /// Turns on the first numOfRw children of multiRw, so multiRw needs at least that many slots.
    /// Each prize is drawn as in ShowReward and shown on a clone of the reward card. The clone is
    /// parented to its slot, placed at the template's world position with scale one, and given a
    /// 100 by 100 icon. The 0.2 second wait per prize makes the cards appear one after another, so
    /// ten rolls take about two seconds before canTakeRw opens.
    /// </summary>
    IEnumerator TweenRw()
    {
        for (int i = 0; i < numOfRw; i++)
        {
            multiRw.GetChild(i).gameObject.SetActive(true);
        }

        for (int i = 0; i < numOfRw; i++)
        {
            int rw = UnityEngine.Random.Range(1, 6);
            if (SGStorage.charactersLevel[PlayerControl.instance.candyAndChar[rw].ToString()] <= 0)
            {
                GameObject go = Instantiate(reward);
                go.SetActive(true);
                multiRw.GetChild(i).gameObject.SetActive(true);
                go.transform.SetParent(multiRw.GetChild(i));
                go.transform.localScale = Vector3.one;
                go.transform.position = reward.transform.position;

                go.GetComponent<GachaRewardComp>().isMulti = true;
                go.GetComponent<GachaRewardComp>().icon.sprite = UIController.instance.candyIcon[rw];
                go.GetComponent<GachaRewardComp>().des.text = candyNameList[rw - 1];
                go.GetComponent<Animation>().Play("ShowGachaReward");
                go.GetComponent<GachaRewardComp>().icon.transform.AsRectTransform().SetHeight(100);
                go.GetComponent<GachaRewardComp>().icon.transform.AsRectTransform().SetWidth(100);
                // Each candy is added to candyData at once, so the same candy rolled twice in one
                // multi-roll counts twice.
                PlayerControl.instance.candyData[rw]++;
                curRwList.Add(go);
            }
            else
            {
                GameObject go = Instantiate(reward);
                go.SetActive(true);
                multiRw.GetChild(i).gameObject.SetActive(true);
                go.transform.SetParent(multiRw.GetChild(i));
                go.transform.localScale = Vector3.one;
                go.transform.position = reward.transform.position;
                go.GetComponent<GachaRewardComp>().isMulti = true;

                int roll = UnityEngine.Random.Range(0, 100);
                float rateBonus = 0;
                foreach (KeyValuePair<int, string> item in configPrizes)
                {
                    rateBonus += int.Parse(GetPrizesData(item.Value)[3]);
                }
                float total = 0;
                int totalConfig = 0;
                foreach (KeyValuePair<int, string> item in configPrizes)
                {
                    string[] configItemData = GetPrizesData(item.Value);
                    // This is float maths, so the bands add up to exactly 100 and a roll from 0 to
                    // 99 always lands in one, as in ShowReward.
                    float itemRateBonus = float.Parse(configItemData[3]) * 100f / rateBonus;
                    float totalRate = itemRateBonus + total;

                    if (roll >= total && roll < totalRate)
                    {
                        int rwData = 0;
                        bool isStar = false;
                        if (int.Parse(configItemData[1]) > 0)
                        {
                            isStar = true;
                            rwData = int.Parse(configItemData[1]);
                        }
                        else
                        {
                            rwData = int.Parse(configItemData[2]);
                        }

                        GachaReward rwItem = new GachaReward();
                        rwItem.amount = rwData;
                        rwItem.icon = isStar ? UIController.instance.starIcon : UIController.instance.gemIcon;
                        go.GetComponent<GachaRewardComp>().icon.sprite = rwItem.icon;
                        moneyRw.Add(rwItem);

                        go.GetComponent<GachaRewardComp>().icon.sprite = rwItem.icon;
                        go.GetComponent<GachaRewardComp>().des.text = rwItem.amount.ToString();
                        go.GetComponent<Animation>().Play("ShowGachaReward");
                        go.GetComponent<GachaRewardComp>().icon.transform.AsRectTransform().SetHeight(100);
                        go.GetComponent<GachaRewardComp>().icon.transform.AsRectTransform().SetWidth(100);

                        if (isStar)
                        {
                            PlayerControl.instance.AddCoin(rwData, "Gacha");
                        }
                        else
                        {
                            SGStorage.AddGem(rwData, "Gahca");
                        }
                        curRwList.Add(go);
                        break;
                    }

                    totalConfig++;
                    total += itemRateBonus;
                }
            }

            yield return new WaitForSeconds(0.2f);
        }

        canTakeRw = true;
    }
    /// <summary>
    /// Ignored until canTakeRw is set. Reset restores the egg and buttons first. Outside the
    /// tutorial the backdrop then fades out; in the tutorial, its text shows while CompleteTutorial
    /// waits.
    /// </summary>
    public void OnTakeRewardClick()
    {
        if (canTakeRw)
        {
            Reset();
            if (!GameController.instance.featureTutorial)
            {
                StartCoroutine(BlackBgFading(true));
            }
            else
            {
                UIController.instance.ShowTutText(GameController.instance.configStrings[217]);
                StartCoroutine(CompleteTutorial());
            }
        }
    }

    /// <summary>
    /// After two seconds, hides the tutorial text, fades the backdrop out and ends the feature
    /// tutorial. It stores FeatureTut as 1 in PlayerPrefs and sets the depth of the shop's gacha
    /// button parent to 999.
    /// </summary>
    private IEnumerator CompleteTutorial()
    {
        yield return new WaitForSeconds(2);
        UIController.instance.HideTutText();
        StartCoroutine(BlackBgFading(true));

        GameController.instance.featureTutorial = false;
        GameController.instance.curFeatureTutStep = 0;
        PlayerPrefs.SetInt("FeatureTut", 1);
        main.gachaBtn.transform.parent.GetComponent<UIDepth>().Depth = 999;
    }

    /// <summary>
    /// Reports this visit's paid roll count before zeroing it, then swaps this dialog for UIShop.
    /// </summary>
    public void OnCloseClick()
    {
        AnalyticsController.AnalyticsGachaSpin(gachaSpins);
        gachaSpins = 0;
        UIController.instance.HideDialog(name);
        UIController.instance.ShowDialog("UIShop", true);
    }

    /// <summary>
    /// Returns the screen to idle for the next roll: destroys the clones, hides every slot, empties
    /// both lists, clears canTakeRw, hides the reward views, restores the egg with its idle
    /// animation, and shows and unlocks both break buttons. Update also reads breakBtn's
    /// interactable state to gate the number keys.
    /// </summary>
    public void Reset()
    {
        foreach (GameObject go in curRwList)
        {
            Destroy(go);
        }
        foreach (Transform child in multiRw)
        {
            child.gameObject.SetActive(false);
        }
        moneyRw.Clear();
        curRwList.Clear();
        canTakeRw = false;
        rwHolder.SetActive(false);
        candyDes.SetActive(false);
        reward.SetActive(false);
        gacha.SetActive(true);
        egg.ToNormalState();
        egg.ShowSprite();
        egg.Reset();
        egg.transform.localScale = Vector3.one;
        breakBtn.interactable = true;
        breakBtn.gameObject.SetActive(true);
        break10Btn.gameObject.SetActive(true);
        break10Btn.interactable = true;
        egg.GetComponent<Animation>().Play("EggIdle");
    }
    /// <summary>
    /// Runs 12 steps 0.025 seconds apart, about 0.3 seconds in all. Fading in sets alpha 0, 0.05
    /// and so on up to 0.55. Fading out starts at 0.63 and drops 0.07 per step, reaching 0 at the
    /// tenth step, and both backdrops are deactivated after the loop.
    /// </summary>
    IEnumerator BlackBgFading(bool isOut)
    {
        float startFading = 0;
        if (isOut)
        {
            startFading = 0.63f;
        }
        blbg.gameObject.SetActive(true);
        botBlbg.gameObject.SetActive(true);
        botBlbg.GetComponent<UIDepth>().Depth = 999;
        for (int i = 0; i < 12; i++)
        {
            blbg.color = new Color(blbg.color.r, blbg.color.g, blbg.color.b, startFading);
            botBlbg.color = new Color(blbg.color.r, blbg.color.g, blbg.color.b, startFading);

            if (!isOut)
                startFading += 0.05f;
            else
                startFading -= 0.07f;

            yield return new WaitForSeconds(0.025f);
        }
        if (isOut)
        {
            blbg.gameObject.SetActive(false);
            botBlbg.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Splits a prize or character config row on commas; callers read fields by index, so a row
    /// needs at least as many fields as they read.
    /// </summary>
    private string[] GetPrizesData(string data)
    {
        return data.Split(',');
    }
}
