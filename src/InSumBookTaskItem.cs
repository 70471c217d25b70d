/*
 * Fills one row of the achievement book: a title, a reward icon, up to as many mission progress
 * bars as m_MisstionItem holds, and claim and help buttons. Each of the two SetTaskItemInfo
 * overloads first calls Init, which hides every widget and caches the book and quest managers,
 * then shows only what its data needs. The AQListProtoInfo overload shows a static row with every
 * mission bar complete; the Achievements overload reads live mission progress through the quest
 * manager and picks which claim button shows. m_MissionIDs, filled by either overload, later
 * drives TaskInfo, and SetReceiveReward uses m_Achiemnet to check inventory space and send the
 * reward request. The shared StringBuilder m_txt is cleared and reused for each formatted label.
 */
using UnityEngine;

using System.Linq;
using System.Collections.Generic;
using ProtoData;
public class InSumBookTaskItem : MonoBehaviour
{
    public UILabel TaskTitle;
    public UIButton TaskBtn;
    public UIButton TaskBtn_Enable;
    public UIButton HelpBtn;
    /// <summary>
    /// One mission bar slot; the slider's foreground is swapped between the progress and complete
    /// sprites depending on the mission state.
    /// </summary>
    [System.Serializable]
    public struct ProcessItem
    {
        public GameObject parent;

        public UILabel title;

        public UISlider bar;
        public UISprite bar_progress;
        public UISprite bar_complete;
        public UILabel bar_Txt;

        [HideInInspector]
        public bool isComplete;
    }
    /// <summary>
    /// Fixed slots for mission bars; a row needs at least as many entries as it has missions, since
    /// both overloads index it by mission position.
    /// </summary>
    public ProcessItem[] m_MisstionItem;

    [System.Serializable]
    public struct ETC_Icon
    {
        public GameObject Parent;
        public UISprite Icon;
        public UILabel Info;
    }
    /// <summary>
    /// Generic reward icon used for any reward type that is neither Item nor Summons.
    /// </summary>
    public ETC_Icon ETCIcon;
    public TownInvenItemIcon ItemIcon;
    public TownInvenSummonIcon SummonIcon;
    public TownInvenItemCostumeIcon CostumeIcon;

    private ZenriMex.QuestMgr m_QuestMgr;
    [HideInInspector]
    public ZenriMex.Achievements m_Achiemnet;
    [HideInInspector]
    public ProtoData.AQListProtoInfo m_AQInfo;
    [HideInInspector]
    public int idx = -1;
    private Container_SumBook m_BookMgr;
    private ZenriMex.Item m_ItemInfo;
    /// <summary>
    /// Mission proto IDs of the current row, kept so TaskInfo can list act names after the row is
    /// built.
    /// </summary>
    private List<int> m_MissionIDs = new List<int>();
    /// <summary>
    /// Server object IDs of the achievement's missions, resolved through the quest manager.
    /// </summary>
    private List<ulong> m_MissionOIDs = new List<ulong>();
    private System.Text.StringBuilder m_txt = new System.Text.StringBuilder();
    /// <summary>
    /// Reused for the TaskInfo popup; NullSet clears it before each use.
    /// </summary>
    private CommonPopUp.PopupSet m_PopUpSet = new CommonPopUp.PopupSet();
    /// <summary>
    /// Returns the row to a blank state so a reused row never keeps icons, bars or buttons from
    /// earlier data.
    /// </summary>
    private void Init()
    {
        idx = -1;
        m_Achiemnet = null;

        TaskTitle.text = string.Empty;
        m_ItemInfo = null;
        NGUITools.SetActive(TaskBtn.gameObject, false);
        NGUITools.SetActive(TaskBtn_Enable.gameObject, false);

        NGUITools.SetActive(ETCIcon.Parent, false);
        NGUITools.SetActive(ItemIcon.gameObject, false);
        NGUITools.SetActive(SummonIcon.gameObject, false);
        NGUITools.SetActive(CostumeIcon.gameObject, false);

        for (byte i = 0; i < m_MisstionItem.Length; ++i)
            NGUITools.SetActive(m_MisstionItem[i].parent, false);

        if (HelpBtn.gameObject != null)
            NGUITools.SetActive(HelpBtn.gameObject, false);


        // Managers are looked up once and cached; the book manager is taken from the component on
        // the UI stack's top entry.
        if (m_BookMgr == null)
            m_BookMgr = UIStateMachine.StackPeek().GetComponent<Container_SumBook>();

        if (m_QuestMgr == null)
            m_QuestMgr = ZenriMex.ZenriMexMgr.MyUser.questMgr;
    }

public void SetTaskItemInfo(ProtoData.AQListProtoInfo _aqInfo, int _idx)
    {
        Init();

        m_AQInfo = _aqInfo;
        // idx is stored before the null check so an empty row still carries its position.
        idx = _idx;
        if (m_AQInfo == null)
            return;

        TaskTitle.text = m_AQInfo.m_Desc;

        RewardSetAqInfo();

        m_MissionIDs.Clear();
        // Mission IDs of zero or below are skipped; FindAll returns a new list that replaces the
        // old one.
        m_MissionIDs = m_AQInfo.m_MissionList.FindAll(x => x > 0);

        // Centres the bars on 58-unit spacing: an odd count starts at (count/2)*58-14, so 3
        // missions sit at 44, -14, -72 and 1 at -14; an even count starts at 14, so 2 sit at 14
        // and -44.
        float _gapPos = (m_MissionIDs.Count % 2 != 0) ? (((m_MissionIDs.Count / 2) * 58f) - 14) : 14f;

        for (byte i = 0; i < m_MissionIDs.Count; ++i)
        {
            // Catalogue rows have no live progress, so each bar is forced to full with the
            // complete sprite and text.
            NGUITools.SetActive(m_MisstionItem[i].bar_progress.gameObject, false);
            NGUITools.SetActive(m_MisstionItem[i].bar_complete.gameObject, true);

            MissionProtoInfo _info = MissionProto.GetInfo(m_MissionIDs[i]);
            m_MisstionItem[i].bar.foregroundWidget = m_MisstionItem[i].bar_complete;
            m_MisstionItem[i].title.text = _info.m_Desc;
            m_MisstionItem[i].bar.value = 1;
            m_MisstionItem[i].bar_Txt.text = LocalizeArdor.GetUIString("QUEST_COMPLETE", "UI_ST");
            m_MisstionItem[i].isComplete = true;
            m_MisstionItem[i].parent.transform.localPosition = new Vector3(0f, _gapPos - (i * 58f), 0f);
            NGUITools.SetActive(m_MisstionItem[i].parent, true);
        }

        // Help is offered only for costume-type entries.
        if ( m_AQInfo.m_AQType == ProtoData.eAQType.Costume && HelpBtn.gameObject != null )
            NGUITools.SetActive(HelpBtn.gameObject, true);
    }

    /// <summary>
    /// 업적 프리팹에 업적 정보 셋팅
    /// </summary>
    public void SetTaskItemInfo(ZenriMex.Achievements _acievement, int _idx)
    {
        Init();

        m_Achiemnet = _acievement;
        idx = _idx;
        if (m_Achiemnet != null)
        {
            AQListProtoInfo _info = ProtoData.AQListProto.GetInfo(m_Achiemnet.questID);
            TaskTitle.text = _info.m_Desc;

            RewardSet();

            m_MissionOIDs.Clear();
            try
            {
                // The OID list is copied; if reading it throws, the row shows no mission bars
                // instead of failing.
                m_MissionOIDs.AddRange(_acievement.MissionOIDs.ToList());
            }
            catch
            {
                m_MissionOIDs.Clear();
            }

            float _gapPos = (m_MissionOIDs.Count % 2 != 0) ? (((m_MissionOIDs.Count / 2) * 58f) - 14) : 14f;

            m_MissionIDs.Clear();
            // m_MissionIDs is rebuilt here from live missions so TaskInfo matches what the row
            // shows.
            for (byte i = 0; i < m_MissionOIDs.Count; ++i)
            {
                // Both bar sprites are hidden first; exactly one is turned back on below.
                NGUITools.SetActive(m_MisstionItem[i].bar_complete.gameObject, false);
                NGUITools.SetActive(m_MisstionItem[i].bar_progress.gameObject, false);

                ZenriMex.Mission _missionInfo = m_QuestMgr.GetMission(m_MissionOIDs[i]);
                // A mission that the quest manager can't find ends the method at once, so later
                // bars, the claim buttons and the help button stay as Init left them.
                if (_missionInfo == null)
                    return;

                MissionProtoInfo _mInfo = MissionProto.GetInfo(_missionInfo.ID);

                m_MissionIDs.Add(_missionInfo.ID);
                m_MisstionItem[i].title.text = _mInfo.m_Desc;

                // A finished achievement shows every bar as complete.
                if (m_Achiemnet.isComplete)
                {
                    NGUITools.SetActive(m_MisstionItem[i].parent, true);
                    NGUITools.SetActive(m_MisstionItem[i].bar_complete.gameObject, true);
                    m_MisstionItem[i].bar.foregroundWidget = m_MisstionItem[i].bar_complete;
                    m_MisstionItem[i].bar.value = 1;
                    m_MisstionItem[i].isComplete = true;
                    m_MisstionItem[i].bar_Txt.text = LocalizeArdor.GetUIString("QUEST_COMPLETE", "UI_ST");
                    m_MisstionItem[i].parent.transform.localPosition = new Vector3(0f, _gapPos - (i * 58f), 0f);
                }
                else
                {

                    // Progress is doneCount over completeDoneCnt, both shown in the label as "3 /
                    // 10", which gives a bar value of 0.3.
                    int _nowCount = _missionInfo.doneCount;
                    int _Maxcount = _missionInfo.completeDoneCnt;

                    m_txt.Remove(0, m_txt.Length);
                    m_txt.AppendFormat("{0} / {1}", _missionInfo.doneCount, _missionInfo.completeDoneCnt);

                    UISprite _proCessColor = null;
                    // A finished mission inside an unfinished achievement still gets the complete
                    // sprite and text, though its bar value stays the raw ratio.
                    if (_missionInfo.IsComplete()) /// 완료 일때의 처리
                    {
                        _proCessColor = m_MisstionItem[i].bar_complete;
                        m_MisstionItem[i].bar_Txt.text = LocalizeArdor.GetUIString("QUEST_COMPLETE", "UI_ST");
                    }
                    else
                    {
                        _proCessColor = m_MisstionItem[i].bar_progress;
                        m_MisstionItem[i].bar_Txt.text = m_txt.ToString();
                    }

                    NGUITools.SetActive(_proCessColor.gameObject, true);
                    m_MisstionItem[i].bar.foregroundWidget = _proCessColor;
                    m_MisstionItem[i].bar.value = (float)_nowCount / (float)_Maxcount;
                    m_MisstionItem[i].isComplete = _missionInfo.IsComplete();
                    m_MisstionItem[i].parent.transform.localPosition = new Vector3(0f, _gapPos - (i * 58f), 0f);

                    NGUITools.SetActive(m_MisstionItem[i].parent, true);
                }
            }

            // Unfinished shows TaskBtn_Enable, finished but not yet rewarded shows the claim
            // button TaskBtn, and finished and rewarded shows neither.
            if (m_Achiemnet.isComplete == false)
            {
                NGUITools.SetActive(TaskBtn_Enable.gameObject, true);
            }
            else if (m_Achiemnet.isComplete == true && m_Achiemnet.isRewarded == false)
            {
                NGUITools.SetActive(TaskBtn.gameObject, true);
            }

            if ( _info.m_AQType == ProtoData.eAQType.Costume && HelpBtn.gameObject != null )
                NGUITools.SetActive(HelpBtn.gameObject, true);
        }
    }

    /// <summary>
    /// Shows the reward of a catalogue entry looked up by m_RewarID; a missing entry or reward
    /// leaves the icons Init hid.
    /// </summary>
    private void RewardSetAqInfo()
    {
        if ( m_AQInfo == null )
            return;

        RWDListProtoInfo _info = ProtoData.RWDListProto.GetInfo(m_AQInfo.m_RewarID);
        if ( _info == null )
            return;

        // Items get a temporary Item built from the kind ID only; costume types go to the costume
        // icon, all other item types to the plain item icon, and both open ItemView on click.
        if ( _info.m_Type == ZenriMex.eRewardType.Item )
        {
            ZenriMex.ItemInfo _ItemInfo = new ZenriMex.ItemInfo();
            _ItemInfo.m_KindID = _info.m_VLID;

            ZenriMex.Item _item = new ZenriMex.Item(_ItemInfo);
            ItemProtoInfo _proto = ItemProto.GetItemInfo( _item.KindID );

            ZenriMex.eItemType _eType = (ZenriMex.eItemType)_proto.m_Type;
            if ( _eType == ZenriMex.eItemType.Costume_Fighter || _eType == ZenriMex.eItemType.Costume_Wizard || _eType == ZenriMex.eItemType.Costume_Archer )
            {
                NGUITools.SetActive(CostumeIcon.gameObject, true);
                CostumeIcon.CostumeIconSet(_item, _item.KindID);
                m_ItemInfo = _item;
                CostumeIcon.clickFunc = ItemView;
            }
            else
            {
                NGUITools.SetActive(ItemIcon.gameObject , true);
                ItemIcon.ItemIconSet(_item, _item.KindID, string.Empty);
                m_ItemInfo = _item;
                ItemIcon.clickFunc =  ItemView;
            }    
        }
        else if ( _info.m_Type == ZenriMex.eRewardType.Summons)
        {
            // The summon icon's click passes a kind ID to SummonView.
            SummonsProtoInfo _Sumonninfo = ProtoData.SummonsProto.GetSummonsInfo(_info.m_VLID);

            NGUITools.SetActive(SummonIcon.gameObject, true);
            SummonIcon.SummonIconProtoSet(_Sumonninfo, _Sumonninfo.ID);
            SummonIcon.clickFunc =  SummonView;
        }
        else
        {
            string _spriteName = string.Empty;
            string _spriteName2 = string.Empty;
            string _extraString = string.Empty;
            UIAtlas _currSet = new UIAtlas();

            ZenriMex.eRewardType _type = _info.m_Type;
            int _KindIdx = _info.m_VLID;
            string _StringReplace = string.Empty;

            // 스프라이트 네임 셋팅
            CommFunc.SummonItemEtcNGUIDataInfo(_type, _KindIdx, out _spriteName, out _extraString, out _spriteName2, out _currSet, out _StringReplace);

            NGUITools.SetActive(ETCIcon.Parent, true);

            // Ticket rewards show the replacement text from CommFunc; every other generic reward
            // shows its count, such as "+500".
            if ( _type == ZenriMex.eRewardType.SummonsTkt || _type == ZenriMex.eRewardType.ItemTkt )
                ETCIcon.Info.text = _StringReplace;
            else
            {
                m_txt.Remove(0, m_txt.Length);
                m_txt.AppendFormat("+{0}", _info.m_Count);
                ETCIcon.Info.text = m_txt.ToString();
            }

            ETCIcon.Icon.atlas = _currSet;
            ETCIcon.Icon.spriteName = _spriteName;
        }
    }

    /// <summary>
    /// Same icon logic as RewardSetAqInfo, but the reward comes from the achievement's GetReward,
    /// and an item whose proto isn't found leaves the icon hidden.
    /// </summary>
    private void RewardSet()
    {
        if ( m_Achiemnet == null )
            return;

        ZenriMex.eRewardType _rwdType = ZenriMex.eRewardType.None;
        int _ID = 0;
        int _Count = 0;
        int _Tempering = 0;

        bool _success = m_Achiemnet.GetReward(out _rwdType, out _ID, out _Count, out _Tempering);

        if ( _rwdType == ZenriMex.eRewardType.Item )
        {
            ZenriMex.ItemInfo _ItemInfo = new ZenriMex.ItemInfo();
            _ItemInfo.m_KindID = _ID;

            ZenriMex.Item _item = new ZenriMex.Item(_ItemInfo);
            ItemProtoInfo _proto = ItemProto.GetItemInfo(_item.KindID);
            if ( _proto == null )
                return;

            ZenriMex.eItemType _eType = (ZenriMex.eItemType)_proto.m_Type;
            if ( _eType == ZenriMex.eItemType.Costume_Fighter || _eType == ZenriMex.eItemType.Costume_Wizard || _eType == ZenriMex.eItemType.Costume_Archer )
            {
                NGUITools.SetActive(CostumeIcon.gameObject , true);
                CostumeIcon.CostumeIconSet( _item , _item.KindID );
                m_ItemInfo = _item;
                CostumeIcon.clickFunc = ItemView;
            }
            else
            {
                NGUITools.SetActive(ItemIcon.gameObject , true );
                ItemIcon.ItemIconSet( _item , _item.KindID , string.Empty );
                m_ItemInfo = _item;
                ItemIcon.clickFunc = ItemView;
            }
        }
        else if ( _rwdType == ZenriMex.eRewardType.Summons )
        {
            SummonsProtoInfo _Sumonninfo = ProtoData.SummonsProto.GetSummonsInfo(_ID);

            NGUITools.SetActive(SummonIcon.gameObject, true);
            SummonIcon.SummonIconProtoSet(_Sumonninfo, _Sumonninfo.ID);
            SummonIcon.clickFunc = SummonView;
        }
        else
        {
            string _spriteName = string.Empty;
            string _spriteName2 = string.Empty;
            string _extraString = string.Empty;
            UIAtlas _currSet = null;

            ZenriMex.eRewardType _type = _rwdType;
            int _KindIdx = _ID;
            string _StringReplace = string.Empty;

            // 스프라이트 네임 셋팅
            CommFunc.SummonItemEtcNGUIDataInfo(_type, _KindIdx, out _spriteName, out _extraString, out _spriteName2, out _currSet, out _StringReplace);

            NGUITools.SetActive(ETCIcon.Parent, true);

            if ( _type == ZenriMex.eRewardType.SummonsTkt || _type == ZenriMex.eRewardType.ItemTkt )
                ETCIcon.Info.text = _StringReplace;
            else
            {
                m_txt.Remove(0, m_txt.Length);
                m_txt.AppendFormat("+{0}", _Count);
                ETCIcon.Info.text = m_txt.ToString();
            }

            ETCIcon.Icon.atlas = _currSet;
            ETCIcon.Icon.spriteName = _spriteName;
        }
    }

    /// <summary>
    /// Opens the town detail view for the stored reward item; does nothing when the reward isn't an
    /// item.
    /// </summary>
    private void ClickRewardItem(int idx)
    {
        if (m_ItemInfo == null)
            return;

        UIStateMachine.StaticUIMachine.TownUI.m_DetailItem.SetItemDetail(m_ItemInfo, null, null);
    }

    /// <summary>
    /// Claims the achievement's reward: a full item or summon inventory shows a warning popup and
    /// stops before anything is sent.
    /// </summary>
    public void SetReceiveReward()
    {
        if ( m_Achiemnet == null )
            return;

        ZenriMex.eRewardType _rwdType = ZenriMex.eRewardType.None;
        int _ID = 0;
        int _Count = 0;
        int _Tempering = 0;

        bool _success = m_Achiemnet.GetReward(out _rwdType, out _ID, out _Count, out _Tempering);

        string _warring = string.Empty;
        if ( CheckInvenFull(_rwdType, out _warring) )
        {
            CommonPopUp.PopupSet _Set = new CommonPopUp.PopupSet();
            _Set.TitleText = LocalizeArdor.GetUIString("WARRING_TITLE", "UI_ST");
            _Set.LeftText = LocalizeArdor.GetUIString("BUTTON_OK", "UI_ST");
            // Localised strings hold a literal backslash-n, which is turned into real line breaks
            // for the popup.
            UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(_Set, _warring.Replace(@"\n", "\n"));
            return;
        }

        // The quest ID is recorded before the request so the reward response can be matched to
        // this achievement.
        MyQuestMgr.Instance.m_AcichveMentID_Now = m_Achiemnet.questID;

        ZenriMex.ArdorServerCaller.Instance.C2S_GetQuestReward(m_Achiemnet.OID);
    }

    /// <summary>
    /// Shows a popup listing the acts named by this row's ActClear missions; other mission types
    /// add nothing, and a row with no missions shows no popup.
    /// </summary>
    public void TaskInfo()
    {
        if (m_MissionIDs.Count == 0)
            return;

        m_txt.Remove(0, m_txt.Length);

        for (byte i = 0; i < m_MissionIDs.Count; ++i)
        {
            MissionProtoInfo _missionInfo = ProtoData.MissionProto.GetInfo(m_MissionIDs[i]);

            if (_missionInfo.m_Type != (int)ZenriMex.eMissionType.ActClear)     // 액트 클리어가 아닐때
                continue;

            for (byte j = 0; j < _missionInfo.m_Option1.Count; ++j)
            {
                // At most six acts per mission are listed, indices 0 to 5.
                if (j > 5)
                    break;

                // Names are taken at Easy difficulty; each line reads "No. 3 " followed by the act
                // name.
                string _act_name = ProtoData.ActLockupProto.GetActName((short)_missionInfo.m_Option1[j], ZenriMex.eGameDifficultyType.Easy);
                m_txt.AppendFormat("No. {0} {1}\n", _missionInfo.m_Option1[j], _act_name);
            }
        }

        // Drops the trailing newline left by the last appended line.
        if ( m_txt.Length > 0 && m_txt.ToString().Split('\n') != null )
            m_txt.Remove(m_txt.Length - 1, 1);

        m_PopUpSet.NullSet();
        m_PopUpSet.TitleText = LocalizeArdor.GetUIString("APPEAR_ACT", "UI_ST");
        m_PopUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");

        UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(m_PopUpSet, m_txt.ToString().Replace(@"\n", "\n"));
    }

    /// <summary>
    /// Only Item and Summons rewards are checked against their inventory; every other type returns
    /// false with an empty message.
    /// </summary>
    private bool CheckInvenFull(ZenriMex.eRewardType type, out string info)
    {
        info = string.Empty;
        bool _isFull = false;
        if (type == ZenriMex.eRewardType.Item || type == ZenriMex.eRewardType.Summons )
        {
            if (type == ZenriMex.eRewardType.Item)
            {
                info = LocalizeArdor.GetUIString("WARRING_ISFULL_ITEMINVEN", "UI_ST");
                _isFull = ZenriMex.ZenriMexMgr.MyUser.ItemInven.IsFull;
            }
            else
            {
                info = LocalizeArdor.GetUIString("WARRING_ISFULL_SUMMONINVEN", "UI_ST");
                _isFull = ZenriMex.ZenriMexMgr.MyUser.SummonInven.IsFull;
            }
            return _isFull;
        }

        return _isFull;
    }

    /// <summary>
    /// idx is the summon kind ID from the icon click; a temporary Summons is built from it only to
    /// open the detail popup.
    /// </summary>
    private void SummonView(int idx)
    {
        ZenriMex.Summons _Summon = new ZenriMex.Summons(new ZenriMex.SummonsInfo { m_KindID = idx });
        UIStateMachine.ShowPopup("InDetailSummon", UIStateMachine.StaticUIMachine.rootEvent.transform, 12, _Summon, null, null);
    }

    /// <summary>
    /// idx is the item kind ID from the icon click; a temporary Item is built from it only to open
    /// the detail popup.
    /// </summary>
    private void ItemView(int idx)
    {
        ZenriMex.Item _Item = new ZenriMex.Item(new ZenriMex.ItemInfo { m_KindID = idx });
        UIStateMachine.ShowPopup("InDetailItem", UIStateMachine.StaticUIMachine.rootEvent.transform, 47, _Item, null, null);
    }

}
