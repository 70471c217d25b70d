/*
 * Compares the current user's progress with flags saved in PlayerPrefs and raises one-time alarm
 * messages through CommonAlramMsg for a newly opened boss dungeon and for achievements and daily
 * or weekly missions that are complete but not yet rewarded. SetCheckAlram is the entry point and
 * runs each check in turn. Every check reads ZenriMexMgr.MyUser and records what it has already
 * announced through GetInt and SetInt, so the same alarm is not raised again on a later call.
 */
using UnityEngine;
using ZenriMex;
using System.Collections.Generic;
using ProtoData;

public class AlramDataMgr
{
	private static AlramDataMgr m_instance;
	/// <summary>
	/// Created on first access and reused after that.
	/// </summary>
	public static AlramDataMgr Instance
	{
		get
		{
			if (m_instance == null)
			{		
				m_instance = new AlramDataMgr();
			}
			
			return m_instance;
		}
	}

	public void SetCheckAlram()
	{
		SetActOpen();
		SetTownOpen();
		
		SetBossDG();

		SetAchieveInfo ();
		SetMissionInfo ();
	}
	
	void SetActOpen()
	{
		User user = ZenriMexMgr.MyUser;
		int tempAct = GetInt ("SaveActOpen");
		
		if (user.ActNo >= 1)
		{
		}
		else if(user.ActNo >= 11)
		{
		}
		else if(user.ActNo >= 26)
		{
		}
		else if(user.ActNo >= 43)
		{
		}
		else if(user.ActNo >= 58)
		{
		}
		else if(user.ActNo >= 74)
		{
		}
		else if(user.ActNo >= 87)
		{
		}
		else if(user.ActNo >= 100)
		{
		}
		else if(user.ActNo >= 105)
		{
		}
		else if(user.ActNo >= 122)
		{
		}
		else if(user.ActNo >= 135)
		{
		}
		else if(user.ActNo >= 148)
		{
		}
		else if(user.ActNo >= 152)
		{
		}
	}

	void SetTownOpen()
	{
		User user = ZenriMexMgr.MyUser;
		
		if (user.ActNo >= 15)
		{
		}
		else if (user.ActNo >= 28)
		{
		}
		else if (user.ActNo >= 49)
		{
		}
		else if (user.ActNo >= 79)
		{
		}
	}


	void SetBossDG()
	{
		User user = ZenriMexMgr.MyUser;
		// Copies the boss table's values so they can be walked by index, in the dictionary's value
		// order.
		List<BossBTLInfo> bossGroups = new List<BossBTLInfo>(BossBTLProto.BossMaps.Values);
		
		for (byte i = 0; i < bossGroups.Count; i++)
		{
			// Only the first group that is open on Easy is considered, because the loop breaks
			// after it.
			if (user.clearedAct.IsOpenBossAct(System.Convert.ToInt16(bossGroups[i].m_Group), eGameDifficultyType.Easy))
			{
				int tempGroup = bossGroups[i].m_Group;
				
				int tempInt = GetInt("SaveBossGroup");
				// With no saved group, the local value stays 0, so any positive group still passes
				// the next test and raises the alarm. For example, with saved 0 and group 3, the
				// alarm fires and 3 is saved. With saved 3 and group 3, nothing fires.
				if(tempInt == 0)
					SetInt("SaveBossGroup", tempGroup);
				
				if(tempGroup > tempInt)
				{
					CommonAlramMsg.Instance.SetOpenBossDG(tempGroup);
						
					SetInt("SaveBossGroup", tempGroup);
				}
				
				break;
			}
		}

	}

	private void SetAchieveInfo()
	{
		List<AQListProtoInfo> _AchieveList = AQListProto.AllAQList;
		User user = ZenriMexMgr.MyUser;	
		QuestMgr _Mgr = user.questMgr;
		
		for (int ali = 0; ali < _AchieveList.Count; ++ali)
		{
			// Achievements the manager already counts as complete are skipped, and entries it
			// cannot find are ignored.
			if (_Mgr.isCompleteAchivement(_AchieveList[ali].m_ID) == false)
			{
				Achievements _Achieve = _Mgr.GetAchievement(_AchieveList[ali].m_ID);
				if (_Achieve == null)
					continue;

				// A flag of 1 under "SaveAchieve_" plus the OID stops the same achievement from
				// alarming twice.
				if (_Achieve.isComplete && _Achieve.isRewarded == false)
					if (GetInt("SaveAchieve_" + _Achieve.OID) == 0)
					{
						CommonAlramMsg.Instance.SetCompleteAchieve(_Achieve);
						SetInt("SaveAchieve_" + _Achieve.OID, 1);
					}
			}	
		}
	}

	private void SetMissionInfo()
	{
		User user = ZenriMexMgr.MyUser;	
		QuestMgr _Mgr = user.questMgr;
		ulong[] _DayQuestOIDs = _Mgr.DayQuestOIDs;
		ulong[] _WeekQuestOIDs = _Mgr.WeekQuestOIDs;

		// 일간 미션 확인
		if (_DayQuestOIDs != null)
		{
			for(byte i = 0; i < _DayQuestOIDs.Length; i++)
			{
				Quest _Quest = _Mgr.GetQuest(_DayQuestOIDs[i]);

				if (_Quest.isComplete && _Quest.isRewarded == false)
					if (GetInt("SetDayMission_" + _Quest.OID) == 0)
					{
						CommonAlramMsg.Instance.SetCompleteMissionDay(_Quest);
						SetInt("SetDayMission_" + _Quest.OID, 1);
					}
			}
		}
		
		// 주간 미션 확인
		if (_WeekQuestOIDs != null)
		{
			for(byte i = 0; i < _WeekQuestOIDs.Length; i++)
			{
				Quest _Quest = _Mgr.GetQuest(_WeekQuestOIDs[i]);

				// Weekly quests are flagged under the same "SetDayMission_" prefix as daily ones,
				// keyed by quest OID.
				if (_Quest.isComplete && _Quest.isRewarded == false)
					if (GetInt("SetDayMission_" + _Quest.OID) == 0)
					{
						CommonAlramMsg.Instance.SetCompleteMissionWeek(_Quest);
						SetInt("SetDayMission_" + _Quest.OID, 1);
					}
			}
			
		}
	}





	#region string & bool func

	public void DeleteKey(string key)
	{
	}

	#endregion

	/// <summary>
	/// A missing key reads as 0, which the checks treat as "not yet announced".
	/// </summary>
	private int GetInt(string key)
	{
		if (PlayerPrefs.HasKey(key))
			return PlayerPrefs.GetInt(key);

		return 0;
	}

	private void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
	}

	#region Mission

	public void MissionNewCheck()
	{

	}

	#endregion

}
