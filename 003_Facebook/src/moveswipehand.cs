/*
 * Swings a hint hand diagonally around its start position for at most 100 frames, or until a mouse
 * press, then destroys it.
 */
using UnityEngine;
using System.Collections;

public class moveswipehand : MonoBehaviour {
	Vector2 pos;
	IEnumerator Start () {
		RectTransform rec=gameObject.GetComponent<RectTransform>();
		float count=0;
		pos=rec.anchoredPosition;

		for (int i=0; i<100; i++) {
			if (Input.GetMouseButtonDown (0)) {break;}
			float xadd=Mathf.Sin (count)*50;
			float yadd=Mathf.Sin (count)*50;
			Vector2 npos=pos;
			npos.x+=xadd;
			npos.y+=yadd;
			rec.anchoredPosition=npos;
			// count grows by 20 per second, so each ±50 sine swing cycle lasts about 0.31 s.
			count=count+0.5f*Time.deltaTime*40;
			yield return null;
		}
		Destroy (this.gameObject);
	}
}
