/*
 * builds the main menu screen with its own camera and canvas: the day and night backgrounds, the
 * animated title, the main and side buttons, the bottom bar with its pop-out options, the credits
 * panel, and the daily rewards, Facebook friends and saved games dialogs. BuildMenus fills the
 * static fields below as it goes, and later steps read them, so mainMenu is set before
 * BuildMenuBottom and dailyRewards before the gift button listens to it. Buttons get their own
 * handlers as they are built, but references to objects from other parts wait for WireMenus, which
 * BuildMainMenu calls only after every Build step.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public static partial class BelviriaScenes
{
	/// <summary>
	/// the menu canvas; BuildShopMenus puts its menus under it, so BuildMenus has to run first
	/// </summary>
	static Transform menuCanvas;
	/// <summary>
	/// read by the shop menus' top bars and the store's video button when they are clicked, and
	/// needed by BuildMenuBottom while building
	/// </summary>
	static MainMenu mainMenu;
	static Camera menuCamera;
	static BelviriaMenuBottom menuBottom;
	static BelviriaSubOptions subOptions;
	static BelviriaMenuCredits creditMenu;
	static BelviriaMenuFriend menuFriend;
	/// <summary>
	/// the three dialogs and the sub options are handed to mainMenu in WireMenus
	/// </summary>
	static BelviriaSavedGamesDialog savedGamesDialog;
	static BelviriaGameDailyRewards dailyRewards;
	static BelviriaBackgroundSwitcher backgroundSwitcher;
	
	// the main menu: title, buttons, bottom bar with the sub options, credits and the main menu's dialogs
	static partial void BuildMenus()
	{
		// the menu camera looks at the day or night background, away from the board
		menuCamera = Lens("MenuCamera", null, new Vector3(0, 100, -10), 5);
		// bg1 is the day sky and bg2 the night sky, both at the same spot in front of the menu
		// camera
		backgroundSwitcher = Make<BelviriaBackgroundSwitcher>("Background", null);
		backgroundSwitcher.bg1 = Figure("DayBackground", backgroundSwitcher.transform, "Day sky", new Vector3(0, 100, 10), -10).gameObject;
		backgroundSwitcher.bg2 = Figure("NightBackground", backgroundSwitcher.transform, "Night sky", new Vector3(0, 100, 10), -10).gameObject;
		// the blinking stars are a child of the night sky, so they show and hide with it
		Figure("Stars", backgroundSwitcher.bg2.transform, "Stars", Vector3.zero, -11).gameObject.AddComponent<BelviriaSpriteBlink>();
		// the menu starts on the day sky
		backgroundSwitcher.bg2.SetActive(false);
		
		RectTransform canvas = Panel("MenuCanvas", null);
		menuCanvas = canvas;
		// a portrait reference resolution of 720 by 1280 for the menu canvas
		canvas.gameObject.AddComponent<CanvasScaler>().referenceResolution = new Vector2(720, 1280);
		canvas.gameObject.AddComponent<BelviriaDynamicCanvasScaler>().updateWidthSize = true;
		
		// mainMenu is set here, before BuildMenuBottom, whose buttons bind to its handlers
		mainMenu = Panel<MainMenu>("MainMenu", canvas);
		mainMenu.mainMenuCamera = menuCamera;
		RectTransform main = Panel("MainPanel", mainMenu.transform);
		mainMenu.mainPanel = main;
		
		// the title slides down, the bunny hops and the carrot drops
		RectTransform top = Panel("TopPanel", main);
		mainMenu.topPanelTransform = top;
		mainMenu.floatingIsland = Picture("FloatingIsland", top, "Floating island");
		mainMenu.bunny = Picture("Bunny", top, "Bunny");
		mainMenu.carrot = Picture("Carrot", top, "Carrot");
		mainMenu.cuteText = Picture("CuteText", top, "Cute");
		mainMenu.munchText = Picture("ForagerText", top, "Forager");
		mainMenu.seagull1 = Picture("Seagull1", top, "Seagull");
		mainMenu.seagull2 = Picture("Seagull2", top, "Seagull");
		// a looping particle effect over the title, sorted on the "UI" layer at order 5 so it can
		// draw among the canvas sprites
		GameObject sparkle = Panel("TitleSparkle", top).gameObject;
		sparkle.AddComponent<ParticleSystem>().loop = true;
		sparkle.AddComponent<ParticleRenderer>();
		BelviriaSpriteLayer sparkleLayer = sparkle.AddComponent<BelviriaSpriteLayer>();
		sparkleLayer.spriteType = BelviriaSpriteLayer.SpriteType.ShurickenParticle;
		sparkleLayer.sortingLayer = "UI";
		sparkleLayer.sortingOrder = 5;
		
		// the main buttons slide in one after the other; the last one checks the daily rewards
		mainMenu.buttons = new RectTransform[] {
			MainButton(main, 0, "OnPlayButtonTriggered", "Play", mainMenu.OnPlayButtonTriggered),
			MainButton(main, 1, "OnBuildLevelTriggered", "Build Level", mainMenu.OnBuildLevelTriggered),
			MainButton(main, 2, "OnTimeAttackTriggered", "Play Online", mainMenu.OnTimeAttackTriggered)
		};
		
		Press("OnPlusCoinTriggered", main, "+ Coins", mainMenu.OnPlusCoinTriggered);
		Press("OnWatchAdsTriggered", main, "Watch Video", mainMenu.OnWatchAdsTriggered);
		Press("OnLeaderboardTriggered", main, "Leaderboards", mainMenu.OnLeaderboardTriggered);
		Press("OnAchievementTriggered", main, "Achievements", mainMenu.OnAchievementTriggered);
		// both Google Play sprites are kept on the main menu; the button itself is created with
		// the label only
		mainMenu.googlePlayON = Art("Google Play on");
		mainMenu.googlePlayOFF = Art("Google Play off");
		mainMenu.googlePlayBtn = Press("OnConnectPlayService", main, "Google Play", mainMenu.OnConnectPlayService);
		mainMenu.googleQuestBtn = Press("OnQuestTriggered", main, "Quests", mainMenu.OnQuestTriggered);
		mainMenu.gameSavesBtn = Press("OnSavedGameTriggered", main, "Saved Games", mainMenu.OnSavedGameTriggered);
		// the main menu keeps only the friends button's RectTransform, not the Button
		mainMenu.friendTransform = RectOf(Press("OnFriendButtonTriggered", main, "Friends", mainMenu.OnFriendButtonTriggered));
		Button gift = Press("OnGiftTriggered", main, "Daily Rewards", mainMenu.OnGiftTriggered);
		// the "!" badge sits on the gift button and goes to BuildDailyRewards as the notif that
		// the daily rewards dialog drives
		Image rewardNotif = Picture("DailyRewardNotif", gift.transform, "!", false);
		Press("OnShareBtnTriggered", main, "Share on Facebook", mainMenu.OnShareBtnTriggered);
		Press("OnShareTwitterBtnTriggered", main, "Share on Twitter", mainMenu.OnShareTwitterBtnTriggered);
		Press("OpenFacebookPage", main, "Facebook Page", mainMenu.OpenFacebookPage);
		Press("OnQuit", main, "Exit", mainMenu.OnQuit);
		// the version label is created empty; mainMenu fills it
		mainMenu.versionText = Label("Version", main);
		
		// must come after mainMenu is set: the shop and video buttons of the bar bind to
		// mainMenu's handlers here, and a null mainMenu would fail while building
		BuildMenuBottom(mainMenu.transform);
		
		// credits
		creditMenu = Panel<BelviriaMenuCredits>("Credits", mainMenu.transform, false);
		creditMenu.backgroundPanel = RectOf(Picture("CreditsBackground", creditMenu.transform, "Credits background"));
		creditMenu.topPanel = Panel("CreditsTop", creditMenu.transform);
		Label("CreditsTitle", creditMenu.topPanel, "Credits");
		Press("Deactivate", creditMenu.topPanel, "Back", creditMenu.Deactivate);
		creditMenu.textCG = Panel<CanvasGroup>("CreditsText", creditMenu.transform);
		// the credits text starts fully transparent
		creditMenu.textCG.alpha = 0;
		Label("CreditsLines", creditMenu.textCG.transform, "Cute Forager\nA game by Dradatec\nThank you for playing!");
		
		BuildDailyRewards(mainMenu.transform, rewardNotif.transform);
		// added only after BuildDailyRewards, because dailyRewards is null until then; a click
		// runs mainMenu.OnGiftTriggered first, then opens the dialog
		gift.onClick.AddListener(dailyRewards.Activate);
		BuildFriendMenu(mainMenu.transform);
		
		// saved games on Google Play
		savedGamesDialog = Dialog<BelviriaSavedGamesDialog>("SavedGames", mainMenu.transform, "Saved Games");
		// Dialog hands back the dialog with its rootPanel, so the buttons go under that panel next
		// to the title
		Press("OnSaveGame", savedGamesDialog.rootPanel, "Save", savedGamesDialog.OnSaveGame);
		Press("OnLoadGame", savedGamesDialog.rootPanel, "Load", savedGamesDialog.OnLoadGame);
		Press("Deactivate", savedGamesDialog.rootPanel, "Close", savedGamesDialog.Deactivate);
		
		// wakes the dialogs once so that their singletons and pools are ready
		Make<BelviriaMenuStepActivator>("MenuStepActivator", null).activatedObjects = new GameObject[] { dailyRewards.gameObject, menuFriend.gameObject };
	}
	
	// the bottom bar the menus slide in and out: sub options, shop, and the video for coins (shown by the level menus)
	static void BuildMenuBottom(Transform parent)
	{
		menuBottom = Panel<BelviriaMenuBottom>("MenuBottom", parent);
		subOptions = Panel<BelviriaSubOptions>("Options", menuBottom.transform);
		menuBottom.optionTransform = RectOf(subOptions);
		// the bar keeps the RectTransforms of the options panel, shop button and video button, and
		// also the video Button itself
		menuBottom.shopTransform = RectOf(Press("OnShopTriggered", menuBottom.transform, "Shop", mainMenu.OnShopTriggered));
		menuBottom.watchAdsBtn = Press("OnWatchAdsTriggered", menuBottom.transform, "Watch Video", mainMenu.OnWatchAdsTriggered, false);
		menuBottom.watchAdsTransform = RectOf(menuBottom.watchAdsBtn);
		
		// the sound (remembered, mixer volume -80 or 0), credits and exit buttons pop out of the options button
		subOptions.bg = Picture("OptionsOverlay", subOptions.transform, "options overlay");
		// the overlay image starts as fully transparent black; the same Image serves as both bg
		// and optionsOverlay
		subOptions.bg.color = new Color(0, 0, 0, 0);
		subOptions.optionsOverlay = subOptions.bg;
		subOptions.cg = Panel<CanvasGroup>("SubOptionButtons", subOptions.transform);
		// the hidden sub option buttons start out ignoring clicks
		subOptions.cg.blocksRaycasts = false;
		subOptions.audioMixer = new AudioMixer();
		subOptions.audioMixer.name = "Master";
		// volume 0 unless a "_MusicSetting" is saved and false: no saved key gives 0, a saved
		// false gives -80, a saved true gives 0
		subOptions.audioMixer.SetFloat("Volume", BelviriaSavePref.HasKey("_MusicSetting") && !BelviriaSavePref.LoadBool("_MusicSetting") ? -80 : 0);
		subOptions.soundONSprite = Art("Sound on");
		subOptions.soundOFFSprite = Art("Sound off");
		// built with no handler; the two listeners are added below in a set order
		Button sound = Press("OnSoundTriggered", subOptions.cg.transform, "Sound", null);
		SoundONOFF soundOnOff = sound.gameObject.AddComponent<SoundONOFF>();
		soundOnOff.audioMixer = subOptions.audioMixer;
		soundOnOff.soundONSprite = subOptions.soundONSprite;
		soundOnOff.soundOFFSprite = subOptions.soundOFFSprite;
		soundOnOff.source = sound;
		// SoundONOFF first: the sub options' remembered setting has the last word
		sound.onClick.AddListener(soundOnOff.Triggered);
		sound.onClick.AddListener(subOptions.OnSoundTriggered);
		// a BelviriaButton wrapper over the same sound Button and its label
		subOptions.soundButton = sound.gameObject.AddComponent<BelviriaButton>();
		subOptions.soundButton.coreBtn = sound;
		subOptions.soundButton.text = sound.GetComponentInChildren<Text>(true);
		// the three pop-out buttons in order: sound, credits, exit
		subOptions.allRectTransforms = new RectTransform[] {
			RectOf(sound),
			RectOf(Press("OnCreditTriggered", subOptions.cg.transform, "Credits", mainMenu.OnCreditTriggered)),
			RectOf(Press("OnExitTriggered", subOptions.cg.transform, "Exit", subOptions.OnExitTriggered))
		};
		subOptions.hidePositions = Vector2.zero;
		// three show offsets 110 apart, one per entry of allRectTransforms and in the same order,
		// while every hidden button shares the zero position
		subOptions.showPositions = new Vector2[] { new Vector2(0, 110), new Vector2(0, 220), new Vector2(0, 330) };
		// the options button that ShowMenus hangs on, with the arrow as its child
		subOptions.rootButton = RectOf(Press("ShowMenus", subOptions.transform, "Options", subOptions.ShowMenus));
		subOptions.arrow = RectOf(Picture("Arrow", subOptions.rootButton, "Arrow"));
	}
	
	// seven days of rewards, the notif badge on the main menu, and the offer to double the coins with a video
	static void BuildDailyRewards(Transform parent, Transform notif)
	{
		// the notif transform is the badge on the main menu's gift button
		dailyRewards = Dialog<BelviriaGameDailyRewards>("DailyRewards", parent, "Daily Rewards");
		dailyRewards.dailyRewardNotifTransform = notif;
		dailyRewards.coinSprite = Art("Coin");
		dailyRewards.hintSprite = Art("Hint");
		dailyRewards.bgClaimedSprite = Art("reward claimed");
		dailyRewards.bgEnabledSprite = Art("reward open");
		dailyRewards.bgDisabledSprite = Art("reward locked");
		dailyRewards.textBoxNormalSprite = Art("text box");
		dailyRewards.textBoxHighlightSprite = Art("text box lit");
		dailyRewards.dayDetailedInfoText = Label("DaysAttended", dailyRewards.rootPanel);
		// one item for each of MAX_DAYS days, named from 1: the first pass builds "DailyReward1"
		// with a claim button "Day1"
		dailyRewards.rewardsItem = new BelviriaDailyRewardsItem[BelviriaGameDailyRewards.MAX_DAYS];
		for(int i = 0; i < dailyRewards.rewardsItem.Length; i++)
		{
			BelviriaDailyRewardsItem item = Panel<BelviriaDailyRewardsItem>("DailyReward" + (i + 1), dailyRewards.rootPanel);
			item.bg = item.gameObject.AddComponent<Image>();
			item.dayInfo = Label("DayInfo", item.transform);
			item.icon = Picture("Icon", item.transform, "Coin");
			item.valueInfo = Label("Value", item.transform);
			item.claimedIcon = Picture("ClaimedIcon", item.transform, "claimed", false);
			item.lockTransform = Picture("Lock", item.transform, "lock", false).transform;
			// item is declared inside the loop, so each lambda captures its own day's item, not
			// the last one
			item.claimBtn = Press("Day" + (i + 1), item.transform, "", () => dailyRewards.GetReward(item));
			item.claimText = item.claimBtn.GetComponentInChildren<Text>(true);
			dailyRewards.rewardsItem[i] = item;
		}
		Press("Deactivate", dailyRewards.rootPanel, "Close", dailyRewards.Deactivate);
		
		BelviriaDoubleRewardNotif confirm = Dialog<BelviriaDoubleRewardNotif>("DoubleRewardNotif", parent, "Double Reward");
		Label("DoubleRewardMessage", confirm.rootPanel, "Watch a video to double your coins?");
		Press("DoubleRewardAccepted", confirm.rootPanel, "Watch Video", dailyRewards.DoubleRewardAccepted);
		// turning the video down claims the reward straight away through ExecuteGetReward with 0
		Press("ExecuteGetReward", confirm.rootPanel, "No Thanks", () => dailyRewards.ExecuteGetReward(0));
		// the confirm dialog is a sibling of the rewards dialog under the same parent, reached
		// through dailyRewards
		dailyRewards.dailyRewardConfirmDialog = confirm;
	}
	
	// Facebook: connect, the player's name and picture, the friends (spawned through the "UI" pool), invite, disconnect
	static void BuildFriendMenu(Transform parent)
	{
		menuFriend = Dialog<BelviriaMenuFriend>("Friends", parent, "Facebook Friends");
		// the two colours for the friend rows, ganjilColor a pale blue and genapColor white
		menuFriend.ganjilColor = new Color(0.9f, 0.9f, 1f);
		menuFriend.genapColor = Color.white;
		
		// both the disconnected and the connected panel are built here; the friends dialog decides
		// which one to show
		GameObject disconnected = Panel("Disconnected", menuFriend.rootPanel, false).gameObject;
		Label("ConnectInfo", disconnected.transform, "Connect to Facebook to see your friends");
		Press("ConnectWithFBTriggered", disconnected.transform, "Connect", menuFriend.ConnectWithFBTriggered);
		menuFriend.disconnectedPanel = disconnected;
		
		Transform connected = Panel("Connected", menuFriend.rootPanel, false);
		menuFriend.connectedPanel = connected.gameObject;
		menuFriend.profilePict = Panel<RawImage>("ProfilePicture", connected);
		menuFriend.profileName = Label("ProfileName", connected);
		menuFriend.loadingFriendInfo = Label("LoadingFriends", connected, "Loading friends...");
		menuFriend.friendScrollView = Panel<ScrollRect>("FriendList", connected);
		// friend rows go under this Content panel inside the scroll view
		menuFriend.friendListContainer = Panel("Content", menuFriend.friendScrollView.transform);
		Press("InviteFriendButtonTriggered", connected, "Invite", menuFriend.InviteFriendButtonTriggered);
		Press("DisconnectFromFBTriggered", connected, "Disconnect", menuFriend.DisconnectFromFBTriggered);
		Press("Deactivate", menuFriend.rootPanel, "Close", menuFriend.Deactivate);
		
		RectTransform friendPrefab = PrefabPanel("FBFriendList");
		BelviriaFBFriendList friend = friendPrefab.gameObject.AddComponent<BelviriaFBFriendList>();
		friend.bg = friendPrefab.gameObject.AddComponent<Image>();
		friend.profPict = Panel<RawImage>("FriendPicture", friendPrefab);
		friend.playerName = Label("FriendName", friendPrefab);
		menuFriend.friendListGO = friendPrefab;
	}
	
	// an inactive dialog that pops its root panel up
	static T Dialog<T>(string name, Transform parent, string title) where T : BelviriaCustomDialog
	{
		// the dialog is built with the false flag, its root panel is named after it with "Panel"
		// added, and the title label is put in it; callers add their buttons under rootPanel
		T dialog = Panel<T>(name, parent, false);
		dialog.rootPanel = Panel(name + "Panel", dialog.transform);
		Label(name + "Title", dialog.rootPanel, title);
		return dialog;
	}
	
	/// <summary>
	/// a main button tagged with a GameMenuSelectionList whose id is its slot, so ids 0, 1 and 2
	/// match their places in mainMenu.buttons
	/// </summary>
	static RectTransform MainButton(Transform parent, int id, string handler, string label, UnityEngine.Events.UnityAction onClick)
	{
		Button button = Press(handler, parent, label, onClick);
		GameMenuSelectionList selection = button.gameObject.AddComponent<GameMenuSelectionList>();
		selection.id = id;
		selection.bg = button.image;
		selection.text = button.GetComponentInChildren<Text>(true);
		// the returned RectTransform is the one the selection entry keeps
		selection.rt = RectOf(button);
		return selection.rt;
	}
	
	static RectTransform RectOf(Component component)
	{
		// any UI object made by Panel, Press or Picture has a RectTransform; another component
		// would give null
		return component.GetComponent<RectTransform>();
	}
	
	// the main menu's menus and dialogs, the game manager and the level editor
	static partial void WireMenus()
	{
		// runs after every Build step, so the game manager, the level editor, the shop menus and
		// the build level menu are already set
		mainMenu.gameManager = gameManager;
		mainMenu.platformEditor = platformEditor;
		mainMenu.shopMenu = shopMenu;
		mainMenu.iaMenu = iaMenu;
		mainMenu.creditMenu = creditMenu;
		mainMenu.chapterMenu = chapterMenu;
		mainMenu.levelSelectionMenu = levelSelectionMenu;
		mainMenu.buyChapterDialog = buyChapterDialog;
		mainMenu.menuFriend = menuFriend;
		// subObtions is the main menu's field name for the sub options
		mainMenu.subObtions = subOptions;
		mainMenu.buildLevelMenu = buildLevelMenu;
		mainMenu.savedGamesDialog = savedGamesDialog;
		mainMenu.dailyRewards = dailyRewards;
	}
}
