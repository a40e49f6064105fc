/*
 * Moves an invader toward the camera. Start flips the sprite's vertical scale once; each frame the
 * parent turns to face the camera and advances by speed per sixtieth of a second, so zero speed
 * freezes it. Below camera height plus one, it starts the losing DestroyInvader.
 */
using UnityEngine;

public class lookatCamera : MonoBehaviour {
    public float speed = 0.05f;

    // Use this for initialization
    void Start()
    {
        transform.localScale = new Vector3(transform.localScale.x, -transform.localScale.y, transform.localScale.z);
    }

    // Update is called once per frame
    void Update()
    {
		transform.parent.transform.LookAt(Camera.main.transform.position, -Vector3.up);
		transform.parent.transform.position += transform.forward * speed * (Time.deltaTime * 60);

        if (transform.position.y < Camera.main.transform.position.y + 1)
        {
            StartCoroutine(GameObject.Find("ScriptContainer").GetComponent<Invaders_MainScript>().DestroyInvader(transform.parent.gameObject.name, true));
        }
    }
}
