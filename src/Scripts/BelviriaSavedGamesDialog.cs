using UnityEngine;
using UnityEngine.UI;

public class BelviriaSavedGamesDialog : BelviriaCustomDialog {

	public BelviriaSavedGamesDialog(){}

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

		BelviriaDialogController.core.AddDialog (0, string.Empty, "Please Wait...", 0);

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

		BelviriaDialogController.core.AddDialog (2, string.Empty, "This should be used when you lost your game data. It will OVERWRITE your previous progress.\n\nLoad Game?", 2, ExecuteLoadGame);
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
		BelviriaDialogController.core.RemoveAllDialog ();

		GooglePlaySavedGamesManager.ActionGameSaveResult -= ActionGameSaveResult;
		
		Debug.Log ("ActionGameSaveResult: " + result.Message);

		if (result.IsSucceeded) 
		{
			BelviriaDialogController.core.AddDialog (1, string.Empty, "Games Saved", 1);
			Debug.Log ("Games Saved: " + result.Snapshot.meta.Title);
		} 
		else 
		{
			BelviriaDialogController.core.AddDialog (1, string.Empty, "Games Save Failed\nPlease check your Internet Connection!", 1);
			Debug.Log ("Games Save Failed");
		}

		if(BelviriaResource.instance != null)
		{
			BelviriaResource.instance.PlaySelectSFX();
		}
	}
}
