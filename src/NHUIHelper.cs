using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using ZenriMex;

[ExecuteInEditMode]
public class NHUIHelper
{
#region UIHelper
    #region 데이터 링크
    private const string APPLY_MARK = "APPLY";

    private static object updateListLock;
    private static Dictionary<int, NHUIHelperData> registerList; 
    private static List<NHUIHelperData> updateList;
	private static List<NHUIHelperData> registrationReserveList; 
	private static List<int> unregistrationReserveList;
	private static bool dirty;

    private static NHClassInfo thisClass;
    private static NHUIHelperData currentUIHelperData;
	#endregion

	#region 데이터
    //캐릭터 선택 UI 때문에 부득이하게 static으로
    public static UserStatInfo		curStateInfo; 
    public static UserStatInfo		compareUesStaterInfo;
    public static SummonsInven		curSummonInven;
    public static Inventory			curItemInven;

    //아이템 장착
    public static Item	currentItem;
    public static eCharacterrEquipSlot currentItemSlot = eCharacterrEquipSlot.End;
    public static Item	choiceItem;

    //정령 장착
    public static Summons currentSummon;
    public static int currentSummonIdx;
    public static Summons	choiceSummon;
    
    //정령 장착
    public static Summons	TargetSummon;
    //아이템 장착
    public static Item	TargetItem;

    // 게임 플레이 UI 관련 
    public static eGameDifficultyType curGameDiff; 
    public static int		curRegionID;
    public static DataScenarioGame curActData;
    public static Character		curMainChar;
    public static DataQuestTownNPC curTownNpc;
    public static Character		OtherUserChar;
    #endregion

#region UIHelator 사용 클래스
    static NHUIHelper()
    {
        updateListLock      = new object();
        registerList	    = new Dictionary<int, NHUIHelperData>();
        updateList			= new List<NHUIHelperData>();
        registrationReserveList		= new List<NHUIHelperData>();
        unregistrationReserveList	= new List<int>();
        dirty				= false;

        currentUIHelperData	= null;

        thisClass = new NHClassInfo(typeof(NHUIHelper), null);
    }

    /// <summary>
    /// UI와 UIHelper를 링크 해주는 함수.
    /// 스트링 덤핑을 이용하여 UI 이름과 스크립트 이름을 획일화 시키기 때문에,
    /// UIHeler.cs에 Unity3D의 UI스크립트 이름과 동일한 이름이 선언되어 있어야 한다.
    /// NHUIHelper.UIButton_function
    /// NHUIHelper.UIProgressBar_Function
    /// NHUIHelper.UILabel_Function
    /// 등…
    /// 이름도 같아야 하고 해당 UI 타입의 함수인지 확인해야 한다.
    /// 또한 UnityEngine.EventSystems.EventTrigger ( ScrollRect를 위한 스크롤 객체. )와 
    /// UIWidget(UI스크립트임)을 공통으로 가지는 UI(예, 로그인 버튼) 은 스크롤 요소인지, UI요소인지를 구별하기 위해서,
    /// NHUIHelper.EventTrigger_Function , NHUIHelper.UIWidget_Function 이렇게 구분하여 함수 만들어주어야 한다.
    /// 
    /// ※ Data는 Instantiate 이후에 돌려줘야 한다.
    /// </summary>
    public static void Register(NHUIHelperData data)
    {
        if (data == null || data.obj == null) return;
        if (registerList.ContainsKey(data.instanceID)) return;
        registrationReserveList.Add(data);
    }

    public static void Unregister(NHUIHelperData data)
    {
        if (data == null || data.obj == null) return;

        lock(updateListLock)
        {
            if (!registerList.ContainsKey(data.instanceID)) 
                return;

            unregistrationReserveList.Add(data.instanceID);
        }
    }

    private static void RegisterAllReserveList()
    {
        if (registrationReserveList.Count == 0) return;

        lock (updateListLock)
        {
            NHUIHelperData data = null;
            for (int i = 0, max = registrationReserveList.Count; i < max; i++)
            {
                data = registrationReserveList[i];
                if (registerList.ContainsKey(data.instanceID)) 
                    continue;

                registerList.Add(data.instanceID, data);
                updateList.Add(data);
            }
            registrationReserveList.Clear();
        }
    }

	public static void UnregisterAllUnusedData()
	{
		RegisterAllReserveList();

		foreach (KeyValuePair<int, NHUIHelperData> data in registerList)
		{
			//비어있으면 삭제
			if (data.Value.isValid == false)
			{
				unregistrationReserveList.Add(data.Key);
			}
		}

		if (unregistrationReserveList.Count == 0) return;

        lock (updateListLock)
        {    
            NHUIHelperData data = null;
			int instanceID = 0;
            for (int i = 0, max = unregistrationReserveList.Count; i < max; i++)
            {
				instanceID = unregistrationReserveList[i];

                if (registerList.ContainsKey(instanceID))
                {
                    data = registerList[instanceID];
                    registerList.Remove(instanceID);
                }

                if (data != null)
                {
                    updateList.Remove(data);
                }
            }

            unregistrationReserveList.Clear();
        }
	}

	public static void SetDirty()
	{
		dirty = true;
	}

	public static void UpdateDirty()
	{
		if (dirty)
		{
			RegisterAllReserveList();

            lock (updateListLock)
            {
                for (int i = 0; i < updateList.Count; i++)
                {
                    updateList[i].UpdateControl();
                }
            }

			UnregisterAllUnusedData();

            dirty = false;
        }
        else
        {
            RegisterAllReserveList();
        }
	}

    public static NHUIHelperData FindUIHelperData(Type uiType, string name)
    {
        lock (updateListLock)
        {
            NHUIHelperData data = null;
            for (int i = 0, max = updateList.Count; i < max; i++)
            {
                data = updateList[i];
                if (data.gameObject == null)
                    continue;

                if (data.uiType == uiType && string.Equals(data.gameObject.name, name))
                {
                    return data;
                }
            }
        }
        return null;
    }

    public static void UpdateControll(Type uiType, string name)
    {
        NHUIHelperData data = FindUIHelperData(uiType, name);
        if (data == null)
            return;

        data.UpdateControl();
    }
#endregion

#region UIHelper 함수
    public static object Call(NHUIHelperData data)
	{
        currentUIHelperData = data;
        object value = thisClass.StaticCallMethod(data.type.ToString());
        currentUIHelperData = null;
        return value;
    }

	public static T GetControl<T>() where T : class
	{
        if (currentUIHelperData.mono == null)
        {
			return null;
        }
        return (object)currentUIHelperData.obj as T;
	}

    public static object GetControlValue()
    {
        if (currentUIHelperData.mono == null)
        {
			return null;
        }
        return currentUIHelperData.uiControlValue;
    }
#endregion

#region UIHelper 스튜드 함수
    private static List<EventDelegate> onClick			{ get { return currentUIHelperData.uiControlValue as List<EventDelegate>; } }
    private static UIButton button { get { return GetControl<UIButton>(); } }

    private static List<EventDelegate> UIButton_ShowPopup_Option()
    {
        NHCommonUtils.AddEventHandler(onClick, () =>
        {
            if (!NHGUIPopup<NHPopup_Option>.isVisible)
                NHGUIPopup<NHPopup_Option>.Show();
        });
        return onClick;
    }

    private static List<EventDelegate> UIButton_ShowPopup_Event()
    {
		NHCommonUtils.AddEventHandler(onClick, () =>
		{
			if (!NHGUIPopup<NHPopup_EventView>.isVisible)
			{
				NHGUIPopup<NHPopup_EventView>.Show(NHPopup_EventView.eTab.E_TAB_KEEPLOGIN);
			}
        });
        return onClick;
    }
#endregion

#region UILabel Function
    private static string IsCompareValue(int current = 0, int after = 0)
    {
        if(current == after)
            return "[000000]0[-]";
        else if(current > after)
            return  NHCommonUtils.Fmt("[0000FF]-{0}[-]", current - after);
        else
            return NHCommonUtils.Fmt("[FF0000]+{0}[-]", after - current);
	}

    private static string UILabel_Localization()
    {
        if (currentUIHelperData.mono == null ||
            currentUIHelperData.userData == null)
            return null;

        NHUIHelperUILabelLocalization data = currentUIHelperData.GetUserData<NHUIHelperUILabelLocalization>();
        data.OnLocalize();
        return data.value;
    }
    #region L - ZenriMex.Character Data
    private static string UILabel_Character_attackPoint()
    {
        if (curMainChar == null) return APPLY_MARK;
        return curMainChar.GetStat(Character.eStat.ATK).ToString();
    }

    private static string UILabel_Character_defencePoint()
    {
        if (curMainChar == null) return APPLY_MARK;
        return curMainChar.GetStat(Character.eStat.DEF).ToString();
    }

    private static string UILabel_Character_hpPoint()
    {
        if (curMainChar == null) return APPLY_MARK;
        return curMainChar.GetStat(Character.eStat.HP).ToString();
    }

    private static string UILabel_Character_lucPoint()
    {
        if (curMainChar == null) return APPLY_MARK;
        return curMainChar.GetStat(Character.eStat.CRI).ToString();
    }

    private static string UILabel_Character_strengthPoint()
    {
        if (curMainChar == null) return APPLY_MARK;
        return curMainChar.GetStat(Character.eStat.BattlePoint).ToString();
    }

    private static string UILabel_Character_strongPoint()
    {
        if (curStateInfo == null) return APPLY_MARK;
        return curStateInfo.m_BattlePower.ToString();
    }

    private static string UILabel_Character_Name()
    {
        if (curMainChar == null) return APPLY_MARK;
        return curMainChar.GetStrName();
    }
    private static string UILabel_Character_UserName()
    {
        if (ArdorServer.MyUser == null) return APPLY_MARK;
        return ArdorServer.MyUser.Name;
    }

    private static string UILabel_Character_Level()
    {
        if (curMainChar == null) return APPLY_MARK;
        return curMainChar.Level.ToString();
    }
    #endregion

    #region B - ZenriMex.Character.... inAther Class Data (ex, UserStatInfo)
    private static string UILabel_Character_CurrentSetItemInfo()
    {
        if (curStateInfo == null) return APPLY_MARK;

        StringBuilder sb = new StringBuilder();

		Dictionary<int, int> setItem = new Dictionary<int, int>();

		for (int itemType = 0, maxItemType = curStateInfo.m_EquipItem.Length; itemType < maxItemType; itemType++)
		{
			if (curStateInfo.m_EquipItem[itemType] == 0)
				continue;

			DataItem dataItem = TableData<TableItem, DataItem>.Instance.Find(curStateInfo.m_EquipItem[itemType]);
			if (dataItem != null)
			{
				if (dataItem.m_SetItemID > 0)
				{
					if (setItem.ContainsKey(dataItem.m_SetItemID))
						setItem[dataItem.m_SetItemID]++;
					else if (dataItem.m_SetItemID != 0)
						setItem.Add(dataItem.m_SetItemID, 1);
				}
			}
		}

		foreach (KeyValuePair<int, int> item in setItem)
		{
			if (item.Value < 2)
				continue;

			List<int> setItems = new List<int>();

			for (int i = 0; i < setItems.Count; i++)
			{

			}
		}

        return sb.ToString();
    }

    private static float IsCompareValueUp(float current = 0, float after = 0)
    {
        if (after > current)
        {
            return after - current;
        }
        return 0;
    }

    private static string UILabel_CompareUpCharacterState_attackPoint()
    {
        if (curStateInfo == null) return APPLY_MARK;
        if (compareUesStaterInfo == null) return string.Empty;

        return Convert.ToInt32(IsCompareValueUp(curStateInfo.ATK, compareUesStaterInfo.ATK)).ToString();
    }

    private static string UILabel_CompareUpCharacterState_defencePoint()
    {
        if (curStateInfo == null) return APPLY_MARK;
        if (compareUesStaterInfo == null) return string.Empty;

        return Convert.ToInt32(IsCompareValueUp(curStateInfo.DEF, compareUesStaterInfo.DEF)).ToString();
    }

    private static string UILabel_CompareUpCharacterState_hpPoint()
    {
        if (curStateInfo == null) return APPLY_MARK;
        if (compareUesStaterInfo == null) return string.Empty;

        return Convert.ToInt32(IsCompareValueUp(curStateInfo.HP, compareUesStaterInfo.HP)).ToString();
    }

    private static string UILabel_CompareUpCharacterState_lucPoint()
    {
        if (curStateInfo == null) return APPLY_MARK;
        if (compareUesStaterInfo == null) return string.Empty;

        return Convert.ToInt32(IsCompareValueUp(curStateInfo.CRI, compareUesStaterInfo.CRI)).ToString();
    }

    private static string UILabel_CompareUpCharacterState_strengthPoint()
    {
        if (curStateInfo == null) return APPLY_MARK;
        if (compareUesStaterInfo == null) return string.Empty;

        return Convert.ToInt32(IsCompareValueUp(curStateInfo.m_BattlePower, compareUesStaterInfo.m_BattlePower)).ToString();
    }

    private static string UILabel_CompareUpCharacterState_strongPoint()
    {
        if (curStateInfo == null) return APPLY_MARK;
        if (compareUesStaterInfo == null) return string.Empty;

        return Convert.ToInt32(IsCompareValueUp(curStateInfo.m_BattlePower, compareUesStaterInfo.m_BattlePower)).ToString();
    }

    private static float IsCompareValueDown(float current = 0, float after = 0)
    {
        if (after < current)
        {
            return current - after;
        }
        return 0;
    }

    private static string UILabel_CompareDownCharacterState_attackPoint()
    {
        if (curStateInfo == null) return APPLY_MARK;
        if (compareUesStaterInfo == null) return string.Empty;

        return Convert.ToInt32(IsCompareValueDown(curStateInfo.ATK, compareUesStaterInfo.ATK)).ToString();
    }

    private static string UILabel_CompareDownCharacterState_defencePoint()
    {
        if (curStateInfo == null) return APPLY_MARK;
        if (compareUesStaterInfo == null) return string.Empty;

        return Convert.ToInt32(IsCompareValueDown(curStateInfo.DEF, compareUesStaterInfo.DEF)).ToString();
    }

    private static string UILabel_CompareDownCharacterState_hpPoint()
    {
        if (curStateInfo == null) return APPLY_MARK;
        if (compareUesStaterInfo == null) return string.Empty;

        return Convert.ToInt32(IsCompareValueDown(curStateInfo.HP, compareUesStaterInfo.HP)).ToString();
    }

    private static string UILabel_CompareDownCharacterState_lucPoint()
    {
        if (curStateInfo == null) return APPLY_MARK;
        if (compareUesStaterInfo == null) return string.Empty;

        return Convert.ToInt32(IsCompareValueDown(curStateInfo.CRI, compareUesStaterInfo.CRI)).ToString();
    }

    private static string UILabel_CompareDownCharacterState_strengthPoint()
    {
        if (curStateInfo == null) return APPLY_MARK;
        if (compareUesStaterInfo == null) return string.Empty;

        return Convert.ToInt32(IsCompareValueDown(curStateInfo.m_BattlePower, compareUesStaterInfo.m_BattlePower)).ToString();
    }

    private static string UILabel_CompareDownCharacterState_strongPoint()
    {
        if (curStateInfo == null) return APPLY_MARK;
        if (compareUesStaterInfo == null) return string.Empty;

        return Convert.ToInt32(IsCompareValueDown(curStateInfo.m_BattlePower, compareUesStaterInfo.m_BattlePower)).ToString();
    }

    #endregion

    #region K - ZenriMex..... Inven Classd Data - SummonsInven, Invertory
    private static string UILabel_Inven_SummonCount()
    {
        if (curSummonInven == null) return APPLY_MARK;
        return curSummonInven.summonsCount.ToString() + "/" + curSummonInven.InvenCnt.ToString();
    }
    private static string UILabel_Inven_ItemCount()
    {
        if (curItemInven == null) return APPLY_MARK;
        return curItemInven.ItemCnt.ToString() + "/" + curItemInven.InvenFullCnt.ToString();
    }
    #endregion

    #region J - ZenriMex.Item Data
    private static UILabel label { get { return GetControl<UILabel>(); } }

    private static string UILabel_EquipItem_Name()
    {
        if (currentItem == null) return APPLY_MARK;
        return currentItem.TableData.GetStrName();
    }

    private static string UILabel_EquipItem_Rank()
    {
        if (currentItem == null) return APPLY_MARK;
        return currentItem.TableData.GetStrRank();
    }

    private static string UILabel_EquipItem_Level()
    {
        if (currentItem == null) return APPLY_MARK;
        return currentItem.EquipLevel.ToString();
    }

    private static string UILabel_EquipItem_Reinforce()
    {
        if (currentItem == null) return APPLY_MARK;
        return currentItem.Reinforce.ToString();
    }

    private static string UILabel_EquipItem_StatType()
    {
        if (currentItem == null) return APPLY_MARK;
        return currentItem.TableData.GetStrOptionType();
    }

    private static string UILabel_EquipItem_Stat()
    {
        if (currentItem == null) return APPLY_MARK;
        return currentItem.optionValue.ToString();
    }

    private static string UILabel_EquipItem_StatCompare()
    {
        if (currentItem == null) return APPLY_MARK;
		return string.Empty;
    }

    private static string UILabel_EquipItem_SetItemTitle()
    {
        if (currentItem == null) return APPLY_MARK;
        return currentItem.TableData.GetSetItemTitle();
    }

    private static string UILabel_EquipItem_ReinforceFull()
    {
        if (currentItem == null) return APPLY_MARK;
        return NHCommonUtils.Fmt("/ {0}", currentItem.FullReinforce);
    }

    private static string UILabel_EquipItem_Desc()
    {
        if (currentItem == null) return APPLY_MARK;
        return currentItem.TableData.GetStrDesc();
    }

    private static string UILabel_ChoiceItem_Name()
    {
        if (choiceItem == null) return APPLY_MARK;
        return choiceItem.TableData.GetStrName();
    }

    private static string UILabel_ChoiceItem_Rank()
    {
        if (choiceItem == null) return APPLY_MARK;
        return choiceItem.TableData.GetStrRank();
    }

    private static string UILabel_ChoiceItem_Level()
    {
        if (choiceItem == null) return APPLY_MARK;
        return choiceItem.EquipLevel.ToString();
    }

    private static string UILabel_ChoiceItem_Reinforce()
    {
        if (choiceItem == null) return APPLY_MARK;
        return choiceItem.Reinforce.ToString();
    }

    private static string UILabel_ChoiceItem_StatType()
    {
        if (choiceItem == null) return APPLY_MARK;
        return choiceItem.TableData.GetStrOptionType();
    }

    private static string UILabel_ChoiceItem_Stat()
    {
        if (choiceItem == null) return APPLY_MARK;
        return choiceItem.optionValue.ToString();
    }

    private static string UILabel_ChoiceItem_StatCompare()
    {
        if (choiceItem == null) return APPLY_MARK;
        if (currentItem == null) return string.Empty;
        return IsCompareValue(currentItem.optionValue, choiceItem.optionValue);
    }

    private static string UILabel_ChoiceItem_SetItemTitle()
    {
        if (choiceItem == null) return APPLY_MARK;
        return choiceItem.TableData.GetSetItemTitle();
    }

    private static string UILabel_ChoiceItem_ReinforceFull()
    {
        if (choiceItem == null) return APPLY_MARK;
        return NHCommonUtils.Fmt("/ {0}", choiceItem.FullReinforce);
    }

    private static string UILabel_ChoiceItem_Desc()
    {
        if (choiceItem == null) return APPLY_MARK;
        return choiceItem.TableData.GetStrDesc();
    }
    #endregion

    #region J - ZenriMex.Summons Data
    private static string UILabel_EquipSummon_Name()
    {
        if (currentSummon == null) return APPLY_MARK;
        return currentSummon.tableData.GetStrName();
    }

    private static string UILabel_EquipSummon_Rank()
    {
        if (currentSummon == null) return APPLY_MARK;
        return ((int)currentSummon.tableData.Rank - 1).ToString();
    }

    private static string UILabel_EquipSummon_Lv()
    {
        if (currentSummon == null) return APPLY_MARK;
        return currentSummon.Level.ToString();
    }

    private static string UILabel_EquipSummon_Reinforce()
    {
        if (currentSummon == null) return APPLY_MARK;
        return currentSummon.ReinforceLevel.ToString();
    }

    private static string UILabel_EquipSummon_ReinforceMax()
    {
        if (currentSummon == null) return APPLY_MARK;
        return NHCommonUtils.Fmt("/ {0}", currentSummon.fullReinforce);
    }

    private static string UILabel_EquipSummon_SkillLv()
    {
        if (currentSummon == null) return APPLY_MARK;
        return currentSummon.skillLevel.ToString();
    }

    private static string UILabel_EquipSummon_SkillLvMax()
    {
        if (currentSummon == null) return APPLY_MARK;
        return NHCommonUtils.Fmt("/ {0}", currentSummon.fullSkillLv);
    }

    private static string UILabel_EquipSummon_atkPoint()
    {
        if (currentSummon == null) return APPLY_MARK;
        return currentSummon.ATK.ToString();
    }

    private static string UILabel_EquipSummon_defPoint()
    {
        if (currentSummon == null) return APPLY_MARK;
        return currentSummon.DEF.ToString();
    }

    private static string UILabel_EquipSummon_hpPoint()
    {
        if (currentSummon == null) return APPLY_MARK;
        return currentSummon.HP.ToString();
    }

    private static string UILabel_EquipSummon_lucPoint()
    {
        if (currentSummon == null) return APPLY_MARK;
        return currentSummon.CRI.ToString();
    }

    private static string UILabel_EquipSummon_IconClassType()
    {
        if (currentSummon == null) return APPLY_MARK;
        return currentSummon.tableData.GetStrClassTypeIcon();
    }

    private static string UILabel_EquipSummon_IconElementType()
    {
        if (currentSummon == null) return APPLY_MARK;
        return currentSummon.tableData.GetStrElementIcon();
    }

    private static string UILabel_EquipSummon_IconSkillIType()
    {
        if (currentSummon == null) return APPLY_MARK;
        return currentSummon.tableData.GetStrSkillIcon();
    }

    private static string UILabel_EquipSummon_IconStyleType()
    {
        if (currentSummon == null) return APPLY_MARK;
        return currentSummon.tableData.GetStrStyleIcon();
    }

    private static string UILabel_EquipSummon_SkillDesc()
    {
        if (currentSummon == null) return APPLY_MARK;
        return currentSummon.SkillDesc(false);
    }

    private static string UILabel_EquipSummon_ClassSkillDesc()
    {
        if (currentSummon == null) return APPLY_MARK;
        return currentSummon.SkillDesc(true);
    }
    private static string UILabel_EquipSummon_Intimacy()
    {
        if (currentSummon == null) return APPLY_MARK;
        return NHCommonUtils.Fmt("{0}/100", Mathf.FloorToInt(currentSummon.IntimacyPer));
    }
    private static string UILabel_ChoiceSummon_Name()
    {
        if (choiceSummon == null) return APPLY_MARK;
        return choiceSummon.tableData.GetStrName();
    }

    private static string UILabel_ChoiceSummon_Rank()
    {
        if (choiceSummon == null) return APPLY_MARK;
        return ((int)choiceSummon.tableData.Rank - 1).ToString();
    }

    private static string UILabel_ChoiceSummon_Lv()
    {
        if (choiceSummon == null) return APPLY_MARK;
        return choiceSummon.Level.ToString();
    }

    private static string UILabel_ChoiceSummon_Reinforce()
    {
        if (choiceSummon == null) return APPLY_MARK;
        return choiceSummon.ReinforceLevel.ToString();
    }

    private static string UILabel_ChoiceSummon_ReinforceMax()
    {
        if (choiceSummon == null) return APPLY_MARK;
        return NHCommonUtils.Fmt("/ {0}", choiceSummon.fullReinforce);
    }

    private static string UILabel_ChoiceSummon_SkillLv()
    {
        if (choiceSummon == null) return APPLY_MARK;
        return choiceSummon.skillLevel.ToString();
    }

    private static string UILabel_ChoiceSummon_SkillLvMax()
    {
        if (choiceSummon == null) return APPLY_MARK;
        return NHCommonUtils.Fmt("/ {0}", choiceSummon.fullSkillLv);
    }

    private static string UILabel_ChoiceSummon_atkPoint()
    {
        if (choiceSummon == null) return APPLY_MARK;
        return choiceSummon.ATK.ToString();
    }

    private static string UILabel_ChoiceSummon_defPoint()
    {
        if (choiceSummon == null) return APPLY_MARK;
        return choiceSummon.DEF.ToString();
    }

    private static string UILabel_ChoiceSummon_hpPoint()
    {
        if (choiceSummon == null) return APPLY_MARK;
        return choiceSummon.HP.ToString();
    }

    private static string UILabel_ChoiceSummon_lucPoint()
    {
        if (choiceSummon == null) return APPLY_MARK;
        return choiceSummon.CRI.ToString();
    }

    private static string UILabel_ChoiceSummon_IconClassType()
    {
        if (choiceSummon == null) return APPLY_MARK;
        return choiceSummon.tableData.GetStrClassTypeIcon();
    }

    private static string UILabel_ChoiceSummon_IconElementType()
    {
        if (choiceSummon == null) return APPLY_MARK;
        return choiceSummon.tableData.GetStrElementIcon();
    }

    private static string UILabel_ChoiceSummon_IconSkillIType()
    {
        if (choiceSummon == null) return APPLY_MARK;
        return choiceSummon.tableData.GetStrSkillIcon();
    }

    private static string UILabel_ChoiceSummon_IconStyleType()
    {
        if (choiceSummon == null) return APPLY_MARK;
        return choiceSummon.tableData.GetStrStyleIcon();
    }

    private static string UILabel_ChoiceSummon_SkillDesc()
    {
        if (choiceSummon == null) return APPLY_MARK;
        return choiceSummon.SkillDesc(false);
    }

    private static string UILabel_ChoiceSummon_ClassSkillDesc()
    {
        if (choiceSummon == null) return APPLY_MARK;
        return choiceSummon.SkillDesc(true);
    }
    private static string UILabel_ChoiceSummon_Intimacy()
    {
        if (choiceSummon == null) return APPLY_MARK;
        return NHCommonUtils.Fmt("{0}/100", Mathf.FloorToInt(choiceSummon.IntimacyPer));
    }
    private static string UILabel_ChoiceSummon_atkPointCompare()
    {
        if (choiceSummon == null) return APPLY_MARK;
        if (currentSummon == null) return string.Empty;
        return IsCompareValue(currentSummon.ATK, choiceSummon.ATK);
    }

    private static string UILabel_ChoiceSummon_defPointCompare()
    {
        if (choiceSummon == null) return APPLY_MARK;
        if (currentSummon == null) return string.Empty;
        return IsCompareValue(currentSummon.DEF, choiceSummon.DEF);
    }

    private static string UILabel_ChoiceSummon_hpPointCompare()
    {
        if (choiceSummon == null) return APPLY_MARK;
        if (currentSummon == null) return string.Empty;
        return IsCompareValue(currentSummon.HP, choiceSummon.HP );

    }

    private static string UILabel_ChoiceSummon_lucPointCompare()
    {
        if (choiceSummon == null) return APPLY_MARK;
        if (currentSummon == null) return string.Empty;
        return IsCompareValue(currentSummon.CRI, choiceSummon.CRI);
    }
    #endregion

    #region G - ZenriMex.User(Me) CreditInfo Data
    private static string UILabel_CreditInfo_NowToken()
    {
        if (ArdorServer.MyUser == null) return APPLY_MARK;
        return ArdorServer.MyUser.mana.CurMana.ToString();
    }

    private static string UILabel_CreditInfo_NowTicket()
    {
        if (ArdorServer.MyUser == null) return APPLY_MARK;
        return ArdorServer.MyUser.mana.CurTicket.ToString();
    }

    private static string UILabel_CreditInfo_NowGold()
    {
        if (ArdorServer.MyUser == null) return APPLY_MARK;
        return string.Format("{0:n0}", ArdorServer.MyUser.Gold);
    }

    private static string UILabel_CreditInfo_NowCrown()
    {
        if (ArdorServer.MyUser == null) return APPLY_MARK;
        return string.Format("{0:n0}", ArdorServer.MyUser.Cash);
    }
    #endregion

    #region H - ZenriMex.User(Me) StackItem Data
    private static string UILabel_StackItemInfo_PotionCount()
    {
        if (ArdorServer.MyUser == null) return APPLY_MARK;
        return ArdorServer.MyUser.stackItem.GetCount(eStackItemType.Potion).ToString();
    }
    private static string UILabel_StackItemInfo_ResScrollCount()
    {
        if (ArdorServer.MyUser == null) return APPLY_MARK;
        return ArdorServer.MyUser.stackItem.GetCount(eStackItemType.ResScroll).ToString();
    }
    private static string UILabel_StackItemInfo_PartyResScrollCount()
    {
        if (ArdorServer.MyUser == null) return APPLY_MARK;
        return ArdorServer.MyUser.stackItem.GetCount(eStackItemType.PartyResScroll).ToString();
    }
    private static string UILabel_StackItemInfo_ReinforcePotionCount()
    {
        if (ArdorServer.MyUser == null) return APPLY_MARK;
        return ArdorServer.MyUser.stackItem.GetCount(eStackItemType.SummonPotion).ToString();
    }
    private static string UILabel_StackItemInfo_SkillReinforcePotionCount()
    {
        if (ArdorServer.MyUser == null) return APPLY_MARK;
        return ArdorServer.MyUser.stackItem.GetCount(eStackItemType.SkillPotion).ToString();
    }
    private static string UILabel_StackItemInfo_FusionTicketCount()
    {
        if (ArdorServer.MyUser == null) return APPLY_MARK;
        return ArdorServer.MyUser.stackItem.GetCount(eStackItemType.FusionTkt).ToString();
    }
    #endregion

    #region I - ZenriMex.Character(OtherUser) Data
    private static string UILabel_OtherUser_name()
    {
        if (OtherUserChar == null) return APPLY_MARK;
        return OtherUserChar.GetUserName();
    }

    private static string UILabel_OtherUser_level()
    {
        if (OtherUserChar == null) return APPLY_MARK;
        return OtherUserChar.GetUserLevel().ToString();
    }

    private static string UILabel_OtherUser_levelName()
    {
        if (OtherUserChar == null) return APPLY_MARK;
        return NHCommonUtils.Fmt("{0} {1}", NHCommonUtils.Fmt(TextLoader.Get(eCommon.GLOBAL_LEVEL), OtherUserChar.GetUserLevel()), OtherUserChar.GetUserName());
    }

    private static string UILabel_OtherUser_characterName()
    {
        if (OtherUserChar == null) return APPLY_MARK;
        return OtherUserChar.GetStrName();
    }

    private static string UILabel_OtherUser_strengthPoint()
    {
        if (OtherUserChar == null) return APPLY_MARK;
        return OtherUserChar.GetStat(Character.eStat.BattlePoint).ToString();
    }

    private static string UILabel_OtherUser_strongPoint()
    {
        if (OtherUserChar == null) return APPLY_MARK;
        return OtherUserChar.GetStat(Character.eStat.BattlePoint).ToString();
    }

    private static string UILabel_OtherUser_attackPoint()
    {
        if (OtherUserChar == null) return APPLY_MARK;
        return OtherUserChar.GetStat(Character.eStat.ATK).ToString();
    }

    private static string UILabel_OtherUser_defencePoint()
    {
        if (OtherUserChar == null) return APPLY_MARK;
        return OtherUserChar.GetStat(Character.eStat.DEF).ToString();
    }

    private static string UILabel_OtherUser_hpPoint()
    {
        if (OtherUserChar == null) return APPLY_MARK;
        return OtherUserChar.GetStat(Character.eStat.HP).ToString();
    }

    private static string UILabel_OtherUser_lucPoint()
    {
        if (OtherUserChar == null) return APPLY_MARK;
        return OtherUserChar.GetStat(Character.eStat.CRI).ToString();
    }
    #endregion

#region UISprite Function
	private static string UISprite_Localization_MainTitle()
	{
		int countryPlatform = 0;
#if UNITY_IOS
			countryPlatform = 1;
#endif
		string[] title = GameConfig.GetData(eGameConfig.TITLE_SPRITE_NAME);
		return title[countryPlatform];
	}

	private static string UISprite_Localization_MainTitleEFT()
	{
		int countryPlatform = 0;
#if UNITY_IOS
		countryPlatform = 1;
#endif
		string[] title = GameConfig.GetData(eGameConfig.TITLE_EFT_SPRITE_NAME);
		return title[countryPlatform];
	}
#endregion
#endregion
#endregion
}
