/*
 * Button whose behaviour comes only from buttonswap.
 */
using UnityEngine;

public class button_terms : buttonswap{
}
