using UnityEngine;

public class laserScript : MonoBehaviour {
    public Vector3 target;
    public float speed = 5;
    public string Name;

	
	// Update is called once per frame
	void Update () {
        transform.position += (target - transform.position).normalized * speed;
        //detect when laser gets near.
        if(Vector3.Distance(transform.position, target) < speed*2)
        {
            GameObject.Find("ScriptContainer").GetComponent<Invaders_MainScript>().DestroyName(name); 
            Destroy(gameObject);
        }
	}
}
