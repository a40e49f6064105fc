/*
 * Scrolls a text block vertically when it is dragged, with inertia after release. The text's
 * parent moves between its start height and start plus maxyval. While a drag that began on this
 * collider lasts, game_storyboard_scrollin.scrolloverrid is set and then cleared on release.
 */
using UnityEngine;

public class game_scrollInfotext : MonoBehaviour
{
	public static bool wasIpressed;
	Vector3 startpos;
	Camera m_ViewCamera;
	public static float startval;
	float inertie;
	bool icanmove;
	public static GameObject textscrollfather;
	GameObject textobj;
	TextMesh tmtextobj;
	bool gettextheight = false;
	Transform myfather;
	/// <summary>
	/// Scroll range above the start height; recomputed from the text bounds.
	/// </summary>
	float maxyval = 5f;

	void Awake()
	{
		m_ViewCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
		textscrollfather = Helper.FindInChildren(gameObject, "scrolltext");
		textobj = Helper.FindInChildren(textscrollfather, "infotext");
		tmtextobj = textobj.GetComponent<TextMesh>();
		myfather = gameObject.transform.parent;
	}

	void Start()
	{
		startval = textscrollfather.transform.position.y;
	}

	void Update()
	{
		if (!gettextheight)
		{
			// gettextheight is never set to true, so for text longer than 10 characters the range
			// is recalculated every frame.
			if (tmtextobj.text.Length > 10)
			{
				// Rendered height minus 0.17, floored at 0; e.g. a 2.17-unit-tall text gives a
				// 2-unit scroll range.
				maxyval = textobj.GetComponent<Renderer>().bounds.size.y - 0.17f;
				if (maxyval < 0) maxyval = 0;
			}
		}

		Ray ray = m_ViewCamera.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;

		// A press starts a drag only when the pointer ray hits this object's collider.
		if (GetComponent<Collider>().Raycast(ray, out hit, 100000000f))
		{
			if (Input.GetMouseButtonDown(0))
			{
				wasIpressed = true;
				startpos = m_ViewCamera.ScreenToWorldPoint(Input.mousePosition);
				inertie = 0;
				icanmove = false;
				game_storyboard_scrollin.scrolloverrid = true;
			}
		}
		if (wasIpressed)
		{
			Vector3 screencoo = m_ViewCamera.ScreenToWorldPoint(Input.mousePosition);
			float force = screencoo.y - startpos.y;
			if (Mathf.Abs(force) > 0.022f)
			{
				icanmove = true;
			}
			if (icanmove)
			{
				startpos = screencoo;
				Vector3 amove = textscrollfather.transform.position;
				amove.y += force;
				// The last frame's movement becomes the inertia used after release.
				inertie = force;
				if (amove.y < startval)
				{
					amove.y = startval;
				}
				if (amove.y > startval + maxyval)
				{
					amove.y = startval + maxyval;
				}
				textscrollfather.transform.position = amove;
			}
		}
		else if (inertie != 0)
		{
			// Inertia is capped at ±0.3 per frame and shrinks by 0.91 each frame; from 0.3 it
			// falls below 0.01 and stops after about 37 frames.
			if (inertie > 0.3f) inertie = 0.3f;
			if (inertie < -0.3f) inertie = -0.3f;
			Vector3 amove = textscrollfather.transform.position;
			amove.y += inertie;
			if (amove.y < startval)
			{
				amove.y = startval;
			}
			if (amove.y > startval + maxyval)
			{
				amove.y = startval + maxyval;
			}
			textscrollfather.transform.position = amove;
			inertie *= 0.91f;
			if (Mathf.Abs(inertie) < 0.01f)
			{
				inertie = 0;
			}
		}
		if (Input.GetMouseButtonUp(0))
		{
			game_storyboard_scrollin.scrolloverrid = false;
			wasIpressed = false;
		}
	}
}
