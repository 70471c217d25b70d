using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Container (Slot) Pool 클레스
/// </summary>
public class Container_JewelEquip : UIStateActor {

	#region Inspector Property
	public InJewelInvenCtrl	m_jewelInvCtrl;
	public Container_Info	m_gemOption;
	public Container_Slot 	m_viewMgr;
	public Container_Slot_Equip	m_equipMgr;

	public UIWidget[]		m_widget;
	#endregion
	
	// m_target 셋팅
	public ZenriMex.Summons m_target = null;
	
	// 아이템 아이콘, 일괄 Equip/Swap 목적으로 사용되는 ArraySprite의 인덱스 번호와 짝을 이루는 OID
	public int m_iconIdx = -1;
	public ulong m_iconOID = 0;
	// 신규 획득한 Gem Spinet/효과 출력 처리
	public ZenriMex.Gemstone m_seletGem = null;
	
	// 슬롯구입, 젬 해제 시 어떤게 눌렸는지 확인을 위해 사용됨. (슬롯 구입 -> OnSpent함수에서 사용됨.)
	public int m_lockIdx = -1;
	public int m_pullIdx = -1;
	public int m_inveIdx = -1;
	
	private CommonPopUp.PopupSet m_popupSet 					= new CommonPopUp.PopupSet();
	private ZenriMex.Summons m_prevTarget = null;
	
	protected void Awake()
	{
		base.Awake();
		if (UIStateMachine.StaticUIMachine != null)
		{
			for( byte i=0; i<m_widget.Length; ++i )
			{
				m_widget[i].SetAnchor(UIStateMachine.StaticUIMachine.root.transform);
			}
		}
	}

	/// <summary>
	/// A non-null arg1 replaces the target; when re-entered without one, the previous target is
	/// kept, and it must be set by then because it is read below without a check.
	/// </summary>
	public override void EnterState(eUIState key, object arg1 = null, object arg2 = null)
	{
		base.EnterState(key, arg1, arg2);
		UIStateMachine.StaticUIMachine.TownUI.CommonCredit.gameObject.SetActive(false);
		

		if( arg1 != null )
			m_target = (ZenriMex.Summons)arg1;
		else if( m_target == null )
			m_target = m_prevTarget;
		
		m_viewMgr.SetParticle(m_Particles);
		m_equipMgr.SetParticle(m_Particles);

		Init();

		// 가 callback을 설정해줌
		cPersistData.Instance.m_GemCallFunc = UpdateScreen;

		// 슬롯 초기화
		NGUITools.SetActive(gameObject, true);

		//----------

		UIStateMachine.StaticUIMachine.AddPath(gameObject, new System.Action[]{CloseFunc});

		ZenriMex.Gemstone[] pGemStone	= m_target.GemStoneSlot;

		for( byte i=0; i<pGemStone.Length; ++i )
		{
			if( m_target.isOpenGemSlot(i) )
			{

			}
			// 슬롯 삽입 씬 설정
		}
	}
	public override void ExitState()
	{
		// 런타임 셋팅 변수들 초기화
		m_prevTarget = m_target;
		m_target = null;
		// 젬관련 Callback Warp 초기화
		cPersistData.Instance.m_GemCallFunc = null;
		UIStateMachine.StaticUIMachine.RemovePath(gameObject);
		UIStateMachine.StaticUIMachine.TownUI.CommonCredit.gameObject.SetActive(true);
		base.ExitState();
	}
	public override void UpdateState()
	{
		base.UpdateState();
	}
	
	// Select Container
	public void OnSlotSelect(int idx, ulong oid)
	{
		m_iconIdx = idx;
		m_iconOID = oid;

		// An OID of 0 marks an empty slot, so selecting it leads to equip; a filled slot leads to
		// swap.
		if( oid == 0 )
		{
			m_equipMgr.m_GemActionFunc = OnEquipNotice;
		}
		else
		{
			m_equipMgr.m_GemActionFunc = OnSwapNotice;
		}
		//쥬얼관련
	}

	// Select Inventory
	public void OnInvenSelect(int idx)
	{
		List<InJewelIcon>	pListIcon	= m_jewelInvCtrl.m_InJewelInven.IconList;

		// If the index is not found, m_seletGem keeps its earlier value, and the
		// container is not set.
		int findIdx = pListIcon.FindIndex( x => x.m_idx == idx );
		if( findIdx > -1 )
		{
			m_seletGem = pListIcon[findIdx].m_Gem;
			m_inveIdx = idx;
		}
		// 쥬얼 시세팅
		if (m_seletGem == null || findIdx < 0)
			return;
		
		// 인벤 선택시 컨테이너 셋팅
		m_equipMgr.SetEquipSolts(m_target, pListIcon[findIdx], OnSlotSelect, null, null);
	}
	
	// Equip Notice
	public void OnEquipNotice()
	{
		// Popup Setting
		m_popupSet.NullSet();
		m_popupSet.TitleText			= LocalizeArdor.GetUIString("JEWEL_EQUIP", "UI_ST");
		m_popupSet.LeftText		= LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");

		int eMsg = 0;
		string popupText = string.Empty;

		ZenriMex.User	pPC				= ZenriMex.ZenriMexMgr.MyUser;
		// Codes 1 (slot not opened) and 2 (earlier slot not bought) show an error popup; any other
		// code sends the equip request at once without confirmation.
		byte	eState	= pPC.isEnableEquipGemstone(m_target.OID, (byte)m_iconIdx, m_seletGem.OID);
		switch( eState )
		{
		case 1:  popupText = LocalizeArdor.GetUIString("JEWEL_SLOT_ERROR", "UI_ST"); break;	// 슬롯 미개봉
		case 2:  popupText = LocalizeArdor.GetUIString("JEWEL_EQUIP_ERROR_BEFOREHEAD", "UI_ST"); break; // 이전 고리 미구입
		default: CallByEquip(); return;
		}
		UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(m_popupSet, popupText.Replace("\\n", "\n"));
	}

	public void OnSwapNotice()
	{
		// Popup Setting
		m_popupSet.NullSet();
		m_popupSet.TitleText			= LocalizeArdor.GetUIString("BUTTOM_SWAP", "UI_ST");
		m_popupSet.LeftText		= LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");

		int eMsg = 0;
		string popupText = string.Empty;

		ZenriMex.User	pPC				= ZenriMex.ZenriMexMgr.MyUser;
		// Only code 1 blocks the swap; every other code asks for a yes/no confirmation before
		// CallBySwap runs.
		byte	eState	= pPC.isEnableSwapGemstone(m_seletGem.OID, m_iconOID, m_target.OID, (byte)m_iconIdx);
		switch( eState )
		{
		case 1:  popupText = LocalizeArdor.GetUIString("JEWEL_SLOT_ERROR", "UI_ST"); break;	// 슬롯 미개봉
		default:		// 일괄 스왑
			m_popupSet.LeftText			= LocalizeArdor.GetUIString("BUTTON_NO", "UI_ST");
			m_popupSet.RightText		= LocalizeArdor.GetUIString("BUTTON_YES", "UI_ST");
			m_popupSet.RightFunc	= CallBySwap;
			popupText = LocalizeArdor.GetUIString("JEWEL_SWAP_NOTICE", "UI_ST");
			break;
		}
		UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(m_popupSet, popupText.Replace("\\n", "\n"));
	}

	#region Inspector Event

	// 홈 버튼 이벤트
	public void CloseFunc()
	{
		UIStateMachine.StaticUIMachine.TownUI.CheageMenuState(eUIState.TW_Character);
	}

	#endregion

	// 초기화
	private void Init()
	{
		// 정보 변수 초기화
		m_iconIdx = -1;
		m_inveIdx = -1;
		
		m_lockIdx = -1;
		m_pullIdx = -1;
		m_iconOID = 0;
		m_seletGem = null;


		// viewMgr init
		m_viewMgr.SetData( m_target, null, CallByLock, CallByPull );
		
		// 콘트롤러 전달
		m_jewelInvCtrl.OnShowJewelInven( eJewelManagementType.INIT, OnInvenSelect, m_target);
		
		m_gemOption.SetData(m_target);
		
		// 초기에 보여지지 말아야 할 패널이 보여지므로 보이지 않게 처리
		NGUITools.SetActive(m_equipMgr.gameObject, false);
	}
	
	// Server 패킷 호출(Equip)
	private void CallByEquip()
	{	
		// 아이템삽입패킷 호출 ( Slot 1 )

		m_lockIdx = -1;
		m_pullIdx = -1;
			
		ZenriMex.ArdorServerCaller.Instance.C2S_EquipGemstone(m_target.OID, (byte)m_iconIdx, m_seletGem.OID );
	}

	// Server 패킷 호출(Swap)
	private void CallBySwap()
	{
		// 아이템 스왑 처리( Slot 1 )
		m_lockIdx = -1;
		m_pullIdx = -1;

		// 일괄 swap는 기존 equip과 다르게 Show되었던 UI를 새로고침 처리해준다.( 2012/05/24 수정으로 새로고침처리 뺌 )
		ZenriMex.ArdorServerCaller.Instance.C2S_SwapGemstone(m_seletGem.OID, m_iconOID, m_target.OID, (byte)m_iconIdx);
	}

	// Server 패킷 호출(Lock)
	private void CallByLock(int idx, ulong oid)
	{
		// Clearing the icon index keeps the equip effect from playing when the unlock reply comes
		// back; only the unlock effect for m_lockIdx plays.
		m_iconIdx = -1;
		m_inveIdx = -1;

		m_lockIdx = idx;
		m_pullIdx = -1;
		
		// 아이템 열쇠 제거( 기존 아이템은 장착해제, 신규아이템은 SetData하지 않음 )
		ZenriMex.ArdorServerCaller.Instance.C2S_OpenGemstoneSlot(m_target.OID, (byte)idx);
	}
	
	// Server 패킷 호출(Pull)
	private void CallByPull(int idx, ulong oid)
	{
		// Clears both icon and lock indexes, so a pull reply shows no effect in UpdateScreen.
		m_iconIdx = -1;
		m_inveIdx = -1;
		
		m_lockIdx = -1;
		m_pullIdx = idx;
		
		// 아이톰 제거
		ZenriMex.ArdorServerCaller.Instance.C2S_UnEquipGemstone(m_target.OID, (byte)idx, oid);
	}

	/// <summary>
	/// UI 화면 갱신 쓰려면 켜놓음. init을 통해 대부분의 정보 초기화됨.
	/// </summary>
	void	UpdateScreen()
	{
		// The indexes are copied before Init resets them to -1; they say which effect to play
		// after the refresh.
		int _nIconIdx = m_iconIdx;
		int _nLockIdx = m_lockIdx;
		// 변수 명시적 초기화( 스틱 버튼으로 넘어온 경우 이펙트 처리하지 않음 )
		Init();
		// The effects are added after Init, since Init rebuilds the slot view through SetData.
		if( _nIconIdx > -1 ) // 기어 장착
			m_viewMgr.AddEquipEffect(_nIconIdx);
		if( _nLockIdx > -1 ) // 잠금해제
			m_viewMgr.AddUnlockEffect(_nLockIdx);
	}
}
