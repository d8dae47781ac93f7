// Stand-in for the Unity engine (UnityEngine): renderers and particle systems as rendering data only.
namespace UnityEngine {
	public class Renderer : Component {
		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		Color tint = Color.white;

		public Color color { get { return tint; } set { tint = value; } }
	}

	public class MeshRenderer : Renderer {
	}

	public class ParticleRenderer : Renderer {
	}

	// Emits for `duration` seconds after Play (again and again when looping); plays when enabled if playOnAwake.
	public class ParticleSystem : MonoBehaviour {
		public float duration = 1f;
		public bool loop;
		public bool playOnAwake = true;
		bool playing;
		float startTime;

		void OnEnable() {
			if (playOnAwake) Play();
		}

		public bool isPlaying { get { return playing && (loop || Time.time - startTime < duration); } }

		public void Play() {
			playing = true;
			startTime = Time.time;
		}

		public void Stop() { playing = false; }

		public bool IsAlive(bool withChildren) {
			if (!withChildren) return isPlaying;
			foreach (ParticleSystem ps in View.InChildren<ParticleSystem>(transform)) {
				if (ps.isPlaying) return true;
			}
			return false;
		}
	}
}
