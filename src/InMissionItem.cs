/*
 * Fills one list row with a daily or weekly quest: one text line per mission, an icon for the
 * quest's reward and a claim button. SetDayQuestInfo or SetWeekQuestInfo first runs Init to clear
 * the row and look up the mission container. It then stores the quest, records its kind in
 * m_MissionState and calls RewardSet, which reads that state and quest to draw the reward icon.
 * The mission lines are then written into the shared m_txt builder and copied to the label.
 * Clicking the claim button runs ReceiveReward, which uses the same state to send the reward
 * request for the stored quest.
 */
using ZenriMex;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class InMissionItem : MonoBehaviour
{
    /// <summary>
    /// Which quest field is live: Day reads m_DayQuest, Week reads m_WeekQuest, and None makes
    /// RewardSet and ReceiveReward return at once.
    /// </summary>
    enum MissionState
    {
        None,
        Day,
        Week,
    }
    [HideInInspector]
    public int idx = -1;

    MissionState m_MissionState;

    public UILabel m_MissionTxt;

    [Serializable]
    public struct ETC_Icon
    {
        public GameObject Parent;
        public UISprite Icon;
        public UILabel Info;
    }

    public ETC_Icon ETCIcon;
    public TownInvenItemIcon ItemIcon;
    public TownInvenSummonIcon SummonIcon;
    public UIButton RewardBtn;
    public UISprite RewardMark;

    public GameObject RewardParent;
    /// <summary>
    /// Local position of RewardParent while the claim button is visible; m_NormalTrans is used
    /// otherwise.
    /// </summary>
    public Vector3 m_RewardTrans;
    public Vector3 m_NormalTrans;

    [HideInInspector]
    public DayQuest m_DayQuest;
    [HideInInspector]
    public WeekQuest m_WeekQuest;

    List<int> m_missionList = new List<int>();

    /// <summary>
    /// Cached on the first Init from the top of the UI stack; every mission line is resolved
    /// through it.
    /// </summary>
    Container_Mission m_MissionMgr;

    /// <summary>
    /// Scratch buffer shared by RewardSet and both Set methods; each writer clears it before
    /// appending.
    /// </summary>
    StringBuilder m_txt = new StringBuilder();
    /// <summary>
    /// Hides every reward icon and the claim button and empties both labels, so a reused row keeps
    /// nothing from its previous quest. EventDelegate.Set replaces the click list rather than
    /// adding to it, so repeated calls leave a single ReceiveReward binding.
    /// </summary>
    private void Init()
    {
        m_MissionTxt.text = string.Empty;
        ETCIcon.Info.text = string.Empty;
        NGUITools.SetActive(ETCIcon.Parent, false);
        NGUITools.SetActive(ItemIcon.gameObject, false);
        NGUITools.SetActive(SummonIcon.gameObject, false);
        NGUITools.SetActive(RewardBtn.gameObject, false);
        NGUITools.SetActive(RewardMark.gameObject, false);
        EventDelegate.Set(RewardBtn.onClick, ReceiveReward);


        
        //메인 홈의 UI Stack에서 미션 Container를 가져온다.
        if (m_MissionMgr == null)
        {
            m_MissionMgr = UIStateMachine.StackPeek().GetComponent<Container_Mission>();
        }

        // Only the day quest is cleared here; each Set method assigns m_WeekQuest itself.
        m_DayQuest = null;
        m_MissionState = MissionState.None;
    }
    public void SetDayQuestInfo(DayQuest _dayQuest,int idx)
    {
        Init();
        // Cleared so that a row reused after a weekly quest does not keep the old weekly quest.
        m_WeekQuest = null;
        this.m_DayQuest = _dayQuest;
        this.idx = idx;
        
        
        if (m_DayQuest == null)
        {
            return;
        }

        // Set only after the null check, so a null quest leaves the state None and the row blank
        // with no button.
        m_MissionState = MissionState.Day;

        RewardSet();
        
        int i = 0;
        // The builder is cleared once, dropping RewardSet's text; each mission then adds its line.
        m_txt.Remove(0, m_txt.Length);
        // Assumes every OID resolves in the container, because the mission returned by
        // SearchMission is used without a check.
        foreach (var v in _dayQuest.MissionOIDs)
        {
            //Key로 mission을 가져온다.
            ZenriMex.Mission mission = m_MissionMgr.SearchMission(v);
            ProtoData.MissionProtoInfo misInfo = ProtoData.MissionProto.GetInfo(mission.ID);

            //인터페이스에 데일리 미션의 갯수 만큼 설정하며
            //MissionID의 KindID로 Proto를 얻어와서 정보를 설정한다.
            int currCon = mission.doneCount;
            int complCon = mission.completeDoneCnt;

            // A line reads like " Defeat 10 monsters [ff3131]...[-] 4/10": the empty first
            // argument gives a leading space, and the NGUI colour tag shows the status word red
            // while the mission is open and green once it is complete, followed by done and
            // required counts.
            if (!mission.IsComplete())
            {
                m_txt.AppendFormat("{0} {1} [ff3131]{2}[-] {3}/{4}",
                    string.Empty, misInfo.m_Desc, LocalizeArdor.GetUIString("QUEST_ING","UI_ST"),
                     mission.doneCount, mission.completeDoneCnt);
            }
            else
            {
                m_txt.AppendFormat("{0} {1} [00ce31]{2}[-] {3}/{4}",
                    string.Empty, misInfo.m_Desc, LocalizeArdor.GetUIString("QUEST_COMPLETE", "UI_ST"),
                     mission.doneCount, mission.completeDoneCnt);
            }

            i++;
            // A newline goes only between lines, so three missions give two breaks and no trailing
            // blank line.
            if(i < _dayQuest.MissionOIDs.Length)
                m_txt.Append("\n");

        }
        // Turns any literal backslash-n pair in the text into a real line break.
        m_MissionTxt.text = m_txt.ToString().Replace("\\n", "\n");

        //만약 완료하지 못했다면.
        RewardParent.transform.localPosition = m_NormalTrans;
        // The row starts at the normal position. Only a completed quest whose reward is still
        // unclaimed gets the visible button and the shifted position, so unfinished or already
        // claimed quests show no button.
        if (!m_DayQuest.isComplete)
        {
        }
        //완료했다면
        else if (m_DayQuest.isComplete && !m_DayQuest.isRewarded)
        {
            NGUITools.SetActive(RewardBtn.gameObject, true);
            RewardParent.transform.localPosition = m_RewardTrans;
        }
    }
    public void SetWeekQuestInfo(WeekQuest _weekQuest,int idx)
    {
        Init();

        m_WeekQuest = _weekQuest;
        m_DayQuest = null;
        this.idx = idx;

        if (m_WeekQuest == null)
        {
            return;
        }
        m_MissionState = MissionState.Week;
        RewardSet();

        // A quest without mission OIDs keeps its reward icon but has an empty label, because Init
        // cleared it.
        if (_weekQuest.MissionOIDs == null)
            return;
        m_txt.Remove(0, m_txt.Length);
        foreach (var v in _weekQuest.MissionOIDs)
        {
            //Key로 mission을 가져온다.
            ZenriMex.Mission mission = m_MissionMgr.SearchMission(v);
            ProtoData.MissionProtoInfo misInfo = ProtoData.MissionProto.GetInfo(mission.ID);

            //MissionID의 KindID로 Proto를 얻어와서 정보를 설정한다.
            int currCon = mission.doneCount;
            int complCon = mission.completeDoneCnt;

            if (!mission.IsComplete())
            {
                m_txt.AppendFormat("{0} {1} [ff3131]{2}[-] - {3} / {4}",
                        string.Empty, misInfo.m_Desc, LocalizeArdor.GetUIString("QUEST_ING", "UI_ST"),
                        mission.doneCount, mission.completeDoneCnt);
            }
            else
            {
                m_txt.AppendFormat("{0} {1} [00ce31]{2}[-] - {3} / {4}",
                        string.Empty, misInfo.m_Desc, LocalizeArdor.GetUIString("QUEST_COMPLETE", "UI_ST"),
                        mission.doneCount, mission.completeDoneCnt);
            }
            // Unlike the daily version, a break follows every line, including the last one.
            m_txt.Append("\n");
        }
        m_MissionTxt.text = m_txt.ToString().Replace("\\n", "\n");

        //만약 완료하지 못했다면.
        RewardParent.transform.localPosition = m_NormalTrans;
        if (!m_WeekQuest.isComplete)
        {
        }
        //완료했다면
        else if (m_WeekQuest.isComplete && !m_WeekQuest.isRewarded)
        {
            NGUITools.SetActive(RewardBtn.gameObject, true);
            RewardParent.transform.localPosition = m_RewardTrans;
        }
    }

    /// <summary>
    /// Asks the current quest for its reward as type, kind ID, count and experience. It then shows
    /// exactly one of three displays: an item icon, a summon icon, or a generic sprite with a
    /// caption.
    /// </summary>
    void RewardSet()
    {
        if(m_MissionState == MissionState.None)
        {
            return;
        }
        if (m_DayQuest == null && m_WeekQuest == null)
        {
            return;
        }
        eRewardType rewardType = eRewardType.None;
        int rewardKindID = 0;
        int Rewardcnt = 0;
        int rewardExp = 0;

        if (m_MissionState == MissionState.Day)
        {
            m_DayQuest.GetReward(out rewardType, out rewardKindID, out Rewardcnt, out rewardExp);
        }
        if (m_MissionState == MissionState.Week)
        {
            m_WeekQuest.GetReward(out rewardType, out rewardKindID, out Rewardcnt, out rewardExp);
        }

        if (rewardType == eRewardType.Item)
        {
            // The item icon takes an Item, so a placeholder Item is built from nothing but the
            // reward's kind ID to draw it.
            var dummyItem = new Item(new ItemInfo() { m_KindID = rewardKindID });
            ProtoData.ItemProtoInfo itemproto = ProtoData.ItemProto.GetItemInfo(dummyItem.KindID);

            ZenriMex.eItemType itemType = (eItemType)itemproto.m_Type;

            //프로토 타입별로 보상 설정.
            NGUITools.SetActive(ItemIcon.gameObject, true);
            ItemIcon.ItemIconSet(dummyItem, 0, string.Empty);
            m_txt.Remove(0, m_txt.Length);
            m_txt.AppendFormat("{0}", itemproto.m_desc_Short);
        }
        else if (rewardType == eRewardType.Summons)
        {
            ProtoData.SummonsProtoInfo summ = ProtoData.SummonsProto.GetSummonsInfo(rewardKindID);


            NGUITools.SetActive(SummonIcon.gameObject, true);
            SummonIcon.SummonIconProtoSet(summ, 0);
            m_txt.Remove(0, m_txt.Length);
            m_txt.AppendFormat("{0}", summ.DescShort);
        }
        else
        {
            string spriteName = string.Empty;
            string desc = string.Empty;
            string info = string.Empty;
            UIAtlas atlas = new UIAtlas();
            eRewardType rew = rewardType;
            int kindID = rewardKindID;
            string item = string.Empty;
            // Looks up the sprite name, atlas and caption for every other reward type; the atlas
            // out value replaces the placeholder created above.
            CommFunc.SummonItemEtcNGUIDataInfo(rew, kindID, out spriteName, out info, out desc, out atlas, out item);

            // Ticket rewards show the looked-up item text, and all other types show the count, so
            // a count of 500 reads "+500".
            if (rew == eRewardType.SummonsTkt || rew == eRewardType.ItemTkt)
            {
                ETCIcon.Info.text = item;
            }
            else
            {
                string str2 = "+" + Rewardcnt;
                ETCIcon.Info.text = str2;
            }


            ETCIcon.Icon.atlas = atlas;
            ETCIcon.Icon.spriteName = spriteName;
            NGUITools.SetActive(ETCIcon.Parent, true);
            
        }
    }


    /// <summary>
    /// Stores the quest's questID on the quest manager, then asks the server for the reward by the
    /// quest's OID. Nothing here hides the button or changes the row.
    /// </summary>
    void ReceiveReward()
    {
        if(m_MissionState == MissionState.None)
        {
            return;
        }
        if (m_MissionState == MissionState.Day)
        {
            if(m_DayQuest == null)
            {
                return;
            }


            MyQuestMgr.Instance.m_DailyMission_ID_NOW = m_DayQuest.questID;

            ArdorServerCaller.Instance.C2S_GetQuestReward(m_DayQuest.OID);
			
        }
        if (m_MissionState == MissionState.Week)
        {
            if (m_WeekQuest == null)
            {
                return;
            }


            MyQuestMgr.Instance.m_WeekMission_ID_Now = m_WeekQuest.questID;

            ArdorServerCaller.Instance.C2S_GetQuestReward(m_WeekQuest.OID);
        }
    }
}
