// Stand-in for the Unity engine (UnityEngine): the phone's screen, portrait 720x1280 pixels.
namespace UnityEngine {
	public static class Screen {
		public static int width { get { return 720; } }
		public static int height { get { return 1280; } }
	}

	// Immediate-mode debug overlay: a phone build draws nothing the player reads.
	public static class GUILayout {
		public static void Label(string text) {
		}
	}
}
