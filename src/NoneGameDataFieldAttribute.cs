/*
 * Marks a field so that both the exporter and the importer skip it.
 */
using System;

[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)] 
public sealed class NoneGameDataFieldAttribute : Attribute
{
	public NoneGameDataFieldAttribute()
	{
	}
}
