// Stand-in for the Unity engine: GameObject (components, activity, tags, finding, messages).
// Activity follows Unity 3: `active` is the object's own flag and does not pass to its children;
// SetActiveRecursively sets a whole hierarchy. A prefab (Host.MakePrefab) and all below it never run.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[ThreadStatic] internal static GameObject constructing;
		internal readonly List<Component> components = new List<Component>();
		internal bool activeFlag = true, prefabRoot, keepOnLoad;

		public Transform transform { get; private set; }
		/// <summary>
		/// This stub accepts any string as a tag, while Unity rejects a tag that is not defined in
		/// the project.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// This stub keeps any int, whereas Unity allows only layers 0 to 31.
		/// </summary>
		public int layer { get; set; }
		public GameObject gameObject { get { return this; } }

		public GameObject(string name)
		{
			this.name = name;
			Loop.objects.Add(this);
			transform = (Transform)AddComponentRaw(typeof(Transform));
		}

		/// <summary>Active, not destroyed and not part of a prefab: the object runs.</summary>
		internal bool live
		{
			get
			{
				if (!activeFlag || destroyed) return false;
				for (Transform t = transform; t != null; t = t.parent)
					if (t.gameObject.prefabRoot) return false;
				return true;
			}
		}

		public bool active { get { return activeFlag; } set { SetActive(value); } }
		public bool activeInHierarchy { get { return live; } }
		private void SetActive(bool value)
		{
			if (activeFlag == value) return;
			activeFlag = value;
			if (!value) Loop.StopTree(this, false);
			Loop.SyncAll(this);
		}
		public void SetActiveRecursively(bool state)
		{
			foreach (GameObject g in Loop.Tree(this)) g.SetActive(state);
		}

		// Components ---------------------------------------------------------------------------

		public Component AddComponent(Type componentType)
		{
			// This stub adds only the first type of each RequireComponent, while Unity also adds
			// the second and third types it can name.
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (r.m_Type0 != null && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			return AddComponentRaw(componentType);
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		internal Component AddComponentRaw(Type type)
		{
			GameObject was = constructing;
			constructing = this;
			Component c;
			try { c = (Component)Activator.CreateInstance(type, true); }
			finally { constructing = was; }
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour m)
			{
				Loop.behaviours.Add(m);
				Loop.Sync(m);
			}
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T t) return t;
			return default(T);
		}
		/// <summary>By class name (the class itself or one it derives from).</summary>
		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
					if (t.Name == type) return c;
			return null;
		}

		public Component[] GetComponents(Type type) { return Typed(Collect(type, false, false), type); }
		public T[] GetComponents<T>() { return Typed<T>(Collect(typeof(T), false, false)); }
		public Component GetComponentInChildren(Type type) { List<Component> l = Collect(type, true, false); return l.Count > 0 ? l[0] : null; }
		public T GetComponentInChildren<T>() { List<Component> l = Collect(typeof(T), true, false); return l.Count > 0 ? (T)(object)l[0] : default(T); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		internal T[] GetComponentsInChildren<T>(bool includeInactive) { return Typed<T>(Collect(typeof(T), true, includeInactive)); }

		/// <summary>Components of the type on this object (and, with children, on the active objects below it, depth first).</summary>
		List<Component> Collect(Type type, bool children, bool includeInactive)
		{
			var found = new List<Component>();
			foreach (GameObject g in children ? Loop.Tree(this) : new List<GameObject> { this })
			{
				if (children && !includeInactive && !g.activeFlag) continue;
				foreach (Component c in g.components) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			return found;
		}
		/// <summary>An array whose runtime type is the type asked for, so that casts like (Foo[]) work.</summary>
		static Component[] Typed(List<Component> list, Type type)
		{
			var arr = (Component[])Array.CreateInstance(typeof(Component).IsAssignableFrom(type) ? type : typeof(Component), list.Count);
			list.CopyTo(arr);
			return arr;
		}
		static T[] Typed<T>(List<Component> list)
		{
			var arr = new T[list.Count];
			for (int i = 0; i < arr.Length; i++) arr[i] = (T)(object)list[i];
			return arr;
		}

		// Shortcuts to the usual components.
		internal Renderer renderer { get { return GetComponent<Renderer>(); } }
		internal Collider collider { get { return GetComponent<Collider>(); } }
		internal Camera camera { get { return GetComponent<Camera>(); } }
		internal Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		// Finding ------------------------------------------------------------------------------

		/// <summary>An active object by name, or by path from a root ("Root/Child").</summary>
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string path = name.TrimStart('/');
				int cut = path.IndexOf('/');
				string first = cut < 0 ? path : path.Substring(0, cut);
				foreach (GameObject g in Loop.objects)
				{
					if (g.transform.parent != null || g.name != first || !g.live) continue;
					Transform t = cut < 0 ? g.transform : g.transform.Find(path.Substring(cut + 1));
					if (t != null && t.gameObject.live) return t.gameObject;
				}
				return null;
			}
			foreach (GameObject g in Loop.objects) if (g.name == name && g.live) return g;
			return null;
		}
		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindWithTag(string tag)
		{
			foreach (GameObject g in Loop.objects) if (g.tag == tag && g.live) return g;
			return null;
		}
		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
		/// <summary>
		/// An undefined tag likewise gives an empty array here instead of the exception Unity
		/// throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Loop.objects.FindAll(g => g.tag == tag && g.live).ToArray();
		}

		// Messages -----------------------------------------------------------------------------

		public void SendMessage(string methodName, object value) { Loop.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver, 0); }
		public void SendMessage(string methodName, SendMessageOptions options) { Loop.Send(this, methodName, null, false, options, 0); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Loop.Send(this, methodName, value, true, options, 0); }
		public void BroadcastMessage(string methodName) { Loop.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver, 1); }
		public void BroadcastMessage(string methodName, object parameter) { Loop.Send(this, methodName, parameter, true, SendMessageOptions.RequireReceiver, 1); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { Loop.Send(this, methodName, null, false, options, 1); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { Loop.Send(this, methodName, parameter, true, options, 1); }
		internal void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { Loop.Send(this, methodName, value, true, options, -1); }
	}
}
