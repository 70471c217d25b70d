/*
 * Holds the player's quests in memory: the current scenario quest, plus sub, achievement, daily
 * and weekly quests, each in its own map keyed by quest ID. Every quest is also kept by object ID
 * (OID), and every linked mission by its own OID. AddQuest files a quest only when CreateQuest
 * accepts its ID from proto data, and LinkMission ties missions and quests to each other in both
 * directions. Four bit arrays record done quests, and the Restore methods read them to rebuild
 * achievements, daily and weekly quests from proto lists under local OIDs, which the Set*DBLoaded
 * methods later swap for stored OIDs and missions. ServerTime gives the clock used for the daily
 * and weekly resets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ZenriMex
{
    public class QuestMgr : System.IDisposable
    {
        /// <summary>
        /// Null until AddQuest receives a scenario quest; ResetQuest on that quest sets it back to
        /// null.
        /// </summary>
        protected ScenarioQuest m_CurScenarioQuest = null;
		/// <summary>
		/// Every quest of every type, keyed by OID; the typed maps below are keyed by quest ID
		/// instead.
		/// </summary>
		Dictionary<ulong, Quest> m_QuestMap = new Dictionary<ulong, Quest>();
		/// <summary>
		/// Missions keyed by mission OID, filled through LinkMission or SetAchievementsDBLoaded;
		/// ResetQuest removes the missions of the quest it drops.
		/// </summary>
		Dictionary<ulong, Mission> m_MissionList = new Dictionary<ulong, Mission>();
        Dictionary<int, SubQuest> m_SubQuestMap = new Dictionary<int, SubQuest>();
        Dictionary<int, Achievements> m_AchievementsMap = new Dictionary<int, Achievements>();
        Dictionary<int, DayQuest> m_DayQusetMap  = new Dictionary<int, DayQuest>();
        Dictionary<int, WeekQuest> m_WeekQuestMap  = new Dictionary<int, WeekQuest>();

        /// <summary>
        /// In each bit array, bit i means quest ID i+1 is done. The sub quest array can stay null
        /// until InitDoneSubQuest runs or a sub quest reward creates it; the day and week arrays
        /// are read without a null check, so their InitDone call must come first.
        /// </summary>
        System.Collections.BitArray      m_DoneSubQuestBitArray = null;
        System.Collections.BitArray      m_DoneAchievementsBitArray = null;
        System.Collections.BitArray      m_DoneDayQuestBitArray = null;
        System.Collections.BitArray      m_DoneWeekBitArray = null;

        /// <summary>
        /// Returns null rather than an empty array when no sub quest is held; the OIDs come out in
        /// the map's key order. The day, week and achievement OID properties below follow the same
        /// pattern.
        /// </summary>
        public ulong[] SubQuestOIDs
        {
            get
            {
                if(m_SubQuestMap.Count == 0)
                {
                    return null;
                }
                int[] ids = new int[m_SubQuestMap.Count];
                ulong[] OIDs = new ulong[m_SubQuestMap.Count];
                m_SubQuestMap.Keys.CopyTo(ids, 0);
                for(int i=0; i<ids.Length; i++)
                {
                    OIDs[i] = m_SubQuestMap[ids[i]].OID;
                }
                return OIDs;
            }
        }
        
        // 가지고 있는 서브 퀘스트
        public List<SubQuest> SubQuests { get { return m_SubQuestMap.Values.ToList(); } }

        // 일일 / 주간 퀘스트 ID, 없으면 null (OID 목록과 같다)
        public int[] DayQuestIDs { get { return (m_DayQusetMap.Count == 0) ? null : m_DayQusetMap.Keys.ToArray(); } }
        public int[] WeekQuestIDs { get { return (m_WeekQuestMap.Count == 0) ? null : m_WeekQuestMap.Keys.ToArray(); } }

        public ulong[] DayQuestOIDs
        { 
            get 
            {  
                if(m_DayQusetMap.Count == 0)
                {
                    return null;
                }
                int[] Keys = new int[m_DayQusetMap.Count];
                ulong[] OIDs = new ulong[m_DayQusetMap.Count];
                m_DayQusetMap.Keys.CopyTo(Keys, 0);
                for(int i=0; i<Keys.Length; i++)
                {
                    OIDs[i] = m_DayQusetMap[Keys[i]].OID;
                }
                return OIDs;
            } 
        }
        
        public ulong[] WeekQuestOIDs
        { 
            get 
            {  
                if(m_WeekQuestMap.Count == 0)
                {
                    return null;
                }
                int[] Keys = new int[m_WeekQuestMap.Count];
                ulong[] OIDs = new ulong[m_WeekQuestMap.Count];
                m_WeekQuestMap.Keys.CopyTo(Keys, 0);
                for(int i=0; i<Keys.Length; i++)
                {
                    OIDs[i] = m_WeekQuestMap[Keys[i]].OID;
                }
                return OIDs;
            }
        }

        public ulong[] AchievementOIDs
        {
            get
            {
                if(m_AchievementsMap.Count == 0)
                {
                    return null;
                }
                int[] Keys = new int[m_AchievementsMap.Count];
                ulong[] OIDs = new ulong[m_AchievementsMap.Count];
                m_AchievementsMap.Keys.CopyTo(Keys, 0);
                for(int i=0; i<Keys.Length; i++)
                {
                    OIDs[i] = m_AchievementsMap[Keys[i]].OID;
                }
                return OIDs;
            }
        }

        public ScenarioQuest    CurScenarioQuest
        {
            get
            {
                return m_CurScenarioQuest;
            }
        }

        /// <summary>
        /// Returns 1 when no scenario quest is held, which matches IsEnableRecv allowing only quest
        /// 1 in that case.
        /// </summary>
        public int nextScenarioQuestID
        {
            get
            {
                return (m_CurScenarioQuest != null)?m_CurScenarioQuest.nextQuestID:1;
            }
        }

        /// <summary>
        /// Nothing happens when CreateQuest returns null, that is, when the ID is disabled in proto
        /// data or the type is not handled. The reward flag is applied before the quest is filed.
        /// An OID that is already present is not re-added to m_QuestMap, but the quest still goes
        /// to its typed map.
        /// </summary>
        public virtual void AddQuest(QuestInfo Info, bool DBLoaded)
        {
            Quest q = CreateQuest(Info.m_OID, Info.m_QuestID, (eQuestType)Info.m_QuestType, DBLoaded);
            if(q != null)
            {
                q.RecvReward(Info.m_bRecvReward);
                if(!m_QuestMap.ContainsKey(q.OID))
                {
					m_QuestMap.Add(q.OID, q);
				}
                // A scenario quest replaces the current one, and the earlier one stays in
                // m_QuestMap. Sub quests go in through a plain Add, so a second sub quest with the
                // same quest ID makes Dictionary.Add throw, while the other typed maps keep the
                // first entry.
                switch((eQuestType)Info.m_QuestType)
                {
                case eQuestType.Scenario:
                    ScenarioQuest sq = q as ScenarioQuest;
                    if(null != sq)
                    {
                        m_CurScenarioQuest = sq;
                    }                    
                    break;
                case eQuestType.SubQuest:
                    m_SubQuestMap.Add(Info.m_QuestID, q as SubQuest);
                    break;
                case eQuestType.Achievements:
                    if(!m_AchievementsMap.ContainsKey(Info.m_QuestID))
                    {
                        m_AchievementsMap.Add(Info.m_QuestID, q as Achievements);
                    }
                    break;
                case eQuestType.Day:
                    if(!m_DayQusetMap.ContainsKey(Info.m_QuestID))
                    {
                        m_DayQusetMap.Add(Info.m_QuestID, q as DayQuest);
                    }
                    break;
                case eQuestType.Week:
                    if(!m_WeekQuestMap.ContainsKey(Info.m_QuestID))
                    {
                        m_WeekQuestMap.Add(Info.m_QuestID, q as WeekQuest);
                    }
                       
                    break;
                }
            }
        }

        /// <summary>
        /// The Get methods for the typed maps return null for a quest ID that is not held.
        /// </summary>
        public SubQuest		GetSubQuest(int id)
        {
            if(m_SubQuestMap.ContainsKey(id))
            {
				return m_SubQuestMap[id];
			}
            return null;
        }
        
        public DayQuest GetDayQuest(int id)
        {
            if(m_DayQusetMap.ContainsKey(id))
            {
                return m_DayQusetMap[id];
            }
            return null;
        }
        
        public WeekQuest GetWeekQuest(int id)
        {
            if(m_WeekQuestMap.ContainsKey(id))
            {
                return m_WeekQuestMap[id];
            }
            return null;
        }
        
        public Achievements GetAchievement(int id)
        {
            if(m_AchievementsMap.ContainsKey(id))
            {
                return m_AchievementsMap[id];
            }
            return null;
        }

        public Mission GetMission(ulong OID)
        {
            Mission q = null;
            if(m_MissionList.TryGetValue(OID, out q))
            {
				return q;
			}
            return null;
        }

        /// <summary>
        /// The link is made only when the quest OID is known; otherwise the mission is dropped
        /// without error. A mission OID that is already registered makes the final Add throw.
        /// </summary>
        public void LinkMission(ulong QuestOID, Mission m)
        {
            Quest q = null;
            if (m_QuestMap.TryGetValue(QuestOID, out q))
            {
                q.LinkMission(m);
                m.LinkQuest(q);
                m_MissionList.Add(m.OID, m);
            }
        }

        /// <summary>
        /// Asks proto data for achievement IDs, given the held IDs and the done bits, and creates
        /// each one that is not yet held. One with a mom quest whose done bit is clear is created
        /// only if that mom quest is held and complete. For example, with mom quest 5 not done,
        /// held and incomplete, the child is skipped; once 5 completes or is marked done, it is
        /// created. The done array must be set, because it is read directly.
        /// </summary>
        public void RestoreAchievements()
        {
            List<int> list = ProtoData.AQListProto.GetAchivementsList(m_AchievementsMap.Keys.ToList(), m_DoneAchievementsBitArray);
            foreach(int it in list)
            {
                if (!m_AchievementsMap.ContainsKey(it))
                {
                    int momQuestId = ProtoData.AQListProto.GetMomQuestID(it);
                    if (momQuestId != 0 && !m_DoneAchievementsBitArray.Get(momQuestId - 1))
                    {
                        if (m_AchievementsMap.ContainsKey(momQuestId))
                        {
                            if (!m_AchievementsMap[momQuestId].isComplete)
                                continue;
                        }
                        else
                            continue;
                    }
                    
                    // The quest gets a local OID, no reward, and DBLoaded false, so
                    // SetAchievementsDBLoaded can later replace its OID and missions.
                    QuestInfo questInfo;
                    questInfo.m_OID = CreateOID();
                    questInfo.m_QuestID = it;
                    questInfo.m_bRecvReward = false;
                    questInfo.m_QuestType = (byte)eQuestType.Achievements;
                    AddQuest(questInfo, false);

                    ProtoData.AQListProtoInfo info =  ProtoData.AQListProto.GetInfo(it);
                    // Each proto mission starts with a done count of 0 and is linked through the
                    // quest's OID. Missions the factory does not create are skipped.
                    foreach(int missionId in info.m_MissionList)
                    {
                        MissionInfo m;
                        m.m_OID = CreateOID();
                        m.m_MissionID = missionId;
                        m.m_DoneCount = 0;
                        m.m_QuestOID = questInfo.m_OID;                                
                        Mission ans = MissionFactory.Create(m.m_OID, m.m_MissionID, m.m_DoneCount);
                        if (ans != null)
                        {
                            LinkMission(m.m_QuestOID, ans);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Creates every proto daily quest not already held. A quest whose done bit is set is
        /// created as rewarded, with all of its missions completed.
        /// </summary>
        public void ResotreDayQuest()
        {
            List<int> list = ProtoData.DQListProto.GetDayQuestList();
            foreach(int it in list)
            {
                if (!m_DayQusetMap.ContainsKey(it))
                {
                    bool isDoneQuest = false;
                    // Quest ID it maps to bit it-1, so InitDoneDayQuest must have run before this.
                    if(m_DoneDayQuestBitArray.Get(it - 1))
                    {
                        isDoneQuest = true;
                    }
                    QuestInfo questInfo;
                    questInfo.m_OID = CreateOID();
                    questInfo.m_QuestID = it;
                    questInfo.m_bRecvReward = isDoneQuest;
                    questInfo.m_QuestType = (byte)eQuestType.Day;
                    AddQuest(questInfo, false);
                    
                    ProtoData.DQListProtoInfo info =  ProtoData.DQListProto.GetInfo(it);
                    foreach(int missionId in info.m_MissionIDList)
                    {
                        MissionInfo m;
                        m.m_OID = CreateOID();
                        m.m_MissionID = missionId;
                        m.m_DoneCount = 0;
                        m.m_QuestOID = questInfo.m_OID;                                
                        Mission ans = MissionFactory.Create(m.m_OID, m.m_MissionID, m.m_DoneCount);
                        if (ans != null)
                        {
                            LinkMission(m.m_QuestOID, ans);
                            if(isDoneQuest)
                                ans.DoComplete();
                        }
                    }
                }
            }

            // The coroutine is stopped before it is started so that repeated calls, such as the
            // one from ResetDayQuest, leave a single check running. The string must match a
            // coroutine method on that component.
            ZenriMexMgrComponent.instance.StopCoroutine("DoCheckDailyQuestRest");
            ZenriMexMgrComponent.instance.StartCoroutine("DoCheckDailyQuestRest");
        }

        /// <summary>
        /// Works like ResotreDayQuest, but returns before touching the reset coroutine when proto
        /// data gives no list.
        /// </summary>
        public void RestoreWeekQuest()
        {
            List<int> list = ProtoData.WQListProto.GetQuestList();     
            if(null == list)
                return;
            foreach(int it in list)
            {
                if (!m_WeekQuestMap.ContainsKey(it))
                {
                    bool isDoneQuest = false;
                    if(m_DoneWeekBitArray.Get(it - 1))
                    {
                        isDoneQuest = true;
                    }
                    
                    QuestInfo questInfo;
                    questInfo.m_OID = CreateOID();
                    questInfo.m_QuestID = it;
                    questInfo.m_bRecvReward = isDoneQuest;
                    questInfo.m_QuestType = (byte)eQuestType.Week;
                    AddQuest(questInfo, false);
                    
                    ProtoData.WQListProtoInfo info =  ProtoData.WQListProto.GetInfo(it);
                    foreach(int missionId in info.m_MissionIDList)
                    {
                        MissionInfo m;
                        m.m_OID = CreateOID();
                        m.m_MissionID = missionId;
                        m.m_DoneCount = 0;
                        m.m_QuestOID = questInfo.m_OID;                                
                        Mission ans = MissionFactory.Create(m.m_OID, m.m_MissionID, m.m_DoneCount);
                        if (ans != null)
                        {
                            LinkMission(m.m_QuestOID, ans);
                            if(isDoneQuest)
                                ans.DoComplete();
                        }
                    }
                }
            }
            
            ZenriMexMgrComponent.instance.StopCoroutine("DoCheckWeekQuestReset");
            ZenriMexMgrComponent.instance.StartCoroutine("DoCheckWeekQuestReset");
        }

        /// <summary>
        /// Plain flags that this class never reads or writes itself.
        /// </summary>
        public bool isRecvedDayQuestReward
        { get; set; }

        public bool isRecvedWeekQuestReward
        { get; set; }

        /// <summary>
        /// True when every held daily quest is rewarded, and also true when none are held.
        /// </summary>
        public bool isAllClearDayQuest    
        {
            get
            {
                bool ans = true;
                foreach(DayQuest questInfo in m_DayQusetMap.Values)
                {
                    if(false == questInfo.isRewarded)
                    {
                        ans = false;
                        break;
                    }
                }
                return ans;
            }
        }
        
        public bool isAllClearWeekQuest
        {
            get
            {
                bool ans = true;
                foreach(WeekQuest questInfo in m_WeekQuestMap.Values)
                {
                    if(false == questInfo.isRewarded)
                    {
                        ans = false;
                        break;
                    }
                }
                return ans;
            }
        }
        
        /// <summary>
        /// Time left until the next midnight by server time. For example, at 22:30 the target is
        /// 00:00 the next day, so 1 hour 30 minutes remain.
        /// </summary>
        public System.TimeSpan dayQuestRemainTime
        {
            get
            {
                System.DateTime t = ServerTime.Now;
                System.DateTime tm = t.AddDays(1);
                System.DateTime tt = new System.DateTime(tm.Year, tm.Month, tm.Day, 0, 0, 0);
                return tt - t;
            }
        }
        
        /// <summary>
        /// DayOfWeek counts Sunday as 0, so the code adds 7 minus the weekday and aims at the next
        /// Sunday midnight. On a Wednesday at 10:00 it adds 4 days, leaving 3 days 14 hours; on a
        /// Sunday at 10:00 it adds 7 days, leaving 6 days 14 hours.
        /// </summary>
        public System.TimeSpan weekQuestRemainTime
        {
            get
            {
                System.DateTime t = ServerTime.Now;
                System.DateTime tm = t.AddDays(-1 * (int)t.DayOfWeek + 7);
                System.DateTime tt = new System.DateTime(tm.Year, tm.Month, tm.Day, 0, 0, 0);
                return tt - t;
            }
        }
        
        /// <summary>
        /// The OIDs are copied first because ResetQuest removes entries from m_DayQusetMap, and
        /// changing the map during enumeration would break the loop. ResetQuest also clears the
        /// done bits, so the restore that follows rebuilds every daily quest as not done. Town UI
        /// is flagged to refresh only while the daily screen is shown.
        /// </summary>
        public void ResetDayQuest()
        {
            List<ulong> tempOIDList = new List<ulong>();
            foreach(DayQuest questInfo in m_DayQusetMap.Values)
            {
                tempOIDList.Add(questInfo.OID);
            }
            
            foreach(ulong oid in tempOIDList)
            {
                ResetQuest(oid);
            }
            
            ResotreDayQuest();


            if (null != UIStateMachine.StaticUIMachine)
            {
                if (UIStateMachine.StaticUIMachine.NowUIStateKey == eUIState.TW_Daily)
                {
                    GlobalData.Instance.bTownUIUpdate = true;
                }
            }
        }
        
        /// <summary>
        /// Follows the same order as ResetDayQuest: copy the OIDs, reset each quest, rebuild, then
        /// flag the daily screen.
        /// </summary>
        public void ResetWeekQuest()
        {
            List<ulong> tempOIDList = new List<ulong>();
            foreach(WeekQuest questInfo in m_WeekQuestMap.Values)
            {
                tempOIDList.Add(questInfo.OID);
            }
            
            foreach(ulong oid in tempOIDList)
            {
                ResetQuest(oid);
            }
            
            RestoreWeekQuest();

            if (null != UIStateMachine.StaticUIMachine)
            {
                if (UIStateMachine.StaticUIMachine.NowUIStateKey == eUIState.TW_Daily)
                {
                    GlobalData.Instance.bTownUIUpdate = true;
                }
            }
        }
        
        #region System.IDisposable Members
        /// <summary>
        /// Clears the quest, sub quest, achievement and mission maps; the day and week maps, the
        /// bit arrays and the current scenario quest keep their contents.
        /// </summary>
        public void Dispose()
        {
            m_QuestMap.Clear();
            m_SubQuestMap.Clear();
            m_AchievementsMap.Clear();
            m_MissionList.Clear();
        }
        #endregion

        /// <summary>
        /// Returns null when proto data disables the ID or the type has no case. Only achievement,
        /// daily and weekly quests receive the DBLoaded flag.
        /// </summary>
        private Quest CreateQuest(ulong OID, int QuestID, eQuestType QType, bool DBLoaded)
        {
            Quest q = null;
            switch(QType)
            {
            case eQuestType.Scenario:
                if(ProtoData.QuestProto.IsEnableID(QuestID))
                {
                    q = new ScenarioQuest(OID, QuestID);
                }
                break;
            case eQuestType.SubQuest:
                if(ProtoData.SubQuestProto.IsEnableID(QuestID))
                {
                    q = new SubQuest(OID, QuestID);
                }
                break;
            case eQuestType.Achievements:
                if(ProtoData.AQListProto.IsEnableID(QuestID))
                {
                    q = new Achievements(OID, QuestID, DBLoaded);
                }
                break;
            case eQuestType.Day:
                if(ProtoData.DQListProto.IsEnableID(QuestID))
                {
                    q = new DayQuest(OID, QuestID, DBLoaded);
                }
                break;
            case eQuestType.Week:
                if(ProtoData.WQListProto.IsEnableID(QuestID))
                {
                    q = new WeekQuest(OID, QuestID, DBLoaded);
                }
                break;
            }
            return q;
        }

        ///////////////////////////////////////
        // Quest.
        // 미션 그룹.
        ///////////////////////////////////////
        // 미션 진행도 변경.
        public void SetMissionDoneCount(ulong MissionOID, int DoneCount)
        {
            // An unknown mission OID is ignored. When the update completes an achievement,
            // achievements are restored so that children waiting on it as their mom quest can
            // appear.
            Mission m = null;
            if (m_MissionList.TryGetValue(MissionOID, out m))
            {
                m.SetDoneCount(DoneCount);
                if (m.momQuest.isComplete && m.momQuest is Achievements)
                {
                    RestoreAchievements();   
                }
            }
        }
        ///////////////////////////////////////
        // 일반 퀘스트.
        // 미션 그룹이랑은 상관 없음.
        ///////////////////////////////////////
        
        // 사용할 수 있는지 확인.
        public bool IsEnableRecv(int QuestID, eQuestType QType, eGameDifficultyType diffType, short ActNo)
        {
            // A scenario quest can be taken only as the next ID after the current one is rewarded,
            // or as ID 1 when none is held. A sub quest needs a higher difficulty than its opening
            // one, or the same difficulty and at least its opening act; with open act 3, act 2
            // fails and act 3 passes. With no done array, passing that gate is enough. Otherwise
            // it must be neither done nor held, and its forward quest must be 0 or done. Other
            // types return false.
            switch(QType)
            {
            case eQuestType.Scenario:
                if(null != m_CurScenarioQuest)
                {
                    if(m_CurScenarioQuest.isRewarded && m_CurScenarioQuest.nextQuestID == QuestID)
                    {
                        return true;
                    }
                }
                else
                {
                    if(QuestID == 1)
                    {
                        return true;
                    }
                }
                break;
            case eQuestType.SubQuest:
                ProtoData.SubQuestProtoInfo info = ProtoData.SubQuestProto.GetInfo(QuestID);
                if(null != info)
                {
                    if(diffType > info.m_OpenDiffType ||
                       (diffType == info.m_OpenDiffType && ActNo >= info.m_OpenActNo))
                    {
                        if(null == m_DoneSubQuestBitArray)
                        {
							return true;
						}
                        if(!m_DoneSubQuestBitArray.Get(QuestID-1) &&                          
                           !m_SubQuestMap.ContainsKey(QuestID))
                        {
                            if(info.m_FowardQuestID == 0 || m_DoneSubQuestBitArray.Get(info.m_FowardQuestID - 1))
                            {
								return true;
							}
                        }
                    }
                }
                break;
            }

            return false;
        }

        /// <summary>
        /// Returns false before any done data exists, because the array is still null.
        /// </summary>
        public bool IsCompleteSubQuest(int QuestID)
        {
            if(null == m_DoneSubQuestBitArray)
            {
				return false;
			}
            return m_DoneSubQuestBitArray.Get(QuestID-1);
        }

        public bool isCompleteAchivement(int QuestID)
        {
            if(null == m_DoneAchievementsBitArray)
            {
                return false;
            }
            return m_DoneAchievementsBitArray.Get(QuestID-1);
        }
        
        /// <summary>
        /// Looks only at completion, not at the reward, because RecvReward removes rewarded sub
        /// quests from this map.
        /// </summary>
        public bool IsEnableRewardSubQuest()
        {
            foreach(SubQuest questInfo in m_SubQuestMap.Values)
            {
                if(questInfo.isComplete)
                {
                    return true;
                }
            }
            return false;
        }
        
        public Quest GetQuest(ulong QuestOID)
        {
            Quest q = null;
            if (m_QuestMap.TryGetValue(QuestOID, out q))
            {
				return q;
			}
            return null;
        }
        
        /// <summary>
        /// An unknown OID is ignored. A rewarded sub quest leaves the sub quest map but stays in
        /// m_QuestMap, and its done bit is set, with the array created at maxSubQuestID bits if it
        /// is missing. An achievement sets its bit and then restores achievements to open its
        /// children. Daily and weekly quests need their arrays already set.
        /// </summary>
        public void RecvReward(ulong QuestOID)
        {
            Quest q = null;
            if (m_QuestMap.TryGetValue(QuestOID, out q))
            {
                q.RecvReward(true);

                if(q is SubQuest)
                {
                    m_SubQuestMap.Remove(q.questID);
                    if(null == m_DoneSubQuestBitArray)
                    {
                        m_DoneSubQuestBitArray = new System.Collections.BitArray(ProtoData.SubQuestProto.maxSubQuestID);
                    }
                    m_DoneSubQuestBitArray.Set(q.questID-1, true);
                }
                if(q is Achievements)
                {
                    if(null == m_DoneAchievementsBitArray)
                    {
                        m_DoneAchievementsBitArray = new System.Collections.BitArray(ProtoData.AQListProto.maxQAID);
                    }
                    m_DoneAchievementsBitArray.Set(q.questID-1, true);

                    Debug.Log("Achievements Set Achievements SetAchievements Set Achievements Set");                    
                    RestoreAchievements();
                }
                if(q is DayQuest)
                {
                    m_DoneDayQuestBitArray.Set(q.questID-1, true);
                }
                if(q is WeekQuest)
                {
                    m_DoneWeekBitArray.Set(q.questID-1, true);
                }
            }
        }

        /// <summary>
        /// BitArray takes each byte's bits lowest first, so bit 0 of byte 0 is quest 1. For
        /// example, a first byte of 0x05 marks quests 1 and 3 as done.
        /// </summary>
        public void InitDoneSubQuest(byte[] bytearray)
        {
            m_DoneSubQuestBitArray = new System.Collections.BitArray(bytearray);
        }

        public void InitDoneAchievements(byte[] bytearray)
        {
            m_DoneAchievementsBitArray = new System.Collections.BitArray(bytearray);
        }
        
        public void InitDoneDayQuest(byte[] bytearray)
        {
            m_DoneDayQuestBitArray = new System.Collections.BitArray(bytearray);
        }
        
        public void InitDoneWeekQuest(byte[] bytearray)
        {
            m_DoneWeekBitArray = new System.Collections.BitArray(bytearray);
        }

        /// <summary>
        /// Drops the quest's missions, the quest itself, its typed map entry and its done bit, and
        /// clears the current scenario quest if it was that one. For an unknown OID, findQuest
        /// stays null, every type test is false, and only the map removal is attempted.
        /// </summary>
        public void ResetQuest(ulong QuestOID)
        {
            Quest findQuest = null;
            if (m_QuestMap.TryGetValue(QuestOID, out findQuest))
            {
                foreach(ulong ownMissionOID in findQuest.MissionOIDs)
                {
                    m_MissionList.Remove(ownMissionOID);
                }
            }
            
            // 퀘스트.
            m_QuestMap.Remove(QuestOID);
            if(findQuest is SubQuest)
            {
                m_SubQuestMap.Remove(findQuest.questID);
                m_DoneSubQuestBitArray.Set(findQuest.questID-1, false);
            }
            if(findQuest is Achievements)
            {
                m_AchievementsMap.Remove(findQuest.questID);
                m_DoneAchievementsBitArray.Set(findQuest.questID-1, false);
            }
            if(findQuest is DayQuest)
            {
                m_DayQusetMap.Remove(findQuest.questID);
                m_DoneDayQuestBitArray.Set(findQuest.questID-1, false);
            }
            if(findQuest is WeekQuest)
            {
                m_WeekQuestMap.Remove(findQuest.questID);
                m_DoneWeekBitArray.Set(findQuest.questID-1, false);
            }
            if(findQuest is ScenarioQuest)
            {
                m_CurScenarioQuest = null;
            }
        }

        /// <summary>
        /// Matched by quest ID and applied once per quest, guarded by isDBLoaded. The quest is
        /// re-keyed in m_QuestMap from its local OID to the stored one, and its missions are
        /// replaced by the stored missions, linked in both directions here.
        /// </summary>
        public void SetAchievementsDBLoaded(QuestInfo Info, MissionInfo[] MissionInfos)
        {
            Achievements a = null;
            if(m_AchievementsMap.TryGetValue(Info.m_QuestID, out a))
            {
                if(!a.isDBLoaded)
                {
                    m_QuestMap.Remove(a.OID);
                    m_QuestMap.Add(Info.m_OID, a);
                    a.OID = Info.m_OID;
                    a.isDBLoaded = true;
                    a.ClearMission();
                    for(int i=0; i<MissionInfos.Length; i++)
                    {
                        Mission m = MissionFactory.Create(MissionInfos[i].m_OID, MissionInfos[i].m_MissionID, MissionInfos[i].m_DoneCount);
                        if(null != m)
                        {
                            a.LinkMission(m);
                            m.LinkQuest(a);
                            m_MissionList.Add(m.OID, m);
                        }
                    }
                }
            }
        }
                
        /// <summary>
        /// The quest is re-keyed and its OID set before the loop because LinkMission looks the
        /// quest up by the new OID; in the other order every mission would be dropped.
        /// </summary>
        public void SetDayQuestDBLoaded(QuestInfo Info, MissionInfo[] MissionInfos)
        {
            DayQuest q = null;
            if(m_DayQusetMap.TryGetValue(Info.m_QuestID, out q))
            {
                if(!q.isDBLoaded)
                {
                    m_QuestMap.Remove(q.OID);
                    m_QuestMap.Add(Info.m_OID, q);
                    q.OID = Info.m_OID;
                    q.isDBLoaded = true;
                    q.ClearMission();
                    for(int i=0; i<MissionInfos.Length; i++)
                    {
                        Mission m = MissionFactory.Create(MissionInfos[i].m_OID, MissionInfos[i].m_MissionID, MissionInfos[i].m_DoneCount);
                        if(null != m)
                        {
                            LinkMission(q.OID, m);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Follows the same order as SetDayQuestDBLoaded for weekly quests.
        /// </summary>
        public void SetWeekQuestDBLoaded(QuestInfo Info, MissionInfo[] MissionInfos)
        {
            WeekQuest q = null;
            if(m_WeekQuestMap.TryGetValue(Info.m_QuestID, out q))
            {
                if(!q.isDBLoaded)
                {
                    m_QuestMap.Remove(q.OID);
                    m_QuestMap.Add(Info.m_OID, q);
                    q.OID = Info.m_OID;
                    q.isDBLoaded = true;
                    q.ClearMission();
                    for(int i=0; i<MissionInfos.Length; i++)
                    {
                        Mission m = MissionFactory.Create(MissionInfos[i].m_OID, MissionInfos[i].m_MissionID, MissionInfos[i].m_DoneCount);
                        if(null != m)
                        {
                            LinkMission(q.OID, m);
                        }
                    }
                }
            }
        }

        #region INTERNAL

        /// <summary>
        /// A static counter shared by every instance, so local OIDs count up from 1 for the life of
        /// the process.
        /// </summary>
        static ulong    m_OIDSeed = 0;
        static ulong CreateOID()
        {
            m_OIDSeed++;
            return m_OIDSeed;
        }

        /// <summary>
        /// Returns null when the mission OID is not linked.
        /// </summary>
        public Quest GetQuestByMissionOID(ulong MissionOID)
        {
            Mission q = null;
            if (m_MissionList.TryGetValue(MissionOID, out q))
            {
                return q.momQuest;
            }
            return null;
        }

        /// <summary>
        /// Returns false at once when no scenario quest is held, even if sub quests are pending.
        /// After that it is true for a complete or rewarded scenario quest whose openActNo is not
        /// 160, for a complete but unrewarded sub quest, or for any sub quest that IsEnableRecv
        /// would allow.
        /// </summary>
        public bool isActiveQuest(eGameDifficultyType diffType, short ActNo)
        {
            if(null == m_CurScenarioQuest)
            {
                return false;
            }
            if(m_CurScenarioQuest.isComplete || m_CurScenarioQuest.isRewarded)
            {
                if(m_CurScenarioQuest.openActNo != 160)
                    return true;
            }

            foreach(SubQuest sit in m_SubQuestMap.Values)
            {
                if(true == sit.isComplete && false == sit.isRewarded)
                {
                    return true;
                }
            }

            foreach(int it in ProtoData.SubQuestProto.subQuestIDs)
            {
                if(true == IsEnableRecv(it, eQuestType.SubQuest, diffType, ActNo))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The Achievements mark type matches every achievement; any other type matches only where
        /// isEqualType agrees. The result is true if a matching achievement is complete but not yet
        /// rewarded.
        /// </summary>
        public bool isActiveAQType(eNewmarkType newMarkType)
        {
            foreach(Achievements sit in m_AchievementsMap.Values)
            {
                if(newMarkType == eNewmarkType.Achievements ||
                   true == sit.isEqualType(newMarkType))
                {
                    if(true == sit.isComplete && false == sit.isRewarded)
                    {
                        return true;
                    }
                }
            }
            
            return false;
        }

        /// <summary>
        /// True if any held daily quest is complete and not rewarded; isActiveWeekQuest does the
        /// same for weekly quests.
        /// </summary>
        public bool isActiveDayQuest()
        {
            foreach(DayQuest sit in m_DayQusetMap.Values)
            {
                if(true == sit.isComplete && false == sit.isRewarded)
                {
                    return true;
                }
            }
            
            return false;
        }
                
        public bool isActiveWeekQuest()
        {
            foreach(WeekQuest sit in m_WeekQuestMap.Values)
            {
                if(true == sit.isComplete && false == sit.isRewarded)
                {
                    return true;
                }
            }
            
            return false;
        }

        #endregion INTERNAL
    }

    /// <summary>
    /// Server clock derived from a server tick and the local time elapsed since Init. For example,
    /// Init with server time 12:00 at local 09:00 gives 12:30 at local 09:30. Before Init both
    /// fields are DateTime.MinValue, so Now returns the local time.
    /// </summary>
    public static class ServerTime
    {
        static System.DateTime m_ServerTime;
        static System.DateTime m_InitTime;

        public static System.DateTime Now
        {
            get
            {
                return m_ServerTime + (System.DateTime.Now - m_InitTime);
            }
        }

        /// <summary>
        /// Midnight at the start of the current server-time day.
        /// </summary>
        public static System.DateTime Today
        {
            get
            {
                System.DateTime now = Now;
                System.DateTime ans = new System.DateTime(now.Year, now.Month, now.Day);
                return ans;
            }
        }

        /// <summary>
        /// The tick is in 100-nanosecond units since 0001-01-01. Changing the local clock after
        /// Init shifts Now by the same amount.
        /// </summary>
        public static void Init(long ServerTimeTick)
        {
            m_ServerTime = new System.DateTime(ServerTimeTick);
            m_InitTime = System.DateTime.Now;
        }


    }
}
