/*
 * Scales this object to the orthographic view. For example, size 5 and aspect 1.5 give a height of
 * 10 and a width of 15, which fills the screen for a unit-sized mesh.
 */
using UnityEngine;

public class whackem_fillscreen : MonoBehaviour {

	public Camera mainGameCamera;
	private float screenWidth, screenHeight;

	private void Start () {
		CalculateCameraDimensions ();
		FillScreen ();
	}

	private void CalculateCameraDimensions () {
		screenHeight = mainGameCamera.orthographicSize * 2; 
		screenWidth = screenHeight * mainGameCamera.aspect;
	}

	private void FillScreen () {
		transform.localScale = new Vector2(screenWidth, screenHeight);
	}

}
