// Stand-in for the Facebook SDK for Unity (Facebook.Unity.FB), a sign-in service: a plain stand-in that answers
// log-in, the Graph API (profile, picture, friends) and app requests from the device profile (DeviceProfile).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity {
	public static class FB {
		static AccessToken token;
		static int callbackCount;

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return token != null; } }

		static FB() {
			Engine.Resetting += () => { IsInitialized = false; token = null; callbackCount = 0; };
		}

		/// <summary>
		/// Init marks the SDK ready and calls back within the call, reading no app id, whereas the
		/// real FB.Init needs the app's Facebook settings.
		/// </summary>
		public static void Init(InitDelegate onInitComplete = null) {
			IsInitialized = true;
			if (onInitComplete != null) onInitComplete();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) {
			callbackCount++;
			Dictionary<string, object> dict = new Dictionary<string, object> { { "callback_id", callbackCount.ToString() } };
			FacebookResult result;
			if (!IsInitialized) {
				result = new FacebookResult(dict, "Facebook is not initialized");
			} else if (string.IsNullOrEmpty(DeviceProfile.FacebookId)) {
				// no Facebook account on the device: the log-in window is closed
				result = new FacebookResult(dict, null, true);
			} else {
				// Every requested permission is granted here; on Facebook the player may decline
				// some of them in the log-in dialog.
				List<string> granted = permissions == null ? new List<string>() : permissions.ToList();
				token = new AccessToken("token_" + DeviceProfile.FacebookId + "_" + callbackCount, DeviceProfile.FacebookId, granted);
				dict["user_id"] = token.UserId;
				dict["access_token"] = token.TokenString;
				dict["granted_permissions"] = granted;
				result = new FacebookResult(dict);
				result.AccessToken = token;
			}
			if (callback != null) callback(result);
		}

		public static void LogOut() {
			token = null;
		}

		// Graph API: /me or /{id} (fields id, name, first_name), /{id}/picture (width, height), /me/friends (fields, limit)
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null) {
			IGraphResult result = Graph(query);
			if (callback != null) callback(result);
		}

		static IGraphResult Graph(string query) {
			if (!IsLoggedIn) return new FacebookResult(null, "An access token is required for " + query);
			int q = query.IndexOf('?');
			string[] path = (q < 0 ? query : query.Substring(0, q)).Trim('/').Split('/');
			Dictionary<string, string> args = new Dictionary<string, string>();
			if (q >= 0) {
				foreach (string pair in query.Substring(q + 1).Split('&')) {
					string[] kv = pair.Split('=');
					args[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : string.Empty;
				}
			}
			string fields;
			string[] fieldList = (args.TryGetValue("fields", out fields) ? fields : "id,name").Split(',');
			string id = path[0] == "me" ? token.UserId : path[0];
			Dictionary<string, object> person = Person(id, fieldList);
			if (person == null) return new FacebookResult(null, "Object with ID '" + id + "' does not exist");
			string edge = path.Length > 1 ? path[1] : string.Empty;

			if (edge == string.Empty) return new FacebookResult(person);

			if (edge == "picture") {
				int width = Number(args, "width", 50), height = Number(args, "height", width);
				// The picture is a blank texture of the requested size, not the downloaded profile
				// image that Facebook returns.
				Texture2D texture = new Texture2D(width, height);
				texture.name = id + "_picture";
				FacebookResult picture = new FacebookResult(new Dictionary<string, object> {
					{ "data", new Dictionary<string, object> { { "width", width }, { "height", height } } }
				});
				picture.Texture = texture;
				return picture;
			}

			// Friends come from the profile, only for the signed-in player and without paging
			// cursors, whereas the Graph API returns only friends who also use the app.
			if (edge == "friends" && id == token.UserId) {
				int limit = Number(args, "limit", 25);
				List<object> data = new List<object>();
				foreach (DeviceProfile.Friend f in DeviceProfile.FacebookFriends.Take(limit))
					data.Add(Person(f.Id, fieldList));
				return new FacebookResult(new Dictionary<string, object> {
					{ "data", data },
					{ "summary", new Dictionary<string, object> { { "total_count", DeviceProfile.FacebookFriends.Count } } }
				});
			}
			return new FacebookResult(null, "Unknown path components: /" + edge);
		}

		// the player or one of the profile's friends, with the asked fields
		static Dictionary<string, object> Person(string id, string[] fields) {
			string name = null;
			if (id == DeviceProfile.FacebookId) name = DeviceProfile.FacebookName;
			foreach (DeviceProfile.Friend f in DeviceProfile.FacebookFriends)
				if (f.Id == id) name = f.Name;
			if (name == null) return null;
			Dictionary<string, object> dict = new Dictionary<string, object>();
			foreach (string field in fields) {
				if (field == "id") dict["id"] = id;
				else if (field == "name") dict["name"] = name;
				else if (field == "first_name") dict["first_name"] = id == DeviceProfile.FacebookId ? DeviceProfile.FacebookFirstName : name.Split(' ')[0];
			}
			return dict;
		}

		static int Number(Dictionary<string, string> args, string key, int fallback) {
			string text;
			int n;
			return args.TryGetValue(key, out text) && int.TryParse(text, out n) && n > 0 ? n : fallback;
		}

		// invites: to the given friends, or to every friend the picker offers; completes when there is one to invite
		public static void AppRequest(string message, IEnumerable<string> to = null, int? maxRecipients = null, string title = "", FacebookDelegate<IAppRequestResult> callback = null) {
			callbackCount++;
			Dictionary<string, object> dict = new Dictionary<string, object> { { "callback_id", callbackCount.ToString() } };
			FacebookResult result;
			if (!IsLoggedIn) {
				result = new FacebookResult(dict, "An access token is required to send requests");
			} else {
				List<string> friendIds = DeviceProfile.FacebookFriends.Select(f => f.Id).ToList();
				// No request dialog appears. Without a to list, every profile friend up to
				// maxRecipients is invited at once, where Facebook lets the player choose.
				List<string> ids = (to == null ? friendIds : to.Where(friendIds.Contains)).Distinct().Take(maxRecipients ?? int.MaxValue).ToList();
				if (ids.Count == 0) {
					result = new FacebookResult(dict, null, true);
				} else {
					string requestId = token.UserId + "_" + callbackCount;
					dict["request"] = requestId;
					dict["to"] = ids;
					dict["didComplete"] = true;
					result = new FacebookResult(dict);
					result.RequestID = requestId;
					result.To = ids;
				}
			}
			if (callback != null) callback(result);
		}
	}
}
