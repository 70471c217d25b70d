/*
 * Shows the set item currently equipped in a slot, held in NHUIHelper.currentItem, with two tabs:
 * the set's effect text for each grade and the list of pieces in the set. ShowWindow stores the
 * item and deck type and marks NHGlobalEvent dirty. While the popup is enabled, ReflashState is
 * registered with NHGlobalEvent; it redraws the icon and returns to the effect tab. Piece rows are
 * pooled in loadedIcons and reused between refreshes. The unequip button sends a request for the
 * current item and closes the popup on a success or error reply.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using ZenriMex;







public class NHPopup_EquipSetItemDetailCurrent : NHGUIPopup<NHPopup_EquipSetItemDetailCurrent>
{
	/// <summary>
	/// Pool of piece rows that only grows; rows beyond the current set are hidden rather than
	/// destroyed.
	/// </summary>
	List<NHGUIItem_EquipSetItemList> loadedIcons = new List<NHGUIItem_EquipSetItemList>();

	#region private members

	#region enum
	/// <summary>
	/// Tab values double as indexes into uitoggle, so the toggles must be ordered effect first,
	/// then set.
	/// </summary>
	public enum eTab
	{
		E_TAB_EFFECT,
		E_TAB_SET,
	};
	#endregion
	
	private eTab m_eTab;


	private ZenriMex.eDeckType deckType;
	#endregion
	#region models

	public UIToggle[] uitoggle;

	public UILabel[] uiLabSetTitle;
	public UILabel[] uiLabSetInfo;

	public UITable uiTable;
	public UIScrollView uiScvSetInfo;

	public GameObject uiTrSlot;
	public GameObject uiGoIconPrefab;
	private NHGUIItem_EquipIcon m_uiEquipIcon;
	
	public UIScrollView uiScvIdentified;
	public UIGrid uiGridIdentified;
	public GameObject uiGoPrefab;

	public UIButton uiButtonReinforce;
	public UIButton uiButtonUnEquip;


	public UIGrid uiGridBtns;

	#endregion
	#region syncronized functions
	protected override void Awake()
	{
		base.Awake();
		for (int i = 0, max = uitoggle.Length; i < max ; i++) {
			// Copied for each iteration because the for variable is shared by every closure;
			// without the copy, each handler would see the final value of i.
			int index = i;
			EventDelegate.Add(uitoggle[index].onChange, () => {
				// A toggle past the last tab casts to a value that matches no case and does
				// nothing.
				eTab idx = (eTab)index;
				switch (idx)
				{
				case eTab.E_TAB_EFFECT:
					OnSetItemEffect();
					break;
				case eTab.E_TAB_SET:
					OnSetItemList();
					break;
				}
			});
		}

		if (null != uiButtonReinforce)
			EventDelegate.Set(uiButtonReinforce.onClick, () => {
				// The popups close first (which clears currentItem).
				Item item = NHUIHelper.currentItem;
				NHMonoSingleton<NHGUIManager>.Instance.HideAdditiveWindows();
				NHLevelTransaction.FadeOut(() => NHMonoSingleton<NHGUIManager>.Instance.ShowWindow("Item", item));
			});
		if (null != uiButtonUnEquip)
			EventDelegate.Set(uiButtonUnEquip.onClick, OnClickEquip);
	}

	private void ShowWindow(Item _item, eDeckType _deckType = eDeckType.PVE)
	{
		NHUIHelper.currentItem = _item;
		deckType = _deckType;

		NHGlobalEvent.SetDirty( true );
	}

	

	/// <summary>
	/// Clears currentItem, so a later refresh or tab handler finds nothing to show.
	/// </summary>
	private void HideWindow()
	{
		NHUIHelper.currentItem = null;
	}

	void OnEnable()
	{
		NHGlobalEvent.Add( ReflashState );
	}
	void OnDisable()
	{
		NHGlobalEvent.Remove( ReflashState );
	}

	private void ReflashState(bool _onlyBody = true)
	{
		// A missing item, or one that belongs to no set (SetItemID 0), leaves the popup as it was.
		if (NHUIHelper.currentItem == null || NHUIHelper.currentItem.SetItemID == 0)
			return;

		if (null == m_uiEquipIcon) {
			m_uiEquipIcon = NGUITools.AddChild( uiTrSlot, uiGoIconPrefab ).GetComponent<NHGUIItem_EquipIcon>();
			m_uiEquipIcon.SetMode( NHGUIItem_EquipIcon.eType.Info );
		}

		m_uiEquipIcon.SetItemInfo( NHUIHelper.currentItem );
		m_uiEquipIcon.ReflashState( true );



		// Each refresh resets to the effect tab. The direct handler call fills the labels whether
		// or not the toggle's change event fires.
		m_eTab = eTab.E_TAB_EFFECT;
		if (0 < uitoggle.Length) {
			uitoggle[(int)m_eTab].value = true;

			switch (m_eTab)
			{
			case eTab.E_TAB_EFFECT:
				OnSetItemEffect();
				break;
			case eTab.E_TAB_SET:
				OnSetItemList();
				break;
			}
		}

		// Costume items of the three class kinds hide the reinforce button.
		uiButtonReinforce.gameObject.SetActive( NHUIHelper.currentItem.ItemType != eItemType.Costume_Fighter 		&& 
		                                   NHUIHelper.currentItem.ItemType != eItemType.Costume_Wizard 		&& 
		                                   NHUIHelper.currentItem.ItemType != eItemType.Costume_Archer );
		if (null != uiGridBtns)
			uiGridBtns.Reposition();
	}

	//세트효과 정보와 세트아이템 정보 가져오기
	private void OnSetItemEffect()
	{
		// Reads currentItem when called, so a tab change after HideWindow does nothing.
		var currentItem = NHUIHelper.currentItem;
		if (currentItem == null)
			return;

		// The set data is looked up by the item's SetItemID, and the loop below reads it directly,
		// so it relies on the ID being present in the table.
		var setData = TableData<TableSet_Item, DataSet_Item>.Instance.Find( currentItem.SetItemID );

		// Both label arrays need at least SetGrade.Max entries. The title of each row is
		// formatted with that grade's set-piece count.
		for (int i = 0, max = (int)DataSet_Item.SetGrade.Max ; i < max ; i++) {
			// For example, grade index 1 fills the second title with that grade's set count from
			// setData, and the second info label with the item table's description for the same
			// grade.
			uiLabSetTitle[i].text = NHCommonUtils.Fmt( TextLoader.Get(eCommon.ITEM_SETOPTION_TITLE), setData.GetSetCount(i));
			uiLabSetInfo[i].text = currentItem.TableData.GetStrSetOptionDesc( (DataSet_Item.SetGrade)i );
		}

		uiTable.repositionNow = true;
		uiScvSetInfo.ResetPosition();
	}

	private void OnSetItemList()
	{
		if (NHUIHelper.currentItem == null)
			return;

		Item item = NHUIHelper.currentItem;

		var setData = TableData<TableSet_Item, DataSet_Item>.Instance.Find( item.SetItemID );
		NHGUIItem_EquipSetItemList iconEquipSetItem = null;
		
		// Looping to the larger of the piece count and the pool size covers both growth and
		// hiding. With 3 pooled rows and 5 pieces, rows 0 to 2 are reused and rows 3 and 4 are
		// created. With 5 pooled rows and 3 pieces, rows 3 and 4 are hidden.
		for (int i = 0, max = Math.Max( setData.setItems.Length, loadedIcons.Count ) ; i < max ; i++) {
			
			if( loadedIcons.Count <= i ) {
				iconEquipSetItem = NGUITools.AddChild( uiGridIdentified.gameObject, uiGoPrefab ).GetComponent<NHGUIItem_EquipSetItemList>();
				// New rows are named after the prefab plus their index, so the sixth row gets the
				// prefab name followed by _5.
				iconEquipSetItem.gameObject.name = string.Format("{0}_{1}",uiGoPrefab.name, i);
				
				loadedIcons.Add( iconEquipSetItem );
			}
			else {
				iconEquipSetItem = loadedIcons[ i ];
			}

			if (setData.setItems.Length > i) {
					iconEquipSetItem.SetItemInfo( setData.setItems[ i ] );
					iconEquipSetItem.gameObject.SetActive( true );
			} 
			else {
				iconEquipSetItem.gameObject.SetActive( false );
			}
		}

		// Runs once every row has been shown or hidden, then the scroll view returns to its start.
		uiGridIdentified.Reposition();
		uiScvIdentified.ResetPosition();
	}
	#endregion
	#region callback
	
	void OnClickEquip()
	{
		if (NHUIHelper.currentItem == null)
			return;

		// The slot sent comes from the item table; deckType is the one given to ShowWindow, which
		// defaults to PVE.
		var slotNo = NHUIHelper.currentItem.TableData.GetEquipSlot();

		NHNet.Request("C2S_ItemUnEquip", NHUIHelper.currentItem.OID, NHUIHelper.curMainChar.OID, (byte)slotNo, deckType)
			.OnReceived(
			(SRFCID, parameters) =>
			{
				switch (SRFCID)
				{
				// On success, stats are recomputed before the popup closes and the global event is
				// marked with false.
				case S2CMethodPacketID._S2C_ItemUnEquip:
					NHUIHelper.curMainChar.UpdateStat();
					OnCancel();
					NHGlobalEvent.SetDirty( false );
					return NHNet.eWait.Stop;
				case S2CMethodPacketID._S2C_ErrCode:
					NHAsyncServerCaller.Params_S2C_ErrCode packet = parameters as NHAsyncServerCaller.Params_S2C_ErrCode;
					// Only an error for this unequip request closes the popup; any other packet
					// keeps the handler waiting.
					if (packet.C2SPacketID == (int)C2SMethodPacketID._C2S_ItemUnEquip) {
						OnCancel();
						return NHNet.eWait.Stop;
					}
					return NHNet.eWait.Continue;
				}
				return NHNet.eWait.Continue;
			});
	}
	#endregion
}
