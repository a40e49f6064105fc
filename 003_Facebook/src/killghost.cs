/*
 * Component marked ExecuteInEditMode, so Unity also runs it in the editor.
 */
using UnityEngine;

using Vuforia;

[ExecuteInEditMode]

public class killghost : MonoBehaviour {
	
	void Start () {
	}
	
}
