using UnityEngine;
using UnityEngine.EventSystems;

public static partial class BelviriaScenes
{
	// each part builds its objects first, then points them at the other parts' objects
	static partial void BuildMenus();
	static partial void BuildShopMenus();
	static partial void BuildGame();
	static partial void BuildEditor();
	static partial void WireMenus();
	static partial void WireShopMenus();
	static partial void WireGame();
	static partial void WireEditor();
	
	// the main menu, every menu and dialog, the game screen and the level editor
	static void BuildMainMenu()
	{
		Make<EventSystem>("EventSystem", null);
		BuildMenus();
		BuildShopMenus();
		BuildGame();
		BuildEditor();
		WireMenus();
		WireShopMenus();
		WireGame();
		WireEditor();
	}
}
