/*
 * Character gacha popup: the player taps an egg until it breaks, and the broken egg reveals a
 * random character that is granted and saved. Activate hides the calling screen, resets the egg,
 * its pieces and the buttons, and charges the price through ExecuteGacha. Update turns each tap
 * that is not on a UI element into DamageGacha, which advances the crack decal. At zero health,
 * DamageGacha plays the break, picks a character and calls GetCharacterComplete, which grants it
 * and then pops in the use and not-use buttons. Deactivate shows the hidden screen again and
 * destroys the spawned character entry.
 */
using DG.Tweening;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BelviriaGameCharacterGacha : BelviriaCustomDialog {

	private SpawnPool uiPool;
	public Image egg;
	public Image decal;
	public Sprite[] decals;
	private int totalHealth;
	private int curHealth;
	public int hpPerState = 3;
	public bool IsAttackable = false;

	public Button closeBtn;
	
	private GameObject lastActivateGameObject = null;

	public AudioClip[] damagedSfx;
	public AudioClip eggDestroyedSfx;

	public BelviriaMenuShop menuShop;

	public Transform charContainer;
	public CanvasGroup eggPiecesCG;
	public RectTransform eggUpper;
	public RectTransform eggBottom;

	public Transform characterInfo;
	private BelviriaCharacterList curRewardedCharacterList;
	public Text charNameLabel;
	private BelviriaSavePlayer savePlayerData;

	public GameObject coinInfo;

	public Button useCharacterBtn;
	public Button notUseCharacterBtn;

	public Image newCharacterIndicator;

	private void Awake()
	{
		// Pool used later to spawn the confetti effect when the egg breaks.
		uiPool = PoolManager.Pools ["UI"];
	}
	
	public void Activate(GameObject lastActivateGameObject)
	{
		base.Activate ();

		if(lastActivateGameObject != null)
		{
			// This is only stored when the argument is non-null; Deactivate re-enables it and then
			// clears it.
			this.lastActivateGameObject = lastActivateGameObject;
			lastActivateGameObject.SetActive(false);
		}

		savePlayerData = BelviriaUserData.GetSelectedPlayerData();

		characterInfo.gameObject.SetActive (false);

		coinInfo.SetActive (false);

		//COnfigure Item
		egg.gameObject.SetActive (true);
		eggPiecesCG.alpha = 0f;
		// These are the halves' starting positions; DamageGacha tweens them to 250 and -300 when
		// the egg breaks.
		eggUpper.anchoredPosition = new Vector2(0, 99);
		eggBottom.anchoredPosition = new Vector2(0, -77);

		// Health is hpPerState taps per decal: with 3 per state and 4 decals, the egg takes 12
		// taps.
		totalHealth = hpPerState * decals.Length;
		curHealth = totalHealth;

		// Configure Decal
		decal.sprite = decals[0];
		decal.SetNativeSize ();

		useCharacterBtn.enabled = false;
		notUseCharacterBtn.enabled = false;

		// The buttons start disabled at zero scale; OnEnableUseCharacterButtons scales them in,
		// and EnableButtonComplete enables them.
		useCharacterBtn.transform.localScale = Vector3.zero;
		notUseCharacterBtn.transform.localScale = Vector3.zero;

		IsAttackable = true;

		ExecuteGacha ();

		if(BelviriaServiceQuestsAndEvents.core != null)
		{
			BelviriaServiceQuestsAndEvents.core.IncrementEvent(HGC.EVENT_OPEN_CHARACTER_GACHA);
		}
	}

	public void ExecuteGacha()
	{
		// The price is taken and saved as soon as the dialog opens, before any tap lands.
		savePlayerData.coins -= BelviriaGameData.WIN_CHARACTER_PRICE;
		savePlayerData.SavePlayerData ();
		MainMenu.core.RefreshAllCoinInfo ();
	}

	public void DamageGacha()
	{
		curHealth--;

		// The crack decal follows lost health. With 12 health and 4 decals, 8 health left gives (1
		// - 8/12) * 3 = 1, so decal 1 is shown; 0 health gives the last decal, 3.
		int index = Mathf.RoundToInt( (1f - (float)curHealth / (float)totalHealth) * (decals.Length - 1));

		decal.sprite = decals [index];
		decal.SetNativeSize ();

		if(curHealth > 0)
		{
			egg.GetComponent<BelviriaObjectShake>().Play();

			if(BelviriaResource.instance != null)
			{
				BelviriaResource.instance.PlaySE(damagedSfx[Random.Range(0, damagedSfx.Length)]);
			}
		}
		else
		{
			egg.gameObject.SetActive (false);
			eggPiecesCG.alpha = 1;
			eggPiecesCG.GetComponent<BelviriaObjectShake>().Play();
				eggUpper.DOAnchorPosY(250, 0.5f);
				eggBottom.DOAnchorPosY(-300, 0.5f);
			eggPiecesCG.DOFade(0, 0.5f).SetDelay(0.5f);

			// This stops Update from calling DamageGacha again once health has reached zero.
			IsAttackable = false;
			
			BelviriaSavePlayer savePlayerData = BelviriaUserData.GetSelectedPlayerData();
			
			string characterID = savePlayerData.GetRandomCharacter();

			// Ownership is checked before GetCharacterComplete grants the character, so the
			// indicator only shows for a character the player didn't already own.
			if(!savePlayerData.GetCharacterData(characterID).owned)
			{
				newCharacterIndicator.gameObject.SetActive(true);
			}
			else
			{
				newCharacterIndicator.gameObject.SetActive(false);
			}
			
			curRewardedCharacterList = menuShop.InstantiateCharacterListObject(characterID, charContainer);
			curRewardedCharacterList.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 112);
			curRewardedCharacterList.gameObject.SetActive(true);

			if(BelviriaResource.instance != null)
			{
				uiPool.Spawn (BelviriaResource.instance.confettiEffect);
				BelviriaResource.instance.PlaySE(eggDestroyedSfx);
				BelviriaResource.instance.PlaySE(BelviriaResource.instance.fanfareSFX2);
			}

			GetCharacterComplete();
		}
	}

	private void GetCharacterComplete()
	{
		BelviriaUnitData unitData = BelviriaGameData.GetUnitData (curRewardedCharacterList.id);
		
		// If the unit data has no ID, no name is shown, nothing is granted and the use buttons
		// stay hidden.
		if(!string.IsNullOrEmpty(unitData.unitID))
		{
			charNameLabel.text = unitData.unitName;
			
			characterInfo.localScale = new Vector3(0.2f, 0.2f, 1f);
			
			characterInfo.gameObject.SetActive (true);
			
			characterInfo.DOScale(Vector3.one, 0.8f)
				.SetEase(Ease.OutElastic, 1.05f, 0f);

			savePlayerData.GetNewCharacter(curRewardedCharacterList.id);
			savePlayerData.SavePlayerData();

			BelviriaServiceAnalytics.core.Log("Win_A_Character_" + curRewardedCharacterList.id, "Character");

			// Invoke looks the method up by name, so this string must match
			// OnEnableUseCharacterButtons exactly.
			Invoke("OnEnableUseCharacterButtons", 0.5f);

			if(BelviriaMysqlConnector.core != null)
			{
				BelviriaMysqlConnector.core.PostDataToServer();
			}
		}
	}

	private void OnEnableUseCharacterButtons()
	{
		useCharacterBtn.transform.DOScale(1, 0.3f)
			.SetEase(Ease.OutBack);

			notUseCharacterBtn.transform.DOScale(1, 0.3f)
			.SetEase(Ease.OutBack)
			.SetDelay(0.15f).OnComplete(EnableButtonComplete);
	}

	/// <summary>
	/// The buttons are enabled only after the second scale tween completes, so neither can be
	/// tapped while still growing.
	/// </summary>
	private void EnableButtonComplete()
	{
		useCharacterBtn.enabled = true;
		notUseCharacterBtn.enabled = true;
	}

	public void OnUseCharacter()
	{
		// The character is only selected and the dialog only closed when save data lists it as
		// owned; otherwise the tap does nothing.
		if(savePlayerData.GetCharacterData(curRewardedCharacterList.id).owned)
		{
			savePlayerData.SetSelectedCharacter(curRewardedCharacterList.id);
			savePlayerData.SavePlayerData();

			BelviriaServiceAnalytics.core.Log("UseCharacter_" + curRewardedCharacterList.id, "Character");

			Deactivate();
		}
	}

	private void Update ()
	{
		// Taps on UI elements under pointer 0, such as the buttons, are skipped so they don't also
		// damage the egg.
		if(!EventSystem.current.IsPointerOverGameObject(0))
		{
			if(IsAttackable && Input.GetMouseButtonDown(0))
			{
				DamageGacha();
			}
		}
	}

	public override void Deactivate ()
	{
		base.Deactivate ();

		if(lastActivateGameObject != null)
		{
			lastActivateGameObject.SetActive(true);
		}

		lastActivateGameObject = null;

		if(curRewardedCharacterList != null)
		{
			// The spawned entry is destroyed, not returned to a pool.
			Destroy(curRewardedCharacterList.gameObject);
			curRewardedCharacterList = null;
		}

		// Coin info was hidden in Activate and is restored here.
		coinInfo.SetActive (true);

		if(BelviriaResource.instance != null)
		{
			BelviriaResource.instance.PlaySelectSFX();
		}
	}
}
