/*
 * Fills a chapter purchase dialog with the chapter's name, how the chapter unlocks and its price,
 * and passes a buy press on to the chapter menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class BelviriaBuyChapterDialog : BelviriaCustomDialog
{
	public BelviriaMenuChapter menuChapter;
	public Text chapterNameText;
	public Text requirementText;
	public Text priceText;

	public void Activate(BelviriaChapterData chapterData)
	{
		base.Activate();

		chapterNameText.text = "Chapter " + chapterData.chapterID;
		// -1 means no chapter unlocks it, so buying is the only way in.
		if (chapterData.chapterToUnlock != -1)
		{
			requirementText.text = "Finish Chapter " + chapterData.chapterToUnlock + " to unlock it\nor buy it now";
		}
		else
		{
			requirementText.text = "Buy this Chapter now";
		}

		priceText.text = chapterData.price.ToString();
		// For example, 12000 is shown as 12,000.
		priceText.ConvertToMoneyFormat();
	}

	public void OnBuyTriggered()
	{
		menuChapter.AskToBuyChapter();
	}

	public void OnCloseTriggered()
	{
		if (BelviriaResource.instance != null)
			BelviriaResource.instance.PlaySelectSFX();

		Deactivate();
	}
}
