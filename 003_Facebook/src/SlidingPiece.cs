/*
 * A grid tile that knows its home cell and counts as correct while its sibling index matches that
 * cell. Update rechecks every frame and disables the button on correct tiles, so placed tiles
 * can't be picked up or chosen as a drop target.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlidingPiece : MonoBehaviour
{
	public bool isCorrect;

	public ColRow colRow = new ColRow (-1, -1);
	Image image;
	Button button;

	public RectTransform thisTrans { get; private set; }

	public bool UpdateCorrectness ()
	{
		bool correct = ColRow.CrToIndex (colRow) == transform.GetSiblingIndex ();
		isCorrect = correct;

		return isCorrect;
	}

	void Awake ()
	{
		button = GetComponent<Button> ();
		image = GetComponent<Image> ();
		thisTrans = transform as RectTransform;
	}

	void Update ()
	{
		UpdateCorrectness ();
		button.interactable = !isCorrect;
	}

	public void OnClick ()
	{
		if (!isCorrect)
			GameObject.FindObjectOfType<SlidingPanel> ().PieceClicked (this);
	}

	public void OnMouseEnter ()
	{
		if (!isCorrect)
			GameObject.FindObjectOfType<SlidingPanel> ().SetHoveredPiece (this);
	}
}
