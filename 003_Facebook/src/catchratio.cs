/*
 * Defines a component whose Awake does nothing.
 */
using UnityEngine;
#pragma warning disable 1591

public class catchratio : MonoBehaviour {

 void Awake()
 {
 
 }
}
#pragma warning restore 1591
