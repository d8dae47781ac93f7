/*
 * Shows the object with an endless yoyo scale tween up to bounceScale; Deactivate kills the tween,
 * restores unit scale and hides the object.
 */
using UnityEngine;
using DG.Tweening;

// a badge that bounces while it is shown
public class BelviriaBouncyNotif : MonoBehaviour {

	public float bounceScale = 1.2f;
	public float bounceDuration = 0.4f;

	public void Activate()
	{
		gameObject.SetActive(true);
		transform.DOKill();
		transform.localScale = Vector3.one;
		transform.DOScale(bounceScale, bounceDuration).SetLoops(-1, LoopType.Yoyo);
	}

	public void Deactivate()
	{
		transform.DOKill();
		transform.localScale = Vector3.one;
		gameObject.SetActive(false);
	}
}
