/*
 * An empty MonoBehaviour; attaching it adds a component that does nothing.
 */
using UnityEngine;

public class recordsound : MonoBehaviour {

}
