/*
 * In Awake, picks one of the shared overallinterface colours according to whattype and can
 * override its alpha. It then applies the colour to whichever of these are present on the object:
 * the tk2d text mesh, the tk2d sprite, sliced sprite and tiled sprite, TextMesh, UI Text and
 * Image. Only when none of them is found does it fall back to the Renderer's material.
 */
using UnityEngine;
using UnityEngine.UI;

public class setoverallcolor : MonoBehaviour {
	public OverallColorType whattype;
	Color mycolor;
	public float SemiTransValue=1.0f;
	// Use this for initialization
	void Awake () 
	{
		// ScoreColor is the default for any enum value the switch does not list.
		mycolor=overallinterface.ScoreColor;
		switch(whattype)
		{
			case OverallColorType.ScoreColor:
				mycolor=overallinterface.ScoreColor;
			break;	
			case OverallColorType.ScoreLabelColor:
				mycolor=overallinterface.ScoreLabelColor;
			break;	
			case OverallColorType.HintsTextColor:
				mycolor=overallinterface.NrOfUnlockedHintsTextColor;
			break;	
			case OverallColorType.InfoTitleColor:
				mycolor=overallinterface.InfoPageTitleColor;
			break;	
			case OverallColorType.InfoTextColor:
				mycolor=overallinterface.InfoPageTextColor;
			break;	
			case OverallColorType.PopupTextColor:
				mycolor=overallinterface.PopupTextColor;
			break;	
			case OverallColorType.DistanceToTargetTextColor:
				mycolor=overallinterface.DistanceToTargetTextColor;
			break;		
			case OverallColorType.ChallengeQuestionTextColor:
				mycolor=overallinterface.ChallengeQuestionTextColor;
			break;					
		}
		// The default of 1 keeps the source alpha; any other value replaces it, so 0.5 gives a
		// half-transparent colour.
		if(SemiTransValue!=1)
		{
			mycolor.a=SemiTransValue;
		}
		tk2dTextMesh textmesh=gameObject.GetComponent<tk2dTextMesh>();
		if(textmesh!=null)
		{
			textmesh.color=mycolor;
		}
		tk2dSprite tksprite=gameObject.GetComponent<tk2dSprite>();
		if(tksprite!=null)
		{
			tksprite.color=mycolor;
		}
		tk2dSlicedSprite tkslice=gameObject.GetComponent<tk2dSlicedSprite>();
		if(tkslice!=null)
		{
			tkslice.color=mycolor;
		}
		tk2dTiledSprite tktiled=gameObject.GetComponent<tk2dTiledSprite>();
		if(tktiled!=null)
		{
			tktiled.color=mycolor;
		}
		TextMesh textmesh3d=gameObject.GetComponent<TextMesh>();
		if(textmesh3d!=null)
		{
			textmesh3d.color=mycolor;
		}
		Text text=gameObject.GetComponent<Text>();
		if(text!=null)
		{
			text.color=mycolor;
		}
		Image img=gameObject.GetComponent<Image>();
		if(img!=null)
		{
			img.color=mycolor;
		}
		// The fallback sets both the "_Color" shader property and material.color. Reading
		// .material gives the renderer its own material instance, so other objects that share the
		// material are not recoloured.
		if(textmesh3d==null&&textmesh==null&&text==null&&tksprite==null&&tkslice==null&&tktiled==null&&img==null)
		{
			gameObject.GetComponent<Renderer>().material.SetColor("_Color",mycolor);
			gameObject.GetComponent<Renderer>().material.color=mycolor;
		}
	}
}
