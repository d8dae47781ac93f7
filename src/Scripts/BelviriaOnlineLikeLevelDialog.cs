/*
 * Dialog for liking an online level, showing its name, creator and like count. A press on like
 * disables the button. A level without a server entry is counted at once. Any other level posts a
 * like to the server under a loading dialog and waits for OnLikeLevelFinish. On success, the local
 * count and the game manager's like state are updated. A failure shows an error and enables the
 * button again.
 */
using UnityEngine;
using UnityEngine.UI;

public class BelviriaOnlineLikeLevelDialog : BelviriaCustomDialog
{
	public Text levelNameText;
	public Text playerNameText;
	public Text likesText;
	public Button likeBtn;

	/// <summary>
	/// -1 marks a level with no server entry.
	/// </summary>
	private int levelID = -1;
	private int likes;

	public void Activate(int levelID, string levelName, string playerName, int likes)
	{
		base.Activate();

		this.levelID = levelID;
		this.likes = likes;

		levelNameText.text = levelName;
		playerNameText.text = playerName;
		// Creator names longer than 21 characters are cut and end with "...".
		playerNameText.FilterNameByDots(21);
		RefreshLikes();

		// a level is liked once
		likeBtn.interactable = BelviriaGameMgr.core.likeButton.interactable;
	}

	private void RefreshLikes()
	{
		likesText.text = likes.ToString();
		likesText.ConvertToMoneyFormat();
	}

	public void OnLikeTriggered()
	{
		if (BelviriaResource.instance != null)
			BelviriaResource.instance.PlaySelectSFX();

		// Disabled first so a second press cannot send another request while one is pending.
		likeBtn.interactable = false;

		// a generated level has no entry on the server
		if (levelID == -1)
		{
			LikeLevelSuccess();
			return;
		}

		BelviriaDialogController.core.AddDialog(DIALOG_TYPE.LOADING, string.Empty, "Please Wait...", BelviriaDialogController.Submit.NONE);
		// Subscribed just before the post and removed in the handler, so each like runs the
		// handler once.
		BelviriaMysqlConnector.core.OnLikeLevelFinish += OnLikeLevelComplete;
		BelviriaMysqlConnector.core.PostLikeLevel(levelID);
	}

	private void OnLikeLevelComplete(BelviriaXML xmlDoc)
	{
		BelviriaMysqlConnector.core.OnLikeLevelFinish -= OnLikeLevelComplete;
		BelviriaDialogController.core.RemoveAllDialog();

		// A null document means no answer came back. An "error" attribute of "0" means success,
		// and any other value is shown as the error code.
		if (xmlDoc != null)
		{
			BelviriaXMLNode datanode = new BelviriaXMLNode(xmlDoc.SelectNodes("Data")[0]);
			if (datanode != null)
			{
				string error = datanode.GetAttributes("error");
				if (error == "0")
				{
					LikeLevelSuccess();
				}
				else
				{
					likeBtn.interactable = true;
					BelviriaDialogController.core.AddDialog(DIALOG_TYPE.NOTIF, string.Empty, "Like level failed!\nError Code : " + error, BelviriaDialogController.Submit.OK);
				}
			}
		}
		else
		{
			likeBtn.interactable = true;
			BelviriaDialogController.core.AddDialog(DIALOG_TYPE.NOTIF, string.Empty, "Like level failed!\nPlease check your Internet Connection!", BelviriaDialogController.Submit.OK);
		}

		if (BelviriaResource.instance != null)
			BelviriaResource.instance.PlaySelectSFX();
	}

	private void LikeLevelSuccess()
	{
		// The count is raised locally and not reloaded from the server.
		likes++;
		RefreshLikes();

		likeBtn.interactable = false;
		// The game manager's count and both of its like buttons are updated so the level cannot be
		// liked again from the game screen.
		BelviriaGameMgr.core.currentOnlineLevelLikes = likes;
		BelviriaGameMgr.core.likeButton.interactable = false;
		BelviriaGameMgr.core.completeLikeButton.interactable = false;

		BelviriaServiceAnalytics.core.Log("Like_Online_Level", "Gameplay");
	}

	public override void Deactivate()
	{
		base.Deactivate();

		if (BelviriaResource.instance != null)
			BelviriaResource.instance.PlaySelectSFX();
	}
}
