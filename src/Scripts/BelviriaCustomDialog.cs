/*
 * Base popup dialog. Activate optionally shows the overlay, sets IsShowing and pops rootPanel in
 * from 20% scale with an elastic tween. Deactivate hides the overlay and the dialog and clears the
 * flag.
 */
using DG.Tweening;
using UnityEngine;

public class BelviriaCustomDialog : MonoBehaviour {

	public GameObject overlay;
	public bool IsShowing = false;
	public Transform rootPanel;

	public bool showOverlay = false;
	
	public virtual void Activate()
	{
		if(showOverlay)
		{
			overlay.SetActive (true);
		}
		
		IsShowing = true;

		// The scale is reset before SetActive, so the panel never appears at full size before the
		// tween starts.
		rootPanel.localScale = new Vector3(0.2f, 0.2f, 1f);

		gameObject.SetActive(true);

		rootPanel.DOScale(Vector3.one, 0.8f)
			.SetEase(Ease.OutElastic, 1.05f, 0f);
	}
	
	public virtual void Deactivate()
	{
		if(showOverlay)
		{
			overlay.SetActive (false);
		}

		gameObject.SetActive (false);
		IsShowing = false;
	}
}
