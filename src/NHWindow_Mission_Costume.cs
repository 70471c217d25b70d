/*
 * Lists achievement quests whose reward is a costume item, with tabs for all, fighter, wizard and
 * archer costumes. Enabling the component subscribes ReflashState to the global event and resets
 * the tab; the first LateUpdate afterwards switches on the first toggle and builds the list.
 * ReflashState filters and sorts the achievement table into loadeDataAqList. NHWarpContent then
 * calls OnChallengeItem for each visible row, passing the recycled row object and the list index
 * it should show.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NHWindow_Mission_Costume : MonoBehaviour
{
	private enum eTapType
	{
		ALL,
		FIGHTER,
		WIZARD,
		ARCHER,
		/// <summary>
		/// DEFAULT and Max alias ALL (0) and FIGHTER (1), leaving four distinct tabs.
		/// </summary>
		DEFAULT = 0,
		Max = 1
	}

	/// <summary>
	/// Deferring the first toggle and build to LateUpdate means they happen once per enable, after
	/// other components have run that frame.
	/// </summary>
	private bool inittoggle;

	private NHWindow_Mission_Costume.eTapType tapType;

	public UIToggle[] uibottomToggle;

	public UIScrollView uiScvIdentified;

	public NHWarpContent uiWrapContent;

	public GameObject uiGoPrefab;

	/// <summary>
	/// Caches each recycled row's item component under the wrap content's item ID.
	/// </summary>
	private Dictionary<int, NHGUIItem_MissionChallengeList> loadedChallengeIcon;

	private List<DataAchievementQuest> loadeDataAqList = new List<DataAchievementQuest>();

	private void Awake()
	{
		int i = 0;
		int num = this.uibottomToggle.Length;
		while (i < num)
		{
			int index = i;
			EventDelegate.Add(this.uibottomToggle[index].onChange, delegate
			{
				this.tapType = (NHWindow_Mission_Costume.eTapType)index;
				this.ReflashState(false);
			});
			i++;
		}
	}

	private void OnEnable()
	{
		// Registers for global refresh requests only while enabled; OnDisable removes the handler
		// again.
		NHGlobalEvent.Add(new Action<bool>(this.ReflashState));
		this.inittoggle = false;
		this.tapType = NHWindow_Mission_Costume.eTapType.ALL;
	}

	private void OnDisable()
	{
		NHGlobalEvent.Remove(new Action<bool>(this.ReflashState));
	}

	private void LateUpdate()
	{
		if (!this.inittoggle)
		{
			this.inittoggle = true;
			this.tapType = NHWindow_Mission_Costume.eTapType.ALL;
			if (this.uibottomToggle.Length > 0)
			{
				this.uibottomToggle[(int)this.tapType].value = true;
			}
			this.ReflashState(false);
		}
	}

	private void ReflashState(bool _onlyBody)
	{
		ZenriMex.QuestMgr questMgr = ZenriMex.ArdorServer.MyUser.questMgr;
		List<DataAchievementQuest> allAqList = TableData<TableAchievementQuest, DataAchievementQuest>.Instance.AllAqList;
		// Keeps only quests whose reward entry is equipment of a costume item type; anything else,
		// including a missing reward entry, is left out.
		allAqList = allAqList.FindAll(delegate(DataAchievementQuest x)
		{
			DataRWDList dataRWDList = TableData<TableRWDList, DataRWDList>.Instance.Find(x.RWD_No);
			if (dataRWDList != null && dataRWDList.RWD_Type == ZenriMex.eRewardType.Equip)
			{
				DataItem dataItem = TableData<TableItem, DataItem>.Instance.Find(dataRWDList.ID_VL);
				ZenriMex.eItemType m_Type = dataItem.m_Type;
				switch (m_Type)
				{
				case ZenriMex.eItemType.Costume_Fighter:
				case ZenriMex.eItemType.Costume_Wizard:
				case ZenriMex.eItemType.Costume_Archer:
					return true;
				}
			}
			return false;
		});
		// Quests with no live record survive only if completed, and quests with a record survive
		// only if they list at least one mission OID.
		allAqList.RemoveAll(delegate(DataAchievementQuest x)
		{
			ZenriMex.Achievements achievement = questMgr.GetAchievement(x.ID);
			if (achievement == null)
			{
				return !questMgr.isCompleteAchivement(x.ID);
			}
			ulong[] missionOIDs = achievement.MissionOIDs;
			return (missionOIDs == null || !(0 < missionOIDs.Length)) ? true : false;
		});
		// Each class tab removes costumes of other classes, while ALL removes nothing. A quest
		// whose reward or item lookup comes back null stays on every tab.
		allAqList.RemoveAll(delegate(DataAchievementQuest x)
		{
			DataRWDList dataRWDList = TableData<TableRWDList, DataRWDList>.Instance.Find(x.RWD_No);
			if (dataRWDList != null)
			{
				DataItem dataItem = TableData<TableItem, DataItem>.Instance.Find(dataRWDList.ID_VL);
				if (dataItem != null)
				{
					switch (this.tapType)
					{
					case NHWindow_Mission_Costume.eTapType.FIGHTER:
						if (dataItem.m_Type != ZenriMex.eItemType.Costume_Fighter)
						{
							return true;
						}
						break;
					case NHWindow_Mission_Costume.eTapType.WIZARD:
						if (dataItem.m_Type != ZenriMex.eItemType.Costume_Wizard)
						{
							return true;
						}
						break;
					case NHWindow_Mission_Costume.eTapType.ARCHER:
						if (dataItem.m_Type != ZenriMex.eItemType.Costume_Archer)
						{
							return true;
						}
						break;
					}
				}
			}
			return false;
		});
		// Pending quests come before completed ones. Within the pending ones, quests whose record
		// is flagged complete come first, then quests in descending ID order; completed pairs
		// compare equal.
		allAqList.Sort(delegate(DataAchievementQuest x, DataAchievementQuest y)
		{
			byte b = Convert.ToByte(questMgr.isCompleteAchivement(x.ID));
			byte b2 = Convert.ToByte(questMgr.isCompleteAchivement(y.ID));
			if (b > b2)
			{
				return 1;
			}
			if (b < b2)
			{
				return -1;
			}
			if (b == 0 && b == 0)
			{
				ZenriMex.Achievements achievement = questMgr.GetAchievement(x.ID);
				ZenriMex.Achievements achievement2 = questMgr.GetAchievement(y.ID);
				try
				{
					byte b3 = Convert.ToByte(achievement.isComplete);
					byte b4 = Convert.ToByte(achievement2.isComplete);
					if (b3 > b4)
					{
						return -1;
					}
					if (b3 < b4)
					{
						return 1;
					}
					if (x.ID > y.ID)
					{
						return -1;
					}
					if (x.ID < y.ID)
					{
						return 1;
					}
				}
				catch
				{
					if (x.ID > y.ID)
					{
						return -1;
					}
					if (x.ID < y.ID)
					{
						return 1;
					}
				}
			}
			return 0;
		});
		this.loadeDataAqList = allAqList;
		// Rows are bound lazily through OnChallengeItem, which reads loadeDataAqList by list
		// index, so that list is replaced first.
		this.uiWrapContent.SetNHWrapContent(this.uiGoPrefab, this.loadeDataAqList.Count, new Action<Transform, int, int>(this.OnChallengeItem));
		if (!_onlyBody)
		{
			this.uiScvIdentified.ResetPosition();
		}
	}

	private void OnChallengeItem(Transform t, int itemID, int listID)
	{
		if (this.loadedChallengeIcon == null)
		{
			this.loadedChallengeIcon = new Dictionary<int, NHGUIItem_MissionChallengeList>();
		}
		ZenriMex.QuestMgr questMgr = ZenriMex.ArdorServer.MyUser.questMgr;
		NHGUIItem_MissionChallengeList nHGUIItem_MissionChallengeList = null;
		if (!this.loadedChallengeIcon.TryGetValue(itemID, out nHGUIItem_MissionChallengeList))
		{
			this.loadedChallengeIcon.Add(itemID, t.GetComponent<NHGUIItem_MissionChallengeList>());
			nHGUIItem_MissionChallengeList = this.loadedChallengeIcon[itemID];
		}
		// The wrap content may ask for slots past the end of the data; those rows keep whatever
		// they showed before.
		if (listID >= this.loadeDataAqList.Count)
		{
			return;
		}
		DataAchievementQuest dataAchievementQuest = this.loadeDataAqList[listID];
		// Completed quests bind the table entry, and open quests bind the user's live achievement
		// record for the same ID.
		if (questMgr.isCompleteAchivement(dataAchievementQuest.ID))
		{
			nHGUIItem_MissionChallengeList.SetQuestInfo(dataAchievementQuest);
			nHGUIItem_MissionChallengeList.ReflashState(true);
		}
		else
		{
			nHGUIItem_MissionChallengeList.SetQuestInfo(questMgr.GetAchievement(dataAchievementQuest.ID));
			nHGUIItem_MissionChallengeList.ReflashState(true);
		}
	}
}
