/*
 * Sets localized text on start with a one-shot alternative: if bufferme holds the key named
 * m_playerprefsname, that key is deleted and m_key_second is used. The text goes to any
 * tk2dTextMesh, TextMesh or UI Text, and to an ni_edittext's initial text.
 */
using UnityEngine;
using UnityEngine.UI;


public class setloctext_emailmessage : MonoBehaviour {

	public string m_key;
	public string m_key_second = string.Empty;
	public string m_playerprefsname = string.Empty;
	private ni_edittext edit;
	
	void Start()
	{
		if (string.IsNullOrEmpty(m_key))
		{
			Debug.Log ("WARNING: no key filled in for GO: " + gameObject.name + "");
		}
		
		string txt = localization.GetTextWithKey(m_key);
		
		if (bufferme.HasKey(m_playerprefsname))
		{
				// Deleting the key means later starts use m_key unless the key is set again.
				bufferme.DeleteKey(m_playerprefsname);
				txt = localization.GetTextWithKey(m_key_second);
		}
		
		// The warning names m_key even when m_key_second was used.
		if (txt == "ERROR")
		{
			Debug.Log ("WARNING: no translation found for: " + m_key + " GamObjName: " + gameObject.name + "");
			return;
		}
		
		short count = 0;
		tk2dTextMesh tk2dt = gameObject.GetComponent<tk2dTextMesh>();
		if(tk2dt)
		{
			settext.ForceText(tk2dt,txt);
			count += 1;
		}
		
		TextMesh tm = gameObject.GetComponent<TextMesh>();
		if (tm)
		{
			tm.text = txt;
			count += 1;
		}
		
		Text uitext = gameObject.GetComponent<Text>();
		if(uitext)
		{
			uitext.text = txt;
			count += 1;
		}
		
		edit = gameObject.GetComponent<ni_edittext>();
		if (edit)
		{
			edit.initialtext = txt;
		}
		
		if(count != 1)
		{
			Debug.LogWarning("Translated " + count + " components, this is probably not intended");
		}
	}

	private void ForceText(tk2dTextMesh mesh, string str)
	{
		mesh.text = str;
		mesh.maxChars = str.Length;
		mesh.Commit();
	}
}
