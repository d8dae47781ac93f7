/*
 * Shows one stage level as either a normal or a finished button, with coreBtn tracking whichever
 * is current, and forwards a selection to the level selection menu.
 */
using UnityEngine;
using DG.Tweening;

using UnityEngine.UI;

public class BelviriaStageLevelList : BelviriaMenuList {

    public Button       coreBtn;
    public Button       normalBtn;
    public Button       finishedBtn;
    public Text         levelText;
    public Image        lockImage;

    private BelviriaLevelData          levelData;

    private BelviriaMenuLevelSelection  levelSelectionMenu;
    
    public void SetLocked(bool cond)
    {
        if (cond)
        {
            lockImage.gameObject.SetActive(true);
            // Locking always falls back to the normal button and disables it.
            coreBtn = normalBtn;
            normalBtn.gameObject.SetActive(true);
            finishedBtn.gameObject.SetActive(false);
            coreBtn.interactable = false;

        }
        else
        {
            lockImage.gameObject.SetActive(false);
            // Unlocking enables whichever button coreBtn holds, so its effect depends on the last
            // SetFinished call.
            coreBtn.interactable = true;
        }
    }
    
    public void SetFinished(bool cond)
    {
        if (cond)
        {
            coreBtn = finishedBtn;
            normalBtn.gameObject.SetActive(false);
            finishedBtn.gameObject.SetActive(true);
            // A finished level is made clickable even if SetLocked(true) ran before; the
            // unfinished branch leaves interactable as it was.
            coreBtn.interactable = true;
        }
        else
        {
            coreBtn = normalBtn;
            normalBtn.gameObject.SetActive(true);
            finishedBtn.gameObject.SetActive(false);
        }
    }

    public void SetMenuSelection(BelviriaMenuLevelSelection levelSelection)
    {
        levelSelectionMenu = levelSelection;
    }

    public void SetLevelData(BelviriaLevelData levelData)
    {
        this.levelData = levelData;
        levelText.text = levelData.levelID;
    }

    public override void Selected()
    {
        if (levelSelectionMenu != null)
        {
            // levelData must have been set by SetLevelData. Nothing is selected without a menu or
            // with an empty level ID.
            if (!string.IsNullOrEmpty(levelData.levelID))
            {
                levelSelectionMenu.SelectLevel(levelData.levelID);
            }
        }
    }
}
