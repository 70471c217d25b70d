/*
 * Runs a window where the player picks a target equipment item and then a material item from an
 * inventory panel, and sends the pair to the server to be fused. InvIconClick and OnEnable check
 * each pick with ErrorDialog, store it in the shared NHUIHelper.TargetItem, then call OnAddTarget
 * when the target slot is empty or OnAddMaterial once it is filled. Apart from brief hand-offs,
 * TargetItem holds the item in the target slot. ReflashState(false) rebuilds both slots, the
 * labels and the inventory bindings, and stays registered with NHGlobalEvent while the window is
 * enabled. OnEvolutionFunc checks the pair again, asks for confirmation, sends C2S_FusionItem, and
 * on the matching reply clears the slots, shows the animation and preview, and then rebuilds.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class NHWindow_Item_Evolution : MonoBehaviour
{
    public GameObject uiGoResultSlot;
	public GameObject uiGoResultIcon;
    /// <summary>
    /// Created on the first ReflashState(false) under uiGoResultSlot and reused after that;
    /// OnAddMaterial shows it once both slots are filled.
    /// </summary>
    NHGUIItem_EquipIconEvolution m_evolveIcon;

    public GameObject		uiGoSlotPrefab;
    public GameObject		uiGoTagetSlot;
    public GameObject		uiGoMaterialSlot;
    public UILabel			uiLabName;
    public UILabel			uiLabSuccessRate;
    public UILabel			uiLabReieforceValue;
    public NHWindow_ItemInv m_uiEquipIconInv;
    public UIButton         uiButtonEvolution;

    NHGUIItem_EquipIcon		m_uiEquipIcon;
    NHGUIItem_EquipIcon		m_uiMaterialIcon;

    /// <summary>
    /// ErrorDialog lets this result code through without a popup and returns true, so such items
    /// can still be placed in the slots. OnEvolutionFunc is the only place that stops on it and
    /// shows the gold message.
    /// </summary>
    const int ERROR_INSUFFICIENCY_GOLD =99;

	void Awake()
	{
		// EventDelegate.Set replaces any handlers already on the button, so the click runs only
		// OnEvolutionFunc.
		if (uiButtonEvolution != null)
			EventDelegate.Set(uiButtonEvolution.onClick, () =>
            {
                OnEvolutionFunc();
            });
    }

	void OnEnable()
	{
        NHGlobalEvent.Add(ReflashState);
        // Builds the slots and binds the inventory before any preset item is placed, because
        // OnAddTarget needs m_uiEquipIcon and m_uiEquipIconInv to exist.
        ReflashState(false);		

        if (NHUIHelper.TargetItem != null)
        {
            int error = 0;
            // A TargetItem set before the window opened goes straight into the target slot if
            // ErrorDialog accepts it, which includes the gold code. Otherwise ErrorDialog has
            // already shown why it was refused.
            if (ErrorDialog(out error, NHUIHelper.TargetItem) || error == ERROR_INSUFFICIENCY_GOLD)
            {
                OnAddTarget();
            }
        }
    }
	void OnDisable()
    {
        NHGlobalEvent.Remove(ReflashState);
    }
    void ReflashState(bool _onlyBody = true)
    {   
        // Calls with true, the default, do nothing here, so only a call with false resets the
        // window; the SetInvenInfo call below therefore always receives false.
        if (_onlyBody) return;

        if (m_evolveIcon == null)
            m_evolveIcon = NGUITools.AddChild(uiGoResultSlot, uiGoResultIcon).GetComponent<NHGUIItem_EquipIconEvolution>();

        m_evolveIcon.SetEvolvePreview(-1);
        m_evolveIcon.gameObject.SetActive(false);

        if (m_uiEquipIcon == null)
            m_uiEquipIcon = NGUITools.AddChild(uiGoTagetSlot, uiGoSlotPrefab).GetComponent<NHGUIItem_EquipIcon>();

        // Gives the empty slot a click handler that does nothing, in place of OnRemoveTarget,
        // which OnAddTarget sets on it.
        m_uiEquipIcon.SetItemInfo(param => { }, ZenriMex.eDeckType.NONE);

		m_uiEquipIcon.SetMode( NHGUIItem_EquipIcon.eType.info_EquiqView );
		m_uiEquipIcon.cachedGameObject.SetActive(false);

		if (m_uiMaterialIcon == null)
            m_uiMaterialIcon = NGUITools.AddChild(uiGoMaterialSlot, uiGoSlotPrefab).GetComponent<NHGUIItem_EquipIcon>();

        m_uiMaterialIcon.SetItemInfo(param => { }, ZenriMex.eDeckType.NONE);
		m_uiMaterialIcon.SetMode( NHGUIItem_EquipIcon.eType.info_EquiqView );
		m_uiMaterialIcon.cachedGameObject.SetActive(false);


        if (uiLabName != null)
        uiLabName.text = string.Empty;

        if (uiLabSuccessRate != null)
        uiLabSuccessRate.text = string.Empty;

        if (uiLabReieforceValue != null)
        uiLabReieforceValue.text = "0";

        if (m_uiEquipIconInv == null)
        {
            // Searches the whole subtree of the parent, including inactive objects, and takes the
            // first transform that carries an NHWindow_ItemInv.
            Transform[] list = base.transform.parent.GetComponentsInChildren<Transform>(true);
            m_uiEquipIconInv = System.Array.Find(list, x => x.gameObject.GetComponent<NHWindow_ItemInv>() != null).GetComponent<NHWindow_ItemInv>();
        }

        if (m_uiEquipIconInv != null)
            m_uiEquipIconInv.SetInvenInfo(_onlyBody, InvIconClick, SetIconDisable, OnStandardSortFunc);
    }

    void InvIconClick(NHGUIItem_EquipIcon _icon)
    {
        int error = 0;
        // Icons with no equipment item are ignored.
        if (_icon.IsInstEquipItem == false)
            return;

        // Goes on when ErrorDialog accepts the item, including the gold code. If nothing is
        // selected, ErrorDialog returns false with error 0 and this returns.
        if (!(ErrorDialog(out error, _icon.GetEquipItem)) && error != ERROR_INSUFFICIENCY_GOLD) 
            return;

        ZenriMex.Item item = _icon.GetEquipItem;
        // Every popup reply callback below writes this value back to NHUIHelper.choiceItem,
        // whatever the reply.
        ZenriMex.Item tempitem = NHUIHelper.choiceItem;

        // When the target slot is empty the clicked item becomes the target; otherwise it becomes
        // the material. The four branches differ only in which detail popup they open (set items,
        // SetItemID > 0, get the set popup) and in which add method they call.
        if (m_uiEquipIcon.IsInstEquipItem == false)
        {
            if (item.SetItemID > 0)
            {
                NHGUIPopup<NHPopup_EquipSetItemDetailSelect>.Show(reply =>
                {
                    if (reply == PopupReply.Ok)
                    {
                        // An equipped item needs a second yes/no confirmation before it is used.
                        if (item.isEquiped == true)
                        {
                            NHGUIPopup<NHPopup_YesNo>.Show(replyYesNo =>
                            {
                                if (replyYesNo == PopupReply.Ok)
                                {
                                    NHUIHelper.TargetItem = item;
                                    OnAddTarget();
                                }
                            }
                            , TextLoader.Get(eCommon.GLOBAL_EQUIPITEM_NOTI)
                            , TextLoader.Get(eCommon.ITEM_EVOLITION_ASKREADYTITLE));
                        }

                        else
                        {
                            NHUIHelper.TargetItem = item;
                            OnAddTarget();
                        }
                    }

                    NHUIHelper.choiceItem = tempitem;
                }, item, NHPopup_EquipSetItemDetailSelect.eMode.Reinforce_Equip);
            }

            else
            {
                NHGUIPopup<NHPopup_EquipItemDetailSelect>.Show(reply =>
                {
                    if (reply == PopupReply.Ok)
                    {
                        if (item.isEquiped == true)
                        {
                            NHGUIPopup<NHPopup_YesNo>.Show(replyYesNo =>
                            {
                                if (replyYesNo == PopupReply.Ok)
                                {
                                    NHUIHelper.TargetItem = item;
                                    OnAddTarget();
                                }
                            }
                            , TextLoader.Get(eCommon.GLOBAL_EQUIPITEM_NOTI)
                            , TextLoader.Get(eCommon.ITEM_EVOLITION_ASKREADYTITLE));
                        }

                        else
                        {
                            NHUIHelper.TargetItem = item;
                            OnAddTarget();
                        }
                    }

                    NHUIHelper.choiceItem = tempitem;
                }, item, NHPopup_EquipItemDetailSelect.eMode.Reinforce_Equip);
            }
        }

        else
        {
            if (item.SetItemID > 0)
            {
                NHGUIPopup<NHPopup_EquipSetItemDetailSelect>.Show(reply =>
                {
                    if (reply == PopupReply.Ok)
                    {
                        if (item.isEquiped == true)
                        {
                            NHGUIPopup<NHPopup_YesNo>.Show(replyYesNo =>
                            {
                                if (replyYesNo == PopupReply.Ok)
                                {
                                    NHUIHelper.TargetItem = item;
                                    OnAddMaterial();
                                }
                            }
                            , TextLoader.Get(eCommon.GLOBAL_EQUIPITEM_NOTI)
                            , TextLoader.Get(eCommon.ITEM_EVOLITION_ASKREADYTITLE));
                        }

                        else
                        {
                            NHUIHelper.TargetItem = item;
                            OnAddMaterial();
                        }
                    }

                    NHUIHelper.choiceItem = tempitem;
                }, item, NHPopup_EquipSetItemDetailSelect.eMode.Reinforce_Equip);
            }

            else
            {
                NHGUIPopup<NHPopup_EquipItemDetailSelect>.Show(reply =>
                {
                    if (reply == PopupReply.Ok)
                    {
                        if (item.isEquiped == true)
                        {
                            NHGUIPopup<NHPopup_YesNo>.Show(replyYesNo =>
                            {
                                if (replyYesNo == PopupReply.Ok)
                                {
                                    NHUIHelper.TargetItem = item;
                                    OnAddMaterial();
                                }
                            }
                            , TextLoader.Get(eCommon.GLOBAL_EQUIPITEM_NOTI)
                            , TextLoader.Get(eCommon.ITEM_EVOLITION_ASKREADYTITLE));
                        }

                        else
                        {
                            NHUIHelper.TargetItem = item;
                            OnAddMaterial();
                        }
                    }

                    NHUIHelper.choiceItem = tempitem;
                }, item, NHPopup_EquipItemDetailSelect.eMode.Reinforce_Equip);
            }
        }
    }

    void OnAddTarget()
    {
        int grade_up_value = 0;  

        ZenriMex.User user = ZenriMex.ArdorServer.MyUser;
        ZenriMex.Item item = NHUIHelper.TargetItem;
               
        // OnRemoveTarget becomes the slot's click handler, so clicking the filled slot returns the
        // item to the inventory.
        m_uiEquipIcon.SetItemInfo(item, OnRemoveTarget, ZenriMex.eDeckType.NONE);
        m_uiEquipIcon.ReflashState(true);
        m_uiEquipIcon.cachedGameObject.SetActive(true);

       // The out value is shown as the cost. For example, a cost of 12000 with exactly 12000 gold
       // is shown in red as "[FF0000]12,000[-]", because the test is <= (the digit grouping
       // follows the current culture).
       user.IsFusionItem(item.OID, out grade_up_value);

       if(uiLabName != null)
        uiLabName.text = TextLoader.Get(Files.ItemName, item.KindID);

       if(uiLabReieforceValue != null)
        uiLabReieforceValue.text = (user.Gold <= grade_up_value) 
                                        ? NHCommonUtils.Fmt("[FF0000]{0}[-]", string.Format("{0:n0}", grade_up_value)) 
                                        : string.Format("{0:n0}", grade_up_value);

       // Takes the item out of the inventory list so it cannot also be picked as the material.
       m_uiEquipIconInv.OnRemoveItem(item);
    }

    void OnAddMaterial()
    {
        // InvIconClick has already put the clicked item into TargetItem, so a refused second
        // material restores TargetItem to the target slot's item before returning.
        if (m_uiMaterialIcon.IsInstEquipItem)
        {
            NHGUIPopup<NHPopup_Confirm>.Show(TextLoader.Get(eCommon.ITEM_EVOLITION_ALREADYSIGN));
            NHUIHelper.TargetItem = m_uiEquipIcon.GetEquipItem;
            return;
        }

        ZenriMex.Item item = NHUIHelper.TargetItem;

        m_uiMaterialIcon.SetItemInfo(item, OnRemoveMaterial, ZenriMex.eDeckType.NONE);
        m_uiMaterialIcon.ReflashState(true);
        m_uiMaterialIcon.cachedGameObject.SetActive(true);
        m_uiEquipIconInv.OnRemoveItem(item);

        // The preview is given the target's current grade.
        m_evolveIcon.SetEvolvePreview(m_uiEquipIcon.GetEquipItem.grade);
        m_evolveIcon.gameObject.SetActive(true);

        // Puts TargetItem back to the target after it was used to pass in the material.
        NHUIHelper.TargetItem = m_uiEquipIcon.GetEquipItem;
    }

    void OnRemoveTarget(NHGUIItem_EquipIcon _icon)
    {
        // Both slots go back into the inventory, because ReflashState(false) below hides them and
        // the items would otherwise be missing from the list.
        m_uiEquipIconInv.OnAddItem(_icon.GetEquipItem);

        if (m_uiMaterialIcon.IsInstEquipItem)       
            m_uiEquipIconInv.OnAddItem(m_uiMaterialIcon.GetEquipItem);      

        NHUIHelper.TargetItem = null;

        ReflashState(false);
    }

    void OnRemoveMaterial(NHGUIItem_EquipIcon _icon)
    {
        if (_icon == null)
            return;

        // Only the material is undone; the target, the cost label and TargetItem stay as they are.
        if (uiLabSuccessRate != null)
        uiLabSuccessRate.text = string.Empty;

        m_uiEquipIconInv.OnAddItem(_icon.GetEquipItem);
        m_uiMaterialIcon.SetItemInfo(param => { }, ZenriMex.eDeckType.NONE);
        m_uiMaterialIcon.cachedGameObject.SetActive(false);
        m_evolveIcon.gameObject.SetActive(false);
    }

    List<NHGUIItem_EquipIcon> OnStandardSortFunc(List<NHGUIItem_EquipIcon> list)
    {
        // Passes the current target icon into the sort, so the inventory order can change once a
        // target is chosen.
        NHGUIItem_EquipIcon.OnIconSortEvolve(ref list, m_uiEquipIcon);
        return list;
    }

    void SetIconDisable(NHGUIItem_EquipIcon icon)
    {
        // Clears any earlier grey-out first, so only the checks below decide how this icon is
        // shown.
        icon.DisableColor(false);
        if (icon == null || icon.IsInstEquipItem == false)
            return;


        ZenriMex.User user = ZenriMex.ArdorServer.MyUser;
        int error;

        // With no target chosen, an icon is greyed when IsFusionItem returns nonzero for it. With
        // a target chosen, it is greyed when IsEnableFusionItem returns nonzero for the target and
        // that icon. Any nonzero result counts, including the gold code.
        if (m_uiEquipIcon.IsInstEquipItem == false)
        {
            ZenriMex.Item item = icon.GetEquipItem;
            byte is_fusion_item = user.IsFusionItem(item.OID, out error);

            if (is_fusion_item > 0)
                icon.DisableColor(true);
        }
        else
        {
            UInt64 oid = m_uiEquipIcon.GetEquipItem.OID;
            byte enable = user.IsEnableFusionItem(oid, icon.GetEquipItem.OID, out error);

            if (enable > 0)
                icon.DisableColor(true);
        }
    }

    /// <summary>
    /// Checks one candidate: the passed item as a target when the target slot is empty, or the
    /// target with the passed item as material. With no item passed it checks the target and the
    /// item in the material slot, which is how OnEvolutionFunc checks the final pair.
    /// </summary>
    bool ErrorDialog(out int error , ZenriMex.Item icon = null)
    {
        error = 0;
        ZenriMex.User user = ZenriMex.ArdorServer.MyUser;
        int is_indispensable;
        UInt64 CheckOID = 0;

        if (m_uiEquipIcon.IsInstEquipItem == false)
        {
            if (icon == null)
            {
                // With nothing chosen it returns false and leaves error at 0, so callers testing
                // for the gold code still stop.
                NHGUIPopup<NHPopup_Confirm>.Show(TextLoader.Get(eCommon.ITEM_EVOLITION_NOTSELECTTARGET));
                return false;
            }
            CheckOID = icon.OID;
            error = user.IsFusionItem(CheckOID, out is_indispensable);
        }
        else
        {
            if (icon == null && m_uiMaterialIcon.IsInstEquipItem == false)
            {
                NHGUIPopup<NHPopup_Confirm>.Show(TextLoader.Get(eCommon.ITEM_EVOLITION_NOTSELECTMATERIAL));
                return false;
            }
            CheckOID = m_uiEquipIcon.GetEquipItem.OID;
            // A null icon here means the material slot is filled, because the test above has
            // already returned otherwise.
            error = user.IsEnableFusionItem(CheckOID, (icon == null ? m_uiMaterialIcon.GetEquipItem.OID : icon.OID), out is_indispensable);
        }

        // Zero, negative results and the gold code skip this block and return true. Codes 1 to 9
        // get their own message and any other code gets a generic one: for example, 12 shows the
        // FAILNOTCAUSE text followed by "Error Code 12".
        if (error > 0 && error != ERROR_INSUFFICIENCY_GOLD)
        {
            switch (error)
            {
                case 1:
                    NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.ITEM_EVOLITION_FAIL1));
                    break;
                case 2:
                    NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.ITEM_EVOLITION_FAIL2));
                    break;
                case 3:
                    NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.ITEM_EVOLITION_FAIL3));
                    break;
                case 4:
                    NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.ITEM_EVOLITION_FAIL4));
                    break;
                case 5:
                    NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.ITEM_EVOLITION_FAIL5));
                    break;
                case 6:
                    NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.ITEM_EVOLITION_FAIL6));
                    break;
                case 7:
                    NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.ITEM_EVOLITION_FAIL7));
                    break;
                case 8:
                    NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.ITEM_EVOLITION_FAIL8));
                    break;
                 case 9:
                    NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.ITEM_EVOLITION_FAIL9));
                    break;
                default:
                    NHGUIPopup<NHPopup_SimpleMessage>.Show(NHCommonUtils.Fmt("{0} Error Code {1}", TextLoader.Get(eCommon.ITEM_EVOLITION_FAILNOTCAUSE), error));
                    break;
            }

            return false;
        }

        return true;
    }

    void OnIconClear()
    {
        // The cast chooses the SetItemInfo overload that takes only a click handler, and passes
        // null.
        m_uiEquipIcon.SetItemInfo((Action<NHGUIItem_EquipIcon>)null, ZenriMex.eDeckType.NONE);
        m_uiEquipIcon.cachedGameObject.SetActive(false);

        m_uiMaterialIcon.SetItemInfo((Action<NHGUIItem_EquipIcon>)null, ZenriMex.eDeckType.NONE);
        m_uiMaterialIcon.cachedGameObject.SetActive(false);

        m_evolveIcon.SetEvolvePreview(-1);
        m_evolveIcon.gameObject.SetActive(false);
    }

    void OnEvolutionFunc()
    {       
        int error = 0;
        // Checks the target and material pair that is in the slots now; with either slot empty,
        // ErrorDialog has already shown the reason.
        if (!ErrorDialog(out error) && error != ERROR_INSUFFICIENCY_GOLD)
           return;

        if (error == ERROR_INSUFFICIENCY_GOLD)
        {
            NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.GLOBAL_NOTENOUGHT_GOLD));
            return;
        }

        NHGUIPopup<NHPopup_YesNo>.Show(reply =>
        {
            if (reply != PopupReply.Ok)
                return;

            // These are read when the player confirms, not when the button is clicked, so they
            // reflect the slots at that moment.
            UInt64 targetItemOID = m_uiEquipIcon.GetEquipItem.OID;
            UInt64 materialItemOID = m_uiMaterialIcon.GetEquipItem.OID;

            int result_id = m_uiEquipIcon.GetEquipItem.KindID;
            int material_id = m_uiMaterialIcon.GetEquipItem.KindID;

            // The handler returns Continue for any other packet, so the request keeps waiting
            // until the fusion reply arrives and then stops.
            NHNet.Request("C2S_FusionItem", targetItemOID, materialItemOID)
                .OnReceived((ZenriMex.S2CMethodPacketID SRFCID, object parameters) =>
                {
                    if (SRFCID.Equals(ZenriMex.S2CMethodPacketID._S2C_FusionItem))
                    {
                        // Clears the slots before the animation so they no longer show the items
                        // that were sent for fusion.
                        OnIconClear();

                        var args = parameters as NHAsyncServerCaller.Params_S2C_FusionItem;

                        NHGUIPopup<NHPopup_ItemFusionAnim>.Show(popupParams =>
                        {
                            // The result is looked up by the OID in the reply, in the user's local
                            // inventory.
                            ZenriMex.Item newItem = ZenriMex.ArdorServer.MyUser.ItemInven.FindItem(args.Info.m_OID);

                            NHUIHelper.TargetItem = null;

                            NHGUIPopup<NHPopup_ItemPreview>.Show(replay =>
                            {
                                // The full rebuild runs only after the preview closes, resetting
                                // the slots and rebinding the inventory.
                                ReflashState(false);
                            }, newItem, TextLoader.Get(eCommon.ITEM_EVOLITION_SUCCESS));
                        }, result_id, result_id, material_id, args.TargetItemOID);

                        return NHNet.eWait.Stop;
                    }
                    return NHNet.eWait.Continue;
                });
        }, TextLoader.Get(eCommon.ITEM_EVOLITION_ASKREADY), TextLoader.Get(eCommon.ITEM_EVOLITION_ASKREADYTITLE));
    }
}
