/*
 * Builds and runs a tile-swap puzzle on a grid layout. SetPieceNumber sets the shared grid size in
 * ColRow.max and clones tiles to fill it. Start gives each child its home cell and matching
 * texture slice, then shuffles the children so the GridLayoutGroup shows them out of order. A drag
 * borrows a SlidingFloater; dropping on another tile swaps the two tiles' sibling indices while
 * floaters animate both images home. The puzzle is solved when every tile's sibling index equals
 * its home index and no floater is still moving.
 */
using UnityEngine;
using UnityEngine.UI;

public struct ColRow
{
	public int col;
	public int row;

	public ColRow (int c, int r)
	{
		col = c;
		row = r;
	}

	public override string ToString ()
	{
		return "(" + col + "," + row + ")";
	}

	public static Vector2 operator / (ColRow a, ColRow b)
	{
		return new Vector2 ((float)a.col  / (float)b.col, (float)a.row / (float)b.row);
	}

	/// <summary>
	/// Static grid size shared by all ColRow conversions; SetPieceNumber overwrites it.
	/// </summary>
	public static ColRow max = new ColRow (3, 3);

	public static int CrToIndex (ColRow rc)
	{
		// Row-major: on a 4 by 4 grid, (2,1) gives 2 + 1*4 = 6, and IndexToCr(6) gives back (2,1).
		return rc.col % max.col + rc.row * max.col;
	}

	public static ColRow IndexToCr (int index)
	{
		return new ColRow (index % max.col, index / max.col);
	}
}

public class SlidingPanel : ChallengeStatus
{
	public enum State
	{
		idle,
		floating,
		animation
	}

	public State state = State.idle;
	public Texture2D texture;
	GridLayoutGroup grid;
	RectTransform thisTrans;
	SlidingPiece[] slidingPieces;
	public SlidingFloater[] floatingPieces;

	SlidingFloater mousePiece;
	SlidingPiece hoveredSlidingPiece;

	GameObject greenborder;

	string storedAnswer;

	SlidingFloater GetFreePiece ()
	{
		foreach (SlidingFloater TempFloater in floatingPieces) {
			if (TempFloater.target == null) {
				return TempFloater;
			}
		}
		return null;
	}

	public void SetPieceNumber (int col, int row)
	{
		int pieces = col * row;
		slidingPieces = this.gameObject.GetComponentsInChildren<SlidingPiece> ();
		// Clones the first existing tile until there are col*row tiles, so at least one
		// SlidingPiece child must exist; surplus tiles are kept.
		for (int i = slidingPieces.Length; i < pieces; i++) {
			SlidingPiece newPiece = GameObject.Instantiate (slidingPieces [0]);
			newPiece.transform.SetParent (slidingPieces [0].transform.parent);
			newPiece.transform.localScale = slidingPieces [0].transform.localScale;
		}
		slidingPieces = this.gameObject.GetComponentsInChildren<SlidingPiece> ();
		ColRow.max.col = col;
		ColRow.max.row = row;
	}

	void Awake ()
	{
		greenborder = GameObject.Find ("greenborder");
		// GameObject.Find only sees active objects, so greenborder must be active in the scene
		// before this runs.
		greenborder.SetActive (false);
		grid = GetComponent<GridLayoutGroup> ();
		thisTrans = transform as RectTransform;
	}

	void Start ()
	{
		slidingPieces = GameObject.FindObjectsOfType<SlidingPiece> ();

		int childCount = transform.childCount;
		// Home cells are assigned by child order before the shuffle below.
		for (int i = 0; i < childCount; i++) {
			Transform piece = transform.GetChild (i);
			ColRow crName = ColRow.IndexToCr (i);
			piece.name = "SlidingPiece" + crName.ToString ();
			piece.GetComponent<Image> ().sprite = SpriteForCr (crName);
			piece.GetComponent<SlidingPiece> ().colRow = crName;
		}
		UpdateSize ();
		StaticHelper.ShuffleChildren (transform);

		var arr = GetComponentsInChildren<SlidingPiece> ();
		foreach (var a in arr) {
			a.UpdateCorrectness ();
		}
	}


	Sprite SpriteForCr (ColRow cr)
	{
		// Texture rows count from the bottom while grid row 0 is the top, so the row is flipped:
		// on 3 by 3, cell (1,0) takes the slice starting at (1/3, 2/3) of the image.
		cr.row = ColRow.max.row - cr.row - 1;

		Vector2 pos = cr / ColRow.max;

		Vector2 size = new ColRow (1, 1) / ColRow.max;
		pos.x *= texture.width;
		pos.y *= texture.height;
		size.x *= texture.width;
		size.y *= texture.height - 0.001f;

		Rect r = new Rect (pos, size);
		return Sprite.Create (texture, r, new Vector2 (0, 1));
	}

	void UpdateSize ()
	{
		Vector2 newSize = grid.cellSize;
		Rect rect = thisTrans.rect;

		newSize.x = rect.width / ColRow.max.col;
		newSize.y = rect.height / ColRow.max.row;
		grid.cellSize = newSize;
	}

	void Update ()
	{
		if (state == State.floating) {
			mousePiece.transform.position = Input.mousePosition;
			if (!Input.GetMouseButton (0)) { //drop
				state = State.animation;
				mousePiece.moveToTarget = true;
				// Dropping on empty space or on the picked tile only sends the floater back.
				// Otherwise a second floater covers the hovered tile and the two tiles trade
				// sibling indices, which the grid layout turns into swapped positions.
				if (hoveredSlidingPiece && mousePiece.target != hoveredSlidingPiece) {
					var slid = GetFreePiece ();
					slid.SetTarget (hoveredSlidingPiece);
					slid.moveToTarget = true;
					int index = mousePiece.target.transform.GetSiblingIndex ();
					int siblingIndex = slid.target.transform.GetSiblingIndex ();
					mousePiece.target.transform.SetSiblingIndex (siblingIndex);
					slid.target.transform.SetSiblingIndex (index);
				}
			}
		} else if (state == State.animation) {
			
		}


		if (IsChallengeCorrect ()) {
			// Hiding CanvasOverGui and removing linetest objects happens only on the first solved
			// frame, before greenborder is shown.
			if (!greenborder.activeInHierarchy) {
				GameObject canvasGUI = GameObject.Find ("CanvasOverGui");
				canvasGUI.SetActive (false);
				GameObject ourOverallPanel = greenborder.transform.parent.gameObject;
				Transform[] ourLines = ourOverallPanel.GetComponentsInChildren<Transform> ();

				foreach (Transform allObj in ourLines) {
					if (allObj.gameObject.name.Contains ("linetest")) {
						Destroy (allObj.gameObject);
					}

				}
			}
			greenborder.SetActive (true);
			Debug.LogWarning ("SOLVED");
		}
	}

	public override bool IsChallengeCorrect ()
	{
		// A restored answer overrides the board, so a replayed challenge reports its saved result.
		if (!string.IsNullOrEmpty (storedAnswer)) {
			return storedAnswer == "sliding_correct";
		}

		foreach (var sp in floatingPieces) {
			if (sp.moveToTarget)
				return false;
		}

		foreach (SlidingPiece sp in slidingPieces) {
			if (ColRow.CrToIndex (sp.colRow) != sp.transform.GetSiblingIndex ()) {
				return false;
			}
		}
		return true;
	}

	public override bool IsChallengeFilledIn ()
	{
		return true;
	}

	public override string GetChallengeAnswer ()
	{
		return IsChallengeCorrect () ? "sliding_correct" : "sliding_fail";
	}

	public override void SetChallengeAnswer (string answer)
	{
		storedAnswer = answer;
	}

	public void PieceClicked (SlidingPiece slidingPiece)
	{
		mousePiece = GetFreePiece ();
		mousePiece.SetTarget (slidingPiece);
		state = State.floating;
	}

	public void SetHoveredPiece (SlidingPiece sp)
	{
		hoveredSlidingPiece = sp;
	}

	public void OnHoverBg ()
	{
		Debug.Log ("none selected");
		hoveredSlidingPiece = null;
	}
}
