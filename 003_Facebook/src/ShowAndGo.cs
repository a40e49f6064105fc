/*
 * After waiting Seconds, slides the RectTransform 2 units per frame for 100 frames, down if down
 * is set and up otherwise, for 200 units in total.
 */
using UnityEngine;
using System.Collections;

public class ShowAndGo : MonoBehaviour {
	public int timer;
	public int Seconds = 2;
	public bool down;
	Vector2 initialpos;

	IEnumerator Start () {
		initialpos = gameObject.GetComponent<RectTransform>().anchoredPosition;
		yield return new WaitForSeconds(Seconds);
		for(int i = 0; i<100;i++){
			if(down){
				gameObject.GetComponent<RectTransform>().anchoredPosition += new Vector2(0.0f,-2);
			}
			else{
			gameObject.GetComponent<RectTransform>().anchoredPosition += new Vector2(0.0f,2);
			}
			yield return null;
		}
	}
}
