using UnityEngine;

/// <summary>
/// What a message dialog shows and who hears its answer.
/// </summary>
public class UIMessageDialogParameter
{
    /// <summary>
    /// Returns whether the dialog may close.
    /// </summary>
    public delegate bool OnMessageBoxAction(UIMessageDialogAction action);

    public OnMessageBoxAction OnMessageBoxActionCallback;
    public string MessageTitle;
    public string MessageBody;
    public UIMessageDialogActionStyle dialogActionStyle = UIMessageDialogActionStyle.Ok;
    public TextAnchor MessageBodyTextAnchor = TextAnchor.MiddleCenter;
    public bool Scrollable;

    /// <summary>
    /// Seconds; -1 keeps the dialog's own times.
    /// </summary>
    public float ShowTime = -1;
    public float HideTime = -1;

    public string ButtonOkName;
    public string ButtonCancelName;
    public string ButtonYesName;
    public string ButtonNoName;

    bool _answered;

    public bool ExcuteYes()
    {
        return Excute(UIMessageDialogAction.Yes);
    }

    public bool ExcuteNo()
    {
        return Excute(UIMessageDialogAction.No);
    }

    public bool ExcuteOK()
    {
        return Excute(UIMessageDialogAction.Ok);
    }

    /// <summary>
    /// The dialog calls this after every accepted Yes, No or OK too, so Cancel reaches the callback
    /// only when nothing else has answered.
    /// </summary>
    public void ExcuteCancelOrClose()
    {
        if (!_answered)
        {
            Excute(UIMessageDialogAction.Cancel);
        }
    }

    bool Excute(UIMessageDialogAction action)
    {
        _answered = true;
        return OnMessageBoxActionCallback == null || OnMessageBoxActionCallback(action);
    }
}
