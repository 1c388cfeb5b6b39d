/*
 * Dialog that lists the candies needed for a character's next level and performs the upgrade. Init
 * reads the saved level from PlayerPrefs under the type name and takes the next row from
 * PlayerControl.characterData. It splits fields 1 and 2 on ';' into candy types and amounts, makes
 * one requirement entry each, and totals the shortfall in candyNeed. UpgradeBtn then either spends
 * the candies or offers the shortfall for gems at three per candy. Both routes end in
 * UpgradeSuccess, which raises the saved level and returns to UIShop.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class CharacterUpgradePanel : UIDialog
{
    public Transform characters;
    public Sprite[] candyIcons;
    public GameObject candyPrf;
    public Text charName;
    public Text charLevel;
    public Transform candyRqHolder;
    private CharacterType charType;
    int curLevel;
    public Text upgradeBtnText;
    /// <summary>
    /// Found in Awake as the "UIShop" child of the UI holder; used to refresh the selected
    /// character and open the shop.
    /// </summary>
    UIShop shop;
    /// <summary>
    /// Total candies missing across all requirements, reset at the start of each Init.
    /// </summary>
    int candyNeed = 0;

	// Use this for initialization
	void Awake ()
    {
        shop = UIController.instance.uiHolder.Find("UIShop").GetComponent<UIShop>();
	}
	
	void Start ()
    {
	
	}

	void Update ()
    {
	
	}

    /// <summary>
    /// Raises the level by one and saves it under the type name, the same key Init reads.
    /// </summary>
    void UpgradeSuccess()
    {
        curLevel++;

        PlayerPrefs.SetInt(charType.ToString(), curLevel);

        AudioManager.instance.PlaySound(AudioClipManager.instance.fxUpgrade);

        UIController.instance.HideDialog(this.name);

        UIController.instance.ShowDialog("UIShop",true);
    }

    public void UpgradeBtn()
    {
        // Upgrading needs every requirement met and takes the required candies; one short entry
        // sends the player to the gem offer.
        bool canUpgrade = true;

        // Every entry is checked before anything is spent, so no candy is taken when any
        // requirement is short.
        foreach (Transform t in candyRqHolder)
        {
            if (!t.GetComponent<CharacterUpgradeCandyRequireComp>().canUpgrade)
            {
                canUpgrade = false;
            }
        }
        if (canUpgrade)
        {
            foreach (Transform t in candyRqHolder)
            {
                var rq = t.GetComponent<CharacterUpgradeCandyRequireComp>();
                // Each entry's required amount is subtracted from the player's count for that
                // candy type.
                PlayerControl.instance.candyData[rq.candyType] -= rq.requireAmount;
            }
            UpgradeSuccess();
            UIController.instance.HideDialog(this.name);
            shop.OnCharSelectClick(shop.curCharChoose);
        }
        else
        {
            // Missing 2 of one candy and 3 of another gives candyNeed 5, which costs 15 gems; the
            // cost is formatted into configStrings[48].
            int GemRq = candyNeed * 3;
            string msg = string.Format(GameController.instance.configStrings[48],GemRq);
            UIController.instance.ShowMessageDialog((bool result) =>
            {
                if (result)
                {
                    if (SGStorage.IsEnoughGem(GemRq))
                    {
                        // Only after the balance check passes is the level raised and the gems
                        // taken.
                        UpgradeSuccess();
                        SGStorage.SubGem(GemRq,"Character Unlock");
                        UIController.instance.HideDialog("UIMessage");
                    }
                    else
                    {
                        // Too few gems: confirming closes this panel, opens the shop tagged
                        // "Upgrade Character" and closes the message.
                        UIController.instance.ShowMessageDialog((bool result2) =>
                        {
                            if (result2)
                            {
                                UIController.instance.HideDialog(this.name);
                                shop.OnShopClick("Upgrade Character");
                                UIController.instance.HideDialog("UIMessage");
                            }
                            return true;
                        }, true, GameController.instance.configStrings[50]);
                    }
                }
                else
                {
                    // Declining the gem offer closes this panel.
                    UIController.instance.HideDialog(this.name);
                }

                return true;
            }, true, msg);

            
        }
    }

    public void CloseBtn()
    {
        UIController.instance.HideDialog(this.name);

        UIController.instance.ShowDialog("UIShop",true);
    }

    public void Init(CharacterType charType)
    {
        candyNeed = 0;

        // Only the child whose name matches the type stays active.
        foreach (Transform t in characters)
        {
            t.gameObject.SetActive(false);
            if (t.name == charType.ToString())
            {
                t.gameObject.SetActive(true);
            }
        }

        this.charType = charType;

        foreach (Transform t in candyRqHolder)
        {
            // Destroy is deferred to end of frame, so the old children are detached below to keep
            // them out of the upgrade check at the end of this call.
            Destroy(t.gameObject);
        }
        candyRqHolder.DetachChildren();

        charName.text = charType.ToString();

        // GetInt returns 0 for a missing key, so a new character reads as level 0 and the button
        // shows configStrings[49]; otherwise it shows [46].
        int curCharLevel = PlayerPrefs.GetInt(charType.ToString());

        charLevel.text = GameController.instance.configStrings[47] + " " + curCharLevel;

        var charInfo = PlayerControl.instance.characterData[charType.ToString()];

        int upgradeLevel = curCharLevel + 1;
        curLevel = curCharLevel;

        // The row for the next level is used; level 0 reads row 1.
        string info = charInfo[upgradeLevel];

        if (curCharLevel == 0)
        {
            upgradeBtnText.text = GameController.instance.configStrings[49];
        }
        else
        {
            upgradeBtnText.text = GameController.instance.configStrings[46];
        }


        List<int> candyTypeList = new List<int>();
        List<int> candyAmountNeedList = new List<int>();

        // Field 1 "1;3" gives types [1, 3] and field 2 "5;2" gives amounts [5, 2]. The amounts
        // list is indexed by the types' positions, so it needs at least as many entries.
        for (int i = 0; i < info.Split(',')[1].Split(';').Length; i++)
        {
            candyTypeList.Add(int.Parse(info.Split(',')[1].Split(';')[i]));
        }

        for (int i = 0; i < info.Split(',')[2].Split(';').Length; i++)
        {
            candyAmountNeedList.Add(int.Parse(info.Split(',')[2].Split(';')[i]));
        }

        float holderPosX = 0;

        float plusPosX = 150;

        // Start x and step depend on the count. For 2 the x values are -150 and 150; for 3, -150,
        // 0 and 150; for 4, -225, -75, 75 and 225; for 5, -300 to 300 in steps of 150. A single
        // entry sits at 0.
        if (candyTypeList.Count == 2)
        {
            holderPosX = -150;
            plusPosX = 300;
        }
        else if (candyTypeList.Count == 3)
        {
            holderPosX = -150;

            plusPosX = 150;
        }
        else if (candyTypeList.Count == 4)
        {
            holderPosX = -225;

            plusPosX = 150;
        }
        else if (candyTypeList.Count == 5)
        {
            holderPosX = -300;
            plusPosX = 150;
        }

        for (int i = 0; i < candyTypeList.Count; i++)
        {
            int candyType = candyTypeList[i];

            var candy = Instantiate(candyPrf);

            candy.name = i.ToString();

            candy.transform.SetParent(candyRqHolder);

            candy.transform.localScale = Vector3.one;

            candy.transform.localPosition = new Vector3(holderPosX, 0, 0);

            int candyCollectAmount = PlayerControl.instance.candyData[candyType];

            int candyNeedAmount = candyAmountNeedList[i];

            bool canUpgrade = false;

            if (candyCollectAmount >= candyNeedAmount)
            {
                canUpgrade = true;
            }
            else
            {
                // Having 3 of a needed 5 adds 2 to the shortfall.
                candyNeed = candyNeed + (candyNeedAmount - candyCollectAmount);
            }

            string candyRqText = candyCollectAmount.ToString() + "/" + candyNeedAmount.ToString();

            // The owned count comes from candyData at candyType, while the icon array is read one
            // index lower.
            candy.GetComponent<CharacterUpgradeCandyRequireComp>().Init(candyType, UIController.instance.candyIcon[candyType-1], candyRqText, canUpgrade,candyNeedAmount);

            holderPosX = holderPosX + plusPosX;
        }

        // Init ends by running the upgrade check. When every requirement is met, the upgrade
        // happens at once; otherwise the gem offer dialog opens.
        UpgradeBtn();
    }
}
