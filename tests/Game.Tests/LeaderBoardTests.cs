/*
 * Drives the leaderboard dialog with Play's typed commands and checks the text that the "screen"
 * command prints, both logged out and after the Facebook button logs in. Board looks up the dialog
 * so a test can call Init with a run's numbers, as the game-over path does, and then inspect its
 * record rows. Every test starts on a fresh prefs file through Play. One test first empties FB's
 * static score table, because scores posted in earlier tests stay in it for the whole process.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LeaderBoardTests
{
    /// <summary>
    /// The dialog is found by name on every call, so after a scene reload this returns whichever
    /// instance now sits under uiHolder.
    /// </summary>
    static UILeaderBoard Board()
    {
        return UIController.instance.uiHolder.Find("UILeaderBoard").GetComponent<UILeaderBoard>();
    }

    [Fact]
    public void LoggedOutTheFriendsTabShowsNoDataWithTheLocalHighScore()
    {
        Play.StartAtMenu();
        // This is set after the menu is up. The logged-out Friends tab must show this saved value
        // as its only score line.
        SGStorage.HighScore = 345;
        string friends = Play.Do("click Ranking", "wait 0.5", "screen");
        Assert.Contains("[x] Friends", friends);
        Assert.Contains("NoData: No data", friends);
        Assert.Contains("Score: 345", friends);
        Assert.Contains("Title: Top Fly In Week", Play.Do("click Weekly", "wait 0.5", "screen"));
        Assert.False(Board().IsContentLoading);
    }

    [Fact]
    public void ARunScoreGoesToTheServerAndWhenHigherToFacebook()
    {
        Play.StartAtMenu();
        Play.Do("click Facebook", "wait 2", "click Ranking", "wait 0.5");
        // As UIGameOver hands a run's result on.
        Board().Init(null, 120, 30, 100, 20);
        Play.Do("wait 0.5");
        // A second run lower in every argument follows the first. The board must still show 120,
        // so a lower run does not replace the posted score.
        Board().Init(null, 80, 20, 70, 10);
        string friends = Play.Do("wait 0.5", "screen");
        Assert.Contains("Rank: 1", friends);
        Assert.Contains("Name: Local Player", friends);
        Assert.Contains("Score: 120", friends);
        Assert.DoesNotContain("No data", friends);
        // Single throws unless there is exactly one row. The only friend entry is the player's
        // own, drawn with colSelfRecord.
        UILeaderBoardRecord mine = Board().gridLayout.GetComponentsInChildren<UILeaderBoardRecord>().Single();
        Assert.True(mine.IsMySelf);
        Assert.Equal(Board().colSelfRecord, mine.imgBackground.color);

        // The week's list, then the player's own rank after it.
        string weekly = Play.Do("click Weekly", "wait 0.5", "screen");
        // The weekly tab holds the player twice with 120: once in the week's list and once as the
        // own-rank row that follows it.
        Assert.Equal(2, Board().gridLayout.GetComponentsInChildren<UILeaderBoardRecord>().Count(r => r.lblScore.text == "120" && r.IsMySelf));
        Assert.Contains("Title: Top Fly In Week", weekly);
        Assert.False(UIController.IsLoading);
    }

    [Fact]
    public void LoggedInWithNoFriendScoresTheRunsNoticeTargetsTheOwnHighScore()
    {
        // A board nobody has posted to, as at a new start (the stand-in keeps posted scores for the process).
        ((System.Collections.IDictionary)typeof(FB).GetField("scores", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null)).Clear();
        Play.StartAtMenu();
        // Three simulated seconds are allowed for the login, which reloads the scene before the
        // high score is set.
        Play.Do("click Facebook", "wait 3");
        SGStorage.HighScore = 5000;
        Play.Do("click Play");
        Assert.True(Play.Until(() => PlayerControl.instance.canControl, 2));
        Play.Do("wait 0.5");
        HightScoreNoticeComp notice = MainMenu.instance.scoreNotice;
        Assert.True(notice.gameObject.activeSelf);
        // Only the start of the notice text is checked.
        Assert.StartsWith("49", notice.showingScoreText.text);
    }

    [Fact]
    public void ARunThatScoresNothingDoesNotLeaveTheBoardLoading()
    {
        Play.StartAtMenu();
        Play.Do("click Ranking", "wait 0.5");
        // A run of all zeros must still clear UIController.IsLoading within two simulated seconds.
        Board().Init(null, 0, 0, 0, 0);
        Assert.True(Play.Until(() => !UIController.IsLoading, 2));
    }

    [Fact]
    public void AfterARunTheGameOverListsTheBoardsAndTheScoreReachesTheServerAndFacebook()
    {
        RunTests.StartRun();
        EndTests.DieAndScreen();
        string loggedOut = Play.Do("click Skip", "wait 0.5", "screen");
        // Logged out, the game-over board opens on HighScores with no data and shows the saved
        // high score.
        Assert.Contains("[x] HighScores\n[ ] TopRun\nNoData: No data\nScore: " + SGStorage.HighScore, loggedOut);

        Play.Do("click Home", "wait 0.5", "click Facebook", "wait 3");
        // A posted score of 1 and a saved high score of 0 mean that the next run's total beats
        // both, so it must be sent to the server and to Facebook.
        FBLeaderBoard.SetScore(1);
        SGStorage.HighScore = 0;
        Play.Do("click Play");
        Play.Until(() => PlayerControl.instance.canControl, 2);
        // This cancels the combo generator, as RunTests.StartRun does, so no random pieces enter
        // this run.
        RandomGeneratePlatform.instance.CancelInvoke("RandomGenerateCombo");
        EndTests.DieAndScreen();
        Play.Do("click Skip", "wait 0.5");
        string total = SGStorage.HighScore.ToString();
        UILeaderBoard board = UIController.instance.curDlg.GetComponent<UIGameOver>().uiLeaderBoard;
        Assert.Contains("[x] HighScores\n[ ] TopRun\nRank: 1\nName: Local Player\nScore: " + total, Play.Do("screen"));
        Assert.Equal(board.colSelfRecord, board.gridLayout.GetComponentsInChildren<UILeaderBoardRecord>().Single(r => r.IsMySelf).imgBackground.color);
        int posted = 0;
        // posted is read right after this call, so the callback has to run before GetScore
        // returns.
        FBLeaderBoard.GetScore(s => posted = s);
        Assert.Equal(total, posted.ToString());

        // On TopRun the player appears twice with the same total: in the list and in the own-rank
        // row after it.
        Assert.Contains("[x] TopRun\nRank: 1\nName: Local Player\nScore: " + total + "\nRank: 1\nName: Local Player\nScore: " + total,
            Play.Do("click TopRun", "wait 0.5", "screen"));
        Assert.Equal(2, board.gridLayout.GetComponentsInChildren<UILeaderBoardRecord>().Count(r => r.IsMySelf));
        Assert.False(UIController.IsLoading);
        Assert.Empty(Host.Exceptions);
    }
}
