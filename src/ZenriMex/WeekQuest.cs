/*
 * Weekly quest whose reward is resolved on every GetReward call through the WQList proto entry and
 * the reward list entry it names.
 */
using ProtoData;

namespace ZenriMex
{
    public class WeekQuest : NoneDBWriteQuest
    {
        public WeekQuest(ulong OID, int QuestID, bool DBLoaded) : base(OID, QuestID, DBLoaded)
        { }

        // 주간 퀘스트 테이블 정보
        public DataWeeklyQuest tableData { get { return TableData<TableWeeklyQuest, DataWeeklyQuest>.Instance.Find(m_QuestID); } }

        /// <summary>
        /// Experience is always 0 here. The outs stay None or 0, and false is returned, unless both
        /// lookups succeed.
        /// </summary>
        public override bool GetReward(out eRewardType RewardType, out int RewardVlu, out int count, out int Exp)
        {
            RewardType = eRewardType.None;
            RewardVlu = 0;
            Exp = 0;
            count = 0;

            WQListProtoInfo info = WQListProto.GetInfo(m_QuestID);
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
