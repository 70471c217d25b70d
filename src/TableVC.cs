/*
 * Indexes purchase rows by PID so that a row and its event bonus can be looked up, with a linear
 * scan for iOS product IDs.
 */
using System.Collections.Generic;
using System.Linq;

public class TableVC : TableData<TableVC, DataVC>
{
	private Dictionary<string, DataVC> Dic = new Dictionary<string, DataVC>();

	protected override void Init()
	{
		DataVC data = null;
		for (int i = 0, iCount = Data.Length; i < iCount; i++)
		{
			data = Data[i];
			// The first row for a PID wins, and later rows with the same PID are ignored.
			if (!Dic.ContainsKey(data.PID))
			{
				Dic.Add(data.PID, data);
			}
		}
	}

	public DataVC Find(string pid)
	{
		return !Dic.ContainsKey(pid) ? null : Dic[pid];
	}

	public int GetBonusValue(string pid)
	{
		if (Dic.ContainsKey(pid))
			return Dic[pid].VC_BNC_EVENT;
		return 0;
	}

	public int GetiOSBonusValue(string pid)
	{
		foreach (KeyValuePair<string, DataVC> pair in Dic)
		{
			// Returns the bonus of the first row whose IOS_PID matches.
			if (pair.Value.IOS_PID == pid)
				return pair.Value.VC_BNC_EVENT;
		}
		return 0;
	}

	public List<DataVC> GetTotalVC()
	{
		return Dic.Values.ToList();
	}
}
