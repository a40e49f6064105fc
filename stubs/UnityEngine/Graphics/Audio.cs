// Stand-in for UnityEngine's AudioClip, AudioSource and AudioListener (Unity engine is not available here): no sound, but play state and time run with the frames.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }
		public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
		}

		// A clip for downloaded sound data: a RIFF/WAVE file gets its real length, anything else is taken as one second.
		internal static AudioClip FromBytes(byte[] data, string name)
		{
			try
			{
				if (data != null && data.Length >= 12 && ReadTag(data, 0) == "RIFF" && ReadTag(data, 8) == "WAVE")
				{
					int ch = 0, rate = 0, bits = 0;
					for (int pos = 12; pos + 8 <= data.Length;)
					{
						string id = ReadTag(data, pos);
						int size = BitConverter.ToInt32(data, pos + 4);
						if (id == "fmt " && pos + 24 <= data.Length)
						{
							ch = BitConverter.ToInt16(data, pos + 10);
							rate = BitConverter.ToInt32(data, pos + 12);
							bits = BitConverter.ToInt16(data, pos + 22);
						}
						else if (id == "data" && ch > 0 && bits > 0)
						{
							int bytes = Math.Min(size, data.Length - pos - 8);
							return Create(name, bytes / (ch * (bits / 8)), ch, rate, false);
						}
						if (size < 0) break;
						pos += 8 + size + (size & 1);
					}
				}
			}
			catch (ArgumentException) { }
			return Create(name, 44100, 1, 44100, false);
		}

		static string ReadTag(byte[] d, int pos) { return System.Text.Encoding.ASCII.GetString(d, pos, 4); }
	}

	public sealed class AudioSource : Behaviour
	{
		static readonly List<AudioSource> all = new List<AudioSource>();

		[NonSerialized] bool playing, paused, awoken, wasLive;
		[NonSerialized] float oneShotLeft;

		public AudioSource()
		{
			lock (all) all.Add(this);
			// In a scene being built, Awake comes once all objects exist: at the start of the next frame.
			if (Lifecycle.s_Loading > 0) Host.RunOnMainThread(Awake);
		}

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float spatialBlend { get; set; }
		public float time { get; set; }

		public bool isPlaying { get { return (playing || oneShotLeft > 0f) && !paused; } }

		public void Play()
		{
			if (clip == null) return;
			playing = true;
			paused = false;
			time = 0f;
		}

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null) return;
			// A one-shot of no length still counts as playing until the next frame.
			oneShotLeft = Math.Max(oneShotLeft, Math.Max(clip.length, float.Epsilon));
		}

		public void Stop()
		{
			playing = false;
			paused = false;
			oneShotLeft = 0f;
			time = 0f;
		}

		public void Pause() { paused = true; }

		public void UnPause() { paused = false; }

		internal override void OnEnabledChanged() { Track(); }

		void Awake()
		{
			if (awoken || this == null) return;
			awoken = true;
			Track();
		}

		// Unity plays a playOnAwake source when it becomes active and enabled, and stops any source that stops being so.
		void Track()
		{
			bool live = isActiveAndEnabled;
			if (!awoken)
			{
				// Added outside a scene load: Awake ran at AddComponent, when no clip could be set yet.
				awoken = true;
				wasLive = live;
				return;
			}
			if (live && !wasLive && playOnAwake) Play();
			if (!live && wasLive) Stop();
			wasLive = live;
		}

		internal static void ResetAll() { lock (all) all.Clear(); }

		// Audio runs in real time, so the time scale does not slow it.
		internal static void Advance()
		{
			float dt = Time.unscaledDeltaTime;
			AudioSource[] sources;
			lock (all)
			{
				all.RemoveAll(a => a == null);
				sources = all.ToArray();
			}
			foreach (AudioSource s in sources)
			{
				s.Track();
				if (s.paused) continue;
				if (s.oneShotLeft > 0f) s.oneShotLeft = Math.Max(0f, s.oneShotLeft - dt);
				if (!s.playing) continue;
				float len = s.clip != null ? s.clip.length : 0f;
				s.time += dt * Math.Abs(s.pitch);
				if (s.time < len) continue;
				if (s.loop && len > 0f) s.time %= len;
				else if (!s.loop) { s.playing = false; s.time = 0f; }
			}
		}
	}

	public sealed class AudioListener : Behaviour
	{
	}
}
