// Pages of a horizontal ScrollRect: _currentPage is the page the view is on (ExplainCanvasContentCounter lights its ball).
using UnityEngine;
using UnityEngine.UI;

public class ScrollSnapRect : MonoBehaviour
{
	public int _currentPage;

	private ScrollRect scrollRect;

	void Awake()
	{
		scrollRect = GetComponent<ScrollRect>();
	}

	void Update()
	{
		if (scrollRect == null || scrollRect.content == null)
		{
			return;
		}
		int pages = scrollRect.content.childCount;
		if (pages < 2)
		{
			_currentPage = 0;
			return;
		}
		float pos = Mathf.Clamp01(scrollRect.horizontalNormalizedPosition);
		_currentPage = Mathf.RoundToInt(pos * (pages - 1));
	}
}
