/*
 * Drives a panel that shows a current item beside a candidate item, decides whether the candidate
 * can be equipped on the current town screen, and sends equip or sell requests. SetItemCompare is
 * the entry point. It resets the panel, registers it with the UI state machine using CancelFunc,
 * and fills both cards through itemInfoSet. It then runs a chain of checks that either enables the
 * equip button with a stat delta from ItemCompare or shows a reason message. EquipFunc, SellFunc
 * and CancelFunc act on the candidate card's item, and EquipFunc and CancelFunc unregister the
 * panel before hiding it.
 */
using System;
using UnityEngine;
using ZenriMex;
using ProtoData;
using System.Text;

public class TownInvenItemEquip : MonoBehaviour
{
    /// <summary>
    /// Widget references for one item card; the panel holds two of them, one for the current item
    /// and one for the candidate.
    /// </summary>
    [System.Serializable]
    public struct ItemInfo
    {
        public GameObject Parent;
        public TownInvenItemIcon Icon;
        public UILabel Name;
        public UILabel ClassName;
        public UILabel PassiveName;
        public UILabel PassiveValue;
        public UILabel LvValue;
        public UILabel PassiveInfo;
        public UIButton m_SetItemViewBtn;
    }

    public ItemInfo NowItemInfo;
    public ItemInfo AfterItemInfo;

    public UILabel UpDownValue;

    /// <summary>
    /// Each array is indexed by whether the candidate is equipped in that mode, 0 for no and 1 for
    /// yes, so each needs at least two entries.
    /// </summary>
    public UIWidget[] m_SenarioOnOff;
    public UIWidget[] m_ArenaOnOff;
    /// <summary>
    /// Shared by both cards. itemInfoSet hides it whenever it blanks a card, and SetItemCompare
    /// decides it only after both cards are filled.
    /// </summary>
    public UIWidget m_MarkEquip;
    public UILabel NotEquipInfo;

    public UIButton EquipBtn;
    /// <summary>
    /// Optional callback that CancelFunc runs before the panel unregisters and hides.
    /// </summary>
    public Action m_CloseFunc = null;
    public TownInveSetItemView SetItemView;

    /// <summary>
    /// The current item may be null for an empty slot. The candidate's type, level and equip flags
    /// are read after the cards are filled, so callers pass a candidate.
    /// </summary>
    public void SetItemCompare(Item now = null, Item after = null, string notEquipInfo = "")
    {
        NGUITools.SetActive(m_MarkEquip.gameObject, false);
        UpDownValue.text = string.Empty;

        // Registers this panel with CancelFunc as its handler; EquipFunc and CancelFunc remove it
        // again.
        UIStateMachine.StaticUIMachine.AddPath(gameObject, CancelFunc);

        // All mode indicators are hidden first, and one per array is shown again for the candidate
        // further down.
        for (byte i = 0; i < m_SenarioOnOff.Length; i++)
        {
            NGUITools.SetActive(m_SenarioOnOff[i].gameObject, false);
        }

        for (byte i = 0; i < m_ArenaOnOff.Length; i++)
        {
            NGUITools.SetActive(m_ArenaOnOff[i].gameObject, false);
        }

        NGUITools.SetActive(NowItemInfo.Parent, true);
        NGUITools.SetActive(NotEquipInfo.gameObject, false);


        // Closes a set-item view left open from an earlier comparison before this panel is shown.
        if (SetItemView.gameObject.activeSelf)
        {
            SetItemView.CloseFunc();
        }        

        NGUITools.SetActive(this.gameObject, true);

        // The current card is filled before the candidate card. Either call may hide the equip
        // mark, which is why the mark is decided only afterwards.
        itemInfoSet(ref NowItemInfo, now);
        itemInfoSet(ref AfterItemInfo, after);

        if (now != null)
        {
            if (ItemProto.GetItemInfo(now.KindID) != null)
            {
                // The mark appears only when the current item's kind exists in the item tables.
                NGUITools.SetActive(m_MarkEquip.gameObject, true);
            }
        }

        User userInfo = ZenriMexMgr.MyUser;
        Character Cha = userInfo.MainCharacter;

        // Convert.ToByte maps the bool to 0 or 1, so a candidate with a nonzero equipped character
        // OID selects element 1.
        NGUITools.SetActive(m_SenarioOnOff[Convert.ToByte(after.EquipedChaOID != 0)].gameObject, true);
        NGUITools.SetActive(m_ArenaOnOff[Convert.ToByte(after.PVPEquipedChaOID != 0)].gameObject, true);


        //스킬오브는 장착 할수 없다.
        if (after.ItemType == eItemType.SkillOrb)
        {
            // Each refusal hides the current card, shows the reason label in its place and returns
            // before any stat comparison.
            EquipBtn.isEnabled = false;
            NGUITools.SetActive(NotEquipInfo.gameObject, true);
            NGUITools.SetActive(NowItemInfo.Parent, false);
            NotEquipInfo.text = LocalizeArdor.GetUIString("NOT_EQUIP_INFO_6", "UI_ST");
            return;
        }

        //레벨체크
        if (after.EquipLevel > userInfo.Level)
        {
            // A required level above the player's level blocks equipping even when a slot would
            // accept the item.
            EquipBtn.isEnabled = false;
            NGUITools.SetActive(NotEquipInfo.gameObject, true);
            NGUITools.SetActive(NowItemInfo.Parent, false);
            NotEquipInfo.text = LocalizeArdor.GetUIString("NOT_EQUIP_INFO_2", "UI_ST");
            return;
        }

        // The slot is compared against SlotSetting.Maxcount, which both screen branches below
        // treat as no slot at all.
        byte slotType = (byte)ItemProto.GetEquipSlot(after.KindID);
        // Only the character screen checks the PVE deck and only the PVP setup screen checks the
        // PVP deck. On any other screen the candidate falls through to the refusal below.
        if (UIStateMachine.StaticUIMachine.NowUIStateKey == eUIState.TW_Character)
        {
            //아무 슬롯도 아니라면 장착 할수 없음.
            if (slotType != (byte)SlotSetting.Maxcount &&
                Cha.IsEnableEquipItem(after, slotType, eDeckType.PVE))
            {
                EquipBtn.isEnabled = true;
                ItemCompare(now, after);
                return;
            }
        }
        else if (UIStateMachine.StaticUIMachine.NowUIStateKey == eUIState.TW_PVPSet)
        {
            //아무 슬롯도 아니라면 장착 할수 없음.
            if (slotType != (byte)SlotSetting.Maxcount &&
                Cha.IsEnableEquipItem(after, slotType, eDeckType.PVP))
            {
                EquipBtn.isEnabled = true;
                ItemCompare(now, after);
                return;
            }
        }

        // Reached whenever no slot check succeeded; from here on only the reason message differs.
        EquipBtn.isEnabled = false;
        NGUITools.SetActive(NowItemInfo.Parent, false);
        NGUITools.SetActive(NotEquipInfo.gameObject, true);

        //재료로 선택했던 것이면.
        if (now != null && now.OID == after.OID)
        {
            // The same object in both cards, matched by OID, gets its own message.
            NotEquipInfo.text = LocalizeArdor.GetUIString("NOT_EQUIP_INFO_3", "UI_ST");
        }
        else
        {
            //선택하려는 것이 악세 일때 이미 장착되어있으면
            bool isEquip = false;
            // For Ring, Erring and Necklace items, the check is whether the item sits in the slot
            // for the current mode. That is the PVP slot on the PVP setup screen and the main slot
            // elsewhere.
            if (after.ItemType == eItemType.Ring ||
                after.ItemType == eItemType.Erring ||
                after.ItemType == eItemType.Necklace)
            {
                if (UIStateMachine.StaticUIMachine.NowUIStateKey != eUIState.TW_PVPSet)
                {
                    isEquip = after.isEquipedMainSlot;
                }
                else 
                {
                    isEquip = after.isEquipedPvpSlot;
                }
                

                // An accessory equipped somewhere, but not in this mode's slot, gets the second
                // message with its literal backslash-n sequences turned into line breaks. An
                // accessory already in this mode's slot, or not equipped at all, gets the general
                // message.
                if (after.isEquiped && !isEquip)
                {
                    NotEquipInfo.text = LocalizeArdor.GetUIString("NOT_EQUIP_INFO_4", "UI_ST").Replace("\\n", "\n");
                }
                else
                {
                    NotEquipInfo.text = LocalizeArdor.GetUIString("NOT_EQUIP_INFO_1", "UI_ST");
                }
            }
            else
            {
                NotEquipInfo.text = LocalizeArdor.GetUIString("NOT_EQUIP_INFO_1", "UI_ST");
            }
        }
    }

    /// <summary>
    /// Builds the coloured gain or loss text for the stat named by an item's option. With no
    /// current item, it shows the candidate's own option value as a pure gain. Otherwise it
    /// compares whole-character stats now against stats computed as if the candidate were equipped.
    /// It uses the PVP deck on the PVP setup screen and the PVE deck elsewhere.
    /// </summary>
    void ItemCompare(Item now, Item after)
    {        
        User userInfo = ZenriMexMgr.MyUser;

        UserStatInfo NowStateInfo = null;
        UserStatInfo AfterStateInfo = null;
        if (UIStateMachine.StaticUIMachine.NowUIStateKey == eUIState.TW_PVPSet)
        {
            NowStateInfo = userInfo.ToCharacterStatInfo(eDeckType.PVP);
            AfterStateInfo = userInfo.GetCharacterStateForItemInfo(after, eDeckType.PVP);
        }
        else
        {
            NowStateInfo = userInfo.ToCharacterStatInfo(eDeckType.PVE);
            AfterStateInfo = userInfo.GetCharacterStateForItemInfo(after, eDeckType.PVE);        
        }
        

        string value = string.Empty;

        StringBuilder sb = new StringBuilder();
        sb.Remove(0, sb.Length);

        if (now == null)
        {
            // ItemCompareToLabel receives 0 as the current value here, so it always returns a plus
            // label: a candidate AtkValue of 40 shows as the ATK label followed by +40.
            switch (after.optionType)
            {
                case eItemOption.ATK:
                        sb.AppendFormat("{0} {1} ", LocalizeArdor.GetUIString("ATK", "UI_ST"), ItemCompareToLabel(0, after.AtkValue));
                    break;

                case eItemOption.DEF:
                        sb.AppendFormat("{0} {1} ", LocalizeArdor.GetUIString("DEF", "UI_ST"), ItemCompareToLabel(0, after.DefValue));
                    break;

                case eItemOption.HP:
                        sb.AppendFormat("{0} {1} ", LocalizeArdor.GetUIString("HP", "UI_ST"), ItemCompareToLabel(0, after.HpValue));
                    break;

                case eItemOption.LUC:
                        sb.AppendFormat("{0} {1} ", LocalizeArdor.GetUIString("LUC", "UI_ST"), ItemCompareToLabel(0, after.LucValue));
                    break;
            }
        }
        else
        {
            // The stat compared follows the current item's option type, not the candidate's. An
            // unchanged stat yields an empty label, and nothing is appended.
            switch (now.optionType)
            {
                case eItemOption.ATK:
                    value = ItemCompareToLabel((int)NowStateInfo.m_ATK, (int)AfterStateInfo.m_ATK);
                    if (!string.IsNullOrEmpty(value))
                    {
                        sb.AppendFormat("{0} {1} ", LocalizeArdor.GetUIString("ATK", "UI_ST"), value);
                    }
                    break;

                case eItemOption.DEF:
                    value = ItemCompareToLabel((int)NowStateInfo.m_DEF, (int)AfterStateInfo.m_DEF);
                    if (!string.IsNullOrEmpty(value))
                    {
                        sb.AppendFormat("{0} {1} ", LocalizeArdor.GetUIString("DEF", "UI_ST"), value);
                    }
                    break;

                case eItemOption.HP:
                    value = ItemCompareToLabel((int)NowStateInfo.m_HP, (int)AfterStateInfo.m_HP);
                    if (!string.IsNullOrEmpty(value))
                    {
                        sb.AppendFormat("{0} {1} ", LocalizeArdor.GetUIString("HP", "UI_ST"), value);
                    }
                    break;

                case eItemOption.LUC:
                    value = ItemCompareToLabel((int)NowStateInfo.m_LUC, (int)AfterStateInfo.m_LUC);
                    if (!string.IsNullOrEmpty(value))
                    {
                        sb.AppendFormat("{0} {1} ", LocalizeArdor.GetUIString("LUC", "UI_ST"), value);
                    }
                    break;
            }
        }

        // An option type outside the four cases leaves the text empty.
        UpDownValue.text = sb.ToString();
    }

    /// <summary>
    /// Returns an NGUI colour-tagged delta, with [-] closing the colour. A non-positive current
    /// value shows the whole new value as a gain. Otherwise the difference is shown with a minus in
    /// one colour or a plus in the other. For now 120 and after 150 the result is +30 in the gain
    /// colour, for 150 and 120 it is -30 in the loss colour, and equal values give an empty string.
    /// </summary>
    string ItemCompareToLabel(int now, int after)
    {
        StringBuilder sb = new StringBuilder();

        if (now <= 0)
        {
            sb.AppendFormat("{0}+{1}[-]", "[FF0000]", after);           //++
        }
        else if (now > after)
        {
            sb.AppendFormat("{0}-{1}[-]", "[2D72FF]", now - after);     //--
        }
        else if (now < after)
        {
            sb.AppendFormat("{0}+{1}[-]", "[FF0000]", after - now);      //++
        }
        else
        {
            sb.AppendFormat("", 0);
        }

        return sb.ToString();
    }
    
    /// <summary>
    /// Fills one card from an item, or blanks it when the item is null or its kind is missing from
    /// the item tables. Both blank paths also hide the card's set-item button and the shared equip
    /// mark.
    /// </summary>
    void itemInfoSet(ref ItemInfo info, Item item = null)
    {
        if (item == null)
        {
            info.Icon.ItemIconSet(null, -1, string.Empty);
            info.Name.text = string.Empty;
            info.ClassName.text = string.Empty;
            info.PassiveName.text = string.Empty;
            info.PassiveValue.text = string.Empty;
            info.LvValue.text = string.Empty;
            info.PassiveInfo.text = string.Empty;
            NGUITools.SetActive(info.m_SetItemViewBtn.gameObject, false);
            NGUITools.SetActive(m_MarkEquip.gameObject, false);
            return;
        }

        ItemProtoInfo protoInfo = ItemProto.GetItemInfo(item.KindID);
        if (protoInfo == null)
        {
            info.Icon.ItemIconSet(null, -1, string.Empty);
            info.Name.text = string.Empty;
            info.ClassName.text = string.Empty;
            info.PassiveName.text = string.Empty;
            info.PassiveValue.text = string.Empty;
            info.LvValue.text = string.Empty;
            info.PassiveInfo.text = string.Empty;
            NGUITools.SetActive(info.m_SetItemViewBtn.gameObject, false);
            NGUITools.SetActive(m_MarkEquip.gameObject, false);
            return;
        }

        info.Icon.ItemIconSet(item, 0, string.Empty);
        info.Name.text = protoInfo.m_Name;

        StringBuilder sb = new StringBuilder();
        sb.Remove(0, sb.Length);
        //직업제한
        switch (item.ItemType)
        {
            // Each weapon, armour, off-hand and costume type maps to one class label. Every other
            // type, such as rings, is labelled as usable by all.
            case eItemType.Sword: sb.AppendFormat("({0})", LocalizeArdor.GetUIString("JOB_FIGHTER", "UI_ST")); break;
            case eItemType.Staff: sb.AppendFormat("({0})", LocalizeArdor.GetUIString("JOB_WIZARD", "UI_ST")); break;
            case eItemType.Bow: sb.AppendFormat("({0})", LocalizeArdor.GetUIString("JOB_ARCHER", "UI_ST")); break;
            case eItemType.Armor: sb.AppendFormat("({0})", LocalizeArdor.GetUIString("JOB_FIGHTER", "UI_ST")); break;
            case eItemType.Robe: sb.AppendFormat("({0})", LocalizeArdor.GetUIString("JOB_WIZARD", "UI_ST")); break;
            case eItemType.LeatherArmor: sb.AppendFormat("({0})", LocalizeArdor.GetUIString("JOB_ARCHER", "UI_ST")); break;
            case eItemType.Shield: sb.AppendFormat("({0})", LocalizeArdor.GetUIString("JOB_FIGHTER", "UI_ST")); break;
            case eItemType.MagicNote: sb.AppendFormat("({0})", LocalizeArdor.GetUIString("JOB_WIZARD", "UI_ST")); break;
            case eItemType.Quiver: sb.AppendFormat("({0})", LocalizeArdor.GetUIString("JOB_ARCHER", "UI_ST")); break;
            //Costum
            case eItemType.Costume_Fighter: sb.AppendFormat("({0})", LocalizeArdor.GetUIString("JOB_FIGHTER", "UI_ST")); break;
            case eItemType.Costume_Wizard: sb.AppendFormat("({0})", LocalizeArdor.GetUIString("JOB_WIZARD", "UI_ST")); break;
            case eItemType.Costume_Archer: sb.AppendFormat("({0})", LocalizeArdor.GetUIString("JOB_ARCHER", "UI_ST")); break;
            default: sb.AppendFormat("({0})", LocalizeArdor.GetUIString("JOB_ALL", "UI_ST")); break;
        }

        info.ClassName.text = sb.ToString();

        //요구레벨
        info.LvValue.text = "Lv." + item.EquipLevel;

        //주옵션
        sb.Remove(0, sb.Length);

        // Only the option matching optionType is shown. For any other type the name stays empty
        // and the value stays 0.
        int optionValue = 0;
        switch (item.optionType)
        {
            case eItemOption.ATK:
                sb.AppendFormat("{0} : ", LocalizeArdor.GetUIString("ATK", "UI_ST"));
                optionValue = item.AtkValue;
                break;

            case eItemOption.DEF:
                sb.AppendFormat("{0} : ", LocalizeArdor.GetUIString("DEF", "UI_ST"));
                optionValue = item.DefValue;
                break;

            case eItemOption.HP:
                sb.AppendFormat("{0} : ", LocalizeArdor.GetUIString("HP", "UI_ST"));
                optionValue = item.HpValue;
                break;

            case eItemOption.LUC:
                sb.AppendFormat("{0} : ", LocalizeArdor.GetUIString("LUC", "UI_ST"));
                optionValue = item.LucValue;
                break;
        }

        info.PassiveName.text = sb.ToString();
        // The n0 format adds group separators and no decimals, so 12345 shows as 12,345 under a
        // culture that uses commas.
        info.PassiveValue.text = string.Format("{0:n0}", optionValue);


        //보조옵션
        sb.Remove(0, sb.Length);
        // The item table's second and third option values are used as buff-skill IDs, and each one
        // that resolves adds one description line.
        SummonsBFSKillInfo BFSkill1 = SummonsBFSkillProto.GetBFSkillInfo(protoInfo.m_OptionVl2);
        SummonsBFSKillInfo BFSkill2 = SummonsBFSkillProto.GetBFSkillInfo(protoInfo.m_OptionVl3);

        if (BFSkill1 != null)
        {
            // When OptionType1 is 70, the description is built from OptionVlu2 instead of
            // OptionVlu1.
            if (BFSkill1.OptionType1 != 70)
            {
                sb.AppendFormat("{0}\n", SummonsBFSkillProto.GetPassiveDesc(BFSkill1.Type, BFSkill1.TypeID, BFSkill1.OptionVlu1));
            }
            else
            {
                sb.AppendFormat("{0}\n", SummonsBFSkillProto.GetPassiveDesc(BFSkill1.Type, BFSkill1.TypeID, BFSkill1.OptionVlu2));
            }
        }

        if (BFSkill2 != null)
        {
            if (BFSkill2.OptionType1 != 70)
            {
                sb.AppendFormat("{0}\n", SummonsBFSkillProto.GetPassiveDesc(BFSkill2.Type, BFSkill2.TypeID, BFSkill2.OptionVlu1));
            }
            else
            {
                sb.AppendFormat("{0}\n", SummonsBFSkillProto.GetPassiveDesc(BFSkill2.Type, BFSkill2.TypeID, BFSkill2.OptionVlu2));
            }
        }

        // Descriptions may carry literal backslash-n sequences, which are turned into real line
        // breaks here.
        info.PassiveInfo.text = sb.ToString().Replace("\\n", "\n");

        // The set-item button shows only for items with a positive set ID.
        if (item.SetItemID > 0)
            NGUITools.SetActive(info.m_SetItemViewBtn.gameObject, true);
        else
            NGUITools.SetActive(info.m_SetItemViewBtn.gameObject, false);
    }

    // 아이템 판매 판매
    public void SellFunc()
    {
        if (AfterItemInfo.Icon.item == null)
        {
            return;
        }

        CommonPopUp.PopupSet popSet = new CommonPopUp.PopupSet();
        popSet.TitleText = LocalizeArdor.GetUIString("ITEM_SELL_TITLE", "UI_ST");
        popSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CANCEL", "UI_ST");
        popSet.RightText = LocalizeArdor.GetUIString("BUTTON_SELL", "UI_ST");
        // The sale itself happens only when the popup's right button runs ItemSellFunc.
        popSet.RightFunc = new CommonPopUp.VoidFunc(ItemSellFunc);

        UIStateMachine.StaticUIMachine.Popup.ItemSellPoupupSet(popSet, AfterItemInfo.Icon.item);
    }

    void ItemSellFunc()
    {
        // The popup calls this later, so the candidate card is read again at confirm time rather
        // than trusting the item seen by SellFunc.
        if (AfterItemInfo.Icon.item == null)
        {
            return;
        }

        ulong OID = AfterItemInfo.Icon.item.OID;
        ArdorServerCaller.Instance.C2S_SellItem(OID);
        NGUITools.SetActive(this.gameObject, false);
    }

    public void EquipFunc()
    {
        if (AfterItemInfo.Icon.item == null)
        {
            return;
        }

        Item _selectItem = AfterItemInfo.Icon.item;
        ulong OID = _selectItem.OID;
        ulong Cha = ZenriMexMgr.MyUser.MainCharacter.OID;
        byte slot = 0;
        // Maps the item type to the slot sent to the server; any unlisted type goes to the costume
        // slot.
        switch (_selectItem.ItemType)
        {
            case eItemType.Costume_Fighter: slot = (byte)SlotSetting.Costume; break;
            case eItemType.Costume_Wizard: slot = (byte)SlotSetting.Costume; break;
            case eItemType.Costume_Archer: slot = (byte)SlotSetting.Costume; break;

            case eItemType.Sword: slot = (byte)SlotSetting.Weapon; break;
            case eItemType.Staff: slot = (byte)SlotSetting.Weapon; break;
            case eItemType.Bow: slot = (byte)SlotSetting.Weapon; break;

            case eItemType.Armor: slot = (byte)SlotSetting.Armor; break;
            case eItemType.Robe: slot = (byte)SlotSetting.Armor; break;
            case eItemType.LeatherArmor: slot = (byte)SlotSetting.Armor; break;

            case eItemType.Shield: slot = (byte)SlotSetting.Assist; break;
            case eItemType.MagicNote: slot = (byte)SlotSetting.Assist; break;
            case eItemType.Quiver: slot = (byte)SlotSetting.Assist; break;

            case eItemType.Ring: slot = (byte)SlotSetting.RingSlot; break;
            case eItemType.Erring: slot = (byte)SlotSetting.ErringSlot; break;
            case eItemType.Necklace: slot = (byte)SlotSetting.NecklaceSlot; break;
            default: slot = (byte)SlotSetting.Costume; break;
        }


        // The PVE deck is used only on the character screen; any other screen sends PVP.
        if (UIStateMachine.StaticUIMachine.NowUIStateKey == eUIState.TW_Character)
        {
            ArdorServerCaller.Instance.C2S_ItemEquip(OID, Cha, slot, eDeckType.PVE);
        }
        else
        {
            ArdorServerCaller.Instance.C2S_ItemEquip(OID, Cha, slot, eDeckType.PVP);
        }

        // The panel unregisters and hides right after the request call.
        UIStateMachine.StaticUIMachine.RemovePath(gameObject);
        NGUITools.SetActive(this.gameObject, false);
    }

    public void NowSetItemInfoView()
    {
        if (NowItemInfo.Icon.item == null)
        {
            return;
        }

        SetItemView.InfoView(NowItemInfo.Icon.item);
    }

    public void AfterSetItemInfoView()
    {
        if (AfterItemInfo.Icon.item == null)
        {
            return;
        }

        SetItemView.InfoView(AfterItemInfo.Icon.item);
    }

    /// <summary>
    /// The handler registered in SetItemCompare. It runs the optional close callback first, then
    /// unregisters and hides the panel.
    /// </summary>
    public void CancelFunc()
    {
        if (m_CloseFunc != null)
        {
            m_CloseFunc();
        }

        UIStateMachine.StaticUIMachine.RemovePath(gameObject);

        NGUITools.SetActive(this.gameObject, false);
    }
}
