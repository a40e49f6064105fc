/*
 * Each RemoveLife call hides one life icon: the first icon not yet named "removed" is marked, then
 * after 0.15 seconds the effect at the same index plays and the icon's Image is switched off. Once
 * no icons are left, the call does nothing.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class lifeManager : MonoBehaviour {
public GameObject[] lives;
public ParticleSystem[] effects;

	// Use this for initialization
	void Start () {
		foreach (GameObject go in lives) {
		go.name = "life";
		}

	}


	public void RemoveLife() {
		StartCoroutine(BlinkAndGo());
	}

    IEnumerator BlinkAndGo() {
        GameObject target = lives.FirstOrDefault(it => it.name != "removed");
        if (target == null) yield break;
        target.name = "removed";
        yield return new WaitForSeconds(0.15f);
        var index = lives.ToList().IndexOf(target);
        effects[index].Play();
        target.GetComponent<UnityEngine.UI.Image>().enabled = false;
    }
}
