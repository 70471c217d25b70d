/*
 * Fills an item detail popup. InfoView clears every widget through Init, looks up the item's
 * prototype, then writes the icon, name, class label, level, main stat and up to two passive
 * option lines. After that, ItemListSearch and ItemListSetEffect fill the set-item sections. All
 * text is built in the one shared StringBuilder m_txt, so each section empties it before appending
 * and reads it out before the next section starts. When shown, the popup registers CloseFunc with
 * the UI state machine; CloseFunc removes that registration and hides the object again.
 */
using UnityEngine;
using System.Collections.Generic;
using ZenriMex;
using System.Text;

public class TownInveSetItemView : MonoBehaviour
{
    public TownInvenItemIcon m_Icon;
    public UILabel m_name;
    public UILabel m_className;
    public UILabel m_passiveName;
    public UILabel m_passiveValue;
    public UILabel m_lvValue;
    public UILabel m_passiveInfo;
    public UIWidget m_Equip;
    public UILabel m_ItemSetList;
    public UILabel m_ItemSetInfo;

    /// <summary>
    /// Reused buffer for every label built here; each user must clear it first because it still
    /// holds the previous section's text.
    /// </summary>
    StringBuilder  m_txt = new StringBuilder();
    public void InfoView(Item item)
    {
        // Init runs before the null checks, so a null item or an unknown KindID leaves the popup
        // blank and neither shows nor registers it.
        Init();
        if (item == null) 
		{ 
			return; 
		}
        
        ProtoData.ItemProtoInfo ownItemInfo = ProtoData.ItemProto.GetItemInfo(item.KindID);
		if(ownItemInfo == null)
		{
			return;
		}
        
        m_Icon.ItemIconSet(item, 0, string.Empty);
        m_name.text = ownItemInfo.m_Name;
        m_txt.Remove(0, m_txt.Length);
        // Sword, Armor, Shield and the fighter costume map to the fighter job string; Staff, Robe,
        // MagicNote and the wizard costume map to wizard; Bow, LeatherArmor, Quiver and the archer
        // costume map to archer; any other type gets the all-jobs string. The chosen localized
        // name is wrapped in parentheses.
        switch (item.ItemType)
        {
            case eItemType.Sword:
                {
                    m_txt.AppendFormat("({0})", LocalizeArdor.GetUIString("JOB_FIGHTER", "UI_ST"));
                }
                break;
            case eItemType.Staff:
                {
                    m_txt.AppendFormat("({0})", LocalizeArdor.GetUIString("JOB_WIZARD", "UI_ST"));
                }
                break;
            case eItemType.Bow:
                {
                    m_txt.AppendFormat("({0})", LocalizeArdor.GetUIString("JOB_ARCHER", "UI_ST"));
                }
                break;
            case eItemType.Armor:
                {
                    m_txt.AppendFormat("({0})", LocalizeArdor.GetUIString("JOB_FIGHTER", "UI_ST"));
                }
                break;
            case eItemType.Robe:
                {
                    m_txt.AppendFormat("({0})", LocalizeArdor.GetUIString("JOB_WIZARD", "UI_ST"));
                }
                break;
            case eItemType.LeatherArmor:
                {
                    m_txt.AppendFormat("({0})", LocalizeArdor.GetUIString("JOB_ARCHER", "UI_ST"));
                }
                break;
            case eItemType.Shield:
                {
                    m_txt.AppendFormat("({0})", LocalizeArdor.GetUIString("JOB_FIGHTER", "UI_ST"));
                }
                break;
            case eItemType.MagicNote:
                {
                    m_txt.AppendFormat("({0})", LocalizeArdor.GetUIString("JOB_WIZARD", "UI_ST"));
                }
                break;
            case eItemType.Quiver:
                {
                    m_txt.AppendFormat("({0})", LocalizeArdor.GetUIString("JOB_ARCHER", "UI_ST"));
                }
                break;
            case eItemType.Costume_Fighter:
                {
                    m_txt.AppendFormat("({0})", LocalizeArdor.GetUIString("JOB_FIGHTER", "UI_ST"));
                }
                break;
            case eItemType.Costume_Wizard:
                {
                    m_txt.AppendFormat("({0})", LocalizeArdor.GetUIString("JOB_WIZARD", "UI_ST"));
                }
                break;
            case eItemType.Costume_Archer:
                {
                    m_txt.AppendFormat("({0})", LocalizeArdor.GetUIString("JOB_ARCHER", "UI_ST"));
                }
                break;
            default:
                {
                    m_txt.AppendFormat("({0})", LocalizeArdor.GetUIString("JOB_ALL", "UI_ST"));
                }
                break;
        }
        m_className.text = m_txt.ToString();
        m_lvValue.text = "Lv." + item.EquipLevel;
        m_txt.Remove(0, m_txt.Length);
        // Stays 0 when optionType is none of the four handled stats, which shows "0" beside an
        // empty stat name.
        int passiveValue = 0;
        switch (item.optionType)
        {
            case eItemOption.ATK:
                {
                    m_txt.AppendFormat("{0} : ", LocalizeArdor.GetUIString("ATK", "UI_ST"));
                    passiveValue = item.AtkValue;
                }
                break;
            case eItemOption.DEF:
                {
                    m_txt.AppendFormat("{0} : ", LocalizeArdor.GetUIString("DEF", "UI_ST"));
                    passiveValue = item.DefValue;
                }
                break;
            case eItemOption.HP:
                {
                    m_txt.AppendFormat("{0} : ", LocalizeArdor.GetUIString("HP", "UI_ST"));
                    passiveValue = item.HpValue;
                }
                break;
            case eItemOption.LUC:
                {
                    m_txt.AppendFormat("{0} : ", LocalizeArdor.GetUIString("LUC", "UI_ST"));
                    passiveValue = item.LucValue;
                }
                break;
        }
        m_passiveName.text = m_txt.ToString();
        // The n0 format adds group separators and no decimals, so 12345 shows as 12,345 under a
        // culture that uses commas.
        m_passiveValue.text = string.Format("{0:n0}", passiveValue);
        m_txt.Remove(0, m_txt.Length);
        // The prototype's m_OptionVl2 and m_OptionVl3 are used as skill ids; an id with no skill
        // entry gives null and is skipped, so zero, one or two lines appear.
        ProtoData.SummonsBFSKillInfo option1Info = ProtoData.SummonsBFSkillProto.GetBFSkillInfo(ownItemInfo.m_OptionVl2);
        ProtoData.SummonsBFSKillInfo option2Info = ProtoData.SummonsBFSkillProto.GetBFSkillInfo(ownItemInfo.m_OptionVl3);
        if (option1Info != null)
        {
            // When OptionType1 is 70, the description takes OptionVlu2 as its value instead of
            // OptionVlu1; ItemListSetEffect uses the same rule for set effects.
            if (option1Info.OptionType1 != 70)
                m_txt.AppendFormat("{0}\n", ProtoData.SummonsBFSkillProto.GetPassiveDesc(option1Info.Type, option1Info.TypeID, option1Info.OptionVlu1, false));
            else
                m_txt.AppendFormat("{0}\n", ProtoData.SummonsBFSkillProto.GetPassiveDesc(option1Info.Type, option1Info.TypeID, option1Info.OptionVlu2, false));
        }
        if (option2Info != null)
        {
            if (option2Info.OptionType1 != 70)
                m_txt.AppendFormat("{0}\n", ProtoData.SummonsBFSkillProto.GetPassiveDesc(option2Info.Type, option2Info.TypeID, option2Info.OptionVlu1, false));
            else
                m_txt.AppendFormat("{0}\n", ProtoData.SummonsBFSkillProto.GetPassiveDesc(option2Info.Type, option2Info.TypeID, option2Info.OptionVlu2, false));
        }
        // Localized strings may contain a literal backslash-n pair, and Replace turns each one
        // into a real line break.
        m_passiveInfo.text = m_txt.ToString().Replace("\\n", "\n");

        // Both calls rebuild m_txt from empty, so they must run after m_passiveInfo has read the
        // buffer out.
        ItemListSearch(item);
        ItemListSetEffect(item);
        // Registers the popup with the state machine, with CloseFunc as its close action, before
        // making it visible.
        UIStateMachine.StaticUIMachine.AddPath(gameObject, 
            new System.Action(CloseFunc));
        NGUITools.SetActive(gameObject, true);
    }

    /// <summary>
    /// Blanks every label, gives the icon a null item with index -1 and hides the equip marker, so
    /// nothing from an earlier item survives.
    /// </summary>
    void Init()
    {
        m_Icon.ItemIconSet(null, -1, string.Empty);
        m_name.text = string.Empty;
        m_className.text = string.Empty;
        m_passiveName.text = string.Empty;
        m_passiveValue.text = string.Empty;
        m_lvValue.text = string.Empty;
        m_passiveInfo.text = string.Empty;
        m_ItemSetList.text = string.Empty;
        m_ItemSetInfo.text = string.Empty;
        NGUITools.SetActive(m_Equip.gameObject, false);
    }

    /// <summary>
    /// Lists every member of the item's set in one label: green for members the main character is
    /// wearing, grey otherwise; NGUI's [-] closes each colour tag.
    /// </summary>
    public void ItemListSearch(Item _item)
    {
        List<int> itemList = ProtoData.ItemProto.GetSearchSetItem(_item.SetItemID);
        // With no set list this returns before touching m_ItemSetList, which is empty when called
        // from InfoView.
        if (itemList == null)
            return;

        Character mainChr = ZenriMexMgr.MyUser.MainCharacter;
        // PvP equipment slots are checked in every UI state except TW_Character, which uses the
        // normal slots; ItemListSetEffect picks slots the same way.
        Item[] mainInven = UIStateMachine.StaticUIMachine.NowUIStateKey != eUIState.TW_Character ? mainChr.ItemEquipSlotsPvp : mainChr.ItemEquipSlots;
        
        m_txt.Remove(0, m_txt.Length);
        m_txt.Append(LocalizeArdor.GetUIString("SET_ITEM_EFFECT", "UI_ST"));
        m_txt.Append("\n");
        for (byte i = 0; i < itemList.Count; i++)
        {
            ProtoData.ItemProtoInfo ownItemInfo = ProtoData.ItemProto.GetItemInfo(itemList[i]);
			// An entry counts as worn when any non-null slot holds an item of that KindID.
			if(System.Array.FindIndex(mainInven, x => (x != null && x.KindID == itemList[i])) >= 0)
            {
                m_txt.AppendFormat("[bbff63][{0}][-] ", ownItemInfo.m_Name);
            }
            else
            {
                m_txt.AppendFormat("[626262][{0}][-] ", ownItemInfo.m_Name);
            }
        }
        m_ItemSetList.text = m_txt.ToString().Replace("\\n", "\n");
    }

    /// <summary>
    /// Shows each bonus tier of the set as a heading with the tier's required piece count, then its
    /// effect lines, gold when enough pieces are worn and grey otherwise.
    /// </summary>
    public void ItemListSetEffect(Item _item)
    {
        Character mainChr = ZenriMexMgr.MyUser.MainCharacter;
        Item[] mainInven = UIStateMachine.StaticUIMachine.NowUIStateKey != eUIState.TW_Character ? mainChr.ItemEquipSlotsPvp : mainChr.ItemEquipSlots;

        int[] itemCount = null;
        List<int>[] itemList = null;
        int equipCnt = 0;
        // Counts worn items whose SetItemID matches; three of the set's pieces in the slots gives
        // equipCnt 3.
        for (byte i = 0; i < mainInven.Length; i++)
        {
            if (mainInven[i] == null)
                continue;
            if (mainInven[i].SetItemID == _item.SetItemID)
                equipCnt++;
        }
        // itemCount[i] is the piece count for tier i, and itemList[i] holds the skill ids of that
        // tier's effects.
        ProtoData.SetItemProto.GetSetItemList(_item.SetItemID, out itemCount, out itemList);
        if (itemCount == null)
            return;

        m_txt.Remove(0, m_txt.Length);
        for (byte i = 0; i < itemCount.Length; i++)
        {
            m_txt.AppendFormat(LocalizeArdor.GetUIString("SET_ITEM_EFFECT_NUM", "UI_ST") + "\n", itemCount[i]);
            for (byte j = 0; j < itemList[i].Count; j++)
            {
                ProtoData.SummonsBFSKillInfo skillInfo = ProtoData.SummonsBFSkillProto.GetBFSkillInfo(itemList[i][j]);
                if (skillInfo == null)
                    continue;
                string effectDesc = string.Empty;
                if (skillInfo.OptionType1 != 70)
                    effectDesc = ProtoData.SummonsBFSkillProto.GetPassiveDesc(skillInfo.Type, skillInfo.TypeID, skillInfo.OptionVlu1, false);
                else
                    effectDesc = ProtoData.SummonsBFSkillProto.GetPassiveDesc(skillInfo.Type, skillInfo.TypeID, skillInfo.OptionVlu2, false);
                
                // With itemCount {2, 4} and equipCnt 3, the tier-2 effects are gold and the tier-4
                // effects grey.
                if (equipCnt >= itemCount[i])
                    m_txt.AppendFormat("[ffd200]{0}[-]\n", effectDesc);
                else
                    m_txt.AppendFormat("[626262]{0}[-]\n", effectDesc);
            }
        }
        m_ItemSetInfo.text = m_txt.ToString().Replace("\\n", "\n");
    }
    /// <summary>
    /// Undoes InfoView's registration and hides the popup; this is the callback handed to the state
    /// machine.
    /// </summary>
    public void CloseFunc()
    {
        UIStateMachine.StaticUIMachine.RemovePath(gameObject);
        NGUITools.SetActive(gameObject, false);
    }
}
