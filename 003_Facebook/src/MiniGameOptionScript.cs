/*
 * Holds an options object and a score Text; Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class MiniGameOptionScript : MonoBehaviour
{
    public GameObject options;
    public Text Score;

    private void Start()
    {
    }

    private void Update()
    {
    }
}
