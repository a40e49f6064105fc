/*
 * Passes this suggestion's CityName to the city panel on "CityFieldGreyFader" when clicked.
 */
using UnityEngine;

public class cityselectscript : MonoBehaviour {

	public string CityName = "";

	public void OnClick()
	{
		GameObject.Find ("CityFieldGreyFader").GetComponent<cityAutocompleteScript>().OnAutocompleteChoiceSelected(CityName);
	}
}
