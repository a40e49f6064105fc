/*
 * Cuts every texture to the same normalized rectangle and shows each cut as an Image, sizing
 * pieces from the original piece's size and the scene's stroke count. It then shuffles the
 * children of this object's first child and hands that container to the ScrollRectSnap. Awake must
 * run before SetTextures, because it wires the snap component and caches the container. Each
 * piece's name ends in its texture index, and that suffix is parsed later to find every child
 * showing one image. Removing the current image runs a coroutine that shows panels, shrinks and
 * destroys the matching pieces, and moves the snap index to the next image; a flag ignores new
 * removals meanwhile.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using System.Collections.Generic;

public class SwipingStroke : MonoBehaviour {


	public dimention dim;
    public Image ImagePieceOriginal;
	private Image[] ImagePieces;
	public ScrollRectSnap scrollRectSnap;
	public UnityEngine.UI.Text debugText;

    Transform fitter;
    public float aspectRatioMultiplier = 1f;



	void Awake () {
		scrollRectSnap = GetComponent<ScrollRectSnap>();
        scrollRectSnap.SetTargetTrans(ImagePieceOriginal.GetComponent<RectTransform>());
        scrollRectSnap.dim = dim;
        // Cached container that ShuffleChildren, PrepareInfiniteBlobs, GetChildsWithImageIndex and
        // Update all use, so it depends on child order in the hierarchy.
        fitter = transform.GetChild(0);
	}


	public void SetTextures(Texture2D[] textures, Rect normalizedCordinates)
	{
        // One Image per texture: slot 0 reuses the original, and the rest are clones under the
        // same parent with the same local scale. An empty array throws on the next line.
        ImagePieces = new Image[textures.Length];
		//          setup textures:  (might have to spawn new images)
		ImagePieces[0] = ImagePieceOriginal;
		for (int i = 1; i < textures.Length; i++) {
			ImagePieces [i] = Instantiate (ImagePieceOriginal.gameObject).GetComponent<Image>();
           
			ImagePieces [i].transform.SetParent(ImagePieceOriginal.transform.parent);
			ImagePieces [i].transform.localScale = ImagePieceOriginal.transform.localScale;

		}


        


        // Forces a layout pass so the sizeDelta read below reflects the current layout.
        Canvas.ForceUpdateCanvases();

		SwipingPanel sp = FindObjectOfType<SwipingPanel> ();
		float sizeForOneStrokePanel;
		// Length of one piece along the scroll axis times strokesCount, e.g. a height of 100 with
		// 3 strokes gives 300.
		if (dim == dimention.vertical)
			sizeForOneStrokePanel = ImagePieceOriginal.GetComponent<RectTransform> ().sizeDelta.y*sp.strokesCount;
		else
			sizeForOneStrokePanel = ImagePieceOriginal.GetComponent<RectTransform> ().sizeDelta.x*sp.strokesCount;
		
		for (int i = 0; i < ImagePieces.Length; i++) {
			// Scales the normalized rect to pixels and floors it, e.g. width 512 with xMin 0.25
			// and width 0.5 gives x 128 and width 256.
			Rect subCords = new Rect (Mathf.Floor (textures[i].width*normalizedCordinates.xMin), 
				Mathf.Floor (textures[i].height*normalizedCordinates.yMin), 
				Mathf.Floor (textures[i].width*normalizedCordinates.width), 
				Mathf.Floor (textures[i].height*normalizedCordinates.height));
			ImagePieces[i].sprite = Sprite.Create(textures[i],subCords,Vector2.zero);
			
				if (dim == dimention.vertical) {
					// Vertical mode sets minWidth to size times aspect, e.g. 300 × (1024/512) =
					// 600; horizontal mode divides by the aspect instead.
					float aspectRatio =  (float)textures [i].width / (float)textures [i].height * aspectRatioMultiplier;
					ImagePieces [i].GetComponent<UnityEngine.UI.LayoutElement> ().minWidth = sizeForOneStrokePanel * aspectRatio;
				}
				else {
					float aspectRatio =  (float)textures [i].width / (float)textures [i].height * aspectRatioMultiplier;
					ImagePieces [i].GetComponent<UnityEngine.UI.LayoutElement> ().minHeight = sizeForOneStrokePanel / aspectRatio;
				}

				// GetChildsWithImageIndex parses this suffix, so the prefix and number format must
				// stay as they are.
				ImagePieces [i].name = "ImagePieceClone_" + i;
		}

		StaticHelper.ShuffleChildren (fitter);
        scrollRectSnap.PrepareInfiniteBlobs(fitter);
        scrollRectSnap.indexH = 1;

      }

    public void SetLandscapeMode() {
    }



    public bool IsFinnished() {
        return scrollRectSnap.IsAsGoodAsDone();
    }



    void Update() {
        if (fitter.childCount > 1) {
            debugText.text = "indexH:" + scrollRectSnap.indexH+" selected:"+GetSnappedImageIndex();
      }
    }



    public int GetSnappedImageIndex() {
        return scrollRectSnap.GetSelectedImageIndex();
        
    }



    public List<RectTransform> GetChildsWithImageIndex(int imageIndex) {
        List<RectTransform> childs = new List<RectTransform>();
        int count = fitter.childCount;
        for (int i = 0; i < count; i++) {
            // Every child must carry this name form, or Substring or int.Parse throws.
            if (int.Parse(fitter.GetChild(i).name.Substring("ImagePieceClone_".Length)) == imageIndex)
                childs.Add(fitter.GetChild(i) as RectTransform);
        }
        return childs;
    }

    bool RemoveChildRoutineRuning = false;
    
    public void RemoveCurrentImage() {
        // The arguments are evaluated from indexH before RemoveIndexFromBlop runs, so the next
        // image is chosen from the state before removal.
        if (!RemoveChildRoutineRuning) {
            StartCoroutine(
                RemoveChildRoutine(GetChildsWithImageIndex(scrollRectSnap.indexH_To_ImageIndex(scrollRectSnap.indexH)),
                scrollRectSnap.indexH_To_ImageIndex(scrollRectSnap.CorrectedIndexH(scrollRectSnap.indexH + 1))));
            scrollRectSnap.RemoveIndexFromBlop(scrollRectSnap.indexH);
        }
    }

    IEnumerator RemoveChildRoutine(List<RectTransform> rects,int nextImageIndex) {
        RemoveChildRoutineRuning = true;
        FindObjectOfType<game_challenge_SwipingPuzzle>().ShowGoodJobPanel1();
        yield return new WaitForSeconds(0.4f);
        FindObjectOfType<game_challenge_SwipingPuzzle>().ShowGoodJobPanel2();
        yield return new WaitForSeconds(1.5f);

        if (IsFinnished()) {
            FindObjectOfType<SwipingPanel>().forceFinnished = true;
            yield return new WaitForSeconds(1f);
        }

        FindObjectOfType<game_challenge_SwipingPuzzle>().HideGoodJobPanel1();
       

        // Dragging is disabled while the pieces shrink and are destroyed.
        ScrollRect[] scrollRects = FindObjectsOfType<ScrollRect>();
        foreach (var scrollRect in scrollRects) {
            scrollRect.enabled = false;
        }


        List<LayoutElement> layoutList = new List<LayoutElement>(rects.Count);
        for (int i = 0; i < rects.Count; i++)
            layoutList.Add(rects[i].GetComponent<LayoutElement>());

        float orig;
        // Takes the start size from the first piece and applies it to all of them; an empty list
        // throws here.
        if(dim == dimention.vertical)
            orig = layoutList[0].minWidth;
        else 
            orig = layoutList[0].minHeight;

        // Steps k down by 0.015 once per frame, so the shrink takes about 67 frames.
        for (float k = 1; k > 0; k = k - 0.015f) {
            foreach (LayoutElement l in layoutList) {

                if (dim == dimention.vertical)
                    l.minWidth = orig * k;
                else
                    l.minHeight = orig * k;
           

               
            }
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForSeconds(0.2f);

        FindObjectOfType<game_challenge_SwipingPuzzle>().HideGoodJobPanel2();

        foreach (RectTransform rect in rects)
            Destroy(rect.gameObject);

        Canvas.ForceUpdateCanvases();

        // Moves the view to a slot showing the image picked before the removal.
        scrollRectSnap.indexH = scrollRectSnap.FindAnIndexHForImageIndex(nextImageIndex);
        foreach (var scrollRect in scrollRects) {
            scrollRect.enabled = true;
        }
        yield return new WaitForEndOfFrame();
        Canvas.ForceUpdateCanvases();
        yield return new WaitForSeconds(0.1f);
        // Cleared last, so another removal can only start once the layout has settled.
        RemoveChildRoutineRuning = false;
    }




}
