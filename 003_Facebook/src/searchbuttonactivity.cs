/*
 * Deactivates its object unless BrandData.GameListSearch agrees: it shows only with search on, or
 * only with search off when inversed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class searchbuttonactivity : MonoBehaviour
{
	public bool inversed = false;

	void Awake()
	{
		if (inversed) {
			if (BrandData.GameListSearch == true)
				gameObject.SetActive (false);

		} else if (BrandData.GameListSearch != true) {
			gameObject.SetActive (false);
		}
	}

	void Update()
	{
		Awake ();

	}
}
