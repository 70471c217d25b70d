/*
 * Models quest missions as a progress count measured against a completion target. Each concrete
 * subclass carries a MissionAttr naming its eMissionType. In its constructor it reads its
 * parameters, and for most subclasses the target, from the m_Option arrays of its MissionProto
 * entry. A subclass that sets no target keeps the default of 1. MissionFactory scans the assembly
 * once, maps each mission type to its class, and Create picks the class from the entry's m_Type
 * and builds it by reflection with OID, MissionID and DoneCount. Every subclass therefore needs a
 * public constructor taking ulong, int and int in that order.
 */
using System;
using System.Collections.Generic;
using System.Reflection;


namespace ZenriMex
{
    public abstract class Mission
    {
        /// <summary>
        /// Passed in at creation. Unlike m_MissionID, it is never used to look up proto data.
        /// </summary>
        protected readonly ulong m_MissionOID;
        /// <summary>
        /// The default target of 1. Subclass constructors overwrite it after the base constructor
        /// has run.
        /// </summary>
        protected int m_CompleteDoneCnt = 1;
        protected int m_DoneCount = 0;
        protected Quest m_MomQuest = null;
        protected int m_MissionID;

        public Mission(ulong MissionOID, int MissionID, int Vlu)
        {
            m_MissionOID = MissionOID;
            // Vlu is the progress already made. Create passes DoneCount here, so a rebuilt mission
            // resumes its count.
            m_DoneCount = Vlu;

            m_MissionID = MissionID;
        }

        public int completeDoneCnt { get { return this.m_CompleteDoneCnt; } }
        public int doneCount { get { return this.m_DoneCount; } }
        public ulong OID { get { return m_MissionOID; } }
        public int ID { get { return m_MissionID; } }
        public Quest momQuest { get { return m_MomQuest; } }

        public virtual bool IsComplete()
        {
            // Overshoot still counts: 5 done against a target of 3 is complete. A target of 0 read
            // from data makes the mission complete at once.
            if (m_DoneCount >= m_CompleteDoneCnt)
            {
                return true;
            }

            return false;
        }

        public void SetDoneCount(int DoneCount)
        {
            m_DoneCount = DoneCount;
        }

        public void LinkQuest(Quest q)
        {
            // momQuest stays null until this is called.
            m_MomQuest = q;
        }

		public void DoComplete()
		{
			// Progress jumps to the target, so IsComplete turns true and, for a target of 3,
			// CompleteDesc shows "3/3".
			m_DoneCount = m_CompleteDoneCnt;
		}

		// 진행도 문구 "done/target"
		public string CompleteDesc()
		{
			// No clamping is applied: 7 done against a target of 5 prints "7/5".
			return string.Format("{0}/{1}", m_DoneCount, m_CompleteDoneCnt);
		}
    }
   
    #region //Mission Instance Class
    /// <summary>
    /// The act comes from Option1[0] narrowed to short and the difficulty from Option2[0]. A single
    /// clear completes it.
    /// </summary>
    [MissionAttr(eMissionType.ActClear)]
    class ActClearMission : Mission
    {
        readonly short m_ActNo;
        readonly eGameDifficultyType m_DiffType;

        public ActClearMission(ulong MissionOID, int MissionID, int Vlu)
            : base(MissionOID, MissionID, Vlu)
        {
            ProtoData.MissionProtoInfo info = ProtoData.MissionProto.GetInfo(MissionID);

            m_ActNo = (short)info.m_Option1[0];
            m_DiffType = (eGameDifficultyType)info.m_Option2[0];

            m_CompleteDoneCnt = 1;
        }
    }

    /// <summary>
    /// Reads the same as ActClearMission plus the boss ID from Option3[0]. The target is fixed at
    /// 1.
    /// </summary>
    [MissionAttr(eMissionType.BossClear)]
    class BossClearMission : Mission
    {
        readonly short m_ActNo;
        readonly int m_BossID;
        readonly eGameDifficultyType m_DiffType;

        public BossClearMission(ulong MissionOID, int MissionID, int Vlu)
            : base(MissionOID, MissionID, Vlu)
        {
            ProtoData.MissionProtoInfo info = ProtoData.MissionProto.GetInfo(MissionID);

            m_ActNo = (short)info.m_Option1[0];
            m_DiffType = (eGameDifficultyType)info.m_Option2[0];
            m_BossID = info.m_Option3[0];
            m_CompleteDoneCnt = 1;
        }
    }

    /// <summary>
    /// Act, difficulty and item come from Option1 to Option3. Option4[0] sets how many items
    /// complete it.
    /// </summary>
    [MissionAttr(eMissionType.CollectItem)]
    class TackedItemMission : Mission
    {
        readonly int m_ActNo;
        readonly int m_ItemID;
        readonly eGameDifficultyType m_DiffType;

        public TackedItemMission(ulong MissionOID, int MissionID, int Vlu)
            : base(MissionOID, MissionID, Vlu)
        {
            ProtoData.MissionProtoInfo info = ProtoData.MissionProto.GetInfo(MissionID);

            m_ActNo = info.m_Option1[0];
            m_DiffType = (eGameDifficultyType)info.m_Option2[0];
            m_ItemID = info.m_Option3[0];
            m_CompleteDoneCnt = info.m_Option4[0];
        }
    }

    /// <summary>
    /// Keeps every entry of Option3 as a monster ID, not just the first. Option4[0] is the kill
    /// target.
    /// </summary>
    [MissionAttr(eMissionType.KillMonster)]
    class KillMosterMission : Mission
    {
        readonly List<int> m_MonsterIDs = new List<int>();

        public KillMosterMission(ulong MissionOID, int MissionID, int Vlu)
            : base(MissionOID, MissionID, Vlu)
        {
            ProtoData.MissionProtoInfo info = ProtoData.MissionProto.GetInfo(MissionID);

            m_MonsterIDs.AddRange(info.m_Option3);

            m_CompleteDoneCnt = info.m_Option4[0];
        }
    }

    /// <summary>
    /// Only the summons ID is read, so the target stays at 1.
    /// </summary>
    [MissionAttr(eMissionType.RandomFusionSummon)]
    class SummonsRandomFusionMission : Mission
    {
        readonly int m_SummonsID;

        public SummonsRandomFusionMission(ulong MissionOID, int MissionID, int Vlu)
            : base(MissionOID, MissionID, Vlu)
        {
            ProtoData.MissionProtoInfo info = ProtoData.MissionProto.GetInfo(MissionID);

            m_SummonsID = info.m_Option1[0];
        }
    }

    /// <summary>
    /// Option2[0] is scaled by ten, so a value of 3 stores 30. The target stays at 1.
    /// </summary>
    [MissionAttr(eMissionType.RefineSummon)]
    class RefineSummonsMission : Mission
    {
        readonly int m_SummonsID;
        readonly int m_RinforcePoint;

        public RefineSummonsMission(ulong MissionOID, int MissionID, int Vlu)
            : base(MissionOID, MissionID, Vlu)
        {
            ProtoData.MissionProtoInfo info = ProtoData.MissionProto.GetInfo(MissionID);

            m_SummonsID = info.m_Option1[0];
            m_RinforcePoint = info.m_Option2[0] * 10;
        }
    }

    /// <summary>
    /// The summons ID comes from Option1[0]. The target stays at 1.
    /// </summary>
    [MissionAttr(eMissionType.FusionSummon)]
    class FusionSummonsMission : Mission
    {
        readonly int m_SummonsID;

        public FusionSummonsMission(ulong MissionOID, int MissionID, int Vlu)
            : base(MissionOID, MissionID, Vlu)
        {
            ProtoData.MissionProtoInfo info = ProtoData.MissionProto.GetInfo(MissionID);

            m_SummonsID = info.m_Option1[0];
        }
    }

    /// <summary>
    /// Takes its whole target from Option1[0] and keeps no other parameter. The count missions that
    /// follow do the same.
    /// </summary>
    [MissionAttr(eMissionType.RandomFusionSummonCount)]
    class RandomFusionSummonsCountMission : Mission
    {
        public RandomFusionSummonsCountMission(ulong MissionOID, int MissionID, int Vlu)
            : base(MissionOID, MissionID, Vlu)
        {
            ProtoData.MissionProtoInfo info = ProtoData.MissionProto.GetInfo(MissionID);

            m_CompleteDoneCnt = info.m_Option1[0];
        }
    }

    [MissionAttr(eMissionType.RefineSummonsCount)]
    class RefineSummonsCountMission : Mission
    {
        public RefineSummonsCountMission(ulong MissionOID, int MissionID, int Vlu)
            : base(MissionOID, MissionID, Vlu)
        {
            ProtoData.MissionProtoInfo info = ProtoData.MissionProto.GetInfo(MissionID);

            m_CompleteDoneCnt = info.m_Option1[0];
        }
    }

    [MissionAttr(eMissionType.FusionSummonsCount)]
    class FusionSummonsCountMission : Mission
    {
        public FusionSummonsCountMission(ulong MissionOID, int MissionID, int Vlu)
            : base(MissionOID, MissionID, Vlu)
        {
            ProtoData.MissionProtoInfo info = ProtoData.MissionProto.GetInfo(MissionID);

            m_CompleteDoneCnt = info.m_Option1[0];
        }
    }

    /// <summary>
    /// Option1[0] is stored as m_FriendCnt, not as the target, so progress is still measured
    /// against 1.
    /// </summary>
    [MissionAttr(eMissionType.FriendCount)]
    class FriendCountMission : Mission
    {
        readonly int m_FriendCnt;

        public FriendCountMission(ulong MissionOID, int MissionID, int Vlu)
            : base(MissionOID, MissionID, Vlu)
        {
            ProtoData.MissionProtoInfo info = ProtoData.MissionProto.GetInfo(MissionID);

            m_FriendCnt = info.m_Option1[0];
        }
    }

    [MissionAttr(eMissionType.GoldCollector)]
    class GoldCollectorMission : Mission
    {
        public GoldCollectorMission(ulong MissionOID, int MissionID, int Vlu)
            : base(MissionOID, MissionID, Vlu)
        {
            ProtoData.MissionProtoInfo info = ProtoData.MissionProto.GetInfo(MissionID);

            m_CompleteDoneCnt = info.m_Option1[0];
        }
    }

    [MissionAttr(eMissionType.CardCollector)]
    class CardCollectorMission : Mission
    {
        public CardCollectorMission(ulong MissionOID, int MissionID, int Vlu)
            : base(MissionOID, MissionID, Vlu)
        {
            ProtoData.MissionProtoInfo info = ProtoData.MissionProto.GetInfo(MissionID);

            m_CompleteDoneCnt = info.m_Option1[0];
        }
    }

    [MissionAttr(eMissionType.Seller)]
    class SellerMisssion : Mission
    {
        public SellerMisssion(ulong MissionOID, int MissionID, int Vlu)
            : base(MissionOID, MissionID, Vlu)
        {
            ProtoData.MissionProtoInfo info = ProtoData.MissionProto.GetInfo(MissionID);

            m_CompleteDoneCnt = info.m_Option1[0];
        }
    }

    [MissionAttr(eMissionType.MosterHunter)]
    class MonsterHunterMission : Mission
    {
        public MonsterHunterMission(ulong MissionOID, int MissionID, int Vlu)
            : base(MissionOID, MissionID, Vlu)
        {
            ProtoData.MissionProtoInfo info = ProtoData.MissionProto.GetInfo(MissionID);

            m_CompleteDoneCnt = info.m_Option1[0]; 
        }
    }

    [MissionAttr(eMissionType.BossHunter)]
    class BossHunterMission : Mission
    {
        public BossHunterMission(ulong MissionOID, int MissionID, int Vlu)
            : base(MissionOID, MissionID, Vlu)
        {
            ProtoData.MissionProtoInfo info = ProtoData.MissionProto.GetInfo(MissionID);

            m_CompleteDoneCnt = info.m_Option1[0];  
        }
    }

    [MissionAttr(eMissionType.ItemCollector)]
    class ItemCollectorMission : Mission
    {
        public ItemCollectorMission(ulong MissionOID, int MissionID, int Vlu)
            : base(MissionOID, MissionID, Vlu)
        {
            ProtoData.MissionProtoInfo info = ProtoData.MissionProto.GetInfo(MissionID);

            m_CompleteDoneCnt = info.m_Option1[0];  
        }
    }
    
    /// <summary>
    /// Option1[0] is kept as m_Level. The completion target stays at 1.
    /// </summary>
    [MissionAttr(eMissionType.Level)]
    class LevelMission : Mission
    {

        readonly int m_Level;

        public LevelMission(ulong MissionOID, int MissionID, int Vlu)
            : base(MissionOID, MissionID, Vlu)
        {
            ProtoData.MissionProtoInfo info = ProtoData.MissionProto.GetInfo(MissionID);

            m_Level = info.m_Option1[0];
        }
    }

    [MissionAttr(eMissionType.CashCollector)]
    class CashCollectorMission : Mission
    {
        public CashCollectorMission(ulong MissionOID, int MissionID, int Vlu)
            : base(MissionOID, MissionID, Vlu)
        {
            ProtoData.MissionProtoInfo info = ProtoData.MissionProto.GetInfo(MissionID);

            m_CompleteDoneCnt = info.m_Option1[0];  
        }
    }

    [MissionAttr(eMissionType.GachaCount)]
    class GachaCountMission : Mission
    {
        public GachaCountMission(ulong MissionOID, int MissionID, int Vlu)
            : base(MissionOID, MissionID, Vlu)
        {
            ProtoData.MissionProtoInfo info = ProtoData.MissionProto.GetInfo(MissionID);

            m_CompleteDoneCnt = info.m_Option1[0];  
        }
    }

    /// <summary>
    /// The target comes from Option3[0], after act and difficulty in Option1 and Option2.
    /// </summary>
    [MissionAttr(eMissionType.ActClearCount)]
    class ActClearCountMission : Mission
    {
        readonly int m_ActNo;
        readonly eGameDifficultyType m_DiffType;

        public ActClearCountMission(ulong MissionOID, int MissionID, int Vlu)
            : base(MissionOID, MissionID, Vlu)
        {
            ProtoData.MissionProtoInfo info = ProtoData.MissionProto.GetInfo(MissionID);

            m_ActNo = info.m_Option1[0];
            m_DiffType = (eGameDifficultyType)info.m_Option2[0];

            m_CompleteDoneCnt = info.m_Option3[0];
        }

    }

    /// <summary>
    /// Reads only the summons ID, so the target stays at 1.
    /// </summary>
    [MissionAttr(eMissionType.FullReinforceSummons)]
    class FullReinforceSummonsMission : Mission
    {
        readonly int m_SummonsID;

        public FullReinforceSummonsMission(ulong MissionOID, int MissionID, int Vlu)
            : base(MissionOID, MissionID, Vlu)
        {
            ProtoData.MissionProtoInfo info = ProtoData.MissionProto.GetInfo(MissionID);

            m_SummonsID = info.m_Option1[0];

        }

    }

    [MissionAttr(eMissionType.FullReinforceSummonsCount)]
    class FullReinforceSummonsCountMission : Mission
    {
        public FullReinforceSummonsCountMission(ulong MissionOID, int MissionID, int Vlu)
            : base(MissionOID, MissionID, Vlu)
        {
            ProtoData.MissionProtoInfo info = ProtoData.MissionProto.GetInfo(MissionID);


            m_CompleteDoneCnt = info.m_Option1[0];
        }

    }

    /// <summary>
    /// The summons ID comes from Option1[0] and the target from Option2[0]. The count variant below
    /// takes its target from Option1[0] instead.
    /// </summary>
    [MissionAttr(eMissionType.MaxReinforceSummons)]
    class MaxReinforceSummonsMission : Mission
    {
        readonly int m_SummonsID;

        public MaxReinforceSummonsMission(ulong MissionOID, int MissionID, int Vlu)
            : base(MissionOID, MissionID, Vlu)
        {
            ProtoData.MissionProtoInfo info = ProtoData.MissionProto.GetInfo(MissionID);

            m_SummonsID = info.m_Option1[0];

            m_CompleteDoneCnt = info.m_Option2[0];

        }
    }

    [MissionAttr(eMissionType.MaxReinforceSummonsCount)]
    class MaxReinforceSummonsCountMission : Mission
    {
        public MaxReinforceSummonsCountMission(ulong MissionOID, int MissionID, int Vlu)
            : base(MissionOID, MissionID, Vlu)
        {
            ProtoData.MissionProtoInfo info = ProtoData.MissionProto.GetInfo(MissionID);
            
            m_CompleteDoneCnt = info.m_Option1[0];
        }
    }

    /// <summary>
    /// The summons ID is kept in a non-readonly field. The target stays at 1.
    /// </summary>
    [MissionAttr(eMissionType.CollectSummons)]
    class CollectSummonsMission : Mission
    {
        int m_SummonsID;

        public CollectSummonsMission(ulong MissionOID, int MissionID, int Vlu)
            : base(MissionOID, MissionID, Vlu)
        {
            ProtoData.MissionProtoInfo info = ProtoData.MissionProto.GetInfo(MissionID);

            m_SummonsID = info.m_Option1[0];
        }
    }

    [MissionAttr(eMissionType.GuerrillaDGClearCount)]
    class GuerrillaDGClearCountMission : Mission
    {
        public GuerrillaDGClearCountMission(ulong MissionOID, int MissionID, int Vlu)
            : base(MissionOID, MissionID, Vlu)
        {
            ProtoData.MissionProtoInfo info = ProtoData.MissionProto.GetInfo(MissionID);

            m_CompleteDoneCnt = info.m_Option1[0];
        }
    }

    [MissionAttr(eMissionType.MultiPlayCount)]
    class MultiPlayCountMission : Mission
    {
        public MultiPlayCountMission(ulong MissionOID, int MissionID, int Vlu)
            : base(MissionOID, MissionID, Vlu)
        {
            ProtoData.MissionProtoInfo info = ProtoData.MissionProto.GetInfo(MissionID);

            m_CompleteDoneCnt = info.m_Option1[0];
        }
    }

    [MissionAttr(eMissionType.BossPlayCount)]
    class BossPlayCountMission : Mission
    {
        public BossPlayCountMission(ulong MissionOID, int MissionID, int Vlu)
            : base(MissionOID, MissionID, Vlu)
        {
            ProtoData.MissionProtoInfo info = ProtoData.MissionProto.GetInfo(MissionID);

            m_CompleteDoneCnt = info.m_Option1[0];
        }
    }

    /// <summary>
    /// Reads only the boss ID, so the target stays at 1.
    /// </summary>
    [MissionAttr(eMissionType.BossActOpen)]
    class BossActOpenMission : Mission
    {
        readonly int m_BossID;

        public BossActOpenMission(ulong MissionOID, int MissionID, int Vlu)
            : base(MissionOID, MissionID, Vlu)
        {
            ProtoData.MissionProtoInfo info = ProtoData.MissionProto.GetInfo(MissionID);

            m_BossID = info.m_Option1[0];
        }

    }

    /// <summary>
    /// The rank comes from Option1[0]. Option2[0] is how many summons complete it.
    /// </summary>
    [MissionAttr(eMissionType.SummonCollectorByRank)]
    class SummonCollectorByRankMission : Mission
    {
        readonly int m_Rank;

        public SummonCollectorByRankMission(ulong MissionOID, int MissionID, int Vlu)
            : base(MissionOID, MissionID, Vlu)
        {
            ProtoData.MissionProtoInfo info = ProtoData.MissionProto.GetInfo(MissionID);

            m_Rank = info.m_Option1[0];
            m_CompleteDoneCnt = info.m_Option2[0];
        }
    }

    /// <summary>
    /// The grade comes from Option1[0] and the target from Option2[0].
    /// </summary>
    [MissionAttr(eMissionType.ItemCollectorByRank)]
    class ItemCollectorByRankMission : Mission
    {
        readonly int m_Grade;

        public ItemCollectorByRankMission(ulong MissionOID, int MissionID, int Vlu)
            : base(MissionOID, MissionID, Vlu)
        {
            ProtoData.MissionProtoInfo info = ProtoData.MissionProto.GetInfo(MissionID);

            m_Grade = info.m_Option1[0];
            m_CompleteDoneCnt = info.m_Option2[0];
        }
    }

    [MissionAttr(eMissionType.DayQuestClearCount)]
    class DayQuestClearCounttMission : Mission
    {
        public DayQuestClearCounttMission(ulong MissionOID, int MissionID, int Vlu)
            : base(MissionOID, MissionID, Vlu)
        {
            ProtoData.MissionProtoInfo info = ProtoData.MissionProto.GetInfo(MissionID);

            m_CompleteDoneCnt = info.m_Option1[0];
        }
    }

    [MissionAttr(eMissionType.PVEClear)]
    class PVEClearMission : Mission
    {
        readonly short m_ActNo;


        public PVEClearMission(ulong MissionOID, int MissionID, int Vlu)
            : base(MissionOID, MissionID, Vlu)
        {
            ProtoData.MissionProtoInfo info = ProtoData.MissionProto.GetInfo(MissionID);
            // From this class on, constructors check for a missing proto entry. Without one the
            // fields keep their defaults: act 0 and target 1.
            if (info != null)
            {
                m_ActNo = (short)info.m_Option1[0];
                m_CompleteDoneCnt = 1;
            }
        }
    }

    [MissionAttr(eMissionType.PVEClearCount)]
    class PVEClearCountMission : Mission
    {
        public PVEClearCountMission(ulong MissionOID, int MissionID, int Vlu)
            : base(MissionOID, MissionID, Vlu)
        {
            ProtoData.MissionProtoInfo info = ProtoData.MissionProto.GetInfo(MissionID);
            // Without a proto entry the target stays at 1.
            if (info != null)
                m_CompleteDoneCnt = info.m_Option1[0];
        }
    }
	
	[MissionAttr(eMissionType.PVPClearCount)]
	class PVPClearCountMission : Mission
	{
		public PVPClearCountMission(ulong MissionOID, int MissionID, int Vlu)
			: base(MissionOID, MissionID, Vlu)
		{
			ProtoData.MissionProtoInfo info = ProtoData.MissionProto.GetInfo(MissionID);
			if(info!=null)
				m_CompleteDoneCnt = info.m_Option1[0];
		}
	}

    [MissionAttr(eMissionType.KillActMonster)]
    class KillActMonsterMission : Mission
    {
        readonly int m_ActNo;
        readonly int m_MobID;
        readonly eGameDifficultyType m_DiffType;

        public KillActMonsterMission(ulong MissionOID, int MissionID, int Vlu)
            : base(MissionOID, MissionID, Vlu)
        {
            ProtoData.MissionProtoInfo info = ProtoData.MissionProto.GetInfo(MissionID);
            // Act, difficulty, monster ID and target come from Option1 to Option4, in that order.
            if (info != null)
            {
                m_ActNo = info.m_Option1[0];
                m_DiffType = (eGameDifficultyType)info.m_Option2[0];
                m_MobID = info.m_Option3[0];

                m_CompleteDoneCnt = info.m_Option4[0];
            }
        }
    }

    [MissionAttr(eMissionType.Intimacy)]
    class IntimacyMission : Mission
    {
        readonly int m_SummonsID;

        public IntimacyMission(ulong MissionOID, int MissionID, int Vlu)
            : base(MissionOID, MissionID, Vlu)
        {
            ProtoData.MissionProtoInfo info = ProtoData.MissionProto.GetInfo(MissionID);
            // The summons ID comes from Option1[0], and one step completes it.
            if (info != null)
            {
                m_SummonsID = info.m_Option1[0];
                m_CompleteDoneCnt = 1;
            }
        }
    }

    [MissionAttr(eMissionType.IntimacyCount)]
    class IntimacyCountMission : Mission
    {
        public IntimacyCountMission(ulong MissionOID, int MissionID, int Vlu)
            : base(MissionOID, MissionID, Vlu)
        {
            ProtoData.MissionProtoInfo info = ProtoData.MissionProto.GetInfo(MissionID);
            if (info != null)
                m_CompleteDoneCnt = info.m_Option1[0];
        }
    }

    [MissionAttr(eMissionType.WaveComplete)]
    class WaveCompleteMission : Mission
    {
        /// <summary>
        /// A public field, unlike the other parameter fields. It is set from Option1[0], and the
        /// target comes from Option2[0].
        /// </summary>
        public int m_WaveCount;
        public WaveCompleteMission(ulong MissionOID, int MissionID, int Vlu)
            : base(MissionOID, MissionID, Vlu)
        {
            ProtoData.MissionProtoInfo info = ProtoData.MissionProto.GetInfo(MissionID);
            if (info != null)
            {
                m_WaveCount = info.m_Option1[0];
                m_CompleteDoneCnt = info.m_Option2[0];
            }
        }
    }

    [MissionAttr(eMissionType.WaveAlive)]
    class WaveAliveMission : Mission
    {
        /// <summary>
        /// A public field like m_WaveCount. Option1[0] fills it and Option2[0] is the target.
        /// </summary>
        public int m_AliveTime;
        public WaveAliveMission(ulong MissionOID, int MissionID, int Vlu)
            : base(MissionOID, MissionID, Vlu)
        {
            ProtoData.MissionProtoInfo info = ProtoData.MissionProto.GetInfo(MissionID);
            if (info != null)
            {
                m_AliveTime = info.m_Option1[0];
                m_CompleteDoneCnt = info.m_Option2[0];
            }
        }
    }

    [MissionAttr(eMissionType.GemstoneCollector)]
    class GemstoneCollectorMission : Mission
    {
        public GemstoneCollectorMission(ulong MissionOID, int MissionID, int Vlu)
            : base(MissionOID, MissionID, Vlu)
        {
            ProtoData.MissionProtoInfo info = ProtoData.MissionProto.GetInfo(MissionID);
            if (info != null)
            {
                m_CompleteDoneCnt = info.m_Option1[0];
            }
        }
    }

    [MissionAttr(eMissionType.GemstoneTypeCollector)]
    class GemstoneTypeCollectorMission : Mission
    {
        /// <summary>
        /// The defaults of Attack and grade 1 remain when there is no proto entry.
        /// </summary>
        eGemType m_GemType = eGemType.Attack;
        byte m_Grade = 1;

        public GemstoneTypeCollectorMission(ulong MissionOID, int MissionID, int Vlu)
            : base(MissionOID, MissionID, Vlu)
        {
            ProtoData.MissionProtoInfo info = ProtoData.MissionProto.GetInfo(MissionID);
            if (info != null)
            {
                m_GemType = (eGemType)info.m_Option1[0];
                m_Grade = (byte)info.m_Option2[0];

                // The target comes from Option3[0], after the gem type and grade.
                m_CompleteDoneCnt = info.m_Option3[0];
            }
        }
    }
    #endregion

    #region //Mission Factory
    /// <summary>
    /// Maps each eMissionType to the Mission subclass tagged with it, so Create can build a mission
    /// from its proto entry without a switch over types.
    /// </summary>
    static class MissionFactory
    {
        /// <summary>
        /// Static, so one map is shared by every caller. Only InitPcStateFactory fills it.
        /// </summary>
        static Dictionary<eMissionType, Type> m_MissionTypeMap = new Dictionary<eMissionType, Type>();
        /// <summary>
        /// Returns at once when the map already holds entries, so the scan runs on the first call
        /// only. Each eMissionType can be claimed by one class only, because Dictionary.Add throws
        /// ArgumentException on a duplicate key.
        /// </summary>
        public static void InitPcStateFactory(Assembly ProgramAssm)
        {
            // 팩토리가 이미 초기화 되었다면 초기화를 하지 않는다.
            if (m_MissionTypeMap.Count > 0) return;

            Type[] Types = ProgramAssm.GetTypes();
            foreach (Type ob in Types)
            {
                // 클래스이어야 한다.
                // Mission을 상속받아야 하며,
                // 추상 클래스가 아니어야 합니다. 추상 클래스는 new로 생성할 수 없다.
                if (ob.IsSubclassOf(typeof(Mission)) && !ob.IsAbstract)
                {
                    // Inherited attributes are included, and the first one supplies the map key.
                    MissionAttr[] attb = ob.GetCustomAttributes(typeof(MissionAttr), true) as MissionAttr[];

                    if (attb != null)
                    {
                        // 리플렉션 Type을 TypeMap에 보관해 두었다가
                        // Create에서 typeof를 사용하지 않고 new할 클래스를 찾을 수 있도록 합니다.
                        m_MissionTypeMap.Add(attb[0].m_MType, ob);
                    }
                }
            }
        }

        public static Mission Create(ulong OID, int MissionID, int DoneCount)
        {
            // Builds the map lazily on first use from the assembly that defines Mission. Later
            // calls return early.
            InitPcStateFactory(typeof(Mission).Assembly);

            Mission R = null;
            Type ob_Type;

            ProtoData.MissionProtoInfo info = ProtoData.MissionProto.GetInfo(MissionID);

            if (info != null)
            {
                // The entry's m_Type is cast to eMissionType to pick the class. A type with no
                // registered class leaves R null.
                if (m_MissionTypeMap.TryGetValue((eMissionType)info.m_Type, out ob_Type))
                {
                    // The argument types ulong, int and int select the matching constructor. A
                    // class without one makes CreateInstance throw MissingMethodException.
                    R = Activator.CreateInstance(ob_Type, new object[] { OID, MissionID, DoneCount }) as Mission;
                }
            }

            // Null when the MissionID has no proto entry or its type has no registered class.
            return R;
        }
    }
    #endregion
}
