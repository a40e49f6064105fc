/*
 * Modal yes/no prompt drawn with IMGUI and driven through static fields. Callers set phrase and
 * YesNo to show it, and a button click stores the answer in YesNoDecision and clears YesNo.
 */
using UnityEngine;

public class yesno : MonoBehaviour
{
	public static bool YesNo;
	public static bool YesNoDecision;
	public GUISkin skin;public Texture2D greytext;
	public static string phrase="Temporaryphrase";
	
	Rect fullscreen;
	Rect Rectwindow;
	Rect RectTitle;
	Rect RectText;
	Rect RectYes;
	Rect RectNo;
	// Use this for initialization
	void Awake ()
	{
		// Layout is computed once from the screen size; the window is half the screen and
		// centered, e.g. 540x960 at (270,480) on 1080x1920.
		fullscreen=new Rect(0,0,Screen.width,Screen.height);
		Rectwindow=new Rect(Screen.width/4,Screen.height/4,Screen.width/2,Screen.height/2);
		RectTitle=Rectwindow;
		RectTitle.height=Rectwindow.height/5;
		RectText=Rectwindow;
		RectText.height=Rectwindow.height*2/5;
		RectText.y=Rectwindow.y+Rectwindow.height/5;
		RectYes=Rectwindow;
		RectYes.y=Rectwindow.y+Rectwindow.height*3/5;RectYes.height=Rectwindow.height/5;
		RectYes.width=Rectwindow.width/2;
		RectNo=Rectwindow;
		RectNo.x=Rectwindow.x+Rectwindow.width/2;
		RectNo.y=Rectwindow.y+Rectwindow.height*3/5;RectNo.height=Rectwindow.height/5;
		RectNo.width=Rectwindow.width/2;
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	void OnGUI()
	{
		if(YesNo)
		{
			GUI.DrawTexture(fullscreen,greytext);
			GUI.skin=skin;
			// Buttons reuse the Label style, and changing its alignment changes the skin's shared
			// style.
			GUIStyle sty= GUI.skin.GetStyle("Label");
			sty.alignment=TextAnchor.UpperCenter;
			GUI.Label(RectTitle,"SELECT",sty);
			GUI.Label(RectText,phrase,sty);
			if(GUI.Button(RectYes,"YES",sty))
			{
				YesNoDecision=true;
				YesNo=false;
			}
			if(GUI.Button(RectNo,"NO",sty))
			{
				YesNoDecision=false;
				YesNo=false;
			}
			
		}
		
	}
}
