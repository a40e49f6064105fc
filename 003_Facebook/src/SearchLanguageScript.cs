/*
 * OnClick flips the isOn state of the child named Toggle; Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class SearchLanguageScript : MonoBehaviour
{
	public string languagecode;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void OnClick()
	{
		Toggle component = base.transform.Find("Toggle").GetComponent<Toggle>();
		component.isOn = !component.isOn;
	}
}
