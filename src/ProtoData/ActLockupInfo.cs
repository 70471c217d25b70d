/*
 * Plain data holders for the act lockup tables. ActLockupInfo carries one floor's scene, dungeon
 * setup, monster lists and drops for one act and difficulty. ActLockupStringInfo carries the
 * localized name and description that ActLockupProto copies onto rows with the same act ID.
 */
using System;
using System.Collections.Generic;
using UnityEngine; 
using ZenriMex;

namespace ProtoData
{	 
	/// <summary>
	/// One row per act, difficulty and floor; the monster, keep, boss and drop lists are filled by
	/// ConverToList and never hold zeros.
	/// </summary>
	public class ActLockupInfo
	{
		/// <summary>
		/// Keeps this default when the row fails to parse before its column is reached; it matches
		/// the fallback that GetMobStrongPoint returns.
		/// </summary>
		public int m_MobStrongPoint = 1;		// 몹 강화 단계

		// Floor
		public byte m_Floor;

		// ActName
		public string m_ActName;

		// SceanName
		public string m_SceanName;

		// DungeonID
		public byte m_DungeonID;

		// GenID
		public byte m_GenID;
		
		// DiffType
		public eGameDifficultyType m_DiffType;
		
		// NeedMana
		public Int16 m_NeedMana;
		
		// ScenarioDataName
		public string m_ScenarioDataName;
		
		// MonList1_1
		public List<int> m_MonList1_1 = new List<int>();
		
		// MonList1_2
		public List<int> m_MonList1_2 = new List<int>();
		
		// MonList1_3
		public List<int> m_MonList1_3 = new List<int>();
		
		// MonList2_1
		public List<int> m_MonList2_1 = new List<int>();
		
		// MonList2_2
		public List<int> m_MonList2_2 = new List<int>();
		
		// MonList2_3
		public List<int> m_MonList2_3 = new List<int>();
		
		// MonList3_1
		public List<int> m_MonList3_1 = new List<int>();
		
		// MonList3_2
		public List<int> m_MonList3_2 = new List<int>();
		
		// MonList3_3
		public List<int> m_MonList3_3 = new List<int>();
		
		// KeepList
		public List<int> m_KeepList = new List<int>();
		
		// BossList
		public List<int> m_BossList = new List<int>();
		
		// ItemDropList
		public List<int> m_ItemDropList = new List<int>();
		
		/// <summary>
		/// Set from the localized description of the matching act ID, or "None Text" when none
		/// exists; reloading the text table overwrites it.
		/// </summary>
		public string m_Desc = string.Empty;
	}

	/// <summary>
	/// m_ID matches the Int16 act number used as the outer key of ActLockupProto's row map.
	/// </summary>
	public class ActLockupStringInfo
	{
		// ID
		public Int16 m_ID;
		
		// ActName
		public string m_ActName;
		
		// ActDesc
		public string m_ActDesc;
	}
}
