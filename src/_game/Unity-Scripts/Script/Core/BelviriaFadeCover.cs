using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

// a full-screen cover faded in (opaque) and out (clear); it is off while clear
public abstract class BelviriaFadeCover : BelviriaMonoBehaviour
{
	public Image cover;
	
	public void Show()
	{
		SetAlpha(1);
	}
	
	public void Hide()
	{
		SetAlpha(0);
	}
	
	// to opaque, then the callback (may be null)
	public void FadeIn(float duration, System.Action callback)
	{
		Fade(1, duration, callback);
	}
	
	public void FadeOut(float duration, System.Action callback = null)
	{
		Fade(0, duration, callback);
	}
	
	protected void SetAlpha(float alpha)
	{
		cover.DOKill();
		Color color = cover.color;
		color.a = alpha;
		cover.color = color;
		cover.gameObject.SetActive(alpha > 0);
	}
	
	protected void Fade(float alpha, float duration, System.Action callback)
	{
		cover.DOKill();
		cover.gameObject.SetActive(true);
		cover.DOFade(alpha, duration).OnComplete(() => {
			if(alpha == 0)
				cover.gameObject.SetActive(false);
			if(callback != null)
				callback();
		});
	}
}
