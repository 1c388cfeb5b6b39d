/*
 * Dialog that fills itself from DailyQuestComp.instance whenever it is enabled. It shows the
 * description, progress as "current/goal", the reward, and a check mark once the quest is
 * complete. The progress text is hidden when frequency equals 1. Closing hides the dialog by its
 * own object name, which ShowDialog sets to the name the dialog was opened with.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDailyQuest : UIDialog
{
    public Text descriptsion;
    public Text curQuestState;
    public Image check;
    public Text reward;
    void Start()
    {

    }

    void OnEnable()
    {
        string des = DailyQuestComp.instance.descriptsion;
        string state = DailyQuestComp.instance.curQuestState + "/" + DailyQuestComp.instance.goal;
        Init(des, state);
    }
    // Update is called once per frame
    void Update()
    {

    }

    public void Init(string des, string state)
    {
        reward.text = DailyQuestComp.instance.reward.ToString();
        descriptsion.text = des;
        curQuestState.text = state;
        if (DailyQuestComp.instance.frequency == 1)
        {
            curQuestState.gameObject.SetActive(false);
        }
        else
        {
            curQuestState.gameObject.SetActive(true);
        }
        if (DailyQuestComp.instance.isComplete)
        {
            check.gameObject.SetActive(true);
        }
        else
        {
           check.gameObject.SetActive(false);
        }
    }

    public void OnCloseClick()
    {
        UIController.instance.HideDialog(name);
    }
}
