using System.Collections;
using System.Globalization;
using System.Text;

/// <summary>
/// Objects decode to Hashtable, arrays to ArrayList, numbers to double; strings, bools and null as
/// themselves. Text that is not JSON gives null.
/// </summary>
public static class JSON
{
	public static object JsonDecode(string json)
	{
		if (json == null) {
			return null;
		}
		int index = 0;
		bool success = true;
		object value = ParseValue(json, ref index, ref success);
		SkipWhitespace(json, ref index);
		if (!success || index != json.Length) {
			return null;
		}
		return value;
	}

	private static void SkipWhitespace(string json, ref int index)
	{
		while (index < json.Length && char.IsWhiteSpace(json[index])) {
			index++;
		}
	}

	private static object ParseValue(string json, ref int index, ref bool success)
	{
		SkipWhitespace(json, ref index);
		if (index >= json.Length) {
			success = false;
			return null;
		}
		char c = json[index];
		if (c == '{') {
			Hashtable table = new Hashtable();
			index++;
			SkipWhitespace(json, ref index);
			if (index < json.Length && json[index] == '}') {
				index++;
				return table;
			}
			while (success) {
				SkipWhitespace(json, ref index);
				string key = ParseString(json, ref index, ref success);
				SkipWhitespace(json, ref index);
				if (!success || index >= json.Length || json[index] != ':') {
					success = false;
					return null;
				}
				index++;
				table[key] = ParseValue(json, ref index, ref success);
				SkipWhitespace(json, ref index);
				if (index < json.Length && json[index] == ',') {
					index++;
				} else if (index < json.Length && json[index] == '}') {
					index++;
					return table;
				} else {
					success = false;
				}
			}
			return null;
		}
		if (c == '[') {
			ArrayList list = new ArrayList();
			index++;
			SkipWhitespace(json, ref index);
			if (index < json.Length && json[index] == ']') {
				index++;
				return list;
			}
			while (success) {
				list.Add(ParseValue(json, ref index, ref success));
				SkipWhitespace(json, ref index);
				if (index < json.Length && json[index] == ',') {
					index++;
				} else if (index < json.Length && json[index] == ']') {
					index++;
					return list;
				} else {
					success = false;
				}
			}
			return null;
		}
		if (c == '"') {
			return ParseString(json, ref index, ref success);
		}
		foreach (string word in new string[] { "true", "false", "null" }) {
			if (string.CompareOrdinal(json, index, word, 0, word.Length) == 0) {
				index += word.Length;
				return word == "null" ? null : (object) (word == "true");
			}
		}
		int start = index;
		while (index < json.Length && "+-.eE0123456789".IndexOf(json[index]) >= 0) {
			index++;
		}
		double number;
		if (!double.TryParse(json.Substring(start, index - start), NumberStyles.Float, CultureInfo.InvariantCulture, out number)) {
			success = false;
			return null;
		}
		return number;
	}

	private static string ParseString(string json, ref int index, ref bool success)
	{
		if (index >= json.Length || json[index] != '"') {
			success = false;
			return null;
		}
		StringBuilder s = new StringBuilder();
		index++;
		while (index < json.Length) {
			char c = json[index++];
			if (c == '"') {
				return s.ToString();
			}
			if (c != '\\') {
				s.Append(c);
				continue;
			}
			if (index >= json.Length) {
				break;
			}
			c = json[index++];
			int escape = "\"\\/bfnrt".IndexOf(c);
			if (escape >= 0) {
				s.Append("\"\\/\b\f\n\r\t"[escape]);
			} else if (c == 'u' && index + 4 <= json.Length && int.TryParse(json.Substring(index, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out escape)) {
				s.Append((char) escape);
				index += 4;
			} else {
				break;
			}
		}
		success = false;
		return null;
	}
}
