/*
 * Shows the scrollbar and enables scrolling only while the LanguageCodeList content is taller than
 * the PopupBoundairies area, rechecked every frame, after starting at the top.
 */
using UnityEngine;
using UnityEngine.UI;

public class scrollbarscript : MonoBehaviour {


	public GameObject scrollbar;
	private ScrollRect scrollRect;

	void Awake()
	{
		scrollRect = GetComponent<ScrollRect>();
	}

	void Start()
	{
		// (0,1) is the top-left scroll position.
		scrollRect.normalizedPosition = new Vector2(0, 1);
	}

	void Update()
	{
		Vector2 scrollSize = (GameObject.Find("PopupBoundairies").GetComponent<RectTransform>()).sizeDelta;
		Vector2 itemSize = (GameObject.Find("LanguageCodeList").GetComponent<RectTransform>()).sizeDelta;

		bool condition = (itemSize.y > scrollSize.y);
		SetScrollActive(condition);
	}

	private void SetScrollActive(bool value)
	{
		scrollRect.enabled = value;
		scrollbar.SetActive(value);
	}

}
