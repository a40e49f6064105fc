/*
 * Subclasses buttonswap and adds nothing, so it behaves like its base.
 */
using UnityEngine;

public class playstoprecord : buttonswap {
	
}
