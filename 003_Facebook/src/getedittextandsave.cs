/*
 * Binds a tk2d text field to a bufferme string stored under the key in myplayerprefsname. Awake
 * resolves the key, Start shows any stored text (and again after 0.03 s in GameList), and Update
 * saves the text once editing ends, if it differs from the edit's initial text. When a
 * "filter_text_forcereset" key is seen, it is consumed and the field is blanked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public class getedittextandsave : MonoBehaviour
{
	tk2dTextMesh tm;
	ni_edittext myedittext;
	int getnexttext = 0;
	public string myplayerprefsname = string.Empty;


	void Awake()
	{
		// An "xx" in the key becomes the current challenge number, so "note_xx" with challenge 4
		// gives "note_4".
		if (myplayerprefsname.Contains ("xx")) {
			myplayerprefsname = myplayerprefsname.Replace ("xx", bufferme.GetInt ("current_challenge_nr", 0).ToString ());
		}
		tm = gameObject.GetComponent<tk2dTextMesh> ();
		myedittext = gameObject.GetComponent<ni_edittext> ();
	}

	void Start()
	{
		string getback = bufferme.GetString (myplayerprefsname);
		if (getback != string.Empty) {
			settext.ForceText (tm, getback);
		}
		if (overallinterface.loadedLevelname () == "GameList") {
			StartCoroutine ("DoItLater");

		}
	}

	IEnumerator DoItLater()
	{
		// The value is read before the wait, so what is shown is the stored text as it was when
		// the coroutine began.
		string newtext = bufferme.GetString (myplayerprefsname);
		yield return new WaitForSeconds (0.03f);
		if (newtext != string.Empty) {
			settext.ForceText (tm, newtext);
		} 
	}

	void Update()
	{
		if (bufferme.HasKey ("filter_text_forcereset")) {
			bufferme.DeleteKey ("filter_text_forcereset");
			settext.ForceText (tm, string.Empty);
		}
		if (myedittext.inputbusy) {
			getnexttext = 1;
		} else {
			// getnexttext latches that an edit happened and stays 1 until a changed text is saved,
			// so an edit that leaves the text unchanged keeps it armed.
			if (getnexttext == 1) {
				if (tm.text != myedittext.initialtext) {
					if (myplayerprefsname.Contains ("filter")) {
						// reset the last scroll pos
						bufferme.DeleteKey ("LastScrollPos");
					}
					bufferme.SetString (myplayerprefsname, tm.text);
					getnexttext = 0;
				}
			}
		}
	}
}
