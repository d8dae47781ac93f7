/*
 * Shows health as a row of items that pop in one after another, each shown full or empty by its
 * index. maxHealth only sets what a reset restores, not how many items exist.
 */
using UnityEngine;
using DG.Tweening;

public class BelviriaHealthMgr : MonoBehaviour
{
	public BelviriaHealthItem[] healthItems;
	
	public Sprite healthFullSprite;
	public Sprite healthEmptySprite;
	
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
		// Killing the tweens first stops an unfinished pop-in before the items shrink to zero.
		for (int j = healthItems.Length, i = 0; i < j; i++)
		{
			DOTween.Kill(healthItems[i].transform);
			healthItems[i].transform.localScale = Vector3.zero;
		}
	}
	
	public void Animate()
	{
		for (int j = healthItems.Length, i = 0; i < j; i++)
		{
			// Each item waits 0.05 s per index, so the fifth item starts at 0.2 s.
			healthItems[i].transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack).SetDelay(0.05f * i);
		}
	}
	
	public void AnimateOut()
	{
		InitAnimation();
	}
	
	public void UpdateHealth()
	{
		for (int j = healthItems.Length, i = 0; i < j; i++)
		{
			// With 2 health and 5 items, items 0–1 show full and items 2–4 show empty.
			if (i < curHealth)
			{
				healthItems[i].SetSprite(healthFullSprite);
			}
			else
			{
				healthItems[i].SetSprite(healthEmptySprite);
			}
		}
	}
}
