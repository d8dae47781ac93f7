using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Google Play Games connect prompt that animates its own panel instead of using the shared dialog
/// base. Connecting shows a loading dialog, subscribes to OnServiceConnected and calls Connect. The
/// handler then clears the dialogs, unsubscribes and shows a notice whose OK closes this prompt.
/// </summary>
public class BelviriaServiceConnectDialog : MonoBehaviour {

	public Transform rootPanel;
	public Text mainInfo;
	public Button connectButton;
	public Text titleLabel;

	public void Activate()
	{
		// The position is reset as well as the scale, so the panel always pops in centred.
		rootPanel.localPosition = Vector3.zero;
		rootPanel.localScale = new Vector3(0.2f, 0.2f, 1f);
		
		gameObject.SetActive(true);
		
		rootPanel.DOScale(Vector3.one, 0.8f)
			.SetEase(Ease.OutElastic, 1.05f, 0f);
		
		mainInfo.text = "Connect to the Google Play Games and enjoy all Features of the Game.";
		
		titleLabel.text = "Google Play Games";
	}

	public void OnBackButtonTriggerred()
	{
		Deactivate ();

		if(BelviriaResource.instance != null)
		{
			BelviriaResource.instance.PlaySelectSFX();
		}
	}
	
	public void Deactivate()
	{
		gameObject.SetActive (false);
	}

	public void OnConnectButtonTriggered()
	{
		BelviriaDialogController.core.AddDialog (DIALOG_TYPE.LOADING, string.Empty, "Connecting..", BelviriaDialogController.Submit.NONE);
		// Subscribing before Connect means a connection reported during the call still reaches the
		// handler.
		BelviriaServiceCenter.core.OnServiceConnected += ServiceConnected;
		BelviriaServiceCenter.core.Connect ();
	}

	private void ServiceConnected()
	{
		BelviriaDialogController.core.RemoveAllDialog ();
		BelviriaServiceCenter.core.OnServiceConnected -= ServiceConnected;
		BelviriaDialogController.core.AddDialog (DIALOG_TYPE.NOTIF, string.Empty, "Successfully Connected.\nPlease Enjoy the Game!", BelviriaDialogController.Submit.OK, Deactivate);
	}
}
