/*
 * Slides menu panels in and out with DOTween and keeps a shared stack of screens hidden behind
 * open menus. Activate pushes the caller's screen and hides it only when the top panel's slide-in
 * finishes. Deactivate pops and reshows that screen at once, then deactivates the menu after the
 * slide-out. freezeEscapeBtn is true while a transition runs and false once it ends. When the last
 * open menu closes outside gameplay, MainMenu.core is reset, then animated.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;

public class BelviriaMenu : BelviriaMonoBehaviour {
	
	public RectTransform topPanel;
	public RectTransform backgroundPanel;
    public static List<BelviriaMenu> activeMenus = new List<BelviriaMenu>();

    /// <summary>
    /// This static stack is shared by every menu, and its last entry belongs to the most recent
    /// menu that was activated with a screen.
    /// </summary>
    public static List<GameObject> lastDeactivateGO = new List<GameObject>();
    // whether this menu's activation put its previous screen on lastDeactivateGO
    private bool pushedLastGO;
	
    public bool IsInited = false;

	#region METHODS

    public static bool freezeEscapeBtn = true;

    public virtual void Init()
    {
        IsInited = true;
    }
		
	public virtual void Activate(GameObject lastActiveGO)
	{
        freezeEscapeBtn = true;

        pushedLastGO = lastActiveGO != null;
        if (lastActiveGO != null)
        {
            lastDeactivateGO.Add(lastActiveGO);
        }
        
		// These are the off-screen start positions, 75 up and 810 to the right, so every
		// activation replays the slide from the same place.
		if (topPanel != null) topPanel.anchoredPosition = new Vector2(0,75);
		if (backgroundPanel != null) backgroundPanel.anchoredPosition = new Vector2(810,0);
		
		
		this.gameObject.SetActive(true);
		
		if (topPanel != null)
			topPanel.DOAnchorPosY(-50,0.3f).SetDelay(0.2f).OnComplete(DeactivateLastGO);
		else
			DeactivateLastGO();
        if (backgroundPanel != null)
			backgroundPanel.DOAnchorPosX(0,0.3f);

        activeMenus.Add(this);

        if(!IsInited)
            Init();
	}

    /// <summary>
    /// If this menu was activated with null, the entry hidden here is whatever an earlier menu
    /// pushed.
    /// </summary>
    protected virtual void DeactivateLastGO()
    {
        int count = lastDeactivateGO.Count;
        if (count > 0)
        {
            lastDeactivateGO[count - 1].SetActive(false);
        }

        freezeEscapeBtn = false;
    }
		
	public virtual void Deactivate()
	{
        int count = lastDeactivateGO.Count;
        // The pop happens only if this menu pushed, so a menu opened with null leaves another
        // menu's screen on the stack.
        if (count > 0 && pushedLastGO)
        {
            lastDeactivateGO[count - 1].SetActive(true);
            lastDeactivateGO.RemoveAt(count - 1);
        }
		if (topPanel != null) topPanel.DOAnchorPosY(75,0.3f).OnComplete(DeactivateComplete);
        if (backgroundPanel != null) backgroundPanel.DOAnchorPosX(810,0.3f);

        if (BelviriaResource.instance != null)
            BelviriaResource.instance.PlaySelectSFX();
        activeMenus.Remove(this);

        // InitAnimation runs now, and Animate runs in DeactivateComplete after the 0.3 s
        // slide-out, so the main menu is reset before it animates.
        if (activeMenus.Count == 0 && !BelviriaGameData.fromGameplay && MainMenu.core != null)
        {
            MainMenu.core.InitAnimation();
        }
        freezeEscapeBtn = true;
        // Without a top panel no tween callback exists, so completion runs synchronously here.
        if (topPanel == null) DeactivateComplete();
	}
	
	protected virtual void DeactivateComplete()
	{
        this.gameObject.SetActive(false );

        if (activeMenus.Count == 0 && !BelviriaGameData.fromGameplay && MainMenu.core != null)
        {
            MainMenu.core.Animate();
        }

        freezeEscapeBtn = false;
	}
		
	#endregion
}
