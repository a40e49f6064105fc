/*
 * Keeps this shadow under a sibling chosen by enemy, copying its position every frame with y fixed
 * at -0.4.
 */
using UnityEngine;
#pragma warning disable 1591

public class catchshadow : MonoBehaviour {

public int enemy = 0;
GameObject myflyball;

void Awake()
{
 switch (enemy)
 {
  case 0: myflyball = Helper.FindInChildren(gameObject.transform.parent.gameObject, "myflyball"); break;
  case 1: myflyball = Helper.FindInChildren(gameObject.transform.parent.gameObject, "enemy"); break;
  case 2: myflyball = Helper.FindInChildren(gameObject.transform.parent.gameObject, "enemynode"); break;
 }
}

/// <summary>
/// Placing the shadow on enable avoids showing it for one frame at its old position.
/// </summary>
void OnEnable()
{
 Update ();
}

void Update ()
{
 Vector3 ballpos = myflyball.transform.position;
 ballpos.y = -0.4f;
transform.position = ballpos;
}
}
#pragma warning restore 1591
