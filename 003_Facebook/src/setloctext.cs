/*
 * Looks up a localized string on start and writes it to whichever text component the object has: a
 * tk2dTextMesh, a TextMesh (through wraptextmesh when present) or a UI Text, plus an ni_edittext's
 * initial text. With updateme set, Update reruns this every frame until an ni_edittext is found.
 */
using UnityEngine;
using UnityEngine.UI;
using Helpers;

public class setloctext : MonoBehaviour
{
	public string m_key;
	public string m_key_android = string.Empty;
	public bool updateme = false;
	public bool usegamelanguage = false;
	private ni_edittext edit;

	void Start()
	{
		if(string.IsNullOrEmpty(m_key) && string.IsNullOrEmpty(m_key_android))
		{
			Debug.Log ("WARNING: no key filled in for GO: " + gameObject.name + "");
		}
		
		// A non-empty Android key takes precedence over m_key.
		string txt = (m_key_android == string.Empty) ? localization.GetTextWithKey(m_key, usegamelanguage) : localization.GetTextWithKey(m_key_android, usegamelanguage);
		
		// The share placeholder is blanked for every brand whose name lacks taltano.
		if(m_key == "SHARE_FACEBOOK_PLACEHOLDER" && !BrandData.BrandPreciseName.ToLower().Contains("taltano"))
		{
			txt = string.Empty; //some gidsen have no facebook link, so remove the placeholder
		}
		
		// A missing translation leaves the existing text untouched.
		if (txt == "ERROR")
		{
			Debug.Log ("WARNING: no translation found for: " + m_key + " GamObjName: " + gameObject.name + "");
			return;
		}
		
		short count = 0;
		tk2dTextMesh tk2dt = gameObject.GetComponent<tk2dTextMesh>();
		if(tk2dt)
		{
            settext.ForceText(tk2dt, txt);
			count += 1;
		}
		
		TextMesh tm = gameObject.GetComponent<TextMesh>();
		wraptextmesh wrap;
		if (tm)
		{
			wrap = gameObject.GetComponent<wraptextmesh>();
			if(wrap != null)
			{
				wrap.mynewtext = txt;
			}
			else
			{
				tm.text = txt;
			}
			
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
		
		// Exactly one text component is expected; the edit field is not counted.
		if(count != 1)
		{
			Debug.LogWarning("Translated " + count + " components, this is probably not intended");
		}
	}
	
	void Update()
	{
		if(updateme)
		{
			if(edit == null)
			{
				Start();
			}
		}
	}

	private void ForceText(tk2dTextMesh mesh, string str)
	{
		mesh.text = str;
		mesh.maxChars = str.Length;
		mesh.Commit();
	}
}
