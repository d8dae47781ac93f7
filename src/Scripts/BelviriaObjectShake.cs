using UnityEngine;
using DG.Tweening;

// turns the object a little one way and the other, then back
public class BelviriaObjectShake : MonoBehaviour {
	public float angle = 10f;
	public float duration = 0.2f;

	public void Play() {
		transform.DOKill();
		transform.eulerAngles = Vector3.zero;
		transform.DORotate(new Vector3(0, 0, angle), duration / 4).SetLoops(2, LoopType.Yoyo).OnComplete(ShakeBack);
	}

	void ShakeBack() {
		transform.DORotate(new Vector3(0, 0, -angle), duration / 4).SetLoops(2, LoopType.Yoyo);
	}
}
