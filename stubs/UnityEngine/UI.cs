// Stand-in for Unity's uGUI (UnityEngine.UI, RectTransform, Canvas, CanvasGroup): the components keep
// their values; buttons and toggles are pressed by the start's `click`, scroll rects move by `drag`,
// and texts, toggles and interactable buttons are what `screen` prints.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100, 100);

        public Vector2 anchoredPosition
        {
            // Gives localPosition whatever the anchors are. In Unity the two differ once the
            // anchor reference point leaves the parent's pivot, since anchoredPosition is measured
            // from that point.
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        Vector2 ParentSize { get { RectTransform p = parent as RectTransform; return p == null ? new Vector2(Screen.width, Screen.height) : p.rect.size; } }

        /// <summary>The size from the anchors' spread over the parent plus sizeDelta, placed around the pivot.</summary>
        public Rect rect
        {
            get
            {
                Vector2 ps = ParentSize;
                float w = ps.x * (anchorMax.x - anchorMin.x) + sizeDelta.x, h = ps.y * (anchorMax.y - anchorMin.y) + sizeDelta.y;
                return new Rect(-pivot.x * w, -pivot.y * h, w, h);
            }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
            set { Vector2 max = offsetMax; SetOffsets(value, max); }
        }
        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
            set { Vector2 min = offsetMin; SetOffsets(min, value); }
        }
        void SetOffsets(Vector2 min, Vector2 max)
        {
            sizeDelta = max - min;
            anchoredPosition = min + Vector2.Scale(sizeDelta, pivot);
        }
    }

    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true;
    }

    public enum TextAnchor { UpperLeft = 0, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get; private set; }
        /// <summary>
        /// Only stores the object, whereas Unity's EventSystem also sends deselect to the old
        /// selection and select to the new one.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
        void OnEnable() { current = this; }
        void OnDisable() { if (current == this) current = null; }
    }

    public class PointerEventData
    {
        public Vector2 position;
        public Vector2 delta;
    }

    public interface IEventSystemHandler { }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public Material material;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic, IScreenText
    {
        public string text = "";
        public int fontSize = 14;
        public TextAnchor alignment;
        public string ScreenText { get { return string.IsNullOrEmpty(text) ? null : name + ": " + text.Replace("\n", " | "); } }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
        public Sprite sprite;
        public Type type;
        public float fillAmount = 1;
        /// <summary>
        /// Each call with a sprite makes a new 1x1 texture instead of returning the sprite's
        /// texture. Without a sprite this gives null, where Unity falls back to a white texture.
        /// </summary>
        public Texture mainTexture { get { return sprite == null ? null : new Texture2D(1, 1); } }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;

        /// <summary>False also when a CanvasGroup above it is not interactable, as in Unity.</summary>
        public bool IsInteractable()
        {
            if (!interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && !g.interactable) return false;
            }
            return true;
        }
    }

    public class Button : Selectable, IScreenText
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public string ScreenText { get { return IsInteractable() ? "[" + name + "]" : null; } }
        internal void Press() { if (IsActive()) onClick.Invoke(); }
        bool IsActive() { return isActiveAndEnabled && IsInteractable(); }
    }

    public class Toggle : Selectable, IScreenText
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;
        [SerializeField] bool m_IsOn = true;

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                // A refused switch-off returns here with no callback, and it depends on this
                // toggle being active. Unity's Toggle checks the group's active state, forces the
                // value back on and still invokes onValueChanged with true.
                if (group != null && !value && !group.allowSwitchOff && group.AnyOtherOn(this) == false && isActiveAndEnabled) return;
                m_IsOn = value;
                if (value && group != null) group.NotifyToggleOn(this);
                onValueChanged.Invoke(value);
            }
        }
        public string ScreenText { get { return (m_IsOn ? "[x] " : "[ ] ") + name; } }
        internal void Press() { if (isActiveAndEnabled && IsInteractable()) isOn = !isOn; }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        IEnumerable<Toggle> Toggles { get { return FindObjectsOfType<Toggle>().Where(t => t.group == this); } }
        internal bool AnyOtherOn(Toggle except) { return Toggles.Any(t => t != except && t.isOn); }
        public void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle t in Toggles) if (t != toggle && t.isOn) { t.group = null; t.isOn = false; t.group = this; }
        }
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType { Unrestricted = 0, Elastic = 1, Clamped = 2 }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;
        public MovementType movementType = MovementType.Elastic;
        public bool inertia = true;
        public float decelerationRate = 0.135f;
        public float scrollSensitivity = 1;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        public Vector2 velocity;
        bool dragging;

        RectTransform View { get { return transform as RectTransform; } }

        /// <summary>0..1 for each axis: where the content stands between its two ends in the view.</summary>
        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set { horizontalNormalizedPosition = value.x; verticalNormalizedPosition = value.y; }
        }
        public float horizontalNormalizedPosition
        {
            get { return Normalized(0); }
            set { SetNormalized(0, value); }
        }
        public float verticalNormalizedPosition
        {
            get { return Normalized(1); }
            set { SetNormalized(1, value); }
        }

        float Hidden(int axis)
        {
            float c = axis == 0 ? content.rect.width : content.rect.height, v = axis == 0 ? View.rect.width : View.rect.height;
            return c - v;
        }
        float Normalized(int axis)
        {
            if (content == null) return 0;
            float hidden = Hidden(axis);
            if (hidden <= 0) return 0;
            float p = axis == 0 ? content.localPosition.x : content.localPosition.y;
            return axis == 0 ? -p / hidden : 1 - p / hidden;
        }
        void SetNormalized(int axis, float value)
        {
            if (content == null) return;
            float hidden = Math.Max(0, Hidden(axis));
            Vector3 p = content.localPosition;
            if (axis == 0) p.x = -value * hidden; else p.y = (1 - value) * hidden;
            content.localPosition = p;
            onValueChanged.Invoke(normalizedPosition);
        }

        public void OnBeginDrag(PointerEventData eventData) { dragging = true; velocity = Vector2.zero; }
        public void OnDrag(PointerEventData eventData)
        {
            Vector2 d = new Vector2(horizontal ? eventData.delta.x : 0, vertical ? eventData.delta.y : 0);
            velocity = Time.unscaledDeltaTime > 0 ? d / Time.unscaledDeltaTime : Vector2.zero;
            Move(d);
        }
        public void OnEndDrag(PointerEventData eventData) { dragging = false; }

        void Move(Vector2 d)
        {
            if (content == null || d == Vector2.zero) return;
            Vector3 p = content.localPosition + (Vector3)d;
            // Only Clamped limits the content. Elastic moves as freely as Unrestricted, without
            // the pull back that Unity's Elastic gives.
            if (movementType == MovementType.Clamped)
            {
                p.x = Mathf.Clamp(p.x, -Math.Max(0, Hidden(0)), 0);
                p.y = Mathf.Clamp(p.y, 0, Math.Max(0, Hidden(1)));
            }
            content.localPosition = p;
            onValueChanged.Invoke(normalizedPosition);
        }

        /// <summary>After a drag the content glides on and slows down, as with Unity's inertia.</summary>
        void LateUpdate()
        {
            if (dragging || velocity == Vector2.zero) return;
            if (!inertia || velocity.magnitude < 1) { velocity = Vector2.zero; return; }
            velocity *= Mathf.Pow(decelerationRate, Time.unscaledDeltaTime);
            Move(velocity * Time.unscaledDeltaTime);
        }
    }

    public class Scrollbar : Selectable
    {
        [Serializable] public class ScrollEvent : UnityEvent<float> { }
        public ScrollEvent onValueChanged = new ScrollEvent();
        public float size = 0.2f;
        float current;
        /// <summary>
        /// Invokes onValueChanged on every set, even when the value is unchanged, while Unity's
        /// Scrollbar invokes it only on a change.
        /// </summary>
        public float value { get { return current; } set { current = Mathf.Clamp01(value); onValueChanged.Invoke(current); } }
    }

    /// <summary>
    /// Empty, so children keep their own positions, whereas Unity's GridLayoutGroup arranges them
    /// in cells.
    /// </summary>
    public class GridLayoutGroup : UIBehaviour { }

    public class ContentSizeFitter : UIBehaviour { }

    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution = new Vector2(800, 600);
    }
}
