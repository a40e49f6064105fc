/*
 * Puts spriteTexture on the mesh's material once at start. Using material gives this renderer its
 * own material instance.
 */
using UnityEngine;

public class whackem_SetRendererSprite : MonoBehaviour {

	public Texture spriteTexture;
	MeshRenderer meshRenderer;
	MaterialPropertyBlock matPropBlock;

	private void Start () {
		meshRenderer = GetComponent<MeshRenderer> ();

		meshRenderer.material.SetTexture ("_MainTex", spriteTexture);
	}

	private void Update () {
	}



}
