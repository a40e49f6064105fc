/*
 * Plays a short blast: each frame the object drifts down while its blast child grows toward half
 * scale and fades out. scale rises by about 1/60 per frame, so after roughly 60 frames it reaches
 * 1 and the object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class kaboom : MonoBehaviour {

    public kaboom()
    {

    }

	GameObject circle;
	
	float scale;
	// Use this for initialization
	void Start () {

		circle = transform.Find ("blast").gameObject;
		circle.transform.localScale = Vector3.zero;
	}
	
	// Update is called once per frame
	void Update () {
		transform.position = transform.position + new Vector3(0, -0.1f * Time.deltaTime * 60, 0);

		// Destroy takes effect after this frame, so the lines below still run once more.
		if (scale >= 1f)
			Destroy (gameObject);

		circle.transform.localScale = new Vector3 (scale / 2, scale / 2, scale / 2);
		circle.GetComponent <SpriteRenderer>().color = new Color (1f, 1f, 1f, 1f - scale);
		scale += 0.01666666666f;
	
	}
}
