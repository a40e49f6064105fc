/*
 * Button that adds nothing to buttonswap's own behaviour.
 */
using UnityEngine;

public class button_selectbrowser : buttonswap{
}
