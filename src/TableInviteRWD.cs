/*
 * Indexes invite reward rows by No and checks whether any row's Invite_FR_CNT equals a given
 * count.
 */
using System;
using System.Collections.Generic;

public class DataInviteRWD
{
	public const string DATA_PATH = "Assets/BundleResources/GameData/InviteRWD.txt";
 	public readonly Int32 No; 
 	public readonly Int32 Invite_FR_CNT; 
 	public readonly Int32 Invite_RWD; 
}

public class TableInviteRWD : TableData<TableInviteRWD, DataInviteRWD>
{
	Dictionary<int, DataInviteRWD> dic = new Dictionary<int, DataInviteRWD>();

	protected override void Init()
	{
		DataInviteRWD element = null;

		for (int i = 0; i < Data.Length; i++)
		{
			element = Data[i];
			
			// A repeated No makes Dictionary.Add throw ArgumentException.
			dic.Add(Data[i].No, Data[i]);
		}

		Data = null;
	}

	public DataInviteRWD Find(int _id)
	{
		DataInviteRWD val = null;
		dic.TryGetValue(_id, out val);
		return val;
	}

	public bool CheckEnableReward(int count)
	{
		for (int i = 0; i < dic.Count; i++)
		{
			// Reads keys 1 through dic.Count, so it relies on No values running 1, 2, 3 and so on
			// without gaps.
			if (dic[i+1].Invite_FR_CNT == count)
				return true;
		}

		return false;
	}
}
