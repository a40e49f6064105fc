/*
 * Makes the language items act like radio buttons: switching one on stores its object name as the
 * current language code and switches off the toggles of every other tagged item.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;




public class welberex_languageCode_Component_script : MonoBehaviour {
	public bool startbool;
	// Use this for initialization
	void Start () {
		transform.gameObject.transform.Find ("Toggle").GetComponent<Toggle> ().isOn = startbool;
	}

	/// <summary>
	/// Only a switch to on acts; turning a toggle off changes neither the stored code nor the other
	/// toggles.
	/// </summary>
	public void OnClick(bool value){
		if (value) {
			bufferme.SetString ("current_languagecode", gameObject.name);
			foreach (GameObject obj in GameObject.FindGameObjectsWithTag("LanguageCodeItem")) {
				if (obj != gameObject) {
					obj.transform.Find ("Toggle").GetComponent<Toggle> ().isOn = false;
				}
			}
		}
	}
}
