using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

/// <summary>
/// GameData 테이블(탭으로 구분된 텍스트) 읽기. NHGameDataExporter 가 쓰는 형식입니다 :
/// 첫 행은 컬럼 이름, 그 뒤로 한 행에 한 레코드. 행 끝의 빈 칸은 잘려서 저장되므로
/// 헤더보다 칸이 적은 행의 나머지 컬럼은 빈 값으로 읽습니다.
/// 따옴표로 감싼 칸은 줄바꿈과 탭을 담을 수 있고("" 는 따옴표 하나), 빈 행은 건너뜁니다.
/// 빈 칸의 숫자 값은 0 이고, 숫자가 아닌 값은 FormatException 을 냅니다.
/// </summary>
public class NHCSVParser
{
	const char SEPARATOR = '\t';
	const char QUOTE = '"';

	TextReader reader;
	List<string> headers = new List<string>();
	Dictionary<string, int> headerIndices = new Dictionary<string, int>();
	List<string> values = new List<string>();
	int lineNumber = 0;

	public NHCSVParser(TextReader reader)
	{
		this.reader = reader;
	}

	public IEnumerable<string> Headers { get { return headers; } }

	public int HeadersCount { get { return headers.Count; } }

	/// <summary>현재 행의 (파일에서의) 줄 번호. 1 부터.</summary>
	public int LineNumber { get { return lineNumber; } }

	/// <summary>
	/// headerRowIndex 개의 행을 건너뛴 다음 행을 헤더로 읽습니다.
	/// 같은 이름의 컬럼이 다시 나오면 처음 것을 씁니다.
	/// </summary>
	public void ReadHeader(int headerRowIndex)
	{
		headers.Clear();
		headerIndices.Clear();

		for (int i = 0; i < headerRowIndex; ++i)
		{
			if (ReadRecord() == null)
				return;
		}

		List<string> record = ReadRecord();
		if (record == null)
			return;

		for (int i = 0; i < record.Count; ++i)
		{
			string name = record[i].Trim();
			headers.Add(name);
			if (!headerIndices.ContainsKey(name))
				headerIndices.Add(name, i);
		}
	}

	/// <summary>
	/// 다음 레코드를 읽습니다. 빈 행은 건너뛰고, 더 읽을 행이 없으면 false.
	/// </summary>
	public bool ReadLine()
	{
		while (true)
		{
			List<string> record = ReadRecord();
			if (record == null)
			{
				values.Clear();
				return false;
			}

			if (record.Count == 1 && record[0].Trim().Length == 0)
				continue;

			values = record;
			return true;
		}
	}

	public bool ContainsKey(string columnName)
	{
		return headerIndices.ContainsKey(columnName);
	}

	/// <summary>
	/// 현재 행의 값. 헤더보다 짧은 행의 빠진 칸은 빈 문자열입니다.
	/// </summary>
	public string GetStringValue(string columnName)
	{
		int index;
		if (!headerIndices.TryGetValue(columnName, out index))
			throw new KeyNotFoundException(string.Format("[Key:{0}]", columnName));

		if (index >= values.Count)
			return string.Empty;

		return values[index];
	}

	public int GetIntValue(string columnName)
	{
		string value = GetNumberText(columnName);
		return value.Length == 0 ? 0 : int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
	}

	public short GetShortValue(string columnName)
	{
		string value = GetNumberText(columnName);
		return value.Length == 0 ? (short)0 : short.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
	}

	public byte GetByteValue(string columnName)
	{
		string value = GetNumberText(columnName);
		return value.Length == 0 ? (byte)0 : byte.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
	}

	public float GetFloatValue(string columnName)
	{
		string value = GetNumberText(columnName);
		return value.Length == 0 ? 0f : float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
	}

	string GetNumberText(string columnName)
	{
		string value = GetStringValue(columnName).Trim();
		if (value.Length > 0)
		{
			double dummy;
			if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out dummy))
				throw new FormatException(string.Format("[Line:{0}][Key:{1}] '{2}' is not a number", lineNumber, columnName, value));
		}
		return value;
	}

	/// <summary>
	/// 한 레코드를 칸 단위로 읽습니다. 따옴표 안의 줄바꿈은 레코드를 잇습니다. 파일 끝이면 null.
	/// </summary>
	List<string> ReadRecord()
	{
		string line = reader.ReadLine();
		if (line == null)
			return null;
		++lineNumber;

		List<string> record = new List<string>();
		StringBuilder cell = new StringBuilder();
		bool inQuote = false;
		bool quotedCell = false;
		int i = 0;

		while (true)
		{
			if (i >= line.Length)
			{
				if (inQuote)
				{
					// 따옴표 안의 줄바꿈 : 다음 줄로 이어집니다.
					string next = reader.ReadLine();
					if (next != null)
					{
						++lineNumber;
						cell.Append('\n');
						line = next;
						i = 0;
						continue;
					}
				}
				record.Add(cell.ToString());
				break;
			}

			char c = line[i];
			if (inQuote)
			{
				if (c == QUOTE)
				{
					if (i + 1 < line.Length && line[i + 1] == QUOTE)
					{
						cell.Append(QUOTE);
						++i;
					}
					else
					{
						inQuote = false;
					}
				}
				else
				{
					cell.Append(c);
				}
			}
			else if (c == SEPARATOR)
			{
				record.Add(cell.ToString());
				cell.Length = 0;
				quotedCell = false;
			}
			else if (c == QUOTE && cell.Length == 0 && !quotedCell)
			{
				inQuote = true;
				quotedCell = true;
			}
			else
			{
				cell.Append(c);
			}
			++i;
		}

		return record;
	}
}
