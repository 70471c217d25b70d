/*
 * Indexes the projectile rows by ID once at init and answers lookups from that dictionary, giving
 * null for an unknown ID.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataProjectile
{
	public const string DATA_PATH = "Assets/BundleResources/GameData/Projectile.txt";
	public readonly int ID;
	public readonly int MISIL_LIFETIME;
	public readonly int MISIL_SPEED;
	public readonly string MISIL_E_NM;
	public readonly string MISIL_ETAIL_NM;
	public readonly int MISIL_TYPE;
}

public class TableProjectile : TableData<TableProjectile, DataProjectile>
{
	Dictionary<int, DataProjectile> dic = new Dictionary<int, DataProjectile>();

	protected override void Init()
	{
		DataProjectile data = null;
		// Dictionary.Add throws on a repeated ID, so each ID in the file must be unique. Data is
		// released afterwards because the dictionary holds every row.
		for(int i = 0, iMax = Data.Length; i < iMax; ++i) dic.Add(Data[i].ID, Data[i]);
		Data = null;
	}

	public DataProjectile Find(int id)
	{
		DataProjectile data = null;
		dic.TryGetValue(id, out data);
		return data;
	}
}
