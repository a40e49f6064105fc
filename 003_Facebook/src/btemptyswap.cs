/*
 * Waits half a second, then loads the scene named by the stored btleveltoreload string.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class btemptyswap : MonoBehaviour {
	IEnumerator Start () {
		yield return new WaitForSeconds(0.5f);
		SceneManager.LoadScene(bufferme.GetString("btleveltoreload"));
	}
}
