// Stand-in for the Unity engine (UnityEngine): an orthographic 2D camera looking down +z (no drawing).
namespace UnityEngine {
	public class Camera : Behaviour {
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public int cullingMask = -1;

		internal bool Live { get { return enabled && gameObject.activeInHierarchy; } }

		public float aspect { get { return Screen.width / (float)Screen.height; } }

		// The first live camera named "Main Camera" (or "MainCamera"), else the first live camera.
		public static Camera main {
			get {
				Camera first = null;
				foreach (GameObject go in Engine.AllGameObjects()) {
					Camera cam = go.GetComponent<Camera>();
					if (cam == null || !cam.Live) continue;
					if (go.name == "Main Camera" || go.name == "MainCamera") return cam;
					if (first == null) first = cam;
				}
				return first;
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect,
				c.y + (p.y / Screen.height - 0.5f) * 2f * orthographicSize, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3(((p.x - c.x) / (2f * orthographicSize * aspect) + 0.5f) * Screen.width,
				((p.y - c.y) / (2f * orthographicSize) + 0.5f) * Screen.height, p.z - c.z);
		}

		// Whether a world point lies inside this camera's view.
		internal bool Sees(Vector3 p) {
			Vector3 c = transform.position;
			return Mathf.Abs(p.x - c.x) <= orthographicSize * aspect && Mathf.Abs(p.y - c.y) <= orthographicSize;
		}
	}
}
