/*
 * Holds a quest's identity, the missions linked to it, and whether its reward was received.
 * Missions are attached through LinkMission, and completion, mission OIDs and progress text are
 * all derived from that list in link order. GetReward reads experience from the quest proto entry
 * and the reward from the reward list entry it references; several subclasses override it to read
 * other tables.
 */
using System.Collections.Generic;

namespace ZenriMex
{
    public class Quest
    {
        protected ulong m_OID = 0;

        protected readonly int m_QuestID = 0;

        protected bool m_bRecvReward = false;

        protected List<Mission> m_MissionList = new List<Mission>();

        public ulong OID
        {
            get { return this.m_OID; }
            set { this.m_OID = value; }
        }

        public bool isRewarded { get { return m_bRecvReward; } }

        public int questID { get { return m_QuestID; } }

        public List<Mission> missions { get { return m_MissionList; } }

        /// <summary>
        /// A quest with no linked missions counts as complete, because the loop finds nothing
        /// incomplete.
        /// </summary>
        public bool isComplete
        {
            get
            {
                foreach(Mission msg in m_MissionList)
                    if (!msg.IsComplete())
                        return false;

                return true;
            }
        }

        public ulong[] MissionOIDs
        {
            get
            {
                // Returns null rather than an empty array when no missions are linked.
                if (m_MissionList.Count == 0)
                    return null;

                ulong[] oids = new ulong[m_MissionList.Count];

                for (int index = 0; index < m_MissionList.Count; index++)
                    oids[index] = m_MissionList[index].OID;

                return oids;
            }
        }

        public Quest(ulong OID, int QuestID)
        {
            m_OID = OID;
            m_QuestID = QuestID;
        }

        public void LinkMission(Mission m) { m_MissionList.Add(m); }

        // 미션마다의 진행도 문구, 미션 순서대로
        public List<string> CompleteDesc()
        {
            List<string> descs = new List<string>();
            foreach (Mission m in m_MissionList)
                descs.Add(m.CompleteDesc());
            return descs;
        }

        /// <summary>
        /// Exp is set as soon as the quest entry is found. It can therefore be nonzero even when
        /// the method returns false because the reward list entry is missing.
        /// </summary>
        public virtual bool GetReward(out eRewardType RewardType, out int RewardVlu, out int count, out int Exp)
        {
            RewardType = eRewardType.None;
            RewardVlu = 0;
            Exp = 0;
            count = 0;

            ProtoData.QuestProtoInfo info = ProtoData.QuestProto.GetInfo(m_QuestID);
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

        public void RecvReward(bool bRecv) { m_bRecvReward = bRecv; }
    }
}
