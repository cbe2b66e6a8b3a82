// Stand-in for the Unity engine: the frame loop, the life cycle of scripts, messages, coroutines,
// Invoke timers, scene loads, Time and the Host API (what the host program calls).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The calls that the host program (the example, the tests) makes into the stand-in.</summary>
	public static class Host
	{
		/// <summary>True while a scene builder or Instantiate runs: Awake and OnEnable wait until it ends.</summary>
		internal static bool building;

		/// <summary>Where Debug.Log lines and scene loads ("[scene] NAME") go.</summary>
		public static Action<string> log = Console.WriteLine;
		/// <summary>Receives Application.ExternalCall(function, arguments).</summary>
		public static Action<string, object[]> externalCall;
		/// <summary>Receives Application.ExternalEval(script).</summary>
		public static Action<string> externalEval;
		/// <summary>File where PlayerPrefs are kept between runs (null: not saved).</summary>
		public static string prefsFile;

		/// <summary>Adds a scene; the build order is the order of registration.</summary>
		public static void RegisterScene(string name, Action build) { Loop.scenes.Add(new KeyValuePair<string, Action>(name, build)); }
		public static void Reset() { Loop.Reset(); }
		public static void Step(int frames = 1) { for (int i = 0; i < frames; i++) Loop.Frame(); }
		/// <summary>Steps as many frames as make up the seconds (1/30 s a frame).</summary>
		public static void Wait(float seconds) { Step((int)Math.Ceiling(seconds / Time.step - 0.001)); }

		public static void SetKey(KeyCode key, bool down) { Input.SetKey(key, down); }
		public static void SetButton(string name, bool down) { Input.SetButton(name, down); }
		public static void SetAxis(string name, float value) { Input.axes[name] = value; }
		/// <summary>Screen pixels, origin bottom left (as Input.mousePosition).</summary>
		public static void SetMouse(float x, float y) { Input.mouse = new Vector3(x, y, 0f); }
		public static void SetMouseButton(int button, bool down) { Input.SetMouseButton(button, down); }

		/// <summary>Makes go a prefab: it and all below it stay out of the game; Instantiate gives an active clone.</summary>
		public static void MakePrefab(GameObject go)
		{
			go.prefabRoot = true;
			go.activeFlag = false;
			Loop.StopTree(go, true);
		}
	}

	public static class Time
	{
		internal const float step = 1f / 30f;
		static double t, real;
		static float scale = 1f;

		public static float time { get { return (float)t; } }
		public static float deltaTime { get; private set; } = step;
		public static float timeScale { get { return scale; } set { scale = Math.Max(0f, value); } }
		public static float realtimeSinceStartup { get { return (float)real; } }
		internal static int frameCount { get; private set; }

		/// <summary>
		/// Each frame lasts exactly one step here: deltaTime is the step times timeScale, and
		/// realtimeSinceStartup grows by the step, where Unity measures both from the clock.
		/// </summary>
		internal static void Advance()
		{
			frameCount++;
			deltaTime = step * scale;
			t += deltaTime;
			real += step;
		}
		internal static void Reset() { t = real = 0; scale = 1f; frameCount = 0; deltaTime = step; }
	}

	internal static class Loop
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static readonly List<MonoBehaviour> pending = new List<MonoBehaviour>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<KeyValuePair<int, bool>> loadQueue = new List<KeyValuePair<int, bool>>();
		static bool inFrame, atEndOfFrame;
		static int loading;

		class Invocation { public MonoBehaviour owner; public string name; public float due, rate; public bool over; }

		// The frame ------------------------------------------------------------------------------

		internal static void Frame()
		{
			inFrame = true;
			try
			{
				Time.Advance();
				FlushPending();
				for (int i = 0; i < behaviours.Count; i++)
				{
					MonoBehaviour m = behaviours[i];
					if (!m.started && m.awoken && m.enabledFlag && !m.destroyed && m.gameObject.live)
					{
						m.started = true;
						Call(m, "Start");
					}
				}
				Pass("Update");
				RunRoutines();
				RunInvokes();
				Pass("LateUpdate");
				Animation.StepAll(Time.deltaTime);
				Physics.StepTriggers();
				RunGUI();
				atEndOfFrame = true;
				RunRoutines();
				atEndOfFrame = false;
				DrainLoads();
				RunDestroys();
				behaviours.RemoveAll(m => m.destroyed);
				Input.EndFrame();
			}
			finally { inFrame = atEndOfFrame = false; }
		}

		static void Pass(string name)
		{
			int n = behaviours.Count;
			for (int i = 0; i < n && i < behaviours.Count; i++)
			{
				MonoBehaviour m = behaviours[i];
				if (!m.started || !m.enabledFlag || m.destroyed || !m.gameObject.live) continue;
				MethodInfo mi = Method(m.GetType(), name, 0);
				if (mi != null) Invoke(m, mi, null);
			}
		}

		/// <summary>OnGUI passes: layout, one per queued input event, then repaint (recorded by GUI).</summary>
		static void RunGUI()
		{
			// Unity sends a Layout event before every other event, while this stub runs one Layout
			// pass a frame, ahead of all the queued events and the repaint.
			var guis = behaviours.FindAll(m => Method(m.GetType(), "OnGUI", 0) != null);
			GuiPass(guis, new Event(EventType.Layout), true);
			foreach (Event e in Input.TakeEvents()) GuiPass(guis, e, false);
			GUI.ClearRecord();
			GuiPass(guis, new Event(EventType.Repaint), false);
		}

		static void GuiPass(List<MonoBehaviour> guis, Event e, bool layout)
		{
			Event.current = e;
			foreach (MonoBehaviour m in guis)
			{
				if (!m.started || !m.enabledFlag || m.destroyed || !m.gameObject.live || (layout && !m.useGUILayout)) continue;
				GUI.BeginPass();
				Invoke(m, Method(m.GetType(), "OnGUI", 0), null);
			}
		}

		// Life cycle -----------------------------------------------------------------------------

		/// <summary>Brings a script's Awake/OnEnable/OnDisable in line with its object and enabled flag.</summary>
		internal static void Sync(MonoBehaviour m)
		{
			if (Host.building)
			{
				if (!m.pendingFlag) { m.pendingFlag = true; pending.Add(m); }
				return;
			}
			if (m.destroyed) return;
			if (!m.awoken && m.gameObject.live)
			{
				m.awoken = true;
				Call(m, "Awake");
			}
			bool on = m.awoken && m.enabledFlag && !m.destroyed && m.gameObject.live;
			if (on && !m.enabledCalled) { m.enabledCalled = true; Call(m, "OnEnable"); }
			else if (!on && m.enabledCalled) { m.enabledCalled = false; Call(m, "OnDisable"); }
		}

		internal static void SyncAll(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour m) Sync(m);
		}

		internal static void FlushPending()
		{
			while (pending.Count > 0 && !Host.building)
			{
				MonoBehaviour[] list = pending.ToArray();
				pending.Clear();
				foreach (MonoBehaviour m in list) { m.pendingFlag = false; Sync(m); }
			}
		}

		/// <summary>go and everything below it, depth first.</summary>
		internal static List<GameObject> Tree(GameObject go)
		{
			var list = new List<GameObject>();
			var stack = new Stack<Transform>();
			stack.Push(go.transform);
			while (stack.Count > 0)
			{
				Transform t = stack.Pop();
				list.Add(t.gameObject);
				for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
			}
			return list;
		}

		/// <summary>After go (or its whole tree) left the game: coroutines stop, scripts get OnDisable.</summary>
		internal static void StopTree(GameObject go, bool tree)
		{
			foreach (GameObject g in tree ? Tree(go) : new List<GameObject> { go })
			{
				foreach (Component c in g.components) if (c is MonoBehaviour m) StopRoutines(m, null);
				if (tree) SyncAll(g);
			}
		}

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed || o.dying) return;
			o.dying = true;
			if (o is GameObject go)
			{
				List<GameObject> all = Tree(go);
				foreach (GameObject g in all)
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour m && m.enabledCalled) { m.enabledCalled = false; Call(m, "OnDisable"); }
				foreach (GameObject g in all)
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour m && m.awoken && !m.destroyed && !m.dying) { m.dying = true; Call(m, "OnDestroy"); }
				foreach (GameObject g in all)
				{
					g.destroyed = true;
					foreach (Component c in g.components) c.destroyed = true;
					objects.Remove(g);
				}
				if (go.transform.parent != null && !go.transform.parent.destroyed) go.transform.Attach(null);
			}
			else if (o is Component c)
			{
				// This stub ignores an attempt to destroy a Transform without a word, while Unity
				// also refuses it but logs an error.
				if (c is Transform) return;
				if (c is MonoBehaviour m)
				{
					if (m.enabledCalled) { m.enabledCalled = false; Call(m, "OnDisable"); }
					if (m.awoken) Call(m, "OnDestroy");
				}
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
			else o.destroyed = true;
		}

		static void RunDestroys()
		{
			var now = new List<Object>();
			for (int i = 0; i < destroyQueue.Count; i++)
				if (destroyQueue[i].Value <= Time.time) { now.Add(destroyQueue[i].Key); destroyQueue.RemoveAt(i--); }
			foreach (Object o in now) DestroyNow(o);
		}

		// Calling scripts ------------------------------------------------------------------------

		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

		/// <summary>The script's methods of that name (any access, with at most one parameter), most derived first.</summary>
		internal static MethodInfo[] Methods(Type type, string name)
		{
			if (methodCache.TryGetValue((type, name), out MethodInfo[] found)) return found;
			var list = new List<MethodInfo>();
			for (Type t = type; t != null && t.Assembly != typeof(Loop).Assembly; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition || m.IsAbstract) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length > 1 || list.Exists(x => SameParams(x.GetParameters(), ps))) continue;
					list.Add(m);
				}
			return methodCache[(type, name)] = list.ToArray();
		}
		static bool SameParams(ParameterInfo[] a, ParameterInfo[] b)
		{
			return a.Length == b.Length && (a.Length == 0 || a[0].ParameterType == b[0].ParameterType);
		}

		internal static MethodInfo Method(Type type, string name, int parameters)
		{
			foreach (MethodInfo m in Methods(type, name)) if (m.GetParameters().Length == parameters) return m;
			return null;
		}

		/// <summary>Calls a life-cycle method (no arguments) if the target has it.</summary>
		internal static void Call(object target, string name)
		{
			MethodInfo m = Method(target.GetType(), name, 0);
			if (m != null) Invoke(target, m, null);
		}

		/// <summary>Calls a script method; exceptions are logged (as Unity does); an IEnumerator result runs as a coroutine.</summary>
		static void Invoke(object target, MethodInfo m, object[] args)
		{
			try
			{
				object r = m.Invoke(target, args);
				if (r is IEnumerator e && target is MonoBehaviour mb) StartRoutine(mb, e, m.Name);
			}
			catch (TargetInvocationException e) { LogException(e.InnerException); }
			catch (Exception e) { LogException(e); }
		}

		internal static object[] Args(MethodInfo m, object value)
		{
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 0) return null;
			Type pt = ps[0].ParameterType;
			if (value != null && !pt.IsInstanceOfType(value))
			{
				try { value = System.Convert.ChangeType(value, pt); } catch (Exception) { value = null; }
			}
			if (value == null && pt.IsValueType) value = Activator.CreateInstance(pt);
			return new[] { value };
		}

		internal static void LogException(Exception e)
		{
			var where = new System.Text.StringBuilder();
			int n = 0;
			// At most four stack lines are kept, and the trace stops at the first reflection
			// frame, while Unity logs the whole trace.
			foreach (string line in (e.StackTrace ?? "").Split('\n'))
			{
				if (line.Contains("InvokeStub_") || line.Contains("System.Reflection.") || n++ == 4) break;
				where.Append('\n').Append(line.TrimEnd());
			}
			Host.log?.Invoke("[exception] " + e.GetType().Name + ": " + e.Message + where);
		}

		/// <summary>Delivers a message to the scripts of go (dir 0), of go and all below it (1), or of go and its parents (-1).</summary>
		internal static void Send(GameObject go, string name, object value, bool hasValue, SendMessageOptions options, int dir)
		{
			var targets = new List<GameObject>();
			if (dir > 0) targets = Tree(go);
			else for (Transform t = go.transform; t != null; t = dir < 0 ? t.parent : null) targets.Add(t.gameObject);
			bool received = false;
			foreach (GameObject g in targets)
			{
				if (!g.live) continue;
				foreach (Component c in g.components.ToArray())
				{
					if (!(c is MonoBehaviour m) || m.destroyed) continue;
					MethodInfo[] ms = Methods(m.GetType(), name);
					if (ms.Length == 0) continue;
					MethodInfo pick = null;
					if (hasValue)
						foreach (MethodInfo x in ms)
						{
							ParameterInfo[] ps = x.GetParameters();
							if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) { pick = x; break; }
						}
					if (pick == null) pick = Array.Find(ms, x => x.GetParameters().Length == 0) ?? ms[0];
					received = true;
					Invoke(m, pick, Args(pick, value));
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		// Coroutines -----------------------------------------------------------------------------

		/// <summary>Runs the routine to its first yield now; it goes on in the frames after.</summary>
		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			var c = new Coroutine { owner = owner, routine = routine, name = name };
			routines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			c.frame = Time.frameCount;
			c.steppedAtEnd = atEndOfFrame;
			c.wait = null;
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { LogException(e); more = false; }
			if (c.done) return;
			if (!more) { Finish(c); return; }
			object y = c.routine.Current;
			if (y is IEnumerator nested) y = StartRoutine(c.owner, nested, c.name);
			if (y is WaitForSeconds w) c.until = Time.time + w.seconds;
			if (y is Coroutine child) { if (child.done) y = null; else child.waiter = c; }
			c.wait = y;
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			Coroutine w = c.waiter;
			c.waiter = null;
			if (w != null && !w.done && w.wait == c && Alive(w)) Step(w);
		}

		static bool Alive(Coroutine c) { return !c.owner.destroyed && c.owner.gameObject.live; }

		static void RunRoutines()
		{
			int n = routines.Count;
			for (int i = 0; i < n; i++)
			{
				Coroutine c = routines[i];
				if (c.done) continue;
				if (!Alive(c)) { c.done = true; continue; }
				object w = c.wait;
				bool later = c.frame < Time.frameCount;
				bool ready;
				if (w is WaitForEndOfFrame) ready = atEndOfFrame && (later || !c.steppedAtEnd);
				else if (atEndOfFrame) ready = false;
				else if (w is Coroutine child) ready = child.done;
				else if (w is WaitForSeconds) ready = later && Time.time >= c.until;
				else if (w is WWW www) ready = later && www.WaitDone();
				else ready = later;
				if (ready) Step(c);
			}
			routines.RemoveAll(c => c.done);
		}

		internal static void StopRoutines(MonoBehaviour owner, string name)
		{
			foreach (Coroutine c in routines)
				if (c.owner == (object)owner && (name == null || c.name == name)) c.done = true;
		}

		// Invoke ---------------------------------------------------------------------------------

		internal static void AddInvoke(MonoBehaviour owner, string name, float time, float rate)
		{
			invokes.Add(new Invocation { owner = owner, name = name, due = Time.time + time, rate = rate });
		}

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.over) continue;
				if (i.owner.destroyed) { i.over = true; continue; }
				if (Time.time < i.due || !i.owner.gameObject.live) continue;
				if (i.rate > 0f) i.due += i.rate; else i.over = true;
				Call(i.owner, i.name);
			}
			invokes.RemoveAll(i => i.over);
		}

		// Scenes ---------------------------------------------------------------------------------

		/// <summary>Loads now when called between frames, else at the end of the frame (before the destroys).</summary>
		internal static void LoadLevel(int index, bool additive)
		{
			if (inFrame || loading > 0) loadQueue.Add(new KeyValuePair<int, bool>(index, additive));
			else DoLoad(index, additive);
		}

		static void DrainLoads()
		{
			while (loadQueue.Count > 0)
			{
				KeyValuePair<int, bool> l = loadQueue[0];
				loadQueue.RemoveAt(0);
				DoLoad(l.Key, l.Value);
			}
		}

		static void DoLoad(int index, bool additive)
		{
			loading++;
			try
			{
				// An index outside the registered scenes throws here, while Unity logs an error
				// that the level is not in the build settings.
				string name = scenes[index].Key;
				if (!additive)
				{
					foreach (GameObject go in objects.ToArray())
						if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
					Application.loadedLevel = index;
					Application.loadedLevelName = name;
				}
				Host.log?.Invoke("[scene] " + name);
				bool was = Host.building;
				Host.building = true;
				try { scenes[index].Value?.Invoke(); }
				catch (Exception e) { LogException(e); }
				finally { Host.building = was; }
				FlushPending();
				if (!additive)
					foreach (GameObject go in objects.ToArray())
						if (!go.destroyed) Send(go, "OnLevelWasLoaded", index, true, SendMessageOptions.DontRequireReceiver, 0);
			}
			finally { loading--; }
			if (loading == 0 && !inFrame) DrainLoads();
		}

		internal static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null)
					try { DestroyNow(go); } catch (Exception e) { LogException(e); }
			objects.Clear();
			behaviours.Clear();
			pending.Clear();
			routines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			loadQueue.Clear();
			scenes.Clear();
			Host.building = inFrame = atEndOfFrame = false;
			loading = 0;
			Application.loadedLevel = -1;
			Application.loadedLevelName = "";
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			PlayerPrefs.Clear();
			GUI.ClearRecord();
			Event.current = null;
			Random.seed = 0;
		}
	}
}
