/*
 * Immediate-mode test panel: each frame, OnGUI draws rows of buttons that show or hide dialogs
 * through static UIManage calls, toggles the loading flag, prints the notification counts and adds
 * or hides notifications. A button's branch runs only on the frame it is clicked. The confirm row
 * starts a chain of dialogs through ShowDialogConfirmation. A static counter is shared by the
 * whole chain: each Yes raises it and reopens the confirm dialog with the new count. A No opens an
 * info dialog whose callback sets the counter back to zero.
 */
using UnityEngine;

public class DialogTest : MonoBehaviour {

    /// <summary>
    /// Dialog identifiers set in the Inspector; each one drives exactly one show and hide row
    /// below.
    /// </summary>
    public UIDialogName dlgName;
    public UIDialogName dlgName1;
    public UIDialogName dlgName2;
    public UIDialogName dlgName3;

    /// <summary>
    /// Yes answers in the current confirm chain. Because it is static, every DialogTest instance
    /// shares it. It returns to 0 only when the closing info dialog's callback runs.
    /// </summary>
    static int confirmYesCnt = 0;
    void OnGUI()
    {
        // Each Begin/EndHorizontal pair lays out one row of buttons, and the pairs must stay
        // balanced for GUILayout to lay out the frame.
        GUILayout.BeginHorizontal();
        {
            if (GUILayout.Button("ShowDialog"))
            {
                UIManage.ShowDialog(dlgName, null);
            }
            if (GUILayout.Button("HideDialog"))
            {
                UIManage.HideDialog(dlgName);
            }
        }
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        {
            if (GUILayout.Button("ShowDialog Fade"))
            {
                UIManage.ShowDialog(dlgName1, null);
            }
            if (GUILayout.Button("HideDialog Fade"))
            {
                UIManage.HideDialog(dlgName1);
            }
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        {
            if (GUILayout.Button("ShowDialog 2"))
            {
                UIManage.ShowDialog(dlgName2, null);
            }
            if (GUILayout.Button("HideDialog 2"))
            {
                UIManage.HideDialog(dlgName2);
            }
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        {
            if (GUILayout.Button("Show Draggable Dialog"))
            {
                UIManage.ShowDialog(dlgName3, null);
            }
            if (GUILayout.Button("Hide Draggable Dialog"))
            {
                UIManage.HideDialog(dlgName3);
            }
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        {
            if (GUILayout.Button("Show Game Version"))
            {
                // Everything here, including the Ok action style and the rich-text italic body,
                // comes from the parameter object; no callback is passed.
                UIManage.ShowMessageDialog(UIMessageDialogName.GameVersion, new UIMessageDialogParameter()
                {
                    dialogActionStyle = UIMessageDialogActionStyle.Ok,
                    MessageTitle = "Game Version",
                    MessageBody = "<i>v1.0</i> alpha",
                    MessageBodyTextAnchor = TextAnchor.MiddleCenter,
                    Scrollable = false,
                });
            }
            if (GUILayout.Button("Hide Game Version"))
            {
                UIManage.HideMessgageDialog(UIMessageDialogName.GameVersion);
            }
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        {
            if (GUILayout.Button("Show Credit"))
            {
                // Title, body, action style and callback are passed directly, with only layout
                // options in the parameter object; the callback returns true for every action.
                UIManage.ShowMessageDialog("Credit", "<size=40><color=#ff0000ff>RALNEREX Company</color></size>\nChatty II", UIMessageDialogActionStyle.Ok, 
                    (UIMessageDialogAction rs) =>
                {
                    return true;
                }, new UIMessageDialogParameter()
                {
                    MessageBodyTextAnchor = TextAnchor.MiddleCenter,
                    Scrollable = true,
                }, UIMessageDialogName.Credit);
            }
            if (GUILayout.Button("Hide Credit"))
            {
                UIManage.HideMessgageDialog(UIMessageDialogName.Credit);
            }
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        {
            if (GUILayout.Button("Show Confirm"))
            {
                // Kept in a separate method because its Yes callback calls it again.
                ShowDialogConfirmation();
            }
            if (GUILayout.Button("Hide Confirm"))
            {
                UIManage.HideMessgageDialog(UIMessageDialogName.ConfirmDialog);
            }
        }
        GUILayout.EndHorizontal();

        // Reads the flag and writes the toggle result back on every frame, so the checkbox and
        // UIManage stay in step.
        UIManage.IsLoadingModelVisible = GUILayout.Toggle(UIManage.IsLoadingModelVisible, "Is Loading Model Visible?");
        // Read each frame, so the labels show additions on the frame after they happen.
        GUILayout.Label("SystemMessages.Count: " + UIManage.Instance.uiNotificationManage.SystemMessages.Count);
        GUILayout.Label("AlertMessages.Count: " + UIManage.Instance.uiNotificationManage.AlertMessages.Count);
        // The text is the seconds since startup, so each added message differs from the last.
        if (GUILayout.Button("Add System Message"))
            UIManage.Instance.AddMessage(Time.realtimeSinceStartup.ToString(), UINotification.NotificationType.System, false);
        if (GUILayout.Button("Add Alert Message"))
            UIManage.Instance.AddMessage(Time.realtimeSinceStartup.ToString(), UINotification.NotificationType.Alerts, false);
        if (GUILayout.Button("HideAllAlert"))
            UIManage.Instance.HideAllAlert();
    }

    /// <summary>
    /// Builds the body with a count suffix only after the first Yes. For example, a count of 0
    /// gives no suffix and a count of 2 gives "(2)".
    /// </summary>
    void ShowDialogConfirmation()
    {
        UIManage.ShowMessageDialog("Make Decision?", string.Format("<size=40><color=#ff0000ff>Want to show it again? {0}</color></size>\nChatty II",
            (confirmYesCnt > 0) ? "(" + confirmYesCnt + ")" : string.Empty),
            UIMessageDialogActionStyle.Yes_No,
            (UIMessageDialogAction rs) =>
            {
                // Yes raises the count and opens a new confirmation that shows it, then returns
                // false.
                if (rs == UIMessageDialogAction.Yes)
                {
                    confirmYesCnt++;
                    ShowDialogConfirmation();
                    return false;
                }
                else
                {
                    // No shows the final count in a General info dialog; dismissing that dialog
                    // resets the count for the next chain.
                    UIManage.ShowMessageDialog("Info", string.Format("<size=40><color=#ff0000ff>It closed!! You have shown {0} time(s)</color></size>\nChatty II", confirmYesCnt), UIMessageDialogActionStyle.Ok, (UIMessageDialogAction rs2) =>
                    {
                        confirmYesCnt = 0;
                        return true;
                    }, new UIMessageDialogParameter()
                    {
                        MessageBodyTextAnchor = TextAnchor.MiddleCenter,
                        Scrollable = false,
                    }, UIMessageDialogName.General);
                    return true;
                }
            }, new UIMessageDialogParameter()
            {
                MessageBodyTextAnchor = TextAnchor.MiddleCenter,
                Scrollable = false,
                ShowTime = 1f,
                HideTime = 0.5f,
            }, UIMessageDialogName.ConfirmDialog);
    }
}
