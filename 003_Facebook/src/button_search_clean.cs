/*
 * Button with no behaviour beyond what buttonswap provides.
 */
using UnityEngine;

public class button_search_clean : buttonswap{
}
