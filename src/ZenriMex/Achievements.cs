/*
 * Represents an achievement quest whose category and reward are resolved once, at construction,
 * from its AQList proto entry and the reward list entry that entry names. GetReward then hands
 * back the cached reward without further lookups. isEqualType uses the cached category and reward
 * type to decide whether the quest belongs to a given new-mark group. If either lookup fails, the
 * reward stays unloaded and GetReward reports false.
 */
using System;
using ProtoData;

namespace ZenriMex
{
    public class Achievements : NoneDBWriteQuest
    {
        readonly int m_NextQuesetID = 0;
        readonly eAQType m_AQType;

        eRewardType m_RewardType;
        int m_RewardValu = 0;
        int m_Count = 0;

        int m_Exp = 0;

        bool m_bLoadReward = false;

        /// <summary>
        /// Get Achievements Type
        /// </summary>
        public eAQType aqType { get { return m_AQType; } }

        // 업적 퀘스트 테이블 정보
        public DataAchievementQuest tableData { get { return TableData<TableAchievementQuest, DataAchievementQuest>.Instance.Find(m_QuestID); } }

        /// <summary>
        /// The lookups are chained, so the reward entry is read only when the AQList entry exists.
        /// m_bLoadReward becomes true only when both are found; otherwise the fields keep their
        /// defaults.
        /// </summary>
        public Achievements(ulong OID, int QuestID, bool DBLoaded) : base(OID, QuestID, DBLoaded)
        {
            AQListProtoInfo info = AQListProto.GetInfo(m_QuestID);
            if (info != null)
            {
                m_NextQuesetID = info.m_NextID;

                m_AQType = info.m_AQType;

                RWDListProtoInfo rwInfo = RWDListProto.GetInfo(info.m_RewarID);
                if (rwInfo != null)
                {
                    m_RewardType = rwInfo.m_Type;
                    m_RewardValu = rwInfo.m_VLID;
                    m_Count = rwInfo.m_Count;

                    m_bLoadReward = true;
                }
            }
        }

        /// <summary>
        /// The out values come from fields cached in the constructor, and Exp is always reported as
        /// 0 here. The return value tells whether the cached reward was actually loaded.
        /// </summary>
        public override bool GetReward(out eRewardType RewardType, out int RewardVlu, out int count, out int Exp)
        {
            RewardType = m_RewardType;
            RewardVlu = m_RewardValu;
            Exp = 0;
            count = m_Count;

            return m_bLoadReward;
        }

        /// <summary>
        /// AQ_Costume matches on the achievement category, while the other three groups match on
        /// the reward type. For example, a Gold reward matches AQ_Gold but not AQ_SummonItem. Any
        /// other new-mark type returns false.
        /// </summary>
        public bool isEqualType(eNewmarkType type)
        {
            switch (type)
            {
                case eNewmarkType.AQ_Costume:
                    if (m_AQType == eAQType.Costume)
                        return true;
                    break;
                case eNewmarkType.AQ_SummonItem:
                    // Seven reward types count toward the summon/item group.
                    switch (m_RewardType)
                    {
                        case eRewardType.Mana:
                        case eRewardType.Ticket:
                        case eRewardType.Summons:
                        case eRewardType.Item:
                        case eRewardType.StackItem:
                        case eRewardType.SummonsTkt:
                        case eRewardType.ItemTkt:
                            return true;
                    }
                    break;
                case eNewmarkType.AQ_Gold:
                    if (m_RewardType == eRewardType.Gold)
                        return true;
                    break;
                case eNewmarkType.AQ_Cash:
                    if (m_RewardType == eRewardType.Cash)
                        return true;
                    break;
            }

            return false;
        }
    }
}
