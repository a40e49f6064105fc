using UnityEngine;
using UnityEngine.UI;

public class MiniGameSetLocText : MonoBehaviour {

		public string value;

		// Use this for initialization
		void Start () {
			string myresult = TaltanoScript.SetLocText(value);
			if (!string.IsNullOrEmpty (myresult)) {
				this.GetComponent<Text>().text = myresult;
			}
		}
	
		// Update is called once per frame
		void Update () {
	
		}
}
