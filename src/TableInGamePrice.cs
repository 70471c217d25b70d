/*
 * Groups price rows by eInGamePriceType in file order and answers price queries by matching rank
 * columns within a group. Lookups return 0 when the type or a matching row is missing, which
 * callers cannot tell apart from a stored price of 0.
 */
using System;
using System.Collections.Generic;
using ZenriMex;

public class DataInGamePrice
{
	public const string DATA_PATH = @"Assets/BundleResources/GameData/InGamePrice.txt";
 	public readonly eInGamePriceType INGAME_Type; 
 	public readonly byte Roule_Type; 
 	public readonly byte CH_Type; 
 	public readonly Int32 Value; 
}

public class TableInGamePrice : TableData<TableInGamePrice, DataInGamePrice>
{
	private Dictionary<eInGamePriceType, List<DataInGamePrice>> Dic = new Dictionary<eInGamePriceType, List<DataInGamePrice>>();
	
	protected override void Init()
	{
		DataInGamePrice element = null;

		for (int nIndex = 0, nCount = Data.Length; nIndex < nCount; nIndex++)
		{
			element = Data[nIndex];

			if (!Dic.ContainsKey(element.INGAME_Type))
			{
				Dic.Add(element.INGAME_Type, new List<DataInGamePrice>());
			}
			Dic[element.INGAME_Type].Add(element);
		}
		Data = null;
	}

	public int GetPrice(eInGamePriceType _InGameType, byte _targetRank, byte _materialRank)
	{
		if (!Dic.ContainsKey(_InGameType))
		{
			return 0;
		}
				
		var list = Dic[_InGameType];

		// Takes the first row in file order whose Roule_Type equals the target rank and whose
		// CH_Type equals the material rank.
		DataInGamePrice dataPrice = list.Find((x) => { return x.Roule_Type == _targetRank && x.CH_Type == _materialRank; });

		return dataPrice == null ? 0 : dataPrice.Value;
	}

	public int GetMaxReinforcePrice(eInGamePriceType _InGameType, byte _targetRank, byte _MaxRLevel)
	{
		//알탈 수치는 1부터 시작이기 때문에 +1 처리
		_MaxRLevel++;

		if (!Dic.ContainsKey(_InGameType))
		{
			return 0;
		}

		var list = Dic[_InGameType];

		// Matches on Roule_Type alone and takes the first such row.
		DataInGamePrice dataPrice = list.Find((x) => { return x.Roule_Type == _targetRank; });

		if (dataPrice == null)
		{
			return 0;
		}

		// Because of the increment above, multiplier equals the passed level times 0.1, and
		// Convert.ToInt32 rounds the product to the nearest whole number. Example: Value 1000 with
		// _MaxRLevel 3 becomes level 4, multiplier 0.3, result 1000 + 300 = 1300.
		float multiplier = ((_MaxRLevel - 1) * 0.1f);

		int convertedValue = dataPrice.Value + Convert.ToInt32(dataPrice.Value * multiplier);

		return convertedValue;
	}

	/// <summary>
	/// Returns the first PVPRefresh row's Value, or 0 when there is none.
	/// </summary>
	public int GetPvPRefreshPrice()
	{
		if (!Dic.ContainsKey(eInGamePriceType.PVPRefresh))
		{
			return 0;
		}

		var list = Dic[eInGamePriceType.PVPRefresh];

		if (1 > list.Count)
		{
			return 0;
		}

		return list[0].Value;
	}

	//스킬 리롤권 사용 시 필요한 보석 체크할 때
	public int GetPrice(eInGamePriceType InGameType, byte Grade)
	{
		List<DataInGamePrice> list = null;
		if (Dic.TryGetValue(InGameType, out list))
		{
			// Ignores CH_Type and uses the first row of that Grade.
			DataInGamePrice tmpModel = list.Find((x) => { return x.Roule_Type == Grade; });
			if (tmpModel != null)
			{
				return tmpModel.Value;
			}
		}

		return 0;
	}
}
