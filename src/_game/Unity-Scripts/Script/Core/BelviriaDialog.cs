/*
 * One dialog created by the controller's AddDialog, which calls Init to set its texts, buttons and
 * callbacks. A button press first asks the controller to remove this dialog, and runs its callback
 * only if the removal succeeded.
 */
using UnityEngine;
using UnityEngine.UI;

public class BelviriaDialog : BelviriaMonoBehaviour
{
	public int dialogType;
	
	public Text titleText;
	public Text messageText;
	public Button leftButton;
	public Button rightButton;
	public Text leftButtonText;
	public Text rightButtonText;
	public GameObject loadingIcon;
	
	private System.Action leftCallback;
	private System.Action rightCallback;
	
	public void Init(int dialogType, string title, string message, int buttonType, System.Action leftButtonCallback, System.Action rightButtonCallback, string leftButtonLabel, string rightButtonLabel)
	{
		this.dialogType = dialogType;
		leftCallback = leftButtonCallback;
		rightCallback = rightButtonCallback;
		
		titleText.text = title;
		messageText.text = message;
		leftButtonText.text = leftButtonLabel;
		rightButtonText.text = rightButtonLabel;
		
		// The button type gives the count: NONE shows no button, OK shows the left one, OK_Cancel
		// shows both.
		leftButton.gameObject.SetActive(buttonType >= BelviriaDialogController.Submit.OK);
		rightButton.gameObject.SetActive(buttonType >= BelviriaDialogController.Submit.OK_Cancel);
		// The spinner is shown only for loading dialogs.
		if(loadingIcon != null)
			loadingIcon.SetActive(dialogType == DIALOG_TYPE.LOADING);
	}
	
	// the buttons: close this dialog, then answer
	public void CallLeftCallback()
	{
		// RemoveDialog returns false once the dialog is gone, so a second press never runs the
		// callback twice.
		if(BelviriaDialogController.core.RemoveDialog(this) && leftCallback != null)
			leftCallback();
	}
	
	public void CallRightCallback()
	{
		if(BelviriaDialogController.core.RemoveDialog(this) && rightCallback != null)
			rightCallback();
	}
}
