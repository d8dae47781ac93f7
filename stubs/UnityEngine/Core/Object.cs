// Stand-in for the Unity engine (UnityEngine): Object (null when destroyed, Instantiate, Destroy) and the plain assets; a stand-in, not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

namespace UnityEngine {
	public class Object {
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);
		public override bool Equals(object o) => o is Object ob ? ReferenceEquals(this, ob) : o == null && destroyed;
		public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t) {
			if (IsNull(obj)) return;
			// Outside a frame with no delay the object is destroyed at once, whereas Unity always
			// defers Destroy until after the current update loop.
			if (Engine.InFrame || t > 0) Engine.DestroyLater(obj, t);
			else DestroyImmediate(obj);
		}
		public static void DestroyImmediate(Object obj) {
			if (IsNull(obj)) return;
			if (obj is GameObject go) Engine.DestroyGameObject(go);
			else if (obj is Transform) Debug.LogError("Destroying the Transform of '" + obj.name + "' is not allowed; destroy its GameObject instead.");
			else if (obj is Component c) Engine.DestroyComponent(c);
			else obj.destroyed = true;
		}
		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// Any GameObject is marked here, child or not, while Unity honours only root objects
			// and components on them and warns for the rest.
			if (go != null) go.keep = true;
		}

		public static Object Instantiate(Object original) => Clone(original, null, false, false, default(Vector3), default(Quaternion));
		public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, false, false, default(Vector3), default(Quaternion));
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Clone(original, parent, instantiateInWorldSpace, false, default(Vector3), default(Quaternion));
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, false, true, position, rotation);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Clone(original, parent, false, true, position, rotation);
		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
		public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object => (T)Instantiate((Object)original, parent, instantiateInWorldSpace);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);

		static Object Clone(Object original, Transform parent, bool worldSpace, bool placed, Vector3 position, Quaternion rotation) {
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null) {
				// Objects that are not part of a hierarchy, such as a ScriptableObject, get a
				// shallow copy here, so arrays and referenced objects are shared with the
				// original, unlike Unity, which copies serialized data into the clone.
				Object copy = (Object)original.MemberwiseClone();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			if (IsNull(parent)) parent = null;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root;
			Engine.building++;
			try {
				root = CopyTree(src, map);
				foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map)) {
					if (!(pair.Key is Component from) || from is Transform) continue;
					if (from is Behaviour b) ((Behaviour)pair.Value).on = b.on;
					CopyFields(from, pair.Value, map);
				}
				root.name = src.name + "(Clone)";
				Transform t = root.transform;
				if (parent != null) {
					t.parentT = parent;
					parent.children.Add(t);
					if (worldSpace) { t.position = src.transform.position; t.rotation = src.transform.rotation; }
				}
				if (placed) { t.position = position; t.rotation = rotation; }
			} finally {
				Engine.building--;
			}
			Engine.Activate(root);
			if (original is GameObject) return root;
			return root.comps[src.comps.IndexOf((Component)original)];
		}

		static GameObject CopyTree(GameObject g, Dictionary<object, object> map) {
			GameObject c = new GameObject(g.name, g.transform is RectTransform);
			c.active = g.active;
			c.layer = g.layer;
			map[g] = c;
			map[g.transform] = c.transform;
			c.transform.CopyLocal(g.transform);
			foreach (Component comp in g.comps) {
				if (comp is Transform) continue;
				Component k = (Component)New(comp.GetType(), out bool bare);
				k.go = c;
				c.comps.Add(k);
				map[comp] = k;
			}
			foreach (Transform ch in g.transform.children) {
				GameObject cc = CopyTree(ch.gameObject, map);
				cc.transform.parentT = c.transform;
				c.transform.children.Add(cc.transform);
			}
			return c;
		}

		static object New(Type t, out bool bare) {
			bare = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null;
			return bare ? RuntimeHelpers.GetUninitializedObject(t) : Activator.CreateInstance(t, true);
		}

		static readonly object Keep = new object();

		// Copies every instance field declared below the engine's own base classes.
		static void CopyFields(object from, object to, Dictionary<object, object> map) {
			for (Type t = from.GetType(); t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
				&& t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType) {
				// Every instance field is taken here, private and unserialized ones included,
				// whereas Unity's Instantiate copies only serialized fields and leaves the rest at
				// the values the new object starts with.
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object v = CopyValue(f.GetValue(from), map);
					if (v != Keep) f.SetValue(to, v);
				}
			}
		}

		// The value a copy holds: objects inside the copied hierarchy become their clones, arrays, lists,
		// serializable, event and closure objects are copied, delegates are bound to the clones; anything else keeps the new object's own value.
		static object CopyValue(object v, Dictionary<object, object> map) {
			if (v == null || v is string) return v;
			if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum) return v;
			if (map.TryGetValue(v, out object done)) return done;
			if (v is Delegate d) {
				Delegate r = null;
				foreach (Delegate p in d.GetInvocationList()) {
					object target = p.Target == null ? null : CopyValue(p.Target, map);
					r = Delegate.Combine(r, target == null || target == Keep || target == p.Target ? p : Delegate.CreateDelegate(d.GetType(), target, p.Method));
				}
				return r;
			}
			if (v is Array a && a.Rank == 1) {
				Array b = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = b;
				for (int i = 0; i < a.Length; i++) b.SetValue(Elem(a.GetValue(i), map), i);
				return b;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList b = (IList)Activator.CreateInstance(t);
				map[v] = b;
				foreach (object e in (IList)v) b.Add(Elem(e, map));
				return b;
			}
			string ns = t.Namespace ?? "";
			if (ns == "UnityEngine" || ns.StartsWith("System")) return t.IsValueType ? v : Keep;
			if (t.IsValueType) {
				object s = RuntimeHelpers.GetObjectValue(v);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
					object fv = CopyValue(f.GetValue(v), map);
					if (fv != Keep) f.SetValue(s, fv);
				}
				return s;
			}
			bool events = false;
			for (Type b = t; b != null; b = b.BaseType) if (b.Namespace == "UnityEngine.Events") events = true;
			if (!events && !t.IsDefined(typeof(SerializableAttribute), false) && !t.Name.Contains("DisplayClass")) return Keep;
			object copy = New(t, out bool bare);
			map[v] = copy;
			for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
				foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object fv = CopyValue(f.GetValue(v), map);
					if (fv != Keep) f.SetValue(copy, fv);
					else if (bare) f.SetValue(copy, f.GetValue(v));
				}
			return copy;
		}

		static object Elem(object e, Dictionary<object, object> map) {
			object c = CopyValue(e, map);
			return c == Keep ? e : c;
		}
	}

	public class ScriptableObject : Object {
		public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
	}

	public class TextAsset : Object {
		public TextAsset() : this("") {}
		public TextAsset(string text) { this.text = text; }
		public string text { get; set; }
		public byte[] bytes => Encoding.UTF8.GetBytes(text ?? "");
	}

	public class Texture : Object {
		public int width, height;
	}

	public class Texture2D : Texture {
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object {
		public Rect rect;
		public Sprite() {}
		public Sprite(string name) { this.name = name; }
	}

	public class AudioClip : Object {
		public AudioClip() {}
		public AudioClip(string name) { this.name = name; }
	}

	public class Mesh : Object {}

	public class Material : Object {}
}
