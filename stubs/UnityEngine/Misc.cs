// Stand-in for the Unity engine: yield instructions, Coroutine, ScriptableObject, small enums and attributes.
using System;
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	/// <summary>A running coroutine; yielding it waits until it ends.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string name;
		internal bool done, steppedAtEnd;
		internal object wait;
		internal float until;
		internal int frame;
		internal Coroutine waiter;
		internal Coroutine() { }
	}

	/// <summary>Waits the seconds in scaled game time.</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	internal sealed class WaitForEndOfFrame : YieldInstruction { }

	public class ScriptableObject : Object
	{
		private static ScriptableObject CreateInstance(Type type)
		{
			var o = (ScriptableObject)Activator.CreateInstance(type, true);
			Loop.Call(o, "Awake");
			Loop.Call(o, "OnEnable");
			return o;
		}
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}

	public enum HideFlags { None = 0, HideAndDontSave = 13 }
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}
	/// <summary>AddComponent adds the required components first when they are missing.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
