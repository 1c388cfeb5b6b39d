/*
 * Exercises tournaments, recording, the menu ad and the more-games wall, reading private static
 * fields of Nextpeer and Everyplay by reflection. The tournament must report the score every three
 * seconds and end when the run is exited. Without a reachable ping host, Multiplay starts an
 * ordinary run. Recording pauses with the game and stops on exit. A watched ad adds one egg. The
 * wall's reward must survive a reload of the prefs file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Multiplayer tournaments, gameplay recording, the menu's ad and the more-games wall.</summary>
public class ServicesTests
{
    static uint TournamentScore()
    {
        // The cast throws if the field is missing or is not a uint.
        return (uint)typeof(Nextpeer).GetField("score", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
    }

    static bool EveryplayState(string state)
    {
        return (bool)typeof(Everyplay).GetField(state, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
    }

    [Fact]
    public void MultiplayRunsATournamentThatReportsTheScoreEveryThreeSecondsAndExitForfeitsIt()
    {
        Play.StartAtMenu(wait: 0);
        Assert.DoesNotContain("[Multiplay]", Play.Do("screen"));
        // The Multiplay button is missing at first and appears after one second.
        Assert.Contains("[Multiplay]", Play.Do("wait 1", "screen"));

        Play.Do("click Multiplay");
        Assert.True(Play.Until(() => GameController.instance.isGameStart, 4));
        Assert.True(NextpeerController.IsInTournament);
        Assert.True(GameController.instance.isOnlineGame);
        Assert.False(UIController.IsLoading);

        var reports = new List<float>();
        uint last = TournamentScore();
        // This steps 600 frames, ten seconds at the 60 frames per second that Play.Until also
        // assumes. Each score change is timed and must match the current score converted through
        // float to uint.
        for (int i = 0; i < 10 * 60; i++)
        {
            Host.Frame();
            if (TournamentScore() != last)
            {
                last = TournamentScore();
                reports.Add(Time.realtimeSinceStartup);
                Assert.Equal((uint)(float)PlayerControl.instance.GetCurrentScore(), last);
            }
        }
        // In ten seconds, reports about 3.0 seconds apart give 3 or 4 reports, for example at 3, 6
        // and 9.
        Assert.InRange(reports.Count, 3, 4);
        for (int i = 1; i < reports.Count; i++) Assert.InRange(reports[i] - reports[i - 1], 2.99f, 3.05f);

        string paused = Play.Do("click Pause", "wait 0.5", "screen");
        Assert.Contains("[Exit]", paused);
        string menu = Play.Do("click Exit", "wait 0.5", "screen");
        Assert.False(NextpeerController.IsInTournament);
        Assert.False(GameController.instance.isGameStart);
        Assert.Contains("[Multiplay]", menu);
        Assert.DoesNotContain("Loading", menu);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void LoginAndLogoutReloadsKeepOneTournamentController()
    {
        Play.StartAtMenu();
        Play.Do("click Facebook", "wait 2", "click Options", "wait 0.5", "click UIOption/Facebook", "wait 2");
        // After the login reload and the logout reload there must be exactly one
        // NextpeerController.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<NextpeerController>());
    }

    [Fact]
    public void WithoutAConnectionMultiplayStartsTheRunOffline()
    {
        // A host name that cannot resolve makes the connection check fail. It is cleared in
        // finally.
        Environment.SetEnvironmentVariable("GAME_PING_HOST", "nohost.invalid");
        try
        {
            Play.StartAtMenu(wait: 0);
            Play.Do("wait 1", "click Multiplay");
            Assert.True(Play.Until(() => GameController.instance.isGameStart, 5));
            Assert.False(NextpeerController.IsInTournament);
            Assert.Contains("[Pause]", Play.Do("wait 1", "screen"));
            // No score is ever sent to the tournament during the offline run.
            Assert.Equal(0u, TournamentScore());
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_PING_HOST", null);
        }
    }

    [Fact]
    public void RecordShowsTheIconAndPauseHoldsTheRecordingUntilExitStopsIt()
    {
        Play.StartAtMenu(wait: 0);
        string recording = Play.Do("wait 1", "click Record", "screen");
        Assert.True(EveryplayState("recording"));
        Assert.True(MainMenu.instance.iconRecording.activeSelf);
        Assert.DoesNotContain("[Record]", recording);

        Play.Do("click Play", "wait 3", "click Pause");
        Assert.True(EveryplayState("paused"));
        Play.Do("click Resume", "wait 2");
        // Two seconds after Resume the recording is still paused. It resumes by 3.5 seconds.
        Assert.True(EveryplayState("paused"));
        Play.Do("wait 1.5");
        Assert.False(EveryplayState("paused"));
        Assert.True(EveryplayState("recording"));

        // Exiting the run stops the recording, hides the icon and brings the Record button back.
        string menu = Play.Do("click Pause", "click Exit", "wait 0.5", "screen");
        Assert.False(EveryplayState("recording"));
        Assert.Contains("[Record]", menu);
        Assert.False(MainMenu.instance.iconRecording.activeSelf);
        Play.Do("click Replays");
        Assert.True(EveryplayState("shown"));
    }

    [Fact]
    public void AWatchedAdAddsOneGachaEgg()
    {
        Play.StartAtMenu(wait: 0);
        Play.Do("wait 1");
        int eggs = SGStorage.GachaEgg;
        Play.Do("click WatchAd");
        // One watched ad adds exactly one gacha egg.
        Assert.Equal(eggs + 1, SGStorage.GachaEgg);
    }

    [Fact]
    public void TheGameWallShowsLoadingUntilEscapeClosesItAndItsRewardIsSaved()
    {
        Play.StartAtMenu(wait: 0);
        Assert.Contains("[MoreGame]", Play.Do("wait 1", "screen"));
        int gold = SGStorage.Gold;

        Assert.Contains("Loading...", Play.Do("click MoreGame", "wait 1", "screen"));
        string closed = Play.Do("key Escape", "wait 0.5", "screen");
        Assert.DoesNotContain("Loading...", closed);
        Assert.DoesNotContain("quit the game?", closed);
        // Escape closes the wall without opening the quit prompt and adds 10 gold.
        Assert.Equal(gold + 10, (int)SGStorage.Gold);

        // Loading a copy of the prefs file shows that the reward was saved, not only held in
        // memory.
        File.Copy(Environment.GetEnvironmentVariable("GAME_PREFS"), Play.NewPrefsFile(), true);
        SGStorage.Load();
        Assert.Equal(gold + 10, (int)SGStorage.Gold);
    }
}
