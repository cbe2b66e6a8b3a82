// Stand-in for the Unity engine: Object (names, null semantics, Destroy, Instantiate, finding objects).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		int id = ++nextId;
		string _name = "";
		internal bool destroyed, dying;
		public HideFlags hideFlags;

		public string name { get { return GetName(); } set { SetName(value); } }
		internal virtual string GetName() { return _name; }
		internal virtual void SetName(string value) { _name = value ?? ""; }

		public override int GetHashCode() { return id; }
		public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		// Destroying ---------------------------------------------------------------------------

		/// <summary>Destroys at the end of the frame, or t seconds (game time) later.</summary>
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		internal static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Loop.destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, t)));
		}
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Loop.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component c ? c.gameObject : null);
			// Marks the root of the object's hierarchy, unlike Unity, where DontDestroyOnLoad only
			// takes effect on root GameObjects or components on them.
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		// Finding ------------------------------------------------------------------------------

		/// <summary>Every component (or GameObject) of the given type on live GameObjects, enabled or not.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in Loop.objects.ToArray())
			{
				if (!go.live) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c)) found.Add(c);
			}
			Object[] arr = typeof(Object).IsAssignableFrom(type) ? (Object[])Array.CreateInstance(type, found.Count) : new Object[found.Count];
			found.CopyTo(arr);
			return arr;
		}
		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		// Instantiate --------------------------------------------------------------------------

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, position, rotation); }

		static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (IsNull(original)) throw new ArgumentException("The thing you want to instantiate is null.");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				Object copy = (Object)NewInstance(original.GetType());
				map[original] = copy;
				CopyFields(original, copy, map, IsEngineType(original.GetType()));
				copy.id = ++nextId;
				copy.destroyed = false;
				copy._name = original.name + "(Clone)";
				return copy;
			}
			bool wasBuilding = Host.building;
			Host.building = true;
			GameObject root;
			try
			{
				root = CloneTree(src, null, map);
				root.name = src.name + "(Clone)";
				root.activeFlag = src.prefabRoot || src.activeFlag;
				root.transform.SetLocal(position ?? src.transform.position, rotation ?? src.transform.rotation, src.transform.localScale);
				foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
					if (pair.Key is Component c && !(c is Transform))
						CopyFields(c, pair.Value, map, IsEngineType(c.GetType()));
			}
			finally { Host.building = wasBuilding; }
			if (!wasBuilding) Loop.FlushPending();
			return original is Component ? (Object)map[original] : root;
		}

		static GameObject CloneTree(GameObject g, Transform parent, Dictionary<object, object> map)
		{
			var c = new GameObject(g.name);
			c.tag = g.tag;
			c.layer = g.layer;
			c.activeFlag = g.activeFlag;
			map[g] = c;
			map[g.transform] = c.transform;
			c.transform.Attach(parent);
			c.transform.SetLocal(g.transform.localPosition, g.transform.localRotation, g.transform.localScale);
			foreach (Component comp in g.components.ToArray())
			{
				if (comp is Transform) continue;
				Component cc = c.AddComponentRaw(comp.GetType());
				if (comp is Behaviour b) ((Behaviour)cc).enabledFlag = b.enabledFlag;
				if (comp is MonoBehaviour m) ((MonoBehaviour)cc).useGUILayout = m.useGUILayout;
				map[comp] = cc;
			}
			foreach (Transform child in g.transform.children.ToArray())
				CloneTree(child.gameObject, c.transform, map);
			return c;
		}

		/// <summary>A new instance by the parameterless constructor (field initializers run), else a blank one.</summary>
		static object NewInstance(Type t)
		{
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
		}

		static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

		/// <summary>
		/// Copies the serialized fields: for game types the public and [SerializeField] ones, for engine
		/// types every instance field not marked [NonSerialized]. Fields of the base classes Object,
		/// Component, Behaviour and MonoBehaviour are the engine's own bookkeeping and are not copied.
		/// </summary>
		static void CopyFields(object from, object to, Dictionary<object, object> map, bool engine)
		{
			for (Type t = from.GetType(); t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
				&& t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (!engine && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)))) continue;
					object v = Convert(f.GetValue(from), map, engine);
					if (v != Skip) f.SetValue(to, v);
				}
			}
		}

		static readonly object Skip = new object();

		static object Convert(object v, Dictionary<object, object> map, bool engine)
		{
			// A null field stays null in the copy, unlike Unity, whose serializer fills a field of
			// a [Serializable] class with a fresh default instance.
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
			Type t = v.GetType();
			// Every struct is copied whole, even one without [Serializable] that Unity would not
			// serialize, and any Object references inside it are not remapped to the clone.
			if (t.IsPrimitive || t.IsEnum || t.IsValueType || v is string) return v;
			// Values already copied are reused, so shared references and cycles survive the clone,
			// unlike Unity, whose serializer gives each field of a [Serializable] class its own
			// separate copy.
			if (map.TryGetValue(v, out object done)) return done;
			if (v is Array a)
			{
				if (a.Rank != 1) return engine ? a.Clone() : Skip;
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = na;
				for (int i = 0; i < a.Length; i++) { object e = Convert(a.GetValue(i), map, engine); if (e != Skip) na.SetValue(e, i); }
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				map[v] = nl;
				foreach (object e in (IList)v) { object ce = Convert(e, map, engine); nl.Add(ce == Skip ? null : ce); }
				return nl;
			}
			if (engine && v is IDictionary dict && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
			{
				var nd = (IDictionary)Activator.CreateInstance(t);
				map[v] = nd;
				foreach (DictionaryEntry e in dict)
				{
					object k = Convert(e.Key, map, engine), val = Convert(e.Value, map, engine);
					nd[k == Skip ? e.Key : k] = val == Skip ? e.Value : val;
				}
				return nd;
			}
			if (v is Delegate || v is MemberInfo) return engine ? v : Skip;
			if ((t.Namespace != null && t.Namespace.StartsWith("System")) || t.IsAbstract) return Skip;
			if (!(engine && IsEngineType(t)) && !t.IsDefined(typeof(SerializableAttribute), false)) return Skip;
			object n = NewInstance(t);
			map[v] = n;
			CopyFields(v, n, map, engine && IsEngineType(t));
			return n;
		}
	}
}
