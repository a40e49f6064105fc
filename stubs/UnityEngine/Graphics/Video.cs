// Stand-in for UnityEngine.Video's VideoPlayer (Unity engine is not available here): no video is decoded; play state is kept and time runs while playing.
namespace UnityEngine.Video
{
	public sealed class VideoPlayer : Behaviour
	{
		double baseTime;
		float startedAt;

		public string url { get; set; }
		public bool isPlaying { get; private set; }

		public double time
		{
			get { return isPlaying ? baseTime + (Time.unscaledTime - startedAt) : baseTime; }
			set { baseTime = value; startedAt = Time.unscaledTime; }
		}

		public void Play()
		{
			if (isPlaying) return;
			startedAt = Time.unscaledTime;
			isPlaying = true;
		}

		public void Pause()
		{
			baseTime = time;
			isPlaying = false;
		}

		public void Stop()
		{
			isPlaying = false;
			baseTime = 0;
		}
	}
}
