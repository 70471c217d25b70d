/*
 * Builds the character status panel. SetChatacterState gathers the stats and passive effects of
 * the player's own main character or of a PVP target, then sums each effect's value per buff type
 * into m_BuffInfo. Effects come from innate passive skills unlocked by level, from equipped items
 * and from the deck's leader summon. Each effect is also kept in m_PCPInfos with a localized
 * source label, so the seven detail buttons can show filtered lists in a popup. Init rebinds the
 * buttons and clears both collections, so SetChatacterState must run before a detail button is
 * useful.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ProtoData;
using ZenriMex;
using System.Text;

//-------------------------------------------------------------------------------------------------
// 캐릭터 정보
//-------------------------------------------------------------------------------------------------
public class TownInvenNowState : MonoBehaviour
{
    /// <summary>
    /// Pairs one buff record with the localized name of where it came from (innate skill, store
    /// item or leader skill). SetChatacterState appends these to m_PCPInfos, and the Passive_*
    /// filters and PassiveEnable read them back.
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
    /// Serializable so the popup widgets can be assigned in the inspector. PassiveEnable toggles
    /// Parent, writes the category name to Title, clears TextList and writes the built multi-line
    /// text to Desc.
    /// </summary>
    [Serializable]
    public struct DetailPassive
    {
        public UIPanel Parent;
        public UILabel Title;
        public UITextList TextList;
        public UILabel Desc;
    }
    public GameObject Parent;                       // 메인부모
    /// <summary>
    /// Receive the character's ATK, DEF, HP and LUC. The "n0" format gives whole numbers with group
    /// separators.
    /// </summary>
    public UILabel m_ATK, m_DEF, m_HP, m_LUC;       // 능력
            
    /// <summary>
    /// Init assigns DetailFunc on indices 0 through 6, so this array needs at least seven entries
    /// in the order resistance, status, element, damage, time, buff/debuff, reward.
    /// </summary>
    public TownInvenNowStateBtn[] StateBtn;         // 상세보기 버튼
    public GameObject m_ScrollParent;
    public UIScrollView m_Scroll;
    public TownInvenBottom_OneItem StackInfo;       // 모은 정보
    public DetailPassive PassiveItem;               // 상세보기에 있는 패널

    /// <summary>
    /// Holds one entry per contributing effect, not one per type. Two effects of the same type show
    /// as two rows in the detail popup, while m_BuffInfo holds only their sum.
    /// </summary>
    List<BFSKillInfo> m_PCPInfos = new List<BFSKillInfo>();

    /// <summary>
    /// Values stored here are already scaled by PassiveTotalValue. TotalPrintFunc reads 34 of these
    /// keys into InfoTxts.
    /// </summary>
    Dictionary<eBuffType, float> m_BuffInfo = new Dictionary<eBuffType, float>();  // 아이템별 효과를 넣어주는 곳
    void Start()
    {

    }

    /// <summary>
    /// Clears both collections before each gather so totals from a previous character or a previous
    /// call do not add onto the new ones. Reassigning the button delegates replaces them rather
    /// than stacking them.
    /// </summary>
    void Init()
    {
        StateBtn[0].DetailFunc = Passive_ResistanceInfo;
        StateBtn[1].DetailFunc = Passive_StatusInfo;
        StateBtn[2].DetailFunc = Passive_ElementInfo;
        StateBtn[3].DetailFunc = Passive_Damage;
        StateBtn[4].DetailFunc = Passive_Time;
        StateBtn[5].DetailFunc = Passive_BuffDeBuff;
        StateBtn[6].DetailFunc = Passive_Reward;
        FindInfoLabels();
        m_BuffInfo.Clear();
        m_PCPInfos.Clear();
        NGUITools.SetActive(StackInfo.gameObject, false);
    }
    /// <summary>
    /// Cached by FindInfoLabels. TotalPrintFunc writes indices 0 through 33, so 34 matching labels
    /// must be found.
    /// </summary>
    List<UILabel> InfoTxts = new List<UILabel>();
    /// <summary>
    /// Walks every Transform under Parent in GetComponentsInChildren order and accepts a node only
    /// if its name contains the next expected number. "Label_Info_1" must therefore appear before
    /// "Label_Info_2", and so on. Any node that comes too early is passed over and never revisited.
    /// The early return means the search runs only on the first call.
    /// </summary>
    void FindInfoLabels()
    {
        if( InfoTxts.Count > 0)
        {
            return;
        }
        int count = 0;
        Transform[] trans = Parent.GetComponentsInChildren<Transform>();
        for(byte i = 0; i < trans.Length;i++)
        {
            if (trans[i].name.Contains("Label_Info_" + (count + 1)))
            {
                // Takes the second UILabel in the matched node's subtree (index 1), so each
                // matched node must contain at least two labels.
                InfoTxts.Add(trans[i].GetComponentsInChildren<UILabel>()[1]);
                count++;
            }
        }
    }

    void PassiveInfoEnable(bool enable)
    {
    }
    /// <summary>
    /// Returns at once when the client mode is None, leaving the UI untouched. With mainCharacter
    /// true it reads the current user's data and ignores _oid and pvpCharacter. Otherwise those two
    /// arguments select a target in User.pvpInfo.
    /// </summary>
    public void SetChatacterState(bool mainCharacter = true, UInt64 _oid = 0, eCharacterKind pvpCharacter = eCharacterKind.End)
    {
        if (ZenriMexMgr.ModeID == ZenriMex.ClientMode.None)
            return;

        Init();
        // Hides the detail popup so a list opened for the previous character is not left on
        // screen.
        NGUITools.SetActive(PassiveItem.Parent.gameObject, false);    // 상세버튼 누를시 부모 

        // 캐릭터 정보
        User User = ZenriMexMgr.MyUser;

        int lv = 0;
        SummonsDeck _tDeck = null;
        eCharacterKind _tCK = eCharacterKind.End;
        UserStatInfo _statInfo = null;
        Item[] eitem = null;
        if (mainCharacter)
        {
            lv = User.Level;
            // The active UI state picks the data set. TW_Character uses MainDeck, PVE stats and
            // ItemEquipSlots. Any other state uses PVPDeck, PVP stats and ItemEquipSlotsPvp, and
            // the same test repeats for the stats and the equipment.
            _tDeck = UIStateMachine.StaticUIMachine.NowUIStateKey != eUIState.TW_Character ? User.PVPDeck : User.MainDeck;
            _tCK = User.MainCharacter.KindID;
            _statInfo = User.ToCharacterStatInfo(UIStateMachine.StaticUIMachine.NowUIStateKey != eUIState.TW_Character ? eDeckType.PVP : eDeckType.PVE);
            
            eitem = UIStateMachine.StaticUIMachine.NowUIStateKey != eUIState.TW_Character ? User.MainCharacter.ItemEquipSlotsPvp : User.MainCharacter.ItemEquipSlots;
        }
        else
        {
            lv = User.pvpInfo.GetTargetLevel(_oid);
            _tDeck = User.pvpInfo.GetTargetSummonDeck(_oid, pvpCharacter);
            _tCK = pvpCharacter;
            _statInfo = new UserStatInfo();
            // The out argument supplies the target's stats, replacing the instance created on the
            // line above.
            User.pvpInfo.GetTargetStatInfo(_oid, pvpCharacter, out _statInfo);
            eitem = User.pvpInfo.GetTargetItemSlot(_oid, pvpCharacter);
        }
        List<PCASKillProtoInfo> PActivePorotoInfos = PCASkillProto.GetInfoList((byte)_tCK); // 액티브스킬
        List<PCPSKillProtoInfo> PassiveProtoInfos = PCPSkillProto.GetInfoList((byte)_tCK);  // 패시브스킬
        // Keeps only passives whose open level is at or below the character's level. At level 10,
        // skills opening at levels 1 through 10 are kept and one opening at 11 is dropped.
        List<PCPSKillProtoInfo> PCPSKillInfos = PassiveProtoInfos.FindAll(
         delegate(PCPSKillProtoInfo item)
         {
             return item.m_OepnLevel <= lv;
         });

        // 패시브 스킬수텁
        for (byte i = 0; i < PCPSKillInfos.Count; ++i)
        {
            PCPSKillProtoInfo info = PCPSKillInfos[i];
            if (info != null)
            {
                // A passive skill record can point to up to three buff IDs. Any ID whose lookup
                // returns null is skipped. Each found buff is added to the type totals and
                // recorded under the INNATE_TXT label.
                SummonsBFSKillInfo passive, passive2, passive3;
                passive = SummonsBFSkillProto.GetBFSkillInfo(info.m_BufID1);
                passive2 = SummonsBFSkillProto.GetBFSkillInfo(info.m_BufID2);
                passive3 = SummonsBFSkillProto.GetBFSkillInfo(info.m_BufID3);
                if (passive != null)
                {
                    PassiveTotalValue((eBuffType)passive.Type, Convert.ToSingle(passive.OptionVlu1));
                    m_PCPInfos.Add(new BFSKillInfo(LocalizeArdor.GetUIString("INNATE_TXT", "UI_ST"), passive));
                }
                if (passive2 != null)
                {
                    PassiveTotalValue((eBuffType)passive2.Type, Convert.ToSingle(passive2.OptionVlu1));
                    m_PCPInfos.Add(new BFSKillInfo(LocalizeArdor.GetUIString("INNATE_TXT", "UI_ST"), passive2));
                }
                if (passive3 != null)
                {
                    PassiveTotalValue((eBuffType)passive3.Type, Convert.ToSingle(passive3.OptionVlu1));
                    m_PCPInfos.Add(new BFSKillInfo(LocalizeArdor.GetUIString("INNATE_TXT", "UI_ST"), passive3));
                }
            }
        }
        // Empty equipment slots are null and skipped. For each equipped item, the proto fields
        // m_OptionVl2 and m_OptionVl3 are looked up as buff IDs, and found buffs are recorded
        // under the STORE_ITEM label.
        for (byte i = 0; i < eitem.Length; i++)
        {
            Item itemInfo = eitem[i];
            if (itemInfo != null)
            {
                ItemProtoInfo item = ItemProto.GetItemInfo(itemInfo.KindID);

                SummonsBFSKillInfo passive, passive2;
                passive = SummonsBFSkillProto.GetBFSkillInfo(item.m_OptionVl2);
                passive2 = SummonsBFSkillProto.GetBFSkillInfo(item.m_OptionVl3);
                if (passive != null)
                {
                    PassiveTotalValue((eBuffType)passive.Type, Convert.ToSingle(passive.OptionVlu1));
                    m_PCPInfos.Add(new BFSKillInfo(LocalizeArdor.GetUIString("STORE_ITEM", "UI_ST"), passive));
                }
                if (passive2 != null)
                {
                    PassiveTotalValue((eBuffType)passive2.Type, Convert.ToSingle(passive2.OptionVlu1));
                    m_PCPInfos.Add(new BFSKillInfo(LocalizeArdor.GetUIString("STORE_ITEM", "UI_ST"), passive2));
                }
            }
        }

        // _tDeck must be non-null here. When the deck has a leader summon, its leader skill adds
        // one more effect under the LEADERSKILL_TXT label.
        if (_tDeck.LeaderSummons != null)
        {
            SummonsBFSKillInfo leaderInfo = SummonsBFSkillProto.GetBFSkillInfo(_tDeck.LeaderSummons.leaderSkill);
            if (leaderInfo != null)
            {
                PassiveTotalValue((eBuffType)leaderInfo.Type, Convert.ToSingle(leaderInfo.OptionVlu1));
                m_PCPInfos.Add(new BFSKillInfo(LocalizeArdor.GetUIString("LEADERSKILL_TXT", "UI_ST"), leaderInfo));
            }
        }

        // Runs only after every source has been summed, so the labels show the final totals.
        TotalPrintFunc();

        // Stat 정보
        m_ATK.text = String.Format("{0:n0}", _statInfo.m_ATK);
        m_DEF.text = String.Format("{0:n0}", _statInfo.m_DEF);
        m_HP.text = String.Format("{0:n0}", _statInfo.m_HP);
        m_LUC.text = String.Format("{0:n0}", _statInfo.m_LUC);        
    }

    /// <summary>
    /// Maps 34 buff types to InfoTxts indices 0 through 33 in a fixed order. A type with no
    /// contribution shows 0. Totals are rounded to whole numbers by "n0". For example, a
    /// ResistancePer raw value of 1500 is stored as 15 and shown as "15", while a total of 0.4
    /// shows as "0".
    /// </summary>
    void TotalPrintFunc()
    {
        float value = 0;
        m_BuffInfo.TryGetValue(eBuffType.ResistancePer, out value);
        InfoTxts[0].text = String.Format("{0:n0}", value);
        value = 0;
        m_BuffInfo.TryGetValue(eBuffType.DeBuff_ResistancePer, out value);
        InfoTxts[1].text = String.Format("{0:n0}", value);
        value = 0;
        m_BuffInfo.TryGetValue(eBuffType.StatPlus, out value);
        InfoTxts[2].text = String.Format("{0:n0}", value);
        value = 0;
        m_BuffInfo.TryGetValue(eBuffType.StatPlusPer, out value);
        InfoTxts[3].text = String.Format("{0:n0}", value);
        value = 0;
        m_BuffInfo.TryGetValue(eBuffType.StatMinus, out value);
        InfoTxts[4].text = String.Format("{0:n0}", value);
        value = 0;
        m_BuffInfo.TryGetValue(eBuffType.StatMinusPer, out value);
        InfoTxts[5].text = String.Format("{0:n0}", value);
        value = 0;
        m_BuffInfo.TryGetValue(eBuffType.ElementDmgDec, out value);
        InfoTxts[6].text = String.Format("{0:n0}", value);
        value = 0;
        m_BuffInfo.TryGetValue(eBuffType.ElementDmgDecPer, out value);
        InfoTxts[7].text = String.Format("{0:n0}", value);
        value = 0;
        m_BuffInfo.TryGetValue(eBuffType.ElementDmgPlus, out value);
        InfoTxts[8].text = String.Format("{0:n0}", value);
        value = 0;
        m_BuffInfo.TryGetValue(eBuffType.ElementDmgPlusPer, out value);
        InfoTxts[9].text = String.Format("{0:n0}", value);
        value = 0;
        m_BuffInfo.TryGetValue(eBuffType.DmgDec, out value);
        InfoTxts[10].text = String.Format("{0:n0}", value);
        value = 0;
        m_BuffInfo.TryGetValue(eBuffType.DmgDecPer, out value);
        InfoTxts[11].text = String.Format("{0:n0}", value);
        value = 0;
        m_BuffInfo.TryGetValue(eBuffType.MoreDmgBoss, out value);
        InfoTxts[12].text = String.Format("{0:n0}", value);
        value = 0;
        m_BuffInfo.TryGetValue(eBuffType.MoreDmgBossPer, out value);
        InfoTxts[13].text = String.Format("{0:n0}", value);
        value = 0;
        m_BuffInfo.TryGetValue(eBuffType.MoreDmgCri, out value);
        InfoTxts[14].text = String.Format("{0:n0}", value);
        value = 0;
        m_BuffInfo.TryGetValue(eBuffType.MoreDmgCirPer, out value);
        InfoTxts[15].text = String.Format("{0:n0}", value);
        value = 0;
        m_BuffInfo.TryGetValue(eBuffType.MesmerizeDurationAdd, out value);
        InfoTxts[16].text = String.Format("{0:n0}", value);
        value = 0;
        m_BuffInfo.TryGetValue(eBuffType.MesmerizeDurationDec, out value);
        InfoTxts[17].text = String.Format("{0:n0}", value);
        value = 0;
        m_BuffInfo.TryGetValue(eBuffType.CooltimeDec, out value);
        InfoTxts[18].text = String.Format("{0:n0}", value);
        value = 0;
        m_BuffInfo.TryGetValue(eBuffType.CooltimmeDecPer, out value);
        InfoTxts[19].text = String.Format("{0:n0}", value);
        value = 0;
        m_BuffInfo.TryGetValue(eBuffType.BuffDuration, out value);
        InfoTxts[20].text = String.Format("{0:n0}", value);
        value = 0;
        m_BuffInfo.TryGetValue(eBuffType.DebuffDuration, out value);
        InfoTxts[21].text = String.Format("{0:n0}", value);
        value = 0;
        m_BuffInfo.TryGetValue(eBuffType.DebuffDurationDec, out value);
        InfoTxts[22].text = String.Format("{0:n0}", value);
        value = 0;
        m_BuffInfo.TryGetValue(eBuffType.HealPlus, out value);
        InfoTxts[23].text = String.Format("{0:n0}", value);
        value = 0;
        m_BuffInfo.TryGetValue(eBuffType.HealPlusPer, out value);
        InfoTxts[24].text = String.Format("{0:n0}", value);
        value = 0;
        m_BuffInfo.TryGetValue(eBuffType.BuffPlus, out value);
        InfoTxts[25].text = String.Format("{0:n0}", value);
        value = 0;
        m_BuffInfo.TryGetValue(eBuffType.BuffPlusPer, out value);
        InfoTxts[26].text = String.Format("{0:n0}", value);
        value = 0;
        m_BuffInfo.TryGetValue(eBuffType.IgnoreDEF, out value);
        InfoTxts[27].text = String.Format("{0:n0}", value);
        value = 0;
        m_BuffInfo.TryGetValue(eBuffType.Resurrection, out value);
        InfoTxts[28].text = String.Format("{0:n0}", value);
        value = 0;
        m_BuffInfo.TryGetValue(eBuffType.DebuffPlus, out value);
        InfoTxts[29].text = String.Format("{0:n0}", value);
        value = 0;
        m_BuffInfo.TryGetValue(eBuffType.DebuffPlusPer, out value);
        InfoTxts[30].text = String.Format("{0:n0}", value);
        value = 0;
        m_BuffInfo.TryGetValue(eBuffType.Exp, out value);
        InfoTxts[31].text = String.Format("{0:n0}", value);
        value = 0;
        m_BuffInfo.TryGetValue(eBuffType.ExpPer, out value);
        InfoTxts[32].text = String.Format("{0:n0}", value);
        value = 0;
        m_BuffInfo.TryGetValue(eBuffType.GoldPer, out value);
        InfoTxts[33].text = String.Format("{0:n0}", value);
        value = 0;
    }

    /// <summary>
    /// Scales a raw option value before summing it. Types in the first group are divided by 100, so
    /// 1500 becomes 15. Types in the second group are divided by 1000, so 2500 becomes 2.5. Every
    /// other type, such as StatPlus, DmgDec, ElementDmgDec, HealPlus or Exp, is stored unchanged.
    /// When adding a new type, check which group it belongs in.
    /// </summary>
    void PassiveTotalValue(eBuffType _id, float value)
    {
        switch (_id)
        {
            // ~% 계열 묶어서
            case eBuffType.BloodSuckingBUff:        // 흡혈 버프
            case eBuffType.BloodSuckingDebuff:      // 흡혈 디버프
            case eBuffType.ResistancePer:           // 저항력
            case eBuffType.DeBuff_ResistancePer:    // 디버프저항력
            case eBuffType.StatPlusPer:             // 스탯 증가
            case eBuffType.StatMinusPer:            // 스탯 감소
            case eBuffType.ElementDmgDecPer:        // 데미지 감소(속성)
            case eBuffType.ElementDmgPlus:          // 데미지 증가(속성)
            case eBuffType.ElementDmgPlusPer:       // 데미지 증가(속성,%)
            case eBuffType.DmgDecPer:               // 데미지 감소
            case eBuffType.CooltimmeDecPer:         // 쿨타임 감소%
            case eBuffType.HealPlusPer:             // 힐 증가%
            case eBuffType.BuffPlusPer:             // 버프 증가%
            case eBuffType.DebuffPlusPer:           //  디버프 증가%
            case eBuffType.IgnoreDEF:               // 방어결무시%
            case eBuffType.MoreDmgBossPer:          // 보스추가 데미지%
            case eBuffType.MoreDmgCirPer:           // 치명타추가 데미지%
            case eBuffType.Resurrection:            // 부활%
            case eBuffType.ExpPer:
            case eBuffType.GoldPer:
                value /= 100f;
                break;
                // 초 데이터
            case eBuffType.MesmerizeDurationAdd:    // 상태이상시간증가
            case eBuffType.MesmerizeDurationDec:    // 상태이상시간감소
            case eBuffType.CooltimeDec:             //  쿨타임 감소
            case eBuffType.BuffDuration:            // 버프 시간 증가
            case eBuffType.DebuffDuration:          // 디버프 시간 증가
            case eBuffType.DebuffDurationDec:       // 디버프 시간 감소
                value /= 1000f;
                break;
        }
        PassiveValueSave(_id, value);
    }

    /// <summary>
    /// The first value for a type inserts the key, and later values add to it. For example, two
    /// items each giving StatPlusPer 500 store 5, then 5 + 5 = 10.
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
    /// Every Passive_* handler follows the same pattern. If nothing was collected, it opens the
    /// popup with only the category title. Otherwise it keeps the entries whose type belongs to the
    /// category and passes them to PassiveEnable. An empty filter result still opens the popup,
    /// with an empty description. This one covers ResistancePer and DeBuff_ResistancePer.
    /// </summary>
    void Passive_ResistanceInfo()
    {
        if (m_PCPInfos.Count <= 0)
        {
            PassiveEnable(true, LocalizeArdor.GetUIString("USER_VALUE_REVOLT", "UI_ST"), null);
            return;
        }
        var temp = m_PCPInfos.FindAll(delegate(BFSKillInfo x)
       {
           switch ((eBuffType)x.PCPInfo.Type)
           {
               case eBuffType.ResistancePer:
               case eBuffType.DeBuff_ResistancePer:
                   return true;
           }
           return false;
       });
        PassiveEnable(true, LocalizeArdor.GetUIString("USER_VALUE_REVOLT", "UI_ST"), Passive_Detail(temp));
    }

    /// <summary>
    /// Status category: flat and percentage stat increases and decreases.
    /// </summary>
    void Passive_StatusInfo()
    {
        if (m_PCPInfos.Count <= 0)
        {
            PassiveEnable(true, LocalizeArdor.GetUIString("USER_VALUE_STATUS", "UI_ST"), null);
            return;
        }
        var temp = m_PCPInfos.FindAll(delegate(BFSKillInfo x)
       {
           switch ((eBuffType)x.PCPInfo.Type)
           {
               case eBuffType.StatPlus:
               case eBuffType.StatPlusPer:
               case eBuffType.StatMinus:
               case eBuffType.StatMinusPer:
                   return true;
           }
           return false;
       });
        PassiveEnable(true, LocalizeArdor.GetUIString("USER_VALUE_STATUS", "UI_ST"), Passive_Detail(temp));
    }

    /// <summary>
    /// Element category: elemental damage decrease and increase, in both flat and percentage form.
    /// </summary>
    void Passive_ElementInfo()
    {
        if (m_PCPInfos.Count <= 0)
        {
            PassiveEnable(true, LocalizeArdor.GetUIString("USER_VALUE_ATTRIBUTE", "UI_ST"), null);
            return;
        }
        var temp = m_PCPInfos.FindAll(delegate(BFSKillInfo x)
       {
           switch ((eBuffType)x.PCPInfo.Type)
           {
               case eBuffType.ElementDmgDec:
               case eBuffType.ElementDmgDecPer:
               case eBuffType.ElementDmgPlus:
               case eBuffType.ElementDmgPlusPer:
                   return true;
           }
           return false;
       });
        PassiveEnable(true, LocalizeArdor.GetUIString("USER_VALUE_ATTRIBUTE", "UI_ST"), Passive_Detail(temp));
    }

    /// <summary>
    /// Damage category: general damage decrease, extra boss damage and extra critical damage, in
    /// both flat and percentage form.
    /// </summary>
    void Passive_Damage()
    {
        if (m_PCPInfos.Count <= 0)
        {
            PassiveEnable(true, LocalizeArdor.GetUIString("USER_VALUE_DAMAGE", "UI_ST"), null);
            return;
        }
        var temp = m_PCPInfos.FindAll(delegate(BFSKillInfo x)
       {
           switch ((eBuffType)x.PCPInfo.Type)
           {
               case eBuffType.DmgDec:
               case eBuffType.DmgDecPer:
               case eBuffType.MoreDmgBoss:
               case eBuffType.MoreDmgBossPer:
               case eBuffType.MoreDmgCri:
               case eBuffType.MoreDmgCirPer:
                   return true;
           }
           return false;
       });
        PassiveEnable(true, LocalizeArdor.GetUIString("USER_VALUE_DAMAGE", "UI_ST"), Passive_Detail(temp));
    }

    /// <summary>
    /// Time category. It includes CooltimmeDecPer, which PassiveTotalValue scales by 100 rather
    /// than 1000 like the other types here.
    /// </summary>
    void Passive_Time()
    {
        if (m_PCPInfos.Count <= 0)
        {
            PassiveEnable(true, LocalizeArdor.GetUIString("USER_VALUE_TIME", "UI_ST"), null);
            return;
        }
        var temp = m_PCPInfos.FindAll(delegate(BFSKillInfo x)
       {
           switch ((eBuffType)x.PCPInfo.Type)
           {
               case eBuffType.MesmerizeDurationAdd:
               case eBuffType.MesmerizeDurationDec:
               case eBuffType.CooltimeDec:
               case eBuffType.CooltimmeDecPer:
               case eBuffType.BuffDuration:
               case eBuffType.DebuffDuration:
               case eBuffType.DebuffDurationDec:
                   return true;
           }
           return false;
       });
        PassiveEnable(true, LocalizeArdor.GetUIString("USER_VALUE_TIME", "UI_ST"), Passive_Detail(temp));
    }

    /// <summary>
    /// Buff/debuff category: heal, buff and debuff increases, plus IgnoreDEF and Resurrection.
    /// </summary>
    void Passive_BuffDeBuff()
    {
        if (m_PCPInfos.Count <= 0)
        {
            PassiveEnable(true, LocalizeArdor.GetUIString("USER_VALUE_BUFF", "UI_ST"), null);
            return;
        }
        var temp = m_PCPInfos.FindAll(delegate(BFSKillInfo x)
        {
            switch ((eBuffType)x.PCPInfo.Type)
            {
                case eBuffType.HealPlus:
                case eBuffType.HealPlusPer:
                case eBuffType.BuffPlus:
                case eBuffType.BuffPlusPer:
                case eBuffType.IgnoreDEF:
                case eBuffType.Resurrection:
                case eBuffType.DebuffPlus:
                case eBuffType.DebuffPlusPer:
                    return true;
            }
            return false;
        });
        PassiveEnable(true, LocalizeArdor.GetUIString("USER_VALUE_BUFF", "UI_ST"), Passive_Detail(temp));
    }

    /// <summary>
    /// Reward category: Exp, ExpPer and GoldPer.
    /// </summary>
    void Passive_Reward()
    {
        if (m_PCPInfos.Count <= 0)
        {
            PassiveEnable(true, LocalizeArdor.GetUIString("USER_VALUE_REWARD", "UI_ST"), null);
            return;
        }
        var temp = m_PCPInfos.FindAll(delegate(BFSKillInfo x)
        {
            switch ((eBuffType)x.PCPInfo.Type)
            {
                case eBuffType.Exp:
                case eBuffType.ExpPer:
                case eBuffType.GoldPer:
                    return true;
            }
            return false;
        });
        PassiveEnable(true, LocalizeArdor.GetUIString("USER_VALUE_REWARD", "UI_ST"), Passive_Detail(temp));
    }

    /// <summary>
    /// Hides the popup. PassiveEnable returns right after deactivating it, so the old title and
    /// text remain until the popup is next opened.
    /// </summary>
    public void CloseDetailPassive()
    {
        PassiveEnable(false, string.Empty, null);
    }

    /// <summary>
    /// Opening resets Title, TextList and Desc before anything else, so a null value leaves a popup
    /// with only a title. Each entry becomes one line in the form "source - text". The text comes
    /// from GetPassiveDesc, which is given the entry's raw OptionVlu1 rather than the scaled total.
    /// If GetPassiveDesc returns empty, the raw value itself is shown.
    /// </summary>
    void PassiveEnable(bool enable, string title = "", BFSKillInfo[] value = null)
    {
        NGUITools.SetActive(PassiveItem.Parent.gameObject, enable);

        if (!enable)
            return;

        StringBuilder builder = new StringBuilder();

        PassiveItem.Title.text = title;
        PassiveItem.TextList.Clear();
        PassiveItem.Desc.text = string.Empty;

        if (value == null)
            return;

        builder.Length = 0;
        for (byte i = 0; i < value.Length; i++)
        {
            var _tempBFSkill = SummonsBFSkillProto.GetPassiveDesc(value[i].PCPInfo.Type, 
                value[i].PCPInfo.TypeID,
                value[i].PCPInfo.OptionVlu1,
                false);
            if (string.IsNullOrEmpty(_tempBFSkill))
                builder.AppendFormat("{0} - {1}\n", value[i].Name, value[i].PCPInfo.OptionVlu1);
            else
                builder.AppendFormat("{0} - {1}\n", value[i].Name, _tempBFSkill); 
        }
        PassiveItem.Desc.text = builder.ToString();
        // Moves this object's whole hierarchy onto the "UIEvent" layer. This step is reached only
        // when a non-null list was given.
        UIStateMachine.ChangeLayersRecursively(transform, "UIEvent");
    }

    /// <summary>
    /// Returns null for null input. Otherwise it returns one entry per input entry, in the same
    /// order, each rebuilt from that entry's Name and PCPInfo.
    /// </summary>
    BFSKillInfo[] Passive_Detail(List<BFSKillInfo> info)
    {
        if (info == null)
            return null;

        List<BFSKillInfo> temp = new List<BFSKillInfo>();
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < info.Count; i++)
        {
            string kindString = string.Empty;

            var a = string.Empty;
            a = info[i].Name;
            // Maps the buff's option ID to a localized label for the affected stat, element,
            // status effect or target group. IDs not listed leave kindString empty.
            switch ((eBuffOptionID)info[i].PCPInfo.TypeID)
            {
                case eBuffOptionID.Damage:
                    kindString = LocalizeArdor.GetUIString("DAMAGE_ALL", "UI_ST");
                    break;
                case eBuffOptionID.NormalDamage:
                    kindString = LocalizeArdor.GetUIString("DAMAGE_NORMAL", "UI_ST");
                    break;
                case eBuffOptionID.SkillDamage:
                    kindString = LocalizeArdor.GetUIString("DAMAGE_SKILL", "UI_ST");
                    break;
                case eBuffOptionID.Poison:
                    kindString = LocalizeArdor.GetUIString("POISON", "UI_ST");
                    break;
                case eBuffOptionID.Bleeding:
                    kindString = LocalizeArdor.GetUIString("BLEEDING", "UI_ST");
                    break;
                case eBuffOptionID.Fever:
                    kindString = LocalizeArdor.GetUIString("FEVER", "UI_ST");
                    break;
                case eBuffOptionID.Ice:
                    kindString = LocalizeArdor.GetUIString("SNOW", "UI_ST");
                    break;
                case eBuffOptionID.Electric:
                    kindString = LocalizeArdor.GetUIString("ELECTRONIC", "UI_ST");
                    break;
                case eBuffOptionID.Stone:
                    kindString = LocalizeArdor.GetUIString("STONE", "UI_ST");
                    break;
                case eBuffOptionID.Confusion:
                    kindString = LocalizeArdor.GetUIString("MES_CONFUSION", "UI_ST");
                    break;
                case eBuffOptionID.Stun:
                    kindString = LocalizeArdor.GetUIString("MES_STUN", "UI_ST");
                    break;
                case eBuffOptionID.Paralysis:
                    kindString = LocalizeArdor.GetUIString("PARALYSIS", "UI_ST");
                    break;
                case eBuffOptionID.Sleep:
                    kindString = LocalizeArdor.GetUIString("MES_SLEEP", "UI_ST");
                    break;
                case eBuffOptionID.Attract:
                    kindString = LocalizeArdor.GetUIString("MES_ATTRACT", "UI_ST");
                    break;
                case eBuffOptionID.UnMovevle:
                    kindString = LocalizeArdor.GetUIString("MES_UNMOVABLE", "UI_ST");
                    break;
                case eBuffOptionID.HP:
                    kindString = LocalizeArdor.GetUIString("HP", "UI_ST");
                    break;
                case eBuffOptionID.ATK:
                    kindString = LocalizeArdor.GetUIString("ATK", "UI_ST");
                    break;
                case eBuffOptionID.DEF:
                    kindString = LocalizeArdor.GetUIString("DEF", "UI_ST");
                    break;
                case eBuffOptionID.Cri:
                    kindString = LocalizeArdor.GetUIString("CRITICAL", "UI_ST");
                    break;
                case eBuffOptionID.AttackSpeed:
                    kindString = LocalizeArdor.GetUIString("ATTACK_SPEED", "UI_ST");
                    break;
                case eBuffOptionID.MoveSpeed:
                    kindString = LocalizeArdor.GetUIString("MOVE_SPEED", "UI_ST");
                    break;
                case eBuffOptionID.AllMes:
                    kindString = LocalizeArdor.GetUIString("ALLMES", "UI_ST");
                    break;
                case eBuffOptionID.BloodSucking:
                    kindString = LocalizeArdor.GetUIString("BLOODINGSUCKING", "UI_ST");
                    break;
                case eBuffOptionID.AllElement:
                    kindString = LocalizeArdor.GetUIString("ALLELEMENT", "UI_ST");
                    break;
                case eBuffOptionID.Fire:
                    kindString = LocalizeArdor.GetUIString("FIRE", "UI_ST");
                    break;
                case eBuffOptionID.Water:
                    kindString = LocalizeArdor.GetUIString("WATER", "UI_ST");
                    break;
                case eBuffOptionID.Earth:
                    kindString = LocalizeArdor.GetUIString("LAND", "UI_ST");
                    break;
                case eBuffOptionID.Wind:
                    kindString = LocalizeArdor.GetUIString("WIND", "UI_ST");
                    break;
                case eBuffOptionID.Light:
                    kindString = LocalizeArdor.GetUIString("LIGHT", "UI_ST");
                    break;
                case eBuffOptionID.Dark:
                    kindString = LocalizeArdor.GetUIString("DARK", "UI_ST");
                    break;
                case eBuffOptionID.AllEnemy:
                    kindString = LocalizeArdor.GetUIString("ALLENEMY", "UI_ST");
                    break;
                case eBuffOptionID.NormalEnemy:
                    kindString = LocalizeArdor.GetUIString("NORMALENEMY", "UI_ST");
                    break;
                case eBuffOptionID.BossEnemy:
                    kindString = LocalizeArdor.GetUIString("BOSSENEMY", "UI_ST");
                    break;
                case eBuffOptionID.AllSummons:
                    kindString = LocalizeArdor.GetUIString("ALLSUMMON", "UI_ST");
                    break;
                case eBuffOptionID.Heal:
                    kindString = LocalizeArdor.GetUIString("HEAL", "UI_ST");
                    break;
                case eBuffOptionID.DotHeal:
                    kindString = LocalizeArdor.GetUIString("HEAL_DOT", "UI_ST");
                    break;
                case eBuffOptionID.AllBuff:
                    kindString = LocalizeArdor.GetUIString("ALLBUFF", "UI_ST");
                    break;
                case eBuffOptionID.Reflect:
                    kindString = LocalizeArdor.GetUIString("REFLECT", "UI_ST");
                    break;
                case eBuffOptionID.AllDebuff:
                    kindString = LocalizeArdor.GetUIString("ALLDEBUFF", "UI_ST");
                    break;
                case eBuffOptionID.Provocation:
                    kindString = LocalizeArdor.GetUIString("MES_PROVOCATION", "UI_ST");
                    break;
            }
            builder.Length = 0;
            builder.AppendFormat("[{0}] - {1}", a, kindString);
            // The added entry keeps the source name and the original buff record, so PassiveEnable
            // sees the same data that was filtered.
            temp.Add(new BFSKillInfo(a, info[i].PCPInfo));
        }
        return temp.ToArray();
    }
}
