/*
 * Declares a record describing one member: its MemberInfo, whether it is a field, and its Type.
 * Also declares delegate shapes that take a value and a JsonWriter, that turn an input into a
 * value, and that produce an IJsonWrapper.
 */
using System;
using System.Reflection;

namespace LitJson
{
	internal struct PropertyMetadata
	{
		public MemberInfo Info;
		public bool IsField;
		public Type Type;
	}

	internal delegate void ExporterFunc (object obj, JsonWriter writer);
	public delegate void ExporterFunc<T> (T obj, JsonWriter writer);

	internal delegate object ImporterFunc (object input);
	public delegate TValue ImporterFunc<TJson, TValue> (TJson input);

	public delegate IJsonWrapper WrapperFactory ();
}
