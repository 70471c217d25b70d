/*
 * Table data helpers: integer scaling extensions, BinaryFormatter file and buffer round trips
 * whose reads go through a binder that limits types to mscorlib and this assembly, and a
 * reflection-driven writer. SerializeCustom hands the root object to WriteField, which writes
 * primitives directly and sends class values to WriteClass. WriteClass walks the fields and passes
 * each one back to WriteField, so nested classes and arrays are written depth first in field
 * order.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Reflection;

public static class TableDataUtils
{
	/// <summary>
	/// Reads a stored integer as a fraction of 10000: 2500 gives 0.25 and 10000 gives 1.
	/// </summary>
	public static float Normalized(this int value)
	{
		const int REAL_VALUE = 10000;
		return (float)value / REAL_VALUE;
	}

	/// <summary>
	/// Divides by 100: 50 gives 0.5.
	/// </summary>
	public static float ToPercent(this int value)
	{
		const int REAL_VALUE = 100;
		return (float)value / REAL_VALUE;
	}

#region STATIC

	/// <summary>
	/// Throws SerializationException for any serialized type whose assembly is neither mscorlib nor
	/// the one holding this class; returning null for allowed types lets BinaryFormatter resolve
	/// them itself.
	/// </summary>
	sealed class TableDataBinder : SerializationBinder
	{
		public override System.Type BindToType(string assemblyName, string typeName)
		{
			string name = new AssemblyName(assemblyName).Name;
			if ("mscorlib" != name && typeof(TableDataUtils).Assembly.GetName().Name != name)
				throw new SerializationException("Unexpected type in table data: " + typeName);

			return null;
		}
	}

	public static void Serialize(string path, object obj)
	{
		BinaryFormatter bf = new BinaryFormatter();
		using (FileStream fs = new FileStream(path, FileMode.Create))
		{
			bf.Serialize(fs, obj);
		}
	}

	/// <summary>
	/// A missing file yields null rather than an exception.
	/// </summary>
	public static object Deserialize(string path)
	{
		if (false == File.Exists(path))
			return null;

		BinaryFormatter bf = new BinaryFormatter();
		bf.Binder = new TableDataBinder();
		object obj = null;
		using (FileStream fs = new FileStream(path, FileMode.Open))
		{
			obj = bf.Deserialize(fs);
		}
		return obj;
	}

	public static T Deserialize<T>(string path) where T : class
	{
		return Deserialize(path) as T;
	}

	/// <summary>
	/// Null or empty buffers yield null; TableData.Deserialize feeds TextAsset bytes here.
	/// </summary>
	public static object Deserialize(byte[] buffer)
	{
		if (null == buffer || 0 == buffer.Length)
			return null;

		BinaryFormatter bf = new BinaryFormatter();
		bf.Binder = new TableDataBinder();
		object obj = null;
		using (MemoryStream ms = new MemoryStream(buffer))
		{
			obj = bf.Deserialize(ms);
		}
		return obj;
	}

	public static T Deserialize<T>(byte[] buffer) where T : class
	{
		return Deserialize(buffer) as T;
	}

	/// <summary>
	/// The output has no type tags or field names, so a reader must walk the same types in the same
	/// field order.
	/// </summary>
	public static void SerializeCustom(string path, object obj)
	{
		using (FileStream fs = new FileStream(path, FileMode.Create))
		{
			using (BinaryWriter bw = new BinaryWriter(fs))
			{
				WriteField(bw, obj.GetType(), obj);
			}
		}
	}

	static void WriteClass(BinaryWriter bw, object instance)
	{
		// Only public instance fields are written, in the order reflection returns them; fields
		// carrying NoneGameDataFieldAttribute are skipped.
		FieldInfo[] fieldInfos = instance.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public);
		for (int i = 0, cntFields = fieldInfos.Length; i < cntFields; ++i)
		{
			object[] attrs = fieldInfos[i].GetCustomAttributes(true);
			if (null != System.Array.Find<object>(attrs, delegate(object attr) { return attr is NoneGameDataFieldAttribute; }))
				continue;

			object value = fieldInfos[i].GetValue(instance);
			System.Type fieldType = fieldInfos[i].FieldType;
			WriteField(bw, fieldType, value);
		}
	}

	static void WriteField(BinaryWriter bw, System.Type fieldType, object value)
	{
		if (typeof(int) == fieldType)
		{
			if (null == value)
				bw.Write(0);
			else
				bw.Write((int)value);
		}
		else if (typeof(byte) == fieldType)
		{
			if (null == value)
				bw.Write((byte)0);
			else
				bw.Write((byte)value);
		}
		else if (typeof(short) == fieldType)
		{
			if (null == value)
				bw.Write((short)0);
			else
				bw.Write((short)value);	   
		}
		else if (typeof(long) == fieldType)
		{
			if (null == value)
				bw.Write((long)0);
			else
				bw.Write((long)value);
		}
		else if (typeof(ushort) == fieldType)
		{
			if (null == value)
				bw.Write((ushort)0);
			else
				bw.Write((ushort)value);
		}
		else if (typeof(ulong) == fieldType)
		{
			if (null == value)
				bw.Write((ulong)0);
			else
				bw.Write((ulong)value);
		}
		else if (typeof(uint) == fieldType)
		{
			if (null == value)
				bw.Write((uint)0);
			else
				bw.Write((uint)value);
		}
		else if (typeof(char) == fieldType)
		{
			if (null == value)
				bw.Write((char)'\0');
			else
				bw.Write((char)value);
		}
		else if (typeof(string) == fieldType)
		{
			// A string gets an int length prefix, followed by BinaryWriter's own length-prefixed
			// UTF-8 form; a null string writes 1 and then an empty string.
			if (null == value) {
				bw.Write((int)1);
				bw.Write(string.Empty);
			}
			else {
				string str = value as string;
				bw.Write((int)str.Length);
				bw.Write(str);
			}
		}
		else if (fieldType.IsArray)
		{
			System.Type elementType = fieldType.GetElementType();
			System.Array data = value as System.Array;
			// The rank, not the length, goes before the elements; the element count is not stored.
			// A null array is written as its rank with no elements.
			bw.Write((int)fieldType.GetArrayRank());
			for (int i = 0, cnt = (null == data) ? 0 : data.Length; i < cnt; ++i)
			{
				WriteField(bw, elementType, data.GetValue(i));
			}
		}
		else if (false == fieldType.IsArray && fieldType.IsClass)
		{
			WriteClass(bw, value);
		}
	}
#endregion
}
