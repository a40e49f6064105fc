	/*
	 * Shrinks a challenge-map button each frame so it stops growing once its grandparent is zoomed
	 * past a per-button limit, using width, height and limit values read from bufferme keys that
	 * end in the number taken from the object's name.
	 */
	using UnityEngine;

	public class game_challengemap_poi_counterscale : MonoBehaviour {
		
		GameObject father;
		bool neverset = true;
		float initialscale = 1;

		void Awake () {
			father = gameObject.transform.parent.parent.gameObject;
		}

		// Update is called once per frame
		void Update () {
			// A name such as ChallengeSelect_7 gives 7; if the rest does not parse, number stays
			// 0.
			string name = gameObject.name.Replace("ChallengeSelect_",string.Empty);
			int number = 0;
			int.TryParse(name,out number);
			float minscale = bufferme.GetFloat ("challangebuttonminscale" + number, 1f);
			if (!(bufferme.HasKey ("challangebuttonminscale" + number))) {
				minscale=1f;
			}
			
			float maxscale = bufferme.GetFloat ("challangebuttonmaxscale" + number, 1000f);
			if (!bufferme.HasKey ("challangebuttonmaxscale" + number)) {
				maxscale = 1000f;
			}
			
			float width = bufferme.GetFloat ("challangebuttonwidth" + number, 1f);
			if (!bufferme.HasKey ("challangebuttonwidth" + number)) {
				width = 1f;
			}
			
			float height = bufferme.GetFloat ("challangebuttonheight" + number, 1f);
			if (!bufferme.HasKey ("challangebuttonheight" + number)) {
				height = 1f;
			}

			if (overallinterface.loadedLevelname()=="item") {
				return;
			}
			float myscale=1;
			if (neverset) {
				initialscale = gameObject.transform.localScale.x;
				neverset=false;
			}
			// With initialscale 1, maxscale 2 and grandparent scale 4, myscale becomes 4/2 = 2 and
			// then 1/2 = 0.5; at or below the limit it stays initialscale.
			if (father.transform.localScale.x > maxscale) {
				myscale = father.transform.localScale.x/maxscale;
			}
			myscale = initialscale / myscale;
			gameObject.transform.localScale = new Vector3(myscale*width,myscale*height,1f);
		}
	}
