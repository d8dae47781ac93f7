/*
 * builds the chapter, level selection, buy-chapter, character shop and store menus on the menu
 * canvas from BuildMenus, which therefore has to run first. The chapter menu gets one button per
 * chapter in the game data, laid out along a horizontal snap, while the level list and the
 * character shop each get one prefab item that the menus spawn from later. The menus point at each
 * other as they are built: the chapter menu at the level selection and the buy dialog, and the
 * store at the shop. The sub options and game manager reach the level selection only in
 * WireShopMenus. BelviriaLevelButtonName keeps a level item's button names in step with its label.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public static partial class BelviriaScenes
{
	static BelviriaMenuChapter chapterMenu;
	static BelviriaMenuLevelSelection levelSelectionMenu;
	static BelviriaBuyChapterDialog buyChapterDialog;
	static BelviriaMenuShop shopMenu;
	static BelviriaMenuIA iaMenu;
	
	// chapters, their levels, the chapter dialog, the character shop and the store
	static partial void BuildShopMenus()
	{
		// chapters: one item per chapter of the level data, centred by a snap
		BelviriaMenuChapter chapter = Panel<BelviriaMenuChapter>("ChapterMenu", menuCanvas, false);
		chapterMenu = chapter;
		// TopPanel fills the menu's totalCoinText field through its out parameter before it
		// returns
		chapter.topPanel = TopPanel(chapter, out chapter.totalCoinText, true);
		chapter.textCanvas = Panel<CanvasGroup>("ChapterInfo", chapter.transform);
		chapter.chapterName = Label("ChapterName", chapter.textCanvas.transform);
		chapter.chapterDescription = Label("ChapterDescription", chapter.textCanvas.transform);
		chapter.midPanel = Panel("ChapterList", chapter.transform);
		// the snap and the chapter menu point at each other
		BelviriaCuteForagerChapterScrollSnap snap = Snap<BelviriaCuteForagerChapterScrollSnap>(chapter.midPanel);
		chapter.scrollSnap = snap;
		snap.menuChapter = chapter;
		// the count comes from the level data; with no chapters both arrays are empty and no
		// button is made
		int count = BelviriaGameData.allChapterData.Length;
		chapter.allChapterList = new BelviriaChapterList[count];
		snap.contents = new RectTransform[count];
		for(int i = 0; i < count; i++)
		{
			string id = BelviriaGameData.allChapterData[i].chapterID;
			Button button = Press("Chapter" + id, snap.panel, "Chapter " + id, null);
			BelviriaChapterList item = button.gameObject.AddComponent<BelviriaChapterList>();
			item.id = id;
			item.listIndex = i;
			item.coreBtn = item.chapterButton = button;
			item.chapterLevelText = button.GetComponentInChildren<Text>(true);
			item.frontImage = Picture("Front", button.transform, "chapter");
			item.lockImage = Picture("Lock", button.transform, "lock");
			// item is declared inside the loop, so each chapter button selects its own chapter
			button.onClick.AddListener(() => chapter.SelectChapter(item));
			snap.contents[i] = (RectTransform)button.transform;
			// each chapter sits 400 to the right of the one before: 0, 400, 800 for the first
			// three
			snap.contents[i].anchoredPosition = new Vector2(i * 400, 0);
			chapter.allChapterList[i] = item;
		}
		
		// the levels of a chapter, spawned from the "UI" pool
		BelviriaMenuLevelSelection levels = Panel<BelviriaMenuLevelSelection>("LevelSelectionMenu", menuCanvas, false);
		levelSelectionMenu = levels;
		chapter.levelSelection = levels;
		levels.menuChapter = chapter;
		levels.topPanel = TopPanel(levels, out levels.totalCoinText, true);
		levels.chapterName = Label("ChapterTitle", levels.transform);
		levels.levelContainer = Panel("Levels", levels.transform);
		// starts empty; the level items come from the prefab below when a chapter opens
		levels.allLevelList = new BelviriaStageLevelList[0];
		RectTransform levelItem = PrefabPanel("LevelItem");
		BelviriaStageLevelList level = levelItem.gameObject.AddComponent<BelviriaStageLevelList>();
		// the normal and the cleared button share the name "Level" and both call Selected; the
		// cleared one is built with the false flag
		level.normalBtn = level.coreBtn = Press("Level", levelItem, "", level.Selected);
		level.levelText = level.normalBtn.GetComponentInChildren<Text>(true);
		level.finishedBtn = Press("Level", levelItem, "Cleared", level.Selected, false);
		level.lockImage = Picture("Lock", levelItem, "lock");
		// renames both buttons after the level number each frame
		levelItem.gameObject.AddComponent<BelviriaLevelButtonName>();
		levels.levelSelectionTF = levelItem;
		
		// a locked chapter: finish the one before or buy it
		BelviriaBuyChapterDialog buy = Panel<BelviriaBuyChapterDialog>("BuyChapterDialog", menuCanvas, false);
		buyChapterDialog = buy;
		// both the chapter menu and the main menu (in WireMenus) reach the same buy dialog
		chapter.buyChapterDialog = buy;
		buy.menuChapter = chapter;
		buy.rootPanel = Panel("BuyChapterPanel", buy.transform);
		buy.chapterNameText = Label("BuyChapterName", buy.rootPanel);
		buy.requirementText = Label("Requirement", buy.rootPanel);
		buy.priceText = Label("ChapterPrice", buy.rootPanel);
		Press("OnBuyTriggered", buy.rootPanel, "Buy", buy.OnBuyTriggered);
		Press("OnCloseTriggered", buy.rootPanel, "Close", buy.OnCloseTriggered);
		
		// the character shop: its items are made from the prefab when it first opens
		BelviriaMenuShop shop = Panel<BelviriaMenuShop>("ShopMenu", menuCanvas, false);
		shopMenu = shop;
		shop.topPanel = TopPanel(shop, out shop.totalCoinText, true);
		shop.scrollRect = Snap<BelviriaScrollRectHorizontalSnap>(shop.transform);
		shop.characterName = Label("CharacterName", shop.transform);
		shop.characterDescription = Label("CharacterDescription", shop.transform);
		shop.characterPrice = Label("CharacterPrice", shop.transform);
		shop.buyBtn = Press("OnBuyTriggered", shop.transform, "Buy", shop.OnBuyTriggered);
		shop.useBtn = Press("OnUseTriggered", shop.transform, "Use", shop.OnUseTriggered);
		RectTransform card = PrefabPanel("CharacterItem");
		BelviriaCharacterList character = card.gameObject.AddComponent<BelviriaCharacterList>();
		Button cardButton = card.gameObject.AddComponent<Button>();
		// one Image is both the card's background and the button's target graphic
		character.bgImage = cardButton.image = card.gameObject.AddComponent<Image>();
		character.bgImage.sprite = Art("card");
		cardButton.onClick.AddListener(character.Clicked);
		character.lockIcon = Picture("Lock", card, "lock");
		BelviriaUnitRendererUI unit = Panel<BelviriaUnitRendererUI>("Unit", card);
		unit.bodyRenderer = Picture("Body", unit.transform, "body");
		unit.eyesRenderer = Picture("Eyes", unit.transform, "eyes");
		unit.mouthRenderer = Picture("Mouth", unit.transform, "mouth");
		unit.openEyesSprite = Art("eyes open");
		unit.closedEyesSprite = Art("eyes closed");
		character.unitRenderer = unit;
		shop.characterListPrefab = character;
		
		// the store: coin and hint packs, a video for coins, hints for coins
		BelviriaMenuIA store = Panel<BelviriaMenuIA>("StoreMenu", menuCanvas, false);
		// the store points at the shop but not the other way round
		iaMenu = store;
		store.menuShop = shop;
		// false: the store's top bar has back and coins but no plus-coin button
		store.topPanel = TopPanel(store, out store.totalCoinText, false);
		store.coinManyTF = Panel("CoinPile", store.transform);
		store.lunaTF = Panel("Luna", store.transform);
		store.scrollBarCG = Panel<CanvasGroup>("ScrollBar", store.transform);
		store.iapScrollRect = Panel<ScrollRect>("Products", store.transform);
		Transform products = store.iapScrollRect.transform;
		// a lambda, so mainMenu is read when the button is pressed rather than now
		store.watchAdsBtn = Press("OnWatchAdsTriggered", products, "Watch a video", () => mainMenu.OnWatchAdsTriggered());
		// eight packs: Product1 to Product4 are coins and Product5 to Product8 hints, by the
		// postfix set at i < 4
		store.allPurchaseList = new BelviriaInAppPurchaseList[8];
		for(int i = 0; i < 8; i++)
		{
			BelviriaInAppPurchaseList product = Product("Product" + (i + 1), products, null);
			product.postfix = i < 4 ? "Coins" : "Hints";
			// product is declared inside the loop, so each pack selects itself
			product.GetComponent<Button>().onClick.AddListener(() => store.SelectIAPItem(product));
			store.allPurchaseList[i] = product;
		}
		// a ninth product outside allPurchaseList, with its own handler instead of SelectIAPItem
		store.hintCoinsBtn = Product("OnBuyHintWithCoins", products, store.OnBuyHintWithCoins).GetComponent<Button>();
	}
	
	// the other parts' objects the menus use
	static partial void WireShopMenus()
	{
		// set here rather than in BuildShopMenus, since gameManager is only made in BuildGame,
		// which runs after
		levelSelectionMenu.subOption = subOptions;
		levelSelectionMenu.gameMgr = gameManager;
	}
	
	// a menu's top bar: back, its coins and the plus-coin button
	static RectTransform TopPanel(BelviriaMenu menu, out Text coins, bool plusCoin)
	{
		RectTransform top = Panel("TopPanel", menu.transform);
		Press("Deactivate", top, "Back", menu.Deactivate);
		coins = Label("TotalCoins", top);
		if(plusCoin)
			Press("OnPlusCoinTriggered", top, "+", () => mainMenu.OnPlusCoinTriggered());
		return top;
	}
	
	// a horizontal snap: items go under its panel, the one nearest the center is highlighted
	static T Snap<T>(Transform parent) where T : BelviriaScrollRectHorizontalSnap
	{
		// the arrows are bound to the new snap's own PrevContent and NextContent
		T snap = Panel<T>("ScrollView", parent);
		snap.panel = Panel("Content", snap.transform);
		snap.center = Panel("Center", snap.transform);
		snap.leftArrow = Press("PrevContent", snap.transform, "<", snap.PrevContent);
		snap.rightArrow = Press("NextContent", snap.transform, ">", snap.NextContent);
		return snap;
	}
	
	// a store item: its name on the button, its price below
	static BelviriaInAppPurchaseList Product(string name, Transform parent, UnityAction onClick)
	{
		Button button = Press(name, parent, "", onClick);
		BelviriaInAppPurchaseList product = button.gameObject.AddComponent<BelviriaInAppPurchaseList>();
		// the name label is the button's own text; the price is a separate label under the button
		product.nameText = button.GetComponentInChildren<Text>(true);
		product.priceText = Label("Price", button.transform);
		return product;
	}
}

// names a spawned level item's buttons after the level it shows ("Level3"), for the player to press
public class BelviriaLevelButtonName : MonoBehaviour
{
	/// <summary>
	/// LateUpdate runs every frame, after the level text has been set: a level text of "3" names
	/// both buttons "Level3"
	/// </summary>
	void LateUpdate()
	{
		BelviriaStageLevelList item = GetComponent<BelviriaStageLevelList>();
		item.normalBtn.gameObject.name = item.finishedBtn.gameObject.name = "Level" + item.levelText.text;
	}
}
