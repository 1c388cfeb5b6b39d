/*
 * Drives the daily quest through saved preferences and simulated play. Play.StartAtMenu is given
 * extra JSON members to seed the save; Today builds one such member for a quest. Tests then read
 * DailyQuestComp.instance state, click the quest button and check the screen text. Progress moves
 * either through direct calls to IncreaseCurQuestState and ResetQuestState or by placing the
 * player further along z and waiting.
 */
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class DailyQuestTests
{
    /// <summary>Today's saved quest record: done flag, progress, quest type and quest id.</summary>
    static string Today(QuestType type, int id)
    {
        // The leading comma lets the result follow other members. The key is the year and the day
        // of the year joined by a dash, the same key the quit test reads back. The value starts
        // 0,0, meaning not done and no progress. For a QuestType whose int is 3 and id 14, the
        // value is "0,0,3,14".
        return ",\"" + DateTime.Today.Year + "-" + DateTime.Today.DayOfYear + "\":\"0,0," + (int)type + "," + id + "\"";
    }

    [Fact]
    public void ANewDayPicksAQuestNotYetDone()
    {
        string done = "";
        // Marks quests 1 through 14 as done with "Quest-N":1 entries, so the quest picked for the
        // new day is expected to be 15.
        for (int i = 1; i <= 14; i++) done += ",\"Quest-" + i + "\":1";
        Play.StartAtMenu(done);
        Assert.Equal(15, DailyQuestComp.instance.questId);
        Assert.Equal(QuestType.ActiveSkill, DailyQuestComp.instance.qType);

        string quest = Play.Do("screen", "click DailyQuest", "wait 1", "screen");
        Assert.Contains("QuestBadge: !", quest);
        Assert.Contains("Description: Use your skill 3 times.", quest);
        Assert.Contains("Progress: 0/3", quest);
        Assert.Contains("Reward: 200", quest);
    }

    [Fact]
    public void ReachingTheGoalPaysOnceAndShowsTheNotice()
    {
        // Seeds today's record as save-me quest 14, not yet done; the asserts below show it
        // completes on the second report.
        Play.StartAtMenu(Today(QuestType.SaveMe, 14));
        int stars = PlayerControl.instance.Coin;
        // Each revive of a run reports one save-me.
        DailyQuestComp.instance.IncreaseCurQuestState(1);
        // One report is still below the goal, so nothing is paid yet.
        Assert.False(DailyQuestComp.instance.isComplete);
        DailyQuestComp.instance.IncreaseCurQuestState(1);
        string shown = Play.Do("wait 0.5", "screen");
        Assert.Contains("Notice: Daily quest complete!", shown);
        Assert.Contains("Amount: 200", shown);
        Assert.Equal(stars + 200, (int)PlayerControl.instance.Coin);
        // A third report after completion must not pay again, so the coin total stays at the first
        // reward.
        DailyQuestComp.instance.IncreaseCurQuestState(1);
        Assert.Equal(stars + 200, (int)PlayerControl.instance.Coin);
        // Completion also stores Quest-14 as 1, the same key form the first test seeds to mark a
        // quest done.
        Assert.Equal(1, PlayerPrefs.GetInt("Quest-14"));
        Assert.DoesNotContain("QuestBadge", Play.Do("wait 10", "screen"));

        // Quitting writes today's record as done.
        Play.Do("quit");
        // GAME_PREFS names the file the preferences are written to. Today's key must hold a value
        // starting with 1, the done flag.
        JObject saved = JObject.Parse(File.ReadAllText(Environment.GetEnvironmentVariable("GAME_PREFS")));
        Assert.StartsWith("1,", (string)saved[DateTime.Today.Year + "-" + DateTime.Today.DayOfYear]);
        // Reloading the scene checks that the done state survives and that the dialog shows its
        // check mark.
        Host.Start("MainScene");
        Play.Do("wait 2", "click DailyQuest", "wait 1");
        Assert.True(DailyQuestComp.instance.isComplete);
        Assert.True(UIController.instance.uiHolder.Find("UIDailyQuest").GetComponent<UIDailyQuest>().check.gameObject.activeSelf);
    }

    [Fact]
    public void AStarPickupRestartsTheFlyWithoutStarQuest()
    {
        Play.StartAtMenu(Today(QuestType.FLyWithoutStar, 13));
        Transform player = PlayerStats.instance.playerControl.transform;
        player.position = new Vector3(0, 0, 2000);
        Play.Do("wait 0.1");
        // A z of 2000 reads as a state of 200.
        Assert.Equal(200, DailyQuestComp.instance.curQuestState);

        // What a star pickup does to this quest.
        DailyQuestComp.instance.ResetQuestState();
        // After ResetQuestState at z 2000, moving to 4000 again gives 200, so progress counts from
        // where the reset happened.
        player.position = new Vector3(0, 0, 4000);
        Play.Do("wait 0.1");
        Assert.Equal(200, DailyQuestComp.instance.curQuestState);
        Assert.False(DailyQuestComp.instance.isComplete);

        player.position = new Vector3(0, 0, 5000);
        Play.Do("wait 0.1");
        // Another 1000 along, the quest completes.
        Assert.True(DailyQuestComp.instance.isComplete);
    }
}
