/*
 * Camera switch button for the Taltano_NatCam in the scene. A press switches cameras. Each frame
 * the button stays at its original x while swapping is possible and moves to x 50 otherwise.
 */
using UnityEngine;


public class button_swapcamera : buttonswap
{

    Taltano_NatCam game_photo_native;

    private float initX = 0;

    void Start()
    {
        this.game_photo_native = (Taltano_NatCam)GameObject.FindObjectOfType(typeof(Taltano_NatCam));
        // Recorded before the first Update can move it.
        initX = this.gameObject.transform.localPosition.x;
    }

    public override void ButtonPressed()
    {
        base.ButtonPressed();
        this.game_photo_native.SwitchCamera();
    }

    void Update()
    {
        _Update();
        var v = this.gameObject.transform.localPosition;

        if (this.game_photo_native.CanISwap())
        {
            v.x = initX;
        }
        else
        {
            v.x = 50.0f;
        }
        this.gameObject.transform.localPosition = v;
    }
}
