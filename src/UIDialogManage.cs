using System;
using System.Collections.Generic;
using UnityEngine;

public class UIDialogManage : UISingleton<UIDialogManage>
{
    public const string DIALOG_PREFAB_LOCATION = "DialogPrefabs/";

    private static Dictionary<UIDialogName, UIDialog> _cacheDialogPrefabs;
    public static Dictionary<UIDialogName, UIDialog> CacheDialogPrefabs
    {
        get
        {
            if (_cacheDialogPrefabs == null)
            {
                _cacheDialogPrefabs = new Dictionary<UIDialogName, UIDialog>();
            }
            return _cacheDialogPrefabs;
        }
    }

    public RectTransform rectView;

    // Màn overlay của dialog
    public RectTransform modelOverlay;

    /// <summary>
    /// Chứa config các dialog
    /// </summary>
    private Dictionary<UIDialogName, UIDialogController> _indicesDialogControllers;
    public Dictionary<UIDialogName, UIDialogController> IndicesDialogControllers
    {
        get
        {
            if (_indicesDialogControllers == null)
            {
                _indicesDialogControllers = new Dictionary<UIDialogName, UIDialogController>();
            }
            return _indicesDialogControllers;
        }
    }

    /// <summary>
    /// Chứa instance của dialog đã được create
    /// </summary>
    private Dictionary<UIDialogName, UIDialog> _dialogInstances;
    public Dictionary<UIDialogName, UIDialog> DialogInstances
    {
        get
        {
            if (_dialogInstances == null)
            {
                _dialogInstances = new Dictionary<UIDialogName, UIDialog>();
            }
            return _dialogInstances;
        }
    }

    /// <summary>
    /// Chứa instance của message dialog đã được create
    /// </summary>
    private Dictionary<UIMessageDialogName, UIDialog> _messageDialogInstances;
    public Dictionary<UIMessageDialogName, UIDialog> MessageDialogInstances
    {
        get
        {
            if (_messageDialogInstances == null)
            {
                _messageDialogInstances = new Dictionary<UIMessageDialogName, UIDialog>();
            }
            return _messageDialogInstances;
        }
    }

    /// <summary>
    /// Độ sâu của dialog mở trên cùng với thuộc tính alwaysOnTop
    /// </summary>
    public int AlwaysOnTopDialogFrontDepth
    {
        get
        {
            var result = 0;

            foreach (Transform child in rectView)
            {
                if (!child.gameObject.activeSelf)
                {
                    continue;
                }

                var dlg = child.GetComponent<UIDialog>();
                if (!dlg || !dlg.AlwaysOnTop || result > dlg.Depth)
                {
                    continue;
                }

                result = dlg.Depth;
            }

            return result;
        }
    }

    /// <summary>
    /// Độ sâu của dialog mở dưới cùng với thuộc tính alwaysOnTop
    /// </summary>
    public int AlwaysOnTopDialogBackDepth
    {
        get
        {
            var result = AlwaysOnTopDialogFrontDepth;

            foreach (Transform child in rectView)
            {
                if (!child.gameObject.activeSelf)
                {
                    continue;
                }

                var dlg = child.GetComponent<UIDialog>();
                if (!dlg || !dlg.AlwaysOnTop || result < dlg.Depth)
                {
                    continue;
                }

                result = dlg.Depth;
            }

            return result;
        }
    }

    /// <summary>
    /// Độ sâu của dialog mở trên cùng (không phải alwaysOnTop)
    /// </summary>
    public int ActiveFrontDepth
    {
        get
        {
            var result = 0;

            foreach (RectTransform child in rectView)
            {
                if (!child.gameObject.activeSelf)
                {
                    continue;
                }

                var dlg = child.GetComponent<UIDialog>();
                if (dlg && dlg.AlwaysOnTop)
                {
                    continue;
                }
                if (result > child.GetSiblingIndex())
                {
                    continue;
                }

                result = child.GetSiblingIndex();
            }

            return result;
        }
    }
    
    /// <summary>
    /// Màn overlay có đang được enable
    /// </summary>
    public bool IsModelOverlayVisible
    {
        get
        {
            return modelOverlay && modelOverlay.gameObject.activeSelf;
        }
        private set
        {
            if (!modelOverlay)
            {
                return;
            }

            modelOverlay.gameObject.SetActive(value);
        }
    }

    /// <summary>
    /// Độ sâu của màn overlay
    /// </summary>
    public int ModelOverlayDepth
    {
        get
        {
            if (!modelOverlay)
            {
                return 0;
            }
            
            return modelOverlay.GetSiblingIndex();
        }
        private set
        {
            if (!modelOverlay)
            {
                return;
            }

            modelOverlay.SetSiblingIndex(value);
        }
    }

    /// <summary>
    /// iTween show dialog mặt định
    /// </summary>
    public iTweenEvent tweenShow;
    // tween show delay
    public float TweenShowDelay
    {
        get { return tweenShow ? tweenShow.delay : 0; }
    }
    // thời gian của tween từ lúc show đến lúc hoàn thành
    public float TweenShowTime
    {
        get
        {
            return tweenShow && tweenShow.Values.ContainsKey("time")
                ? (float)tweenShow.Values["time"]
                : 0;
        }
    }

    /// <summary>
    /// iTween hide dialog mặt định
    /// </summary>
    public iTweenEvent tweenHide;
    // tween hide delay
    public float TweenHideDelay
    {
        get { return tweenHide ? tweenHide.delay : 0; }
    }
    // thời gian của tween từ lúc hide đến lúc hoàn thành
    public float TweenHideTime
    {
        get
        {
            return tweenHide && tweenHide.Values.ContainsKey("time")
                ? (float)tweenHide.Values["time"]
                : 0;
        }
    }
    /// <summary>
    /// iTween shake dialog mặt định
    /// </summary>
    public iTweenEvent tweenShake;

    private void Start()
    {
        IsModelOverlayVisible = false;
        InitDialogController();

        // Init show, hide tween events
        if (!tweenShow || !tweenHide)
        {
            var events = GetComponents<iTweenEvent>();
            foreach (var item in events)
            {
                if (tweenShow && tweenHide)
                {
                    break;
                }
                if (item.tweenName == "ShowEffect" && !tweenShow)
                {
                    tweenShow = item;
                }
                else if (item.tweenName == "HideEffect" && !tweenHide)
                {
                    tweenHide = item;
                }
            }
        }
    }
    
    /// <summary>
    /// Init các dialog controller
    /// </summary>
    private void InitDialogController()
    {
        var ctls = transform.GetComponentsInChildren<UIDialogController>();
        foreach (var item in ctls)
        {
            item.Init(this, item.dialogName);
            IndicesDialogControllers.Add(item.dialogName, item);
        }
    }

    /************************************************************ SHOW **************************************************/
    /// <summary>
    /// Show message dialog
    /// </summary>
    /// <param name="msgName">Tên message dialog (hoặc tag)</param>
    /// <param name="ps">Tham số truyền vào dialog</param>
    public void ShowMessageDialog(UIMessageDialogName msgName, UIMessageDialogParameter ps)
    {
        ShowDialog(UIDialogName.MessageDialog, ps, msgName);
    }

    /// <summary>
    /// Show dialog
    /// </summary>
    /// <param name="dlgName">Tên dialog</param>
    /// <param name="ps">Tham số truyền vào dialog</param>
    /// <param name="msgDialogName">Tên message dialog (hoặc tag)</param>
    public void ShowDialog(UIDialogName dlgName, object ps = null, UIMessageDialogName msgDialogName = UIMessageDialogName.None)
    {
        if (UISingleton<UIDialogManage>.Instance.IndicesDialogControllers.ContainsKey(dlgName)
            && UISingleton<UIDialogManage>.Instance.IndicesDialogControllers[dlgName])
        {
            var ctl = UISingleton<UIDialogManage>.Instance.IndicesDialogControllers[dlgName];
            if (!IsModelOverlayVisible && ctl.isModelDialog)
            {
                IsModelOverlayVisible = true;
            }
            ctl.messageDialogName = msgDialogName;
            ctl.DoShow(dlgName, ps);
            if (IsModelOverlayVisible && ctl.isModelDialog)
            {
                ModelOverlayDepth = ctl.CurrentDialog.Depth - 1;
            }
        }
    }
    /************************************************************** END SHOW ************************************************/

    /************************************************************** HIDE ****************************************************/
    /// <summary>
    /// Hide message dialog
    /// </summary>
    /// <param name="msgName">Tên message dialog (hoặc tag)</param>
    public void HideMessageDialog(UIMessageDialogName msgName)
    {
        HideDialog(UIDialogName.MessageDialog, msgName);
    }

    /// <summary>
    /// Hide dialog
    /// </summary>
    /// <param name="dlgName">Tên dialog</param>
    /// <param name="msgName">Tên message dialog (hoặc tag)</param>
    public void HideDialog(UIDialogName dlgName, UIMessageDialogName msgName = UIMessageDialogName.None)
    {
        UIDialogController ctl = null;
        if (UISingleton<UIDialogManage>.Instance.IndicesDialogControllers.ContainsKey(dlgName)
            && UISingleton<UIDialogManage>.Instance.IndicesDialogControllers[dlgName])
        {
            ctl = UISingleton<UIDialogManage>.Instance.IndicesDialogControllers[dlgName];
            ctl.messageDialogName = msgName;
            ctl.DoHide();
            var hiding = ctl.CurrentDialog;

            bool modelOverlayVisible = false;
            var modelOverlayDepth = 0;
            for (var i = rectView.childCount - 1; i >= 0; i--)
            {
                var child = rectView.GetChild(i);
                if (hiding && hiding.transform == child && hiding.state == DialogState.Hiding)
                {
                    continue;
                }

                if (!child.gameObject.activeSelf)
                {
                    continue;
                }

                var dlg = child.GetComponent(typeof(UIDialog)) as UIDialog;
                if (!dlg || !dlg.IsModelBox)
                {
                    continue;
                }

                modelOverlayVisible = true;
                if (modelOverlayDepth < dlg.Depth)
                {
                    modelOverlayDepth = dlg.Depth;
                }
            }
            ModelOverlayDepth = modelOverlayDepth - 1;
            IsModelOverlayVisible = modelOverlayVisible;
        }
    }
    /************************************************************ END HIDE **************************************************/

    /// <summary>
    /// Get dialog trong cache
    /// </summary>
    /// <param name="dialogName">Tên dialog</param>
    /// <returns></returns>
    public static UIDialog GetDialogFromCacheOrCreateDefault(UIDialogName dialogName)
    {
        if (CacheDialogPrefabs.ContainsKey(dialogName) && CacheDialogPrefabs[dialogName] != null)
        {
            return CacheDialogPrefabs[dialogName];
        }

        var dialog = CreateDefault(dialogName);

        if (dialog)
        {
            var dict = CacheDialogPrefabs;
            if (dict.ContainsKey(dialogName))
            {
                dict[dialogName] = dialog;
            }
            else
            {
                dict.Add(dialogName, dialog);
            }
        }

        return dialog;
    }

    /// <summary>
    /// Tạo instance UIDialog
    /// </summary>
    /// <param name="dialogName">Tên dialog</param>
    /// <returns></returns>
    public static UIDialog CreateDefault(UIDialogName dialogName)
    {
        var dialogGo = Resources.Load<GameObject>(DIALOG_PREFAB_LOCATION + dialogName.ToString());
        if (!dialogGo)
        {
            throw new Exception(DIALOG_PREFAB_LOCATION + dialogName.ToString() + " not found!");
        }

#if UNITY_EDITOR
        dialogGo = Instantiate(dialogGo);
#else
        dialogGo = Instantiate(dialogGo);
#endif
        var dialog = dialogGo.GetComponent<UIDialog>();
        if (dialog == null)
        {
            Destroy(dialogGo);
            throw new Exception(DIALOG_PREFAB_LOCATION + dialogName.ToString() + " doesn't have component UIDialog!");
        }

        dialog.transform.SetParent(UISingleton<UIDialogManage>.Instance.rectView, false);
        return dialog;
    }
}
