// Stand-in for the Unity engine (UnityEngine): the world, its scenes, its frame loop and the scripts' lifecycle; a stand-in, not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		public static event Action Resetting;
		public static event Action BeforeUpdate;
		public static event Action AfterUpdate;
		public static event Action<string> Output;
		/// <summary>
		/// The data path is a fixed folder under the system temp directory, unlike Unity, where
		/// persistentDataPath depends on the platform and on the company and product names.
		/// </summary>
		public static string PersistentDataPath = Path.Combine(Path.GetTempPath(), "CuteForager");
		public static string CurrentScene { get; private set; }
		public static bool QuitRequested { get; private set; }

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static List<AsyncOperation> sceneLoads = new List<AsyncOperation>();
		internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
		internal static int building;
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static List<KeyValuePair<Object, double>> doomed = new List<KeyValuePair<Object, double>>();
		static string pendingScene;
		static bool inFrame;

		internal static bool InFrame => inFrame;

		public static void Reset() {
			foreach (GameObject go in objects) {
				go.destroyed = true;
				foreach (Component c in go.comps) c.destroyed = true;
			}
			objects.Clear();
			coroutines.Clear();
			invokes.Clear();
			sceneLoads.Clear();
			resources.Clear();
			scenes.Clear();
			doomed.Clear();
			pendingScene = null;
			CurrentScene = null;
			building = 0;
			QuitRequested = false;
			Time.Reset();
			WWW.Reset();
			PlayerPrefs.Reset();
			Resetting?.Invoke();
		}

		public static void RegisterScene(string name, Action build) => scenes[name] = build;
		public static void RegisterResource(string path, Object asset) => resources[path] = asset;
		public static List<GameObject> AllGameObjects() => objects.FindAll(g => !g.destroyed);
		public static void Print(string line) => Output?.Invoke(line);

		public static void LoadScene(string name) {
			if (inFrame) pendingScene = name;
			else Load(name);
		}

		static void Load(string name) {
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parentT == null && !go.keep) DestroyGameObject(go);
			CurrentScene = name;
			if (!scenes.TryGetValue(name, out Action build)) {
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
				return;
			}
			building++;
			try {
				build();
			} catch (Exception e) {
				Debug.LogException(e);
			} finally {
				building--;
			}
			if (building == 0) foreach (GameObject go in objects.ToArray()) RefreshObject(go);
		}

		public static void Frame() {
			if (inFrame) return;
			inFrame = true;
			try {
				WWW.FinishPending();
				Time.Step();
				Raise(BeforeUpdate);
				foreach (MonoBehaviour mb in Scripts())
					if (mb.live && !mb.started && !mb.destroyed) {
						mb.started = true;
						object r = Call(mb, "Start");
						if (r is IEnumerator e && Alive(mb)) mb.StartCoroutine(e);
					}
				// FixedUpdate runs exactly once per Frame here, unlike Unity, which calls it zero
				// or more times per rendered frame depending on the fixed timestep.
				Run("FixedUpdate");
				Run("Update");
				RunCoroutines();
				RunInvokes();
				Raise(AfterUpdate);
				Run("LateUpdate");
				FlushDestroys();
				foreach (AsyncOperation op in sceneLoads.ToArray()) {
					// An operation held back by allowSceneActivation reports 0.9 progress
					// immediately, and an allowed one loads and completes within this same Frame,
					// whereas Unity loads asynchronously and raises progress over several frames.
					if (!op.allowSceneActivation) { op.progress = 0.9f; continue; }
					sceneLoads.Remove(op);
					Load(op.scene);
					op.progress = 1;
					op.isDone = true;
				}
				if (pendingScene != null) {
					string s = pendingScene;
					pendingScene = null;
					Load(s);
				}
				FlushDestroys();
			} finally {
				inFrame = false;
			}
		}

		public static void Quit() {
			if (QuitRequested) return;
			foreach (MonoBehaviour mb in Scripts()) if (mb.awoken && Alive(mb)) Call(mb, "OnApplicationQuit");
			PlayerPrefs.Save();
			Print("Quit");
			QuitRequested = true;
		}

		public static void Pause(bool paused) {
			foreach (MonoBehaviour mb in Scripts()) if (mb.awoken && Alive(mb)) Call(mb, "OnApplicationPause", paused);
		}

		static void Raise(Action a) {
			try {
				a?.Invoke();
			} catch (Exception e) {
				Debug.LogException(e);
			}
		}

		static List<MonoBehaviour> Scripts() {
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
				foreach (Component c in go.comps) if (c is MonoBehaviour mb) list.Add(mb);
			return list;
		}

		static void Run(string message) {
			foreach (MonoBehaviour mb in Scripts()) if (mb.live && mb.started && !mb.destroyed) Call(mb, message);
		}

		internal static bool Alive(MonoBehaviour mb) => !mb.destroyed && mb.go != null && mb.go.activeInHierarchy;

		// Awake, OnEnable and OnDisable follow the object's place in the hierarchy and the script's enabled flag.
		internal static void Activate(GameObject go) {
			if (building > 0 || go.destroyed) return;
			RefreshObject(go);
			foreach (Transform ch in go.transform.children.ToArray()) Activate(ch.gameObject);
		}

		static void RefreshObject(GameObject go) {
			if (building > 0 || go.destroyed) return;
			foreach (Component c in go.comps.ToArray()) if (c is MonoBehaviour mb) Refresh(mb);
		}

		internal static void Refresh(MonoBehaviour mb) {
			if (building > 0 || mb.destroyed) return;
			if (!mb.awoken && mb.go.activeInHierarchy) {
				mb.awoken = true;
				Call(mb, "Awake");
			}
			bool on = mb.awoken && !mb.destroyed && mb.on && mb.go.activeInHierarchy;
			if (on && !mb.live) {
				mb.live = true;
				Call(mb, "OnEnable");
			} else if (!on && mb.live) {
				mb.live = false;
				if (!mb.go.activeInHierarchy) mb.StopAllCoroutines();
				Call(mb, "OnDisable");
			}
		}

		internal static void DestroyLater(Object obj, float t) => doomed.Add(new KeyValuePair<Object, double>(obj, Time.now + t));

		static void FlushDestroys() {
			for (int round = 0; round < 100; round++) {
				List<KeyValuePair<Object, double>> due = doomed.FindAll(p => p.Value <= Time.now + 1e-6);
				if (due.Count == 0) return;
				doomed.RemoveAll(p => p.Value <= Time.now + 1e-6);
				foreach (KeyValuePair<Object, double> p in due) Object.DestroyImmediate(p.Key);
			}
		}

		internal static void DestroyGameObject(GameObject go) {
			List<GameObject> all = go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList();
			foreach (GameObject g in all)
				foreach (Component c in g.comps.ToArray())
					if (c is MonoBehaviour mb && mb.live) {
						mb.live = false;
						Call(mb, "OnDisable");
					}
			foreach (GameObject g in all)
				foreach (Component c in g.comps.ToArray())
					if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
			Transform p = go.transform.parentT;
			if (p != null) p.children.Remove(go.transform);
			go.transform.parentT = null;
			foreach (GameObject g in all) {
				g.destroyed = true;
				foreach (Component c in g.comps) c.destroyed = true;
			}
			objects.RemoveAll(g => g.destroyed);
		}

		internal static void DestroyComponent(Component c) {
			if (c is MonoBehaviour mb) {
				if (mb.live) {
					mb.live = false;
					Call(mb, "OnDisable");
				}
				if (mb.awoken) Call(mb, "OnDestroy");
			}
			c.go.comps.Remove(c);
			c.destroyed = true;
		}

		static void RunCoroutines() {
			foreach (Coroutine c in coroutines.ToArray()) {
				if (c.done) continue;
				if (!Alive(c.owner)) c.done = true;
				else if (c.Ready()) c.Step();
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal sealed class Invocation {
			internal MonoBehaviour owner;
			internal string method;
			internal double due;
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time) {
			invokes.Add(new Invocation { owner = owner, method = method, due = Time.now + time });
		}

		static void RunInvokes() {
			foreach (Invocation inv in invokes.OrderBy(i => i.due).ToArray()) {
				if (!invokes.Contains(inv) || inv.due > Time.now + 1e-6) continue;
				invokes.Remove(inv);
				if (!inv.owner.destroyed && !CallByName(inv.owner, inv.method, null)) Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
			}
		}

		// Script messages are found by name on the script's own class and its bases, public or not.
		static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		static MethodInfo Find(Type type, string name, int args) {
			if (methods.TryGetValue((type, name, args), out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == args && !m.ContainsGenericParameters) { found = m; break; }
			methods[(type, name, args)] = found;
			return found;
		}

		static object Call(MonoBehaviour mb, string name, params object[] args) {
			MethodInfo m = Find(mb.GetType(), name, args.Length);
			return m == null ? null : Invoke(mb, m, args);
		}

		static object Invoke(MonoBehaviour mb, MethodInfo m, object[] args) {
			try {
				return m.Invoke(mb, args);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException ?? e);
			} catch (ArgumentException e) {
				Debug.LogException(e);
			}
			return null;
		}

		internal static object CallResult(MonoBehaviour mb, string name, object value, out bool found) {
			MethodInfo m = Find(mb.GetType(), name, 1);
			if (m != null && (value != null || m.GetParameters()[0].ParameterType.IsClass)) {
				found = true;
				return Invoke(mb, m, new object[] { value });
			}
			m = Find(mb.GetType(), name, 0);
			found = m != null;
			return m == null ? null : Invoke(mb, m, new object[0]);
		}

		internal static bool CallByName(MonoBehaviour mb, string name, object value) {
			CallResult(mb, name, value, out bool found);
			return found;
		}
	}
}
