/*
 * Debug panel that copies the static debugtext into the child "Text" when it changes. It also
 * keeps a stopdownloadhtm toggle stored through bufferme and shown red when on and green when off.
 */
using UnityEngine;
using UnityEngine.UI;

public class debugwindow : MonoBehaviour {
	public static string debugtext=string.Empty;
	string olddebugtext=string.Empty;
	public static bool stopdownloadhtm;
	public static bool Visible;
	void Awake()
	{
		// The key is deleted before it is checked.
		bufferme.DeleteKey("stopdownloadhtm");
		if(bufferme.HasKey("stopdownloadhtm"))
			stopdownloadhtm=true;
		else
			stopdownloadhtm=false;

		Image im=Helper.FindInChildren(this.gameObject,"stopdownloadhtml").GetComponent<Image>();
		if(stopdownloadhtm)
			im.color=Color.red;
		else
			im.color=Color.green;

	}
	void Update()
	{
		if(debugtext!=olddebugtext)
		{
			olddebugtext=debugtext;
			Text tx=Helper.FindInChildren(this.gameObject,"Text").GetComponent<Text>();
			tx.text=debugtext;
		}
	}
	public void Reset()
	{
		debugtext=string.Empty;
		// "old" differs from the empty debugtext, so the next Update clears the shown text.
		olddebugtext="old";
	}
	public void StopDl()
	{
		stopdownloadhtm=!stopdownloadhtm;
		Image im=Helper.FindInChildren(this.gameObject,"stopdownloadhtml").GetComponent<Image>();
		if(stopdownloadhtm)
		{
			bufferme.SetInt("stopdownloadhtm",1);
			im.color=Color.red;
		}
		else
		{
			bufferme.DeleteKey("stopdownloadhtm");
			im.color=Color.green;
		}
	}

}
