/*
 * Sorts the player's summon list and equipment-item list in place, using a sort mode held in two
 * static fields that persist between calls. UI code picks a mode group by tab index through the
 * Set…SortFunc methods, cycles direction or sub-mode through the Set…QuickSortFunc methods, and
 * reads the current mode's title text, short glyph and tab index back through the …SortDefault
 * methods. SummonSortFunc and EquipIconSortFunc then build one comparator for the current mode.
 * Every summon comparator ranks by the main-summon flag, then by the equipped flag, then by the
 * mode's key, then by KindID descending; item comparators skip the main-summon step.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ZenriMex;

/// <summary>
/// Holds only static state and static methods, so there is one summon sort mode and one item sort
/// mode for the whole program, shared by every caller.
/// </summary>
public class NHInvenSort
{
    /// <summary>
    /// Sort modes for equipment items; the …_UP and …_DOWN pairs are the same key in opposite
    /// directions, and the JOB_ values pick which class is sorted to the front.
    /// </summary>
    public enum eEquipItemSort
    {
        PICK_UP,
        PICK_DOWN,
        RANK_UP,
        RANK_DOWN,
        LEVEL_UP,
        LEVEL_DOWN,
        JOB_FIGHT,
        JOB_WIZARD,
        JOB_ARCHER,
        REINFORCE_UP,
        REINFORCE_DOWN,
        EQUAL_SET,
        /// <summary>
        /// DEFAULT has the same numeric value as PICK_UP, so a switch case on PICK_UP also matches
        /// DEFAULT, and the two cannot be told apart at run time.
        /// </summary>
        DEFAULT = PICK_UP,
    }

    /// <summary>
    /// Sort modes for summons; unlike eEquipItemSort it adds six element modes, and a value's
    /// position matters because SetSummonQuickSortFunc maps each value to a fixed partner or
    /// successor.
    /// </summary>
    public enum eSummonSort      //구표와 동기화 가능.(PICK_DOWN 제거.)
    {
        /// <summary>
        /// Fixing PICK_UP at 0 makes every later member count up from there, so reordering members
        /// changes their numeric values.
        /// </summary>
        PICK_UP = 0,    //distance -> pick up으로 변경은 되지않음!
        RANK_UP,
        RANK_DOWN,
        LEVEL_UP,
        LEVEL_DOWN,
        ELEMENT_WATER,
        ELEMENT_FIRE,
        ELEMENT_WIND,
        ELEMENT_EARTH,
        ELEMENT_DARK,
        ELEMENT_LIGHT,
        JOB_FIGHT,
        JOB_WIZARD,
        JOB_ARCHER,
        REINFORCE_UP,
        REINFORCE_DOWN,
        /// <summary>
        /// DEFAULT aliases RANK_UP, so code that stores DEFAULT lands in the RANK_UP branches
        /// everywhere below.
        /// </summary>
        DEFAULT = RANK_UP,
    }

    /// <summary>
    /// Current item sort mode, starting at PICK_UP; written only by SetEquipIconSortFunc and
    /// SetEquipIconQuickSortFunc and read by EquipIconSortFunc and EquipIconSortDefault.
    /// </summary>
    private static NHInvenSort.eEquipItemSort m_eEquipItemKey = NHInvenSort.eEquipItemSort.DEFAULT;    //장비(Item)의 기본정렬 종류
    /// <summary>
    /// Current summon sort mode, starting at RANK_UP (the same value as eSummonSort.DEFAULT);
    /// written only by SetSummonSortFunc and SetSummonQuickSortFunc.
    /// </summary>
    private static eSummonSort m_eSummonKey = eSummonSort.RANK_UP;    //소환수의 기본 정렬 종류
  
    /// <summary>
    /// Reorders the caller's list in place according to m_eSummonKey, so a mode must be set before
    /// calling or the RANK_UP start value applies. _kind_ID and _deckType only feed the equipped
    /// flag that forms the second sort level. Because List.Sort is unstable, summons equal on every
    /// level, including KindID, can come out in either order.
    /// </summary>
    public static void SummonSortFunc(ref List<Summons> summons, eCharacterKind _kind_ID = eCharacterKind.None, eDeckType _deckType = eDeckType.PVE)
    {
        // The user object is captured once and reused inside every comparator call below.
        ZenriMex.User userInfo = ArdorServer.MyUser;
        Character equip_character;

        // When a character kind is given, the equipped check is made against that character; with
        // None it falls back to the user's main character.
        if (eCharacterKind.None != _kind_ID)
        {
            equip_character = userInfo.FindCharacter(_kind_ID);
        }
        else
        {
            equip_character = userInfo.MainCharacter;
        }
			
        // Each case branch below sorts at most once; the order of tie-break levels is the same in
        // all of them and only the third key changes.
        switch (m_eSummonKey)
        {
            case eSummonSort.PICK_UP:
                {
                    // PICK_UP mode: main summon first, then equipped, then larger OID first, then
                    // larger KindID first.
                    summons.Sort((x,y)=>
                    {
                        // Convert.ToByte turns true into 1 and false into 0, so comparing these
                        // bytes puts flagged entries first once negated. The checks are recomputed
                        // on every comparison, so they run many times per element during one sort.
                        byte x_equip = Convert.ToByte(x.isCharacterEquipCheck(_deckType, equip_character));
                        byte y_equip = Convert.ToByte(y.isCharacterEquipCheck(_deckType, equip_character));                        
                        // GetMainSummonCheck is looked up by OID for both sides of each
                        // comparison, so it runs on every pairwise comparison, not once per
                        // summon.
                        byte x_main = Convert.ToByte(userInfo.GetMainSummonCheck(x.OID));
                        byte y_main = Convert.ToByte(userInfo.GetMainSummonCheck(y.OID));
                        
                        // Member invocation binds tighter than unary minus, so this reads as
                        // -(x_main.CompareTo(y_main)); negating keeps zero at zero, so the test
                        // only asks whether the two flags are equal.
                        if(-(x_main).CompareTo(y_main) == 0)
                        {
                            if (-(x_equip).CompareTo(y_equip) == 0)
                            {
                                // Negating the OID comparison gives descending order: for OIDs 7
                                // and 3, 7.CompareTo(3) is positive, negated it is negative, so 7
                                // sorts ahead of 3.
                                if (-(x.OID).CompareTo(y.OID) == 0)
                                {
                                    // Reached only when OIDs match; KindID then decides, larger
                                    // first.
                                    return -x.KindID.CompareTo(y.KindID);
                                    
                                }
                                return -x.OID.CompareTo(y.OID);
                                
                            }
                            return -x_equip.CompareTo(y_equip);
                        }
                        // Differing main-summon flags settle the order at once: the entry whose
                        // flag is 1 gets a negative result when it is x, so it sorts first.
                        return -(x_main).CompareTo(y_main);
                        
                    });
                    break;
                }
            case eSummonSort.RANK_UP:
            {
                // RANK_UP mode: after the main and equipped levels, higher Rank comes first, with
                // KindID descending as the last tie-break.
                summons.Sort((x, y) =>
                {
                    byte x_equip = Convert.ToByte(x.isCharacterEquipCheck(_deckType, equip_character));
                    byte y_equip = Convert.ToByte(y.isCharacterEquipCheck(_deckType, equip_character));
                    byte x_main = Convert.ToByte(userInfo.GetMainSummonCheck(x.OID));
                    byte y_main = Convert.ToByte(userInfo.GetMainSummonCheck(y.OID));

                    if (-(x_main).CompareTo(y_main) == 0)
                    {
                        if (-(x_equip).CompareTo(y_equip) == 0)
                        {

                            // Rank ties fall to KindID, so summons of equal rank are grouped by
                            // kind.
                            if (-(x.Rank).CompareTo(y.Rank) == 0)
                            {
                                return -x.KindID.CompareTo(y.KindID);
                            }
                            // Worked case, both unflagged: x.Rank 3, y.Rank 5 gives 3.CompareTo(5)
                            // negative, negated positive, so y (rank 5) sorts before x.
                            return -x.Rank.CompareTo(y.Rank);

                        }
                        return -x_equip.CompareTo(y_equip);
                    }
                    return -(x_main).CompareTo(y_main);

                });
                    break;
                }
            case eSummonSort.RANK_DOWN:
                {
                    // RANK_DOWN mode: the same levels as RANK_UP, except that the rank step is not
                    // negated, so lower Rank comes first.
                    summons.Sort((x, y) =>
                    {
                        byte x_equip = Convert.ToByte(x.isCharacterEquipCheck(_deckType, equip_character));
                        byte y_equip = Convert.ToByte(y.isCharacterEquipCheck(_deckType, equip_character));
                        byte x_main = Convert.ToByte(userInfo.GetMainSummonCheck(x.OID));
                        byte y_main = Convert.ToByte(userInfo.GetMainSummonCheck(y.OID));

                        if (-(x_main).CompareTo(y_main) == 0)
                        {
                            if (-(x_equip).CompareTo(y_equip) == 0)
                            {
                                // No minus here, but since only the zero case is tested, this
                                // equality check behaves the same as the negated one in RANK_UP.
                                if ((x.Rank).CompareTo(y.Rank) == 0)
                                {
                                    // The final KindID tie-break stays descending even though rank
                                    // is ascending in this mode.
                                    return -x.KindID.CompareTo(y.KindID);
                                }
                                // Worked case: x.Rank 3, y.Rank 5 gives a negative result, so x
                                // (rank 3) now sorts ahead of y.
                                return x.Rank.CompareTo(y.Rank);
                            }
                            return -x_equip.CompareTo(y_equip);
                        }
                        // The main-summon and equipped levels stay descending in every mode, so
                        // direction switches never move flagged summons away from the top.
                        return -(x_main).CompareTo(y_main);
                    });
                    break;
                }

        case eSummonSort.LEVEL_UP:
            {

                // LEVEL_UP mode: after the main and equipped levels, higher Level comes first,
                // then KindID descending.
                summons.Sort((x, y) =>
                {
                    byte x_equip = Convert.ToByte(x.isCharacterEquipCheck(_deckType, equip_character));
                    byte y_equip = Convert.ToByte(y.isCharacterEquipCheck(_deckType, equip_character));
                    byte x_main = Convert.ToByte(userInfo.GetMainSummonCheck(x.OID));
                    byte y_main = Convert.ToByte(userInfo.GetMainSummonCheck(y.OID));

                    if (-(x_main).CompareTo(y_main) == 0)
                    {
                        if (-(x_equip).CompareTo(y_equip) == 0)
                        {          
                            if (-(x.Level).CompareTo(y.Level) == 0)
                            {
                                return -x.KindID.CompareTo(y.KindID);
                            }
                            // Worked case: levels 10 and 20 give -(10.CompareTo(20)), which is
                            // positive, so the level-20 summon sorts first.
                            return -x.Level.CompareTo(y.Level);
                        }
                        return -x_equip.CompareTo(y_equip);
                    }
                    return -(x_main).CompareTo(y_main);

                });
                break;
            }
            case eSummonSort.LEVEL_DOWN:
            {
                // LEVEL_DOWN mode: as LEVEL_UP, but the level step is not negated, so lower Level
                // comes first; KindID still breaks ties in descending order.
                summons.Sort((x, y) =>
                {
                    byte x_equip = Convert.ToByte(x.isCharacterEquipCheck(_deckType, equip_character));
                    byte y_equip = Convert.ToByte(y.isCharacterEquipCheck(_deckType, equip_character));
                    byte x_main = Convert.ToByte(userInfo.GetMainSummonCheck(x.OID));
                    byte y_main = Convert.ToByte(userInfo.GetMainSummonCheck(y.OID));

                    if (-(x_main).CompareTo(y_main) == 0)
                    {
                        if (-(x_equip).CompareTo(y_equip) == 0)
                        {
                            if ((x.Level).CompareTo(y.Level) == 0)
                            {
                                return -x.KindID.CompareTo(y.KindID);
                            }
                            // Worked case: levels 10 and 20 give a negative result, so the
                            // level-10 summon now sorts first.
                            return x.Level.CompareTo(y.Level);
                        }
                        return -x_equip.CompareTo(y_equip);
                    }
                    return -(x_main).CompareTo(y_main);

                });
                break;
            }

            case eSummonSort.ELEMENT_WATER:
                {
                    // arrange to water type
                    summons.Sort((x, y) =>
                        {
                            byte x_equip = Convert.ToByte(x.isCharacterEquipCheck(_deckType, equip_character));
                            byte y_equip = Convert.ToByte(y.isCharacterEquipCheck(_deckType, equip_character));
                            // The summon table is searched for both entries on every comparison.
                            // There is no try block in the element modes, so an exception raised
                            // while reading the data, for example from a null row, leaves the
                            // comparator and List.Sort rethrows it wrapped in
                            // InvalidOperationException.
                            DataSummons x_data = TableData<TableSummons, DataSummons>.Instance.Find(x.KindID);
                            DataSummons y_data = TableData<TableSummons, DataSummons>.Instance.Find(y.KindID);

                            // The element flag is 1 only for an exact match with the Water value
                            // converted to byte; any other element, of any kind, gives 0.
                            byte x_element = Convert.ToByte((x_data.Element == Convert.ToByte(eElement.Water)) ? 1 : 0);
                            byte y_element = Convert.ToByte((y_data.Element == Convert.ToByte(eElement.Water)) ? 1 : 0);
                            byte x_main = Convert.ToByte(userInfo.GetMainSummonCheck(x.OID));
                            byte y_main = Convert.ToByte(userInfo.GetMainSummonCheck(y.OID));

                            if (-(x_main).CompareTo(y_main) == 0)
                            {
                                if (-(x_equip).CompareTo(y_equip) == 0)
                                {
                                    // When both or neither summon are Water, the flags are equal
                                    // and KindID alone decides the order.
                                    if (-(x_element).CompareTo(y_element) == 0)
                                    {
                                        return -x.KindID.CompareTo(y.KindID);
                                    }
                                    // Worked case: x Fire (flag 0) against y Water (flag 1) gives
                                    // -(0.CompareTo(1)), which is positive, so y sorts first.
                                    return -x_element.CompareTo(y_element);
                                }
                                return -x_equip.CompareTo(y_equip);
                            }
                            return -(x_main).CompareTo(y_main);

                        });

                        break;
                }

            case eSummonSort.ELEMENT_FIRE:
                {
                    // arrange to fire type
                    summons.Sort((x, y) =>
                        {
                            byte x_equip = Convert.ToByte(x.isCharacterEquipCheck(_deckType, equip_character));
                            byte y_equip = Convert.ToByte(y.isCharacterEquipCheck(_deckType, equip_character));
                            DataSummons x_data = TableData<TableSummons, DataSummons>.Instance.Find(x.KindID);
                            DataSummons y_data = TableData<TableSummons, DataSummons>.Instance.Find(y.KindID);

                            // Only Fire gets flag 1 here; Water and every other element tie at 0
                            // and are then ordered by KindID.
                            byte x_element = Convert.ToByte((x_data.Element == Convert.ToByte(eElement.Fire)) ? 1 : 0);
                            byte y_element = Convert.ToByte((y_data.Element == Convert.ToByte(eElement.Fire)) ? 1 : 0);
                            byte x_main = Convert.ToByte(userInfo.GetMainSummonCheck(x.OID));
                            byte y_main = Convert.ToByte(userInfo.GetMainSummonCheck(y.OID));

                            if (-(x_main).CompareTo(y_main) == 0)
                            {
                                if (-(x_equip).CompareTo(y_equip) == 0)
                                {
                                    if (-(x_element).CompareTo(y_element) == 0)
                                    {
                                        return -x.KindID.CompareTo(y.KindID);
                                    }
                                    return -x_element.CompareTo(y_element);
                                }
                                return -x_equip.CompareTo(y_equip);
                            }
                            return -(x_main).CompareTo(y_main);

                        });

                        break;
                }

            case eSummonSort.ELEMENT_WIND:
                {
                    // arrange to wind type
                    summons.Sort((x, y) =>
                        {
                            byte x_equip = Convert.ToByte(x.isCharacterEquipCheck(_deckType, equip_character));
                            byte y_equip = Convert.ToByte(y.isCharacterEquipCheck(_deckType, equip_character));
                            DataSummons x_data = TableData<TableSummons, DataSummons>.Instance.Find(x.KindID);
                            DataSummons y_data = TableData<TableSummons, DataSummons>.Instance.Find(y.KindID);

                            // Only Wind scores 1; all other elements share flag 0.
                            byte x_element = Convert.ToByte((x_data.Element == Convert.ToByte(eElement.Wind)) ? 1 : 0);
                            byte y_element = Convert.ToByte((y_data.Element == Convert.ToByte(eElement.Wind)) ? 1 : 0);
                            byte x_main = Convert.ToByte(userInfo.GetMainSummonCheck(x.OID));
                            byte y_main = Convert.ToByte(userInfo.GetMainSummonCheck(y.OID));

                            if (-(x_main).CompareTo(y_main) == 0)
                            {
                                if (-(x_equip).CompareTo(y_equip) == 0)
                                {
                                    if (-(x_element).CompareTo(y_element) == 0)
                                    {
                                        return -x.KindID.CompareTo(y.KindID);
                                    }
                                    return -x_element.CompareTo(y_element);
                                }
                                return -x_equip.CompareTo(y_equip);
                            }
                            return -(x_main).CompareTo(y_main);
                        });

                        break;
                }

            case eSummonSort.ELEMENT_EARTH:
                {
                    // arrange to earth type
                    summons.Sort((x, y) =>
                        {

                            byte x_equip = Convert.ToByte(x.isCharacterEquipCheck(_deckType, equip_character));
                            byte y_equip = Convert.ToByte(y.isCharacterEquipCheck(_deckType, equip_character));
                            DataSummons x_data = TableData<TableSummons, DataSummons>.Instance.Find(x.KindID);
                            DataSummons y_data = TableData<TableSummons, DataSummons>.Instance.Find(y.KindID);

                            // Only Earth scores 1; all other elements share flag 0.
                            byte x_element = Convert.ToByte((x_data.Element == Convert.ToByte(eElement.Earth)) ? 1 : 0);
                            byte y_element = Convert.ToByte((y_data.Element == Convert.ToByte(eElement.Earth)) ? 1 : 0);
                            byte x_main = Convert.ToByte(userInfo.GetMainSummonCheck(x.OID));
                            byte y_main = Convert.ToByte(userInfo.GetMainSummonCheck(y.OID));

                            if (-(x_main).CompareTo(y_main) == 0)
                            {
                                if (-(x_equip).CompareTo(y_equip) == 0)
                                {
                                    if (-(x_element).CompareTo(y_element) == 0)
                                    {
                                        return -x.KindID.CompareTo(y.KindID);
                                    }
                                    return -x_element.CompareTo(y_element);
                                }
                                return -x_equip.CompareTo(y_equip);
                            }
                            return -(x_main).CompareTo(y_main);
                        });

                        break;
                }

            case eSummonSort.ELEMENT_DARK:
                {
                    // arrange to dark type
                    summons.Sort((x, y) =>
                        {

                            byte x_equip = Convert.ToByte(x.isCharacterEquipCheck(_deckType, equip_character));
                            byte y_equip = Convert.ToByte(y.isCharacterEquipCheck(_deckType, equip_character));
                            DataSummons x_data = TableData<TableSummons, DataSummons>.Instance.Find(x.KindID);
                            DataSummons y_data = TableData<TableSummons, DataSummons>.Instance.Find(y.KindID);

                            // Only Dark scores 1; all other elements share flag 0.
                            byte x_element = Convert.ToByte((x_data.Element == Convert.ToByte(eElement.Dark)) ? 1 : 0);
                            byte y_element = Convert.ToByte((y_data.Element == Convert.ToByte(eElement.Dark)) ? 1 : 0);
                            byte x_main = Convert.ToByte(userInfo.GetMainSummonCheck(x.OID));
                            byte y_main = Convert.ToByte(userInfo.GetMainSummonCheck(y.OID));

                            if (-(x_main).CompareTo(y_main) == 0)
                            {
                                if (-(x_equip).CompareTo(y_equip) == 0)
                                {
                                    if (-(x_element).CompareTo(y_element) == 0)
                                    {
                                        return -x.KindID.CompareTo(y.KindID);
                                    }
                                    return -x_element.CompareTo(y_element);
                                }
                                return -x_equip.CompareTo(y_equip);
                            }
                            return -(x_main).CompareTo(y_main);
                        });

                        break;
                }

            case eSummonSort.ELEMENT_LIGHT:
                {
                    // arrange to light type
                    summons.Sort((x, y) =>
                        {
                            byte x_equip = Convert.ToByte(x.isCharacterEquipCheck(_deckType, equip_character));
                            byte y_equip = Convert.ToByte(y.isCharacterEquipCheck(_deckType, equip_character));
                            DataSummons x_data = TableData<TableSummons, DataSummons>.Instance.Find(x.KindID);
                            DataSummons y_data = TableData<TableSummons, DataSummons>.Instance.Find(y.KindID);

                            // Only Light scores 1; all other elements share flag 0.
                            byte x_element = Convert.ToByte((x_data.Element == Convert.ToByte(eElement.Light)) ? 1 : 0);
                            byte y_element = Convert.ToByte((y_data.Element == Convert.ToByte(eElement.Light)) ? 1 : 0);
                            byte x_main = Convert.ToByte(userInfo.GetMainSummonCheck(x.OID));
                            byte y_main = Convert.ToByte(userInfo.GetMainSummonCheck(y.OID));


                            if (-(x_main).CompareTo(y_main) == 0)
                            {
                                if (-(x_equip).CompareTo(y_equip) == 0)
                                {
                                    if (-(x_element).CompareTo(y_element) == 0)
                                    {
                                        return -x.KindID.CompareTo(y.KindID);
                                    }
                                    return -x_element.CompareTo(y_element);
                                }
                                return -x_equip.CompareTo(y_equip);
                            }
                            return -(x_main).CompareTo(y_main);

                        });

                        break;
                }

            case eSummonSort.JOB_FIGHT:
                {
                    // arrange to fighter type
                    summons.Sort((x, y) =>
                        {
                            byte x_equip = Convert.ToByte(x.isCharacterEquipCheck(_deckType, equip_character));
                            byte y_equip = Convert.ToByte(y.isCharacterEquipCheck(_deckType, equip_character));
                            // Both rows are fetched before the try, but they are only read inside
                            // it, so errors from reading them are caught below.
                            DataSummons x_data = TableData<TableSummons, DataSummons>.Instance.Find(x.KindID);
                            DataSummons y_data = TableData<TableSummons, DataSummons>.Instance.Find(y.KindID);
                            byte x_job;
                            byte y_job;
                            // Both flags sit in one try, so if either line throws, the catch
                            // resets both to 0; even a successful x result is discarded and the
                            // pair falls through to KindID ordering.
                            try
                            {
                                // The table's Type is compared with the Fighter kind converted to
                                // byte; a summon with any other Type gets flag 0.
                                x_job = Convert.ToByte((x_data.Type == Convert.ToByte(eCharacterKind.Fighter)) ? 1 : 0);
                                y_job = Convert.ToByte((y_data.Type == Convert.ToByte(eCharacterKind.Fighter)) ? 1 : 0);
                            }
                            catch
                            {
                                // Clearing both flags makes this pair compare as a job tie, so an
                                // error ends up as plain KindID ordering instead of escaping the
                                // sort.
                                x_job = 0;
                                y_job = 0;
                            }
                            
                            byte x_main = Convert.ToByte(userInfo.GetMainSummonCheck(x.OID));
                            byte y_main = Convert.ToByte(userInfo.GetMainSummonCheck(y.OID));

                            if (-(x_main).CompareTo(y_main) == 0)
                            {
                                if (-(x_equip).CompareTo(y_equip) == 0)
                                {
                                    // Worked case: x Archer (0) against y Fighter (1) gives a
                                    // positive result, so the Fighter sorts first.
                                    if (-(x_job).CompareTo(y_job) == 0)
                                    {
                                        return -x.KindID.CompareTo(y.KindID);
                                    }
                                    return -x_job.CompareTo(y_job);
                                }
                                return -x_equip.CompareTo(y_equip);
                            }
                            return -(x_main).CompareTo(y_main);

                        });

                        break;
                }

            case eSummonSort.JOB_WIZARD:
                {
                    // arrange to wizard type
                    summons.Sort((x, y) =>
                        {
                            byte x_equip = Convert.ToByte(x.isCharacterEquipCheck(_deckType, equip_character));
                            byte y_equip = Convert.ToByte(y.isCharacterEquipCheck(_deckType, equip_character));
                            DataSummons x_data = TableData<TableSummons, DataSummons>.Instance.Find(x.KindID);
                            DataSummons y_data = TableData<TableSummons, DataSummons>.Instance.Find(y.KindID);
                            byte x_job;
                            byte y_job;
                            try
                            {
                                // Only a Type equal to the Wizard kind converted to byte scores 1.
                                x_job = Convert.ToByte((x_data.Type == Convert.ToByte(eCharacterKind.Wizard)) ? 1 : 0);
                                y_job = Convert.ToByte((y_data.Type == Convert.ToByte(eCharacterKind.Wizard)) ? 1 : 0);
                            }
                            catch
                            {
                                x_job = 0;
                                y_job = 0;
                            }
                            

                            byte x_main = Convert.ToByte(userInfo.GetMainSummonCheck(x.OID));
                            byte y_main = Convert.ToByte(userInfo.GetMainSummonCheck(y.OID));

                            if (-(x_main).CompareTo(y_main) == 0)
                            {
                                if (-(x_equip).CompareTo(y_equip) == 0)
                                {
                                    if (-(x_job).CompareTo(y_job) == 0)
                                    {
                                        return -x.KindID.CompareTo(y.KindID);
                                    }
                                    return -x_job.CompareTo(y_job);
                                }
                                return -x_equip.CompareTo(y_equip);
                            }
                            return -(x_main).CompareTo(y_main);

                        });

                        break;
                }

            case eSummonSort.JOB_ARCHER:
                {
                    // arrange to archer type
                    summons.Sort((x, y) =>
                        {
                            byte x_equip = Convert.ToByte(x.isCharacterEquipCheck(_deckType, equip_character));
                            byte y_equip = Convert.ToByte(y.isCharacterEquipCheck(_deckType, equip_character));
                            DataSummons x_data = TableData<TableSummons, DataSummons>.Instance.Find(x.KindID);
                            DataSummons y_data = TableData<TableSummons, DataSummons>.Instance.Find(y.KindID);
                            byte x_job;
                            byte y_job;
                            try
                            {
                                // Only a Type equal to the Archer kind converted to byte scores 1.
                                x_job = Convert.ToByte((x_data.Type == Convert.ToByte(eCharacterKind.Archer)) ? 1 : 0);
                                y_job = Convert.ToByte((y_data.Type == Convert.ToByte(eCharacterKind.Archer)) ? 1 : 0);
                            }
                            catch
                            {
                                x_job = 0;
                                y_job = 0;
                            }
                            

                            byte x_main = Convert.ToByte(userInfo.GetMainSummonCheck(x.OID));
                            byte y_main = Convert.ToByte(userInfo.GetMainSummonCheck(y.OID));

                            if (-(x_main).CompareTo(y_main) == 0)
                            {
                                if (-(x_equip).CompareTo(y_equip) == 0)
                                {
                                    if (-(x_job).CompareTo(y_job) == 0)
                                    {
                                        return -x.KindID.CompareTo(y.KindID);
                                    }
                                    return -x_job.CompareTo(y_job);
                                }
                                return -x_equip.CompareTo(y_equip);
                            }
                            return -(x_main).CompareTo(y_main);

                        });

                        break;
                }

            case eSummonSort.REINFORCE_UP:
                {
                    // arrange to higher reinforce type
                    summons.Sort((x, y) =>
                        {
                            byte x_equip = Convert.ToByte(x.isCharacterEquipCheck(_deckType, equip_character));
                            byte y_equip = Convert.ToByte(y.isCharacterEquipCheck(_deckType, equip_character));
                            byte x_main = Convert.ToByte(userInfo.GetMainSummonCheck(x.OID));
                            byte y_main = Convert.ToByte(userInfo.GetMainSummonCheck(y.OID));

                            if (-(x_main).CompareTo(y_main) == 0)
                            {
                                if (-(x_equip).CompareTo(y_equip) == 0)
                                {
                                    // Equal ReinforcePoint values fall through to KindID; here the
                                    // outer brackets wrap the whole CompareTo call, which has the
                                    // same meaning as the other cases.
                                    if (-(x.ReinforcePoint).CompareTo(y.ReinforcePoint) == 0)
                                    {
                                        return -(x.KindID.CompareTo(y.KindID));
                                    }
                                    // Worked case: points 2 and 9 give -(2.CompareTo(9)), which is
                                    // positive, so the 9-point summon sorts first.
                                    return -(x.ReinforcePoint.CompareTo(y.ReinforcePoint));
                                }
                                return -x_equip.CompareTo(y_equip);
                            }
                            return -(x_main).CompareTo(y_main);

                        });

                    break;
                }

            case eSummonSort.REINFORCE_DOWN:
                {
                    // arrange to lower reinforce type
                    summons.Sort((x, y) =>
                        {
                            byte x_equip = Convert.ToByte(x.isCharacterEquipCheck(_deckType, equip_character));
                            byte y_equip = Convert.ToByte(y.isCharacterEquipCheck(_deckType, equip_character));
                            byte x_main = Convert.ToByte(userInfo.GetMainSummonCheck(x.OID));
                            byte y_main = Convert.ToByte(userInfo.GetMainSummonCheck(y.OID));
                            
                            if (-(x_main).CompareTo(y_main) == 0)
                            {
                                if (-(x_equip).CompareTo(y_equip) == 0)
                                {
                                    if ((x.ReinforcePoint).CompareTo(y.ReinforcePoint) == 0)
                                    {
                                        return -(x.KindID.CompareTo(y.KindID));
                                    }
                                    // Worked case: points 2 and 9 give a negative result, so the
                                    // 2-point summon now sorts first.
                                    return (x.ReinforcePoint.CompareTo(y.ReinforcePoint));
                                }
                                return -x_equip.CompareTo(y_equip);
                            }
                            return -(x_main).CompareTo(y_main);

                        });

                        break;
                }

        }
        // The list has been reordered in place; nothing is returned, and the caller's reference is
        // left pointing at the same list.
        return;
    }

    /// <summary>
    /// Reports how the current summon mode should be shown: defalutValue is the tab index that
    /// SetSummonSortFunc accepts for the same group, quickSort is a short glyph or letter, and
    /// titleSort is localized text from TextLoader.
    /// </summary>
    public static void SummonSortDefault(out int defalutValue, out string quickSort, out string titleSort )
    {
        // Preset outputs are what the caller receives for any key value with no case below.
        defalutValue = 0;
        quickSort = string.Empty;
        titleSort = string.Empty;

        // Every eSummonSort member has a case, and DEFAULT is caught by the RANK_UP case.
        switch (m_eSummonKey)
        {
            case eSummonSort.PICK_UP:
                {
                    titleSort = TextLoader.Get(eCommon.SORT_NOWTAKE);
                    // PICK_UP shows a letter rather than an arrow because SetSummonQuickSortFunc
                    // has no opposite direction to switch it to.
                    quickSort = "P";
                    defalutValue = 0;
                    break;
                }
            case eSummonSort.RANK_UP:
            {
                titleSort = TextLoader.Get(eCommon.SORT_HIGHRANK);      // 높은 등급순
                quickSort = "▲";
                // Both rank directions report tab 1, so the tab stays the same while the arrow
                // flips between ▲ and ▼.
                defalutValue = 1;
                break;
            }
            case eSummonSort.RANK_DOWN:
                {
                    titleSort = TextLoader.Get(eCommon.SORT_LOWRANK);      // 낮은 등급순
                    quickSort = "▼";
                    defalutValue = 1;
                    break;
                }
            case eSummonSort.LEVEL_UP:
                {
                    titleSort = TextLoader.Get(eCommon.SORT_HIGHLEVEL);      // 높은 레벨순
                    quickSort = "▲";
                    defalutValue = 2;
                    break;
                }
            case eSummonSort.LEVEL_DOWN:
                {
                    titleSort = TextLoader.Get(eCommon.SORT_LOWLEVEL);      // 낮은 레벨순
                    quickSort = "▼";
                    defalutValue = 2;
                    break;
                }
            // All six element modes report tab 3 and differ only in title and letter.
            case eSummonSort.ELEMENT_WATER:
                {
                    titleSort =  TextLoader.Get(eCommon.SORT_WATER);        //물속성순
                    // Water and Wind both show "W", and Fire shares "F" with JOB_FIGHT, so only
                    // titleSort tells these modes apart.
                    quickSort = "W";
                    defalutValue = 3;
                    break;
                }
            case eSummonSort.ELEMENT_FIRE:
                {
                    titleSort = TextLoader.Get(eCommon.SORT_FIRE);          //불속성순
                    quickSort = "F";
                    defalutValue = 3;
                    break;
                }
            case eSummonSort.ELEMENT_WIND:
                {
                    titleSort = TextLoader.Get(eCommon.SORT_WIND);          //바람속성순
                    quickSort = "W";
                    defalutValue = 3;
                    break;
                }
            case eSummonSort.ELEMENT_EARTH:
                {
                    titleSort = TextLoader.Get(eCommon.SORT_LAND);          //땅 속성순
                    quickSort = "E";
                    defalutValue = 3;
                    break;
                }
            case eSummonSort.ELEMENT_DARK:
                {
                    titleSort = TextLoader.Get(eCommon.SORT_DARK);          //어둠속성순
                    quickSort = "D";
                    defalutValue = 3;
                    break;
                }
            case eSummonSort.ELEMENT_LIGHT:
                {
                    titleSort = TextLoader.Get(eCommon.SORT_LIGHT);         //빛속성순
                    quickSort = "L";
                    defalutValue = 3;
                    break;
                }
            // All three job modes report tab 4; JOB_WIZARD's "W" is the same letter used by Water
            // and Wind.
            case  eSummonSort.JOB_FIGHT:
                {
                    titleSort = TextLoader.Get(eCommon.SORT_WARRIOR);       //전사순
                    quickSort = "F";
                    defalutValue = 4;
                    break;
                }
            case eSummonSort.JOB_WIZARD:
                {
                    titleSort = TextLoader.Get(eCommon.SORT_WIZARD);        //마법사순
                    quickSort = "W";
                    defalutValue = 4;
                    break;
                }
            case eSummonSort.JOB_ARCHER:
                {
                    titleSort = TextLoader.Get(eCommon.SORT_ANCHER);        //궁수순
                    quickSort = "A";
                    defalutValue = 4;
                    break;
                }
            // Both reinforce directions report tab 5 with ▲/▼ arrows, like the rank and level
            // pairs.
            case eSummonSort.REINFORCE_UP:
                {
                    titleSort = TextLoader.Get(eCommon.SORT_HIGHBUILD);     //높은 육성순
                    quickSort = "▲";
                    defalutValue = 5;
                    break;
                }
            case eSummonSort.REINFORCE_DOWN:
                {
                    titleSort = TextLoader.Get( eCommon.SORT_LOWBUILD);      //낮은 육성순
                    quickSort = "▼";
                    defalutValue = 5;
                    break;
                }
        }
    }

    /// <summary>
    /// Chooses a summon sort group from a tab index and always starts at its first mode: the
    /// descending direction for rank, level and reinforce, Water for elements, Fighter for jobs.
    /// Values outside 0–5 leave m_eSummonKey unchanged. The indices match the defalutValue values
    /// that SummonSortDefault reports.
    /// </summary>
    public static void SetSummonSortFunc(int _tapValue)
    {
        int sortnum = _tapValue;
        switch (sortnum)
        {   
            // Tab 0 maps to PICK_UP.
            case 0:     //거리순
                {
                    m_eSummonKey = eSummonSort.PICK_UP;
                    break;
                }
            case 1:     //등급순.
                {
                    m_eSummonKey = eSummonSort.RANK_UP;     //높은등급순
                    break;
                }
            case 2:     //레벨순
                {
                    m_eSummonKey = eSummonSort.LEVEL_UP;     //높은 레벨순
                    break;
                }
            // Tab 3 always restarts the element cycle at Water; SetSummonQuickSortFunc moves on
            // from there.
            case 3:     //속성순
                {
                    m_eSummonKey = eSummonSort.ELEMENT_WATER;     //물속성순
                    break;
                }
            case 4:     //직업순
                {
                    m_eSummonKey = eSummonSort.JOB_FIGHT;  //전사순
                    break;
                }            
            case 5:     //육성순
                {
                    m_eSummonKey = eSummonSort.REINFORCE_UP; //높은 육성순
                    break;
                }
        }
    }
   
    /// <summary>
    /// Moves to the next mode within the current group: pairs with an up and down direction swap,
    /// element and job modes step through a fixed cycle, and PICK_UP stays where it is. Call
    /// SummonSortFunc afterwards to apply the new mode to a list.
    /// </summary>
    public static void SetSummonQuickSortFunc()
    {
        //퀵 정렬은 다시 탭을 누를떄마다 방향을 바꾸게 된다.
        switch (m_eSummonKey)  //구표에서 변화시킵니다.
        {        
            // Writing PICK_UP back keeps the mode the same; this case exists so PICK_UP is handled
            // explicitly and left unchanged.
            case eSummonSort.PICK_UP:
                {
                    m_eSummonKey = eSummonSort.PICK_UP;
                    break;
                }
            // Rank, level and reinforce each swap with their partner, so two calls in a row return
            // to the starting direction.
            case eSummonSort.RANK_UP:
                {
                    m_eSummonKey = eSummonSort.RANK_DOWN;     //낮은등급순
                    break;
                }
            case eSummonSort.RANK_DOWN:
                {
                    m_eSummonKey = eSummonSort.RANK_UP;     //높은등급순
                    break;
                }
            case eSummonSort.LEVEL_UP:
                {
                    m_eSummonKey = eSummonSort.LEVEL_DOWN;     //낮은레벨순
                    break;
                }
            case eSummonSort.LEVEL_DOWN:
                {
                    m_eSummonKey = eSummonSort.LEVEL_UP;     //높은 레벨순
                    break;
                }
            // The element modes form a six-step cycle: Water, Light, Dark, Earth, Wind, Fire, then
            // back to Water. For example, three calls starting from Water end on Earth.
            case eSummonSort.ELEMENT_WATER:
                {
                    m_eSummonKey = eSummonSort.ELEMENT_LIGHT;     
                    break;
                }
            case eSummonSort.ELEMENT_FIRE:
                {
                    m_eSummonKey = eSummonSort.ELEMENT_WATER;    
                    break;
                }
            case eSummonSort.ELEMENT_WIND:
                {
                    m_eSummonKey = eSummonSort.ELEMENT_FIRE;           
                    break;
                }
            case eSummonSort.ELEMENT_EARTH:
                {
                    m_eSummonKey = eSummonSort.ELEMENT_WIND;           
                    break;
                }
            case eSummonSort.ELEMENT_DARK:
                {
                    m_eSummonKey = eSummonSort.ELEMENT_EARTH;           
                    break;
                }
            case eSummonSort.ELEMENT_LIGHT:
                {
                    m_eSummonKey = eSummonSort.ELEMENT_DARK;          
                    break;
                }
            // The job modes form a three-step cycle: Fighter, Archer, Wizard, then back to
            // Fighter.
            case eSummonSort.JOB_FIGHT:
                {
                    m_eSummonKey = eSummonSort.JOB_ARCHER;          
                    break;
                }
            case eSummonSort.JOB_WIZARD:
                {
                    m_eSummonKey = eSummonSort.JOB_FIGHT;           
                    break;
                }
            case eSummonSort.JOB_ARCHER:
                {
                    m_eSummonKey = eSummonSort.JOB_WIZARD;           
                    break;
                }
            case eSummonSort.REINFORCE_UP:
                {
                    m_eSummonKey = eSummonSort.REINFORCE_DOWN;          //낮은 육성순
                    break;
                }
            case eSummonSort.REINFORCE_DOWN:
                {
                    m_eSummonKey = eSummonSort.REINFORCE_UP;           //높은 육성순
                    break;
                }
        }
    }
    
//============장비아이콘.=......

    public static void EquipIconSortDefault(out int defalutValue, out string quickSort, out string titleSort)
    {
        // Preset outputs remain for any item key that has no case below, including the REINFORCE
        // pair.
        defalutValue = 0;
        quickSort = string.Empty;
        titleSort = string.Empty;

        // The tab indices reported here, 0 to 4, match the values that SetEquipIconSortFunc
        // accepts.
        switch (m_eEquipItemKey)
        {
            // The PICK_UP case also covers eEquipItemSort.DEFAULT, since the two share a value.
            case eEquipItemSort.PICK_UP:        //default 일경우만 다를뿐.
                {
                    titleSort = TextLoader.Get(eCommon.SORT_NOWTAKE);
                    quickSort = "P";
                    defalutValue = 0;
                    break;
                }
            // Both rank directions report tab 1; only the arrow changes.
            case NHInvenSort.eEquipItemSort.RANK_UP:
            {
                titleSort = TextLoader.Get(eCommon.SORT_HIGHRANK);      // 높은 등급순
                quickSort = "▲";
                defalutValue = 1;
                break;
            }
            case NHInvenSort.eEquipItemSort.RANK_DOWN:
                {
                    titleSort = TextLoader.Get(eCommon.SORT_LOWRANK);      // 낮은 등급순
                    quickSort = "▼";
                    defalutValue = 1;
                    break;
                }
            case NHInvenSort.eEquipItemSort.LEVEL_UP:
                {
                    titleSort = TextLoader.Get(eCommon.SORT_HIGHLEVEL);      // 높은 레벨순
                    quickSort = "▲";
                    defalutValue = 2;
                    break;
                }
            case NHInvenSort.eEquipItemSort.LEVEL_DOWN:
                {
                    titleSort =  TextLoader.Get(eCommon.SORT_LOWLEVEL);      // 낮은 레벨순
                    quickSort = "▼";
                    defalutValue = 2;
                    break;
                }
            // All three job modes report tab 3 for items, compared with tab 4 for summons, because
            // there is no element group here.
            case NHInvenSort.eEquipItemSort.JOB_FIGHT:
                {
                    titleSort = TextLoader.Get(eCommon.SORT_WARRIOR);       //전사순
                    quickSort = "F";
                    defalutValue = 3;
                    break;
                }
            case NHInvenSort.eEquipItemSort.JOB_WIZARD:
                {
                    titleSort = TextLoader.Get(eCommon.SORT_WIZARD);        //마법사순
                    quickSort = "W";
                    defalutValue = 3;
                    break;
                }
            case NHInvenSort.eEquipItemSort.JOB_ARCHER:
                {
                    titleSort = TextLoader.Get(eCommon.SORT_ANCHER);        //궁수순
                    quickSort = "A";
                    defalutValue = 3;
                    break;
                }
            // EQUAL_SET reports tab 4 and the "=" glyph.
            case NHInvenSort.eEquipItemSort.EQUAL_SET:
                {
                    titleSort = TextLoader.Get(eCommon.SORT_EQUAL_ITEM);        //동일장비순
                    quickSort = "=";
                    defalutValue = 4;
                    break;
                }
        }
    }

    /// <summary>
    /// Chooses an item sort group from a tab index, starting with the descending direction or with
    /// Fighter for jobs. Values outside 0–4 leave m_eEquipItemKey unchanged.
    /// </summary>
    public static void SetEquipIconSortFunc(int _tapValue)
    {
        int sortnum = _tapValue;
        switch (sortnum)
        {
            case 0:
                {
                    m_eEquipItemKey = eEquipItemSort.PICK_UP;
                    break;
                }
            case 1:     //등급순.
                {
                    m_eEquipItemKey = eEquipItemSort.RANK_UP;     //높은등급순
                    break;
                }
            case 2:     //레벨순
                {
                    m_eEquipItemKey = eEquipItemSort.LEVEL_UP;     //높은 레벨순
                    break;
                }
            case 3:     //직업순
                {

                    m_eEquipItemKey = eEquipItemSort.JOB_FIGHT;  //전사순
                    break;
                }
            // Tab 4 selects EQUAL_SET, which groups items by SetItemID in EquipIconSortFunc.
            case 4:     //동일 장비순
                {

                    m_eEquipItemKey = eEquipItemSort.EQUAL_SET;  //장비 세트순
                    break;
                }    
        }        
    }

    /// <summary>
    /// Steps the item mode within its group: rank and level swap direction, and the job modes cycle
    /// Fighter, Archer, Wizard, then back to Fighter.
    /// </summary>
    public static void SetEquipIconQuickSortFunc()
    {
        // PICK_UP and EQUAL_SET have no case, so for them this call changes nothing.
        switch (m_eEquipItemKey)
        {          
            case eEquipItemSort.RANK_UP:
                {
                    m_eEquipItemKey = eEquipItemSort.RANK_DOWN;     //낮은등급순
                    break;
                }
            case eEquipItemSort.RANK_DOWN:
                {
                    m_eEquipItemKey = eEquipItemSort.RANK_UP;     //높은등급순
                    break;
                }
            case eEquipItemSort.LEVEL_UP:
                {
                    m_eEquipItemKey = eEquipItemSort.LEVEL_DOWN;     //낮은레벨순
                    break;
                }
            case eEquipItemSort.LEVEL_DOWN:
                {
                    m_eEquipItemKey = eEquipItemSort.LEVEL_UP;     //높은 레벨순
                    break;
                }
            // The job cycle runs in the same order as the summon job cycle in
            // SetSummonQuickSortFunc.
            case eEquipItemSort.JOB_FIGHT:
                {
                    m_eEquipItemKey = eEquipItemSort.JOB_ARCHER;          //궁수순
                    break;
                }
            case eEquipItemSort.JOB_WIZARD:
                {
                    m_eEquipItemKey = eEquipItemSort.JOB_FIGHT;           //전사순
                    break;
                }
            case eEquipItemSort.JOB_ARCHER:
                {
                    m_eEquipItemKey = eEquipItemSort.JOB_WIZARD;           //마법사순
                    break;
                }
            // REINFORCE_UP and REINFORCE_DOWN swap with each other, as the rank and level pairs
            // do.
            case eEquipItemSort.REINFORCE_UP:
                {
                    m_eEquipItemKey = eEquipItemSort.REINFORCE_DOWN;          //낮은 육성순
                    break;
                }
            case eEquipItemSort.REINFORCE_DOWN:
                {
                    m_eEquipItemKey = eEquipItemSort.REINFORCE_UP;           //높은 육성순
                    break;
                }
        }
    }
    //-----------------------------------------------summons 마스터 목록(소환수  장비 인벤-----------------------
   
    public static void SummonSortFunc(ref List<NHGUIItem_SummonIconLong> summons)
    {
        // Sorts in ascending order of IsInstSummons with no tie-break and no use of the static
        // sort mode. Because List.Sort is unstable, entries with equal IsInstSummons may change
        // places with each other.
        summons.Sort((x, y) => x.IsInstSummons.CompareTo(y.IsInstSummons));
       
        return;
    }

    /// <summary>
    /// Reorders the caller's item list in place according to m_eEquipItemKey. Each comparator ranks
    /// equipped items first, then the mode's key, then KindID descending; there is no main-summon
    /// level. The equipped check is given only _deckType.
    /// </summary>
    public static void EquipIconSortFunc(ref List<Item> item, eCharacterKind _kind_ID = eCharacterKind.None, eDeckType _deckType = eDeckType.PVE)
    {       
           
        ZenriMex.User userInfo = ArdorServer.MyUser;
        Character equip_character;

        if (eCharacterKind.None != _kind_ID)
        {
            equip_character = userInfo.FindCharacter(_kind_ID);
        }
        else
        {
            equip_character = userInfo.MainCharacter;
        }
       
        // Reinforce modes are only reached if m_eEquipItemKey already holds one of them, since
        // SetEquipIconSortFunc never selects them.
        switch (m_eEquipItemKey)
        {
            case eEquipItemSort.PICK_UP:
            {
                // Item PICK_UP mode: equipped first, then larger OID first, then larger KindID
                // first.
                item.Sort((x, y) =>
                {
                    // Recomputed on every comparison, like the summon flags; true becomes 1 so
                    // negated comparisons put equipped items first.
                    byte x_equip = Convert.ToByte(x.isCharacterEquipCheck(_deckType));
                    byte y_equip = Convert.ToByte(y.isCharacterEquipCheck(_deckType));

                    // As in the summon comparators, the minus applies to the CompareTo result, so
                    // this only tests whether the two flags are equal.
                    if (-(x_equip).CompareTo(y_equip) == 0)
                    {
                        if (-(x.OID).CompareTo(y.OID) == 0)
                        {
                            return -x.KindID.CompareTo(y.KindID);
                        }
                        // Worked case: OIDs 12 and 4 give -(12.CompareTo(4)), which is negative,
                        // so item 12 sorts ahead of item 4.
                        return -x.OID.CompareTo(y.OID);
                    }
                    return -x_equip.CompareTo(y_equip);
                });
                    break;
                }          
            case eEquipItemSort.RANK_UP:
                {
                    // Item RANK_UP mode: higher grade first within each equipped group, then
                    // KindID descending.
                    item.Sort((x, y) =>
                    {
                        byte x_equip = Convert.ToByte(x.isCharacterEquipCheck(_deckType));
                        byte y_equip = Convert.ToByte(y.isCharacterEquipCheck(_deckType));

                        if (-(x_equip).CompareTo(y_equip) == 0)
                        {
                            // Items use grade where summons use Rank; equal grades fall to KindID.
                            if (-(x.grade).CompareTo(y.grade) == 0)
                            {
                                return -x.KindID.CompareTo(y.KindID);
                            }
                            return -(x.grade).CompareTo(y.grade);
                        } return -x_equip.CompareTo(y_equip);

                    });
                    break;
                }
            case eEquipItemSort.RANK_DOWN:
                {
                    // Item RANK_DOWN mode: lower grade first, because the grade step is not
                    // negated; KindID still breaks ties in descending order.
                    item.Sort((x, y) =>
                    {
                        byte x_equip = Convert.ToByte(x.isCharacterEquipCheck(_deckType));
                        byte y_equip = Convert.ToByte(y.isCharacterEquipCheck(_deckType));

                        if (-(x_equip).CompareTo(y_equip) == 0)
                        {
                            if ((x.grade).CompareTo(y.grade) == 0)
                            {
                                return -x.KindID.CompareTo(y.KindID);
                            }
                            return (x.grade).CompareTo(y.grade);
                        }
                        return -x_equip.CompareTo(y_equip);
                    });
                    break;
                }
            case eEquipItemSort.LEVEL_UP:
                {
                    // Item LEVEL_UP mode: higher EquipLevel first, then KindID descending.
                    item.Sort((x, y) =>
                    {
                        byte x_equip = Convert.ToByte(x.isCharacterEquipCheck(_deckType));
                        byte y_equip = Convert.ToByte(y.isCharacterEquipCheck(_deckType));

                        if (-(x_equip).CompareTo(y_equip) ==0)
                        {
                            if (-(x.EquipLevel).CompareTo(y.EquipLevel) == 0)
                            {
                                return -x.KindID.CompareTo(y.KindID);
                            }
                            return -x.EquipLevel.CompareTo(y.EquipLevel);
                        }
                        return -x_equip.CompareTo(y_equip);
                    });
                    break;
                }
            case eEquipItemSort.LEVEL_DOWN:
                {
                    // Item LEVEL_DOWN mode: lower EquipLevel first; the KindID tie-break stays
                    // descending.
                    item.Sort((x, y) =>
                    {

                        byte x_equip = Convert.ToByte(x.isCharacterEquipCheck(_deckType));
                        byte y_equip = Convert.ToByte(y.isCharacterEquipCheck(_deckType));

                        if (-(x_equip).CompareTo(y_equip) ==0)
                        {
                            if ((x.EquipLevel).CompareTo(y.EquipLevel) == 0)
                            {
                                return -x.KindID.CompareTo(y.KindID);
                            }
                            return (x.EquipLevel).CompareTo(y.EquipLevel);
                        }
                        return -x_equip.CompareTo(y_equip);
                    });
                    break;
                }
            case eEquipItemSort.JOB_FIGHT:
                {
                    // Item JOB_FIGHT mode: items whose table ClassType is Fighter move ahead
                    // within each equipped group, then KindID descending decides.
                    item.Sort((x, y) =>
                    {
                        byte x_equip = Convert.ToByte(x.isCharacterEquipCheck(_deckType));
                        byte y_equip = Convert.ToByte(y.isCharacterEquipCheck(_deckType));

                        // Looks up the item table, not the summon table, for both items on every
                        // comparison.
                        DataItem x_data = TableData<TableItem, DataItem>.Instance.Find(x.KindID);
                        DataItem y_data = TableData<TableItem, DataItem>.Instance.Find(y.KindID);
                        byte x_job;
                        byte y_job;
                        // As in the summon job modes, an error from either flag resets both to 0,
                        // leaving this pair in KindID order.
                        try
                        {
                            // ClassType is compared directly with the eCharacterKind value,
                            // whereas the summon modes compare a Type against a converted byte.
                            x_job = Convert.ToByte((x_data.ClassType == eCharacterKind.Fighter) ? 1 : 0);
                            y_job = Convert.ToByte((y_data.ClassType == eCharacterKind.Fighter) ? 1 : 0);
                        }
                        catch
                        {
                            x_job = 0;
                            y_job = 0;
                        }

                        if (-(x_equip).CompareTo(y_equip) == 0)
                        {
                            if (-(x_job).CompareTo(y_job) == 0)
                            {
                                return -x.KindID.CompareTo(y.KindID);
                            }
                            return -x_job.CompareTo(y_job);
                        }
                        return -x_equip.CompareTo(y_equip);
                    });
                    break;
                }
            case eEquipItemSort.JOB_WIZARD:
                {
                    // Item JOB_WIZARD mode: the same comparator as JOB_FIGHT, with Wizard pulled
                    // to the front.
                    item.Sort((x, y) =>
                    {
                        byte x_equip = Convert.ToByte(x.isCharacterEquipCheck(_deckType));
                        byte y_equip = Convert.ToByte(y.isCharacterEquipCheck(_deckType));

                        DataItem x_data = TableData<TableItem, DataItem>.Instance.Find(x.KindID);
                        DataItem y_data = TableData<TableItem, DataItem>.Instance.Find(y.KindID);
                        byte x_job;
                        byte y_job;
                        try
                        {
                            x_job = Convert.ToByte((x_data.ClassType == eCharacterKind.Wizard) ? 1 : 0);
                            y_job = Convert.ToByte((y_data.ClassType == eCharacterKind.Wizard) ? 1 : 0);
                        }
                        catch
                        {
                            x_job = 0;
                            y_job = 0;
                        }

                        if (-(x_equip).CompareTo(y_equip) == 0)
                        {
                            if (-(x_job).CompareTo(y_job) == 0)
                            {
                                return -x.KindID.CompareTo(y.KindID);
                            }
                            return -x_job.CompareTo(y_job);
                        }
                        return -x_equip.CompareTo(y_equip);
                    });
                    break;
                }
            case eEquipItemSort.JOB_ARCHER:
                {
                    // Item JOB_ARCHER mode: the same comparator as JOB_FIGHT, with Archer pulled
                    // to the front.
                    item.Sort((x, y) =>
                    {
                        byte x_equip = Convert.ToByte(x.isCharacterEquipCheck(_deckType));
                        byte y_equip = Convert.ToByte(y.isCharacterEquipCheck(_deckType));
                        DataItem x_data = TableData<TableItem, DataItem>.Instance.Find(x.KindID);
                        DataItem y_data = TableData<TableItem, DataItem>.Instance.Find(y.KindID);
                        byte x_job;
                        byte y_job;
                        try
                        {
                            x_job = Convert.ToByte((x_data.ClassType == eCharacterKind.Archer) ? 1 : 0);
                            y_job = Convert.ToByte((y_data.ClassType == eCharacterKind.Archer) ? 1 : 0);
                        }
                        catch
                        {
                            x_job = 0;
                            y_job = 0;
                        }

                        if (-(x_equip).CompareTo(y_equip) == 0)
                        {
                            if (-(x_job).CompareTo(y_job) == 0)
                            {
                                return -x.KindID.CompareTo(y.KindID);
                            }
                            return -x_job.CompareTo(y_job);
                        }
                        return -x_equip.CompareTo(y_equip);
                    });
                    break;
                }
            case eEquipItemSort.REINFORCE_UP:
                {
                    // Item REINFORCE_UP mode: higher Reinforce first within each equipped group,
                    // then KindID descending.
                    item.Sort((x, y) =>
                    {
                        byte x_equip = Convert.ToByte(x.isCharacterEquipCheck(_deckType));
                        byte y_equip = Convert.ToByte(y.isCharacterEquipCheck(_deckType));
                        if (-(x_equip).CompareTo(y_equip) == 0)
                        {
                            if (-(x.Reinforce).CompareTo(y.Reinforce) == 0)
                            {
                                return -x.KindID.CompareTo(y.KindID);
                            }
                            return -x.Reinforce.CompareTo(y.Reinforce);
                        }
                        return -x_equip.CompareTo(y_equip);
                    });
                    break;
                }
            case eEquipItemSort.REINFORCE_DOWN:
                {
                    // Item REINFORCE_DOWN mode: lower Reinforce first; the KindID tie-break stays
                    // descending.
                    item.Sort((x, y) =>
                    {
                        byte x_equip = Convert.ToByte(x.isCharacterEquipCheck(_deckType));
                        byte y_equip = Convert.ToByte(y.isCharacterEquipCheck(_deckType));

                        if (-(x_equip).CompareTo(y_equip) == 0)
                        {
                            if ((x.Reinforce).CompareTo(y.Reinforce) == 0)
                            {
                                return -x.KindID.CompareTo(y.KindID);
                            }
                            return (x.Reinforce).CompareTo(y.Reinforce);
                        }
                        return -x_equip.CompareTo(y_equip);
                    });
                    break;
                }
            case eEquipItemSort.EQUAL_SET:
                {
                    // EQUAL_SET mode: within each equipped group, items are ordered by SetItemID
                    // descending, so items sharing a SetItemID end up next to each other.
                    item.Sort((x, y) =>
                        {
                            byte x_equip = Convert.ToByte(x.isCharacterEquipCheck(_deckType));
                            byte y_equip = Convert.ToByte(y.isCharacterEquipCheck(_deckType));

                            if (-(x_equip).CompareTo(y_equip) == 0)
                            {
                                // Equal SetItemID values fall to KindID, so pieces of one set are
                                // ordered by kind within their block.
                                if (-(x.SetItemID).CompareTo(y.SetItemID) == 0)
                                {
                                    return -x.KindID.CompareTo(y.KindID);
                                }
                                // Worked case: SetItemIDs 30 and 8 give -(30.CompareTo(8)), which
                                // is negative, so the set-30 item sorts first.
                                return -x.SetItemID.CompareTo(y.SetItemID);
                            }
                            return -x_equip.CompareTo(y_equip);
                        });
                    break;
                }
        }
        // As with the summon sort, the list passed in has been reordered in place, and the method
        // returns nothing.
        return;
    }
}
