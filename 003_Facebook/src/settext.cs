/*
 * Writes the localized text for m_key into the tk2dTextMesh in Awake, and again every frame
 * through Update.
 */
using UnityEngine;

public class settext : MonoBehaviour {
	public string m_key;
	void Awake () 
	{
		tk2dTextMesh textmesh=gameObject.GetComponent<tk2dTextMesh>();
		ForceText(textmesh,languagetreatment.GetTextWithKey(m_key));
	}
	
	// Update is called once per frame
	void Update () 
	{
		Awake();
	}
	/// <summary>
	/// maxChars is set to the string length so the mesh can hold the whole text before Commit
	/// rebuilds it.
	/// </summary>
	public static void ForceText(tk2dTextMesh mesh,string str)
	{
		mesh.text= str;
		mesh.maxChars=str.Length;
		mesh.Commit();
	}
}
