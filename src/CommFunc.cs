using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using ZenriMex;
using ProtoData;

/// <summary>
/// UI 공용 함수 : 보상/스킬/랭크 아이콘과 문자열, 스크롤 목록, 간단 팝업.
/// </summary>
public static class CommFunc
{
	#region Reward
	/// <summary>
	/// 보상 종류와 값으로 아이콘(아틀라스, 스프라이트)과 이름을 구합니다.
	/// category 는 보상 분류 이름, operators 는 수량 앞에 붙는 기호 (티켓은 "GP", 그 밖은 "+").
	/// 모르는 종류면 atlas 가 null 입니다.
	/// </summary>
	public static void SummonItemEtcNGUIDataInfo(eRewardType type, int id, out string spriteName, out string name, out string category, out UIAtlas atlas, out string operators)
	{
		spriteName = string.Empty;
		name = string.Empty;
		category = string.Empty;
		atlas = null;
		operators = "+";

		UIDataMgr uiData = SingletonDontD<UIDataMgr>.Instance;

		switch (type)
		{
			case eRewardType.Summons:
				{
					SummonsProtoInfo info = SummonsProto.GetSummonsInfo(id);
					if (info == null)
						return;
					atlas = uiData.GetSummonIconAtlas(id);
					spriteName = info.File1;
					name = info.Name;
					category = LocalizeArdor.GetUIString("REWARD_SUMMONS");
				}
				break;
			case eRewardType.Item:
				{
					ItemProtoInfo info = ItemProto.GetItemInfo(id);
					if (info == null)
						return;
					atlas = uiData.GetItemAtlas();
					spriteName = info.m_IconName;
					name = info.m_Name;
					category = LocalizeArdor.GetUIString("REWARD_ITEM");
				}
				break;
			case eRewardType.Gold:
			case eRewardType.GoldMulti:
			case eRewardType.Mana:
			case eRewardType.Ticket:
			case eRewardType.Cash:
			case eRewardType.ExpMulti:
			case eRewardType.StackItem:
			case eRewardType.SummonsTkt:
			case eRewardType.ItemTkt:
				{
					string key = RewardKey(type, id);
					atlas = uiData.GetStoreAtlas();
					spriteName = NHCommonUtils.Fmt("icon_{0}", key.ToLower());
					name = LocalizeArdor.GetUIString(NHCommonUtils.Fmt("REWARD_{0}", key));
					category = name;
					if (type == eRewardType.SummonsTkt || type == eRewardType.ItemTkt)
						operators = "GP";
				}
				break;
		}
	}

	static string RewardKey(eRewardType type, int id)
	{
		if (type == eRewardType.StackItem)
			return NHCommonUtils.Fmt("STACKITEM_{0}", id);

		return type.ToString().ToUpper();
	}

	static RewardItemPackage AttachRewardPackage(GameObject anchor, ref RewardItemPackage package)
	{
		if (package == null)
			package = NHCommonUtils.AttachRewardItemPackage(anchor, "icon");
		return package;
	}

	/// <summary>
	/// 보상 목록(RWDList) 한 줄을 anchor 아래의 보상 아이콘으로 보여줍니다. 아이콘은 처음 한 번 만듭니다.
	/// </summary>
	public static void MakeRWDListItem(GameObject anchor, ref RewardItemPackage package, int rwdListID)
	{
		DataRWDList data = TableData<TableRWDList, DataRWDList>.Instance.Find(rwdListID);
		if (data == null || AttachRewardPackage(anchor, ref package) == null)
			return;

		package.SetRewardItem(data.RWD_Type, data.ID_VL, data.RWD_VL);
	}

	/// <summary>
	/// 상품 보상(GMS_RWD) 한 줄을 보상 아이콘으로 보여줍니다.
	/// </summary>
	public static void MakeGmsRWDListItem(GameObject anchor, ref RewardItemPackage package, int gmsID)
	{
		MakeGmsRWDListPackageItem(anchor, ref package, gmsID, 1);
	}

	/// <summary>
	/// 패키지에 든 상품 보상 : 수량은 한 묶음의 수량(GMS_VL) × 묶음 수(count).
	/// </summary>
	public static void MakeGmsRWDListPackageItem(GameObject anchor, ref RewardItemPackage package, int gmsID, int count)
	{
		DataGMS_RWD data = TableData<TableGMS_RWD, DataGMS_RWD>.Instance.Find(gmsID);
		if (data == null || AttachRewardPackage(anchor, ref package) == null)
			return;

		package.SetRewardItem(data.GMS_RWD_Type, data.GMS_ID_VL, data.GMS_VL * count);
	}
	#endregion Reward

	#region Event
	/// <summary>
	/// 이벤트 아이콘 : 이벤트 종류의 아이콘을 anchor 아래에 보여줍니다.
	/// </summary>
	public static void MakeEventIcon(GameObject anchor, ref IconPackage package, ZenriMex.EventInfo info)
	{
		if (package == null)
			package = NHCommonUtils.AttachIconPackage(anchor, "icon");
		if (package == null)
			return;

		package.SetIcon(IconPackage.eIconType.Event, (int)info.Type);
	}

	/// <summary>
	/// 이벤트 아이콘(스프라이트)과 설명 문자열.
	/// </summary>
	public static void EventIconNGUIData(ZenriMex.EventInfo info, ref UISprite icon, out string text)
	{
		string key = NHCommonUtils.Fmt("EVENT_{0}", info.Type.ToString().ToUpper());
		text = LocalizeArdor.GetUIString(key);

		if (icon != null)
		{
			icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetEventIconAtlas();
			icon.spriteName = NHCommonUtils.Fmt("event_{0}", (int)info.Type);
		}
	}
	#endregion Event

	#region Rank
	const string RANK_ICON_PATH_FORMAT = "Assets/BundleResources/_New/Prefabs/Rank/Rank_{0}.prefab";

	/// <summary>순위 구간(상위 %)과 그 구간의 문자열 키.</summary>
	static readonly int[] RANK_PERCENTS = { 1, 2, 5, 10, 20, 30, 50, 80, 100 };
	static readonly eCommon[] RANK_PERCENT_CALLS =
	{
		eCommon.RANK_PERSENT_CALL_1, eCommon.RANK_PERSENT_CALL_2, eCommon.RANK_PERSENT_CALL_5,
		eCommon.RANK_PERSENT_CALL_10, eCommon.RANK_PERSENT_CALL_20, eCommon.RANK_PERSENT_CALL_30,
		eCommon.RANK_PERSENT_CALL_50, eCommon.RANK_PERSENT_CALL_80, eCommon.RANK_PERSENT_CALL_100,
	};
	static readonly eCommon[] RANK_TITLES =
	{
		eCommon.PVP_RANK_1_CALL, eCommon.PVP_RANK_2_CALL, eCommon.PVP_RANK_3_CALL,
		eCommon.PVP_RANK_4_CALL, eCommon.PVP_RANK_5_CALL, eCommon.PVP_RANK_6_CALL,
		eCommon.PVP_RANK_7_CALL, eCommon.PVP_RANK_8_CALL, eCommon.PVP_RANK_9_CALL,
	};

	/// <summary>
	/// 순위의 등급 구간 (0 이 최상위). 순위/전체 비율이 처음으로 들어가는 상위 % 구간입니다.
	/// </summary>
	public static int RankGrade(int rank, int totalUser)
	{
		if (totalUser <= 0 || rank <= 0)
			return RANK_PERCENTS.Length - 1;

		float percent = rank * 100f / totalUser;
		for (int i = 0; i < RANK_PERCENTS.Length; ++i)
		{
			if (percent <= RANK_PERCENTS[i])
				return i;
		}
		return RANK_PERCENTS.Length - 1;
	}

	/// <summary>
	/// 순위 표시 정보.
	/// ratio : 순위 / 전체 (상위 비율), iconPath : 등급 아이콘 프리팹 경로 (파일 이름 "Rank_1" ~ "Rank_9"),
	/// rankName : 순위 ("12위"), rankNameNo : 상위 % ("상위 10%", bFormat 이면 소수 둘째 자리까지),
	/// rankTitle : 등급 이름.
	/// </summary>
	public static void RankNGUIData(int rank, int totalUser, bool bFormat, out float ratio, out string iconPath, out string rankName, out string rankNameNo, out string rankTitle)
	{
		ratio = (totalUser > 0) ? (float)rank / totalUser : 1f;

		int grade = RankGrade(rank, totalUser);
		iconPath = NHCommonUtils.Fmt(RANK_ICON_PATH_FORMAT, grade + 1);
		rankName = NHCommonUtils.Fmt(TextLoader.Get(eCommon.RANK_UNIT), rank);	// 순위 글은 순위를 넣는 형식 (순위 목록의 줄처럼)

		string percent = bFormat ? NHCommonUtils.Fmt("{0:F2}%", ratio * 100f) : NHCommonUtils.Fmt("{0}%", RANK_PERCENTS[grade]);
		rankNameNo = NHCommonUtils.Fmt("{0} {1}", TextLoader.Get(RANK_PERCENT_CALLS[grade]), percent);
		rankTitle = TextLoader.Get(RANK_TITLES[grade]);
	}
	#endregion Rank

	#region Skill
	/// <summary>
	/// 소환수 스킬 아이콘 : icon 에 스킬 아틀라스와 스프라이트를 넣고, 스킬 이름과 설명(쿨타임 {0})을 돌려줍니다.
	/// </summary>
	public static void SkillIconNGUIData(int summonID, int skillLevel, ref UISprite icon, out string skillName, out string skillDesc)
	{
		skillName = string.Empty;
		skillDesc = string.Empty;

		SkillUpProtoInfo upInfo = SummonsSkillUpProto.GetInfo(summonID, (byte)Mathf.Max(1, skillLevel));
		if (upInfo == null)
			return;

		SkillProtoInfo skillInfo = SummonsSkillProto.GetInfo(upInfo.m_ActiveSkillID1);
		skillName = upInfo.m_SkillName;
		if (skillInfo != null)
			skillDesc = skillInfo.m_Desc;

		if (icon != null)
		{
			icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetSkillAtlas();
			icon.spriteName = (skillInfo != null) ? skillInfo.m_EffectName : string.Empty;
		}
	}

	/// <summary>
	/// 스킬을 쓸 때 보여줄 이름 : 소환수 이름(소환수가 없으면 빈 문자열)과 스킬 이름.
	/// </summary>
	public static void SkillStringInfo(int skillID, int summonID, out string summonName, out string skillName)
	{
		summonName = string.Empty;
		skillName = string.Empty;

		if (summonID != 0)
		{
			SummonsProtoInfo summon = SummonsProto.GetSummonsInfo(summonID);
			if (summon != null)
				summonName = summon.Name;
		}

		SkillProtoInfo skill = SummonsSkillProto.GetInfo(skillID);
		if (skill != null)
			skillName = skill.m_Name;
	}

	/// <summary>
	/// 등급별 스킬 최대 레벨 : 1~3 등급은 등급+2, 4 등급 8, 5 등급 11, 6 등급 14, 7 등급 19.
	/// 그 밖의 등급은 0. addLevel 만큼 더합니다.
	/// </summary>
	public static int MaxReinforceForSkillLv(byte rank, byte reinforceLevel, int nowLv, int addLevel)
	{
		int fullLv = 0;
		switch (rank)
		{
			case 1:
			case 2:
			case 3:
				fullLv = rank + 2;
				break;
			case 4:
				fullLv = 8;
				break;
			case 5:
				fullLv = 11;
				break;
			case 6:
				fullLv = 14;
				break;
			case 7:
				fullLv = 19;
				break;
		}
		return fullLv + addLevel;
	}
	#endregion Skill

	#region List / Scroll
	/// <summary>
	/// grid 아래에 itemPrefab 으로 count 개의 항목을 만들어(있던 항목은 다시 씁니다) setItem 으로 채웁니다.
	/// 남는 항목은 숨기고 grid 를 다시 정렬합니다.
	/// </summary>
	public static void MakeScrollList<T>(UIGrid grid, T itemPrefab, List<T> loadedItems, int count, Action<T, int> setItem) where T : Component
	{
		for (int i = 0; i < count; ++i)
		{
			if (i >= loadedItems.Count)
			{
				GameObject go = NGUITools.AddChild(grid.gameObject, itemPrefab.gameObject);
				loadedItems.Add(go.GetComponent<T>());
			}

			T item = loadedItems[i];
			item.gameObject.SetActive(true);
			setItem(item, i);
		}

		for (int i = count; i < loadedItems.Count; ++i)
			loadedItems[i].gameObject.SetActive(false);

		grid.Reposition();
	}

	/// <summary>
	/// 항목 크기 itemSize 로 visibleCount 개가 보이는 스크롤의 이동 범위 : 항목이 보이는 수를 넘치면
	/// maxLine = (maxCount - visibleCount) × itemSize, minLine = visibleCount × itemSize, 아니면 둘 다 0.
	/// </summary>
	public static void UIScrollViewSmoothMove(UIScrollView scroll, int itemSize, int visibleCount, int maxCount)
	{
		float downLimit = (maxCount - visibleCount) * itemSize;
		float upLimit = visibleCount * itemSize;
		if (downLimit > upLimit)
		{
			scroll.maxLine = downLimit;
			scroll.minLine = upLimit;
		}
		else
		{
			scroll.maxLine = 0;
			scroll.minLine = 0;
		}
	}
	#endregion List / Scroll

	#region Popup / Move
	/// <summary>
	/// 확인 버튼 하나짜리 알림 팝업 (내용은 UI_ST 문자열 키).
	/// </summary>
	public static void SimplePopup(CommonPopUp.PopupSet popupSet, string infoKey)
	{
		popupSet.NullSet();
		popupSet.TitleText = LocalizeArdor.GetUIString("WARRING_TITLE");
		popupSet.LeftText = LocalizeArdor.GetUIString("BUTTON_OK");

		UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popupSet, LocalizeArdor.GetUIString(infoKey).Replace("\\n", "\n"));
	}

	/// <summary>
	/// 컨텐츠의 던전 보기 창을 엽니다. 시나리오 던전은 actNo 의 스테이지 (쉬움부터 찾습니다).
	/// </summary>
	public static void OnGotoDungeon(eGameOpenType content, int actNo)
	{
		switch (content)
		{
			case eGameOpenType.ScenarioGame:
				{
					TableScenarioGame table = TableData<TableScenarioGame, DataScenarioGame>.Instance;
					DataScenarioGame data = table.Find(eGameDifficultyType.Easy, actNo);
					if (data == null)
						data = table.Find(eGameDifficultyType.Normal, actNo);
					if (data == null)
						data = table.Find(eGameDifficultyType.Hard, actNo);
					if (data != null)
						NHPopup_DungeonViewSingle.ShowPopup(data);
				}
				break;
			case eGameOpenType.Week:
				NHPopup_DungeonViewGold.ShowPopup();
				break;
			case eGameOpenType.BossGame:
				NHPopup_DungeonViewBossRaid.ShowPopup();
				break;
			case eGameOpenType.PVP:
				NHPopup_DungeonViewPVP.ShowPopup(NHPopup_DungeonViewPVP.EnumPvpTabType.E_TAB_USERLIST);
				break;
			case eGameOpenType.PVE:
				NHPopup_DungeonViewPVE.ShowPopup(NHPopup_DungeonViewPVE.EnumPveTabType.E_TAB_FLOOR);
				break;
		}
	}
	#endregion Popup / Move

	#region Etc
	public static void SetEventHandler(List<EventDelegate> list, EventDelegate.Callback callback)
	{
		EventDelegate.Set(list, callback);
	}

	/// <summary>
	/// 가격 앞의 통화 기호 (선택한 언어의 나라).
	/// </summary>
	public static string CurrencyMark()
	{
		switch (NHCommonUtils.LanguageSelectionType)
		{
			case eLanguage.KO:	return "₩";
			case eLanguage.JP:	return "¥";
			case eLanguage.CHS:	return "¥";
			case eLanguage.CHT:	return "NT$";
			default:			return "$";
		}
	}

	/// <summary>
	/// 값들을 이어 만든 해시 (FNV-1a 32비트). 실행할 때마다 같은 값이 나오므로 기기에 저장하는 키로 씁니다.
	/// </summary>
	public static int MakeHashCode(ulong oid, string sender, string receivers)
	{
		string text = NHCommonUtils.Fmt("{0}|{1}|{2}", oid, sender, receivers);
		byte[] bytes = Encoding.UTF8.GetBytes(text);

		uint hash = 2166136261;
		for (int i = 0; i < bytes.Length; ++i)
		{
			hash ^= bytes[i];
			hash *= 16777619;
		}
		return unchecked((int)hash);
	}
	#endregion Etc
}
