/*
 * Keeps the town resource bar in step with the user: ticket, mana, gold, cash and, in the store,
 * friend points. Start wires the shop and exit buttons and fills the values once. Update then
 * shows the regen timers and refreshes when a countdown reaches zero or the shared refresh flag is
 * set. CreditUpdate does the actual capped writes. Screens call TitleSet to set the title and the
 * exit callback, which also starts the title intro animation.
 */
using UnityEngine;
using System;
using System.Collections;

public class TownCredit : MonoBehaviour {
    public UILabel TicketValue;
    public UILabel TicketReTime;
    public UILabel TicketMax;
    public UIButton TicketShopBtn;
    public UILabel ManaValue;
    public UILabel ManaReTime;
    public UILabel ManaMax;
    public UIButton ManaShopBtn;
	public UILabel GoldValue;
	public UIButton GoldShopBtn;
	
	public GameObject FriendParent;
	public UILabel FriendValue;
	
	public UILabel CashValue;
	public UIButton CashShopBtn;
	
	public UIButton BtnExit;
	
	public GameObject goNaviAnim;
	private Animation NaviAnim;
	public UILabel NaviText;
	
	public delegate void ExitFunc();
	/// <summary>
	/// Set only through TitleSet and cleared on every call to it, so an inactive title leaves no
	/// exit action.
	/// </summary>
	private ExitFunc exitFunc;
	
	private UIWidget m_widget;
	private bool m_bIntroAnim;
	  	
	public bool IntroAnimPlay { get{ return m_bIntroAnim; } }
	
    /// <summary>
    /// Returns null whenever the client mode is None, so callers must check it before reading user
    /// data.
    /// </summary>
    private ZenriMex.User user
    {
        get 
        {
            if (ZenriMex.ZenriMexMgr.ModeID == ZenriMex.ClientMode.None)
				return null;
			  
			return ZenriMex.ZenriMexMgr.MyUser;
        }
    }
	
	// Use this for initialization
	void Start () {
		if(goNaviAnim != null)
		{
			NaviAnim = goNaviAnim.GetComponent<Animation>();
		}
			
		EventDelegate.Set(CashShopBtn.onClick, GotoCashShop);
		EventDelegate.Set(GoldShopBtn.onClick, GoToGoldShop);
		EventDelegate.Set(TicketShopBtn.onClick, GoToTicketShop);
		EventDelegate.Set(ManaShopBtn.onClick, GoToTokenShop);
		EventDelegate.Set(BtnExit.onClick, ExitFuncAction);
		
		CreditUpdate();
	}
	
	void Update () {
		
		if(ZenriMex.ZenriMexMgr.ModeID == ZenriMex.ClientMode.None)
			return;
		
		if(user == null)
        	return;
        

        if (user.mana.CurTicket < user.mana.MaxMana)
        {
            if (!TicketReTime.gameObject.activeSelf)
            {
                NGUITools.SetActive(TicketReTime.gameObject, true);
            }
            // The format has no zero padding: 5 minutes 7 seconds shows as 5:7.
            TicketReTime.text = string.Format("{0}:{1}", user.mana.RemainRegenTime.Minutes, user.mana.RemainRegenTime.Seconds);
        }
        else 
        {
            if (TicketReTime.gameObject.activeSelf)
            {
                NGUITools.SetActive(TicketReTime.gameObject, false);
            }
        }

        if (user.mana.CurMana < user.mana.MaxMana)
        {
            if (!ManaReTime.gameObject.activeSelf)
            {
                NGUITools.SetActive(ManaReTime.gameObject, true);
            }
            ManaReTime.text = string.Format("{0}:{1}", user.mana.RemainRegenTime.Minutes, user.mana.RemainRegenTime.Seconds);
        }
        else 
        {
            if (ManaReTime.gameObject.activeSelf)
            {
                NGUITools.SetActive(ManaReTime.gameObject, false);
            }
        }
		
		// Friend points are shown only while the store is the current UI state.
		if(UIStateMachine.StaticUIMachine.NowUIStateKey == eUIState.TW_Store)
		{
			if(!FriendParent.activeSelf)
			{
				NGUITools.SetActive(FriendParent, true);
			}
			FriendValue.text = string.Format("{0:n0}", user.FPoint);
		}
		else 
		{
            if (FriendParent.activeSelf)
            {
                NGUITools.SetActive(FriendParent, false);
            }
        }
		
        // Only Minutes and Seconds are checked, so CreditUpdate runs on each frame while both sit
        // at zero or below.
        TimeSpan updateTime = user.mana.RemainRegenTime;
        if (updateTime.Minutes <= 0)
        {
            if (user.mana.RemainRegenTime.Seconds <= 0)
            {
				CreditUpdate();
            }
        }

        if (GlobalData.Instance.bTownUIUpdate)
        {
            CreditUpdate();
        }
	}
	
	/// <summary>
	/// Tickets and mana are capped at 999 for display, gold at 999,999,999 and cash at 999,999,
	/// with thousands grouping; for example, 1234567 gold shows as 1,234,567 in a culture that uses
	/// commas. With no user, or with mode None, fixed placeholder values are written instead.
	/// </summary>
	public void CreditUpdate()
	{
        if (ZenriMex.ZenriMexMgr.ModeID != ZenriMex.ClientMode.None)
        {
            if (user != null)
            {
                if (user.mana.CurTicket > 999)
                    TicketValue.text = "999";
                else
                    TicketValue.text = user.mana.CurTicket.ToString();
                if (user.mana.CurMana > 999)
                    ManaValue.text = "999";
                else
                    ManaValue.text = user.mana.CurMana.ToString();
                TicketMax.text = "max " + user.mana.MaxMana.ToString();
                ManaMax.text = "max " + user.mana.MaxMana.ToString();
                if (user.Gold <= 999999999)
                    GoldValue.text = string.Format("{0:n0}", user.Gold);
                else
                    GoldValue.text = string.Format("{0:n0}", 999999999);
				if(user.Cash <= 999999)
					CashValue.text = string.Format("{0:n0}", user.Cash);
				else
					CashValue.text = string.Format("{0:n0}", 999999);
            }
            else
            {
                TicketValue.text = "999";
                ManaValue.text = "999";
                GoldValue.text = string.Format("{0:n0}", 999999);
                CashValue.text = string.Format("{0:n0}", 999999);
            }
        }
        else
        {
            TicketValue.text = "999";
            ManaValue.text = "999";
            GoldValue.text = string.Format("{0:n0}", 999999);
            CashValue.text = string.Format("{0:n0}", 999999);
        }
	}
	
	private void ExitFuncAction()
	{
		if(exitFunc != null)
		{
			exitFunc();
		}
	}
	
	private void GotoCashShop()
	{
		UIStateMachine.StaticUIMachine.TownUI.StoreState = Container_Store.eStoreState.Cash;
		UIStateMachine.StaticUIMachine.TownUI.CheageMenuState(eUIState.TW_Store, null, null);
	}
	
	private void GoToGoldShop()
	{
		UIStateMachine.StaticUIMachine.TownUI.StoreState = Container_Store.eStoreState.Gold;
		UIStateMachine.StaticUIMachine.TownUI.CheageMenuState(eUIState.TW_Store, null, null);
	}
	
	/// <summary>
	/// The ticket and mana buttons both open the store on the same TokenTicket tab.
	/// </summary>
	private void GoToTicketShop()
	{
		UIStateMachine.StaticUIMachine.TownUI.StoreState = Container_Store.eStoreState.TokenTicket;
		UIStateMachine.StaticUIMachine.TownUI.CheageMenuState(eUIState.TW_Store, null, null);
	}
	private void GoToTokenShop()
	{
		UIStateMachine.StaticUIMachine.TownUI.StoreState = Container_Store.eStoreState.TokenTicket;
		UIStateMachine.StaticUIMachine.TownUI.CheageMenuState(eUIState.TW_Store, null, null);
	}
	
	/// <summary>
	/// exitFunc is cleared first and is stored only when active is true. The intro animation starts
	/// only for an active bar with a non-empty title, and any run already pending is stopped first
	/// so two runs never overlap. Whenever a title is given, the container backing follows active.
	/// </summary>
	public void TitleSet(bool active, string title = "", ExitFunc func = null)
	{
		NaviText.text = title;
		BtnExit.gameObject.SetActive(active);
		goNaviAnim.SetActive(false);
		exitFunc = null;
		if(active)
		{
			exitFunc = func;
			if(!string.IsNullOrEmpty(title))
			{
				StopCoroutine("NaviAnimPlay");
				StartCoroutine("NaviAnimPlay", 0.1f);
			}
		}
		if(!string.IsNullOrEmpty(title))
		{
			UIStateMachine.StaticUIMachine.ContainerIngBack(active, 0.1f);
		}
		
	}
	
	/// <summary>
	/// Waits waitT seconds, shows the title object, then tries to play the intro clip each frame
	/// until Animation.Play reports success.
	/// </summary>
	IEnumerator NaviAnimPlay(float waitT)
	{
		yield return new WaitForSeconds(waitT);
		goNaviAnim.SetActive(true);
		do
		{
			yield return null;	
		}
		while(!NaviAnim.Play("NaviIntro1"));
	}
	
	public GameObject m_ShoptoCash;
	public void ShoptoCashEnable(bool active)
	{
		NGUITools.SetActive(m_ShoptoCash, active);
	}
	
}
