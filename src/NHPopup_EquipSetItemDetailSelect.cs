/// <summary>
/// Popup_EquipSetItemDetailSelect
/// 세트 아이템 장비 클릭창입니다.
/// 
/// </summary>
using UnityEngine;
using System.Collections.Generic;
using ZenriMex;
using Object = UnityEngine.Object;

/// <summary>
/// Shows the detail popup for the set item held in NHUIHelper.choiceItem. It has a tab for the set
/// bonuses, a tab for the set's member items, and equip, swap, reinforce and register buttons.
/// ShowWindow must run first: it stores the item and deck type, hides every button, then shows only
/// the ones the mode allows. It also opens the matching popup for the item the main character
/// already wears in that slot. ReflashState is registered with NHGlobalEvent while the popup is
/// enabled; it builds the item icon and resets the view to the effect tab, and the toggles then
/// switch between OnSetItemEffect and OnSetItemList. Equip and swap both go through OnClickEquip,
/// which sends the equip request and closes the popups when it succeeds.
/// </summary>
public class NHPopup_EquipSetItemDetailSelect : NHGUIPopup<NHPopup_EquipSetItemDetailSelect>
{
	/// <summary>
	/// Values double as indices into uitoggle, so toggle 0 shows the effect tab and toggle 1 shows
	/// the set list.
	/// </summary>
	public enum eTab : int
	{
		E_TAB_EFFECT = 0,
		E_TAB_SET,
		
	}

	public enum eMode : int
	{
		None = 0,
		Equip = 1,
		/// <summary>
		/// Swap has the same value (1) as Equip, so a Swap request runs the Equip case of
		/// ShowWindow. None and Max match no case, so they leave every button hidden.
		/// </summary>
		Swap = Equip,
		Reinforce_Equip,
		Max,
	}

	eTab m_eTab;
	
	/// <summary>
	/// Chooses between the PVE and PVP slot arrays in ShowWindow and is sent with the equip
	/// request.
	/// </summary>
	eDeckType deckType;

	//	choice
	public UIToggle[]						uitoggle;
	public GameObject						uiTrSlot;
	public GameObject						uiGoIconPrefab;
	/// <summary>
	/// Created once, on the first ReflashState that has an item, then reused.
	/// </summary>
	NHGUIItem_EquipIcon						m_uiEquipIcon;
	//	effect
	public UILabel[]						uiLabSetTitle;
	public UILabel[]						uiLabSetInfo;
	public UITable							uiTable;
	public UIScrollView 					uiScvSetInfo;
	
	//	set item
	public UIScrollView 					uiScvIdentified;
	public UIGrid 							uiGridIdentified;
	public GameObject 						uiGoPrefab;
	
	/// <summary>
	/// Pool of set-member rows kept across OnSetItemList calls; rows are never removed, only
	/// hidden.
	/// </summary>
	List<NHGUIItem_EquipSetItemList> loadedIcons = new List<NHGUIItem_EquipSetItemList>();
	
	//장비 버튼
	public UIButton 						uiButtonReinforce;
	public UIButton 						uiButtonEquip;
	public UIButton 						uiButtonSwap;
	public UIButton							uiButtonRegistor;
	public UIGrid 							uiGridBtns;

	protected override void Awake()
	{
		base.Awake();

		for(int i=0, max=uitoggle.Length; i<max; i++)
		{
			// Copied so each lambda keeps its own index; capturing i would give every handler the
			// final loop value.
			int idx = i;
			EventDelegate.Add(uitoggle[idx].onChange, () => {
				eTab eTabtype = (eTab)idx;
				switch(eTabtype)
				{
					case eTab.E_TAB_EFFECT: OnSetItemEffect(); break;
					case eTab.E_TAB_SET: OnSetItemList(); break;
				}
			});
		}

		//장비 버튼들.
		if( uiButtonReinforce != null ) {
			EventDelegate.Set( uiButtonReinforce.onClick, () => {
				//강화: the popups close first (which clears choiceItem).
				Item item = NHUIHelper.choiceItem;
				// The local copy taken just above is what the delayed delegate hands to the "Item"
				// window once the fade finishes.
				NHMonoSingleton<NHGUIManager>.Instance.HideAdditiveWindows();
				NHLevelTransaction.FadeOut ( 
					delegate { NHMonoSingleton<NHGUIManager>.Instance.ShowWindow("Item", new object[]{ item }); } 
				); 
			});
		}
		
		if( uiButtonEquip != null ) {
			EventDelegate.Set( uiButtonEquip.onClick, () => {	OnClickEquip();	});
		}
		
		if( uiButtonSwap != null ) {
			// Swap sends the same request as Equip; the server call is given the slot from the
			// item's table data either way.
			EventDelegate.Set( uiButtonSwap.onClick, () => {	OnClickEquip();	});
		}
		
		if( uiButtonRegistor != null ) {
			EventDelegate.Set( uiButtonRegistor.onClick, () => { OnOK(); });
		}
	}

	void ShowWindow(Item _item, eMode _mode, ZenriMex.eDeckType _deckType = ZenriMex.eDeckType.PVE)
	{
		// Set before anything else, because ReflashState, the tab methods and the button handlers
		// all read the item from here.
		NHUIHelper.choiceItem = _item;
		deckType = _deckType;

		//버튼 감춤.
		if(uiButtonReinforce!=null) 
		{ 
			NGUITools.SetActive(uiButtonReinforce.gameObject, false); 
		}
		
		if(uiButtonEquip!=null) 
		{ 
			NGUITools.SetActive(uiButtonEquip.gameObject, false); 
		}
		
		if(uiButtonSwap!=null) 
		{ 
			NGUITools.SetActive(uiButtonSwap.gameObject, false); 
		}
		
		if(uiButtonRegistor!=null) 
		{ 
			NGUITools.SetActive(uiButtonRegistor.gameObject, false); 
		}
		
		switch( _mode )
		{
			case eMode.Equip:
			{
				//장비 , 강화 아이템을 이용한 장착.
				Character mainChar = NHUIHelper.curMainChar;
				bool isEquiped = false;
				bool bEquipAble = false;//상점에서 구매했음.
				// isEquiped tells whether the main character's slot for this item is occupied in
				// the chosen deck. bEquipAble also requires that the item is not already worn in
				// that deck and that the character's class may wear it.
				if(deckType == eDeckType.PVE)
				{
					isEquiped =(null != mainChar.ItemEquipSlots[ (byte)_item.GetSlotNo() ]);
					bEquipAble = _item.isEquipedMainSlot == false && _item.isEquipedPve == false && _item.TableData.IsEquipAble(NHUIHelper.curMainChar.KindID);
				}
				else
				{
					isEquiped =(null != mainChar.ItemEquipSlotsPvp[ (byte)_item.GetSlotNo() ]);
					bEquipAble = _item.isEquipedPvpSlot == false && _item.isEquipedPvp == false && _item.TableData.IsEquipAble(NHUIHelper.curMainChar.KindID);
				}

				// An empty slot shows Equip and an occupied one shows Swap. Either button stays
				// visible but disabled when bEquipAble is false.
				if( false == isEquiped )
				{
					if(uiButtonEquip!=null) 
					{ 
						NGUITools.SetActive(uiButtonEquip.gameObject, true); 
						uiButtonEquip.isEnabled = bEquipAble; 
					}
				}
				else
				{
					if(uiButtonSwap!=null) 
					{ 
						NGUITools.SetActive(uiButtonSwap.gameObject, true); 
						uiButtonSwap.isEnabled = bEquipAble; 
					}
				}
				
				
				if(uiButtonReinforce!=null) 
				{ 
					// Reinforce is hidden for the three costume types and shown for every other
					// item type.
					uiButtonReinforce.gameObject.SetActive( _item.ItemType != eItemType.Costume_Fighter
					                                        && _item.ItemType != eItemType.Costume_Wizard
					                                        && _item.ItemType != eItemType.Costume_Archer
					                                      ); 
				}
				
				byte slotNo = (byte)_item.GetSlotNo();
				// Same slot lookup as isEquiped, so currentItem is null exactly when isEquiped is
				// false.
				Item currentItem = deckType == eDeckType.PVE ? mainChar.ItemEquipSlots[slotNo] : mainChar.ItemEquipSlotsPvp[slotNo];
				
				if( currentItem != null )
				{
					// A worn item with SetItemID > 0 opens the set comparison popup, and any other
					// worn item opens the plain one. The other popup is hidden first so only one
					// is open, and closing it clears NHUIHelper.currentItem.
					if( currentItem.SetItemID > 0 ) //세트아이템
					{
						
						NHUIHelper.currentItem = currentItem;	//Popup_EquipSetItemDetailCurrent
						
						if( NHPopup_EquipItemDetailCurrent.isVisible )
						{
							NHGUIWindow.Hide( NHPopup_EquipItemDetailCurrent.PopupName, false );
						}
						
						if( !NHPopup_EquipSetItemDetailCurrent.isVisible )
						{
							NHPopup_EquipSetItemDetailCurrent.Show((PopupReply reply) => { NHUIHelper.currentItem = null; }, currentItem);
						}
					}
					else
					{
						NHUIHelper.currentItem = currentItem;	//Popup_EquipItemDetailCurrent
						
						if( NHPopup_EquipSetItemDetailCurrent.isVisible )
						{
							NHGUIWindow.Hide( NHPopup_EquipSetItemDetailCurrent.PopupName, false );
						}
						
						if( !NHPopup_EquipItemDetailCurrent.isVisible )
						{
							NHPopup_EquipItemDetailCurrent.Show((PopupReply reply) => { NHUIHelper.currentItem = null; }, currentItem);
						}
					}
					
				}
				else
				{
					// Nothing is worn in the slot, so there is nothing to compare and both
					// comparison popups are closed.
					NHUIHelper.currentItem = null;
					
					if( NHPopup_EquipItemDetailCurrent.isVisible )
					{
						NHGUIWindow.Hide( NHPopup_EquipItemDetailCurrent.PopupName, false );
					}
					
					if( NHPopup_EquipSetItemDetailCurrent.isVisible )
					{
						NHGUIWindow.Hide( NHPopup_EquipSetItemDetailCurrent.PopupName, false );
					}
				}
			}
			break;
			
			case eMode.Reinforce_Equip:
			{
				if(uiButtonRegistor != null ) 
				{
					NGUITools.SetActive( uiButtonRegistor.gameObject, true);
				}
			}
			break;
		}
		
		if(uiGridBtns != null)
		{
			// Button visibility has just changed, so the grid is laid out again.
			uiGridBtns.Reposition();
		}
		
		NHGlobalEvent.SetDirty(true);
	}
	
	void OnEnable()
	{
		NHGlobalEvent.Add(ReflashState);
	}

	void OnDisable()
	{
		NHGlobalEvent.Remove(ReflashState);
	}

	void ReflashState(bool _onlyBody = true)
	{
		if(NHUIHelper.choiceItem == null)
			return;
		
		if(m_uiEquipIcon == null)
		{
			m_uiEquipIcon = NGUITools.AddChild(uiTrSlot, uiGoIconPrefab).GetComponent<NHGUIItem_EquipIcon>();
			m_uiEquipIcon.SetMode(NHGUIItem_EquipIcon.eType.Info);
		}
		m_uiEquipIcon.SetItemInfo(NHUIHelper.choiceItem, null);
		m_uiEquipIcon.ReflashState();

		// Every refresh returns to the effect tab, whichever tab was showing before.
		m_eTab = eTab.E_TAB_EFFECT;

		if(uitoggle.Length>0)
		{
			uitoggle[(int)m_eTab].value = true;

			switch(m_eTab)
			{
				case eTab.E_TAB_EFFECT: OnSetItemEffect();	break;
				case eTab.E_TAB_SET: 	OnSetItemList();	break;
			}
		}
	}

	void OnSetItemEffect()
	{
		if(NHUIHelper.choiceItem == null)
			return;
		
		Item item = NHUIHelper.choiceItem;
		DataSet_Item dataSetItem = TableData<TableSet_Item, DataSet_Item>.Instance.Find(item.SetItemID);
		
		// Exactly three grade rows are filled, so both label arrays need at least three entries.
		// For example, i = 1 sets the title from GetSetCount(1) and the text from SetGrade 1.
		for(int i=0, max=3; i<max; i++)
		{
			uiLabSetTitle[i].text = NHCommonUtils.Fmt(TextLoader.Get(eCommon.ITEM_SETOPTION_TITLE), dataSetItem.GetSetCount(i));
			uiLabSetInfo[i].text =  NHUIHelper.choiceItem.TableData.GetStrSetOptionDesc((DataSet_Item.SetGrade)i);
		}
		// Label text has changed size, so the table and its scroll view are re-laid out.
		uiTable.repositionNow = true;
		uiScvSetInfo.ResetPosition();
	}
	
	void OnSetItemList()
	{
		if(NHUIHelper.choiceItem == null)
			return;
		
		Item item = NHUIHelper.choiceItem;
		DataSet_Item dataSetItem = TableData<TableSet_Item, DataSet_Item>.Instance.Find(item.SetItemID);
		
		NHGUIItem_EquipSetItemList child = null;
		// Rows are reused across calls and new ones are added only when the set has more members
		// than have ever been loaded; the loop also covers every loaded row, so rows left
		// from a larger set are hidden.
		for(int i=0, max=Mathf.Max(dataSetItem.setItems.Length, loadedIcons.Count); i<max; i++)
		{
			if(loadedIcons.Count <= i)
			{
				child = NGUITools.AddChild(uiGridIdentified.gameObject, uiGoPrefab).GetComponent<NHGUIItem_EquipSetItemList>();
				child.gameObject.name = string.Format("{0}_{1}", uiGoPrefab.name, i);
				loadedIcons.Add(child);
			}
			else
			{
				child = loadedIcons[i];
			}

			// Example: with 5 rows loaded and a 3-item set, max is 5, so rows 0–2 are filled and
			// shown and rows 3–4 are hidden. A later 6-item set then creates row 5.
			if(dataSetItem.setItems.Length > i)
					{
						child.SetItemInfo(dataSetItem.setItems[i]);
						child.gameObject.SetActive(true);
					}
					else
					{
						child.gameObject.SetActive(false);
					}
				}
		
		uiGridIdentified.Reposition();
		uiScvIdentified.ResetPosition();
	}
	
	void OnClickEquip()
	{
		if(NHUIHelper.choiceItem == null)
			return;
		
		// The class is checked again here because the button may be reached while disabled by
		// other paths; the message explains the refusal and nothing is sent.
		if(NHUIHelper.choiceItem.TableData.IsEquipAble(NHUIHelper.curMainChar.KindID) == false)
		{
			NHPopup_SimpleMessage.Show(TextLoader.Get(eCommon.CHARACTER_ITEM_NOTEQUIPCLASS));
			return;
		}
		
		eCharacterrEquipSlot eEquipSlot = NHUIHelper.choiceItem.TableData.GetEquipSlot();
		NHNet.Request(
			"C2S_ItemEquip",
			new object[] { NHUIHelper.choiceItem.OID, NHUIHelper.curMainChar.OID, (byte)eEquipSlot, deckType }).OnReceived(
			(S2CMethodPacketID SRFCID, object parameters) =>
			{
				// On success, stats are recomputed, both comparison popups and this popup close,
				// and the global event is marked dirty. An error for this request only closes this
				// popup. Any other packet keeps waiting.
				switch ( SRFCID )
				{
				case S2CMethodPacketID._S2C_ItemEquip:
					NHUIHelper.curMainChar.UpdateStat();
					
					NHMonoSingleton<NHGUIManager>.Instance.HideWindow( "Popup_EquipItemDetailCurrent", null, false );
					NHMonoSingleton<NHGUIManager>.Instance.HideWindow( "Popup_EquipSetItemDetailCurrent", null, false );
					OnCancel();
					NHGlobalEvent.SetDirty(false);
					return NHNet.eWait.Stop;
				case S2CMethodPacketID._S2C_ErrCode:
					NHAsyncServerCaller.Params_S2C_ErrCode data = parameters as NHAsyncServerCaller.Params_S2C_ErrCode;
					
					if( data.C2SPacketID == (ushort)C2SMethodPacketID._C2S_ItemEquip )
					{
						OnCancel();
						return NHNet.eWait.Stop;
					}
					return NHNet.eWait.Continue;
				default : return NHNet.eWait.Continue;
				}
			}
			);
	}
}
