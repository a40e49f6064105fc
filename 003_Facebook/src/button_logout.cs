/*
 * Adds no members to buttonswap and behaves exactly as the base button.
 */
using UnityEngine;

public class button_logout : buttonswap
{
}
