// Stand-in for the Android Native Plugin's local notifications (AndroidNotificationManager): a stand-in; the device
// prints what is scheduled and cancelled.
using System.Collections.Generic;
using UnityEngine;

public class AndroidNotificationManager {
	static AndroidNotificationManager instance;

	List<int> scheduled = new List<int>();
	int lastId;

	static AndroidNotificationManager() {
		Engine.Resetting += () => instance = null;
	}

	public static AndroidNotificationManager Instance {
		get {
			if (instance == null) instance = new AndroidNotificationManager();
			return instance;
		}
	}

	public int ScheduleLocalNotification(string title, string message, int seconds) {
		lastId++;
		scheduled.Add(lastId);
		Engine.Print("Notification " + lastId + " scheduled in " + seconds + " seconds: " + title + " - " + message);
		return lastId;
	}

	public void CancelLocalNotification(int id) {
		if (scheduled.Remove(id)) Engine.Print("Notification " + id + " cancelled");
	}
}
