/*
 * Shows an equipped item with buttons for set info, reinforcement and unequipping. ShowWindow
 * stores the item in NHUIHelper.currentItem, which ReflashState and the button handlers read, and
 * HideWindow clears it. ReflashState is registered with NHGlobalEvent while the popup is enabled
 * and redraws the icon from that item. The deck type given to ShowWindow is kept for the unequip
 * request.
 */
using UnityEngine;
using ZenriMex;

// NHItem_ItemInfo_Current.cs를 Popup으로 변형한 코드.
public class NHPopup_EquipItemDetailCurrent : NHGUIPopup<NHPopup_EquipItemDetailCurrent>
{
    // icon.
    public GameObject uiTrSlot;
    public GameObject uiGoIconPrefab;
    NHGUIItem_EquipIcon m_uiEquipIcon;

    public UIButton uiButtonSetItemView;
    public UIButton uiButtonReinforce;
    public UIButton uiButtonUnEquip;
    public UIGrid uiGridBtns;

    /// <summary>
    /// The deck the item is equipped in; it defaults to PVE and is sent with the unequip request.
    /// </summary>
    ZenriMex.eDeckType deckType;

    protected void Awake()
    {
        base.Awake();

        if (uiButtonSetItemView != null)
        {
            EventDelegate.Set(uiButtonSetItemView.onClick, OnClickViewSetItemInfo);
        }

        if ( uiButtonReinforce != null )
        {
            EventDelegate.Set(uiButtonReinforce.onClick, () => 
                {
                    // 강화창으로 이동. The popups close first (which clears currentItem).
                    Item item = NHUIHelper.currentItem;
                    // The local copy taken above is what the Item window receives after the fade.
                    NHMonoSingleton<NHGUIManager>.Instance.HideAdditiveWindows();
                    NHLevelTransaction.FadeOut(() => 
                        {
                            NHMonoSingleton<NHGUIManager>.Instance.ShowWindow("Item", item);
                        });
                });
        }

        if (uiButtonUnEquip != null)
        {
            EventDelegate.Set(uiButtonUnEquip.onClick, OnClickEquip);
        }
    }

    /// <summary>
    /// Costume items of the three classes get no reinforce button, and the set-info button is shown
    /// only for set items.
    /// </summary>
    void ShowWindow(ZenriMex.Item _item, ZenriMex.eDeckType _deckType = ZenriMex.eDeckType.PVE)
    {
        NHUIHelper.currentItem = _item;
        deckType = _deckType;

        uiButtonReinforce.gameObject.SetActive(
            (
            _item.ItemType != ZenriMex.eItemType.Costume_Fighter
            && _item.ItemType != ZenriMex.eItemType.Costume_Wizard
            && _item.ItemType != ZenriMex.eItemType.Costume_Archer
            )
        );

        if (null != uiGridBtns)
        {
            uiGridBtns.Reposition();
        }

        uiButtonSetItemView.gameObject.SetActive( _item.isSetItem );

        // Flags NHGlobalEvent, with which ReflashState is registered in OnEnable.
        NHGlobalEvent.SetDirty(false);
    }

    void HideWindow()
    {
        NHUIHelper.currentItem = null;
    }

    void OnEnable()
    {
        NHGlobalEvent.Add( ReflashState );
    }

    void OnDisable()
    {
        NHGlobalEvent.Remove( ReflashState );
    }

    /// <summary>
    /// Creates the info-mode icon on first use and redraws it from NHUIHelper.currentItem; nothing
    /// happens while no item is set.
    /// </summary>
    void ReflashState( bool _onlyBody = true )
    {
        if (NHUIHelper.currentItem == null)
            return;

        if (null == m_uiEquipIcon)
        {
            m_uiEquipIcon = NGUITools.AddChild(uiTrSlot, uiGoIconPrefab).GetComponent<NHGUIItem_EquipIcon>();
            m_uiEquipIcon.SetMode( NHGUIItem_EquipIcon.eType.Info );
        }

        m_uiEquipIcon.SetItemInfo( NHUIHelper.currentItem, null);
        m_uiEquipIcon.ReflashState(true);
    }

    /// <summary>
    /// Sends C2S_ItemUnEquip with the item, the selected character, the item's slot as a byte and
    /// the stored deck type. On success it updates the character's stats, closes the popup and
    /// flags a refresh.
    /// </summary>
    void OnClickEquip()
    {
        if (null == NHUIHelper.currentItem)
            return;

        ZenriMex.eCharacterrEquipSlot equipSlot = NHUIHelper.currentItem.TableData.GetEquipSlot();

        NHNet.Request("C2S_ItemUnEquip", new object[] { NHUIHelper.currentItem.OID, NHUIHelper.curMainChar.OID, (byte)equipSlot, deckType })
            .OnReceived((S2CMethodPacketID SRFCID, object parameters) =>
            {
                switch(SRFCID)
                {
                case S2CMethodPacketID._S2C_ItemUnEquip:
                    NHUIHelper.curMainChar.UpdateStat();
                    OnCancel();

                    NHGlobalEvent.SetDirty(false);
                    return NHNet.eWait.Stop;
                case S2CMethodPacketID._S2C_ErrCode:
                    {
                        var param = parameters as NHAsyncServerCaller.Params_S2C_ErrCode;
                        // Error code 38 closes the popup and ends the wait; any other error keeps
                        // waiting for a further reply.
                        if (param.C2SPacketID == 38) // 이미 해제된 경우, 팝업 닫고, 리플라이 멈춘다.
                        {
                            OnCancel();
                            return NHNet.eWait.Stop;
                        }
                        return NHNet.eWait.Continue;
                    }
                }
                return NHNet.eWait.Continue;
            });
    }

    /// <summary>
    /// Opens the set-info popup for the current item's OID.
    /// </summary>
    void OnClickViewSetItemInfo()
    {
        if ( null == NHUIHelper.currentItem )
            return;

        NHPopup_ItemSetInfo.Show(NHUIHelper.currentItem.OID);
    }
}
