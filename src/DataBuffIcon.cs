/*
 * Read-only buff icon row, which TableBuffIcon indexes by ID and by Type with TypeID.
 */
using System;
using UnityEngine;

public class DataBuffIcon
{
    public const string DATA_PATH = "BuffIcon";
	
    public readonly int ID;
    public readonly int Type;
    public readonly int TypeID;
    public readonly string Icon;
    public readonly int Buff;
}
