/*
 * Root UI component and static entry point. Static ShowDialog, HideDialog, ShowMessageDialog and
 * HideMessgageDialog forward to the UIDialogManage found at startup, and do nothing when there is
 * no instance or manager. AddMessage and HideAllAlert forward to the UINotification child. Start
 * fills missing references from this object and its children, orders the dialog layer, view rect
 * and loading overlay as siblings, and hides that overlay.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIManage : UISingleton<UIManage>
{
    [HideInInspector]
    public Canvas canvas;
    [HideInInspector]
    public CanvasScaler canvasScaler;

    public UIDialogManage uiDialogManage;
    public UINotification uiNotificationManage;

    public RectTransform rtOverlay;
    public RectTransform rtViewRect;
    public Camera UiCamera;

    /// <summary>
    /// Tỷ lệ scale trong canvas
    /// </summary>
    public static float ScaleRatio
    {
        get
        {
            // Screen height over the scaler's reference height, e.g. 1080 / 720 = 1.5; 1 when
            // there is no instance or scaler.
            return Instance && Instance.canvasScaler
                ? Screen.height / Instance.canvasScaler.referenceResolution.y
                : 1;
        }
    }

    public static bool IsLoadingModelVisible
    {
        get
        {
            return Instance && Instance.rtOverlay && Instance.rtOverlay.gameObject.activeSelf;
        }
        set
        {
            // Ignored when there is no instance or overlay, so the getter then keeps reporting
            // false.
            if (!Instance || !Instance.rtOverlay)
            {
                return;
            }

            Instance.rtOverlay.gameObject.SetActive(value);
        }
    }

    public static Vector2 ReferenceResolution
    {
        get { return Instance == null || Instance.canvasScaler == null ? Vector2.zero : Instance.canvasScaler.referenceResolution; }
    }

    private void Start()
    {
        if (!canvas)
        {
            canvas = GetComponent<Canvas>();
        }

        if (!canvasScaler)
        {
            canvasScaler = GetComponent<CanvasScaler>();
        }
        
        if (!uiDialogManage)
        {
            // Missing references are searched for among children, so the dialog manager and
            // notification component can sit anywhere beneath this object.
            uiDialogManage = GetComponentInChildren<UIDialogManage>();
        }

        if (!uiNotificationManage)
        {
            uiNotificationManage = GetComponentInChildren<UINotification>();
        }

        if (uiDialogManage)
        {
            // Later siblings draw on top in Unity UI, so putting the dialog manager first keeps
            // dialogs beneath the view rect and the loading overlay.
            uiDialogManage.transform.SetSiblingIndex(0);
        }
        
        if (rtOverlay)
        {
            rtOverlay.SetSiblingIndex(2);
        }

        if (rtViewRect)
        {
            rtViewRect.SetSiblingIndex(1);
        }

        // Starts with the loading overlay hidden; callers show it through IsLoadingModelVisible.
        IsLoadingModelVisible = false;
    }

    /************************************************* SHOW / HIDE ******************************************************/
    /// <summary>
    /// Show dialog
    /// </summary>
    /// <param name="dlgName">Tên dialog</param>
    /// <param name="ps">Tham số truyền vào dialog</param>
    public static void ShowDialog(UIDialogName dlgName, object ps = null)
    {
        if (!Instance || !Instance.uiDialogManage)
        {
            return;
        }

        // No message name is passed, so the controller's messageDialogName is reset to None.
        Instance.uiDialogManage.ShowDialog(dlgName, ps);
    }

    /// <summary>
    /// Hide dialog
    /// </summary>
    /// <param name="dlgName">Tên dialog</param>
    public static void HideDialog(UIDialogName dlgName)
    {
        if (!Instance || !Instance.uiDialogManage)
        {
            return;
        }

        Instance.uiDialogManage.HideDialog(dlgName);
    }


    public static void ShowMessageDialog(string title, string message, UIMessageDialogActionStyle style = UIMessageDialogActionStyle.Ok, UIMessageDialogParameter.OnMessageBoxAction callback = null, UIMessageDialogParameter ps = null, UIMessageDialogName messageDlg = UIMessageDialogName.General)
    {
        if (ps == null)
        {
            ps = new UIMessageDialogParameter();
        }
        // These overwrite the matching fields even on a caller-supplied ps, so a null callback
        // here clears one set earlier.
        ps.MessageTitle = title;
        ps.MessageBody = message;
        ps.dialogActionStyle = style;
        ps.OnMessageBoxActionCallback = callback;
        // The default name General routes through the single MessageDialog controller, which keeps
        // a separate instance per message name.
        ShowMessageDialog(messageDlg, ps);
    }

    /// <summary>
    /// Message dialog
    /// </summary>
    /// <param name="msgName">Tên message dialog</param>
    /// <param name="ps">Tham số truyền vào dialog</param>
    public static void ShowMessageDialog(UIMessageDialogName msgName, UIMessageDialogParameter ps)
    {
        if (!Instance || !Instance.uiDialogManage)
        {
            return;
        }
        
        Instance.uiDialogManage.ShowMessageDialog(msgName, ps);
    }

    /// <summary>
    /// Hide message dialog
    /// </summary>
    /// <param name="msgName">Tên message dialog</param>
    public static void HideMessgageDialog(UIMessageDialogName msgName)
    {
        if (!Instance || !Instance.uiDialogManage)
        {
            return;
        }

        Instance.uiDialogManage.HideMessageDialog(msgName);
    }

    /// <summary>
    /// Add thông báo
    /// </summary>
    /// <param name="msg"></param>
    /// <param name="type"></param>
    /// <param name="force">Nếu force = true, thông báo sẽ không bị queue delay</param>
    public void AddMessage(string msg, UINotification.NotificationType type, bool force = false)
    {
        if (uiNotificationManage)
        {
            // force is passed through; the final argument is always null.
            uiNotificationManage.AddMessage(msg, type, force, null);
        }
    }

    public void HideAllAlert()
    {
        if (uiNotificationManage)
        {
            uiNotificationManage.HideAllAlert();
        }
    }
    /*********************************************** END SHOW / HIDE ****************************************************/
}
