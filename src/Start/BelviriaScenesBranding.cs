/*
 * Builds the first scene in code. A Root object kept across scene loads holds the startup
 * settings, the root controller, an overlay of covers with the dialog controller, both spawn
 * pools, the sound resource with its board templates, and one object per service. The XML asset
 * and its bonus timer sit on a separate object and get the character and level data files. The
 * last steps add the splash camera and the branding script, which is given the main menu as its
 * next scene and two logo templates from the inactive prefab holder.
 */
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;

public static partial class BelviriaScenes
{
	// the board's tiles, tile objects, effects and tile packs (built with the game screen)
	static partial void BuildBoardPrefabs(BelviriaResource resource);
	
	// the splash screen, and the objects that live on through every scene
	static void BuildBranding()
	{
		Transform root = Node("Root", null).transform;
		// DontDestroyOnLoad keeps the root and everything parented to it alive when the next scene
		// loads, so the services, pools and overlay carry over.
		Object.DontDestroyOnLoad(root.gameObject);
		
		BelviriaPreInit preInit = Make<BelviriaPreInit>("PreInit", root);
		preInit.gameVersion = 1.0f;
		preInit.gameVersionCode = "1.0.0";
		
		BelviriaRootController rootController = Make<BelviriaRootController>("RootController", root);
		rootController.transitionDelay = 0.2f;
		
		// covers and dialogs, drawn over every screen
		Transform overlay = Panel("Overlay", root);
		// Each cover image starts inactive, so nothing blocks the screen until a script shows it.
		Make<BelviriaSceneCover>("SceneCover", overlay).cover = Picture("Cover", overlay, "cover", false);
		Make<BelviriaTransition>("Transition", overlay).cover = Picture("TransitionCover", overlay, "cover", false);
		Make<BelviriaSPTransition>("SPTransition", overlay).cover = Picture("SPTransitionCover", overlay, "cover", false);
		BelviriaDialogController dialogs = Make<BelviriaDialogController>("DialogController", overlay);
		dialogs.dialogContainer = Panel("Dialogs", overlay);
		// The dialog template sits under the inactive prefab holder, so the template itself never
		// runs and only its clones are live.
		dialogs.dialogPrefab = BuildDialogPrefab();
		
		// game data and the player's save
		BelviriaCoinBonusTimer bonusTimer = Make<BelviriaCoinBonusTimer>("XmlAsset", null);
		BelviriaXmlAsset xmlAsset = bonusTimer.gameObject.AddComponent<BelviriaXmlAsset>();
		xmlAsset.gameCharacterXML = BelviriaStart.DataFile("characters.xml");
		xmlAsset.gameLevelXML = BelviriaStart.DataFile("levels.xml");
		xmlAsset.bonusTimer = bonusTimer;
		
		// pools first: the resource spawns from them when it wakes
		Make<SpawnPool>("UIPool", root).poolName = "UI";
		Make<SpawnPool>("GamePool", root).poolName = "Game";
		
		BelviriaResource resource = Make<BelviriaResource>("Resource", root);
		foreach(string clip in new string[] {"mainMenuBGM", "gameBGM01", "selectSfx", "hoverSfx", "rouletteItemSfx", "getItemSFX", "tileBreakSFX", "fanfareSFX", "fanfareSFX2", "fallSfx", "bounceSfx", "getCoinSfx", "teleportSfx", "getSingleCoinSfx"})
			typeof(BelviriaResource).GetField(clip).SetValue(resource, new AudioClip(clip));
		resource.bgmSource = Make<AudioSource>("BGM", resource.transform);
		resource.gameBgmSource = Make<AudioSource>("GameBGM", resource.transform);
		resource.sfxSource = Make<AudioSource>("SFX", resource.transform);
		resource.voiceFxSource = Make<AudioSource>("VoiceFX", resource.transform);
		resource.ambienceSource = Make<AudioSource>("Ambience", resource.transform);
		// Adds the tile templates, the item and coin objects, the effects and the per-character
		// tile packs to the resource after its audio fields are set.
		BuildBoardPrefabs(resource);
		
		// services
		Transform services = Node("Services", root).transform;
		Make<BelviriaServiceCenter>("ServiceCenter", services);
		Make<BelviriaServiceAnalytics>("ServiceAnalytics", services);
		Make<BelviriaServiceVideoAds>("ServiceVideoAds", services);
		Make<BelviriaServiceBilling>("ServiceBilling", services);
		Make<BelviriaServiceFB>("ServiceFB", services);
		Make<BelviriaServiceSavedGames>("ServiceSavedGames", services);
		Make<BelviriaServiceQuestsAndEvents>("ServiceQuestsAndEvents", services);
		Make<BelviriaServiceNotification>("ServiceNotification", services);
		Make<BelviriaServiceSocialNetwork>("ServiceSocialNetwork", services);
		BelviriaMysqlConnector connector = Make<BelviriaMysqlConnector>("MysqlConnector", services);
		connector.wwwXML = connector.gameObject.AddComponent<BelviriaWWWXML>();
		// Fixes the connector's test account type to Google Play.
		connector.TEST_TYPE = UserConnectionType.GOOGLE_PLAY;
		Make<BelviriaProceduralNameGenerator>("NameGenerator", services);
		
		// the splash: its logos fade in and out behind the scene cover
		Lens("Main Camera", null, new Vector3(0, 0, -10), 5);
		BelviriaBranding branding = Make<BelviriaBranding>("Branding", null);
		branding.NextScene = MAIN_MENU;
		branding.UseSceneCover = true;
		// Each logo renderer is a child of its own node under the inactive prefab holder, so this
		// array holds templates rather than visible objects.
		branding.brandTextures = new SpriteRenderer[] {
			Figure("Dradatec Logo", Prefab("DradatecLogo").transform, "Dradatec", Vector3.zero),
			Figure("Cute Forager Logo", Prefab("CuteForagerLogo").transform, "Cute Forager", Vector3.zero)
		};
	}
	
	/// <summary>
	/// Builds the dialog template. Each button is named after the dialog handler it calls. The
	/// button text references are read back from the labels that Press created, and are found even
	/// while inactive.
	/// </summary>
	static BelviriaDialog BuildDialogPrefab()
	{
		RectTransform panel = PrefabPanel("Dialog");
		BelviriaDialog dialog = panel.gameObject.AddComponent<BelviriaDialog>();
		dialog.titleText = Label("DialogTitle", panel);
		dialog.messageText = Label("DialogMessage", panel);
		dialog.loadingIcon = Picture("LoadingIcon", panel, "loading").gameObject;
		dialog.leftButton = Press("CallLeftCallback", panel, "Ok", dialog.CallLeftCallback);
		dialog.rightButton = Press("CallRightCallback", panel, "Cancel", dialog.CallRightCallback);
		dialog.leftButtonText = dialog.leftButton.GetComponentInChildren<Text>(true);
		dialog.rightButtonText = dialog.rightButton.GetComponentInChildren<Text>(true);
		return dialog;
	}
}
