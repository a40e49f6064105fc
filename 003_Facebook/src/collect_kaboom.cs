/*
 * Drifts down while a child "blast" circle grows to half scale and fades. The object destroys
 * itself once scale reaches 1.
 */
using UnityEngine;

public class collect_kaboom : MonoBehaviour
{

    private GameObject circle;
    private float scale;

	// Use this for initialization
	void Start () {
	    circle = transform.Find("blast").gameObject;
        circle.transform.localScale = Vector3.zero;
	}
	
	// Update is called once per frame
	void Update () {
        transform.position += new Vector3(0, -0.1f * Time.deltaTime * 60f, 0);
	    if (scale >= 1)
	    {
            Destroy(this.gameObject);
	    }
        circle.transform.localScale = new Vector3(scale / 2, scale / 2, scale / 2);
	    circle.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1 - scale);

        // Adds 1/60 per frame, not per second, so the effect lasts 60 frames, about one second at
        // 60 fps.
        scale += 0.0166666666666667f;

	}
}
