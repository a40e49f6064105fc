/*
 * Builds one swiping stroke per slice, draws a divider line at each stroke and hands every stroke
 * its slice rectangle. Each frame it checks whether all strokes have snapped to the same image
 * index and, if so, removes that image from every stroke. Correctness and completion are both
 * reported from forceFinnished alone.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwipingPanel : ChallengeStatus
{
	public SwipingStroke swipingStrokeOriginal;
	private SwipingStroke[] swipingStrokes;
	public int strokesCount;
	private int nbOfTextures;
	public GameObject splittingLine;

	public bool AlsoUpdateAnchor;

	private int pointsScored;

	public bool forceFinnished;

	private void Awake()
	{
		// SetStrokeNumber later replaces this array with the original stroke and its copies.
		swipingStrokes = GetComponentsInChildren<SwipingStroke>();
	}

	public void SetStrokeNumber(int number, bool isLandscape)
	{
		// Slot 0 reuses the original stroke, so number must be at least 1, and number - 1 clones
		// are made.
		strokesCount = number;
		swipingStrokes = new SwipingStroke[number];

		swipingStrokes[0] = swipingStrokeOriginal;
		if(isLandscape)
			swipingStrokes[0].SetLandscapeMode();
		for (int i = 1; i < swipingStrokes.Length; i++)
		{
			swipingStrokes[i] = (Instantiate(swipingStrokeOriginal.gameObject)).GetComponent<SwipingStroke>();
			swipingStrokes[i].transform.SetParent(swipingStrokeOriginal.transform.parent);
			swipingStrokes[i].transform.localScale = swipingStrokeOriginal.transform.localScale;
			if (isLandscape)
				swipingStrokes[i].SetLandscapeMode();
		}

		// Forces layout so the new strokes have real positions before the dividers are aligned to
		// them below.
		Canvas.ForceUpdateCanvases();

		bool x = false;

		if(x)
			splittingLine.transform.SetParent(FindObjectOfType<Canvas>().transform);
		
		// Each clone takes the template line's parent, scale, size and world position, then moves
		// along one axis only: to the stroke's "Line" child in x (landscape) or its "Fitter" child
		// in y (portrait).
		for (int i = 0; i < swipingStrokes.Length; i++)
		{
			RectTransform splittingLtrans = splittingLine.GetComponent<RectTransform>();
			RectTransform newSplittingLine = Instantiate(splittingLine).GetComponent<RectTransform>();

			RectTransform strokeTrans = (RectTransform)swipingStrokes[i].transform;


			if (x)
				newSplittingLine.SetParent(FindObjectOfType<Canvas>().transform);
			else
				newSplittingLine.SetParent(splittingLtrans.parent);

			newSplittingLine.localScale = splittingLtrans.localScale;

			if (AlsoUpdateAnchor)
			{
				newSplittingLine.anchorMin = splittingLtrans.anchorMin;
				newSplittingLine.anchorMax = splittingLtrans.anchorMax;
				newSplittingLine.anchoredPosition = splittingLtrans.anchoredPosition;
			}

			newSplittingLine.sizeDelta = splittingLtrans.sizeDelta;
			newSplittingLine.position = splittingLtrans.position;

			Vector3 pos = newSplittingLine.position;
			if (isLandscape)
				pos.x = Helper.FindInChildren(strokeTrans.gameObject, "Line").transform.position.x;
			else
				pos.y = strokeTrans.Find("Fitter").position.y;

			newSplittingLine.position = pos;
		}
	}

	public void SetTextures(Texture2D[] Textures)
	{
		nbOfTextures = Textures.Length;

		for (int i = 0; i < swipingStrokes.Length; i++)
		{
			Rect rect;
			// Orientation comes from the static game_challenge_SwipingPuzzle.dim, not from
			// SetStrokeNumber's argument. With 3 portrait strokes, stroke 0 gets y = 2/3 and
			// height 1/3, and stroke 2 gets y = 0. In landscape, stroke 1 gets x = 1/3 and width
			// 1/3.
			if (game_challenge_SwipingPuzzle.dim == dimention.Portrait)
				rect = new Rect(0f, (swipingStrokes.Length - i - 1) * (1f / swipingStrokes.Length), 1f, 1f / swipingStrokes.Length);
			else
				rect = new Rect(i * (1f / swipingStrokes.Length), 0f, 1f / swipingStrokes.Length, 1f);
			swipingStrokes[i].SetTextures(Textures, rect);
		}
	}

	private void Update()
	{
		if (Time.timeSinceLevelLoad < 0.2f)
			return;

		// -1 means no common index. The first value seeds it, and a stroke that differs resets it
		// and stops the loop. Because a -1 also reseeds, indices [-1, 2, 2] match on 2, while [2,
		// -1] do not match.
		int fitIndex = -1;
		foreach(SwipingStroke s in swipingStrokes)
		{
			if (fitIndex == -1)
				fitIndex = s.GetSnappedImageIndex();
			else
			{
				if(fitIndex != s.GetSnappedImageIndex())
				{
					fitIndex = -1;
					break;
				}
			}
		}

		if(fitIndex != -1)
		{
			foreach(SwipingStroke s in swipingStrokes)
			{
				s.RemoveCurrentImage();
				// One point is counted per stroke, so a match across 3 strokes adds 3.
				pointsScored += 1;
			}
		}
	}

	public override bool IsChallengeCorrect()
	{
		return forceFinnished;
	}
	public override bool IsChallengeFilledIn()
	{
		return forceFinnished;
	}
	public override string GetChallengeAnswer()
	{
		return IsChallengeCorrect () ? "swiping_correct" : "swiping_fail";
	}
	public override void SetChallengeAnswer(string answer)
	{
	}
}
