/*
 * Builds generated C# source text in a StringBuilder and tracks a tab indent depth, so callers can
 * emit declarations, calls, comments and brace blocks line by line. Most emit methods write
 * indentDepth tabs before their fragment. BeginBracket raises the depth and EndBracket lowers it,
 * so they must be paired for nested output to line up. ScriptCode returns the text so far, and
 * Reset starts over at depth zero.
 */
using UnityEngine;
using System;
using System.Text;

public class NHScriptBuilder : IDisposable
{
	public const int TAB_SIZE = 4;
	public const int COMMENT_SEPARATOR_MAX_LENGTH = 80;

	private StringBuilder sb;
	private int indentDepth;

	public NHScriptBuilder ()
	{
		Reset();
	}

	/// <summary>
	/// Chains to the parameterless constructor, whose Reset sets depth 0, and then overrides the
	/// depth.
	/// </summary>
	public NHScriptBuilder (int initialIndentDepth) : this ()
	{
		indentDepth = initialIndentDepth;
	}

	public int depth
	{
		get
		{
			return indentDepth;
		}
	}

	public StringBuilder stringBuilder
	{
		get
		{
			return sb;
		}
	}

	public string ScriptCode
	{
		get
		{
			return sb != null ? sb.ToString() : null;
		}
	}

	/// <summary>
	/// Empties the buffer but keeps it, so ScriptCode afterwards returns an empty string, not null.
	/// </summary>
	public virtual void Dispose()
	{
		sb.Remove(0, sb.Length);
	}

	/// <summary>
	/// The child starts at this builder's depth but has its own buffer. Its text is returned rather
	/// than appended here, and this builder's depth is left unchanged.
	/// </summary>
	public string InlineBuilder(Action<NHScriptBuilder> onBuild)
	{
		var builder = new NHScriptBuilder(this.indentDepth);

		onBuild(builder);

		return builder.ScriptCode;
	}

	public void Reset()
	{
		sb = new StringBuilder();
		indentDepth = 0;
	}

	public void CommentSeparatorLine()
	{
		Indent();

		// Each level takes TAB_SIZE columns off the width, so with 4-column tabs the line ends at
		// column 80. For example, depth 2 gives 80 - 8 = 72 slashes.
		sb.AppendLine(NHCommonUtils.Repeat("/", COMMENT_SEPARATOR_MAX_LENGTH - (indentDepth * TAB_SIZE)));
	}

	public void CommentLine()
	{
		Indent();

		sb.AppendLine("// ");
	}

	public void CommentLine(string text, params object[] args)
	{
		Indent();

		// Even with no args, text is parsed as a format string, so literal braces in it must be
		// doubled.
		sb.AppendFormat("// {0}", string.Format(text, args));
		sb.AppendLine();
	}

	public String GetTimeStampString()
	{
		// Uses local time; hh is the 12-hour hour field.
		return DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss");
	}

	public void AppendLine()
	{
		sb.AppendLine();
	}

	/// <summary>
	/// The raw Append methods add no indentation; call Indent first if the line needs it.
	/// </summary>
	public void AppendLine(string text)
	{
		sb.AppendLine(text);
	}

	public void Append(string text)
	{
		sb.Append(text);
	}

	public void AppendFormat(string fmt, params object[] args)
	{
		sb.AppendFormat(fmt, args);
	}

	public void Indent()
	{
		sb.Append(NHCommonUtils.Repeat("\t", indentDepth));
	}

	public void IncIndent()
	{
		indentDepth++;
	}

	public void DecIndent()
	{
		indentDepth--;
	}

	public void BeginBracket()
	{
		Indent();
		sb.AppendLine("{");
		
		indentDepth++;
	}
	
	public void EndBracket(string appendText, bool newLine)	// for calling last bracket
	{
		// The depth drops before Indent so the closing brace lines up with its BeginBracket.
		// appendText follows the brace, e.g. ";".
		indentDepth--;

		Indent();
				
		if (newLine)
		{
			sb.AppendLine("}" + appendText);
		}
		else
		{
			sb.Append("}" + appendText);
		}
	}
	
	public void EndBracket()	// for calling last bracket
	{
		EndBracket(string.Empty, true);
	}

	public void EndBracket(string appendText)	
	{
		EndBracket(appendText, true);
	}
	
	public void EndBracket(bool newLine)
	{
		EndBracket(string.Empty, newLine);
	}
	
	public void ImplMethodSyntax(string prefix, string name, params string[] methodArgs)
	{
		Indent();
		
		sb.Append(prefix + " ");
		sb.Append(name + "(");

		// Joins arguments with ", " and no trailing separator; an empty list gives "name()".
		for (int i = 0, len = methodArgs.Length; i < len; ++i)
		{
			if (i == len - 1)
			{
				sb.Append(methodArgs[i]);
			}
			else
			{
				sb.Append(methodArgs[i] + ", ");
			}
		}
		
		sb.AppendLine(")");
	}

	public void CallMethodSyntax(string name, params string[] callingArgs)
	{
		Indent();

		sb.Append(name);
		sb.Append("(");

		for (int i = 0, len = callingArgs.Length; i < len; ++i)
		{
			if (i == len - 1)
			{
				sb.Append(callingArgs[i]);
			}
			else
			{
				sb.Append(callingArgs[i] + ", ");
			}
		}

		sb.AppendLine(");");
	}

	public void ImplClassSyntax(string prefix, string name, params string[] implements)
	{
		Indent();
		
		sb.Append(prefix + " ");
		sb.Append(name);
		
		var len = implements.Length;
		
		// The " : " base list is written only when at least one entry is given.
		if (len > 0)
		{
			sb.Append(" : ");
			
			for (var i = 0; i < len; ++i)
			{
				if (i == len - 1)
				{
					sb.Append(implements[i]);
				}
				else
				{
					sb.Append(implements[i] + ", ");
				}
			}
		}
		
		sb.AppendLine();
	}

	public void ImplVariableSyntax(string prefix, string name, string initial = null)
	{
		Indent();
		
		sb.Append(prefix + " ");
		
		sb.Append(name);
		
		if (!string.IsNullOrEmpty(initial))
		{
			sb.AppendFormat(" = {0}", initial);
		}
		
		sb.AppendLine(";");
	}
	
	public void ImplGeneralSyntax(string prefix, string text, string suffix = null)
	{
		Indent();
		
		if (!string.IsNullOrEmpty(prefix))
		{
			sb.Append(prefix);
		}
		
		sb.Append(text);
		
		if (!string.IsNullOrEmpty(suffix))
		{
			sb.Append(suffix);
		}
		
		sb.AppendLine();
	}
}
