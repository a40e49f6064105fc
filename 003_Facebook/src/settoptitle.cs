/*
 * Component whose Awake is empty, so it does nothing to its object.
 */
using UnityEngine;
using ZXing;
using ZXing.QrCode;
using UnityEngine.UI;

public class settoptitle : MonoBehaviour 
{
	void Awake () 
	{
	}
}
