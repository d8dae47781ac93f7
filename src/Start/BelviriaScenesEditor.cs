/*
 * Builds the custom-level screens on the menu canvas: a slot list with its per-slot action
 * buttons, the level editor with size sliders and a tile palette, the empty-cell template and the
 * submit panel. The slot menu and the editor start inactive. The editor, the submit panel and the
 * slot menu are kept in static fields, so WireEditor can later link them to the game manager and
 * to the level and menu cameras.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public static partial class BelviriaScenes
{
	static BelviriaPlatformEditor platformEditor;
	static BelviriaSubmitPanel submitPanel;
	static BelviriaMenuBuildLevel buildLevelMenu;
	
	/// <summary>
	/// This count sizes allBuildList, and the loop names the buttons Slot1 to Slot5.
	/// </summary>
	const int BUILD_SLOTS = 5;
	/// <summary>
	/// A name's index becomes its tileID under the ground type, so Wall is 0, Hole is 3 and Magnet
	/// is 15. Inserting a name shifts every later id.
	/// </summary>
	static readonly string[] tileKinds = {"Wall", "Ground", "Solid", "Hole", "Arrow Left", "Arrow Up", "Arrow Right", "Arrow Down", "Portal", "Bridge Vertical", "Bridge Horizontal", "Solid Arrow Left", "Solid Arrow Up", "Solid Arrow Right", "Solid Arrow Down", "Magnet"};
	/// <summary>
	/// Object ids start at 1, so Item is 1 and Confused Character is 4, matched by the 1-based loop
	/// in BuildEditor.
	/// </summary>
	static readonly string[] objectKinds = {"Item", "Coin", "Character", "Confused Character"};
	
	// the player's level slots, the level editor with its palette, and the submit panel
	static partial void BuildEditor()
	{
		// The slot menu is built before the editor, and WireEditor later gives it its
		// platformEditor link.
		BuildLevelMenu();
		
		// the editor: starts inactive, opened from a slot
		BelviriaPlatformEditor editor = Panel<BelviriaPlatformEditor>("PlatformEditor", menuCanvas, false);
		platformEditor = editor;
		editor.topPanel = Panel("EditorTop", editor.transform);
		editor.backBtn = Press("Deactivate", editor.topPanel, "Back", editor.Deactivate);
		// Row and column counts start at 4 in the labels and fields, inside the 3 to 10
		// whole-number range that SizeSlider sets.
		editor.totalRowSlider = SizeSlider("Rows", editor.topPanel, editor.OnSliderRowChange);
		editor.rowTextLabel = Label("RowCount", editor.topPanel, "4");
		editor.totalColumnSlider = SizeSlider("Columns", editor.topPanel, editor.OnSliderColChange);
		editor.colTextLabel = Label("ColumnCount", editor.topPanel, "4");
		editor.curTotalRow = 4;
		editor.curTotalColumn = 4;
		
		editor.bottomPanel = Panel("EditorBottom", editor.transform);
		editor.bottomScrollRect = Panel<ScrollRect>("Palette", editor.bottomPanel);
		for(int i = 0; i < tileKinds.Length; i++)
			PaletteItem(editor, "Tile" + i, BelviriaPlatformMgr.TILE_TYPE_GROUND, i, tileKinds[i]);
		for(int i = 1; i <= objectKinds.Length; i++)
			PaletteItem(editor, "Object" + i, BelviriaPlatformMgr.TILE_TYPE_OBJECT, i, objectKinds[i - 1]);
		editor.playBtn = Press("OnPlayTriggered", editor.bottomPanel, "Play", editor.OnPlayTriggered);
		// Stop starts hidden, while Play and Restart show from the start.
		editor.stopBtn = Press("OnStopTriggered", editor.bottomPanel, "Stop", editor.OnStopTriggered, false);
		editor.restartBtn = Press("OnRestartTriggered", editor.bottomPanel, "Restart", editor.OnRestartTriggered);
		
		// the empty cells of a new board (no collider: taps land on the tiles spawned over them)
		BelviriaPlatformTile cell = Prefab("PlaceholderTile").AddComponent<BelviriaPlatformTile>();
		cell.center = Node("center", cell.transform).transform;
		// The center child sits 1.16 units up, the same offset the real tile templates use for
		// their center and collider, so placeholders line up with the tiles spawned over them.
		cell.center.localPosition = new Vector3(0, 1.16f, 0);
		cell.sprite = cell.center.gameObject.AddComponent<SpriteRenderer>();
		editor.placeholderTile = cell.transform;
		
		// submit: the cleared level goes to the server under a name
		submitPanel = Make<BelviriaSubmitPanel>("SubmitPanel", editor.transform, false);
		editor.submitPanel = submitPanel;
		submitPanel.rootPanel = Panel("SubmitRoot", submitPanel.transform);
		submitPanel.titleLabel = Label("SubmitTitle", submitPanel.rootPanel, "Submit Level");
		submitPanel.submitInfo = Label("SubmitInfo", submitPanel.rootPanel);
		submitPanel.levelNameInputField = Panel<InputField>("LevelName", submitPanel.rootPanel);
		submitPanel.fbButton = Press("OnFBTriggered", submitPanel.rootPanel, "Facebook", submitPanel.OnFBTriggered);
		submitPanel.googleButton = Press("OnGoogleTriggered", submitPanel.rootPanel, "Google Play", submitPanel.OnGoogleTriggered);
		submitPanel.submitButton = Press("OnSubmitTriggered", submitPanel.rootPanel, "Submit", submitPanel.OnSubmitTriggered);
		submitPanel.submitButtonText = submitPanel.submitButton.GetComponentInChildren<Text>(true);
		Press("OnCancelSubmitTriggered", submitPanel.rootPanel, "Cancel", submitPanel.OnCancelSubmitTriggered);
	}
	
	/// <summary>
	/// Builds the inactive slot menu: a back button, a scrolling list of BUILD_SLOTS slot buttons,
	/// and six action buttons that start hidden. For each action it stores the RectTransform and
	/// GameObject, and for the reward action also the Button.
	/// </summary>
	static void BuildLevelMenu()
	{
		BelviriaMenuBuildLevel menu = Panel<BelviriaMenuBuildLevel>("BuildLevelMenu", menuCanvas, false);
		buildLevelMenu = menu;
		menu.topPanel = Panel("BuildLevelTop", menu.transform);
		Label("BuildLevelTitle", menu.topPanel, "Build Level");
		Press("Deactivate", menu.topPanel, "Back", menu.Deactivate);
		menu.backgroundPanel = Panel("BuildLevelBackground", menu.transform);
		menu.menuScrollRect = Panel<ScrollRect>("BuildLevelSlots", menu.backgroundPanel);
		
		// one slot a level: "Slot1".. select it
		menu.allBuildList = new BelviriaBuildList[BUILD_SLOTS];
		for(int i = 0; i < BUILD_SLOTS; i++)
		{
			// No click handler is given here, because the selection listener is added below once
			// the slot component exists. The label starts as "[EMPTY]".
			Button button = Press("Slot" + (i + 1), menu.menuScrollRect.transform, "[EMPTY]", null);
			BelviriaBuildList slot = button.gameObject.AddComponent<BelviriaBuildList>();
			slot.buildLevel = menu;
			slot.mainBtn = button;
			slot.levelName = button.GetComponentInChildren<Text>(true);
			slot.listNumber = Label("SlotNumber", button.transform);
			slot.likeImg = Picture("LikeIcon", button.transform, "heart", false);
			slot.likeLabel = Label("Likes", slot.likeImg.transform);
			// The bouncy badge goes on the label and is hidden at once, so it appears only when
			// Activate shows it.
			slot.rewardNotif = Label("RewardNotif", button.transform, "Reward!").gameObject.AddComponent<BelviriaBouncyNotif>();
			slot.rewardNotif.gameObject.SetActive(false);
			// The lambda captures this iteration's slot, which is declared inside the loop body,
			// so each button selects its own slot and not the last one.
			button.onClick.AddListener(() => menu.OnSelectLevelList(slot));
			menu.allBuildList[i] = slot;
		}
		
		// the selected slot's actions
		RectTransform bottom = Panel("BuildLevelButtons", menu.backgroundPanel);
		menu.playBtnTF = SlotAction("OnPlayLevel", bottom, "Play", menu.OnPlayLevel);
		menu.challengeBtnTF = SlotAction("OnChallengeLevel", bottom, "Challenge", menu.OnChallengeLevel);
		menu.createBtnTF = SlotAction("OnCreateLevel", bottom, "Create", menu.OnCreateLevel);
		menu.editBtnTF = SlotAction("OnEditLevel", bottom, "Edit", menu.OnEditLevel);
		menu.rewardBtnTF = SlotAction("OnCollectReward", bottom, "Reward", menu.OnCollectReward);
		menu.deleteBtnTF = SlotAction("OnDeleteLevel", bottom, "Delete", menu.OnDeleteLevel);
		menu.playBtnGO = menu.playBtnTF.gameObject;
		menu.challengeBtnGO = menu.challengeBtnTF.gameObject;
		menu.createBtnGO = menu.createBtnTF.gameObject;
		menu.editBtnGO = menu.editBtnTF.gameObject;
		menu.rewardBtnGO = menu.rewardBtnTF.gameObject;
		menu.deleteBtnGO = menu.deleteBtnTF.gameObject;
		menu.rewardBtn = menu.rewardBtnGO.GetComponent<Button>();
	}
	
	// a slot action button: hidden until a slot is selected
	static RectTransform SlotAction(string handler, Transform parent, string label, UnityAction onClick)
	{
		return RectOf(Press(handler, parent, label, onClick, false));
	}
	
	/// <summary>
	/// Board sides are whole numbers from 3 to 10, and the editor's handler receives the new value
	/// as a float.
	/// </summary>
	static Slider SizeSlider(string name, Transform parent, UnityAction<float> onChange)
	{
		Slider slider = Panel<Slider>(name, parent);
		slider.minValue = 3;
		slider.maxValue = 10;
		slider.wholeNumbers = true;
		slider.onValueChanged.AddListener(onChange);
		return slider;
	}
	
	// a palette button: picks the tile or object that taps on cells place
	static void PaletteItem(BelviriaPlatformEditor editor, string name, int tileType, int tileID, string kind)
	{
		Button button = Press(name, editor.bottomScrollRect.transform, kind, null);
		BelviriaLevelItem item = button.gameObject.AddComponent<BelviriaLevelItem>();
		item.tileType = tileType;
		item.tileID = tileID;
		item.selectedBG = Picture("Selected", button.transform, "selected", false);
		Label("SelectedItem", item.selectedBG.transform, name);
		// The lambda captures this call's item, so each button reports its own palette entry.
		button.onClick.AddListener(() => editor.OnItemClick(item));
	}
	
	/// <summary>
	/// Makes links that need the game screen: the editor gets the game manager and the level
	/// camera, the menu camera becomes its default game camera, and the slot menu gets the editor.
	/// </summary>
	static partial void WireEditor()
	{
		platformEditor.gameMgr = gameManager;
		platformEditor.levelCamera = levelCamera;
		platformEditor.defaultGameCamera = menuCamera;
		buildLevelMenu.platformEditor = platformEditor;
	}
}
