/*
 * Builds an ID-to-folder dictionary that TableResourceFile uses to put folder paths in front of
 * file names.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataResourcePath
{
	public const string DATA_PATH = "ResourcePath";
	public readonly int ID;
	public readonly string Path;
}

public class TableResourcePath : TableData<TableResourcePath, DataResourcePath>
{
	Dictionary<int, string> Dic			= new Dictionary<int, string>();			// <ID, FilePath>

	protected override void Init()
	{
		for(int i = 0, iMax = Data.Length; i < iMax; ++i) 
			Dic.Add(Data[i].ID, Data[i].Path);
		Data = null;
	}

	public string FindPath(int _id)
	{
		string path = string.Empty;
		// On a miss, TryGetValue sets path to null, not to the empty string, so callers test the
		// result with IsNullOrEmpty.
		Dic.TryGetValue(_id, out path);
		return path;
	}

	public string FindPathByID(eResourcePath _id)
	{
		return FindPath((int)_id);
	}
}
