/*
 * Main quest that caches its follow-up quest ID and unlocked act number from the quest proto entry
 * at construction; both stay 0 if the entry is missing.
 */
namespace ZenriMex
{
    public class ScenarioQuest : Quest
    {
        readonly int m_NextQuesetID = 0;
        readonly int m_OpenAct = 0;

        /// <summary>
        /// Reports the next quest only after the reward has been received, and 0 before that.
        /// </summary>
        public int nextQuestID { get { return (isRewarded) ? m_NextQuesetID : 0; } }

        public int openActNo { get { return m_OpenAct; } }

        // 메인 퀘스트 테이블 정보
        public DataMainQuest tableData { get { return TableData<TableMainQuest, DataMainQuest>.Instance.Find(m_QuestID); } }

        public ScenarioQuest(ulong OID, int QuestID) : base(OID, QuestID)
        {
            ProtoData.QuestProtoInfo info = ProtoData.QuestProto.GetInfo(QuestID);
            if (info != null)
            {
                m_NextQuesetID = info.m_NextQuestID;
                m_OpenAct = info.m_OpenActNo;
            }
        }
    }
}
