/*
 * Notice dialog that acts like the base dialog, except that closing it also plays the select sound
 * when the resource singleton exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class BelviriaDoubleRewardNotif : BelviriaCustomDialog {

	public BelviriaDoubleRewardNotif(){}

	public override void Activate ()
	{
		base.Activate ();
	}

	public override void Deactivate ()
	{
		base.Deactivate ();

		if(BelviriaResource.instance != null)
		{
			BelviriaResource.instance.PlaySelectSFX();
		}
	}
}
