/*
 * Shop screen for characters. Init builds one list item per character and places it in the
 * horizontal snap. The item array, the snap contents and the game's unit data share one index
 * order. Each frame, Update highlights the character nearest the snap centre and shows its name,
 * price and buttons. Buying is a two-step path: OnBuyTriggered asks by dialog and keeps the
 * character id, and BuyCharacterComplete then charges coins, grants the character, saves and
 * refreshes the screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class BelviriaMenuShop : BelviriaMenu
{
	[Header("==== Character List ====")]
	public BelviriaScrollRectHorizontalSnap scrollRect;
	public BelviriaCharacterList characterListPrefab;
	// body sprite of each character, in the order of the character data
	public Sprite[] characterSprites;
	/// <summary>
	/// Item i sits at x = i * spacing; with 300, the third item is at 600.
	/// </summary>
	public float characterSpacing = 300f;

	private BelviriaCharacterList[] allCharacterList;
	private BelviriaCharacterList selectedCharacterList;
	/// <summary>
	/// -1 means nothing is highlighted yet, so the first check in Update always sets a character.
	/// </summary>
	private int highlightedIndex = -1;
	/// <summary>
	/// Keeps the character being bought between the question dialog and its answer, since the
	/// highlight can move while the dialog is open.
	/// </summary>
	private string buyingCharacterID = string.Empty;

	[Header("==== Character Info ====")]
	public Text characterName;
	public Text characterDescription;
	public Text characterPrice;
	public Button buyBtn;
	public Button useBtn;

	public Text totalCoinText;

	/// <summary>
	/// Must run before Update or Activate, which read allCharacterList.
	/// </summary>
	public override void Init()
	{
		base.Init();

		// fill the snap with every character
		int count = BelviriaGameData.allUnitData.Length;
		allCharacterList = new BelviriaCharacterList[count];
		scrollRect.contents = new RectTransform[count];
		for (int i = 0; i < count; i++)
		{
			BelviriaCharacterList item = InstantiateCharacterListObject(BelviriaGameData.allUnitData[i].unitID, scrollRect.panel);
			RectTransform rect = item.GetComponent<RectTransform>();
			rect.anchoredPosition = new Vector2(i * characterSpacing, 0);

			allCharacterList[i] = item;
			scrollRect.contents[i] = rect;
		}
	}

	/// <summary>
	/// Lock states are refreshed, the snap scrolls to the character in use, and the coin total is
	/// shown.
	/// </summary>
	public override void Activate(GameObject lastActiveGO)
	{
		base.Activate(lastActiveGO);

		UpdateCharacterData();
		SelectUsedCharacter();
		RefreshCoinInfo();

		BelviriaMenuBottom.core.AnimateOut(true, true, true);

		BelviriaServiceAnalytics.core.SendView("Scene_Shop");
	}

	// used by the shop, the game over and the character gacha windows
	public BelviriaCharacterList InstantiateCharacterListObject(string id, Transform container)
	{
		int index = GetUnitIndex(id);
		BelviriaUnitData unitData = BelviriaGameData.GetUnitData(id);

		BelviriaCharacterList item = Instantiate(characterListPrefab);
		item.gameObject.name = "Character" + id;
		item.transform.SetParent(container, false);
		item.transform.localScale = Vector3.one;

		item.id = id;
		item.listIndex = index;
		item.scrollRect = scrollRect;
		item.SetPrice(unitData.price);
		item.SetLocked(false);

		if (characterSprites != null && index >= 0 && index < characterSprites.Length)
		{
			item.unitRenderer.bodyRenderer.sprite = characterSprites[index];
		}

		return item;
	}

	/// <summary>
	/// Linear search over the unit data; returns the first match or -1.
	/// </summary>
	private int GetUnitIndex(string id)
	{
		int count = BelviriaGameData.allUnitData.Length;
		for (int i = 0; i < count; i++)
		{
			if (BelviriaGameData.allUnitData[i].unitID == id)
			{
				return i;
			}
		}
		return -1;
	}

	// lock the characters the player does not own
	public void UpdateCharacterData()
	{
		BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData();
		int count = allCharacterList.Length;
		for (int i = 0; i < count; i++)
		{
			allCharacterList[i].SetLocked(!savePlayer.GetCharacterData(allCharacterList[i].id).owned);
		}
	}

	private void SelectUsedCharacter()
	{
		int index = GetUnitIndex(BelviriaUserData.GetSelectedPlayerData().usedCharacterID);
		// With no match nothing is highlighted here; Update picks the nearest character on a later
		// frame.
		if (index < 0)
			return;

		scrollRect.ScrollContent(allCharacterList[index].GetComponent<RectTransform>());
		SetHighlightedCharacter(index);
	}

	// follows the character the snap has centred
	private void Update()
	{
		// Skips until Init has run and the snap's distance array matches the item count.
		float[] distance = scrollRect.distance;
		if (allCharacterList == null || distance == null || distance.Length != allCharacterList.Length)
			return;

		// Takes the smallest distance, and the lower index wins a tie: distances {120, 15, 300}
		// give 1.
		int nearest = 0;
		for (int i = 1; i < distance.Length; i++)
		{
			if (distance[i] < distance[nearest])
			{
				nearest = i;
			}
		}

		if (nearest != highlightedIndex)
		{
			SetHighlightedCharacter(nearest);
		}
	}

	/// <summary>
	/// The index is not range-checked and must be a valid item index.
	/// </summary>
	public void SetHighlightedCharacter(int index)
	{
		highlightedIndex = index;
		selectedCharacterList = allCharacterList[index];

		BelviriaUnitData unitData = BelviriaGameData.GetUnitData(selectedCharacterList.id);
		characterName.text = unitData.unitName;
		characterDescription.text = unitData.unitDescription;

		RefreshCharacterInfo();
	}

	// price and buttons of the highlighted character
	private void RefreshCharacterInfo()
	{
		if (selectedCharacterList == null)
			return;

		BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData();
		BelviriaUnitData unitData = BelviriaGameData.GetUnitData(selectedCharacterList.id);
		bool owned = savePlayer.GetCharacterData(unitData.unitID).owned;
		bool used = savePlayer.usedCharacterID == unitData.unitID;
		bool buyable = unitData.available && !unitData.comingSoon;

		if (owned)
		{
			characterPrice.text = used ? "In Use" : "Owned";
		}
		else if (!buyable)
		{
			characterPrice.text = "Coming Soon";
		}
		else
		{
			characterPrice.text = unitData.price.ToString();
			characterPrice.ConvertToMoneyFormat();
		}

		buyBtn.gameObject.SetActive(!owned);
		buyBtn.interactable = buyable;
		useBtn.gameObject.SetActive(owned);
		useBtn.interactable = !used;
	}

	public void OnBuyTriggered()
	{
		if (BelviriaResource.instance != null)
			BelviriaResource.instance.PlaySelectSFX();

		if (selectedCharacterList == null)
			return;

		BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData();
		BelviriaUnitData unitData = BelviriaGameData.GetUnitData(selectedCharacterList.id);
		// Checked again here because this handler can be called whatever the button state.
		if (savePlayer.GetCharacterData(unitData.unitID).owned || !unitData.available || unitData.comingSoon)
			return;

		// Equal coins are enough: 500 coins buy a 500-coin character.
		if (savePlayer.coins >= unitData.price)
		{
			buyingCharacterID = unitData.unitID;
			// The left answer of the question dialog runs BuyCharacterComplete.
			BelviriaDialogController.core.AddDialog(DIALOG_TYPE.INGAME, string.Empty, "Buy " + unitData.unitName + " for " + unitData.price + " Coins?", 2, BuyCharacterComplete, null);
		}
		else
		{
			//need more coin dialog
			BelviriaDialogController.core.AddDialog(DIALOG_TYPE.INGAME, string.Empty, "You don't have enough Coins.\nBuy Coins?", 2, MainMenu.core.OnPlusCoinTriggered, null);
		}
	}

	/// <summary>
	/// Coins are checked again because they may have changed while the dialog was open. Coins are
	/// deducted and the character granted before the save, and only after the save do the screens,
	/// sound, analytics and server post follow.
	/// </summary>
	private void BuyCharacterComplete()
	{
		BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData();
		BelviriaUnitData unitData = BelviriaGameData.GetUnitData(buyingCharacterID);
		// An empty unit id ends it without charging.
		if (string.IsNullOrEmpty(unitData.unitID) || savePlayer.coins < unitData.price)
			return;

		savePlayer.coins -= unitData.price;
		savePlayer.totalCoinSpend += unitData.price;
		savePlayer.totalBuyCharacter += 1;
		savePlayer.GetNewCharacter(unitData.unitID);
		savePlayer.SavePlayerData();

		MainMenu.core.RefreshAllCoinInfo();
		UpdateCharacterData();
		RefreshCharacterInfo();

		if (BelviriaResource.instance != null) BelviriaResource.instance.PlaySE(BelviriaResource.instance.getCoinSfx);

		BelviriaServiceAnalytics.core.Log("Buy_Character_" + unitData.unitID, "Character");

		// The server post runs only when a connector exists.
		if (BelviriaMysqlConnector.core != null)
		{
			BelviriaMysqlConnector.core.PostDataToServer();
		}
	}

	public void OnUseTriggered()
	{
		if (BelviriaResource.instance != null)
			BelviriaResource.instance.PlaySelectSFX();

		if (selectedCharacterList == null)
			return;

		BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData();
		// Only an owned character can be set in use.
		if (savePlayer.GetCharacterData(selectedCharacterList.id).owned)
		{
			savePlayer.SetSelectedCharacter(selectedCharacterList.id);
			savePlayer.SavePlayerData();

			RefreshCharacterInfo();

			BelviriaServiceAnalytics.core.Log("UseCharacter_" + selectedCharacterList.id, "Character");
		}
	}

	// update coin info
	public void RefreshCoinInfo()
	{
		totalCoinText.text = BelviriaUserData.GetSelectedPlayerData().coins.ToString();
		totalCoinText.ConvertToMoneyFormat();
	}

	/// <summary>
	/// The shop covers the screen, so the current background goes off with the previous screen.
	/// </summary>
	protected override void DeactivateLastGO()
	{
		base.DeactivateLastGO();
		BelviriaBackgroundSwitcher.core.DisableCurrentActiveBG();
	}

	/// <summary>
	/// Leaving the shop turns the background back on.
	/// </summary>
	public override void Deactivate()
	{
		base.Deactivate();
		BelviriaBackgroundSwitcher.core.EnableCurrentActiveBG();
	}
}
