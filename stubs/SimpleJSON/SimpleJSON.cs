// Stand-in for the SimpleJSON plugin: a JSON parser and writer with a node tree whose missing members compare equal to null.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
	/// <summary>
	/// A node of a parsed JSON tree. Reading a missing key or index gives a stand-in node that
	/// compares equal to null and reads as an empty value.
	/// </summary>
	public abstract class JSONNode
	{
		public virtual JSONNode this[string key]
		{
			get { return new JSONLazyCreator(); }
			// Setting a member through a missing-member node is dropped, since JSONLazyCreator
			// keeps these empty setters; in SimpleJSON such a set creates the object and attaches
			// it to its parent, so node["a"]["b"] = "x" builds a missing "a".
			set { }
		}

		public virtual JSONNode this[int index]
		{
			get { return new JSONLazyCreator(); }
			set { }
		}

		public virtual int Count { get { return 0; } }

		public virtual IEnumerable<JSONNode> Childs { get { yield break; } }

		public virtual string Value
		{
			get { return ""; }
			set { }
		}

		public virtual void Add(string key, JSONNode item)
		{
		}

		public virtual void Add(JSONNode item)
		{
			Add(null, item);
		}

		public virtual double AsDouble
		{
			get
			{
				double v;
				return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0.0;
			}
			set { Value = value.ToString("R", CultureInfo.InvariantCulture); }
		}

		public virtual float AsFloat
		{
			get { return (float)AsDouble; }
			set { Value = value.ToString("R", CultureInfo.InvariantCulture); }
		}

		public virtual int AsInt
		{
			get
			{
				int v;
				// Text that is not a whole number falls back to AsDouble, so "2.7" reads as 2;
				// SimpleJSON's AsInt gives 0 for it.
				return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : (int)AsDouble;
			}
			set { Value = value.ToString(CultureInfo.InvariantCulture); }
		}

		/// <summary>"true"/"false" as written, otherwise a non-zero number or any other non-empty text.</summary>
		public virtual bool AsBool
		{
			get
			{
				bool b;
				if (bool.TryParse(Value, out b)) return b;
				double d;
				// A number reads as true only when it is non-zero, so "0" gives false;
				// SimpleJSON's AsBool gives true for any non-empty text that does not parse as a
				// boolean.
				if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d != 0.0;
				return !string.IsNullOrEmpty(Value);
			}
			set { Value = value ? "true" : "false"; }
		}

		public JSONArray AsArray { get { return this as JSONArray; } }

		public JSONClass AsObject { get { return this as JSONClass; } }

		/// <summary>Compact JSON text of this node.</summary>
		public override string ToString()
		{
			var sb = new StringBuilder();
			Write(sb);
			return sb.ToString();
		}

		internal abstract void Write(StringBuilder sb);

		/// <summary>True for the missing-member node and for a JSON null.</summary>
		internal virtual bool IsNull { get { return false; } }

		public static implicit operator JSONNode(string s)
		{
			return new JSONData(s);
		}

		public static implicit operator string(JSONNode node)
		{
			return ReferenceEquals(node, null) ? null : node.Value;
		}

		public static bool operator ==(JSONNode a, object b)
		{
			// A parsed JSON null counts as null here, as a missing member does; in SimpleJSON
			// versions with JSONClass, the literal null stays a node whose Value is the text null
			// and does not equal null.
			bool aNull = ReferenceEquals(a, null) || a.IsNull;
			bool bNull = ReferenceEquals(b, null) || (b is JSONNode && ((JSONNode)b).IsNull);
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(JSONNode a, object b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return this == obj;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		internal static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					default:
						if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
						else sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}
	}

	/// <summary>A JSON object; keys keep their insertion order.</summary>
	public class JSONClass : JSONNode
	{
		private readonly List<KeyValuePair<string, JSONNode>> mItems = new List<KeyValuePair<string, JSONNode>>();

		public override JSONNode this[string key]
		{
			get
			{
				int i = indexOf(key);
				return i < 0 ? new JSONLazyCreator() : mItems[i].Value;
			}
			set { Add(key, value); }
		}

		public override JSONNode this[int index]
		{
			get { return index >= 0 && index < mItems.Count ? mItems[index].Value : new JSONLazyCreator(); }
			set { if (index >= 0 && index < mItems.Count) mItems[index] = new KeyValuePair<string, JSONNode>(mItems[index].Key, value); }
		}

		public override int Count { get { return mItems.Count; } }

		public override IEnumerable<JSONNode> Childs
		{
			get
			{
				foreach (var item in mItems) yield return item.Value;
			}
		}

		/// <summary>Adds or replaces a member; a null key gets a fresh unique key.</summary>
		public override void Add(string key, JSONNode item)
		{
			if (key == null) key = Guid.NewGuid().ToString();
			int i = indexOf(key);
			var pair = new KeyValuePair<string, JSONNode>(key, item);
			if (i < 0) mItems.Add(pair);
			else mItems[i] = pair;
		}

		internal override void Write(StringBuilder sb)
		{
			sb.Append('{');
			for (int i = 0; i < mItems.Count; i++)
			{
				if (i > 0) sb.Append(',');
				WriteString(sb, mItems[i].Key);
				sb.Append(':');
				writeValue(sb, mItems[i].Value);
			}
			sb.Append('}');
		}

		internal static void writeValue(StringBuilder sb, JSONNode node)
		{
			if (ReferenceEquals(node, null) || node is JSONLazyCreator) sb.Append("null");
			else node.Write(sb);
		}

		private int indexOf(string key)
		{
			for (int i = 0; i < mItems.Count; i++)
			{
				if (mItems[i].Key == key) return i;
			}
			return -1;
		}
	}

	/// <summary>A JSON array.</summary>
	public class JSONArray : JSONNode
	{
		private readonly List<JSONNode> mItems = new List<JSONNode>();

		public override JSONNode this[int index]
		{
			get { return index >= 0 && index < mItems.Count ? mItems[index] : new JSONLazyCreator(); }
			set
			{
				if (index >= 0 && index < mItems.Count) mItems[index] = value;
				else mItems.Add(value);
			}
		}

		public override int Count { get { return mItems.Count; } }

		public override IEnumerable<JSONNode> Childs
		{
			get
			{
				foreach (var item in mItems) yield return item;
			}
		}

		/// <summary>Appends the item; the key is ignored.</summary>
		public override void Add(string key, JSONNode item)
		{
			mItems.Add(item);
		}

		internal override void Write(StringBuilder sb)
		{
			sb.Append('[');
			for (int i = 0; i < mItems.Count; i++)
			{
				if (i > 0) sb.Append(',');
				JSONClass.writeValue(sb, mItems[i]);
			}
			sb.Append(']');
		}
	}

	/// <summary>A string, number, boolean or null value, kept as its text.</summary>
	public class JSONData : JSONNode
	{
		private string mValue;
		// Text that came from a string literal (or was set as a string) is written back quoted.
		private bool mIsString;
		private bool mIsNull;

		public JSONData(string value)
		{
			mValue = value ?? "";
			mIsString = true;
		}

		public JSONData(double value)
		{
			AsDouble = value;
		}

		public JSONData(float value)
		{
			AsFloat = value;
		}

		public JSONData(int value)
		{
			AsInt = value;
		}

		public JSONData(bool value)
		{
			AsBool = value;
		}

		internal static JSONData Literal(string text)
		{
			var data = new JSONData(text);
			data.mIsString = false;
			data.mIsNull = text == "null";
			if (data.mIsNull) data.mValue = "";
			return data;
		}

		public override string Value
		{
			get { return mValue; }
			set
			{
				mValue = value ?? "";
				mIsString = true;
				mIsNull = false;
			}
		}

		public override double AsDouble
		{
			get { return base.AsDouble; }
			set { setLiteral(value.ToString("R", CultureInfo.InvariantCulture)); }
		}

		public override float AsFloat
		{
			get { return base.AsFloat; }
			set { setLiteral(value.ToString("R", CultureInfo.InvariantCulture)); }
		}

		public override int AsInt
		{
			get { return base.AsInt; }
			set { setLiteral(value.ToString(CultureInfo.InvariantCulture)); }
		}

		public override bool AsBool
		{
			get { return base.AsBool; }
			set { setLiteral(value ? "true" : "false"); }
		}

		internal override bool IsNull { get { return mIsNull; } }

		internal override void Write(StringBuilder sb)
		{
			if (mIsNull) sb.Append("null");
			else if (mIsString) WriteString(sb, mValue);
			else sb.Append(mValue);
		}

		private void setLiteral(string text)
		{
			mValue = text;
			mIsString = false;
			mIsNull = false;
		}
	}

	/// <summary>What a missing key or index reads as: equal to null, empty, and missing all the way down.</summary>
	public class JSONLazyCreator : JSONNode
	{
		internal override bool IsNull { get { return true; } }

		internal override void Write(StringBuilder sb)
		{
			sb.Append("null");
		}

		public override string ToString()
		{
			return "";
		}
	}

	/// <summary>Entry point of the parser.</summary>
	public static class JSON
	{
		/// <summary>
		/// Parses JSON text. Keys and plain values may also be written without quotes. Empty text
		/// gives null; malformed text throws FormatException.
		/// </summary>
		public static JSONNode Parse(string text)
		{
			if (string.IsNullOrEmpty(text)) return null;
			int pos = 0;
			skipSpace(text, ref pos);
			if (pos >= text.Length) return null;
			var root = parseValue(text, ref pos);
			skipSpace(text, ref pos);
			if (pos < text.Length) throw error(text, pos, "unexpected text after the value");
			return root;
		}

		private static JSONNode parseValue(string text, ref int pos)
		{
			skipSpace(text, ref pos);
			if (pos >= text.Length) throw error(text, pos, "value expected");
			char c = text[pos];
			if (c == '{') return parseObject(text, ref pos);
			if (c == '[') return parseArray(text, ref pos);
			if (c == '"' || c == '\'') return new JSONData(parseString(text, ref pos));
			string word = parseWord(text, ref pos);
			if (word.Length == 0) throw error(text, pos, "value expected");
			return JSONData.Literal(word);
		}

		private static JSONClass parseObject(string text, ref int pos)
		{
			var result = new JSONClass();
			pos++;
			skipSpace(text, ref pos);
			if (pos < text.Length && text[pos] == '}')
			{
				pos++;
				return result;
			}
			while (true)
			{
				skipSpace(text, ref pos);
				if (pos >= text.Length) throw error(text, pos, "key expected");
				string key = text[pos] == '"' || text[pos] == '\'' ? parseString(text, ref pos) : parseWord(text, ref pos);
				skipSpace(text, ref pos);
				expect(text, ref pos, ':');
				result.Add(key, parseValue(text, ref pos));
				skipSpace(text, ref pos);
				if (pos < text.Length && text[pos] == ',')
				{
					pos++;
					continue;
				}
				expect(text, ref pos, '}');
				return result;
			}
		}

		private static JSONArray parseArray(string text, ref int pos)
		{
			var result = new JSONArray();
			pos++;
			skipSpace(text, ref pos);
			if (pos < text.Length && text[pos] == ']')
			{
				pos++;
				return result;
			}
			while (true)
			{
				result.Add(parseValue(text, ref pos));
				skipSpace(text, ref pos);
				if (pos < text.Length && text[pos] == ',')
				{
					pos++;
					continue;
				}
				expect(text, ref pos, ']');
				return result;
			}
		}

		private static string parseString(string text, ref int pos)
		{
			char quote = text[pos++];
			var sb = new StringBuilder();
			while (pos < text.Length)
			{
				char c = text[pos++];
				if (c == quote) return sb.ToString();
				if (c != '\\')
				{
					sb.Append(c);
					continue;
				}
				if (pos >= text.Length) break;
				char e = text[pos++];
				switch (e)
				{
					case 'n': sb.Append('\n'); break;
					case 'r': sb.Append('\r'); break;
					case 't': sb.Append('\t'); break;
					case 'b': sb.Append('\b'); break;
					case 'f': sb.Append('\f'); break;
					case 'u':
						if (pos + 4 > text.Length) throw error(text, pos, "bad \\u escape");
						sb.Append((char)int.Parse(text.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
						pos += 4;
						break;
					default: sb.Append(e); break;
				}
			}
			throw error(text, pos, "unterminated string");
		}

		/// <summary>An unquoted token: a number, true, false, null or a bare word.</summary>
		private static string parseWord(string text, ref int pos)
		{
			int start = pos;
			while (pos < text.Length && ",:[]{}\"'".IndexOf(text[pos]) < 0 && !char.IsWhiteSpace(text[pos])) pos++;
			return text.Substring(start, pos - start);
		}

		private static void skipSpace(string text, ref int pos)
		{
			while (pos < text.Length && char.IsWhiteSpace(text[pos])) pos++;
		}

		private static void expect(string text, ref int pos, char c)
		{
			if (pos >= text.Length || text[pos] != c) throw error(text, pos, "'" + c + "' expected");
			pos++;
		}

		private static FormatException error(string text, int pos, string what)
		{
			return new FormatException("JSON parse error at " + pos + ": " + what);
		}
	}
}
