using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// The start: plays the host's part. Registers the scenes, loads _Init and runs frames, reading
/// typed commands from standard input, one a line, until the input ends.
/// </summary>
public static class Program
{
	static readonly CultureInfo inv = CultureInfo.InvariantCulture;

	public static void Main(string[] args)
	{
		Scenes.Start(System.IO.Path.Combine(AppContext.BaseDirectory, "player.prefs"));
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string output = Run(line);
			if (output.Length > 0)
				Console.Write(output);
		}
	}

	/// <summary>Runs one typed command and returns what it prints (besides the log lines).</summary>
	public static string Run(string line)
	{
		string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#"))
			return "";
		switch (w[0])
		{
			case "frames": Host.Step(int.Parse(w[1], inv)); break;
			case "wait": Host.Wait(float.Parse(w[1], inv)); break;
			case "key": Host.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true), w[2] == "down"); Host.Step(); break;
			case "button": Host.SetButton(w[1], w[2] == "down"); Host.Step(); break;
			case "axis": Host.SetAxis(string.Join(" ", w.Skip(1).Take(w.Length - 2)), float.Parse(w[w.Length - 1], inv)); Host.Step(); break;
			case "mouse": Host.SetMouse(float.Parse(w[1], inv), float.Parse(w[2], inv)); Host.Step(); break;
			case "click":
				Host.SetMouse(float.Parse(w[1], inv), float.Parse(w[2], inv));
				Host.SetMouseButton(0, true);
				Host.Step();
				Host.SetMouseButton(0, false);
				Host.Step();
				break;
			case "gui": return Gui();
			case "look": return Look(string.Join(" ", w.Skip(1)));
			default: return "unknown command: " + w[0] + "\n";
		}
		return "";
	}

	/// <summary>What OnGUI drew in the last frame: rect, text or texture, colour.</summary>
	public static string Gui()
	{
		StringBuilder sb = new StringBuilder();
		foreach (GUIDraw d in GUI.record)
		{
			sb.AppendFormat(inv, "{0} ({1:0},{2:0},{3:0},{4:0})", d.kind, d.rect.x, d.rect.y, d.rect.width, d.rect.height);
			if (!string.IsNullOrEmpty(d.text)) sb.Append(" \"").Append(d.text).Append('"');
			if (!string.IsNullOrEmpty(d.texture)) sb.Append(" [").Append(d.texture).Append(']');
			sb.AppendFormat(inv, " rgba({0:0.##},{1:0.##},{2:0.##},{3:0.##})\n", d.color.r, d.color.g, d.color.b, d.color.a);
		}
		return sb.ToString();
	}

	/// <summary>The named object: active, position, rotation (Euler angles), and its components with their public fields and properties.</summary>
	public static string Look(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go == null)
			return "no object " + name + "\n";
		StringBuilder sb = new StringBuilder();
		sb.AppendFormat(inv, "{0} active={1} position={2} rotation={3}\n", go.name, go.activeInHierarchy, go.transform.position, go.transform.eulerAngles);
		foreach (Component c in go.GetComponents(typeof(Component)))
		{
			sb.Append("  ").Append(c.GetType().Name).Append('\n');
			Type t = c.GetType();
			bool engine = t.Assembly == typeof(Component).Assembly;
			foreach (MemberInfo m in t.GetMembers(BindingFlags.Public | BindingFlags.Instance))
			{
				// Of the engine's components only the state a job changes is shown.
				if (engine && m.Name != "enabled" && m.Name != "clip" && m.Name != "isPlaying" && m.Name != "sharedMaterials")
					continue;
				object value;
				try
				{
					if (m is FieldInfo f) value = f.GetValue(c);
					else if (m is PropertyInfo p && p.CanRead && p.GetIndexParameters().Length == 0 && (engine || p.DeclaringType.Assembly == t.Assembly || m.Name == "enabled")) value = p.GetValue(c);
					else continue;
				}
				catch (Exception) { continue; }
				if (value is Material[] materials)
					value = string.Join(", ", materials.Select(x => x.name));
				sb.Append("    ").Append(m.Name).Append(" = ").Append(Convert.ToString(value, inv)).Append('\n');
			}
		}
		return sb.ToString();
	}
}
