/*
 * In the two game list scenes, collapses this object to zero scale while search_button.outrolled
 * is set and restores unit scale otherwise.
 */
using UnityEngine;

public class backbutton_searchhide : MonoBehaviour {

	void Update () {
		if(overallinterface.loadedLevelname()== "GameListTestRobin" || overallinterface.loadedLevelname()== "GameList") {
			if(search_button.outrolled){
				gameObject.transform.localScale=Vector3.zero;
			}else{
				gameObject.transform.localScale=Vector3.one;
			}
		}
		
	}
}
