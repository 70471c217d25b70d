/*
 * Reads a CSV-like text asset into a map from config ID to an array of string values, loaded on
 * first use. Load skips the first line, takes field 0 as an integer key and splits field 1 on line
 * breaks into values. The other methods read through GetData. The language helpers assume language
 * value lists are stored under IDs from 100 upward, in the same order as LANGUAGE_NAME.
 */
using System;
using UnityEngine;
using System.IO;
using System.Text;
using System.Collections.Generic;

public static class GameConfig
{
	public static string FileName = "GameConfig";
	/// <summary>
	/// Null until Load succeeds.
	/// </summary>
	private static Dictionary<int, string[]> ConfigValues;

	public static bool Load()
	{
		string assetName = FileName;
		TextAsset content = NHAssets.Load<TextAsset>(assetName);
		// On a missing asset, ConfigValues stays null and false is returned.
		if (content == null)
			return false;
		
		MemoryStream stream = new MemoryStream(content.bytes);
		
		using (TextReader reader = new StreamReader(stream, Encoding.UTF8))
		{			
			string textData = reader.ReadToEnd();
			// Carriage returns are stripped so splitting on '\n' handles CRLF files.
			textData = textData.Replace("\r", String.Empty);

			string[] textArray = TextLoader.Split(textData, new char[] {'\n'});
			// The first line is treated as a header, so rows start at textArray[1].
			int count = textArray.Length - 1;

			ConfigValues = new Dictionary<int, string[]>();
			
			for (int i=0; i < count; i++)
			{
				string[] data = TextLoader.SplitCsvLine(textArray[i + 1]);
				// int.Parse throws on a non-numeric key, and a repeated key makes Add throw.
				ConfigValues.Add(int.Parse(data[0]), TextLoader.Split(data[1], new char[] {'\r', '\n'}));
			}
			reader.Close();
			stream.Close();
			content = null;
		}
		return true;
	}

	public static int GetCount(eGameConfig _configh)
	{
		string[] values = GetData( _configh );

		if ( values == null )
		{
			return 0;
		}
		return values.Length;
	}
	
	public static string GetFirstData( eGameConfig _configh )
	{
		// Expects the config to exist with at least one value; a missing key returns null here and
		// then fails on indexing.
		string[] values = GetData( _configh );

		return values[ 0 ];
	}

	public static string[] GetData(eGameConfig _configh)
	{
		// Loads lazily on first access. If the asset is missing, ConfigValues stays null and the
		// next line throws.
		if (ConfigValues == null)	Load();

		if (ConfigValues.ContainsKey((int)_configh) == false)
		{
			return null;
		}

		return ConfigValues[(int)_configh];
	}

	public static int GetIndexFromValue( eGameConfig _configh, string _value )
	{
		string[] values = GetData( _configh );

		// Returns the first index of an exact, case-sensitive match, or -1. The config must exist,
		// since values is not checked for null.
		for( int i = 0; i < values.Length; ++i )
		{
			if( string.Equals( _value, values[ i ] ) )
			{
				return i;
			}
		}

		return -1;
	}

	public static int GetLanguageIndexFromValue( string _value, out string _name )
	{
		string[] languageNames = GetData( eGameConfig.LANGUAGE_NAME ); 

		for( int i = 0, iMax = languageNames.Length; i < iMax; ++i )
		{			
			// Language i is looked up in config 100 + i: a match in config 102 returns 2 together
			// with LANGUAGE_NAME[2]. Each config from 100 up to one less than 100 plus the
			// language count must exist.
			if( GetIndexFromValue( (eGameConfig)(100 + i),  _value ) != -1 )
			{
				_name = languageNames[ i ];
				return i;
			}
		}

		_name = string.Empty;
		return -1;
	}

	public static int GetLanguageIndexFromValue( string _value )
	{
		// Calls the main overload and discards the language name.
		string dummy = string.Empty;
		return GetLanguageIndexFromValue( _value, out dummy );
	}
}
