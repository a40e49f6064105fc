// Stand-in for UnityEngine.UI's InputField (Unity engine is not available here): text, focus and events; typing comes from TouchScreenKeyboard as on a phone.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// Also the text component or font checks of Unity.
	/// </summary>
	public class InputField : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable]
		public class SubmitEvent : UnityEvent<string> { }

		[Serializable]
		public class OnChangeEvent : UnityEvent<string> { }

		protected TouchScreenKeyboard m_Keyboard;

		[SerializeField] protected Text m_TextComponent;
		[SerializeField] protected Graphic m_Placeholder;
		[SerializeField] protected string m_Text = string.Empty;
		[SerializeField] int m_CharacterLimit;
		[SerializeField] TouchScreenKeyboardType m_KeyboardType = TouchScreenKeyboardType.Default;
		[SerializeField] bool m_HideMobileInput;
		[SerializeField] bool m_ReadOnly;
		[SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
		[SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();

		bool m_AllowInput;
		bool m_WasCanceled;
		string m_OriginalText = string.Empty;
		int m_CaretPosition;

		public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; UpdateLabel(); } }
		public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; UpdateLabel(); } }
		public TouchScreenKeyboardType keyboardType { get { return m_KeyboardType; } set { m_KeyboardType = value; } }
		public bool shouldHideMobileInput { get { return m_HideMobileInput; } set { m_HideMobileInput = value; } }
		public bool readOnly { get { return m_ReadOnly; } set { m_ReadOnly = value; } }
		public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
		public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public bool isFocused { get { return m_AllowInput; } }
		public bool wasCanceled { get { return m_WasCanceled; } }

		public int characterLimit
		{
			get { return m_CharacterLimit; }
			set { m_CharacterLimit = Math.Max(0, value); if (m_CharacterLimit > 0 && m_Text.Length > m_CharacterLimit) text = m_Text; }
		}

		public int caretPosition
		{
			get { return m_CaretPosition; }
			set { m_CaretPosition = Mathf.Clamp(value, 0, m_Text.Length); }
		}

		public string text
		{
			get { return m_Text; }
			set { SetText(value, true); }
		}

		void SetText(string value, bool sendCallback)
		{
			string v = value ?? string.Empty;
			if (m_CharacterLimit > 0 && v.Length > m_CharacterLimit) v = v.Substring(0, m_CharacterLimit);
			if (m_Text == v) return;
			m_Text = v;
			if (m_Keyboard != null && m_Keyboard.text != v) m_Keyboard.text = v;
			if (m_CaretPosition > v.Length) m_CaretPosition = v.Length;
			UpdateLabel();
			if (sendCallback) m_OnValueChanged.Invoke(v);
		}

		// The label shows the text; the placeholder shows only while the text is empty.
		protected void UpdateLabel()
		{
			if (m_TextComponent != null) m_TextComponent.text = m_Text;
			if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			UpdateLabel();
		}

		protected override void OnDisable()
		{
			DeactivateInputField();
			base.OnDisable();
		}

		// Starts editing: the phone's keyboard opens with the field's text.
		public void ActivateInputField()
		{
			// Focus starts at once here. Unity's InputField instead returns when it has no text
			// component or font. Otherwise it only sets a flag and activates on its next update,
			// which is also all its OnSubmit does.
			if (m_AllowInput || !IsActive() || !IsInteractable()) return;
			m_AllowInput = true;
			m_WasCanceled = false;
			m_OriginalText = m_Text;
			m_CaretPosition = m_Text.Length;
			// Only the touch keyboard feeds text in this stub. Unity's InputField also takes
			// hardware key presses while it is selected, and this stub has no path for them.
			if (!m_ReadOnly && TouchScreenKeyboard.isSupported)
				m_Keyboard = TouchScreenKeyboard.Open(m_Text, m_KeyboardType, true, false, false);
		}

		// Stops editing and sends onEndEdit; a cancelled keyboard restores the text from before editing.
		public void DeactivateInputField()
		{
			if (!m_AllowInput) return;
			m_AllowInput = false;
			if (m_Keyboard != null)
			{
				if (m_Keyboard.wasCanceled) m_WasCanceled = true;
				TouchScreenKeyboard k = m_Keyboard;
				m_Keyboard = null;
				k.active = false;
			}
			if (m_WasCanceled) SetText(m_OriginalText, true);
			m_CaretPosition = 0;
			UpdateLabel();
			m_OnEndEdit.Invoke(m_Text);
		}

		// Follows the open keyboard: its text becomes the field's text; done or cancel ends editing.
		protected virtual void LateUpdate()
		{
			if (!m_AllowInput || m_Keyboard == null) return;
			if (!m_ReadOnly && m_Keyboard.text != m_Text)
			{
				SetText(m_Keyboard.text, true);
				m_CaretPosition = m_Text.Length;
			}
			if (m_Keyboard.done || m_Keyboard.wasCanceled || !m_Keyboard.active)
				DeactivateInputField();
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			ActivateInputField();
		}

		public virtual void OnSubmit(BaseEventData eventData)
		{
			if (!IsActive() || !IsInteractable()) return;
			if (!isFocused) ActivateInputField();
		}

		public override void OnSelect(BaseEventData eventData)
		{
			base.OnSelect(eventData);
			ActivateInputField();
		}

		public override void OnDeselect(BaseEventData eventData)
		{
			DeactivateInputField();
			base.OnDeselect(eventData);
		}
	}
}
