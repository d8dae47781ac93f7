/*
 * Schedules one local Android notification notifDelay seconds ahead and keeps its id. Scheduling
 * first cancels any earlier notification. An id of -1 means none is pending, so cancelling twice
 * does nothing the second time.
 */
using UnityEngine;

// Local notification that calls the player back to the game
public class BelviriaServiceNotification : MonoBehaviour {

	public static BelviriaServiceNotification core;

	public string notifTitle = "Cute Forager";
	public string notifMessage = "Your little foragers miss you! Come back and play.";
	public int notifDelay = 86400; // one day, in seconds

	private int notifID = -1;

	void Awake()
	{
		core = this;
	}

	public void ActivateNotif()
	{
		// Cancelling first means this object has at most one reminder pending.
		DeactivateNotif();

		notifID = AndroidNotificationManager.Instance.ScheduleLocalNotification(notifTitle, notifMessage, notifDelay);

		if(BelviriaGameData.showLogs)
			Debug.Log("Notification Scheduled : " + notifID);
	}

	public void DeactivateNotif()
	{
		if(notifID == -1)
			return;

		AndroidNotificationManager.Instance.CancelLocalNotification(notifID);

		if(BelviriaGameData.showLogs)
			Debug.Log("Notification Cancelled : " + notifID);

		notifID = -1;
	}
}
