/*
 * Writes an array of objects as a tab-separated text file: one header row of column names, then
 * one row per object. The header comes from MakeClassNames/MakeFieldNames and the rows from
 * WriteClass/WriteField. Both pairs walk the same fields in the same base-first order with the
 * same type branches, so each cell lines up with its name. Nested classes flatten into prefixed
 * columns, and arrays expand to a fixed column count taken from GameDataField rank sizes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Reflection;
using Object =UnityEngine.Object;
public static class NHGameDataExporter
{
	public static bool Export<T>(string dataPath, T[] data, bool addArrayElemSeparatorExceptFirst=false) where T : class, new()
	{
		Type classType = typeof(T);

		StringBuilder names = new StringBuilder();
		StringBuilder sb = new StringBuilder();
		StringBuilder fileBuilder = new StringBuilder();

		// The header and every row share sb, which is cleared before each row; the trailing tab
		// left by each cell's "\t" suffix is trimmed off.
		MakeClassNames(sb, classType, null, 0, null, addArrayElemSeparatorExceptFirst);

		fileBuilder.AppendLine(sb.ToString().TrimEnd('\t'));

		int dataSize = data.Length;

		for(int i=0; i<dataSize; ++i)
		{
			T one = data[i];

			sb.Remove(0, sb.Length);
			NHGameDataExporter.WriteClass(sb, classType, one, string.Empty);

			// The last row is appended without a line break, and the AppendLine after the loop
			// ends the file with one. With empty data the header is followed by an empty line.
			if(i == dataSize - 1)
			{
				fileBuilder.Append(sb.ToString().TrimEnd('\t'));
				continue;
			}
			fileBuilder.AppendLine(sb.ToString().TrimEnd('\t'));
		}
		fileBuilder.AppendLine();

		File.WriteAllText(dataPath, fileBuilder.ToString(), Encoding.Unicode);

		return true;
	}
	/// <summary>
	/// Walks from the type down its base classes to object, and the stack reverses that walk so the
	/// most-base fields come first. DeclaredOnly lists each field once, at the level that declares
	/// it. Example: for C : B : A the result is A's fields, then B's, then C's.
	/// </summary>
	private static FieldInfo[] GetSortedFields(Type type)
	{
		Type[] typeHierarchy = null;
		{
			var btypeStack = new Stack<Type>();
			for(Type btype=type; btype != null && btype!=typeof(object) ; btype = btype.BaseType)
			{
				btypeStack.Push(btype);
			}
			typeHierarchy = btypeStack.ToArray();
		}
		
		var fieldList = new List<FieldInfo>();
		for(int i=0, count=typeHierarchy.Length; i<count; ++i)
		{
			Type btype = typeHierarchy[i];
			
			var fieldInfos = btype.GetFields(BindingFlags.NonPublic|BindingFlags.Instance|BindingFlags.Public|BindingFlags.DeclaredOnly);
			if(fieldInfos==null || fieldInfos.Length==0) continue;
			
			for(int j=0, len2=fieldInfos.Length; j<len2; ++j)
			{
				fieldList.Add(fieldInfos[j]);
			}
		}
		return fieldList.ToArray();
	}
	private static void MakeClassNames(StringBuilder sb, Type classType, int[] rSize, int rSizesIdx, string prefix=null,bool addArrayElemSeparatorExceptFirst=false)
	{
		FieldInfo[] fields = GetSortedFields(classType);
		if(fields == null) return;

		for(int i=0, size=fields.Length; i<size; ++i)
		{
			var info = fields[i];
			if(NHGameDataImporter.IsNoneGameDataField(info))
			{
				continue;
			}
			var fi = fields[i];
			var ft = fi.FieldType;
			
			int[] rankSizes = null;
			// The GameDataField name wins over the field name, and a nested class's columns get
			// its own name and an underscore as a prefix, e.g. "stat_hp".
			string columnName = NHGameDataImporter.GetFieldInfoDetail(fi, out rankSizes);
			
			if(!string.IsNullOrEmpty(prefix))
				columnName = string.Format("{0}_{1}", prefix, columnName);
			
			MakeFieldNames(sb, ft, columnName, rankSizes, 0, addArrayElemSeparatorExceptFirst);
		}
	}
	
	private static void MakeFieldNames(StringBuilder sb, Type fieldType, string name, int[] rSizes, int rSizesIdx,bool addArrayElemSeparatorExceptFirst=false)
	{
		// Only int, string, float and enum fields become a single column; a type that matches no
		// branch, such as bool or short, adds no column.
		if(fieldType == typeof(System.Int32)
		   || fieldType == typeof(System.String)
		   || fieldType == typeof(System.Single)
		   || fieldType == typeof(System.Enum)
		   || fieldType.BaseType == typeof(System.Enum))
		{
			sb.AppendFormat("{0}\t", name);
		}
		else if(fieldType.IsArray)
		{
			if(rSizes==null || rSizes.Length==0)
			{
				throw new ArgumentNullException("데이터 맴버 변수가 배열 타입일 경우, GameDataField 속성에 차원 정보를 추가해야합니다.");
			}
			Type arrayElemType = fieldType.GetElementType();

			string columnName = name;
			// Adds one column or column group per element at this level, numbered from 1. For
			// "item" with rank sizes {3} this gives item1 item2 item3, or item_1 item_2 item_3
			// when the separator flag is set. Deeper levels never get an underscore, e.g. item_11,
			// item_12.
			for(int i=0, size=rSizes[rSizesIdx]; i<size; ++i)
			{
				if(rSizesIdx==0 && addArrayElemSeparatorExceptFirst!=false)
				{
					columnName = string.Format("{0}_{1}", name, i+1);
				}
				else {
					columnName = string.Format("{0}{1}", name, i+1);
				}
				MakeFieldNames(sb, arrayElemType, columnName, rSizes, rSizesIdx+1,addArrayElemSeparatorExceptFirst);
			}
		}
		else if(fieldType.IsArray==false && fieldType.IsClass==true)
		{
			MakeClassNames(sb, fieldType, null, 0, name, addArrayElemSeparatorExceptFirst);
		}
	}
	
	/// <summary>
	/// Writes one row's cells in the order the header names them. A null instance still emits every
	/// cell, as empty values and enums as 0, so the row keeps its width.
	/// </summary>
	public static void WriteClass(StringBuilder sb, Type classType, object instance, string prefix="")
	{
		
		FieldInfo[] fields = GetSortedFields(classType);
		if(fields == null) return;
		
		for(int i=0, size=fields.Length; i<size; ++i)
		{
			var info = fields[i];
			if(NHGameDataImporter.IsNoneGameDataField(info))
			{
				continue;
			}
			
			var fi = fields[i];
			var ft = fi.FieldType;
			
			int[] rankSizes = null;
			string columnName = NHGameDataImporter.GetFieldInfoDetail(fi, out rankSizes);
			object value = instance == null ? null : fi.GetValue(instance);
			
			WriteField(sb, ft, value, rankSizes, 0);
		}
	}
	
	public static void WriteField(StringBuilder sb, Type fieldType, object value, int[] rankSizes, int rankSizesIndex)
	{
		if(fieldType == typeof(System.Int32))
		{
			sb.AppendFormat("{0}\t", value);
		}
		else if(fieldType == typeof(System.String))
		{
			sb.AppendFormat("{0}\t", value);
		}
		else if(fieldType == typeof(System.Single))
		{
			sb.AppendFormat("{0}\t", value);
		}
		else if(fieldType == typeof(System.Enum) || fieldType.BaseType == typeof(System.Enum))
		{
			sb.AppendFormat("{0}\t", Convert.ToInt32(value));
		}
		else if(fieldType.IsArray)
		{
			if(rankSizes==null || rankSizes.Length==0)
			{
				throw new ArgumentNullException("데이터 맴버 변수가 배열 타입일 경우, GameDataField 속성에 차원 정보를 추가해야합니다.");
			}
			int fieldRank = fieldType.GetArrayRank();
			Type arrayElemType = fieldType.GetElementType();
			
			Array arrayValues = (Array)value;
			// Always writes exactly rankSizes[rankSizesIndex] cells. A null array gives empty
			// cells, while a non-null array with fewer elements makes GetValue throw.
			for(int i=0, size=rankSizes[rankSizesIndex]; i<size; ++i)
			{
				object subValue = arrayValues == null ? null : arrayValues.GetValue(i);
				
				WriteField(sb, arrayElemType, subValue, rankSizes, rankSizesIndex+1);
			}
		}
		else if(fieldType.IsArray==false && fieldType.IsClass==true)
		{
			// No prefix is passed here because prefixes only shape header names, not values.
			NHGameDataExporter.WriteClass(sb, fieldType, value);
		}
	}
}
