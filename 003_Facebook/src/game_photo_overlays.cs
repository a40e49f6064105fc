/*
 * Shows a swipeable gallery of the current challenge's photo overlay images, reusing three page
 * objects as the user moves through them. Awake counts the images, builds the page dots and starts
 * PrepareAllWWW. That coroutine loads each image and its optional XML alignment file into the
 * parallel localwww and localxml arrays, then fills the middle page and both side pages. Update
 * drags the root object horizontally and, on release, starts a scroll coroutine; input is ignored
 * while scrollto is set. After a page change the objects array is rotated, positions are reset and
 * only the newly exposed side page is reloaded.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Xml;
using BestHTTP;

public class game_photo_overlays : MonoBehaviour
{
	int scrollstart = 0;
	/// <summary>
	/// Number of consecutive overlay images found in Awake; also the length of localwww and
	/// localxml.
	/// </summary>
	int scrollend = 0;
	/// <summary>
	/// Index of the image on the middle page, kept between 0 and scrollend - 1 by the checks in
	/// Update.
	/// </summary>
	int scroll = 0;	// the middle image.
	/// <summary>
	/// One finished load per image, indexed like scroll; the page loaders read textures from here.
	/// </summary>
	WWW[] localwww = null;
	/// <summary>
	/// The PhotoOverlay node of each image's XML file, or null when the image has no XML file.
	/// </summary>
	XmlNode[] localxml = null;
	bool cleantexturebeforeload = false;

	/// <summary>
	/// Visible width in world units. It is the spacing between pages and, divided by three, the
	/// swipe distance that turns a page.
	/// </summary>
	float screenwidth;

	public static bool wasIpressed;
	/// <summary>
	/// Pointer position of the previous frame while dragging; origpos keeps the position at press
	/// time for the release test.
	/// </summary>
	Vector3 startpos;
	Vector3 origpos;
	public Camera m_ViewCamera;
	bool icanmove;
	bool scrollto;
	/// <summary>
	/// Always ordered left, middle, right: objects[0] shows image scroll - 1, objects[1] shows
	/// scroll, objects[2] shows scroll + 1.
	/// </summary>
	GameObject[] objects = new GameObject[3];
	public float dotSpacing = 50;
	GameObject mytransparent;
	/// <summary>
	/// Shared texture that the loaders put on empty side pages; it is never destroyed.
	/// </summary>
	Texture mytransparenttexture;
	static game_photo_overlays inst;
	// dots:
	GameObject clonedot;
	GameObject pagedot;
	/// <summary>
	/// X of the first dot and the distance between dots; Update places the selector at startdotpos
	/// + adddotpos * scroll.
	/// </summary>
	float startdotpos, adddotpos;

	void Awake()
	{
		inst = this;
		overallinterface.LoadRealGameDetails();

		mytransparent = GameObject.Find("mytransparent");
		// Remembered so the loaders and OnDestroy can recognise this texture and skip destroying
		// it.
		mytransparenttexture = mytransparent.GetComponent<Renderer>().material.GetTexture("_MainTex");

		m_ViewCamera = Camera.main;
		Vector3 from = m_ViewCamera.ScreenToWorldPoint(Vector3.zero);
		Vector3 to = m_ViewCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
		// Screen corners mapped to world space give the width, e.g. corners at x = -3 and x = 3
		// give 6.
		screenwidth = Mathf.Abs(to.x - from.x);

		clonedot = GameObject.Find("pageindicator");
		pagedot = GameObject.Find("pageselector");

		// The scene holds one page; two clones under the same parent make the three recycled
		// pages.
		objects[0] = Helper.FindInChildren(GameObject.Find("overlays"), "overlay_page");
		objects[1] = Instantiate(objects[0]);
		objects[1].transform.SetParent(objects[0].transform.parent);
		objects[2] = Instantiate(objects[0]);
		objects[2].transform.parent = objects[0].transform.parent;
		objects[0].name = "page0";
		objects[1].name = "page1";
		objects[2].name = "page2";

		scrollend = 0;
		if (!overallinterface.OverlayDisabled)
		{
			// Counts PhotoOverlayImage_0, _1, ... until the lookup returns an empty string, so a
			// gap in the numbering ends the count.
			while (overallinterface.GetRightImageFile(
				Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/" + overallinterface.currentgamechallengedir,
				"PhotoOverlayImage_" + scrollend
				) != string.Empty)
			{
				scrollend++;
			}
		}
		// With no images the whole overlay and both dot objects are removed, and no loading
		// starts.
		if (scrollend == 0)
		{
			GameObject.Destroy(this.gameObject);
			GameObject.Destroy(clonedot);
			GameObject.Destroy(pagedot);
		}
		else
		{
			if (scrollend == 1)
			{
				// there are no dots.
				clonedot.transform.parent.gameObject.SetActive(false);
			}
			else
			{
				// create dots.
				Vector3 newdot = clonedot.transform.localPosition;
				// Example: scrollend = 3 and dotSpacing = 50 give startdotpos = -50 and adddotpos
				// = 100 / 2 = 50, so the dots sit at -50, 0 and 50.
				startdotpos = - ((float)(scrollend - 1) / 2) * dotSpacing;
				adddotpos = (float)((scrollend - 1) * dotSpacing) / (scrollend - 1);
				newdot.x = - ((float)(scrollend - 1) / 2) * dotSpacing;
				for (int i = 0; i < scrollend; i++)
				{
					GameObject newdotobj;
					if (i == 0) newdotobj = clonedot;
					else newdotobj = Instantiate(clonedot);
					// The parent is set before localPosition so the position is relative to the
					// dot row.
					newdotobj.transform.SetParent(clonedot.transform.parent);
					newdotobj.name = "dot" + i;
					newdotobj.transform.localScale = Vector3.one;
					newdotobj.transform.localPosition = newdot;
					newdot.x += adddotpos;
				}
			}

			// put indicator on the top.
			Transform tempparent = pagedot.transform.parent;
			// Reparenting to the grandparent and back moves the selector to the end of its sibling
			// list, so it draws after the dots.
			pagedot.transform.SetParent(tempparent.parent);
			pagedot.transform.SetParent(tempparent);

			// The arrays must exist before the coroutine starts, because the loaders index them by
			// image number.
			localwww = new WWW[scrollend];
			localxml = new XmlNode[scrollend];
			StartCoroutine("PrepareAllWWW");
		}
	}

	void Update()
	{
		GameObject storyboardcanvas = GameObject.Find("imagecanvastop");
		// Nothing is touched until the storyboard canvas exists.
		if (storyboardcanvas == null) return;	// wait before coroutines are running.

		// Resets each page's horizontal scale every frame, so any outside change to it does not
		// last.
		for (int i = 0; i < 3; i++)
		{
			Vector3 scale = objects[i].transform.localScale;
			scale.x = 1;
			objects[i].transform.localScale = scale;
		}

		if (scrollend <= 1) return;

		if (scrollend > 1)
		{
			// add the dot indicator.
			Vector3 newdotxpos = pagedot.transform.localPosition;
			newdotxpos.x = startdotpos + adddotpos * (float)scroll;
			pagedot.transform.localPosition = newdotxpos;
		}

		// While a scroll coroutine runs, new presses and drags are ignored.
		if (scrollto) return;

		if (Input.GetMouseButtonDown(0))
		{
			wasIpressed = true;
			origpos = startpos = m_ViewCamera.ScreenToWorldPoint(Input.mousePosition);
			icanmove = false;
		}

		if (wasIpressed)
		{
			Vector3 screencoo = m_ViewCamera.ScreenToWorldPoint(Input.mousePosition);
			float delta = screencoo.x - startpos.x;
			// A movement of 0.022 world units or less is treated as jitter; once passed, the root
			// follows the pointer by each frame's delta.
			if (Mathf.Abs(delta) > 0.022f)
			{
				icanmove = true;
			}

			if (icanmove)
			{
				startpos = screencoo;
				Vector3 amove = gameObject.transform.localPosition;
				amove.x += delta;
				gameObject.transform.localPosition = amove;
			}
		}

		if (Input.GetMouseButtonUp(0))
		{
			// the end.
			Vector3 endpos = m_ViewCamera.ScreenToWorldPoint(Input.mousePosition);
			float delta = endpos.x - origpos.x;
			// Example: screenwidth 6 needs a drag over 2. A drag of +2.5 at scroll 2 starts
			// ScrollRight to image 1; at scroll 0 it springs back because there is no earlier
			// image.
			if (Mathf.Abs(delta) > screenwidth / 3)
			{
				scrollto = true;
				if (delta > 0)
				{
					if (scroll != 0)
					{
						StartCoroutine("ScrollRight");
					}
					else
					{
						StartCoroutine("ScrollBack");
					}
				}
				else
				{
					// Dragging left past the last image also springs back instead of scrolling.
					if (scroll != scrollend - 1)
					{
						StartCoroutine("ScrollLeft");
					}
					else
					{
						StartCoroutine("ScrollBack");
					}
				}
			}
			else
			{
				StartCoroutine("ScrollBack");
			}
			wasIpressed = false;
		}
	}

	/// <summary>
	/// Resets the root to x = 0 and the pages to -screenwidth, 0 and +screenwidth. After a scroll
	/// this keeps the picture unchanged on screen, because the root offset is exchanged for a page
	/// offset.
	/// </summary>
	void SetObjectsPositions()
	{
		Vector3 vec;

		// set the center at (0,0,0)
		vec = gameObject.transform.localPosition;
		vec.x = 0;
		gameObject.transform.localPosition = vec;

		// set object at -screenwidth
		vec = objects[0].transform.localPosition;
		vec.x = -screenwidth;
		objects[0].transform.localPosition = vec;

		// set object at 0
		vec = objects[1].transform.localPosition;
		vec.x = 0;
		objects[1].transform.localPosition = vec;

		// set object at +screenwidth
		vec = objects[2].transform.localPosition;
		vec.x = screenwidth;
		objects[2].transform.localPosition = vec;
	}

	/// <summary>
	/// Prepares all static WWW for later use. This to prevent page waitings later.
	/// </summary>
	IEnumerator PrepareAllWWW()
	{
		// Pages are placed before any texture is assigned.
		SetObjectsPositions();
		for (int i = 0; i < scrollend; i++)
		{
			string fname = overallinterface.GetRightImageFile(
				Application.persistentDataPath + "/" + overallinterface._CURRENTGAME + "/" + overallinterface.currentgamechallengedir,
				"PhotoOverlayImage_" + i
				);

			// localxml
			string strlocalxml = string.Empty;
			// Only .png and .jpg names are checked for an XML file with the same base name.
			if (fname.Contains(".png"))
			{
				if (File.Exists(fname.Replace(".png", ".xml")))
				{
					strlocalxml = File.ReadAllText(fname.Replace(".png", ".xml"));
				}
				else
				{
					strlocalxml = null;
				}
			}

			if (fname.Contains(".jpg"))
			{
				if (File.Exists(fname.Replace(".jpg", ".xml")))
				{
					strlocalxml = File.ReadAllText(fname.Replace(".jpg", ".xml"));
				}
				else
				{
					strlocalxml = null;
				}
			}

			if (strlocalxml == null)
			{
				localxml[i] = null;
			}
			else
			{
				XmlDocument doc = new XmlDocument();
				// With no resolver, the parser does not fetch external DTDs or entities named in
				// the file.
				doc.XmlResolver = null;
				doc.LoadXml(strlocalxml);
				localxml[i] = doc.SelectSingleNode("PhotoOverlay");
			}

			// texture
			localwww[i] = new WWW("file://" + fname.Replace(" ", "%20"));
			// Images load one after another; waiting here keeps later requests from starting
			// before this one finishes.
			yield return localwww[i];

			// The middle page is shown as soon as image 0 is ready, without waiting for the rest.
			if (i == 0)
			{
				StartCoroutine(LoadMidImages());
			}

			// The side pages need image 1, so they start only after it loads; with a single image
			// this coroutine never starts them.
			if (i == 1)
			{
				StartCoroutine(LoadSideImagesL());
				StartCoroutine(LoadSideImagesR());
			}
		}
	}


	/// <summary>
	/// Puts image scroll on the middle page. Only the two alignment pairs Stretch/Stretch and
	/// Stretch/Bottom change which child is active; any other pair leaves the fullstretch child as
	/// the target without toggling anything.
	/// </summary>
	IEnumerator LoadMidImages()
	{
		// this main image should be updated/re-scaled first. (obj[1])
		int objIndex = 1;

		GameObject obj = Helper.FindInChildren(objects[objIndex], "fullstretch");
		int xmlIndexOffset = 0;
		string VertAgl = "Stretch";
		string HoriAgl = "Stretch";
		if (localxml[scroll + xmlIndexOffset] != null)
		{
			string alignment = overallinterface.GetMyValueFromRootNode("HorizontalAlignment", localxml[scroll + xmlIndexOffset]);
			if (alignment != string.Empty) VertAgl = alignment;
			alignment = overallinterface.GetMyValueFromRootNode("VerticalAlignment", localxml[scroll + xmlIndexOffset]);
			if (alignment != string.Empty) HoriAgl = alignment;
		}
		if (VertAgl == "Stretch" && HoriAgl == "Stretch")
		{
			Helper.FindInChildren(objects[objIndex], "fullstretch").SetActive(true);
			Helper.FindInChildren(objects[objIndex], "horizontalstretch").SetActive(false);
		}
		if (VertAgl == "Stretch" && HoriAgl == "Bottom")
		{
			Helper.FindInChildren(objects[objIndex], "fullstretch").SetActive(false);
			Helper.FindInChildren(objects[objIndex], "horizontalstretch").SetActive(true);
			obj = Helper.FindInChildren(Helper.FindInChildren(objects[objIndex], "horizontalstretch"), "adaptedS");
		}

		// Accessing material gives this renderer its own material instance, so the texture change
		// affects only this page.
		Material mat = obj.GetComponent<Renderer>().material;
		Texture oldtexture = null;
		// we only 'remove' real textures. Transparent is alway there.
		oldtexture = mat.GetTexture("_MainTex");
		if (mytransparenttexture == oldtexture)
		{
			oldtexture = null;
		}

		// The clamp wrap mode stops the edge pixels from repeating onto the opposite side.
		Texture2D texture = localwww[scroll].textureNonReadable;
		texture.wrapMode = TextureWrapMode.Clamp;
		mat.SetTexture("_MainTex", texture);
		mat.SetColor("_Color", new Color(1, 1, 1, 1));

		// wait a little to prevent black blinks.
		yield return new WaitForSeconds(0.05f);

		// The old texture is destroyed after the wait, so the new one is already shown when it
		// goes.
		if (oldtexture != null)
		{
			// we cannot 'NOT' remove the last one. could be doubel times the same texture in use or not.
			GameObject.DestroyImmediate(oldtexture, true);
		}
	}

	/// <summary>
	/// Releases every non-transparent texture on both child renderers of all three pages.
	/// </summary>
	void OnDestroy()
	{
		for (int i = 0; i < 3; i++)
		{
			GameObject[] objs = { Helper.FindInChildren(objects[i], "fullstretch"), Helper.FindInChildren(Helper.FindInChildren(objects[i], "horizontalstretch"), "adaptedS") };
			foreach (GameObject obj in objs)
			{
				Material mat = obj.GetComponent<Renderer>().material;
				Texture oldtexture = null;
				// we only 'remove' real textures. Transparent is alway there.
				oldtexture = mat.GetTexture("_MainTex");
				if (mytransparenttexture != oldtexture)
				{
					// if the current texture is not the transparent one, then remove it.
					GameObject.Destroy(oldtexture);
				}
			}
		}
	}



	/// <summary>
	/// Fills the left page with image scroll - 1, or with the transparent texture at alpha 0 when
	/// the middle page is the first image.
	/// </summary>
	IEnumerator LoadSideImagesL()
	{
		int objIndex = 0;

		GameObject obj = Helper.FindInChildren(objects[objIndex], "fullstretch");
		// This branch reads localxml[scroll - 1], which is null for an image without an XML file.
		if(scroll != 0)
		{
			int xmlIndexOffset = -1;
			string VertAgl = "Stretch";
			string HoriAgl = "Stretch";
			string alignment = overallinterface.GetMyValueFromRootNode("HorizontalAlignment", localxml[scroll + xmlIndexOffset]);
			if (alignment != string.Empty) VertAgl = alignment;
			alignment = overallinterface.GetMyValueFromRootNode("VerticalAlignment", localxml[scroll + xmlIndexOffset]);
			if (alignment != string.Empty) HoriAgl = alignment;
			if (VertAgl == "Stretch" && HoriAgl == "Stretch")
			{
				Helper.FindInChildren(objects[objIndex], "fullstretch").SetActive(true);
				Helper.FindInChildren(objects[objIndex], "horizontalstretch").SetActive(false);
			}
			if (VertAgl == "Stretch" && HoriAgl == "Bottom")
			{
				Helper.FindInChildren(objects[objIndex], "fullstretch").SetActive(false);
				Helper.FindInChildren(objects[objIndex], "horizontalstretch").SetActive(true);
				obj = Helper.FindInChildren(Helper.FindInChildren(objects[objIndex], "horizontalstretch"), "adaptedS");
			}
		}
		else
		{
			Helper.FindInChildren(objects[objIndex], "horizontalstretch").SetActive(false);
		}

		Material mat = obj.GetComponent<Renderer>().material;
		Texture oldtexture = null;
		// we only 'remove' real textures. Transparent is alway there.
		oldtexture = mat.GetTexture("_MainTex");
		if (mytransparenttexture == oldtexture)
		{
			oldtexture = null;
		}

		if(scroll > 0)
		{
			Texture2D texture = localwww[scroll - 1].textureNonReadable;
			texture.wrapMode = TextureWrapMode.Clamp;

			mat.SetTexture("_MainTex", texture);
			mat.SetColor("_Color", new Color(1, 1, 1, 1));
		}
		else
		{
			mat.SetTexture("_MainTex", mytransparenttexture);
			mat.SetColor("_Color", new Color(1, 1, 1, 0));
		}

		// Unlike LoadMidImages, the old texture is destroyed before the wait.
		if (oldtexture != null)
		{
			// we cannot 'NOT' remove the last one. could be doubel times the same texture in use or not.
			GameObject.DestroyImmediate(oldtexture, true);
		}

		// wait a little to prevent black blinks.
		yield return new WaitForSeconds(0.05f);
	}

	/// <summary>
	/// Mirrors LoadSideImagesL for the right page, using image scroll + 1 or transparency when the
	/// middle page is the last image.
	/// </summary>
	IEnumerator LoadSideImagesR()
	{
		int objIndex = 2;

		GameObject obj = Helper.FindInChildren(objects[objIndex], "fullstretch");
		if(scroll + 1 < scrollend)
		{
			int xmlIndexOffset = 1;
			string VertAgl = "Stretch";
			string HoriAgl = "Stretch";
			string alignment = overallinterface.GetMyValueFromRootNode("HorizontalAlignment", localxml[scroll + xmlIndexOffset]);
			if (alignment != string.Empty) VertAgl = alignment;
			alignment = overallinterface.GetMyValueFromRootNode("VerticalAlignment", localxml[scroll + xmlIndexOffset]);
			if (alignment != string.Empty) HoriAgl = alignment;
			if (VertAgl == "Stretch" && HoriAgl == "Stretch")
			{
				Helper.FindInChildren(objects[objIndex], "fullstretch").SetActive(true);
				Helper.FindInChildren(objects[objIndex], "horizontalstretch").SetActive(false);
			}
			if (VertAgl == "Stretch" && HoriAgl == "Bottom")
			{
				Helper.FindInChildren(objects[objIndex], "fullstretch").SetActive(false);
				Helper.FindInChildren(objects[objIndex], "horizontalstretch").SetActive(true);
				obj = Helper.FindInChildren(Helper.FindInChildren(objects[objIndex], "horizontalstretch"), "adaptedS");
			}
		}
		else
		{
			Helper.FindInChildren(objects[objIndex], "horizontalstretch").SetActive(false);
		}

		Material mat = obj.GetComponent<Renderer>().material;
		Texture oldtexture = null;
		// we only 'remove' real textures. Transparent is alway there.
		oldtexture = mat.GetTexture("_MainTex");
		if (mytransparenttexture == oldtexture)
		{
			oldtexture = null;
		}

		if(scroll < scrollend - 1)
		{
			Texture2D texture = localwww[scroll + 1].textureNonReadable;
			texture.wrapMode = TextureWrapMode.Clamp;

			mat.SetTexture("_MainTex", texture);
			mat.SetColor("_Color", new Color(1, 1, 1, 1));
		}
		else
		{
			mat.SetTexture("_MainTex", mytransparenttexture);
			mat.SetColor("_Color", new Color(1, 1, 1, 0));
		}

		if (oldtexture != null)
		{
			// we cannot 'NOT' remove the last one. could be doubel times the same texture in use or not.
			GameObject.DestroyImmediate(oldtexture, true);
		}

		cleantexturebeforeload = true;
		// wait a little to prevent black blinks.
		yield return new WaitForSeconds(0.05f);
	}


	/// <summary>
	/// Slides the root 0.05 units every 0.03 s until it reaches +screenwidth; e.g. from 2.5 to 6
	/// takes 70 steps, about 2.1 s.
	/// </summary>
	IEnumerator ScrollRight()
	{
		Vector3 vec = this.gameObject.transform.localPosition;
		while (vec.x < screenwidth)
		{
			vec.x += 0.05f;
			if (vec.x >= screenwidth)
			{
				vec.x = screenwidth;
			}
			this.gameObject.transform.localPosition = vec;
			yield return new WaitForSeconds(0.03f);
		}

		// The left page is now centred on screen, so it becomes the middle image.
		scroll--;

		// Rotating right makes the old left page the middle one and the old middle page the right
		// one, so both keep correct textures; the old right page wraps to the left.
		GameObject temp = objects[2];
		objects[2] = objects[1];
		objects[1] = objects[0];
		objects[0] = temp;
		SetObjectsPositions();

		// Only the wrapped page needs new content, image scroll - 1 or transparency.
		StartCoroutine("LoadSideImagesL");

		// Cleared last, so Update accepts input only once the pages are consistent again.
		scrollto = false;
	}

	/// <summary>
	/// Mirror of ScrollRight: slides to -screenwidth, advances scroll, rotates left and reloads
	/// only the right page.
	/// </summary>
	IEnumerator ScrollLeft()
	{
		Vector3 vec = this.gameObject.transform.localPosition;
		while (vec.x > -screenwidth)
		{
			vec.x -= 0.05f;
			if (vec.x <= -screenwidth)
			{
				vec.x = -screenwidth;
			}
			this.gameObject.transform.localPosition = vec;
			yield return new WaitForSeconds(0.03f);
		}

		scroll++;

		GameObject temp = objects[0];
		objects[0] = objects[1];
		objects[1] = objects[2];
		objects[2] = temp;
		SetObjectsPositions();

		StartCoroutine(LoadSideImagesR());

		scrollto = false;
	}

	/// <summary>
	/// Returns the root to x = 0 in 0.05 steps from either side without changing scroll.
	/// </summary>
	IEnumerator ScrollBack()
	{
		Vector3 vec = this.gameObject.transform.localPosition;
		// The clamp to exactly 0 in each branch is what lets this loop end.
		while (vec.x != 0)
		{
			if (vec.x < 0)
			{
				vec.x += 0.05f;
				if (vec.x >= 0)
				{
					vec.x = 0;
				}
			}
			else
			{
				vec.x -= 0.05f;
				if (vec.x <= 0)
				{
					vec.x = 0;
				}
			}
			this.gameObject.transform.localPosition = vec;
			yield return new WaitForSeconds(0.03f);
		}
		scrollto = false;
	}
}
