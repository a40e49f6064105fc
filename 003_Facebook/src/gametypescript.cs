/*
 * Shows the sprite whose TypeNames entry equals the given type name, ignoring case, and falls back
 * to TypeImages[0] when no name matches.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class gametypescript : MonoBehaviour
{
	public Image GameTypeImage;
	public Sprite[] TypeImages;
	public string[] TypeNames;

	bool ImageAssigned = false;

	public void AssignImage(string thisType)
	{
		bool rv = false;
		// The loop does not stop at a match, so with duplicated names the last matching index
		// wins.
		for (int i = 0; i < TypeNames.Length; ++i) {
			if (TypeNames [i].ToUpper () == thisType.ToUpper ()) {
				GameTypeImage.sprite = TypeImages [i];
				rv = true;
				ImageAssigned = true;
			}
		}
		if (!rv) {
			GameTypeImage.sprite = TypeImages [0];
		}
	}

}
