using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

// the game's scenes, built in code: every object the scripts reference, its serialized fields set before Awake
public static partial class BelviriaScenes
{
	public const string BRANDING = "Branding";
	public const string MAIN_MENU = "MainMenu";
	
	static Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
	static Transform prefabHolder;
	
	public static void Register()
	{
		Engine.RegisterScene(BRANDING, BuildBranding);
		Engine.RegisterScene(MAIN_MENU, BuildMainMenu);
	}
	
	// a blank placeholder sprite named by what it shows (the screen draws its first letter)
	public static Sprite Art(string name)
	{
		Sprite sprite;
		if(!sprites.TryGetValue(name, out sprite))
		{
			sprite = new Sprite(name);
			sprites[name] = sprite;
		}
		return sprite;
	}
	
	public static GameObject Node(string name, Transform parent, bool active = true)
	{
		GameObject go = new GameObject(name);
		if(parent != null)
			go.transform.SetParent(parent, false);
		go.SetActive(active);
		return go;
	}
	
	public static T Make<T>(string name, Transform parent, bool active = true) where T : Component
	{
		return Node(name, parent, active).AddComponent<T>();
	}
	
	// a UI element
	public static RectTransform Panel(string name, Transform parent, bool active = true)
	{
		return Make<RectTransform>(name, parent, active);
	}
	
	public static T Panel<T>(string name, Transform parent, bool active = true) where T : Component
	{
		return Panel(name, parent, active).gameObject.AddComponent<T>();
	}
	
	public static Text Label(string name, Transform parent, string text = "")
	{
		Text label = Panel<Text>(name, parent);
		label.text = text;
		return label;
	}
	
	public static Image Picture(string name, Transform parent, string art, bool active = true)
	{
		Image image = Panel<Image>(name, parent, active);
		image.sprite = Art(art);
		return image;
	}
	
	// a button named after the handler it calls, with a label
	public static Button Press(string name, Transform parent, string label, UnityAction onClick, bool active = true)
	{
		Button button = Panel<Button>(name, parent, active);
		button.image = button.gameObject.AddComponent<Image>();
		button.image.sprite = Art("button");
		Label("Label", button.transform, label);
		if(onClick != null)
			button.onClick.AddListener(onClick);
		return button;
	}
	
	// a world sprite
	public static SpriteRenderer Figure(string name, Transform parent, string art, Vector3 localPosition, int sortingOrder = 0)
	{
		SpriteRenderer renderer = Make<SpriteRenderer>(name, parent);
		renderer.transform.localPosition = localPosition;
		renderer.sprite = Art(art);
		renderer.sortingOrder = sortingOrder;
		return renderer;
	}
	
	public static Camera Lens(string name, Transform parent, Vector3 position, float size, bool active = true)
	{
		Camera camera = Make<Camera>(name, parent, active);
		camera.transform.position = position;
		camera.orthographicSize = size;
		return camera;
	}
	
	// an object kept under the inactive holder: a prefab that never runs; Instantiate gives live clones
	public static GameObject Prefab(string name)
	{
		if(prefabHolder == null)
		{
			prefabHolder = Node("Prefabs", null, false).transform;
			Object.DontDestroyOnLoad(prefabHolder.gameObject);
		}
		return Node(name, prefabHolder);
	}
	
	public static RectTransform PrefabPanel(string name)
	{
		return Prefab(name).AddComponent<RectTransform>();
	}
}
