/*
 * Sample dialog whose Shown does nothing and whose Close passes dialogName to UIManage.HideDialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISampleDialog : UIDialog {


    public override void Shown()
    {
       
    }

    public void Close()
    {
        UIManage.HideDialog(dialogName);
    }
}
