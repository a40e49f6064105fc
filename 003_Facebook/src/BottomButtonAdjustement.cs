 /*
  * Moves four bottom buttons once at start on wider screens: when width divided by height exceeds
  * 0.6, the left pair moves 0.095 further left and the right pair 0.092 further right. A 1080×1920
  * screen (0.5625) keeps the layout, and 1536×2048 (0.75) shifts it.
  */
 using System; using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BottomButtonAdjustement : MonoBehaviour
{
    public GameObject buttonleft1;
    public GameObject buttonleft2;
    public GameObject buttonright1;
    public GameObject buttonright2;

    void Start()
    {
        if ((float)(Screen.width) / Screen.height > 0.6f)
        {
            buttonleft1.transform.localPosition -= new Vector3(0.095f, 0, 0);
            buttonleft2.transform.localPosition -= new Vector3(0.095f, 0, 0);
            buttonright1.transform.localPosition -= new Vector3(-0.092f, 0, 0);
            buttonright2.transform.localPosition -= new Vector3(-0.092f, 0, 0);
        }
    }
    void Update()
    {
    }
}
