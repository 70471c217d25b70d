/*
 * Builds objects from a game-data table by matching its header column names to fields through
 * reflection. Import loads the asset through Parsing, which hands each data line to ParseClass.
 * ParseClass creates an instance and fills each field through ParseField, which reads scalar cells
 * by name and recurses into arrays and nested classes. It uses the same naming the exporter
 * writes. Field metadata is cached per type during one Import and cleared afterwards, and
 * StrictMode decides whether a missing column throws or gives a default.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Object =UnityEngine.Object;
using System.Reflection;

/// <summary>
/// Import stores its result in data, while each conversion to T[] parses the asset again and leaves
/// data unchanged.
/// </summary>
public class NHGameDataImporter<T> where T : class, new()
{
	public string dataPath;
	public T[] data;

	public NHGameDataImporter(string dataPath)
	{
		this.dataPath = dataPath;
	}

	public NHGameDataImporter(string dataPath, bool importImmediately)
	{
		this.dataPath = dataPath;
		if(importImmediately)
			Import();
	}

	public T[] Import()
	{
		data = NHGameDataImporter.Import<T>(dataPath, null);
		return data;
	}

	public static implicit operator T[](NHGameDataImporter<T> importer)
	{
		return NHGameDataImporter.Import<T>(importer.dataPath);
	}
}
public static class NHGameDataImporter
{
	#region temp
	/// <summary>
	/// If a field has NoneGameDataField, it is marked excluded and its GameDataField attribute is
	/// not read.
	/// </summary>
	public class DataFieldInfo
	{
		public FieldInfo fieldInfo;
		public bool isNoneGameField;
		public GameDataFieldAttribute gameDataField;
		
		public DataFieldInfo(FieldInfo fieldInfo)
		{
			this.fieldInfo = fieldInfo;
			this.isNoneGameField = fieldInfo.IsDefined(typeof(NoneGameDataFieldAttribute), true);
			if(this.isNoneGameField==false && fieldInfo.IsDefined(typeof(GameDataFieldAttribute), true))
			{
				var attrs = fieldInfo.GetCustomAttributes(typeof(GameDataFieldAttribute), true) as GameDataFieldAttribute[];
				if(attrs!=null && attrs.Length > 0)
					this.gameDataField = attrs[0];
			}
		}
	}
	#endregion
	
	#region member fields
	/// <summary>
	/// This setting is shared by every import. When true, a missing column throws
	/// KeyNotFoundException; when false, the field gets 0, an empty string, false or the first enum
	/// value.
	/// </summary>
	public static bool StrictMode = true;
	/// <summary>
	/// The dictionary is created on first use, keyed by the type's Name, and emptied by
	/// ClearCachedFields at the end of each Import.
	/// </summary>
	static Dictionary<string, DataFieldInfo[]> typeFieldsDict = null;
	#endregion
	
	static DataFieldInfo[] GetCachedFields(Type classType)
	{
		if(typeFieldsDict==null)
		{
			typeFieldsDict = new Dictionary<string, DataFieldInfo[]>();
		}
		if(typeFieldsDict.ContainsKey(classType.Name)==false)
		{
			// Without DeclaredOnly, reflection also returns inherited non-private fields, but not
			// private fields declared in base classes.
			FieldInfo[] fields = classType.GetFields(BindingFlags.Instance|BindingFlags.Public|BindingFlags.NonPublic);
			DataFieldInfo[] dataFieldInfos = new DataFieldInfo[fields.Length];
			for(int i=0, cnt=fields.Length; i<cnt; ++i)
			{
				dataFieldInfos[i] = new DataFieldInfo(fields[i]);
			}
			typeFieldsDict.Add(classType.Name, dataFieldInfos);
			return dataFieldInfos;
		}
		return typeFieldsDict[classType.Name];
	}
	static void ClearCachedFields()
	{
		if(typeFieldsDict==null) return;
		typeFieldsDict.Clear();
		typeFieldsDict = null;
	}
	
	
	/// <summary>
	/// Progress is reported before loading (0 of 0), after each line, and at the end with current
	/// equal to total. totalCount comes from parser.HeadersCount in the preload hook, which runs
	/// after the header is read and before any line.
	/// </summary>
	public static T[] Import<T>(string dataPath, Action<string, string, int, int> onProgress=null) where T: class, new()
	{
		int totalCount=0,currentCount=0;
		if(onProgress!=null)
		{
			onProgress("데이터 불러오기", NHCommonUtils.Fmt("{0} 읽어오는 중...", Path.GetFileName(dataPath)), currentCount, totalCount);
		}
		var dataList = new List<T>();
		Parsing(dataPath, 
			 parser=>{
				#region parse & add instance to list
				// Each line starts a fresh counter; cells are found by name, so the counter only
				// tallies the cells consumed.
				int index = 0;
				T data = ParseClass<T>(parser, ref index);
				dataList.Add(data);
				#endregion
				
				++currentCount;
				if(onProgress!=null)
				{
					onProgress("데이터 불러오기", NHCommonUtils.Fmt("{0} 읽어오는 중...", Path.GetFileName(dataPath)), currentCount, totalCount);
				}
				
				return true;
			 },
			 parser=>{
				totalCount = parser.HeadersCount;
			}
			 );
		// The cache is cleared only after parsing finishes; an exception leaves it filled for the
		// next import.
		ClearCachedFields();
		if(onProgress!=null)
		{
			onProgress("데이터 불러오기", NHCommonUtils.Fmt("{0} 읽어오는 중...", Path.GetFileName(dataPath)), totalCount, totalCount);
		}
		
		return dataList.ToArray();
	}
	
	public static void Parsing(string path, Func<NHCSVParser, bool> importMethod, Action<NHCSVParser> onPreload=null)
	{
		var textAsset = NHAssets.Load<TextAsset>(BundleType.GameData, path);
		using(var stream = new MemoryStream(textAsset.bytes))
		{
			using(TextReader reader = new StreamReader(stream, Encoding.UTF8))
			{
				var parser = new NHCSVParser(reader);
				parser.ReadHeader(0);

				if(onPreload!=null)
				{
					onPreload(parser);
				}
				
				// Reading stops at the end of input or when importMethod returns false; Import's
				// method always returns true.
				while(parser.ReadLine())
				{
					if(!importMethod(parser)) break;
				}
			}
		}
	}
	
	
	/// <summary>
	/// Returns null when the field is missing or has no GameDataField attribute, otherwise the
	/// first attribute, inherited ones included.
	/// </summary>
	public static GameDataFieldAttribute FindGameDataAttribute(Type classType,string fieldName)
	{
		var fieldInfo = classType.GetField(fieldName, BindingFlags.Instance|BindingFlags.Public|BindingFlags.NonPublic);
		if(fieldInfo==null) return null;

		return FindGameDataAttribute(fieldInfo);
	}

	public static GameDataFieldAttribute FindGameDataAttribute(FieldInfo fieldInfo)
	{
		GameDataFieldAttribute[] attrs = (GameDataFieldAttribute[])fieldInfo.GetCustomAttributes(typeof(GameDataFieldAttribute), true);
		if(attrs==null || attrs.Length==0)
		{
			return null;
		}
		else
		{
			return attrs[0];
		}
	}
	public static bool IsNoneGameDataField(FieldInfo fieldInfo)
	{
		return fieldInfo.IsDefined(typeof(NoneGameDataFieldAttribute), true);
	}
	/// <summary>
	/// Returns the attribute name, or the field name when there is no attribute, and sets rankSizes
	/// to the attribute's sizes or null. No prefix is added here.
	/// </summary>
	public static string GetFieldInfoDetail(FieldInfo fieldInfo, out int[] rankSizes)
	{
		string columnName = fieldInfo.Name;
		Type fieldType = fieldInfo.FieldType;
		
		GameDataFieldAttribute attrType = null;
		if(fieldInfo.IsDefined(typeof(GameDataFieldAttribute), true))
		{
			var attrs = fieldInfo.GetCustomAttributes(typeof(GameDataFieldAttribute), true) as GameDataFieldAttribute[];
			if(attrs!=null && attrs.Length >= 1)
			{
				attrType = attrs[0];
			}
		}
		
		rankSizes = null;
		if(attrType!=null)
		{
			columnName = attrType.name;
			rankSizes = attrType.rankSizes;
		}
		return columnName;
	}
	
	
	public static T ParseClass<T>(NHCSVParser parser, ref int columnIndex) where T: class, new()
	{
		return (T)ParseClass(parser, ref columnIndex,  typeof(T), string.Empty);
	}
	
	/// <summary>
	/// classType needs a public parameterless constructor for Activator.CreateInstance. Every field
	/// that is not excluded is parsed with the shared columnIndex, so nested classes continue the
	/// same count.
	/// </summary>
	public static object ParseClass(NHCSVParser parser, ref int columnIndex, Type classType, string prefix="")
	{
		var instance = Activator.CreateInstance(classType);
		
		var typeFields = GetCachedFields(classType);
		DataFieldInfo fieldInfo = null;
		
		if(typeFields==null) return null;
		
		int fieldsLength = typeFields.Length;
		for(int i=0; i<fieldsLength; ++i)
		{
			fieldInfo = typeFields[i];
			if(fieldInfo.isNoneGameField)
			{
				continue;
			}
			
			object fieldValue = ParseField(parser, ref columnIndex, instance.GetType(), instance, fieldInfo, prefix);
			fieldInfo.fieldInfo.SetValue(instance, fieldValue);
		}
		return instance;
	}
	
	public static object ParseField(NHCSVParser parser, ref int columnIndex, Type classType, object classInstance, DataFieldInfo dataFieldInfo, string prefix="")
	{
		int[] rankSizes = null;
		// A prefix of "stat" and a field "hp" read the column "stat_hp", matching the exporter's
		// header.
		string columnName = dataFieldInfo.fieldInfo.Name;
		if(dataFieldInfo.gameDataField!=null)
		{
			columnName = dataFieldInfo.gameDataField.name;
			rankSizes = dataFieldInfo.gameDataField.rankSizes;
		}
		if(!string.IsNullOrEmpty(prefix))
			columnName = string.Format("{0}_{1}", prefix, columnName);
		
		return ParseField(parser, ref columnIndex, dataFieldInfo.fieldInfo.FieldType, columnName, rankSizes, 0);
	}
	
	
	public static object ParseField(NHCSVParser parser, ref int columnIndex, Type fieldType, string columnName, int[] rankSizes, int rankSizesIndex)
	{
		object value = null;
		
		// Each scalar branch looks up the named column, throws or defaults per StrictMode when it
		// is absent, and then advances columnIndex by one.
		if(fieldType == typeof(System.Int32))
		{
			if(parser.ContainsKey(columnName)==false)
			{
				if(StrictMode)
				{
					throw new KeyNotFoundException( NHCommonUtils.Fmt("[Key:{0}]", columnName) );
				}
				else
				{
					value = 0;
				}
			}
			else
			{
				value = parser.GetIntValue(columnName);
			}
			
			++columnIndex;
		}
		else if(fieldType == typeof(System.Int16))
		{
			if(parser.ContainsKey(columnName)==false)
			{
				if(StrictMode)
				{
					throw new KeyNotFoundException( NHCommonUtils.Fmt("[Key:{0}]", columnName) );
				}
				else
				{
					value = (Int16)0;
				}
			}
			else
			{
				value = parser.GetShortValue(columnName);
			}
			
			++columnIndex;
		}
		else if(fieldType == typeof(System.Byte))
		{
			if(parser.ContainsKey(columnName)==false)
			{
				if(StrictMode)
				{
					throw new KeyNotFoundException( NHCommonUtils.Fmt("[Key:{0}]", columnName) );
				}
				else
				{
					value = (Byte)0;
				}
			}
			else
			{
				value = parser.GetByteValue(columnName);
			}
			
			++columnIndex;
		}
		else if(fieldType == typeof(System.String))
		{
			if(parser.ContainsKey(columnName)==false)
			{
				if(StrictMode)
				{
					throw new KeyNotFoundException( NHCommonUtils.Fmt("[Key:{0}]", columnName) );
				}
				else
				{
					value = string.Empty;
				}
			}
			else
			{
				value = parser.GetStringValue(columnName);
			}
			
			++columnIndex;
		}
		else if(fieldType == typeof(System.Single))
		{
			if(parser.ContainsKey(columnName)==false)
			{
				if(StrictMode)
				{
					throw new KeyNotFoundException( NHCommonUtils.Fmt("[Key:{0}]", columnName) );
				}
				else
				{
					value = (float)0f;
				}
			}
			else
			{
				value = parser.GetFloatValue(columnName);
			}
			
			++columnIndex;
		}
		else if(fieldType == typeof(System.Boolean))
		{
			if(parser.ContainsKey(columnName)==false)
			{
				if(StrictMode)
				{
					throw new KeyNotFoundException( NHCommonUtils.Fmt("[Key:{0}]", columnName) );
				}
				else
				{
					value = (bool)false;
				}
			}
			else
			{
				// A nonzero integer means true; any other text is true only for yes or true in any
				// letter case. So "2" and "Yes" give true, while "0" and "no" give false. A number
				// too big for int throws an uncaught OverflowException.
				var columnValue = parser.GetStringValue(columnName);
				int intValue = 0;
				bool checkTrueFalse = false;
				try
				{
					intValue = int.Parse(columnValue, 
					                     System.Globalization.NumberStyles.Integer,
					                     System.Globalization.CultureInfo.InvariantCulture);
				}
				catch(FormatException)
				{
					checkTrueFalse = true;
				}
				if(checkTrueFalse)
				{
					var lowered = columnValue.ToLower();
					value = string.Equals(lowered, "yes") || string.Equals(lowered, "true")
						? true
						: false;
				}
				else
				{
					value = (intValue == 0) ? (false) : (true);
				}
				
			}
			
			++columnIndex;
		}
		else if(fieldType == typeof(System.Enum) || fieldType.BaseType == typeof(System.Enum))
		{
			if(parser.ContainsKey(columnName)==false)
			{
				if(StrictMode)
				{
					throw new KeyNotFoundException( NHCommonUtils.Fmt("[Key:{0}]", columnName) );
				}
				else
				{
					// Enum.GetValues sorts members by unsigned value, so this is the member with
					// the lowest value, not the one declared first.
					value = System.Enum.GetValues(fieldType).GetValue(0);
				}
			}
			else
			{
				var strValue = parser.GetStringValue(columnName);
				int intValue = 0;
				// A numeric cell is turned into a member name first: with {A=0, B=1}, "1" becomes
				// "B" and gives B. A number with no named member makes GetName return null, and
				// Enum.Parse then throws.
				if(int.TryParse(strValue, out intValue))
				{
					// get enum's underlying type
					var elemType = System.Enum.GetUnderlyingType(fieldType);

					// convert int to elemType
					var convertedValue = System.Convert.ChangeType(intValue, elemType);
					
					// convert converted value to name
					strValue = System.Enum.GetName(fieldType, convertedValue);
				}
				value = System.Enum.Parse(fieldType, strValue);
			}
			
			++columnIndex;
		}
		else if(fieldType.IsArray)
		{
			// 배열인자에 대한 검사 우선으로 처리
			if(rankSizes==null || rankSizes.Length==0)
			{
				throw new ArgumentNullException("데이터 맴버 변수가 배열 타입일 경우, GameDataField 속성에 차원 정보를 추가해야합니다.");
			}
			Type arrayElemType = fieldType.GetElementType();
			string columnFieldName = columnName;
			Array listValue = null;
			// This builds a one-dimensional array of rankSizes[rankSizesIndex] elements; jagged
			// element types take the next rank size.
			listValue = Array.CreateInstance(arrayElemType, rankSizes[rankSizesIndex]);
			for(int i=0, size=rankSizes[rankSizesIndex]; i<size; ++i)
			{
				// Each element first tries name_i and falls back to namei, so both exporter naming
				// styles load. Class or array elements have no column under the bare name, so they
				// always use the fallback; for example "reward" tries "reward_1", then "reward1".
				columnFieldName = string.Format("{0}_{1}", columnName, i+1);
				if(parser.ContainsKey(columnFieldName)==false)
				{
					columnFieldName = string.Format("{0}{1}", columnName, i+1);
				}
				listValue.SetValue(ParseField(parser, ref columnIndex, arrayElemType, columnFieldName, rankSizes, rankSizesIndex+1), i);
			}
			value = listValue;
		}
		else if(fieldType.IsArray==false && fieldType.IsClass==true)
		{
			value = ParseClass(parser, ref columnIndex, fieldType, columnName);
		}
		// A type that matches no branch returns null and uses no column.
		return value;
	}
}
