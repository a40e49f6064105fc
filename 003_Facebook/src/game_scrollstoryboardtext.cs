/*
 * Lets the user drag a block of text up and down with the mouse, and keeps it gliding and slowing
 * after release. Awake caches the camera and child objects. Update first schedules a one-off
 * height measurement once text appears. It then starts a drag when a click hits this object's
 * collider, and moves the scroll parent by the pointer delta or by the decaying velocity. Finally
 * it pushes the content back so its bottom marker never rises above the bottom gradient. Static
 * fields share the drag state and the current scroll parent with other classes.
 */
using UnityEngine;
using Vuforia;


public class game_scrollstoryboardtext : MonoBehaviour
{
	public static bool wasIpressed;

	Vector3 startpos;
	public Camera m_ViewCamera;
	public static float inertie;
	bool icanmove;

	GameObject textscrollfather;
	/// <summary>
	/// Static, so ResetScrollPosition can work without an instance; Awake and every Update
	/// overwrite it, so with several instances the last one updated wins.
	/// </summary>
	static GameObject currenttextscrollfather;
	GameObject textobj;
	TextMesh tmtextobj;

	Transform myfather;

	float startPoint;

	public float maxyval = 5;

	public static bool gettextheight = false;

	public float textheight_value=0.17f;

	GameObject audioguide_bg;

	GameObject bottompoint;
	GameObject gradient;
	GameObject bottomgradient;
	GameObject textdetect2;

	/// <summary>
	/// Time at which Update measures the content height; 0 means no measurement is pending.
	/// </summary>
	public static float GetBoxColliderNow;
	

	#region // unity default methods
	void Awake()
	{
		textdetect2 = Helper.FindInChildren(GameObject.Find("center_anchor"), "textdetect2");
		gradient = Helper.FindInChildren(gameObject, "gradient");
		bottomgradient = Helper.FindInChildren(gradient, "bottomgradient");

		Helper.DebugAwake(this.GetType().ToString(), gameObject);

		GameObject _go = GameObject.Find("Main Camera");

		// Without a Main Camera none of the scroll fields are set.
		if (_go != null)
		{
			m_ViewCamera = _go.GetComponent<Camera>();

			textscrollfather = Helper.FindInChildren(gameObject, "textscrollfather");
			textobj = Helper.FindInChildren(textscrollfather, "text");
			tmtextobj = textobj.GetComponent<TextMesh>();

			myfather = gameObject.transform.parent;

			audioguide_bg = GameObject.Find("audioguide_bg");

			currenttextscrollfather = textscrollfather;
		}

		Helper.DebugAwake(this.GetType().ToString(), null);
	}

	#endregion

	/// <summary>
	/// Snaps the content back to local y 0, the same top stop that dragging and inertia clamp to.
	/// </summary>
	public static void ResetScrollPosition()
	{
		Vector3 _pos = currenttextscrollfather.transform.localPosition;
		_pos.y = 0;

		currenttextscrollfather.transform.localPosition = _pos;
	}

	/// <summary>
	/// Picks the renderer child with the smallest local y, skipping the parent and bottompoint.
	/// Height is that child's distance below the text plus its bounds height. Example: text at 0
	/// and lowest child at -1.2 with bounds 0.3 give 1.5. bottompoint is also moved to that child's
	/// lower edge, where OverEdge reads it.
	/// </summary>
	private float GetAllChildrenHeights(GameObject parentObject)
	{
		float _sizeY = 0;

		GameObject _GText = Helper.FindInChildren(parentObject, "text");

		GameObject highestobj = _GText;

		Renderer[] allRenderers = parentObject.GetComponentsInChildren<Renderer>();

		bottompoint = Helper.FindInChildren(gameObject, "bottompoint");

		foreach (Renderer rend in allRenderers) {
			if (rend.gameObject != parentObject && rend.gameObject != bottompoint)
			{
				if (highestobj.transform.localPosition.y > rend.gameObject.transform.localPosition.y)
				{
					highestobj = rend.gameObject;
				}
			}
		}

		Renderer r1 = highestobj.GetComponent<Renderer>();
		float Y1 = highestobj.transform.localPosition.y;
		float Y2 = Mathf.Abs(Y1 - _GText.transform.localPosition.y);

		_sizeY = Y2 + r1.bounds.size.y;

		bottompoint.transform.position = highestobj.transform.position;
		Vector3 _bottompos = bottompoint.transform.position;
		_bottompos.y = _bottompos.y - r1.bounds.size.y;
		bottompoint.transform.position = _bottompos;

		return _sizeY;
	}

	/// <summary>
	/// Sizes a BoxCollider to the union of every renderer's bounds under the parent, with the
	/// centre taken relative to the parent's world position; with no renderers it collapses to
	/// zero.
	/// </summary>
	BoxCollider FitColliderToChildren(GameObject parentObject)
	{
		BoxCollider combinedCollider = parentObject.GetComponent<BoxCollider>();

		if (combinedCollider == null)
		{
			combinedCollider = parentObject.AddComponent<BoxCollider>();
		}

		Bounds combinedBounds = new Bounds(Vector3.zero, Vector3.zero);
		bool hasBounds = false;

		Renderer[] allRenderers = parentObject.GetComponentsInChildren<Renderer>();
		foreach (Renderer rend in allRenderers)
		{
			if (!hasBounds)
			{
				combinedBounds = rend.bounds;
				hasBounds = true;
			}
			else
			{
				combinedBounds.Encapsulate(rend.bounds);
			}
		}

		if (hasBounds)
		{
			combinedCollider.center = combinedBounds.center - parentObject.transform.position;
			combinedCollider.size = combinedBounds.size;
		}
		else
		{
			combinedCollider.center = combinedCollider.size = Vector3.zero;
		}

		return combinedCollider;
	}

	/// <summary>
	/// Returns how far bottompoint sits above bottomgradient in world y, else 0. With few children
	/// (under 4 while textdetect2 is shown, under 2 otherwise) bottompoint's local y is capped at
	/// -0.167, so short text still gets a stop. Returns 0 until GetAllChildrenHeights has set
	/// bottompoint.
	/// </summary>
	private float OverEdge()
	{
		if (bottompoint == null)
		{
			return 0;
		}

		int _childcount = 0;

		GameObject parentObject;

		parentObject = bottompoint.transform.parent.gameObject;

		Renderer[] allRenderers = parentObject.GetComponentsInChildren<Renderer>();

		foreach (Renderer rend in allRenderers)
		{
			if (rend.gameObject != parentObject && rend.gameObject != bottompoint)
			{
				_childcount++;
			}
		}

		if (textdetect2.activeInHierarchy)
		{
			if (_childcount < 4)
			{
				Vector3 _pos = bottompoint.transform.localPosition;

				if (_pos.y > -0.167f)
				{
					_pos.y = -0.167f;
				}

				bottompoint.transform.localPosition = _pos;
			}
		}
		else
		{
			if (_childcount < 2)
			{
				Vector3 _pos = bottompoint.transform.localPosition;

				if (_pos.y > -0.167f)
				{
					_pos.y = -0.167f;
				}

				bottompoint.transform.localPosition = _pos;
			}
		}

		float pointyval = bottomgradient.transform.position.y;
		float bottomy = bottompoint.transform.position.y;

		if (pointyval < bottomy)
		{
			return bottomy - pointyval;
		}

		return 0;
	}

	// Update is called once per frame
	void Update()
	{
		currenttextscrollfather = textscrollfather;

		// Text longer than four characters triggers one measurement 0.4 s later; the static latch
		// is not reset here.
		if (gettextheight == false && tmtextobj.text.Length > 4)
		{
			GetBoxColliderNow = Time.time + 0.4f;
			gettextheight = true;
		}

		if (GetBoxColliderNow != 0 && GetBoxColliderNow < Time.time)
		{
			GetBoxColliderNow = 0;
			float _max = GetAllChildrenHeights(textscrollfather);
			// Example: height 1.5 minus 0.17 gives 1.33, floored at 0.
			maxyval = _max - textheight_value;

			if (maxyval < 0)
			{
				maxyval = 0;
			}
		}

		RaycastHit hit;
		Ray ray = m_ViewCamera.ScreenPointToRay(Input.mousePosition);

		// The audio guide panel may appear later, so it is looked up again once a clip exists.
		if (game_storyboard.audioguideclip != null && audioguide_bg == null)
		{
			audioguide_bg = GameObject.Find("audioguide_bg");
		}

		if (Input.GetMouseButtonDown(0))
		{
			if (audioguide_bg != null && audioguide_bg.active == true)
			{
				GameObject _audioguide_place = Helper.FindInChildren(audioguide_bg, "audioguide_place");
				if (_audioguide_place.GetComponent<Collider>().Raycast(ray, out hit, 100000000f))
				{
					game_storyboard_scrollin.scrolloverrid = true;
				}
			}

			// scroll text clicked
			if ((gameObject.GetComponent<Collider>().Raycast(ray, out hit, 100000000f)))
			{
				wasIpressed = true;
				startpos = m_ViewCamera.ScreenToWorldPoint(Input.mousePosition);
				inertie = 0;
				icanmove = false;

				//block switching storyboard by story-button (disable story-button collider)
				game_storyboard_scrollin.scrolloverrid = true;
			}
		}

		if (wasIpressed)
		{
			float _speed = 0.022f;

			Vector3 newpos = m_ViewCamera.ScreenToWorldPoint(Input.mousePosition);
			float _move = newpos.y - startpos.y;

			// The pointer must move more than 0.022 world units before scrolling starts, so a
			// plain tap does not shift the text.
			if (Mathf.Abs(_move) > _speed)
			{
				icanmove = true;
			}

			if (icanmove)
			{
				// Resetting startpos makes _move a per-frame delta; dividing by the parent's y
				// scale turns it into local units, and the last delta becomes the release
				// velocity.
				startpos = newpos;

				newpos = textscrollfather.transform.localPosition;
				newpos.y = newpos.y + (_move / myfather.localScale.y);
				inertie = (_move / myfather.localScale.y);

				if (newpos.y < 0)
				{
					newpos.y = 0;
				}

				textscrollfather.transform.localPosition = newpos;
			}
		}
		else if (inertie != 0)
		{
			// Velocity is capped at ±0.3 and decays by 0.91 per frame; from 0.3 it drops below
			// 0.01 and stops after 37 frames.
			if (inertie > 0.3f)
			{
				inertie = 0.3f;
			}

			if (inertie < -0.3f)
			{
				inertie = -0.3f;
			}

			Vector3 newpos = textscrollfather.transform.localPosition;
			newpos.y = newpos.y + inertie;

			if (newpos.y < 0)
			{
				newpos.y = 0;
			}
			textscrollfather.transform.localPosition = newpos;

			inertie = inertie * 0.91f;

			if (Mathf.Abs(inertie) < 0.01f)
			{
				inertie = 0;
			}
		}

		// Runs every frame, during drags too, so the bottom stop always applies.
		Vector3 __newpos = textscrollfather.transform.position;
		__newpos.y = __newpos.y - OverEdge();
		textscrollfather.transform.position = __newpos;

		if (Input.GetMouseButtonUp(0))
		{
			game_storyboard_scrollin.scrolloverrid = false;
			wasIpressed = false;
		}
	}
}
