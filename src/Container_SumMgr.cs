/*
 * Drives the summon management screen for one target summon, which has four panels: build-up,
 * skill-up, evolve and compose. EnterState stores the target and runs Init to borrow the town's
 * shared credit bar and inventory. TargetInvenSet then asks the user object which tabs the summon
 * may use and opens the first usable one. Tab taps come back through InvenTapFunc, which shows one
 * panel and records it in m_SumState. Update, EventAnimFunc and BackaToReinforce all work from
 * that recorded state.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using ZenriMex;

//################################################//
public class Container_SumMgr : UIStateActor
{
	#region [VARIABLE]
	/// <summary>
	/// The numeric order matters: BuildUp through Compose are 1 to 4, and subtracting one gives the
	/// inventory tab index passed to TapInit, so Compose maps to tab 3.
	/// </summary>
	public enum eSumMgrState { None, BuildUp, SkillUp, Evolve, Compose };
	public UIToggle[] Categorys;
	public Animation[] CategoryAnim;
	[HideInInspector] public UIWidget m_widget;
	//UI Class
	private TownCredit m_credit;
	/// <summary>
	/// Both m_credit and m_inven are shared objects taken from TownUI in Init, not created here;
	/// m_inven stays null until Init first runs.
	/// </summary>
	private TownInven m_inven;
	//State Class
	public InSumMgrReinforce	ReinforceClass;
	public InSumMgrReinforceSkill SkillClass;
	/// <summary>
	/// Hidden on every Init; while its object is active, EventAnimFunc sends build-up animations to
	/// it instead of ReinforceClass.
	/// </summary>
	public InSumMgrReinforceOver OverReinforce;
	public InSumMgrEvolve		EvolveSumClass;
	public InSumMgrCompose		ComposeSumClass;

	public UIPanel AnimPanel;
	public UIPanel RightPanel;
	//Help Info
	public GameObject		SkillInfoObj;
	public GameObject		HelpInfo;
	/// <summary>
	/// Both panels are created from their prefabs on first use and reused after that; opening one
	/// closes the other if it is showing.
	/// </summary>
	private InRightSkillInfo m_SkillInfo;
	private InRightHelpInfo m_HelpInfo;
		
	[HideInInspector] public Summons TargetSummon;
	/// <summary>
	/// Records which panel has been loaded for the target; Init resets it to None so the first tab
	/// selection after entry always loads its panel.
	/// </summary>
	private eSumMgrState m_SumState;
	//Size Effect
	public GameObject Target_Effect;
	public GameObject Other_Effect;
	#endregion [/VARIABLE]

	#region [PROPERTY]
	public TownInven ReadSummonInven{get{ return m_inven;}}
	#endregion [/PROPERTY]

	#region [UIStateActor Inherit]
	/// <summary>
	/// Init must run before TargetInvenSet, because TargetInvenSet calls m_inven, which Init
	/// assigns. Example: if build-up is blocked but skill-up is allowed, state is SkillUp (2) and
	/// tab 1 opens; if nothing is allowed or there is no target, tab 0 opens.
	/// </summary>
	public override void EnterState(eUIState key, object arg1 = null, object arg2 = null)
	{
		base.EnterState (key, arg1, arg2);
		NGUITools.SetActive(this.gameObject, true);
		UIStateMachine.StaticUIMachine.AddPath(this.gameObject, new Action[]{CloseBtn});
		Summons target;
		if(arg1 != null)
		{
			target = (Summons)arg1;
			TargetSummon = target;
		}
		else
		{
			TargetSummon = null;
		}
		Init();
		eSumMgrState state = eSumMgrState.None;
		TargetInvenSet(out state);
		
		if(state != eSumMgrState.None)
		{
			m_inven.TapInit((int)state - 1);
		}
		else
		{
			m_inven.TapInit(0);
		}
	}
	
	public override void ExitState ()
	{
		TargetSummon = null;
		UIStateMachine.StaticUIMachine.TownUI.SumMgrTarget = null;
		UIStateMachine.StaticUIMachine.RemovePath(this.gameObject);
		UIStateMachine.StaticUIMachine.ContainerIngBack(false, 0.1f);
		NGUITools.SetActive(m_inven.gameObject, false);
		base.ExitState ();
	}
	
	public override void UpdateState ()
	{
	}
	#endregion	
	
	/// <summary>
	/// Each check returns a code that is cast to byte. Zero or a listed code keeps the tab enabled:
	/// 4 for build-up, 2 or 6 for skill-up, 7 for evolve and compose; any other code disables it.
	/// The first enabled tab in enum order becomes _state. The early returns leave _state as None
	/// and skip InventoryTapEnable, so the tab flags keep whatever they were.
	/// </summary>
	void TargetInvenSet(out eSumMgrState _state)
	{
		_state = eSumMgrState.None;
		if(TargetSummon == null)
			return;
		if(ZenriMexMgr.ModeID == ClientMode.None)
			return;
			
		User cur = ZenriMexMgr.MyUser;
		
		short enableLimit = 0;
		int needGold = 0;
		int remainGold = 0;
		byte isEnableLimitBreak = 0;
		bool[] bEnableInven = new bool[]{true, true, true, true};
		
		//강화
		isEnableLimitBreak = (byte)cur.IsEnableReinforceSummons(TargetSummon.OID, new ulong[0], out enableLimit, out needGold, false);
		if(isEnableLimitBreak > 0 && isEnableLimitBreak != 4)
		{
			bEnableInven[0]=false;
		}
		else
		{
			if(_state == eSumMgrState.None)
				_state = eSumMgrState.BuildUp;
		}
		
		//스킬
		needGold = 0;
		short needSkillPoint = 0;
		isEnableLimitBreak = (byte)cur.IsEnableSkillUp(TargetSummon.OID, new ulong[0], out needSkillPoint, out needGold, false);
		if(isEnableLimitBreak > 0 && isEnableLimitBreak != 2 && isEnableLimitBreak != 6)
		{
			bEnableInven[1] = false;
		}
		else
		{
		    // Even when the skill-up check passes, a summon with an ElementReinforce element gets
		    // this tab disabled, so it cannot become the opening tab.
		    if (OrAttributeWhale(TargetSummon))
		     {
		         bEnableInven[1] = false;
		     }else
              {
		          if (_state == eSumMgrState.None)
                     _state = eSumMgrState.SkillUp;
		     }
		}
		
		needGold = 0;
		isEnableLimitBreak = (byte)cur.IsFusionSummon(TargetSummon.OID, out needGold);
		if(isEnableLimitBreak > 0 && isEnableLimitBreak != 7)
		{
			bEnableInven[2]=false;
		}
		else
		{
			if(_state == eSumMgrState.None)
				_state = eSumMgrState.Evolve;
		}
		
		needGold = 0;
		isEnableLimitBreak = (byte)cur.IsRandomFusionSummon(TargetSummon.OID, out needGold);
		if(isEnableLimitBreak > 0 && isEnableLimitBreak != 7)
		{
			bEnableInven[3]=false;
		}
		else
		{
		     if (OrAttributeWhale(TargetSummon))
		     {
		         bEnableInven[3] = false;
		     }else
              {
			    if(_state == eSumMgrState.None)
				       _state = eSumMgrState.Compose;
			   }
		}
		
		m_inven.InventoryTapEnable(bEnableInven);
	}
	
	/// <summary>
	/// Polls the shared refresh flag on each frame. When the flag is set, it reloads the panel for
	/// m_SumState, refreshes credits, hides the loading overlay and clears the flag, so this runs
	/// once per request. With m_SumState None, no panel is reloaded. TownCredit.Update also reads
	/// this flag, so which of the two sees it depends on script update order.
	/// </summary>
	void Update()
	{
		if(GlobalData.Instance.bTownUIUpdate)
		{
			switch(m_SumState)
			{
			case eSumMgrState.BuildUp: 	ReinforceClass.SetReinforce(TargetSummon); 		break;
			case eSumMgrState.SkillUp: 	SkillClass.SetSkillLv(TargetSummon);	break;
			case eSumMgrState.Evolve:  	EvolveSumClass.SetEvolve(TargetSummon);	break;
			case eSumMgrState.Compose: 	ComposeSumClass.SetCompose(TargetSummon);	break;
			}
			m_credit.CreditUpdate();
			//Show UI
			NGUITools.SetActive(UIStateMachine.StaticUIMachine.Loading.gameObject, false);
			GlobalData.Instance.bTownUIUpdate = false;
		}
	}
	
	/// <summary>
	/// Runs on every entry. Resetting m_SumState means InvenTapFunc calls the panel setter even
	/// when the same tab as the previous visit is selected.
	/// </summary>
	private void Init()
	{
		NGUITools.SetActive(this.gameObject, true);
		if(m_widget == null)
		{
			m_widget = this.GetComponent<UIWidget>();
			m_widget.SetAnchor(UIStateMachine.StaticUIMachine.root.gameObject);
		}
		ReinforceClass.m_SumMgr = this;
		SkillClass.m_SumMgr = this;
		EvolveSumClass.m_SumMgr = this;
		ComposeSumClass.m_SumMgr = this;
		
		m_SumState = eSumMgrState.None;
		NGUITools.SetActive(OverReinforce.gameObject, false);
		
		//Credit
		m_credit = UIStateMachine.StaticUIMachine.TownUI.CommonCredit;
		m_credit.TitleSet(true, LocalizeArdor.GetUIString("CREDIT_SUMMGR", "UI_ST"), CloseBtn);
		
		//Inventry
		m_inven = UIStateMachine.StaticUIMachine.TownUI.CommonInven;
		// Assigning the callback replaces any tab callback another screen installed on the shared
		// inventory.
		m_inven.m_TapFunc = InvenTapFunc;
		m_inven.ActiveAnim(true);
		
		//Town Menu
		UIStateMachine.StaticUIMachine.TownUI.TownBtnMgr.TownMenuSide(true);
		UIStateMachine.StaticUIMachine.TownUI.TownBtnMgr.LeftMenuSet();
		UIStateMachine.StaticUIMachine.ContainerIngBack(true, 0.1f);
		
		if(Actor.ControlActor != null)
			Actor.ControlActor.ChangeState(eActorStateID.UIMode);
		
		StartCoroutine("AcitveEnablePlay");
	}

	/// <summary>
	/// Hides all four panels, then shows the one that matches the inventory mode; a mode outside
	/// these four leaves them all hidden and m_SumState unchanged. The setter runs only when the
	/// mode differs from m_SumState, so tapping the current tab again does not reload it.
	/// </summary>
	private void InvenTapFunc()
	{	
		NGUITools.SetActive(ReinforceClass.gameObject, false);
		NGUITools.SetActive(SkillClass.gameObject, false);
		NGUITools.SetActive(EvolveSumClass.gameObject, false);
		NGUITools.SetActive(ComposeSumClass.gameObject, false);
		
		switch(m_inven.eInven)
		{
		case TownInven.eInvenMode.Reinforce:
			NGUITools.SetActive(ReinforceClass.gameObject, true);
			if(m_SumState != eSumMgrState.BuildUp)
			{
				ReinforceClass.SetReinforce(TargetSummon); 	
				m_SumState = eSumMgrState.BuildUp;  
			}
			break;
		case TownInven.eInvenMode.SkillUp:
			NGUITools.SetActive(SkillClass.gameObject, true);
			if(m_SumState != eSumMgrState.SkillUp)
			{
				SkillClass.SetSkillLv(TargetSummon); 	
				m_SumState = eSumMgrState.SkillUp;  
			}
			break;
		case TownInven.eInvenMode.Evolve:
			NGUITools.SetActive(EvolveSumClass.gameObject, true);
			if(m_SumState != eSumMgrState.Evolve)
			{
				EvolveSumClass.SetEvolve(TargetSummon); 	
				m_SumState = eSumMgrState.Evolve;  
			}
			break;
		case TownInven.eInvenMode.Compose:
			NGUITools.SetActive(ComposeSumClass.gameObject, true);
			if(m_SumState != eSumMgrState.Compose)
			{
				ComposeSumClass.SetCompose(TargetSummon); 	
				m_SumState = eSumMgrState.Compose;  
			}
			break;
		}
	}
	
	
	private void CloseBtn()
	{
		UIStateMachine.StaticUIMachine.TownUI.CheageMenuState(eUIState.TW_Character, null, null);
	}

	/// <summary>
	/// Closes an open skill info panel first, then forwards the request to the panel for
	/// m_SumState. A null s is passed through unchanged, and with m_SumState None nothing is
	/// forwarded.
	/// </summary>
	public void EventAnimFunc(Summons s = null)
	{
		if(m_SkillInfo != null && m_SkillInfo.gameObject.activeSelf)
		{
			m_SkillInfo.CloseFunc();
		}
		switch(m_SumState)
		{
		case eSumMgrState.BuildUp:
			if(OverReinforce.gameObject.activeSelf)
			{
				OverReinforce.SetAnimFunc();
	    	}
			else
			{
				ReinforceClass.SetAnimFunc(s);
			}
			break;
		case eSumMgrState.SkillUp:
			SkillClass.SetAnimFunc(s);
			break;
		case eSumMgrState.Evolve:
			EvolveSumClass.SetAnimFunc(s);
			break;
		case eSumMgrState.Compose:
			ComposeSumClass.SetAnimFunc(s);
			break;
		}
	}
	
	/// <summary>
	/// Holds the widget fully transparent for 0.2 s, then sets alpha to the elapsed time over about
	/// one second; at 60 fps each frame adds about 0.017. The loop stops just below 1, so alpha is
	/// set to 1 explicitly afterwards.
	/// </summary>
	IEnumerator AcitveEnablePlay()
	{
		float passT = 0f;
		float loopT = 1f;
		m_widget.alpha = 0;
		
		yield return new WaitForSeconds(0.2f);
		while(passT < loopT)
		{
			m_widget.alpha = passT;
			passT+=Time.deltaTime;
			
			yield return null;
		}
		m_widget.alpha = 1;
	}
	
	public void SkillInfo(int kindID, int skillLv, Summons summon)
	{
		if(m_HelpInfo != null && m_HelpInfo.gameObject.activeSelf)
		{
			m_HelpInfo.CloseFunc();
		}
		
		if(m_SkillInfo == null)
		{
			GameObject Info = NGUITools.AddChild(RightPanel.gameObject, SkillInfoObj);
			m_SkillInfo = Info.GetComponent<InRightSkillInfo>();
			m_SkillInfo.transform.localPosition = SkillInfoObj.transform.localPosition;
		}
		m_SkillInfo.SetSummonSkillInfo(kindID, skillLv, true, summon);
	}
	
	//강화 도움말
	public void HelpReinforceFunc()
	{
		if(m_SkillInfo != null && m_SkillInfo.gameObject.activeSelf)
		{
			m_SkillInfo.CloseFunc();
		}
		
		// All three help functions share the same instance, created once under RightPanel; they
		// differ only in which HelpInfo_ method they call at the end.
		if(m_HelpInfo == null)
		{
			GameObject Info = NGUITools.AddChild(RightPanel.gameObject, HelpInfo);
			m_HelpInfo = Info.GetComponent<InRightHelpInfo>();
			m_HelpInfo.transform.localPosition = HelpInfo.transform.localPosition;
		}
		m_HelpInfo.HelpInfo_Reinforce();
	}
	//강화 스킬
	public void HelpReinforceSkillFunc()
	{
		if(m_SkillInfo != null && m_SkillInfo.gameObject.activeSelf)
		{
			m_SkillInfo.CloseFunc();
		}
		
		if(m_HelpInfo == null)
		{
			GameObject Info = NGUITools.AddChild(RightPanel.gameObject, HelpInfo);
			m_HelpInfo = Info.GetComponent<InRightHelpInfo>();
			m_HelpInfo.transform.localPosition = HelpInfo.transform.localPosition;
		}
		m_HelpInfo.HelpInfo_SkillReinforce();
	}
	//결합 진화
	public void HelpComposeEvolveFunc()
	{
		if(m_SkillInfo != null && m_SkillInfo.gameObject.activeSelf)
		{
			m_SkillInfo.CloseFunc();
		}
		
		if(m_HelpInfo == null)
		{
			GameObject Info = NGUITools.AddChild(RightPanel.gameObject, HelpInfo);
			m_HelpInfo = Info.GetComponent<InRightHelpInfo>();
			m_HelpInfo.transform.localPosition = HelpInfo.transform.localPosition;
		}
		m_HelpInfo.HelpInfo_ComposeEvolve();
	}

	public void GotoGoldStore()
	{
		UIStateMachine.StaticUIMachine.TownUI.StoreState = Container_Store.eStoreState.Gold;
		UIStateMachine.StaticUIMachine.TownUI.CheageMenuState(eUIState.TW_Store, null, null);
	}
	
	/// <summary>
	/// Re-runs the tab eligibility checks and reopens the first usable tab, using the same
	/// state-to-tab mapping as EnterState; m_SumState is not reset here.
	/// </summary>
	public void BackaToReinforce()
	{
		eSumMgrState reinforeState = eSumMgrState.None;
		TargetInvenSet(out reinforeState);
		if(reinforeState != eSumMgrState.None)
		{
			m_inven.TapInit((int)reinforeState - 1);
		}
		else
		{
			m_inven.TapInit(0);
		}
	}
	
    /// <summary>
     /// 돌변 종족&속성 체크 함수
     /// </summary>
    public bool OrAttributeWhale(Summons summon)
    {
        bool OrCheck = false;

        // Returns true only for the six ElementReinforce elements and false for any other element;
        // the skill-up and compose checks use it to block such summons.
        switch(summon.element)
        {
            case eElement.Water_ElementReinforce:
            case eElement.Fire_ElementReinforce:
            case eElement.Wind_ElementReinforce:
            case eElement.Earth_ElementReinforce:
            case eElement.Dark_ElementReinforce:
            case eElement.Light_ElementReinforce:
                 OrCheck = true;
                break;
        }
        return OrCheck;
    }
}
