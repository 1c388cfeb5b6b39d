/*
 * Names the message dialogs, the button a user chose, and which buttons a dialog offers.
 */
using UnityEngine;
using UnityEngine.UI;

public enum UIMessageDialogName
{
    None,
    General,
    Credit,
    GameVersion,
    ConfirmDialog,
    Infomation,
    Warning,
    Error
}

public enum UIMessageDialogAction
{
     Cancel = 0,
     Ok = 1,
     Yes = 2,
     No = 3,
}

public enum UIMessageDialogActionStyle
{
    None,
    Ok,
    Ok_Cancel,
    Yes_No,
}
