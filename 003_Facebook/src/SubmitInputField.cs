/*
 * An InputField that raises a serializable Inspector event when its on-screen keyboard reports
 * done and was not cancelled.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SubmitInputField : InputField
{
	[System.Serializable]
	public class KeyboardDoneEvent : UnityEvent { }

	[SerializeField]
	private KeyboardDoneEvent m_keyboardDone = new KeyboardDoneEvent();

	public KeyboardDoneEvent onKeyboardDone
	{
		get { return m_keyboardDone; }
		set { m_keyboardDone = value; }
	}
	private void Update()
	{
		// Polled every frame from Update, using the base InputField's keyboard field.
		if (m_Keyboard != null && m_Keyboard.done && !m_Keyboard.wasCanceled)
			m_keyboardDone.Invoke();
	}
}
