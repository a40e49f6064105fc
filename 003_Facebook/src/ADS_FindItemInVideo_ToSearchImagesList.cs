/*
 * Orders the seven pictures of items to find by setting their sibling index from a permutation
 * kept in indexes. Start shuffles that permutation. RemoveImageAndLeftAlignOthers moves a found
 * picture's index to the end, applies the new order again and makes that picture transparent.
 */
using UnityEngine;
using UnityEngine.UI;


public class ADS_FindItemInVideo_ToSearchImagesList : MonoBehaviour
{

	public RectTransform[] toSearchImages;

	/// <summary>
	/// Position i holds the picture that sits at sibling slot i, so toSearchImages needs at least
	/// seven entries.
	/// </summary>
	private int[] indexes = new int[7] {0,1,2,3,4,5,6};

	// Use this for initialization
	void Start ()
	{

		ShuffleImages ();
	
	}

	public void ShuffleImages(){

		ShuffleToSearchImages (indexes);

		UpdateImagesByIndexesArray ();

	}

	private void UpdateImagesByIndexesArray(){

		for (int i = 0; i < indexes.Length; i++) {

			toSearchImages [indexes [i]].SetSiblingIndex (i);

		}

	}

	public void RemoveImageAndLeftAlignOthers(int imageIndex){

		int tobeRemovedImagePosition = GetPositionOfElement (imageIndex);


		// Example: removing 4 from {3,1,4,0,2,5,6}, where it is at position 2, gives
		// {3,1,0,2,5,6,4}.
		for (int i = tobeRemovedImagePosition + 1; i < indexes.Length ;i++ ) {

			indexes [i - 1] = indexes [i];
		}

		indexes [indexes.Length - 1] = imageIndex;

		UpdateImagesByIndexesArray ();

		GetImageWithIndex (imageIndex).GetComponent<Image> ().color = Color.clear;
	
	}

	private RectTransform GetImageWithIndex(int index){
		
		return toSearchImages[index];

	}

	private int GetPositionOfElement(int imageIndex){

		for (int i = 0; i < indexes.Length; i++) {
		
			if (indexes [i] == imageIndex) {
			
				return i;
			}
		}

		return -1;
	
	}


	private void ShuffleToSearchImages(int[] indexes)
	{
		for (int i = 0; i < indexes.Length; i++) {
			
			int temp = indexes[i];
			
			int randomIndex = Random.Range(i, indexes.Length);
			indexes[i] = indexes[randomIndex];
			indexes[randomIndex] = temp;
		}
	}


}
