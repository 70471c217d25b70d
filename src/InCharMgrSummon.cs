/*
 * Runs the five main-deck summon slots of a character-management screen and the detail popup for
 * summons in the inventory. SetSummonSlot binds a click handler to each slot, and in character
 * mode it also resets the selection and hooks SummonSortFunc into the inventory's sort.
 * SummonSlotUpdate then fills the slots from the user's main deck and rebuilds the summon
 * inventory. Inventory clicks go through ClickCheckFunc to SummonDetailFunc, which picks the popup
 * buttons and variant. The fields m_nSelectIdx, m_nSelectInvenID and m_bLeaderUpdate are shared by
 * all these handlers. Unequipping checks the request on the client first, then sends it to the
 * server.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ZenriMex;
using ProtoData;
public class InCharMgrSummon : MonoBehaviour
{
	/// <summary>
	/// Indexed 0 to 4 by SummonSlotUpdate, so it needs at least five entries.
	/// </summary>
	public TownInvenSummonIcon[] SummonSlots = null;
    
    [HideInInspector]
    public Container_CharMgr charMgr = null;
	[HideInInspector]
	public TownInven Inven = null;

	#region === Icon Variables ===

	public GameObject Equip_Effect = null;

	#endregion

	#region === Normal PopUp ===

	CommonPopUp.PopupSet popUpSet = new CommonPopUp.PopupSet();

	#endregion

	#region === UI State variables ===

	// 리더 체인지에서 호출되었는가 체크
	private bool m_bLeaderUpdate = false;

	// 선택된 인벤토리 인덱스
	public int m_nSelectInvenID = -1;

	// 선택된 인덱스
	public int m_nSelectIdx = -1;

	// 하단 표시되는 문양 체크
	private TownInven.BottomInfoSet m_BottomSet = new TownInven.BottomInfoSet();

	#endregion

	/// <summary>
	/// 문양 슬롯 셋 호출 및 인벤토리 리스트 정렬을 위한 delegate 함수 전달
	/// </summary>
	/// <param name="notCharacter">Is not character.</param>
	public void SetSummonSlot(bool notCharacter = false)
	{

        // In this mode each slot only opens a refusal popup, and the selection indexes and sort
        // hook are not touched.
        if (notCharacter)
        {
                for (byte i = 0; i < SummonSlots.Length; i++)
                {
                    SummonSlots[i].clickFunc = DeckNotSummonClick;
                }
                SummonSlotUpdate();
        }
        // The selection is reset before SummonSlotUpdate so that no equip effect is spawned for an
        // old slot.
        if (!notCharacter)
        {
            // 초기화
            m_nSelectIdx = -1;
            m_nSelectInvenID = -1;

            // 클릭 함수 오브젝트에 적용
            for (byte i = 0; i < SummonSlots.Length; i++)
            {
                SummonSlots[i].clickFunc = DeckSummonClick;
            }

            m_bLeaderUpdate = false;

            // 정렬 delegate 함수 연결
            Inven.SummonIconSort = SummonSortFunc;
            SummonSlotUpdate();
        }
	}


	/// <summary>
	/// 문양 장착 슬롯을 갱신한다.
	/// </summary>
	public void SummonSlotUpdate()
	{
		// 내 정보 가져옴
		SummonsDeck hDeck = ZenriMexMgr.MyUser.MainDeck;

		if (hDeck != null)
		{
			// The deck is read as exactly five slots, 0 to 4.
			for (byte i = 0; i < 5; i++)
			{
				// icon
				SummonSlots[i].SummonIconSet(hDeck.GetSummons(i), i, false);
                SummonSlots[i].ClassEquipBuffPrint(true);
			}
		}
		else
		{
			for (byte i = 0; i < 5; i++)
			{
				SummonSlots[i].SummonIconSet(null, i, false);
			}
		}

		// 클릭 체크
		if (m_nSelectIdx > -1)
		{
			// The effect is created under the selected slot for its position, then moved to the
			// scene root.
			GameObject s_Effect = NGUITools.AddChild(SummonSlots[m_nSelectIdx].gameObject, Equip_Effect);
			s_Effect.transform.parent = null;
		}
		
		Inven.InvenSummon.bEquipMain = 1;
		
		// The inventory is rebuilt only while it is in summon mode, with InvenIconClick as the
		// click handler for its icons.
		if(Inven.eInven == TownInven.eInvenMode.Summon)
		{
			Inven.InventorySet(TownInven.eInvenMode.Summon, new TownInven.VoidClickFunc(InvenIconClick),true);
		}
		
		MyQuestMgr.Instance.WaitCallComplete = true;
	}

	/// <summary>
	/// The icon list is not used. The sort serves as a hook that runs on each inventory rebuild. If
	/// SummonDetailFunc set m_bLeaderUpdate, the next sort selects inventory index 0 and clears the
	/// flag; otherwise the selection is cleared.
	/// </summary>
	void SummonSortFunc( List<TownInvenSummonIcon> icon )
	{
		if (!m_bLeaderUpdate)
		{
			m_nSelectIdx = -1;
			m_nSelectInvenID = -1;
		}
		else
		{
			m_nSelectInvenID = 0;
			m_bLeaderUpdate = false;
		}
	}

	/// <summary>
	/// 인벤 문양 버튼 클릭
	/// </summary>
	void InvenIconClick(int idx)
	{
		// -1 means no icon.
		if (idx == -1)
			return;

		if (ZenriMexMgr.ModeID == ClientMode.None)
			return;

		// idx로 인벤토리 아이콘 색출
		TownInvenSummonIcon hIcon = Inven.IconSummons.Find(x => x.idx == idx);

        // Empty icons or icons with no summon are ignored.
        if (hIcon == null || hIcon.summon == null)
            return;

        ClickCheckFunc(hIcon.summon, idx);
    }

    // 전투 슬롯에 장착된 엔티티인지, 그냥 인벤토리에 있는 엔티티인지 체크한다.
    void InvenSummonSelect(int idx)
    {
        if (idx == -1)
            return;

        if (ZenriMexMgr.ModeID == ClientMode.None)
            return;
        
        Summons hSummons = null;

        // idx로 인벤토리 아이콘 색출
        TownInvenSummonIcon hIcon = Inven.IconSummons.Find(x => x.idx == idx);

        // When an icon with this idx exists, its own click handler runs and the direct NowSummons
        // lookup is skipped.
        if (hIcon != null && hIcon.summon != null)
        {
            hSummons = hIcon.summon;

            hIcon.clickFunc(idx);
            return;
        }

        if (Inven.InvenSummon.NowSummons.Count <= 0)
            return;

        // Here idx is used directly as a position in NowSummons. TargetSearch passes a position
        // inside the list, or 0.
        hSummons = Inven.InvenSummon.NowSummons[idx];

        if (hSummons == null)
            return;

        ClickCheckFunc(hSummons, idx);
    }

    // 클릭 함수 처리
    void ClickCheckFunc(Summons summon, int idx)
    {
        User hUser = ZenriMexMgr.MyUser;
        SummonsDeck hDeck = hUser.MainDeck;

        // Whether or not the summon sits in a deck slot, the inventory index is stored and the
        // detail popup opens.
        for (byte i = 0; i < 5; i++)
        {
            Summons hDeckSummons = hDeck.GetSummons(i);

            if (hDeckSummons == null)
                continue;

            if (hDeckSummons.OID == summon.OID)
            {
                m_nSelectInvenID = idx;

                SummonDetailFunc();
                return;
            }
        }

        m_nSelectInvenID = idx;

        SummonDetailFunc();
    }

	/// <summary>
	/// 타겟을 찾는다.
	/// 선택된게 없을 때 호출
	/// </summary>
	void TargetSearch()
	{
		if (ZenriMexMgr.ModeID == ClientMode.None)
			return;
		// Skipped while the tutorial is still running, except when NowTutorialNo is 5.
		if(MyQuestMgr.Instance.NowTutorialNo <= MyQuestMgr.Instance.EndTutorialNo && MyQuestMgr.Instance.NowTutorialNo != 5)
			return;

		// 내 정보 갱신
		User hUser = ZenriMexMgr.MyUser;
		Character hCharacter = hUser.MainCharacter;
		SummonsDeck hDeck = hUser.MainDeck;
		List<Summons> InvenSummons = Inven.InvenSummon.NowSummons;

        // The first inventory summon whose OID is in no deck slot gets selected. For example, with
        // inventory [A,B,C] and A and B in the deck, index 2 is chosen.
        for (byte j = 0; j < InvenSummons.Count; j++)
		{
			Summons hSummons = InvenSummons[j];
			bool bContinue = false;
			for (byte i = 0; i < 5; i++)
			{
                Summons hDeckSummons = hDeck.GetSummons(i);

                if (hDeckSummons != null && hDeckSummons.OID == hSummons.OID)
				{
					bContinue = true;
					break;
				}
			}

			if (bContinue == false)
			{
				InvenSummonSelect(j);
				return;
			}
		}

		// If every inventory summon is in the deck, index 0 is used as a fallback.
		InvenSummonSelect(0);
	}



	#region === Inven Icon Btn Func ===

	void SummonEquipFunc()
	{
		// -1 means nothing is selected, and this guard comes before NowSummons is indexed.
		if (m_nSelectInvenID == -1)
			return;

		Summons hSummons = Inven.InvenSummon.NowSummons[m_nSelectInvenID];
        // 문양 세팅 상태로 변경
        charMgr.SetViewPortCam( false, null, null, 0f );
		// The view-port camera is turned off before the equip popup opens with the selected
		// summon.
		UIStateMachine.ShowPopup("InCharSummonEquipView", UIStateMachine.StaticUIMachine.rootPopupCommon.transform, 60, hSummons, null, null, 0f);
	}

	void SummonSellFunc()
	{
		if (m_nSelectInvenID == -1)
			return;

		Summons hSummons = Inven.InvenSummon.NowSummons[m_nSelectInvenID];

		// Switches the town menu to TW_JewelEquip and passes the selected summon.
		UIStateMachine.StaticUIMachine.TownUI.CheageMenuState(eUIState.TW_JewelEquip, hSummons, null);
	}

	void SummonSellFuncAction()
	{
	}

	void SummonDetailFunc()
	{
		if (m_nSelectInvenID == -1)
			return;

		Summons summon = Inven.InvenSummon.NowSummons[m_nSelectInvenID];
        SummonsProtoInfo ProtoData = SummonsProto.GetSummonsInfo(summon.KindID);

		if (summon == null)
			return;


		// Whether the summon is in the main deck decides button 2: a summon outside the deck gets
		// SummonEquipFunc, one inside the deck gets NoticeUnEquip.
		bool bEquip = true;
		bool bUnEquip = true;
		Action btnFunc1 = null;
		Action btnFunc2 = null;

		if (summon.isEquipedInMainDeck || summon.bEquiped)
			bEquip = false;

		if (summon.isEquipedInMainDeck)
			bUnEquip = false;

		btnFunc1 = SummonSellFunc;

		if (bUnEquip)
			btnFunc2 = SummonEquipFunc;
		else
			btnFunc2 = NoticeUnEquip;

// 리포스 아이템 부분은 우선 비활성화 지워지는걸 방지하고자
		eElement eType = (eElement)ProtoData.Element;
		// For any Reinforce element type, button 2 is removed and bUnEquip is cleared.
		if (eType == eElement.Reinforce || eType == eElement.Water_ElementReinforce|| eType == eElement.Fire_ElementReinforce ||
            eType == eElement.Wind_ElementReinforce || eType == eElement.Earth_ElementReinforce ||
            eType == eElement.Dark_ElementReinforce || eType == eElement.Light_ElementReinforce)
		{
			bUnEquip = false;
			btnFunc2 = null;
		}

        if (charMgr != null)
            charMgr.SetViewPortCam(false, null, null, 0f);

        // The button order is button 1, button 2 (possibly null), then close.
        Action[] btnFunc = new Action[] { btnFunc1, btnFunc2, DetailCloseFunc };

		if (eType == eElement.Reinforce || eType == eElement.Water_ElementReinforce || eType == eElement.Fire_ElementReinforce ||
            eType == eElement.Wind_ElementReinforce || eType == eElement.Earth_ElementReinforce ||
            eType == eElement.Dark_ElementReinforce || eType == eElement.Light_ElementReinforce)
		{
				// Reinforce summons use popup variant 13, summons outside the main deck use 14,
				// and main-deck summons use 15.
				UIStateMachine.ShowPopup("InDetailSummon", UIStateMachine.StaticUIMachine.TownUI.rootEvent.transform, 13, summon, btnFunc, null, 0f);
		}
		else
		{
			// This flag makes the next inventory sort select index 0 instead of clearing the
			// selection. DetailCloseFunc clears the flag if the popup closes first.
			m_bLeaderUpdate = true;

			if (bUnEquip)
			{
				UIStateMachine.ShowPopup("InDetailSummon", UIStateMachine.StaticUIMachine.TownUI.rootEvent.transform, 14, summon, btnFunc, null, 0f);
			}
			else // 덱에서 가져옴
			{
				// Stores the deck slot that holds this summon, so that NoticeUnEquip acts on that
				// slot. The value is -1 if no slot matches.
				int idx = System.Array.FindIndex(SummonSlots, x => x.summon != null && x.summon.OID == summon.OID);
				m_nSelectIdx = idx;
				UIStateMachine.ShowPopup("InDetailSummon", UIStateMachine.StaticUIMachine.TownUI.rootEvent.transform, 15, summon, btnFunc, null, 0f);
			}
		}
	}
    void DetailCloseFunc()
    {
        GUIPopupWindow hPopUp = UIStateMachine.PopupStackPeek();
        if( hPopUp == null ) {
            return;
        }

        // 까보니, 엔티티 장착이랑 해당 엔티티 위에 올라옴. 두개니, 둘간 구분 필요함.
        InCharMgrSumEquip hEquipRsltView = hPopUp.GetComponent<InCharMgrSumEquip>();
        // If the top popup is the equip view, the camera stays off; otherwise it is turned back
        // on.
        if( hEquipRsltView != null ) {
            charMgr.SetViewPortCam( false, null, null, 0f );
        }
        else {
            charMgr.SetViewPortCam( true, null, null, 0f );
        }
        if (m_bLeaderUpdate)
		{
			m_bLeaderUpdate = false;
		}
    }
		
	#endregion

	#region === Deck Summon Icon Btn Func ===


	void DeckSummonClick(int idx)
	{
		if (idx == -1)
			return;

		// The slot index is stored because NoticeUnEquip reads it. Clicking an empty slot only
		// stores the index.
		m_nSelectIdx = idx;

		if (SummonSlots[m_nSelectIdx].summon != null)
			NoticeUnEquip();
	}

    void DeckNotSummonClick( int idx ) {
        this.popUpSet.NullSet();
        this.popUpSet.TitleText = LocalizeArdor.GetUIString( "NORMAL_DECK_SET_CHAR_IMPOSSIBLE_TITLE", "UI_ST" );
        this.popUpSet.LeftText = LocalizeArdor.GetUIString( "BUTTON_CLOSE", "UI_ST" );
        UIStateMachine.StaticUIMachine.Popup.NormalPopupSet( popUpSet, LocalizeArdor.GetUIString( "NORMAL_DECK_SET_CHAR_IMPOSSIBLE_INFO", "UI_ST" ) );
    }

	void NoticeUnEquip()
	{
		User hUser = ZenriMexMgr.MyUser;
		Summons hSummons = SummonSlots[m_nSelectIdx].summon;
		Character hCharacter = ZenriMexMgr.MyUser.MainCharacter;
		popUpSet.NullSet();
		popUpSet.TitleText = LocalizeArdor.GetUIString("POPUP_SUMPARTY_UNEQUIP_ERROR_T", "UI_ST");
		popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");
		
		string strErrror = string.Empty;
		// A return value of 0 lets the unequip go ahead. Codes 1 and 2 each show their own error
		// text, and any other nonzero code shows an empty message.
		byte bPass = hUser.IsUnEquipSummons(hSummons.OID, hCharacter.OID, (byte)m_nSelectIdx, eDeckType.PVE);

		if (bPass > 0) // 에러체크
		{
			switch (bPass)
			{
				case 1:
					strErrror = LocalizeArdor.GetUIString("POPUP_SUMPARTY_UNEQUIP_ERROR_0", "UI_ST");
					break;
				case 2:
					strErrror = LocalizeArdor.GetUIString("POPUP_SUMPARTY_UNEQUIP_ERROR_1", "UI_ST");
					break;
			}
			// Literal backslash-n sequences in the localized text become real line breaks.
			UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popUpSet, strErrror.Replace("\\n", "\n"));
			return;
		}
		
        // The loading overlay is shown before the request is sent, and the selection is cleared as
        // soon as the request goes out, without waiting for a reply.
        NGUITools.SetActive(UIStateMachine.StaticUIMachine.Loading.gameObject, true);
		ArdorServerCaller.Instance.C2S_UnEquipSummons(hSummons.OID, hCharacter.OID, (byte)m_nSelectIdx, eDeckType.PVE);
		m_nSelectIdx = -1;
		m_nSelectInvenID = -1;
	}

	#endregion
}
