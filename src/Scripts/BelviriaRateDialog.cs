/*
 * Rate dialog that adds a select sound on close, played after the base Deactivate.
 */
using UnityEngine;

public class BelviriaRateDialog : BelviriaCustomDialog {
    public override void Activate() {
        base.Activate();
    }

    public override void Deactivate() {
        base.Deactivate();


        if(BelviriaResource.instance != null) {
            BelviriaResource.instance.PlaySelectSFX();
        }
    }
}
