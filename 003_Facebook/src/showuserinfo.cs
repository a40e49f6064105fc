/*
 * Sets its text mesh once, on Awake, to the localized SHOWUSERID label followed by the stored
 * login name.
 */
using UnityEngine;

public class showuserinfo : MonoBehaviour {

	void Awake()
	{
		tk2dTextMesh textMeshText = gameObject.GetComponent<tk2dTextMesh>();
		settext.ForceText (textMeshText,localization.GetTextWithKey("SHOWUSERID", false) + bufferme.GetString("newinterface_login"));
	}

	void Update()
	{
	}
}
