/*
 * Keeps the three sharing toggles in step with bufferme. Awake stores any missing key from the
 * toggle's inspector state, Start loads the stored strings into the toggles, and OnDestroy saves
 * them back, so the choice carries across scenes. ShareOnSelectedPlatforms acts only on
 * ToggleFacebook.
 */
using UnityEngine;
using UnityEngine.UI;

public class SharingPanel : MonoBehaviour
{

	public Color activated;
	private Color ofiginal;

	private RectTransform thisRect;

	public Toggle ToggleFacebook;
	public Toggle ToggleTwitter;
	public Toggle ToggleInstagram;

	public SharingPanel()
	{

	}

	void Awake()
	{
		thisRect = transform as RectTransform;

		if(!bufferme.HasKey("ToggleFacebook"))
		{
			bufferme.SetString("ToggleFacebook", ToggleFacebook.isOn.ToString());
		}

		if(!bufferme.HasKey("ToggleTwitter"))
		{
			bufferme.SetString("ToggleTwitter", ToggleTwitter.isOn.ToString());
		}

		if(!bufferme.HasKey("ToggleInstagram"))
		{
			bufferme.SetString("ToggleInstagram", ToggleInstagram.isOn.ToString());
		}
	}

	void SaveToBufferme()
	{
		bufferme.SetString("ToggleFacebook", ToggleFacebook.isOn.ToString());
		bufferme.SetString("ToggleTwitter", ToggleTwitter.isOn.ToString());
		bufferme.SetString("ToggleInstagram", ToggleInstagram.isOn.ToString());
	}

	void LoadFromBufferme()
	{
		// The stored values are the "True"/"False" strings written by bool.ToString, which
		// bool.Parse reads back.
		ToggleFacebook.isOn = bool.Parse(bufferme.GetString("ToggleFacebook"));
		ToggleTwitter.isOn = bool.Parse(bufferme.GetString("ToggleTwitter"));
		ToggleInstagram.isOn = bool.Parse(bufferme.GetString("ToggleInstagram"));
	}

	void Start()
	{
		LoadFromBufferme();
	}

	/// <summary>
	/// Calls Awake to set thisRect, then gives each child toggle an equal share of the panel width.
	/// Example: a 300-wide panel with 3 toggles gives each LayoutElement a minWidth of 100. Every
	/// child toggle needs a LayoutElement.
	/// </summary>
	void Reset()
	{
		Awake();

		Toggle[] toggles = GetComponentsInChildren<Toggle>();
		foreach(Toggle t in toggles)
		{
			t.GetComponent<LayoutElement>().minWidth = thisRect.rect.width / toggles.Length;
		}
	}

	void OnDestroy()
	{
		SaveToBufferme();
	}

	void Update()
	{

	}

	public void OnFacebookPost()
	{
	}

	public void OnTwitterPoas()
	{
	}

	public void OnInstagramPost()
	{
	}

	/// <summary>
	/// Sharing platforms reference checker.
	/// </summary>
	public void ShareOnSelectedPlatforms()
	{
		if (ToggleFacebook.isOn)
		{
			// Requires a FacebookScript somewhere in the loaded scenes.
			GameObject.FindObjectOfType<FacebookScript>().StartFacebookPost();
		}

	}

}
