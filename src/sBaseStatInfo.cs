/*
 * Holds five signed 32-bit stats: level, hp, atk, def and cri.
 */
using System;

public struct sBaseStatInfo
{
	public Int32 level;
	public Int32 hp;
	public Int32 atk;
	public Int32 def;
	public Int32 cri;
}
