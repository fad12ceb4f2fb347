/*
 * Parses a flat JSON-like text into a string-to-string dictionary and keeps nested objects and
 * arrays as raw text. The constructor takes the content between the outermost braces and splits it
 * at top-level commas. It then splits each piece at its first colon and strips surrounding quotes.
 * Object and Array re-parse a stored raw value on demand, so nested data is read one level at a
 * time. The typed getters convert stored strings with the framework's Parse methods.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

public class LeanJSON : Dictionary<string, string> 
{
	public LeanJSON(string str)
	{
		// The first '{' and the last '}' bound the content, so any text outside them is ignored.
		int min = str.IndexOf(begJson);
		int max = str.LastIndexOf(endJson);
		str = str.Substring(min + 1, max - min - 1);

		bool qDouble = false;
		bool opened  = false;
		int escaped  = -1;
		int brackets =  0;

		int start = 0;
		int end = str.Length - 1;
		List<string> vals = new List<string>();

		for (int i = 0; i <= end; i++)
		{
			// A backslash sets escaped to 2, and the decrement at the bottom makes it 1, so the
			// next character is skipped entirely; it then drops to 0 and scanning resumes.
			if (escaped <= 0)
			{
				// Commas and quotes only count at depth 0, so a nested object such as {"c":2}
				// stays inside one segment.
				if (brackets == 0)
				{
					if (opened)
					{
						if (qDouble)
						{
							if (str[i] == quoteDouble) opened = false;
						}
						else
						{
							if (str[i] == quoteSingle) opened = false;
						}
					}
					else
					{
						if (str[i] == comma)
						{
							string temp = str.Substring(start, i - start);
							vals.Add(temp);
							start = i + 1;
						}
						else if (str[i] == escape)
						{
							// Escaped characters do not add to the open count
							escaped = 2;
						}
						else if (escaped <= 0)
						{
							if (str[i] == quoteDouble)
							{
								qDouble = true;
								opened = true;
							}
							else if (str[i] == quoteSingle)
							{
								qDouble = false;
								opened = true;
							}
						}
					}
				}

				// The final segment has no trailing comma, so it is flushed when the last index is
				// reached; a trailing comma yields an empty segment here.
				if (i == end)
				{
					string temp = str.Substring(start, i - start + 1);
					temp = temp.Replace("\\",string.Empty);
					vals.Add(temp);
				}

				// Depth changes only outside quotes, so a brace inside a quoted string does not
				// count as nesting.
				if (opened == false)
				{
					if (str[i] == begJson)
					{
						brackets++;
					}
					else if (str[i] == endJson)
					{
						brackets--;
					}
					else if (str[i] == begArr)
					{
						brackets++;
					}
					else if (str[i] == endArr)
					{
						brackets--;
					}
				}
			}

			if (escaped >= 0) escaped--;
		}

		for (int i = 0; i < vals.Count; i++)
		{
			// Empty and one-character segments, such as the one after a trailing comma, are
			// dropped.
			if (vals[i].Length > 1)
			{
				// Splitting at the first colon keeps any colons inside the value; a segment with
				// no colon gives -1 and Substring throws.
				int index = vals[i].IndexOf(colon);
				string[] keyVal = new string[] {vals[i].Substring(0, index), vals[i].Substring(index + 1)};
				for (int j = 0; j < keyVal.Length; j++)
				{
					keyVal[j] = keyVal[j].Trim();

					char c = keyVal[j][0];
					if (c == quoteDouble)
					{
						// Keeps the text between the opening quote and the last matching quote, so
						// "\"a\"" becomes a.
						max = keyVal[j].LastIndexOf(quoteDouble);
						keyVal[j] = keyVal[j].Substring(1, max - 1);
					}
					else if (c == quoteSingle)
					{
						max = keyVal[j].LastIndexOf(quoteSingle);
						keyVal[j] = keyVal[j].Substring(1, max - 1);
					}
				}
				// A later duplicate key overwrites an earlier one, and values stay strings:
				// {"a":1,"b":{"c":2}} stores a="1" and b="{\"c\":2}".
				this[keyVal[0]] = keyVal[1];
			}
		}
	}

	static char begJson = '{';
	static char endJson = '}';

	static char begArr = '[';
	static char endArr = ']';

	static char quoteDouble = '\"';
	static char quoteSingle = '\'';
	static char colon = ':';
	static char comma = ',';

	static char escape = '\\';

	public override string ToString()
	{
		return DictToString(this, null);
	}

	public static string DictToString<T,V>(IEnumerable<KeyValuePair<T,V>> items, string format)
	{
		// The default format yields text such as {a='1', b='2', } with a trailing separator.
		format = string.IsNullOrEmpty(format) ? "{0}='{1}', " : format;

		StringBuilder sb = new StringBuilder();
		sb.Append("{");
		foreach (var item in items)
		{
			sb.AppendFormat(format, item.Key, item.Value);
		}
		sb.Append("}");
		return sb.ToString();
	}

	public LeanJSON Object(string key)
	{
		return new LeanJSON(this[key]);
	}

	public LeanJSON[] Array(string key)
	{
		string str = this[key];

		// Unlike the constructor, this scan counts only braces, so commas inside a nested array
		// still split elements.
		int min = str.IndexOf(begArr);
		int max = str.LastIndexOf(endArr);
		str = str.Substring(min + 1, max - min - 1);

		bool qDouble = false;
		bool opened  = false;
		int escaped  = -1;
		int brackets =  0;

		int start = 0;
		int end = str.Length - 1;
		List<string> vals = new List<string>();

		for (int i = 0; i <= end; i++)
		{
			if (escaped <= 0)
			{
				if (brackets == 0)
				{
					if (opened)
					{
						if (qDouble)
						{
							if (str[i] == quoteDouble) opened = false;
						}
						else
						{
							if (str[i] == quoteSingle) opened = false;
						}
					}
					else
					{
						if (str[i] == comma)
						{
							string temp = str.Substring(start, i - start);
							vals.Add(temp);
							start = i + 1;
						}
						else if (str[i] == escape)
						{
							// Escaped characters do not add to the open count
							escaped = 2;
						}
						else if (escaped <= 0)
						{
							if (str[i] == quoteDouble)
							{
								qDouble = true;
								opened = true;
							}
							else if (str[i] == quoteSingle)
							{
								qDouble = false;
								opened = true;
							}
						}
					}
				}

				if (i == end)
				{
					string temp = str.Substring(start, i - start + 1);
					temp = temp.Replace("\\",string.Empty);
					vals.Add(temp);
				}

				if (opened == false)
				{
					if (str[i] == begJson)
					{
						brackets++;
					}
					else if (str[i] == endJson)
					{
						brackets--;
					}
				}
			}

			if (escaped >= 0) escaped--;
		}

		LeanJSON[] arr = new LeanJSON[vals.Count];
		for (int i = 0; i < arr.Length; i++)
		{
			// Elements of two characters or fewer, such as {}, are left null in the result.
			if (vals[i].Length > 2)
			{
				arr[i] = new LeanJSON(vals[i]);
			}
		}

		return arr;
	}

	public string String(string key)
	{
		return this[key];
	}

	/// <summary>
	/// Missing keys throw KeyNotFoundException. Parse uses the invariant culture.
	/// </summary>
	public double Double(string key)
	{
		return double.Parse(this[key], System.Globalization.CultureInfo.InvariantCulture);
	}
	
	public float Float(string key)
	{
		return float.Parse(this[key], System.Globalization.CultureInfo.InvariantCulture);
	}
	
	public int Int(string key)
	{
		// Parses with the current culture, unlike Double and Float.
		return int.Parse(this[key]);
	}

	public bool Boolean(string key)
	{
		return bool.Parse(this[key]);
	}

	public bool Bool(string key)
	{
		return bool.Parse(this[key]);
	}
}
