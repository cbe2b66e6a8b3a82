// Stand-in for the Unity engine: audio clips, sources and the listener. Nothing sounds: each source
// keeps its state (clip, playing, time, volume, pitch, loop) and its time runs with the frames.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	public class AudioClip : Object
	{
		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }
		public bool isReadyToPlay { get { return true; } }

		/// <summary>Length in seconds.</summary>
		public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

		AudioClip() { }

		/// <summary>A silent clip of lengthSamples / frequency seconds (the way a host makes one).</summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			AudioClip c = new AudioClip();
			c.name = name;
			c.samples = lengthSamples;
			c.channels = channels;
			c.frequency = frequency;
			return c;
		}

		/// <summary>The stand-in's own shorthand: a silent clip of the given length in seconds.</summary>
		public static AudioClip Create(string name, float seconds)
		{
			return Create(name, Mathf.RoundToInt(seconds * 44100f), 1, 44100, false, false);
		}
	}

	/// <summary>The ears (a component on the camera); volume and pause are global.</summary>
	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public int priority = 128;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		public AudioRolloffMode rolloffMode;
		public float dopplerLevel = 1f;
		public float panLevel = 1f;
		public float pan;
		public bool ignoreListenerVolume;
		public bool ignoreListenerPause;
		public bool bypassEffects;

		// Play state is not copied by Instantiate.
		[System.NonSerialized] bool playing, paused, woken;
		[System.NonSerialized] float _time, delay;
		// One-shots still sounding: their clips and the time left of each.
		[System.NonSerialized] List<AudioClip> shots = new List<AudioClip>();
		[System.NonSerialized] List<float> shotsLeft = new List<float>();

		public bool isPlaying { get { return playing; } }

		public float time
		{
			get { return _time; }
			set { _time = clip != null ? Mathf.Clamp(value, 0f, clip.length) : 0f; }
		}

		public int timeSamples
		{
			get { return clip != null ? Mathf.RoundToInt(_time * clip.frequency) : 0; }
			set { time = clip != null && clip.frequency > 0 ? (float)value / clip.frequency : 0f; }
		}

		public void Play() { Play(0UL); }

		/// <summary>Plays the clip from the start (or resumes it after Pause); delay in samples at 44.1 kHz.</summary>
		public void Play(ulong delay)
		{
			woken = true;
			if (clip == null) return;
			if (!paused) _time = 0f;
			paused = false;
			playing = true;
			this.delay = delay / 44100f;
		}

		public void Stop() { woken = true; playing = false; paused = false; _time = 0f; shots.Clear(); shotsLeft.Clear(); }

		public void Pause()
		{
			if (!playing) return;
			playing = false;
			paused = true;
		}

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null) return;
			shots.Add(clip);
			shotsLeft.Add(clip.length);
		}

		/// <summary>A temporary object at the position plays the clip and is destroyed when it ends.</summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			if (clip == null) return;
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.woken = true;
			source.Play();
			Object.Destroy(go, clip.length * (Time.timeScale < 0.01f ? 0.01f : Time.timeScale));
		}

		void Wake()
		{
			if (woken) return;
			woken = true;
			if (playOnAwake && !playing) Play();
		}

		/// <summary>Advances time of every playing source by dt; non-looping clips stop at their end.</summary>
		void Step(float dt)
		{
			for (int i = shots.Count - 1; i >= 0; i--)
			{
				shotsLeft[i] -= dt * Mathf.Abs(pitch);
				if (shotsLeft[i] <= 0f) { shots.RemoveAt(i); shotsLeft.RemoveAt(i); }
			}
			if (!playing || clip == null) return;
			if (delay > 0f) { delay -= dt; return; }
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
			float real = Time.timeScale > 0f ? dt / Time.timeScale : 1f / 30f;
			Object[] all = Object.FindObjectsOfType(typeof(AudioSource));
			foreach (Object o in all)
			{
				AudioSource s = (AudioSource)o;
				if (!s.enabled) continue;
				s.Wake();
				if (AudioListener.pause && !s.ignoreListenerPause) continue;
				s.Step(real);
			}
		}
	}
}
