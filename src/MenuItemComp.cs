/*
 * Shows one upgradable item row in the shop and handles buying its next level. Init reads the
 * item's comma-separated config row, rebuilds the level pips and works out the next upgrade price.
 * OnUpgradeClick spends coins, raises the level, calls Init again to redraw and saves. When coins
 * run short, it offers the shop's purchase tab instead. During the feature tutorial it moves step
 * 6 to 7, and ContinueTut moves 7 to 8.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuItemComp : MonoBehaviour
{
    [HideInInspector]
    public bool isInTut;
    public ItemMenu itemMenu;
    public UIShop main;
    public GameObject levelPrf;
    public Transform levelHolder;
    public Image icon;
    public Text nameText;
    public Text infosText;
    public Button upgradeBtn;
    public Text priceText;
    public GameObject fade;


    private ItemType type;
    private int itemLevel;
    private int price;
    private string itemData;
    /// <summary>
    /// Records which info animation ran last, so ToggleInfo plays the opposite one.
    /// </summary>
    private bool showState = false;

    public void Init(Sprite icon, ItemType type)
    {
        PlayerControl.instance.LoadItemData();
        int index = (int)type;
        // The row for ItemType value index is configItem[index + 1]. Its fields 5, 6 and 7 are
        // read as base price, price rate and maximum level.
        itemData = GameController.instance.configItem[index + 1];
        this.type = type;

        if (icon != null)
        {
            this.icon.sprite = icon;
        }
        nameText.text = UIController.instance.itemNames[(int)type];
        int maxLevel = int.Parse(itemData.Split(new char[] { ',' })[7]);
        infosText.text = string.Format(GameController.instance.itemInfos[index], PlayerControl.instance.itemData[type.ToString()]);
        itemLevel = PlayerControl.instance.itemLevel[type.ToString()];
        // Destroy is deferred to the end of the frame, so the old pips still exist while the new
        // ones are added.
        foreach (Transform t in levelHolder)
        {
            Destroy(t.gameObject);
        }
        for (int i = 1; i <= maxLevel; i++)
        {
            GameObject levelPrefab = Instantiate(levelPrf);
            levelPrefab.transform.SetParent(levelHolder);
            levelPrefab.transform.localPosition = Vector3.zero;
            levelPrefab.transform.localScale = Vector3.one;
            if (i <= itemLevel)
            {
                levelPrefab.GetComponent<LevelPrfComp>().Init(true);
            }
            else
            {
                levelPrefab.GetComponent<LevelPrfComp>().Init(false);
            }
        }

        // At maximum level the price text becomes a config string and the button is disabled. The
        // price field keeps its previous value.
        if (itemLevel == maxLevel)
        {
            priceText.text = GameController.instance.configStrings[94];
            upgradeBtn.interactable = false;
        }
        else
        {
            int basePrice = int.Parse(itemData.Split(new char[] { ',' })[5]);
            int ratePrice = int.Parse(itemData.Split(new char[] { ',' })[6]);
            // The price is the base times the rate raised to the level minus one. For example,
            // base 100 and rate 2 give 100 at level 1, 200 at level 2 and 400 at level 3.
            if (itemLevel == 1)
            {
                price = basePrice;
            }
            else
            {
                price = basePrice;
                for (int i = 1; i < itemLevel; i++)
                {
                    price = price * ratePrice;
                }
            }
            priceText.text = price.ToString();
        }
    
    }

    public void FadeHide()
    {
        fade.SetActive(false);
    }

    public void ToggleInfo()
    {
        if (showState)
        {
            GetComponent<Animation>().Play("HideItemInfoAnim");
        }
        else
        {
            GetComponent<Animation>().Play("ShowItemInfoAnim");
        }
        showState = !showState;
    }

    private IEnumerator ContinueTut()
    {
        yield return new WaitForSeconds(2f);
        if (GameController.instance.curFeatureTutStep == 7)
        {
            GameController.instance.curFeatureTutStep = 8;
            main.FeatureTutStep8();
            itemMenu.specialBlbg.SetActive(false);
        }
    }

    public void OnUpgradeClick()
    {
        if (PlayerControl.instance.CheckIfEnoughCoin(price))
        {
            // The level is stored before coins are taken. Init then redraws with the new level and
            // price, and SGStorage.Commit saves the result.
            itemLevel += 1;
            PlayerControl.instance.itemLevel[type.ToString()] = itemLevel;
            PlayerControl.instance.MinusCoin(price, "Upgrade Item");
            PlayerControl.instance.LoadItemData();
            Init(this.icon.sprite, type);
            SGStorage.Commit();
            AnalyticsController.AnalyticsItemUpgrade(type.ToString());
            AudioManager.instance.PlaySound(AudioClipManager.instance.fxUpgrade);
            // Runs only at step 6 and only for the row flagged isInTut. It moves the black
            // backdrop onto the item menu, and ContinueTut finishes the step after 2 s if the
            // tutorial is still at step 7.
            if (GameController.instance.featureTutorial && isInTut && GameController.instance.curFeatureTutStep == 6)
            {
                GameController.instance.curFeatureTutStep = 7;
                UIController.instance.ShowTutText(GameController.instance.configStrings[215]);
                UIController.instance.btnBlackBg.transform.SetParent(itemMenu.transform);
                UIController.instance.btnBlackBg.GetComponent<UIDepth>().Depth = 999;
                main.gachaBtn.transform.parent.GetComponent<UIDepth>().Depth = 0;
                StartCoroutine(ContinueTut());
            }
        }
        else
        {
            UIController.instance.ShowMessageDialog(new Callback((bool rs) =>
            {
                if (rs)
                {
                    // No UIShop may be found among the parents. In that case only the message
                    // dialog is hidden.
                    UIShop shop = GetComponentInParent<UIShop>();
                    if (shop)
                    {
                        shop.OnShopClick("Upgrade Item");
                    }
                    UIController.instance.HideDialog("UIMessage");
                }
                return true;
            }), true, GameController.instance.configStrings[72]);
        }
    }
}
