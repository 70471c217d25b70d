/*
 * Shows a detail popup for either an equipment item or a stack item such as currency or tickets.
 * Awake registers the two setter methods in the base class's deleCall table, and ShowWindow calls
 * the one that its type index picks, passing on its three arguments. Each setter first calls Init
 * to blank and hide both panels. It then calls OpenFunc to enable the fade event object, register
 * CloseFunc with the UI machine's path list and activate the window. CloseFunc undoes those steps,
 * and every text section is built in one shared StringBuilder.
 */
using System.Text;
using ZenriMex;
using ProtoData;
using UnityEngine;

/// <summary>
/// @brief   : 아이템, 스택아이템 정보창
/// </summary>
public class InDetailItem : GUIPopupWindow
{
    public TownInvenItemIcon m_Icon;    //아이템 아이콘
    public UIWidget m_ItemBase;         //아이템 베이스
    public UILabel m_ItemName;          //아이템 이름
    public UILabel m_Class;             //아이템 직업제한 레벨
    public UILabel m_Value;             //아이템 1패시브
    public UILabel m_NeedLv;            //아이템 착용 레벨
    public UILabel m_Passive;           //아이템 2, 3패시브
    public UIWidget m_ItemStackBase;    //스택아이템 베이스
    public UISprite m_StackItemIcon;    //스택아이템 아이콘
    public UILabel m_StackItemName;     //스택아이템 이름
    public UILabel m_StackItemName_Low; //스택아이템 이름, 수량
    public UILabel m_StackItemInfo;     //스택아이템 상세정보

    /// <summary>
    /// Shared buffer for every text section. Each section clears it first, so leftover text from an
    /// earlier section or an earlier popup never leaks into a label.
    /// </summary>
    StringBuilder m_txt = new StringBuilder();

    protected void Awake()
    {
        // With no UI machine the handlers are not registered and the window is not moved under the
        // machine's event root.
        if (UIStateMachine.StaticUIMachine == null)
            return;

        // Handlers are stored at their enum index, so ShowWindow's type argument must be one of
        // these two indices.
        deleCall[(int)UIStateMachine.eCallPopupFuncType.InDetailItem_SetItem] = (SetItemDetail);
        deleCall[(int)UIStateMachine.eCallPopupFuncType.InDetailItem_SetStackItem] = (SetStackItemDetail);

        UIStateMachine.StaticUIMachine.MoveToContentsRoot(UIStateMachine.StaticUIMachine.rootEvnet_Child.transform, transform);
    }

    public override void ShowWindow(int type, object arg1 = null, object arg2 = null, object arg3 = null, float localPositionZ = 0f)
    {
        // The base call gets only default arguments. The type and args are used solely for the
        // handler dispatch below.
        base.ShowWindow();

        //레이어 이벤트 처리
        UIStateMachine.ChangeLayersRecursively(transform, "UIEvent");

        //타입에 따른 델리게이트 호출
        deleCall[type](arg1, arg2, arg3);
    }

    /// <summary>
    /// Resets both the item panel and the stack panel to blank and hidden, so only the panel that
    /// the caller reactivates is shown.
    /// </summary>
    void Init()
    {
        //아이템 정보
        m_Icon.ItemIconSet(null, -1, string.Empty);
        m_Icon.gameObject.SetActive(false);

        m_ItemName.text = string.Empty;
        m_Class.text = string.Empty;
        m_Value.text = string.Empty;
        m_NeedLv.text = string.Empty;
        m_Passive.text = string.Empty;

        m_ItemBase.gameObject.SetActive(false);

        //스택아이템 정보
        m_StackItemIcon.atlas = null;
        m_StackItemIcon.spriteName = string.Empty;
        m_StackItemIcon.gameObject.SetActive(false);

        m_StackItemName.text = string.Empty;
        m_StackItemName_Low.text = string.Empty;
        m_StackItemInfo.text = string.Empty;

        m_ItemStackBase.gameObject.SetActive(false);

        m_txt.Remove(0, m_txt.Length);
    }

    /// <summary>
    /// 아이템 상세 정보 셋팅
    /// </summary>
    /// <param name="param1">Item Data</param>
    public void SetItemDetail(object param1 = null, object param2 = null, object param3 = null)
    {
        Init();

        // The panel and icon are turned on before the null checks. A null item, or a KindID with
        // no proto info, returns with a blank panel showing and before OpenFunc runs.
        m_ItemBase.gameObject.SetActive(true);
        m_Icon.gameObject.SetActive(true);

        // A direct cast, so a non-null argument of another type throws InvalidCastException.
        Item Data = (Item)param1;

        if (Data == null)
            return;

        ItemProtoInfo ProtoInfo = ItemProto.GetItemInfo(Data.KindID);

        if (ProtoInfo == null)
            return;

        //공통 기능 셋팅
        OpenFunc();

        //아이콘
        m_Icon.ItemIconSet(Data, 0, string.Empty);

        //이름
        m_ItemName.text = ProtoInfo.m_Name;

        //클래스 제한
        m_txt.Remove(0, m_txt.Length);
    
        // Weapon, armor and sub-gear types map to fighter, wizard or archer in groups of three.
        // Every other type gets JOB_ALL, and the result is wrapped in parentheses.
        switch (Data.ItemType)
        {
            case eItemType.Sword:        m_txt.AppendFormat("({0})", LocalizeArdor.GetUIString("JOB_FIGHTER", "UI_ST"));    break;
            case eItemType.Staff:        m_txt.AppendFormat("({0})", LocalizeArdor.GetUIString("JOB_WIZARD", "UI_ST"));    break;
            case eItemType.Bow:          m_txt.AppendFormat("({0})", LocalizeArdor.GetUIString("JOB_ARCHER", "UI_ST"));    break;
            case eItemType.Armor:        m_txt.AppendFormat("({0})", LocalizeArdor.GetUIString("JOB_FIGHTER", "UI_ST"));    break;
            case eItemType.Robe:         m_txt.AppendFormat("({0})", LocalizeArdor.GetUIString("JOB_WIZARD", "UI_ST"));    break;
            case eItemType.LeatherArmor: m_txt.AppendFormat("({0})", LocalizeArdor.GetUIString("JOB_ARCHER", "UI_ST"));    break;
            case eItemType.Shield:       m_txt.AppendFormat("({0})", LocalizeArdor.GetUIString("JOB_FIGHTER", "UI_ST"));    break;
            case eItemType.MagicNote:    m_txt.AppendFormat("({0})", LocalizeArdor.GetUIString("JOB_WIZARD", "UI_ST"));    break;
            case eItemType.Quiver:       m_txt.AppendFormat("({0})", LocalizeArdor.GetUIString("JOB_ARCHER", "UI_ST"));    break;
            default:                     m_txt.AppendFormat("({0})", LocalizeArdor.GetUIString("JOB_ALL", "UI_ST"));       break;
        }

        m_Class.text = m_txt.ToString();

        //수치 정보
        m_txt.Remove(0, m_txt.Length);

        // Only one stat is shown, chosen by optionType. Any other option type leaves m_Value
        // empty. The n0 format adds group separators and no decimals, for example 12345 becomes
        // "12,345" under a culture that groups with commas.
        switch (Data.optionType)
        {
            case eItemOption.ATK: m_txt.AppendFormat("{0} : {1}", LocalizeArdor.GetUIString("SORT_ATK", "UI_ST"), string.Format("{0:n0}", Data.AtkValue)); break;
            case eItemOption.DEF: m_txt.AppendFormat("{0} : {1}", LocalizeArdor.GetUIString("SORT_DEF", "UI_ST"), string.Format("{0:n0}", Data.DefValue)); break;
            case eItemOption.HP:  m_txt.AppendFormat("{0} : {1}", LocalizeArdor.GetUIString("SORT_HP", "UI_ST"),  string.Format("{0:n0}", Data.HpValue)); break;
            case eItemOption.LUC: m_txt.AppendFormat("{0} : {1}", LocalizeArdor.GetUIString("SORT_LUC", "UI_ST"), string.Format("{0:n0}", Data.LucValue)); break;
        }

        m_Value.text = m_txt.ToString();

        //착용 레벨
        m_txt.Remove(0, m_txt.Length);
        // For EquipLevel 30 this gives "<localized label> : Lv. 30".
        m_txt.AppendFormat("{0} : Lv. {1}", LocalizeArdor.GetUIString("ITEM_EQUIP_NEED_LV", "UI_ST"), Data.EquipLevel);
        m_NeedLv.text = m_txt.ToString();

        //패시브 2
        SummonsBFSKillInfo weapon = SummonsBFSkillProto.GetBFSkillInfo(ProtoInfo.m_OptionVl2);      
        //패시브 3
        SummonsBFSKillInfo armor  = SummonsBFSkillProto.GetBFSkillInfo(ProtoInfo.m_OptionVl3);           
    
        m_txt.Remove(0, m_txt.Length);

        // Passives come from the proto's second and third option values. A missing skill entry is
        // skipped, and each description found ends with a newline.
        if (weapon != null)
        {
            // When OptionType1 equals 70 the description is built from OptionVlu2 instead of
            // OptionVlu1.
            if (weapon.OptionType1 != 70)
                m_txt.AppendFormat("{0}\n", SummonsBFSkillProto.GetPassiveDesc(weapon.Type, weapon.TypeID, weapon.OptionVlu1, false));
            else
                m_txt.AppendFormat("{0}\n", SummonsBFSkillProto.GetPassiveDesc(weapon.Type, weapon.TypeID, weapon.OptionVlu2, false));
        }

        if (armor != null)
        {
            if (armor.OptionType1 != 70)
                m_txt.AppendFormat("{0}\n", SummonsBFSkillProto.GetPassiveDesc(armor.Type, armor.TypeID, armor.OptionVlu1, false));
            else
                m_txt.AppendFormat("{0}\n", SummonsBFSkillProto.GetPassiveDesc(armor.Type, armor.TypeID, armor.OptionVlu2, false));
        }

        // Turns literal backslash-n pairs in the descriptions into real line breaks.
        m_Passive.text = m_txt.ToString().Replace("\\n", "\n");
    }

    /// <summary>
    /// 스택아이템 정보 세팅
    /// </summary>
    /// <param name="param1">RewardType</param>
    /// <param name="param2">TypeID</param>
    /// <param name="param3">Count</param>
    public void SetStackItemDetail(object param1 = null, object param2 = null, object param3 = null)
    {
        Init();

        // Only the stack panel is reactivated after Init.
        m_ItemStackBase.gameObject.SetActive(true);

        //공통 기능 셋팅
        OpenFunc();
        
        //스프라이트 타입
        string strType = string.Empty;

        //타입에 따른 텍스트
        string TypeText   = string.Empty;
        string TypeText02 = string.Empty;

        //UIAtlas
        UIAtlas SpriteAtlas = new UIAtlas();

        //아이템 타입
        eRewardType Type = eRewardType.Cash;

        // The argument is unboxed as a byte before the enum conversion, so it must be a boxed byte
        // or the cast throws. With a null argument the type stays Cash.
        if (param1 != null)
            Type = (eRewardType)(byte)param1;

        //Type
        int TypeID = 3;

        // Defaults when arguments are null: TypeID 3 and Count 0.
        if (param2 != null)
            TypeID = (int)param2;
        
        //Count
        int Count = 0;
      
        if (param3 != null)
            Count = (int)param3;
    
        string ItemEtcText = string.Empty;

        //해당 스택아이템에 대한 데이터를 가져옴
       CommFunc.SummonItemEtcNGUIDataInfo(Type, TypeID, out strType, out TypeText, out TypeText02, out SpriteAtlas, out ItemEtcText);

        //아이콘
        m_StackItemIcon.gameObject.SetActive(true);
        // Atlas and sprite name come from CommFunc's out values, which replace the placeholder
        // atlas created above.
        m_StackItemIcon.atlas = SpriteAtlas;
        m_StackItemIcon.spriteName = strType;

        //이름
        m_StackItemName.text = TypeText;

        //정보
        m_StackItemInfo.text = TypeText02.Replace("\\n", "\n");

        //하단부 세팅
        switch (Type)
        {
            // Ticket types show CommFunc's extra text on the lower line instead of a formatted
            // count.
            case eRewardType.SummonsTkt:
                {
                    //티켓 타입은 원문과 카운트를 같이 보여줌
                    m_StackItemName_Low.text = ItemEtcText;
                    break;
                }
            case eRewardType.ItemTkt:
                {
                    //티켓 타입은 원문과 카운트를 같이 보여줌
                    m_StackItemName_Low.text = ItemEtcText;
                    break;
                }
            default:
                {
                    m_txt.Remove(0, m_txt.Length);
                    // The localized AMOUNT_UNIT string serves as the format, so its {0}
                    // placeholder receives Count. A Count of 5 fills {0} with 5.
                    m_txt.AppendFormat(LocalizeArdor.GetUIString("AMOUNT_UNIT", "UI_ST"), Count);

                    m_StackItemName_Low.text = m_txt.ToString();
                    break;
                }
        }
    }

    /// <summary>
    /// OK and close both end in CloseFunc, so they behave the same.
    /// </summary>
    public void OkBtnFunc()
    {
        CloseBtnFunc();
    }

    public void CloseBtnFunc()
    {
        CloseFunc();
    }

    /// <summary>
    /// Must run before the window is usable. AddPath hands CloseFunc to the UI machine so that the
    /// machine can close this window.
    /// </summary>
    private void OpenFunc()
    {
        //이벤트 받게 셋팅
        if (UIStateMachine.StaticUIMachine != null)
            NGUITools.SetActive(UIStateMachine.StaticUIMachine.FadeEvent.gameObject, true);

        //등록
        UIStateMachine.StaticUIMachine.AddPath(gameObject, CloseFunc);

        NGUITools.SetActive(gameObject, true);
    }

    /// <summary>
    /// Mirrors OpenFunc: it turns the fade event object off, hides the window, and then removes its
    /// path entry.
    /// </summary>
    private void CloseFunc()
    {        
        //이벤트 받게 셋팅
        if (UIStateMachine.StaticUIMachine != null)
            NGUITools.SetActive(UIStateMachine.StaticUIMachine.FadeEvent.gameObject, false);

        //등록해체
        HideWindow(null);

        if (UIStateMachine.StaticUIMachine != null)
            UIStateMachine.StaticUIMachine.RemovePath(gameObject);
    }

    private string BuffInfo(SummonsBFSKillInfo PCPBuff)
    {
        return string.Empty;
    }
}
