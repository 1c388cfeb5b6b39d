/*
 * Exercises the dialog sample scene. Each test loads DialogTest, presses its GUI buttons with
 * "gui" commands, and clicks or drags named elements. It then compares the captured screen text
 * with the state held by UIManage's dialog and notification managers. Waits between steps let show
 * and hide transitions finish before state is read. Dialog fetches a live dialog by name so its
 * state and activeSelf can be checked directly.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DialogTests
{
    static UIDialog Dialog(UIDialogName name) { return UIManage.Instance.uiDialogManage.DialogInstances[name]; }

    [Fact]
    public void EachSampleDialogShowsHidesAndShowsAgain()
    {
        Play.Start("DialogTest");
        // Each tuple pairs a show button, its hide button, the dialog they drive and the title
        // that should appear.
        var buttons = new[] { ("ShowDialog", "HideDialog", UIDialogName.Sample, "Sample Dialog"),
            ("ShowDialog Fade", "HideDialog Fade", UIDialogName.SampleFade, "Fading Dialog"),
            ("ShowDialog 2", "HideDialog 2", UIDialogName.SampleAlt, "Second Dialog"),
            ("Show Draggable Dialog", "Hide Draggable Dialog", UIDialogName.SampleDraggable, "Draggable Dialog") };
        foreach (var (show, hide, name, title) in buttons)
        {
            Assert.Contains("Title: " + title, Play.Do("gui " + show, "wait 1.5", "screen"));
            Assert.Equal(DialogState.Shown, Dialog(name).state);

            Assert.DoesNotContain("Title: " + title, Play.Do("gui " + hide, "wait 1.5", "screen"));
            Assert.Equal(DialogState.Hidden, Dialog(name).state);
            // Hiding must also deactivate the dialog's GameObject, not only change its state.
            Assert.False(Dialog(name).gameObject.activeSelf);

            // Showing again after a hide checks that the same dialog can be reused.
            Assert.Contains("Title: " + title, Play.Do("gui " + show, "wait 1.5", "screen"));
        }
        // No exception may be recorded across all four show, hide and show cycles.
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void MessageBoxesShowTheirTextAndCloseOnOk()
    {
        Play.Start("DialogTest");
        string shown = Play.Do("gui Show Game Version", "wait 1", "screen");
        Assert.Contains("Title: Game Version", shown);
        Assert.Contains("Message: <i>v1.0</i> alpha", shown);
        // A message box has only the centre OK button and no Yes.
        Assert.Contains("[OKCenter]", shown);
        Assert.DoesNotContain("[Yes]", shown);

        Assert.DoesNotContain("Title: Game Version", Play.Do("click OKCenter", "wait 1", "screen"));
        Assert.Contains("Title: Credit", Play.Do("gui Show Credit", "wait 1", "screen"));
    }

    [Fact]
    public void ConfirmChainCountsYesAndResetsAfterInfo()
    {
        Play.Start("DialogTest");
        Assert.Contains("Want to show it again? </color>", Play.Do("gui Show Confirm", "wait 1.5", "screen"));
        // Each Yes reopens the confirm with its count in brackets, first 1 and then 2.
        Assert.Contains("again? (1)", Play.Do("click Yes", "wait 0.5", "screen"));
        Assert.Contains("again? (2)", Play.Do("click Yes", "wait 0.5", "screen"));

        // No ends the chain with an Info box that reports the count of 2, and the confirm's prompt
        // is gone.
        string info = Play.Do("click No", "wait 1.5", "screen");
        Assert.Contains("It closed!! You have shown 2 time(s)", info);
        Assert.DoesNotContain("Make Decision?", info);

        Assert.DoesNotContain("Title: Info", Play.Do("click OKCenter", "wait 1.5", "screen"));
        // Once Info closes, the confirm text carries no count again, so the counter has been
        // reset.
        Assert.Contains("Want to show it again? </color>", Play.Do("gui Show Confirm", "wait 1.5", "screen"));
    }

    [Fact]
    public void LoadingOverlayFollowsTheToggle()
    {
        Play.Start("DialogTest");
        // The same button toggles the overlay: the first press shows it and the second hides it.
        Assert.Contains("Loading: Loading...", Play.Do("gui Is Loading Model Visible?", "screen"));
        Assert.True(UIManage.IsLoadingModelVisible);
        Assert.DoesNotContain("Loading...", Play.Do("gui Is Loading Model Visible?", "screen"));
    }

    [Fact]
    public void NotificationsQueueShowAndLeave()
    {
        Play.Start("DialogTest");
        var bar = UIManage.Instance.uiNotificationManage.verticalRectPanel;
        // The bar's resting y is taken before any message arrives.
        float hidden = bar.localPosition.y;
        // One system message and two alert messages are queued.
        string counts = Play.Do("gui Add System Message", "gui Add Alert Message", "gui Add Alert Message", "wait 0.02", "screen");
        Assert.Contains("SystemMessages.Count: 1", counts);
        Assert.Contains("AlertMessages.Count: 2", counts);

        Play.Do("wait 1");
        // After one second the bar has slid 80 units down to show the messages, to within one
        // decimal place.
        Assert.Equal(hidden - 80, bar.localPosition.y, 1);
        // Alerts leave one at a time: one is left after another half second and none after 2.5
        // more, and by then the bar is back at rest.
        Assert.Contains("AlertMessages.Count: 1", Play.Do("wait 0.5", "screen"));
        Assert.Contains("AlertMessages.Count: 0", Play.Do("wait 2.5", "screen"));
        Assert.Equal(hidden, bar.localPosition.y, 1);

        // HideAllAlert empties the alert queue at once, even with two alerts just added.
        Assert.Contains("AlertMessages.Count: 0", Play.Do("gui Add Alert Message", "gui Add Alert Message", "gui HideAllAlert", "wait 0.02", "screen"));
    }

    [Fact]
    public void DraggingTheHandleMovesTheDialog()
    {
        Play.Start("DialogTest");
        Play.Do("gui Show Draggable Dialog", "wait 1.5");
        Vector3 before = Dialog(UIDialogName.SampleDraggable).transform.localPosition;
        Play.Do("drag Handle 120 -60");
        Vector3 moved = Dialog(UIDialogName.SampleDraggable).transform.localPosition - before;
        // The dialog moves by exactly the drag offset on both axes.
        Assert.Equal(120, moved.x, 1);
        Assert.Equal(-60, moved.y, 1);
    }

    [Fact]
    public void DraggingTheWrapListReusesItsRows()
    {
        Play.Start("DialogTest");
        Assert.Contains(">0</color>", Play.Do("wait 0.1", "screen"));
        // The row objects are captured before the drag so their realIndex values can be read after
        // it.
        var rows = Object.FindObjectsOfType<UIWrapScrollRectItem>();
        string after = Play.Do("drag WrapScroll -600 0", "wait 1", "screen");

        // The row count is still 8 after the drag.
        Assert.Equal(8, Object.FindObjectsOfType<UIWrapScrollRectItem>().Length);
        Assert.All(rows, r => Assert.True(r.realIndex >= 0));
        // At least one of the original rows now shows an index past 7, which means it was given a
        // new index.
        Assert.True(rows.Max(r => r.realIndex) > 7);
        Assert.DoesNotContain(">0</color>", after);
        Assert.DoesNotContain("[Swap F-L]", after);
        // The highest index held by any row appears on screen.
        Assert.Contains(">" + rows.Max(r => r.realIndex) + "</color>", after);
    }
}
