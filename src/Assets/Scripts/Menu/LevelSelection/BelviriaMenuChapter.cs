/*
 * Runs a chapter-selection menu. On activation it fills each chapter entry from the selected
 * player's save data, scrolls to the last used chapter, and slides the panels in with DOTween. The
 * scroll-snap component reports the centred entry through SetHighlightedChapter, which stores it
 * in selectedChapterList. SelectChapter either scrolls a different entry into view or, for the
 * highlighted entry, opens level selection when it is unlocked and offers a purchase when it is
 * locked. CheckPurchase reads that same selectedChapterList, so an entry must be highlighted or
 * offered for purchase before it runs.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BelviriaMenuChapter: BelviriaMenu
{
	public BelviriaMenuLevelSelection levelSelection;
	
	public BelviriaChapterList[] allChapterList;
	/// <summary>
	/// Shared by SetHighlightedChapter, SelectChapterButton and CheckPurchase; while it is null,
	/// CheckPurchase only plays the select sound.
	/// </summary>
	private BelviriaChapterList selectedChapterList;
	
	public RectTransform midPanel;
	public Text chapterName;
	public Text chapterDescription;
	public CanvasGroup textCanvas;
    public Text totalCoinText;
    public BelviriaBuyChapterDialog buyChapterDialog;
	
	public BelviriaCuteForagerChapterScrollSnap scrollSnap;

	public override void Activate(GameObject lastActiveGO)
	{
		base.Activate(lastActiveGO);
		UpdateChapterData();
		AnimateIn();
		RefreshCoinInfo();
	}
	
	public void UpdateChapterData()
	{
		BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData();
		int chapterLength = allChapterList.Length;
		for(int i = 0; i < chapterLength; i++)
		{
			// List entry i is paired with save entry i by position, not by id; for example, 5 list
			// entries and 3 save entries updates only indices 0 to 2 and leaves the rest
			// unchanged.
			if (i >= savePlayer.chapterSaveData.Length) break;
			
			BelviriaChapterData chapterData = BelviriaGameData.GetChapterData(savePlayer.chapterSaveData[i].id);
			// Chapters whose data has an empty ID are skipped, so their entry keeps whatever state
			// it already showed.
			if (!string.IsNullOrEmpty(chapterData.chapterID))
			{
				if (!chapterData.comingSoon)
				{
					//update choice
					string finishedAmount = savePlayer.GetCompletedLevelInChapter(savePlayer.chapterSaveData[i].id) + "/" + savePlayer.GetChapterLevelLength(savePlayer.chapterSaveData[i].id);
					// Unlocked chapters show completed over total, for example 3 finished of 10
					// levels gives "3/10".
					if (!savePlayer.chapterSaveData[i].locked)
					{
						allChapterList[i].SetFinishedText(finishedAmount);
					}
					else
					{
						allChapterList[i].SetFinishedText("Locked");
					}
					allChapterList[i].SetLocked(savePlayer.chapterSaveData[i].locked);
					allChapterList[i].SetFinished(savePlayer.chapterSaveData[i].finished);
					allChapterList[i].coreBtn.interactable = true;
					allChapterList[i].chapterButton.interactable = true;
				}
				else
				{
					// Coming-soon chapters are drawn locked and unfinished, and both buttons are
					// disabled so the entry cannot be tapped.
					allChapterList[i].SetFinishedText("Coming Soon");
					allChapterList[i].SetLocked(true);
					allChapterList[i].SetFinished(false);
					allChapterList[i].coreBtn.interactable = false;
					allChapterList[i].chapterButton.interactable = false;
				}
			}
		}
		SelectUsedChapter(savePlayer.curSelectedChapter);
	}
	
	public void SelectUsedChapter(string usedChapter)
	{
		int arrLength = allChapterList.Length;
		for(int i = 0; i < arrLength; i++)
		{
			// Every entry whose id matches triggers a scroll; if none match, the view does not
			// move.
			if(allChapterList[i].id == usedChapter)
			{
				scrollSnap.ScrollContent(allChapterList[i].GetComponent<RectTransform>());
			}
		}
	}
	
	private void SelectChapterButton(BelviriaChapterList chapterList)
	{
		BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData();
		BelviriaChapterData chapterData = BelviriaGameData.GetChapterData(chapterList.id);
		if (!string.IsNullOrEmpty(chapterData.chapterID))
		{
			// Non-purchasable chapters fall through here with no dialog and no sound.
			if(chapterData.purchasable)
			{
				selectedChapterList = chapterList;
				
				//need to unlock previous chapter before purchasing next
				if (chapterData.chapterToUnlock != -1)
				{
                    // The buy dialog handles chapters that depend on another chapter; otherwise a
                    // plain confirmation is shown. Both paths end in CheckPurchase.
                    buyChapterDialog.Activate(chapterData);
				}
				else
				{
					BelviriaDialogController.core.AddDialog(DIALOG_TYPE.INGAME, string.Empty, "Buy this Chapter for " + chapterData.price + " Coins?", 2, CheckPurchase, null);
				}
			}
		}
	}
    
    public void AskToBuyChapter()
    {
        if (BelviriaResource.instance != null)
            BelviriaResource.instance.PlaySelectSFX();
        
        // Buys whatever chapter is currently held in selectedChapterList, which is the highlighted
        // entry.
        BelviriaDialogController.core.AddDialog(DIALOG_TYPE.INGAME, string.Empty, "Buy this Chapter?", 2, CheckPurchase, null);
    }

	public void CheckPurchase()
	{
		bool playUnselectSFX = true;
		
		if (selectedChapterList != null)
		{
			BelviriaChapterData chapterData = BelviriaGameData.GetChapterData(selectedChapterList.id);
			if (!string.IsNullOrEmpty(chapterData.chapterID))
			{
				BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData();
				// A player with 500 coins buying a 300-coin chapter is left with 200; at exactly
				// 300 the purchase still succeeds and leaves 0.
				if (savePlayer.coins >= chapterData.price)
				{
					savePlayer.coins -= chapterData.price;
					savePlayer.UnlockChapter(selectedChapterList.id);
					savePlayer.curSelectedChapter = selectedChapterList.id;
					// Saving happens after the deduction, the unlock and the current-chapter
					// change, so all three persist together. UpdateChapterData then redraws the
					// entries with the new unlock.
					savePlayer.SavePlayerData();
					if (BelviriaResource.instance != null) BelviriaResource.instance.PlaySE(BelviriaResource.instance.getCoinSfx);
					MainMenu.core.RefreshAllCoinInfo();
					UpdateChapterData();
                    
                    BelviriaServiceAnalytics.core.Log("Buy_Chapter_" + selectedChapterList.id, "Chapter");
                    
                    buyChapterDialog.Deactivate();
					playUnselectSFX = false;
				}
				else
				{
					//need more coin dialog
					BelviriaDialogController.core.AddDialog(DIALOG_TYPE.INGAME, string.Empty, "You don't have enough Coins.\nBuy Coins?", 2, MainMenu.core.OnPlusCoinTriggered, null);
				}
			}
		}
		
		// Only a successful purchase skips this, because it plays the coin sound instead.
		if (playUnselectSFX)
		if (BelviriaResource.instance != null)
			BelviriaResource.instance.PlaySelectSFX();
	}
	
	public void RefreshCoinInfo()
	{
		totalCoinText.text = BelviriaUserData.GetSelectedPlayerData().coins.ToString();
		totalCoinText.ConvertToMoneyFormat();
	}
	
	public override void Deactivate()
	{
		base.Deactivate();
		AnimateOut();
	}
	
	public void AnimateIn()
	{
		// The panel starts 900 units below its rest position and rises to 0 over half a second
		// with an overshoot.
		midPanel.anchoredPosition = new Vector2(0, -900);
		midPanel.DOAnchorPosY(0, 0.5f).SetEase(Ease.OutBack);
		textCanvas.alpha = 0;
		textCanvas.DOFade(1, 0.5f);
		BelviriaMenuBottom.core.AnimateIn(false, true, false);
	}
	
	public void AnimateInTopPanel()
	{
		if (topPanel != null)
		{
			// The panel starts at y 75 and moves to -50 after a 0.2 s delay; AnimateOutTopPanel
			// returns it to 75.
			topPanel.anchoredPosition = new Vector2(0, 75);
			
			topPanel.DOAnchorPosY(-50, 0.3f).SetDelay(0.2f);
		}
	}
	
	public void AnimateOutTopPanel()
	{
		if (topPanel != null)
		{
			topPanel.DOAnchorPosY(75, 0.3f);
		}
	}
	
	public void AnimateOut()
	{
		// The exit tweens are shorter than the entry ones and leave the panel at the same -900
		// start point.
		midPanel.DOAnchorPosY(-900, 0.25f);
		textCanvas.DOFade(0, 0.2f);
		BelviriaMenuBottom.core.AnimateOut(false, true, false);
	}
	
	protected override void DeactivateComplete()
	{
		base.DeactivateComplete();
	}
	
	public void SetHighlightedChapter(int index)
	{
		// An index outside allChapterList throws here.
		selectedChapterList = allChapterList[index];
		
		BelviriaChapterData chapterData = BelviriaGameData.GetChapterData(selectedChapterList.id);
		if (!string.IsNullOrEmpty(chapterData.chapterID))
		{
			chapterName.text = "Chapter " + chapterData.chapterID;
			chapterDescription.text = chapterData.chapterDescription;
		}
		else
		{
			chapterName.text = "Chapter Unavailable";
			chapterDescription.text = "Unavailable";
		}
	}
	
	public void SelectChapter(BelviriaChapterList chapterList)
	{
		// The first tap on an entry that is not centred only scrolls it into view. A tap on the
		// already-highlighted entry continues below.
		if (selectedChapterList != chapterList)
		{
			scrollSnap.ScrollContent(chapterList.GetComponent<RectTransform>());
			return;
		}
		
		if (BelviriaResource.instance != null)
			BelviriaResource.instance.PlaySelectSFX();
		
		BelviriaChapterData chapterData = BelviriaGameData.GetChapterData(selectedChapterList.id);
		if (!string.IsNullOrEmpty(chapterData.chapterID))
		{
			BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData();
			BelviriaSavePlayer.ChapterSaveData chapterSaveData = savePlayer.GetChapterSaveData(chapterData.chapterID);
			
			if (!string.IsNullOrEmpty(chapterSaveData.id))
			{
				//open next selection menu based on chapterid
				if (!chapterSaveData.locked)
				{
					AnimateOutTopPanel();
					AnimateOut();
					levelSelection.SetChapterList(selectedChapterList);
					levelSelection.Activate(gameObject);
					savePlayer.curSelectedChapter = selectedChapterList.id;
				}
				else
				{
					//ask to purchase chapter
					SelectChapterButton(chapterList);
				}
			}
		}
	}
}
