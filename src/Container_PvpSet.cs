/*
 * Shows the PvP preparation container for either the player's own setup or, when EnterState gets a
 * true flag and a user OID, another user's read-only setup. EnterState runs Init to bind the
 * shared credit bar and inventory into the summon and item slot managers, then TapInit and TapFunc
 * pick the character tab and UpdatePvp fills the slots. In the player's own view a tab change asks
 * the server to switch main character and shows the loading overlay, which UpdatePvp hides when
 * UpdateState sees the town update flag. ExitState reopens an adventure popup chosen from
 * cPersistData flags.
 */
using UnityEngine;
using System;
using System.Collections;

using ZenriMex;

/// <summary>
/// <para> 분류 : PVP 준비 창 </para>
/// </summary>
public class Container_PvpSet : UIStateActor 
{ 
	public UILabel m_Title;

	public UIToggle[] m_Tap;
	/// <summary>
	/// The shared inventory is set to Summon mode on entry in the player's own view.
	/// </summary>
	TownInven.eInvenMode m_eInvenCur = TownInven.eInvenMode.Summon;

	public InPvpSetSummon m_SummonMgr;
	public InPvpSetItem m_ItemMgr;

	public UIButton m_SyncBtn;
	public UIButton m_StatBtn;
		
	ulong m_CharacterOID;
	/// <summary>
	/// Character shown when viewing another user; TapInit sets it to Fighter in that view and
	/// TapFunc changes it per tab.
	/// </summary>
	eCharacterKind m_pvpCharacter = eCharacterKind.End;

	UIWidget m_Widget;

	TownInven m_Inven;
	TownCredit m_Credit;

	/// <summary>
	/// Both values come from EnterState's arguments and are passed to every slot update.
	/// </summary>
	bool m_pvpUserView = false;
	ulong m_pvpUserOID = 0;

	public override void EnterState(eUIState key, object arg1=null, object arg2=null)
	{
		base.EnterState(key, arg1, arg2);

		m_pvpUserView = false;
		m_pvpUserOID = 0;
		// Both arguments must be present to enter the other-user view; the casts throw
		// InvalidCastException if they are not a bool and a ulong.
		if(arg1 != null && arg2 != null)
		{
			m_pvpUserView = (bool)arg1;
			m_pvpUserOID = (ulong)arg2;
		}

		Init(m_pvpUserView);

		if(!m_pvpUserView)
		{ 
			// 현재 인벤토리를 소환수로 맞추기
			m_Inven.eInven = TownInven.eInvenMode.Summon;
			m_SummonMgr.SetSummonSlot(m_pvpUserView, m_pvpUserOID, m_pvpCharacter);
			m_ItemMgr.SetItemSlot(m_pvpUserView, m_pvpUserOID, m_pvpCharacter);

			m_Title.text = LocalizeArdor.GetUIString("PVP_ARENA", "UI_ST");
		}
		else // 남의 PVP 설정 보는 거면 이름 셋팅
		{
			PVPInfo pvpInfo = ZenriMexMgr.MyUser.pvpInfo;
			// The title is the target's name taken from the user's PvP info.
			m_Title.text = pvpInfo.GetTargetName(m_pvpUserOID);; 
		}

		// TapInit must run before TapFunc so exactly one tab is marked when TapFunc reads the tab
		// values.
		TapInit();
		TapFunc();

		UpdatePvp();
	}

	public override void ExitState()
	{
		this.m_Inven.ActiveAnim ( false );
		
		// 건물들 나타나게 하는거 땜수~~요
		UIStateMachine.StaticUIMachine.ContainerIngBack(false, 0.1f);

		// Restores the shop-to-cash button that Init disables in the other-user view.
		m_Credit.ShoptoCashEnable(true);

		base.ExitState();
		// With the flag set, the PvP popup is reopened only when the town UI marked it, and that
		// mark is cleared; otherwise the rank popup is reopened, with extra arguments unless the
		// saved back target is PVE.
		if (cPersistData.Instance.bPvpSetBack) 
		{
			if (m_Machine.TownUI.m_bPVPSet)
			{
				UIStateMachine.ShowPopup("InAdventurePvpUI", UIStateMachine.StaticUIMachine.rootPopupCommon.transform, (int)UIStateMachine.eCallPopupFuncType.InAdventurePvpUI_SetView, 0, false);
				UIStateMachine.StaticUIMachine.TownUI.m_bPVPSet = false;
			}
		}
		else
		{
			cPersistData.eRankBack tempRank = cPersistData.Instance.m_RankBack;
			switch (tempRank)
			{
				case cPersistData.eRankBack.PVE:
					{
						UIStateMachine.ShowPopup("InAdventureRank", UIStateMachine.StaticUIMachine.rootPopupCommon_Child.transform, (int)UIStateMachine.eCallPopupFuncType.InAdventureRankView_SetFunc);		

					}break;
				default:
					{
						UIStateMachine.ShowPopup("InAdventureRank", UIStateMachine.StaticUIMachine.rootPopupCommon_Child.transform, (int)UIStateMachine.eCallPopupFuncType.InAdventureRankView_SetFunc, null, true);					

					}break;
			}
		}

		// The flag is set back to true on every exit, so the rank path is taken only when
		// something cleared it before this exit.
		cPersistData.Instance.bPvpSetBack = true;
	}

	public override void UpdateState()
	{
		// The town update flag is consumed here, so each raise causes one refresh.
		if (GlobalData.Instance.bTownUIUpdate)
		{
			UpdatePvp();
			GlobalData.Instance.bTownUIUpdate = false;
		}
	}

	public void UpdatePvp()
	{
		// Hides the loading overlay that TapFunc shows while a character switch is pending.
		NGUITools.SetActive(UIStateMachine.StaticUIMachine.Loading.gameObject, false);

		m_Credit.CreditUpdate();

		m_SummonMgr.SummonSlotUpdate(m_pvpUserView, m_pvpUserOID, m_pvpCharacter);
		m_ItemMgr.ItemSlotUpdate(m_pvpUserView, m_pvpUserOID, m_pvpCharacter);

		if( m_pvpUserView )
		{
			this.m_Inven.InventorySet ( TownInven.eInvenMode.TargetInfo, null );
			// In the other-user view the shared inventory switches to TargetInfo and shows the
			// chosen character of that user.
			this.m_Inven.SelectInfo.SetChatacterState ( false, m_pvpUserOID, m_pvpCharacter );
		}
	}

	void Init(bool view = false)
	{
		m_Widget = GetComponent< UIWidget >();
		// Starts fully transparent; AcitveEnablePlay fades it in.
		m_Widget.alpha = 0f;

		m_Credit = UIStateMachine.StaticUIMachine.TownUI.CommonCredit;
		m_Credit.TitleSet(true, string.Empty, new TownCredit.ExitFunc(ExitFunc));
		if (view)
			m_Credit.ShoptoCashEnable(false);

		m_Inven = UIStateMachine.StaticUIMachine.TownUI.CommonInven;

		// The slot managers get a back reference and the shared inventory before any slot update.
		this.m_SummonMgr.m_pvpSet = this;
		this.m_SummonMgr.m_Inven = m_Inven;
		this.m_ItemMgr.m_pvpSet = this;
		this.m_ItemMgr.m_Inven = m_Inven;

		m_Title.text = string.Empty;

		NGUITools.SetActive(m_SyncBtn.gameObject, false);
		NGUITools.SetActive(m_StatBtn.gameObject, false);

		// Sync and stat buttons and the inventory tabs are enabled only for the player's own
		// setup.
		if (!view)
		{
			NGUITools.SetActive(m_SyncBtn.gameObject, true);
			NGUITools.SetActive(m_StatBtn.gameObject, true);

			this.m_Inven.m_TapFunc = InvenTapFunc;
			this.m_Inven.TapInit ( 0 );
			// Invoked once right away so the slots match the inventory tab without waiting for a
			// click.
			this.m_Inven.m_TapFunc.Invoke();

			this.m_Inven.InventoryTapEnable ( new bool[4] { true, true, true, true } );
		}

		this.m_Inven.ActiveAnim ( true );

		// 프리뷰의 중앙에 캐릭이 서 있어야 하므로 인벤 정보를 다 닫아버린다
		NGUITools.SetActive ( m_Machine.TownUI.CommonInven.InvenItem.EquipInfo.gameObject, false );

		UIStateMachine.StaticUIMachine.ContainerIngBack(true, 0.1f);

		UIStateMachine.StaticUIMachine.AddPath(this.gameObject, new System.Action[] { new System.Action(ExitFunc) });

		// The coroutine is started by name, so this string must match the method name exactly.
		StartCoroutine("AcitveEnablePlay");
	}

	void ExitFunc( )
	{
		// The back path is removed before the menu state changes.
		UIStateMachine.StaticUIMachine.RemovePath( this.gameObject );

		m_Machine.TownUI.CheageMenuState( UIStateMachine.StaticUIMachine.TownUI.CurUIState );
	}


	void TapInit()
	{
		for( byte i = 0; i<m_Tap.Length; ++i)
		{ 
			// Handlers are bound before values are cleared; EventDelegate.Set replaces any earlier
			// handler rather than adding one.
			EventDelegate.Set(m_Tap[i].onChange, TapFunc);
			m_Tap[i].startsActive = false;
			m_Tap[i].value = false;
			m_Tap[i].Set(false);
		}

		// With no client mode the first tab is chosen without looking at the user.
		if( ZenriMexMgr.ModeID == ClientMode.None)
		{
			m_Tap[0].value = true;
		}
		else if(!m_pvpUserView)
		{ 
			User user = ZenriMexMgr.MyUser;

			m_CharacterOID = user.MainCharacter.OID;
			// Selects the tab of the main character's kind; any other kind leaves every tab
			// unselected.
			switch( user.MainCharacter.KindID )
			{ 
			case eCharacterKind.Fighter :
				{
					m_Tap[0].value = true;
				}break;
			case eCharacterKind.Wizard :
				{
					m_Tap[1].value = true;
				}break;
			case eCharacterKind.Archer :
				{
					m_Tap[2].value = true;
				}break;
			}
		}
		else
		{
			m_pvpCharacter = eCharacterKind.Fighter;
			switch( m_pvpCharacter )
			{ 
			case eCharacterKind.Fighter :
				{
					m_Tap[0].value = true;
				}break;
			case eCharacterKind.Wizard :
				{
					m_Tap[1].value = true;
				}break;
			case eCharacterKind.Archer :
				{
					m_Tap[2].value = true;
				}break;
			}
		}
	}

	// 탭 클릭
	void TapFunc()
	{
		// With no client mode, tab clicks do nothing.
		if( ZenriMexMgr.ModeID == ClientMode.None)
			return;

		ulong characterOID = 0;
		Character found = null;
		User user = ZenriMexMgr.MyUser;

		Character[] pCharacters = new Character[ user.CharacterMaps.Count ];
		user.CharacterMaps.Values.CopyTo( pCharacters, 0 );

		for( byte i = 0; i<m_Tap.Length; ++i)
		{
			if(m_Tap[i].value )
			{
				if(!m_pvpUserView)
				{ 
					// Tab index i maps to kind i + 1, so tabs 0 to 2 match Fighter, Wizard and
					// Archer only if those kinds are 1, 2 and 3.
					eCharacterKind inputID = (eCharacterKind)(byte)(i + 1);
					switch( inputID )
					{ 

					case eCharacterKind.Fighter :
						{
							// Array.Find gives null when the player has no character of that kind,
							// and then no character is selected.
							found = Array.Find(pCharacters, x => x.KindID == eCharacterKind.Fighter );
						}break;
					case eCharacterKind.Wizard :
						{
							found = Array.Find(pCharacters, x => x.KindID == eCharacterKind.Wizard );
						}break;
					case eCharacterKind.Archer :
						{
							found = Array.Find(pCharacters, x => x.KindID == eCharacterKind.Archer );
						}break;
					}
				}
				else
				{
					// In the other-user view the tab only changes the shown character and
					// refreshes locally; no server call is made.
					switch( i )
					{
					case 0 :
						{
							m_pvpCharacter = eCharacterKind.Fighter;
							UpdatePvp();
						}break;
					case 1 :
						{
							m_pvpCharacter = eCharacterKind.Wizard;
							UpdatePvp();
						}break;
					case 2 :
						{
							m_pvpCharacter = eCharacterKind.Archer;
							UpdatePvp();
						}break;
					}
				} 
			}
		}

		if (!m_pvpUserView)
		{
			if (found != null)
				characterOID = found.OID;
			// A request goes out only when a different character exists; picking the current main
			// character or a missing kind sends nothing.
			if (characterOID != user.MainCharacter.OID && characterOID != 0)
			{
				NGUITools.SetActive(UIStateMachine.StaticUIMachine.Loading.gameObject, true);
				ArdorServerCaller.Instance.C2S_SelectCharacter(characterOID);
			}
		}

	}

	void InvenTapFunc()
	{
		// Summon mode refreshes the summon slots, Item_One and Costume refresh the item slots, and
		// other modes change nothing.
		switch( this.m_Inven.eInven )
		{
		case TownInven.eInvenMode.Summon:
			m_SummonMgr.SummonSlotUpdate( false, 0, eCharacterKind.End );
			break;
		case TownInven.eInvenMode.Item_One:
			m_ItemMgr.ItemSlotUpdate( false, 0, eCharacterKind.End );
			break;
		case TownInven.eInvenMode.Costume:
			m_ItemMgr.ItemSlotUpdate( false, 0, eCharacterKind.End );
			break;
		}
	}

	IEnumerator AcitveEnablePlay()
	{
		float passT = 0f;
		float loopT = 1f;

		m_Widget.alpha = 0f;

		// Waits briefly before the fade starts.
		yield return new WaitForSeconds( 0.1f );

		while(passT < loopT)
		{ 
			m_Widget.alpha = passT;
			// Alpha rises at 2 per second, so the fade takes about half a second, e.g. roughly 30
			// frames at 60 frames per second.
			passT += Time.deltaTime * 2f;

			yield return null;
		}

		// Alpha is set to exactly 1 because the last step can leave it below 1.
		m_Widget.alpha = 1f;
	}

	// pvp 덱 덮어씌우기
	public void CopyDeckPVEtoPVP()
	{
		// Only sends the request; nothing here refreshes the slots.
		ArdorServerCaller.Instance.C2S_CopyDeckPVEtoPVP();
	}

	public void StatePopup()
	{
		// Opens the detail stat popup for the player's own stats under the event root.
		UIStateMachine.ShowPopup("InDetailStatInfo", UIStateMachine.StaticUIMachine.rootEvent.transform, (int)UIStateMachine.eCallPopupFuncType.InDetailStat_Mine, false);

	}
}
