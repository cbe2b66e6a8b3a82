using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Hands out one Translator per subject. A subject is the name of a text resource that ships with
/// the game (Resources/localization.txt is the subject "localization", the default).
/// </summary>
public static class Localization {
	private const string defaultSubject = "localization";

	private static Dictionary<string, Translator> translators = new Dictionary<string, Translator>();

	public static Translator GetTranslator() {
		return GetTranslator(defaultSubject);
	}

	/// <summary>
	/// The texts are read the first time a subject is asked for; later calls share that translator.
	/// </summary>
	public static Translator GetTranslator(string subject) {
		Translator translator;
		if (!translators.TryGetValue(subject, out translator)) {
			TextAsset asset = Resources.Load(subject) as TextAsset;
			if (asset == null) {
				Debug.LogError("Localization: no text resource named '" + subject + "'");
			}
			translator = new Translator(subject, asset == null ? string.Empty : asset.text);
			translators.Add(subject, translator);
		}
		return translator;
	}

	/// <summary>
	/// The texts ship inside the game, so the default translator is ready once it has been read;
	/// the null returned makes a yield wait a single frame.
	/// </summary>
	public static Coroutine WaitForTranslator() {
		GetTranslator();
		return null;
	}
}
