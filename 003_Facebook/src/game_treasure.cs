/*
 * Declares an empty treasure component with no fields or behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class game_treasure : MonoBehaviour
{
}
