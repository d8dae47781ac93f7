/*
 * Fades the credits text in on activation and out on deactivation, logs a view, and re-enables the
 * background before leaving.
 */
using DG.Tweening;
using UnityEngine;

public class BelviriaMenuCredits : BelviriaMenu {
	public CanvasGroup textCG;

    public override void Activate(GameObject lastActiveGO)
	{
		base.Activate(lastActiveGO);
        BelviriaServiceAnalytics.core.SendView("Scene_Credits");
        
        textCG.alpha = 0;
        textCG.DOFade(1, 0.5f);
	}
	
	public override void Deactivate()
	{
		BelviriaBackgroundSwitcher.core.EnableCurrentActiveBG();
		base.Deactivate();
		textCG.DOFade(0, 0.3f);
	}
	
	protected override void DeactivateLastGO()
	{
		base.DeactivateLastGO();
		// The background is hidden once the previous menu is deactivated; Deactivate shows it
		// again.
		BelviriaBackgroundSwitcher.core.DisableCurrentActiveBG();
	}
}
