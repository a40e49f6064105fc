/*
 * A floating copy of one grid tile that carries a dragged or swapped image above the grid.
 * SetTarget binds it to a tile, copies the tile's sprite and hides the tile. When moveToTarget is
 * set, Update eases it back onto that tile. On arrival it restores the tile, then either plays an
 * outline pulse if the tile is now correct or frees itself. A floater whose target is null is free
 * for SlidingPanel to reuse.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class SlidingFloater : MonoBehaviour
{
	public Vector3 originalPosition;

	public SlidingPiece target { get; private set; }

	RectTransform thisTrans;

	public bool moveToTarget;

	float scaleLerper_impl = 1f;

	/// <summary>
	/// The setter writes localScale directly, so thisTrans must be set before any assignment.
	/// </summary>
	float scaleLerper {
		get { 
			return scaleLerper_impl;
		}
		set { 
			scaleLerper_impl = value;
			thisTrans.localScale = Vector3.one * scaleLerper;
		}
	}

	float scaleTarget = 1f;

	Outline outline;
	Vector2 initEffectDistance;
	Image image;

	void Awake ()
	{
		image = transform.Find ("ImagePiece").GetComponent<Image> ();
		outline = GetComponentInChildren<Outline> ();
		outline.enabled = false;
		initEffectDistance = outline.effectDistance;
		thisTrans = transform as RectTransform;
	}

	void Start ()
	{
		StartCoroutine (SetSizeRoutine ());
	}

	/// <summary>
	/// The floater is hidden while FollowOtherUiSize sizes it across two frames, then parked
	/// inactive until first used.
	/// </summary>
	IEnumerator SetSizeRoutine ()
	{
		StaticHelper.SetUiVisible (transform as RectTransform, false);
		yield return new WaitForEndOfFrame ();
		GetComponent<FollowOtherUiSize> ().TheAction ();
		yield return new WaitForEndOfFrame ();
		StaticHelper.SetUiVisible (transform as RectTransform, true);
		gameObject.SetActive (false);
	}

	void Update ()
	{
		// Closes half the remaining gap each frame, so after SetTarget the scale goes 1.2, 1.3,
		// 1.35 toward 1.4.
		scaleLerper += (scaleTarget - scaleLerper) * 0.5f;
		if (target && moveToTarget) {
			Vector3 diff = target.transform.position - thisTrans.position;
			thisTrans.position = Vector3.Lerp (thisTrans.position, target.transform.position, 0.2f);
			// Snaps onto the tile within 3 units; within 50 units the enlarged pop shrinks back to
			// normal size.
			if (Vector3.SqrMagnitude (diff) < 3 * 3) {
				thisTrans.position = target.transform.position;
				NullTarget ();
				moveToTarget = false;
			} else if (Vector3.SqrMagnitude (diff) < 50f * 50f) {
				scaleTarget = 1;
			}
		}
	}

	void NullTarget ()
	{
		scaleTarget = 1;
		target.GetComponent<Image> ().enabled = true;
		bool correct = target.GetComponent<SlidingPiece> ().UpdateCorrectness ();
	
		// Target stays set through the pulse, so GetFreePiece won't hand this floater out until
		// the pulse ends.
		if (correct) {
			StartCoroutine (PositiveFeedBackRoutine ());
		} else {
			target = null;
			gameObject.SetActive (false);
		}
	}

	public void SetTarget (SlidingPiece tar)
	{
		scaleLerper = 1;
		scaleTarget = 1.4f;
		moveToTarget = false;
		target = tar;
		this.gameObject.SetActive (true);
		Canvas.ForceUpdateCanvases ();
		thisTrans.position = target.transform.position;
		image.sprite = tar.GetComponent<Image> ().sprite;
		target.GetComponent<Image> ().enabled = false;
	}

	IEnumerator PositiveFeedBackRoutine ()
	{
		outline.effectDistance = Vector2.zero;
		outline.enabled = true;
		for (float f = 0; f < Mathf.PI; f += 0.09f) {
			float value = Mathf.Sin (f);
			outline.effectDistance = new Vector2 (15, 15) * value;
			yield return new WaitForEndOfFrame ();
		}
		outline.enabled = false;
		outline.effectDistance = Vector2.zero;
		target = null;
		this.gameObject.SetActive (false);
	}
}
