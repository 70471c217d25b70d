/*
 * Fills one row of a shortcut list from a where-package entry, and sends the player to that
 * content when the button is pressed. SetMissionShortCut stores the entry, enables the button only
 * if the where-package table allows going there, and writes labels according to the content type.
 * OnGoDungeon then uses the stored entry.
 */
using ZenriMex;
using UnityEngine;

public class NHGUIItem_MissionShortCutList : MonoBehaviour
{
	private DataWherePackage	current;

	public UILabel uiLabStateName;
	public UILabel uiLabActNumber;
	public UIButton uiBtnShortCut;

	void Awake()
	{
		if (uiBtnShortCut != null)
		{
			EventDelegate.Set(uiBtnShortCut.onClick, delegate () { OnGoDungeon(); });
		}
	}
	/// <summary>
	/// Content types not listed in the switch leave both labels unchanged. Each label is written
	/// only if it is assigned.
	/// </summary>
	public void SetMissionShortCut(DataWherePackage wherePackge)
	{
		current = wherePackge;

		uiBtnShortCut.isEnabled = TableData<TableWherePackage, DataWherePackage>.Instance.IsGotoDungeon(wherePackge.Content, wherePackge.ScenarioDungeonDifficulty, wherePackge.ScenarioDungeonActNo);

		switch (wherePackge.Content)
		{
		case eGameOpenType.ScenarioGame:
			{
				DataScenarioGame info = TableData<TableScenarioGame, DataScenarioGame>.Instance.Find(wherePackge.ScenarioDungeonActNo);
				// The easy label is the default, and only Normal and Hard replace it.
				eCommon			difficulty = eCommon.LEVEL_EASY_ADD;

				switch (wherePackge.ScenarioDungeonDifficulty)
				{
				case eGameDifficultyType.Normal:	difficulty = eCommon.LEVEL_NORMAL_ADD;	break;
				case eGameDifficultyType.Hard:		difficulty = eCommon.LEVEL_HARD_ADD;	break;
				}
				if (uiLabStateName != null)
				{
					uiLabStateName.text = NHCommonUtils.Fmt("{0} ({1})",
						TableData<TableScenarioGame, DataScenarioGame>.Instance.GetRegionName(info.RegionID), 
						TextLoader.Get(difficulty));
				}
				if (uiLabActNumber != null)
				{
					uiLabActNumber.text = info.GetName();
				}
				break;
			}
		case eGameOpenType.BossGame:
			if (uiLabStateName != null)
			{
				uiLabStateName.text = TextLoader.Get(eCommon.BOSS_MULTI_DUNGEON_TITLE);
			}
			if (uiLabActNumber != null)
			{
				uiLabActNumber.text = string.Empty;
			}
			break;
		case eGameOpenType.Week:
			if (uiLabStateName != null)
			{
				uiLabStateName.text = TextLoader.Get(eCommon.GOLDDUNGEON_TITLE);
			}
			if (uiLabActNumber != null)
			{
				uiLabActNumber.text = string.Empty;
			}
			break;
		case eGameOpenType.PVE:
			if (uiLabStateName != null)
			{
				uiLabStateName.text = TextLoader.Get(eCommon.PVE_DUNGEON);
			}
			if (uiLabActNumber != null)
			{
				uiLabActNumber.text = string.Empty;
			}
			break;
		case eGameOpenType.PVP:
			if (uiLabStateName != null)
			{
				uiLabStateName.text = TextLoader.Get(eCommon.PVP_ARENA);
			}
			if (uiLabActNumber != null)
			{
				uiLabActNumber.text = string.Empty;
			}
			break;
		}
	}
	/// <summary>
	/// Does nothing until SetMissionShortCut has stored an entry.
	/// </summary>
	void OnGoDungeon ()
	{
		// 유효하지 않다.
		if (current == null)
		{
			return;
		}

		CommFunc.OnGotoDungeon(current.Content, current.ScenarioDungeonActNo);
	}
}
