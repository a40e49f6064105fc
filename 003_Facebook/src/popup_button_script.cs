/*
 * Pressing this button calls Show(false) on the shared game_treasurehint_popup_missing instance.
 */
using UnityEngine;

public class popup_button_script : buttonswap {

    public override void ButtonPressed()
    {

        game_treasurehint_popup_missing.inst.Show(false);

    }

}
