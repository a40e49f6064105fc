/*
 * Holds per-hole mask materials behind a static instance set in Awake. GetMaterialForHole indexes
 * the six-slot array directly.
 */
using UnityEngine;

public class whackem_MaskMaterialManager : MonoBehaviour {

	public static whackem_MaskMaterialManager instance;

	public Texture2D moleTexture;
	public Texture2D enemyTexture;
	public Texture2D bonusTexture;

	public Material[] holeMaskMaterials = new Material[6];

	private void Awake () {
		instance = this;
	}

	public Material GetMaterialForHole (int hole_index) {
		return holeMaskMaterials[hole_index];
	}

	private void GetOffsetForHole (int hole_index) {
	}

}
