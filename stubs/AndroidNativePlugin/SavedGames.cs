// Stand-in for the Android Native Plugin's Google Play saved games (GooglePlaySavedGamesManager): a stand-in that keeps
// each snapshot as a file under the persistent data path; the saved-games picker opens the newest one.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

public class GP_SnapshotMeta {
	public string Title;
	public string Description;
	public long LastModifiedTimestamp;
	public long TotalPlayedTime;
}

public class GP_Snapshot {
	public GP_SnapshotMeta meta;
	public byte[] bytes;
}

public class GP_SpanshotLoadResult : GooglePlayResult {
	public GP_Snapshot Snapshot { get; private set; }

	public GP_SpanshotLoadResult(bool succeeded, string message, GP_Snapshot snapshot) : base(succeeded, message) {
		Snapshot = snapshot;
	}
}

public class GooglePlaySavedGamesManager {
	static GooglePlaySavedGamesManager instance;
	public static event Action<GP_SpanshotLoadResult> ActionGameSaveResult;
	public static event Action<GP_SpanshotLoadResult> ActionGameSaveLoaded;

	// the file of one snapshot
	class SnapshotFile {
		public string Title { get; set; }
		public string Description { get; set; }
		public long Modified { get; set; }
		public long PlayedTime { get; set; }
		public byte[] Data { get; set; }
	}

	static GooglePlaySavedGamesManager() {
		Engine.Resetting += () => { instance = null; ActionGameSaveResult = null; ActionGameSaveLoaded = null; };
	}

	public static GooglePlaySavedGamesManager Instance {
		get {
			if (instance == null) instance = new GooglePlaySavedGamesManager();
			return instance;
		}
	}

	// one folder per Google Play player
	static string Folder {
		get { return Path.Combine(Engine.PersistentDataPath ?? string.Empty, "SavedGames", DeviceProfile.GooglePlayId); }
	}

	static List<SnapshotFile> Snapshots() {
		if (!Directory.Exists(Folder)) return new List<SnapshotFile>();
		return Directory.GetFiles(Folder, "*.json")
			.Select(f => JsonSerializer.Deserialize<SnapshotFile>(File.ReadAllText(f)))
			.OrderByDescending(s => s.Modified).ToList();
	}

	static GP_Snapshot ToSnapshot(SnapshotFile s) {
		GP_SnapshotMeta meta = new GP_SnapshotMeta { Title = s.Title, Description = s.Description, LastModifiedTimestamp = s.Modified, TotalPlayedTime = s.PlayedTime };
		return new GP_Snapshot { meta = meta, bytes = s.Data };
	}

	public void CreateNewSnapshot(string name, string description, byte[] data, long playedTime) {
		GP_SpanshotLoadResult result;
		if (!GooglePlayConnection.Instance.IsConnected) {
			result = new GP_SpanshotLoadResult(false, "Not signed in", null);
		} else {
			List<SnapshotFile> all = Snapshots();
			long modified = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			if (all.Count > 0 && all[0].Modified >= modified) modified = all[0].Modified + 1;
			SnapshotFile file = new SnapshotFile { Title = name, Description = description, Modified = modified, PlayedTime = playedTime, Data = data };
			string fileName = new string(name.Select(c => char.IsLetterOrDigit(c) ? c : '_').ToArray()) + ".json";
			Directory.CreateDirectory(Folder);
			// Names that differ only in characters other than letters and digits share one file,
			// so "Save 1" replaces "Save-1" (both become Save_1.json), unlike Google Play, which
			// keys a snapshot by its full name.
			File.WriteAllText(Path.Combine(Folder, fileName), JsonSerializer.Serialize(file));
			result = new GP_SpanshotLoadResult(true, "Snapshot " + name + " saved, " + data.Length + " bytes", ToSnapshot(file));
		}
		if (ActionGameSaveResult != null) ActionGameSaveResult(result);
	}

	public void ShowSavedGamesUI(string title, int maxNumberOfSavedGamesToShow, bool allowAddButton) {
		GP_SpanshotLoadResult result;
		if (!GooglePlayConnection.Instance.IsConnected) {
			result = new GP_SpanshotLoadResult(false, "Not signed in", null);
		} else {
			// The picker waits for no choice and loads the newest snapshot at once, and a count of
			// zero or less still shows one; Google Play lets the player pick or cancel.
			List<SnapshotFile> shown = Snapshots().Take(Math.Max(1, maxNumberOfSavedGamesToShow)).ToList();
			string list = string.Join(", ", shown.Select(s => s.Title + " (" + s.Description + ")"));
			Engine.Print("Google Play Games shows " + title + ": " + (list.Length == 0 ? "no saved games" : list) + (allowAddButton ? " [new]" : string.Empty));
			if (shown.Count == 0) {
				result = new GP_SpanshotLoadResult(false, "No saved games", null);
			} else {
				Engine.Print("Google Play Games opens " + shown[0].Title);
				result = new GP_SpanshotLoadResult(true, "Snapshot " + shown[0].Title + " loaded", ToSnapshot(shown[0]));
			}
		}
		if (ActionGameSaveLoaded != null) ActionGameSaveLoaded(result);
	}
}
