/*
 * Shows a chapter entry in a menu list. SetLocked shows the lock icon and dims the front image to
 * dark grey at 0.7 alpha, or hides the icon and restores white; SetFinishedText writes the
 * chapter's level text.
 */
using UnityEngine;
using DG.Tweening;

using UnityEngine.UI;

public class BelviriaChapterList : BelviriaMenuList {

    public Button   coreBtn;
    public Image    bgImage;
    public Image    lockImage;
    public Image    frontImage;
    public Button   chapterButton;
    public Text     chapterLevelText;
    public void SetLocked(bool cond)
    {
        if (cond)
        {
            lockImage.gameObject.SetActive(true);
            float darkness = 0.2f;
            float transparency = 0.7f;
            frontImage.color = new Color(darkness, darkness, darkness, transparency);
        }
        else
        {
            lockImage.gameObject.SetActive(false);
            frontImage.color = Color.white;

        }
    }

    public void SetFinishedText(string text)
    {
        chapterLevelText.text = text;
    }
    
    public void SetFinished(bool cond)
    {
    }
}
