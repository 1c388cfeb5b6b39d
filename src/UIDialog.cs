/*
 * Base class for a dialog's lifecycle, driven by UIDialogController. The controller calls OnInit
 * once after creating the instance, runs OnShow as a coroutine, and later calls OnHide. iTween
 * calls the private CanvasAlpha and OnTweenHideCompleted by name during fades and hide tweens. The
 * controller and the manager read the state field to decide whether a show or hide may start.
 * Subclasses react by overriding Init, Shown and Hidden.
 */
using System.Collections;
using UnityEngine;

public abstract class UIDialog : UIDepth
{
    public UIDialogName dialogName;

    public UIMessageDialogName messageDialogName;

    public DialogState state = DialogState.None;

    public CanvasGroup canvasGroup;

    public UIDialogController Controller { get; private set; }

    public object Parameter { get; protected set; }

    public bool AlwaysOnTop
    {
        get { return Controller && Controller.alwaysOnTop; }
    }

    public bool IsModelBox
    {
        get { return Controller && Controller.isModelDialog; }
    }

    public void OnInit(UIDialogController _controller)
    {
        if (!canvasGroup)
        {
            // Added when missing so the fallback fade driven through CanvasAlpha has a CanvasGroup
            // to write to.
            canvasGroup = gameObject.AddComponent<CanvasGroup>();
        }

        state = DialogState.None;
        Controller = _controller;

        if (Controller)
        {
            dialogName = Controller.dialogName;
            messageDialogName = Controller.messageDialogName;
        }

        // Started on this component, so the StopAllCoroutines calls in OnHide and
        // OnTweenHideCompleted also stop an unfinished Init.
        StartCoroutine(Init());
    }

    public virtual IEnumerator Init()
    {
        if (state != DialogState.None)
        {
            yield break;
        }

        yield return 0;
    }

    /************************************************************ SHOW **************************************************/
    public IEnumerator OnShow(object ps)
    {
        if (Controller)
        {
            dialogName = Controller.dialogName;
            messageDialogName = Controller.messageDialogName;
        }

        // A repeat call while already Shown swaps in the new parameter and calls Shown again,
        // which is how a visible message dialog gets fresh content; a call while Showing is
        // dropped.
        if (state == DialogState.Showing || state == DialogState.Shown)
        {
            if (state == DialogState.Shown)
            {
                Parameter = ps;
                Shown();
            }

            yield break;
        }

        Parameter = ps;

        // OnShow has no yield, so the whole body runs in the first step of StartCoroutine; Showing
        // lasts only while Shown runs, and DoHide ignores a hide asked for in that window.
        state = DialogState.Showing;
        Shown();
        state = DialogState.Shown;
    }

    /// <summary>
    /// Khi dialog đã show xong
    /// </summary>
    public virtual void Shown()
    {
    }

    /************************************************************ END SHOW **********************************************/

    private void CanvasAlpha(float value)
    {
        canvasGroup.alpha = value;
    }

    /************************************************************ HIDE **************************************************/
    /// <summary>
    /// Ẩn dialog
    /// </summary>
    public void OnHide()
    {
        state = DialogState.Hiding;
        // Stops only coroutines this component started; the OnShow coroutine runs on the
        // controller and is not affected.
        StopAllCoroutines();

        Hidden();
    }

    /// <summary>
    /// Khi dialog đã ẩn
    /// </summary>
    public virtual void Hidden()
    {
    }

    /// <summary>
    /// Gọi khi iTween ẩn dialog đã ẩn hoàn toàn
    /// Có thể hook vào để destroy dialog cho nhẹ
    /// </summary>
    private void OnTweenHideCompleted()
    {
        state = DialogState.Hidden;

        gameObject.SetActive(false);

        if (Controller && Controller.hideAction == UIDialogController.HideAction.Destroy)
        {
            StopAllCoroutines();
            // A destroyed instance tests false under Unity's object checks, so the controller's
            // next show creates a fresh one.
            Destroy(gameObject);
        }
    }
    /************************************************************ END HIDE **********************************************/

    /// <summary>
    /// Đóng dialog
    /// </summary>
    public void CloseDialog()
    {
        if (dialogName == UIDialogName.MessageDialog)
        {
            UIManage.HideMessgageDialog(messageDialogName);
        }
        else
        {
            UIManage.HideDialog(dialogName);
        }
    }
}
