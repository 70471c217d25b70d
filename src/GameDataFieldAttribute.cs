/*
 * Gives a field its column name and, for array fields, the element count at each nesting level.
 */
using System;
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)] 
public sealed class GameDataFieldAttribute : Attribute
{
	public string name;
	public int[] rankSizes;
	
	public GameDataFieldAttribute(string name, params int[] rankSizes)
	{
		this.name = name;
		this.rankSizes = rankSizes;
	}
}
