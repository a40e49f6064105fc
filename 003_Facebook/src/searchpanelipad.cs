/*
 * On screens whose width-to-height ratio is at least 0.69, Start sets the grid cell height to 140
 * and moves the panel 200 units lower.
 */
using UnityEngine;
using UnityEngine.UI;

public class searchpanelipad : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		float aspect=(float)Screen.width/(float)Screen.height;
		if(aspect>=0.69f)
		{
			GridLayoutGroup mygrid=gameObject.GetComponent<GridLayoutGroup>();
			Vector2 size=mygrid.cellSize;
			size.y=140;
			mygrid.cellSize=size;
			Image img=gameObject.GetComponent<Image>();
			Vector2 tmpvec=img.rectTransform.anchoredPosition;
			tmpvec.y=tmpvec.y-200;
			img.rectTransform.anchoredPosition=tmpvec;
		}
	}
}
