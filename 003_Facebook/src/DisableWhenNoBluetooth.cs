/*
 * Hides the Bluetooth root in Awake, then after half a second shows it and checks
 * iBeaconReceiver.btenabled every 0.2 seconds, showing the NoBluetoothShared warning while
 * Bluetooth is off. everythingIsOk tracks whether the warning is hidden. In a Bluetooth game,
 * StaticHelper's button swap updates are disabled while everythingIsOk is false. Setting
 * forceHideMesage keeps the warning hidden and so counts as everything being OK.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class DisableWhenNoBluetooth : MonoBehaviour {
	private GameObject NoCameraShared;
	private GameObject NoCameraIos;
	private GameObject NoCameraAndroid;
	
	private GameObject bluetoothroot;
	public bool everythingIsOk = false;
	public bool forceHideMesage = false;
	
	
	// Use this for initialization
	void Awake () {
		everythingIsOk = false;
		
		// GameObject.Find only returns active objects, so these objects must be active when Awake
		// runs.
		bluetoothroot = GameObject.Find("bluetoothroot");
		NoCameraShared	= GameObject.Find("NoBluetoothShared");
		NoCameraIos		= Helper.FindInChildren(NoCameraShared,"NoBluetoothIos");
		NoCameraAndroid	= Helper.FindInChildren(NoCameraShared,"NoBluetoothAndroid");
		bluetoothroot.SetActive(false);
	}
	
	void Start ()
	{
		ShowWarning(false);
		everythingIsOk = false;
		StartCoroutine( VerifyBluetooth());
	}
	
	IEnumerator VerifyBluetooth()
	{
		yield return new WaitForSeconds(0.5f);
		bluetoothroot.SetActive(true);
		UpdateBluetoothStatus();
		yield return null; // wait one more frame to be sure
		UpdateBluetoothStatus();
		while(true){
			UpdateBluetoothStatus();
			yield return new WaitForSeconds(0.2f);
		}
		
	}
	
	void UpdateBluetoothStatus()
	{
		if(iBeaconReceiver.btenabled)
			ShowWarning(false);
		else {
			if(iBeaconReceiver.btsupported)
				ShowWarning(true);
			else
				ShowWarning(true);
		}
		
		if(game_intro.isThisABluetoothGame){
			StaticHelper.DisableButtonswapUpdate = !everythingIsOk;
		}
	}
	
	void ShowWarning(bool value)
	{
		if(forceHideMesage){
			value = false;
		}
		
		everythingIsOk = !value;
		
		if(value)
			NoCameraShared.SetActive(value);
		else
			NoCameraShared.SetActive(value);
	}
}
