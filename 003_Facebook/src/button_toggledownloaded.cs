/*
 * Button relying only on the behaviour inherited from buttonswap.
 */
using UnityEngine;

public class button_toggledownloaded : buttonswap{
}
