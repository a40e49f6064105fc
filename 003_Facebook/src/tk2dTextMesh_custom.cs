/*
 * Applies the global game font to this object's TextMesh, on Awake and after each level load.
 * Through the cache in overallinterface.currentgamefontdata, the font prefab from fonts/ plus the
 * globalgamefont key is created only once. It goes under fullinterface, named currentgamefont and
 * parked at 1000,1000,1000. Its font, font texture and overallinterface.currentgamefontstyle are
 * then copied onto this TextMesh.
 */
using UnityEngine;

public class tk2dTextMesh_custom : MonoBehaviour
{
private static string lastFont;
private static GameObject currentgamefont;

// Use this for initialization
	void Awake()
	{
		if(overallinterface.EarlReject()) return;

		Helper.DebugAwake(this.GetType().ToString(), null);

		GlobalGamefontStuff();

		Helper.DebugAwake(this.GetType().ToString(), null);
	}

	public void GlobalGamefontStuff()
	{
        GameObject workobj = GameObject.Find("fullinterface");
		// Without a fullinterface object nothing is created or applied.
		if (workobj == null) return;

		if(overallinterface.currentgamefontdata == null)
		{
			overallinterface.currentgamefontdata = Instantiate(Resources.Load("fonts/"+bufferme.GetString("globalgamefont"))) as GameObject;
			overallinterface.currentgamefontdata.transform.SetParent(workobj.transform);
			overallinterface.currentgamefontdata.name = "currentgamefont";
			overallinterface.currentgamefontdata.transform.localPosition = new Vector3(1000,1000,1000);
		}

		// Finds the font instance by name among fullinterface's children, whether it was made just
		// now or earlier.
		GameObject currentgamefont = Helper.FindInChildren(workobj, "currentgamefont");

		TextMesh tm = currentgamefont.GetComponent<TextMesh>();
		TextMesh textmesh = gameObject.GetComponent<TextMesh>();

		if(textmesh != null && tm != null)
		{
			textmesh.font = tm.font;
			MeshRenderer mro = gameObject.GetComponentInChildren<MeshRenderer>();
			// Reading material, not sharedMaterial, gives this renderer its own copy. Its _MainTex
			// is set to the font's atlas so the glyphs draw from the new font.
			mro.material.SetTexture("_MainTex", tm.font.material.GetTexture("_MainTex"));
			textmesh.fontStyle = overallinterface.currentgamefontstyle;
		}
	}

	void OnLevelWasLoaded(int level)
	{
		GlobalGamefontStuff();
	}
}
