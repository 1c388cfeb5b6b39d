/*
 * Picks one daily quest per calendar day, tracks its progress and pays its reward once. Awake
 * loads the quest table and builds a per-day PlayerPrefs key. Start either restores that day's
 * saved quest or draws a new one from the quests not yet completed. Progress comes from Update for
 * fly quests and from IncreaseCurQuestState for others, and both call CompleteQuest at the goal.
 * OnDestroy writes the state back under the day key.
 */
using UnityEngine;
using System;
 
using System.Collections.Generic;

public class DailyQuestComp : MonoBehaviour {
    public QuestType qType;

    public static DailyQuestComp instance;
    public int questId;
    public int goal;
    public int reward;
    public int multipler;
    public int curQuestState;
    public string descriptsion = string.Empty;
    public int frequency = 1;

    public bool isComplete;

    private string key;
    // Run distance seen in the last frame.
    private int lastDistance;

    public Dictionary<int, string> configDailyQuest = new Dictionary<int, string>();
    private int totalQuest;
    private List<int> avalableQuest = new List<int>();

    
    private void Awake()
    {
        instance = this;
        configDailyQuest = CSVReader.instance.ReadCsvFile("ConfigDailyQuest");
        // Year and day of year change at midnight, so the first Start of a new day finds no saved
        // record and draws a fresh quest.
        key = DateTime.Today.Year+"-"+DateTime.Today.DayOfYear;
        totalQuest = configDailyQuest.Count;
    }

    // Use this for initialization
    void Start () {
        CheckData();
    }

    // Update is called once per frame
    void Update () {
        if (qType == QuestType.Fly || qType == QuestType.FLyWithoutStar)
        {
            // A fly quest takes the run distance. A fly-without-star quest adds the distance run
            // since the last frame (a new run starts it at its own distance), so the reset that a
            // star pickup makes holds.
            int distance = (int) PlayerStats.instance.distance;
            if (qType == QuestType.Fly || distance < lastDistance)
                curQuestState = distance;
            else
                curQuestState += distance - lastDistance;
            lastDistance = distance;
            if (curQuestState >= goal)
            {
                CompleteQuest();
            }
        }
	}

    private void CheckData() {
        if (PlayerPrefs.HasKey(key))
        {
            // The saved record is the completed flag (0 or 1), progress, quest type as an int, and
            // quest id, the same layout SaveData writes.
            string[] data = PlayerPrefs.GetString(key).Split(',');

            isComplete = int.Parse(data[0]) == 0 ? false : true;
            curQuestState = int.Parse(data[1]);
            qType = (QuestType)int.Parse(data[2]);
            questId = int.Parse(data[3]);
            
            try
            {
                // Goal, reward and the other fields come from the table row. If the id is missing
                // or the row fails to parse, the exception is swallowed and those fields keep what
                // they held.
                SetQuest(configDailyQuest[this.questId].Split(','));
            }
            catch
            {
            }
        }
        else
        {
            isComplete = false;
            curQuestState = 0;
            // Quest ids run from 1 to the row count, and a "Quest-i" value of 1 marks quest i
            // done, so only unfinished ids become candidates.
            for (int i = 1; i < totalQuest + 1; i++)
            {
                string questKey = "Quest-" + i;
                if (PlayerPrefs.GetInt(questKey, 0) == 0)
                {
                    avalableQuest.Add(i);
                }
            }
            if (avalableQuest.Count <= 0)
            {
                // When every quest is done, all marks are cleared and every id becomes a candidate
                // again.
                ResetAllQuest();
            }
            // Integer Random.Range excludes its upper bound, so rand is 1 to Count and rand - 1 is
            // a valid index; with 3 candidates it gives 1, 2 or 3.
            int rand = UnityEngine.Random.Range(1, avalableQuest.Count + 1);
            string quest = string.Empty;
            try
            {
                quest = configDailyQuest[avalableQuest[rand - 1]];
            }
            catch
            {
                
            }
            if (!String.IsNullOrEmpty(quest))
            {
                SetQuest(quest.Split(','));
            }
        }
    }

    private void ResetAllQuest()
    {
        for (int i = 1; i < totalQuest + 1; i++)
        {
            string questKey = "Quest-" + i;
            PlayerPrefs.SetInt(questKey, 0);
            avalableQuest.Add(i);
        }
    }

    public void ResetQuestState()
    {
        curQuestState = 0;
    }

    private void SetQuest(string[] data)
    {      
        questId = int.Parse(data[0]);
        qType = (QuestType)int.Parse(data[1]);
        frequency = int.Parse(data[3]);
        multipler = int.Parse(data[4]);
        goal= int.Parse(data[5]);
        reward = int.Parse(data[6]);
        descriptsion = string.Format(GameController.instance.configStrings[int.Parse(data[2])],goal);
    }
    //DISTANCE COMPLET
    private void CompleteQuest()
    {
        // The flag makes the reward, notice and analytics call happen once, even though Update
        // keeps calling this every frame after the goal.
        if (!this.isComplete)
        {
            isComplete = true;
            string questKey = "Quest-" + this.questId;
            PlayerPrefs.SetInt(questKey, 1);
            PlayerControl.instance.AddCoin(reward, "Daily Quest");
            MainMenu.instance.ShowQuestNotice(reward);
            AnalyticsController.AnalyticsDailyQuest();
        }
    }

    private void SaveData()
    {
        // With frequency 1, progress is cleared before saving, so only the completed flag carries
        // over to a reload that day.
        if (frequency == 1)
        {
            //Always save Everyday
            ResetQuestState();
        }
        int tempIsComplete = 0;
        if (isComplete) {
            tempIsComplete = 1;
            string questKey = "Quest-" + this.questId;
            PlayerPrefs.SetInt(questKey, 1);
        }
        // For an enum, GetHashCode gives its underlying integer, which CheckData casts back to
        // QuestType.
        string playerPrefValue = tempIsComplete + "," + this.curQuestState + "," + this.qType.GetHashCode() + "," + this.questId;
        PlayerPrefs.SetString(key, playerPrefValue);
    }

    public void IncreaseCurQuestState(int amount)
    {
        curQuestState += amount;
        if (curQuestState >= goal)
        {
            CompleteQuest();
        }
    }

    void OnDestroy()
    {
        SaveData();
    }
}
