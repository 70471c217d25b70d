/*
 * Shows the five-slot PvP summon deck and connects it to the town inventory's summon mode, or
 * shows another PvP user's deck read-only. In the own view, deck slot clicks go to DeckSummonClick
 * and inventory clicks go to InvenIconClick, which opens a detail popup. That popup's sell, equip
 * and unequip callbacks use m_nSelectInvenID, an index into the inventory's NowSummons, and
 * m_nSelectIdx, a deck slot index. Unequip and sell end in server requests, and -1 in either field
 * means nothing is selected.
 */
using UnityEngine;
using System.Collections.Generic;
using ProtoData;
using ZenriMex;
using System;

	public class InPvpSetSummon : MonoBehaviour
	{
		public TownInvenSummonIcon[] SummonSlots;
		[HideInInspector]
		public Container_PvpSet m_pvpSet;
		[HideInInspector]
		public TownInven m_Inven;
		/// <summary>
		/// Effect spawned over the selected deck slot when the slots refresh.
		/// </summary>
		public GameObject Equip_Effect;
		CommonPopUp.PopupSet m_popUpSet = new CommonPopUp.PopupSet();

		/// <summary>
		/// Index into m_Inven.InvenSummon.NowSummons of the summon whose detail popup was opened;
		/// -1 when none.
		/// </summary>
		public int m_nSelectInvenID = -1;
		/// <summary>
		/// Deck slot index chosen for unequip, either by a click or found from the detail popup; -1
		/// when none.
		/// </summary>
		public int m_nSelectIdx = -1;

		/// <summary>
		/// Resets both selections. In the own view it wires deck slot clicks and the inventory's
		/// sort callback before refreshing; another user's slots get no handlers here.
		/// </summary>
		public void SetSummonSlot(bool pvpUserView = false, ulong pvpUesrOID = 0, eCharacterKind pvpCharacter = eCharacterKind.End)
		{
			m_nSelectIdx = -1;
			m_nSelectInvenID = -1;
			if(!pvpUserView)
			{
				for(byte i = 0; i < SummonSlots.Length; ++i)
				{
					SummonSlots[i].clickFunc = DeckSummonClick;
				}
				m_Inven.InvenSummon.bEquipMain = 2;
                m_Inven.SummonIconSort = SummonSortFunc;
			}
			SummonSlotUpdate(pvpUserView, pvpUesrOID, pvpCharacter);
		}

		/// <summary>
		/// Fills slots 0 to 4 from the chosen deck, or empties them when no deck is found, so
		/// SummonSlots needs at least five entries.
		/// </summary>
		public void SummonSlotUpdate(bool pvpUserView = false, ulong pvpUesrOID = 0, eCharacterKind pvpCharacter = eCharacterKind.End)
		{
			SummonsDeck deck = null;

			if(!pvpUserView)
				deck = ZenriMexMgr.MyUser.PVPDeck;
			else
				deck = ZenriMexMgr.MyUser.pvpInfo.GetTargetSummonDeck(pvpUesrOID, pvpCharacter);

			if(deck != null)
			{
				for(byte i = 0; i < 5; ++i)
				{
					SummonSlots[i].SummonIconSet(deck.GetSummons(i), i, false);
				}
			}
			else
			{
				for(byte i = 0; i < 5; ++i)
				{
					SummonSlots[i].SummonIconSet(null, i, false);
				}
			}

			// AddChild places the effect at the slot. Clearing its parent afterwards leaves the
			// effect in the scene without following the slot.
			if(m_nSelectIdx > -1)
			{
				NGUITools.AddChild(SummonSlots[m_nSelectIdx].gameObject, Equip_Effect).transform.parent = null;
			}

			// In Summon mode the inventory is set up again with InvenIconClick as its click
			// handler.
			if(!pvpUserView)
			{
				if(m_Inven.eInven == TownInven.eInvenMode.Summon)
					m_Inven.InventorySet(TownInven.eInvenMode.Summon, InvenIconClick, true);
			}
		}

        /// <summary>
        /// Called by the inventory as its sort callback; it clears both selections.
        /// </summary>
        void SummonSortFunc(List<TownInvenSummonIcon> icon)
        {
            m_nSelectInvenID = -1;
            m_nSelectIdx = -1;
        }

		/// <summary>
		/// Ignores index -1 and clicks while ModeID is None, looks the icon up by idx, and skips
		/// icons that hold no summon.
		/// </summary>
		void InvenIconClick(int idx)
		{
			if(idx == -1)
				return;

			if(ZenriMexMgr.ModeID == ClientMode.None)
				return;

			TownInvenSummonIcon returnIcon = m_Inven.IconSummons.Find(x => x.idx == idx);
			if(returnIcon == null || returnIcon.summon == null)
			{
				return;
			}

			ClickCheckFunc(returnIcon.summon, idx);
		}

		/// <summary>
		/// Stores idx and opens the detail popup whether or not the summon is already in the PvP
		/// deck.
		/// </summary>
		void ClickCheckFunc(Summons summon, int idx)
		{
            User user = ZenriMexMgr.MyUser;

            SummonsDeck deck = user.PVPDeck;

            for(byte i = 0; i < 5; ++i)
            {
                Summons checkSummon = deck.GetSummons(i);
                if(checkSummon == null)
                    continue;

                if(checkSummon.OID == summon.OID)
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
		/// A non-zero IsSellSummons result blocks the sale and shows an error on the reused
		/// m_popUpSet, after NullSet clears its old values. Otherwise a sell confirmation opens,
		/// and its Sell button runs SummonSellFuncAction.
		/// </summary>
		void SummonSellFunc()
		{
			if(m_nSelectInvenID == -1)
				return;

			Summons result = m_Inven.InvenSummon.NowSummons[m_nSelectInvenID];

			User user = ZenriMexMgr.MyUser;
			if(user.IsSellSummons(result.OID) != 0)
			{
				m_popUpSet.NullSet();
				m_popUpSet.TitleText = LocalizeArdor.GetUIString("STORE_SELL_FAILED", "UI_ST");
				m_popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");
				UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(m_popUpSet, LocalizeArdor.GetUIString("POPUP_SUMMFR_COMP_ERROR_5", "UI_ST"));
				return;
			}

			CommonPopUp.PopupSet popUpSet = new CommonPopUp.PopupSet();
			popUpSet.TitleText = LocalizeArdor.GetUIString("SUMMON_SELL_TITLE", "UI_ST");
			popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CANCEL", "UI_ST");
			popUpSet.RightText = LocalizeArdor.GetUIString("BUTTON_SELL", "UI_ST");
			popUpSet.RightFunc = SummonSellFuncAction;
			UIStateMachine.StaticUIMachine.Popup.SummonSellPopupSet(popUpSet, result);
		}

		void SummonEquipFunc()
		{
			if(m_nSelectInvenID == -1)
				return;

			Summons result = m_Inven.InvenSummon.NowSummons[m_nSelectInvenID];

			UIStateMachine.ShowPopup("InCharSummonEquipView", UIStateMachine.StaticUIMachine.rootPopupCommon.transform,
									 60, result, null);
		}

		/// <summary>
		/// Uses m_nSelectInvenID as it stands at confirm time and sends the sell request.
		/// </summary>
		void SummonSellFuncAction()
		{
            Summons summons = m_Inven.InvenSummon.NowSummons[m_nSelectInvenID];

            ArdorServerCaller.Instance.C2S_SellSummons(summons.OID);
		}

		/// <summary>
		/// Builds the detail popup's callbacks. Selling is offered only when neither
		/// isEquipedInPvpDeck nor bEquiped is set, and equipping is replaced by NoticeUnEquip when
		/// the summon is in the PvP deck. Reinforce-element summons get a popup that carries only
		/// the close callback.
		/// </summary>
		void SummonDetailFunc()
		{
			if(m_nSelectInvenID == -1)
				return;

			Summons result = m_Inven.InvenSummon.NowSummons[m_nSelectInvenID];
			SummonsProtoInfo info = SummonsProto.GetSummonsInfo(result.KindID);

			if(result == null)
				return;

			bool bSell = true;
			bool bEquip = true;

			Action sellFunc = null;
			Action equipFunc = null;

			if(result.isEquipedInPvpDeck || result.bEquiped)
				bSell = false;

			if(result.isEquipedInPvpDeck)
				bEquip = false;

			if(bSell)
				sellFunc = SummonSellFunc;

			if(bEquip)
				equipFunc = SummonEquipFunc;
			else
				equipFunc = NoticeUnEquip;


			eElement element = (eElement)info.Element;		
			if(element == eElement.Reinforce || 
				element == eElement.Water_ElementReinforce ||
				element == eElement.Fire_ElementReinforce ||
				element == eElement.Wind_ElementReinforce ||
				element == eElement.Earth_ElementReinforce ||
				element == eElement.Dark_ElementReinforce ||
				element == eElement.Light_ElementReinforce )
			{
				bEquip = false;
				equipFunc = null;
			}
			
			if(element == eElement.Reinforce || 
				element == eElement.Water_ElementReinforce ||
				element == eElement.Fire_ElementReinforce ||
				element == eElement.Wind_ElementReinforce ||
				element == eElement.Earth_ElementReinforce ||
				element == eElement.Dark_ElementReinforce ||
				element == eElement.Light_ElementReinforce )
			{
				UIStateMachine.ShowPopup("InDetailSummon", UIStateMachine.StaticUIMachine.TownUI.rootEvent.transform,
									 13, result, new Action(DetailCloseFunc), null); 
			}
			else
			if(bEquip)
			{
				UIStateMachine.ShowPopup("InDetailSummon", UIStateMachine.StaticUIMachine.TownUI.rootEvent.transform,
									 14, result, new Action[]{sellFunc, equipFunc, DetailCloseFunc}, null);
			}
			else
			{				
				// Records which deck slot holds this summon so NoticeUnEquip knows the slot.
				// FindIndex gives -1 when no slot matches, and NoticeUnEquip then returns at once.
				int tmpSummonIdx = Array.FindIndex(SummonSlots,
											x=>x.summon!=null && x.summon.OID == result.OID);

				m_nSelectIdx = tmpSummonIdx;

				UIStateMachine.ShowPopup("InDetailSummon", UIStateMachine.StaticUIMachine.TownUI.rootEvent.transform,
									 15, result, new Action[]{sellFunc, equipFunc, DetailCloseFunc}, null);
			}
		}
		void DetailCloseFunc()
		{
		}

		/// <summary>
		/// Selects the clicked deck slot and starts the unequip check only when that slot holds a
		/// summon.
		/// </summary>
		void DeckSummonClick(int idx)
		{
			if(idx == -1)
				return;

			m_nSelectIdx = idx;

			if(SummonSlots[m_nSelectIdx].summon != null)
			NoticeUnEquip();
		}

		/// <summary>
		/// Asks IsUnEquipSummons about the selected slot. Codes 1 and 2 show matching error texts,
		/// and other non-zero codes show an empty message; all error codes keep the selection. Code
		/// 0 shows the loading overlay, sends the unequip request and clears both selections.
		/// </summary>
		void NoticeUnEquip()
		{
			if(m_nSelectIdx < 0)
				return;
			User user = ZenriMexMgr.MyUser;
			Summons summon = SummonSlots[m_nSelectIdx].summon;
			Character character = ZenriMexMgr.MyUser.MainCharacter;

			m_popUpSet.NullSet();
			m_popUpSet.TitleText = LocalizeArdor.GetUIString("POPUP_SUMPARTY_UNEQUIP_ERROR_T", "UI_ST");
			m_popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");
			string line1 = "";


			byte errorVal = user.IsUnEquipSummons(summon.OID, character.OID, (byte)m_nSelectIdx, eDeckType.PVP);
			if(errorVal > 0)
			{
				switch(errorVal)
				{
				case 1:
					line1 = LocalizeArdor.GetUIString("POPUP_SUMPARTY_UNEQUIP_ERROR_0", "UI_ST");
					break;

				case 2	:
					line1 = LocalizeArdor.GetUIString("POPUP_SUMPARTY_UNEQUIP_ERROR_1", "UI_ST");
					break;
				}
                
                UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(m_popUpSet, line1.Replace("\\n", "\n"));
				return;
			}

			NGUITools.SetActive(UIStateMachine.StaticUIMachine.Loading.gameObject, true);
			ArdorServerCaller.Instance.C2S_UnEquipSummons(summon.OID, character.OID, (byte)m_nSelectIdx, eDeckType.PVP);
			m_nSelectIdx = -1;

			m_nSelectInvenID = -1;
		}
	}
