// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (coroutines, Invoke).
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		protected Component() { gameObject = GameObject.constructing; }

		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		internal override string GetName() { return gameObject != null ? gameObject.name : base.GetName(); }
		internal override void SetName(string value) { if (gameObject != null) gameObject.name = value; else base.SetName(value); }
		/// <summary>
		/// In this stub tag can only be read, while in Unity Component.tag can also be set.
		/// </summary>
		public string tag { get { return gameObject.tag; } }

		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return gameObject.GetComponent(type); }
		public Component[] GetComponents(Type type) { return gameObject.GetComponents(type); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(false); }

		public Renderer renderer { get { return gameObject.renderer; } }
		public Collider collider { get { return gameObject.collider; } }
		public Camera camera { get { return gameObject.camera; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }

		public void SendMessage(string methodName, SendMessageOptions options) { gameObject.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObject.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName) { gameObject.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { gameObject.BroadcastMessage(methodName, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { gameObject.BroadcastMessage(methodName, parameter, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { gameObject.SendMessageUpwards(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		internal bool enabledFlag = true;

		/// <summary>Gates Update, LateUpdate and OnGUI (not coroutines); toggling sends OnEnable/OnDisable.</summary>
		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value) return;
				enabledFlag = value;
				if (this is MonoBehaviour m) Loop.Sync(m);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, enabledCalled, started, pendingFlag;
		internal bool useGUILayout = true;

		public Coroutine StartCoroutine(IEnumerator routine) { return Loop.StartRoutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartByName(methodName, null, false); }
		public Coroutine StartCoroutine(string methodName, object value) { return StartByName(methodName, value, true); }

		Coroutine StartByName(string methodName, object value, bool hasValue)
		{
			MethodInfo pick = null;
			foreach (MethodInfo m in Loop.Methods(GetType(), methodName))
				if (typeof(IEnumerator).IsAssignableFrom(m.ReturnType) && (pick == null || (m.GetParameters().Length == 1) == hasValue)) pick = m;
			if (pick == null)
			{
				// As Unity: a method by that name that is no coroutine is just called.
				foreach (MethodInfo m in Loop.Methods(GetType(), methodName))
					if (m.GetParameters().Length == (hasValue ? 1 : 0))
					{
						try { m.Invoke(this, Loop.Args(m, value)); }
						catch (TargetInvocationException e) { Loop.LogException(e.InnerException); }
						return null;
					}
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine;
			try { routine = (IEnumerator)pick.Invoke(this, Loop.Args(pick, value)); }
			catch (TargetInvocationException e) { Loop.LogException(e.InnerException); return null; }
			return Loop.StartRoutine(this, routine, methodName);
		}

		/// <summary>Stops the coroutines of this behaviour that were started by that name.</summary>
		public void StopCoroutine(string methodName) { Loop.StopRoutines(this, methodName); }
		public void StopAllCoroutines() { Loop.StopRoutines(this, null); }

		/// <summary>
		/// InvokeRepeating is the only Invoke member in this stub, while Unity's MonoBehaviour also
		/// has Invoke, CancelInvoke and IsInvoking.
		/// </summary>
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Loop.AddInvoke(this, methodName, time, repeatRate); }
	}
}
