/*
 * Shows a quest-completion popup with a title, quest name and description chosen by quest type,
 * the NPC tied to the quest, and its reward. Each call destroys the NPC from the previous call,
 * looks up the quest row and a town-NPC row, and loads that NPC's dialog-speaker prefab under
 * uiGoAnchor. It then builds the reward item in the grid and restarts every tweener.
 */
using UnityEngine;

public class NHPopup_RewardQuest : NHGUIPopup<NHPopup_RewardQuest>
{
	/// <summary>
	/// Town-NPC row id, equal to the literal 54 that the daily, weekly and achievement cases pass.
	/// </summary>
	private const int ARMUNPC = 54;

	public UILabel uiLabTitle;

	public UILabel uiLabQesutTitle;

	public UILabel uiLabQesutInfo;

	public UITweener[] uiTweeners;

	public UIGrid uiGrid;

	private RewardItemPackage rwdPackage;

	public GameObject uiGoAnchor;

	private GameObject opennedNPC;

	protected void Awake()
	{
		base.Awake();
	}

	private void ShowWindow(ZenriMex.eQuestType type, int id, int _rewardID)
	{
		DataQuestTownNPC dataQuestTownNPC = null;
		NHLevelTransaction.SetAfterFadeIn();
		// Only one NPC is kept on the anchor; the previous one is removed before a new prefab is
		// added.
		if (null != opennedNPC)
		{
			NGUITools.Destroy(opennedNPC);
		}
		switch (type)
		{
		case ZenriMex.eQuestType.Scenario:
		{
			DataMainQuest dataMainQuest = TableData<TableMainQuest, DataMainQuest>.Instance.Find(id);
			if (uiLabTitle != null)
			{
				uiLabTitle.text = TextLoader.Get(eCommon.QUEST_REWARD_MAINTITLE);
			}
			if (uiLabQesutTitle != null)
			{
				uiLabQesutTitle.text = TextLoader.Get(Files.MainQuestTitle, id);
			}
			if (uiLabQesutInfo != null)
			{
				// Main quest descriptions live in the same text file as the titles, offset by 100.
				// For example, quest 3 reads title entry 3 and description entry 103.
				uiLabQesutInfo.text = TextLoader.Get(Files.MainQuestTitle, id + 100);
			}
			// Scenario and sub quests take their NPC from the quest row's EndTrigger, while the
			// other types use row 54.
			dataQuestTownNPC = TableData<TableQuestTownNPC, DataQuestTownNPC>.Instance.Find((int)dataMainQuest.EndTrigger);
			break;
		}
		case ZenriMex.eQuestType.Day:
		{
			DataDailyQuest dataDailyQuest = TableData<TableDailyQuest, DataDailyQuest>.Instance.Find(id);
			if (uiLabTitle != null)
			{
				uiLabTitle.text = TextLoader.Get(eCommon.QUEST_REWARD_DAILYTITLE);
			}
			if (uiLabQesutTitle != null)
			{
				uiLabQesutTitle.text = TextLoader.Get(Files.DailyQuestTitle, id);
			}
			if (uiLabQesutInfo != null)
			{
				uiLabQesutInfo.text = TextLoader.Get(eCommon.QUEST_REWARD_DAILYDESC);
			}
			dataQuestTownNPC = TableData<TableQuestTownNPC, DataQuestTownNPC>.Instance.Find(54);
			break;
		}
		case ZenriMex.eQuestType.Week:
		{
			DataWeeklyQuest dataWeeklyQuest = TableData<TableWeeklyQuest, DataWeeklyQuest>.Instance.Find(id);
			if (uiLabTitle != null)
			{
				uiLabTitle.text = TextLoader.Get(eCommon.QUEST_REWARD_WEEKLYTITLE);
			}
			if (uiLabQesutTitle != null)
			{
				uiLabQesutTitle.text = TextLoader.Get(Files.WeeklyQuestTitle, id);
			}
			if (uiLabQesutInfo != null)
			{
				uiLabQesutInfo.text = TextLoader.Get(eCommon.QUEST_REWARD_WEEKLYDESC);
			}
			dataQuestTownNPC = TableData<TableQuestTownNPC, DataQuestTownNPC>.Instance.Find(54);
			break;
		}
		case ZenriMex.eQuestType.Achievements:
		{
			DataAchievementQuest dataAchievementQuest = TableData<TableAchievementQuest, DataAchievementQuest>.Instance.Find(id);
			if (uiLabTitle != null)
			{
				uiLabTitle.text = TextLoader.Get(eCommon.QUEST_REWARD_ACHIEVEMENTTITLE);
			}
			if (uiLabQesutTitle != null)
			{
				uiLabQesutTitle.text = TextLoader.Get(Files.AchievementQuestTitle, id);
			}
			if (uiLabQesutInfo != null)
			{
				uiLabQesutInfo.text = TextLoader.Get(eCommon.QUEST_REWARD_ACHIEVEMENTDESC);
			}
			dataQuestTownNPC = TableData<TableQuestTownNPC, DataQuestTownNPC>.Instance.Find(54);
			break;
		}
		case ZenriMex.eQuestType.SubQuest:
		{
			DataSubQuest dataSubQuest = TableData<TableSubQuest, DataSubQuest>.Instance.Find(id);
			if (uiLabTitle != null)
			{
				uiLabTitle.text = TextLoader.Get(eCommon.QUEST_REWARD_SUBTITLE);
			}
			if (uiLabQesutTitle != null)
			{
				uiLabQesutTitle.text = TextLoader.Get(Files.SubQuestTitle, id);
			}
			if (uiLabQesutInfo != null)
			{
				uiLabQesutInfo.text = TextLoader.Get(eCommon.QUEST_REWARD_SUBDESC);
			}
			dataQuestTownNPC = TableData<TableQuestTownNPC, DataQuestTownNPC>.Instance.Find((int)dataSubQuest.EndTrigger);
			break;
		}
		}
		// The chosen town-NPC row gives a dialog speaker whose PrefabPath is loaded. When loading
		// returns null, no NPC is added and opennedNPC is not replaced.
		DataDialogSpeaker dataDialogSpeaker = TableData<TableDialogSpeaker, DataDialogSpeaker>.Instance.Find(dataQuestTownNPC.DialogSpeakerID);
		GameObject original = NHAssets.Load<GameObject>(dataDialogSpeaker.PrefabPath());
		if (null != original)
		{
			opennedNPC = NGUITools.AddChild(uiGoAnchor, original);
		}
		CommFunc.MakeRWDListItem(uiGrid.gameObject, ref rwdPackage, _rewardID);
		if (uiGrid != null)
		{
			uiGrid.Reposition();
		}
		// Each tweener is reset before PlayForward so the intro animation replays from the start
		// on every show.
		int i = 0;
		int num = uiTweeners.Length;
		while (i < num)
		{
			uiTweeners[i].ResetToBeginning();
			uiTweeners[i].PlayForward();
			i++;
		}
	}
}
