/*
 * Small Unity components, each making one focused adjustment. Most act once in Awake or Start:
 * widening a sliced sprite by screen aspect, clearing the shared texture stack, fading a sprite
 * from opaque black, applying default theme colors, scaling an image to its texture's proportions
 * and swapping a shader. cutuptext and getratiofromfriend repeat their work every frame. The
 * components share no state with one another and read only their own components and statics on
 * other classes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Net.NetworkInformation;
using ZenlevanApp.Shared;

public class classtojson : MonoBehaviour
{
    static private bool firstshowcontent;
    static public void Test()
    {

    }
}

public class cutuptext : MonoBehaviour

{
    public cutuptext()
    {
    }

    /// <summary>
    /// Every frame, text without a newline is broken at the first space at or after the midpoint.
    /// "hello big world" has length 15, so the search starts at index 7 and stops at the space at
    /// 9, giving "hello big" and " world". Text with no later space stays as it is, and once a
    /// newline exists later frames change nothing.
    /// </summary>
    void Update()
    {
        TextMesh superme = this.gameObject.GetComponent<TextMesh>();
        string mytext = superme.text;
        if (mytext.Contains("\n") == false)
        {
            int spacecount = mytext.Length / 2;
            while (spacecount < mytext.Length && mytext[spacecount] != ' ') spacecount++;
            if (spacecount < mytext.Length)
            {
                string superreplace = mytext.Substring(0, spacecount) + "\n" + mytext.Substring(spacecount);
                mytext = superreplace;
            }
        }

        superme.text = mytext;
    }
}

public class defineslicedspritewidth : MonoBehaviour
{
    public defineslicedspritewidth ()
    {
    }
    /// <summary>
    /// Multiplies the sprite width by the screen aspect divided by the constant. A 1080×1920 screen
    /// gives about 0.998, leaving the width nearly unchanged, while 1536×2048 gives about 1.33. It
    /// runs only in Awake, so later resolution changes are ignored.
    /// </summary>
    void ResetPosition ()
    {
            float watantec = 0.5633803f;
            float widthreal = (float)Screen.width / (float)Screen.height;
            float addscale = 0.0f;
            float ratio = widthreal / watantec;
            tk2dSlicedSprite sprite = this.gameObject.GetComponent<tk2dSlicedSprite>();
            Vector2 dim = sprite.dimensions;
            dim.x = dim.x * ratio;
            sprite.dimensions = dim;
            
    }
    void Awake ()
    {
        ResetPosition ();
    }
}

public class destroytextures : MonoBehaviour
{
    public bool destroyall = false;

    public destroytextures ()
    {
    }
    void Awake ()
    {
        Helper.DebugAwake (GetType ().ToString (), null);

        // The overflow warning is set before clearing, so a full clear sees it.
        if(destroyall)
        {
            texturestack.overflowwarning = true;
        }
        texturestack.ClearTextureStack();

        Helper.DebugAwake (GetType ().ToString (), null);
    }
}

public class fadeinsprite : MonoBehaviour
{
    tk2dSprite sprite;
    Color mycolor;
    public fadeinsprite ()
    {
    }
    void Awake ()
    {
        sprite = this.gameObject.GetComponent<tk2dSprite>();
        mycolor = new Color(0,0,0,1);
        sprite.color = mycolor;
    }
    /// <summary>
    /// Awake made the sprite opaque black; this lowers alpha by 0.03 every 0.03 s until it is
    /// transparent, about 34 steps. The clamp to 0 is what ends the loop, since repeated float
    /// subtraction need not land exactly on 0.
    /// </summary>
    IEnumerator Start ()
    {
        float fadein = 1.0f;
        while (fadein != 0) {
            fadein -= 0.03f;
            if(fadein <0) fadein = 0;
            mycolor.a = fadein ;
            sprite.color = mycolor;
            yield return new WaitForSeconds(0.03f);
        }
    }
}

public class forcedefaultgametextcolor : MonoBehaviour
{
    public DefaultGameColors whattype;
    private Color mycolor;
    public float SemiTransValue = 1.0f;
    public forcedefaultgametextcolor ()
    {
    }
    /// <summary>
    /// Picks the title or text color, using the title color for any other enum value.
    /// SemiTransValue replaces alpha unless it is exactly 1. The color is applied to each supported
    /// component found, and the renderer's material is used only when none is present.
    /// </summary>
    void Awake ()
    {
        mycolor = overallinterface.DefaultSBTitleColor;
        switch (whattype) {
        case DefaultGameColors.defaulttitlecolor:
            mycolor = overallinterface.DefaultSBTitleColor;
            break;
        case DefaultGameColors.defaulttextcolor:
            mycolor = overallinterface.DefaultSBTextColor;
            break;
        }
        if(SemiTransValue != 1.0f) mycolor.a = SemiTransValue;
        tk2dTextMesh mysprite = this.gameObject.GetComponent<tk2dTextMesh>();
        if (mysprite != null) {
            mysprite.color = mycolor;
        }
        tk2dSprite mysprite2 = this.gameObject.GetComponent<tk2dSprite>();
        if (mysprite2 != null) {
            mysprite2.color = mycolor;
        }
        tk2dSlicedSprite mysprite3 = this.gameObject.GetComponent<tk2dSlicedSprite>();
        if (mysprite3 != null) {
            mysprite3.color = mycolor;
        }
        tk2dTiledSprite mysprite4 = this.gameObject.GetComponent<tk2dTiledSprite>();
        if (mysprite4 != null) {
            mysprite4.color = mycolor;
        }
        TextMesh mysprite5 = this.gameObject.GetComponent<TextMesh>();
        if (mysprite5 != null) {
            mysprite5.color = mycolor;
        }
        UnityEngine.UI.Text mysprite6 = this.gameObject.GetComponent<UnityEngine.UI.Text>();
        if (mysprite6 != null) {
            mysprite6.color = mycolor;
        }
        UnityEngine.UI.Image mysprite7 = this.gameObject.GetComponent<UnityEngine.UI.Image>();
        if (mysprite7 != null) {
            mysprite7.color = mycolor;
        }

        if(mysprite5 == null && mysprite == null && mysprite6 == null && mysprite2 == null && mysprite3 == null && mysprite4 == null && mysprite7 == null) 
        {
            this.gameObject.GetComponent<Renderer>().material.SetColor("_Color", mycolor);
            this.gameObject.GetComponent<Renderer>().material.color = mycolor;
        }

    }
}
public class forceobjectsratio : MonoBehaviour
{
    public forceobjectsratio ()
    {
    }
    /// <summary>
    /// Sets x scale to the texture's aspect divided by the screen's: a square texture on a 0.5625
    /// screen gets 1/0.5625 ≈ 1.78.
    /// </summary>
    void Awake ()
    {
        float widthreal = (float)Screen.width / (float)Screen.height;
        UnityEngine.UI.Image myImage = this.gameObject.GetComponent<UnityEngine.UI.Image>();
        if (myImage != null) {
            float owidth = (float)myImage.mainTexture.width/(float)myImage.mainTexture.height;
            Vector3 mypar = this.gameObject.transform.localScale;
            mypar.x = owidth / widthreal;
            this.gameObject.transform.localScale = mypar;
        }
    }
}

public class forceshader : MonoBehaviour
{
    public Shader shader;
    public forceshader ()
    {
    }
    void Awake ()
    {
        // Renderer.material returns a per-renderer instance, so objects sharing the material keep
        // their shader.
        Renderer rend = GetComponent<Renderer>();
        rend.material.shader = shader;
    }
}

public class getratiofromfriend : MonoBehaviour
{
    public GameObject friend;
    public getratiofromfriend ()
    {
    }
    /// <summary>
    /// Copies the friend's local scale and position every frame, so the two match in world space
    /// only under equivalent parents; does nothing while friend is null.
    /// </summary>
    void Update ()
    {
        if (friend != null) { 
            this.gameObject.transform.localScale = friend.transform.localScale;
            this.gameObject.transform.localPosition = friend.transform.localPosition;
        }
    }
}
