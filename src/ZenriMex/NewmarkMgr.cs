/*
 * Decides whether each kind of "new" badge should show by reading one static User and a few static
 * flags. SetMomUser must run first, because nearly every path dereferences m_MomUser. Inventory,
 * quest and mail badges are read from that user's managers, and the Opened* and isNew* helpers
 * forward to them. Boss, multi-boss and PVE badges are flags held here: ClearedAct raises them and
 * OpenedBoss, OpendBossMulti and OpenedPVE lower them. OpenedScenarioMap records the cleared act
 * so the Battle badge can tell when it changes.
 */
using UnityEngine;



namespace ZenriMex {
    public static class NewmarkMgr  {

        /// <summary>
        /// Stays null until SetMomUser is called, so any query that reads the user before then
        /// throws a NullReferenceException.
        /// </summary>
        static User m_MomUser;

        /// <summary>
        /// Cleared act and difficulty captured by OpenedScenarioMap. Both start at their zero
        /// defaults, so until that call the Battle check compares against act 0.
        /// </summary>
        static short m_OpenedUIActNo;
        static eGameDifficultyType m_OpenedUIDiff;
        /// <summary>
        /// These start false and change only in ClearedAct and the three matching Opened methods.
        /// They live in memory only.
        /// </summary>
        static bool m_isBossNew;
        static bool m_isBossMultiNew;
        static bool m_isPVENew;



        /// <summary>
        /// Replaces the user that every later query reads. No flag or recorded act is reset, so
        /// those values carry over from the previous user.
        /// </summary>
        static public void SetMomUser( User MomUser)
        {
            m_MomUser = MomUser;
        }

        /// <summary>
        /// Types not listed here, and aggregate cases where no condition holds, fall through to
        /// false.
        /// </summary>
        static public bool IsOnNewMark( eNewmarkType makrType)
        {            
            switch (makrType)
            {
                case eNewmarkType.EquipMenu:
                    if(m_MomUser.isAddedItem || m_MomUser.isAddedSummons || m_MomUser.isAddedCostume || m_MomUser.isAddedGemstone)
                        return true;
                    break;
                case eNewmarkType.AddedItem:
                    return m_MomUser.isAddedItem;
                case eNewmarkType.AddedSummons:
                    return m_MomUser.isAddedSummons;
                case eNewmarkType.AddedCostume:
                    return m_MomUser.isAddedCostume;
                case eNewmarkType.AddedGemstoen:
                    return m_MomUser.isAddedGemstone;


                // Aggregate of the Quest, Achievements, AQ_* and Mail* cases below. It returns at
                // the first condition that holds, so the remaining manager calls are skipped.
                case eNewmarkType.LeftSideUI:
                    if(m_MomUser.questMgr.isActiveQuest(m_MomUser.clearedAct.ClearAcDiff, m_MomUser.clearedAct.ClearActNo))
                        return true;
                    if(m_MomUser.questMgr.isActiveAQType(eNewmarkType.Achievements))
                        return true;
                
                    if( m_MomUser.questMgr.isActiveAQType(eNewmarkType.AQ_Costume) || 
                        m_MomUser.questMgr.isActiveAQType(eNewmarkType.AQ_SummonItem) || 
                        m_MomUser.questMgr.isActiveAQType(eNewmarkType.AQ_Gold) || 
                        m_MomUser.questMgr.isActiveAQType(eNewmarkType.AQ_Cash) )
                        return true;

                    if(m_MomUser.PostMgr.isRecvedMail())
                        return true;

                    if(m_MomUser.PostMgr.isRecvedMailCategory(eCategory.Mana) || 
                        m_MomUser.PostMgr.isRecvedMailCategory(eCategory.FPoint) || 
                        m_MomUser.PostMgr.isRecvedMailCategory(eCategory.Gold) || 
                        m_MomUser.PostMgr.isRecvedMailCategory(eCategory.Cash) || 
                        m_MomUser.PostMgr.isRecvedMailCategory(eCategory.etc) )
                        return true;

                    break;
                case eNewmarkType.Quest:
                    return m_MomUser.questMgr.isActiveQuest(m_MomUser.clearedAct.ClearAcDiff, m_MomUser.clearedAct.ClearActNo);
                case eNewmarkType.Achievements:
                    return m_MomUser.questMgr.isActiveAQType(eNewmarkType.Achievements);
                case eNewmarkType.AQ_Costume:
                    return m_MomUser.questMgr.isActiveAQType(eNewmarkType.AQ_Costume);
                case eNewmarkType.AQ_SummonItem:
                    return m_MomUser.questMgr.isActiveAQType(eNewmarkType.AQ_SummonItem);
                case eNewmarkType.AQ_Gold:
                    return m_MomUser.questMgr.isActiveAQType(eNewmarkType.AQ_Gold);
                case eNewmarkType.AQ_Cash:
                    return m_MomUser.questMgr.isActiveAQType(eNewmarkType.AQ_Cash);

                case eNewmarkType.Mail:
                    return m_MomUser.PostMgr.isRecvedMail();

                case eNewmarkType.Mail_Mana:
                    return m_MomUser.PostMgr.isRecvedMailCategory(eCategory.Mana);
                case eNewmarkType.Mail_FPoint:
                    return m_MomUser.PostMgr.isRecvedMailCategory(eCategory.FPoint);
                case eNewmarkType.Mail_Gold:
                    return m_MomUser.PostMgr.isRecvedMailCategory(eCategory.Gold);
                case eNewmarkType.Mail_Cash:
                    return m_MomUser.PostMgr.isRecvedMailCategory(eCategory.Cash);
                case eNewmarkType.Mail_etc:
                    return m_MomUser.PostMgr.isRecvedMailCategory(eCategory.etc);
                // Read from the store manager singleton rather than from the user.
                case eNewmarkType.LStore:
                    return cStoreManager.Instance.OpenLimitStore;
                // Checks the weekly set only when the daily set is not active.
                case eNewmarkType.Mission:
                    return m_MomUser.questMgr.isActiveDayQuest() || m_MomUser.questMgr.isActiveWeekQuest();
                case eNewmarkType.DayQuest:
                    return m_MomUser.questMgr.isActiveDayQuest();
                case eNewmarkType.WeekQuest:
                    return m_MomUser.questMgr.isActiveWeekQuest();

                // A pending boss, multi-boss or PVE flag wins first. Otherwise the badge stays
                // hidden while the cleared act and difficulty match the pair recorded by
                // OpenedScenarioMap. Once they differ, it shows unless IsOpenSceanarioAct reports
                // LOCK. Example: the map is opened at act 4 Easy, so while still at act 4 Easy
                // this gives false; after act 5 is cleared, act 5's status decides.
                case eNewmarkType.Battle:
                    if(m_isBossMultiNew || m_isBossNew || m_isPVENew )
                        return true;
                    if( m_MomUser.clearedAct.ClearActNo == m_OpenedUIActNo && 
                        m_MomUser.clearedAct.ClearAcDiff == m_OpenedUIDiff)
                        return false;
                    if( m_MomUser.clearedAct.IsOpenSceanarioAct(
                        m_MomUser.clearedAct.ClearActNo, 
                        m_MomUser.clearedAct.ClearAcDiff, 
                        m_MomUser.questMgr.CurScenarioQuest)  != (byte)CLEAR_STATUS.LOCK ) 
                        return true;
                    
                    break;

                // Reacts only to the three flags; scenario progress does not affect it.
                case eNewmarkType.AdventureGuild:
                    if(m_isBossMultiNew || m_isBossNew || m_isPVENew )
                        return true;
                    break;

                case eNewmarkType.Boss:
                    return m_isBossNew;

                case eNewmarkType.BossMulti:
                    return m_isBossMultiNew;
                case eNewmarkType.PVE:
                        return m_isPVENew;
            }
            return false;
        }


        static public void OpenedSummonsUI()
        {
            m_MomUser.SummonInven.OpenedUI();
        }
        static public void OpenedItemUI()
        {
            m_MomUser.ItemInven.OpendItemUI();
        }
        static public void OpenedCostumeUI()
        {
            m_MomUser.ItemInven.OpendCostumeUI();
        }

        static public void OpenedGemstoneUI()
        {
            m_MomUser.gemstoneInven.OpendGemstoneUI();
        }

        static public bool isNewItem(ulong itemOID)
        {
            return m_MomUser.ItemInven.isNewItem(itemOID);
        }

        static public bool isNewCotume(ulong CostumeOID)
        {
            return m_MomUser.ItemInven.isNewCostume(CostumeOID);
        }

        static public bool isNewSummonsOID(ulong SummonsOID)
        {            
            return m_MomUser.SummonInven.isNewSummons(SummonsOID);
        }


        static public void OpenedMail(eCategory category)
        {
            m_MomUser.PostMgr.OpenedMail(category);
        }



        /// <summary>
        /// Records the current cleared act and difficulty. This hides the scenario part of the
        /// Battle badge until a different act or difficulty is cleared.
        /// </summary>
        static public void OpenedScenarioMap()
        {
            m_OpenedUIActNo = m_MomUser.clearedAct.ClearActNo;
            m_OpenedUIDiff = m_MomUser.clearedAct.ClearAcDiff;
        }

        /// <summary>
        /// Only raises flags and never lowers them, so each flag stays true until its Opened method
        /// runs.
        /// </summary>
        static public void ClearedAct(eGameDifficultyType diff, short ActNo)
        {
            // One match raises both the single and the multi boss flags, which are then cleared
            // separately.
            if (ProtoData.BossBTLProto.isMatchLvBoss(diff, ActNo))
            {
                m_isBossNew = true;
                m_isBossMultiNew = true;
            }

            // Requires Easy difficulty and exactly the act number from the balance data, so
            // clearing that act on another difficulty does nothing.
            if (diff == eGameDifficultyType.Easy && ActNo == ProtoData.BalanceProto.PvEOpenCondition)
                m_isPVENew = true;
        }


        /// <summary>
        /// Each lowers one flag only. AdventureGuild and the flag part of Battle stay on while
        /// either of the other two flags is still true.
        /// </summary>
        static public void OpenedBoss()
        {
            m_isBossNew = false;
        }
        static public void OpendBossMulti()
        {
            m_isBossMultiNew = false;
        }
        static public void OpenedPVE()
        {
            m_isPVENew = false;
        }

    }


}
