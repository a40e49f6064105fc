/*
 * On Awake, when trip_portal.RetryAllowedTest returns false, places a lock_button prefab as a
 * child covering this object.
 */
using UnityEngine;

public class lock_button_activation : MonoBehaviour {
	// Use this for initialization
	void Awake () {
		if (!trip_portal.RetryAllowedTest ()) {
			GameObject newThing = Instantiate(Resources.Load("Scene_Parts/rewards/lock_button", typeof(GameObject))) as GameObject;
			newThing.name = newThing.name.Replace("(Clone)", string.Empty);
			newThing.transform.SetParent(this.gameObject.transform);
			RectTransform tr=this.gameObject.GetComponent<RectTransform>();
			RectTransform setscalable=newThing.GetComponent<RectTransform>();
			// Anchors at 0 and 1, a centered pivot and zero offsets make the lock stretch to fill
			// this object's rect exactly, at unit scale.
			setscalable.anchoredPosition=Vector2.zero;
			setscalable.anchorMin= new Vector2(0,0);
			setscalable.anchorMax= new Vector2(1,1);
			setscalable.pivot= new Vector2(0.5f,0.5f);
			setscalable.localScale= Vector3.one;
			setscalable.offsetMax=Vector2.zero;
			setscalable.offsetMin=Vector2.zero;
		}
	}
}
