/*
 * Per-dialog configuration and show/hide driver: UIDialogManage calls Init on each controller at
 * start, then routes ShowDialog and HideDialog to DoShow and DoHide. Created dialog instances are
 * kept in the manager's shared DialogInstances and MessageDialogInstances dictionaries rather than
 * in the controller, keyed by dialogName or messageDialogName. Showing picks a depth, activates
 * the dialog, plays either the configured path tween (after the manager's shared effect, if any)
 * or a fallback alpha fade, then starts the dialog's OnShow on this controller. Hiding marks the
 * dialog Hiding and plays a tween whose completion callback on the dialog deactivates or destroys
 * it.
 */
using UnityEngine;

public class UIDialogController : MonoBehaviour
{
    private UIDialogManage _DialogManager;

    /// <summary>
    /// Read in OnTweenHideCompleted on the dialog: Disable leaves the deactivated instance for
    /// reuse, Destroy removes it so the next show builds a new one.
    /// </summary>
    public enum HideAction
    {
        Disable = 0,
        Destroy = 1
    }

    public UIDialogName dialogName = UIDialogName.Sample;
    public UIMessageDialogName messageDialogName = UIMessageDialogName.None;

    public HideAction hideAction = HideAction.Disable;

    public float time = 2.0f;
    public iTween.EaseType easeShow = iTween.EaseType.linear;
    public iTween.EaseType easeHide = iTween.EaseType.linear;
    public float hideTime = 0.5f;

    public iTweenEvent tweenPathShow;
    public iTweenEvent tweenPathHide;
    public bool alwaysOnTop = false;
    public bool isModelDialog = false;
    public Vector3 beginShowPosition;
    public Vector3 beginShowScale = Vector3.one;

    // get tween show của dialog manage
    public iTweenEvent TweenShowEffect
    {
        get { return _DialogManager.tweenShow; }
    }
    // get tween hide của dialog manage
    public iTweenEvent TweenHideEffect
    {
        get { return _DialogManager.tweenHide; }
    }

    public iTweenEvent TweenShakeEffect
    {
        get { return _DialogManager.tweenShake; }
    }

    public UIDialog Dialog
    {
        get
        {
            if (_DialogManager && _DialogManager.DialogInstances.ContainsKey(dialogName))
            {
                return _DialogManager.DialogInstances[dialogName];
            }

            return null;
        }
        // Inserts or replaces the entry; without a manager the value is dropped, so reading Dialog
        // right after yields null.
        private set
        {
            if (_DialogManager)
            {
                if (_DialogManager.DialogInstances.ContainsKey(dialogName))
                {
                    _DialogManager.DialogInstances[dialogName] = value;
                }
                else
                {
                    _DialogManager.DialogInstances.Add(dialogName, value);
                }
            }
        }
    }
    /// <summary>
    /// Same store pattern keyed by messageDialogName, so one message controller keeps a separate
    /// instance per message name; the manager sets messageDialogName before each show or hide to
    /// select it.
    /// </summary>
    public UIDialog MessageDialog
    {
        get
        {
            if (_DialogManager && _DialogManager.MessageDialogInstances.ContainsKey(messageDialogName))
            {
                return _DialogManager.MessageDialogInstances[messageDialogName];
            }

            return null;
        }
        private set
        {
            if (_DialogManager)
            {
                if (_DialogManager.MessageDialogInstances.ContainsKey(messageDialogName))
                {
                    _DialogManager.MessageDialogInstances[messageDialogName] = value;
                }
                else
                {
                    _DialogManager.MessageDialogInstances.Add(messageDialogName, value);
                }
            }
        }
    }

    /// <summary>
    /// The dialog this controller shows and hides: its message dialog when it is the message
    /// controller, else its own dialog.
    /// </summary>
    public UIDialog CurrentDialog
    {
        get { return dialogName == UIDialogName.MessageDialog ? MessageDialog : Dialog; }
    }

    public void Init(UIDialogManage dialogManage, UIDialogName dlgName)
    {
        _DialogManager = dialogManage;
        dialogName = dlgName;
    }

    /************************************************************ SHOW **************************************************/
    /// <summary>
    /// Show dialog được gọi trong UIDialogManage
    /// </summary>
    public void DoShow(UIDialogName dlgName, object ps = null)
    {
        // dialogName is overwritten on every call, and for the message path this guard reads
        // DialogInstances, which DoShowMessageDialog does not fill, so repeats there are handled
        // inside that method instead.
        dialogName = dlgName;

        if (Dialog && Dialog.state != DialogState.None && Dialog.state != DialogState.Hidden)
        {
            return;
        }

        if (dialogName == UIDialogName.MessageDialog)
        {
            DoShowMessageDialog(ps);
        }
        else
        {
            DoShowDialog(ps);
        }
    }

    /// <summary>
    /// Show dialog
    /// </summary>
    /// <param name="_ps">tham số truyền vào dialog</param>
    private void DoShowDialog(object _ps)
    {
        if (!Dialog)
        {
            // Reuses the cached instance for this name or loads and instantiates the prefab, which
            // throws when the prefab or its UIDialog component is missing; reading Dialog back
            // gives null only when no manager was set.
            Dialog = UIDialogManage.GetDialogFromCacheOrCreateDefault(dialogName);
            if (Dialog)
            {
                Dialog.OnInit(this);
            }
        }

        if (!Dialog)
        {
            return;
        }

        if (Dialog.state != DialogState.Showing && Dialog.state != DialogState.Shown)
        {
            // move to front
            if (alwaysOnTop)
            {
                Dialog.MoveFront();
            }
            else
            {
                // Nếu alwaysOnTopDialogBackDepth = 0 move to front
                // Else, sẽ để depth nhỏ hơn alwaysOnTopDialogBackDepth và behind dialog đang được show
                if (_DialogManager.AlwaysOnTopDialogFrontDepth > 0)
                {
                    // With always-on-top dialogs active at depths 5 and 7,
                    // AlwaysOnTopDialogFrontDepth is 7 and the back depth is 5, so this dialog
                    // gets depth 4 and stays beneath both.
                    Dialog.Depth = _DialogManager.AlwaysOnTopDialogBackDepth - 1;
                }
                else
                {
                    // No always-on-top dialog is active, so the dialog goes one past the highest
                    // sibling index among active children that are not always-on-top dialogs; with
                    // such children at 0 to 3 it gets 4.
                    Dialog.Depth = _DialogManager.ActiveFrontDepth + 1;
                }
            }

            Dialog.gameObject.SetActive(true);
            // sử dụng tween để show dialog
            if (tweenPathShow)
            {
                if (TweenShowEffect)
                {
                    Dialog.transform.localScale = beginShowScale;
                    TweenShowEffect.SetObjectTarget(Dialog.gameObject);
                    TweenShowEffect.Play();
                }
                Dialog.transform.localPosition = beginShowPosition;
                // Delaying the path by the shared effect's duration lets that effect finish before
                // the dialog moves.
                tweenPathShow.delay = _DialogManager.TweenShowTime;
                tweenPathShow.Values["time"] = time;
                tweenPathShow.Values["easetype"] = easeShow;
                tweenPathShow.SetObjectTarget(Dialog.gameObject);
                tweenPathShow.Play();
            }
            // nếu không có thì dùng notmal tween để show dialog
            else
            {
                // Fallback when no path tween is configured: a 0-to-1 value tween that calls
                // CanvasAlpha on the dialog each update.
                iTween.ValueTo(Dialog.gameObject, iTween.Hash(
                    "from", 0,
                    "to", 1,
                    "time", time,
                    "easetype", easeShow,
                    "onupdate", "CanvasAlpha"
                    ));
            }
            // Run on this controller, so the dialog's OnHide cannot stop it; it sets Parameter and
            // calls Shown.
            StartCoroutine(Dialog.OnShow(_ps));
        }
    }

    /// <summary>
    /// Show message dialog
    /// </summary>
    /// <param name="_ps">tham số truyền vào dialog</param>
    private void DoShowMessageDialog(object _ps)
    {
        if (!MessageDialog)
        {
            // Every message name instantiates the same MessageDialog prefab directly, bypassing
            // the prefab cache, so each name gets its own instance.
            MessageDialog = UIDialogManage.CreateDefault(UIDialogName.MessageDialog);
            if (MessageDialog)
            {
                MessageDialog.OnInit(this);
            }
        }

        // nếu đang show rồi thì dùng tween shake để báo hiệu thông qua hiện có 2 dialog giống nhau
        if (MessageDialog && MessageDialog.gameObject.activeSelf &&
            MessageDialog.state == DialogState.Shown)
        {
            // Already visible: bring it forward, shake it from an unrotated pose, and rerun
            // OnShow, which in the Shown state only replaces Parameter and calls Shown.
            MessageDialog.MoveFront();

            if (TweenShakeEffect)
            {
                MessageDialog.transform.localRotation = Quaternion.identity;
                TweenShakeEffect.SetObjectTarget(MessageDialog.gameObject);
                TweenShakeEffect.Play();
            }

            StartCoroutine(MessageDialog.OnShow(_ps));
        }

        else if (MessageDialog && MessageDialog.state != DialogState.Showing && MessageDialog.state != DialogState.Shown)
        {
            // Message dialogs always move to the front, whatever alwaysOnTop says, unlike the
            // depth rules in DoShowDialog.
            MessageDialog.MoveFront();

            MessageDialog.gameObject.SetActive(true);

            if (tweenPathShow)
            {
                if (TweenShowEffect)
                {
                    MessageDialog.transform.localScale = beginShowScale;
                    TweenShowEffect.SetObjectTarget(MessageDialog.gameObject);
                    TweenShowEffect.Play();
                }
                MessageDialog.transform.localPosition = beginShowPosition;
                tweenPathShow.delay = _DialogManager.TweenShowTime;
                tweenPathShow.Values["time"] = time;
                tweenPathShow.Values["easetype"] = easeShow;
                tweenPathShow.SetObjectTarget(MessageDialog.gameObject);
                tweenPathShow.Play();
            }
            else
            {
                iTween.ValueTo(MessageDialog.gameObject, iTween.Hash(
                    "from", 0,
                    "to", 1,
                    "time", time,
                    "easetype", easeShow,
                    "onupdate", "CanvasAlpha"
                    ));
            }

            StartCoroutine(MessageDialog.OnShow(_ps));
        }
    }

    /// <summary>
    /// Đóng tất cả dialog liên quan đến controller này hiện đang mở
    /// </summary>
    public void DoHide()
    {
        // Showing blocks a hide just as Hiding and Hidden do, so a second hide call while the hide
        // tween runs is ignored.
        var dlg = CurrentDialog;
        if (!dlg
            || dlg.state == DialogState.Hiding
            || dlg.state == DialogState.Hidden
            || dlg.state == DialogState.Showing)
        {
            return;
        }

        if (tweenPathHide)
        {
            // OnHide runs before the tween so the state is already Hiding when
            // UIDialogManage.HideDialog recomputes the overlay and skips this dialog.
            dlg.OnHide();
            if (TweenHideEffect)
            {
                TweenHideEffect.SetObjectTarget(dlg.gameObject);
                TweenHideEffect.Play();
            }

            tweenPathHide.delay = _DialogManager.TweenHideTime;
            tweenPathHide.Values["time"] = hideTime;
            tweenPathHide.Values["easetype"] = easeHide;
            // iTween invokes this by name on the dialog's object when the path ends; it sets
            // Hidden and applies hideAction.
            tweenPathHide.Values["oncomplete"] = "OnTweenHideCompleted";
            tweenPathHide.SetObjectTarget(dlg.gameObject);
            tweenPathHide.Play();
        }
        else
        {
            dlg.OnHide();
            // Fades from the current alpha rather than 1, so a dialog hidden mid-fade does not
            // jump back to full opacity first.
            iTween.ValueTo(dlg.gameObject, iTween.Hash(
                "from", dlg.canvasGroup.alpha,
                "to", 0,
                "time", hideTime,
                "easetype", easeHide,
                "onupdate", "CanvasAlpha",
                "oncomplete", "OnTweenHideCompleted"
                ));
        }
    }
    /************************************************************ END HIDE **********************************************/
}
