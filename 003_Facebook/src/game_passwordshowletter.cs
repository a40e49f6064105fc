/*
 * Shows one character slot of the password by reading the sibling editfield each frame; it shows
 * "*", or the real character when hidden is false, if the text reaches position letterid, and "."
 * otherwise.
 */
using UnityEngine;

using MiniJSON;


public class game_passwordshowletter : MonoBehaviour
{
	public int letterid;
	public bool hidden = true;

	TextMesh passwordtext;
	TextMesh mytext;

	



	void Start ()
	{
		GameObject gg = (this.gameObject.transform.parent).gameObject;

		gg = Helper.FindInChildren(gg, "editfield");
		passwordtext = gg.GetComponent<TextMesh>();	

		gg = Helper.FindInChildren(this.gameObject, "text");
		mytext = gg.GetComponent<TextMesh>();

		Update ();
	}
	
	void Update ()
	{
		if(passwordtext.text.Length > letterid)
		{
			if(hidden == true) //show something
			{
				mytext.text = "*";
			}else
			{
				mytext.text = passwordtext.text.Substring(letterid, 1);
			}

		}else
		{
			mytext.text = ".";
		}

	}
}
