using System.Text;

/// <summary>
/// Indents JSON text: one member or element per line, two spaces per level. Text inside strings
/// is left as it is.
/// </summary>
public static class JsonFormatter
{
	const string INDENT = "  ";

	public static string PrettyPrint(string json)
	{
		StringBuilder sb = new StringBuilder();
		int depth = 0;
		bool inString = false;

		for (int i = 0; i < json.Length; ++i)
		{
			char c = json[i];

			if (inString)
			{
				sb.Append(c);
				if (c == '\\' && i + 1 < json.Length)
				{
					sb.Append(json[++i]);
				}
				else if (c == '"')
				{
					inString = false;
				}
				continue;
			}

			switch (c)
			{
				case '"':
					inString = true;
					sb.Append(c);
					break;
				case '{':
				case '[':
					sb.Append(c);
					// An empty object or array stays on one line.
					if (i + 1 < json.Length && (json[i + 1] == '}' || json[i + 1] == ']'))
					{
						sb.Append(json[++i]);
						break;
					}
					++depth;
					NewLine(sb, depth);
					break;
				case '}':
				case ']':
					--depth;
					NewLine(sb, depth);
					sb.Append(c);
					break;
				case ',':
					sb.Append(c);
					NewLine(sb, depth);
					break;
				case ':':
					sb.Append(": ");
					break;
				case ' ':
				case '\t':
				case '\r':
				case '\n':
					break;
				default:
					sb.Append(c);
					break;
			}
		}

		return sb.ToString();
	}

	static void NewLine(StringBuilder sb, int depth)
	{
		sb.Append('\n');
		for (int i = 0; i < depth; ++i)
			sb.Append(INDENT);
	}
}
