// Stand-in for the Unity engine (UnityEngine): walks of the live hierarchy shared by the view's parts.
using System.Collections.Generic;

namespace UnityEngine {
	internal static class View {
		// Every live object in draw order: roots in creation order, each followed depth-first by its children in sibling order.
		public static List<GameObject> DrawOrder() {
			List<GameObject> order = new List<GameObject>();
			foreach (GameObject go in Engine.AllGameObjects()) {
				if (go.transform.parent == null) Walk(go.transform, order);
			}
			return order;
		}

		static void Walk(Transform t, List<GameObject> order) {
			order.Add(t.gameObject);
			for (int i = 0; i < t.childCount; i++) Walk(t.GetChild(i), order);
		}

		// Components T on the object and all its descendants, active or not.
		public static List<T> InChildren<T>(Transform root) where T : Component {
			List<GameObject> order = new List<GameObject>();
			Walk(root, order);
			List<T> found = new List<T>();
			foreach (GameObject go in order) found.AddRange(go.GetComponents<T>());
			return found;
		}
	}
}
