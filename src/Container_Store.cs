/*
 * Runs a tabbed in-game store screen under a UI state machine. EnterState syncs the category
 * toggles from the town UI's stored tab, and CategorySelect then hides every panel and fills the
 * one whose toggle is on, writing that tab back to the town UI. The Item, TokenTicket and Gold
 * tabs filter the in-app table by group into one shared pool of small tiles, while the Cash tab
 * builds crown and crown-ticket tiles from separate managers. A tile click passes a price check,
 * and for draws an inventory check, before a confirmation popup whose confirm button calls
 * OnBuyActionFunc with the offer saved in m_InAppInfo. ExitState resets the tab to Draw, frees
 * atlases and may show a crown-ticket popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using ZenriMex;
using UnityEngine;

#region GameHive
using ProtoData;
#endregion

/// <summary>
/// Store screen actor. OnEnable covers the case where no state machine exists, and EnterState
/// covers the normal path.
/// </summary>
public class Container_Store : UIStateActor
{
    /// <summary>
    /// Values are used as indexes into CategoryToggles, CategoryWidget, CategotyAnims and
    /// m_EventMark, and CategorySelect casts a toggle index back to this enum. The toggle order in
    /// the scene must therefore match this order.
    /// </summary>
    public enum eStoreState
    {
        Draw    = 0,
        Package = 1,
        Limit   = 2,
        Cash    = 3,
        Gold    = 4,
        TokenTicket = 5,
        Item    = 6,
    }

    public delegate void InAppFunc(INAPTableProto.InApprotoInfo info);
    public delegate void VoidFunc();

    public GameObject[] m_ScrollObjects;
    public UIScrollView[] m_Scrolls;
    /// <summary>
    /// Panel roots that CategorySelect hides before showing the chosen tab. SmallParent is shared
    /// by the Item, TokenTicket and Gold tabs, and CashParent holds the Draw tab.
    /// </summary>
    public GameObject SmallParent;
    public GameObject CashParent;
    public GameObject CrownParent;

    /// <summary>
    /// CategorySelect reads gameObject on both store containers without a null check, so they must
    /// be assigned even though the two setup methods tolerate null.
    /// </summary>
    public Container_LimitStore m_LimitStore = null;
    public Container_PackStore m_PackStore = null;

    public UIScrollView SmallScroll;
    public UIScrollView CashScroll;
    public UIScrollView CrownScroll;
    /// <summary>
    /// Parent of the pooled small tiles. The small-tile tabs place tiles by hand and then disable
    /// this grid component.
    /// </summary>
    public UIGrid SmallItemGrid;
    public UIGrid CashGrid;
    public UIGrid CrownGrid;

    /// <summary>
    /// These three arrays are indexed in parallel by eStoreState value, and the loops run to
    /// CategoryToggles.Length, so the other two must be at least that long.
    /// </summary>
    public UIToggle[] CategoryToggles;
    public Animation[] CategotyAnims;
    public UIWidget[] CategoryWidget;
    public InStoreFriendItem m_FriendItem;

    /// <summary>
    /// Filled once, on the first Draw tab visit, from CashGrid's children including inactive ones,
    /// and not rebuilt afterwards.
    /// </summary>
    InStoreBigItem[] m_BigItems = null;

    /// <summary>
    /// Pool shared by every small-tile tab. It grows to the largest count requested and never
    /// shrinks; unused tiles are only hidden.
    /// </summary>
    List<InStoreSmallItem> m_SmallItems = new List<InStoreSmallItem>();
    public GameObject SmallItemObj;

    /// <summary>
    /// Crown tile pool. When m_bCPI is true, index 0 holds the offerwall tile and the crown offers
    /// are shifted up by one.
    /// </summary>
    List<InStoreCrownItem> m_CrownItems = new List<InStoreCrownItem>();
    public GameObject CrownItemObj;

    /// <summary>
    /// Crown ticket tiles are parented under CrownGrid alongside the crown tiles.
    /// </summary>
    List<InStoreCrownItem> m_CrownTicketItems = new List<InStoreCrownItem>();
    public GameObject CrownTicketItemObj;

    /// <summary>
    /// Also acts as the first-entry flag in EnterState: while it is null, the widget, the credit
    /// bar and the anchor are set up.
    /// </summary>
    private UIWidget m_widget;

    TownCredit m_credit;
    /// <summary>
    /// Offer chosen by the last tile click that passed every check. It is read later by
    /// OnBuyActionFunc when the popup's confirm button is pressed.
    /// </summary>
    INAPTableProto.InApprotoInfo m_InAppInfo;
    /// <summary>
    /// Set to the user's owned amount of the purchased stack group just before the request is sent.
    /// Groups without a case leave it at 0.
    /// </summary>
    public int m_nCurrentCnt;
    /// <summary>
    /// Set true by the crown single draw (code 1) and false by the friend-point draw (code 18);
    /// other codes leave it unchanged. SetResultViewSummon uses it to decide whether to attach a
    /// redraw callback.
    /// </summary>
    bool m_bCashDraw;
    /// <summary>
    /// Set in OnCrownSet from the offerwall state and reused by UpdateCrownTicketItem to decide
    /// whether a leading offerwall tile is needed.
    /// </summary>
    public bool m_bCPI = false;

    //UI_ST.csv에 매개변수 설정되어있는 popupset에 대한 설정
    CommonPopUp.PopupSet popUpSet = new CommonPopUp.PopupSet();

    //쓰지는 않지만 혹시 모를 text를 담아둘 곳
    System.Text.StringBuilder m_txt = new System.Text.StringBuilder();

    /// <summary>
    /// One marker per tab, indexed by eStoreState value; EventMarkCheck rebuilds them on each
    /// EnterState.
    /// </summary>
    public UIWidget[] m_EventMark;
    public UILabel m_uiLimitStoreEndTime;

    /// <summary>
    /// Purchase-rule object, shown only when the current language is KR.
    /// </summary>
    public GameObject goItemBuyRule;

    public bool bCashDraw
    {
        get { return m_bCashDraw; }
    }

    /// <summary>
    /// Without a state machine EnterState never runs, so the toggles are set up here instead;
    /// CategorySet then falls back to the Item tab. The language check runs on every enable.
    /// </summary>
    void OnEnable()
    {
        if (UIStateMachine.StaticUIMachine == null)
        {
            CategorySet();
            CategorySelect();
        }

        if (LocalizeArdor.m_eNowLanguage == eLocalLanguage.KR)
        {
            NGUITools.SetActive(goItemBuyRule, true);
        }
        else
        {
            NGUITools.SetActive(goItemBuyRule, false);
        }
    }

    /// <summary>
    /// Returns before base.EnterState when there is no server mode, so the store cannot open while
    /// disconnected.
    /// </summary>
    public override void EnterState(eUIState key, object arg1 = null, object arg2 = null)
    {
        //Server Disconnect -> Not UseAble UI
        if (ZenriMexMgr.ModeID == ClientMode.None)
            return;

        base.EnterState(key, arg1, arg2);

        // Done only on the first entry. Later entries reuse the cached widget and credit bar.
        if (m_widget == null)
        {
            m_widget = GetComponent<UIWidget>();

            m_credit = UIStateMachine.StaticUIMachine.TownUI.CommonCredit;
            m_widget.SetAnchor(UIStateMachine.StaticUIMachine.root.gameObject);
        }

        // 타이틀 설정
        m_credit.TitleSet(true, LocalizeArdor.GetUIString("CREDIT_STORE", "UI_ST"), CloseBtn);
        // CategorySet must run first, because CategorySelect reads the toggle values it sets.
        CategorySet();
        CategorySelect();
  
        UIStateMachine.StaticUIMachine.ContainerIngBack(true);
        // When opened from a dungeon, every tab is dimmed to 0.3 alpha and disabled except the
        // stored one, which locks the user to that tab. CloseBtn restores all of them.
        if (UIStateMachine.StaticUIMachine.TownUI.m_bDungeonStoreSet == true)
        {
            for (byte i = 0; i < CategoryToggles.Length; i++)
            {
                CategoryWidget[i].alpha = 0.3f;
                CategoryToggles[i].enabled = false;
            }
            CategoryWidget[(byte)UIStateMachine.StaticUIMachine.TownUI.StoreState].alpha = 1;
            CategoryToggles[(byte)UIStateMachine.StaticUIMachine.TownUI.StoreState].enabled = true;
        }

        // Cleared on entry. ExitState shows its ticket popup only if something raises this value
        // above 0 while the store is open.
        cPersistData.Instance.bdailyPayStart = 0;
        EventMarkCheck();

        // Registers CloseBtn as the back action for this screen. CloseBtn removes the entry again
        // in its dungeon, PVE and wave branches.
        UIStateMachine.StaticUIMachine.AddPath(gameObject, new Action[] { CloseBtn });
        NGUITools.SetActive(gameObject, true);
        // Started by name. The fade needs m_widget, which is assigned above on the first entry.
        StartCoroutine("AcitveEnablePlay");
        Actor.ControlActor.ChangeState(eActorStateID.UIMode);

        // The end time is formatted as month/day and inserted into the localized limit-time
        // string.
        m_uiLimitStoreEndTime.text = string.Format(LocalizeArdor.GetUIString("UI_PACKSTORE_LIMIT_TIME", "UI_ST"), string.Format("{0:MM/dd}", cStoreManager.Instance.LimitStoreEndTime));
    }

    public override void ExitState()
    {
        // Resets the stored tab so the next open starts on Draw, unless a caller sets StoreState
        // beforehand.
        UIStateMachine.StaticUIMachine.TownUI.StoreState = eStoreState.Draw;

        UIStateMachine.StaticUIMachine.ContainerIngBack(false);
        base.ExitState();

        // Releases the atlas bundles used by the item, store and limit-store tiles.
        SingletonDontD<UIDataMgr>.Instance.ItemAtlasBundleFree();
        SingletonDontD<UIDataMgr>.Instance.StoreAtlasBundleFree();
        SingletonDontD<UIDataMgr>.Instance.LimitStoreAtlasBundleFree();

        // Shows the crown-ticket popup only when the value was raised during this visit, and
        // clears it so the popup appears once.
        if (cPersistData.Instance.bdailyPayStart > 0)
        {
            cPersistData.Instance.bdailyPayStart = 0;
            string title = string.Empty;
            string content = string.Empty;

            // The ticket pack type picks the texts. Type 1 sets only content, and any unlisted
            // type leaves both title and content empty.
            switch (cStoreManager.Instance.CrownTicketPackType)
            {
                case 1:
                    content = LocalizeArdor.GetUIString("NEWUSER_EVENT_LONG_GIFT_CROWN", "UI_ST").Replace("\\n", "\n");
                    break;

                case 3:
                    title = LocalizeArdor.GetUIString("UI_FIRST_CROWN_TICKET_TEXT", "UI_ST");
                    content = LocalizeArdor.GetUIString("UI_CROWN_TICKET_PURCHASE_TEXT_FIRST", "UI_ST").Replace("\\n", "\n");
                    break;
                case 4:
                    title = LocalizeArdor.GetUIString("UI_MONTH_CROWN_TICKET_TEXT", "UI_ST");
                    content = LocalizeArdor.GetUIString("UI_CROWN_TICKET_PURCHASE_TEXT_FIRST", "UI_ST").Replace("\\n", "\n");
                    break;
            }

            // Title and content are joined with a space and used as a format string with
            // CrownTicketCash as {0}. For example, title "A", content "B {0}" and cash 500 give "A
            // B 500". For type 1 the empty title leaves a leading space.
            content = string.Format(title + " " + content, cStoreManager.Instance.CrownTicketCash);
            UIStateMachine.StaticUIMachine.Popup.ACommuterTicketPopup(title, content, cPersistData.Instance.bdailyPayStart, null);
        }
    }

    public override void UpdateState()
    {
        // Acts only when another part of the game raises bTownUIUpdate, and clears it at the end
        // so the refresh runs once per raise.
        if (GlobalData.Instance.bTownUIUpdate == true)
        {
            m_credit.CreditUpdate();
            m_FriendItem.SetItem();

            // Hides the loading overlay that OnBuyActionFunc shows when a purchase request is
            // sent.
            UIStateMachine.StaticUIMachine.Loading.gameObject.SetActive(false);
            // On the Item tab, each tile is rebound with its own code so its display reflects the
            // updated counts.
            if (UIStateMachine.StaticUIMachine.TownUI.StoreState == eStoreState.Item)
            {
                for (int i = 0; i < m_SmallItems.Count; i++)
                {
                    m_SmallItems[i].SetBuyItem(m_SmallItems[i].m_Code, OnClickDrawBuyFunc);
                }
            }
            GlobalData.Instance.bTownUIUpdate = false;
        }
    }

    /// <summary>
    /// Opens the summon result. After a crown single draw the popup also gets ReDrawSummon as a
    /// callback; otherwise it gets none.
    /// </summary>
    public void SetResultViewSummon(Summons s)
    {
        if (m_bCashDraw == true)
        {
            UIStateMachine.ShowPopup("InDetailSummon", UIStateMachine.StaticUIMachine.rootEvent.transform, 20, s, new Action(ReDrawSummon));
        }
        else
        {
            UIStateMachine.ShowPopup("InDetailSummon", UIStateMachine.StaticUIMachine.rootEvent.transform, 12, s);
        }
    }

    /// <summary>
    /// Clears every sale marker, then turns on each tab's marker when an offer in that tab's groups
    /// has a nonzero sale price. Sale markers are checked only while the ShopSale event exists.
    /// The Limit marker also follows the new-mark flag, which is checked before the event gate.
    /// </summary>
    void EventMarkCheck()
    {
        // Cleared first, even when disconnected, so markers from an earlier visit do not linger.
        for (byte i = 0; i < m_EventMark.Length; i++)
        {
            NGUITools.SetActive(m_EventMark[i].gameObject, false);
        }

        //Server Disconnect -> Not UseAble UI
        if (ZenriMexMgr.ModeID == ClientMode.None)
            return;

        User user = ZenriMexMgr.MyUser;
        EventList li = user.evnetList;
        ZenriMex.EventInfo info = new ZenriMex.EventInfo();

        // Checked before the sale-event gate, so the Limit marker can show even without a sale
        // event.
        if (NewmarkMgr.IsOnNewMark(eNewmarkType.LStore))
        {
            NGUITools.SetActive(m_EventMark[2].gameObject, true);
        }

        // Without an active ShopSale event, no sale marker is set.
        if (false == li.GetEventInfo(eEventType.ShopSale, ref info))
            return;

        int res = -1;

        // FindIndex returns -1 when nothing matches, so a single offer in the draw groups with a
        // nonzero sale price is enough to light the Draw marker.
        res = INAPTableProto.TotalAppInfo.FindIndex(x => ((x.m_CDGroup == eCDGroup.GachaSummon || x.m_CDGroup == eCDGroup.GachaItem || x.m_CDGroup == eCDGroup.GachaSummonFPoint || x.m_CDGroup == eCDGroup.GachaItemFPoint || x.m_CDGroup == eCDGroup.Gacha10Summon) && x.m_CDPay_Sale != 0));
        if (-1 < res)
        {
            NGUITools.SetActive(m_EventMark[0].gameObject, true);
        }

        res = -1;
        if (-1 < res)
        {
            NGUITools.SetActive(m_EventMark[1].gameObject, true);
        }

        res = -1;
        if (-1 < res)
        {
            NGUITools.SetActive(m_EventMark[2].gameObject, true);
        }

        res = -1;
        if (-1 < res)
        {
            NGUITools.SetActive(m_EventMark[3].gameObject, true);
        }

        res = -1;
        // A Crown2Gold offer on sale lights the Gold tab marker.
        res = INAPTableProto.TotalAppInfo.FindIndex(x => ((x.m_CDGroup == eCDGroup.Crown2Gold) && x.m_CDPay_Sale != 0));
        if (-1 < res)
        {
            NGUITools.SetActive(m_EventMark[(int)eStoreState.Gold].gameObject, true);
        }

        res = -1;
        // Mana and Ticket offers are the groups OnTicketSet lists, so a sale on either lights the
        // TokenTicket marker.
        res = INAPTableProto.TotalAppInfo.FindIndex(x => ((x.m_CDGroup == eCDGroup.Mana || x.m_CDGroup == eCDGroup.Ticket) && x.m_CDPay_Sale != 0));
        if (-1 < res)
        {
            NGUITools.SetActive(m_EventMark[5].gameObject, true);
        }

        res = -1;
        // These are the same five groups OnItemSet lists for the Item tab.
        res = INAPTableProto.TotalAppInfo.FindIndex(x => ((x.m_CDGroup == eCDGroup.ResScroll || x.m_CDGroup == eCDGroup.PartyResSCroll || x.m_CDGroup == eCDGroup.Potion || x.m_CDGroup == eCDGroup.BuySummonInven || x.m_CDGroup == eCDGroup.BuyItemInven) && x.m_CDPay_Sale != 0));
        if (-1 < res)
        {
            NGUITools.SetActive(m_EventMark[6].gameObject, true);
        }
    }

    /// <summary>
    /// Sends the redraw through the same checks and popup as a tile click with code 3.
    /// </summary>
    public void ReDrawSummon()
    {
        OnClickDrawBuyFunc(InStoreSmallItem.eStoreItem.InApp, 3);
    }

    /// <summary>
    /// Shows the drawn item in the item detail popup under rootEvent.
    /// </summary>
    public void SetResultViewItem(Item i)
    {
        UIStateMachine.ShowPopup("InDetailItem", UIStateMachine.StaticUIMachine.rootEvent.transform, 47, i);
    }

    /// <summary>
    /// Opens a fixed policy page in the system browser.
    /// </summary>
    public void SetRightToCancel()
    {
        Application.OpenURL("http://terms.withhive.com/terms/policy/view/M31");
    }

    void SetResolution()
    {
    }

    /// <summary>
    /// Takes the current tab from TownUI.StoreState, or Item when there is no state machine. It
    /// turns exactly that toggle on and every other toggle off.
    /// </summary>
    void CategorySet()
    {
        eStoreState CurState = eStoreState.Item;
        if (UIStateMachine.StaticUIMachine != null)
            CurState = UIStateMachine.StaticUIMachine.TownUI.StoreState;

        for (byte i = 0; i < CategoryToggles.Length; i++)
        {
            // Cleared so that no toggle restores its own initial state over the one chosen here.
            CategoryToggles[i].startsActive = false;

            if (i == (byte)CurState)
            {
                CategoryToggles[i].Set(true);
                CategoryToggles[i].value = true;
            }
            else
            {
                CategoryToggles[i].Set(false);
                CategoryToggles[i].value = false;
            }
            // EventDelegate.Set replaces the onChange list rather than appending, so repeated
            // calls do not stack CategorySelect handlers.
            EventDelegate.Set(CategoryToggles[i].onChange, CategorySelect);
        }
    }

    /// <summary>
    /// Hides every panel, then runs the setup of each toggle that is on and stores that tab in
    /// StoreState. After CategorySet exactly one toggle is on, so exactly one setup runs.
    /// </summary>
    void CategorySelect()
    {
        NGUITools.SetActive(CashParent, false);
        NGUITools.SetActive(SmallParent, false);
        NGUITools.SetActive(CrownParent, false);
        NGUITools.SetActive(m_LimitStore.gameObject, false);
        NGUITools.SetActive(m_PackStore.gameObject, false);

        for (byte i = 0; i < CategoryToggles.Length; i++)
        {
            if (CategoryToggles[i].value == true)
            {
                switch ((eStoreState)i)
                {
                    case eStoreState.Draw:
                        OnDrawSet();
                        if (UIStateMachine.StaticUIMachine != null)
                            UIStateMachine.StaticUIMachine.TownUI.StoreState = eStoreState.Draw;
                        break;

                    case eStoreState.Package:
                        OnPackageStoreSet();
                        if (UIStateMachine.StaticUIMachine != null)
                            UIStateMachine.StaticUIMachine.TownUI.StoreState = eStoreState.Package;
                        break;

                    case eStoreState.Limit:
                        OnLimitStoreSet();
                        if (UIStateMachine.StaticUIMachine != null)
                            UIStateMachine.StaticUIMachine.TownUI.StoreState = eStoreState.Limit;
                        break;

                    case eStoreState.Cash:
                        OnCrownSet();
                        if (UIStateMachine.StaticUIMachine != null)
                            UIStateMachine.StaticUIMachine.TownUI.StoreState = eStoreState.Cash;
                        break;

                    case eStoreState.Gold:
                        OnGoldSet();
                        if (UIStateMachine.StaticUIMachine != null)
                            UIStateMachine.StaticUIMachine.TownUI.StoreState = eStoreState.Gold;
                        break;

                    case eStoreState.TokenTicket:
                        OnTicketSet();
                        if (UIStateMachine.StaticUIMachine != null)
                            UIStateMachine.StaticUIMachine.TownUI.StoreState = eStoreState.TokenTicket;
                        break;

                    case eStoreState.Item:
                        OnItemSet();
                        if (UIStateMachine.StaticUIMachine != null)
                            UIStateMachine.StaticUIMachine.TownUI.StoreState = eStoreState.Item;
                        break;
                }

                // Plays the selected tab's animation right away instead of waiting behind clips
                // already playing.
                CategotyAnims[i].PlayQueued(CategotyAnims[i].clip.name, QueueMode.PlayNow);
            }
        }
    }
 
    #region 카테고리별 분석
    /// <summary>
    /// Resets the scroll and repositions the grid before the tiles are refreshed with the draw
    /// click handler.
    /// </summary>
    void OnDrawSet()
    {
        NGUITools.SetActive(CashParent.gameObject, true);
        CashScroll.ResetPosition();
        CashGrid.Reposition();

        if (m_BigItems == null)
        {
            m_BigItems = CashGrid.GetComponentsInChildren<InStoreBigItem>(true);
        }

        // The count is cast to byte, which assumes fewer than 256 big tiles.
        byte length = (byte)m_BigItems.Length;
        for (byte i = 0; i < length; ++i)
        {
            m_BigItems[i].SetDrawItem(OnClickDrawBuyFunc);
        }
        m_FriendItem.SetItem();
    }

    /// <summary>
    /// Leaves the Limit panel hidden when the container is missing or the end time has passed.
    /// </summary>
    void OnLimitStoreSet()
    {
        if (m_LimitStore == null)
            return;
		
		if (cStoreManager.Instance.IsPastNow(cStoreManager.Instance.LimitStoreEndTime))
			return;
		
        // When server data has not arrived or the store holds no rows, this reads the local XML
        // and requests goods from the server instead of showing the panel now.
        if (cStoreManager.Instance.RcvLimitStoreDataFromSvr == false || m_LimitStore.CountData() <= 0)
        {
            Event_LStore_Sell.ReadXml();
            ArdorServerCaller.Instance.C2S_LShopGoods();
        }
        else
        {
            NGUITools.SetActive(m_LimitStore.gameObject, true);

            // Rebuilds the data when the language has changed since the last build; otherwise it
            // only re-initializes the scroll view.
            if (m_LimitStore.m_LocalLanguage != LocalizeArdor.m_eNowLanguage)
				m_LimitStore.SetData();
            else
				m_LimitStore.m_ScrollView.Init();
        }
    }

    void OnPackageStoreSet()
    {
        if (m_PackStore == null)
            return;

        // Requests pack goods whenever RcvPackStoreDataFromSvr is false; otherwise the panel is
        // shown.
        if (cStoreManager.Instance.RcvPackStoreDataFromSvr == false || (cStoreManager.Instance.RcvPackStoreDataFromSvr == false && m_PackStore.CountData() <= 0))
        {
            Event_LStore_Sell.ReadXml();
            ArdorServerCaller.Instance.C2S_PShopGoods();
        }
        else
        {
            NGUITools.SetActive(m_PackStore.gameObject, true);

            // The pack data is rebuilt only when m_LimitStore's recorded language differs from the
            // current one. Otherwise the existing pack content is shown as is.
            if (m_LimitStore.m_LocalLanguage != LocalizeArdor.m_eNowLanguage)
                m_PackStore.SetData();
        }
    }

    void OnItemSet()
    {
        if (UIStateMachine.StaticUIMachine == null)
            return;

        List<INAPTableProto.InApprotoInfo> itemList = new List<INAPTableProto.InApprotoInfo>();
        
        // Table ids are 1-based, so index i looks up id i+1. Missing ids are skipped, and the byte
        // counter assumes fewer than 256 entries.
        for (byte i = 0; i < INAPTableProto.GetInAppDataCount(); ++i)
        {
            INAPTableProto.InApprotoInfo info = INAPTableProto.GetInfo((byte)(i + 1));

            if (info == null)
                continue;

            if (info.m_CDGroup == eCDGroup.ResScroll 
                || info.m_CDGroup == eCDGroup.PartyResSCroll
                || info.m_CDGroup == eCDGroup.Potion 
                || info.m_CDGroup == eCDGroup.BuySummonInven
                || info.m_CDGroup == eCDGroup.BuyItemInven)
            {
                itemList.Add(info);
            }
        }

        CreateSmallItem(itemList.Count);
        for (byte i = 0; i < itemList.Count; i++)
        {
            m_SmallItems[i].SetBuyItem(itemList[i].m_CDCode, OnClickDrawBuyFunc);
        }

        // Rows of six, 254 units apart. Indexes 0 to 5 go on row y=0, and later ones go on y=-254
        // starting again at x=0; for example, index 7 lands at (254, -254).
        for (byte i = 0; i < itemList.Count; i++)
        {
            if (i < 6)
            {
                m_SmallItems[i].transform.localPosition = new Vector3(254 * i, 0.0f, 0.0f);
            }
            else
            {
                m_SmallItems[i].transform.localPosition = new Vector3(254 * (i - 6), -254, 0.0f);
            }
           
            NGUITools.SetActive(m_SmallItems[i].gameObject, true);            
        }
        SmallParent.SetActive(true);
        // The grid is disabled after the tiles are placed by hand, with positions set directly on
        // each tile.
        SmallItemGrid.enabled = false;
        SmallScroll.ResetPosition();
    }

    void OnTicketSet()
    {
        if (UIStateMachine.StaticUIMachine == null)
            return;

        List<INAPTableProto.InApprotoInfo> itemList = new List<INAPTableProto.InApprotoInfo>();

        for (byte i = 0; i < INAPTableProto.GetInAppDataCount(); ++i)
        {
            INAPTableProto.InApprotoInfo info = INAPTableProto.GetInfo((byte)(i + 1));

            if (info == null)
                continue;

            if (info.m_CDGroup == eCDGroup.Mana
                || info.m_CDGroup == eCDGroup.Ticket
                )
            {
                itemList.Add(info);
            }
        }

        CreateSmallItem(itemList.Count);
        for (byte i = 0; i < itemList.Count; i++)
        {
            m_SmallItems[i].SetBuyItem(itemList[i].m_CDCode, OnClickDrawBuyFunc);
        }

        // Rows of three. For example, index 4 lands at (254, -254), and any index past 5 keeps
        // extending the second row to the right.
        for (byte i = 0; i < itemList.Count; i++)
        {
            if (i < 3)
            {
                m_SmallItems[i].transform.localPosition = new Vector3(254 * i, 0.0f, 0.0f);
            }
            else
            {
                m_SmallItems[i].transform.localPosition = new Vector3(254 * (i - 3), -254, 0.0f);
            }

            NGUITools.SetActive(m_SmallItems[i].gameObject, true);
        }
        SmallParent.SetActive(true);
        SmallItemGrid.enabled = false;
        SmallScroll.ResetPosition();
    }

    void OnGoldSet()
    {
        if (UIStateMachine.StaticUIMachine == null)
            return;

        List<INAPTableProto.InApprotoInfo> goldList = new List<INAPTableProto.InApprotoInfo>();

        for (byte i = 0; i < INAPTableProto.GetInAppDataCount(); ++i)
        {
            INAPTableProto.InApprotoInfo info = INAPTableProto.GetInfo((byte)(i + 1));

            if (info == null)
                continue;

            if (info.m_CDGroup == eCDGroup.Crown2Gold)
            {
                goldList.Add(info);
            }          
        }

        // Sorts by ascending price. List.Sort is not stable, so offers with equal prices may
        // appear in any order.
        goldList.Sort((INAPTableProto.InApprotoInfo x, INAPTableProto.InApprotoInfo y) => { return x.m_CDPay.CompareTo(y.m_CDPay); });

        CreateSmallItem(goldList.Count);
        for (byte i = 0; i < goldList.Count; i++)
        {
            m_SmallItems[i].SetBuyItem(goldList[i].m_CDCode, OnClickGoldFunc);
        }

        for (byte i = 0; i < goldList.Count; i++)
        {
            // Fills column by column, two tiles per column. For example, i=3 goes to (254, -254)
            // and i=4 goes to (508, 0).
            m_SmallItems[i].transform.localPosition = new Vector3(254 * (i / 2), -254 * (i % 2), 0.0f);
            NGUITools.SetActive(m_SmallItems[i].gameObject, true);
        }
        SmallParent.SetActive(true);
        SmallItemGrid.enabled = false;
        SmallScroll.ResetPosition();
    }

    /// <summary>
    /// Builds the Cash tab. It first asks the purchase module to restore purchases and only logs a
    /// failure, then reads the offerwall state into m_bCPI.
    /// </summary>
    public void OnCrownSet()
    {
        if (UIStateMachine.StaticUIMachine == null)
            return;
        
        C2SModule.Error error;
        if (!C2SModule.Inapp.Restore(null, out error))
        {
            HiveModuleDelegate.Log(error);
        }
        m_bCPI = C2SModule.Promotion.GetOfferwallState() == -14 ? true : false;

        // Pruning runs before the tile count is taken, so the count matches the trimmed
        // dictionary. Tiles are then filled in the dictionary's enumeration order.
        SetCrownTicketItem();
        CreateCrownTicketItem(cStoreManager.Instance.DicCrownTicket.Count);
        int i = 0;
        foreach (KeyValuePair<string, DailyPayInfo> pair in cStoreManager.Instance.DicCrownTicket)
        {
            m_CrownTicketItems[i].SetCrownTicketItem(pair.Value);
            ++i;
        }

        List<VCInfo> crowns = VCMgr.Instance.GetCrownList();

        // With the offerwall enabled, one extra tile is reserved. For example, 3 crowns give 4
        // tiles: tile 0 is the offerwall, and tiles 1 to 3 get crowns 0 to 2 with indexes 0 to 2.
        int count = m_bCPI ? crowns.Count + 1 : crowns.Count;

        CreateCrownItem(count);

        if (m_bCPI)
        {
            m_CrownItems[0].SetCrownCPI();

            for (byte i2 = 1; i2 < count; i2++)
            {
                VCInfo vcinfo = VCMgr.Instance.GetInfo((byte)(i2-1));
                m_CrownItems[i2].SetCrownItem(crowns[i2 - 1], (byte)(i2 - 1));
            }
        }
        else
        {
            for (byte i2 = 0; i2 < count; i2++)
            {
                m_CrownItems[i2].SetCrownItem(crowns[i2], i2);
            }
        }

        CrownParent.SetActive(true);
        // The grid is repositioned after every tile is filled and activated, so hidden pool tiles
        // take no space.
        CrownGrid.Reposition();
        CrownScroll.ResetPosition();
    }
    #endregion

    #region 구매 이벤트
    /// <summary>
    /// Handles a draw or stack-item tile click. Convert.ToByte throws for codes outside 0 to 255,
    /// and CheckPriceVaue shows its own shortfall popup and returns false when the user cannot pay.
    /// </summary>
    public void OnClickDrawBuyFunc(InStoreSmallItem.eStoreItem _eItem, int code)
    {
        var info = INAPTableProto.GetInfo(Convert.ToByte(code));

        User User = ZenriMexMgr.MyUser;

        popUpSet.NullSet();
        string content = string.Empty;
        switch (info.m_CDCode)
        {
            case 1:     //크라운 1번 뽑기
                {
                    // Every single summon draw first checks the price, then refuses when the
                    // summon inventory is full.
                    if (CheckPriceVaue(info.m_CDType, info.m_CDPay) == false)
                        return;

                    if(User.SummonInven.IsFull == true)
                    {
                        popUpSet.TitleText = LocalizeArdor.GetUIString("IMPOSSIBLE_DRAW_TITLE", "UI_ST");
                        popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");
                        content = LocalizeArdor.GetUIString("FULL_SUMMON_INVEN_WARRING", "UI_ST");
                        UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popUpSet, content.Replace("\\n", "\n"));
                        return;
                    }

                    m_InAppInfo = info;
                    popUpSet.TitleText = info.m_CDName;
                    popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CANCEL", "UI_ST");
                    popUpSet.RightText = LocalizeArdor.GetUIString("TAKEMSG_DRAW", "UI_ST");
                    content = LocalizeArdor.GetUIString("DRAW_CROWN_SUMMON", "UI_ST");
                }
                break;

            case 2:     //크라운 10번 뽑기
                {
                    if (CheckPriceVaue(info.m_CDType, info.m_CDPay) == false)
                        return;

                    if (User.SummonInven.IsFull == true)
                    {
                        popUpSet.TitleText = LocalizeArdor.GetUIString("IMPOSSIBLE_DRAW_TITLE", "UI_ST");
                        popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");
                        content = LocalizeArdor.GetUIString("FULL_SUMMON_INVEN_WARRING", "UI_ST");
                        UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popUpSet, content.Replace("\\n", "\n"));
                        return;
                    }

                    // A ten draw needs at least 11 empty summon slots. For example, 10 free slots
                    // show the full-inventory popup.
                    int empty_count = User.SummonInven.emptyCount;
                    if (empty_count < 11)
                    {
                        popUpSet.TitleText = LocalizeArdor.GetUIString("IMPOSSIBLE_DRAW_TITLE", "UI_ST");
                        popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");
                        content = LocalizeArdor.GetUIString("FULL_SUMMON_INVEN_WARRING", "UI_ST");
                        UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popUpSet, content.Replace("\\n", "\n"));
                        return;
                    }

                    m_InAppInfo = info;
                    popUpSet.TitleText = info.m_CDName;
                    popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CANCEL", "UI_ST");
                    popUpSet.RightText = LocalizeArdor.GetUIString("TAKEMSG_DRAW", "UI_ST");
                    content = LocalizeArdor.GetUIString("DRAW_CROWN_SUMMON", "UI_ST");
                }
                break;

            case 3:     //할인 크라운 1번 뽑기.
                {
                    if (CheckPriceVaue(info.m_CDType, info.m_CDPay) == false)
                        return;

                    if (User.SummonInven.IsFull == true)
                    {
                        popUpSet.TitleText = LocalizeArdor.GetUIString("IMPOSSIBLE_DRAW_TITLE", "UI_ST");
                        popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");
                        content = LocalizeArdor.GetUIString("FULL_SUMMON_INVEN_WARRING", "UI_ST");
                        UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popUpSet, content.Replace("\\n", "\n"));
                        return;
                    }

                    m_InAppInfo = info;
                    popUpSet.TitleText = info.m_CDName;
                    popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CANCEL", "UI_ST");
                    popUpSet.RightText = LocalizeArdor.GetUIString("TAKEMSG_DRAW", "UI_ST");
                    content = LocalizeArdor.GetUIString("DRAW_CROWN_SUMMON", "UI_ST");
                }
                break;

            case 4:     //할인 크라운 10번 뽑기
                {
                    if (CheckPriceVaue(info.m_CDType, info.m_CDPay) == false)
                        return;

                    if (User.SummonInven.IsFull == true)
                    {
                        popUpSet.TitleText = LocalizeArdor.GetUIString("IMPOSSIBLE_DRAW_TITLE", "UI_ST");
                        popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");
                        content = LocalizeArdor.GetUIString("FULL_SUMMON_INVEN_WARRING", "UI_ST");
                        UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popUpSet, content.Replace("\\n", "\n"));
                        return;
                    }

                    // Free slots are computed here as capacity minus stored summons. For example,
                    // InvenCnt 50 and summonsCount 40 leave 10, so the draw is blocked.
                    int empty_count = User.SummonInven.InvenCnt - User.SummonInven.summonsCount;
                    if (empty_count < 11)
                    {
                        popUpSet.TitleText = LocalizeArdor.GetUIString("IMPOSSIBLE_DRAW_TITLE", "UI_ST");
                        popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");
                        content = LocalizeArdor.GetUIString("FULL_SUMMON_INVEN_WARRING", "UI_ST");
                        UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popUpSet, content.Replace("\\n", "\n"));
                        return;
                    }
                    
                    m_InAppInfo = info;
                    popUpSet.TitleText = info.m_CDName;
                    popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CANCEL", "UI_ST");
                    popUpSet.RightText = LocalizeArdor.GetUIString("TAKEMSG_DRAW", "UI_ST");
                    content = LocalizeArdor.GetUIString("DRAW_CROWN_SUMMON", "UI_ST");
                }
                break;

            case 5:     //크라운 아이템 뽑기
                {
                    if (CheckPriceVaue(info.m_CDType, info.m_CDPay) == false)
                        return;

                    // Item draws check the item inventory instead of the summon inventory.
                    if (User.ItemInven.IsFull == true)
                    {
                        popUpSet.TitleText = LocalizeArdor.GetUIString("IMPOSSIBLE_DRAW_TITLE", "UI_ST");
                        popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");
                        content = LocalizeArdor.GetUIString("FULL_ITEM_INVEN_WARRING", "UI_ST");
                        UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popUpSet, content.Replace("\\n", "\n"));
                        return;
                    }

                    m_InAppInfo = info;
                    popUpSet.TitleText = info.m_CDName;
                    popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CANCEL", "UI_ST");
                    popUpSet.RightText = LocalizeArdor.GetUIString("TAKEMSG_DRAW", "UI_ST");
                    content = LocalizeArdor.GetUIString("DRAW_CROWN_ITEM", "UI_ST");
                }
                break;

            case 18:    //친구 포인트 뽑기.
                {
                    if (CheckPriceVaue(info.m_CDType, info.m_CDPay) == false)
                        return;

                    if (User.SummonInven.IsFull == true)
                    {
                        popUpSet.TitleText = LocalizeArdor.GetUIString("IMPOSSIBLE_DRAW_TITLE", "UI_ST");
                        popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");
                        content = LocalizeArdor.GetUIString("FULL_SUMMON_INVEN_WARRING", "UI_ST");
                        UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popUpSet, content.Replace("\\n", "\n"));
                        return;
                    }

                    m_InAppInfo = info;
                    popUpSet.TitleText = info.m_CDName;
                    popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CANCEL", "UI_ST");
                    popUpSet.RightText = LocalizeArdor.GetUIString("TAKEMSG_DRAW", "UI_ST");
                    content = LocalizeArdor.GetUIString("DRAW_FPOINT_SUMMON", "UI_ST");
                }
                break;

            case 19:    //친구 포인트 아이템 뽑기
                {
                    if (CheckPriceVaue(info.m_CDType, info.m_CDPay) == false)
                        return;

                    if (User.ItemInven.IsFull == true)
                    {
                        popUpSet.TitleText = LocalizeArdor.GetUIString("IMPOSSIBLE_DRAW_TITLE", "UI_ST");
                        popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");
                        content = LocalizeArdor.GetUIString("FULL_ITEM_INVEN_WARRING", "UI_ST");
                        UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popUpSet, content.Replace("\\n", "\n"));
                        return;
                    }

                    m_InAppInfo = info;
                    popUpSet.TitleText = info.m_CDName;
                    popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CANCEL", "UI_ST");
                    popUpSet.RightText = LocalizeArdor.GetUIString("TAKEMSG_DRAW", "UI_ST");
                    content = LocalizeArdor.GetUIString("DRAW_FPOINT_ITEM", "UI_ST");

                }
                break;


            // Any other code is a stack-item purchase: only the price is checked, and the message
            // is the offer name followed by BUY_MSG.
            default:
                {
                    //구매 여부 체크 - 흭득한 재화가 충분한지 체크
                    if (CheckPriceVaue(info.m_CDType, info.m_CDPay) == false)
                        return;

                    m_InAppInfo = info;
                    popUpSet.TitleText = info.m_CDName;
                    popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CANCEL", "UI_ST");
                    popUpSet.RightText = LocalizeArdor.GetUIString("BUTTON_BUY", "UI_ST");
                    content = info.m_CDName + LocalizeArdor.GetUIString("BUY_MSG", "UI_ST");
                }
                break;
        }

        // Only the path that reaches the confirmation gets purchase callbacks, and only that path
        // has updated m_InAppInfo.
        popUpSet.LeftFunc = OnBuyActionCancel;
        popUpSet.RightFunc = OnBuyActionFunc;

        UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popUpSet, content.Replace("\\n", "\n"));
    }

    /// <summary>
    /// Gold exchange click. popUpSet is cleared inside CheckPriceVaue, so the fields set here start
    /// from an empty set.
    /// </summary>
    void OnClickGoldFunc(InStoreSmallItem.eStoreItem _eItem, int code)
    {
        var info = INAPTableProto.GetInfo(Convert.ToByte(code));

        //구매 여부 체크
        if (CheckPriceVaue(info.m_CDType, info.m_CDPay) == false)
            return;

        m_InAppInfo = info;
        popUpSet.TitleText = LocalizeArdor.GetUIString("BUTTON_GOLD_BUY", "UI_ST");
        popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CANCEL", "UI_ST");
        popUpSet.RightText = LocalizeArdor.GetUIString("BUTTON_BUY", "UI_ST");
        popUpSet.LeftFunc = OnBuyActionCancel;
        popUpSet.RightFunc = OnBuyActionFunc;
        UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popUpSet, info.m_CDName + LocalizeArdor.GetUIString("BUY_MSG", "UI_ST"));
    }

    /// <summary>
    /// Only VC items start a platform purchase with the given product id. A failure is only logged.
    /// </summary>
    void OnClickCashFunc(InStoreSmallItem.eStoreItem _eItem, string pid)
    {
        //구매 여부 체크
        if (_eItem == InStoreSmallItem.eStoreItem.VC)
        {
            C2SModule.Parameter param = new C2SModule.Parameter();
            param["pid"] = pid;
            C2SModule.Error error;
            if (!C2SModule.Inapp.Purchase(param, out error))
            {
                HiveModuleDelegate.Log(error);
            }
        }
    }

    /// <summary>
    /// Opens the offerwall promotion. The product id argument is ignored.
    /// </summary>
    void OnClickCPIFunc(InStoreSmallItem.eStoreItem _eItem, string pid)
    {
        C2SModule.Parameter param = new C2SModule.Parameter();
        param["type"] = "offerwall";
        C2SModule.Error error;
        if (!C2SModule.Promotion.Show(param, out error))
        {
            HiveModuleDelegate.Log(error);
        }
    }
    #endregion

    #region Item Create
    /// <summary>
    /// Grows the pool to count, giving each new tile a back reference to this store, then hides
    /// every pooled tile, including extras left over from a larger earlier tab. Callers then
    /// activate exactly the first count tiles. count must stay below 256 because the counter is a
    /// byte.
    /// </summary>
    void CreateSmallItem(int count)
    {
        for (byte i = 0; i < count; i++)
        {
            if (m_SmallItems.Count <= i)
            {
                GameObject SObj = NGUITools.AddChild(SmallItemGrid.gameObject, SmallItemObj);
                InStoreSmallItem SItem = SObj.GetComponent<InStoreSmallItem>();
                SItem.m_storeMgr = this;
                m_SmallItems.Add(SItem);
            }

            NGUITools.SetActive(m_SmallItems[i].gameObject, false);
        }
        //이전 사이즈가 클 수 있으니 다시한번 확인.
        for (byte i = 0; i < m_SmallItems.Count; i++)
        {
            NGUITools.SetActive(m_SmallItems[i].gameObject, false);
        }
    }

    /// <summary>
    /// Same pooling as CreateSmallItem but for crown tiles, which get no back reference.
    /// </summary>
    void CreateCrownItem(int count)
    {
        for (byte i = 0; i < count; i++)
        {
            if (m_CrownItems.Count <= i)
            {
                GameObject CObj = NGUITools.AddChild(CrownGrid.gameObject, CrownItemObj);
                InStoreCrownItem CItem = CObj.GetComponent<InStoreCrownItem>();
                m_CrownItems.Add(CItem);
            }

            NGUITools.SetActive(m_CrownItems[i].gameObject, false);
        }
        for (byte i = 0; i < m_CrownItems.Count; i++)
        {
            NGUITools.SetActive(m_CrownItems[i].gameObject, false);
        }
    }

    /// <summary>
    /// Finds the pack type 3 and type 4 entries; if several share a type, the last one enumerated
    /// wins. It acts only when both exist, and it removes entries from the shared dictionary in
    /// cStoreManager.
    /// </summary>
    void SetCrownTicketItem()
    {
        Dictionary<string, DailyPayInfo> dic = cStoreManager.Instance.DicCrownTicket;
        string monthKey = string.Empty;
        string firstKey = string.Empty;
        foreach (KeyValuePair<string, DailyPayInfo> pair in dic)
        {
            DailyPayInfo info = pair.Value;
            if (info.Pack_Type == 3)
                monthKey = pair.Key;

            if (pair.Value.Pack_Type == 4)
                firstKey = pair.Key;
        }

        if (!string.IsNullOrEmpty(monthKey) && !string.IsNullOrEmpty(firstKey))
        {
            DailyPayInfo month = dic[monthKey];
            DailyPayInfo firstMonth = dic[firstKey];
            // An unbuyable pack is removed itself when its ReBuyTick is 0, and the other pack is
            // removed when ReBuyTick is positive. For example, type 3 with CanBuy 0 and ReBuyTick
            // 0 removes the type 3 entry.
            if (month.CanBuy == 0)
            {
                if (month.ReBuyTick == 0)
                {
                    cStoreManager.Instance.DelDicCrownTicket(month);
                }
                else if (month.ReBuyTick > 0)
                {
                    cStoreManager.Instance.DelDicCrownTicket(firstMonth);
                }
            }

            // Checked independently of the first block, using the local references, so both packs
            // can be removed in one call.
            if (firstMonth.CanBuy == 0)
            {
                if (firstMonth.ReBuyTick == 0)
                {
                    cStoreManager.Instance.DelDicCrownTicket(firstMonth);
                }
                else if (firstMonth.ReBuyTick > 0)
                {
                    cStoreManager.Instance.DelDicCrownTicket(month);
                }
            }
        }
    }

    /// <summary>
    /// Pooled tiles are added only when count exceeds the existing pool; otherwise the existing
    /// pool is only hidden, so the fill loops that index m_CrownTicketItems by position stay in range.
    /// </summary>
    void CreateCrownTicketItem(int count)
    {
        if (m_CrownTicketItems.Count >= count)
        {
            for (int i = 0; i < m_CrownTicketItems.Count; ++i)
            {
                NGUITools.SetActive(m_CrownTicketItems[i].gameObject, false);
            }
            return;
        }

        // Only missing slots are created; tiles already in the pool are kept.
        for (int i = 0; i < count; i++)
        {
            if (m_CrownTicketItems.Count <= i)
            {
                GameObject CObj = NGUITools.AddChild(CrownGrid.gameObject, CrownTicketItemObj);
                InStoreCrownItem CItem = CObj.GetComponent<InStoreCrownItem>();
                m_CrownTicketItems.Add(CItem);
            }
        }

        for (int i = 0; i < m_CrownTicketItems.Count; i++)
        {
            NGUITools.SetActive(m_CrownTicketItems[i].gameObject, false);
        }
    }

    /// <summary>
    /// Rebuilds the crown tiles after ticket data changes. It reuses the last m_bCPI instead of
    /// querying the offerwall again, and unlike OnCrownSet it does not reset the scroll.
    /// </summary>
    public void UpdateCrownTicketItem()
    {
        SetCrownTicketItem();
        CreateCrownTicketItem(cStoreManager.Instance.DicCrownTicket.Count);
        int i = 0;
        foreach (KeyValuePair<string, DailyPayInfo> pair in cStoreManager.Instance.DicCrownTicket)
        {
            m_CrownTicketItems[i].SetCrownTicketItem(pair.Value);
            ++i;
        }
        List<VCInfo> crowns = VCMgr.Instance.GetCrownList();

        int count = m_bCPI ? crowns.Count + 1 : crowns.Count;

        CreateCrownItem(count);

        if (m_bCPI)
        {
            m_CrownItems[0].SetCrownCPI();

            for (byte i2 = 1; i2 < count; i2++)
            {
                VCInfo vcinfo = VCMgr.Instance.GetInfo((byte)(i2 - 1));
                m_CrownItems[i2].SetCrownItem(crowns[i2 - 1], (byte)(i2 - 1));
            }
        }
        else
        {
            for (byte i2 = 0; i2 < count; i2++)
            {
                m_CrownItems[i2].SetCrownItem(crowns[i2], i2);
            }
        }
        CrownGrid.Reposition();
    }
    #endregion

    #region 구매 이벤트 감시 + 구매 관련
    /// <summary>
    /// Cancel leaves m_InAppInfo as it is; the next successful click overwrites it.
    /// </summary>
    void OnBuyActionCancel()
    {
    }

    void OnBuyActionFunc()
    {
        // Nothing is sent unless a click has stored an offer.
        if (m_InAppInfo == null)
            return;
		
        // The loading overlay stays up until UpdateState hides it after bTownUIUpdate is raised.
        UIStateMachine.StaticUIMachine.Loading.gameObject.SetActive(true);

        INAPTableProto.InApprotoInfo info = m_InAppInfo;

        m_nCurrentCnt = 0;

        // Raised for every purchase sent from here, not only for draws.
        cPersistData.Instance.bGachaShow = true;

        // Captures the owned amount before the purchase, matched to the offer's group.
        switch (info.m_CDGroup)
        {
            case eCDGroup.Potion:           m_nCurrentCnt = ZenriMexMgr.MyUser.stackItem.Potion;            break;
            case eCDGroup.ResScroll:        m_nCurrentCnt = ZenriMexMgr.MyUser.stackItem.ResScroll;         break;
            case eCDGroup.PartyResSCroll:   m_nCurrentCnt = ZenriMexMgr.MyUser.stackItem.PartyResScroll;    break;
            case eCDGroup.Mana:             m_nCurrentCnt = ZenriMexMgr.MyUser.mana.CurMana;                break;
            case eCDGroup.Ticket:           m_nCurrentCnt = ZenriMexMgr.MyUser.mana.CurTicket;              break;
            case eCDGroup.BuySummonInven:   m_nCurrentCnt = ZenriMexMgr.MyUser.SummonInven.InvenCnt;        break;
            case eCDGroup.BuyItemInven:     m_nCurrentCnt = ZenriMexMgr.MyUser.ItemInven.invenCount;        break;
        }
		
        // Codes 1 and 3 are single summons (crown and discounted) that pass the tutorial flag,
        // while codes 2 and 4 send their own code for ten draws. Code 5 and code 19 are item draws
        // paid in crowns and friend points, code 18 is the friend-point summon, and every other
        // code buys a stack item.
        switch (info.m_CDCode)
        {
            case 1:     ArdorServerCaller.Instance.C2S_GachaSummons(GachaType.Cash, MyQuestMgr.Instance.NowTutorialPlaying); m_bCashDraw = true;          break;
            case 2:     ArdorServerCaller.Instance.C2S_GachaTenSummons(info.m_CDCode);                                      break;
            case 3:     ArdorServerCaller.Instance.C2S_GachaSummons(GachaType.ConDisCash, MyQuestMgr.Instance.NowTutorialPlaying);    break;
            case 4:     ArdorServerCaller.Instance.C2S_GachaTenSummons(info.m_CDCode);                                      break;
            case 5:     ArdorServerCaller.Instance.C2S_ItemGacha(GachaType.Cash);                                           break;
            case 18:    
                {
                    ArdorServerCaller.Instance.C2S_GachaSummons(GachaType.FriendPoint, MyQuestMgr.Instance.NowTutorialPlaying);
                    m_bCashDraw = false;
                } 
                break;
            case 19:
                {
                    ArdorServerCaller.Instance.C2S_ItemGacha(GachaType.FriendPoint);
                }
                break;
            default:    ArdorServerCaller.Instance.C2S_BuyStackItem(info.m_CDCode); break;
        }
    }

    /// <summary>
    /// Right-button target of the crown shortfall popup. It switches to the Cash tab by storing the
    /// state and re-running toggle setup and selection.
    /// </summary>
    public void MoveCash()
    {
        UIStateMachine.StaticUIMachine.TownUI.StoreState = eStoreState.Cash;

        CategorySet();
        CategorySelect();
    }

    /// <summary>
    /// Right-button target of the gold shortfall popup, which switches to the Gold tab in the same
    /// way.
    /// </summary>
    public void MoveGold()
    {
        UIStateMachine.StaticUIMachine.TownUI.StoreState = eStoreState.Gold;

        CategorySet();
        CategorySelect();
    }

    /// <summary>
    /// Returns true when the user can pay, or when the currency type is not Cash, Gold or FPoint.
    /// Only a price above the balance fails: with 100 gold, a price of 100 passes and 101 shows the
    /// popup. Cash and Gold failures offer a button to the matching tab, while FPoint offers only
    /// Close.
    /// </summary>
    bool CheckPriceVaue(INAPTableProto.eCDType type, int price)
    {
        User User = ZenriMexMgr.MyUser;

        // Clearing here also wipes callbacks left by an earlier popup before any shortfall popup
        // is built.
        popUpSet.NullSet();
        string content = string.Empty;
        switch (type)
        {
            case INAPTableProto.eCDType.Cash:
                {
                    if (price > User.Cash)
                    {
                        popUpSet.TitleText = LocalizeArdor.GetUIString("BUY_WANT_CASH_TITLE", "UI_ST");
                        popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CANCEL", "UI_ST");
                        popUpSet.RightText = LocalizeArdor.GetUIString("BUTTON_MOVE", "UI_ST");
                        popUpSet.RightFunc = MoveCash;
                        content = LocalizeArdor.GetUIString("BUY_WANT_CASH_INFO", "UI_ST");
                        UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popUpSet, content.Replace("\\n", "\n"));

                        return false;
                    }
                }
                break;

            case INAPTableProto.eCDType.Gold:
                {
                    if (price > User.Gold)
                    {
                        popUpSet.TitleText = LocalizeArdor.GetUIString("BUY_WANT_GOLD_TITLE", "UI_ST");
                        popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CANCEL", "UI_ST");
                        popUpSet.RightText = LocalizeArdor.GetUIString("BUTTON_MOVE", "UI_ST");
                        popUpSet.RightFunc = MoveGold;
                        content = LocalizeArdor.GetUIString("BUY_WANT_GOLD_INFO", "UI_ST");
                        UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popUpSet, content.Replace("\\n", "\n"));

                        return false;
                    }
                }
                break;
            case INAPTableProto.eCDType.FPoint:
                {
                    if (price > User.FPoint)
                    {
                        popUpSet.TitleText = LocalizeArdor.GetUIString("BUY_WANT_FPOINT_TITLE", "UI_ST");
                        popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");
                        content = LocalizeArdor.GetUIString("BUY_WANT_FPOINT_INFO", "UI_ST");
                        UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popUpSet, content.Replace("\\n", "\n"));
                        return false;
                    }
                }
                break;
        }

        return true;
    }
    #endregion

    /// <summary>
    /// Returns to the screen the store was opened from. Each branch clears the flag it checked.
    /// </summary>
    void CloseBtn()
    {
        // Switches the town menu back to its current state before any return popup opens.
        m_Machine.TownUI.CheageMenuState(UIStateMachine.StaticUIMachine.TownUI.CurUIState);
        // Undoes the tab lock that EnterState applies for the dungeon entry.
        for (byte i = 0; i < CategoryToggles.Length; i++)
        {
            CategoryWidget[i].alpha = 1;
            CategoryToggles[i].enabled = true;
        }

        // Only the first matching flag is handled, in the order dungeon, PVE, wave. If none is
        // set, no popup opens and the path entry is not removed here.
        if (m_Machine.TownUI.m_bDungeonStoreSet == true)
        {
            UIStateMachine.ShowPopup("InDungeonView", UIStateMachine.StaticUIMachine.rootPopupCommon.transform, 8);
            UIStateMachine.StaticUIMachine.TownUI.m_bDungeonStoreSet = false;
            UIStateMachine.StaticUIMachine.RemovePath(this.gameObject);
        }
        else if (m_Machine.TownUI.m_bPVESet == true)
        {
            UIStateMachine.ShowPopup("InAdventurePveUI", UIStateMachine.StaticUIMachine.rootPopupCommon.transform, 68);
            UIStateMachine.StaticUIMachine.TownUI.m_bPVESet = false;
            UIStateMachine.StaticUIMachine.RemovePath(this.gameObject);
        }
        else if (m_Machine.TownUI.m_bWAVESet == true)
        {
            UIStateMachine.ShowPopup("InAdventureWave", UIStateMachine.StaticUIMachine.rootPopupCommon.transform, 78);
            UIStateMachine.StaticUIMachine.TownUI.m_bWAVESet = false;
            UIStateMachine.StaticUIMachine.RemovePath(this.gameObject);
        }
    }

    /// <summary>
    /// Hides the state machine's fade overlay.
    /// </summary>
    void FadeEnable()
    {
        UIStateMachine.StaticUIMachine.FadeEvent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Starts fully transparent, waits 0.2 s of scaled time, then raises alpha by unscaled frame
    /// time over about one second. For example, 0.5 s into the ramp the alpha is about 0.5.
    /// </summary>
    IEnumerator AcitveEnablePlay()
    {
        float passT = 0.0f;
        float loopT = 1.0f;
        m_widget.alpha = 0.0f;

        yield return new WaitForSeconds(0.2f);

        while (passT < loopT)
        {
            m_widget.alpha = passT;
            passT += RealTime.deltaTime;
            yield return null;
        }
        // Set exactly to 1, because the loop exits with alpha just below 1.
        m_widget.alpha = 1.0f;
    }
}
