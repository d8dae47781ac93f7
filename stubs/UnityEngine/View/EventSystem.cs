// Stand-in for the Unity engine (UnityEngine.EventSystems): the event system knows whether the pointer is on UI.
namespace UnityEngine.EventSystems {
	public class UIBehaviour : MonoBehaviour {
	}

	public class EventSystem : UIBehaviour {
		public static EventSystem current;
		// Set by the console player while its pointer presses a UI element.
		internal static bool pointerOverUI;

		static EventSystem() {
			Engine.Resetting += () => { current = null; pointerOverUI = false; };
		}

		void OnEnable() {
			current = this;
		}

		void OnDisable() {
			if (current == this) current = null;
		}

		public bool IsPointerOverGameObject() { return pointerOverUI; }
		public bool IsPointerOverGameObject(int pointerId) { return pointerOverUI; }
	}
}
