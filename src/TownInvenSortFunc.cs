/*
 * Orders a player's list of Summons in place for the town inventory, using a sort key that is
 * either saved in PlayerPrefs or forced during certain tutorial steps. SummonSortKey picks the
 * key, and SummonSort reads it once and hands List.Sort one comparison delegate for that key.
 * Every delegate ranks in the same four tiers. Summons for which the user's GetMainSummonChkec is
 * true come first, then summons equipped in the relevant deck, then the key's own value, then
 * higher KindID. Which deck flag counts is decided from the UI state at the moment of the call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZenriMex;
using ProtoData;

/// <summary>
/// Town inventory sort function
/// </summary>
public static class TownInvenSortFunc
{
    /// <summary>
    /// Sort category
    /// </summary>
    public enum eCategory : int
    {
        Lately,
        Rank,
        Level,
        Element,
        Jobs,
        Reinforce
    }

    public enum eSummonSorting : int
    {
        /// <summary>
        /// Members are numbered 0 through 19 in declaration order. SummonSortKey casts the int
        /// saved under "SortKey" straight back to this type, so inserting or reordering members
        /// changes which sort an already saved value selects.
        /// </summary>
        HP,
        ATK,
        DEF,
        LUC,
        /// <summary>
        /// FIGHTER, WIZARD and ARCHER test a summon's class (the proto Type), and FIRE through DARK
        /// test its element. Each of them only splits matching from non-matching summons and does
        /// not order the values further.
        /// </summary>
        FIGHTER,
        WIZARD,
        ARCHER,
        FIRE,
        WATER,
        GROUND,
        WIND,
        LIGHT,
        DARK,
        /// <summary>
        /// Each UP and DOWN pair reads the same field. The UP form puts the larger value first and
        /// the DOWN form puts the smaller first, so UPLEVEL orders levels 30, 20, 10 and DOWNLEVEL
        /// orders them 10, 20, 30.
        /// </summary>
        UPLEVEL,
        DOWNLEVEL,
        UPRANK,
        DOWNRANK,
        UPREINFORCE,
        DOWNREINFORCE,
        /// <summary>
        /// PICKUP is what SummonSortKey forces during the tutorial steps it checks, and it orders
        /// by OID, larger first.
        /// </summary>
        PICKUP
    };

    /// <summary>
    /// The key is worked out again on every get and nothing is cached, so a newly saved preference
    /// or a change in tutorial state takes effect on the next SummonSort.
    /// </summary>
    public static eSummonSorting SummonSortKey
    {
        get
        {
            // Because && binds tighter than ||, tutorial 3 forces PICKUP whether or not
            // NowTutorialPlaying is true, while tutorial 5 forces it only while that flag is true.
            // The tutorial test comes before the saved preference, so a stored key cannot override
            // it.
            if (MyQuestMgr.Instance.NowTutorialNo == 3 ||
                MyQuestMgr.Instance.NowTutorialNo == 5 && MyQuestMgr.Instance.NowTutorialPlaying)
            {
                return eSummonSorting.PICKUP;
            }

            if (PlayerPrefs.HasKey("SortKey") == true)
            {
                // The stored int is cast without a range check. A value outside 0 to 19 matches no
                // case in SummonSort's switch, and that call then returns with the list untouched.
                return (eSummonSorting)PlayerPrefs.GetInt("SortKey");
            }

            // With no saved key the result is HP, which is member 0.
            return eSummonSorting.HP;
        }
    }

    /// <summary>
    /// Sorts the caller's list in place through List.Sort, and the ref parameter is only read. An
    /// empty or one-element list comes back unchanged. The list must not be null. With two or more
    /// elements, ZenriMexMgr.MyUser must be set, because every comparison calls
    /// user.GetMainSummonChkec.
    /// </summary>
    public static void SummonSort(ref List<Summons> list)
    {
        // The key is read once here, so the tutorial and PlayerPrefs lookups in SummonSortKey run
        // a single time per sort.
        eSummonSorting currentKey = SummonSortKey;

        bool bMainDeckEquip = true;
        // In the TW_PVPSet UI state the delegates test isEquipedInPvpDeck, and in every other
        // state they test isEquipedInMainDeck. Each delegate captures this flag, so it stays fixed
        // for the whole sort.
        if (UIStateMachine.StaticUIMachine.NowUIStateKey == eUIState.TW_PVPSet)
        {
            bMainDeckEquip = false;
        }

        // The user is captured once and shared by all the comparison delegates below.
        User user = ZenriMexMgr.MyUser;

        // In every case, a tier that returns nonzero decides the comparison and the lower tiers
        // are never consulted. Each tier negates CompareTo so that the larger value sorts earlier.
        // The only exception is the key tier of the three DOWN cases.
        switch (currentKey)
        {
            case eSummonSorting.HP:
                list.Sort(delegate(Summons x, Summons y)
                {
                    // Convert.ToByte on a bool yields 1 for true and 0 for false. Negating
                    // CompareTo on these bytes puts equipped summons (1) ahead of unequipped ones
                    // (0).
                    byte xEquiped = Convert.ToByte((bMainDeckEquip == false) ? x.isEquipedInPvpDeck : x.isEquipedInMainDeck);
                    byte yEquiped = Convert.ToByte((bMainDeckEquip == false) ? y.isEquipedInPvpDeck : y.isEquipedInMainDeck);

                    // 대표는 최상단에 표시하도록 변경
                    byte xEquiped2 = Convert.ToByte(user.GetMainSummonChkec(x.OID));
                    byte yEquiped2 = Convert.ToByte(user.GetMainSummonChkec(y.OID));

                    // Tier one: a summon with a true GetMainSummonChkec result outranks every
                    // summon without one, whatever its deck flag or HP. Two summons that are both
                    // true, or both false, fall through to the deck tier.
                    if (-(xEquiped2.CompareTo(yEquiped2)) == 0)
                    {
                        if (-(xEquiped.CompareTo(yEquiped)) == 0)
                        {
                            // Worked example: with equal main and deck flags, x.HP 500 against
                            // y.HP 300 gives CompareTo 1, negated to -1, so x comes before y.
                            // KindID decides only when the HP values are equal.
                            if (-(x.HP.CompareTo(y.HP)) == 0)
                            {
                                // List.Sort is not stable, so two summons that are equal on every
                                // tier, such as two copies with the same KindID and HP, may come
                                // out in either order on each sort.
                                return -(x.KindID.CompareTo(y.KindID));
                            }
                            else
                            {
                                return -(x.HP.CompareTo(y.HP));
                            }
                        }
                        else
                        {
                            return -(xEquiped.CompareTo(yEquiped));
                        }
                    }
                    else
                    {
                        return -(xEquiped2.CompareTo(yEquiped2));
                    }

                });
                break;
            // Same tiers as HP, with ATK as the third tier. For example, ATK 120 against 80 gives
            // -(1) = -1, so the 120 summon goes first.
            case eSummonSorting.ATK:
                list.Sort(delegate(Summons x, Summons y)
                {
                    byte xEquiped = Convert.ToByte((bMainDeckEquip == false) ? x.isEquipedInPvpDeck : x.isEquipedInMainDeck);
                    byte yEquiped = Convert.ToByte((bMainDeckEquip == false) ? y.isEquipedInPvpDeck : y.isEquipedInMainDeck);

                    // 대표는 최상단에 표시하도록 변경
                    byte xEquiped2 = Convert.ToByte(user.GetMainSummonChkec(x.OID));
                    byte yEquiped2 = Convert.ToByte(user.GetMainSummonChkec(y.OID));

                    if (-(xEquiped2.CompareTo(yEquiped2)) == 0)
                    {
                        if (-(xEquiped.CompareTo(yEquiped)) == 0)
                        {
                            if (-(x.ATK.CompareTo(y.ATK)) == 0)
                            {
                                return -(x.KindID.CompareTo(y.KindID));
                            }
                            else
                            {
                                return -(x.ATK.CompareTo(y.ATK));
                            }
                        }
                        else
                        {
                            return -(xEquiped.CompareTo(yEquiped));
                        }
                    }
                    else
                    {
                        return -(xEquiped2.CompareTo(yEquiped2));
                    }


                });
                break;
            // Same tiers with DEF as the stat. If two summons both have DEF 40, they tie there and
            // the one with KindID 1005 sorts above KindID 1002.
            case eSummonSorting.DEF:
                list.Sort(delegate(Summons x, Summons y)
                {
                    byte xEquiped = Convert.ToByte((bMainDeckEquip == false) ? x.isEquipedInPvpDeck : x.isEquipedInMainDeck);
                    byte yEquiped = Convert.ToByte((bMainDeckEquip == false) ? y.isEquipedInPvpDeck : y.isEquipedInMainDeck);

                    // 대표는 최상단에 표시하도록 변경
                    byte xEquiped2 = Convert.ToByte(user.GetMainSummonChkec(x.OID));
                    byte yEquiped2 = Convert.ToByte(user.GetMainSummonChkec(y.OID));

                    if (-(xEquiped2.CompareTo(yEquiped2)) == 0)
                    {
                        if (-(xEquiped.CompareTo(yEquiped)) == 0)
                        {
                            if (-(x.DEF.CompareTo(y.DEF)) == 0)
                            {
                                return -(x.KindID.CompareTo(y.KindID));
                            }
                            else
                            {
                                return -(x.DEF.CompareTo(y.DEF));
                            }
                        }
                        else
                        {
                            return -(xEquiped.CompareTo(yEquiped));
                        }
                    }
                    else
                    {
                        return -(xEquiped2.CompareTo(yEquiped2));
                    }

                });
                break;
            // Same tiers with LUC as the stat: main summon, then deck equipped, then higher LUC,
            // then higher KindID.
            case eSummonSorting.LUC:
                list.Sort(delegate(Summons x, Summons y)
                {
                    byte xEquiped = Convert.ToByte((bMainDeckEquip == false) ? x.isEquipedInPvpDeck : x.isEquipedInMainDeck);
                    byte yEquiped = Convert.ToByte((bMainDeckEquip == false) ? y.isEquipedInPvpDeck : y.isEquipedInMainDeck);

                    // 대표는 최상단에 표시하도록 변경
                    byte xEquiped2 = Convert.ToByte(user.GetMainSummonChkec(x.OID));
                    byte yEquiped2 = Convert.ToByte(user.GetMainSummonChkec(y.OID));

                    if (-(xEquiped2.CompareTo(yEquiped2)) == 0)
                    {
                        if (-(xEquiped.CompareTo(yEquiped)) == 0)
                        {
                            if (-(x.LUC.CompareTo(y.LUC)) == 0)
                            {
                                return -(x.KindID.CompareTo(y.KindID));
                            }
                            else
                            {
                                return -(x.LUC.CompareTo(y.LUC));
                            }
                        }
                        else
                        {
                            return -(xEquiped.CompareTo(yEquiped));
                        }
                    }
                    else
                    {
                        return -(xEquiped2.CompareTo(yEquiped2));
                    }


                });
                break;
            // Puts Fighter-class summons ahead of the rest within each equip tier. Inside each of
            // the two groups the order falls straight to KindID, larger first, and no stat is
            // consulted.
            case eSummonSorting.FIGHTER:
                list.Sort(delegate(Summons x, Summons y)
                {
                    byte xEquiped = Convert.ToByte((bMainDeckEquip == false) ? x.isEquipedInPvpDeck : x.isEquipedInMainDeck);
                    byte yEquiped = Convert.ToByte((bMainDeckEquip == false) ? y.isEquipedInPvpDeck : y.isEquipedInMainDeck);

                    // Proto info is looked up by KindID inside the comparison, so each summon's
                    // info is fetched once for every comparison it takes part in during a sort.
                    SummonsProtoInfo xProto = SummonsProto.GetSummonsInfo(x.KindID);
                    SummonsProtoInfo yProto = SummonsProto.GetSummonsInfo(y.KindID);

                    byte xType = 0, yType = 0;
                    // If reading either Type throws, for instance when a lookup yields no info,
                    // both flags are reset to 0. The pair then ties on class and is ordered by
                    // KindID alone, even if one of the two is a Fighter.
                    try
                    {
                        // Type is compared with the byte value of the enum member, and 1 marks a
                        // match. For example, x a Fighter and y not gives xType 1 and yType 0, so
                        // -(1) = -1 places x first.
                        xType = Convert.ToByte((xProto.Type == Convert.ToByte(eCharacterKind.Fighter)) ? 1 : 0);
                        yType = Convert.ToByte((yProto.Type == Convert.ToByte(eCharacterKind.Fighter)) ? 1 : 0);
                    }
                    catch
                    {
                        xType = 0;
                        yType = 0;
                    }

                    // 대표는 최상단에 표시하도록 변경
                    byte xEquiped2 = Convert.ToByte(user.GetMainSummonChkec(x.OID));
                    byte yEquiped2 = Convert.ToByte(user.GetMainSummonChkec(y.OID));
                    if (-(xEquiped2.CompareTo(yEquiped2)) == 0)
                    {
                        if (-(xEquiped.CompareTo(yEquiped)) == 0)
                        {
                            if (-(xType.CompareTo(yType)) == 0)
                            {
                                return -(x.KindID.CompareTo(y.KindID));
                            }
                            else
                            {
                                return -(xType.CompareTo(yType));
                            }
                        }
                        else
                        {
                            return -(xEquiped.CompareTo(yEquiped));
                        }
                    }
                    else
                    {
                        return -(xEquiped2.CompareTo(yEquiped2));
                    }
                });
                break;
            // Same as FIGHTER with eCharacterKind.Wizard as the matching class. This includes the
            // catch that zeroes both flags when a Type cannot be read.
            case eSummonSorting.WIZARD:
                list.Sort(delegate(Summons x, Summons y)
                {
                    byte xEquiped = Convert.ToByte((bMainDeckEquip == false) ? x.isEquipedInPvpDeck : x.isEquipedInMainDeck);
                    byte yEquiped = Convert.ToByte((bMainDeckEquip == false) ? y.isEquipedInPvpDeck : y.isEquipedInMainDeck);

                    SummonsProtoInfo xProto = SummonsProto.GetSummonsInfo(x.KindID);
                    SummonsProtoInfo yProto = SummonsProto.GetSummonsInfo(y.KindID);

                    byte xType = 0, yType = 0;
                    try
                    {
                        xType = Convert.ToByte((xProto.Type == Convert.ToByte(eCharacterKind.Wizard)) ? 1 : 0);
                        yType = Convert.ToByte((yProto.Type == Convert.ToByte(eCharacterKind.Wizard)) ? 1 : 0);
                    }
                    catch
                    {
                        xType = 0;
                        yType = 0;
                    }

                    // 대표는 최상단에 표시하도록 변경
                    byte xEquiped2 = Convert.ToByte(user.GetMainSummonChkec(x.OID));
                    byte yEquiped2 = Convert.ToByte(user.GetMainSummonChkec(y.OID));
                    if (-(xEquiped2.CompareTo(yEquiped2)) == 0)
                    {
                        if (-(xEquiped.CompareTo(yEquiped)) == 0)
                        {
                            if (-(xType.CompareTo(yType)) == 0)
                            {
                                return -(x.KindID.CompareTo(y.KindID));
                            }
                            else
                            {
                                return -(xType.CompareTo(yType));
                            }
                        }
                        else
                        {
                            return -(xEquiped.CompareTo(yEquiped));
                        }
                    }
                    else
                    {
                        return -(xEquiped2.CompareTo(yEquiped2));
                    }
                });
                break;
            // Same as FIGHTER with eCharacterKind.Archer as the matching class. Non-archers all
            // tie on the class tier and are ordered by KindID, larger first.
            case eSummonSorting.ARCHER:
                list.Sort(delegate(Summons x, Summons y)
                {
                    byte xEquiped = Convert.ToByte((bMainDeckEquip == false) ? x.isEquipedInPvpDeck : x.isEquipedInMainDeck);
                    byte yEquiped = Convert.ToByte((bMainDeckEquip == false) ? y.isEquipedInPvpDeck : y.isEquipedInMainDeck);

                    SummonsProtoInfo xProto = SummonsProto.GetSummonsInfo(x.KindID);
                    SummonsProtoInfo yProto = SummonsProto.GetSummonsInfo(y.KindID);

                    byte xType = 0, yType = 0;
                    try
                    {
                        xType = Convert.ToByte((xProto.Type == Convert.ToByte(eCharacterKind.Archer)) ? 1 : 0);
                        yType = Convert.ToByte((yProto.Type == Convert.ToByte(eCharacterKind.Archer)) ? 1 : 0);
                    }
                    catch
                    {
                        xType = 0;
                        yType = 0;
                    }

                    // 대표는 최상단에 표시하도록 변경
                    byte xEquiped2 = Convert.ToByte(user.GetMainSummonChkec(x.OID));
                    byte yEquiped2 = Convert.ToByte(user.GetMainSummonChkec(y.OID));
                    if (-(xEquiped2.CompareTo(yEquiped2)) == 0)
                    {
                        if (-(xEquiped.CompareTo(yEquiped)) == 0)
                        {
                            if (-(xType.CompareTo(yType)) == 0)
                            {
                                return -(x.KindID.CompareTo(y.KindID));
                            }
                            else
                            {
                                return -(xType.CompareTo(yType));
                            }
                        }
                        else
                        {
                            return -(xEquiped.CompareTo(yEquiped));
                        }
                    }
                    else
                    {
                        return -(xEquiped2.CompareTo(yEquiped2));
                    }
                });
                break;
            // The element cases mirror the class cases but test Element, and they have no
            // try/catch. An exception while reading xProto.Element or yProto.Element leaves the
            // delegate, and List.Sort reports it as an InvalidOperationException.
            case eSummonSorting.FIRE:
                list.Sort(delegate(Summons x, Summons y)
                {
                    byte xEquiped = Convert.ToByte((bMainDeckEquip == false) ? x.isEquipedInPvpDeck : x.isEquipedInMainDeck);
                    byte yEquiped = Convert.ToByte((bMainDeckEquip == false) ? y.isEquipedInPvpDeck : y.isEquipedInMainDeck);

                    SummonsProtoInfo xProto = SummonsProto.GetSummonsInfo(x.KindID);
                    SummonsProtoInfo yProto = SummonsProto.GetSummonsInfo(y.KindID);

                    // Example: x Fire and y Water gives xType 1 and yType 0, so with equal flags
                    // above it, x sorts first. Two non-Fire summons tie here and are ordered by
                    // KindID.
                    byte xType = Convert.ToByte((xProto.Element == Convert.ToByte(eElement.Fire)) ? 1 : 0);
                    byte yType = Convert.ToByte((yProto.Element == Convert.ToByte(eElement.Fire)) ? 1 : 0);

                    // 대표는 최상단에 표시하도록 변경
                    byte xEquiped2 = Convert.ToByte(user.GetMainSummonChkec(x.OID));
                    byte yEquiped2 = Convert.ToByte(user.GetMainSummonChkec(y.OID));
                    if (-(xEquiped2.CompareTo(yEquiped2)) == 0)
                    {
                        if (-(xEquiped.CompareTo(yEquiped)) == 0)
                        {
                            if (-(xType.CompareTo(yType)) == 0)
                            {
                                return -(x.KindID.CompareTo(y.KindID));
                            }
                            else
                            {
                                return -(xType.CompareTo(yType));
                            }
                        }
                        else
                        {
                            return -(xEquiped.CompareTo(yEquiped));
                        }
                    }
                    else
                    {
                        return -(xEquiped2.CompareTo(yEquiped2));
                    }
                });
                break;
            // Water summons rise to the top of each equip tier, and all other elements are ordered
            // only by KindID beneath them.
            case eSummonSorting.WATER:
                list.Sort(delegate(Summons x, Summons y)
                {
                    byte xEquiped = Convert.ToByte((bMainDeckEquip == false) ? x.isEquipedInPvpDeck : x.isEquipedInMainDeck);
                    byte yEquiped = Convert.ToByte((bMainDeckEquip == false) ? y.isEquipedInPvpDeck : y.isEquipedInMainDeck);

                    SummonsProtoInfo xProto = SummonsProto.GetSummonsInfo(x.KindID);
                    SummonsProtoInfo yProto = SummonsProto.GetSummonsInfo(y.KindID);

                    byte xType = Convert.ToByte((xProto.Element == Convert.ToByte(eElement.Water)) ? 1 : 0);
                    byte yType = Convert.ToByte((yProto.Element == Convert.ToByte(eElement.Water)) ? 1 : 0);

                    // 대표는 최상단에 표시하도록 변경
                    byte xEquiped2 = Convert.ToByte(user.GetMainSummonChkec(x.OID));
                    byte yEquiped2 = Convert.ToByte(user.GetMainSummonChkec(y.OID));
                    if (-(xEquiped2.CompareTo(yEquiped2)) == 0)
                    {
                        if (-(xEquiped.CompareTo(yEquiped)) == 0)
                        {
                            if (-(xType.CompareTo(yType)) == 0)
                            {
                                return -(x.KindID.CompareTo(y.KindID));
                            }
                            else
                            {
                                return -(xType.CompareTo(yType));
                            }
                        }
                        else
                        {
                            return -(xEquiped.CompareTo(yEquiped));
                        }
                    }
                    else
                    {
                        return -(xEquiped2.CompareTo(yEquiped2));
                    }
                });
                break;
            // GROUND matches the Earth member of eElement.
            case eSummonSorting.GROUND:
                list.Sort(delegate(Summons x, Summons y)
                {
                    byte xEquiped = Convert.ToByte((bMainDeckEquip == false) ? x.isEquipedInPvpDeck : x.isEquipedInMainDeck);
                    byte yEquiped = Convert.ToByte((bMainDeckEquip == false) ? y.isEquipedInPvpDeck : y.isEquipedInMainDeck);

                    SummonsProtoInfo xProto = SummonsProto.GetSummonsInfo(x.KindID);
                    SummonsProtoInfo yProto = SummonsProto.GetSummonsInfo(y.KindID);

                    byte xType = Convert.ToByte((xProto.Element == Convert.ToByte(eElement.Earth)) ? 1 : 0);
                    byte yType = Convert.ToByte((yProto.Element == Convert.ToByte(eElement.Earth)) ? 1 : 0);

                    // 대표는 최상단에 표시하도록 변경
                    byte xEquiped2 = Convert.ToByte(user.GetMainSummonChkec(x.OID));
                    byte yEquiped2 = Convert.ToByte(user.GetMainSummonChkec(y.OID));
                    if (-(xEquiped2.CompareTo(yEquiped2)) == 0)
                    {
                        if (-(xEquiped.CompareTo(yEquiped)) == 0)
                        {
                            if (-(xType.CompareTo(yType)) == 0)
                            {
                                return -(x.KindID.CompareTo(y.KindID));
                            }
                            else
                            {
                                return -(xType.CompareTo(yType));
                            }
                        }
                        else
                        {
                            return -(xEquiped.CompareTo(yEquiped));
                        }
                    }
                    else
                    {
                        return -(xEquiped2.CompareTo(yEquiped2));
                    }
                });
                break;

            // Same pattern as FIRE, with eElement.Wind as the matching element.
            case eSummonSorting.WIND:
                list.Sort(delegate(Summons x, Summons y)
                {
                    byte xEquiped = Convert.ToByte((bMainDeckEquip == false) ? x.isEquipedInPvpDeck : x.isEquipedInMainDeck);
                    byte yEquiped = Convert.ToByte((bMainDeckEquip == false) ? y.isEquipedInPvpDeck : y.isEquipedInMainDeck);

                    SummonsProtoInfo xProto = SummonsProto.GetSummonsInfo(x.KindID);
                    SummonsProtoInfo yProto = SummonsProto.GetSummonsInfo(y.KindID);

                    byte xType = Convert.ToByte((xProto.Element == Convert.ToByte(eElement.Wind)) ? 1 : 0);
                    byte yType = Convert.ToByte((yProto.Element == Convert.ToByte(eElement.Wind)) ? 1 : 0);

                    // 대표는 최상단에 표시하도록 변경
                    byte xEquiped2 = Convert.ToByte(user.GetMainSummonChkec(x.OID));
                    byte yEquiped2 = Convert.ToByte(user.GetMainSummonChkec(y.OID));
                    if (-(xEquiped2.CompareTo(yEquiped2)) == 0)
                    {
                        if (-(xEquiped.CompareTo(yEquiped)) == 0)
                        {
                            if (-(xType.CompareTo(yType)) == 0)
                            {
                                return -(x.KindID.CompareTo(y.KindID));
                            }
                            else
                            {
                                return -(xType.CompareTo(yType));
                            }
                        }
                        else
                        {
                            return -(xEquiped.CompareTo(yEquiped));
                        }
                    }
                    else
                    {
                        return -(xEquiped2.CompareTo(yEquiped2));
                    }
                });
                break;

            // Same pattern as FIRE, with eElement.Light as the matching element.
            case eSummonSorting.LIGHT:
                list.Sort(delegate(Summons x, Summons y)
                {
                    byte xEquiped = Convert.ToByte((bMainDeckEquip == false) ? x.isEquipedInPvpDeck : x.isEquipedInMainDeck);
                    byte yEquiped = Convert.ToByte((bMainDeckEquip == false) ? y.isEquipedInPvpDeck : y.isEquipedInMainDeck);

                    SummonsProtoInfo xProto = SummonsProto.GetSummonsInfo(x.KindID);
                    SummonsProtoInfo yProto = SummonsProto.GetSummonsInfo(y.KindID);

                    byte xType = Convert.ToByte((xProto.Element == Convert.ToByte(eElement.Light)) ? 1 : 0);
                    byte yType = Convert.ToByte((yProto.Element == Convert.ToByte(eElement.Light)) ? 1 : 0);

                    // 대표는 최상단에 표시하도록 변경
                    byte xEquiped2 = Convert.ToByte(user.GetMainSummonChkec(x.OID));
                    byte yEquiped2 = Convert.ToByte(user.GetMainSummonChkec(y.OID));
                    if (-(xEquiped2.CompareTo(yEquiped2)) == 0)
                    {
                        if (-(xEquiped.CompareTo(yEquiped)) == 0)
                        {
                            if (-(xType.CompareTo(yType)) == 0)
                            {
                                return -(x.KindID.CompareTo(y.KindID));
                            }
                            else
                            {
                                return -(xType.CompareTo(yType));
                            }
                        }
                        else
                        {
                            return -(xEquiped.CompareTo(yEquiped));
                        }
                    }
                    else
                    {
                        return -(xEquiped2.CompareTo(yEquiped2));
                    }
                });
                break;

            // Same pattern as FIRE, with eElement.Dark as the matching element.
            case eSummonSorting.DARK:
                list.Sort(delegate(Summons x, Summons y)
                {
                    byte xEquiped = Convert.ToByte((bMainDeckEquip == false) ? x.isEquipedInPvpDeck : x.isEquipedInMainDeck);
                    byte yEquiped = Convert.ToByte((bMainDeckEquip == false) ? y.isEquipedInPvpDeck : y.isEquipedInMainDeck);

                    SummonsProtoInfo xProto = SummonsProto.GetSummonsInfo(x.KindID);
                    SummonsProtoInfo yProto = SummonsProto.GetSummonsInfo(y.KindID);

                    byte xType = Convert.ToByte((xProto.Element == Convert.ToByte(eElement.Dark)) ? 1 : 0);
                    byte yType = Convert.ToByte((yProto.Element == Convert.ToByte(eElement.Dark)) ? 1 : 0);

                    // 대표는 최상단에 표시하도록 변경
                    byte xEquiped2 = Convert.ToByte(user.GetMainSummonChkec(x.OID));
                    byte yEquiped2 = Convert.ToByte(user.GetMainSummonChkec(y.OID));
                    if (-(xEquiped2.CompareTo(yEquiped2)) == 0)
                    {
                        if (-(xEquiped.CompareTo(yEquiped)) == 0)
                        {
                            if (-(xType.CompareTo(yType)) == 0)
                            {
                                return -(x.KindID.CompareTo(y.KindID));
                            }
                            else
                            {
                                return -(xType.CompareTo(yType));
                            }
                        }
                        else
                        {
                            return -(xEquiped.CompareTo(yEquiped));
                        }
                    }
                    else
                    {
                        return -(xEquiped2.CompareTo(yEquiped2));
                    }
                });
                break;

            // Within each equip tier, higher Level comes first. For example, Level 30 against 12
            // gives -(1) = -1, so the level-30 summon leads.
            case eSummonSorting.UPLEVEL:
                list.Sort(delegate(Summons x, Summons y)
                {
                    byte xEquiped = Convert.ToByte((bMainDeckEquip == false) ? x.isEquipedInPvpDeck : x.isEquipedInMainDeck);
                    byte yEquiped = Convert.ToByte((bMainDeckEquip == false) ? y.isEquipedInPvpDeck : y.isEquipedInMainDeck);

                    // 대표는 최상단에 표시하도록 변경
                    byte xEquiped2 = Convert.ToByte(user.GetMainSummonChkec(x.OID));
                    byte yEquiped2 = Convert.ToByte(user.GetMainSummonChkec(y.OID));

                    if (-(xEquiped2.CompareTo(yEquiped2)) == 0)
                    {
                        if (-(xEquiped.CompareTo(yEquiped)) == 0)
                        {
                            if (-(x.Level.CompareTo(y.Level)) == 0)
                            {
                                return -(x.KindID.CompareTo(y.KindID));
                            }
                            else
                            {
                                return -(x.Level.CompareTo(y.Level));
                            }
                        }
                        else
                        {
                            return -(xEquiped.CompareTo(yEquiped));
                        }
                    }
                    else
                    {
                        return -(xEquiped2.CompareTo(yEquiped2));
                    }

                });
                break;
            case eSummonSorting.DOWNLEVEL:
                list.Sort(delegate(Summons x, Summons y)
                {
                    byte xEquiped = Convert.ToByte((bMainDeckEquip == false) ? x.isEquipedInPvpDeck : x.isEquipedInMainDeck);
                    byte yEquiped = Convert.ToByte((bMainDeckEquip == false) ? y.isEquipedInPvpDeck : y.isEquipedInMainDeck);


                    // 대표는 최상단에 표시하도록 변경
                    byte xEquiped2 = Convert.ToByte(user.GetMainSummonChkec(x.OID));
                    byte yEquiped2 = Convert.ToByte(user.GetMainSummonChkec(y.OID));

                    if (-(xEquiped2.CompareTo(yEquiped2)) == 0)
                    {
                        if (-(xEquiped.CompareTo(yEquiped)) == 0)
                        {
                            if (-(x.Level.CompareTo(y.Level)) == 0)
                            {
                                return -(x.KindID.CompareTo(y.KindID));
                            }
                            else
                            {
                                // This result is not negated, unlike the other tiers. x.Level 10
                                // against y.Level 20 gives CompareTo -1, which is returned as is,
                                // so the lower level comes first. The KindID tie-break above still
                                // puts the larger KindID first.
                                return (x.Level.CompareTo(y.Level));
                            }
                        }
                        else
                        {
                            return -(xEquiped.CompareTo(yEquiped));
                        }
                    }
                    else
                    {
                        return -(xEquiped2.CompareTo(yEquiped2));
                    }
                });
                break;
            // Within each equip tier, higher Rank comes first, so Rank 5 sorts ahead of Rank 3.
            case eSummonSorting.UPRANK:
                list.Sort(delegate(Summons x, Summons y)
                {
                    byte xEquiped = Convert.ToByte((bMainDeckEquip == false) ? x.isEquipedInPvpDeck : x.isEquipedInMainDeck);
                    byte yEquiped = Convert.ToByte((bMainDeckEquip == false) ? y.isEquipedInPvpDeck : y.isEquipedInMainDeck);

                    // 대표는 최상단에 표시하도록 변경
                    byte xEquiped2 = Convert.ToByte(user.GetMainSummonChkec(x.OID));
                    byte yEquiped2 = Convert.ToByte(user.GetMainSummonChkec(y.OID));

                    if (-(xEquiped2.CompareTo(yEquiped2)) == 0)
                    {
                        if (-(xEquiped.CompareTo(yEquiped)) == 0)
                        {
                            if (-(x.Rank.CompareTo(y.Rank)) == 0)
                            {
                                return -(x.KindID.CompareTo(y.KindID));
                            }
                            else
                            {
                                return -(x.Rank.CompareTo(y.Rank));
                            }
                        }
                        else
                        {
                            return -(xEquiped.CompareTo(yEquiped));
                        }
                    }
                    else
                    {
                        return -(xEquiped2.CompareTo(yEquiped2));
                    }
                });
                break;
            case eSummonSorting.DOWNRANK:
                list.Sort(delegate(Summons x, Summons y)
                {
                    byte xEquiped = Convert.ToByte((bMainDeckEquip == false) ? x.isEquipedInPvpDeck : x.isEquipedInMainDeck);
                    byte yEquiped = Convert.ToByte((bMainDeckEquip == false) ? y.isEquipedInPvpDeck : y.isEquipedInMainDeck);

                    // 대표는 최상단에 표시하도록 변경
                    byte xEquiped2 = Convert.ToByte(user.GetMainSummonChkec(x.OID));
                    byte yEquiped2 = Convert.ToByte(user.GetMainSummonChkec(y.OID));

                    if (-(xEquiped2.CompareTo(yEquiped2)) == 0)
                    {
                        if (-(xEquiped.CompareTo(yEquiped)) == 0)
                        {
                            if (-(x.Rank.CompareTo(y.Rank)) == 0)
                            {
                                return -(x.KindID.CompareTo(y.KindID));
                            }
                            else
                            {
                                // Not negated, so the lower Rank comes first: Rank 3 against Rank
                                // 5 gives -1 and x stays ahead. Equal ranks still fall to KindID,
                                // larger first.
                                return (x.Rank.CompareTo(y.Rank));
                            }
                        }
                        else
                        {
                            return -(xEquiped.CompareTo(yEquiped));
                        }
                    }
                    else
                    {
                        return -(xEquiped2.CompareTo(yEquiped2));
                    }
                });
                break;
            // Within each equip tier, higher ReinforcePoint comes first, and equal points are
            // ordered by KindID, larger first.
            case eSummonSorting.UPREINFORCE:
                list.Sort(delegate(Summons x, Summons y)
                {
                    byte xEquiped = Convert.ToByte((bMainDeckEquip == false) ? x.isEquipedInPvpDeck : x.isEquipedInMainDeck);
                    byte yEquiped = Convert.ToByte((bMainDeckEquip == false) ? y.isEquipedInPvpDeck : y.isEquipedInMainDeck);

                    // 대표는 최상단에 표시하도록 변경
                    byte xEquiped2 = Convert.ToByte(user.GetMainSummonChkec(x.OID));
                    byte yEquiped2 = Convert.ToByte(user.GetMainSummonChkec(y.OID));

                    if (-(xEquiped2.CompareTo(yEquiped2)) == 0)
                    {
                        if (-(xEquiped.CompareTo(yEquiped)) == 0)
                        {
                            if (-(x.ReinforcePoint.CompareTo(y.ReinforcePoint)) == 0)
                            {
                                return -(x.KindID.CompareTo(y.KindID));
                            }
                            else
                            {
                                return -(x.ReinforcePoint.CompareTo(y.ReinforcePoint));
                            }
                        }
                        else
                        {
                            return -(xEquiped.CompareTo(yEquiped));
                        }
                    }
                    else
                    {
                        return -(xEquiped2.CompareTo(yEquiped2));
                    }
                });
                break;
            case eSummonSorting.DOWNREINFORCE:
                list.Sort(delegate(Summons x, Summons y)
                {
                    byte xEquiped = Convert.ToByte((bMainDeckEquip == false) ? x.isEquipedInPvpDeck : x.isEquipedInMainDeck);
                    byte yEquiped = Convert.ToByte((bMainDeckEquip == false) ? y.isEquipedInPvpDeck : y.isEquipedInMainDeck);

                    // 대표는 최상단에 표시하도록 변경
                    byte xEquiped2 = Convert.ToByte(user.GetMainSummonChkec(x.OID));
                    byte yEquiped2 = Convert.ToByte(user.GetMainSummonChkec(y.OID));

                    if (-(xEquiped2.CompareTo(yEquiped2)) == 0)
                    {
                        if (-(xEquiped.CompareTo(yEquiped)) == 0)
                        {
                            if (-(x.ReinforcePoint.CompareTo(y.ReinforcePoint)) == 0)
                            {
                                return -(x.KindID.CompareTo(y.KindID));
                            }
                            else
                            {
                                // Not negated, so the smaller ReinforcePoint comes first. For
                                // example, 0 against 7 gives -1 and the unreinforced summon leads.
                                return (x.ReinforcePoint.CompareTo(y.ReinforcePoint));
                            }
                        }
                        else
                        {
                            return -(xEquiped.CompareTo(yEquiped));
                        }
                    }
                    else
                    {
                        return -(xEquiped2.CompareTo(yEquiped2));
                    }
                });
                break;
            // Orders by OID rather than by any stat, after the same main-summon and deck tiers as
            // every other case.
            case eSummonSorting.PICKUP:
                list.Sort(delegate(Summons x, Summons y)
                {
                    byte xEquiped = Convert.ToByte((bMainDeckEquip == false) ? x.isEquipedInPvpDeck : x.isEquipedInMainDeck);
                    byte yEquiped = Convert.ToByte((bMainDeckEquip == false) ? y.isEquipedInPvpDeck : y.isEquipedInMainDeck);

                    // 대표는 최상단에 표시하도록 변경
                    byte xEquiped2 = Convert.ToByte(user.GetMainSummonChkec(x.OID));
                    byte yEquiped2 = Convert.ToByte(user.GetMainSummonChkec(y.OID));

                    if (-(xEquiped2.CompareTo(yEquiped2)) == 0)
                    {
                        if (-(xEquiped.CompareTo(yEquiped)) == 0)
                        {
                            // KindID is reached only when two OIDs compare equal.
                            if (-(x.OID.CompareTo(y.OID)) == 0)
                            {
                                return -(x.KindID.CompareTo(y.KindID));
                            }
                            else
                            {
                                // Larger OID first: OIDs 42 and 17 give -(1) = -1, so 42 sorts
                                // ahead of 17.
                                return -(x.OID.CompareTo(y.OID));
                            }
                        }
                        else
                        {
                            return -(xEquiped.CompareTo(yEquiped));
                        }
                    }
                    else
                    {
                        return -(xEquiped2.CompareTo(yEquiped2));
                    }
                });
                break;
        }
    }
}
