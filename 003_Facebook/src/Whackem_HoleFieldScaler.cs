/*
 * At start, applies the configured 3:4 scale to all four difficulty hole fields, but only when the
 * main camera's aspect is exactly 0.75; any other aspect leaves their scale as authored.
 */
using UnityEngine;

public class Whackem_HoleFieldScaler : MonoBehaviour {
    public Camera mainGameCamera;

    public RectTransform holefield_easy;
    public RectTransform holefield_medium;
    public RectTransform holefield_hard;
    public RectTransform holefield_extreme;

    [Header("Scaling for 3/4 resolution (IPAD)")]
    public float scale_x_3_4;
    public float scale_y_3_4;

    float AR_3_4 = 0.75f;

    private float aspectRatio;

	// Use this for initialization
	void Start () {
        aspectRatio = mainGameCamera.aspect;
        ScaleHoleFieldByAR();
	}

    private void ScaleHoleFieldByAR() { 
        // Aspect is width over height, so a 768 by 1024 view gives 0.75 and matches; the z scale
        // always stays 1.
        if (aspectRatio == AR_3_4)
        {
            ScaleHoleField(scale_x_3_4, scale_y_3_4);
            Debug.Log("Scaling holefield for 3:4 resolution");
        }
    }

    private void ScaleHoleField(float scaleX, float scaleY) {
        holefield_easy.localScale   = new Vector3(scaleX, scaleY, 1);
        holefield_medium.localScale = new Vector3(scaleX, scaleY, 1);
        holefield_hard.localScale   = new Vector3(scaleX, scaleY, 1);
        holefield_extreme.localScale= new Vector3(scaleX, scaleY, 1);
    }
}
