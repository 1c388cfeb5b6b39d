/*
 * Builds a list of item entries when the menu is enabled and destroys them when it is disabled.
 * OnEnable clears the overlay, turns scrolling and expansion back on, then Init starts a coroutine
 * that creates one prefab per entry of itemInfos. At feature tutorial step 6 the first entry is
 * highlighted while scrolling and expansion are locked.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
public class ItemMenu : MonoBehaviour
{
    public ScrollRect sr;
    public GameObject itemPrf;
    public RectTransform scrollRect;
    GameObject btnMagnet;
    public UIShop main;
    public GameObject specialBlbg;
    void Start()
    {
    }
    /// <summary>
    /// Undoes the locks ItemAppear sets, so a reopened menu starts unlocked before Init decides
    /// again.
    /// </summary>
    void OnEnable()
    {
        if (specialBlbg.activeSelf)
        {
            specialBlbg.SetActive(false);
        }
        if (sr.enabled == false)
            sr.enabled = true;
        if (!GetComponent<UIExpandedItem>().enabled)
            GetComponent<UIExpandedItem>().enabled = true;
        Init();
    }
    void OnDisable()
    {
        // Clearing children here stops the next OnEnable from adding a second set of entries.
        foreach (Transform child in scrollRect)
        {
            Destroy(child.gameObject);
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Q))
        {
            specialBlbg.SetActive(!specialBlbg.activeSelf);
        }
    }
    public void Init()
    {
        StartCoroutine(ItemAppear());
    }
    /// <summary>
    /// The loop runs within one frame; the only yield comes after it. Entry i uses icon i and
    /// ItemType i, so itemIcon needs at least as many entries as itemInfos.
    /// </summary>
    IEnumerator ItemAppear()
    {
        for (int i = 0; i < GameController.instance.itemInfos.Length; i++)
        {
            GameObject prf = Instantiate(itemPrf);
            prf.transform.SetParent(scrollRect);
            prf.transform.localScale = Vector3.one;
            prf.transform.localPosition = Vector3.zero;
            Sprite icon = UIController.instance.itemIcon[i];
            prf.GetComponent<MenuItemComp>().Init(icon, (ItemType)i);
            prf.GetComponent<MenuItemComp>().main = main;
            prf.GetComponent<Animation>().Play();
            if (i == 0)
            {
                // Index 0 is the entry the tutorial step highlights.
                btnMagnet = prf;
                if (GameController.instance.featureTutorial)
                {
                    prf.GetComponent<MenuItemComp>().isInTut = true;
                }
            }
        }
        if (GameController.instance.featureTutorial && GameController.instance.curFeatureTutStep == 6)
        {
            GetComponent<UIExpandedItem>().Reposition();
            GetComponent<UIExpandedItem>().enabled = false;
            specialBlbg.SetActive(true);
            sr.enabled = false;
            UIController.instance.SetBlackBgForBtn(btnMagnet);
            main.gachaBtn.transform.parent.GetComponent<UIDepth>().Depth = 0;
            UIController.instance.ShowTutText(GameController.instance.configStrings[214]);
        }
        yield return null;
    }
}
