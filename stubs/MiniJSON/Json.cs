// Stand-in for MiniJSON: Json.Deserialize and Json.Serialize, with MiniJSON's shapes of values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace MiniJSON
{
	/// <summary>
	/// Reads and writes JSON text. Deserialize gives a JSON object as Dictionary&lt;string, object&gt;,
	/// an array as List&lt;object&gt;, a string as string, a number without fraction or exponent as
	/// long and any other number as double, true/false as bool and null as null; text that is not
	/// JSON gives null. Serialize writes those shapes (any IDictionary, IList and number type) back.
	/// </summary>
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null)
				return null;

			Parser parser = new Parser(json);
			object value;
			if (!parser.ParseValue(out value))
				return null;
			parser.SkipWhitespace();
			// Any text left after the first value makes the whole result null here, whereas
			// MiniJSON returns that first value and ignores what follows.
			return parser.AtEnd ? value : null;
		}

		public static string Serialize(object obj)
		{
			StringBuilder builder = new StringBuilder();
			WriteValue(builder, obj);
			return builder.ToString();
		}

		private sealed class Parser
		{
			private readonly string m_Json;
			private int m_Pos;

			public Parser(string json)
			{
				m_Json = json;
			}

			public bool AtEnd
			{
				get { return m_Pos >= m_Json.Length; }
			}

			public void SkipWhitespace()
			{
				while (m_Pos < m_Json.Length && char.IsWhiteSpace(m_Json[m_Pos]))
					m_Pos++;
			}

			public bool ParseValue(out object value)
			{
				value = null;
				SkipWhitespace();
				if (AtEnd)
					return false;

				char c = m_Json[m_Pos];
				if (c == '{')
					return ParseObject(out value);
				if (c == '[')
					return ParseArray(out value);
				if (c == '"')
				{
					string s;
					bool ok = ParseString(out s);
					value = s;
					return ok;
				}
				if (c == '-' || (c >= '0' && c <= '9'))
					return ParseNumber(out value);
				if (Match("true"))
				{
					value = true;
					return true;
				}
				if (Match("false"))
				{
					value = false;
					return true;
				}
				if (Match("null"))
					return true;
				return false;
			}

			private bool Match(string word)
			{
				if (string.CompareOrdinal(m_Json, m_Pos, word, 0, word.Length) != 0)
					return false;
				m_Pos += word.Length;
				return true;
			}

			private bool ParseObject(out object value)
			{
				value = null;
				Dictionary<string, object> table = new Dictionary<string, object>();
				m_Pos++;	// {
				SkipWhitespace();
				if (!AtEnd && m_Json[m_Pos] == '}')
				{
					m_Pos++;
					value = table;
					return true;
				}

				while (true)
				{
					SkipWhitespace();
					if (AtEnd || m_Json[m_Pos] != '"')
						return false;
					string key;
					if (!ParseString(out key))
						return false;

					SkipWhitespace();
					if (AtEnd || m_Json[m_Pos] != ':')
						return false;
					m_Pos++;

					object item;
					if (!ParseValue(out item))
						return false;
					table[key] = item;

					SkipWhitespace();
					if (AtEnd)
						return false;
					char c = m_Json[m_Pos++];
					if (c == '}')
						break;
					if (c != ',')
						return false;
				}
				value = table;
				return true;
			}

			private bool ParseArray(out object value)
			{
				value = null;
				List<object> array = new List<object>();
				m_Pos++;	// [
				SkipWhitespace();
				if (!AtEnd && m_Json[m_Pos] == ']')
				{
					m_Pos++;
					value = array;
					return true;
				}

				while (true)
				{
					object item;
					if (!ParseValue(out item))
						return false;
					array.Add(item);

					SkipWhitespace();
					if (AtEnd)
						return false;
					char c = m_Json[m_Pos++];
					if (c == ']')
						break;
					if (c != ',')
						return false;
				}
				value = array;
				return true;
			}

			private bool ParseString(out string value)
			{
				value = null;
				StringBuilder builder = new StringBuilder();
				m_Pos++;	// opening quote
				while (!AtEnd)
				{
					char c = m_Json[m_Pos++];
					if (c == '"')
					{
						value = builder.ToString();
						return true;
					}
					if (c != '\\')
					{
						builder.Append(c);
						continue;
					}

					if (AtEnd)
						return false;
					char e = m_Json[m_Pos++];
					switch (e)
					{
					case '"':
					case '\\':
					case '/':
						builder.Append(e);
						break;
					case 'b':
						builder.Append('\b');
						break;
					case 'f':
						builder.Append('\f');
						break;
					case 'n':
						builder.Append('\n');
						break;
					case 'r':
						builder.Append('\r');
						break;
					case 't':
						builder.Append('\t');
						break;
					case 'u':
						int code;
						if (m_Pos + 4 > m_Json.Length
							|| !int.TryParse(m_Json.Substring(m_Pos, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
							return false;
						builder.Append((char)code);
						m_Pos += 4;
						break;
					default:
						return false;
					}
				}
				return false;
			}

			private bool ParseNumber(out object value)
			{
				value = null;
				int start = m_Pos;
				bool isFloat = false;
				while (!AtEnd)
				{
					char c = m_Json[m_Pos];
					// An exponent marks a double here, so 1e3 gives the double 1000 and a whole
					// number too large for long also falls through to double; MiniJSON treats only
					// a point as the sign of a double and gives long 0 for both.
					if (c == '.' || c == 'e' || c == 'E')
						isFloat = true;
					else if (!(c == '-' || c == '+' || (c >= '0' && c <= '9')))
						break;
					m_Pos++;
				}

				string number = m_Json.Substring(start, m_Pos - start);
				if (!isFloat)
				{
					long l;
					if (long.TryParse(number, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l))
					{
						value = l;
						return true;
					}
				}
				double d;
				if (!double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
					return false;
				value = d;
				return true;
			}
		}

		private static void WriteValue(StringBuilder builder, object value)
		{
			if (value == null)
			{
				builder.Append("null");
			}
			else if (value is string)
			{
				WriteString(builder, (string)value);
			}
			else if (value is bool)
			{
				builder.Append((bool)value ? "true" : "false");
			}
			else if (value is char)
			{
				WriteString(builder, value.ToString());
			}
			else if (value is IDictionary)
			{
				IDictionary table = (IDictionary)value;
				builder.Append('{');
				bool first = true;
				foreach (DictionaryEntry entry in table)
				{
					if (!first)
						builder.Append(',');
					first = false;
					WriteString(builder, entry.Key.ToString());
					builder.Append(':');
					WriteValue(builder, entry.Value);
				}
				builder.Append('}');
			}
			else if (value is IList)
			{
				builder.Append('[');
				bool first = true;
				foreach (object item in (IList)value)
				{
					if (!first)
						builder.Append(',');
					first = false;
					WriteValue(builder, item);
				}
				builder.Append(']');
			}
			else if (value is float)
			{
				builder.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
			}
			else if (value is double)
			{
				builder.Append(((double)value).ToString("R", CultureInfo.InvariantCulture));
			}
			else if (value is int || value is uint || value is long || value is ulong
				|| value is short || value is ushort || value is byte || value is sbyte || value is decimal)
			{
				// A decimal is written with its own digits here, where MiniJSON converts it to
				// double first.
				builder.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
			}
			else
			{
				WriteString(builder, value.ToString());
			}
		}

		private static void WriteString(StringBuilder builder, string s)
		{
			builder.Append('"');
			for (int i = 0; i < s.Length; ++i)
			{
				char c = s[i];
				switch (c)
				{
				case '"':
					builder.Append("\\\"");
					break;
				case '\\':
					builder.Append("\\\\");
					break;
				case '\b':
					builder.Append("\\b");
					break;
				case '\f':
					builder.Append("\\f");
					break;
				case '\n':
					builder.Append("\\n");
					break;
				case '\r':
					builder.Append("\\r");
					break;
				case '\t':
					builder.Append("\\t");
					break;
				default:
					if (c < ' ')
						builder.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
					else
						builder.Append(c);
					break;
				}
			}
			builder.Append('"');
		}
	}
}
