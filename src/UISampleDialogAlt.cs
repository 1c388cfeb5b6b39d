/*
 * Sample dialog whose Close passes its dialogName to UIManage.HideDialog.
 */
using UnityEngine;

public class UISampleDialogAlt : UIDialog {

    public void Close()
    {
        UIManage.HideDialog(dialogName);
    }

}
