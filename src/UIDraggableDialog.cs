/*
 * Lets a user drag a dialog around by moving dialogHandler, or else the UIDepth found on or above
 * this object, by the pointer's screen delta on each drag event. OnBeginDrag records the starting
 * pointer position and selects the handler. OnDrag applies the delta and re-baselines it, and
 * OnEndDrag clears the selection.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIDraggableDialog: MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    public UIDepth dialogHandler;
    public RectTransform dialogContent;
	
    /// <summary>
    /// RectTransform của object hiện tại
    /// </summary>
    private RectTransform _rectTransform;

    /// <summary>
    /// Vị trí trước khi di chuyển
    /// </summary>
    private Vector3 _beginDragPosition;

    private Vector3 _dragPosition;

    /// <summary>
    ///  Vị trí lần cuối cùng khi di chuyển
    /// </summary>
    private Vector3 _lastTouchOrMousePosition;

    private void Start()
    {
        if (!dialogHandler)
        {
            dialogHandler = GetComponentInParent<UIDepth>();
        }

        if (!_rectTransform)
        {
            _rectTransform = transform as RectTransform;
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Baseline for the first OnDrag delta; without it the first move would jump by the
        // distance since the previous drag.
        _lastTouchOrMousePosition = Input.mousePosition;

        if (dialogHandler)
        {
            _dragPosition = _beginDragPosition = dialogHandler.transform.localPosition;
            EventSystem.current.SetSelectedGameObject(dialogHandler.gameObject);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        var d = Input.mousePosition - _lastTouchOrMousePosition;
        _lastTouchOrMousePosition = Input.mousePosition;

        if (dialogHandler && dialogContent)
        {
            dialogHandler.transform.localPosition += d;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Cleared only if still selected, so a selection made elsewhere during the drag is kept.
        if (dialogHandler && EventSystem.current.currentSelectedGameObject == dialogHandler.gameObject)
        {
            EventSystem.current.SetSelectedGameObject(null);
        }
    }
}
