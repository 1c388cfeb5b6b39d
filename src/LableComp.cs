/*
 * Adds a badge to a UI element according to its LabelState. New, Hot and Sale get a label prefab
 * with only the matching child shown, while Gift and Quest start a ten-second poll that toggles
 * specialLabel. The Gift badge appears when the stored ad cooldown has passed and an ad is ready;
 * the Quest badge appears until the daily quest is complete.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
public class LableComp : MonoBehaviour
{
	//PUBLIC
	public Transform labelHolder;
	public GameObject specialLabel;
	public LabelState type;
	void OnEnable()
	{
	}

    /// <summary>
    /// With a stored time of 1000 and timeCheckAds of 30, this returns true from currentTime 1031
    /// onward. A missing key reads as 0.
    /// </summary>
    bool CheckCanViewAd()
    {
        int time = PlayerPrefs.GetInt("TIME_CHECK_ADS", 0);
        int currentTime = GameController.instance.MinuteSince1970();
        if (currentTime > time + ConfigGameplay.instance.timeCheckAds)
        {
            return true;
        }
        return false;
    }

    void Start()
    {
        switch (type)
        {
            case LabelState.New:
            case LabelState.Hot:
            case LabelState.Sale:
                // All children of the new label are hidden first. Then the child named after the
                // type, under labelHolder's first child, is shown.
                GameObject label = Instantiate(Resources.Load("Prefaps/LabelTransform") as GameObject);
                label.transform.SetParent(labelHolder);
                label.transform.localPosition = Vector3.zero;
                label.transform.localScale = Vector3.one;
                //turn off every label of the new label set
                foreach (Transform child in label.transform)
                {
                    child.gameObject.SetActive(false);
                }
                //turn on the label matching this type
                if (type != LabelState.None)
                    labelHolder.GetChild(0).FindChild(type.ToString()).gameObject.SetActive(true);
                break;
            case LabelState.Gift:
                InvokeRepeating("GiftNotice", 1, 10);
                break;
            case LabelState.Quest:
                InvokeRepeating("QuestNotice", 1, 10);
                break;
        }
    }

    void GiftNotice()
    {
        if (CheckCanViewAd())
        {
            if (Advertisement.IsReady())
            {
                specialLabel.SetActive(true);
            }
            else
            {
                specialLabel.SetActive(false);
            }
        }
        else
        {
            specialLabel.SetActive(false);
        }
    }

    void QuestNotice()
    {
        if (DailyQuestComp.instance.isComplete)
        {
            specialLabel.SetActive(false);
        }
        else
        {
            specialLabel.SetActive(true);
        }
    }
}
