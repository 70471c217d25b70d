/*
 * Reads a CSV data table stored as a Unity TextAsset and writes a C# source file that declares a
 * data class and a table class for it. GenerateEx parses the header names against the first data
 * row through the recursive CheckDataFieldEx. That method splits each column name into segments
 * and records fields, nested classes and array ranks in a shared static dictionary of
 * DataFieldInfo. BuildClassScript then walks that tree and emits a readonly field per entry, plus
 * one class per class-typed field. GenerateEx then appends a TableData subclass and writes the
 * text to disk, clearing the dictionary at the start of every call, so calls must not overlap.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 게임 데이터 클래스 템플릿 클래스
/// (*** 주의: 파일명과 클래스명을 서로 다르게 하지 마십시오. ***) 
/// </summary>
public class NHGenerateGameDataClassTemplate {

	/// <summary>
	/// Default prefix for the generated table class name, used by the overloads that take no
	/// prefix.
	/// </summary>
	public const string DATACLASS_PREFIX = "Table";

	/// <summary>
	/// Root of the field tree for the table being generated; static state shared by every call,
	/// filled by CheckDataFieldEx and read by BuildClassScript.
	/// </summary>
	private static Dictionary<string, DataFieldInfo> dataFieldInfoDict = new Dictionary<string, DataFieldInfo>();

	private static void LogDataFieldDict(Dictionary<string, DataFieldInfo> dataFieldInfoDict, string title) {
		// Concatenates each top-level field's indented dump, nested class fields included by
		// DataFieldInfo.ToString, one entry per line.
		StringBuilder sb = new StringBuilder();
		foreach (var item in dataFieldInfoDict) {
			sb.Append(item.Value.ToString());
			sb.AppendLine();
		}
	}

	/// <summary>
	/// 스크립트 파일을 생성합니다. [확장: 파싱 언더바 옵션]
	/// </summary>
	/// <param name="dataPath"></param>
	/// <param name="outputClassPath"></param>
	public static bool GenerateEx(string dataPath, string outputClassPath, bool parsingUnderline) {
		// The overloads below fill defaults: the Table prefix and underscore splitting turned on.
		return GenerateEx(dataPath, outputClassPath, DATACLASS_PREFIX, parsingUnderline);
	}

	public static bool GenerateEx(string dataPath, string outputClassPath, string classPrefix) {
		return GenerateEx(dataPath, outputClassPath, classPrefix, true);
	}

	public static bool GenerateEx(string dataPath, string outputClassPath) {
		return GenerateEx(dataPath, outputClassPath, DATACLASS_PREFIX, true);
	}

	public static bool GenerateEx(string dataPath, string outputClassPath, string classPrefix, bool parsingUnderline) {
		// Returns false without touching the shared dictionary or the output file when the asset
		// cannot be loaded.
		TextAsset dataText = NHAssets.Load<TextAsset>(dataPath);
		if (dataText == null) {
			return false;
		}
		// Drops fields left from a previous table so they are not emitted into this one.
		dataFieldInfoDict.Clear();
		// 데이터 필드 정보 파싱 시, 배열에 대한 크기 변경 문제, 그리고 ()은 첫번째 Row Value에서 체크하면 됨.. 그러나, 빈 문자열은 아예 체크를 못함..
		// 예를 들어 ValueArray 다음에 ClassArray가 나온다든가... 이런 문제.
		// 배열 정보는 두 번째 행에서만 파싱하도록 함.
		using (MemoryStream ms = new MemoryStream(dataText.bytes)) {
			using (TextReader reader = new StreamReader(ms, Encoding.UTF8)) {
				NHCSVParser parser = new NHCSVParser(reader);
				parser.ReadHeader(0);
				// Only the first data row is read, and its cells decide the element type (int,
				// float or string) of every leaf field, so a blank cell there makes the field a
				// string.
				parser.ReadLine();
				foreach (var item in parser.Headers) {
					string columnName = item;
					// A copy of the header is passed by ref because CheckDataFieldEx consumes it
					// segment by segment; a null current field and false isFieldBegan start or
					// reuse a top-level field.
					CheckDataFieldEx(dataFieldInfoDict, null, ref columnName, parser.GetStringValue(item), false, parsingUnderline);
				}
				LogDataFieldDict(dataFieldInfoDict, Path.GetFileNameWithoutExtension(outputClassPath));
			}
		}
		using (NHScriptBuilder sb = new NHScriptBuilder()) {
			string dataClassName = NHCommonUtils.Fmt("Data{0}", NHCommonUtils.GetFileNameWithoutExtension(dataPath));
			sb.AppendLine("using UnityEngine;");
			sb.AppendLine("using System;");
			sb.AppendLine("using System.Collections;");
			sb.AppendLine("using System.Collections.Generic;");
			sb.AppendLine();
			BuildClassScript(sb, dataFieldInfoDict, dataClassName, true, dataPath);
			// 테이블 클래스
			{
				string tableClassName = dataClassName.Substring(4);    // Data만 제거..(Data15StageWaveInfoInWorldAndStage => Table15StageWaveInfoInWorldAndStage)
				// With the default prefix and a data class DataMonster this yields TableMonster,
				// declared below as deriving from TableData<TableMonster, DataMonster>.
				tableClassName = String.Format("{0}{1}", classPrefix, tableClassName);
				sb.AppendLine();
				sb.AppendLine();
				sb.ImplClassSyntax("public class", tableClassName, String.Format("TableData<{0}, {1}>", tableClassName, dataClassName));
				sb.BeginBracket();
				// Emits an empty Init override holding a to-do note as the place for extra
				// processing of the loaded data.
				sb.ImplMethodSyntax("protected override void", "Init");
				sb.BeginBracket();
				sb.ImplGeneralSyntax("// ToDo: ", "데이터에 대한 추가 가공 작업을 여기서 합니다.");
				sb.AppendLine();
				sb.EndBracket();
				sb.EndBracket(String.Format(" // class {0}", tableClassName));
				sb.AppendLine();
				sb.AppendLine();
			}
			string scriptCode = sb.ScriptCode;
			// Overwrites any existing file at outputClassPath; true is returned only after the
			// write.
			File.WriteAllText(outputClassPath, scriptCode);
		}
		return true;
	}

	/// <summary>
	/// [재귀]
	/// 데이터 클래스(DATA 클래스, SubClass or 내부 클래스) 스크립트 구문을 빌드합니다.
	/// </summary>
	/// <param name="sb"></param>
	/// C#, protobuf에서 가능한 배열 형태: jagged array 파싱, 계단형 배열 파싱, 사각형 배열 파싱, 가지런하지 않은 배열(F의 문서  14.2절 참조), 사각형 배열 파싱의 특별한 경우로 다차원 배열 파싱(int[][]; int[][][]; float[][][][]; string[][][][][][])
	static void BuildClassScript(NHScriptBuilder sb, Dictionary<string, DataFieldInfo> dataFieldInfoDict, string dataClassName, bool isMainDataClass = false, string dataPath = "") {
		// Fields are written in dictionary order; an Invalid entry matches no case in the switch
		// and produces no field.
		sb.AppendLine();
		sb.ImplClassSyntax("public class", dataClassName);
		sb.BeginBracket();
		// 메인 데이터 파일이면, 파일 경로 상수 변수 추가.. 
		if (isMainDataClass) {
			// Only the top-level call writes DATA_PATH with the source asset path; the recursive
			// calls for sub-classes leave isMainDataClass false.
			sb.ImplGeneralSyntax("// ", NHCommonUtils.Fmt("{0} 클래스에서 참조하는 데이터 파일 경로명.", dataClassName));
			sb.ImplGeneralSyntax("// ", "*** 주의 : 'DATA_PATH' 상수 이름을 변경하지 마십시오. ***");
			sb.ImplGeneralSyntax("public const string ", "DATA_PATH = ", NHCommonUtils.Fmt("\"{0}\";", dataPath));
			sb.AppendLine();
		}
		foreach (var item in dataFieldInfoDict) {
			DataFieldInfo fieldInfo = item.Value;
			switch (fieldInfo.type) {
				case NHGenerateGameDataClassTemplate.DataFieldType.ValueType:
				case NHGenerateGameDataClassTemplate.DataFieldType.ClassType: {   // 아주 잘못된 것은 FieldInfo.type 내부에서 이미 걸렀음..
						string varType = fieldInfo.typeName;
						if (fieldInfo.type == NHGenerateGameDataClassTemplate.DataFieldType.ClassType) {
							// A class-typed field is typed as the enclosing class name plus the
							// field name, e.g. Weapon inside DataHero becomes DataHero_Weapon,
							// matching the class emitted by the recursion below.
							varType = NHCommonUtils.Fmt("{0}_{1}", dataClassName, fieldInfo.typeName);
							sb.ImplGeneralSyntax("[GameDataField(\"", fieldInfo.name, "\")]");
						}
						const string readonlyKeyword = "public readonly ";
						string varTypePrefix = NHCommonUtils.Fmt("{0}{1}", readonlyKeyword, varType);
						sb.ImplVariableSyntax(varTypePrefix, fieldInfo.name);
					}
					break;
				case NHGenerateGameDataClassTemplate.DataFieldType.ValueArrayType:
				case NHGenerateGameDataClassTemplate.DataFieldType.ClassArrayType: {
						string elemName = fieldInfo.typeName;
						if (fieldInfo.type == NHGenerateGameDataClassTemplate.DataFieldType.ClassArrayType) {
							elemName = NHCommonUtils.Fmt("{0}_{1}", dataClassName, fieldInfo.typeName);
						}
						// One [] per recorded rank, giving a jagged array type.
						string souffix = NHCommonUtils.Repeat("[]", fieldInfo.rankSizes.Length);
						StringBuilder sbBracketField = new StringBuilder();
						// Attribute arguments are the field name followed by each stored rank
						// number; for Stat with rankSizes {3, 2} and float cells the output is
						// [GameDataField("Stat", 3, 2)] public readonly float[][] Stat.
						sbBracketField.AppendFormat("{0}\", ", fieldInfo.name);
						int rankCount = fieldInfo.rankSizes.Length;
						for (int i = 0; i < rankCount; i++) {
							if (i < rankCount - 1) {
								sbBracketField.AppendFormat("{0}, ", fieldInfo.rankSizes[i]);
							} else {
								sbBracketField.AppendFormat("{0}", fieldInfo.rankSizes[i]);
							}
						}
						sb.ImplGeneralSyntax("[GameDataField(\"", sbBracketField.ToString(), ")]");
						const string readonlyKeyword = "public readonly ";
						string varTypePrefix = NHCommonUtils.Fmt("{0}{1}{2}", readonlyKeyword, elemName, souffix);
						sb.ImplVariableSyntax(varTypePrefix, fieldInfo.name);
					}
					break;
			}
		}
		// Sub-classes are written after this class closes, as top-level classes rather than nested
		// ones.
		sb.EndBracket(NHCommonUtils.Fmt(" // class {0}", dataClassName));
		sb.AppendLine();
		// 내부 SubClass들을 위해 재귀..
		foreach (var item in dataFieldInfoDict) {
			DataFieldInfo fieldInfo = item.Value;
			if (fieldInfo.type != NHGenerateGameDataClassTemplate.DataFieldType.ClassType && fieldInfo.type != NHGenerateGameDataClassTemplate.DataFieldType.ClassArrayType) {   // 아주 잘못된 것은 FieldInfo.type 내부에서 이미 걸렀음..
				continue;
			}
			// The child name extends the current class name, so deeper levels chain, e.g.
			// DataHero_Weapon_Stat.
			BuildClassScript(sb, fieldInfo.classFields, NHCommonUtils.Fmt("{0}_{1}", dataClassName, fieldInfo.typeName));
		}
	}

	/// <summary>
	/// Field 값에 대한 Type 유추(테스트 방식: int, float, string)
	/// </summary>
	/// <param name="sValue"></param>
	/// <returns></returns>
	static Type CheckFieldType(string sValue) {
		object value = null;
		return CheckFieldType(sValue, out value);
	}

	/// <summary>
	/// Field 값에 대한 Type 유추(테스트 방식: int, float, string)
	/// </summary>
	/// <param name="sValue"></param>
	/// <returns></returns>
	static Type CheckFieldType(string sValue, out object value) {
		// Starts as the raw string; int is tried before float, so "3" becomes int 3, "3.5" becomes
		// float, and anything else, empty included, stays a string.
		value = sValue;
		Type elemType = typeof(string);
		int intValue = 0;
		float floatValue = 0.0f;
		if (int.TryParse(sValue, out intValue)) {
			elemType = typeof(int);
			value = intValue;
		} else if (float.TryParse(sValue, out floatValue)) {
			elemType = typeof(float);
			value = floatValue;
		}
		return elemType;
	}

	/// <summary>
	/// 스크립트 내부에 사용할 Type 이름을 얻습니다.
	/// </summary>
	/// <param name="type"></param>
	/// <returns></returns>
	static string TypeToString(Type type) {
		// Maps the CLR names of the three types CheckFieldType can produce to C# keywords; any
		// other type keeps its CLR name.
		string typeName = type.Name;
		switch (typeName) {
			case "String":
				return "string";
			case "Int32":
				return "int";
			case "Single":
				return "float";
		}
		return type.Name;
	}

	static string Cutting(ref string src, string token) {
		// Returns the part before the first token and leaves the part after it in src, e.g.
		// "Hero_Weapon_Stat" with "_" returns "Hero" and leaves "Weapon_Stat"; without the token
		// the whole string is returned and src becomes empty, which callers read as the last
		// segment.
		string cutted = string.Empty;
		int index = src.IndexOf(token);
		if (index < 0) {
			cutted = src;
			src = string.Empty;
		} else {
			cutted = src.Substring(0, index);
			src = src.Substring(index + token.Length, src.Length - (index + token.Length));
		}
		return cutted;
	}

	/// <summary>
	/// Each call consumes one segment of sColumnName. A name segment starts a field in
	/// fieldInfoDict, or, after a field began, turns it into a class and restarts in its
	/// classFields; an int segment adds an array rank. Returns false when the name runs out, which
	/// lets the leaf become a ValueType.
	/// </summary>
	static bool CheckDataFieldEx(Dictionary<string, DataFieldInfo> fieldInfoDict, DataFieldInfo currentFieldInfo, ref string sColumnName, string sValue, bool isFieldBegan, bool parsingUnderline = true) {
		bool isFieldRecognized = true;  // Field가 계속 진행중인가(True 여부)?
		// Kept before cutting so a name segment met after a field began can be replayed as the
		// first segment of a child field.
		string strOriginalColumnName = sColumnName;
		string tempColName = string.Empty;
		// '_'가 있으면?
		tempColName = Cutting(ref sColumnName, parsingUnderline ? "_" : "\0"); // 언더바로 끊음..
		// An empty first segment, from a leading or doubled underscore, falls back to the
		// remainder; an empty column name returns false without adding a field.
		if (string.IsNullOrEmpty(tempColName)) {
			tempColName = sColumnName;    // _가 없는 Column(날먹형)에서는 Cutting 안의 src에 값이 NULL로 들어감. 따라서, var tempColName에 넣어 주어야 함..
			if (string.IsNullOrEmpty(tempColName)) {
				return false;
			}
		}
		// 배열..
		int nNumberPlaceIndex = -1;
		if (parsingUnderline) {
			if (NHCommonUtils.TryTrimNumbersEnd(tempColName, out tempColName, out nNumberPlaceIndex)) {    // . . . ... 다시 붙임. (Hero_Weapon_Stat_00 => Hero_01_Weapon_Stat_00 => Hero_01_01_Weapon_Stat_00)
				// When trailing digits are split off the segment, the number goes back to the
				// front of the remainder as its own segment, so the next call reads it as an array
				// index.
				sColumnName = NHCommonUtils.Fmt("{0}_{1}", nNumberPlaceIndex, sColumnName);
			}
		}
		object parsedValue = null;
		// The segment, not the cell value, picks the branch: text is a field name, an int is an
		// array index, and a float segment matches neither branch.
		Type elemType = CheckFieldType(tempColName, out parsedValue);
		if (elemType == typeof(string)) {   // Class or ... 
			if (isFieldBegan == false) {    // 아직 시작 점인가? -> Begin Class: tempColName을 이름으로 갖는 Field부터 시작..
				if (fieldInfoDict.ContainsKey(tempColName) == false) {
					currentFieldInfo = new DataFieldInfo();
					currentFieldInfo.name = tempColName;
					currentFieldInfo.type = DataFieldType.Invalid;
					currentFieldInfo.rankSizes = null;
					currentFieldInfo.makingRankSizes = false;
					currentFieldInfo.rankSizesIndex = 0;

					fieldInfoDict.Add(tempColName, currentFieldInfo);
				} else {
					currentFieldInfo = fieldInfoDict[tempColName];
					// A field repeated in a later column is reused; resetting rankSizesIndex makes
					// that column's indices overwrite the rank slots from the start.
					currentFieldInfo.rankSizesIndex = 0;
					// 배열에서 Class로 변경되는 경우는 없고, Class에서 배열로 변경되어야 한다(2차원 배열 문제). 이는 다른 방식의 테이블로 유도할 수 밖에 없음..
				}
				// A single-segment name ends here unrecognized, so the check at the bottom makes
				// it a ValueType.
				if (string.IsNullOrEmpty(sColumnName)) {
					isFieldRecognized = false;
				} else {
					isFieldRecognized = CheckDataFieldEx(fieldInfoDict, currentFieldInfo, ref sColumnName, sValue, true, parsingUnderline);
				}
			} else { // 이미 시작한 경우 -> then ClassType으로 확정..
				// A name after indices, e.g. Items_0_Name, makes the field an array of classes;
				// rank collection stops, fixing the rank count at the indices seen so far.
				if (currentFieldInfo.type == DataFieldType.ValueArrayType) {
					currentFieldInfo.type = DataFieldType.ClassArrayType;
					currentFieldInfo.makingRankSizes = false;
					currentFieldInfo.rankSizesIndex = 0;
				} else if (currentFieldInfo.type != DataFieldType.ClassArrayType) {
					currentFieldInfo.type = DataFieldType.ClassType;
					currentFieldInfo.elemType = null;
					currentFieldInfo.rankSizes = null;
					currentFieldInfo.makingRankSizes = false;
					currentFieldInfo.rankSizesIndex = 0;
				}
				if (currentFieldInfo.classFields == null) {
					currentFieldInfo.classFields = new Dictionary<string, DataFieldInfo>();
				}
				if (string.IsNullOrEmpty(strOriginalColumnName)) {
					isFieldRecognized = false;
				} else {
					// Restarts in the child dictionary with the segment just read, so Hero_Weapon
					// creates Weapon inside Hero's classFields.
					isFieldRecognized = CheckDataFieldEx(currentFieldInfo.classFields, null, ref strOriginalColumnName, sValue, false, parsingUnderline);
				}
			}
		} else if (elemType == typeof(int)) { // Array?
			// First index on a field: a value or new field becomes a value array, a class becomes
			// a class array, and rank sizes start being collected.
			if (currentFieldInfo.type != DataFieldType.ClassArrayType && currentFieldInfo.type != DataFieldType.ValueArrayType) {
				if (currentFieldInfo.type == DataFieldType.Invalid || (int)currentFieldInfo.type == (int)DataFieldType.ValueType) {
					currentFieldInfo.type = DataFieldType.ValueArrayType;
				} else { // ClassType!? 2차원 배열...
					currentFieldInfo.type = DataFieldType.ClassArrayType;
				}
				currentFieldInfo.makingRankSizes = true;
				currentFieldInfo.rankSizesIndex = 0;
			}
			currentFieldInfo.elemType = CheckFieldType(sValue);
			// 배열 크기 갱신..
			if (currentFieldInfo.makingRankSizes) {
				int length = 0;
				if (currentFieldInfo.rankSizes != null) {
					length = currentFieldInfo.rankSizes.Length;
				}
				Array.Resize(ref currentFieldInfo.rankSizes, length + 1);
			}
			// Stores the index as written, so columns Stat_3_2 then Stat_3_3 leave rankSizes at
			// {3, 3}: the field's last column sets the values.
			currentFieldInfo.rankSizes[currentFieldInfo.rankSizesIndex] = (int)parsedValue;
			currentFieldInfo.rankSizesIndex += 1;
			// Last segment: ends the rank walk and resets the index for the field's next column.
			if (string.IsNullOrEmpty(sColumnName)) {
				currentFieldInfo.makingRankSizes = false;
				currentFieldInfo.rankSizesIndex = 0;
				isFieldRecognized = false;
			} else {
				isFieldRecognized = CheckDataFieldEx(fieldInfoDict, currentFieldInfo, ref sColumnName, sValue, true, parsingUnderline);
			}
		}
		// A field still unclassified when its name runs out becomes a plain value typed from the
		// cell; arrays and classes keep their type.
		if (isFieldRecognized == false && currentFieldInfo.type == DataFieldType.Invalid) {
			currentFieldInfo.type = DataFieldType.ValueType;
			currentFieldInfo.elemType = CheckFieldType(sValue);
			currentFieldInfo.rankSizes = null;
			currentFieldInfo.classFields = null;
			currentFieldInfo.makingRankSizes = false;
			currentFieldInfo.rankSizesIndex = 0;
		}
		return isFieldRecognized;
	}

	protected class ArrayItemInfo {
		public Type type;
		public string name;

		public ArrayItemInfo(string name, Type type) {
			this.name = name;
			this.type = type;
		}
	}

	protected class SubClassInfo {
		public List<ArrayItemInfo> fields;
		public int totalArraySize;

		public SubClassInfo() {
			fields = new List<ArrayItemInfo>();
			totalArraySize = 0;
		}

		public int FieldCount {
			get {
				return fields.Count;
			}
		}

		public bool ContainsName(string name) {
			return ItemByName(name) != null;
		}

		public ArrayItemInfo ItemByName(string name) {
			return fields.Find(item => string.Equals(item.name, name));
		}

		public static string CreateSubClassName(string dataClassName, int index) {
			// Pads the index to two digits: ("DataHero", 3) gives DataHero_03.
			return string.Format("{0}_{1:00}", dataClassName, index);
		}

		public static string CreateSubClassVariableName(string dataClassName, int index) {
			// Only the index is used by the format: ("DataHero", 3) gives array_03 whatever the
			// class name.
			return string.Format("array_{1:00}", dataClassName, index);
		}
	}

	private class IndexInfo {
		public int position;
		public int value;

		public IndexInfo(int position, int value) {
			this.position = position;
			this.value = value;
		}
	}

	/// <summary>
	/// One node of the field tree: type decides how BuildClassScript emits it, rankSizes holds the
	/// numbers written into array attributes, classFields holds a class's children, and
	/// makingRankSizes with rankSizesIndex track the array walk across columns.
	/// </summary>
	public class DataFieldInfo {
		public DataFieldType type;
		public string name;
		public Type elemType;
		public int[] rankSizes;
		public Dictionary<string, DataFieldInfo> classFields;
		public bool makingRankSizes;
		public int rankSizesIndex;

		public string typeName {
			get {
				// Class types use their own field name, which BuildClassScript prefixes with the
				// enclosing class name; value types use the C# keyword of elemType.
				if (type == DataFieldType.ClassType || type == DataFieldType.ClassArrayType) {
					return name;
				}
				return TypeToString(elemType);
			}
		}

		public override string ToString() {
			return ToString(0);
		}

		public string ToString(int indent) {
			// Four spaces per nesting level; child fields are printed with indent plus one.
			string strIndent = NHCommonUtils.Repeat(" ", indent * 4);
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("{0}*** {1} ***\r\n", strIndent, name);
			sb.AppendFormat("{0}[DataFieldType]: type = {1}\r\n", strIndent, type);
			sb.AppendFormat("{0}[string]: name = {1}\r\n", strIndent, name);
			sb.AppendFormat("{0}[Type]: elemType = {1}\r\n", strIndent, elemType != null ? elemType.Name : "null");
			sb.AppendFormat("{0}[int[]]: rankSizes = ", strIndent);
			if (rankSizes == null) {
				sb.Append("null\r\n");
			} else {
				sb.Append("{ ");
				int rankCount = rankSizes.Length;
				for (int i = 0; i < rankCount; i++) {
					if (i == rankCount - 1) {
						sb.AppendFormat("{0} ", rankSizes[i]);
					} else {
						sb.AppendFormat("{0}, ", rankSizes[i]);
					}
				}
				sb.Append("}\r\n");
			}
			sb.AppendFormat("{0}[D<string, Type>]: classFields = {1}\r\n", strIndent, classFields != null ? classFields.Count.ToString() : "null");
			if (classFields != null) {
				foreach (var item in classFields) {
					sb.Append(item.Value.ToString(indent + 1));
				}
			}
			return sb.ToString();
		}
	}

	public enum DataFieldType {
		/// <summary>
		/// Marks a field created from a name segment that no later segment, nor the end of its
		/// name, has classified yet.
		/// </summary>
		Invalid = -1,
		ValueType = 0,
		ClassType = 1,
		ValueArrayType = 2,
		ClassArrayType = 3,
	}
}
