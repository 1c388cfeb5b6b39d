/*
 * Drives whole runs through the Play helpers and then checks what each run's end leaves behind:
 * the tournament score, the recording's state and metadata, and the shared screenshot with its
 * coin reward. StartRun comes first in every test, since Die needs a controllable player, and
 * GameOver relies on Die bringing up the revive dialog. StandIn reads back private static fields
 * of the service types to see what each call handed over.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>What the end of a run hands to the services: the tournament's final score, the recording, the shared screenshot.</summary>
public class ShareTests
{
    static PlayerControl Player { get { return PlayerControl.instance; } }

    /// <summary>
    /// Reads a private static field by reflection and returns it boxed. An unboxing cast such as
    /// (uint) at the call site throws InvalidCastException unless the stored type matches exactly.
    /// </summary>
    static object StandIn(Type type, string field)
    {
        return type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
    }

    /// <summary>Steers into the left lane's fences and returns the first end-of-run dialog that comes up.</summary>
    static string Die()
    {
        // Waits until z modulo 300 lies strictly between 80 and 200. For example, z = 450 gives
        // 150 and passes, while z = 620 gives 20 and keeps waiting.
        Play.Until(() => Player.transform.position.z % 300 > 80 && Player.transform.position.z % 300 < 200, 5);
        Play.Do("swipe left");
        Assert.True(Play.Until(() => UIController.instance.curDlg != null && UIController.instance.curDlg.activeSelf
            && (UIController.instance.curDlg.name == "UISaveMe" || UIController.instance.curDlg.name == "UIGameover"), 15));
        return UIController.instance.curDlg.name;
    }

    /// <summary>The menu past the tutorial, then the typed commands and a run with the combos' random pieces held back.</summary>
    static void StartRun(params string[] commands)
    {
        Play.StartAtMenu(wait: 1);
        Play.Do(commands);
        Assert.True(Play.Until(() => Player.canControl, 5));
        // Unity's CancelInvoke drops only pending Invoke or InvokeRepeating calls of that method
        // name on this one component.
        RandomGeneratePlatform.instance.CancelInvoke("RandomGenerateCombo");
    }

    static UIGameOver GameOver()
    {
        // A normal run offers the revive first, so Skip is what brings up the game-over dialog
        // whose component is returned.
        Assert.Equal("UISaveMe", Die());
        Play.Do("click Skip", "wait 0.5");
        Assert.Equal("UIGameover", UIController.instance.curDlg.name);
        return UIController.instance.curDlg.GetComponent<UIGameOver>();
    }

    [Fact]
    public void ATournamentRunEndsAtDeathReportingTheFinalScoreWithNoRevive()
    {
        StartRun("click Multiplay");
        Assert.True(NextpeerController.IsInTournament);
        Assert.True(Play.Until(() => PlayerStats.instance.stars >= 3, 8));
        // In a tournament the death goes straight to UIGameover, with no revive offer.
        Assert.Equal("UIGameover", Die());
        Assert.True(Play.Until(() => !NextpeerController.IsInTournament, 5));
        Assert.True(SGStorage.HighScore > 0);
        // Both sides are cast to uint, so the private score field must hold a boxed uint.
        Assert.Equal((uint)SGStorage.HighScore, (uint)StandIn(typeof(Nextpeer), "score"));
        string over = Play.Do("wait 3", "screen");
        Assert.Contains("Score: " + SGStorage.HighScore, over);
        // No Replay button is offered after a tournament run.
        Assert.DoesNotContain("[Replay]", over);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void WithoutAConnectionTheMultiplayRunIsOfflineAndOffersTheRevive()
    {
        // A host under the reserved .invalid domain never resolves, so the Multiplay run starts
        // offline.
        Environment.SetEnvironmentVariable("GAME_PING_HOST", "nohost.invalid");
        try
        {
            StartRun("click Multiplay");
            Assert.False(GameController.instance.isOnlineGame);
            Assert.Equal("UISaveMe", Die());
        }
        finally
        {
            // Environment variables belong to the whole process, so this one is removed even when
            // an assertion fails.
            Environment.SetEnvironmentVariable("GAME_PING_HOST", null);
        }
    }

    [Fact]
    public void TheGameOverPlaysTheRecordingBackWithTheScoreAndOpensItsSharing()
    {
        StartRun("click Record", "click Play");
        Assert.True((bool)StandIn(typeof(Everyplay), "recording"));
        GameOver();
        Assert.False((bool)StandIn(typeof(Everyplay), "recording"));
        Play.Do("click ViewRecord");
        Assert.True((bool)StandIn(typeof(Everyplay), "playedBack"));
        var metadata = (Dictionary<string, object>)StandIn(typeof(Everyplay), "metadata");
        // Metadata values are boxed, so the comparison is between objects. The score must be
        // stored as an int, because a boxed long of equal value would not match.
        Assert.Equal((int)SGStorage.HighScore, metadata["score"]);
        Assert.False((bool)StandIn(typeof(Everyplay), "sharing"));
        Play.Do("click ShareRecord");
        Assert.True((bool)StandIn(typeof(Everyplay), "sharing"));
    }

    [Fact]
    public void ShareShowsAResizedStampedScreenshotAndSharingOnFacebookUploadsItForTenCoinsOnce()
    {
        StartRun("click Facebook", "wait 3", "click Play");
        UIGameOver over = GameOver();
        ScreenshotCreator creator = over.GetComponent<ScreenshotCreator>();
        // The logo's art is missing (a blank placeholder): paint it so the stamp shows.
        creator.originalLogo.SetPixels(Enumerable.Repeat(Color.white, creator.originalLogo.width * creator.originalLogo.height).ToArray());

        string panel = Play.Do("click Share", "wait 0.5", "screen");
        Assert.Contains("[ShareFb]", panel);
        Assert.Contains("[Cancel]", panel);
        Texture2D shot = creator.CurrentScreenshot;
        // The white pixels at 10 and 99 and the black ones at 9 and 100 pin the stamped logo to
        // columns and rows 10 through 99.
        Assert.Equal(360, shot.width);
        Assert.Equal(640, shot.height);
        Assert.Equal(Color.white, shot.GetPixel(10, 10));
        Assert.Equal(Color.white, shot.GetPixel(99, 99));
        Assert.Equal(Color.black, shot.GetPixel(9, 10));
        Assert.Equal(Color.black, shot.GetPixel(100, 99));
        ScreenshotPreview preview = over.GetComponentInChildren<ScreenshotPreview>();
        Assert.Same(shot, preview.preview.texture);
        Assert.True(preview.previewContainer.gameObject.activeInHierarchy);

        // Gold is read before Cancel, so the extra 10 can only come from the Facebook share. The
        // Share button's absence afterwards is what makes the reward once-only.
        int gold = SGStorage.Gold;
        Assert.DoesNotContain("[ShareFb]", Play.Do("click Cancel", "wait 0.1", "screen"));
        Assert.Contains("[Share]", Play.Do("screen"));
        string shared = Play.Do("click Share", "wait 0.5", "click ShareFb", "wait 0.1", "screen");
        Assert.DoesNotContain("[ShareFb]", shared);
        Assert.DoesNotContain("[Share]", shared);
        Assert.Equal(gold + 10, (int)SGStorage.Gold);
        var uploads = (Dictionary<string, List<Tuple<string, string, Texture2D>>>)StandIn(typeof(Soomla.Profile.SoomlaProfile), "uploads");
        // The last entry recorded under the signed-in user's id holds the message in Item1 and the
        // screenshot instance in Item3.
        Tuple<string, string, Texture2D> upload = uploads[FB.UserId].Last();
        Assert.Equal("Come and run with me! Can you beat my score?", upload.Item1);
        Assert.Same(creator.CurrentScreenshot, upload.Item3);
        Assert.Empty(Host.Exceptions);
    }
}
