/*
 * Moves a puzzle piece in world space. Goto instantly trades positions with another object.
 * Gotoslow clears isPlaced and lerps the piece from its current position toward the new one over
 * 0.3 seconds, with moving true while the coroutine runs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

public class puzzlePieceScript : MonoBehaviour
{

	public  Vector2 puzzlePosition;

	public  Vector2 originalPuzzlePosition;

	public GameObject MyGreenStuff;

	public bool isBeingMoved;

	public Vector3 OriginalWorldPosition;

	public Vector3 OriginalLocalPosition;

	public Vector3 originalSize;

	public bool isPlaced;

	public bool moving;

	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void Goto (GameObject blank)
	{
		Vector3 temp = this.transform.position;
		this.transform.position = blank.transform.position;
		blank.transform.position = temp;
	}

	public void Gotoslow (Vector3 pos)
	{
		isPlaced = false;
		StartCoroutine (MoveToPosition (pos, 0.3f));
	}

	IEnumerator MoveToPosition (Vector3 newposition, float time)
	{
		float elapsedTime = 0;
		Vector3 startingPos = transform.position;
		// Each frame the lerp fraction is elapsed/0.3, and the loop ends once elapsed time reaches
		// 0.3.
		while (elapsedTime < time) {
			moving = true;
			transform.position = Vector3.Lerp (startingPos, newposition, (elapsedTime / time));
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		transform.position = newposition;
		moving = false;
	}
}
