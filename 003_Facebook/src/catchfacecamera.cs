/*
 * Climbs the parent chain until a child named camera360 turns up, then turns this object toward
 * that camera every frame.
 */
using UnityEngine;
#pragma warning disable 1591

public class catchfacecamera : MonoBehaviour {

Camera mycam;

void Awake()
{
 GameObject tempgo = gameObject; GameObject mycamtemp = null;
 while (mycamtemp==null)
 { tempgo = tempgo.transform.parent.gameObject;
  mycamtemp = Helper.FindInChildren(tempgo, "camera360");
 }
 mycam = mycamtemp.GetComponent<Camera>();
}

void Update () {
 transform.LookAt(mycam.transform.position);
}
}
#pragma warning restore 1591
