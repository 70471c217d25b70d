/*
 * Drives a PVP team-edit popup with two tabs: one shows the PVP summon slots of three characters,
 * the other shows their equipment slots. Awake puts every slot in team-edit mode and wires the tab
 * toggles, the character buttons and two server sync buttons. ShowWindow sets isAfterShow, which
 * ReflashState needs before it redraws the active tab's slots. The selection lives in
 * selectedCharacterKind and selectedSummonIdx, and is mirrored into static NHUIHelper fields.
 * While the popup is enabled, ReflashState is registered with NHGlobalEvent, and selection changes
 * mark that event dirty; HideWindow restores the main character saved on show.
 */
using ZenriMex;
using UnityEngine;

public class NHPopup_DungeonViewPVPTeamEdit : NHGUIPopup<NHPopup_DungeonViewPVPTeamEdit>
{
	/// <summary>
	/// Toggle indices are cast straight to this enum, so the tab toggles must be ordered summons
	/// first (0) and equipment second (1).
	/// </summary>
	public enum eTapType : int
	{
		DEFAULT = SUMMONS,
		SUMMONS = 0,
		EQUIPITEM,
		MAX
	}

	eTapType tapType = eTapType.SUMMONS;
	eCharacterKind selectedCharacterKind;
	eCharacterrEquipSlot selectedEquipSlot;
	byte selectedSummonIdx;

	// 탭 UI	
	public UIToggle[] uitoggles;

	public UISprite[] uiSprFocusItemMode;    //장착 캐릭터 포커스 이미지
	public UIButton[] uiBtnCharacterItemMode;    //장착 모드로 들어가기 위해 선택하는 캐릭터 버튼

	public UIButton uiBtnSynchronizeDeck;    //덱 동기화 하기
	public UIButton uiBtnSynchronizeItem;    //아이템 동기화 하기

	public NHGUIPVPEquipIconSlot[] m_FighterEquipSlot;
	public NHGUIPVPSummonSlot[] m_FighterSummonSlot;
	public NHGUIPVPEquipIconSlot[] m_ArcherEquipSlot;
	public NHGUIPVPSummonSlot[] m_ArcherSummonSlot;
	public NHGUIPVPEquipIconSlot[] m_WizardEquipSlot;
	public NHGUIPVPSummonSlot[] m_WizardSummonSlot;

	/// <summary>
	/// Holds the main character that NHUIHelper had before ShowWindow replaced it; HideWindow puts
	/// it back.
	/// </summary>
	Character oldCurMainChar = null;

	protected override void Awake()
	{
		base.Awake();

		// Every equipment and summon slot is switched to team-edit mode before any refresh draws
		// it.
		for(int i=0, end=m_FighterEquipSlot.Length; i<end; ++i)
		{
			m_FighterEquipSlot[i].SetMode(NHGUIEquipIconSlot.eType.PvpTeamEdit);
		}
		for(int i=0, end=m_ArcherEquipSlot.Length; i<end; ++i)
		{
			m_ArcherEquipSlot[i].SetMode(NHGUIEquipIconSlot.eType.PvpTeamEdit);
		}
		for(int i=0, end=m_WizardEquipSlot.Length; i<end; ++i)
		{
			m_WizardEquipSlot[i].SetMode(NHGUIEquipIconSlot.eType.PvpTeamEdit);
		}

		for(int i=0, end=m_FighterSummonSlot.Length; i<end; ++i)
		{
			m_FighterSummonSlot[i].SetMode(NHGUISummonSlot.eType.PvpTeamEdit);
		}
		for(int i=0, end=m_ArcherSummonSlot.Length; i<end; ++i)
		{
			m_ArcherSummonSlot[i].SetMode(NHGUISummonSlot.eType.PvpTeamEdit);
		}
		for(int i=0, end=m_WizardSummonSlot.Length; i<end; ++i)
		{
			m_WizardSummonSlot[i].SetMode(NHGUISummonSlot.eType.PvpTeamEdit);
		}
		
		if(uitoggles!=null)		// null체킹 추가함.
		{
			for (int i = 0; i < uitoggles.Length; ++i)
			{
				// Copy of the loop variable so each delegate captures its own toggle index;
				// capturing i directly would give every handler the final value.
				int index = i;

				EventDelegate.Add(uitoggles[i].onChange, delegate ()
				{
					// onChange also fires when a toggle turns off, and only the toggle turning on
					// switches the tab. For example, toggle 1 turning on gives EQUIPITEM,
					// deselects the summon slot and focuses Fighter.
					if (uitoggles[index].value) {
						tapType = (eTapType)(index);

						if (tapType == eTapType.SUMMONS)
						{
							SetVisibleFocusCharacter(false);
							SetSelectedSummon();
						}
						else
						{
							SetDeselectSelectedSummon();
							SetSelectedCharacter();
						}

						ReflashState(false);
					}

					// Upper windows are hidden on every change, whether the toggle turned on or
					// off.
					if(NHMonoSingleton<NHGUIManager>.Instance!=null)
						NHMonoSingleton<NHGUIManager>.Instance.HideUpperWindows(this);
				} );
			}
		}

		// 캐릭터 포커스 버튼은 이벤트 delegate 설정 해줘야 한다.
		if( uiBtnCharacterItemMode!=null )
		{
			for (int i = 0; i < uiBtnCharacterItemMode.Length; ++i)
			{
				int index = i;

				EventDelegate.Add( uiBtnCharacterItemMode[i].onClick, delegate()
				{
					OnClickSelectCharacter(GetEditedCharacterKind(index));
				} );
			}
		}

		if (uiBtnSynchronizeDeck != null)
		{
			EventDelegate.Add(uiBtnSynchronizeDeck.onClick, OnSynchronizeDeck);
		}
		if (uiBtnSynchronizeItem != null)
		{
			EventDelegate.Add(uiBtnSynchronizeItem.onClick, OnSynchronizeItem);
		}

		// The summon tab is the starting state, and SetSelectedSummon picks the first free slot
		// right away, before any show.
		tapType = eTapType.SUMMONS;
		SetSelectedSummon();

		User user = ArdorServer.MyUser;
		// Points the shared NHUIHelper inventories at the current user and clears any leftover
		// current or chosen item and summon.
		NHUIHelper.curSummonInven = user.SummonInven;
		NHUIHelper.curItemInven = user.ItemInven;
		NHUIHelper.currentItem = null;
		NHUIHelper.choiceItem = null;
		NHUIHelper.currentSummon = null;
		NHUIHelper.choiceSummon = null;
	}

	public static void ShowPopup()
	{
		Show();
	}

	
	private void ShowWindow()
	{
		oldCurMainChar = NHUIHelper.curMainChar;
		NHUIHelper.curMainChar = ArdorServer.MyUser.FindCharacter(selectedCharacterKind);

		// Until this is set, ReflashState returns at once, so global events arriving before show
		// draw nothing.
		isAfterShow = true;
		
		ReflashState();
	}

	void HideWindow()
	{
		// Undoes the curMainChar swap made in ShowWindow, resets the shared summon index and
		// clears the global dirty flag.
		NHUIHelper.curMainChar = oldCurMainChar;

		NHUIHelper.currentSummonIdx = 0;

		NHGlobalEvent.SetDirty(false);
	}

	void OnEnable()
	{
		// Registered only while enabled, so a disabled popup does not redraw on global events.
		NHGlobalEvent.Add(ReflashState);
	}

	void OnDisable()
	{
		NHGlobalEvent.Remove(ReflashState);
	}

	void ReflashState(bool _onlyBody = false)
	{
		if (isAfterShow == false) return;

		// Only the visible tab's slots are redrawn; the other tab is refreshed when its toggle
		// turns on.
		if (tapType == eTapType.SUMMONS)
		{
			ReflashStateSummon(_onlyBody);
		}
		else
		{
			ReflashStateItem(_onlyBody);
		}
	}

	void ReflashStateSummon(bool _onlyBody)
	{
		// Each slot redraws from its owner character's PVP deck; the three blocks differ only in
		// the character and the slot array.
		Character ch = ArdorServer.MyUser.FindCharacter(eCharacterKind.Fighter);
		for (int i=0, end=m_FighterSummonSlot.Length; i<end; ++i)
		{
			m_FighterSummonSlot[i].ReflashState(ch, eDeckType.PVP, true);
		}

		ch = ArdorServer.MyUser.FindCharacter(eCharacterKind.Archer);
		for (int i=0, end=m_ArcherSummonSlot.Length; i<end; ++i)
		{
			m_ArcherSummonSlot[i].ReflashState(ch, eDeckType.PVP, true);
		}

		ch = ArdorServer.MyUser.FindCharacter(eCharacterKind.Wizard);
		for (int i=0, end=m_WizardSummonSlot.Length; i<end; ++i)
		{
			m_WizardSummonSlot[i].ReflashState(ch, eDeckType.PVP, true);
		}
	}

	void ReflashStateItem(bool _onlyBody)
	{
		// Same per-character pass as the summon refresh, run over the equipment slot arrays.
		Character ch = ArdorServer.MyUser.FindCharacter(eCharacterKind.Fighter);
		for (int i=0, end=m_FighterEquipSlot.Length; i<end; ++i)
		{
			m_FighterEquipSlot[i].ReflashState(ch, (eDeckType)(byte)1, true);
		}

		ch = ArdorServer.MyUser.FindCharacter(eCharacterKind.Archer);
		for (int i=0, end=m_ArcherEquipSlot.Length; i<end; ++i)
		{
			m_ArcherEquipSlot[i].ReflashState(ch, (eDeckType)(byte)1, true);
		}

		ch = ArdorServer.MyUser.FindCharacter(eCharacterKind.Wizard);
		for (int i=0, end=m_WizardEquipSlot.Length; i<end; ++i)
		{
			m_WizardEquipSlot[i].ReflashState(ch, (eDeckType)(byte)1, true);
		}
	}

	//10.04.09 신규 top tab에 대한 힘수들...---------------------------------

	//캐릭 선택시 표시되는 캐릭 바꾸기.
	//아이템 선택시 표시될 캐릭 정보와 선택될 캐릭정보를 확인
	//어느 캐릭을 표시하는가...
	void SetSelectedSummon()
	{
		// Searches Fighter, then Archer, then Wizard for the first empty PVP summon slot and
		// selects it. For example, with Fighter's deck full and Archer's GetEmptySlotIndex
		// returning 2, Archer slot 2 is highlighted and currentSummonIdx becomes 2. With no empty
		// slot anywhere it falls back to Fighter slot 0.
		Character ch = ArdorServer.MyUser.FindCharacter(eCharacterKind.Fighter);
		int idx = ch.PVPsummonsDeck.GetEmptySlotIndex();
		if (idx != -1)
		{
			selectedSummonIdx = (byte)idx;
			NHUIHelper.currentSummonIdx = selectedSummonIdx;

			selectedCharacterKind = eCharacterKind.Fighter;
			m_FighterSummonSlot[(int)selectedSummonIdx].SetSelected(true);
		}
		else
		{
			ch = ArdorServer.MyUser.FindCharacter(eCharacterKind.Archer);
			idx = ch.PVPsummonsDeck.GetEmptySlotIndex();
			if (idx != -1)
			{
				selectedSummonIdx = (byte)idx;
				NHUIHelper.currentSummonIdx = selectedSummonIdx;

				selectedCharacterKind = eCharacterKind.Archer;
				m_ArcherSummonSlot[(int)selectedSummonIdx].SetSelected(true);
			}
			else
			{
				ch = ArdorServer.MyUser.FindCharacter(eCharacterKind.Wizard);
				idx = ch.PVPsummonsDeck.GetEmptySlotIndex();
				if (idx != -1)
				{
					selectedSummonIdx = (byte)idx;
					NHUIHelper.currentSummonIdx = selectedSummonIdx;

					selectedCharacterKind = eCharacterKind.Wizard;
					m_WizardSummonSlot[(int)selectedSummonIdx].SetSelected(true);
				}
				else
				{
					selectedSummonIdx = 0;
					NHUIHelper.currentSummonIdx = selectedSummonIdx;

					//선택가능한 슬롯이 없을 경우 기본값 설정.
					selectedCharacterKind = eCharacterKind.Fighter;
					m_FighterSummonSlot[(int)selectedSummonIdx].SetSelected(true);
				}
			}
		}
	}

	public void OnClickUnseletedSummon(eCharacterKind characterKind, byte slotIdx)
	{
		// Deselect first, because SetDeselectSelectedSummon reads the current kind and index,
		// which the next lines overwrite.
		SetDeselectSelectedSummon();
		selectedSummonIdx = slotIdx;
		NHUIHelper.currentSummonIdx = selectedSummonIdx;

		// The main character and the dirty flag change only when the click moves to a different
		// character.
		if (selectedCharacterKind != characterKind)
		{
			selectedCharacterKind = characterKind;
			SetUIMainCharacter(selectedCharacterKind);
		}
	}

	void SetDeselectSelectedSummon()
	{
		// Any kind other than Fighter or Archer falls to the Wizard array; selectedSummonIdx must
		// be within the bounds of the chosen array.
		if (selectedCharacterKind == eCharacterKind.Fighter)
		{
			m_FighterSummonSlot[(int)selectedSummonIdx].SetSelected(false);
		}
		else if (selectedCharacterKind == eCharacterKind.Archer)
		{
			m_ArcherSummonSlot[(int)selectedSummonIdx].SetSelected(false);
		}
		else
		{
			m_WizardSummonSlot[(int)selectedSummonIdx].SetSelected(false);
		}
	}

	void SetSelectedCharacter()
	{
		// Entering the equipment tab always resets focus to Fighter, regardless of the previous
		// kind.
		selectedCharacterKind = eCharacterKind.Fighter;
		NGUITools.SetActive(uiSprFocusItemMode[(int)selectedCharacterKind - 1].gameObject, true);
	}

	public void OnClickSelectCharacter(eCharacterKind kind)
	{
		// Clicking the character that is already selected does nothing.
		if (selectedCharacterKind != kind)
		{
			//선택된 캐릭터가 다르면 아이템 선택중이면 팝업을 닫아준다.
			//아이템은 파티에만 적용되는 원리.
			NHGUIManager.Instance.HideWindow("Popup_EquipItemDetailSelect");
			NHGUIManager.Instance.HideWindow("Popup_EquipSetItemDetailSelect");

			// Hide before assigning the new kind, since SetVisibleFocusCharacter picks the sprite
			// from the current selectedCharacterKind.
			SetVisibleFocusCharacter(false);
			selectedCharacterKind = kind;
			SetVisibleFocusCharacter(true);

			NHUIHelper.curMainChar = ArdorServer.MyUser.FindCharacter(kind);
			NHGlobalEvent.SetDirty(true);
		}
	}

	eCharacterKind GetEditedCharacterKind(int idx)
	{
		// Button index 0 maps to Fighter, 1 to Archer and any other index to Wizard, so the
		// buttons must follow that order.
		if (idx == 0)
			return eCharacterKind.Fighter;
		else if (idx == 1)
			return eCharacterKind.Archer;
		else
			return eCharacterKind.Wizard;
	}

	void SetVisibleFocusCharacter(bool bVisible)
	{
		//리스트에 포커스 이미지가 빠져 있음. index 보정이 필요.
		if (selectedCharacterKind == eCharacterKind.Fighter)
		{
			// Each kind subtracts a different offset from its enum value to land on its own sprite
			// index.
			NGUITools.SetActive(uiSprFocusItemMode[(int)selectedCharacterKind - 1].gameObject, bVisible);
		}
		else if (selectedCharacterKind == eCharacterKind.Archer)
		{
			NGUITools.SetActive(uiSprFocusItemMode[(int)selectedCharacterKind - 2].gameObject, bVisible);
		}
		else
		{
			NGUITools.SetActive(uiSprFocusItemMode[(int)selectedCharacterKind].gameObject, bVisible);
		}
	}

	void SetUIMainCharacter(eCharacterKind kind)
	{
		NHUIHelper.curMainChar = ArdorServer.MyUser.FindCharacter(kind);
		NHGlobalEvent.SetDirty(true);
	}

	// 덱 동기화 하기
	void OnSynchronizeDeck()
	{
		// The reply handler runs once per incoming packet. The matching success packet refreshes
		// the active tab and stops waiting. An error packet stops the wait only when its
		// C2SPacketID equals the constant; otherwise Continue keeps waiting.
		NHNet.Request("C2S_CopyDeckPVEtoPVP").OnReceived(delegate (S2CMethodPacketID SRFCID, object parameters) {

			if (SRFCID == S2CMethodPacketID._S2C_CopyDeckPVEtoPVP)
			{
				ReflashState();
				return NHNet.eWait.Stop;
			}
			else if (SRFCID == S2CMethodPacketID._S2C_ErrCode)
			{
				NHAsyncServerCaller.Params_S2C_ErrCode p = parameters as NHAsyncServerCaller.Params_S2C_ErrCode;
				if (p.C2SPacketID == 78)
				{
					// 실패
					return NHNet.eWait.Stop;
				}
			}
		
			return NHNet.eWait.Continue;
		});
	}

	void OnSynchronizeItem()
	{
		// Same wait pattern as OnSynchronizeDeck, using the item-equip request and its own error
		// constant.
		NHNet.Request("C2S_CopyItemEquipPVEtoPVP").OnReceived(delegate (S2CMethodPacketID SRFCID, object parameters) {

			if (SRFCID == S2CMethodPacketID._S2C_CopyItemEquipPVEtoPVP)
			{
				ReflashState();   //아이템 동기화 곳에서 UI는 update 를 해줘야 한다.
				return NHNet.eWait.Stop;
			}
			else if (SRFCID == S2CMethodPacketID._S2C_ErrCode)
			{
				NHAsyncServerCaller.Params_S2C_ErrCode p = parameters as NHAsyncServerCaller.Params_S2C_ErrCode;
				if (p.C2SPacketID == 149)
				{
					// 실패
					return NHNet.eWait.Stop;
				}
			}
		
			return NHNet.eWait.Continue;
		});
	}
}
