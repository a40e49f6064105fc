/*
 * An editable text field on a buttonswap button, drawing into a tk2dTextMesh or a TextMesh. A
 * press that is not a drag waits until no other field is editing, then StartEditing begins.
 * StartEditing opens the touch keyboard outside the editor and starts the Blink and ScrollUp
 * coroutines. TouchScreenKeyboardLoop copies the keyboard text into the mesh each frame until the
 * keyboard closes, then calls InputCanceled. Static currentediting allows one editing field at a
 * time. LateUpdate shows the placeholder for empty text and asterisks in secure mode, and the next
 * Update restores the real text through CleanInitial.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ni_edittext : buttonswap {

    public bool securemode = false;
    public bool emailmode = false;
    public bool namemode = false;
    /// <summary>
    /// Clamped to the text length; moved to the end on the first StartEditing.
    /// </summary>
    int cursorposition;
    /// <summary>
    /// Static, so it blocks presses on every field at once.
    /// </summary>
    public static bool locked = false;
    /// <summary>
    /// Pointer position at press; a release more than 15 px away on either axis counts as a drag.
    /// </summary>
    Vector3 testmousepos;
    /// <summary>
    /// Shared by all fields; only the field in currentediting drives it.
    /// </summary>
    public static TouchScreenKeyboard keyboard;
    /// <summary>
    /// In secure mode, holds the unmasked text while the mesh shows asterisks.
    /// </summary>
    public string securetext = string.Empty;
    /// <summary>
    /// Text in the mesh at Awake, shown back whenever the field is emptied.
    /// </summary>
    public string initialtext = string.Empty;
    public bool ScrollUpEnabled = true;
    /// <summary>
    /// Camera y that ScrollUp and OnDisable return the camera to.
    /// </summary>
    float startypos = 0;
    public ni_edittext nextedit = null;
    /// <summary>
    /// Update ignores the pointer until this time, 0.5 s after StartEditing, so the opening tap
    /// does not cancel the edit.
    /// </summary>
    float skipinputtime = 0;
    tk2dTextMesh tm = null;
    TextMesh tm2 = null;
    public bool multiline = false;
    public bool numbersatstart = false;

    public void ClearText()
    {
        SetTMValue(string.Empty);
        cursorposition = GetTMValue().Length;
    }

    string GetTMValue()
    {
        if (tm != null)
            return tm.text;

        if (tm2 != null)
            return tm2.text;

        return string.Empty;
    }

    void SetTMValue(string text)
    {
        if (tm!=null)
        {
            tm.text = text;
            settext.ForceText(tm, text);
                // Kept equal to the text length so the whole string fits the mesh's character
                // limit.
                tm.maxChars = tm.text.Length;
           
            tm.Commit();
        }
        if (tm2!=null)
        {
            tm2.text = text;
        }
    }

    void SetTMColor(Color col)
    {
        if (tm != null)
        {
            tm.color = col;
            tm.Commit();
        }
        if (tm2 != null)
        {
            tm2.color = col;
        }
    }

    public bool editorclean = false;

    GameObject UIRoot;
    RectTransform UIrect;

    void Awake()
    {
        // When a UIRoot exists, ScrollUp shifts its RectTransform along with the camera.
        UIRoot = GameObject.Find("UIRoot");
        if (UIRoot != null)
            UIrect = UIRoot.GetComponent<RectTransform>();
        
        _Awake ();
		soundon = false;
		tm = GetComponent<tk2dTextMesh> ();
		tm2 = GetComponent<TextMesh> ();
		initialtext = GetTMValue();
		startypos = m_ViewCamera.transform.position.y;
	}

    public string CleanInitial = "0";

    public static bool validated = false;
    public static GameObject currentediting;
    /// <summary>
    /// Takes ownership of currentediting, swaps the untouched placeholder for defaultvalue, and
    /// opens the keyboard on device.
    /// </summary>
    public void StartEditing()
    {
        if (game_scrollchallengemap.QuittingEndOfGame == true) return;
        


        currentediting = gameObject;

        skipinputtime = Time.time + 0.5f;



        if (GetTMValue() == initialtext)
            SetTMValue(defaultvalue);

        if (cursorposition > GetTMValue().Length)
            cursorposition = GetTMValue().Length;

        // inputbusy is false only before the first call, so later calls keep the clamped cursor.
        if (!inputbusy) //1st time only
            cursorposition = GetTMValue().Length;

        inputbusy = true;

        // Stopping by name before restarting keeps a single Blink running.
        StopCoroutine("Blink");
        SetTMColor(Color.black);
   
        StartCoroutine("Blink");

        if (UnityEngine.Application.platform != RuntimePlatform.WindowsEditor &&
            UnityEngine.Application.platform != RuntimePlatform.OSXEditor)
        {
            StartCoroutine("ScrollUp");

            TouchScreenKeyboard.hideInput = false;
            TouchScreenKeyboardType keyboardtype = TouchScreenKeyboardType.Default;
            if (emailmode == true)
                keyboardtype = TouchScreenKeyboardType.ASCIICapable;

            // Email and secure fields are forced to one line; numbersatstart is checked after
            // email, so NumberPad wins.
            if (emailmode == true || securemode == true)
                multiline = false;

            if (numbersatstart == true)
                keyboardtype = TouchScreenKeyboardType.NumberPad;


            keyboard = TouchScreenKeyboard.Open(GetTMValue(),
                                                  keyboardtype,
                                                  false,
                                                  multiline,
                                                  securemode);


            // Number fields hide the native text box above the keyboard.
            if (numbersatstart == true)
                TouchScreenKeyboard.hideInput = true;
            else
                TouchScreenKeyboard.hideInput = false;

            // The loop started here ends the edit when the keyboard closes.
            StartCoroutine(TouchScreenKeyboardLoop());
        }
    }

    /// <summary>
    /// Clears and reopens the keyboard with the mesh's current text. inputbusy goes false, so Blink
    /// stops and the next StartEditing moves the cursor to the end. No new keyboard loop is
    /// started.
    /// </summary>
    public void ResetKeyboard()
    {
        inputbusy = false;
        keyboard.text = string.Empty;
        TouchScreenKeyboardType keyboardtype = TouchScreenKeyboardType.Default;
        if (emailmode == true)
            keyboardtype = TouchScreenKeyboardType.ASCIICapable;

        if (emailmode == true || securemode == true)
            multiline = false;

        keyboard = TouchScreenKeyboard.Open(GetTMValue(),
                                              keyboardtype,
                                              false,
                                              multiline,
                                              securemode);
        if (numbersatstart == true)
            TouchScreenKeyboard.hideInput = true;
        else
            TouchScreenKeyboard.hideInput = false;
    }

    public override void ButtonPressed()
    {
        base.ButtonPressed();

        // Drags over 15 px and presses while locked do not start editing.
        if (Mathf.Abs (testmousepos.x - Input.mousePosition.x) > 15 || Mathf.Abs (testmousepos.y - Input.mousePosition.y) > 15)
			return; 

        if (locked)
            return;

        StartCoroutine("WaitTillFree");
	}

	/// <summary>
	/// Polls once per frame until no field is editing, so a press during another field's edit
	/// starts only after that edit ends.
	/// </summary>
	IEnumerator WaitTillFree() 
	{
        while (currentediting != null)
        {
            yield return null;

        }

        StartEditing();
    }

	/// <summary>
	/// Puts the camera back at startypos in case ScrollUp was stopped midway.
	/// </summary>
	void OnDisable()
	{
        if (m_ViewCamera == null) return;

		Vector3 scrandd = m_ViewCamera.transform.position;
		scrandd.y = startypos;
		m_ViewCamera.transform.position = scrandd;

	}


	void StopScroll()
	{
		StopCoroutine ("ScrollUp");
		buttonswap.scrollingup = false;
		
	   Vector3 scrandd = m_ViewCamera.transform.position;
		scrandd.y = startypos;
		m_ViewCamera.transform.position = scrandd;

	}



	/// <summary>
	/// Moves the camera down in 0.1 steps every 0.03 s until the field's screen y reaches 3/5 of
	/// the screen height. It then waits while editing and steps back up to startypos.
	/// </summary>
	IEnumerator ScrollUp()
	{
        if (ScrollUpEnabled == false)
            yield break;

        Vector3 onscreen = m_ViewCamera.WorldToScreenPoint(gameObject.transform.position);

		startypos = m_ViewCamera.transform.position.y;

		buttonswap.scrollingup = true;	//says this script is now scrolling up

        float startyonscreen = onscreen.y;

		while (inputbusy && onscreen.y < Screen.height * 3f / 5f)
		{
			yield return new WaitForSeconds(0.03f);
			
			Vector3 vec = m_ViewCamera.transform.position;
			vec.y -= 0.1f;
			m_ViewCamera.transform.position = vec;
			onscreen = m_ViewCamera.WorldToScreenPoint(gameObject.transform.position);
            

            if (UIrect != null)
            {

                // Pixel rise mapped onto a 1400-unit height, e.g. a 200 px rise on a 1000 px
                // screen gives anchoredPosition.y = 280.
                float y = (onscreen.y - startyonscreen);
                Vector2 v = UIrect.anchoredPosition;
                v.y = y * 1400 / Screen.height;
                UIrect.anchoredPosition = v;     

            }
		}
		while (inputbusy)
		{
			yield return new WaitForSeconds(0.3f);
		}
        
		// Steps are 0.1, so the camera can end up to 0.1 above startypos.
		while (m_ViewCamera.transform.position.y < startypos)
		{
			Vector3 vec = m_ViewCamera.transform.position;
			vec.y += 0.1f;
			m_ViewCamera.transform.position = vec;
			
            
              onscreen = m_ViewCamera.WorldToScreenPoint(gameObject.transform.position);
          

            if (UIrect != null)
            {

                float y = (onscreen.y - startyonscreen);
                Vector2 v = UIrect.anchoredPosition;
                v.y = y * 1400 / Screen.height;

                UIrect.anchoredPosition = v;
            }
            yield return new WaitForSeconds(0.03f);

        }
		
		buttonswap.scrollingup = false;

	}

	IEnumerator TouchScreenKeyboardLoop()
	{

		while (keyboard != null && keyboard.done==false && keyboard.active==true)
		{
          
			// Capitalizes a leading ASCII a–z by shifting it into A–Z, e.g. "anna" becomes "Anna".
			if ((namemode) && (keyboard.text.Length >0 ))
			{
				char text = keyboard.text[0];
				if ((text >= 'a')&&(text <= 'z'))
				{
					text = (char)((int)text - (int)'a');
					text = (char)((int)text + (int)'A');
					keyboard.text = text + keyboard.text.Remove(0,1);
				}
			}
			SetTMValue (keyboard.text);

			yield return null;
		}

        // A last copy catches text typed in the frame the keyboard closed.
        if (keyboard != null)
        {
            SetTMValue(keyboard.text);
        }
		// Done sets the static validated flag. InputCanceled nulls keyboard, so the
		// hidden-keyboard check below is then skipped.
		if (keyboard != null && keyboard.done==true)
		{
			validated = true;
			InputCanceledNext();
		}
        if (keyboard != null && keyboard.active == false)
        {
            InputCanceledNext();
        }
        currentediting = null;
		
    }
	
	/// <summary>
	/// Holds the text dark grey every 0.04 s while editing, and turns it back to black when editing
	/// ends.
	/// </summary>
	IEnumerator Blink()
	{
        Color mycolorselected = new Color(0.2f, 0.2f, 0.2f);
		while (inputbusy)
		{
			SetTMColor(mycolorselected);
			
			yield return new WaitForSeconds(0.04f);
		}
		SetTMColor(Color.black);

    }




	/// <summary>
	/// Ends editing: strips "|" characters and closes a keyboard that is not done. currentediting
	/// is cleared only when this field owns it, so another field's session is not dropped.
	/// </summary>
	public void InputCanceled()
	{
        inputbusy = false;

        SetTMValue(GetTMValue().Replace("|", string.Empty));

        if (keyboard != null && keyboard.done == false)
            keyboard.active = false;

        keyboard = null;

        if (currentediting == gameObject)
            currentediting = null;
		
	}

    void InputCanceledNext()
    {
        InputCanceled();
    }

	void OnRenderObject()
	{
	}

	void OnPreCull()
	{
	}


	void OnPostRender()
	{
	}

	void LateUpdate()
	{
        // Runs only when the mesh differs from the placeholder; busy and idle states apply the
        // same placeholder and mask rules.
        if (initialtext != GetTMValue())
        {

            if (inputbusy)
            {
                // An empty or bare "|" value is stored in CleanInitial and the placeholder is
                // drawn in its place.
                if ((GetTMValue() == string.Empty) || GetTMValue() == "|")
                {
                    CleanInitial = GetTMValue();
                    SetTMValue(initialtext);
                }
                else if (securemode == true)
                {
                    // Masks secure text, e.g. "abc" is drawn as "***" while CleanInitial keeps
                    // "abc" for the next Update.
                    CleanInitial = GetTMValue();
                    securetext = GetTMValue();
                    string stemp = string.Empty;
                    for (int i = 0; i < CleanInitial.Length; i++)
                        stemp += "*";

                    SetTMValue(stemp);
                }
                else
                    CleanInitial = "0";
            }
            else
            {
                if ((GetTMValue() == string.Empty) || GetTMValue() == "|")
                {
                    CleanInitial = GetTMValue();
                    SetTMValue(initialtext);
                }
                else if (securemode == true)
                {
                    CleanInitial = GetTMValue();
                    securetext = GetTMValue();
                    string stemp = string.Empty;
                    for (int i = 0; i < CleanInitial.Length; i++)
                        stemp += "*";

                    SetTMValue(stemp);
                }
            }
        }
	}

    void OnPreRender()
    {
    }


    void Update ()
	{
        // Restores the real text hidden by LateUpdate, so code running during the frame sees the
        // real value.
        if (CleanInitial != "0")
        {
            SetTMValue(CleanInitial);
            CleanInitial = "0";
        }

        _Update();

        if (skipinputtime <= Time.time)
        {

            RaycastHit hit;
            Ray ray = m_ViewCamera.ScreenPointToRay(Input.mousePosition);

            if (inputbusy == false) //u r ready to click
            {
                if (Input.GetMouseButtonDown(0))
                    testmousepos = Input.mousePosition;


                if (Input.GetMouseButtonUp(0))
                {

                    // A release after a drag, or while locked, calls ForceSize.
                    if (Mathf.Abs(testmousepos.x - Input.mousePosition.x) > 15 || Mathf.Abs(testmousepos.y - Input.mousePosition.y) > 15)
                        ForceSize();

                    if (locked)
                    {
                        ForceSize();
                    }

                }
            }

            if (inputbusy == true)
            {


                if (Input.GetMouseButtonDown(0))
                {
                    // While editing, a tap on this field's collider hit-tests the glyphs; a tap
                    // anywhere else ends the edit.
                    if (this.gameObject.GetComponent<Collider>().Raycast(ray, out hit, 100000000))
                    {
                        Vector3 finalhit = m_ViewCamera.ScreenToWorldPoint(Input.mousePosition);

                        int that = TextTest(gameObject, finalhit);
                    }
                    else
                    {
                        //if they touched somewhere else to string name then cancel

                        InputCanceled();

                    }
                }
            }
        }
    }


	/// <summary>
	/// Tests only the triangle's axis-aligned bounding box. For example, (1.5, 1.5) against (0,0),
	/// (2,0), (0,2) returns true.
	/// </summary>
	public static bool PointInTriangle2(Vector3 test, Vector3 A, Vector3 B, Vector3 C )
	{
		float MinX = 10000;
		float MaxX = -10000;
		float MinY = 10000;
		float MaxY = -10000;
		if (A.x < MinX)
			MinX = A.x;
		if (A.x > MaxX)
			MaxX = A.x;
		if (B.x < MinX)
			MinX = B.x;
		if (B.x > MaxX)
			MaxX = B.x;
		if (C.x < MinX)
			MinX = C.x;
		if (C.x > MaxX)
			MaxX = C.x;
		
		if (A.y < MinY)
			MinY = A.y;
		if (A.y > MaxY)
			MaxY = A.y;
		if (B.y < MinY)
			MinY = B.y;
		if (B.y > MaxY)
			MaxY = B.y;
		if (C.y < MinY)
			MinY = C.y;
		if (C.y > MaxY)
			MaxY = C.y;

		if (test.x >= MinX && test.x <= MaxX && test.y >= MinY && test.y <= MaxY)
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Offsets mesh vertices by the object's position only, ignoring rotation and scale. It returns
	/// the index of the first glyph whose bounds hold the point, or -1 when there is none or no
	/// tk2d mesh.
	/// </summary>
	int TextTest(GameObject obj, Vector3 mouseposition)
	{
        if (tm != null)
        {

            Mesh mesh = tm.GetFontMesh();
            Vector3[] vertices = new Vector3[mesh.vertexCount];
            int[] triangles = mesh.GetTriangles(0);

            for (int i = 0; i < mesh.vertexCount; ++i)
            {
                vertices[i] = obj.transform.position + mesh.vertices[i];
            }

            for (int i = 0; i < triangles.Length; i += 3)
            {


                if (PointInTriangle2(mouseposition, vertices[triangles[i + 0]], vertices[triangles[i + 2]], vertices[triangles[i + 1]]))
                {
                    // Each glyph quad takes two triangles, or six indices, so i = 12 gives glyph
                    // 2.
                    int hittriangle = i / (2 * 3);

                    return (hittriangle);
                }

            }
        }

		return (-1);
	}
	
    
}
