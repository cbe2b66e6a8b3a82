// Stand-in for the Unity engine: audio clips, sources and the listener. Nothing sounds: each source
// keeps its state (clip, playing, time, volume, pitch, loop) and its time runs with the frames.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		private int samples { get; set; }
		internal int frequency { get; set; }

		/// <summary>Length in seconds.</summary>
		public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

		AudioClip() { }

		/// <summary>A silent clip of lengthSamples / frequency seconds (the way a host makes one).</summary>
		private static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			AudioClip c = new AudioClip();
			c.name = name;
			c.samples = lengthSamples;
			c.frequency = frequency;
			return c;
		}

		/// <summary>The stand-in's own shorthand: a silent clip of the given length in seconds.</summary>
		public static AudioClip Create(string name, float seconds)
		{
			return Create(name, Mathf.RoundToInt(seconds * 44100f), 1, 44100, false, false);
		}
	}

	/// <summary>The ears (a component on the camera).</summary>
	public class AudioListener : Behaviour
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		private bool playOnAwake = true;

		// Play state is not copied by Instantiate.
		[System.NonSerialized] bool playing, woken;
		[System.NonSerialized] float _time;

		public bool isPlaying { get { return playing; } }

		/// <summary>Plays the clip from the start.</summary>
		public void Play()
		{
			woken = true;
			if (clip == null) return;
			_time = 0f;
			playing = true;
		}

		public void Stop() { woken = true; playing = false; _time = 0f; }

		void Wake()
		{
			if (woken) return;
			woken = true;
			if (playOnAwake && !playing) Play();
		}

		/// <summary>Advances time of every playing source by dt; non-looping clips stop at their end.</summary>
		void Step(float dt)
		{
			if (!playing || clip == null) return;
			_time += dt * Mathf.Abs(pitch);
			float len = clip.length;
			if (_time < len) return;
			if (loop && len > 0f) _time %= len;
			else { playing = false; _time = 0f; }
		}

		/// <summary>
		/// Each frame: sources that came to life play if playOnAwake (in case their Awake/OnEnable
		/// was not called), then all advance. Audio runs in real time, so dt (scaled) is unscaled;
		/// while time stands still a frame counts 1/30 s.
		/// </summary>
		internal static void StepAll(float dt)
		{
			float real = Time.timeScale > 0f ? dt / Time.timeScale : Time.step;
			foreach (Object o in Object.FindObjectsOfType(typeof(AudioSource)))
			{
				AudioSource s = (AudioSource)o;
				if (!s.enabled) continue;
				s.Wake();
				s.Step(real);
			}
		}
	}
}
