/*
 * Converts between JSON text and Hashtable, ArrayList, double, string, bool and null values.
 * Decoding is recursive descent: every parse method shares one index and an ok flag, both passed
 * by ref. Each advances the index past what it read, and the parse methods clear ok when the text
 * breaks the grammar. Encoding walks the value recursively into one StringBuilder and picks a form
 * by testing types in a fixed order.
 */
using System.Collections;
using System.Globalization;
using System.Text;

/// <summary>
/// Reads and writes JSON text. Objects become Hashtables, arrays ArrayLists, numbers doubles,
/// and strings, true, false and null their own values.
/// </summary>
public static class JSON {

	/// <summary>
	/// The value the text holds, or null when the text is not valid JSON.
	/// </summary>
	public static object JsonDecode(string json)
	{
		if (json == null)
		{
			return null;
		}
		int i = 0;
		bool ok = true;
		object value = ParseValue(json, ref i, ref ok);
		SkipWhite(json, ref i);
		// Trailing whitespace is allowed, but anything else after the value leaves i short of the
		// length, so "1 2" gives null. A JSON null and an invalid text both give null, so the
		// caller cannot tell them apart.
		return ok && i == json.Length ? value : null;
	}

	/// <summary>
	/// The value as JSON text: dictionaries as objects, other collections as arrays, numbers,
	/// strings and bools as such, and anything else as its string.
	/// </summary>
	public static string JsonEncode(object value)
	{
		StringBuilder json = new StringBuilder();
		Write(value, json);
		return json.ToString();
	}

	#region Decoding

	static void SkipWhite(string s, ref int i)
	{
		while (i < s.Length && char.IsWhiteSpace(s[i]))
		{
			i++;
		}
	}

	static object ParseValue(string s, ref int i, ref bool ok)
	{
		SkipWhite(s, ref i);
		if (i >= s.Length)
		{
			ok = false;
			return null;
		}
		char c = s[i];
		if (c == '{') return ParseObject(s, ref i, ref ok);
		if (c == '[') return ParseArray(s, ref i, ref ok);
		if (c == '"') return ParseString(s, ref i, ref ok);
		if (c == '-' || char.IsDigit(c)) return ParseNumber(s, ref i, ref ok);
		if (Word(s, ref i, "true")) return true;
		if (Word(s, ref i, "false")) return false;
		if (Word(s, ref i, "null")) return null;
		ok = false;
		return null;
	}

	static bool Word(string s, ref int i, string word)
	{
		// When fewer characters than the word remain, as with "tru" at the end, the compare is
		// unequal, so no read goes past the text.
		if (string.CompareOrdinal(s, i, word, 0, word.Length) != 0)
		{
			return false;
		}
		i += word.Length;
		return true;
	}

	static Hashtable ParseObject(string s, ref int i, ref bool ok)
	{
		Hashtable table = new Hashtable();
		i++; // {
		SkipWhite(s, ref i);
		if (i < s.Length && s[i] == '}')
		{
			i++;
			return table;
		}
		// A nested failure clears ok, which ends this loop and falls through to the failure return
		// below.
		while (ok)
		{
			SkipWhite(s, ref i);
			// Keys must be quoted strings, so a trailing comma as in {"a":1,} stops here at the
			// closing brace and fails.
			if (i >= s.Length || s[i] != '"')
			{
				break;
			}
			string key = ParseString(s, ref i, ref ok);
			SkipWhite(s, ref i);
			if (!ok || i >= s.Length || s[i] != ':')
			{
				break;
			}
			i++;
			// A repeated key overwrites the earlier value, so {"a":1,"a":2} gives a = 2.
			table[key] = ParseValue(s, ref i, ref ok);
			SkipWhite(s, ref i);
			if (i < s.Length && s[i] == ',')
			{
				i++;
			}
			else if (i < s.Length && s[i] == '}')
			{
				i++;
				return table;
			}
			else
			{
				break;
			}
		}
		ok = false;
		return null;
	}

	static ArrayList ParseArray(string s, ref int i, ref bool ok)
	{
		ArrayList list = new ArrayList();
		i++; // [
		SkipWhite(s, ref i);
		if (i < s.Length && s[i] == ']')
		{
			i++;
			return list;
		}
		while (ok)
		{
			list.Add(ParseValue(s, ref i, ref ok));
			SkipWhite(s, ref i);
			if (i < s.Length && s[i] == ',')
			{
				i++;
			}
			else if (i < s.Length && s[i] == ']')
			{
				i++;
				return list;
			}
			else
			{
				break;
			}
		}
		ok = false;
		return null;
	}

	static string ParseString(string s, ref int i, ref bool ok)
	{
		StringBuilder text = new StringBuilder();
		i++; // opening quote
		while (i < s.Length)
		{
			char c = s[i++];
			if (c == '"')
			{
				return text.ToString();
			}
			if (c != '\\')
			{
				text.Append(c);
				continue;
			}
			if (i >= s.Length)
			{
				break;
			}
			c = s[i++];
			switch (c)
			{
				case 'b': text.Append('\b'); break;
				case 'f': text.Append('\f'); break;
				case 'n': text.Append('\n'); break;
				case 'r': text.Append('\r'); break;
				case 't': text.Append('\t'); break;
				case 'u':
					int code;
					if (i + 4 > s.Length || !int.TryParse(s.Substring(i, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
					{
						ok = false;
						return null;
					}
					text.Append((char)code);
					i += 4;
					break;
				default: text.Append(c); break; // \" \\ \/
			}
		}
		ok = false;
		return null;
	}

	static object ParseNumber(string s, ref int i, ref bool ok)
	{
		int start = i;
		// The run is taken greedily and double.TryParse decides whether it is a number: "1e5"
		// gives 100000, while "1-2" or a lone "-" fails.
		while (i < s.Length && "+-0123456789.eE".IndexOf(s[i]) >= 0)
		{
			i++;
		}
		double number;
		if (!double.TryParse(s.Substring(start, i - start), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
		{
			ok = false;
			return null;
		}
		return number;
	}

	#endregion

	#region Encoding

	static void Write(object value, StringBuilder json)
	{
		if (value == null)
		{
			json.Append("null");
		}
		else if (value is string)
		{
			WriteString((string)value, json);
		}
		else if (value is bool)
		{
			json.Append((bool)value ? "true" : "false");
		}
		else if (value is IDictionary)
		{
			// Dictionaries must be tested before IEnumerable, because they enumerate too and would
			// otherwise be written as arrays. A string is tested even earlier, since it would
			// otherwise enumerate as chars.
			json.Append('{');
			bool first = true;
			foreach (DictionaryEntry entry in (IDictionary)value)
			{
				if (!first) json.Append(',');
				first = false;
				// Keys are written through ToString, so an int key 1 becomes "1".
				WriteString(entry.Key.ToString(), json);
				json.Append(':');
				Write(entry.Value, json);
			}
			json.Append('}');
		}
		else if (value is IEnumerable)
		{
			json.Append('[');
			bool first = true;
			foreach (object item in (IEnumerable)value)
			{
				if (!first) json.Append(',');
				first = false;
				Write(item, json);
			}
			json.Append(']');
		}
		else if (value is double || value is float || value is int || value is long || value is short
			|| value is byte || value is uint || value is ulong || value is ushort || value is sbyte || value is decimal)
		{
			// The invariant culture keeps the decimal point, so 1.5 is written as 1.5 even where
			// the culture uses a comma.
			json.Append(System.Convert.ToString(value, CultureInfo.InvariantCulture));
		}
		else
		{
			// Any other type, such as an enum value, is written as a quoted string of its
			// ToString.
			WriteString(value.ToString(), json);
		}
	}

	static void WriteString(string text, StringBuilder json)
	{
		json.Append('"');
		foreach (char c in text)
		{
			switch (c)
			{
				case '"': json.Append("\\\""); break;
				case '\\': json.Append("\\\\"); break;
				case '\b': json.Append("\\b"); break;
				case '\f': json.Append("\\f"); break;
				case '\n': json.Append("\\n"); break;
				case '\r': json.Append("\\r"); break;
				case '\t': json.Append("\\t"); break;
				default:
					if (c < ' ')
					{
						json.Append("\\u").Append(((int)c).ToString("x4"));
					}
					else
					{
						json.Append(c);
					}
					break;
			}
		}
		json.Append('"');
	}

	#endregion
}
