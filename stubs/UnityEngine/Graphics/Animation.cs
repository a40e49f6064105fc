// Stand-in for UnityEngine's Animator, Animation and their state (Unity engine is not available here): parameters are stored, no animation is played.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal float stateLength;

		public float length { get { return stateLength; } }
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

		public float speed { get; set; } = 1f;

		// A trigger stays set until a transition would use it; none runs here.
		public void SetTrigger(string name) { parameters[name] = true; }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { bool v; return parameters.TryGetValue(name, out v) && v; }

		public void Play(string stateName) { }

		public void StopPlayback() { }

		// No clips are known here, so every state reports a length of 1 second.
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { stateLength = 1f };
		}
	}

	public class Animation : Behaviour
	{
	}
}
