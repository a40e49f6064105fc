using UnityEngine;

public class collect_fitScreen : MonoBehaviour {

    float height;
    
    void Start()
    {

    }

	// Update is called once per frame
	void Update () {
        transform.position += new Vector3(0, -0.01f * Time.deltaTime * 60f, 0);
	}
}
