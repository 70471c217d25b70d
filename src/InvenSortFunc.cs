/*
 * Chooses and applies the inventory list order for summons, items, costumes and gems. Each order
 * is an enum value. The summon, item and costume keys are saved in PlayerPrefs through static
 * properties, which report PICKUP during tutorial step 3, or step 5 while it is playing. The gem
 * order lives in cJewelManager.Instance.JewelChoicedSort. The sort methods read the current key
 * and sort the caller's list in place, using one comparison delegate per key; each delegate orders
 * by several criteria from most to least important and ends with a KindID, OID or Grade tie-break.
 * The swap and quick methods only move the current key to its partner or to the next member of a
 * cycle, then invoke an optional callback, so the list shows the new key only after the matching
 * sort method runs again.
 */
using System.Collections.Generic;
using System;
using ZenriMex;
using ProtoData;
using UnityEngine;

/// <summary>
/// Has no fields of its own: every method reads the current key at call time, so a key changed
/// between two sort calls takes effect on the next sort.
/// </summary>
public static class InvenSortFunc
{
    /// <summary>
    /// 구슬 정랼 버튼 눌리는 종류 및 순서
    /// </summary>
    public enum eSortJewel
    {
        /// <summary>
        /// Each member is the previous one plus one, so PICKUP is 1 and REINFORCE_DOWN is 11.
        /// JewelSortKey stores these integers in PlayerPrefs, so inserting or reordering members
        /// changes what an already saved value decodes to.
        /// </summary>
        INVALID         = 0,
        PICKUP          = eSortJewel.INVALID + 1,
        GRADE_UP        = eSortJewel.PICKUP + 1,
        GRADE_DOWN      = eSortJewel.GRADE_UP + 1,
        ATTACK          = eSortJewel.GRADE_DOWN + 1,
        DEFENCE         = eSortJewel.ATTACK + 1,
        DOT_AGAINST     = eSortJewel.DEFENCE + 1,
        DOT_TIME        = eSortJewel.DOT_AGAINST + 1,
        STATUS          = eSortJewel.DOT_TIME + 1,
        STATUS_TIME     = eSortJewel.STATUS + 1,
        REINFORCE_UP    = eSortJewel.STATUS_TIME + 1,
        REINFORCE_DOWN  = eSortJewel.REINFORCE_UP + 1,
        /// <summary>
        /// TYPE_END (12) and INVALID have no case in JewelSortFunc or JewelQuickFunc, so either key
        /// leaves the gem list in its incoming order and the key itself unchanged.
        /// </summary>
        TYPE_END
    }
    /// <summary>
    /// 구슬 리스트 정렬(UI타이틀용)
    /// </summary>
    public enum eSortJewelList
    {
        /// <summary>
        /// JewelQuickFunc passes one of these to its callback to name the group of the key it is
        /// leaving: PICKUP, GRADE, ATTRIBUTE or REINFORCE, or INVALID for ATTACK and STATUS_TIME.
        /// </summary>
        INVALID    = 0,
        PICKUP     = eSortJewelList.INVALID + 1,
        GRADE      = eSortJewelList.PICKUP + 1,
        ATTRIBUTE  = eSortJewelList.GRADE + 1,
        REINFORCE  = eSortJewelList.ATTRIBUTE + 1,
        TYPE_END
    }
    /// <summary>
    /// 정령 정렬 버튼 눌리는 종류 및 순서
    /// </summary>
    public enum eSortSummon
    {
        /// <summary>
        /// HP is 0 and each later member adds one, ending with PICKUP at 19. SummonSortKey saves
        /// these integers, so the member order is part of the persisted data.
        /// </summary>
        HP              = 0,
        ATK             = eSortSummon.HP + 1,
        DEF             = eSortSummon.ATK + 1,
        LUC             = eSortSummon.DEF + 1,
        // 직업
        FIGHTER         = eSortSummon.LUC + 1,      
        WIZARD          = eSortSummon.FIGHTER + 1,    
        ARCHER          = eSortSummon.WIZARD + 1,    
        // 속성
        FIRE            = eSortSummon.ARCHER + 1,   
        WATER           = eSortSummon.FIRE + 1,   
        GROUND          = eSortSummon.WATER + 1,    
        WIND            = eSortSummon.GROUND + 1,   
        LIGHT           = eSortSummon.WIND + 1,     
        DARK            = eSortSummon.LIGHT + 1,    
        /// <summary>
        /// Each *_UP member is paired with the *_DOWN member after it, and SummonSwapFunc swaps
        /// between the two.
        /// </summary>
        LEVEL_UP        = eSortSummon.DARK + 1,     
        LEVEL_DOWN      = eSortSummon.LEVEL_UP + 1,    
        RANK_UP         = eSortSummon.LEVEL_DOWN + 1, 
        RANK_DOWN       = eSortSummon.RANK_UP + 1,   
        REINFORCE_UP    = eSortSummon.RANK_DOWN + 1,   
        REINFORCE_DOWN  = eSortSummon.REINFORCE_UP + 1, 
        /// <summary>
        /// PICKUP is declared last (19), yet it is the value SummonSortKey returns when nothing is
        /// saved or a tutorial step forces it.
        /// </summary>
        PICKUP          = eSortSummon.REINFORCE_DOWN + 1,
    }
    /// <summary>
    /// 정령 정렬 버튼 묶음 종류
    /// </summary>
    public enum eGroupSummon
    {
        PICKUP      = 0,
        RANK        = eGroupSummon.PICKUP + 1,
        LEVEL       = eGroupSummon.RANK + 1,    
        ELEMENT     = eGroupSummon.LEVEL + 1,   
        JOB         = eGroupSummon.ELEMENT + 1, 
        REINFORCE   = eGroupSummon.JOB + 1, 
    }
    /// <summary>
    /// 아이템 정렬 버튼 눌리는 종류 및 순서
    /// </summary>
    public enum eSortItem
    {
        /// <summary>
        /// Items and costumes share this enum: ItemSortKey and CostumeSortKey both hold an
        /// eSortItem, with PICKUP at 0 as the default for both and EQUAL_SET at 8 as the last
        /// member.
        /// </summary>
        PICKUP          = 0,
        RANK_UP         = eSortItem.PICKUP + 1,     
        RANK_DOWN       = eSortItem.RANK_UP + 1,    
        LEVEL_UP        = eSortItem.RANK_DOWN + 1,  
        LEVEL_DOWN      = eSortItem.LEVEL_UP + 1,   
        FIGHTER         = eSortItem.LEVEL_DOWN + 1, 
        WIZARD          = eSortItem.FIGHTER + 1,    
        ARCHER          = eSortItem.WIZARD + 1,     
        EQUAL_SET       = eSortItem.ARCHER + 1,     
    }
    /// <summary>
    /// 아이템 정렬 버튼 묶음 종류
    /// </summary>
    public enum eGroupItem
    {
        PICKUP      = 0,
        RANK        = eGroupItem.PICKUP + 1,
        LEVEL       = eGroupItem.RANK + 1,
        JOB         = eGroupItem.LEVEL + 1, 
        EQUAL_SET   = eGroupItem.JOB + 1,   
    }
     /// <summary>
    /// 코스튬 정렬 버튼 묶음 종류
    /// </summary>
    public enum eGroupCostume
    {
        PICKUP      = 0,
        RANK        = eGroupCostume.PICKUP + 1,
        JOB         = eGroupCostume.RANK + 1,
    }

    /// <summary>
    /// Saves the gem order under the PlayerPrefs key "JewelSortKey". JewelSortFunc and
    /// JewelQuickFunc in this class read cJewelManager.Instance.JewelChoicedSort rather than this
    /// property.
    /// </summary>
    public static eSortJewel JewelSortKey
    {
        get
        {
            // During tutorial step 3, or step 5 while NowTutorialPlaying is true, the getter
            // reports PICKUP whatever is saved. The saved value is not touched, so it is returned
            // again once neither condition holds.
            int _no = MyQuestMgr.Instance.NowTutorialNo;
            if(_no == 3 || (_no == 5 && MyQuestMgr.Instance.NowTutorialPlaying))
            {
                return eSortJewel.PICKUP;
            }

            // With no saved entry the default is PICKUP. A saved integer is cast back with no
            // range check, so a value outside the enum matches no sort case and leaves the list
            // unsorted.
            if(PlayerPrefs.HasKey("JewelSortKey") == false)
                return eSortJewel.PICKUP;
            return (eSortJewel)PlayerPrefs.GetInt("JewelSortKey");
        }
        set
        {
            // Stores only the integer value of the enum. Unity's PlayerPrefs writes it to disk on
            // PlayerPrefs.Save or a normal application quit.
            PlayerPrefs.SetInt("JewelSortKey", (int)value);
        }
    }
    /// <summary>
    /// Follows the JewelSortKey pattern under "SummonSortKey": a tutorial step or a missing entry
    /// yields PICKUP, and any other saved integer is cast to eSortSummon.
    /// </summary>
    public static eSortSummon SummonSortKey
    {
        get
        {
            // Same tutorial check as JewelSortKey: step 3 always forces PICKUP, and step 5 does so
            // only while NowTutorialPlaying is true.
            int _no = MyQuestMgr.Instance.NowTutorialNo;
            if(_no == 3 || (_no == 5 && MyQuestMgr.Instance.NowTutorialPlaying))
            {
                return eSortSummon.PICKUP;
            }

            if(PlayerPrefs.HasKey("SummonSortKey") == false)
                return eSortSummon.PICKUP;
            return (eSortSummon)PlayerPrefs.GetInt("SummonSortKey");
        }
        set
        {
            PlayerPrefs.SetInt("SummonSortKey", (int)value);
        }
    }
    /// <summary>
    /// Saves the item list order under "ItemSortKey", separate from the costume order even though
    /// both use eSortItem.
    /// </summary>
    public static eSortItem ItemSortKey
    {
        get
        {
            int _no = MyQuestMgr.Instance.NowTutorialNo;
            if(_no == 3 || (_no == 5 && MyQuestMgr.Instance.NowTutorialPlaying))
            {
                return eSortItem.PICKUP;
            }

            if(PlayerPrefs.HasKey("ItemSortKey") == false)
                return eSortItem.PICKUP;
            return (eSortItem)PlayerPrefs.GetInt("ItemSortKey");
        }
        set
        {
            PlayerPrefs.SetInt("ItemSortKey", (int)value);
        }
    }
    /// <summary>
    /// Costumes keep their own saved entry, "CostumeSortKey", but reuse eSortItem and the item
    /// comparers. Every item sort option therefore works for costumes, and the two orders can
    /// differ.
    /// </summary>
    public static eSortItem CostumeSortKey
    {
        get
        {
            int _no = MyQuestMgr.Instance.NowTutorialNo;
            if(_no == 3 || (_no == 5 && MyQuestMgr.Instance.NowTutorialPlaying))
            {
                return eSortItem.PICKUP;
            }

            if(PlayerPrefs.HasKey("CostumeSortKey") == false)
                return eSortItem.PICKUP;
            return (eSortItem)PlayerPrefs.GetInt("CostumeSortKey");
        }
        set
        {
            PlayerPrefs.SetInt("CostumeSortKey", (int)value);
        }
    }
    /// <summary>
    /// Sorts the summon list in place by SummonSortKey. Every comparer orders first by
    /// user.GetMainSummonChkec (true first), then by the deck-equipped flag (equipped first), then
    /// by the chosen key, and last by KindID descending. A key value with no case leaves the list
    /// as it was.
    /// </summary>
    public static void SummonSortFunc(ref List<Summons> list)
    {
        User user = ZenriMexMgr.MyUser;
        var sort = SummonSortKey;
        // Picks which equipped flag counts: the PvP deck flag when the UI state machine is on
        // TW_PVPSet, and the main deck flag in any other state. It is read once, before sorting,
        // and captured by each delegate.
        bool _bMainDeck = true;
        if(UIStateMachine.StaticUIMachine.NowUIStateKey == eUIState.TW_PVPSet)
        {
            _bMainDeck = false;
        }
        // Each comparer negates CompareTo to sort descending. Convert.ToByte maps true to 1 and
        // false to 0, so when x is equipped and y is not, x_e is 1 and y_e is 0; CompareTo then
        // gives a positive value, the negation makes it negative, and x comes first.
        switch (sort)
        {
            // 전투력 높은 순
            case eSortSummon.HP:
                // HP descending: within the same main-summon and equipped flags, a summon with
                // 1200 HP comes before one with 900.
                list.Sort(delegate(Summons x, Summons y)
                {
                    byte x_e = Convert.ToByte((_bMainDeck)?x.isEquipedInMainDeck:x.isEquipedInPvpDeck);
                    byte y_e = Convert.ToByte((_bMainDeck)?y.isEquipedInMainDeck:y.isEquipedInPvpDeck ) ;
                    // GetMainSummonChkec is called for both summons on every comparison, so it
                    // runs about n log n times per sort rather than once per summon.
                    byte x_y = Convert.ToByte(user.GetMainSummonChkec(x.OID)); 
                    byte y_x = Convert.ToByte(user.GetMainSummonChkec(y.OID));
                    // Unary minus applies after the method call, so -x_y.CompareTo(y_x) is the
                    // negated comparison, and testing it against 0 is the same as testing the two
                    // flags for equality.
                    if (-x_y.CompareTo(y_x) == 0)
                    {
                        if (-x_e.CompareTo(y_e) == 0)
                        {
                            // KindID descending breaks the last tie. List.Sort is not stable, so
                            // two summons equal in every criterion, such as copies of one KindID
                            // with equal HP, may come out in either order.
                            if (-x.HP.CompareTo(y.HP) == 0)
                                return -x.KindID.CompareTo(y.KindID);
                            else
                                return -x.HP.CompareTo(y.HP);
                        }
                        else
                            return -x_e.CompareTo(y_e);
                    }
                    else
                        return -x_y.CompareTo(y_x);
                });
                break;
            // 공격력 높은 순
            case eSortSummon.ATK:
                // Same chain as HP, with ATK descending as the third criterion.
                list.Sort(delegate(Summons x, Summons y)
                {
                    byte x_e = Convert.ToByte((_bMainDeck)?x.isEquipedInMainDeck:x.isEquipedInPvpDeck) ;
                    byte y_e = Convert.ToByte((_bMainDeck)?y.isEquipedInMainDeck:y.isEquipedInPvpDeck ) ;
                    byte x_y = Convert.ToByte(user.GetMainSummonChkec(x.OID)); 
                    byte y_x = Convert.ToByte(user.GetMainSummonChkec(y.OID));
                    if (-x_y.CompareTo(y_x) == 0)
                    {
                        if (-x_e.CompareTo(y_e) == 0)
                        {
                            if (-x.ATK.CompareTo(y.ATK) == 0)
                                return -x.KindID.CompareTo(y.KindID);
                            else
                                return -x.ATK.CompareTo(y.ATK);
                        }
                        else
                            return -x_e.CompareTo(y_e);
                    }
                    else
                        return -x_y.CompareTo(y_x);
                });
                break;
            // 방어력 가산 높은순
            case eSortSummon.DEF:
                // Same chain, with DEF descending as the third criterion.
                list.Sort(delegate(Summons x, Summons y)
                {
                    byte x_e = Convert.ToByte((_bMainDeck)?x.isEquipedInMainDeck:x.isEquipedInPvpDeck) ;
                    byte y_e = Convert.ToByte((_bMainDeck)?y.isEquipedInMainDeck:y.isEquipedInPvpDeck ) ;
                    byte x_y = Convert.ToByte(user.GetMainSummonChkec(x.OID)); 
                    byte y_x = Convert.ToByte(user.GetMainSummonChkec(y.OID));
                    if (-x_y.CompareTo(y_x) == 0)
                    {
                        if (-x_e.CompareTo(y_e) == 0)
                        {
                            if (-x.DEF.CompareTo(y.DEF) == 0)
                                return -x.KindID.CompareTo(y.KindID);
                            else
                                return -x.DEF.CompareTo(y.DEF);
                        }
                        else
                            return -x_e.CompareTo(y_e);
                    }
                    else
                        return -x_y.CompareTo(y_x);
                });
                break;
            // 운 가산 높은순
            case eSortSummon.LUC:
                // Same chain, with LUC descending as the third criterion.
                list.Sort(delegate(Summons x, Summons y)
                {
                    byte x_e = Convert.ToByte((_bMainDeck)?x.isEquipedInMainDeck:x.isEquipedInPvpDeck) ;
                    byte y_e = Convert.ToByte((_bMainDeck)?y.isEquipedInMainDeck:y.isEquipedInPvpDeck ) ;
                    byte x_y = Convert.ToByte(user.GetMainSummonChkec(x.OID)); 
                    byte y_x = Convert.ToByte(user.GetMainSummonChkec(y.OID));
                    if (-x_y.CompareTo(y_x) == 0)
                    {
                        if (-x_e.CompareTo(y_e) == 0)
                        {
                            if (-x.LUC.CompareTo(y.LUC) == 0)
                                return -x.KindID.CompareTo(y.KindID);
                            else
                                return -x.LUC.CompareTo(y.LUC);
                        }
                        else
                            return -x_e.CompareTo(y_e);
                    }
                    else
                        return -x_y.CompareTo(y_x);
                });
                break;
            // 전사 부터
            case eSortSummon.FIGHTER:
                list.Sort(delegate(Summons x, Summons y)
                {
                    byte x_e = Convert.ToByte((_bMainDeck)?x.isEquipedInMainDeck:x.isEquipedInPvpDeck) ;
                    byte y_e = Convert.ToByte((_bMainDeck)?y.isEquipedInMainDeck:y.isEquipedInPvpDeck ) ;
                    // Looks up each summon's static data by KindID, then compares its Type with
                    // eCharacterKind.Fighter converted to a byte.
                    SummonsProtoInfo x_job = SummonsProto.GetSummonsInfo(x.KindID);
                    SummonsProtoInfo y_job = SummonsProto.GetSummonsInfo(y.KindID);
                    byte x_j;
                    byte y_j;
                    // If computing either flag throws, both flags are set to 0, so the pair ties
                    // on job and is ordered by KindID instead.
                    try
                    {
                        // The flag is 1 for fighters, so the descending order puts fighters ahead
                        // of the rest. For a fighter against an archer, x_j is 1 and y_j is 0, so
                        // x comes first.
                        x_j = Convert.ToByte((x_job.Type != Convert.ToByte(eCharacterKind.Fighter)) ? 0 : 1);
                        y_j = Convert.ToByte((y_job.Type != Convert.ToByte(eCharacterKind.Fighter)) ? 0 : 1);
                    }
                    catch
                    {
                        x_j = 0; y_j = 0;
                    }
                    byte x_y = Convert.ToByte(user.GetMainSummonChkec(x.OID)); 
                    byte y_x = Convert.ToByte(user.GetMainSummonChkec(y.OID));
                    // The job flag only separates summons that already tie on the main-summon and
                    // equipped flags, so an equipped archer still comes before an unequipped
                    // fighter.
                    if( -x_y.CompareTo(y_x) == 0)
                    {
                        if(-x_e.CompareTo(y_e) == 0)
                        {
                            if(-x_j.CompareTo(y_j) == 0)
                                return -x.KindID.CompareTo(y.KindID);
                            else
                                return -x_j.CompareTo(y_j);
                        }
                        else
                            return -x_e.CompareTo(y_e);
                    }
                    else
                        return -x_y.CompareTo(y_x);
                });
                break;
            // 마법사 부터
            case eSortSummon.WIZARD:
                list.Sort(delegate(Summons x, Summons y)
                {
                    byte x_e = Convert.ToByte((_bMainDeck)?x.isEquipedInMainDeck:x.isEquipedInPvpDeck) ;
                    byte y_e = Convert.ToByte((_bMainDeck)?y.isEquipedInMainDeck:y.isEquipedInPvpDeck ) ;
                    // Same as FIGHTER, but the flag marks summons whose Type equals
                    // eCharacterKind.Wizard.
                    SummonsProtoInfo x_job = SummonsProto.GetSummonsInfo(x.KindID);
                    SummonsProtoInfo y_job = SummonsProto.GetSummonsInfo(y.KindID);
                    byte x_j;
                    byte y_j;
                    try
                    {
                        x_j = Convert.ToByte((x_job.Type != Convert.ToByte(eCharacterKind.Wizard)) ? 0 : 1);
                        y_j = Convert.ToByte((y_job.Type != Convert.ToByte(eCharacterKind.Wizard)) ? 0 : 1);
                    }
                    catch
                    {
                        x_j = 0; y_j = 0;
                    }
                    byte x_y = Convert.ToByte(user.GetMainSummonChkec(x.OID)); 
                    byte y_x = Convert.ToByte(user.GetMainSummonChkec(y.OID));

                    if( -x_y.CompareTo(y_x) == 0)
                    {
                        if(-x_e.CompareTo(y_e) == 0)
                        {
                            if(-x_j.CompareTo(y_j) == 0)
                                return -x.KindID.CompareTo(y.KindID);
                            else
                                return -x_j.CompareTo(y_j);
                        }
                        else
                            return -x_e.CompareTo(y_e);
                    }
                    else
                        return -x_y.CompareTo(y_x);
                });
                break;
            // 궁사 부터
            case eSortSummon.ARCHER:
                list.Sort(delegate(Summons x, Summons y)
                {
                    byte x_e = Convert.ToByte((_bMainDeck)?x.isEquipedInMainDeck:x.isEquipedInPvpDeck) ;
                    byte y_e = Convert.ToByte((_bMainDeck)?y.isEquipedInMainDeck:y.isEquipedInPvpDeck ) ;
                    // Same as FIGHTER, but the flag marks summons whose Type equals
                    // eCharacterKind.Archer.
                    SummonsProtoInfo x_job = SummonsProto.GetSummonsInfo(x.KindID);
                    SummonsProtoInfo y_job = SummonsProto.GetSummonsInfo(y.KindID);
                    byte x_j;
                    byte y_j;
                    try
                    {
                        x_j = Convert.ToByte((x_job.Type != Convert.ToByte(eCharacterKind.Archer)) ? 0 : 1);
                        y_j = Convert.ToByte((y_job.Type != Convert.ToByte(eCharacterKind.Archer)) ? 0 : 1);
                    }
                    catch
                    {
                        x_j = 0; y_j = 0;
                    }
                    byte x_y = Convert.ToByte(user.GetMainSummonChkec(x.OID)); 
                    byte y_x = Convert.ToByte(user.GetMainSummonChkec(y.OID));

                    if( -x_y.CompareTo(y_x) == 0)
                    {
                        if(-x_e.CompareTo(y_e) == 0)
                        {
                            if(-x_j.CompareTo(y_j) == 0)
                                return -x.KindID.CompareTo(y.KindID);
                            else
                                return -x_j.CompareTo(y_j);
                        }
                        else
                            return -x_e.CompareTo(y_e);
                    }
                    else
                        return -x_y.CompareTo(y_x);
                });
                break;
            // 불 부터
            case eSortSummon.FIRE:
                list.Sort(delegate(Summons x, Summons y)
                {
                    byte x_e = Convert.ToByte((_bMainDeck)?x.isEquipedInMainDeck:x.isEquipedInPvpDeck) ;
                    byte y_e = Convert.ToByte((_bMainDeck)?y.isEquipedInMainDeck:y.isEquipedInPvpDeck ) ;
                    // The element cases reuse the job lookup but read Element and compare it with
                    // eElement.Fire.
                    SummonsProtoInfo x_job = SummonsProto.GetSummonsInfo(x.KindID);
                    SummonsProtoInfo y_job = SummonsProto.GetSummonsInfo(y.KindID);
                    // These element flags are computed outside any try block, so the job cases'
                    // fallback to zero does not apply here.
                    byte x_j = Convert.ToByte((x_job.Element != Convert.ToByte(eElement.Fire)) ? 0 : 1);
                    byte y_j = Convert.ToByte((y_job.Element != Convert.ToByte(eElement.Fire)) ? 0 : 1);
                    byte x_y = Convert.ToByte(user.GetMainSummonChkec(x.OID)); 
                    byte y_x = Convert.ToByte(user.GetMainSummonChkec(y.OID));
                    if(-x_y.CompareTo(y_x) == 0)
                    {
                        if(-x_e.CompareTo(y_e) == 0)
                        {
                            if(-x_j.CompareTo(y_j) == 0)
                                return -x.KindID.CompareTo(y.KindID);
                            else
                                return -x_j.CompareTo(y_j);
                        }
                        else
                            return -x_e.CompareTo(y_e);
                    }
                    else
                        return -x_y.CompareTo(y_x);
                });
                break;
            // 물 부터
            case eSortSummon.WATER:
                list.Sort(delegate(Summons x, Summons y)
                {
                    byte x_e = Convert.ToByte((_bMainDeck)?x.isEquipedInMainDeck:x.isEquipedInPvpDeck) ;
                    byte y_e = Convert.ToByte((_bMainDeck)?y.isEquipedInMainDeck:y.isEquipedInPvpDeck ) ;
                    // Same as FIRE, with eElement.Water as the element placed first.
                    SummonsProtoInfo x_job = SummonsProto.GetSummonsInfo(x.KindID);
                    SummonsProtoInfo y_job = SummonsProto.GetSummonsInfo(y.KindID);
                    byte x_j = Convert.ToByte((x_job.Element != Convert.ToByte(eElement.Water)) ? 0 : 1);
                    byte y_j = Convert.ToByte((y_job.Element != Convert.ToByte(eElement.Water)) ? 0 : 1);
                    byte x_y = Convert.ToByte(user.GetMainSummonChkec(x.OID)); 
                    byte y_x = Convert.ToByte(user.GetMainSummonChkec(y.OID));
                    if(-x_y.CompareTo(y_x) == 0)
                    {
                        if(-x_e.CompareTo(y_e) == 0)
                        {
                            if(-x_j.CompareTo(y_j) == 0)
                                return -x.KindID.CompareTo(y.KindID);
                            else
                                return -x_j.CompareTo(y_j);
                        }
                        else
                            return -x_e.CompareTo(y_e);
                    }
                    else
                        return -x_y.CompareTo(y_x);
                });
                break;
            // 바람 부터
            case eSortSummon.WIND:
                list.Sort(delegate(Summons x, Summons y)
                {
                    byte x_e = Convert.ToByte((_bMainDeck)?x.isEquipedInMainDeck:x.isEquipedInPvpDeck) ;
                    byte y_e = Convert.ToByte((_bMainDeck)?y.isEquipedInMainDeck:y.isEquipedInPvpDeck ) ;
                    // Same as FIRE, with eElement.Wind as the element placed first.
                    SummonsProtoInfo x_job = SummonsProto.GetSummonsInfo(x.KindID);
                    SummonsProtoInfo y_job = SummonsProto.GetSummonsInfo(y.KindID);
                    byte x_j = Convert.ToByte((x_job.Element != Convert.ToByte(eElement.Wind)) ? 0 : 1);
                    byte y_j = Convert.ToByte((y_job.Element != Convert.ToByte(eElement.Wind)) ? 0 : 1);
                    byte x_y = Convert.ToByte(user.GetMainSummonChkec(x.OID)); 
                    byte y_x = Convert.ToByte(user.GetMainSummonChkec(y.OID));
                    if(-x_y.CompareTo(y_x) == 0)
                    {
                        if(-x_e.CompareTo(y_e) == 0)
                        {
                            if(-x_j.CompareTo(y_j) == 0)
                                return -x.KindID.CompareTo(y.KindID);
                            else
                                return -x_j.CompareTo(y_j);
                        }
                        else
                            return -x_e.CompareTo(y_e);
                    }
                    else
                        return -x_y.CompareTo(y_x);
                });
                break;
            // 대지 부터
            case eSortSummon.GROUND:
                list.Sort(delegate(Summons x, Summons y)
                {
                    byte x_e = Convert.ToByte((_bMainDeck)?x.isEquipedInMainDeck:x.isEquipedInPvpDeck) ;
                    byte y_e = Convert.ToByte((_bMainDeck)?y.isEquipedInMainDeck:y.isEquipedInPvpDeck ) ;
                    // GROUND matches eElement.Earth; otherwise this is the same as FIRE.
                    SummonsProtoInfo x_job = SummonsProto.GetSummonsInfo(x.KindID);
                    SummonsProtoInfo y_job = SummonsProto.GetSummonsInfo(y.KindID);
                    byte x_j = Convert.ToByte((x_job.Element != Convert.ToByte(eElement.Earth)) ? 0 : 1);
                    byte y_j = Convert.ToByte((y_job.Element != Convert.ToByte(eElement.Earth)) ? 0 : 1);
                    byte x_y = Convert.ToByte(user.GetMainSummonChkec(x.OID)); 
                    byte y_x = Convert.ToByte(user.GetMainSummonChkec(y.OID));
                    if(-x_y.CompareTo(y_x) == 0)
                    {
                        if(-x_e.CompareTo(y_e) == 0)
                        {
                            if(-x_j.CompareTo(y_j) == 0)
                                return -x.KindID.CompareTo(y.KindID);
                            else
                                return -x_j.CompareTo(y_j);
                        }
                        else
                            return -x_e.CompareTo(y_e);
                    }
                    else
                        return -x_y.CompareTo(y_x);
                });
                break;
            // 어둠 부터
            case eSortSummon.DARK:
                list.Sort(delegate(Summons x, Summons y)
                {
                    byte x_e = Convert.ToByte((_bMainDeck)?x.isEquipedInMainDeck:x.isEquipedInPvpDeck) ;
                    byte y_e = Convert.ToByte((_bMainDeck)?y.isEquipedInMainDeck:y.isEquipedInPvpDeck ) ;
                    // Same as FIRE, with eElement.Dark as the element placed first.
                    SummonsProtoInfo x_job = SummonsProto.GetSummonsInfo(x.KindID);
                    SummonsProtoInfo y_job = SummonsProto.GetSummonsInfo(y.KindID);
                    byte x_j = Convert.ToByte((x_job.Element != Convert.ToByte(eElement.Dark)) ? 0 : 1);
                    byte y_j = Convert.ToByte((y_job.Element != Convert.ToByte(eElement.Dark)) ? 0 : 1);
                    byte x_y = Convert.ToByte(user.GetMainSummonChkec(x.OID)); 
                    byte y_x = Convert.ToByte(user.GetMainSummonChkec(y.OID));
                    if(-x_y.CompareTo(y_x) == 0)
                    {
                        if(-x_e.CompareTo(y_e) == 0)
                        {
                            if(-x_j.CompareTo(y_j) == 0)
                                return -x.KindID.CompareTo(y.KindID);
                            else
                                return -x_j.CompareTo(y_j);
                        }
                        else
                            return -x_e.CompareTo(y_e);
                    }
                    else
                        return -x_y.CompareTo(y_x);
                });
                break;
            // 빛 부터
            case eSortSummon.LIGHT:
                list.Sort(delegate(Summons x, Summons y)
                {
                    byte x_e = Convert.ToByte((_bMainDeck)?x.isEquipedInMainDeck:x.isEquipedInPvpDeck) ;
                    byte y_e = Convert.ToByte((_bMainDeck)?y.isEquipedInMainDeck:y.isEquipedInPvpDeck ) ;
                    // Same as FIRE, with eElement.Light as the element placed first.
                    SummonsProtoInfo x_job = SummonsProto.GetSummonsInfo(x.KindID);
                    SummonsProtoInfo y_job = SummonsProto.GetSummonsInfo(y.KindID);
                    byte x_j = Convert.ToByte((x_job.Element != Convert.ToByte(eElement.Light)) ? 0 : 1);
                    byte y_j = Convert.ToByte((y_job.Element != Convert.ToByte(eElement.Light)) ? 0 : 1);
                    byte x_y = Convert.ToByte(user.GetMainSummonChkec(x.OID)); 
                    byte y_x = Convert.ToByte(user.GetMainSummonChkec(y.OID));
                    if(-x_y.CompareTo(y_x) == 0)
                    {
                        if(-x_e.CompareTo(y_e) == 0)
                        {
                            if(-x_j.CompareTo(y_j) == 0)
                                return -x.KindID.CompareTo(y.KindID);
                            else
                                return -x_j.CompareTo(y_j);
                        }
                        else
                            return -x_e.CompareTo(y_e);
                    }
                    else
                        return -x_y.CompareTo(y_x);
                });
                break;
            // 레벨이 높은 순
            case eSortSummon.LEVEL_UP:
                list.Sort(delegate(Summons x, Summons y)
                {
                    byte x_e = Convert.ToByte((_bMainDeck)?x.isEquipedInMainDeck:x.isEquipedInPvpDeck) ;
                    byte y_e = Convert.ToByte((_bMainDeck)?y.isEquipedInMainDeck:y.isEquipedInPvpDeck ) ;
                    byte x_y = Convert.ToByte(user.GetMainSummonChkec(x.OID)); 
                    byte y_x = Convert.ToByte(user.GetMainSummonChkec(y.OID));
                    if(-x_y.CompareTo(y_x) == 0)
                    {
                        if(-x_e.CompareTo(y_e) == 0)
                        {
                            // Level descending comes after both flags; equal levels fall back to
                            // KindID descending.
                            if(-x.Level.CompareTo(y.Level) == 0)
                            {
                                return -x.KindID.CompareTo(y.KindID);
                            }
                            else
                                return -x.Level.CompareTo(y.Level);
                        }
                        else
                        {
                            return -x_e.CompareTo(y_e);
                        }
                    }
                    else
                    {
                        return -x_y.CompareTo(y_x);
                    }
                });
                break;
            // 레벨이 낮은 순
            case eSortSummon.LEVEL_DOWN:
                list.Sort(delegate(Summons x, Summons y)
                {
                    byte x_e = Convert.ToByte((_bMainDeck)?x.isEquipedInMainDeck:x.isEquipedInPvpDeck) ;
                    byte y_e = Convert.ToByte((_bMainDeck)?y.isEquipedInMainDeck:y.isEquipedInPvpDeck ) ;
                    byte x_y = Convert.ToByte(user.GetMainSummonChkec(x.OID)); 
                    byte y_x = Convert.ToByte(user.GetMainSummonChkec(y.OID));
                    if(-x_y.CompareTo(y_x) == 0)
                    {
                        if(-x_e.CompareTo(y_e) == 0)
                        {
                            // Only the level comparison drops its minus sign. Levels 5 and 30 put
                            // 5 first, but the flags and the KindID tie-break stay descending.
                            if(x.Level.CompareTo(y.Level) == 0)
                            {
                                return -x.KindID.CompareTo(y.KindID);
                            }
                            else
                                return x.Level.CompareTo(y.Level);
                        }
                        else
                        {
                            return -x_e.CompareTo(y_e);
                        }
                    }
                    else
                    {
                        return -x_y.CompareTo(y_x);
                    }
                });
                break;
            // 등급이 높은 순
            case eSortSummon.RANK_UP:
                list.Sort(delegate(Summons x, Summons y)
                {
                    byte x_e = Convert.ToByte((_bMainDeck)?x.isEquipedInMainDeck:x.isEquipedInPvpDeck) ;
                    byte y_e = Convert.ToByte((_bMainDeck)?y.isEquipedInMainDeck:y.isEquipedInPvpDeck ) ;
                    byte x_y = Convert.ToByte(user.GetMainSummonChkec(x.OID)); 
                    byte y_x = Convert.ToByte(user.GetMainSummonChkec(y.OID));
                    if( -x_y.CompareTo(y_x) == 0)
                    {
                        if(-x_e.CompareTo(y_e) == 0)
                        {
                            // Rank descending, with KindID descending when ranks are equal.
                            if(-x.Rank.CompareTo(y.Rank) == 0)
                                return -x.KindID.CompareTo(y.KindID);
                            else
                                return -x.Rank.CompareTo(y.Rank);
                        }
                        else
                            return -x_e.CompareTo(y_e);
                    }
                    else
                        return -x_y.CompareTo(y_x);
                });
                break;
            // 등급이 낮은 순
            case eSortSummon.RANK_DOWN:
                list.Sort(delegate(Summons x, Summons y)
                {
                    byte x_e = Convert.ToByte((_bMainDeck)?x.isEquipedInMainDeck:x.isEquipedInPvpDeck) ;
                    byte y_e = Convert.ToByte((_bMainDeck)?y.isEquipedInMainDeck:y.isEquipedInPvpDeck ) ;
                    byte x_y = Convert.ToByte(user.GetMainSummonChkec(x.OID)); 
                    byte y_x = Convert.ToByte(user.GetMainSummonChkec(y.OID));
                    if( -x_y.CompareTo(y_x) == 0)
                    {
                        if(-x_e.CompareTo(y_e) == 0)
                        {
                            // Rank ascending, so the lowest rank comes first within each flag
                            // group; ties still put the higher KindID first.
                            if(x.Rank.CompareTo(y.Rank) == 0)
                                return -x.KindID.CompareTo(y.KindID);
                            else
                                return x.Rank.CompareTo(y.Rank);
                        }
                        else
                            return -x_e.CompareTo(y_e);
                    }
                    else
                        return -x_y.CompareTo(y_x);
                });
                break;
            // 강화 높은 순
            case eSortSummon.REINFORCE_UP:
                list.Sort(delegate(Summons x, Summons y)
                {
                    byte x_e = Convert.ToByte((_bMainDeck)?x.isEquipedInMainDeck:x.isEquipedInPvpDeck) ;
                    byte y_e = Convert.ToByte((_bMainDeck)?y.isEquipedInMainDeck:y.isEquipedInPvpDeck ) ;
                    byte x_y = Convert.ToByte(user.GetMainSummonChkec(x.OID)); 
                    byte y_x = Convert.ToByte(user.GetMainSummonChkec(y.OID));
                    if( -x_y.CompareTo(y_x) == 0)
                    {
                        if(-x_e.CompareTo(y_e) == 0)
                        {
                            // ReinforcePoint descending; equal values fall back to KindID
                            // descending.
                            if(-x.ReinforcePoint.CompareTo(y.ReinforcePoint) == 0)
                                return -x.KindID.CompareTo(y.KindID);
                            else
                                return -x.ReinforcePoint.CompareTo(y.ReinforcePoint);
                        }
                        else
                            return -x_e.CompareTo(y_e);
                    }
                    else
                        return -x_y.CompareTo(y_x);
                });
                break;
            // 강화 낮은 순
            case eSortSummon.REINFORCE_DOWN:
                list.Sort(delegate(Summons x, Summons y)
                {
                    byte x_e = Convert.ToByte((_bMainDeck)?x.isEquipedInMainDeck:x.isEquipedInPvpDeck) ;
                    byte y_e = Convert.ToByte((_bMainDeck)?y.isEquipedInMainDeck:y.isEquipedInPvpDeck ) ;
                    byte x_y = Convert.ToByte(user.GetMainSummonChkec(x.OID)); 
                    byte y_x = Convert.ToByte(user.GetMainSummonChkec(y.OID));
                    if( -x_y.CompareTo(y_x) == 0)
                    {
                        if(-x_e.CompareTo(y_e) == 0)
                        {
                            // ReinforcePoint ascending, with the same descending KindID tie-break
                            // as the other cases.
                            if(x.ReinforcePoint.CompareTo(y.ReinforcePoint) == 0)
                                return -x.KindID.CompareTo(y.KindID);
                            else
                                return x.ReinforcePoint.CompareTo(y.ReinforcePoint);
                        }
                        else
                            return -x_e.CompareTo(y_e);
                    }
                    else
                        return -x_y.CompareTo(y_x);
                });
                break;
            // 획득순
            case eSortSummon.PICKUP:
                list.Sort(delegate(Summons x, Summons y)
                {
                    byte x_e = Convert.ToByte((_bMainDeck)?x.isEquipedInMainDeck:x.isEquipedInPvpDeck) ;
                    byte y_e = Convert.ToByte((_bMainDeck)?y.isEquipedInMainDeck:y.isEquipedInPvpDeck ) ;
                    byte x_y = Convert.ToByte(user.GetMainSummonChkec(x.OID)); 
                    byte y_x = Convert.ToByte(user.GetMainSummonChkec(y.OID));
                    if(-x_y.CompareTo(y_x) == 0)
                    {
                        if(-x_e.CompareTo(y_e) == 0)
                        {
                            // Higher OID first within each flag group. KindID only decides if two
                            // entries share an OID.
                            if(-x.OID.CompareTo(y.OID) == 0)
                                return -x.KindID.CompareTo(y.KindID);
                            else
                                return -x.OID.CompareTo(y.OID);
                        }
                        else
                            return -x_e.CompareTo(y_e);
                    }
                    else
                        return -x_y.CompareTo(y_x);
                });
                break;
        }
    }
    /// <summary>
    /// Moves SummonSortKey to the next key in its group, then calls func; it does not sort. UP and
    /// DOWN pairs swap, elements cycle FIRE to WATER to DARK to LIGHT to GROUND to WIND and back to
    /// FIRE, and jobs cycle FIGHTER to ARCHER to WIZARD and back to FIGHTER.
    /// </summary>
    public static void SummonSwapFunc(Action func = null)
    {
        // SummonSortKey is read once, for the switch. HP, ATK, DEF and LUC have no case and keep
        // their value.
        switch (SummonSortKey)
        {
            case eSortSummon.PICKUP:
                // Assigning PICKUP writes it to PlayerPrefs even when the getter only reported
                // PICKUP because of a tutorial step, which replaces whatever key was saved before.
                SummonSortKey = eSortSummon.PICKUP;
                break;
            case eSortSummon.RANK_UP:
                SummonSortKey = eSortSummon.RANK_DOWN;
                break;
            case eSortSummon.RANK_DOWN:
                SummonSortKey = eSortSummon.RANK_UP;
                break;
            case eSortSummon.LEVEL_UP:
                SummonSortKey = eSortSummon.LEVEL_DOWN;
                break;
            case eSortSummon.LEVEL_DOWN:
                SummonSortKey = eSortSummon.LEVEL_UP;
                break;
            // WATER goes to DARK. The cases below close the loop: DARK to LIGHT, LIGHT to GROUND,
            // GROUND to WIND, WIND to FIRE and FIRE to WATER.
            case eSortSummon.WATER:
                SummonSortKey = eSortSummon.DARK;
                break;
            case eSortSummon.FIRE:
                SummonSortKey = eSortSummon.WATER;
                break;
            case eSortSummon.WIND:
                SummonSortKey = eSortSummon.FIRE;
                break;
            case eSortSummon.GROUND:
                SummonSortKey = eSortSummon.WIND;
                break;
            case eSortSummon.LIGHT:
                SummonSortKey = eSortSummon.GROUND;
                break;
            case eSortSummon.DARK:
                SummonSortKey = eSortSummon.LIGHT;
                break;
            // Job cycle: FIGHTER to ARCHER, ARCHER to WIZARD, WIZARD to FIGHTER.
            case eSortSummon.FIGHTER:
                SummonSortKey = eSortSummon.ARCHER;
                break;
            case eSortSummon.WIZARD:
                SummonSortKey = eSortSummon.FIGHTER;
                break;
            case eSortSummon.ARCHER:
                SummonSortKey = eSortSummon.WIZARD;
                break;
            // The reinforce pair swaps in the same way as the rank and level pairs.
            case eSortSummon.REINFORCE_UP:
                SummonSortKey = eSortSummon.REINFORCE_DOWN;
                break;
            case eSortSummon.REINFORCE_DOWN:
                SummonSortKey = eSortSummon.REINFORCE_UP;
                break;
        }

        // The callback runs whether or not the key changed, and after the new key has been stored,
        // so it can read SummonSortKey and sort again.
        if(func != null)
            func();
    }
    /// <summary>
    /// Applies the shared item comparers with ItemSortKey; CostumeSortFunc passes CostumeSortKey
    /// instead.
    /// </summary>
    public static void ItemSortFunc(ref List<Item> list)
    {
        ItemCostumeSortFunc(ref list, ItemSortKey);
    }
    /// <summary>
    /// Applies SummonSwapFunc's stepping rules to eSortItem: rank and level pairs swap, jobs cycle
    /// FIGHTER to ARCHER to WIZARD and back, and PICKUP and EQUAL_SET map to themselves.
    /// </summary>
    public static void ItemQuickFunc(Action func = null)
    {
        switch (ItemSortKey)
        {
            case eSortItem.PICKUP:
                // The self-assignment still writes to PlayerPrefs, so a PICKUP forced by a
                // tutorial step gets saved here.
                ItemSortKey = eSortItem.PICKUP;
                break;
            case eSortItem.RANK_UP:
                ItemSortKey = eSortItem.RANK_DOWN;
                break;
            case eSortItem.RANK_DOWN:
                ItemSortKey = eSortItem.RANK_UP;
                break;
            case eSortItem.LEVEL_UP:
                ItemSortKey = eSortItem.LEVEL_DOWN;
                break;
            case eSortItem.LEVEL_DOWN:
                ItemSortKey = eSortItem.LEVEL_UP;
                break;
            case eSortItem.FIGHTER:
                ItemSortKey = eSortItem.ARCHER;
                break;
            case eSortItem.WIZARD:
                ItemSortKey = eSortItem.FIGHTER;
                break;
            case eSortItem.ARCHER:
                ItemSortKey = eSortItem.WIZARD;
                break;
            case eSortItem.EQUAL_SET:
                // EQUAL_SET has no partner, so pressing again keeps the set order.
                ItemSortKey = eSortItem.EQUAL_SET;
                break;
        }

        // The callback runs after the key is stored and whether or not the key changed.
        if(func != null)
            func();
    }
    /// <summary>
    /// Uses the same comparers as items, driven by the separately saved costume key.
    /// </summary>
    public static void CostumeSortFunc(ref List<Item> list)
    {
        ItemCostumeSortFunc(ref list, CostumeSortKey);
    }
    /// <summary>
    /// Mirrors ItemQuickFunc but reads and writes CostumeSortKey, so the item and costume orders
    /// step independently.
    /// </summary>
    public static void CostumeQuickFunc(Action func = null)
    {
        switch (CostumeSortKey)
        {
            case eSortItem.PICKUP:
                CostumeSortKey = eSortItem.PICKUP;
                break;
            case eSortItem.RANK_UP:
                CostumeSortKey = eSortItem.RANK_DOWN;
                break;
            case eSortItem.RANK_DOWN:
                CostumeSortKey = eSortItem.RANK_UP;
                break;
            case eSortItem.LEVEL_UP:
                CostumeSortKey = eSortItem.LEVEL_DOWN;
                break;
            case eSortItem.LEVEL_DOWN:
                CostumeSortKey = eSortItem.LEVEL_UP;
                break;
            case eSortItem.FIGHTER:
                CostumeSortKey = eSortItem.ARCHER;
                break;
            case eSortItem.WIZARD:
                CostumeSortKey = eSortItem.FIGHTER;
                break;
            case eSortItem.ARCHER:
                CostumeSortKey = eSortItem.WIZARD;
                break;
            case eSortItem.EQUAL_SET:
                CostumeSortKey = eSortItem.EQUAL_SET;
                break;
        }

        if(func != null)
            func();
    }

    /// <summary>
    /// Sorts items in place by the given key. Unlike the summon sort there is no main-summon check:
    /// equipped items come first, then the chosen key, then KindID descending. A key with no case
    /// leaves the list unchanged.
    /// </summary>
    private static void ItemCostumeSortFunc(ref List<Item> list, eSortItem _sort)
    {
        User user = ZenriMexMgr.MyUser;
        var sort = _sort;
        // In the TW_PVPSet UI state the PvP slot flag decides which items count as equipped; in
        // every other state the main slot flag does.
        bool _bMainEquip = true;
        if(UIStateMachine.StaticUIMachine.NowUIStateKey == eUIState.TW_PVPSet)
        {
            _bMainEquip = false;
        }
        switch (sort)
        {
            // 획득순
            case eSortItem.PICKUP:
                list.Sort(delegate(Item x, Item y)
                {
                    // An equipped item gets 1 and an unequipped one gets 0, so under the negated
                    // comparison equipped items sort first.
                    byte x_e = Convert.ToByte((_bMainEquip)?x.isEquipedMainSlot:x.isEquipedPvpSlot) ;
                    byte y_e = Convert.ToByte((_bMainEquip)?y.isEquipedMainSlot:y.isEquipedPvpSlot ) ;
                    if(-x_e.CompareTo(y_e) == 0)
                    {
                        // Higher OID first within each equipped group, with KindID descending only
                        // if OIDs are equal.
                        if(-x.OID.CompareTo(y.OID) == 0)
                            return -x.KindID.CompareTo(y.KindID);
                        else
                           return -x.OID.CompareTo(y.OID);
                    }
                    else
                        return -x_e.CompareTo(y_e);
                });
                break;

            // 등급이 높은 순
            case eSortItem.RANK_UP:
                list.Sort(delegate(Item x, Item y)
                {
                    byte x_e = Convert.ToByte((_bMainEquip)?x.isEquipedMainSlot:x.isEquipedPvpSlot) ;
                    byte y_e = Convert.ToByte((_bMainEquip)?y.isEquipedMainSlot:y.isEquipedPvpSlot ) ;
                    if(-x_e.CompareTo(y_e) == 0)
                    {
                        // grade descending, with KindID descending for equal grades.
                        if(-x.grade.CompareTo(y.grade) == 0)
                            return -x.KindID.CompareTo(y.KindID);
                        else
                            return -x.grade.CompareTo(y.grade);
                    }
                    else
                        return -x_e.CompareTo(y_e);
                });
                break;
            // 등급이 낮은 순
            case eSortItem.RANK_DOWN:
                list.Sort(delegate(Item x, Item y)
                {
                    byte x_e = Convert.ToByte((_bMainEquip)?x.isEquipedMainSlot:x.isEquipedPvpSlot) ;
                    byte y_e = Convert.ToByte((_bMainEquip)?y.isEquipedMainSlot:y.isEquipedPvpSlot ) ;
                    if(-x_e.CompareTo(y_e) == 0)
                    {
                        // grade ascending, so the lowest grade comes first; the equipped flag and
                        // KindID stay descending.
                        if(x.grade.CompareTo(y.grade) == 0)
                            return -x.KindID.CompareTo(y.KindID);
                        else
                            return x.grade.CompareTo(y.grade);
                    }
                    else
                        return -x_e.CompareTo(y_e);
                });
                break;
            // 레벨이 높은 순
            case eSortItem.LEVEL_UP:
                list.Sort(delegate(Item x, Item y)
                {
                    byte x_e = Convert.ToByte((_bMainEquip)?x.isEquipedMainSlot:x.isEquipedPvpSlot) ;
                    byte y_e = Convert.ToByte((_bMainEquip)?y.isEquipedMainSlot:y.isEquipedPvpSlot ) ;
                    if(-x_e.CompareTo(y_e) == 0)
                    {
                        // EquipLevel descending, with the KindID tie-break.
                        if(-x.EquipLevel.CompareTo(y.EquipLevel) == 0)
                            return -x.KindID.CompareTo(y.KindID);
                        else
                            return -x.EquipLevel.CompareTo(y.EquipLevel);
                    }
                    else
                        return -x_e.CompareTo(y_e);
                });
                break;
            // 레벨이 낮은 순
            case eSortItem.LEVEL_DOWN:
                list.Sort(delegate(Item x, Item y)
                {
                    byte x_e = Convert.ToByte((_bMainEquip)?x.isEquipedMainSlot:x.isEquipedPvpSlot) ;
                    byte y_e = Convert.ToByte((_bMainEquip)?y.isEquipedMainSlot:y.isEquipedPvpSlot ) ;
                    if(-x_e.CompareTo(y_e) == 0)
                    {
                        // EquipLevel ascending; equal levels put the higher KindID first.
                        if(x.EquipLevel.CompareTo(y.EquipLevel) == 0)
                            return -x.KindID.CompareTo(y.KindID);
                        else
                            return x.EquipLevel.CompareTo(y.EquipLevel);
                    }
                    else
                        return -x_e.CompareTo(y_e);
                });
                break;
            // 전사부터
            case eSortItem.FIGHTER:
                list.Sort(delegate(Item x, Item y)
                {
                    byte x_e = Convert.ToByte((_bMainEquip)?x.isEquipedMainSlot:x.isEquipedPvpSlot) ;
                    byte y_e = Convert.ToByte((_bMainEquip)?y.isEquipedMainSlot:y.isEquipedPvpSlot ) ;
                    // ProtoData.ItemProto supplies each item's m_Type, which is matched against
                    // eCharacterKind.Fighter. If either flag throws while being computed, both are
                    // zeroed and KindID decides.
                    ProtoData.ItemProtoInfo x_job = ProtoData.ItemProto.GetItemInfo(x.KindID);
                    ProtoData.ItemProtoInfo y_job = ProtoData.ItemProto.GetItemInfo(y.KindID);
                    byte x_j;
                    byte y_j;
                    try
                    {
                     x_j = Convert.ToByte((x_job.m_Type != Convert.ToByte(eCharacterKind.Fighter)) ? 0 : 1);
                     y_j = Convert.ToByte((y_job.m_Type != Convert.ToByte(eCharacterKind.Fighter)) ? 0 : 1);
                    }
                    catch
                    {
                     x_j = 0; y_j = 0;
                    }
                    if(-x_e.CompareTo(y_e) == 0)
                    {
                        // Fighter items come first among items with the same equipped flag; then
                        // KindID descending.
                        if(-x_j.CompareTo(y_j) == 0)
                            return -x.KindID.CompareTo(y.KindID);
                        else
                            return -x_j.CompareTo(y_j);
                    }
                    else
                        return -x_e.CompareTo(y_e);
                });
                break;
            // 마법사부터
            case eSortItem.WIZARD:
                list.Sort(delegate(Item x, Item y)
                {
                    byte x_e = Convert.ToByte((_bMainEquip)?x.isEquipedMainSlot:x.isEquipedPvpSlot) ;
                    byte y_e = Convert.ToByte((_bMainEquip)?y.isEquipedMainSlot:y.isEquipedPvpSlot ) ;
                    // Same as FIGHTER, but the flag marks items whose m_Type equals
                    // eCharacterKind.Wizard.
                    ProtoData.ItemProtoInfo x_job = ProtoData.ItemProto.GetItemInfo(x.KindID);
                    ProtoData.ItemProtoInfo y_job = ProtoData.ItemProto.GetItemInfo(y.KindID);
                    byte x_j;
                    byte y_j;
                    try
                    {
                     x_j = Convert.ToByte((x_job.m_Type != Convert.ToByte(eCharacterKind.Wizard)) ? 0 : 1);
                     y_j = Convert.ToByte((y_job.m_Type != Convert.ToByte(eCharacterKind.Wizard)) ? 0 : 1);
                    }
                    catch
                    {
                     x_j = 0; y_j = 0;
                    }
                    if(-x_e.CompareTo(y_e) == 0)
                    {
                        if(-x_j.CompareTo(y_j) == 0)
                            return -x.KindID.CompareTo(y.KindID);
                        else
                            return -x_j.CompareTo(y_j);
                    }
                    else
                        return -x_e.CompareTo(y_e);
                });
                break;
            // 궁사부터
            case eSortItem.ARCHER:
                list.Sort(delegate(Item x, Item y)
                {
                    byte x_e = Convert.ToByte((_bMainEquip)?x.isEquipedMainSlot:x.isEquipedPvpSlot) ;
                    byte y_e = Convert.ToByte((_bMainEquip)?y.isEquipedMainSlot:y.isEquipedPvpSlot ) ;
                    // Same as FIGHTER, but the flag marks items whose m_Type equals
                    // eCharacterKind.Archer.
                    ProtoData.ItemProtoInfo x_job = ProtoData.ItemProto.GetItemInfo(x.KindID);
                    ProtoData.ItemProtoInfo y_job = ProtoData.ItemProto.GetItemInfo(y.KindID);
                    byte x_j;
                    byte y_j;
                    try
                    {
                     x_j = Convert.ToByte((x_job.m_Type != Convert.ToByte(eCharacterKind.Archer)) ? 0 : 1);
                     y_j = Convert.ToByte((y_job.m_Type != Convert.ToByte(eCharacterKind.Archer)) ? 0 : 1);
                    }
                    catch
                    {
                     x_j = 0; y_j = 0;
                    }
                    if(-x_e.CompareTo(y_e) == 0)
                    {
                        if(-x_j.CompareTo(y_j) == 0)
                            return -x.KindID.CompareTo(y.KindID);
                        else
                            return -x_j.CompareTo(y_j);
                    }
                    else
                        return -x_e.CompareTo(y_e);
                });
                break;
            // 세트순
            case eSortItem.EQUAL_SET:
                list.Sort(delegate(Item x, Item y)
                {
                    byte x_e = Convert.ToByte((_bMainEquip)?x.isEquipedMainSlot:x.isEquipedPvpSlot) ;
                    byte y_e = Convert.ToByte((_bMainEquip)?y.isEquipedMainSlot:y.isEquipedPvpSlot ) ;
                    if(-x_e.CompareTo(y_e) == 0)
                    {
                        // SetItemID descending keeps items with the same SetItemID next to each
                        // other, highest id first, with KindID descending inside each group.
                        if(-x.SetItemID.CompareTo(y.SetItemID) == 0)
                            return -x.KindID.CompareTo(y.KindID);
                        else    
                            return -x.SetItemID.CompareTo(y.SetItemID);
                    }
                    else
                        return -x_e.CompareTo(y_e);
                });
                break;
        }
    }
    /// <summary>
    /// Sorts gems in place by cJewelManager.Instance.JewelChoicedSort. When a target summon is
    /// given, the first criterion is whether a gem sits on that summon. Without a target, the
    /// comparers use bequip as a lower tie-break instead. Keys with no case, such as INVALID, leave
    /// the list unchanged.
    /// </summary>
    public static void JewelSortFunc(ref List<Gemstone> list, Summons target = null)
    {
        User user = ZenriMexMgr.MyUser;
        // The key comes from the gem manager, not from the PlayerPrefs-backed JewelSortKey
        // property.
        var sort = cJewelManager.Instance.JewelChoicedSort;
        switch (sort)
        {
            // 획득순
            case eSortJewel.PICKUP:
                list.Sort(delegate(Gemstone x, Gemstone y)
                {
                    // target is captured by the delegate and does not change during the sort, so
                    // every comparison in one call takes the same branch.
                    if(target != null)
                    {
                        // The flag is 0 when the gem's equipedSummonsOID equals target.OID and 1
                        // otherwise, and it is compared descending, so gems not on the target come
                        // first. If x is on the target and y is elsewhere, CompareTo gives a
                        // negative value for 0 against 1, the negation makes it positive, and x
                        // goes after y.
                        byte x_j = Convert.ToByte((target.OID == x.equipedSummonsOID)? 0 : 1);
                        byte y_j = Convert.ToByte((target.OID == y.equipedSummonsOID) ? 0 : 1);
                        // With a target, the tie-break is Grade descending rather than OID.
                        if(-x_j.CompareTo(y_j) == 0)
                            return -x.Grade.CompareTo(y.Grade);
                        else
                            return -x_j.CompareTo(y_j);
                    }
                    else
                        return -x.OID.CompareTo(y.OID);
                });
                break;
            // 등급이 높은 순
            case eSortJewel.GRADE_UP:
                list.Sort(delegate(Gemstone x, Gemstone y)
                {
                    if(target != null)
                    {
                        byte x_j = Convert.ToByte((target.OID == x.equipedSummonsOID) ? 0 : 1);
                        byte y_j = Convert.ToByte((target.OID == y.equipedSummonsOID) ? 0 : 1);
                        if(-x_j.CompareTo(y_j) == 0)
                        {
                            // With a target: target flag first, then Grade descending, then OID
                            // descending.
                            if(-x.Grade.CompareTo(y.Grade) == 0)
                                return -x.OID.CompareTo(y.OID);
                            else
                                return -x.Grade.CompareTo(y.Grade);
                        }
                        else
                            return -x_j.CompareTo(y_j);
                    }
                    else
                    {
                        // Without a target: Grade descending, then bequip compared descending,
                        // then OID descending. In the unbraced nested if, the first else belongs
                        // to the bequip test and the second to the Grade test.
                        if(-x.Grade.CompareTo(y.Grade) == 0)
                            if(-x.bequip.CompareTo(y.bequip) == 0)
                                return -x.OID.CompareTo(y.OID);
                            else
                                return -x.bequip.CompareTo(y.bequip);
                        else
                            return -x.Grade.CompareTo(y.Grade);
                    }
                });
                break;
            // 등급이 낮은 순
            case eSortJewel.GRADE_DOWN:
                list.Sort(delegate(Gemstone x, Gemstone y)
                {
                    if(target != null)
                    {
                        byte x_j = Convert.ToByte((target.OID == x.equipedSummonsOID) ? 0 : 1);
                        byte y_j = Convert.ToByte((target.OID == y.equipedSummonsOID) ? 0 : 1);
                        if(-x_j.CompareTo(y_j) == 0)
                        {
                            // Only Grade flips to ascending: with a target, grade 1 comes before
                            // grade 5, while OID ties still put the highest first.
                            if(x.Grade.CompareTo(y.Grade) == 0)
                                return -x.OID.CompareTo(y.OID);
                            else
                                return x.Grade.CompareTo(y.Grade);
                        }
                        else
                            return -x_j.CompareTo(y_j);
                    }
                    else
                    {
                        // The equality test keeps its minus sign, but only the zero check matters
                        // there; the final return is the ascending Grade comparison.
                        if(-x.Grade.CompareTo(y.Grade) == 0)
                            if(-x.bequip.CompareTo(y.bequip) == 0)
                                return -x.OID.CompareTo(y.OID);
                            else
                                return -x.bequip.CompareTo(y.bequip);
                        else
                            return x.Grade.CompareTo(y.Grade);
                    }
                });
                break;
            // 공격 관련
            case eSortJewel.ATTACK:
                list.Sort(delegate(Gemstone x, Gemstone y)
                {
                    if(target != null)
                    {
                        byte x_j = Convert.ToByte((target.OID == x.equipedSummonsOID) ? 0 : 1);
                        byte y_j = Convert.ToByte((target.OID == y.equipedSummonsOID) ? 0 : 1);
                        if(-x_j.CompareTo(y_j) == 0)
                        {
                            // The type flag is 1 for eGemType.Attack, so attack gems sort ahead of
                            // other types within each target group. Grade descending decides after
                            // that, with no OID tie-break.
                            byte x_x = Convert.ToByte((x.gemType != eGemType.Attack) ? 0 : 1);
                            byte y_y = Convert.ToByte((y.gemType != eGemType.Attack) ? 0 : 1);
                            if(-x_x.CompareTo(y_y) == 0)
                            {
                                return -x.Grade.CompareTo(y.Grade);
                            }
                            else
                                return -x_x.CompareTo(y_y);
                        }
                        else
                            return -x_j.CompareTo(y_j);
                    }
                    else
                    {
                        // Without a target: matching type first, then bequip descending, then
                        // Grade descending.
                        byte x_x = Convert.ToByte((x.gemType != eGemType.Attack) ? 0 : 1);
                        byte y_y = Convert.ToByte((y.gemType != eGemType.Attack) ? 0 : 1);
                        if(-x_x.CompareTo(y_y) == 0)
                            if(-x.bequip.CompareTo(y.bequip) == 0)
                                return -x.Grade.CompareTo(y.Grade);
                            else
                                return -x.bequip.CompareTo(y.bequip);
                        else
                            return -x_x.CompareTo(y_y);
                    }
                });
                break;
            // 방어 관련
            case eSortJewel.DEFENCE:
                list.Sort(delegate(Gemstone x, Gemstone y)
                {
                    if(target != null)
                    {
                        byte x_j = Convert.ToByte((target.OID == x.equipedSummonsOID) ? 0 : 1);
                        byte y_j = Convert.ToByte((target.OID == y.equipedSummonsOID) ? 0 : 1);
                        if(-x_j.CompareTo(y_j) == 0)
                        {
                            // DEFENCE matches eGemType.Depense; otherwise this is the same as
                            // ATTACK.
                            byte x_x = Convert.ToByte((x.gemType != eGemType.Depense) ? 0 : 1);
                            byte y_y = Convert.ToByte((y.gemType != eGemType.Depense) ? 0 : 1);
                            if(-x_x.CompareTo(y_y) == 0)
                            {
                                return -x.Grade.CompareTo(y.Grade);
                            }
                            else
                                return -x_x.CompareTo(y_y);
                        }
                        else
                            return -x_j.CompareTo(y_j);
                    }
                    else
                    {
                        byte x_x = Convert.ToByte((x.gemType != eGemType.Depense) ? 0 : 1);
                        byte y_y = Convert.ToByte((y.gemType != eGemType.Depense) ? 0 : 1);
                        if(-x_x.CompareTo(y_y) == 0)
                            if(-x.bequip.CompareTo(y.bequip) == 0)
                                return -x.Grade.CompareTo(y.Grade);
                            else
                                return -x.bequip.CompareTo(y.bequip);
                        else
                            return -x_x.CompareTo(y_y);
                    }
                });
                break;
            // 도트 대항 관련
            case eSortJewel.DOT_AGAINST:
                list.Sort(delegate(Gemstone x, Gemstone y)
                {
                    if(target != null)
                    {
                        byte x_j = Convert.ToByte((target.OID == x.equipedSummonsOID) ? 0 : 1);
                        byte y_j = Convert.ToByte((target.OID == y.equipedSummonsOID) ? 0 : 1);
                        if(-x_j.CompareTo(y_j) == 0)
                        {
                            // DOT_AGAINST matches eGemType.DotRes; otherwise this is the same as
                            // ATTACK.
                            byte x_x = Convert.ToByte((x.gemType != eGemType.DotRes) ? 0 : 1);
                            byte y_y = Convert.ToByte((y.gemType != eGemType.DotRes) ? 0 : 1);
                            if(-x_x.CompareTo(y_y) == 0)
                            {
                                return -x.Grade.CompareTo(y.Grade);
                            }
                            else
                                return -x_x.CompareTo(y_y);
                        }
                        else
                            return -x_j.CompareTo(y_j);
                    }
                    else
                    {
                        byte x_x = Convert.ToByte((x.gemType != eGemType.DotRes) ? 0 : 1);
                        byte y_y = Convert.ToByte((y.gemType != eGemType.DotRes) ? 0 : 1);
                        if(-x_x.CompareTo(y_y) == 0)
                            if(-x.bequip.CompareTo(y.bequip) == 0)
                                return -x.Grade.CompareTo(y.Grade);
                            else
                                return -x.bequip.CompareTo(y.bequip);
                        else
                            return -x_x.CompareTo(y_y);
                    }
                });
                break;
            // 도트 지속 관련
            case eSortJewel.DOT_TIME:
                list.Sort(delegate(Gemstone x, Gemstone y)
                {
                    if(target != null)
                    {
                        byte x_j = Convert.ToByte((target.OID == x.equipedSummonsOID) ? 0 : 1);
                        byte y_j = Convert.ToByte((target.OID == y.equipedSummonsOID) ? 0 : 1);
                        if(-x_j.CompareTo(y_j) == 0)
                        {
                            // DOT_TIME matches eGemType.DotDmgDec; otherwise this is the same as
                            // ATTACK.
                            byte x_x = Convert.ToByte((x.gemType != eGemType.DotDmgDec) ? 0 : 1);
                            byte y_y = Convert.ToByte((y.gemType != eGemType.DotDmgDec) ? 0 : 1);
                            if(-x_x.CompareTo(y_y) == 0)
                            {
                                return -x.Grade.CompareTo(y.Grade);
                            }
                            else
                                return -x_x.CompareTo(y_y);
                        }
                        else
                            return -x_j.CompareTo(y_j);
                    }
                    else
                    {
                        byte x_x = Convert.ToByte((x.gemType != eGemType.DotDmgDec) ? 0 : 1);
                        byte y_y = Convert.ToByte((y.gemType != eGemType.DotDmgDec) ? 0 : 1);
                        if(-x_x.CompareTo(y_y) == 0)
                            if(-x.bequip.CompareTo(y.bequip) == 0)
                                return -x.Grade.CompareTo(y.Grade);
                            else
                                return -x.bequip.CompareTo(y.bequip);
                        else
                            return -x_x.CompareTo(y_y);
                    }
                });
                break;
            // 게이지 형 보조 실행 관련
            case eSortJewel.STATUS:
                list.Sort(delegate(Gemstone x, Gemstone y)
                {
                    if(target != null)
                    {
                        byte x_j = Convert.ToByte((target.OID == x.equipedSummonsOID) ? 0 : 1);
                        byte y_j = Convert.ToByte((target.OID == y.equipedSummonsOID) ? 0 : 1);
                        if(-x_j.CompareTo(y_j) == 0)
                        {
                            // STATUS matches eGemType.MesRes; otherwise this is the same as
                            // ATTACK.
                            byte x_x = Convert.ToByte((x.gemType != eGemType.MesRes) ? 0 : 1);
                            byte y_y = Convert.ToByte((y.gemType != eGemType.MesRes) ? 0 : 1);
                            if(-x_x.CompareTo(y_y) == 0)
                            {
                                return -x.Grade.CompareTo(y.Grade);
                            }
                            else
                                return -x_x.CompareTo(y_y);
                        }
                        else
                            return -x_j.CompareTo(y_j);
                    }
                    else
                    {
                        byte x_x = Convert.ToByte((x.gemType != eGemType.MesRes) ? 0 : 1);
                        byte y_y = Convert.ToByte((y.gemType != eGemType.MesRes) ? 0 : 1);
                        if(-x_x.CompareTo(y_y) == 0)
                            if(-x.bequip.CompareTo(y.bequip) == 0)
                                return -x.Grade.CompareTo(y.Grade);
                            else
                                return -x.bequip.CompareTo(y.bequip);
                        else
                            return -x_x.CompareTo(y_y);
                    }
                });
                break;

            // 시간형 보조 실행 관련
            case eSortJewel.STATUS_TIME:
                list.Sort(delegate(Gemstone x, Gemstone y)
                {
                    if(target != null)
                    {
                        byte x_j = Convert.ToByte((target.OID == x.equipedSummonsOID) ? 0 : 1);
                        byte y_j = Convert.ToByte((target.OID == y.equipedSummonsOID) ? 0 : 1);
                        if(-x_j.CompareTo(y_j) == 0)
                        {
                            // STATUS_TIME matches eGemType.MesLenthDec; otherwise this is the same
                            // as ATTACK.
                            byte x_x = Convert.ToByte((x.gemType != eGemType.MesLenthDec) ? 0 : 1);
                            byte y_y = Convert.ToByte((y.gemType != eGemType.MesLenthDec) ? 0 : 1);
                            if(-x_x.CompareTo(y_y) == 0)
                            {
                                return -x.Grade.CompareTo(y.Grade);
                            }
                            else
                                return -x_x.CompareTo(y_y);
                        }
                        else
                            return -x_j.CompareTo(y_j);
                    }
                    else
                    {
                        byte x_x = Convert.ToByte((x.gemType != eGemType.MesLenthDec) ? 0 : 1);
                        byte y_y = Convert.ToByte((y.gemType != eGemType.MesLenthDec) ? 0 : 1);
                        if(-x_x.CompareTo(y_y) == 0)
                            if(-x.bequip.CompareTo(y.bequip) == 0)
                                return -x.Grade.CompareTo(y.Grade);
                            else
                                return -x.bequip.CompareTo(y.bequip);
                        else
                            return -x_x.CompareTo(y_y);
                    }
                });
                break;
            // 강화 높은 순
            case eSortJewel.REINFORCE_UP:
                list.Sort(delegate(Gemstone x, Gemstone y)
                {
                    if(target != null)
                    {
                        byte x_j = Convert.ToByte((target.OID == x.equipedSummonsOID) ? 0 : 1);
                        byte y_j = Convert.ToByte((target.OID == y.equipedSummonsOID) ? 0 : 1);
                        if(-x_j.CompareTo(y_j) == 0)
                        {
                            // With a target: ReinforcePoint descending, then Grade descending.
                            if(-x.ReinforcePoint.CompareTo(y.ReinforcePoint) == 0)
                                return -x.Grade.CompareTo(y.Grade);
                            else
                                return -x.ReinforcePoint.CompareTo(y.ReinforcePoint);
                        }
                        else
                            return -x_j.CompareTo(y_j);
                    }
                    else
                    {
                        // Without a target: ReinforcePoint descending, then bequip descending,
                        // then Grade descending.
                        if(-x.ReinforcePoint.CompareTo(y.ReinforcePoint) == 0)
                            if(-x.bequip.CompareTo(y.bequip) == 0)
                                return -x.Grade.CompareTo(y.Grade);
                            else
                                return -x.bequip.CompareTo(y.bequip);
                        else
                            return -x.ReinforcePoint.CompareTo(y.ReinforcePoint);
                    }
                });
                break;
            // 강화 낮은 순
            case eSortJewel.REINFORCE_DOWN:
                list.Sort(delegate(Gemstone x, Gemstone y)
                {
                    if(target != null)
                    {
                        byte x_j = Convert.ToByte((target.OID == x.equipedSummonsOID) ? 0 : 1);
                        byte y_j = Convert.ToByte((target.OID == y.equipedSummonsOID) ? 0 : 1);
                        if(-x_j.CompareTo(y_j) == 0)
                        {
                            // ReinforcePoint ascending, so the least reinforced gem on each side
                            // of the target split comes first, and Grade descending breaks ties.
                            if(x.ReinforcePoint.CompareTo(y.ReinforcePoint) == 0)
                                return -x.Grade.CompareTo(y.Grade);
                            else
                                return x.ReinforcePoint.CompareTo(y.ReinforcePoint);
                        }
                        else
                            return -x_j.CompareTo(y_j);
                    }
                    else
                    {
                        // Only the final ReinforcePoint return is ascending; the bequip and Grade
                        // tie-breaks stay descending.
                        if(-x.ReinforcePoint.CompareTo(y.ReinforcePoint) == 0)
                            if(-x.bequip.CompareTo(y.bequip) == 0)
                                return -x.Grade.CompareTo(y.Grade);
                            else
                                return -x.bequip.CompareTo(y.bequip);
                        else
                            return x.ReinforcePoint.CompareTo(y.ReinforcePoint);
                    }
                });
                break;
        }

    }
    /// <summary>
    /// Advances JewelChoicedSort and reports to func the list group of the key it had before the
    /// change. The grade and reinforce pairs swap, PICKUP stays, and the six type keys cycle ATTACK
    /// to STATUS_TIME to STATUS to DOT_TIME to DOT_AGAINST to DEFENCE and back to ATTACK.
    /// </summary>
    public static void JewelQuickFunc(Action<eSortJewelList> func = null)
    {
        // ATTRIBUTE is reported when the current key matches no case, such as INVALID or TYPE_END;
        // the key is then left as it is.
        eSortJewelList StetusType = eSortJewelList.ATTRIBUTE;
        switch (cJewelManager.Instance.JewelChoicedSort)
        {
            case eSortJewel.PICKUP:
                StetusType = eSortJewelList.PICKUP;
                cJewelManager.Instance.JewelChoicedSort = eSortJewel.PICKUP;
                break;
            case eSortJewel.GRADE_UP:
                StetusType = eSortJewelList.GRADE;
                cJewelManager.Instance.JewelChoicedSort = eSortJewel.GRADE_DOWN;
                break;
            case eSortJewel.GRADE_DOWN:
                StetusType = eSortJewelList.GRADE;
                cJewelManager.Instance.JewelChoicedSort = eSortJewel.GRADE_UP;
                break;
            // ATTACK and STATUS_TIME report INVALID although both are type keys; the other four
            // type keys report ATTRIBUTE.
            case eSortJewel.ATTACK:
                StetusType = eSortJewelList.INVALID;
                cJewelManager.Instance.JewelChoicedSort = eSortJewel.STATUS_TIME;
                break;
            case eSortJewel.DEFENCE:
                StetusType = eSortJewelList.ATTRIBUTE;
                cJewelManager.Instance.JewelChoicedSort = eSortJewel.ATTACK;
                break;
            case eSortJewel.DOT_AGAINST:
                StetusType = eSortJewelList.ATTRIBUTE;
                cJewelManager.Instance.JewelChoicedSort = eSortJewel.DEFENCE;
                break;
            case eSortJewel.DOT_TIME:
                StetusType = eSortJewelList.ATTRIBUTE;
                cJewelManager.Instance.JewelChoicedSort = eSortJewel.DOT_AGAINST;
                break;
            case eSortJewel.STATUS:
                StetusType = eSortJewelList.ATTRIBUTE;
                cJewelManager.Instance.JewelChoicedSort = eSortJewel.DOT_TIME;
                break;
            case eSortJewel.STATUS_TIME:
                StetusType = eSortJewelList.INVALID;
                cJewelManager.Instance.JewelChoicedSort = eSortJewel.STATUS;
                break;
            // The reinforce pair reports REINFORCE in both directions, as the grade pair reports
            // GRADE.
            case eSortJewel.REINFORCE_UP:
                StetusType = eSortJewelList.REINFORCE;
                cJewelManager.Instance.JewelChoicedSort = eSortJewel.REINFORCE_DOWN;
                break;
            case eSortJewel.REINFORCE_DOWN:
                StetusType = eSortJewelList.REINFORCE;
                cJewelManager.Instance.JewelChoicedSort = eSortJewel.REINFORCE_UP;
                break;
        }

        // func gets the group computed from the old key, while cJewelManager already holds the new
        // key when func runs.
        if(func != null)
            func(StetusType);
    }
}
