/*
 * Side quest that caches its opening act from the sub-quest proto entry and resolves its reward
 * from that same table.
 */
namespace ZenriMex
{
    public class SubQuest : Quest
    {
        readonly int m_OpenAct = 0;

        public int openAct { get { return m_OpenAct; } }

        // 서브 퀘스트 테이블 정보
        public DataSubQuest tableData { get { return TableData<TableSubQuest, DataSubQuest>.Instance.Find(m_QuestID); } }

        public SubQuest(ulong OID, int QuestID) : base(OID, QuestID)
        {
            ProtoData.SubQuestProtoInfo info = ProtoData.SubQuestProto.GetInfo(QuestID);
            // Without an entry, the act stays 0.
            if (info != null)
                m_OpenAct = info.m_OpenActNo;
        }

        /// <summary>
        /// Follows the same flow as the base quest version but against the sub-quest table. Exp is
        /// filled once the entry is found, even if the reward list lookup then fails and false is
        /// returned.
        /// </summary>
        public override bool GetReward(out eRewardType RewardType, out int RewardVlu, out int count, out int Exp)
        {
            RewardType = eRewardType.None;
            RewardVlu = 0;
            Exp = 0;
            count = 0;

            ProtoData.SubQuestProtoInfo info = ProtoData.SubQuestProto.GetInfo(m_QuestID);
            if (info != null)
            {
                Exp = info.m_RewardExp;

                ProtoData.RWDListProtoInfo rewardInfo = ProtoData.RWDListProto.GetInfo(info.m_RewardVlu);
                if (rewardInfo != null)
                {
                    RewardType = rewardInfo.m_Type;
                    RewardVlu = rewardInfo.m_VLID;
                    count = rewardInfo.m_Count;
                    return true;
                }
            }

            return false;
        }
    }
}
