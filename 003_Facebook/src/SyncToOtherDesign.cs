/*
 * Collects the children of this object that are active at Awake as stored layouts, finds the one
 * whose child names match a requested set, and copies that layout's child sizes, anchors and
 * positions onto the same-named children of target. FindAndApplyFittintDesign chains the search
 * into UpdateDesign. While forceDesign is zero or more, Update reapplies it every frame. Layouts
 * are only known once Awake has run.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// This is a tool to sync multiple designs of same structure (e.g. UI)
/// The design of interest should be added as a child of this object
/// and can be applied to other object by FindAndApplyFittintDesign
/// </summary>
public class SyncToOtherDesign : MonoBehaviour{
	public RectTransform target;
	List<RectTransform> designs = new List<RectTransform>();

	public int forceDesign = -1;
	public bool disableAllDesignsOnStart = true;

	private void Awake(){
		for (int i = 0; i < transform.childCount; i++) {
			if(transform.GetChild(i).gameObject.activeSelf){
				designs.Add((RectTransform)transform.GetChild(i));
			}
		}
		if(disableAllDesignsOnStart){
			foreach (var d in designs) {
				d.gameObject.SetActive (false);
			}
		}
	}

	private void Update(){
		if (forceDesign >= 0 && target != null) {
			UpdateDesign (forceDesign);
		}
	}

	public void FindAndApplyFittintDesign(List<string> names){
		var whichDesign = FindFittingDesign (names);
		if (whichDesign >= 0) {
			UpdateDesign (whichDesign);
		}
	}

	public int FindFittingDesign(List<string> names){
		var scratchpadName = "scratchpad";
		// This changes the caller's list. The first pass also needs a child named scratchpad. Then
		// that name is removed and the exact names are tried again, and the list is left sorted.
		names.Add (scratchpadName);
		names.Sort();
		for (int iName = 0; iName < 2; iName++){
			for (int i = 0; i < designs.Count; i++) {
				var builtNames = new List<string> ();
				for (int j = 0; j < designs [i].childCount; j++) {
					var t = (RectTransform)designs [i].GetChild (j);
					builtNames.Add (t.name);
				}
				builtNames.Sort ();
				if(builtNames.SequenceEqual(names)){
					return i;
				}	
			}
			names.Remove(scratchpadName);
		}
		Debug.Log ("WARNING: No design found");
		return -1;
	}

	public void UpdateDesign(int design){
		for (int i = 0; i < target.childCount; i++) {
			var rt = (RectTransform)target.GetChild (i);
			var rtNew = (RectTransform)designs [design].Find (rt.name);
			if (rtNew) {
				rt.sizeDelta = rtNew.sizeDelta;
				rt.anchorMin = rtNew.anchorMin;
				rt.anchorMax = rtNew.anchorMax;
				rt.anchoredPosition = rtNew.anchoredPosition;
			}
			// Children with no same-named element in the layout are hidden.
			rt.gameObject.SetActive (rtNew != null);
		}
	}

}
