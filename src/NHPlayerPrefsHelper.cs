/*
 * Thin static wrapper over Unity PlayerPrefs that stores booleans as integers.
 */
using UnityEngine;

/// <summary>
/// PlayerPrefs 래퍼 : bool 값은 0 / 1 정수로 저장합니다.
/// </summary>
public static class NHPlayerPrefsHelper
{
	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
	}

	public static string GetString(string key, string defaultValue)
	{
		return PlayerPrefs.GetString(key, defaultValue);
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
	}

	public static int GetInt(string key, int defaultValue)
	{
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public static void SetBoolean(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}

	public static bool GetBoolean(string key, bool defaultValue)
	{
		// The default is mapped to 0 or 1, and any non-zero stored integer reads as true.
		return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
	}
}
