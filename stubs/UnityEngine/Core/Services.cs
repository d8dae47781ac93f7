// Stand-in for the Unity engine (UnityEngine): Time, Random, PlayerPrefs, Resources, Application, Debug, WWW and the script attributes; a stand-in, not the engine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
	public static class Time {
		const float FrameStep = 1f / 30f;
		internal static double now;
		public static float timeScale = 1f;
		public static float deltaTime { get; private set; }
		public static float time => (float)now;
		public static int frameCount { get; private set; }

		internal static void Step() {
			frameCount++;
			// A fixed step of one thirtieth of a second times timeScale, where Unity measures real
			// frame time; at timeScale 2 each frame advances time by 1/15 s.
			deltaTime = FrameStep * timeScale;
			now += (double)FrameStep * timeScale;
		}

		internal static void Reset() {
			now = 0;
			deltaTime = 0;
			frameCount = 0;
			timeScale = 1f;
		}
	}

	public static class Random {
		static System.Random rng = new System.Random(Environment.TickCount);
		public static void InitState(int seed) { rng = new System.Random(seed); }
		public static float value => (float)(rng.Next() / (double)(int.MaxValue - 1));
		public static int Range(int min, int max) => min >= max ? min : rng.Next(min, max);
		public static float Range(float min, float max) => min + value * (max - min);
	}

	public static class PlayerPrefs {
		static Dictionary<string, object> data;

		/// <summary>
		/// Preferences live in a tab-separated text file under the persistent data path, one line
		/// per key holding its type, key and value, rather than in the platform storage Unity uses.
		/// </summary>
		static string FilePath => Path.Combine(Engine.PersistentDataPath, "playerprefs.txt");

		static Dictionary<string, object> Data {
			get {
				if (data != null) return data;
				data = new Dictionary<string, object>();
				if (!File.Exists(FilePath)) return data;
				foreach (string line in File.ReadAllLines(FilePath)) {
					string[] f = line.Split('\t');
					if (f.Length != 3) continue;
					string key = Unescape(f[1]), v = Unescape(f[2]);
					if (f[0] == "i") data[key] = int.Parse(v, CultureInfo.InvariantCulture);
					else if (f[0] == "f") data[key] = float.Parse(v, CultureInfo.InvariantCulture);
					else data[key] = v;
				}
				return data;
			}
		}

		internal static void Reset() { data = null; }

		public static void SetInt(string key, int value) { Data[key] = value; }
		public static void SetFloat(string key, float value) { Data[key] = value; }
		public static void SetString(string key, string value) { Data[key] = value ?? ""; }
		public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => Data.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static bool HasKey(string key) => Data.ContainsKey(key);
		public static void DeleteKey(string key) { Data.Remove(key); }
		public static void DeleteAll() { Data.Clear(); }

		public static void Save() {
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> p in Data) {
				string type = p.Value is int ? "i" : p.Value is float ? "f" : "s";
				string v = p.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(p.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(p.Key)).Append('\t').Append(Escape(v)).Append('\n');
			}
			Directory.CreateDirectory(Engine.PersistentDataPath);
			File.WriteAllText(FilePath, sb.ToString());
		}

		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

		static string Unescape(string s) {
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length) {
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				} else sb.Append(c);
			}
			return sb.ToString();
		}
	}

	public static class Resources {
		public static Object Load(string path) => Engine.resources.TryGetValue(path, out Object o) ? o : null;
		public static Object Load(string path, Type systemTypeInstance) {
			Object o = Load(path);
			return o != null && systemTypeInstance.IsInstanceOfType(o) ? o : null;
		}
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		/// <summary>
		/// Does nothing here, whereas Unity unloads the asset from memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) {}
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1 };
		public static Object[] FindObjectsOfTypeAll(Type type) {
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.AllGameObjects()) {
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.comps) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			foreach (Object o in Engine.resources.Values) if (o && type.IsInstanceOfType(o) && !found.Contains(o)) found.Add(o);
			return found.ToArray();
		}
	}

	public class AsyncOperation : YieldInstruction {
		internal string scene;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation = true;
	}

	public static class Application {
		/// <summary>
		/// Fixed at false, even though the same call in Unity's editor gives true.
		/// </summary>
		public static bool isEditor => false;
		public static string persistentDataPath {
			get {
				Directory.CreateDirectory(Engine.PersistentDataPath);
				return Engine.PersistentDataPath;
			}
		}
		public static void LoadLevel(string name) => Engine.LoadScene(name);
		public static AsyncOperation LoadLevelAsync(string name) {
			AsyncOperation op = new AsyncOperation { scene = name };
			Engine.sceneLoads.Add(op);
			return op;
		}
		/// <summary>
		/// Only prints the address instead of opening it in a browser as Unity does.
		/// </summary>
		public static void OpenURL(string url) => Engine.Print("Open URL: " + url);
		public static void Quit() => Engine.Quit();
	}

	public static class Debug {
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
		public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
	}

	// A real HTTP request; it completes at the start of the next frame, so runs repeat.
	public sealed class WWW : IDisposable {
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		static readonly List<WWW> pending = new List<WWW>();
		readonly Task task;
		byte[] body;
		string failure;

		readonly string url;
		public bool isDone { get; private set; }
		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		public string text => bytes == null ? "" : Encoding.UTF8.GetString(bytes);

		public WWW(string url) : this(url, null, null) {}
		public WWW(string url, byte[] postData) : this(url, postData, null) {}
		public WWW(string url, byte[] postData, Dictionary<string, string> headers) {
			this.url = url;
			task = Send(postData, headers);
			pending.Add(this);
		}

		async Task Send(byte[] postData, Dictionary<string, string> headers) {
			try {
				HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null) req.Content = new ByteArrayContent(postData);
				if (headers != null)
					foreach (KeyValuePair<string, string> h in headers) {
						if (h.Key.Equals("Content-Length", StringComparison.OrdinalIgnoreCase)) continue;
						if (req.Content != null && h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase)) {
							req.Content.Headers.Remove(h.Key);
							req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						} else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
				using (HttpResponseMessage res = await client.SendAsync(req).ConfigureAwait(false)) {
					body = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!res.IsSuccessStatusCode) failure = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			} catch (Exception e) {
				failure = e.Message;
			}
		}

		void Finish() {
			// Blocks the caller until the request ends or 11 seconds pass, while Unity's WWW
			// completes in the background without blocking.
			if (!task.Wait(TimeSpan.FromSeconds(11))) failure = "Request timeout";
			bytes = body;
			error = failure;
			isDone = true;
		}

		internal static void FinishPending() {
			foreach (WWW w in pending.ToArray()) w.Finish();
			pending.Clear();
		}

		internal static void Reset() { pending.Clear(); }

		public void Dispose() { pending.Remove(this); }
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute {
		public readonly string header;
		public HeaderAttribute(string header) { this.header = header; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class RangeAttribute : Attribute {
		public readonly float min, max;
		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class TooltipAttribute : Attribute {
		public readonly string tooltip;
		public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
	}

	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public class ContextMenu : Attribute {
		public readonly string menuItem;
		public ContextMenu(string itemName) { menuItem = itemName; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute {}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public class RequireComponent : Attribute {
		public readonly Type[] types;
		public RequireComponent(params Type[] types) { this.types = types; }
	}
}
