// Stand-in for UnityEngine's ParticleSystem (Unity engine is not available here): it keeps whether it is playing, no particles are simulated.
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}
