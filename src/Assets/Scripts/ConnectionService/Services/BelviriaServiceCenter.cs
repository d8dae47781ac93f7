/*
 * Wraps Google Play games sign-in, leaderboards and achievements behind one scene singleton, set
 * in Awake as core. Connect either reports an existing connection at once or asks the plugin to
 * connect. The plugin's ActionPlayerConnected event later reaches PlayerConnected and then
 * OnServiceConnected. Score results come back the same way, from ActionScoreSubmited to
 * OnSubmitScoreFinish. A countdown started by ForceRemoveAllConnectingDialog gives up on a slow
 * connection by closing every dialog and dropping the OnServiceConnected listeners.
 */
using UnityEngine;
using System;

// Google Play games services: sign in, leaderboards and achievements
public class BelviriaServiceCenter : MonoBehaviour {

	public static BelviriaServiceCenter core;

	/// <summary>
	/// Both actions start as empty delegates, so they can be invoked without a null check.
	/// </summary>
	public Action OnServiceConnected = delegate() {};
	public Action<GooglePlayResult> OnSubmitScoreFinish = delegate(GooglePlayResult a) {};

	void Awake()
	{
		core = this;

		GooglePlayConnection.ActionPlayerConnected += PlayerConnected;
		GooglePlayManager.ActionScoreSubmited += ScoreSubmited;
	}

	/// <summary>
	/// The plugin events are static and would keep calling this component after it is destroyed
	/// unless unsubscribed here.
	/// </summary>
	void OnDestroy()
	{
		GooglePlayConnection.ActionPlayerConnected -= PlayerConnected;
		GooglePlayManager.ActionScoreSubmited -= ScoreSubmited;
	}

	public bool IsConnected
	{
		get { return GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED; }
	}

	public void Connect()
	{
		if(BelviriaGameData.showLogs)
			Debug.Log("Connecting to Google Play, State : " + GooglePlayConnection.State);

		// already connected, tell the listeners right away
		if(IsConnected)
		{
			OnServiceConnected();
			return;
		}

		GooglePlayConnection.Instance.Connect();
	}

	private void PlayerConnected()
	{
		if(BelviriaGameData.showLogs)
			Debug.Log("Google Play Connected : " + GooglePlayManager.Instance.player.name);

		OnServiceConnected();
	}

	// remove the "Connecting.." dialog when the connection takes too long; what waited on it gives up too
	public void ForceRemoveAllConnectingDialog(float seconds)
	{
		// Cancelling first restarts the countdown instead of queuing a second one.
		CancelInvoke("RemoveConnectingDialog");
		Invoke("RemoveConnectingDialog", seconds);
	}

	private void RemoveConnectingDialog()
	{
		// Nothing is removed if the connection succeeded while the countdown ran.
		if(!IsConnected && BelviriaDialogController.core != null)
		{
			if(BelviriaGameData.showLogs)
				Debug.Log("Google Play not connected after waiting, removing dialogs");

			BelviriaDialogController.core.RemoveAllDialog();
			// Replacing the delegate drops every listener, so a connection arriving later calls
			// none of them.
			OnServiceConnected = delegate() {};
		}
	}

	public void SubmitScore(int score, string leaderboardID)
	{
		// While not connected nothing is sent and OnSubmitScoreFinish is never raised.
		if(!IsConnected)
			return;

		if(BelviriaGameData.showLogs)
			Debug.Log("Submit Score " + score + " to " + leaderboardID);

		GooglePlayManager.Instance.SubmitScoreById(leaderboardID, score);
	}

	private void ScoreSubmited(GooglePlayResult result)
	{
		if(BelviriaGameData.showLogs)
			Debug.Log("Submit Score Result : " + result.IsSucceeded + " - " + result.Message);

		OnSubmitScoreFinish(result);
	}

	public void ReportAchievement(string achievementID)
	{
		if(!IsConnected)
			return;

		if(BelviriaGameData.showLogs)
			Debug.Log("Report Achievement " + achievementID);

		GooglePlayManager.Instance.UnlockAchievementById(achievementID);
	}

	public void IncrementAchievement(string achievementID, int steps = 1)
	{
		if(!IsConnected)
			return;

		if(BelviriaGameData.showLogs)
			Debug.Log("Increment Achievement " + achievementID + " by " + steps);

		GooglePlayManager.Instance.IncrementAchievementById(achievementID, steps);
	}

	public void ShowLeaderBoard()
	{
		if(IsConnected)
			GooglePlayManager.Instance.ShowLeaderBoardsUI();
	}

	public void ShowAchievement()
	{
		if(IsConnected)
			GooglePlayManager.Instance.ShowAchievementsUI();
	}
}
