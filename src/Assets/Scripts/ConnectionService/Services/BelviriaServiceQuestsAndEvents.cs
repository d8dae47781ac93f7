/*
 * Forwards event increments and the quests screen to Google Play, but only while its connection is
 * connected. Otherwise both calls do nothing, and the increment is dropped rather than queued.
 */
using UnityEngine;

// Google Play quests and events
public class BelviriaServiceQuestsAndEvents : MonoBehaviour {

	public static BelviriaServiceQuestsAndEvents core;

	void Awake()
	{
		core = this;
	}

	public void IncrementEvent(string eventID, int count = 1)
	{
		if(GooglePlayConnection.State != GPConnectionState.STATE_CONNECTED)
			return;

		if(BelviriaGameData.showLogs)
			Debug.Log("Increment Event " + eventID + " by " + count);

		GooglePlayManager.Instance.SubmitEvent(eventID, count);
	}

	public void ShowAllQuests()
	{
		if(GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED)
			GooglePlayManager.Instance.ShowQuests();
	}
}
