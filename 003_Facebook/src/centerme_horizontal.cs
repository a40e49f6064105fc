/*
 * Places this object horizontally at a fixed fraction of the screen width, converted to a world x
 * through the Main Camera, while keeping its own y and z.
 */
using UnityEngine;

public class centerme_horizontal : MonoBehaviour {
	
	public enum ItemAlignment
	{
		Middle = 0,
		Left = 1,
		Right = 2,
		ThreeLeft = 3,
		ThreeRight = 4,
	}
	
	public ItemAlignment alignment;
	
	public bool update = false;
	
	private Camera m_ViewCamera;
	
	void ResetPosition() {
		Vector3 MyPosition = Vector3.zero;
		

		// Fractions of the screen width: with 1200 px, Middle gives 600, Left 300, Right 900,
		// ThreeLeft 200 and ThreeRight 1000.
		switch (this.alignment)
		{
			case ItemAlignment.Middle:
				MyPosition.x = Screen.width / 2.0f;
				break;
			case ItemAlignment.Left:
				MyPosition.x = Screen.width / 4.0f;
				break;
			case ItemAlignment.Right:
				MyPosition.x = Screen.width * 0.75f;
				break;
			case ItemAlignment.ThreeLeft:
				MyPosition.x = Screen.width * 1f / 6f;
				break;
			case ItemAlignment.ThreeRight:
				MyPosition.x = Screen.width * 5f / 6f;
				break;
		}
		
		Vector3 numberPosition = this.m_ViewCamera.ScreenToWorldPoint(MyPosition);
		numberPosition.y = this.transform.position.y;
		numberPosition.z = this.transform.position.z;
		this.transform.position = numberPosition;

	}
	
	// Use this for initialization
	void Awake () {
		m_ViewCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
		ResetPosition();
	}
	
	void Update () {
		// Without `update` the position is set once in `Awake` and does not follow later changes
		// to the screen width.
		if (update) ResetPosition();
	}
}
