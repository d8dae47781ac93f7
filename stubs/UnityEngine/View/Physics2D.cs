// Stand-in for the Unity engine (UnityEngine): 2D colliders and ray casts against axis-aligned boxes.
using System.Collections.Generic;

namespace UnityEngine {
	public class Collider2D : Behaviour {
		public Vector2 offset;
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size = Vector2.one;
	}

	public class Rigidbody2D : Component {
		public float angularVelocity;

		public void AddTorque(float torque) { angularVelocity += torque; }
	}

	public struct RaycastHit2D {
		public Collider2D collider;
		public Vector2 point;

		public Transform transform { get { return collider != null ? collider.transform : null; } }

		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics2D {
		// The first live box along the ray (a zero direction tests the point itself).
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity) {
			RaycastHit2D best = new RaycastHit2D();
			float bestT = float.PositiveInfinity;
			Vector2 dir = direction.sqrMagnitude > 0f ? direction.normalized : Vector2.zero;
			foreach (GameObject go in Engine.AllGameObjects()) {
				if (!go.activeInHierarchy) continue;
				// Only box colliders count, and their rotation is ignored, so a rotated box is
				// tested as its unrotated extent; Unity casts against every 2D collider shape as
				// placed.
				foreach (BoxCollider2D box in go.GetComponents<BoxCollider2D>()) {
					if (!box.enabled) continue;
					Vector3 s = box.transform.lossyScale;
					Vector3 p = box.transform.position;
					Vector2 c = new Vector2(p.x + box.offset.x * s.x, p.y + box.offset.y * s.y);
					Vector2 h = new Vector2(Mathf.Abs(box.size.x * s.x) / 2f, Mathf.Abs(box.size.y * s.y) / 2f);
					float tMin = 0f, tMax = distance;
					if (!Slab(origin.x, dir.x, c.x - h.x, c.x + h.x, ref tMin, ref tMax)) continue;
					if (!Slab(origin.y, dir.y, c.y - h.y, c.y + h.y, ref tMin, ref tMax)) continue;
					if (tMin < bestT) {
						bestT = tMin;
						best.collider = box;
						best.point = origin + dir * tMin;
					}
				}
			}
			return best;
		}

		static bool Slab(float o, float d, float lo, float hi, ref float tMin, ref float tMax) {
			if (d == 0f) return o >= lo && o <= hi;
			float t1 = (lo - o) / d, t2 = (hi - o) / d;
			if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
			tMin = Mathf.Max(tMin, t1);
			tMax = Mathf.Min(tMax, t2);
			return tMin <= tMax;
		}
	}
}
