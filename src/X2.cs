using System;

/// <summary>
/// enum 값 변환.
/// </summary>
public static class X2
{
	public static int EnumValue(Enum value)
	{
		return Convert.ToInt32(value);
	}
}
