/*
 * Drives one equipment slot icon in the UI and holds the shared sort settings that order lists of
 * such icons. A SetItemInfo overload or SetRewardIcon stores either a live item instance, table
 * data only, or nothing, and then ReflashBaseData redraws the parts that depend on table data:
 * face icon, rank, frame and background tint. ReflashState is a separate pass that draws
 * instance-dependent state: the equipped-by label, the option text, dimming, level and reinforce.
 * It must run after the data is set. The static sort members keep one main and sub sort choice for
 * every icon, and they turn it into a comparison used with List.Sort.
 */
using System;
using System.Collections.Generic;
using ZenriMex;
using UnityEngine;

public class NHGUIItem_EquipIcon : Item_RewardBase
{
    /// <summary>
    /// Its onClick is bound to OnClickItem in Awake, so clicks reach the callback passed to
    /// SetItemInfo.
    /// </summary>
    public UIButton uiBtn;
    public GameObject uiFaceIconAnchor;
    /// <summary>
    /// Created on the first ReflashBaseData under uiFaceIconAnchor and reused after that.
    /// </summary>
    IconPackage m_uiFaceIconPackge;
    
    public UILabel uiLabLevel;
    public UILabel uiLabTier;
    public UILabel uiLabReinforce;
    public UILabel uiLabRank;
    public UISprite uiSprRankBG;
    public UILabel uiLabState;
    public UISprite uiSprState;
    public UISprite uiSprLimit;
    public UILabel uiLabLimitTimer;
    public UIWidget uiWidDisable;
    public UILabel uiLabCharacterKind;

    public UISprite uiSprSelect;
    public UISprite uiSprBG;
    public UISprite uiSprFrame;
    public Color defaultColor = new Color(1f, 1f, 1f, 1f);
    /// <summary>
    /// Indexed by grade minus one in ReflashBaseData, so it needs at least as many entries as the
    /// highest grade. For example, grade 3 reads rankColor[2].
    /// </summary>
    public Color[] rankColor;

    /// <summary>
    /// Background gradient colors. Set items win over magic items, and everything else uses the
    /// normal color.
    /// </summary>
    public Color magicItemBackColor;
    public Color SetItemBackColor;
    public Color NormalItemBackColor;

    GameObject m_thisGameObject;
    
    /// <summary>
    /// Invoked with this icon on click. Each SetItemInfo overload replaces it, while SetRewardIcon
    /// leaves it as it was.
    /// </summary>
    System.Action<NHGUIItem_EquipIcon> actionFunc = null;

    /// <summary>
    /// Live item instance. It is null when the icon shows only table data or is empty, and most of
    /// ReflashState does nothing in that case.
    /// </summary>
    ZenriMex.Item instInfo = null;
    /// <summary>
    /// Table row for the shown item. It comes from the instance's TableData, the DataItem overload,
    /// or a lookup by id.
    /// </summary>
    DataItem info = null;

    UIWidget m_uiWidget;
    /// <summary>
    /// True only for icons built from a live item. The sort code uses this to put instances first.
    /// </summary>
    public bool IsInstEquipItem { get { return null != instInfo; } }
    public ZenriMex.Item GetEquipItem { get { return instInfo; } }
    public GameObject cachedGameObject { get { return m_thisGameObject; } }
    public UIWidget cachedWidget { get { return m_uiWidget; } }

    /// <summary>
    /// Selects how ReflashState decides whether the item counts as equipped. Awake sets it to
    /// Inven.
    /// </summary>
    eType itemMode;
    /// <summary>
    /// Chooses whether the PVE or the PVP equip flags and owner ids are read.
    /// </summary>
    ZenriMex.eDeckType deckType = ZenriMex.eDeckType.PVE;

    public int KindID { get { return info != null ? info.m_ID : 0; } }
    public string Name { get { return info == null ? "Empty" : info.IconPrefab; } }

    [HideInInspector]
    public enum eType
    {
        EquipSlot,
        Inven,
        Info,
        info_EquiqView,

        Max
    }

    /// <summary>
    /// Caches the widget used for dimming and the GameObject, then resets the mode to Inven. A
    /// SetMode call made before Awake would be overwritten here.
    /// </summary>
    void Awake()
    {
        if (uiBtn != null)
            EventDelegate.Set(uiBtn.onClick, OnClickItem);

        if (m_uiWidget == null)
            m_uiWidget = gameObject.GetComponentInChildren<UIWidget>();

        if (m_thisGameObject == null)
            m_thisGameObject = gameObject;


        SetMode(eType.Inven);
    }
    
    public void SetMode(eType _type)
    {
        itemMode = _type;
    }

    /// <summary>
    /// Shows a live item. A null item clears both info and instInfo, and the GameObject is renamed
    /// to the icon prefab or to the empty name. Call ReflashState afterwards to draw equip state,
    /// level and reinforce.
    /// </summary>
    public void SetItemInfo(ZenriMex.Item _item, System.Action<NHGUIItem_EquipIcon> _callBack = null, ZenriMex.eDeckType _deckType = ZenriMex.eDeckType.PVE)
    {
        info = _item != null ? _item.TableData : null;
        instInfo = _item;
        actionFunc = _callBack;
        deckType = _deckType;

        if (info != null)
            gameObject.name = info.IconPrefab;
        else
            gameObject.name = "Empty_Equip_Icon";

        ReflashBaseData();
    }
    /// <summary>
    /// Shows table data with no instance. IsInstEquipItem becomes false, so sort code treats this
    /// icon like an empty one.
    /// </summary>
    public void SetItemInfo(DataItem _dataItem, System.Action<NHGUIItem_EquipIcon> _callBack = null, ZenriMex.eDeckType _deckType = ZenriMex.eDeckType.PVE)
    {
        info = _dataItem;
        instInfo = null;
        actionFunc = _callBack;
        deckType = _deckType;

        if (info != null)
            gameObject.name = info.IconPrefab;
        else
            gameObject.name = "Empty_Equip_Icon";
        
        ReflashBaseData();
    }

    /// <summary>
    /// Clears the icon to the empty state but keeps a click callback and deck type.
    /// </summary>
    public void SetItemInfo(System.Action<NHGUIItem_EquipIcon> _callBack = null, ZenriMex.eDeckType _deckType = ZenriMex.eDeckType.PVE)
    {
        info = null;
        instInfo = null;
        actionFunc = _callBack;
        deckType = _deckType;

        gameObject.name = "Empty_Equip_Icon";
        
        ReflashBaseData();
    }

    /// <summary>
    /// True dims the widget to alpha 0.3, and false restores full opacity. The button's colors are
    /// set to match, so hover and press do not undo the dimming. m_uiWidget comes from Awake.
    /// </summary>
    public void DisableColor(bool _bSet)
    {
        Color c = _bSet == false ? new Color(1f, 1f, 1f, 1f) : new Color(1f, 1f, 1f, 0.3f);

        m_uiWidget.alpha = c.a;

        if (uiBtn != null)
        {
            uiBtn.disabledColor = c;
            uiBtn.defaultColor = c;
            uiBtn.pressed = c;
            uiBtn.hover = c;
        }
    }

    /// <summary>
    /// Only the id is used: type, count and level are ignored. The callback, deck type and
    /// GameObject name are left unchanged.
    /// </summary>
    public override void SetRewardIcon(eRewardType _eType, int _id, int _count = 0, int _level = 0)
    {
        instInfo = null;

        info = TableData<TableItem, DataItem>.Instance.Find(_id);

        ReflashBaseData();
    }

    public void ReflashBaseData()
    {
        // An empty icon asks the package for item id 0.
        int id = info != null ? info.m_ID : 0;

        if (m_uiFaceIconPackge == null)
            m_uiFaceIconPackge = IconPackage.Load(uiFaceIconAnchor, string.Empty);
        m_uiFaceIconPackge.SetIcon(IconPackage.eIconType.Item, id);   

        // Rank badge and label appear only for a graded item whose slot type is not DOMINION.
        if (uiSprRankBG != null)
            uiSprRankBG.cachedGameObject.SetActive(info != null && info.SlotType != eSLOT_TYPE.DOMINION && info.m_Grade > 0 ? true : false);

        if (uiLabRank != null)
            uiLabRank.cachedGameObject.SetActive(info != null && info.SlotType != eSLOT_TYPE.DOMINION && info.m_Grade > 0 ? true : false);

        // The label shows grade minus one; for example, grade 3 shows "2". The text is set even
        // when grade is 0 or below, but the label is hidden then.
        if (info != null && info.SlotType != eSLOT_TYPE.DOMINION && uiLabRank != null)
            uiLabRank.text = (info.m_Grade - 1).ToString();

        // The frame uses defaultColor when there is no item or the grade is 0 or below, and
        // otherwise uses rankColor[grade - 1].
        if (uiSprFrame != null)
            uiSprFrame.color = info != null ? (0 >= info.m_Grade ? defaultColor : rankColor[info.m_Grade - 1]) : defaultColor;

        // Level and reinforce are cleared here, and only ReflashState fills them back in for
        // instances.
        if (uiLabLevel != null)
            uiLabLevel.text = string.Empty;
        if (uiLabReinforce != null)
            uiLabReinforce.text = string.Empty;
        if (uiSprState != null)
            uiSprState.cachedGameObject.SetActive(null != info);
        // uiSprBG must be assigned, since it is written without a check. The normal color is
        // applied first so that a reused icon drops its previous tint.
        uiSprBG.gradientTop = NormalItemBackColor;

        if (info != null)
        {
            // Any positive second or third option value marks a magic item. A set item id above
            // zero takes priority over this.
            bool bActiveMagicItem = 0 < info.m_OptionVl2 || 0 < info.m_OptionVl3;
            if (0 < info.m_SetItemID)
            {
                uiSprBG.gradientTop = SetItemBackColor;
            }
            else if (bActiveMagicItem)
            {
                uiSprBG.gradientTop = magicItemBackColor;
            }
        }

        // Selection and limit markers are always reset to hidden and empty here, and other code
        // shows them.
        if (uiSprSelect != null)
            uiSprSelect.cachedGameObject.SetActive(false);

        if (uiSprLimit != null)
            uiSprLimit.cachedGameObject.SetActive(false);

        if (uiLabLimitTimer != null)
            uiLabLimitTimer.text = string.Empty;
    }
    
    public override void ReflashState(bool _onlyBody = true)
    {
        // Inven reads the flag for the current deck, info_EquiqView reads the general equipped
        // flag, and every other mode counts as not equipped.
        bool IsOwnEquip = false;
        switch (itemMode)
        {
            case eType.Inven:
                {
                    if (deckType == ZenriMex.eDeckType.PVE)
                        IsOwnEquip = (instInfo != null) && instInfo.isEquipedPve;
                    else
                        IsOwnEquip = (instInfo != null) && instInfo.isEquipedPvp;
                }
                break;
            case eType.info_EquiqView:
                {
                    IsOwnEquip = (instInfo != null) && instInfo.isEquiped;
                }
                break;
            case eType.Info:
            default:
                {
                    IsOwnEquip = false;
                }
                break;
        }

        if (uiLabCharacterKind != null)
            uiLabCharacterKind.gameObject.SetActive(IsOwnEquip);

        // Looks up which of the user's characters wears this instance in the deck and shows its
        // kind text in the slot.
        if (IsOwnEquip)
        {
            var charInfo = ZenriMex.ArdorServer.MyUser.GetCharacterByEquippedItem(instInfo, deckType);
            if (charInfo != null)
                uiLabCharacterKind.text = charInfo.GetStrKindIconInSlot();
        }

        if (uiLabState != null)
        {
            // Shown whenever there is an instance or table data. The option value comes from the
            // instance if there is one, and from the table's first option value otherwise.
            uiSprState.cachedGameObject.SetActive(instInfo != null || this.info != null);

            if (instInfo != null || this.info != null)
            {
                int iOptionValue = 0;

                if (instInfo != null)
                    iOptionValue = instInfo.optionValue;
                else if (this.info != null)
                    iOptionValue = this.info.OPTION_1_VL;

                // Text is shown only when table data exists, formatted as the option type followed
                // by "+value".
                uiLabState.text = info != null ? string.Format("{0} +{1}", info.GetStrOptionType(), iOptionValue) : string.Empty;
            }
        }

        // Dimming applies only to instances in Inven mode while a main character is selected.
        // Everything else is shown at full opacity.
        if (NHUIHelper.curMainChar != null && instInfo != null && itemMode == eType.Inven)
        {
            // Items worn by the current main character in this deck are dimmed.
            bool bMyChar = deckType == ZenriMex.eDeckType.PVE ? (NHUIHelper.curMainChar.OID == instInfo.EquipedChaOID) : (NHUIHelper.curMainChar.OID == instInfo.PVPEquipedChaOID);
            if (bMyChar)
                DisableColor(true);
            else
            {
                // Otherwise the item is dimmed if another character wears it in this deck, or if
                // the main character cannot equip it in its slot.
                bool bEquiped = deckType == ZenriMex.eDeckType.PVE ? instInfo.isEquipedPve : instInfo.isEquipedPvp;
                
                if (NHUIHelper.curMainChar.IsEnableEquipItem(instInfo, (byte)instInfo.GetSlotNo(), deckType) == false)
                    bEquiped = true;

                DisableColor(bEquiped);
            }
        }
        else
            DisableColor(false);

        // Without an instance, level and reinforce stay empty as ReflashBaseData left them.
        if (instInfo == null)
            return;

        if (uiLabLevel != null)
            uiLabLevel.text = NHCommonUtils.Fmt(TextLoader.Get((object)eCommon.GLOBAL_LEVEL), instInfo.EquipLevel);
        // Reinforce is not shown for DOMINION slot items.
        if (uiLabReinforce != null && info != null && info.SlotType != eSLOT_TYPE.DOMINION)
            uiLabReinforce.text = NHCommonUtils.Fmt("+{0}", instInfo.Reinforce);
    }
    
    /// <summary>
    /// Nothing happens on click unless a callback was given.
    /// </summary>
    void OnClickItem()
    {
        if (actionFunc == null)
            return;
        
        actionFunc(this);
    }
    
    #region sortCode
    public delegate int SortFunc(NHGUIItem_EquipIcon x, NHGUIItem_EquipIcon y);

    public enum eSortMainType
    {
        PICK = 0,
        RANK = 1,
        REINFORCE = 2,
        JOB = 3,
        EQUAL_SET = 4,
        LEVEL = 5,

        END
    }
    public enum eSortSubType
    {
        NONE = -1,
        UP = 0,
        DOWN = 1,
        FIGHT = 2,
        WIZARD = 3,
        ARCHER = 4,

        END
    }
    /// <summary>
    /// Shared by all icons. The enum default of 0 starts the sort at PICK with UP. JOB keeps its
    /// own sub type in eSubTypeJob, so switching to JOB and back keeps the chosen UP or DOWN.
    /// </summary>
    public static eSortMainType eMainType;
    public static eSortSubType eSubType;
    public static eSortSubType eSubTypeJob = eSortSubType.FIGHT;

    /// <summary>
    /// Returns the main type as an int (for example REINFORCE gives 2), plus a short marker and a
    /// localized title. Any sub type not handled for the current main type leaves both strings
    /// empty. EQUAL_SET ignores the sub type.
    /// </summary>
    public static void IconSortInfo(out int defalutValue, out string quickSort, out string titleSort)
    {
        defalutValue = (int)eMainType;
        quickSort = string.Empty;
        titleSort = string.Empty;

        switch (eMainType)
        {
            case eSortMainType.PICK:
                switch (eSubType)
                {
                    case eSortSubType.UP:
                        titleSort = TextLoader.Get((object)eCommon.SORT_NOWTAKE);
                        quickSort = "P";
                        break;
                    case eSortSubType.DOWN:
                        titleSort = TextLoader.Get((object)eCommon.CHARACTER_ARRAY_GETARRAY);
                        quickSort = "P";
                        break;
                }
                break;
            case eSortMainType.RANK:
                switch (eSubType)
                {
                    case eSortSubType.UP:
                        titleSort = TextLoader.Get((object)eCommon.SORT_HIGHRANK);
                        quickSort = "▲";
                        break;
                    case eSortSubType.DOWN:
                        titleSort = TextLoader.Get((object)eCommon.SORT_LOWRANK);
                        quickSort = "▼";
                        break;
                }
                break;
            case eSortMainType.LEVEL:
                switch (eSubType)
                {
                    case eSortSubType.UP:
                        titleSort = TextLoader.Get((object)eCommon.SORT_HIGHLEVEL);
                        quickSort = "▲";
                        break;
                    case eSortSubType.DOWN:
                        titleSort = TextLoader.Get((object)eCommon.SORT_HIGHLEVEL);
                        quickSort = "▼";
                        break;
                }
                break;
            case eSortMainType.JOB:
                switch (eSubTypeJob)
                {
                    case eSortSubType.FIGHT:
                        titleSort = TextLoader.Get((object)eCommon.SORT_WARRIOR);
                        quickSort = "F";
                        break;
                    case eSortSubType.WIZARD:
                        titleSort = TextLoader.Get((object)eCommon.SORT_WIZARD);
                        quickSort = "W";
                        break;
                    case eSortSubType.ARCHER:
                        titleSort = TextLoader.Get((object)eCommon.SORT_ANCHER);
                        quickSort = "A";
                        break;
                }
                break;
            case eSortMainType.REINFORCE:
                switch (eSubType)
                {
                    case eSortSubType.UP:
                        titleSort = TextLoader.Get((object)eCommon.SORT_HIGHBUILD);
                        quickSort = "▲";
                        break;
                    case eSortSubType.DOWN:
                        titleSort = TextLoader.Get((object)eCommon.SORT_LOWBUILD);
                        quickSort = "▼";
                        break;
                }
                break;
            case eSortMainType.EQUAL_SET:
                titleSort = TextLoader.Get((object)eCommon.SORT_EQUAL_ITEM);
                quickSort = "ES";
                break;
        }
    }

    /// <summary>
    /// Sets the main sort. A NONE sub type keeps the previously stored sub type. For JOB the sub
    /// type goes to eSubTypeJob, and for every other main type it goes to eSubType.
    /// </summary>
    public static void IconTapSort(eSortMainType _tapValue, eSortSubType _subType = eSortSubType.NONE)
    {
        eMainType = _tapValue;

        if (_subType != eSortSubType.NONE)
        {
            switch (eMainType)
            {
                case eSortMainType.JOB:
                    eSubTypeJob = _subType;
                    break;
                default:
                    eSubType = _subType;
                    break;
            }
        }
    }

    public static eSortSubType GetSubTypeBy(eSortMainType eMainType)
    {
        switch (eMainType)
        {
            case eSortMainType.JOB:
                return eSubTypeJob;
            default:
                return eSubType;
        }
    }

    /// <summary>
    /// Applies a quick toggle to the current main type. UP and DOWN swap, and job sorts cycle from
    /// FIGHT to ARCHER to WIZARD and back to FIGHT.
    /// </summary>
    public static void IocnQuickSort()
    {
        switch (GetSubTypeBy(eMainType))
        {
            case eSortSubType.UP:
                eSubType = eSortSubType.DOWN;
                break;
            case eSortSubType.DOWN:
                eSubType = eSortSubType.UP;
                break;
            case eSortSubType.FIGHT:
                eSubTypeJob = eSortSubType.ARCHER;
                break;
            case eSortSubType.ARCHER:
                eSubTypeJob = eSortSubType.WIZARD;
                break;
            case eSortSubType.WIZARD:
                eSubTypeJob = eSortSubType.FIGHT;
                break;
        }
    }

    /// <summary>
    /// Items the current main character can equip come first. Among those, items it already wears
    /// in the given deck come before the rest. Ties then fall to the chosen sort. The comparison
    /// reads GetEquipItem, which is safe because the condition runs only for two instances.
    /// </summary>
    public static void OnIconSortFunc(ref List<NHGUIItem_EquipIcon> _iconList, ZenriMex.eDeckType deck)
    {
        ZenriMex.Character Char = NHUIHelper.curMainChar;

        OnConsistSortEquipIconist(ref _iconList, (x, y) =>
        {
            int canEquipX = x.GetEquipItem.TableData.IsEquipAble(Char.KindID) ? 1 : 0;
            int canEquipY = y.GetEquipItem.TableData.IsEquipAble(Char.KindID) ? 1 : 0;

            if (canEquipX > canEquipY)
                return -1;
            if (canEquipX < canEquipY)
                return 1;

            if (canEquipX == 1 && canEquipY == 1)
            {
                int equipX = (x.IsInstEquipItem && (deck == eDeckType.PVE ? x.GetEquipItem.EquipedChaOID : x.GetEquipItem.PVPEquipedChaOID) == Char.OID) ? 1 : 0;
                int equipY = (y.IsInstEquipItem && (deck == eDeckType.PVE ? y.GetEquipItem.EquipedChaOID : y.GetEquipItem.PVPEquipedChaOID) == Char.OID) ? 1 : 0;

                if (equipX > equipY)
                    return -1;
                if (equipX < equipY)
                    return 1;
            }

            return 0;
        });
    }

    /// <summary>
    /// With an empty target, items that can be reinforced themselves come first. With a target
    /// instance, items usable as material for that target come first. Within a tie, non-costumes
    /// come before costumes, and the rest falls to the chosen sort. Gold and success rate are only
    /// out values and are discarded.
    /// </summary>
    public static void OnIconSortReinforce(ref List<NHGUIItem_EquipIcon> _iconList, NHGUIItem_EquipIcon target)
    {
        ZenriMex.User user = ZenriMex.ArdorServer.MyUser;
        int successRate = 0;
        int equipX = 0, equipY = 0;
        int gold = 0;

        OnConsistSortEquipIconist(ref _iconList, (x, y) =>
        {
            // These captured counters are reset on every comparison, so one pair's values cannot
            // carry into the next.
            equipX = 0; equipY = 0;

            if (target.GetEquipItem == null)
            {
                if (x.IsInstEquipItem)
                    equipX = user.IsReinforceItem(x.GetEquipItem.OID, out gold) == eResult.OK ? 1 : 0;

                if (y.IsInstEquipItem)
                    equipY = user.IsReinforceItem(y.GetEquipItem.OID, out gold) == eResult.OK ? 1 : 0;
            }
            else
            {
                ulong targetOid = target.GetEquipItem.OID;

                if (x.IsInstEquipItem)
                    equipX = user.IsEnableReinforceItem(0, targetOid, x.GetEquipItem.OID, out gold, out successRate) == eResult.OK ? 1 : 0;

                if (y.IsInstEquipItem)
                    equipY = user.IsEnableReinforceItem(0, targetOid, y.GetEquipItem.OID, out gold, out successRate) == eResult.OK ? 1 : 0;
            }

            if (equipX > equipY)
                return -1;
            if (equipX < equipY)
                return 1;

            if (x.IsInstEquipItem && y.IsInstEquipItem)
            {
                // Costumes are any of the three class costume item types. A costume gets 1 and so
                // sorts after non-costumes.
                int costumeX = (x.GetEquipItem.ItemType == eItemType.Costume_Fighter || x.GetEquipItem.ItemType == eItemType.Costume_Wizard || x.GetEquipItem.ItemType == eItemType.Costume_Archer) ? 1 : 0;
                int costumeY = (y.GetEquipItem.ItemType == eItemType.Costume_Fighter || y.GetEquipItem.ItemType == eItemType.Costume_Wizard || y.GetEquipItem.ItemType == eItemType.Costume_Archer) ? 1 : 0;

                if (costumeX > costumeY)
                    return 1;
                if (costumeX < costumeY)
                    return -1;
            }

            return 0;
        });
    }

    /// <summary>
    /// Same ordering as the reinforce sort, but the checks are fusion checks. With an empty target,
    /// the test is whether each item can fuse. With a target, the test is whether it can fuse into
    /// the target.
    /// </summary>
    public static void OnIconSortEvolve(ref List<NHGUIItem_EquipIcon> _iconList, NHGUIItem_EquipIcon target)
    {
        ZenriMex.User user = ZenriMex.ArdorServer.MyUser;
        int gold = 0;
        int equipX = 0, equipY = 0;

        OnConsistSortEquipIconist(ref _iconList, (x, y) =>
        {
            equipX = 0; equipY = 0;

            if (target.GetEquipItem == null)
            {
                if (x.IsInstEquipItem)
                    equipX = user.IsFusionItem(x.GetEquipItem.OID, out gold) == eResult.OK ? 1 : 0;

                if (y.IsInstEquipItem)
                    equipY = user.IsFusionItem(y.GetEquipItem.OID, out gold) == eResult.OK ? 1 : 0;
            }
            else
            {
                ulong targetOid = target.GetEquipItem.OID;

                if (x.IsInstEquipItem)
                    equipX = user.IsEnableFusionItem(targetOid, x.GetEquipItem.OID, out gold) == eResult.OK ? 1 : 0;

                if (y.IsInstEquipItem)
                    equipY = user.IsEnableFusionItem(targetOid, y.GetEquipItem.OID, out gold) == eResult.OK ? 1 : 0;
            }

            if (equipX > equipY)
                return -1;
            if (equipX < equipY)
                return 1;

            if (x.IsInstEquipItem && y.IsInstEquipItem)
            {
                int costumeX = (x.GetEquipItem.ItemType == eItemType.Costume_Fighter || x.GetEquipItem.ItemType == eItemType.Costume_Wizard || x.GetEquipItem.ItemType == eItemType.Costume_Archer) ? 1 : 0;
                int costumeY = (y.GetEquipItem.ItemType == eItemType.Costume_Fighter || y.GetEquipItem.ItemType == eItemType.Costume_Wizard || y.GetEquipItem.ItemType == eItemType.Costume_Archer) ? 1 : 0;

                if (costumeX > costumeY)
                    return 1;
                if (costumeX < costumeY)
                    return -1;
            }

            return 0;
        });
    }

    /// <summary>
    /// Instances always come before non-instance icons, and two non-instances compare equal. Their
    /// relative order can change because List.Sort is unstable. For two instances, a non-zero
    /// condition result decides the order, and otherwise the user's chosen main and sub sort
    /// decides it.
    /// </summary>
    static void OnConsistSortEquipIconist(ref List<NHGUIItem_EquipIcon> _iconList, Func<NHGUIItem_EquipIcon, NHGUIItem_EquipIcon, int> condition)
    {
        ZenriMex.User userInfo = ZenriMex.ArdorServer.MyUser;

        _iconList.Sort((iconX, iconY) =>
        {
            if (iconX.IsInstEquipItem && !iconY.IsInstEquipItem)
                return -1;

            if (!iconX.IsInstEquipItem && iconY.IsInstEquipItem)
                return 1;

            if (iconX.IsInstEquipItem && iconY.IsInstEquipItem)
            {
                Item x = iconX.GetEquipItem;
                Item y = iconY.GetEquipItem;
                
                // The condition runs a second time when it is non-zero, so it must give the same
                // answer on repeated calls.
                if (condition.Invoke(iconX, iconY) == 0)
                    return OnSortTypeEquipItemCompare(x, y, eMainType, GetSubTypeBy(eMainType));
                else
                    return condition.Invoke(iconX, iconY);
            }
            else
                return 0;
        });
    }

    /// <summary>
    /// Returns negative when x should come first. Each branch falls through to further tie-breakers
    /// and finally to OID, so distinct instances almost never compare equal. A sub type the main
    /// type does not handle, such as NONE, returns 0.
    /// </summary>
    static int OnSortTypeEquipItemCompare(Item x, Item y, eSortMainType _main, eSortSubType _sub)
    {
        switch (_main)
        {
            case eSortMainType.PICK:
            {
                switch (_sub)
                {
                    // UP puts larger OIDs first and DOWN puts smaller OIDs first.
                    case eSortSubType.UP:
                    {
                        if (x.OID > y.OID)
                            return -1;
                        if (x.OID < y.OID)
                            return 1;
                    }
                    break;
                    case eSortSubType.DOWN:
                    {
                        if (x.OID < y.OID)
                            return -1;
                        if (x.OID > y.OID)
                            return 1;
                    }
                    break;
                }
            }
            break;
            case eSortMainType.RANK:
            {
                switch (_sub)
                {
                    // UP is highest grade first. DOWN is lowest grade first, for example grade 2
                    // before grade 5. In both, ties go to higher reinforce and then higher OID.
                    case eSortSubType.UP:
                    {
                        if (x.grade > y.grade)
                            return -1;
                        if (x.grade < y.grade)
                            return 1;
                        if (x.Reinforce > y.Reinforce)
                            return -1;
                        if (x.Reinforce < y.Reinforce)
                            return 1;
                        if (x.OID > y.OID)
                            return -1;
                        if (x.OID < y.OID)
                            return 1;
                    }
                    break;
                    case eSortSubType.DOWN:
                    {
                        if (x.grade < y.grade)
                            return -1;
                        if (x.grade > y.grade)
                            return 1;
                        if (x.Reinforce > y.Reinforce)
                            return -1;
                        if (x.Reinforce < y.Reinforce)
                            return 1;
                        if (x.OID > y.OID)
                            return -1;
                        if (x.OID < y.OID)
                            return 1;
                    }
                    break;
                }
            }
            break;
            case eSortMainType.LEVEL:
            {
                switch (_sub)
                {
                    // Same shape as rank, ordered by equip level.
                    case eSortSubType.UP:
                    {
                        if (x.EquipLevel > y.EquipLevel)
                            return -1;
                        if (x.EquipLevel < y.EquipLevel)
                            return 1;
                        if (x.Reinforce > y.Reinforce)
                            return -1;
                        if (x.Reinforce < y.Reinforce)
                            return 1;
                        if (x.OID > y.OID)
                            return -1;
                        if (x.OID < y.OID)
                            return 1;
                    }
                    break;
                    case eSortSubType.DOWN:
                    {
                        if (x.EquipLevel < y.EquipLevel)
                            return -1;
                        if (x.EquipLevel > y.EquipLevel)
                            return 1;
                        if (x.Reinforce > y.Reinforce)
                            return -1;
                        if (x.Reinforce < y.Reinforce)
                            return 1;
                        if (x.OID > y.OID)
                            return -1;
                        if (x.OID < y.OID)
                            return 1;
                    }
                    break;
                }
            }
            break;
            case eSortMainType.JOB:
            {
                switch (_sub)
                {
                    // The chosen class comes first. The other classes follow in descending
                    // ClassType value, then higher reinforce, then higher OID. For example, with
                    // WIZARD a wizard item leads and fighter and archer items follow by enum
                    // value.
                    case eSortSubType.FIGHT:
                    {
                        int eCharacterKindX = x.TableData.ClassType == eCharacterKind.Fighter ? 1 : 0;
                        int eCharacterKindY = y.TableData.ClassType == eCharacterKind.Fighter ? 1 : 0;

                        if (eCharacterKindX > eCharacterKindY)
                            return -1;
                        if (eCharacterKindX < eCharacterKindY)
                            return 1;
                        if (x.TableData.ClassType > y.TableData.ClassType)
                            return -1;
                        if (x.TableData.ClassType < y.TableData.ClassType)
                            return 1;
                        if (x.Reinforce > y.Reinforce)
                            return -1;
                        if (x.Reinforce < y.Reinforce)
                            return 1;
                        if (x.OID > y.OID)
                            return -1;
                        if (x.OID < y.OID)
                            return 1;
                    }
                    break;
                    case eSortSubType.WIZARD:
                    {
                        int eCharacterKindX = x.TableData.ClassType == eCharacterKind.Wizard ? 1 : 0;
                        int eCharacterKindY = y.TableData.ClassType == eCharacterKind.Wizard ? 1 : 0;

                        if (eCharacterKindX > eCharacterKindY)
                            return -1;
                        if (eCharacterKindX < eCharacterKindY)
                            return 1;
                        if (x.TableData.ClassType > y.TableData.ClassType)
                            return -1;
                        if (x.TableData.ClassType < y.TableData.ClassType)
                            return 1;
                        if (x.Reinforce > y.Reinforce)
                            return -1;
                        if (x.Reinforce < y.Reinforce)
                            return 1;
                        if (x.OID > y.OID)
                            return -1;
                        if (x.OID < y.OID)
                            return 1;
                    }
                    break;
                    case eSortSubType.ARCHER:
                    {
                        int eCharacterKindX = x.TableData.ClassType == eCharacterKind.Archer ? 1 : 0;
                        int eCharacterKindY = y.TableData.ClassType == eCharacterKind.Archer ? 1 : 0;

                        if (eCharacterKindX > eCharacterKindY)
                            return -1;
                        if (eCharacterKindX < eCharacterKindY)
                            return 1;
                        if (x.TableData.ClassType > y.TableData.ClassType)
                            return -1;
                        if (x.TableData.ClassType < y.TableData.ClassType)
                            return 1;
                        if (x.Reinforce > y.Reinforce)
                            return -1;
                        if (x.Reinforce < y.Reinforce)
                            return 1;
                        if (x.OID > y.OID)
                            return -1;
                        if (x.OID < y.OID)
                            return 1;
                    }
                    break;
                }
            }
            break;
            case eSortMainType.REINFORCE:
            {
                switch (_sub)
                {
                    // Reinforce in the chosen direction, then smaller KindID first, then larger
                    // OID first.
                    case eSortSubType.UP:
                    {
                        if (x.Reinforce > y.Reinforce)
                            return -1;
                        if (x.Reinforce < y.Reinforce)
                            return 1;
                        if (x.KindID < y.KindID)
                            return -1;
                        if (x.KindID > y.KindID)
                            return 1;
                        if (x.OID > y.OID)
                            return -1;
                        if (x.OID < y.OID)
                            return 1;
                    }
                    break;
                    case eSortSubType.DOWN:
                    {
                        if (x.Reinforce < y.Reinforce)
                            return -1;
                        if (x.Reinforce > y.Reinforce)
                            return 1;
                        if (x.KindID < y.KindID)
                            return -1;
                        if (x.KindID > y.KindID)
                            return 1;
                        if (x.OID > y.OID)
                            return -1;
                        if (x.OID < y.OID)
                            return 1;
                    }
                    break;
                }
            }
            break;
            case eSortMainType.EQUAL_SET:
            {
                // Ascending set id groups items of one set together, with non-set items, which
                // have smaller or zero ids, ahead. Inside a group, items go by higher reinforce
                // and then higher OID.
                if (x.SetItemID < y.SetItemID)
                    return -1;
                if (x.SetItemID > y.SetItemID)
                    return 1;
                if (x.Reinforce > y.Reinforce)
                    return -1;
                if (x.Reinforce < y.Reinforce)
                    return 1;
                if (x.OID > y.OID)
                    return -1;
                if (x.OID < y.OID)
                    return 1;
            }
            break;
        }

        return 0;
    }

    #endregion
}	// class NHGUIItem_EquipIcon
