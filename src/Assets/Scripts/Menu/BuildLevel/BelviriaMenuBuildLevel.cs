using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Build menu with one sign per slot. Each activation clears the slots, fetches the player's levels
/// from the server, slides the signs in, and shows bottom buttons that match the selected slot.
/// </summary>
public class BelviriaMenuBuildLevel : BelviriaMenu
{
  	public BelviriaBuildList[] allBuildList;
	private BelviriaBuildList selectedBuildList;
	public BelviriaPlatformEditor platformEditor;
	public GameObject playBtnGO;
	public GameObject editBtnGO;
	public GameObject deleteBtnGO;
	public GameObject challengeBtnGO;
	public GameObject rewardBtnGO;
	public GameObject createBtnGO;
	public RectTransform playBtnTF;
	public RectTransform editBtnTF;
	public RectTransform deleteBtnTF;
	public RectTransform challengeBtnTF;
	public RectTransform rewardBtnTF;
	public RectTransform createBtnTF;
	public Button rewardBtn;
	/// <summary>
	/// True only after a successful server load. Deactivate slides the signs out only when it is
	/// set.
	/// </summary>
	private bool IsListLoaded = false;
	/// <summary>
	/// Duration in seconds of the bottom button pop-in tween.
	/// </summary>
	private float buttomAnimAppearSpeed = 0.25f;
	public ScrollRect menuScrollRect;
	
	public override void Init()
	{
		base.Init();
	}
	
    public override void Activate(GameObject lastActiveGO)
	{
		base.Activate(lastActiveGO);	
		IsListLoaded = false;
		selectedBuildList = null;
		
		//refresh signs
		InitingAllBuildListData();
		ResetAllBottomButtonTweenAndPosition();
		
		// The normalized position (0, 1) scrolls the list to the top.
		menuScrollRect.normalizedPosition = new Vector2(0, 1);
		
		
		BelviriaMenuBottom.core.AnimateOut(true, true, true);
		// Puts every sign off to the right at x = 590 so AnimateBuildList can slide it in.
		InitBuildListStartPosition();
		
		BelviriaDialogController.core.AddDialog(DIALOG_TYPE.LOADING, string.Empty, "Getting Level Data...", BelviriaDialogController.Submit.NONE);
		//get from server
		BelviriaMysqlConnector.core.OnGetLevelFinish += GetLevelListDataFromServerComplete;
		BelviriaMysqlConnector.core.GetLevelFromServer();
		
		BelviriaServiceAnalytics.core.SendView("Scene_BuildLevel");
	}
	
	private void GetLevelListDataFromServerComplete(BelviriaXML xmlDoc)
	{
		// Unsubscribe first so the next activation's request does not also run this handler.
		BelviriaMysqlConnector.core.OnGetLevelFinish -= GetLevelListDataFromServerComplete;
		BelviriaDialogController.core.RemoveAllDialog();
		if (xmlDoc != null)
		{
			BelviriaXMLNode xmlNode;
			// Only the first Data node is read.
			BelviriaXMLNode datanode = new BelviriaXMLNode(xmlDoc.SelectNodes("Data")[0]);
			if (datanode != null)
			{
				string error = datanode.GetAttributes("error");
				// The server reports success as error "0"; any other value is shown to the player
				// as the error code.
				if (error == "0")
				{
					bool allowGlobalRandom;
					if (datanode.GetAttributes("globalRandom") == "1") allowGlobalRandom = true;
					else allowGlobalRandom = false;
					
					int totalChild = datanode.GetChildNodesLength();
					if (totalChild > 0)
					{
						for (int i=0; i<totalChild; i++)
						{
							xmlNode = new BelviriaXMLNode(datanode.ChildNodes()[i]);
							if (xmlNode.Name == "Level")
							{
								// int.Parse throws if an attribute is missing or not numeric.
								int level_id = int.Parse(xmlNode.GetAttributes("level_id"));
								string level_name = xmlNode.GetAttributes("level_name");
								string level_data = xmlNode.GetAttributes("level_data");
								int slot_index = int.Parse(xmlNode.GetAttributes("slot_index"));
								int likes = int.Parse(xmlNode.GetAttributes("likes"));
								string win_data = xmlNode.GetAttributes("win_data");
								string lose_data = xmlNode.GetAttributes("lose_data");
								
								if (BelviriaGameData.showLogs) Debug.Log(level_name + " - " + likes + " - " + win_data + " - " + lose_data + " - " + slot_index);
								// Entries whose slot index is past the end of the array are
								// ignored.
								if (slot_index < allBuildList.Length)
								{
									allBuildList[slot_index].slotIndex = slot_index;
									allBuildList[slot_index].SetLevelData(level_id, level_name, level_data, likes, win_data, lose_data);
								}
							}
						}
					}
					// Set even when no Level children came back, so all slots slide in as empty.
					IsListLoaded = true;
					AnimateBuildList();
				}
				else
				{
					if (BelviriaDialogController.core != null) 
						BelviriaDialogController.core.AddDialog(DIALOG_TYPE.NOTIF, string.Empty, "Get level failed!\nError Code : " + error, BelviriaDialogController.Submit.OK);
				}
			}
		}
		else
		{
			if (BelviriaDialogController.core != null) 
				BelviriaDialogController.core.AddDialog(DIALOG_TYPE.NOTIF, string.Empty, "Get level failed!\nPlease check your Internet Connection!", BelviriaDialogController.Submit.OK);
		}
		
		if (BelviriaResource.instance != null)
			BelviriaResource.instance.PlaySelectSFX();
	}
	
	protected override void DeactivateLastGO()
	{
		base.DeactivateLastGO();
		// Hides the current background while this menu is shown; Deactivate enables it again.
		BelviriaBackgroundSwitcher.core.DisableCurrentActiveBG();
	}
		
	public override void Deactivate()
	{
		base.Deactivate();
		BelviriaBackgroundSwitcher.core.EnableCurrentActiveBG();
		// Signs slide out to the left (x = -590) only if they were slid in. Hidden signs are
		// skipped.
		if (IsListLoaded)
		{
			int arrLength = allBuildList.Length;
			for(int i = 0; i < arrLength; i++)
			{
				RectTransform rectTF = allBuildList[i].GetComponent<RectTransform>();
				if (rectTF.gameObject.activeSelf)
				{
					rectTF.DOAnchorPosX(-590, 0.12f);
				}
			}
		}
		
		IsListLoaded = false;
		if (selectedBuildList != null)
		{
			selectedBuildList.Deselected();
		}
		ResetAllBottomButtonTweenAndPosition();
	}
	
	private void InitBuildListStartPosition()
	{
		int arrLength = allBuildList.Length;
		for(int i = 0; i < arrLength; i++)
		{
			RectTransform signTF = allBuildList[i].GetComponent<RectTransform>();
			Vector2 anchoredPos = signTF.anchoredPosition;
			anchoredPos.x = 590;
			signTF.anchoredPosition = anchoredPos;
		}
	}
	
	private void AnimateBuildList()
	{
		int arrLength = allBuildList.Length;
		for(int i = 0; i < arrLength; i++)
		{
			RectTransform signTF = allBuildList[i].GetComponent<RectTransform>();
			// The signs are staggered: slot i starts after (i+1)*0.1 s, so the third sign (i = 2)
			// starts at 0.3 s.
			signTF.DOAnchorPosX(0, 0.5f).SetEase(Ease.OutBack).SetDelay((i + 1)*0.1f);
		}
	}
	
	public void OnSelectLevelList(BelviriaBuildList buildList)
	{
		if (selectedBuildList != null)
		{
			// Reselecting the current slot does nothing and plays no sound.
			if (selectedBuildList == buildList)
				return;
			selectedBuildList.Deselected();
		}
		selectedBuildList = buildList;
		selectedBuildList.Selected();	
		if (selectedBuildList.IsExist)
		{
			// The reward button is usable only when at least one player lost the level.
			if (selectedBuildList.totalLosePlayer > 0)
				rewardBtn.interactable = true;
			else
				rewardBtn.interactable = false;
			
			AnimateExistListSelection();
		}
		else
		{
			AnimateEmptyListSelection();
		}
		if (BelviriaResource.instance != null)
			BelviriaResource.instance.PlaySelectSFX();
	}
	
	public void OnPlayLevel()
	{
		if (selectedBuildList == null)
			return;
		
		if (BelviriaResource.instance != null)
			BelviriaResource.instance.PlaySelectSFX();
		
		BelviriaServiceAnalytics.core.Log("OnClickPlayLevel");
	}
	
	public void OnEditLevel()
	{
		if (selectedBuildList == null)
			return;
		if (selectedBuildList.IsExist)
		{
			// The shared lastDeactivateGO list is cleared before handing control to the platform
			// editor.
			BelviriaMenu.lastDeactivateGO.Clear();
			Deactivate();
			// Only editing passes the existing name as the editor's default; creating leaves it as
			// it was.
			platformEditor.curDefaultLevelName = selectedBuildList.levelName.text;
			platformEditor.Activate(selectedBuildList.levelData, selectedBuildList.objectData, selectedBuildList.slotIndex, selectedBuildList.levelID);
		}
		
		if (BelviriaResource.instance != null)
			BelviriaResource.instance.PlaySelectSFX();
		
		BelviriaServiceAnalytics.core.Log("OnClickEditLevel");
	}
	
	public void OnCreateLevel()
	{
		if (selectedBuildList == null)
			return;
		
		//open platform editor
		if (!selectedBuildList.IsExist)
		{
			BelviriaMenu.lastDeactivateGO.Clear();
			Deactivate();
			platformEditor.Activate(selectedBuildList.levelData, selectedBuildList.objectData, selectedBuildList.slotIndex, selectedBuildList.levelID);
		}
		if (BelviriaResource.instance != null)
			BelviriaResource.instance.PlaySelectSFX();
		
		BelviriaServiceAnalytics.core.Log("OnClickCreateLevel");
	}
	
	public void OnDeleteLevel()
	{
		if (selectedBuildList == null)
			return;
		
		//ask dialog
		if (BelviriaDialogController.core != null)
		{
			// Nothing is deleted until the player presses OK, which runs OnDeleteLevelConfirm.
			BelviriaDialogController.core.AddDialog(DIALOG_TYPE.INGAME, string.Empty, "Are you sure you want to delete this level?\nThis action can not be undone.", BelviriaDialogController.Submit.OK_Cancel, OnDeleteLevelConfirm);
		}
		
		if (BelviriaResource.instance != null)
			BelviriaResource.instance.PlaySelectSFX();
		
		BelviriaServiceAnalytics.core.Log("OnClickDeleteLevel");
	}
	
	private void OnDeleteLevelConfirm()
	{
		BelviriaDialogController.core.AddDialog(DIALOG_TYPE.LOADING, string.Empty, "Deleting Data...", BelviriaDialogController.Submit.NONE);
		BelviriaMysqlConnector.core.OnDeleteLevelFinish += OnDeleteLevelComplete;
		// The slot and level ID are read from the selection at the moment of confirmation.
		BelviriaMysqlConnector.core.DeleteLevel(selectedBuildList.slotIndex, selectedBuildList.levelID);
	}

	void OnDeleteLevelComplete(BelviriaXML xmlDoc)
	{
		BelviriaMysqlConnector.core.OnDeleteLevelFinish -= OnDeleteLevelComplete;
		BelviriaDialogController.core.RemoveAllDialog();
		if (xmlDoc != null)
		{
			BelviriaXMLNode datanode = new BelviriaXMLNode(xmlDoc.SelectNodes("Data")[0]);
			if (datanode != null)
			{
				string error = datanode.GetAttributes("error");
				if (error == "0")
				{
					BelviriaDialogController.core.AddDialog(DIALOG_TYPE.NOTIF, string.Empty, "Level has been deleted successfully.", BelviriaDialogController.Submit.OK);
					// On success the slot becomes empty and the bottom buttons switch to Create.
					selectedBuildList.SetEmpty();
					AnimateEmptyListSelection();
					BelviriaServiceAnalytics.core.Log("OnDeleteLevelComplete");
				}
				else
				{
					if (BelviriaDialogController.core != null) 
						BelviriaDialogController.core.AddDialog(DIALOG_TYPE.NOTIF, string.Empty, "Delete level failed!\nError Code : " + error, BelviriaDialogController.Submit.OK);
				}
			}
		}
		else
		{
			if (BelviriaDialogController.core != null) 
				BelviriaDialogController.core.AddDialog(DIALOG_TYPE.NOTIF, string.Empty, "Delete level failed!\nPlease check your Internet Connection!", BelviriaDialogController.Submit.OK);
		}
		
		if (BelviriaResource.instance != null)
			BelviriaResource.instance.PlaySelectSFX();
	}
	
	public void OnChallengeLevel()
	{
		if (selectedBuildList == null)
			return;
		
		if (BelviriaResource.instance != null)
			BelviriaResource.instance.PlaySelectSFX();
		
		BelviriaServiceAnalytics.core.Log("OnClickChallengeLevel");
	}

	public void OnCollectReward()
	{
		if (selectedBuildList == null)
			return;
		if (BelviriaDialogController.core != null)
		{
			// The reward is totalLosePlayer × COMPLETED_ONLINE_LEVEL_BONUS_COIN; with 3 losers and
			// a bonus of 50 that is 150 coins.
			BelviriaDialogController.core.AddDialog(DIALOG_TYPE.INGAME, string.Empty, "Player won your level : " + selectedBuildList.totalWinPlayer +
				                                                                "\nPlayer lost your level : " + selectedBuildList.totalLosePlayer + 
				                                                                "\nYour reward : " + (selectedBuildList.totalLosePlayer * BelviriaGameData.COMPLETED_ONLINE_LEVEL_BONUS_COIN) + " coins", BelviriaDialogController.Submit.OK_Cancel, OnCollectRewardConfirm);
		}
		
		if (BelviriaResource.instance != null)
			BelviriaResource.instance.PlaySelectSFX();
		
		BelviriaServiceAnalytics.core.Log("OnClickCollectRewardLevel");
	}
	
	private void OnCollectRewardConfirm()
	{
		BelviriaDialogController.core.AddDialog(DIALOG_TYPE.LOADING, string.Empty, "Collecting Reward...", BelviriaDialogController.Submit.NONE);
		BelviriaMysqlConnector.core.OnClaimRewardLevelFinish += OnCollectRewardComplete;
		BelviriaMysqlConnector.core.ClaimRewardLevel(selectedBuildList.levelID);
	}
	
	void OnCollectRewardComplete(BelviriaXML xmlDoc)
	{
		BelviriaMysqlConnector.core.OnClaimRewardLevelFinish -= OnCollectRewardComplete;
		BelviriaDialogController.core.RemoveAllDialog();
		
		if (xmlDoc != null)
		{
			BelviriaXMLNode datanode = new BelviriaXMLNode(xmlDoc.SelectNodes("Data")[0]);
			if (datanode != null)
			{
				string error = datanode.GetAttributes("error");
				if (error == "0")
				{
					// Recomputed from the same counts with the same formula as the dialog, before
					// those counts are zeroed below.
					int wonCoin = selectedBuildList.totalLosePlayer * BelviriaGameData.COMPLETED_ONLINE_LEVEL_BONUS_COIN;
					if (BelviriaDialogController.core != null) 
						BelviriaDialogController.core.AddDialog(DIALOG_TYPE.NOTIF, string.Empty, "Congratulation!\nYou got " + wonCoin + " coins!", BelviriaDialogController.Submit.OK);
					
					//get coins
					BelviriaSavePlayer selectedSavePlayer = BelviriaUserData.GetSelectedPlayerData();
					if (selectedSavePlayer != null)
					{
						// Coins are added and saved locally only after the server confirms the
						// claim.
						selectedSavePlayer.coins += wonCoin;
						selectedSavePlayer.SavePlayerData();
						MainMenu.core.RefreshAllCoinInfo();
						if (BelviriaResource.instance != null) BelviriaResource.instance.PlaySE(BelviriaResource.instance.getCoinSfx);
					}
					
					//reset player win - lose
					selectedBuildList.totalWinPlayer = 0;
					selectedBuildList.totalLosePlayer = 0;
					//turn off reward
					rewardBtn.interactable = false;
					selectedBuildList.rewardNotif.Deactivate();
					
					BelviriaServiceAnalytics.core.Log("CollectRewardLevelComplete");
				}
				else
				{
					if (BelviriaDialogController.core != null) 
						BelviriaDialogController.core.AddDialog(DIALOG_TYPE.NOTIF, string.Empty, "Collect reward failed!\nError Code : " + error, BelviriaDialogController.Submit.OK);
				}
			}
		}
		else
		{
			if (BelviriaDialogController.core != null) 
				BelviriaDialogController.core.AddDialog(DIALOG_TYPE.NOTIF, string.Empty, "Collect reward failed!\nPlease check your Internet Connection!", BelviriaDialogController.Submit.OK);
		}
		if (BelviriaResource.instance != null)
			BelviriaResource.instance.PlaySelectSFX();
	}
	
	public void AnimateEmptyListSelection()
	{
		// The reset kills running tweens and moves the buttons to y = -170 first, so each pop-in
		// starts from below.
		ResetAllBottomButtonTweenAndPosition();
		rewardBtnGO.gameObject.SetActive(false);
		editBtnGO.gameObject.SetActive(false);
		deleteBtnGO.gameObject.SetActive(false);
		createBtnGO.gameObject.SetActive(true);
		createBtnTF.DOAnchorPosY(0, buttomAnimAppearSpeed).SetEase(Ease.OutBack);
	}
	
	public void AnimateExistListSelection()
	{
		ResetAllBottomButtonTweenAndPosition();
		rewardBtnGO.gameObject.SetActive(true);
		editBtnGO.gameObject.SetActive(true);
		deleteBtnGO.gameObject.SetActive(true);
		createBtnGO.gameObject.SetActive(false);
		
		editBtnTF.DOAnchorPosY(0, buttomAnimAppearSpeed).SetEase(Ease.OutBack);
		// Staggered by 0.05 s steps: edit, then reward, then delete.
		rewardBtnTF.DOAnchorPosY(0, buttomAnimAppearSpeed).SetEase(Ease.OutBack).SetDelay(0.05f);
		deleteBtnTF.DOAnchorPosY(0, buttomAnimAppearSpeed).SetEase(Ease.OutBack).SetDelay(0.1f);
	}
	
	private void ResetAllBottomButtonTweenAndPosition()
	{
		DOTween.Kill(playBtnTF);
		DOTween.Kill(rewardBtnTF);
		DOTween.Kill(editBtnTF);
		DOTween.Kill(deleteBtnTF);
		DOTween.Kill(createBtnTF);

		// Hidden position below the visible area; buttons tween from here up to y = 0.
		Vector2 enterPosition = new Vector2(0, -170);
		playBtnTF.anchoredPosition = enterPosition;
		rewardBtnTF.anchoredPosition = enterPosition;
		editBtnTF.anchoredPosition = enterPosition;
		deleteBtnTF.anchoredPosition = enterPosition;
		createBtnTF.anchoredPosition = enterPosition;
	}
	
	private void InitingAllBuildListData()
	{
		int arrLength = allBuildList.Length; 
		for(int i = 0; i < arrLength; i++)
		{
			// Each slot's index equals its array position; the number shown to the player is
			// 1-based.
			allBuildList[i].slotIndex = i;
			allBuildList[i].SetNumber(i + 1);
			allBuildList[i].SetEmpty();
		}
	}
}
