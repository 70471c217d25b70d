// Stand-in for the Hercules anti-cheat SDK: HerculesUnityPlugin and its protected value types, whose
// real value is read and written through .r. The SDK hides the values in memory and watches the
// process; the stand-in keeps the values plainly and watches nothing.
using System;

public static class HerculesUnityPlugin
{
	/// <summary>Gets the result of the SDK's checks.</summary>
	public delegate void Callback(int result);

	/// <summary>Nothing to start off a device; the callback is never called.</summary>
	public static void InitializeHercules(Callback callback, int option)
	{
	}
}

/// <summary>Any protected value, as a number: what the value types give when cast to it.</summary>
public struct HerculesBase
{
	private readonly long m_Value;

	public HerculesBase(long value)
	{
		m_Value = value;
	}

	public static explicit operator int(HerculesBase value)
	{
		return (int)value.m_Value;
	}
}

/// <summary>A protected int.</summary>
public struct HerculesInt : IFormattable
{
	public int r;

	public static implicit operator HerculesInt(int value)
	{
		HerculesInt protectedValue;
		protectedValue.r = value;
		return protectedValue;
	}

	public static implicit operator int(HerculesInt value)
	{
		return value.r;
	}

	public static implicit operator HerculesBase(HerculesInt value)
	{
		return new HerculesBase(value.r);
	}

	public override string ToString()
	{
		return r.ToString();
	}

	public string ToString(string format, IFormatProvider formatProvider)
	{
		return r.ToString(format, formatProvider);
	}
}

/// <summary>A protected short.</summary>
public struct HerculesShort : IFormattable
{
	public short r;

	public static implicit operator HerculesShort(short value)
	{
		HerculesShort protectedValue;
		protectedValue.r = value;
		return protectedValue;
	}

	public static implicit operator short(HerculesShort value)
	{
		return value.r;
	}

	public static implicit operator HerculesBase(HerculesShort value)
	{
		return new HerculesBase(value.r);
	}

	public override string ToString()
	{
		return r.ToString();
	}

	public string ToString(string format, IFormatProvider formatProvider)
	{
		return r.ToString(format, formatProvider);
	}
}
