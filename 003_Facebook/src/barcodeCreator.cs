/*
 * Encodes a fixed string as a Code128 barcode at start and shows it as a sprite in the image; on
 * failure, it logs the encoder's error message.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.IO;
using CielaSpike.Unity.Barcode;


public class barcodeCreator : MonoBehaviour {
	public Image image;

	// Use this for initialization
	void Start () {
		IBarcodeEncoder encoder = Barcode.GetEncoder(BarcodeType.Code128);
		EncodeResult result = encoder.Encode("A0010012132A");
		if (result.Success) {
			Texture2D texturezz = result.GetTexture();
			var mySprite = Sprite.Create (texturezz, new Rect (0, 0, texturezz.width, texturezz.height), Vector2.zero);

			image.sprite = mySprite;
		} else {
			Debug.Log(result.ErrorMessage);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
