// Stand-in for the Unity engine (UnityEngine): touch, mouse and key input, fed by the console player.
using System.Collections.Generic;

namespace UnityEngine {
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { None = 0, Escape = 27 }

	public struct Touch {
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input {
		internal static List<Touch> touchList = new List<Touch>();
		internal static bool[] mouseDown = new bool[3];
		internal static HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
		static Vector3 mouse;

		static Input() {
			Engine.Resetting += () => { EndFrame(); mouse = Vector3.zero; };
		}

		public static int touchCount { get { return touchList.Count; } }
		public static Touch GetTouch(int index) { return touchList[index]; }
		public static Vector3 mousePosition { get { return mouse; } internal set { mouse = value; } }
		public static bool GetMouseButtonDown(int button) { return button >= 0 && button < mouseDown.Length && mouseDown[button]; }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

		// Input of one frame is over.
		internal static void EndFrame() {
			// Touches are dropped after each frame, while Unity keeps reporting a finger that is
			// still held down.
			touchList.Clear();
			for (int i = 0; i < mouseDown.Length; i++) mouseDown[i] = false;
			keysUp.Clear();
		}
	}
}
