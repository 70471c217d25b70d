using System;

/// <summary>
/// Row of the attendance table (TableAttendance), found by Id.
/// </summary>
public class DataAttendance
{
	public const string DATA_PATH = "Assets/BundleResources/GameData/Attendance.txt";
	public readonly int Id;
}
