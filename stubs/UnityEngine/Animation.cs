// Stand-in for the Unity engine: legacy Animation with clips, states, fades and animation events.
// Nothing is posed: each state's time and weight run with the frames, and events are sent as
// messages to the animated object when their time is passed.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	internal enum PlayMode { StopSameLayer = 0 }

	public class AnimationEvent
	{
		public float time;
		public string functionName = "";
		public string stringParameter = "";
		public SendMessageOptions messageOptions = SendMessageOptions.RequireReceiver;
	}

	public class AnimationClip : Object
	{
		List<AnimationEvent> eventList = new List<AnimationEvent>();

		/// <summary>Seconds (settable here, as a host has no curves to give it a length).</summary>
		internal float length;
		public WrapMode wrapMode;

		/// <summary>The stand-in's own shorthand for a host: a clip with a name and a length.</summary>
		public AnimationClip(string name, float length) { this.name = name; this.length = length; }

		public AnimationEvent[] events
		{
			get { return eventList.ToArray(); }
			set { eventList = new List<AnimationEvent>(value ?? new AnimationEvent[0]); }
		}

		public void AddEvent(AnimationEvent evt) { if (evt != null) eventList.Add(evt); }
	}

	public class AnimationState
	{
		float _time;
		internal bool fresh = true;		// events at the start time fire on the next step
		internal bool fading, stopAtZero;
		internal float targetWeight, fadeRate;

		public string name;
		public AnimationClip clip { get; internal set; }
		public bool enabled;
		public float speed = 1f;
		public float weight;
		internal WrapMode wrapMode;
		public int layer;

		public float time { get { return _time; } set { _time = value; fresh = true; } }
		public float length { get { return clip != null ? clip.length : 0f; } }
		public float normalizedTime
		{
			get { return length > 0f ? _time / length : 0f; }
			set { time = value * length; }
		}
		public float normalizedSpeed
		{
			get { return length > 0f ? speed / length : 0f; }
			set { speed = value * length; }
		}

		internal WrapMode mode { get { return wrapMode == WrapMode.Default ? WrapMode.Once : wrapMode; } }
		internal bool once { get { return mode == WrapMode.Once; } }

		/// <summary>A Once state that ran to its end (and stopped there) starts over when played again.</summary>
		internal void RewindIfEnded()
		{
			if (enabled || !once) return;
			if ((speed >= 0f && _time >= length) || (speed < 0f && _time <= 0f)) time = speed >= 0f ? 0f : length;
		}

		internal void StopNow() { enabled = false; time = 0f; weight = 0f; fading = false; }

		internal void FadeTo(float target, float fadeLength, bool stop)
		{
			if (fadeLength <= 0f)
			{
				weight = target;
				fading = false;
				if (stop && target <= 0f) StopNow();
				return;
			}
			targetWeight = target;
			fadeRate = 1f / fadeLength;
			stopAtZero = stop;
			fading = true;
		}

		internal float rawTime { get { return _time; } set { _time = value; } }
	}

	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> states = new List<AnimationState>();
		[System.NonSerialized] bool woken;

		public AnimationClip clip;
		private bool playAutomatically = true;

		public bool isPlaying { get { foreach (AnimationState s in states) if (s.enabled) return true; return false; } }

		/// <summary>The state of that name, or null.</summary>
		public AnimationState this[string name]
		{
			get { foreach (AnimationState s in states) if (s.name == name) return s; return null; }
		}

		public IEnumerator GetEnumerator() { return new List<AnimationState>(states).GetEnumerator(); }

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null) return;
			AnimationState s = this[newName];
			if (s == null) { s = new AnimationState { name = newName }; states.Add(s); }
			s.clip = clip;
			s.wrapMode = clip.wrapMode;
		}

		AnimationState Find(string name)
		{
			woken = true;
			AnimationState s = this[name];
			if (s == null) Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!");
			return s;
		}

		AnimationState DefaultState()
		{
			if (clip == null) return null;
			foreach (AnimationState s in states) if (s.clip == clip) return s;
			AddClip(clip, clip.name);
			return this[clip.name];
		}

		void StopOthers(AnimationState keep, PlayMode mode, float fadeLength)
		{
			foreach (AnimationState s in states)
			{
				if (s == keep || (mode == PlayMode.StopSameLayer && s.layer != keep.layer)) continue;
				if (fadeLength <= 0f) s.StopNow();
				else if (s.enabled) s.FadeTo(0f, fadeLength, true);
			}
		}

		bool Play(AnimationState s, PlayMode mode)
		{
			if (s == null) return false;
			s.RewindIfEnded();
			s.enabled = true;
			s.weight = 1f;
			s.fading = false;
			StopOthers(s, mode, 0f);
			return true;
		}

		private bool Play() { woken = true; return Play(DefaultState(), PlayMode.StopSameLayer); }
		public bool Play(string animation) { return Play(Find(animation), PlayMode.StopSameLayer); }

		public void CrossFade(string animation, float fadeLength) { CrossFade(animation, fadeLength, PlayMode.StopSameLayer); }

		/// <summary>Fades the state in and the others (of its layer, or all) out over fadeLength seconds.</summary>
		private void CrossFade(string animation, float fadeLength, PlayMode mode)
		{
			AnimationState s = Find(animation);
			if (s == null) return;
			s.RewindIfEnded();
			s.enabled = true;
			s.FadeTo(1f, fadeLength, false);
			StopOthers(s, mode, fadeLength);
		}

		public void Blend(string animation, float targetWeight) { Blend(animation, targetWeight, 0.3f); }

		/// <summary>Fades the state's weight to targetWeight, leaving the others; at weight 0 it stops.</summary>
		public void Blend(string animation, float targetWeight, float fadeLength)
		{
			AnimationState s = Find(animation);
			if (s == null) return;
			if (targetWeight <= 0f && !s.enabled) { s.weight = 0f; s.fading = false; return; }
			s.RewindIfEnded();
			s.enabled = true;
			s.FadeTo(targetWeight, fadeLength, targetWeight <= 0f);
		}

		public void Stop() { woken = true; foreach (AnimationState s in states) s.StopNow(); }
		public void Stop(string name) { woken = true; AnimationState s = this[name]; if (s != null) s.StopNow(); }

		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

		void Wake()
		{
			if (woken) return;
			woken = true;
			if (playAutomatically && clip != null && !isPlaying) Play();
		}

		/// <summary>Advances each state: fades, time by dt * speed, wrap mode, events.</summary>
		void Step(float dt)
		{
			foreach (AnimationState s in states.ToArray())
			{
				if (s.fading)
				{
					s.weight = Mathf.MoveTowards(s.weight, s.targetWeight, s.fadeRate * dt);
					if (s.weight == s.targetWeight)
					{
						s.fading = false;
						if (s.stopAtZero && s.weight <= 0f) { s.StopNow(); continue; }
					}
				}
				if (!s.enabled) continue;

				float a = s.rawTime, b = a + dt * s.speed, len = s.length;
				bool fresh = s.fresh;
				s.fresh = false;
				if (s.once && (s.speed >= 0f ? b >= len : b <= 0f))
				{
					b = Mathf.Clamp(b, 0f, len);
					s.enabled = false;	// stops at its end; time stays there until played again
				}
				s.rawTime = b;
				if (a != b || fresh) SendEvents(s, a, b, fresh);
			}
		}

		/// <summary>Sends each event whose time lies in (a, b] (forward) or [b, a) (backward), every loop.</summary>
		void SendEvents(AnimationState s, float a, float b, bool fresh)
		{
			if (s.clip == null) return;
			AnimationEvent[] events = s.clip.events;
			if (events.Length == 0) return;
			float len = s.length, lo = Mathf.Min(a, b), hi = Mathf.Max(a, b);
			bool forward = b >= a;
			List<KeyValuePair<float, AnimationEvent>> due = new List<KeyValuePair<float, AnimationEvent>>();
			WrapMode mode = s.mode;
			float period = mode == WrapMode.Loop ? len : mode == WrapMode.PingPong ? 2f * len : 0f;
			foreach (AnimationEvent e in events)
			{
				float[] firsts = mode == WrapMode.PingPong ? new float[] { e.time, 2f * len - e.time } : new float[] { e.time };
				foreach (float first in firsts)
				{
					if (period <= 0f) { Add(due, first, e, lo, hi, forward, fresh); continue; }
					float k = Mathf.Floor((lo - first) / period);
					for (int n = 0; n < 1000; n++, k++)
					{
						float t = first + k * period;
						if (t > hi) break;
						Add(due, t, e, lo, hi, forward, fresh);
					}
				}
			}
			due.Sort((x, y) => forward ? x.Key.CompareTo(y.Key) : y.Key.CompareTo(x.Key));
			foreach (KeyValuePair<float, AnimationEvent> d in due) Send(s, d.Value);
		}

		static void Add(List<KeyValuePair<float, AnimationEvent>> due, float t, AnimationEvent e, float lo, float hi, bool forward, bool fresh)
		{
			bool inside = fresh ? (t >= lo && t <= hi) : forward ? (t > lo && t <= hi) : (t >= lo && t < hi);
			if (inside) due.Add(new KeyValuePair<float, AnimationEvent>(t, e));
		}

		void Send(AnimationState s, AnimationEvent e)
		{
			if (string.IsNullOrEmpty(e.functionName) || gameObject == null) return;
			gameObject.SendMessage(e.functionName, Argument(e), e.messageOptions);
		}

		/// <summary>The parameter of the event that the receiving method takes (by its parameter type).</summary>
		object Argument(AnimationEvent e)
		{
			foreach (MonoBehaviour mb in gameObject.GetComponents<MonoBehaviour>())
			{
				if (mb == null) continue;
				for (System.Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name != e.functionName) continue;
						ParameterInfo[] ps = m.GetParameters();
						if (ps.Length == 0) return null;
						System.Type p = ps[0].ParameterType;
						if (p == typeof(string)) return e.stringParameter;
						if (p == typeof(AnimationEvent)) return e;
						return null;
					}
				}
			}
			if (!string.IsNullOrEmpty(e.stringParameter)) return e.stringParameter;
			return null;
		}

		/// <summary>
		/// Called by the frame loop after LateUpdate: every enabled Animation on an active object
		/// advances (starting its default clip first if playAutomatically), then the audio sources.
		/// </summary>
		internal static void StepAll(float dt)
		{
			foreach (Object o in Object.FindObjectsOfType(typeof(Animation)))
			{
				Animation anim = (Animation)o;
				if (anim == null || !anim.enabled) continue;
				anim.Wake();
				anim.Step(dt);
			}
			AudioSource.StepAll(dt);
		}
	}
}
