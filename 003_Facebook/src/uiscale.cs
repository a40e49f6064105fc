/*
 * On Awake, uniformly scales the object's x and y by its Image sprite's texture height divided by
 * 247.
 */
using UnityEngine;
using UnityEngine.UI;

public class uiscale : MonoBehaviour {
    private void Awake() {
        Image image = gameObject.GetComponent<Image>();
        Debug.Log ("Height:" + image.sprite.texture.height);

        // For example, a 494-pixel-tall texture gives a factor of 2, while the z scale keeps its
        // current value.
        float hfactor = (float)image.sprite.texture.height / 247f;
        Vector3 tempS = gameObject.transform.localScale;
        tempS.x = hfactor;
        tempS.y = hfactor;

        gameObject.transform.localScale = tempS;
    }
}
