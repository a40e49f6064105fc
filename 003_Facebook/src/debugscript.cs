/*
 * Empty MonoBehaviour whose Start and Update do nothing when attached.
 */
using UnityEngine;

public class debugscript : MonoBehaviour
{

void Start() {
}

void Update() {
}

}
