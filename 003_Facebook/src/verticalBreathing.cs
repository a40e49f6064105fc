/*
 * Moves a UI element up or down by Speed per frame in anchored space, pausing 0.75 seconds at each
 * turning point before reversing.
 */
using UnityEngine;
using System.Collections;

public class verticalBreathing : MonoBehaviour {

	Vector3 startPos;

	bool hanged = false;

	private float Speed = 30.0f;

	private bool goingup = true;

	// Use this for initialization
	void Start () {
		startPos = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		if(!hanged)
		{
			float h = GameObject.Find("Canvas").GetComponent<RectTransform>().rect.height;

			// The upper bound is a quarter of the Canvas height and the lower bound is minus a
			// sixth; h=1200 gives 300 and -200.
			if(GetComponent<RectTransform>().anchoredPosition.y < h/2.0f - h/4.0f && goingup)
			{
				GetComponent<RectTransform>().anchoredPosition += new Vector2(0, Speed);
			}
			
			else if(GetComponent<RectTransform>().anchoredPosition.y > -(h/2.0f - h/3.0f) && !goingup)
			{
				GetComponent<RectTransform>().anchoredPosition -= new Vector2(0, Speed);
			}

			else if(goingup)
			{
				goingup = false;
				
				// Setting hanged halts movement until UnHang clears it.
				hanged = true;
				
				StartCoroutine(UnHang());
			}
			
			else
			{
				goingup = true;
				
				hanged = true;
				
				StartCoroutine(UnHang());
			}
		}
	}
	
	IEnumerator UnHang()
	{
		yield return new WaitForSeconds(0.75f);
		
		hanged = false;
	}
}
