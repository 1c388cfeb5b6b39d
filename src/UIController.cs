/*
 * Central UI hub reached through its static instance. It opens dialogs by name under uiHolder,
 * loading each prefab from Resources the first time, and tracks them so that hiding one re-layers
 * the black backdrop under the deepest dialog still open. It also runs the splash and screen
 * fades, the loading overlay, the tutorial text and a dimmer behind a highlighted button. It holds
 * the shared icon arrays and candy names that other dialogs read.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UIController : MonoBehaviour
{
    public Text tutText;
    public Image splash;
    public Transform uiHolder;
    public static UIController instance = null;

    public Texture2D defaultAvt;

    [HideInInspector]
    public GameObject curDlg;
    public Sprite[] candyIcon;

    public Sprite[] bonusIcon = new Sprite[8];
    public Sprite[] itemIcon;

    /// <summary>
    /// Filled in Start from configStrings 126 to 130; readers index it by candy type minus one.
    /// </summary>
    [HideInInspector]
    public string[] candyNameList = new string[5];
    public string[] itemNames;
    public Sprite[] skillsIcon;

    public Sprite starIcon;
    public Sprite gemIcon;

    public GameObject blackBg;
    public GameObject mainMenu;

    public Image fade;

    public GameObject loading;
    public GameObject btnBlackBg;
    /// <summary>
    /// Depth of the most recently loaded dialog prefab, or int.MaxValue after ShowLoading.
    /// ShowDialog stamps this value onto every dialog it shows.
    /// </summary>
    int curHighestDepth = 0;

    /// <summary>
    /// Every dialog ShowDialog has opened, active or not, with no duplicates.
    /// </summary>
    List<GameObject> dlgInScene = new List<GameObject>();
    /// <summary>
    /// Reads false when there is no instance or no loading object; setting it does nothing without
    /// an instance.
    /// </summary>
    public static bool IsLoading
    {
        get
        {
            return instance && instance.loading && instance.loading.activeSelf;
        }
        set
        {
            if (instance == false)
                return;
            if (value)
            {
                instance.ShowLoading();
            }
            else
            {
                instance.HideLoading();
            }
        }
    }
    void Awake()
    {
        instance = this;
        Splash();
    }

    void Start()
    {
        IsLoading = false;
        // Five consecutive entries: candyNameList[0] is entry 126 and candyNameList[4] is entry
        // 130. GameController's configStrings must already be filled when this runs.
        int beginIndex = 126;
        for (int i = 0; i < candyNameList.Length; i++)
        {
            candyNameList[i] = GameController.instance.configStrings[beginIndex];
            beginIndex++;
        }
    }

    /// <summary>
    /// Sets the overlay alpha to 0.7 and lowers it by 0.05 every 0.05 s for 21 steps, about one
    /// second, then hides the overlay. It must be run with StartCoroutine.
    /// </summary>
    public IEnumerator FadeScreen()
    {
        fade.gameObject.SetActive(true);
        float a = 0.7f;
        for (int i = 0; i <= 20; i++)
        {
            fade.color = new Color(fade.color.r, fade.color.g, fade.color.b, a);
            a -= 0.05f;
            yield return new WaitForSeconds(0.05f);
        }
        fade.gameObject.SetActive(false);
    }

    /// <summary>
    /// Depth int.MaxValue keeps the overlay above every dialog. Because curHighestDepth takes that
    /// value too, a reused dialog shown afterwards gets the same depth.
    /// </summary>
    public void ShowLoading()
    {
        loading.SetActive(true);
        loading.GetComponent<UIDepth>().Depth = int.MaxValue;
        curHighestDepth = loading.GetComponent<UIDepth>().Depth;
    }

    public void HideLoading()
    {
        loading.SetActive(false);
    }

    /// <summary>
    /// Reuses the child of uiHolder with this name, or loads DialogPrefaps/&lt;name&gt; from
    /// Resources. It then centres the dialog, applies curHighestDepth and hides the main menu. With
    /// showBlackBg the backdrop sits one depth below the dialog, so a dialog at depth 10 puts it at
    /// 9.
    /// </summary>
    public void ShowDialog(string dialogName, bool showBlackBg)
    {
        GameObject curDialog;
        if (uiHolder.FindChild(dialogName) != null)
        {
            curDialog = uiHolder.Find(dialogName).gameObject;
        }
        else
        {
            string resourcePath = "DialogPrefaps/" + dialogName;
            curDialog = Instantiate(Resources.Load(resourcePath)) as GameObject;
            curDialog.transform.SetParent(uiHolder, false);
            // Renaming drops the "(Clone)" suffix that Instantiate adds, so later lookups by the
            // plain name find this object.
            curDialog.name = dialogName;
            // Only a newly loaded prefab updates curHighestDepth.
            curHighestDepth = curDialog.GetComponent<UIDepth>().Depth;
        }
        if (dlgInScene.Contains(curDialog) == false)
        {
            dlgInScene.Add(curDialog);
        }
        if (curDialog.activeSelf == false)
        {
            curDialog.SetActive(true);
        }
        curDialog.transform.localPosition = Vector3.zero;
        curDialog.GetComponent<UIDepth>().Depth = curHighestDepth;
        curDlg = curDialog;
        if (mainMenu.activeSelf == true)
            mainMenu.SetActive(false);
        if (showBlackBg == true)
        {
            blackBg.SetActive(true);
            blackBg.GetComponent<BlackBackGroundComp>().Depth = curDialog.GetComponent<UIDepth>().Depth - 1;
        }
        GameController.instance.SetButtonSound();
    }

    public void Splash()
    {
        StartCoroutine(SplashScene());
    }

    /// <summary>
    /// Lowers the splash alpha by 0.025 on each of 40 yields, 1.0 in total, so a fully opaque
    /// splash reaches 0 before it is hidden.
    /// </summary>
    private IEnumerator SplashScene()
    {
        splash.gameObject.SetActive(true);
        float a = splash.color.a;
        for (int i = 0; i < 40; i++)
        {
            a -= 0.025f;
            splash.color = new Vector4(splash.color.r, splash.color.g, splash.color.b, a);
            yield return new WaitForSeconds(0f);
        }
        splash.gameObject.SetActive(false);
    }

    public void ShowMessageDialog(Callback call, bool isYesNo, string msg)
    {
        // ShowDialog runs first because it may be the call that loads the UIMessage prefab.
        ShowDialog("UIMessage", true);
        UIMessage.instance.Show(call, isYesNo, msg);
    }

    public void HideMessageDialog()
    {
        HideDialog("UIMessage");
    }

    /// <summary>
    /// Moves btnBlackBg under the button's parent at local z -1000. It gives the button, that
    /// parent and the dimmer depth 999, adding a UIDepth wherever one is missing.
    /// </summary>
    public void SetBlackBgForBtn(GameObject btn)
    {
        btnBlackBg.SetActive(true);
        if (btn.GetComponent<UIDepth>() != null)
        {
            btn.GetComponent<UIDepth>().Depth = 999;
        }
        else
        {
            btn.gameObject.AddComponent<UIDepth>();
            btn.GetComponent<UIDepth>().Depth = 999;
        }
        btnBlackBg.transform.SetParent(btn.transform.parent);
        btnBlackBg.transform.localPosition = new Vector3(0, 0, -1000);
        if (btn.transform.parent.GetComponent<UIDepth>() == null)
        {
            btn.transform.parent.gameObject.AddComponent<UIDepth>();
        }
        btn.transform.parent.GetComponent<UIDepth>().Depth = 999;

        if (btnBlackBg.GetComponent<UIDepth>() == null)
        {
            btnBlackBg.AddComponent<UIDepth>();
        }
        btnBlackBg.GetComponent<UIDepth>().Depth = btn.GetComponent<UIDepth>().Depth;
    }
    public void DisableBtnBlackBg()
    {
        btnBlackBg.SetActive(false);
    }
    /// <summary>
    /// The parent panel must already carry a UIDepth, which is raised to 999.
    /// </summary>
    public void ShowTutText(string text)
    {
        tutText.gameObject.SetActive(true);
        tutText.transform.parent.gameObject.SetActive(true);
        tutText.text = text;
        tutText.transform.parent.GetComponent<UIDepth>().Depth = 999;
    }
    public void HideTutText()
    {
        tutText.gameObject.SetActive(false);
        tutText.transform.parent.gameObject.SetActive(false);
    }
    /// <summary>
    /// Does nothing if no child has this name. After hiding the dialog, it finds the highest depth
    /// above 0 among the tracked dialogs still active. The backdrop moves one below that depth, so
    /// a depth of 12 puts it at 11. If no such dialog remains, the main menu returns and the
    /// backdrop is hidden.
    /// </summary>
    public void HideDialog(string dialogName)
    {
        GameObject curDialog = null;
        if (uiHolder.FindChild(dialogName) != null)
        {
            curDialog = uiHolder.Find(dialogName).gameObject;
        }
        else
        {
            return;
        }
        int largestDepth = 0;
        bool isHavingBlackBg = false;
        curDialog.SetActive(false);
        foreach (GameObject obj in dlgInScene)
        {
            if (obj.activeSelf == true)
            {
                if (obj.GetComponent<UIDepth>().Depth > largestDepth)
                {
                    isHavingBlackBg = true;
                    largestDepth = obj.GetComponent<UIDepth>().Depth;
                }
            }
        }
        if (isHavingBlackBg == true)
        {
            blackBg.GetComponent<BlackBackGroundComp>().Depth = largestDepth - 1;
        }
        else
        {
            if (mainMenu.activeSelf == false)
                mainMenu.SetActive(true);
            blackBg.SetActive(false);
        }
    }
}
