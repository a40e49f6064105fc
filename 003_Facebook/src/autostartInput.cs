/*
 * Keeps a text input focused: Awake hides the parent panel at startup, and each time the panel is
 * shown again OnEnable activates the input field and selects it in the EventSystem, so typing goes
 * straight into it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class autostartInput : MonoBehaviour {

	GameObject InputField;
	InputField inf;
	void Awake() {
		InputField = Helper.FindInChildren(this.gameObject, "InputField");
		inf = InputField.GetComponent<InputField>();
		GameObject go = this.gameObject.transform.parent.gameObject;
		go.SetActive(false);
	}

	void OnEnable() {
		if (inf != null) {
			UnityEngine.EventSystems.EventSystem system = EventSystem.current;
			inf.ActivateInputField();
			EventSystem.current.SetSelectedGameObject(inf.gameObject, null);
		}
	}

}
