// Stand-in for the Android Native Plugin's Google Play games services (GooglePlayConnection, GooglePlayManager), a sign-in
// service: a plain stand-in. The player comes from the device profile; scores, achievements and events are kept for the run,
// and the Google Play screens are printed.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum GPConnectionState {
	STATE_UNCONFIGURED,
	STATE_CONNECTING,
	STATE_CONNECTED,
	STATE_DISCONNECTED
}

public class GooglePlayResult {
	public bool IsSucceeded { get; private set; }
	public bool IsFailed { get { return !IsSucceeded; } }
	public string Message { get; private set; }

	public GooglePlayResult(bool succeeded, string message) {
		IsSucceeded = succeeded;
		Message = message;
	}
}

public class GooglePlayerTemplate {
	public string playerId;
	public string name;
}

public class GooglePlayConnection {
	static GooglePlayConnection instance;
	public static event Action ActionPlayerConnected;

	GPConnectionState state = GPConnectionState.STATE_UNCONFIGURED;

	static GooglePlayConnection() {
		Engine.Resetting += () => { instance = null; ActionPlayerConnected = null; };
	}

	public static GooglePlayConnection Instance {
		get {
			if (instance == null) instance = new GooglePlayConnection();
			return instance;
		}
	}

	public static GPConnectionState State { get { return Instance.state; } }
	public bool IsInitialized { get { return state != GPConnectionState.STATE_UNCONFIGURED; } }
	public bool IsConnected { get { return state == GPConnectionState.STATE_CONNECTED; } }

	/// <summary>
	/// Sign-in completes within this call from the device profile's Google Play id, with no account
	/// picker or server check as in Google Play Games.
	/// </summary>
	public void Connect() {
		if (state == GPConnectionState.STATE_CONNECTED || state == GPConnectionState.STATE_CONNECTING) return;
		state = GPConnectionState.STATE_CONNECTING;
		if (string.IsNullOrEmpty(DeviceProfile.GooglePlayId)) {
			state = GPConnectionState.STATE_DISCONNECTED;
			Engine.Print("Google Play Games: no account to sign in with");
			return;
		}
		state = GPConnectionState.STATE_CONNECTED;
		Engine.Print("Google Play Games: signed in as " + DeviceProfile.GooglePlayName);
		if (ActionPlayerConnected != null) ActionPlayerConnected();
	}
}

public class GooglePlayManager {
	static GooglePlayManager instance;
	// answers from the servers arrive on the next frame
	static List<Action> pending = new List<Action>();
	public static event Action<GooglePlayResult> ActionScoreSubmited;

	Dictionary<string, long> scores = new Dictionary<string, long>();
	List<string> unlocked = new List<string>();
	Dictionary<string, int> steps = new Dictionary<string, int>();
	Dictionary<string, int> events = new Dictionary<string, int>();

	static GooglePlayManager() {
		Engine.Resetting += () => { instance = null; pending.Clear(); ActionScoreSubmited = null; };
		Engine.BeforeUpdate += () => {
			List<Action> due = new List<Action>(pending);
			pending.Clear();
			foreach (Action a in due) a();
		};
	}

	public static GooglePlayManager Instance {
		get {
			if (instance == null) instance = new GooglePlayManager();
			return instance;
		}
	}

	static bool Connected { get { return GooglePlayConnection.Instance.IsConnected; } }

	public GooglePlayerTemplate player {
		get {
			if (!Connected) return null;
			return new GooglePlayerTemplate { playerId = DeviceProfile.GooglePlayId, name = DeviceProfile.GooglePlayName };
		}
	}

	public void SubmitScoreById(string leaderboardId, long score) {
		GooglePlayResult result;
		if (!Connected) {
			result = new GooglePlayResult(false, "Not signed in");
		} else {
			long best;
			if (!scores.TryGetValue(leaderboardId, out best) || score > best) scores[leaderboardId] = score;
			result = new GooglePlayResult(true, "Score " + score + " submitted to " + leaderboardId);
		}
		pending.Add(() => { if (ActionScoreSubmited != null) ActionScoreSubmited(result); });
	}

	public void UnlockAchievementById(string achievementId) {
		if (Connected && !unlocked.Contains(achievementId)) unlocked.Add(achievementId);
	}

	/// <summary>
	/// Steps only add up here, with no required total and no unlock, whereas Google Play unlocks an
	/// incremental achievement once its required steps are reached.
	/// </summary>
	public void IncrementAchievementById(string achievementId, int numSteps) {
		if (Connected) steps[achievementId] = Count(steps, achievementId) + numSteps;
	}

	public void SubmitEvent(string eventId, int count) {
		if (Connected) events[eventId] = Count(events, eventId) + count;
	}

	static int Count(Dictionary<string, int> d, string key) {
		int n;
		return d.TryGetValue(key, out n) ? n : 0;
	}

	static string Listing<T>(IEnumerable<T> items, Func<T, string> line) {
		string text = string.Join(", ", items.Select(line));
		return text.Length == 0 ? "none yet" : text;
	}

	/// <summary>
	/// The leaderboards show only this run's best score for each board, with no other players or
	/// time spans as in Google Play Games.
	/// </summary>
	public void ShowLeaderBoardsUI() {
		Engine.Print("Google Play Games shows the leaderboards of " + DeviceProfile.GooglePlayName + ": " + Listing(scores, s => s.Key + " " + s.Value));
	}

	public void ShowAchievementsUI() {
		Engine.Print("Google Play Games shows the achievements: unlocked " + Listing(unlocked, a => a) + "; in progress " + Listing(steps, s => s.Key + " " + s.Value + " steps"));
	}

	public void ShowQuests() {
		Engine.Print("Google Play Games shows the quests: events " + Listing(events, e => e.Key + " " + e.Value));
	}
}
