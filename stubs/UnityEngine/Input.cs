// Stand-in for the Unity engine: Input (set by the host through Host.SetKey and the like) and KeyCode.
// The Down and Up forms are true for the one frame after the change.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		static readonly HashSet<string> buttons = new HashSet<string>(), buttonsDown = new HashSet<string>(), buttonsUp = new HashSet<string>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly List<Event> events = new List<Event>();
		internal static Vector3 mouse;

		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

		/// <summary>
		/// An unknown button name gives false in this stub, while Unity throws for a button that is
		/// not set up in the Input Manager.
		/// </summary>
		public static bool GetButton(string buttonName) { return buttons.Contains(buttonName); }
		public static bool GetButtonDown(string buttonName) { return buttonsDown.Contains(buttonName); }
		public static bool GetButtonUp(string buttonName) { return buttonsUp.Contains(buttonName); }

		/// <summary>
		/// This stub does no smoothing: GetAxis returns the set value at once, as GetAxisRaw does,
		/// whereas Unity's GetAxis eases toward the input over several frames.
		/// </summary>
		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
		public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }

		public static bool GetMouseButton(int button) { return keys.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return keysDown.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return keysUp.Contains(KeyCode.Mouse0 + button); }

		/// <summary>Screen pixels, origin bottom left.</summary>
		public static Vector3 mousePosition { get { return mouse; } }
		public static bool anyKeyDown { get { return keysDown.Count > 0; } }

		internal static void SetKey(KeyCode key, bool down)
		{
			if (down == keys.Contains(key)) return;
			if (down) { keys.Add(key); keysDown.Add(key); }
			else { keys.Remove(key); keysUp.Add(key); }
			if (key >= KeyCode.Mouse0 && key <= KeyCode.Mouse6)
				events.Add(new Event(down ? EventType.MouseDown : EventType.MouseUp));
			else
				events.Add(new Event(down ? EventType.KeyDown : EventType.KeyUp));
		}
		internal static void SetMouseButton(int button, bool down) { SetKey(KeyCode.Mouse0 + button, down); }
		internal static void SetButton(string name, bool down)
		{
			if (down == buttons.Contains(name)) return;
			if (down) { buttons.Add(name); buttonsDown.Add(name); }
			else { buttons.Remove(name); buttonsUp.Add(name); }
		}

		/// <summary>The GUI events queued since the last frame, for its OnGUI passes.</summary>
		internal static List<Event> TakeEvents()
		{
			var list = new List<Event>(events);
			events.Clear();
			return list;
		}

		internal static void EndFrame()
		{
			keysDown.Clear(); keysUp.Clear();
			buttonsDown.Clear(); buttonsUp.Clear();
		}
		internal static void Reset()
		{
			keys.Clear(); buttons.Clear(); axes.Clear(); events.Clear();
			EndFrame();
			mouse = Vector3.zero;
		}
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
		Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
		LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
		Numlock = 300, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
	}
}
