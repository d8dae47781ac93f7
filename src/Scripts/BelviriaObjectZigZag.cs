/*
 * Bobs the object up by height and back in an endless loop after a delay. The base height is
 * recorded on the first stop only, so every restart or disable snaps back to it without drifting.
 */
using UnityEngine;
using DG.Tweening;

// an item bobbing up and down on its tile
public class BelviriaObjectZigZag : MonoBehaviour {
	public float height = 0.1f;
	public float duration = 0.6f;

	private float baseY;
	private bool baseKnown;

	public void SetDelay(float delay) {
		Stop();
		transform.DOLocalMoveY(baseY + height, duration).SetDelay(delay).SetLoops(-1, LoopType.Yoyo);
	}

	void Stop() {
		transform.DOKill();
		Vector3 pos = transform.localPosition;
		if(!baseKnown) {
			baseY = pos.y;
			baseKnown = true;
		}
		pos.y = baseY;
		transform.localPosition = pos;
	}

	void OnDisable() {
		Stop();
	}
}
