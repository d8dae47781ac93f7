// Stand-in for the Unity engine (UnityEngine): GameObject, Component, Behaviour, MonoBehaviour, coroutines and Invoke; a stand-in, not the engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object {
		internal List<Component> comps = new List<Component>();
		internal bool active = true, keep;
		Transform tf;
		public int layer;

		public GameObject() : this("New Game Object") {}
		public GameObject(string name) : this(name, false) {}
		public GameObject(string name, params Type[] components) : this(name, false) {
			foreach (Type t in components) AddComponent(t);
		}
		internal GameObject(string name, bool rect) {
			this.name = name;
			tf = rect ? new RectTransform() : new Transform();
			tf.go = this;
			comps.Add(tf);
			Engine.objects.Add(this);
		}

		public Transform transform => tf;
		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => !destroyed && active && (tf.parentT == null || tf.parentT.go.activeInHierarchy);

		public void SetActive(bool value) {
			if (active == value || destroyed) return;
			active = value;
			Engine.Activate(this);
		}

		public T GetComponent<T>() {
			foreach (Component c in comps) if (c is T t) return t;
			return default(T);
		}
		public Component GetComponent(Type type) {
			foreach (Component c in comps) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() {
			List<T> found = new List<T>();
			foreach (Component c in comps) if (c is T t) found.Add(t);
			return found.ToArray();
		}
		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) {
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			List<T> found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}
		static void Collect<T>(GameObject g, bool includeInactive, List<T> found) {
			if (!includeInactive && !g.activeInHierarchy) return;
			foreach (Component c in g.comps) if (c is T t) found.Add(t);
			foreach (Transform ch in g.tf.children) Collect(ch.go, includeInactive, found);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type) {
			if (type == typeof(Transform)) return tf;
			if (type == typeof(RectTransform)) {
				if (!(tf is RectTransform)) ReplaceTransform();
				return tf;
			}
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in req.types) if (GetComponent(t) == null) AddComponent(t);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			comps.Add(c);
			if (c is MonoBehaviour mb) Engine.Refresh(mb);
			return c;
		}

		// As in Unity, a RectTransform takes the place of the Transform: same parent, children and local placement.
		void ReplaceTransform() {
			Transform old = tf;
			RectTransform rt = new RectTransform();
			rt.go = this;
			rt.CopyLocal(old);
			rt.parentT = old.parentT;
			if (rt.parentT != null) rt.parentT.children[rt.parentT.children.IndexOf(old)] = rt;
			rt.children = old.children;
			foreach (Transform ch in rt.children) ch.parentT = rt;
			old.children = new List<Transform>();
			old.parentT = null;
			old.destroyed = true;
			comps[0] = rt;
			tf = rt;
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			bool received = false;
			foreach (Component c in comps.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed) received |= Engine.CallByName(mb, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		/// <summary>
		/// The options argument is ignored: every step uses DontRequireReceiver, so nothing is
		/// logged when no script in the hierarchy receives the message, unlike Unity, which logs an
		/// error under RequireReceiver.
		/// </summary>
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
			foreach (Transform ch in tf.children.ToArray()) ch.go.BroadcastMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
		}
	}

	public class Component : Object {
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }
		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(Type type) => go.GetComponent(type);
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.BroadcastMessage(methodName, value, options);
	}

	public class Behaviour : Component {
		internal bool on = true;
		public bool enabled {
			get { return on; }
			set {
				if (on == value) return;
				on = value;
				if (this is MonoBehaviour mb && go != null) Engine.Refresh(mb);
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started, live;

		public Coroutine StartCoroutine(IEnumerator routine) => Begin(routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value) {
			object r = Engine.CallResult(this, methodName, value, out bool found);
			if (!found) Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
			return r is IEnumerator e ? Begin(e, methodName) : null;
		}
		Coroutine Begin(IEnumerator routine, string method) {
			if (routine == null) throw new NullReferenceException("routine is null");
			if (go == null || !go.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = this, routine = routine, method = method };
			Engine.coroutines.Add(c);
			c.Step();
			return c;
		}
		public void StopCoroutine(IEnumerator routine) {
			foreach (Coroutine c in Engine.coroutines) if (c.owner == this && ReferenceEquals(c.routine, routine)) c.done = true;
		}
		public void StopCoroutine(Coroutine routine) {
			if (routine != null) routine.done = true;
		}
		public void StopCoroutine(string methodName) {
			foreach (Coroutine c in Engine.coroutines) if (c.owner == this && c.method == methodName) c.done = true;
		}
		public void StopAllCoroutines() {
			foreach (Coroutine c in Engine.coroutines) if (c.owner == this) c.done = true;
		}

		public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time);
		public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.owner == this);
		public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
		public bool IsInvoking() => Engine.invokes.Exists(i => i.owner == this);
		public bool IsInvoking(string methodName) => Engine.invokes.Exists(i => i.owner == this && i.method == methodName);
	}

	public class YieldInstruction {}

	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string method;
		internal bool done;
		internal object wait;
		internal double until;
		internal int frame;
		internal Coroutine waiter;

		internal bool Ready() {
			if (frame >= Time.frameCount) return false;
			if (wait is WaitForSeconds) return Time.now + 1e-6 >= until;
			if (wait is Coroutine c) return c.done;
			if (wait is WWW w) return w.isDone;
			if (wait is AsyncOperation op) return op.isDone;
			return true;
		}

		internal void Step() {
			frame = Time.frameCount;
			bool more = false;
			try {
				more = routine.MoveNext();
			} catch (Exception e) {
				Debug.LogException(e);
			}
			if (!more || done) {
				done = true;
				Coroutine w = waiter;
				waiter = null;
				if (w != null && !w.done && w.wait == this && w.Ready() && Engine.Alive(w.owner)) w.Step();
				return;
			}
			wait = routine.Current;
			if (wait is IEnumerator nested) wait = owner.StartCoroutine(nested);
			if (wait is Coroutine c) {
				if (c.done) wait = null;
				else c.waiter = this;
			}
			if (wait is WaitForSeconds s) until = Time.now + s.seconds;
		}
	}
}
