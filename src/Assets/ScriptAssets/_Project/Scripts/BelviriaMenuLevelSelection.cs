using UnityEngine;
using DG.Tweening;
using PathologicalGames;
using UnityEngine.UI;

/// <summary>
/// This scripts controls the level selection menu.
/// </summary>

public class BelviriaMenuLevelSelection : BelviriaMenu
{
	public Transform levelSelectionTF;
	public Text chapterName;
	
	// data pilihan pack saat ini
	private BelviriaChapterList currentChapterList;
	private BelviriaChapterData currentChapterData;

	[Header("==== LEVEL LIST ====")]
	public BelviriaStageLevelList[] allLevelList;
	public Transform levelContainer;

	private SpawnPool uiPool;

	public Text totalCoinText;
	public BelviriaMenuChapter menuChapter;
	public BelviriaSubOptions subOption;
	public BelviriaGameMgr gameMgr;

	private bool animateChapterOnDeactivate = true;
	
	// used by BelviriaMenuChapter to unlock this scene (level selection menu)
	public void SetChapterList (BelviriaChapterList chapterList)
	{
		currentChapterList = chapterList;
		currentChapterData = BelviriaGameData.GetChapterData(chapterList.id);
	}
	
	// Turn the menu on //
	public override void Activate (GameObject lastActiveGO)
	{
		// add base first
		base.Activate(lastActiveGO);

		// allocate pool
		if (uiPool == null)
			uiPool = PoolManager.Pools["UI"];

		// tampilkan semua item itemnya
		if (currentChapterList != null && !string.IsNullOrEmpty(currentChapterData.chapterID))
		{
			BelviriaSavePlayer playerData = BelviriaUserData.GetSelectedPlayerData();
			BelviriaSavePlayer.ChapterSaveData chapterSave = playerData.GetChapterSaveData(currentChapterData.chapterID);
			chapterName.text = "Chapter " + currentChapterData.chapterID;
			
			int count = currentChapterData.levelData.Length;
			// Replaced on every activation. Deactivate despawns these items. levelSaveData must
			// have at least as many entries as levelData.
			allLevelList = new BelviriaStageLevelList[count];
			for (int i = 0; i < count; i++)
			{
				BelviriaStageLevelList item = uiPool.Spawn(levelSelectionTF).GetComponent<BelviriaStageLevelList>();
				item.transform.SetParent(levelContainer, false);
				item.SetMenuSelection(this);
				item.SetLevelData(currentChapterData.levelData[i]);
				item.SetLocked(chapterSave.levelSaveData[i].locked);
				item.SetFinished(chapterSave.levelSaveData[i].finished);
				
				item.transform.localScale = Vector3.zero;
				// Staggered pop-in of 0.05s per item, so the tenth item (i=9) starts at 0.45s.
				item.transform.DOScale(1, 0.4f).SetDelay(i * 0.05f).SetEase(Ease.OutBack);
				
				allLevelList[i] = item;
			}
		}

		BelviriaMenuBottom.core.AnimateIn();
		animateChapterOnDeactivate = true;
		RefreshCoinInfo();
	}

	// update coin info
	public void RefreshCoinInfo ()
	{
		this.totalCoinText.text = BelviriaUserData.GetSelectedPlayerData().coins.ToString();
		this.totalCoinText.ConvertToMoneyFormat();
	}
	
	// Disable all level list //
	private void DespawnAllLevelList ()
	{
		int count = allLevelList.Length;
		for (int i = 0; i < count; i++)
		{
			BelviriaStageLevelList item = allLevelList[i];
			if (item != null)
			{
				// Kills the running scale tween before despawning, so a pooled instance does not
				// keep animating.
				DOTween.Kill(item.transform);
				// Despawns only items the pool still counts as spawned.
				if (uiPool.IsSpawned(item.transform))
					uiPool.Despawn(item.transform);
				allLevelList[i] = null;
			}
		}
	}

	// activated by level selection
	public void SelectLevel (string levelID)
	{
		// get levelData
		BelviriaLevelData selectedLevelData = currentChapterData.GetLevelData(levelID);
		// An empty levelID means the level was not found, and nothing happens.
		if (!string.IsNullOrEmpty(selectedLevelData.levelID))
		{
			// save it for future processing
			BelviriaGameData.currentSelectedChapterData = currentChapterData;
			BelviriaGameData.currentSelectedLevelData = selectedLevelData;
			
			// Start the Game //
			if (MainMenu.core != null) 
            {
				gameMgr.SetOnlineMode (false);
            	MainMenu.core.OnStartGame();
				// Starting the game must not animate the chapter menu back in. Activate sets this
				// flag to true again.
				animateChapterOnDeactivate = false;
            }
			
			// play select sound
			if (BelviriaResource.instance != null) BelviriaResource.instance.PlaySelectSFX();
			
			// Close the Menu //
			lastDeactivateGO.Clear();
			Deactivate();
			activeMenus.Clear();
		}
	}
	
	// Turn the menu off //
	// Only if there's no other menus were in front of it //
	public override void Deactivate ()
	{
		// call base first (iclude animation process)
		base.Deactivate();

		// remove all level list
		this.DespawnAllLevelList();
		
		BelviriaMenuBottom.core.AnimateOut();
		// animates back to menu chapter
		if (animateChapterOnDeactivate)
		{
			menuChapter.AnimateInTopPanel();
			menuChapter.AnimateIn();
		}

		if (this.subOption.IsShowing)
		{
			this.subOption.HideMenus();
		}
	}

	protected override void DeactivateComplete ()
	{
		// call base
		base.DeactivateComplete ();
	}
}
