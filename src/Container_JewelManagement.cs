/*
 * Runs a jewel screen with three modes, picked by toggles: reinforce, evolve and create. Choosing
 * a tab shows that mode's container and refills the inventory list with the container's IconClick
 * as the selection callback. It also stores in m_BtnEvent the handler that the main button runs.
 * Each handler compares gold with the running cost, asks for confirmation, sets m_bPreventClick
 * and sends a server request. The ReceivedData methods then play an animation coroutine, show the
 * result and swap the complete button for OK, and a later tap or JewelManagementWindowInit resets
 * the current mode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Container_JewelManagement : UIStateActor {
	public InJewelInvenCtrl m_InJewelInvenCtrl;

	public JewelContainer_Create m_JewelContainer_Create;

	public JewelContainer_STR m_JewelContainer_STR;

	public JewelContainer_Evol m_JewelContainer_Evol;

	/// <summary>
	/// Tab toggles: TapFunc maps index 0 to reinforce, 1 to evolve and 2 to create, and InitToggle
	/// turns index 0 on.
	/// </summary>
	public UIToggle[] m_Toggle;

	/// <summary>
	/// Shows m_iCostVal, the running total that ChangeBtnCost builds up.
	/// </summary>
	public UILabel m_ulBtnCost;

	public UILabel m_ulBtnTitle;

	/// <summary>
	/// Result animations, one per mode; while any of their objects is active, IsAbleClickJewel
	/// returns false.
	/// </summary>
	public JewelAnimCtrl m_aniSTR;
	public JewelAnimCtrl m_aniEvol;
	public JewelAnimCtrl m_aniCreate;

	/// <summary>
	/// BtnShow keeps exactly one of these two active: complete before a result arrives, OK after
	/// it.
	/// </summary>
	public GameObject m_goBtnComplete;
	public GameObject m_goBtnOK;

	public UISprite m_usFirstTabSprite;

	public GameObject m_goJeewlIcon;
	public GameObject m_goTargetParent;

	/// <summary>
	/// Instantiated once from m_goJeewlIcon under m_goTargetParent by SetTargetJewelIcon, then
	/// reused.
	/// </summary>
	private InJewelIcon m_goTargetJewel;
	/// <summary>
	/// Shared scratch buffer for titles and messages; every user clears it before appending, so no
	/// text carries over between calls.
	/// </summary>
	public System.Text.StringBuilder m_txt = new System.Text.StringBuilder();

	/// <summary>
	/// OID of the gem last sent for reinforcement, so jewelReinforceReEquip can reselect it; 0
	/// means nothing pending.
	/// </summary>
	private ulong m_curReinTarget = 0;

#region popuptext
	private CommonPopUp.PopupSet popUpSet = new CommonPopUp.PopupSet();
#endregion

	/// <summary>
	/// Gold each handler compares with the user's gold; ChangeBtnCost adds to it and the reset
	/// paths set it back to 0.
	/// </summary>
	int m_iCostVal;

	/// <summary>
	/// Handler the main button runs through OnClickBtn; it is replaced whenever a tab is chosen or
	/// Init runs.
	/// </summary>
	private System.Action m_BtnEvent;
	private eJewelManagementType m_CurJewelManagementType;

	private int m_iCallCnt;
	/// <summary>
	/// Set when a request goes to the server and cleared by the reset paths; while true and OK is
	/// showing, a tab tap only resets the current mode.
	/// </summary>
	private bool m_bPreventClick;
	public bool PreventClick {
		get{ return m_bPreventClick; }
	}

	/// <summary>
	/// Every toggle's onChange goes to TapFunc, so switching tabs and the reset after a result
	/// share one entry point.
	/// </summary>
	protected new void Awake()
	{
		base.Awake();
		if(m_Toggle != null && m_Toggle.Length > 0){
			for(int i = 0; i < m_Toggle.Length; ++i)
				CommFunc.SetEventHandler(m_Toggle[i].onChange, TapFunc);
		}
		m_iCallCnt = -1;
		m_bPreventClick = false;

	}

	public override void EnterState(eUIState key, object arg1 = null, object arg2 = null)
	{
		// On entry the screen starts on the reinforce tab with zero cost, the complete button
		// shown and clicks allowed; the title bar's back action is CloseBtn.
		base.EnterState(key, arg1, arg2);
		TownCredit creditObj = UIStateMachine.StaticUIMachine.TownUI.CommonCredit;
		creditObj.goNaviAnim.SetActive(false);
		Init();
		BtnShow(false);
		m_ulBtnCost.text = "0";
		m_iCostVal = 0;
		m_bPreventClick = false;
		m_iCallCnt = 0;

		UIStateMachine.StaticUIMachine.TownUI.CommonCredit.TitleSet(true, string.Empty, CloseBtn);

	}

	void CloseBtn ()
	{
		UIStateMachine.StaticUIMachine.TownUI.CheageMenuState(eUIState.TW_Character, 1);
	}

	/// <summary>
	/// The title comes from whichever container is active, tested as create, then reinforce, then
	/// evolve; if none is active the label becomes empty.
	/// </summary>
	private void ChangeBtnTxt()
	{
		m_txt.Remove(0, m_txt.Length);
		if(m_JewelContainer_Create.gameObject.activeSelf){
			m_txt.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("JEWEL", "UI_ST"), LocalizeArdor.GetUIString("CREATE", "UI_ST"));

		}else if(m_JewelContainer_STR.gameObject.activeSelf){
			m_txt.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("JEWEL", "UI_ST"), LocalizeArdor.GetUIString("REINFORCE", "UI_ST"));
		}else if(m_JewelContainer_Evol.gameObject.activeSelf){
			m_txt.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("JEWEL", "UI_ST"), LocalizeArdor.GetUIString("EVOLVE", "UI_ST"));
		}
		m_ulBtnTitle.text = m_txt.ToString();
	}

	/// <summary>
	/// Adds val, which may be negative, to the total and formats it with thousands separators: 1200
	/// then 300 shows "1,500". Without a label the total is left unchanged.
	/// </summary>
	public void ChangeBtnCost(int val)
	{
		if(m_ulBtnCost == null)
			return;
		
		m_iCostVal += val;
		m_ulBtnCost.text = string.Format("{0:n0}", m_iCostVal);
	}

	void TapFunc()
	{
		// After a finished action, any toggle change resets the current mode and returns without
		// switching containers.
		if(m_bPreventClick && m_goBtnOK.gameObject.activeSelf){
			JewelManagementWindowInit();
			return;
		}
		
		// Every toggle whose value is true runs its case, so if several were true the last one
		// would decide the mode and handler.
		for(byte i = 0; i < m_Toggle.Length; ++i){
			if(m_Toggle[i].value == false)
				continue;

			switch(i){
			case 0:
				m_CurJewelManagementType = eJewelManagementType.REINFORCE;
				m_JewelContainer_STR.Show();
				m_InJewelInvenCtrl.OnShowJewelInven(eJewelManagementType.REINFORCE, m_JewelContainer_STR.IconClick);
				m_BtnEvent = JewelReinforceProcess;
				break;
			case 1:
				m_CurJewelManagementType = eJewelManagementType.EVOLUTION;
				m_JewelContainer_Evol.Show();
				m_InJewelInvenCtrl.OnShowJewelInven(eJewelManagementType.EVOLUTION, m_JewelContainer_Evol.IconClick);
				m_BtnEvent = JewelEvolutionProcess;
				break;
			case 2:
				m_CurJewelManagementType = eJewelManagementType.CREATE;
				// Create mode lists items instead of jewels, so the jewel list is emptied before
				// OnShowItemInven fills it.
				m_InJewelInvenCtrl.m_InJewelInvenItem.DeleteListViewItemAll();
				JewelCreateInit();
				m_JewelContainer_Create.Show();
				m_InJewelInvenCtrl.OnShowItemInven(m_JewelContainer_Create.IconClick);
				m_BtnEvent = OnClickJewelCreate;
				break;
			}
		}
		// Whichever mode was picked, the target icon is hidden and the title, button state, cost
		// label and total are reset.
		SetTargetJewelIcon();
		ChangeBtnTxt();
		BtnShow(false);
		CoinInit();
		m_bPreventClick = false;
		m_iCostVal = 0;
	}

	private void InitToggle()
	{
		for(byte i = 0; i < m_Toggle.Length; ++i){
			if(i == 0){
				// Only the first toggle is marked startsActive and turned on; the rest are turned
				// off.
				m_Toggle[i].startsActive = true;
				m_Toggle[i].value = true;
			}else{
				m_Toggle[i].value = false;
			}
		}
	}

	public override void ExitState()
	{
		base.ExitState();
		// Removes this screen from the machine's path before the background change.
		UIStateMachine.StaticUIMachine.RemovePath(gameObject);
		UIStateMachine.StaticUIMachine.ContainerIngBack(false, 0.1f);
	}

	public void Init()
	{
		// Reinforce is the default mode. Its container, inventory list and button handler are set
		// up directly, without going through TapFunc.
		InitToggle();
		ContentsInit();
		ActiveEffectAnim(false);
		SetTargetJewelIcon();
		m_JewelContainer_STR.Show();
		m_InJewelInvenCtrl.OnShowJewelInven(eJewelManagementType.REINFORCE, m_JewelContainer_STR.IconClick);
		m_BtnEvent = JewelReinforceProcess;
	}

	/// <summary>
	/// Resets all three containers and the inventory, whatever tab is current.
	/// </summary>
	public void ContentsInit()
	{
		JewelReinforceInit();
		JewelCreateInit();
		JewelEvolInit();
		m_InJewelInvenCtrl.Init();
	}

	/// <summary>
	/// Resets only the current mode after a result. Reinforce and evolve call InsertIntoInven(0)
	/// before their Init so slot contents return to the list first; create re-inits and re-sorts
	/// the item list.
	/// </summary>
	public void JewelManagementWindowInit()
	{
		switch(m_CurJewelManagementType){
		case eJewelManagementType.CREATE:
			JewelCreateInit();
			m_InJewelInvenCtrl.m_SortCountInfo.SortTitleItem();
			break;
		case eJewelManagementType.EVOLUTION:
			m_JewelContainer_Evol.InsertIntoInven(0uL);	// the fused gem back in the list, as the reinforced one above
			JewelEvolInit();
			m_InJewelInvenCtrl.m_SortCountInfo.SortTitle();
			break;
		case eJewelManagementType.REINFORCE:
			m_JewelContainer_STR.InsertIntoInven(0uL);
			JewelReinforceInit();
			m_InJewelInvenCtrl.m_SortCountInfo.SortTitle();
			break;
		}
		SetTargetJewelIcon();
		ChangeBtnTxt();
		m_iCostVal = 0;
		m_bPreventClick = false;
		BtnShow(false);
	}



	private void CoinInit()
	{
		m_ulBtnCost.text = "0";
	}

	private void JewelCreateInit()
	{
		m_JewelContainer_Create.Init();
		CoinInit();
	}


	private void JewelEvolInit()
	{
		// Clears the success display before Init, and zeroes the inventory's material count so the
		// next selection starts from nothing.
		m_JewelContainer_Evol.DissapearResSuccess();
		m_JewelContainer_Evol.Init();
		m_InJewelInvenCtrl.m_InJewelInven.m_nMaterialItem = 0;
		CoinInit();
	}
	
	private void JewelReinforceInit()
	{
		// Same order as JewelEvolInit: hide the success display, re-init the container, zero the
		// material count, reset the cost label.
		m_JewelContainer_STR.DissapearResSuccess();
		m_JewelContainer_STR.Init();
		m_InJewelInvenCtrl.m_InJewelInven.m_nMaterialItem = 0;
		CoinInit();
	}

	public void ActiveEffectAnim(bool active)
	{
		m_aniSTR.gameObject.SetActive(active);
		m_aniEvol.gameObject.SetActive(active);
		m_aniCreate.gameObject.SetActive(active);
	}

	public override void UpdateState ()
	{
	}

	#region JewelReinforce
	/// <summary>
	/// Does nothing until a tab or Init has set m_BtnEvent.
	/// </summary>
	public void OnClickBtn()
	{
		if(m_BtnEvent != null)
			m_BtnEvent();
	}

	private void OnClickJewelReinforce()
	{
		m_txt.Remove(0, m_txt.Length);
		m_txt.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("JEWEL", "UI_ST"), LocalizeArdor.GetUIString("REINFORCE", "UI_ST"));
		popUpSet.NullSet();
		popUpSet.TitleText = m_txt.ToString();
		popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CANCEL", "UI_ST");
		popUpSet.RightText = LocalizeArdor.GetUIString("Continue", "UI_ST");
		// Continue leads to JewelReinforceProcess.
		popUpSet.RightFunc = JewelReinforceProcess;
		string strr = string.Format(LocalizeArdor.GetUIString("JEWEL_CREATE_POPUP_MSG","UI_ST"),"바람의정수");
		UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popUpSet, strr.Replace("\\n","\n"));
	}

	private void JewelReinforceProcess()
	{
		// Seeds take Items.Count - 1 entries beside the goal gem, so at least two items are
		// needed.
		if(m_JewelContainer_STR.Items.Count <= 1)	return;
		ZenriMex.User u = ZenriMex.ZenriMexMgr.MyUser;
		// Short on gold: the popup offers a jump to the gold store instead of going on.
		if(u.Gold < m_iCostVal)
		{
			popUpSet.NullSet();
			m_txt.Remove(0, m_txt.Length);
			m_txt.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("JEWEL", "UI_ST"), LocalizeArdor.GetUIString("REINFORCE", "UI_ST"));
			popUpSet.TitleText = m_txt.ToString();
			popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");
			popUpSet.RightText = LocalizeArdor.GetUIString("BUTTON_BUY", "UI_ST");
			popUpSet.RightFunc = GotoGoldStore;
			m_txt.Length = 0;
			m_txt.AppendFormat("{0}", LocalizeArdor.GetUIString("BUY_WANT_GOLD_INFO", "UI_ST"));
			UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popUpSet, m_txt.ToString().Replace("\\n","\n"));
		}
		else
		{
			// Seeds come from the first Count - 1 jewel slots, so Count 4 gives seeds from
			// m_JewelSlot[0] to [2]; an empty slot leaves 0 in its entry.
			ulong[] seeds = new ulong[m_JewelContainer_STR.Items.Count -1];
			int i = 0;
			for(i = 0; i < seeds.Length; i++)
			{
				if((m_JewelContainer_STR.m_JewelSlot[i] != null) && (m_JewelContainer_STR.m_JewelSlot[i].m_myGemstone != null))
					seeds[i] = m_JewelContainer_STR.m_JewelSlot[i].m_myGemstone.OID;
			}
			
			ulong target = m_JewelContainer_STR.m_GoalSlot.m_myGemstone.OID;
			
			short updatedPoint = 0;
			int useingGold = 0;
			// Local check before asking for confirmation; if it fails, the slot gems go back into
			// the list and reinforce is reset.
			if(ZenriMex.ZenriMexMgr.MyUser.isEnableGemstoneReinforce(target, seeds, out updatedPoint, out useingGold))
			{
				JewelReinforcePopup();
			}
			else
			{
				m_JewelContainer_STR.InsertIntoInven(0uL);
				JewelReinforceInit();
			}
		}
	}

	void JewelReinforcePopup()
	{
		popUpSet.NullSet();
		m_txt.Remove(0, m_txt.Length);
		m_txt.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("JEWEL", "UI_ST"), LocalizeArdor.GetUIString("REINFORCE", "UI_ST"));
		popUpSet.TitleText = m_txt.ToString();
		popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_NO", "UI_ST");
		popUpSet.RightText = LocalizeArdor.GetUIString("BUTTON_YES", "UI_ST");
		// Yes sends the request through JewelReinforce.
		popUpSet.RightFunc = JewelReinforce;
		UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popUpSet, LocalizeArdor.GetUIString("POPUP_SUMMGR_BUILD_VALUE", "UI_ST").Replace("\\n","\n"));
	}

	private void JewelReinforce()
	{
		// Set before sending so that a tap after the result resets instead of switching; the reply
		// arrives in ReceivedDataJewelReinforceProcess.
		m_bPreventClick = true;
		ulong[] seeds = new ulong[m_JewelContainer_STR.Items.Count - 1];
		int i = 0;
		for(i = 0; i < seeds.Length; i++)
		{
			if((m_JewelContainer_STR.m_JewelSlot[i] != null) && (m_JewelContainer_STR.m_JewelSlot[i].m_myGemstone != null))
				seeds[i] = m_JewelContainer_STR.m_JewelSlot[i].m_myGemstone.OID;
		}
		
		ulong target = m_JewelContainer_STR.m_GoalSlot.m_myGemstone.OID;
		// Kept so jewelReinforceReEquip can find the same gem again once the list is rebuilt.
		m_curReinTarget = target;
		ZenriMex.ArdorServerCaller.Instance.C2S_ReinforceGemstone(target, seeds);

	}


	public void jewelReinforceReEquip()
	{
		// Finds the target's icon in the inventory list by OID and clicks it through the
		// container's IconClick, then clears the pending OID. The icon is expected to be in the
		// list.
		if(m_curReinTarget == 0)
			return;
		ZenriMex.Gemstone g = ZenriMex.ZenriMexMgr.MyUser.gemstoneInven.FindGemstone(m_curReinTarget);
		InJewelInven inInven = m_InJewelInvenCtrl.m_InJewelInven;
		InJewelIcon buffIcon = inInven.IconList.Find(x=> x.m_Gem != null && x.m_Gem.OID == m_curReinTarget);
		m_JewelContainer_STR.IconClick(buffIcon.m_idx);
		m_curReinTarget = 0;
	}

	public void ReceivedDataJewelReinforceProcess(ulong TargetOID, ulong[] SrcGemstoneOIDs, short ReinforcePoint, int UpdatedGold)
	{
		if(!m_aniSTR.gameObject.activeSelf)
		{
			m_aniSTR.gameObject.SetActive(true);
		}
		// The gem is looked up after the server update, so the buff ids passed on are its new
		// ones.
		ZenriMex.Gemstone gem = ZenriMex.ZenriMexMgr.MyUser.gemstoneInven.FindGemstone(TargetOID);
		StartCoroutine(PlayReinforceCompleteAnim(ReinforcePoint, gem.BuffID1, gem.BuffID2));
	}
	#endregion

	#region JewelEvolve
	private void JewelEvolutionProcess()
	{
		// Evolution reads its material from m_JewelSlot[1] beside the goal gem, so at least two
		// items are needed.
		if(m_JewelContainer_Evol.Item.Count <= 1)	return;
		ZenriMex.User u = ZenriMex.ZenriMexMgr.MyUser;
		if(u.Gold < m_iCostVal)
		{
			popUpSet.NullSet();
			m_txt.Remove(0, m_txt.Length);
			m_txt.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("JEWEL", "UI_ST"), LocalizeArdor.GetUIString("EVOLVE", "UI_ST"));
			popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");
			popUpSet.RightText = LocalizeArdor.GetUIString("BUTTON_BUY", "UI_ST");
			popUpSet.RightFunc = GotoGoldStore;
			m_txt.Length = 0;
			m_txt.AppendFormat("{0}", LocalizeArdor.GetUIString("BUY_WANT_GOLD_INFO", "UI_ST"));
			UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popUpSet, m_txt.ToString().Replace("\\n","\n"));
		}
		else
		{
			ulong target = m_JewelContainer_Evol.m_GoalSlot.m_myGemstone.OID;
			ulong seed = m_JewelContainer_Evol.m_JewelSlot[1].m_myGemstone.OID;
			int useGold = 0;
			byte updateGrade = 0;
			// If the local fusion check fails, the evolve container is reset and no popup appears.
			if(ZenriMex.ZenriMexMgr.MyUser.isEnableGemstoneFusion(target, seed, out useGold, out updateGrade))
			{
				JewelEvolvePopup();
			}
			else
			{
				JewelEvolInit();
			}
		}
	}

	void JewelEvolvePopup()
	{
		popUpSet.NullSet();
		m_txt.Remove(0, m_txt.Length);
		m_txt.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("JEWEL", "UI_ST"), LocalizeArdor.GetUIString("EVOLVE", "UI_ST"));
		popUpSet.TitleText = m_txt.ToString();
		popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_NO", "UI_ST");
		popUpSet.RightText = LocalizeArdor.GetUIString("BUTTON_YES", "UI_ST");
		popUpSet.RightFunc = JewelEvolve;
		UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popUpSet, LocalizeArdor.GetUIString("POPUP_SUMMGR_EVOL_VALUE", "UI_ST").Replace("\\n","\n"));
	}

	private void JewelEvolve()
	{
		// Blocks tab switching until reset; the reply comes back through
		// ReceivedDataJewelEvolutionProcess.
		m_bPreventClick = true;
		ulong target = m_JewelContainer_Evol.m_GoalSlot.m_myGemstone.OID;
		ulong seed = m_JewelContainer_Evol.m_JewelSlot[1].m_myGemstone.OID;
		ZenriMex.ArdorServerCaller.Instance.C2S_FusionGemstone(target, seed);
	}

	public void ReceivedDataJewelEvolutionProcess(ulong TargetOID, ulong SrcOID, byte UpdateGrade, int UpdateGold)
	{
		if(!m_aniEvol.gameObject.activeSelf)
		{
			m_aniEvol.gameObject.SetActive(true);
		}
		StartCoroutine(PlayEvolutionCompleteAnim(UpdateGrade));
	}
	#endregion

	private IEnumerator PlayReinforceCompleteAnim(short ReinforcePoint , int buffID_1, int buffID_2)
	{
		// Aims the animation at the container's slots and runs it. The result and the OK button
		// wait for the clip's length, and quest tracking gets WaitCallComplete.
		m_aniSTR.SetGoalSlot(m_JewelContainer_STR.m_GoalSlot);
		m_aniSTR.SetJewelSlot(m_JewelContainer_STR.m_JewelSlot);
		m_aniSTR.AnimRun();
		yield return new WaitForSeconds(m_aniSTR.AnimLength("JewelStrAni"));
		m_JewelContainer_STR.CreateResSuccess(ReinforcePoint, buffID_1, buffID_2);
		BtnShow(true);
		MyQuestMgr.Instance.WaitCallComplete = true;
	}

	private IEnumerator PlayEvolutionCompleteAnim(byte UpdateGrade)
	{
		// Same sequence as the reinforce coroutine, with the evolve clip and the new grade.
		m_aniEvol.SetGoalSlot(m_JewelContainer_Evol.m_GoalSlot);
		m_aniEvol.SetJewelSlot(m_JewelContainer_Evol.m_JewelSlot);
		m_aniEvol.AnimRun();
		yield return new WaitForSeconds(m_aniEvol.AnimLength("JewelEvolAni"));
		m_JewelContainer_Evol.CreateResSuccess(UpdateGrade);
		BtnShow(true);
	}

	#region JewelCreate
	private void OnClickJewelCreate()
	{
		ZenriMex.User u = ZenriMex.ZenriMexMgr.MyUser;
		// Short on gold: the store offer popup is shown and nothing is sent.
		if(u.Gold < m_iCostVal)
		{
			popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");
			popUpSet.RightText = LocalizeArdor.GetUIString("BUTTON_BUY", "UI_ST");
			popUpSet.RightFunc = GotoGoldStore;
			m_txt.Length = 0;
			m_txt.AppendFormat("{0}", LocalizeArdor.GetUIString("BUY_WANT_GOLD_INFO", "UI_ST"));
			UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popUpSet, m_txt.ToString().Replace("\\n","\n"));
			return;
		}
		// The confirmation names only the first possible result, so TmpResItemChance needs at
		// least one entry.
		ProtoData.GemStoneMakingInfo param = m_JewelContainer_Create.TmpResItemChance[0];
		m_txt.Remove(0, m_txt.Length);
		m_txt.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("JEWEL", "UI_ST"), LocalizeArdor.GetUIString("CREATE", "UI_ST"));
		popUpSet.NullSet();
		popUpSet.TitleText = m_txt.ToString();
		popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CANCEL", "UI_ST");
		popUpSet.RightText = LocalizeArdor.GetUIString("Continue", "UI_ST");
		popUpSet.RightFunc = JewelCreateProcess;
		// GetJewelStringName clears m_txt, which is harmless here because the title was already
		// copied into TitleText.
		string strr = string.Format(LocalizeArdor.GetUIString("JEWEL_CREATE_POPUP_MSG","UI_ST"),GetJewelStringName(param));
		UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popUpSet, strr.Replace("\\n","\n"));
	}

	/// <summary>
	/// Grade is shown one-based: m_Grade 2 gives "3★ " plus the type's localized name. A type not
	/// listed returns an empty string.
	/// </summary>
	private string GetJewelStringName(ProtoData.GemStoneMakingInfo param)
	{
		string rtnVal = string.Empty;
		m_txt.Remove(0, m_txt.Length);
		switch(param.m_GemType){
		case ZenriMex.eGemType.Attack:
			rtnVal = m_txt.AppendFormat("{0}★ {1}", param.m_Grade+1, LocalizeArdor.GetUIString("JEWEL_ATTACK", "UI_ST")).ToString();
			break;
		case ZenriMex.eGemType.Depense:
			rtnVal = m_txt.AppendFormat("{0}★ {1}", param.m_Grade+1, LocalizeArdor.GetUIString("JEWEL_DEFENCE", "UI_ST")).ToString();
			break;
		case ZenriMex.eGemType.DotRes:
			rtnVal = m_txt.AppendFormat("{0}★ {1}", param.m_Grade+1, LocalizeArdor.GetUIString("JEWEL_DOT_AGAINST", "UI_ST")).ToString();
			break;
		case ZenriMex.eGemType.DotDmgDec:
			rtnVal = m_txt.AppendFormat("{0}★ {1}", param.m_Grade+1, LocalizeArdor.GetUIString("JEWEL_DOT_TIME_DCR", "UI_ST")).ToString();
			break;
		case ZenriMex.eGemType.MesLenthDec:
			rtnVal =  m_txt.AppendFormat("{0}★ {1}", param.m_Grade+1, LocalizeArdor.GetUIString("JEWEL_STATUS_TIME", "UI_ST")).ToString();
			break;
		case ZenriMex.eGemType.MesRes:
			rtnVal = m_txt.AppendFormat("{0}★ {1}", param.m_Grade+1, LocalizeArdor.GetUIString("JEWEL_STATUS", "UI_ST")).ToString();
			break;
		}
		return rtnVal;
	}

	private void GotoGoldStore()
	{
		// The store tab is set before the state change so the store opens on gold.
		UIStateMachine.StaticUIMachine.TownUI.StoreState = Container_Store.eStoreState.Gold;
		UIStateMachine.StaticUIMachine.TownUI.CheageMenuState(eUIState.TW_Store);
	}

	private void JewelCreateCancel()
	{
		JewelCreateInit();
		// Resets create mode and re-sorts the item list, clearing the click block.
		m_InJewelInvenCtrl.m_SortCountInfo.SortTitleItem();
		m_bPreventClick = false;
	}

	private void JewelCreateProcess()
	{
	
		// Sends only for 1 to 10 items; other counts return without change.
		if(m_JewelContainer_Create.Item.Count < 1 || m_JewelContainer_Create.Item.Count > 10)	return;

		ulong[] gemInfoKeys = new ulong[m_JewelContainer_Create.Item.Count];
		for(int i = 0; i< gemInfoKeys.Length; i++)
		{
			// Keys follow the container's item order.
			gemInfoKeys[i] = m_JewelContainer_Create.Item[i].OID; //보석 OID, 
		}
		List<int> itemids;
		if(ZenriMex.ZenriMexMgr.MyUser.isEnableMakeGemstone(gemInfoKeys, out itemids))
		{
			// Clicks are blocked only when the local check passes and a request is actually sent.
			m_bPreventClick = true;
			ZenriMex.ArdorServerCaller.Instance.C2S_MakeGemstone(gemInfoKeys);
		}
		else
		{
			JewelCreateInit();
		}	
	}

	public void ReceivedDataJewelCreateProcess(ZenriMex.GemstoneInfo[] Infos, ulong[] UsedItemOID, int UpdatedGold)
	{
		if(!m_aniCreate.gameObject.activeSelf)
		{
			m_aniCreate.gameObject.SetActive(true);
		}

		StartCoroutine(PlayCreateCompleteAnim(m_JewelContainer_Create.m_uiJSlot, Infos));
	}

	private IEnumerator PlayCreateCompleteAnim(UISprite[] sp, ZenriMex.GemstoneInfo[] Infos)
	{
		m_aniCreate.SetJewelSlot(sp);
		m_aniCreate.AnimRun();
		// An empty result skips the wait and shows failure; either way the OK button appears and
		// quest tracking is released.
		if(Infos.Length > 0){
			m_aniCreate.SetJewelSlot(sp);
			m_aniCreate.AnimRun();
				yield return new WaitForSeconds(m_aniCreate.AnimLength("JewelCreateAni"));
			m_JewelContainer_Create.CreateResSuccess(Infos);
		}else{
			m_JewelContainer_Create.CreateResFail();
		}

		BtnShow(true);
		MyQuestMgr.Instance.WaitCallComplete = true;
	}
	#endregion

	public void BtnShow(bool actionComplete)
	{
		// The two buttons always swap: true shows OK, false shows complete.
		m_goBtnComplete.SetActive(!actionComplete);
		m_goBtnOK.SetActive(actionComplete);
	}

	public bool IsCompleteReinforceOrEvolOrCreate()
	{
		// True while OK is hidden, meaning no result is waiting to be acknowledged.
		return !m_goBtnOK.gameObject.activeSelf;
	}

	public bool IsAbleClickJewel()
	{
		//STR, Evol, Create중에 하나라도 true이면 return false
		if(m_aniSTR.gameObject.activeSelf || m_aniCreate.gameObject.activeSelf || m_aniEvol.gameObject.activeSelf || m_goBtnOK.gameObject.activeSelf)
			return false;
		return true;
	}

	public void SetTargetJewelIcon(ZenriMex.Gemstone gem = null)
	{
		// Made on first use; later calls only clear and reuse it.
		if(m_goTargetJewel == null){
			m_goTargetJewel = NGUITools.AddChild(m_goTargetParent, m_goJeewlIcon).GetComponent<InJewelIcon>();
		}
		// The icon is cleared and hidden each time, then shown again only when a gem is passed.
		m_goTargetJewel.SetJewel(-1, null);
		NGUITools.SetActive(m_goTargetJewel.gameObject, false);
		if(gem == null)	return;

		NGUITools.SetActive(m_goTargetJewel.gameObject, true);
		m_goTargetJewel.SetJewel(-1, gem);
	} 
}
