/*
 * Manages a sell-list popup where equipment icons are collected, priced and sold to the server in
 * one request. Other code adds items through the static AddSellItem, which reaches the last
 * awakened instance, and each added icon removes itself from the list when its callback fires.
 * Icons live in a pool that only grows: removal deactivates an icon and clears its item, and
 * AddItem refills the first inactive icon before it makes a new one. OnPrice and OnSellFunc both
 * rebuild the OID list from icons that hold an equip item and ask the user object for the gold
 * total.
 */
using UnityEngine;
using System.Collections.Generic;
using ZenriMex;

public class NHPopup_ItemSell : NHGUIPopup<NHPopup_ItemSell>
{
    public UILabel uiLabPrice = null;
    public UIButton uiBittonSell = null;
    public UIScrollView uiScvIdentified = null;
    public UIGrid uiGridIdentified = null;
    public GameObject uiGoPrefabs = null;

    /// <summary>
    /// Callback from the most recent AddItem call; RemoveItem passes each removed item to it.
    /// </summary>
    private System.Action<Item> m_uiInvAddFunc = null;
    /// <summary>
    /// Pool of sell icons, both visible and hidden; entries are never removed from this list.
    /// </summary>
    private List<NHGUIItem_EquipIcon> m_uiSellIcon = new List<NHGUIItem_EquipIcon>();
    public UILabel uiLabEmpty;

    /// <summary>
    /// Set in Awake so AddSellItem can reach the popup; it stays null until a popup has awakened.
    /// </summary>
    private static NHPopup_ItemSell m_instance = null;

    protected void Awake()
    {
        base.Awake();
        m_instance = this;
        if (uiBittonSell != null)
        {
            EventDelegate.Set(uiBittonSell.onClick, delegate ()
            {
                OnSellFunc();
            });
        }
    }

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
        // Clears and hides every pooled icon so the list starts empty the next time the popup
        // opens.
        m_uiSellIcon.ForEach(x =>
            {
                x.SetItemInfo(delegate (NHGUIItem_EquipIcon param)
                {
                }, eDeckType.Base);
                x.cachedGameObject.SetActive(false);
            });
    }

    private void ShowWindow()
    {
        uiLabPrice.text = string.Empty;
        OnPrice();
    }

    private void RemoveItem(NHGUIItem_EquipIcon item)
    {
        
        NHGUIItem_EquipIcon removeIcon = null;
        // Matches by item OID among icons that still hold an equip item, and takes the last match
        // if the same OID appears more than once.
        int fitIndex = m_uiSellIcon.FindLastIndex(x => 
             x.IsInstEquipItem
             && x.GetEquipItem.OID == item.GetEquipItem.OID);
        // If no icon matches, nothing is passed to the callback or hidden, but the price and
        // layout are still refreshed.
        if (fitIndex > -1)
        {
            if (m_uiInvAddFunc != null)
            {
                m_uiInvAddFunc(item.GetEquipItem);
            }

            removeIcon = m_uiSellIcon[fitIndex];
            removeIcon.SetItemInfo(delegate (NHGUIItem_EquipIcon param)
            {
            }, eDeckType.Base);
            removeIcon.cachedGameObject.SetActive(false);
        }

        OnPrice();
        //판매 목록 정렬
        uiGridIdentified.Reposition();
        uiScvIdentified.ResetPosition();
    }

    private void AddItem(NHGUIItem_EquipIcon item, System.Action<Item> InvAddfunc)
    {
        NHGUIItem_EquipIcon newIcon = null;
        
        // Reuses the first hidden icon; a new icon is created under the grid and added to the pool
        // only when every pooled icon is visible.
        int emptyIndex = m_uiSellIcon.FindIndex(x => x.cachedGameObject.activeSelf == false);
        if (emptyIndex > -1)
        {
            newIcon = m_uiSellIcon[emptyIndex];
            newIcon.SetItemInfo(item.GetEquipItem, delegate (NHGUIItem_EquipIcon icon)
            {
                RemoveItem(icon);
            }, eDeckType.Base);
            newIcon.ReflashState(true);
            newIcon.cachedGameObject.SetActive(true);
        }
        else
        {
            newIcon = NGUITools.AddChild(uiGridIdentified.gameObject, uiGoPrefabs).GetComponent<NHGUIItem_EquipIcon>();
            newIcon.SetItemInfo(item.GetEquipItem, delegate (NHGUIItem_EquipIcon icon)
            {
                RemoveItem(icon);
            }, eDeckType.Base);
            // Only newly created icons get their mode set here; reused icons keep the mode they
            // were given at creation.
            newIcon.SetMode(NHGUIItem_EquipIcon.eType.info_EquiqView);
            newIcon.ReflashState(true);
            newIcon.cachedGameObject.SetActive(true);
            m_uiSellIcon.Add(newIcon);
        }

        
        OnPrice();

        //판매 목록 정렬
        uiGridIdentified.Reposition();
        uiScvIdentified.ResetPosition();

        // Stored after the icon is set up, so a later removal calls whichever callback the latest
        // add supplied.
        m_uiInvAddFunc = InvAddfunc;
    }

    private void OnSellFunc()
    {
        User userInfo = ArdorServer.MyUser;

        int resultGold = 0;
        List<ulong> sellItemOID = new List<ulong>();
        m_uiSellIcon.ForEach(x => 
        {
            if (x.IsInstEquipItem)
            {
                sellItemOID.Add(x.GetEquipItem.OID);
            }
        });

        // With nothing to sell, shows a message and sends no request.
        if (sellItemOID.Count == 0)
        {
            NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.ITEM_SELL_UNUSUALITEM));
            return;
        }

        // Only the out value is used here; it is the gold amount shown in the confirm popup.
        userInfo.isEnableGatherSell(sellItemOID.ToArray(), out resultGold);



        NHGUIPopup<NHPopup_SellConfirm>.Show(delegate (PopupReply reply)
        {
            if (reply == PopupReply.Ok)
            {
                NHNet.Request("C2S_SellItemAll", new object[] { sellItemOID.ToArray() })
                    .OnReceived((S2CMethodPacketID SRFCID, object parameters) =>
                    {
                        // The handler returns Stop to end waiting. On the sell reply it closes
                        // this popup, clears the global dirty flag and shows the completion
                        // message. An error reply for client packet 129 also stops, and any other
                        // packet returns Continue and keeps waiting.
                        if (SRFCID == S2CMethodPacketID._S2C_SellItemAll)
                        {
                            OnOK();
                            NHGlobalEvent.SetDirty(false);
                            NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.ITEM_SELL_COMPLTE));
                            return NHNet.eWait.Stop;
                        }
                        else if (SRFCID == S2CMethodPacketID._S2C_ErrCode)
                        {
                            NHAsyncServerCaller.Params_S2C_ErrCode pParam = parameters as NHAsyncServerCaller.Params_S2C_ErrCode;
                            if (pParam.C2SPacketID == 129)
                            {
                                return NHNet.eWait.Stop;
                            }
                        }

                        return NHNet.eWait.Continue;
                    });
            }
        }, TextLoader.Get(eCommon.ITEM_SELL_ASKDESC), TextLoader.Get(eCommon.ITEM_SELL_ASKTITLE), resultGold);
    }

    private void OnPrice()
    {
        User userInfo = ArdorServer.MyUser;

        int resultGold = 0;
        List<ulong> sellItemOID = new List<ulong>();
        m_uiSellIcon.ForEach(x =>
        {
            if (x.IsInstEquipItem)
            {
                sellItemOID.Add(x.GetEquipItem.OID);
            }
        });

        // The empty label is shown exactly when no icon holds an equip item.
        uiLabEmpty.cachedGameObject.SetActive(sellItemOID.Count == 0);
        if (sellItemOID.Count == 0)
        {
            uiLabPrice.text = string.Empty;
            return;
        }

        userInfo.isEnableGatherSell(sellItemOID.ToArray(), out resultGold);

        // Formats the total with group separators and no decimals; for example, 12345 becomes
        // 12,345 under a culture that uses commas.
        uiLabPrice.text = string.Format("{0:n0}", resultGold);
    }

    public static void AddSellItem(NHGUIItem_EquipIcon item, System.Action<Item> InvAddfunc)
    {
        // Calls made before any popup has awakened are dropped without notice.
        if (m_instance == null)
            return;

        m_instance.AddItem(item, InvAddfunc);
    }
}
