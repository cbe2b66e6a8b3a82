using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Looks up texts by key. The source holds one "key=text" line per text; blank lines and lines
/// starting with # are skipped, and \n in a text stands for a line break.
/// </summary>
public class Translator {
	private Dictionary<string, string> texts = new Dictionary<string, string>();

	public Translator(string subject, string source) {
		string[] lines = source.Split('\n');
		for (int i = 0; i < lines.Length; i++) {
			string line = lines[i].Trim();
			if (line.Length == 0 || line[0] == '#') continue;
			int split = line.IndexOf('=');
			if (split <= 0) {
				Debug.LogWarning(string.Format("Translator '{0}': line {1} has no key=text: {2}", subject, i + 1, line));
				continue;
			}
			string key = line.Substring(0, split).Trim();
			string text = line.Substring(split + 1).Trim().Replace("\\n", "\n");
			texts[key] = text;
		}
	}

	/// <summary>
	/// An unknown key is given back as it is, so text that was translated already (or was never a
	/// key) passes through unchanged.
	/// </summary>
	public string Translate(string key) {
		string text;
		if (key != null && texts.TryGetValue(key, out text)) {
			return text;
		}
		return key;
	}

	/// <summary>
	/// Translates the key, then puts replacements[i] in place of each {i} in the text.
	/// </summary>
	public string TranslateReplace(string key, string[] replacements) {
		string text = Translate(key);
		if (text == null) return text;
		for (int i = 0; i < replacements.Length; i++) {
			text = text.Replace("{" + i + "}", replacements[i]);
		}
		return text;
	}
}
