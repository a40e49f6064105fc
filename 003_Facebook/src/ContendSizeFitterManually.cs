/*
 * On every LateUpdate, sets this object's LayoutElement minimum size to the child layout group's
 * size plus the margin on both sides, so a parent layout makes room for the whole list.
 * ExecuteInEditMode makes this run in the editor as well.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class ContendSizeFitterManually : MonoBehaviour {
	private dimention dim;
	public float margin;
	private RectTransform tableRect;
	
	private LayoutElement layoutElement;
	
	protected void OnEnable() {
		// A child VerticalLayoutGroup drives minWidth; otherwise a HorizontalLayoutGroup drives
		// minHeight. For example, a width of 300 with a margin of 10 gives 320.
		dim = dimention.x_mode;
		if(GetComponentInChildren<VerticalLayoutGroup>())
		{
			tableRect = GetComponentInChildren<VerticalLayoutGroup>().GetComponent<RectTransform>();
		}else{
			tableRect = GetComponentInChildren<HorizontalLayoutGroup>().GetComponent<RectTransform>();
			dim = dimention.y_mode;
		}
		layoutElement = GetComponent<LayoutElement>();
	}
	
	protected void LateUpdate() {
		if(dim==dimention.y_mode)
			layoutElement.minHeight = tableRect.sizeDelta.y + margin*2;
		else
			layoutElement.minWidth = tableRect.sizeDelta.x + margin*2;
	}
}
