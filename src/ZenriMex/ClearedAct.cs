/*
 * Tracks cleared dungeon progress. The scenario position is a single current difficulty plus the
 * last act cleared at it. Weekly multi dungeons and boss dungeons each keep a map from act number
 * to cleared difficulty, and challenge PVE keeps one act number. InitCleardAct loads these from
 * the server list and UpdateClreadAct applies later clears. GetScenarioActNo turns the single
 * scenario position into a per-difficulty answer by treating every lower difficulty as fully
 * cleared; comparisons rely on the numeric order of eGameDifficultyType.
 */
using System;
using System.Collections.Generic;



namespace ZenriMex
{
    public class ClearedAct
    {
        private Int16 m_ScenarioActNo,
                      m_PVEActNo;
        private eGameDifficultyType m_ScenarioDifficulty = eGameDifficultyType.Easy;
        private Dictionary<Int16, eGameDifficultyType> m_MultiClearedMap = new Dictionary<short, eGameDifficultyType>(); // 주간보스, 지속적인 소탕전과 같이 한 레벨당 한 번에 갈 수 있는 던전
        private Dictionary<Int16, eGameDifficultyType> m_BossClearedMap = new Dictionary<short, eGameDifficultyType>(); // 콜로세움 짝 보스전, 단일 보스전 차원의 던전

        // 가장 최근에 클리어한 시나리오 스테이지
        private eGameDifficultyType m_JustClearedDiff = eGameDifficultyType.None;
        private int m_JustClearedActID = 0;

        public ClearedAct() { }

        /// <summary>
        /// 그 난이도에서 클리어한 마지막 시나리오 액트 번호. 더 높은 난이도를 하고 있으면 그
        /// 난이도는 모두 클리어한 것이고, 아직 열리지 않은 난이도는 0.
        /// </summary>
        public Int16 GetScenarioActNo(eGameDifficultyType diff)
        {
            // Example with progress at Normal act 12: Easy returns the table's MaxActNo, Normal
            // returns 12 and Hard returns 0.
            if (m_ScenarioDifficulty > diff)
                return (Int16)TableData<TableScenarioGame, DataScenarioGame>.Instance.MaxActNo();
            if (m_ScenarioDifficulty == diff)
                return m_ScenarioActNo;
            return 0;
        }

        public Int16 GetLastClearedActNo(eGameDifficultyType diff)
        {
            return GetScenarioActNo(diff);
        }

        // 그 난이도의 시나리오 액트를 클리어 했는지
        public bool IsCleardSingleAct(int ActNo, eGameDifficultyType diff)
        {
            // Every act number up to and including the returned one counts as cleared.
            return GetScenarioActNo(diff) >= ActNo;
        }

        /// <summary>
        /// 클리어하지 않았으면 makeDesc 일 때 lockDesc 에 열림 조건 ("난이도 지역-액트 클리어") 을 준다.
        /// </summary>
        public bool IsCleardSingleAct(int ActNo, eGameDifficultyType diff, out string lockDesc, bool makeDesc)
        {
            lockDesc = string.Empty;
            if (IsCleardSingleAct(ActNo, diff))
                return true;

            // The table row is looked up only when the act is not cleared. lockDesc stays empty if
            // makeDesc is false or no row exists. Otherwise it is the difficulty label (Easy's for
            // anything but Normal and Hard) followed by the open condition formatted with the
            // row's RegionID and ActID.
            DataScenarioGame data = TableData<TableScenarioGame, DataScenarioGame>.Instance.Find(diff, ActNo);
            if (makeDesc && data != null)
            {
                eCommon level = eCommon.LEVEL_EASY_ADD;
                if (diff == eGameDifficultyType.Normal)		level = eCommon.LEVEL_NORMAL_ADD;
                else if (diff == eGameDifficultyType.Hard)	level = eCommon.LEVEL_HARD_ADD;
                lockDesc = TextLoader.Get(level) + " " + string.Format(TextLoader.Get(eCommon.DUNGEON_OPENCONDITION), data.RegionID, data.ActID);
            }
            return false;
        }

        // 지역의 첫 액트(쉬움)가 클리어 했거나 다음에 할 액트면 열림
        public bool IsOpenRegion(int regionID)
        {
            List<DataScenarioGame> acts = TableData<TableScenarioGame, DataScenarioGame>.Instance.GetRegionGroups(regionID);
            if (acts == null)
                return false;

            // Only Easy progress counts: with Easy cleared to act 5, a region is open when any of
            // its Easy acts is numbered 6 or lower.
            int nextActNo = GetScenarioActNo(eGameDifficultyType.Easy) + 1;
            foreach (DataScenarioGame act in acts)
            {
                if (act.Difficulty == eGameDifficultyType.Easy && act.ActNo <= nextActNo)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 이 스테이지를 클리어하면 새로 열리는 난이도: 지금 하고 있는 난이도의 마지막 액트를 처음
        /// 클리어하는 것이면 다음 난이도, 아니면 None.
        /// </summary>
        public eGameDifficultyType IsNewOpenDiffculty(int stageID)
        {
            DataScenarioGame data = TableData<TableScenarioGame, DataScenarioGame>.Instance.Find(stageID);
            // Only a stage in the difficulty now in progress can open another, and Hard has
            // nothing after it.
            if (data == null || data.Difficulty != m_ScenarioDifficulty || data.Difficulty == eGameDifficultyType.Hard)
                return eGameDifficultyType.None;

            // The stage must lie beyond the recorded act, so this is a first clear, and must be at
            // or past the table's last act. The new difficulty is the enum value one higher.
            if (data.ActNo > m_ScenarioActNo && data.ActNo >= TableData<TableScenarioGame, DataScenarioGame>.Instance.MaxActNo())
                return data.Difficulty + 1;
            return eGameDifficultyType.None;
        }

        public void SetJustClearedActInfo(eGameDifficultyType diff, int actID)
        {
            m_JustClearedDiff = diff;
            m_JustClearedActID = actID;
        }

        public eGameDifficultyType ClearAcDiff
        {
            get { return m_ScenarioDifficulty; }
        }

        public Int16 ClearActNo
        {
            get { return m_ScenarioActNo; }
        }

        public Int16 PVEActNo
        {
            get { return m_PVEActNo; }
        }

        public void InitCleardAct(ClearedActInfo[] clearedActList)
        {
			foreach (ClearedActInfo act in clearedActList)
			{
				switch ((eGameOpenType)act.GameType)
				{
					// A scenario entry overwrites the single position, so a later one in the list
					// wins. Week and BossGame use Add, so a repeated ActNo throws
					// ArgumentException.
					case eGameOpenType.ScenarioGame : { m_ScenarioDifficulty = (eGameDifficultyType)act.DifficultyType; m_ScenarioActNo = act.ActNo;} break;
					// 주간이벤트
					case eGameOpenType.Week : {m_MultiClearedMap.Add(act.ActNo, (eGameDifficultyType)act.DifficultyType);} break;
					// 보스전
					case eGameOpenType.BossGame : { m_BossClearedMap.Add(act.ActNo, (eGameDifficultyType)act.DifficultyType); } break;
					// 챌린지던전
					case eGameOpenType.PVE : { m_PVEActNo = act.ActNo; } break;
				}
			}
        }

        public void UpdateClreadAct(eGameOpenType openType, Int16 ActNo, eGameDifficultyType difficulty)
        {
            switch (openType)
            {
				case eGameOpenType.ScenarioGame:
					{
						m_ScenarioDifficulty = difficulty;
						m_ScenarioActNo = ActNo;
						// NewmarkMgr is told of every scenario clear with the new position.
						// Clearing Easy act 3 also fires the HiveModuleDelegate event.
						NewmarkMgr.ClearedAct(m_ScenarioDifficulty, m_ScenarioActNo);
						if (ActNo == 3 && difficulty == eGameDifficultyType.Easy)
						{
							HiveModuleDelegate.MATEventAct3Clear();
						}
					}
					break;
				case eGameOpenType.Week:
					{
						eGameDifficultyType diff = eGameDifficultyType.None;
						// Week and boss entries are overwritten with the given difficulty even
						// when it is lower than the stored one.
						if (m_MultiClearedMap.TryGetValue(ActNo, out diff))
						{
							m_MultiClearedMap[ActNo] = difficulty;
						}
						else
						{
							m_MultiClearedMap.Add(ActNo, difficulty);
						}
					}
					break;
				case eGameOpenType.BossGame:
					{
						eGameDifficultyType difficulty2 = eGameDifficultyType.None;
						if (m_BossClearedMap.TryGetValue(ActNo, out difficulty2))
						{
							m_BossClearedMap[ActNo] = difficulty;
						}
						else
						{
							m_BossClearedMap.Add(ActNo, difficulty);
						}
					}
					break;
				case eGameOpenType.PVE:
					{
						m_PVEActNo = ActNo;
					}
					break;
            }
        }

        /// <summary>
        /// Returns 0 when closed and a nonzero reason when open. 1 means a lower difficulty already
        /// passed, or the first act of the next difficulty under the check below. 2 means an act
        /// already cleared, and 3 means the next act when sQuest's openActNo reaches it.
        /// </summary>
        public byte IsOpenSceanarioAct(Int16 ActNo, eGameDifficultyType diffType, ScenarioQuest sQuest)
        {
            //클리어 한 난이도 보다 낮은 난이도는 이미 오픈 되어 있음
            if(m_ScenarioDifficulty > diffType)
                return 1;

            //클리어 했거나 클리어하려는 스테이지내에 있음
            if (m_ScenarioDifficulty == diffType)
            {
                if (m_ScenarioActNo >= ActNo)
                    return 2;

                if ((m_ScenarioActNo + 1) == ActNo && sQuest != null && sQuest.openActNo >= ActNo)
                    return 3;
            }
           
            //기본 하드 난이도 시나리오가 클리어 상태 예)Easy.160 Act.1 오픈 상태
            if (ActNo == 1 && ((byte)m_ScenarioDifficulty + 1) == (byte)diffType && m_ScenarioActNo == 160)
                return 1;

            return 0;
        }

        public bool IsOpenMultiAct(Int16 DGNo, eGameDifficultyType diffType)
        {
            eGameDifficultyType clearedDif = eGameDifficultyType.None;
            if (m_MultiClearedMap.TryGetValue(DGNo, out clearedDif))
            {
                // A recorded clear opens difficulties up to one above it; with no record only Easy
                // is open.
                if ((byte)clearedDif + 1 >= (byte)diffType)
                    return true;
            }
            // 첫 일 때
            else if (diffType == eGameDifficultyType.Easy)
            {
                return true;
            }
            return false;
        }

        public bool IsOpenBossAct(Int16 DGNo, eGameDifficultyType diffType)
        {
            // Boss dungeons open from scenario progress alone, compared with the BossBTL proto's
            // limit difficulty and act; m_BossClearedMap is not consulted, and a dungeon with no
            // proto is closed.
            var bossProto = ProtoData.BossBTLProto.GetBossBTLInfo(DGNo, diffType);

            if (bossProto != null)
            {
                // 1. 제한 난이도보다 높은 난이도를 클리어한 상태
                if (m_ScenarioDifficulty > bossProto.m_LimitSilgleDiff)
                    return true;
                // 2. 난이도가 같으면 제한 스테이지 이상을 클리어한 상태
                else if (m_ScenarioDifficulty == bossProto.m_LimitSilgleDiff && m_ScenarioActNo >= bossProto.m_Limit_SingleAct)
                    return true;
            }
            return false;
        }

        public bool IsOpenPVEAct(Int16 ActNo)
        {
			ProtoData.PveGenProtoInfo proto = ProtoData.PveGenProto.GetPveProtoInfo(ActNo);
			// With challenge act 4 cleared, acts up to 5 are open if their proto exists;
			// m_PVEActNo 0 opens act 1.
			if (proto != null && (m_PVEActNo + 1) >= ActNo)
				return true;

            return false;
        }

    }
}
