/// <summary>
/// Runs the character-manager equipment panel: it shows the main character's costume and item
/// slots, previews how an inventory item would change the character's stats, and asks the server to
/// unequip items. SetItemSlot caches one Animation per item slot and then calls ItemSlotUpdate,
/// which fills the slots from ItemEquipSlots (costume at index 0, items from index 1), wires click
/// handlers, plays an equip effect and reconfigures the shared TownInven. Inventory taps go through
/// the Click or Select methods to the Check methods, which hand the item to InvenItem.EquipFunc and
/// record the target in m_nEquipID for the next slot refresh. Tapping a slot opens a confirmation
/// popup, and its yes button sends C2S_ItemUnEquip, with m_nUnEquipID carrying the chosen slot
/// between the two calls. A second class turns horizontal drags into a character rotation.
/// </summary>
public class InCharMgrItemSlot : UnityEngine.MonoBehaviour {
    public TownInvenItemCostumeIcon CostumeSlot;
    public TownInvenItemIcon[] ItemSlots;
    /// <summary>
    /// Filled once by SetItemSlot in the same order as ItemSlots, so ItemInputAnim[i] belongs to
    /// ItemSlots[i]. ItemSlotUpdate and ItemIconCheck index it directly, so SetItemSlot must run
    /// first.
    /// </summary>
    private UnityEngine.Animation[] ItemInputAnim;
    private TownInven m_Inven;
    public UnityEngine.GameObject EquipItem_Effect_1;
    public UnityEngine.GameObject EquipItem_Effect_2;
    private Container_CharMgr m_CharMgr;
    private TownInven.BottomInfoSet m_Infoset = new TownInven.BottomInfoSet(string.Empty, string.Empty, true, true, null, null);
    private CommonPopUp.PopupSet m_popUpSet = default(CommonPopUp.PopupSet);
    private int m_nSlotID = -1;
    /// <summary>
    /// Index into ItemSlots of the slot picked by the last Check call, or -1 for none.
    /// ItemSlotUpdate reads it to choose where to play the equip effect.
    /// </summary>
    private int m_nEquipID = -1;
    private int m_nInvenID = -1;
    /// <summary>
    /// Server slot number of a pending unequip, which is the ItemSlots index plus 1. It is -1 when
    /// no confirmation is open.
    /// </summary>
    private int m_nUnEquipID = -1;
    /// <summary>
    /// Reused by ItemEquipCheck for every reason string, so each call clears it first.
    /// </summary>
    private System.Text.StringBuilder m_txt = new System.Text.StringBuilder();
    public InCharMgrItemSlot() {
    }
    /// <summary>
    /// Entry point for the panel. It clears the selection and builds the animation cache only on
    /// the first call, then refreshes the slots. WaitCallComplete is set only after that refresh.
    /// </summary>
    public void SetItemSlot() {
        m_nSlotID = -1;
        m_nInvenID = -1;
        if (ItemInputAnim == null) {
            ItemInputAnim = new UnityEngine.Animation[ItemSlots.Length];
            for (byte i = 0; i < ItemSlots.Length; i++) {
                ItemInputAnim[i] = ItemSlots[i].GetComponent<UnityEngine.Animation>();
            }
        }
        ItemSlotUpdate();
        MyQuestMgr.Instance.WaitCallComplete = true;
    }
    public void ItemSlotUpdate() {
        if (m_CharMgr == null) {
            // Looked up on first use from the top of the UI stack and reused after that, so the
            // character-manager screen must be on top when this first runs.
            m_CharMgr = UIStateMachine.StackPeek().GetComponent<Container_CharMgr>();
        }
        if (m_Inven == null) {
            m_Inven = UIStateMachine.StaticUIMachine.TownUI.CommonInven;
        }
        ZenriMex.Character character = ZenriMex.ZenriMexMgr.MyUser.MainCharacter;
        if (character != null) {
            // Equip slot 0 holds the costume and item slots start at 1. For example, ItemSlots[2]
            // shows ItemEquipSlots[3].
            CostumeSlot.CostumeIconSet(character.ItemEquipSlots[0], -1);
            for (byte i = 0; i < ItemSlots.Length; i++) {
                ItemSlots[i].ItemIconSet(character.ItemEquipSlots[i + 1], i, string.Empty);
                ItemSlots[i].clickFunc = new TownInven.VoidClickFunc(UnEquipItem);
            }
            // Runs only after a Check call has set m_nEquipID, and only while that value is a
            // valid slot index. It must come before InvenSetUpdate, which resets m_nEquipID to -1.
            // Indices 0 to 2 spawn Effect_1 and higher ones spawn Effect_2, and both use
            // Effect_1's rotation.
            if (m_nEquipID > -1 && m_nEquipID < ItemInputAnim.Length) {
                if (m_nEquipID < 3) {
                    UnityEngine.Object.Instantiate(EquipItem_Effect_1, ItemInputAnim[m_nEquipID].transform.position, EquipItem_Effect_1.transform.rotation);
                } else {
                    UnityEngine.Object.Instantiate(EquipItem_Effect_2, ItemInputAnim[m_nEquipID].transform.position, EquipItem_Effect_1.transform.rotation);
                }
                ActiveAnimation.Play(ItemInputAnim[m_nEquipID], "ItemInput", AnimationOrTween.Direction.Forward);
            }
        } else {
            CostumeSlot.CostumeIconSet(null, -1);
            for (byte i = 0; i < ItemSlots.Length; i++) {
                ItemSlots[i].ItemIconSet(null, i, string.Empty);
            }
        }
        // Set in both branches, so the costume slot is clickable even when no character is loaded.
        CostumeSlot.clickFunc = new TownInven.VoidClickFunc(UnEquipCostume);
        InvenSetUpdate();
        // Clears the same twelve stat-difference labels as UserStateInit, so no preview from an
        // earlier selection survives a refresh.
        m_CharMgr.PowerFulUp_Text.text = string.Empty;
        m_CharMgr.PowerFulDown_Text.text = string.Empty;
        m_CharMgr.ToughUp_Text.text = string.Empty;
        m_CharMgr.ToughDown_Text.text = string.Empty;
        m_CharMgr.m_ATK_T_Up.text = string.Empty;
        m_CharMgr.m_ATK_T_Down.text = string.Empty;
        m_CharMgr.m_DEF_T_Up.text = string.Empty;
        m_CharMgr.m_DEF_T_Down.text = string.Empty;
        m_CharMgr.m_HP_T_Up.text = string.Empty;
        m_CharMgr.m_HP_T_Down.text = string.Empty;
        m_CharMgr.m_LUC_T_Up.text = string.Empty;
        m_CharMgr.m_LUC_T_Down.text = string.Empty;
        m_nEquipID = -1;
    }
    /// <summary>
    /// Rebuilds the shared inventory in its current mode with this panel's click handler. Modes
    /// other than Costume and Item_One are left untouched.
    /// </summary>
    private void InvenSetUpdate() {
        m_nSlotID = -1;
        m_nInvenID = -1;
        m_nEquipID = -1;
        if (m_Inven.eInven == TownInven.eInvenMode.Costume) {
            m_Inven.CostumeIconUpdate = new TownInven.ComstumeUpdate(CostumeIconUpdate);
            m_Inven.InventorySet(TownInven.eInvenMode.Costume, new TownInven.VoidClickFunc(CostumeIconClick), true);
        }
        if (m_Inven.eInven == TownInven.eInvenMode.Item_One) {
            m_Inven.InventorySet(TownInven.eInvenMode.Item_One, new TownInven.VoidClickFunc(ItemIconClick), true);
        }
    }
    /// <summary>
    /// Masks each icon whose item can't be equipped. For slots 0 to 6 where IsEnableItemEquip says
    /// no, the first non-empty ItemEquipCheck reason is shown on the mask. If no slot yields a
    /// reason, the icon stays unmasked.
    /// </summary>
    private void ItemSort(System.Collections.Generic.List<TownInvenItemIcon> list) {
        ZenriMex.User user = ZenriMex.ZenriMexMgr.MyUser;
        ZenriMex.Character character = ZenriMex.ZenriMexMgr.MyUser.MainCharacter;
        for (byte i = 0; i < list.Count; i++) {
            NGUITools.SetActive(list[i].mask.gameObject, false);
            if (list[i].item == null) {
                continue;
            }
            ZenriMex.Item item = list[i].item;
            // A refused slot with an empty reason does not stop the loop, and the next slot is
            // checked.
            for (byte slot = 0; slot < 7; slot++) {
                if (!user.IsEnableItemEquip(item.OID, character.OID, slot, ZenriMex.eDeckType.PVE)) {
                    string reason = ItemEquipCheck(item, slot);
                    if (!string.IsNullOrEmpty(reason)) {
                        NGUITools.SetActive(list[i].mask.gameObject, true);
                        list[i].maskText.text = reason;
                        break;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Does the same masking as ItemSort but for a single icon. The mask is hidden first so an
    /// empty icon never keeps an old reason.
    /// </summary>
    private void ItemIconUpdate(TownInvenItemIcon _icon) {
        ZenriMex.User user = ZenriMex.ZenriMexMgr.MyUser;
        ZenriMex.Character character = ZenriMex.ZenriMexMgr.MyUser.MainCharacter;
        NGUITools.SetActive(_icon.mask.gameObject, false);
        if (_icon.item == null) {
            return;
        }
        ZenriMex.Item item = _icon.item;
        for (byte slot = 0; slot < 7; slot++) {
            if (!user.IsEnableItemEquip(item.OID, character.OID, slot, ZenriMex.eDeckType.PVE)) {
                string reason = ItemEquipCheck(item, slot);
                if (!string.IsNullOrEmpty(reason)) {
                    NGUITools.SetActive(_icon.mask.gameObject, true);
                    _icon.maskText.text = reason;
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Chooses which inventory entry to preselect. Nothing happens when ModeID is None.
    /// </summary>
    private void TargetSearch() {
        if (ZenriMex.ZenriMexMgr.ModeID == ZenriMex.ClientMode.None) {
            return;
        }
        m_nEquipID = -1;
        m_nInvenID = -1;
        m_nSlotID = -1;
        int tutorialIndex;
        // Tutorial case: all tutorial numbers up to EndTutorialNo except 5 force the first icon
        // whose item has KindID 1. If there is none, FindIndex gives -1, which ItemIconSelect
        // ignores.
        if (MyQuestMgr.Instance.NowTutorialNo <= MyQuestMgr.Instance.EndTutorialNo && MyQuestMgr.Instance.NowTutorialNo != 5) {
            tutorialIndex = m_Inven.IconItem.FindIndex(new System.Predicate<TownInvenItemIcon>((TownInvenItemIcon x) => {
                return x.item != null && x.item.KindID == 1;
            } ));
            ItemIconSelect(tutorialIndex);
            return;
        }
        ZenriMex.User user = ZenriMex.ZenriMexMgr.MyUser;
        ZenriMex.Character character = user.MainCharacter;
        System.Collections.Generic.List<ZenriMex.Item> costumes;
        int costumeIndex;
        ZenriMex.Item costume;
        // Costume mode selects the first costume that can be equipped into slot 0, and falls back
        // to index 0 when none qualifies.
        if (m_Inven.eInven == TownInven.eInvenMode.Costume) {
            costumes = m_Inven.InvencCostume.NowCostumes;
            for (costumeIndex = 0; costumeIndex < costumes.Count; costumeIndex++) {
                costume = costumes[costumeIndex];
                if (user.IsEnableItemEquip(costume.OID, character.OID, 0, ZenriMex.eDeckType.PVE)) {
                    CostumeIconSelect(costumeIndex);
                    return;
                }
            }
            CostumeIconSelect(0);
            return;
        }
        // Item mode selects the first item that fits any of slots 1 to ItemSlots.Length, and falls
        // back to index 0.
        System.Collections.Generic.List<ZenriMex.Item> items = m_Inven.InvenItem.NowItems;
        for (int i = 0; i < items.Count; i++) {
            ZenriMex.Item item = items[i];
            for (byte k = 0; k < ItemSlots.Length; k++) {
                if (user.IsEnableItemEquip(item.OID, character.OID, (byte)(k + 1), ZenriMex.eDeckType.PVE)) {
                    ItemIconSelect(i);
                    return;
                }
            }
        }
        ItemIconSelect(0);
    }
    /// <summary>
    /// Tap handler installed on inventory icons. It ignores -1, offline mode and icons without an
    /// item, then finds the icon by its idx and not by its list position.
    /// </summary>
    private void ItemIconClick(int idx) {
        if (idx == -1) {
            return;
        }
        if (ZenriMex.ZenriMexMgr.ModeID == ZenriMex.ClientMode.None) {
            return;
        }
        ZenriMex.Item item = null;
        TownInvenItemIcon icon = m_Inven.IconItem.Find(new System.Predicate<TownInvenItemIcon>((TownInvenItemIcon x) => {
            return x.idx == idx;
        } ));
        if (icon == null || icon.item == null) {
            return;
        }
        item = icon.item;
        ItemIconCheck(item, idx);
    }
    /// <summary>
    /// Goes through the icon's own clickFunc when the icon exists, so a programmatic selection
    /// takes the same path as a tap. Otherwise it reads NowItems[idx] directly, and only the
    /// empty-list case is guarded, so idx must be a valid position.
    /// </summary>
    private void ItemIconSelect(int idx) {
        if (idx == -1) {
            return;
        }
        if (ZenriMex.ZenriMexMgr.ModeID == ZenriMex.ClientMode.None) {
            return;
        }
        ZenriMex.Item item = null;
        TownInvenItemIcon icon = m_Inven.IconItem.Find(new System.Predicate<TownInvenItemIcon>((TownInvenItemIcon x) => {
            return x.idx == idx;
        } ));
        if (icon != null && icon.item != null) {
            icon.clickFunc(idx);
            return;
        }
        if (m_Inven.InvenItem.NowItems.Count <= 0) {
            return;
        }
        item = m_Inven.InvenItem.NowItems[idx];
        if (item == null) {
            return;
        }
        ItemIconCheck(item, idx);
    }
    /// <summary>
    /// Shows the equip comparison for one inventory item. It clears every slot highlight, maps the
    /// item kind to an equip slot and stores the result for the next ItemSlotUpdate.
    /// </summary>
    private void ItemIconCheck(ZenriMex.Item item, int idx) {
        ZenriMex.User user = ZenriMex.ZenriMexMgr.MyUser;
        ulong characterOID = user.MainCharacter.OID;
        byte i;
        for (i = 0; i < ItemSlots.Length; i++) {
            NGUITools.SetActive(ItemSlots[i].select.gameObject, false);
        }
        // Slots 1 to 6 map to ItemSlots[slot - 1]. A value above 6 is a slot this panel does not
        // show, so EquipFunc gets no current item to compare against.
        byte slot = (byte)ProtoData.ItemProto.GetEquipSlot(item.KindID);
        // When the equip window closes, the stat preview labels are cleared.
        m_Inven.InvenItem.EquipInfo.m_CloseFunc = new System.Action(UserStateInit);
        if (slot > 6) {
            m_Inven.InvenItem.EquipFunc(null, item, string.Empty);
        } else {
            // Only an equipable target is highlighted and gets the SelectPositionNavi animation
            // queued. Both branches still pass the currently equipped item for comparison.
            if (user.IsEnableItemEquip(item.OID, characterOID, slot, ZenriMex.eDeckType.PVE)) {
                NGUITools.SetActive(ItemSlots[slot - 1].select.gameObject, true);
                ItemInputAnim[slot - 1].PlayQueued("SelectPositionNavi");
                m_Inven.InvenItem.EquipFunc(ItemSlots[slot - 1].item, item, string.Empty);
            } else {
                m_Inven.InvenItem.EquipFunc(ItemSlots[slot - 1].item, item, string.Empty);
            }
            UserStateUpdate(item);
        }
        // For example, slot 3 gives m_nEquipID 2, so the next refresh plays Effect_1 on
        // ItemSlots[2]. Slot 7 gives 6, and the bounds check in ItemSlotUpdate then decides
        // whether an effect plays.
        m_nEquipID = slot - 1;
        m_nInvenID = idx;
    }
    private void UserStateInit() {
        m_CharMgr.PowerFulUp_Text.text = string.Empty;
        m_CharMgr.PowerFulDown_Text.text = string.Empty;
        m_CharMgr.ToughUp_Text.text = string.Empty;
        m_CharMgr.ToughDown_Text.text = string.Empty;
        m_CharMgr.m_ATK_T_Up.text = string.Empty;
        m_CharMgr.m_ATK_T_Down.text = string.Empty;
        m_CharMgr.m_DEF_T_Up.text = string.Empty;
        m_CharMgr.m_DEF_T_Down.text = string.Empty;
        m_CharMgr.m_HP_T_Up.text = string.Empty;
        m_CharMgr.m_HP_T_Down.text = string.Empty;
        m_CharMgr.m_LUC_T_Up.text = string.Empty;
        m_CharMgr.m_LUC_T_Down.text = string.Empty;
    }
    /// <summary>
    /// Compares the character's current PVE stats with the stats it would have with _item. For each
    /// stat, at most one label of the Up/Down pair gets text, and the pair stays empty when the
    /// values are equal.
    /// </summary>
    private void UserStateUpdate(ZenriMex.Item _item) {
        ZenriMex.User user = ZenriMex.ZenriMexMgr.MyUser;
        ZenriMex.UserStatInfo current = user.ToCharacterStatInfo(ZenriMex.eDeckType.PVE);
        ZenriMex.UserStatInfo preview = user.GetCharacterStateForItemInfo(_item, ZenriMex.eDeckType.PVE);
        m_CharMgr.PowerFulUp_Text.text = string.Empty;
        m_CharMgr.PowerFulDown_Text.text = string.Empty;
        m_CharMgr.ToughUp_Text.text = string.Empty;
        m_CharMgr.ToughDown_Text.text = string.Empty;
        m_CharMgr.m_ATK_T_Up.text = string.Empty;
        m_CharMgr.m_ATK_T_Down.text = string.Empty;
        m_CharMgr.m_DEF_T_Up.text = string.Empty;
        m_CharMgr.m_DEF_T_Down.text = string.Empty;
        m_CharMgr.m_HP_T_Up.text = string.Empty;
        m_CharMgr.m_HP_T_Down.text = string.Empty;
        m_CharMgr.m_LUC_T_Up.text = string.Empty;
        m_CharMgr.m_LUC_T_Down.text = string.Empty;
        // DPS and DEF points are shown with two decimals and the difference is always positive.
        // For example, 120.5 now and 130.25 with the item gives "+9.75" on PowerFulUp_Text.
        if (preview.m_DPSPoint > current.m_DPSPoint) {
            m_CharMgr.PowerFulUp_Text.text = "+" + string.Format("{0:n2}", preview.m_DPSPoint - current.m_DPSPoint);
        } else if (preview.m_DPSPoint < current.m_DPSPoint) {
            m_CharMgr.PowerFulDown_Text.text = "-" + string.Format("{0:n2}", current.m_DPSPoint - preview.m_DPSPoint);
        }
        if (preview.m_DEFPoint > current.m_DEFPoint) {
            m_CharMgr.ToughUp_Text.text = "+" + string.Format("{0:n2}", preview.m_DEFPoint - current.m_DEFPoint);
        } else if (preview.m_DEFPoint < current.m_DEFPoint) {
            m_CharMgr.ToughDown_Text.text = "-" + string.Format("{0:n2}", current.m_DEFPoint - preview.m_DEFPoint);
        }
        // These stats are converted through HerculesBase to int before comparing, so the n2 format
        // always shows ".00". For example, ATK 142 now and 150 with the item gives "+8.00".
        if ((int)(HerculesBase)preview.m_ATK > (int)(HerculesBase)current.m_ATK) {
            m_CharMgr.m_ATK_T_Up.text = "+" + string.Format("{0:n2}", (int)(HerculesBase)preview.m_ATK - (int)(HerculesBase)current.m_ATK);
        } else if ((int)(HerculesBase)preview.m_ATK < (int)(HerculesBase)current.m_ATK) {
            m_CharMgr.m_ATK_T_Down.text = "-" + string.Format("{0:n2}", (int)(HerculesBase)current.m_ATK - (int)(HerculesBase)preview.m_ATK);
        }
        if ((int)(HerculesBase)preview.m_DEF > (int)(HerculesBase)current.m_DEF) {
            m_CharMgr.m_DEF_T_Up.text = "+" + string.Format("{0:n2}", (int)(HerculesBase)preview.m_DEF - (int)(HerculesBase)current.m_DEF);
        } else if ((int)(HerculesBase)preview.m_DEF < (int)(HerculesBase)current.m_DEF) {
            m_CharMgr.m_DEF_T_Down.text = "-" + string.Format("{0:n2}", (int)(HerculesBase)current.m_DEF - (int)(HerculesBase)preview.m_DEF);
        }
        if ((int)(HerculesBase)preview.m_HP > (int)(HerculesBase)current.m_HP) {
            m_CharMgr.m_HP_T_Up.text = "+" + string.Format("{0:n2}", (int)(HerculesBase)preview.m_HP - (int)(HerculesBase)current.m_HP);
        } else if ((int)(HerculesBase)preview.m_HP < (int)(HerculesBase)current.m_HP) {
            m_CharMgr.m_HP_T_Down.text = "-" + string.Format("{0:n2}", (int)(HerculesBase)current.m_HP - (int)(HerculesBase)preview.m_HP);
        }
        if ((int)(HerculesBase)preview.m_LUC > (int)(HerculesBase)current.m_LUC) {
            m_CharMgr.m_LUC_T_Up.text = "+" + string.Format("{0:n2}", (int)(HerculesBase)preview.m_LUC - (int)(HerculesBase)current.m_LUC);
        } else if ((int)(HerculesBase)preview.m_LUC < (int)(HerculesBase)current.m_LUC) {
            m_CharMgr.m_LUC_T_Down.text = "-" + string.Format("{0:n2}", (int)(HerculesBase)current.m_LUC - (int)(HerculesBase)preview.m_LUC);
        }
    }
    /// <summary>
    /// Tap handler for costume icons. It works like ItemIconClick but searches IconCostume.
    /// </summary>
    private void CostumeIconClick(int idx) {
        if (idx == -1) {
            return;
        }
        if (ZenriMex.ZenriMexMgr.ModeID == ZenriMex.ClientMode.None) {
            return;
        }
        ZenriMex.Item costume = null;
        TownInvenItemCostumeIcon icon = m_Inven.IconCostume.Find(new System.Predicate<TownInvenItemCostumeIcon>((TownInvenItemCostumeIcon x) => {
            return x.idx == idx;
        } ));
        if (icon == null || icon.item == null) {
            return;
        }
        costume = icon.item;
        CostumeIconCheck(costume, idx);
    }
    /// <summary>
    /// Does the same as ItemIconSelect for costumes, and also stops when the costume inventory is
    /// not set up.
    /// </summary>
    private void CostumeIconSelect(int idx) {
        if (idx == -1) {
            return;
        }
        if (ZenriMex.ZenriMexMgr.ModeID == ZenriMex.ClientMode.None) {
            return;
        }
        ZenriMex.Item costume = null;
        if (m_Inven.InvencCostume == null) {
            return;
        }
        TownInvenItemCostumeIcon icon = m_Inven.IconCostume.Find(new System.Predicate<TownInvenItemCostumeIcon>((TownInvenItemCostumeIcon x) => {
            return x.idx == idx;
        } ));
        if (icon != null && icon.item != null) {
            icon.clickFunc(idx);
            return;
        }
        if (m_Inven.InvencCostume.NowCostumes.Count <= 0) {
            return;
        }
        costume = m_Inven.InvencCostume.NowCostumes[idx];
        if (costume == null) {
            return;
        }
        CostumeIconCheck(costume, idx);
    }
    /// <summary>
    /// Both branches do the same thing: register UserStateInit to run on close and compare against
    /// the worn costume. No stat preview is drawn. m_nEquipID 0 points the next equip effect at
    /// ItemSlots[0].
    /// </summary>
    private void CostumeIconCheck(ZenriMex.Item costume, int idx) {
        ZenriMex.User user = ZenriMex.ZenriMexMgr.MyUser;
        ulong characterOID = user.MainCharacter.OID;
        for (byte i = 0; i < ItemSlots.Length; i++) {
            NGUITools.SetActive(ItemSlots[i].select.gameObject, false);
        }
        if (user.IsEnableItemEquip(costume.OID, characterOID, 0, ZenriMex.eDeckType.PVE)) {
            m_Inven.InvenItem.EquipInfo.m_CloseFunc = new System.Action(UserStateInit);
            m_Inven.InvenItem.EquipFunc(CostumeSlot.item, costume, string.Empty);
        } else {
            m_Inven.InvenItem.EquipInfo.m_CloseFunc = new System.Action(UserStateInit);
            m_Inven.InvenItem.EquipFunc(CostumeSlot.item, costume, string.Empty);
        }
        m_nEquipID = 0;
        m_nInvenID = idx;
    }
    private void CostumeIconUpdate(TownInvenItemCostumeIcon _icon) {
    }
    /// <summary>
    /// Slot tap handler for the costume slot; idx is not used. The confirmation opens only when a
    /// costume is worn, and "yes" calls UnEquipCostumeFunc.
    /// </summary>
    private void UnEquipCostume(int idx) {
        if (CostumeSlot.item != null) {
            CommonPopUp.PopupSet popup;
            popup = default(CommonPopUp.PopupSet);
            popup.TitleText = LocalizeArdor.GetUIString("COSTUME_UNEQUIP_TITLE", "UI_ST");
            popup.LeftText = LocalizeArdor.GetUIString("BUTTON_NO", "UI_ST");
            popup.RightText = LocalizeArdor.GetUIString("BUTTON_YES", "UI_ST");
            popup.RightFunc = new CommonPopUp.VoidFunc(UnEquipCostumeFunc);
            UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popup, LocalizeArdor.GetUIString("COSTUME_UNEQUIP_INFO", "UI_ST"));
        }
    }
    private void UnEquipCostumeFunc() {
        ZenriMex.User user = ZenriMex.ZenriMexMgr.MyUser;
        ZenriMex.Character character = user.MainCharacter;
        // Read when the user confirms, not when the popup opened, and sent with slot number 0.
        ZenriMex.Item costume = CostumeSlot.item;
        ZenriMex.ArdorServerCaller.Instance.C2S_ItemUnEquip(costume.OID, character.OID, 0, ZenriMex.eDeckType.PVE);
    }
    /// <summary>
    /// idx is an ItemSlots index. Empty slots open no popup.
    /// </summary>
    private void UnEquipItem(int idx) {
        if (ItemSlots[idx].item == null) {
            return;
        }
        // Converted to a server slot number, which is 1-based because slot 0 is the costume. For
        // example, idx 2 is stored as 3.
        m_nUnEquipID = idx + 1;
        CommonPopUp.PopupSet popup;
        popup = default(CommonPopUp.PopupSet);
        popup.TitleText = LocalizeArdor.GetUIString("ITEM_UNEQUIP_TITLE", "UI_ST");
        popup.LeftText = LocalizeArdor.GetUIString("BUTTON_NO", "UI_ST");
        popup.RightText = LocalizeArdor.GetUIString("BUTTON_YES", "UI_ST");
        popup.RightFunc = new CommonPopUp.VoidFunc(UnEquipItemFunc);
        UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popup, LocalizeArdor.GetUIString("ITEM_UNEQUIP_INFO", "UI_ST"));
    }
    private void UnEquipItemFunc() {
        if (m_nUnEquipID == -1) {
            return;
        }
        ZenriMex.User user = ZenriMex.ZenriMexMgr.MyUser;
        ZenriMex.Character character = user.MainCharacter;
        ZenriMex.Item item = ItemSlots[m_nUnEquipID - 1].item;
        ZenriMex.ArdorServerCaller.Instance.C2S_ItemUnEquip(item.OID, character.OID, (byte)m_nUnEquipID, ZenriMex.eDeckType.PVE);
        // Reset after sending so that a repeated confirmation does nothing.
        m_nUnEquipID = -1;
    }
    /// <summary>
    /// Returns a localized reason why item can't go into slot slotNm, or an empty string when this
    /// method finds none. Callers treat empty as "no reason to show".
    /// </summary>
    private string ItemEquipCheck(ZenriMex.Item item, byte slotNm) {
        if (m_txt == null) {
            m_txt = new System.Text.StringBuilder();
        }
        m_txt.Remove(0, m_txt.Length);
        ZenriMex.User user = ZenriMex.ZenriMexMgr.MyUser;
        ZenriMex.Character character = user.MainCharacter;
        ZenriMex.eCharacterrEquipSlot accessorySlot;
        bool enable;
        // Weapon, Armor and SubWeapon slots each require a class for each listed item type. On a
        // mismatch the result is the required job name and the item level on two lines, as
        // "<job>\n-Lv.30-".
        switch ((ZenriMex.eCharacterrEquipSlot)slotNm) {
        case ZenriMex.eCharacterrEquipSlot.Weapon:
            switch (item.ItemType) {
            case ZenriMex.eItemType.Sword:
                if (character.KindID != ZenriMex.eCharacterKind.Fighter) {
                    m_txt.AppendFormat("{0}\n-Lv.{1}-", LocalizeArdor.GetUIString("JOB_FIGHTER", "UI_ST"), item.EquipLevel);
                    return m_txt.ToString();
                }
                break;
            case ZenriMex.eItemType.Staff:
                if (character.KindID != ZenriMex.eCharacterKind.Wizard) {
                    m_txt.AppendFormat("{0}\n-Lv.{1}-", LocalizeArdor.GetUIString("JOB_WIZARD", "UI_ST"), item.EquipLevel);
                    return m_txt.ToString();
                }
                break;
            case ZenriMex.eItemType.Bow:
                if (character.KindID != ZenriMex.eCharacterKind.Archer) {
                    m_txt.AppendFormat("{0}\n-Lv.{1}-", LocalizeArdor.GetUIString("JOB_ARCHER", "UI_ST"), item.EquipLevel);
                    return m_txt.ToString();
                }
                break;
            }
            break;
        case ZenriMex.eCharacterrEquipSlot.Armor:
            switch (item.ItemType) {
            case ZenriMex.eItemType.Armor:
                if (character.KindID != ZenriMex.eCharacterKind.Fighter) {
                    m_txt.AppendFormat("{0}\n-Lv.{1}-", LocalizeArdor.GetUIString("JOB_FIGHTER", "UI_ST"), item.EquipLevel);
                    return m_txt.ToString();
                }
                break;
            case ZenriMex.eItemType.Robe:
                if (character.KindID != ZenriMex.eCharacterKind.Wizard) {
                    m_txt.AppendFormat("{0}\n-Lv.{1}-", LocalizeArdor.GetUIString("JOB_WIZARD", "UI_ST"), item.EquipLevel);
                    return m_txt.ToString();
                }
                break;
            case ZenriMex.eItemType.LeatherArmor:
                if (character.KindID != ZenriMex.eCharacterKind.Archer) {
                    m_txt.AppendFormat("{0}\n-Lv.{1}-", LocalizeArdor.GetUIString("JOB_ARCHER", "UI_ST"), item.EquipLevel);
                    return m_txt.ToString();
                }
                break;
            }
            break;
        case ZenriMex.eCharacterrEquipSlot.SubWeapon:
            switch (item.ItemType) {
            case ZenriMex.eItemType.Shield:
                if (character.KindID != ZenriMex.eCharacterKind.Fighter) {
                    m_txt.AppendFormat("{0}\n-Lv.{1}-", LocalizeArdor.GetUIString("JOB_FIGHTER", "UI_ST"), item.EquipLevel);
                    return m_txt.ToString();
                }
                break;
            case ZenriMex.eItemType.MagicNote:
                if (character.KindID != ZenriMex.eCharacterKind.Wizard) {
                    m_txt.AppendFormat("{0}\n-Lv.{1}-", LocalizeArdor.GetUIString("JOB_WIZARD", "UI_ST"), item.EquipLevel);
                    return m_txt.ToString();
                }
                break;
            case ZenriMex.eItemType.Quiver:
                if (character.KindID != ZenriMex.eCharacterKind.Archer) {
                    m_txt.AppendFormat("{0}\n-Lv.{1}-", LocalizeArdor.GetUIString("JOB_ARCHER", "UI_ST"), item.EquipLevel);
                    return m_txt.ToString();
                }
                break;
            }
            break;
        }
        // The level requirement is checked only for slot numbers 6 and above. It fails when the
        // item's EquipLevel is higher than the user's level.
        if (slotNm >= 6 && item.EquipLevel > user.Level) {
            m_txt.AppendFormat("{0}\n-Lv.{1}-", LocalizeArdor.GetUIString("NOT_EQUIP_INFO_0", "UI_ST"), item.EquipLevel);
            return m_txt.ToString();
        }
        // Rings, earrings and necklaces are checked against their own accessory slot, not against
        // slotNm.
        if (item.ItemType == ZenriMex.eItemType.Ring || item.ItemType == ZenriMex.eItemType.Erring || item.ItemType == ZenriMex.eItemType.Necklace) {
            accessorySlot = ZenriMex.eCharacterrEquipSlot.End;
            switch (item.ItemType) {
            case ZenriMex.eItemType.Ring:
                accessorySlot = ZenriMex.eCharacterrEquipSlot.Ring;
                break;
            case ZenriMex.eItemType.Erring:
                accessorySlot = ZenriMex.eCharacterrEquipSlot.Erring;
                break;
            case ZenriMex.eItemType.Necklace:
                accessorySlot = ZenriMex.eCharacterrEquipSlot.Necklace;
                break;
            }
            enable = character.IsEnableEquipItem(item, (byte)accessorySlot, ZenriMex.eDeckType.PVE);
            // There is no reason when the item is already equipped on this character.
            if (!enable && character.OID != item.EquipedChaOID) {
                // The localized text holds a literal backslash-n, which is turned into a real line
                // break.
                return LocalizeArdor.GetUIString("NOT_EQUIP_INFO_5", "UI_ST").Replace("\\n", "\n");
            }
        }
        return string.Empty;
    }
}
/// <summary>
/// Rotates the character preview when the user drags on this object.
/// </summary>
public class InCharMgrRotate : UnityEngine.MonoBehaviour {
    public Container_CharMgr charMgr;
    public InCharMgrRotate() {
    }
    private void OnClick() {
    }
    /// <summary>
    /// Finds the character manager on the first drag. Only horizontal movement is used: a drag with
    /// x = 40 becomes -0.5 × 40 × 0.5 = -10 degrees around the Y axis.
    /// </summary>
    private void OnDrag(UnityEngine.Vector2 v2) {
        if (charMgr == null) {
            charMgr = UIStateMachine.StackPeek().GetComponent<Container_CharMgr>();
        }
        charMgr.CharacterRotate(UnityEngine.Quaternion.Euler(0f, -0.5f * v2.x * 0.5f, 0f));
    }
}
