/*
 * Fires the ResetWarningAnimation trigger on the assigned Animator whenever AnimationResetter is
 * called.
 */
using UnityEngine;

public class Boxing_AnimationStopper : MonoBehaviour {

	public Animator  anim;

	public void AnimationResetter()
	{
		anim.SetTrigger ("ResetWarningAnimation");
	}
}
