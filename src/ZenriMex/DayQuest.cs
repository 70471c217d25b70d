/*
 * Daily quest whose reward is looked up on every GetReward call, first from the DQList proto entry
 * for the quest ID and then from the reward list entry it names.
 */
using ProtoData;

namespace ZenriMex
{
    public class DayQuest : NoneDBWriteQuest
    {
        public DayQuest(ulong OID, int QuestID, bool DBLoaded) : base(OID, QuestID, DBLoaded)
        { }

        // 일일 퀘스트 테이블 정보
        public DataDailyQuest tableData { get { return TableData<TableDailyQuest, DataDailyQuest>.Instance.Find(m_QuestID); } }

        /// <summary>
        /// Experience is always 0 here. True is returned only when both lookups succeed; otherwise
        /// every out stays None or 0.
        /// </summary>
        public override bool GetReward(out eRewardType RewardType, out int RewardVlu, out int count, out int Exp)
        {
            RewardType = eRewardType.None;
            RewardVlu = 0;
            Exp = 0;
            count = 0;

            DQListProtoInfo info = DQListProto.GetInfo(m_QuestID);
            if (info != null)
            {
                RWDListProtoInfo rwInfo = RWDListProto.GetInfo(info.m_RewardID);
                if (rwInfo != null)
                {
                    RewardType = rwInfo.m_Type;
                    RewardVlu = rwInfo.m_VLID;
                    count = rwInfo.m_Count;
                    return true;
                }
            }

            return false;
        }
    }
}
