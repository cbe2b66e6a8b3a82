// Stand-in for the Unity engine: Application (scenes, the page), Screen, SystemInfo, Debug, PlayerPrefs,
// Resources and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, OSXWebPlayer = 3, OSXDashboardPlayer = 4,
		WindowsWebPlayer = 5,
	}

	public static class Application
	{
		/// <summary>
		/// The platform is fixed to WindowsWebPlayer in this stub, and isPlaying is always true,
		/// unlike Unity, which reports the real platform and gives false in the editor outside play
		/// mode.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.WindowsWebPlayer; } }
		public static bool isPlaying { get { return true; } }
		public static string unityVersion { get { return "3.5.7f6"; } }

		public static int loadedLevel { get; internal set; } = -1;
		public static string loadedLevelName { get; internal set; } = "";
		private static int levelCount { get { return Loop.scenes.Count; } }

		public static void LoadLevel(string name) { Load(IndexOf(name), name, false); }
		public static void LoadLevel(int index) { Load(index, "#" + index, false); }
		public static void LoadLevelAdditive(string name) { Load(IndexOf(name), name, true); }
		public static bool CanStreamedLevelBeLoaded(string levelName) { return IndexOf(levelName) >= 0; }
		public static bool CanStreamedLevelBeLoaded(int levelIndex) { return levelIndex >= 0 && levelIndex < levelCount; }
		public static float GetStreamProgressForLevel(string levelName) { return CanStreamedLevelBeLoaded(levelName) ? 1f : 0f; }

		static int IndexOf(string name) { return Loop.scenes.FindIndex(s => s.Key == name); }
		static void Load(int index, string name, bool additive)
		{
			if (index < 0 || index >= levelCount)
				Debug.LogError("Level '" + name + "' (" + index + ") couldn't be loaded because it has not been added to the build settings.");
			else Loop.LoadLevel(index, additive);
		}

		/// <summary>Calls a function of the page that hosts the player (handed to Host.externalCall).</summary>
		public static void ExternalCall(string functionName, params object[] args) { Host.externalCall?.Invoke(functionName, args ?? new object[0]); }
		public static void ExternalEval(string script) { Host.externalEval?.Invoke(script); }
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public static class Screen
	{
		public static int width { get; private set; } = 950;
		public static int height { get; private set; } = 500;
		public static bool fullScreen { get; private set; }
		public static bool lockCursor { get; set; }

		/// <summary>The display's modes, smallest first; the last is the desktop's.</summary>
		public static Resolution[] resolutions
		{
			get
			{
				// This is a fixed list of six modes, whatever the display; Unity reports the modes
				// the monitor supports.
				int[] wh = { 640, 480, 800, 600, 1024, 768, 1280, 720, 1280, 1024, 1920, 1080 };
				var list = new Resolution[wh.Length / 2];
				for (int i = 0; i < list.Length; i++) list[i] = new Resolution { width = wh[2 * i], height = wh[2 * i + 1] };
				return list;
			}
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
		internal static void Reset() { width = 950; height = 500; fullScreen = lockCursor = false; }
	}

	public static class SystemInfo
	{
		/// <summary>
		/// This is always true here, unlike Unity, which asks the graphics card.
		/// </summary>
		public static bool supportsImageEffects { get { return true; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Host.log?.Invoke(Text(message)); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Host.log?.Invoke("[warning] " + Text(message)); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Host.log?.Invoke("[error] " + Text(message)); }
		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		/// <summary>
		/// This draws nothing here; in Unity the line shows in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	/// <summary>Kept in memory and written to Host.prefsFile (when set) on every change.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;

		static Dictionary<string, object> All
		{
			get
			{
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, object>();
				if (Host.prefsFile != null && File.Exists(Host.prefsFile))
					foreach (string line in File.ReadAllLines(Host.prefsFile))
					{
						string[] p = line.Split('\t');
						if (p.Length != 3) continue;
						string key = Unescape(p[1]), v = Unescape(p[2]);
						if (p[0] == "s") prefs[key] = v;
					}
				return prefs;
			}
		}

		public static string GetString(string key) { return GetString(key, ""); }
		private static string GetString(string key, string defaultValue) { return All.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		/// <summary>
		/// Each SetString writes the file at once in this stub, while Unity keeps changes in memory
		/// until Save or quit.
		/// </summary>
		public static void SetString(string key, string value) { All[key] = value ?? ""; Save(); }
		public static bool HasKey(string key) { return All.ContainsKey(key); }

		public static void Save()
		{
			if (Host.prefsFile == null || prefs == null) return;
			var sb = new StringBuilder();
			foreach (KeyValuePair<string, object> p in prefs)
				sb.Append("s\t").Append(Escape(p.Key)).Append('\t').Append(Escape((string)p.Value)).Append('\n');
			File.WriteAllText(Host.prefsFile, sb.ToString());
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}

		/// <summary>Forgets the values in memory (the file stays); they are read again on the next use.</summary>
		internal static void Clear() { prefs = null; }
	}

	public class TextAsset : Object
	{
		byte[] data;
		internal TextAsset(string name, byte[] bytes) { this.name = name; data = bytes; }

		public string text
		{
			get
			{
				string s = Encoding.UTF8.GetString(data);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}
	}

	public static class Resources
	{
		static readonly Dictionary<string, TextAsset> embedded = new Dictionary<string, TextAsset>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		/// <summary>
		/// An embedded resource of a loaded assembly whose logical name is the path plus an extension
		/// (as a TextAsset).
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			// Only TextAssets from embedded assembly resources load here, unlike Unity, which
			// finds any asset type under Resources folders.
			if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
			if (embedded.TryGetValue(path, out TextAsset t)) return t;
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (asm.IsDynamic) continue;
				foreach (string res in asm.GetManifestResourceNames())
				{
					string logical = res.Replace('\\', '/');
					int dot = logical.LastIndexOf('.');
					if (dot <= 0 || !string.Equals(logical.Substring(0, dot), path, StringComparison.OrdinalIgnoreCase)) continue;
					using (Stream s = asm.GetManifestResourceStream(res))
					{
						var ms = new MemoryStream();
						s.CopyTo(ms);
						int slash = path.LastIndexOf('/');
						return embedded[path] = new TextAsset(path.Substring(slash + 1), ms.ToArray());
					}
				}
			}
			return null;
		}
	}
}
