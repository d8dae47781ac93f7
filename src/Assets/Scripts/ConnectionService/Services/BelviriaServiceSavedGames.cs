/*
 * Saves the selected player's progress to a Google Play snapshot and loads one back.
 * CreateNewSnapshot sends the player's save bytes with a readable title and summary. A loaded
 * snapshot arrives through ActionGameSaveLoaded at GameSaveLoaded. It replaces the local progress
 * with the snapshot bytes, restarts the bonus timer, saves locally and reports the result in a
 * dialog.
 */
using UnityEngine;

// Google Play saved games: save the player's progress in a snapshot and load it back
public class BelviriaServiceSavedGames : MonoBehaviour {

	public static BelviriaServiceSavedGames core;

	void Awake()
	{
		core = this;

		GooglePlaySavedGamesManager.ActionGameSaveLoaded += GameSaveLoaded;
	}

	void OnDestroy()
	{
		GooglePlaySavedGamesManager.ActionGameSaveLoaded -= GameSaveLoaded;
	}

	// the result comes through GooglePlaySavedGamesManager.ActionGameSaveResult
	public void CreateNewSnapshot()
	{
		BelviriaSavePlayer player = BelviriaUserData.GetSelectedPlayerData();

		// The title carries the local time to the second, so snapshots made at different times get
		// different titles.
		string title = "Cute Forager " + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
		string description = "Coins " + player.coins + ", Hints " + player.hints + ", Levels " + player.totalCompletedChapterLevel;

		if(BelviriaGameData.showLogs)
			Debug.Log("Create Snapshot : " + title + " - " + description);

		// The last argument is the play time times 1000, truncated: 90.5 becomes 90500.
		GooglePlaySavedGamesManager.Instance.CreateNewSnapshot(title, description, player.GetSaveDataByteArray(), (long)(player.totalPlayTime * 1000));
	}

	public void ShowSavedGamesUI(int maxNumberOfSavedGamesToShow, bool allowAddButton)
	{
		GooglePlaySavedGamesManager.Instance.ShowSavedGamesUI("Saved Games", maxNumberOfSavedGamesToShow, allowAddButton);
	}

	private void GameSaveLoaded(GP_SpanshotLoadResult result)
	{
		if(BelviriaGameData.showLogs)
			Debug.Log("Game Save Loaded : " + result.IsSucceeded + " - " + result.Message);

		if(result.IsSucceeded)
		{
			// overwrite the progress with the snapshot and keep it
			BelviriaSavePlayer player = BelviriaUserData.GetSelectedPlayerData();
			// The bytes are loaded first so that the timer and the local save both use the
			// snapshot's values.
			player.LoadPlayerData(result.Snapshot.bytes);
			BelviriaCoinBonusTimer.core.StartTimer(player.lastCoinBonusElapsed);
			player.SavePlayerData();

			// The main menu may be absent, so its coin display is refreshed only when it exists.
			if(MainMenu.core != null)
			{
				MainMenu.core.RefreshAllCoinInfo();
			}

			BelviriaDialogController.core.AddDialog(DIALOG_TYPE.NOTIF, string.Empty, "Games Loaded\n" + result.Snapshot.meta.Title, BelviriaDialogController.Submit.OK);
		}
		else
		{
			BelviriaDialogController.core.AddDialog(DIALOG_TYPE.NOTIF, string.Empty, "Games Load Failed\n" + result.Message, BelviriaDialogController.Submit.OK);
		}
	}
}
