/*
 * Builds the game screen and the board's templates in code. BuildBoardPrefabs fills the shared
 * resource with one tile template per tile id, the item and coin objects, three effects, and a
 * tile pack for every Character element in the character data, registered under its id. BuildGame
 * creates the inactive level camera and game manager with its platform manager. It also builds a
 * game canvas holding the top bar, coin buttons, hint panel, retry bar, level complete window,
 * spin wheel, character egg and two dialogs, and keeps many of these in static fields. WireGame
 * later links them to the menus, shop, editor and daily rewards.
 */
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class BelviriaScenes
{
	static BelviriaGameMgr gameManager;
	static BelviriaPlatformMgr platformMgr;
	static Camera levelCamera;
	static BelviriaGameOver gameOver;
	static BelviriaGameChestWindow chestWindow;
	static BelviriaGameCharacterGacha gachaWindow;
	static BelviriaHelper gameHelper;
	static BelviriaHealthBarMgr healthBar;
	static BelviriaOnlineLikeLevelDialog likeLevelDialog;
	static BelviriaRateDialog rateDialog;
	/// <summary>
	/// These three buttons are built without listeners, and WireGame adds the main menu's handlers
	/// to them.
	/// </summary>
	static Button watchAdsButton, shopButton, plusCoinButton;
	
	// the mark that tells a solid arrow (tiles 11-14) from a crumbling one
	static readonly string[] solidArrowMarks = {"{solid left", "A solid up", "}solid right", "V solid down"};
	
	// one tile prefab per tile id, the tile objects, the effects and one tile pack per character
	static partial void BuildBoardPrefabs(BelviriaResource resource)
	{
		// Every id from 0 up to the magnet id gets its own template, so the array length is the
		// magnet id plus one.
		resource.platformTiles = new BelviriaPlatformTile[BelviriaPlatformMgr.TILE_MAGNET + 1];
		for(int id = 0; id < resource.platformTiles.Length; id++)
		{
			BelviriaPlatformTile tile = Prefab("Tile" + id).AddComponent<BelviriaPlatformTile>();
			tile.center = Node("center", tile.transform).transform;
			// The center child and the collider share the 1.16 upward offset, so the drawn tile
			// and its tap area line up. The collider is 0.99 square, just under one cell, so
			// neighbouring colliders don't touch.
			tile.center.localPosition = new Vector3(0, 1.16f, 0);
			BoxCollider2D box = tile.gameObject.AddComponent<BoxCollider2D>();
			box.offset = new Vector2(0, 1.16f);
			box.size = new Vector2(0.99f, 0.99f);
			// The base layer on order 0 and the overlay on order 1 start with no sprite.
			tile.sprite = Layer(tile.center, 0, null);
			tile.additionalSprite = Layer(tile.center, 1, null);
			// Only ids from the solid left arrow to the solid down arrow get a third layer with a
			// fixed mark, indexed by the id minus the left id. For example, the id right after
			// solid left takes "A solid up". The marks array must follow that id order.
			if(id >= BelviriaPlatformMgr.TILE_SOLID_ARROW_LEFT && id <= BelviriaPlatformMgr.TILE_SOLID_ARROW_DOWN)
				tile.additionalSprite2 = Layer(tile.center, 2, solidArrowMarks[id - BelviriaPlatformMgr.TILE_SOLID_ARROW_LEFT]);
			resource.platformTiles[id] = tile;
		}
		
		// Index 0 is the item and index 1 the coin, the same art the item and coin objects use.
		resource.gameItemSprites = new Sprite[] {Art("*item"), Art("$coin")};
		// Objects draw on order 3, above the tile layers 0 to 2.
		BelviriaTileObject item = BoardObject("Item", "*item", 3);
		item.graphic.gameObject.AddComponent<BelviriaObjectZigZag>();
		BelviriaTileObject coin = BoardObject("Coin", "$coin", 3);
		coin.graphic.gameObject.AddComponent<BelviriaObjectZigZag>();
		
		// effects: confetti on the UI pool, the pickup sparkle and the confused mark on the game pool
		GameObject confetti = Prefab("ConfettiEffect");
		confetti.AddComponent<ParticleSystem>();
		// The confetti goes back to the UI pool and only deactivates. The pickup effect also only
		// deactivates, through its own auto-destroy script.
		BelviriaAutoDespawner despawner = confetti.AddComponent<BelviriaAutoDespawner>();
		despawner.poolID = "UI";
		despawner.OnlyDeactivate = true;
		resource.confettiEffect = confetti.transform;
		GameObject pickup = Prefab("PickupEffect");
		pickup.AddComponent<ParticleSystem>();
		pickup.AddComponent<BelviriaCFXAutoDestroy>().OnlyDeactivate = true;
		resource.pickupEffect = pickup.transform;
		// Layer returns the renderer, so .transform.parent is the ConfusedEffect template itself.
		// The question mark draws on order 6, above the characters on order 5.
		resource.confusedEffect = Layer(Prefab("ConfusedEffect").transform, 6, "?confused").transform.parent;
		
		// a tile pack per character: its unit and the board's art, loaded by character id
		BelviriaTileObject firstUnit = null;
		// Reads the same characters.xml file the XML asset gets. Each Character element's id
		// becomes both the pack's name and its packID, and its name attribute becomes the unit's
		// art.
		foreach(XElement character in XDocument.Parse(BelviriaStart.DataFile("characters.xml").text).Root.Elements("Character"))
		{
			SOTilePack pack = ScriptableObject.CreateInstance<SOTilePack>();
			pack.name = pack.packID = (string)character.Attribute("id");
			pack.unitObject = UnitPrefab((string)character.Attribute("name"));
			// The first character's unit becomes the template for both character object slots.
			if(firstUnit == null)
				firstUnit = pack.unitObject;
			pack.itemObjectSprite = Art("*item");
			pack.groundTileSprite = Art(".ground");
			pack.wallTileSprite = Art("#wall");
			pack.solidTileSprite = Art("=solid");
			pack.leftArrowSprite = Art("<left");
			pack.upArrowSprite = Art("^up");
			pack.rightArrowSprite = Art(">right");
			pack.downArrowSprite = Art("vdown");
			pack.holeSprite = Art("O hole");
			pack.portalSprite = Art("@portal");
			pack.bridgeHorizontalSprite = Art("-bridge");
			pack.bridgeVerticalSprite = Art("|bridge");
			pack.magnetSprite = Art("U magnet");
			// For example, an id of 3 is registered as "ScriptableObjects/TilePack/3", so loading
			// by that path finds this pack.
			Engine.RegisterResource("ScriptableObjects/TilePack/" + pack.packID, pack);
		}
		// The order matches the editor's object names: Item, Coin, Character and Confused
		// Character. Both character entries reuse the first character's unit.
		resource.platformTileObjects = new BelviriaTileObject[] {item, coin, firstUnit, firstUnit};
	}
	
	// a board sprite drawn over the lower sorting orders of its cell
	static SpriteRenderer Layer(Transform parent, int order, string art)
	{
		// The renderer is named after its order, so order 2 gives Sprite2. A null art leaves the
		// sprite unset.
		SpriteRenderer renderer = Make<SpriteRenderer>("Sprite" + order, parent);
		renderer.sortingOrder = order;
		if(art != null)
			renderer.sprite = Art(art);
		return renderer;
	}
	
	// an object standing on a tile: its sprite on the graphic child, at the tile's centre
	static BelviriaTileObject BoardObject(string name, string art, int order)
	{
		// Items and coins bob through this graphic child, so the object's own position stays on
		// its tile.
		BelviriaTileObject obj = Prefab(name).AddComponent<BelviriaTileObject>();
		obj.graphic = Node("graphic", obj.transform).transform;
		obj.sprite = Layer(obj.graphic, order, art);
		return obj;
	}
	
	// a character: drawn by its name's initial, eyes and mouth behind
	static BelviriaTileObject UnitPrefab(string name)
	{
		// The character's name is also its art name, so each unit gets its own placeholder sprite.
		// The body draws on order 5.
		BelviriaTileObject obj = BoardObject(name, name, 5);
		obj.gameObject.AddComponent<BelviriaUnit>();
		BelviriaUnitRenderer unitRenderer = obj.gameObject.AddComponent<BelviriaUnitRenderer>();
		unitRenderer.bodyRenderer = obj.sprite;
		unitRenderer.bodyRenderer.transform.localPosition = new Vector3(0, 0.05f, 0);
		// Eyes and mouth use order 4, below the body's order 5. The eyes start with no sprite.
		unitRenderer.eyesRenderer = Layer(obj.graphic, 4, null);
		unitRenderer.mouthRenderer = Layer(obj.graphic, 4, "mouth");
		unitRenderer.openEyesSprite = Art("eyes open");
		unitRenderer.closedEyesSprite = Art("eyes closed");
		unitRenderer.normalMouthSprite = Art("mouth");
		unitRenderer.frownMouthSprite = Art("frown");
		return obj;
	}
	
	// the board: game manager, platform manager, level camera and the game canvas with its windows (all start inactive)
	static partial void BuildGame()
	{
		// The level camera and the game manager start inactive. The editor later gets the same
		// level camera.
		levelCamera = Lens("Main Camera", null, new Vector3(0, 0, -10), 5, false);
		BelviriaGameMgr game = Make<BelviriaGameMgr>("GameManager", null, false);
		gameManager = game;
		game.levelCamera = levelCamera;
		platformMgr = Make<BelviriaPlatformMgr>("PlatformMgr", game.transform);
		platformMgr.tileSpawnOffset = new Vector2(0, -2.15f);
		platformMgr.tileContainer = Node("TileContainer", platformMgr.transform).transform;
		platformMgr.objectContainer = Node("ObjectContainer", platformMgr.transform).transform;
		game.platformMgr = platformMgr;
		
		// Everything below is parented to this inactive canvas, so none of it shows until the
		// canvas is activated.
		RectTransform canvas = Panel("GameCanvas", null, false);
		game.gameCanvas = canvas.gameObject;
		game.characterUIContainer = Panel("CharacterUI", canvas);
		
		// top: the level's name, back, retry, like (online levels)
		game.topPanelRect = Panel("TopPanel", canvas);
		game.topBGImage = game.topPanelRect.gameObject.AddComponent<Image>();
		game.topBGImageNightColor = new Color(0.25f, 0.3f, 0.55f);
		game.levelLabel = Label("LevelLabel", game.topPanelRect);
		Press("OnBackBtnTriggered", game.topPanelRect, "Back", game.OnBackBtnTriggered);
		Press("OnRetryBtnTriggered", game.topPanelRect, "Retry", game.OnRetryBtnTriggered);
		game.likeButton = Press("OnLikeLevelTriggered", game.topPanelRect, "Like", game.OnLikeLevelTriggered, false);
		
		// coins: the shop and the store
		RectTransform coinInfo = Panel("CoinInfo", canvas);
		game.totalCoinText = Label("TotalCoins", coinInfo, "0");
		// The Shop and "+" buttons start without listeners. WireGame gives them the main menu's
		// handlers, and the spin window shares them.
		shopButton = Press("OnShopTriggered", coinInfo, "Shop", null);
		plusCoinButton = Press("OnPlusCoinTriggered", coinInfo, "+", null);
		
		game.helpBtnRect = RectOf(Press("OnHelpBtnTriggered", canvas, "Help", game.OnHelpBtnTriggered));
		game.nightModeBtn = Press("OnNightModeBtnTriggered", canvas, "Night Mode", game.OnNightModeBtnTriggered);
		game.nightBtnRect = RectOf(game.nightModeBtn);
		game.nightModeBtn_Moon = Art("moon");
		game.nightModeBtn_Sun = Art("sun");
		// The button starts with the sun art, and both the moon and sun sprites are stored on the
		// manager.
		game.nightModeBtn.image.sprite = game.nightModeBtn_Sun;
		game.skipBtn = Press("OnSkipTriggered", canvas, "Skip", game.OnSkipTriggered, false);
		game.skipBtnRect = RectOf(game.skipBtn);
		
		// online retry points
		healthBar = Panel<BelviriaHealthBarMgr>("HealthBar", canvas, false);
		healthBar.rootTransform = RectOf(healthBar);
		healthBar.bg = Picture("HealthBG", healthBar.transform, "bar frame");
		healthBar.bar = Picture("HealthFill", healthBar.transform, "bar");
		healthBar.healthText = Label("RetryPoints", healthBar.transform);
		game.healthMgr = healthBar;
		
		// hints: the next swipe, the two tutorial tips, a wrong move
		gameHelper = Panel<BelviriaHelper>("Helper", canvas);
		gameHelper.panel = Panel("HelperPanel", gameHelper.transform, false).gameObject;
		// Tip indices are fixed by this order: 0 to 3 are the swipe hints for up, right, down and
		// left, 4 and 5 are the tutorial tips, and 6 is the wrong-move tip.
		string[] tips = {"Swipe Up", "Swipe Right", "Swipe Down", "Swipe Left", "Swipe to move: you slide until something stops you. Eat every item!", "The ground crumbles behind you: plan your path!", "Wrong move! Retry and follow the hints."};
		gameHelper.tips = new GameObject[tips.Length];
		for(int i = 0; i < tips.Length; i++)
			gameHelper.tips[i] = Label("Tip" + i, gameHelper.panel.transform, tips[i]).gameObject;
		game.gameHelper = gameHelper;
		
		// These builders read the game manager and the Shop and "+" buttons set above, so they
		// must run after them.
		BuildGameOver(game, canvas);
		BuildChestWindow(canvas);
		BuildGacha(canvas, coinInfo.gameObject);
		
		likeLevelDialog = Dialog<BelviriaOnlineLikeLevelDialog>("LikeLevelDialog", canvas, "Like this Level?");
		likeLevelDialog.levelNameText = Label("LikeLevelName", likeLevelDialog.rootPanel);
		likeLevelDialog.playerNameText = Label("LikePlayerName", likeLevelDialog.rootPanel);
		likeLevelDialog.likesText = Label("Likes", likeLevelDialog.rootPanel);
		likeLevelDialog.likeBtn = Press("OnLikeTriggered", likeLevelDialog.rootPanel, "Like", likeLevelDialog.OnLikeTriggered);
		Press("Deactivate", likeLevelDialog.rootPanel, "Close", likeLevelDialog.Deactivate);
		game.likeLevelDialog = likeLevelDialog;
		
		// The three choices call the game manager's rate handlers, not the dialog's own.
		rateDialog = Dialog<BelviriaRateDialog>("RateDialog", canvas, "Enjoying Cute Forager?\nPlease rate us!");
		Press("RateUs", rateDialog.rootPanel, "Rate Us", game.RateUs);
		Press("RateRemindMe", rateDialog.rootPanel, "Remind Me Later", game.RateRemindMe);
		Press("RateNever", rateDialog.rootPanel, "No, Thanks", game.RateNever);
		game.rateDialog = rateDialog;
	}
	
	// a button whose label the script rewrites
	static Text PressLabel(Button button)
	{
		// true includes inactive children, so the label is found even while the button or its
		// window is hidden.
		return button.GetComponentInChildren<Text>(true);
	}
	
	// the level complete window: title, coins won, the character, next, retry, back, free rewards, win a character
	static void BuildGameOver(BelviriaGameMgr game, Transform canvas)
	{
		// The window starts inactive. Its panel is a child of the light effect, so hiding lightFx
		// also hides the whole panel.
		gameOver = Panel<BelviriaGameOver>("GameOver", canvas, false);
		gameOver.gameMgr = game;
		gameOver.lightFx = Picture("LightFx", gameOver.transform, "light").gameObject;
		gameOver.rootPanel = Panel("GameOverPanel", gameOver.lightFx.transform);
		gameOver.levelTitle = Label("LevelTitle", gameOver.rootPanel);
		gameOver.rewardTextColor = Color.yellow;
		gameOver.coinInfoTransform = Panel("CoinReward", gameOver.rootPanel);
		gameOver.coinRewardText = Label("CoinRewardText", gameOver.coinInfoTransform);
		gameOver.coinRewardTransform = RectOf(gameOver.coinRewardText);
		gameOver.starLeft = Picture("StarLeft", gameOver.rootPanel, "star").transform;
		gameOver.starRight = Picture("StarRight", gameOver.rootPanel, "star").transform;
		gameOver.characterContainer = Panel("CharacterContainer", gameOver.rootPanel);
		Press("NextLevel", gameOver.rootPanel, "Next", game.NextLevel);
		// Retry and Like reuse the top bar's handlers, and the manager keeps these buttons
		// separately as completeRetryButton and completeLikeButton.
		game.completeRetryButton = Press("OnRetryBtnTriggered", gameOver.rootPanel, "Retry", game.OnRetryBtnTriggered);
		Press("OnBackBtnTriggered", gameOver.rootPanel, "Back", game.OnBackBtnTriggered);
		game.completeLikeButton = Press("OnLikeLevelTriggered", gameOver.rootPanel, "Like", game.OnLikeLevelTriggered, false);
		// Watch Video gets its handler from the main menu in WireGame.
		watchAdsButton = Press("OnWatchAdsTriggered", gameOver.rootPanel, "Watch Video", null);
		gameOver.watchAdsBtn = watchAdsButton;
		gameOver.freeCoinBG = Picture("FreeCoinBG", gameOver.rootPanel, "chest");
		gameOver.freeCoinBtn = Press("OpenFreeCoinsWindow", gameOver.freeCoinBG.transform, "Free Rewards", game.OpenFreeCoinsWindow);
		gameOver.freeCoinText = PressLabel(gameOver.freeCoinBtn);
		gameOver.freeCharacterBG = Picture("FreeCharacterBG", gameOver.rootPanel, "egg");
		gameOver.freeCharacterBtn = Press("OpenFreeCharacterWindow", gameOver.freeCharacterBG.transform, "Win A Character", game.OpenFreeCharacterWindow);
		gameOver.freeCharacterText = PressLabel(gameOver.freeCharacterBtn);
		game.gameOver = gameOver;
	}
	
	// the lucky spin: coins (over 5) or hints on the wheel
	static void BuildChestWindow(Transform canvas)
	{
		chestWindow = Dialog<BelviriaGameChestWindow>("ChestWindow", canvas, "LUCKY SPIN");
		Text title = chestWindow.rootPanel.GetComponentInChildren<Text>(true);
		title.gameObject.AddComponent<BelviriaRouletteText>().label = title;
		BelviriaRoulleteSpiningWheel wheel = Panel<BelviriaRoulleteSpiningWheel>("SpinningWheel", chestWindow.rootPanel);
		wheel.bg = Picture("Wheel", wheel.transform, "wheel");
		// The body sits on the wheel art, so turning it turns the image and the reward items
		// parented to it.
		wheel.rotator = wheel.bg.gameObject.AddComponent<Rigidbody2D>();
		// The wheel's sector count comes from this array, so it has eight items.
		wheel.coinRewards = new int[] {100, 1, 250, 2, 50, 3, 500, 1};
		wheel.items = new BelviriaRouletteItem[wheel.coinRewards.Length];
		for(int i = 0; i < wheel.items.Length; i++)
		{
			BelviriaRouletteItem item = Panel<BelviriaRouletteItem>("Reward" + i, wheel.bg.transform);
			// A value over 5 counts as coins, so 100, 250, 50 and 500 show a coin icon, and 1, 2,
			// 3 and 1 show a hint icon.
			item.rewardImg = Picture("RewardIcon", item.transform, wheel.coinRewards[i] > 5 ? "coin" : "hint");
			item.rewardAmount = Label("RewardAmount", item.transform);
			wheel.items[i] = item;
		}
		// Each of the eight sectors spans 360 / 8 = 45 degrees.
		wheel.pieAngle = 360f / wheel.items.Length;
		wheel.radius = 150;
		wheel.force = 300;
		wheel.decrementForce = 150;
		chestWindow.spiningWheel = wheel;
		chestWindow.effectImg = Picture("SpinEffect", chestWindow.rootPanel, "glow");
		chestWindow.spinCanvas = Panel<CanvasGroup>("SpinCanvas", chestWindow.rootPanel);
		chestWindow.spinBtn = Press("Spin", chestWindow.spinCanvas.transform, "Spin", chestWindow.Spin);
		chestWindow.closeBtn = Press("OnCloseBtnTriggered", chestWindow.rootPanel, "Close", chestWindow.OnCloseBtnTriggered);
		// The spin window reuses the coin bar's Shop and "+" buttons, so BuildGame must create
		// them before this runs.
		chestWindow.coinButton = shopButton;
		chestWindow.coinPlusButton = plusCoinButton;
		gameManager.chestRewardWindow = chestWindow;
	}
	
	// win a character: tap the egg until it cracks
	static void BuildGacha(Transform canvas, GameObject coinInfo)
	{
		BelviriaGameCharacterGacha gacha = Dialog<BelviriaGameCharacterGacha>("CharacterGacha", canvas, "Win A Character");
		gachaWindow = gacha;
		gacha.egg = Picture("Egg", gacha.rootPanel, "egg");
		gacha.egg.gameObject.AddComponent<BelviriaObjectShake>();
		Label("EggLabel", gacha.egg.transform, "Tap the egg!");
		gacha.decal = Picture("Decal", gacha.egg.transform, "crack 0");
		// There are three crack stages, and the decal starts on the first, "crack 0".
		gacha.decals = new Sprite[] {Art("crack 0"), Art("crack 1"), Art("crack 2")};
		gacha.damagedSfx = new AudioClip[] {new AudioClip("eggHitSfx")};
		gacha.eggDestroyedSfx = new AudioClip("eggCrackSfx");
		gacha.eggPiecesCG = Panel<CanvasGroup>("EggPieces", gacha.rootPanel);
		gacha.eggPiecesCG.gameObject.AddComponent<BelviriaObjectShake>();
		gacha.eggUpper = RectOf(Picture("EggUpper", gacha.eggPiecesCG.transform, "egg top"));
		gacha.eggBottom = RectOf(Picture("EggBottom", gacha.eggPiecesCG.transform, "egg bottom"));
		gacha.charContainer = Panel("CharContainer", gacha.rootPanel);
		// The character info starts hidden, along with its Use and Not Now buttons.
		gacha.characterInfo = Panel("CharacterInfo", gacha.rootPanel, false);
		gacha.charNameLabel = Label("CharName", gacha.characterInfo);
		gacha.newCharacterIndicator = Picture("NewCharacter", gacha.characterInfo, "new");
		Label("NewLabel", gacha.newCharacterIndicator.transform, "New!");
		gacha.useCharacterBtn = Press("OnUseCharacter", gacha.characterInfo, "Use", gacha.OnUseCharacter);
		gacha.notUseCharacterBtn = Press("Deactivate", gacha.characterInfo, "Not Now", gacha.Deactivate);
		// Close and Not Now are the same button, and both call Deactivate.
		gacha.closeBtn = gacha.notUseCharacterBtn;
		gacha.coinInfo = coinInfo;
		gameManager.characterGachaWindow = gacha;
	}
	
	// the game's links to the menus, the shop and the editor
	static partial void WireGame()
	{
		// Needs the menus, shop, editor and daily rewards to exist. It also gives the three coin
		// buttons built without listeners the main menu's handlers, and each call adds those
		// listeners again.
		gameManager.mainMenuController = mainMenu;
		gameManager.iaMenu = iaMenu;
		gameManager.menuShop = shopMenu;
		gameManager.platformEditor = platformEditor;
		gameManager.dailyRewards = dailyRewards;
		platformMgr.platformEditor = platformEditor;
		gameOver.menuShop = shopMenu;
		gachaWindow.menuShop = shopMenu;
		watchAdsButton.onClick.AddListener(mainMenu.OnWatchAdsTriggered);
		shopButton.onClick.AddListener(mainMenu.OnShopTriggered);
		plusCoinButton.onClick.AddListener(mainMenu.OnPlusCoinTriggered);
	}
}
