/*
 * Builds a popup that shows the main character's combat stats and passive bonuses summed per buff
 * type, for either the PVE or the PVP setup. SetStatInfo is reached through ShowWindow via slot 49
 * of deleCall. It clears the per-type totals and the entry list, then collects buff records from
 * three sources: innate passives the user's level has unlocked, the options of each equipped item,
 * and the deck leader's skill. Each record is scaled by PassiveTotalValue, summed into m_BuffInfo
 * and kept in m_PCPInfos with a source label. TotalPrintFunc writes the totals to cached labels,
 * and the public Passive_* handlers filter m_PCPInfos by buff group to list the contributing
 * entries in a detail panel. OpenFunc and CloseFunc register and remove the window with the UI
 * state machine.
 */
using System.Collections.Generic;
using ZenriMex;
using ProtoData;
using System;
using System.Text;

/// <summary>
/// The public Passive_* and close methods take no arguments and read state filled by the last
/// SetStatInfo, so they show current data only after a ShowWindow call has run it.
/// </summary>
public class InDetailStatInfo : GUIPopupWindow
{
    /// <summary>
    /// Root whose child hierarchy FindInfoLabels searches for the Label_Info_ objects.
    /// </summary>
    public UnityEngine.GameObject Parent;
    /// <summary>
    /// Receives the ATK value from the stat info of the chosen deck type; DEF, HP and LUC below are
    /// filled the same way at the end of SetStatInfo.
    /// </summary>
    public UILabel m_ATK;
    public UILabel m_DEF;
    public UILabel m_HP;
    public UILabel m_LUC;
    public UnityEngine.GameObject m_ScrollParent;
    /// <summary>
    /// Init sets its panel depth one above the event root, which places it below the passive detail
    /// panel.
    /// </summary>
    public UIScrollView m_Scroll;
    /// <summary>
    /// Detail panel that PassiveEnable shows over the scroll view; SetStatInfo hides it again on
    /// every run.
    /// </summary>
    public DetailPassive PassiveItem;

    [Serializable]
    public struct DetailPassive
    {
        public UIPanel Parent;
        public UILabel Title;
        /// <summary>
        /// PassiveEnable only clears this list; the entry lines themselves are written into Desc.
        /// </summary>
        public UITextList TextList;
        public UILabel Desc;
    }

    /// <summary>
    /// Pairs a source label (the INNATE_TXT, STORE_ITEM or LEADERSKILL_TXT string) with the buff
    /// record it came from; Passive_Detail and PassiveEnable read both parts.
    /// </summary>
    public struct BFSKillInfo
    {
        public string Name;
        public SummonsBFSKillInfo PCPInfo;

        public BFSKillInfo(string name, SummonsBFSKillInfo info)
        {
            Name = name;
            PCPInfo = info;
        }
    }

    /// <summary>
    /// Every buff record found by the last SetStatInfo, in collection order: unlocked innate
    /// passives, then equipment options, then the leader skill. Init clears it.
    /// </summary>
    List<BFSKillInfo> m_PCPInfos = new List<BFSKillInfo>();
    /// <summary>
    /// Running total per buff type after PassiveTotalValue scaling; a type gets a key only once a
    /// record of that type has been found.
    /// </summary>
    private Dictionary<eBuffType, float> m_BuffInfo = new Dictionary<eBuffType, float>();
    /// <summary>
    /// Value labels cached once by FindInfoLabels; TotalPrintFunc indexes up to 33, so index n must
    /// hold the label of Label_Info_(n+1).
    /// </summary>
    List<UILabel> InfoTxts = new List<UILabel>();

    /// <summary>
    /// Without a UI state machine, nothing is registered in deleCall and the window is not moved.
    /// </summary>
    protected void Awake()
    {
        if (UIStateMachine.StaticUIMachine == null)
            return;

        // Slot 49 of the base class's deleCall table now routes ShowWindow(49, ...) to
        // SetStatInfo.
        deleCall[49] = SetStatInfo;

        // Reparents this window under the state machine's event root, whose depth Init later uses
        // to stack the scroll and passive panels.
        UIStateMachine.StaticUIMachine.MoveToContentsRoot(UIStateMachine.StaticUIMachine.rootEvent.transform, transform);
    }

    /// <summary>
    /// The base call receives none of arg1 to arg3 or localPositionZ; only the handler stored at
    /// deleCall[type] receives the three arguments.
    /// </summary>
    public override void ShowWindow(int type, object arg1 = null, object arg2 = null, object arg3 = null, float localPositionZ = 0)
    {
        base.ShowWindow(null, null, 0);
        // Moves this object and its children onto the UIEvent layer before the handler fills them.
        UIStateMachine.ChangeLayersRecursively(transform, "UIEvent");

        deleCall[type](arg1, arg2, arg3);
    }

    /// <summary>
    /// arg1 selects the setup: null or true uses the main deck, PVE stats and normal equipment
    /// slots, while false uses the PVP deck, PVP stats and PVP slots. arg2 and arg3 are not read.
    /// </summary>
    void SetStatInfo(object arg1 = null, object arg2 = null, object arg3 = null)
    {
        bool Mainsummons = true;

        if (arg1 != null)
        {
            // A non-null arg1 that is not a bool throws InvalidCastException here.
            Mainsummons = (bool)arg1;
        }

        // Must run before any collection, so totals and entries from an earlier opening are not
        // added to again.
        Init();

        NGUITools.SetActive(PassiveItem.Parent.gameObject, false);

        // Registers the close action and activates the window before it is filled.
        OpenFunc();

        UserStatInfo mainStatInfo;

        User user = ZenriMexMgr.MyUser;
        int Lv = user.Level;

        // The deck chosen here supplies the leader skill, the last source collected.
        SummonsDeck Maindeck = !Mainsummons ? user.PVPDeck : user.MainDeck;
        eCharacterKind MainKind = user.MainCharacter.KindID;
        // The ATK, DEF, HP and LUC labels come from this call, not from the passive totals
        // computed below.
        mainStatInfo = user.ToCharacterStatInfo(!Mainsummons ? eDeckType.PVP : eDeckType.PVE);
        Item[] MainET = !Mainsummons ? user.MainCharacter.ItemEquipSlotsPvp : user.MainCharacter.ItemEquipSlots;
        
        List<PCASKillProtoInfo> PCASInfo = PCASkillProto.GetInfoList((byte)MainKind);
        List<PCPSKillProtoInfo> ordinaryInfo = PCPSkillProto.GetInfoList((byte)MainKind);
        // Only innate passives whose opening level is at or below the user level count; at level
        // 10, a passive with opening level 10 is included and one with 11 is not.
        List<PCPSKillProtoInfo> temporary = ordinaryInfo.FindAll(x => x.m_OepnLevel <= Lv);

        for (byte i = 0; i < temporary.Count; i++)
        {
            PCPSKillProtoInfo Temp = temporary[i];

            if (Temp != null)
            {

                // Each passive names up to three buff record IDs; any lookup that yields null is
                // skipped.
                SummonsBFSKillInfo bfs1 = SummonsBFSkillProto.GetBFSkillInfo(Temp.m_BufID1);
                SummonsBFSKillInfo bfs2 = SummonsBFSkillProto.GetBFSkillInfo(Temp.m_BufID2);
                SummonsBFSKillInfo bfs3 = SummonsBFSkillProto.GetBFSkillInfo(Temp.m_BufID3);

                if (bfs1 != null)
                {
                    // The total uses OptionVlu1 converted to float, while the entry keeps the
                    // whole record for the detail panel.
                    PassiveTotalValue((eBuffType)bfs1.Type, Convert.ToSingle(bfs1.OptionVlu1));
                    m_PCPInfos.Add(new BFSKillInfo(LocalizeArdor.GetUIString("INNATE_TXT", "UI_ST"), bfs1));
                }

                if (bfs2 != null)
                {
                    PassiveTotalValue((eBuffType)bfs2.Type, Convert.ToSingle(bfs2.OptionVlu1));
                    m_PCPInfos.Add(new BFSKillInfo(LocalizeArdor.GetUIString("INNATE_TXT", "UI_ST"), bfs2));
                }

                if (bfs3 != null)
                {
                    PassiveTotalValue((eBuffType)bfs3.Type, Convert.ToSingle(bfs3.OptionVlu1));
                    m_PCPInfos.Add(new BFSKillInfo(LocalizeArdor.GetUIString("INNATE_TXT", "UI_ST"), bfs3));
                }
            }
        }

        // Every non-null equipment slot contributes its item's second and third option fields as
        // buff record IDs, labelled with the STORE_ITEM string.
        for (byte i = 0; i < MainET.Length; i++)
        {
            Item temp = MainET[i];

            if (temp != null)
            {
                ItemProtoInfo item = ItemProto.GetItemInfo(temp.KindID);

                SummonsBFSKillInfo eb1 = SummonsBFSkillProto.GetBFSkillInfo(item.m_OptionVl2);
                SummonsBFSKillInfo eb2 = SummonsBFSkillProto.GetBFSkillInfo(item.m_OptionVl3);

                if (eb1 != null)
                {
                    PassiveTotalValue((eBuffType)eb1.Type, Convert.ToSingle(eb1.OptionVlu1));
                    m_PCPInfos.Add(new BFSKillInfo(LocalizeArdor.GetUIString("STORE_ITEM", "UI_ST"), eb1));
                }

                if (eb2 != null)
                {
                    PassiveTotalValue((eBuffType)eb2.Type, Convert.ToSingle(eb2.OptionVlu1));
                    m_PCPInfos.Add(new BFSKillInfo(LocalizeArdor.GetUIString("STORE_ITEM", "UI_ST"), eb2));
                }
            }
        }

        //mainDeck
        if (Maindeck.LeaderSummons != null)
        {
            //2019-03-19 (leaderSkill임으로 한개만 입력
            SummonsBFSKillInfo LeaderSkill = SummonsBFSkillProto.GetBFSkillInfo(Maindeck.LeaderSummons.leaderSkill);

            // Only the leader's single skill counts. A deck without a leader summon, or a leader
            // skill whose lookup is null, adds nothing.
            if (LeaderSkill != null)
            {
                PassiveTotalValue((eBuffType)LeaderSkill.Type, Convert.ToSingle(LeaderSkill.OptionVlu1));
                m_PCPInfos.Add(new BFSKillInfo(LocalizeArdor.GetUIString("LEADERSKILL_TXT", "UI_ST"), LeaderSkill));
            }
        }

        // Runs after all three sources are collected, so each label shows the complete sum.
        TotalPrintFunc();
        
        // n0 formats with group separators and no decimals; for example, 12345 becomes 12,345
        // under an en-US culture.
        m_ATK.text = string.Format("{0:n0}",mainStatInfo.m_ATK);
        m_DEF.text = string.Format("{0:n0}", mainStatInfo.m_DEF);
        m_HP.text = string.Format("{0:n0}", mainStatInfo.m_HP);
        m_LUC.text= string.Format("{0:n0}", mainStatInfo.m_LUC);
    }

    void SetStatInfoForUser(object arg1 = null, object arg2 = null, object arg3 = null)
    {

    }

    /// <summary>
    /// Clears both accumulators and stacks the panels: the scroll view one depth above the event
    /// root and the passive panel two above, so the detail panel draws over the scrolling list.
    /// </summary>
    void Init()
    {
        // Fills the label cache on the first call only.
        FindInfoLabels();

        m_BuffInfo.Clear();
        m_PCPInfos.Clear();

        m_Scroll.panel.depth = UIStateMachine.StaticUIMachine.rootEvent.depth+1;
        PassiveItem.Parent.depth = UIStateMachine.StaticUIMachine.rootEvent.depth+2;
    }

    /// <summary>
    /// Writes one total per label in a fixed order: resistance 0–1, stats 2–5, element 6–9, damage
    /// 10–15, time 16–22, buff and debuff 23–30, reward 31–33. The Passive_* handlers list entries
    /// by these same type groups.
    /// </summary>
    void TotalPrintFunc()
    {
        float Value = 0;

        //저항
        m_BuffInfo.TryGetValue(eBuffType.ResistancePer, out Value);
        // TryGetValue sets Value to 0 when the type has no total, so absent types show 0. Values
        // print as whole numbers, so a total of 12.3 appears as 12.
        InfoTxts[0].text = string.Format("{0:n0}", Value);

        Value = 0;
        m_BuffInfo.TryGetValue(eBuffType.DeBuff_ResistancePer, out Value);
        InfoTxts[1].text = string.Format("{0:n0}", Value);


        //능력치
        Value = 0;
        m_BuffInfo.TryGetValue(eBuffType.StatPlus, out Value);
        InfoTxts[2].text = string.Format("{0:n0}", Value);

        Value = 0;
        m_BuffInfo.TryGetValue(eBuffType.StatPlusPer, out Value);
        InfoTxts[3].text = string.Format("{0:n0}", Value);

        Value = 0;
        m_BuffInfo.TryGetValue(eBuffType.StatMinus, out Value);
        InfoTxts[4].text = string.Format("{0:n0}", Value);

        Value = 0;
        m_BuffInfo.TryGetValue(eBuffType.StatMinusPer, out Value);
        InfoTxts[5].text = string.Format("{0:n0}", Value);

        //속성
        Value = 0;
        m_BuffInfo.TryGetValue(eBuffType.ElementDmgDec, out Value);
        InfoTxts[6].text = string.Format("{0:n0}", Value);

        Value = 0;
        m_BuffInfo.TryGetValue(eBuffType.ElementDmgDecPer, out Value);
        InfoTxts[7].text = string.Format("{0:n0}", Value);

        Value = 0;
        m_BuffInfo.TryGetValue(eBuffType.ElementDmgPlus, out Value);
        InfoTxts[8].text = string.Format("{0:n0}", Value);


        Value = 0;
        m_BuffInfo.TryGetValue(eBuffType.ElementDmgPlusPer, out Value);
        InfoTxts[9].text = string.Format("{0:n0}", Value);

        //데미지
        Value = 0;
        m_BuffInfo.TryGetValue(eBuffType.DmgDec, out Value);
        InfoTxts[10].text = string.Format("{0:n0}", Value);

        Value = 0;
        m_BuffInfo.TryGetValue(eBuffType.DmgDecPer, out Value);
        InfoTxts[11].text = string.Format("{0:n0}", Value);

        Value = 0;
        m_BuffInfo.TryGetValue(eBuffType.MoreDmgBoss, out Value);
        InfoTxts[12].text = string.Format("{0:n0}", Value);

        Value = 0;
        m_BuffInfo.TryGetValue(eBuffType.MoreDmgBossPer, out Value);
        InfoTxts[13].text = string.Format("{0:n0}", Value);

        Value = 0;
        m_BuffInfo.TryGetValue(eBuffType.MoreDmgCri, out Value);
        InfoTxts[14].text = string.Format("{0:n0}", Value);

        Value = 0;
        m_BuffInfo.TryGetValue(eBuffType.MoreDmgCirPer, out Value);
        InfoTxts[15].text = string.Format("{0:n0}", Value);

        //시간
        Value = 0;
        m_BuffInfo.TryGetValue(eBuffType.MesmerizeDurationAdd, out Value);
        InfoTxts[16].text = string.Format("{0:n0}", Value);

        Value = 0;
        m_BuffInfo.TryGetValue(eBuffType.MesmerizeDurationDec, out Value);
        InfoTxts[17].text = string.Format("{0:n0}", Value);

        Value = 0;
        m_BuffInfo.TryGetValue(eBuffType.CooltimeDec, out Value);
        InfoTxts[18].text = string.Format("{0:n0}", Value);

        Value = 0;
        m_BuffInfo.TryGetValue(eBuffType.CooltimmeDecPer, out Value);
        InfoTxts[19].text = string.Format("{0:n0}", Value);

        Value = 0;
        m_BuffInfo.TryGetValue(eBuffType.BuffDuration, out Value);
        InfoTxts[20].text = string.Format("{0:n0}", Value);

        Value = 0;
        m_BuffInfo.TryGetValue(eBuffType.DebuffDuration, out Value);
        InfoTxts[21].text = string.Format("{0:n0}", Value);

        Value = 0;
        m_BuffInfo.TryGetValue(eBuffType.DebuffDurationDec, out Value);
        InfoTxts[22].text = string.Format("{0:n0}", Value);

        //버프디버프
        Value = 0;
        m_BuffInfo.TryGetValue(eBuffType.HealPlus, out Value);
        InfoTxts[23].text = string.Format("{0:n0}", Value);

        Value = 0;
        m_BuffInfo.TryGetValue(eBuffType.HealPlusPer, out Value);
        InfoTxts[24].text = string.Format("{0:n0}", Value);

        Value = 0;
        m_BuffInfo.TryGetValue(eBuffType.BuffPlus, out Value);
        InfoTxts[25].text = string.Format("{0:n0}", Value);

        Value = 0;
        m_BuffInfo.TryGetValue(eBuffType.BuffPlusPer, out Value);
        InfoTxts[26].text = string.Format("{0:n0}", Value);

        Value = 0;
        m_BuffInfo.TryGetValue(eBuffType.IgnoreDEF, out Value);
        InfoTxts[27].text = string.Format("{0:n0}", Value);

        Value = 0;
        m_BuffInfo.TryGetValue(eBuffType.Resurrection, out Value);
        InfoTxts[28].text = string.Format("{0:n0}", Value);

        Value = 0;
        m_BuffInfo.TryGetValue(eBuffType.DebuffPlus, out Value);
        InfoTxts[29].text = string.Format("{0:n0}", Value);

        Value = 0;
        m_BuffInfo.TryGetValue(eBuffType.DebuffPlusPer, out Value);
        InfoTxts[30].text = string.Format("{0:n0}", Value);

        //보상
        Value = 0;
        m_BuffInfo.TryGetValue(eBuffType.Exp, out Value);
        InfoTxts[31].text = string.Format("{0:n0}", Value);

        Value = 0;
        m_BuffInfo.TryGetValue(eBuffType.ExpPer, out Value);
        InfoTxts[32].text = string.Format("{0:n0}", Value);

        Value = 0;
        m_BuffInfo.TryGetValue(eBuffType.GoldPer, out Value);
        InfoTxts[33].text = string.Format("{0:n0}", Value);

        Value = 0;
    }

    /// <summary>
    /// Scales a raw option value before adding it to the totals. Types in the first case group are
    /// divided by 100 (1500 becomes 15), types in the second group by 1000 (3000 becomes 3), and
    /// all other types keep their value.
    /// </summary>
    void PassiveTotalValue(eBuffType _id, float value)
    {
        eBuffType type = _id;

        switch (type)
        {
            case eBuffType.BloodSuckingBUff:
            case eBuffType.BloodSuckingDebuff:
            case eBuffType.ResistancePer:
            case eBuffType.DeBuff_ResistancePer:
            case eBuffType.StatPlusPer:
            case eBuffType.StatMinusPer:
            case eBuffType.ElementDmgDecPer:
            case eBuffType.ElementDmgPlus:
            case eBuffType.ElementDmgPlusPer:
            case eBuffType.DmgDecPer:
            case eBuffType.CooltimmeDecPer:
            case eBuffType.HealPlusPer:
            case eBuffType.BuffPlusPer:
            case eBuffType.DebuffPlusPer:
            case eBuffType.IgnoreDEF:
            case eBuffType.MoreDmgBossPer:
            case eBuffType.MoreDmgCirPer:
            case eBuffType.Resurrection:
            case eBuffType.ExpPer:
            case eBuffType.GoldPer:
                value /= 100;
                break;

            case eBuffType.MesmerizeDurationAdd:
            case eBuffType.MesmerizeDurationDec:
            case eBuffType.CooltimeDec:
            case eBuffType.BuffDuration:
            case eBuffType.DebuffDuration:
            case eBuffType.DebuffDurationDec:
                value /= 1000;
                break;
        }

        // Only the scaled copy is summed; the record's own OptionVlu1 is not changed here.
        PassiveValueSave(_id, value);
    }

    /// <summary>
    /// Adds into the running total, so repeated types sum; two records of one type worth 15 and 5
    /// give 20.
    /// </summary>
    void PassiveValueSave(eBuffType _id, float value)
    {
        if (!m_BuffInfo.ContainsKey(_id))
        {
            m_BuffInfo.Add(_id, value);
        }
        else
        {
            m_BuffInfo[_id] += value;
        }
    }

    /// <summary>
    /// With enable false it only hides the panel. Otherwise it sets the title, clears the text list
    /// and description, and, when entries are given, writes one line per entry in the form name -
    /// text.
    /// </summary>
    void PassiveEnable(bool enable, string title = "", BFSKillInfo[] value = null)
    {
        NGUITools.SetActive(PassiveItem.Parent.gameObject, enable);

        if (!enable)
            return;

        StringBuilder text = new StringBuilder();

        PassiveItem.Title.text = title;
        PassiveItem.TextList.Clear();
        PassiveItem.Desc.text = string.Empty;

        // A null array, as passed when m_PCPInfos is empty, leaves the panel showing only its
        // title.
        if (value == null)
            return;

        text.Length = 0;

        for (byte i = 0; i < value.Length; i++)
        {
            // The description text comes from the skill table helper, using the record's type,
            // option ID and raw value.
            string temp = SummonsBFSkillProto.GetPassiveDesc(value[i].PCPInfo.Type, value[i].PCPInfo.TypeID, value[i].PCPInfo.OptionVlu1);

            if (System.String.IsNullOrEmpty(temp))
            {
                // When no description text is returned, this falls back to the record's raw
                // OptionVlu1, which has not been scaled by PassiveTotalValue.
                text.AppendFormat("{0} - {1}\n",value[i].Name, value[i].PCPInfo.OptionVlu1);
            }
            else
            {
                text.AppendFormat("{0} - {1}\n", value[i].Name, temp);
            }
        }

        PassiveItem.Desc.text = text.ToString();
    }

    /// <summary>
    /// Returns a new array holding each entry's name and buff record in the same order. Null input
    /// gives null, and an empty list gives an empty array, which PassiveEnable shows as no lines.
    /// </summary>
    BFSKillInfo[] Passive_Detail(List<BFSKillInfo> info)
    {
        if (info == null)
            return null;

        List<BFSKillInfo> temp = new List<BFSKillInfo>();
        StringBuilder text = new StringBuilder();

        for (int i = 0; i < info.Count; i++)
        {
            string optionID = string.Empty;

            string Name = info[i].Name;

            // Picks a localized string for the record's option ID; IDs without a case leave it
            // empty.
            switch ((eBuffOptionID)info[i].PCPInfo.TypeID)
            {
                case eBuffOptionID.Damage:
                    optionID = LocalizeArdor.GetUIString("DAMAGE_ALL", "UI_ST");
                    break;
                case eBuffOptionID.NormalDamage:
                    optionID = LocalizeArdor.GetUIString("DAMAGE_NORMAL", "UI_ST");
                    break;
                case eBuffOptionID.SkillDamage:
                    optionID = LocalizeArdor.GetUIString("DAMAGE_SKILL", "UI_ST");
                    break;
                case eBuffOptionID.Poison:
                    optionID = LocalizeArdor.GetUIString("POISON", "UI_ST");
                    break;
                case eBuffOptionID.Bleeding:
                    optionID = LocalizeArdor.GetUIString("BLEEDING", "UI_ST");
                    break;
                case eBuffOptionID.Fever:
                    optionID = LocalizeArdor.GetUIString("FEVER", "UI_ST");
                    break;
                case eBuffOptionID.Ice:
                    optionID = LocalizeArdor.GetUIString("SNOW", "UI_ST");
                    break;
                case eBuffOptionID.Electric:
                    optionID = LocalizeArdor.GetUIString("ELECTRONIC", "UI_ST");
                    break;
                case eBuffOptionID.Stone:
                    optionID = LocalizeArdor.GetUIString("STONE", "UI_ST");
                    break;
                case eBuffOptionID.Confusion:
                    optionID = LocalizeArdor.GetUIString("MES_CONFUSION", "UI_ST");
                    break;
                case eBuffOptionID.Stun:
                    optionID = LocalizeArdor.GetUIString("MES_STUN", "UI_ST");
                    break;
                case eBuffOptionID.Paralysis:
                    optionID = LocalizeArdor.GetUIString("PARALYSIS", "UI_ST");
                    break;
                case eBuffOptionID.Sleep:
                    optionID = LocalizeArdor.GetUIString("MES_SLEEP", "UI_ST");
                    break;
                case eBuffOptionID.Attract:
                    optionID = LocalizeArdor.GetUIString("MES_ATTRACT", "UI_ST");
                    break;
                case eBuffOptionID.UnMovevle:
                    optionID = LocalizeArdor.GetUIString("MES_UNMOVABLE", "UI_ST");
                    break;

                case eBuffOptionID.HP:
                    optionID = LocalizeArdor.GetUIString("HP", "UI_ST");
                    break;
                case eBuffOptionID.ATK:
                    optionID = LocalizeArdor.GetUIString("ATK", "UI_ST");
                    break;
                case eBuffOptionID.DEF:
                    optionID = LocalizeArdor.GetUIString("DEF", "UI_ST");
                    break;
                case eBuffOptionID.Cri:
                    optionID = LocalizeArdor.GetUIString("CRITICAL", "UI_ST");
                    break;
                case eBuffOptionID.AttackSpeed:
                    optionID = LocalizeArdor.GetUIString("ATTACK_SPEED", "UI_ST");
                    break;
                case eBuffOptionID.MoveSpeed:
                    optionID = LocalizeArdor.GetUIString("MOVE_SPEED", "UI_ST");
                    break;
                case eBuffOptionID.AllMes:
                    optionID = LocalizeArdor.GetUIString("ALLMES", "UI_ST");
                    break;
                case eBuffOptionID.BloodSucking:
                    optionID = LocalizeArdor.GetUIString("BLOODINGSUCKING", "UI_ST");
                    break;
                case eBuffOptionID.AllElement:
                    optionID = LocalizeArdor.GetUIString("ALLELEMENT", "UI_ST");
                    break;
                case eBuffOptionID.Fire:
                    optionID = LocalizeArdor.GetUIString("FIRE", "UI_ST");
                    break;
                case eBuffOptionID.Water:
                    optionID = LocalizeArdor.GetUIString("WATER", "UI_ST");
                    break;
                case eBuffOptionID.Earth:
                    optionID = LocalizeArdor.GetUIString("LAND", "UI_ST");
                    break;
                case eBuffOptionID.Wind:
                    optionID = LocalizeArdor.GetUIString("WIND", "UI_ST");
                    break;
                case eBuffOptionID.Light:
                    optionID = LocalizeArdor.GetUIString("LIGHT", "UI_ST");
                    break;
                case eBuffOptionID.Dark:
                    optionID = LocalizeArdor.GetUIString("DARK", "UI_ST");
                    break;
                case eBuffOptionID.AllEnemy:
                    optionID = LocalizeArdor.GetUIString("ALLENEMY", "UI_ST");
                    break;
                case eBuffOptionID.NormalEnemy:
                    optionID = LocalizeArdor.GetUIString("NORMALENEMY", "UI_ST");
                    break;
                case eBuffOptionID.BossEnemy:
                    optionID = LocalizeArdor.GetUIString("BOSSENEMY", "UI_ST");
                    break;
                case eBuffOptionID.AllSummons:
                    optionID = LocalizeArdor.GetUIString("ALLSUMMON", "UI_ST");
                    break;
                case eBuffOptionID.Heal:
                    optionID = LocalizeArdor.GetUIString("HEAL", "UI_ST");
                    break;
                case eBuffOptionID.DotHeal:
                    optionID = LocalizeArdor.GetUIString("HEAL_DOT", "UI_ST");
                    break;
                case eBuffOptionID.AllBuff:
                    optionID = LocalizeArdor.GetUIString("ALLBUFF", "UI_ST");
                    break;
                case eBuffOptionID.Reflect:
                    optionID = LocalizeArdor.GetUIString("REFLECT", "UI_ST");
                    break;
                case eBuffOptionID.AllDebuff:
                    optionID = LocalizeArdor.GetUIString("ALLDEBUFF", "UI_ST");
                    break;
                case eBuffOptionID.Provocation:
                    optionID = LocalizeArdor.GetUIString("MES_PROVOCATION", "UI_ST");
                    break;
            }

            text.Length = 0;

            text.AppendFormat("[{0}] - {1}", Name, optionID);

            temp.Add(new BFSKillInfo(Name, info[i].PCPInfo));
        }

        return temp.ToArray();
    }

    /// <summary>
    /// Lists the resistance entries; if no entries were collected at all, the panel opens with only
    /// its title.
    /// </summary>
    public void Passive_ResistanceInfo()
    {
        if (m_PCPInfos.Count <= 0)
        {
            PassiveEnable(true, LocalizeArdor.GetUIString("USER_VALUE_REVOLT", "UI_ST"));
            return;
        }

        // Keeps the entries whose buff type is ResistancePer or DeBuff_ResistancePer, the two
        // types shown in labels 0 and 1.
        List<BFSKillInfo> temp = m_PCPInfos.FindAll(x =>
        {
            switch ((eBuffType)x.PCPInfo.Type)
            {
                case eBuffType.ResistancePer:
                    return true;
                case eBuffType.DeBuff_ResistancePer:
                    return true;
                default:
                    return false;
            }
        });

        PassiveEnable(true, LocalizeArdor.GetUIString("USER_VALUE_REVOLT", "UI_ST"), Passive_Detail(temp));
    }

    /// <summary>
    /// Same pattern for the four stat types shown in labels 2 to 5.
    /// </summary>
    public void Passive_StatusInfo()
    {
        if(m_PCPInfos.Count <= 0)
        {
            PassiveEnable(true, LocalizeArdor.GetUIString("USER_VALUE_STATUS", "UI_ST"));
            return;
        }

        List<BFSKillInfo> temp = m_PCPInfos.FindAll(x =>
        {
            switch ((eBuffType)x.PCPInfo.Type)
            {
                case eBuffType.StatPlus:
                    return true;
                case eBuffType.StatPlusPer:
                    return true;
                case eBuffType.StatMinus:
                    return true;
                case eBuffType.StatMinusPer:
                    return true;
                default:
                    return false;
            }
        });

        PassiveEnable(true, LocalizeArdor.GetUIString("USER_VALUE_STATUS", "UI_ST"), Passive_Detail(temp));
    }

    /// <summary>
    /// Same pattern for the four element types shown in labels 6 to 9.
    /// </summary>
    public void Passive_ElementInfo()
    {
        if (m_PCPInfos.Count <= 0)
        {
            PassiveEnable(true, LocalizeArdor.GetUIString("USER_VALUE_ATTRIBUTE", "UI_ST"));
            return;
        }
        List<BFSKillInfo> temp = m_PCPInfos.FindAll(x =>
        {
            switch ((eBuffType)x.PCPInfo.Type)
            {
                case eBuffType.ElementDmgDec:
                    return true;
                case eBuffType.ElementDmgDecPer:
                    return true;
                case eBuffType.ElementDmgPlus:
                    return true;
                case eBuffType.ElementDmgPlusPer:
                    return true;
                default:
                    return false;
            }
        });

        PassiveEnable(true, LocalizeArdor.GetUIString("USER_VALUE_ATTRIBUTE", "UI_ST"), Passive_Detail(temp));
    }

    /// <summary>
    /// Same pattern for the six damage types shown in labels 10 to 15.
    /// </summary>
    public void Passive_Damage()
    {
        if (m_PCPInfos.Count <= 0)
        {
            PassiveEnable(true, LocalizeArdor.GetUIString("USER_VALUE_DAMAGE", "UI_ST"));
            return;
        }
        List<BFSKillInfo> temp = m_PCPInfos.FindAll(x =>
        {
            switch ((eBuffType)x.PCPInfo.Type)
            {
                case eBuffType.DmgDec:
                    return true;
                case eBuffType.DmgDecPer:
                    return true;
                case eBuffType.MoreDmgBoss:
                    return true;
                case eBuffType.MoreDmgBossPer:
                    return true;
                case eBuffType.MoreDmgCri:
                    return true;
                case eBuffType.MoreDmgCirPer:
                    return true;
                default:
                    return false;
            }
        });

        PassiveEnable(true, LocalizeArdor.GetUIString("USER_VALUE_DAMAGE", "UI_ST"), Passive_Detail(temp));
    }

    /// <summary>
    /// Same pattern for the seven time types shown in labels 16 to 22, CooltimmeDecPer included.
    /// </summary>
    public void Passive_Time()
    {
        if (m_PCPInfos.Count <= 0)
        {
            PassiveEnable(true, LocalizeArdor.GetUIString("USER_VALUE_TIME", "UI_ST"));
            return;
        }
        List<BFSKillInfo> temp = m_PCPInfos.FindAll(x =>
        {
            switch ((eBuffType)x.PCPInfo.Type)
            {
                case eBuffType.MesmerizeDurationAdd:
                    return true;
                case eBuffType.MesmerizeDurationDec:
                    return true;
                case eBuffType.CooltimeDec:
                    return true;
                case eBuffType.CooltimmeDecPer:
                    return true;
                case eBuffType.BuffDuration:
                    return true;
                case eBuffType.DebuffDuration:
                    return true;
                case eBuffType.DebuffDurationDec:
                    return true;
                default:
                    return false;
            }
        });

        PassiveEnable(true, LocalizeArdor.GetUIString("USER_VALUE_TIME", "UI_ST"), Passive_Detail(temp));
    }

    /// <summary>
    /// Same pattern for the eight buff and debuff types shown in labels 23 to 30.
    /// </summary>
    public void Passive_BuffDeBuff()
    {
        if (m_PCPInfos.Count <= 0)
        {
            PassiveEnable(true, LocalizeArdor.GetUIString("USER_VALUE_BUFF", "UI_ST"));
            return;
        }
        List<BFSKillInfo> temp = m_PCPInfos.FindAll(x =>
        {
            switch ((eBuffType)x.PCPInfo.Type)
            {
                case eBuffType.HealPlus:
                    return true;
                case eBuffType.HealPlusPer:
                    return true;
                case eBuffType.BuffPlus:
                    return true;
                case eBuffType.BuffPlusPer:
                    return true;
                case eBuffType.IgnoreDEF:
                    return true;
                case eBuffType.Resurrection:
                    return true;
                case eBuffType.DebuffPlus:
                    return true;
                case eBuffType.DebuffPlusPer:
                    return true;
                default:
                    return false;
            }
        });
        PassiveEnable(true, LocalizeArdor.GetUIString("USER_VALUE_BUFF", "UI_ST"), Passive_Detail(temp));
    }

    /// <summary>
    /// Hides the detail panel by calling PassiveEnable with false.
    /// </summary>
    public void PassiveDetailEnable()
    {
        PassiveEnable(false);
    }

    /// <summary>
    /// Same pattern for the three reward types shown in labels 31 to 33.
    /// </summary>
    public void Passive_Reward()
    {
        if (m_PCPInfos.Count <= 0)
        {
            PassiveEnable(true, LocalizeArdor.GetUIString("USER_VALUE_REWARD", "UI_ST"));
            return;
        }
        List<BFSKillInfo> temp = m_PCPInfos.FindAll(x =>
        {
            switch ((eBuffType)x.PCPInfo.Type)
            {
                case eBuffType.Exp:
                    return true;
                case eBuffType.ExpPer:
                    return true;
                case eBuffType.GoldPer:
                    return true;
                default:
                    return false;
            }
        });

        PassiveEnable(true, LocalizeArdor.GetUIString("USER_VALUE_REWARD", "UI_ST"), Passive_Detail(temp));
    }

    /// <summary>
    /// Caches value labels in number order, and only while the cache is empty. It walks the Parent
    /// hierarchy in GetComponentsInChildren order and takes an object only when its name contains
    /// the next expected Label_Info_ number, so Label_Info_3 is found only if it comes after
    /// Label_Info_2 in that walk.
    /// </summary>
    void FindInfoLabels()
    {
        if (InfoTxts.Count > 0)
            return;

        int Count = 0;
        UnityEngine.Transform[] Temp = Parent.GetComponentsInChildren<UnityEngine.Transform>();

        for (byte i = 0; i < Temp.Length; i++)
        {

            if (Temp[i].name.Contains("Label_Info_" + (Count + 1)))
            {
                // Takes the second UILabel in the object's subtree, where a label on the object
                // itself comes first; a subtree with fewer than two labels throws
                // IndexOutOfRangeException.
                InfoTxts.Add(Temp[i].GetComponentsInChildren<UILabel>()[1]);
                Count++;
            }
        }
    }

    /// <summary>
    /// Registers CloseFunc as this window's action with the state machine, then activates the
    /// window; CloseFunc removes that entry again.
    /// </summary>
    void OpenFunc()
    {
        UIStateMachine.StaticUIMachine.AddPath(gameObject, new Action[] { CloseFunc });
        NGUITools.SetActive(gameObject, true);
    }

    /// <summary>
    /// Hides the window first, then removes the path only if the state machine still exists.
    /// </summary>
    void CloseFunc()
    {
        HideWindow();

        if (UIStateMachine.StaticUIMachine != null)
            UIStateMachine.StaticUIMachine.RemovePath(gameObject);
    }

    /// <summary>
    /// Public entry for the close button; does the same as CloseFunc.
    /// </summary>
    public void CloseBtnFunc()
    {
        CloseFunc();
    }
}
