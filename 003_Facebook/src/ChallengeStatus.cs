/*
 * Contract that shared screens use to query a challenge's state and to save or restore its answer.
 */
using UnityEngine;

public abstract class ChallengeStatus : MonoBehaviour
{
	public abstract bool IsChallengeFilledIn ();
	public abstract bool IsChallengeCorrect ();
	public abstract string GetChallengeAnswer ();
	public abstract void SetChallengeAnswer (string answer);

}
