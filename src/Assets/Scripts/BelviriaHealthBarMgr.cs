/*
 * Shows health as a fill bar and a number that slide in from a start position. Init sets the
 * maximum and snaps the bar back, but it leaves curHealth untouched, so ResetAllHealthItems must
 * follow to fill the bar.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BelviriaHealthBarMgr : MonoBehaviour
{
	public RectTransform rootTransform;
    public Image bg;
    public Image bar;

	public Text healthText;

    public int maxHealth = 0;
	public int curHealth;
	
	public void Init(int maxHealth)
	{
		this.maxHealth = maxHealth;
		InitAnimation();
	}
	
	[ContextMenu("Reset Health")]
	public void ResetAllHealthItems()
	{
		curHealth = maxHealth;
		UpdateHealth();
	}
	
	[ContextMenu("Decrease Health")]
	public void DecreaseHealth()
	{
		curHealth--;
		
		if (curHealth < 0)
		{
			curHealth = 0;
		}
		
		UpdateHealth();
	}

    public void InitAnimation()
	{
        // Stops any slide still running so it cannot override the snap to the start position.
        rootTransform.DOKill();
        rootTransform.anchoredPosition = new Vector2(190.5f, 55);
	}

	
	public void Animate()
	{
        rootTransform.DOAnchorPosY(-184, 0.5f).SetEase(Ease.OutQuad);
	}
	
	public void AnimateOut()
	{
		InitAnimation();
	}
	
	public void UpdateHealth()
	{
		healthText.text = curHealth.ToString();
        // The fill is the health fraction, so 3 of 4 gives 0.75.
        bar.fillAmount = (float)curHealth / (float)maxHealth;
	}
}
