/*
 * Dialog for cloud save and load of player data. OnSaveGame closes the dialog, stores total play
 * time, shows a loading dialog, subscribes to the save result and creates a snapshot.
 * ActionGameSaveResult clears the dialogs, unsubscribes and reports success or failure. OnLoadGame
 * asks for confirmation first, and ExecuteLoadGame then closes the dialog and opens the
 * saved-games UI.
 */
using UnityEngine;
using UnityEngine.UI;

public class BelviriaSavedGamesDialog : BelviriaCustomDialog {

	public BelviriaSavedGamesDialog(){}

	/// <summary>
	/// This hides the base Activate rather than overriding it, so a call through a
	/// BelviriaCustomDialog reference runs the base version directly.
	/// </summary>
	public void Activate()
	{
		base.Activate ();
	}
	
	public void OnSaveGame()
	{
		if (BelviriaResource.instance != null) {
			BelviriaResource.instance.PlaySelectSFX ();
		}

		Deactivate ();

		BelviriaUserData.GetSelectedPlayerData ().SaveTotalTime ();

		BelviriaDialogController.core.AddDialog (DIALOG_TYPE.LOADING, string.Empty, "Please Wait...", BelviriaDialogController.Submit.NONE);

		// The handler is subscribed before the snapshot is created and removes itself when it
		// runs, so repeated saves don't stack handlers.
		GooglePlaySavedGamesManager.ActionGameSaveResult += ActionGameSaveResult;

		BelviriaServiceSavedGames.core.CreateNewSnapshot ();

		BelviriaServiceAnalytics.core.Log ("OnGoogleSaveGame", "-");
	}

	public void OnLoadGame()
	{
		if(BelviriaResource.instance != null)
		{
			BelviriaResource.instance.PlaySelectSFX();
		}

		BelviriaDialogController.core.AddDialog (DIALOG_TYPE.INGAME, string.Empty, "This should be used when you lost your game data. It will OVERWRITE your previous progress.\n\nLoad Game?", BelviriaDialogController.Submit.OK_Cancel, ExecuteLoadGame);
	}

	private void ExecuteLoadGame()
	{
		if(BelviriaResource.instance != null)
		{
			BelviriaResource.instance.PlaySelectSFX();
		}

		Deactivate();

		BelviriaServiceSavedGames.core.ShowSavedGamesUI (1, false);
		
		BelviriaServiceAnalytics.core.Log ("OnGoogleLoadGame", "-");
	}

	public override void Deactivate ()
	{
		base.Deactivate ();

		if(BelviriaResource.instance != null)
		{
			BelviriaResource.instance.PlaySelectSFX();
		}
	}

	private void ActionGameSaveResult (GP_SpanshotLoadResult result)
	{
		// This clears the "Please Wait..." loading dialog before the result notice is added.
		BelviriaDialogController.core.RemoveAllDialog ();

		GooglePlaySavedGamesManager.ActionGameSaveResult -= ActionGameSaveResult;
		
		Debug.Log ("ActionGameSaveResult: " + result.Message);

		if (result.IsSucceeded) 
		{
			BelviriaDialogController.core.AddDialog (DIALOG_TYPE.NOTIF, string.Empty, "Games Saved", BelviriaDialogController.Submit.OK);
			Debug.Log ("Games Saved: " + result.Snapshot.meta.Title);
		} 
		else 
		{
			BelviriaDialogController.core.AddDialog (DIALOG_TYPE.NOTIF, string.Empty, "Games Save Failed\nPlease check your Internet Connection!", BelviriaDialogController.Submit.OK);
			Debug.Log ("Games Save Failed");
		}

		if(BelviriaResource.instance != null)
		{
			BelviriaResource.instance.PlaySelectSFX();
		}
	}
}
