/*
 * Works out when each cooperative dungeon slot opens and whether server time falls in its
 * reservation or play window, with a table keyed by ID that prepares each row. The table's Init
 * fills DungeonIDs and DgType from the raw columns. RefreshInfo must run before IsReserveable or
 * IsPlayable, since both return false while openDate still holds its default value.
 * GetReserveableList calls RefreshInfo on every row, keeps the rows in either window and sorts
 * them by open time, so it rewrites openDate on the shared row objects. IsOpened and GetNoticeMsg
 * look the chosen dungeon up in the gold dungeon or boss battle tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 공투던전 오픈시간 테이블
/// </summary>
public class DataCoopDGOpenTime
{
	public const string DATA_PATH = @"Assets/BundleResources/GameData/CoopDGOpenTime.txt";
	/// <summary>
	/// Minutes after openDate during which the slot counts as playable; once they pass, RefreshInfo
	/// moves the opening to the next day.
	/// </summary>
	public const int LIMIT_MINUTES = 3;
	/// <summary>
	/// How many hours before openDate reservation becomes possible.
	/// </summary>
	public const int RESERVE_HOURS = 6;

	public const int	CoopDgCount = 2;

	/// <summary>
	/// DoungenType is cast straight to this enum, so the data file must use these numbers; there is
	/// no value 2.
	/// </summary>
	public enum EnumMultiDGType
	{
		E_MULTI_TYPE_NONE		= 0,
		E_MULTI_TYPE_GOLD		= 1,
		E_MULTI_TYPE_RAID		= 3,
	}


	public readonly int		ID;
	public readonly string	BeginTime;

	public readonly int		DoungenType;
	
	public readonly int		DoungenID1;
	public readonly int		DoungenID2;

	[NoneGameDataFieldAttribute]
	public DateTime openDate;
	[NoneGameDataFieldAttribute]
	public int[] DungeonIDs;
	[NoneGameDataFieldAttribute]
	public EnumMultiDGType DgType;

	public void RefreshInfo()
	{
		// BeginTime is expected as "HH:mm"; a string without a colon makes beginTime[1] throw
		// IndexOutOfRangeException.
		string[] beginTime = BeginTime.Split(':');

		int hours = Convert.ToInt32(beginTime[0]);
		int minute = Convert.ToInt32(beginTime[1]);

		DateTime now = ZenriMex.ServerTime.Now;
		DateTime date = new DateTime(now.Year, now.Month, now.Day);
		
		// Example: BeginTime "12:00" with server time 12:02 keeps today 12:00, still inside the
		// play window; at 12:04 the check below pushes it to tomorrow 12:00.
		openDate = date.Add(new TimeSpan(hours, minute, 0));
		
		//여기는 예약이 아니라 실제 시작하는 것임으로 예약시간과 혼동을 해서는 안됨
		if (now > openDate.AddMinutes(LIMIT_MINUTES))
		{
			openDate = openDate.AddDays(1);
		}
	}


	/// <summary>
	/// 공투던전에 예약할 수 있는 시간인지 
	/// </summary>
	/// <returns></returns>
	public bool IsReserveable()
	{
		// Ticks of zero is default(DateTime), which means RefreshInfo has not run on this row yet.
		if (openDate.Ticks == 0)
			return false;

		// Example: with openDate 18:00, reservation is possible from 12:00 (12:00 + 6h = 18:00) up
		// to just before 18:00.
		DateTime now = ZenriMex.ServerTime.Now;

		//예약을 할 때는 현재 시간이 도전 가능 시작 시간보다 이전이어야 하고
		//현재 시간 + 예약가능시간이 도전 가능 시작시간 보다 커야한다.(현재 시간 날짜가 도전 가능 날짜 보다  앞 서면 안된다.)
		if (now < openDate && now.AddHours(RESERVE_HOURS) >= openDate)
		{
			return true;
		}

		return false;
	}


	/// <summary>
	/// 현재 몇 분대 인지 체크(공투이기 때문에!!)
	/// </summary>
	public bool IsPlayable()
	{
		if (openDate.Ticks == 0)
			return false;

		DateTime now = ZenriMex.ServerTime.Now;

		// The window is exclusive at openDate and inclusive at openDate plus LIMIT_MINUTES.
		if (now > openDate && now <= openDate.AddMinutes(LIMIT_MINUTES))
		{
			return true;
		}
		return false;
	}

	public bool IsOpened(int subIDX)
	{
		short limitedSigleAct = 0;
		ZenriMex.eGameDifficultyType type = ZenriMex.eGameDifficultyType.None;

		// For E_MULTI_TYPE_NONE neither table is read, so the clear check gets act 0 with
		// difficulty None. subIDX indexes DungeonIDs, which holds two entries.
		switch (DgType)
		{
			case EnumMultiDGType.E_MULTI_TYPE_GOLD:
				{
					DataGoldDungeon dungeon = TableData<TableGoldDungeon, DataGoldDungeon>.Instance.Find(DungeonIDs[subIDX]);
					limitedSigleAct = (short)dungeon.Limit_SigleAct;
					type = dungeon.Difficulty;
				}
				break;

			case EnumMultiDGType.E_MULTI_TYPE_RAID:
				{
					DataBossBTL dungeon = TableData<TableBossBTL, DataBossBTL>.Instance.Find(DungeonIDs[subIDX]);
					limitedSigleAct = (short)dungeon.Limit_SingleACT;
					type = dungeon.Boss_ACT_Diff_Info;
				}
				break;
		}

		return ZenriMex.ArdorServer.MyUser.clearedAct.IsCleardSingleAct(limitedSigleAct, type);
	}
}

/// <summary>
/// 공투 테이블
/// </summary>
public class TableCoopDGOpenTime : TableData<TableCoopDGOpenTime, DataCoopDGOpenTime>
{
	private Dictionary<int, DataCoopDGOpenTime> Dic = new Dictionary<int, DataCoopDGOpenTime>();
	protected override void Init()
	{
		DataCoopDGOpenTime element = null;
		Dic.Clear();

		for (int nIndex = 0, nCount = Data.Length; nIndex < nCount; nIndex++)
		{
			element = Data[nIndex];

			// DungeonIDs and DgType are only derived here, so rows passed to IsOpened or
			// GetNoticeMsg must come from this table.
			element.DungeonIDs = new int[] { element.DoungenID1, element.DoungenID2 };
			element.DgType = (DataCoopDGOpenTime.EnumMultiDGType)element.DoungenType;
			
			// A repeated ID makes Dictionary.Add throw ArgumentException.
			Dic.Add(element.ID, Data[nIndex]);
		}
		Data = null;
	}

	public DataCoopDGOpenTime Find(int id)
	{
		if (!Dic.ContainsKey(id))
			return null;

		return Dic[id];
	}

	public List<DataCoopDGOpenTime> GetReserveableList()
	{
		List<DataCoopDGOpenTime> infos = new List<DataCoopDGOpenTime>(Dic.Values.ToList());

		// Walking backwards lets Remove drop rows without shifting the ones not yet visited.
		for (int i = infos.Count - 1; i >= 0; i--)
		{
			DataCoopDGOpenTime info = infos[i];
			info.RefreshInfo();

			if (!info.IsReserveable() && !info.IsPlayable())
			{
				infos.Remove(info);
			}
		}

		// Sorts ascending by the openDate that RefreshInfo just set, so the earliest opening comes
		// first.
		infos.Sort(delegate(DataCoopDGOpenTime x, DataCoopDGOpenTime y)
		{
			return x.openDate.Ticks.CompareTo(y.openDate.Ticks);
		});

		return infos;
	}

	public string GetNoticeMsg(int id, int index)
	{
		string msg = string.Empty;
		DataCoopDGOpenTime info = Find(id);

		if (info != null)
		{
			// index picks DungeonIDs entry 0 or 1; an unknown id skips this block and returns an
			// empty string.
			int dgId = info.DungeonIDs[index];

			if (info.DgType == DataCoopDGOpenTime.EnumMultiDGType.E_MULTI_TYPE_GOLD)
			{
				DataGoldDungeon goldDungeon = TableData<TableGoldDungeon, DataGoldDungeon>.Instance.Find(dgId);
				msg = string.Format(TextLoader.Get(eCommon.MULTIDUNGEON_GOLDDUNGEON), TextLoader.Get(Files.MultiDG_ST, goldDungeon.ACT_NM));
			}
			else
			{
				// Every type other than gold, including none, is treated as a boss raid here.
				DataBossBTL bossDungeon = TableData<TableBossBTL, DataBossBTL>.Instance.Find(dgId);
				msg = string.Format(TextLoader.Get(eCommon.MULTIDUNGEON_BOSSRAID), TextLoader.Get(Files.BossBTL, bossDungeon.No));
			}
		}

		return msg;
	}
}
