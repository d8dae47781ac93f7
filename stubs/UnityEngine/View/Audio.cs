// Stand-in for the Unity engine (UnityEngine, UnityEngine.Audio): audio sources and mixers as state only (no sound).
using System.Collections.Generic;

namespace UnityEngine {
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		float vol = 1f;
		bool playing;

		public float volume { get { return vol; } set { vol = Mathf.Clamp01(value); } }
		public bool isPlaying { get { return playing; } }

		/// <summary>
		/// isPlaying stays true until Stop, since no clip ever finishes here, even without loop.
		/// </summary>
		public void Play() { playing = clip != null; }
		public void Stop() { playing = false; }
		public void PlayOneShot(AudioClip oneShot) { }
	}
}

namespace UnityEngine.Audio {
	public class AudioMixer : Object {
		Dictionary<string, float> parameters = new Dictionary<string, float>();

		public bool SetFloat(string name, float value) {
			parameters[name] = value;
			return true;
		}

		public bool GetFloat(string name, out float value) {
			return parameters.TryGetValue(name, out value);
		}
	}
}
