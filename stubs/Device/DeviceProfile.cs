// Stand-in for the phone's signed-in accounts (Google Play games and Facebook): a stand-in that reads them from a small JSON file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

public static class DeviceProfile {
	public class Friend {
		public string Id;
		public string Name;
	}

	// set by the game's start from a setting; empty: Data/profile.json beside the program
	public static string FilePath;

	static bool loaded;
	static string loadedPath;
	static string gpId, gpName, fbId, fbName, fbFirstName;
	static List<Friend> friends;

	static DeviceProfile() {
		Engine.Resetting += () => loaded = false;
	}

	public static string GooglePlayId { get { Ensure(); return gpId; } }
	public static string GooglePlayName { get { Ensure(); return gpName; } }
	public static string FacebookId { get { Ensure(); return fbId; } }
	public static string FacebookName { get { Ensure(); return fbName; } }
	public static string FacebookFirstName { get { Ensure(); return fbFirstName; } }
	public static List<Friend> FacebookFriends { get { Ensure(); return friends; } }

	static void Ensure() {
		string path = string.IsNullOrEmpty(FilePath) ? Path.Combine(AppContext.BaseDirectory, "Data", "profile.json") : FilePath;
		if (loaded && path == loadedPath) return;
		gpId = gpName = fbId = fbName = fbFirstName = string.Empty;
		friends = new List<Friend>();
		// no file: no account on the device
		if (File.Exists(path)) {
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path))) {
				JsonElement root = doc.RootElement, gp, fb, list;
				if (root.TryGetProperty("googlePlay", out gp)) {
					gpId = Text(gp, "playerId");
					gpName = Text(gp, "name");
				}
				if (root.TryGetProperty("facebook", out fb)) {
					fbId = Text(fb, "id");
					fbName = Text(fb, "name");
					fbFirstName = Text(fb, "firstName");
					if (fb.TryGetProperty("friends", out list) && list.ValueKind == JsonValueKind.Array) {
						foreach (JsonElement f in list.EnumerateArray())
							friends.Add(new Friend { Id = Text(f, "id"), Name = Text(f, "name") });
					}
				}
			}
		}
		loaded = true;
		loadedPath = path;
	}

	static string Text(JsonElement e, string name) {
		JsonElement v;
		return e.TryGetProperty(name, out v) && v.ValueKind == JsonValueKind.String ? v.GetString() : string.Empty;
	}
}
