/*
 * Shows a modal message with a title and body from a UIMessageDialogParameter, and picks which
 * button set is visible from its action style. The show and hide times are applied on Init,
 * OnEnable and Shown, so a parameter assigned after the first call still takes effect. Yes, No and
 * OK run the parameter's callback and close the dialog only when that callback returns true.
 * Closing always goes through OnCancelOrCloseClick, which runs the cancel or close callback before
 * asking UIManage to hide the dialog.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public sealed class UIMessageDialog : UIDialog {

	public ScrollRect scrollRect;
	public Scrollbar scrollBar;
	public ContentSizeFitter contentSizeFilter;

	public Button btnOK;
	public Button btnCancel;
	public Button btnOKCenter;
	public Button btnYes;
	public Button btnNo;
	public Button btnClose;
	
	public Text lblMessageTitle;
	public Text lblMessageBody;
	public Text lblBtnOK;
	public Text lblBtnOkLeft;
	public Text lblBtnYes;
	public Text lblBtnNo;
	public Text lblBtnCancel;

	/// <summary>
	/// Returns null when the base Parameter is unset or is of a different type, and every method
	/// here checks for that.
	/// </summary>
	public UIMessageDialogParameter MessageParameter {
		get {
			return Parameter as UIMessageDialogParameter;
		}

		set {
			this.Parameter = value;
		}
	}

	public override IEnumerator Init() {
		SetTimeShowHideTime();
		return base.Init();
	}

	void OnEnable() {
		SetTimeShowHideTime();
	}

	void SetTimeShowHideTime() {
		if (Controller != null && MessageParameter != null) {
			// Any value of -1 or less selects the default, so ShowTime -1 gives 0.65 seconds while
			// ShowTime 0 gives an instant show.
			Controller.time = MessageParameter.ShowTime <= -1 ? 0.65f : MessageParameter.ShowTime;
			Controller.hideTime = MessageParameter.HideTime <= -1 ? 0.5f : MessageParameter.HideTime;
		}
	}

	public override void Shown() {
		SetTimeShowHideTime();
		SetBoxStyle();
		
		if (MessageParameter != null) {
			lblMessageTitle.text = MessageParameter.MessageTitle;
			lblMessageBody.text = MessageParameter.MessageBody;
		}
	}

	void SetBoxStyle() {
		// With no parameter all three flags are false and every action button is hidden; btnClose
		// is never changed here.
		var isOkCancel = MessageParameter != null && MessageParameter.dialogActionStyle == UIMessageDialogActionStyle.Ok_Cancel;
		var isOkCenter = MessageParameter != null && MessageParameter.dialogActionStyle == UIMessageDialogActionStyle.Ok;
		var isYesNo = MessageParameter != null && MessageParameter.dialogActionStyle == UIMessageDialogActionStyle.Yes_No;
		btnOK.gameObject.SetActive(isOkCancel);
		btnCancel.gameObject.SetActive(isOkCancel);
		btnOKCenter.gameObject.SetActive(isOkCenter);
		btnYes.gameObject.SetActive(isYesNo);
		btnNo.gameObject.SetActive(isYesNo);

		if (MessageParameter != null) {
			// The chained assignment gives the left OK label and the centred OK label the same
			// text.
			lblBtnOkLeft.text = 
			lblBtnOK.text = string.IsNullOrEmpty(MessageParameter.ButtonOkName) ? "Ok" : MessageParameter.ButtonOkName;
			lblBtnCancel.text = string.IsNullOrEmpty(MessageParameter.ButtonCancelName) ? "Cancel" : MessageParameter.ButtonCancelName;
			lblBtnYes.text = string.IsNullOrEmpty(MessageParameter.ButtonYesName) ? "Yes" : MessageParameter.ButtonYesName;
			lblBtnNo.text = string.IsNullOrEmpty(MessageParameter.ButtonNoName) ? "No" : MessageParameter.ButtonNoName;

			// One flag drives the size fitter, the scroll rect and the scrollbar's visibility
			// together.
			contentSizeFilter.enabled = scrollRect.enabled = MessageParameter.Scrollable;
			scrollBar.gameObject.SetActive(scrollRect.enabled);
			// A top-centre pivot makes the fitted text grow downward from the top while scrolling;
			// otherwise the pivot is the bottom-left corner.
			lblMessageBody.rectTransform.pivot = MessageParameter.Scrollable ? new Vector2(0.5f, 1f) : Vector2.zero;
			lblMessageBody.rectTransform.offsetMin = lblMessageBody.rectTransform.offsetMax = Vector2.zero;
			lblMessageBody.alignment = MessageParameter.MessageBodyTextAnchor;
		}
	}

	public void OnYesClick () {
		// A false return keeps the dialog open; a true return also triggers the cancel or close
		// callback through OnCancelOrCloseClick.
		if (MessageParameter != null && MessageParameter.ExcuteYes()) {
			OnCancelOrCloseClick();
		}
	}

	public void OnNoClick () {
		if (MessageParameter != null && MessageParameter.ExcuteNo()) {
			OnCancelOrCloseClick();
		}
	}

	public void OnOKClick() {
		if (MessageParameter != null && MessageParameter.ExcuteOK()) { 
			OnCancelOrCloseClick();
		}
	}

	public void OnCancelOrCloseClick() {
		if (MessageParameter != null) {
            MessageParameter.ExcuteCancelOrClose();
        }
		UIManage.HideMessgageDialog(messageDialogName);
	}
}
