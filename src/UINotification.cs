/*
 * Runs two notification channels from Update: alerts are shown one at a time in a panel that
 * slides down, and system messages scroll leftward across a ticker. AddMessage only enqueues and
 * sets the starting state; the per-frame methods show the front item, advance it and dequeue it.
 * The queues are created in Start, so AddMessage called before Start has run finds them null.
 * Alert timing rests on _alertTimeShow, where float.MinValue marks that the hide tween has already
 * been started.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UINotification : MonoBehaviour {
    public enum NotificationType {
        Alerts = 0,
        System = 1
    }

    /// <summary>
    /// Each entry pairs the alert text with an optional action that OnAlertClick runs.
    /// </summary>
    public Queue<KeyValuePair<string, System.Action>> AlertMessages { get; private set; }

    public Queue<string> SystemMessages { get; private set; }
    /// <summary>
    /// Remaining display seconds for the front alert; negative means it is due to leave, and
    /// float.MinValue means the panel is hidden.
    /// </summary>
    [SerializeField]
    float _alertTimeShow = 0;
    Vector3 _verticalRectPanelHiddenPos;

    /// <summary>
    /// Half the gap between reference width and panel width, e.g. 1920 and 1600 give 160.
    /// </summary>
    public float WidthOffset { get { return Mathf.Abs(UIManage.ReferenceResolution.x - horizontalRectPanel.GetWidth()) * 0.5f; } }
    /// <summary>
    /// With reference 1920, offset 160 and a 400 wide label this is -(1920 + 320 + 400) = -2640,
    /// the x past which the label counts as fully gone.
    /// </summary>
    public float EndOfLinePosition { get { return -(UIManage.ReferenceResolution.x + (WidthOffset * 2) + lblMessageHorizontal.rectTransform.GetWidth()); } }
    public RectTransform horizontalRectPanel;
    public RectTransform verticalRectPanel;
    public Text lblMessageHorizontal;
    public Text lblMessageVertical;
    public float systemMoveSpeed;
    public float alertHeight = 80;
    public float alertTimeShow = 1;
    bool _forceAlert = false;

    void Start() {
        SystemMessages = new Queue<string>();
        AlertMessages = new Queue<KeyValuePair<string, System.Action>>();
        _verticalRectPanelHiddenPos = verticalRectPanel.transform.localPosition;
        horizontalRectPanel.gameObject.SetActive(false);
    }

    void Update() {
        ShowingAlertMessage();
        ShowingSystemMessage();
    }

    private void ShowingAlertMessage() {
        if (_alertTimeShow > 0) {
            _alertTimeShow -= Time.deltaTime;
        }
        var isWaiting = AlertMessages.Count > 0;
        if (!isWaiting) {
            // The sentinel makes the hide tween start once instead of every frame while the queue
            // stays empty.
            if (_alertTimeShow <= 0 && _alertTimeShow != float.MinValue) {
                _alertTimeShow = float.MinValue;
                iTween.MoveTo(verticalRectPanel.gameObject, iTween.Hash("position", _verticalRectPanelHiddenPos, "isLocal", true, "time", 1f));
            }
            return;
        }

        lblMessageVertical.text = AlertMessages.Peek().Key;
        // The timer is restarted only if more alerts remain; otherwise it stays negative so the
        // next frame starts hiding the panel.
        if (_alertTimeShow < 0 || _forceAlert) {
            AlertMessages.Dequeue();
            if (AlertMessages.Count > 0) {
                _alertTimeShow = alertTimeShow;
            }
            _forceAlert = false;
        }
    }

    private void ShowingSystemMessage() {
        var isWaiting = SystemMessages.Count > 0;
        horizontalRectPanel.gameObject.SetActive(isWaiting);
        if (!lblMessageHorizontal || !isWaiting) {
            return;
        }

        lblMessageHorizontal.text = SystemMessages.Peek();

        var rect = lblMessageHorizontal.rectTransform;
        rect.localPosition += Vector3.left * systemMoveSpeed * Time.deltaTime;
        if (lblMessageHorizontal.rectTransform.localPosition.x < EndOfLinePosition) {
            SystemMessages.Dequeue();
            // Moves the label back to its start so the next message scrolls in from the beginning.
            SetStartPosition();
        }
    }

    public void SetStartPosition() {
        lblMessageHorizontal.rectTransform.SetPositionOfPivot(Vector2.zero);
    }

    public void AddMessage(object msg, NotificationType type, bool force = false, System.Action action = null) {
        if (type == NotificationType.System) {
            // The start position is reset only for an empty queue, so a message already scrolling
            // is not pushed back.
            if (SystemMessages.Count == 0) {
                SetStartPosition();
            }
            SystemMessages.Enqueue(msg.ToString());
        } else if (type == NotificationType.Alerts) {
            // Each call overwrites the flag, so the latest alert decides whether the current one
            // is skipped.
            _forceAlert = force;
            // The first alert starts the timer and slides the panel down by alertHeight from its
            // hidden position.
            if (AlertMessages.Count == 0) {
                _alertTimeShow = alertTimeShow;
                iTween.MoveTo(verticalRectPanel.gameObject, iTween.Hash("position", _verticalRectPanelHiddenPos - (Vector3.up * alertHeight), "isLocal", true, "time", 1f));
            }
            AlertMessages.Enqueue(new KeyValuePair<string, System.Action>(msg.ToString(), action));
        }
    }

    public void HideAllAlert() {
        AlertMessages.Clear();
        // -1 is at or below zero but is not the sentinel, so the next Update starts the hide
        // tween.
        _alertTimeShow = -1;
    }

    public void OnAlertClick() {
        if (AlertMessages.Count > 0) {
            // The front alert's action runs without dequeuing it, so it stays until its timer
            // ends.
            var act = AlertMessages.Peek();
            if(act.Value != null) {
                act.Value();
            }
        }
    }
}
