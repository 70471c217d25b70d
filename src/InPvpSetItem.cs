/*
 * Shows the main character's PvP equipment (one costume slot plus the item slots) and links it to
 * the shared town inventory, or shows another PvP user's equipment read-only. SetItemSlot or
 * ItemSlotUpdate refreshes the slots. In the own view, InvenSetUpdate then registers click
 * handlers on the inventory, and its clicks pass through ItemIconClick or CostumeIconClick to the
 * check methods and on to the inventory's EquipFunc. Clicking a filled equipped slot opens a
 * yes/no popup, and confirming sends an unequip request for the PvP deck to the server. Equip slot
 * 0 is the costume, and equip slot n maps to ItemSlots[n - 1].
 */
using UnityEngine;
using ProtoData;
using ZenriMex;
using System.Collections.Generic;
using System.Text;
using System;

    public class InPvpSetItem : MonoBehaviour
    {
        public TownInvenItemCostumeIcon CostumeSlot;
        /// <summary>
        /// Item slots in equip order. Index i shows PvP equip slot i + 1, and in the own view the
        /// icon's index is set to i, which is what UnEquipItem receives on click.
        /// </summary>
        public TownInvenItemIcon[] ItemSlots;
        [HideInInspector]
        public Container_PvpSet m_pvpSet;
        /// <summary>
        /// One Animation per item slot, parallel to ItemSlots. When it is left empty in the
        /// inspector, SetItemSlot fills it from each slot's Animation component.
        /// </summary>
        public Animation[] ItemInputAnim;
        /// <summary>
        /// When not assigned, this is filled from the town UI's common inventory on the first
        /// ItemSlotUpdate.
        /// </summary>
        [HideInInspector]
        public TownInven m_Inven;
        /// <summary>
        /// EquipItem_Effect_1 is used for item slot indices 0 to 2, and EquipItem_Effect_2 for
        /// every higher index.
        /// </summary>
        public GameObject EquipItem_Effect_1;
        public GameObject EquipItem_Effect_2;
        CommonPopUp.PopupSet m_popUpSet = new CommonPopUp.PopupSet();

        int m_nSlotID = -1;
        /// <summary>
        /// Item slot index that plays the equip effect on the next own-view refresh; -1 means none.
        /// InvenSetUpdate and ItemIconCheck both set it back to -1.
        /// </summary>
        int m_nEquipID = -1;
        /// <summary>
        /// Inventory icon index last passed to an equip check.
        /// </summary>
        int m_nInvenID = -1;
        /// <summary>
        /// Equip slot number (item slot index + 1) waiting for unequip confirmation, or -1 when
        /// none is pending.
        /// </summary>
        int m_nUnEquipID = -1;

        /// <summary>
        /// Reused buffer for ItemEquipCheck messages; it is cleared at the start of each call.
        /// </summary>
        System.Text.StringBuilder m_txt = new StringBuilder();

        /// <summary>
        /// Resets the selection indexes, builds ItemInputAnim when it is empty, then refreshes the
        /// slots. The default arguments give the own view.
        /// </summary>
        public void SetItemSlot(bool pvpUserView = false, ulong pvpUserOID = 0, eCharacterKind pvpCharacter = eCharacterKind.End)
        {
            m_nSlotID = -1;
            m_nInvenID = -1;
            // This only runs when the array is empty, so an array set in the inspector is kept
            // even if its length differs from ItemSlots.
            if(ItemInputAnim.Length <= 0)
            {
                ItemInputAnim = new Animation[ItemSlots.Length];
                for(byte i = 0; i < ItemSlots.Length; ++i)
                {
                    ItemInputAnim[i] = ItemSlots[i].GetComponent<Animation>();
                }
            }
            ItemSlotUpdate(pvpUserView, pvpUserOID, pvpCharacter);
        }

        /// <summary>
        /// Fills the slots either from the viewed user's PvP slots or from the main character's
        /// ItemEquipSlotsPvp. pvpUesrOID and pvpCharacter are used only when pvpUserView is true.
        /// </summary>
        public void ItemSlotUpdate(bool pvpUserView = false, ulong pvpUesrOID = 0, eCharacterKind pvpCharacter = eCharacterKind.End)
        {
            if(m_Inven == null)
                m_Inven = UIStateMachine.StaticUIMachine.TownUI.CommonInven;

            if(pvpUserView)
            {
                // Index 0 holds the costume and index i + 1 holds the item for ItemSlots[i], so
                // the array needs at least ItemSlots.Length + 1 entries.
                Item[] userItem = ZenriMexMgr.MyUser.pvpInfo.GetTargetItemSlot(pvpUesrOID, pvpCharacter);
                // Clearing clickFunc and passing -1 as the index keeps the other user's slots
                // read-only.
                CostumeSlot.clickFunc = null;

                if(userItem[0] == null)
                    CostumeSlot.CostumeIconSet(null, -1);
                else
                    CostumeSlot.CostumeIconSet(userItem[0], -1);

                for(byte i = 0; i < ItemSlots.Length; ++i)
                {
                    ItemSlots[i].clickFunc = null;
                    if(userItem[i + 1] == null)
                        ItemSlots[i].ItemIconSet(null, -1, string.Empty);
                    else
                        ItemSlots[i].ItemIconSet(userItem[i + 1], -1, string.Empty);
                }
                // Returning here skips InvenSetUpdate, so viewing another user leaves the
                // inventory's click handlers as they were.
                return;
            }

            Character character = ZenriMexMgr.MyUser.MainCharacter;
            if(character != null)
            {

                // Passing slot index i lets UnEquipItem receive the matching index when the slot
                // is clicked.
                CostumeSlot.CostumeIconSet(character.ItemEquipSlotsPvp[0], -1);
                for(byte i = 0; i < ItemSlots.Length; ++i)
                {
                    ItemSlots[i].ItemIconSet(character.ItemEquipSlotsPvp[i + 1], i, string.Empty);
                    ItemSlots[i].clickFunc = UnEquipItem;
                }

                // Example: an m_nEquipID of 1 spawns EquipItem_Effect_1 at the second slot, while
                // 4 spawns EquipItem_Effect_2. Both use EquipItem_Effect_1's rotation.
                if(m_nEquipID > -1)
                {
                    if(m_nEquipID < 3)
                        GameObject.Instantiate(EquipItem_Effect_1, ItemInputAnim[m_nEquipID].transform.position, EquipItem_Effect_1.transform.rotation);
                    else
                        GameObject.Instantiate(EquipItem_Effect_2, ItemInputAnim[m_nEquipID].transform.position, EquipItem_Effect_1.transform.rotation);
                    ActiveAnimation.Play(ItemInputAnim[m_nEquipID], "ItemInput", AnimationOrTween.Direction.Forward);
                }

            }
            else
            {
                // With no main character, the slots are emptied but keep their indexes.
                CostumeSlot.CostumeIconSet(null, -1);
                for(byte i = 0; i < ItemSlots.Length; ++i)
                    ItemSlots[i].ItemIconSet(null, i, string.Empty);
            }
            // Only the own view gets here; UnEquipCostume returns early when the costume slot is
            // empty.
            CostumeSlot.clickFunc = UnEquipCostume;

            if(!pvpUserView)
                InvenSetUpdate();
        }

        /// <summary>
        /// Clears the selection state, then hooks this panel's handlers into whichever inventory
        /// mode is showing. Other modes get no handlers here.
        /// </summary>
        void InvenSetUpdate()
        {
            m_nSlotID = -1;
            m_nInvenID = -1;
            m_nEquipID = -1; 
            if(m_Inven.eInven == TownInven.eInvenMode.Costume)
            {
                // Costume mode registers both the icon update callback and the click handler; item
                // mode registers only the click handler.
                m_Inven.CostumeIconUpdate = CostumeIconUpdate;
                m_Inven.InventorySet(TownInven.eInvenMode.Costume, CostumeIconClick, true);
            }

            if(m_Inven.eInven == TownInven.eInvenMode.Item_One)
            {
                m_Inven.InventorySet(TownInven.eInvenMode.Item_One, ItemIconClick, true);
            }
        }

        /// <summary>
        /// Masks each inventory icon whose item the main character cannot equip for PvP, showing
        /// the first reason ItemEquipCheck finds. Every mask is switched off first so a stale mask
        /// does not survive. Empty icons stay unmasked.
        /// </summary>
        void ItemSort(List<TownInvenItemIcon> list)
        {
            User user = ZenriMexMgr.MyUser;
            Character character = ZenriMexMgr.MyUser.MainCharacter;
            for(byte i = 0; i < list.Count; ++i)
            {
                NGUITools.SetActive(list[i].mask.gameObject, false);
                if(list[i].item == null)
                    continue;

                Item item = list[i].item;

                // Tries slots 0 to 6. Only slots the user rejects are asked for a reason, and the
                // first non-empty reason wins.
                for(byte j = 0; j < 7; ++j)
                {
                    if(user.IsEnableItemEquip(item.OID, character.OID, j, eDeckType.PVP) == false)
                    {
                        string name = ItemEquipCheck(item, j);
                        if(string.IsNullOrEmpty(name) == false)
                        {
                            NGUITools.SetActive(list[i].mask.gameObject, true);
                            list[i].maskText.text = name;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Single-icon form of ItemSort, using the same mask rules.
        /// </summary>
        void ItemIconUpdate(TownInvenItemIcon _icon)
        {            
            User user = ZenriMexMgr.MyUser;
            Character character = ZenriMexMgr.MyUser.MainCharacter;
            NGUITools.SetActive(_icon.mask.gameObject, false);

            if(_icon.item == null)
                return;

            Item item = _icon.item;
            for(byte i = 0; i < 7; ++i)
            {
                if(user.IsEnableItemEquip(item.OID, character.OID, i, eDeckType.PVP) == false)
                {
                    string name = ItemEquipCheck(item, i);
                    if(string.IsNullOrEmpty(name) == false)
                    {
                        NGUITools.SetActive(_icon.mask.gameObject, true);
                        _icon.maskText.text = name;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Ignores the -1 index and clicks while ZenriMexMgr.ModeID is None, then looks up the icon
        /// by idx rather than list position.
        /// </summary>
        void ItemIconClick(int idx)
        {
            if(idx == -1)
                return;

            if(ZenriMexMgr.ModeID == ClientMode.None)
                return;

            Item result = null;
            TownInvenItemIcon returnIcon = m_Inven.IconItem.Find(x => x.idx == idx);
            if(returnIcon == null || returnIcon.item == null)
            {
                return;
            }
            result = returnIcon.item;

            ItemIconCheck(result, idx);
        }

        /// <summary>
        /// Clears the item slot highlights, then sends the chosen item, together with the item
        /// currently in its target slot, to the inventory's EquipFunc.
        /// </summary>
        void ItemIconCheck(Item item, int idx)
        {
            User user = ZenriMexMgr.MyUser;
            ulong chaOID = user.MainCharacter.OID;

            for(byte i = 0; i < ItemSlots.Length; ++i)
            {                
                NGUITools.SetActive(ItemSlots[i].select.gameObject, false);
            }

            // The target slot comes from the item kind. Example: slot 3 highlights and pairs with
            // ItemSlots[2].
            byte slotNm = (byte)ItemProto.GetEquipSlot(item.KindID);
            // Above 6 there is no matching item slot, so EquipFunc receives null as the current
            // item.
            if(slotNm > 6)
            {
                m_Inven.InvenItem.EquipFunc(null, item, string.Empty);
            }
            else
            {
                // Either way EquipFunc receives the current slot item. Only an allowed equip
                // highlights the slot and queues its navigation animation.
                if(user.IsEnableItemEquip(item.OID, chaOID, slotNm, eDeckType.PVP))
                {
                    NGUITools.SetActive(ItemSlots[slotNm - 1].select.gameObject, true);
                    ItemInputAnim[slotNm - 1].PlayQueued("SelectPositionNavi");
                    m_Inven.InvenItem.EquipFunc(ItemSlots[slotNm - 1].item, item, string.Empty);
                }
                else
                {
                    m_Inven.InvenItem.EquipFunc(ItemSlots[slotNm - 1].item, item, string.Empty);
                }
            }

            // Records the clicked icon index and drops any pending equip effect.
            m_nEquipID = -1;
            m_nInvenID = idx;
        }

        /// <summary>
        /// Returns a localized reason the main character cannot equip item in slotNm for PvP, or an
        /// empty string when no rule applies. The rules run in order: class-bound weapon, armor and
        /// sub-weapon types, then equip level for slots 6 and up, then accessory slot availability.
        /// The first matching rule returns.
        /// </summary>
        string ItemEquipCheck(Item item, byte slotNm)
        {
            if(m_txt == null)
                m_txt = new StringBuilder();

            // Clears the shared builder. ToString returns a new string, so reusing the builder
            // does not change results already returned.
            m_txt.Remove(0, m_txt.Length);

            User user = ZenriMexMgr.MyUser;
            Character character = ZenriMexMgr.MyUser.MainCharacter;
            eCharacterrEquipSlot type = (eCharacterrEquipSlot)slotNm;

            switch(type)
            {
                // Example: a Staff checked for the Weapon slot on a Fighter returns the localized
                // JOB_WIZARD text followed by "\n-Lv.<EquipLevel>-". On a Wizard it falls through
                // to the later checks.
                case eCharacterrEquipSlot.Weapon:
                    switch(item.ItemType)
                    {
                        case eItemType.Sword:
                            if(character.KindID != eCharacterKind.Fighter)
                            {
                                m_txt.AppendFormat("{0}\n-Lv.{1}-", LocalizeArdor.GetUIString("JOB_FIGHTER", "UI_ST"), item.EquipLevel);
                                return m_txt.ToString();
                            }
                            break;
                        case eItemType.Staff:
                            if(character.KindID != eCharacterKind.Wizard)
                            {
                                m_txt.AppendFormat("{0}\n-Lv.{1}-", LocalizeArdor.GetUIString("JOB_WIZARD", "UI_ST"), item.EquipLevel);
                                return m_txt.ToString();
                            }
                            break;
                        case eItemType.Bow:
                            if(character.KindID != eCharacterKind.Archer)
                            {
                                m_txt.AppendFormat("{0}\n-Lv.{1}-", LocalizeArdor.GetUIString("JOB_ARCHER", "UI_ST"), item.EquipLevel);
                                return m_txt.ToString();
                            }
                            break;
                    }
                    break;
                case eCharacterrEquipSlot.Armor:
                    switch(item.ItemType)
                    {
                        case eItemType.Armor:
                            if(character.KindID != eCharacterKind.Fighter)
                            {
                                m_txt.AppendFormat("{0}\n-Lv.{1}-", LocalizeArdor.GetUIString("JOB_FIGHTER", "UI_ST"), item.EquipLevel);
                                return m_txt.ToString();
                            }
                            break;
                        case eItemType.Robe:
                            if(character.KindID != eCharacterKind.Wizard)
                            {
                                m_txt.AppendFormat("{0}\n-Lv.{1}-", LocalizeArdor.GetUIString("JOB_WIZARD", "UI_ST"), item.EquipLevel);
                                return m_txt.ToString();
                            }
                            break;
                        case eItemType.LeatherArmor:
                            if(character.KindID != eCharacterKind.Archer)
                            {
                                m_txt.AppendFormat("{0}\n-Lv.{1}-", LocalizeArdor.GetUIString("JOB_ARCHER", "UI_ST"), item.EquipLevel);
                                return m_txt.ToString();
                            }
                            break;
                    }
                    break;
                case eCharacterrEquipSlot.SubWeapon:
                    switch(item.ItemType)
                    {
                        case eItemType.Shield:
                            if(character.KindID != eCharacterKind.Fighter)
                            {
                                m_txt.AppendFormat("{0}\n-Lv.{1}-", LocalizeArdor.GetUIString("JOB_FIGHTER", "UI_ST"), item.EquipLevel);
                                return m_txt.ToString();
                            }
                            break;
                        case eItemType.MagicNote:
                            if(character.KindID != eCharacterKind.Wizard)
                            {
                                m_txt.AppendFormat("{0}\n-Lv.{1}-", LocalizeArdor.GetUIString("JOB_WIZARD", "UI_ST"), item.EquipLevel);
                                return m_txt.ToString();
                            }
                            break;
                        case eItemType.Quiver:
                            if(character.KindID != eCharacterKind.Archer)
                            {
                                m_txt.AppendFormat("{0}\n-Lv.{1}-", LocalizeArdor.GetUIString("JOB_ARCHER", "UI_ST"), item.EquipLevel);
                                return m_txt.ToString();
                            }
                            break;
                    }
                    break;
            }

            // The level rule applies only to slots 6 and up. Example: EquipLevel 40 against user
            // level 35 returns the NOT_EQUIP_INFO_0 text with "-Lv.40-".
            if(slotNm >= 6)
            {
                if(item.EquipLevel > user.Level)
                {
                    m_txt.AppendFormat("{0}\n-Lv.{1}-", LocalizeArdor.GetUIString("NOT_EQUIP_INFO_0", "UI_ST"), item.EquipLevel);
                    return m_txt.ToString();
                }
            }

            // Accessories are checked against their own equip slot, whatever slotNm was passed.
            if(item.ItemType == eItemType.Ring || 
                item.ItemType == eItemType.Erring || 
                item.ItemType == eItemType.Necklace)
            {
                eCharacterrEquipSlot equipType = eCharacterrEquipSlot.End;
                switch(item.ItemType)
                {
                    case eItemType.Ring:
                        equipType = eCharacterrEquipSlot.Ring;
                        break;
                    case eItemType.Erring:
                        equipType = eCharacterrEquipSlot.Erring;
                        break;
                    case eItemType.Necklace:
                        equipType = eCharacterrEquipSlot.Necklace;
                        break;
                }

                bool checkChaSlot = character.IsEnableEquipItem(item, (byte)equipType, eDeckType.PVP);
                // A blocked accessory is reported only when it is not already PvP-equipped on this
                // character.
                if(checkChaSlot == false)
                {
                    if(character.OID != item.PVPEquipedChaOID)
                    {
                        // Turns literal backslash-n sequences in the localized text into newlines.
                        return LocalizeArdor.GetUIString("NOT_EQUIP_INFO_5", "UI_ST").Replace("\\n", "\n");
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Costume counterpart of ItemIconClick: it applies the same guards but looks the icon up
        /// in IconCostume.
        /// </summary>
        void CostumeIconClick(int idx)
        {
            if(idx == -1)
                return;

            if(ZenriMexMgr.ModeID == ClientMode.None)
                return;

            Item result = null;
            TownInvenItemCostumeIcon returnIcon = m_Inven.IconCostume.Find(x => x.idx == idx);
            if(returnIcon == null || returnIcon.item == null)
            {
                return;
            }
            result = returnIcon.item;

            CostumeIconCheck(result, idx);
        }

        /// <summary>
        /// Clears the item slot highlights, then passes the current costume and the chosen costume
        /// to EquipFunc whether or not the equip check passes. The costume slot itself gets no
        /// highlight.
        /// </summary>
        void CostumeIconCheck(Item costume, int idx)
        {
            User user = ZenriMexMgr.MyUser;
            ulong chaOID = user.MainCharacter.OID;
            
            for(byte i = 0; i < ItemSlots.Length; ++i)
            {
                NGUITools.SetActive(ItemSlots[i].select.gameObject, false);
            }

            if(user.IsEnableItemEquip(costume.OID, chaOID, 0, eDeckType.PVP))
            {
                m_Inven.InvenItem.EquipFunc(CostumeSlot.item, costume, string.Empty);
            }
            else
            {
                string name = ItemEquipCheck(costume, 0);
                m_Inven.InvenItem.EquipFunc(CostumeSlot.item, costume, string.Empty);
            }

            m_nInvenID = idx;
        }

        /// <summary>
        /// Registered as the inventory's costume icon update callback in costume mode. Its body is
        /// empty, so costume icons get no mask.
        /// </summary>
        void CostumeIconUpdate(TownInvenItemCostumeIcon _icon)
        {

        }

        /// <summary>
        /// Costume slot click. It does nothing on an empty slot; otherwise it asks for confirmation
        /// with a fresh popup set, and Yes runs UnEquipCostumeFunc.
        /// </summary>
        void UnEquipCostume(int idx)
        {
            if(CostumeSlot.item == null)
                return;
            
            CommonPopUp.PopupSet popUpSet = new CommonPopUp.PopupSet();
            popUpSet.TitleText = LocalizeArdor.GetUIString("COSTUME_UNEQUIP_TITLE", "UI_ST");
            popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_NO", "UI_ST");
            popUpSet.RightText = LocalizeArdor.GetUIString("BUTTON_YES", "UI_ST");
            popUpSet.RightFunc = UnEquipCostumeFunc;
            UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popUpSet, LocalizeArdor.GetUIString("COSTUME_UNEQUIP_INFO", "UI_ST"));
        }

        /// <summary>
        /// Reads CostumeSlot.item at the moment Yes is pressed and sends an unequip request for
        /// equip slot 0 on the PvP deck.
        /// </summary>
        void UnEquipCostumeFunc()
        {
            User user = ZenriMexMgr.MyUser;
            Character character = user.MainCharacter;
            Item costume = CostumeSlot.item;

            ArdorServerCaller.Instance.C2S_ItemUnEquip(costume.OID, character.OID, (byte)0, eDeckType.PVP);
        }

        /// <summary>
        /// idx is the ItemSlots index assigned in ItemSlotUpdate. Example: idx 2 stores 3, which is
        /// the equip slot later sent to the server.
        /// </summary>
        void UnEquipItem(int idx)
        {
            if(ItemSlots[idx].item == null)
                return;

            m_nUnEquipID = idx + 1;

            CommonPopUp.PopupSet popUpSet = new CommonPopUp.PopupSet();
            popUpSet.TitleText = LocalizeArdor.GetUIString("ITEM_UNEQUIP_TITLE", "UI_ST");
            popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_NO", "UI_ST");
            popUpSet.RightText = LocalizeArdor.GetUIString("BUTTON_YES", "UI_ST");
            popUpSet.RightFunc = UnEquipItemFunc;
            UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popUpSet, LocalizeArdor.GetUIString("ITEM_UNEQUIP_INFO", "UI_ST"));
        }

        /// <summary>
        /// Unequips the item in the slot stored by UnEquipItem, reading the item at confirm time.
        /// Resetting to -1 afterwards makes a second confirm do nothing until another slot is
        /// clicked.
        /// </summary>
        void UnEquipItemFunc()
        {
            if(m_nUnEquipID == -1)
                return;

            User user = ZenriMexMgr.MyUser;
            Character character = user.MainCharacter;
            Item item = ItemSlots[m_nUnEquipID - 1].item;

            ArdorServerCaller.Instance.C2S_ItemUnEquip(item.OID, character.OID, (byte)m_nUnEquipID, eDeckType.PVP);
            m_nUnEquipID = -1;
        }
    }
