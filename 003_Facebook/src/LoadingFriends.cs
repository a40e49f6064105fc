/*
 * Holds three images and sets each to zero rotation when the component starts, whatever rotation
 * it had in the scene.
 */
using UnityEngine;



public class LoadingFriends : MonoBehaviour
{
    public GameObject image0;
    public GameObject image1;
    public GameObject image2;
    int rotationstage;

    // Use this for initialization
    void Start()
    {

        image0.transform.rotation = Quaternion.Euler(Vector3.zero);
        image1.transform.rotation = Quaternion.Euler(Vector3.zero);
        image2.transform.rotation = Quaternion.Euler(Vector3.zero);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Dance()
    {
    }


}
