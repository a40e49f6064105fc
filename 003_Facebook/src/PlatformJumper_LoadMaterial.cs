/*
 * Compresses the texture at index 5 of TaltanoLink's CustomTextures with the faster,
 * lower-quality setting and sets it as the main texture of this renderer's material.
 */
using UnityEngine;

/// <summary>
/// Gets the loaded assetsbundle material wanted and sets it to the renderer.
/// </summary>
public class PlatformJumper_LoadMaterial : MonoBehaviour {

    private void Awake() {
        Texture2D texture = GameObject.Find("TaltanoLink").GetComponent<TaltanoLinkScript>().CustomTextures[5];
        texture.Compress(false);
        GetComponent<MeshRenderer>().material.SetTexture("_MainTex", texture);
    }
}
