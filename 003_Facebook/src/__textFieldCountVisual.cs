/*
 * Shows on this object's Text how many characters are left before the InputField's characterLimit.
 * For example, a limit of 140 with 25 characters typed shows 115.
 */
using UnityEngine;
using UnityEngine.UI;

public class textFieldCountVisual: MonoBehaviour {

    public InputField inputField;
    private Text text;

    /// <summary>
    /// Reset runs in the editor when the component is added or reset. It picks an InputField from
    /// the scene and refreshes the count.
    /// </summary>
    void Reset () {
        inputField = FindObjectOfType<InputField>();
        Start();
    }

    void Start () {
        text = GetComponent<Text>();
        OnInputFieldValueChange();
    }

    void Update () {
    }

    public void OnInputFieldValueChange () {
		// Fetches the Text here as well, so the handler still works if it is called before Start
		// has set it.
		if(text == null)
		{
			text = GetComponent<Text>();
		}
		
        text.text = (inputField.characterLimit - inputField.text.Length).ToString();
	}
}
