/*
 * Revive offer with two ways back into a run: a rewarded ad, usable once per
 * PlayerControl.isUseVideoRevive, and a gem payment whose price doubles with each paid revive.
 * Init sets the price from a death count, and both Init and OnEnable adjust the ad button. Both
 * paths revive the player, close this dialog and advance a SaveMe daily quest. The gem path may
 * route through the shop, leaving canResumeGame set for UIShop to act on.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISaveMe : UIDialog
{
    public Text payText;
    public static UISaveMe instance;
    public Button viewAdBtn;
    /// <summary>
    /// Stays 1 until Init runs; OnPayClick charges whatever value is held.
    /// </summary>
    int price = 1;

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
    }

    void OnEnable()
    {
        // Once a video revive has been used, the ad button stays hidden. Otherwise it shows only
        // when an ad is ready.
        if (PlayerControl.instance.isUseVideoRevive)
        {
            viewAdBtn.gameObject.SetActive(false);
        }
        else
        {
            viewAdBtn.gameObject.SetActive(true);
            if (!UnityEngine.Advertisements.Advertisement.IsReady())
            {
                viewAdBtn.gameObject.SetActive(false);
            }
        }
    }

    public void Init(int deadCount)
    {
        price = 1;
        // Doubling deadCount times gives 2 to the power of deadCount. Example: deadCount 3 goes 1,
        // 2, 4, 8. A count of 0 or less leaves 1.
        for (int i = 0; i < deadCount; i++)
        {
            price += price;
        }
        payText.text = price.ToString();

        // Init greys the button out instead of hiding it as OnEnable does.
        if (!UnityEngine.Advertisements.Advertisement.IsReady())
        {
            viewAdBtn.interactable = false;
        }
        else
        {
            viewAdBtn.interactable = true;
        }
    }

    public void OnResume()
    {


    }

    public void OnSkipClick()
    {
        PlayerControl.instance.ShowCandyNotice();
        // Skip hides the object directly rather than going through HideDialog.
        gameObject.SetActive(false);
    }

    public void OnAdClick()
    {
        if (UnityEngine.Advertisements.Advertisement.IsReady())
        {
            var options = new UnityEngine.Advertisements.ShowOptions();
            options.resultCallback = result =>
            {
                // A finished ad revives without raising deadCount, so it does not make the next
                // gem price higher. Setting the flag hides the ad button on the next open.
                if (result == UnityEngine.Advertisements.ShowResult.Finished)
                {
                    PlayerControl.instance.Revive();
                    UIController.instance.HideDialog(name);
                    PlayerControl.instance.isUseVideoRevive = true;
                    GameController.instance.canResumeGame = true;
                    if (DailyQuestComp.instance.qType == QuestType.SaveMe)
                    {
                        DailyQuestComp.instance.IncreaseCurQuestState(1);
                    }

                    AnalyticsController.AnalyticsSavemeAdv();
                }
                else
                {
                    UIManage.Instance.AddMessage(GameController.instance.configStrings[220], UINotification.NotificationType.Alerts, true);
                }
            };
            UnityEngine.Advertisements.Advertisement.Show(null, options);
        }
        else
        {
        }
    }


    public void OnPayClick()
    {
        // The confirmation text takes the current price as its format argument.
        string mssg = string.Format(GameController.instance.configStrings[62], price);
        UIController.instance.ShowMessageDialog(new Callback((bool result) =>
        {
            if (result == true)
            {
                // Gems are checked only after the player confirms. On a shortage, a second yes/no
                // offers the shop.
                if (SGStorage.IsEnoughGem(price))
                {
                    SGStorage.SubGem(price, "Revive");
                    // Raising deadCount makes the next Init quote double this price.
                    PlayerControl.instance.deadCount++;
                    PlayerControl.instance.Revive();
                    UIController.instance.HideDialog(name);
                    UIController.instance.HideDialog("UIMessage");
                    if (DailyQuestComp.instance.qType == QuestType.SaveMe)
                    {
                        DailyQuestComp.instance.IncreaseCurQuestState(1);
                    }
                    AnalyticsController.AnalyticsSavemeGem();
                }
                else
                {
                    UIController.instance.ShowMessageDialog(new Callback((bool call) =>
                    {
                        if (call)
                        {
                            // canResumeGame lets UIShop.OnHomeClick call UISaveMe.OnResume when
                            // the player leaves the shop.
                            UIController.instance.ShowDialog("UIShop", true);
                            GameController.instance.canResumeGame = true;
                            MainMenu.instance.OnIAPClick("SaveMe");
                        }
                        return true;
                    }), true, GameController.instance.configStrings[50]);
                }
            }
            return true;
        }), true, mssg);
    }


}
