/*
 * Shows details for one chosen item and, depending on the mode, lets the player equip it on the
 * current main character, swap it into an occupied slot, open reinforcement, view its set, or
 * register it. ShowWindow stores the item in NHUIHelper.choiceItem and the deck type in a field,
 * decides which buttons appear, opens the matching current-equipment popup for comparison, and
 * marks NHGlobalEvent dirty. While the popup is enabled, ReflashState is registered with
 * NHGlobalEvent and redraws the item icon from choiceItem. The Equip and Swap buttons share one
 * server request, and a success or error reply to it closes this popup.
 */
using UnityEngine;

using ZenriMex;







public class NHPopup_EquipItemDetailSelect : NHGUIPopup<NHPopup_EquipItemDetailSelect>
{

	public GameObject uiTrSlot;
	public GameObject uiGoIconPrefab;
	/// <summary>
	/// Created on the first refresh that has a chosen item and reused for every later item.
	/// </summary>
	private NHGUIItem_EquipIcon m_uiEquipIcon = null;

	public UIButton uiButtonSetItemView;
	public UIButton uiButtonReinforce;
	public UIButton uiButtonEquip;
	public UIButton uiButtonSwap;
	public UIButton uiButtonRegistor;

	public UIGrid uiGridBtns;

	/// <summary>
	/// Set by ShowWindow and sent with the equip request; it also picks whether the PVE or the PVP
	/// slot array is compared.
	/// </summary>
	private eDeckType deckType;

	#region enum
	/// <summary>
	/// Swap has the same value as Equip, so both names select the same branch in ShowWindow; the
	/// values run None 0, Equip and Swap 1, Reinforce_Equip 2, Max 3.
	/// </summary>
	public enum eMode
	{
		None,
		Equip,
		Swap = Equip,
		Reinforce_Equip,
		Max
	};
	#endregion

	#region syncronized functions
	protected override void Awake()
	{
		base.Awake();

		if (null != uiButtonSetItemView)
			EventDelegate.Set(uiButtonSetItemView.onClick, OnClickViewSetItemInfo);

		if (null != uiButtonReinforce)
			EventDelegate.Set(uiButtonReinforce.onClick, () => {
				// The popups close first (which clears choiceItem), as the summon popups do before their window.
				Item item = NHUIHelper.choiceItem;
				NHGUIManager.Instance.HideAdditiveWindows();
				// The local copy, not choiceItem, is what reaches the Item window after the fade.
				NHLevelTransaction.FadeOut(() => NHGUIManager.Instance.ShowWindow("Item", item));
			});

		if (null != uiButtonEquip)
			EventDelegate.Set(uiButtonEquip.onClick, OnClickEquip);

		// Swap reaches the same handler as Equip, so an occupied slot is requested the same way as
		// a free one.
		if (null != uiButtonSwap)
			EventDelegate.Set(uiButtonSwap.onClick, OnClickEquip);

		if (null != uiButtonRegistor)
			EventDelegate.Set(uiButtonRegistor.onClick, () => OnOK());
	}

	private void ShowWindow(Item _item, eMode _mode, eDeckType _deckType = eDeckType.PVE)
	{
		NHUIHelper.choiceItem = _item;

		deckType = _deckType;


		// Every action button starts hidden so a reused popup keeps none of the previous mode's
		// buttons; the switch below turns back on only those that apply.
		if (null != uiButtonReinforce)
			NGUITools.SetActive(uiButtonReinforce.gameObject, false);
		if (null != uiButtonEquip)
			NGUITools.SetActive(uiButtonEquip.gameObject, false);
		if (null != uiButtonSwap)
			NGUITools.SetActive(uiButtonSwap.gameObject, false);
		if (null != uiButtonRegistor)
			NGUITools.SetActive(uiButtonRegistor.gameObject, false);

		switch (_mode) {
			case eMode.Equip:
				bool EquipableSlot;
				bool equipable;
				var mainChar = NHUIHelper.curMainChar;
				{//UI 초기화
					if (deckType == eDeckType.PVE) {
						// The slot counts as free when the character's slot array holds null at
						// the item's slot number; a free slot shows Equip, an occupied one shows
						// Swap.
						EquipableSlot = mainChar.ItemEquipSlots[ _item.GetSlotNo() ] == null;
						// The item must not already be equipped for this deck type, and the main
						// character's kind must pass the item table's check; otherwise the visible
						// button stays disabled.
						equipable = _item.isEquipedMainSlot == false && _item.isEquipedPve == false && _item.TableData.IsEquipAble(NHUIHelper.curMainChar.KindID);	// 로비용이고 캐릭터의 조건이 맞을때가능
					}
					else {
						EquipableSlot = mainChar.ItemEquipSlotsPvp[ _item.GetSlotNo() ] == null;
						equipable = _item.isEquipedPvpSlot == false && _item.isEquipedPvp == false && _item.TableData.IsEquipAble(NHUIHelper.curMainChar.KindID);	// 로비용이고 캐릭터의 조건이 맞을때가능
					}

					if (EquipableSlot) {

						if (null != uiButtonEquip) {
							NGUITools.SetActive(uiButtonEquip.gameObject, true);
							uiButtonEquip.isEnabled = equipable;
						}

					} else {
						if (null != uiButtonSwap) {
							NGUITools.SetActive(uiButtonSwap.gameObject, true);
							uiButtonSwap.isEnabled = equipable;
						}

					}

					// Costume items of the three class kinds get no reinforce button.
					if (null != uiButtonReinforce) {
						uiButtonReinforce.gameObject.SetActive( _item.ItemType != eItemType.Costume_Fighter && 
						                                       _item.ItemType != eItemType.Costume_Wizard && 
						                                       _item.ItemType != eItemType.Costume_Archer );
					}
				}
				{//CompareWindow 초기화
					byte idx = (byte)_item.GetSlotNo();
					// The item already in this slot drives the comparison. A set item (SetItemID
					// above 0) opens the set popup and a plain item opens the plain one, each time
					// hiding the other so at most one is visible. Both close callbacks clear
					// currentItem.
					var curEquipItem = deckType == eDeckType.PVE ? mainChar.ItemEquipSlots[idx] : mainChar.ItemEquipSlotsPvp[idx];

					if (curEquipItem != null) {
						if (curEquipItem.SetItemID > 0) {
							NHUIHelper.currentItem = curEquipItem;

							if (NHGUIPopup<NHPopup_EquipItemDetailCurrent>.isVisible) {
								NHGUIWindow.Hide(NHGUIPopup<NHPopup_EquipItemDetailCurrent>.PopupName, false);
							}

							if (!NHGUIPopup<NHPopup_EquipSetItemDetailCurrent>.isVisible) {
								NHGUIPopup<NHPopup_EquipSetItemDetailCurrent>.Show( _ => { NHUIHelper.currentItem = null; }, curEquipItem );
							}
						} else {
							NHUIHelper.currentItem = curEquipItem;

							if (NHGUIPopup<NHPopup_EquipSetItemDetailCurrent>.isVisible) {
								NHGUIWindow.Hide(NHGUIPopup<NHPopup_EquipSetItemDetailCurrent>.PopupName, false);
							}

							if (!NHGUIPopup<NHPopup_EquipItemDetailCurrent>.isVisible) {
								NHGUIPopup<NHPopup_EquipItemDetailCurrent>.Show( _ => { NHUIHelper.currentItem = null; }, curEquipItem );
							}
						}
					} else {
						// An empty slot leaves nothing to compare, so both comparison popups
						// close.
						NHUIHelper.currentItem = null;

						if (NHGUIPopup<NHPopup_EquipItemDetailCurrent>.isVisible) {
							NHGUIWindow.Hide(NHGUIPopup<NHPopup_EquipItemDetailCurrent>.PopupName, false);
						}

						if (NHGUIPopup<NHPopup_EquipSetItemDetailCurrent>.isVisible) {
							NHGUIWindow.Hide(NHGUIPopup<NHPopup_EquipSetItemDetailCurrent>.PopupName, false);
						}
					}
				}

					break;
			case eMode.Reinforce_Equip:
				if (null != uiButtonRegistor)
					NGUITools.SetActive(uiButtonRegistor.gameObject, true);
				break;
		}

		// Runs after every button has been toggled, so the grid lays out their final state.
		if (null != uiGridBtns)
			uiGridBtns.Reposition();

		if (null != uiButtonSetItemView)
			uiButtonSetItemView.gameObject.SetActive(_item.isSetItem);

		// By this point choiceItem is set, and ReflashState, registered with NHGlobalEvent in
		// OnEnable, reads it.
		NHGlobalEvent.SetDirty( true );
	}

	private void HideWindow()
	{

	}

	void OnEnable()
	{
		// The registration lasts only while the popup is enabled; OnDisable removes it.
		NHGlobalEvent.Add( ReflashState );
	}
	void OnDisable()
	{
		NHGlobalEvent.Remove( ReflashState );
	}

	private void ReflashState(bool _onlyBody = true)
	{
		if (NHUIHelper.choiceItem == null)
			return;

		// The icon is instantiated under uiTrSlot from uiGoIconPrefab on the first refresh only.
		if (null == m_uiEquipIcon) {
			m_uiEquipIcon = NGUITools.AddChild( uiTrSlot, uiGoIconPrefab ).GetComponent<NHGUIItem_EquipIcon>();
			m_uiEquipIcon.SetMode( NHGUIItem_EquipIcon.eType.Info );
		}

		m_uiEquipIcon.SetItemInfo( NHUIHelper.choiceItem );
		m_uiEquipIcon.ReflashState( true );
	}

	#endregion

	#region callback

	void OnClickEquip()
	{
		if (NHUIHelper.choiceItem == null)
			return;

		// Only the class check is repeated here; if it fails, a message is shown and nothing is
		// sent.
		if (!NHUIHelper.choiceItem.TableData.IsEquipAble(NHUIHelper.curMainChar.KindID))
		{
			NHGUIPopup<NHPopup_SimpleMessage>.Show(new object[]
			{
				TextLoader.Get(eCommon.CHARACTER_ITEM_NOTEQUIPCLASS),
			});
			return;
		}

		var slotNo = NHUIHelper.choiceItem.TableData.GetEquipSlot();

		// The slot sent comes from the item's table data, and deckType selects PVE or PVP
		// equipment for the request.
		NHNet.Request( "C2S_ItemEquip", NHUIHelper.choiceItem.OID, NHUIHelper.curMainChar.OID, (byte)slotNo, deckType )
			.OnReceived(
			(SRFCID, parameters) =>
			{
				// The handler receives each reply until it returns Stop; any packet not matched
				// here returns Continue and keeps it waiting.
				switch (SRFCID)
				{
				case S2CMethodPacketID._S2C_ItemEquip:
					NHUIHelper.curMainChar.UpdateStat();

					// On success, both comparison popups close, then this popup closes, and
					// SetDirty(false) follows.
					NHMonoSingleton<NHGUIManager>.Instance.HideWindow("Popup_EquipItemDetailCurrent", null, false);
					NHMonoSingleton<NHGUIManager>.Instance.HideWindow("Popup_EquipSetItemDetailCurrent", null, false);


					OnCancel();
					NHGlobalEvent.SetDirty( false );
					return NHNet.eWait.Stop;
				case S2CMethodPacketID._S2C_ErrCode:
					NHAsyncServerCaller.Params_S2C_ErrCode packet = parameters as NHAsyncServerCaller.Params_S2C_ErrCode;
					// Only an error for this equip request closes the popup; errors for other
					// requests are passed over.
					if (packet.C2SPacketID == (int)C2SMethodPacketID._C2S_ItemEquip) {
						OnCancel();
						return NHNet.eWait.Stop;
					}
					return NHNet.eWait.Continue;
				}
				return NHNet.eWait.Continue;
			});
	}

	#endregion

	void OnClickViewSetItemInfo()
	{
		if (NHUIHelper.choiceItem == null)
			return;

		// Opens the set info popup keyed by the item's OID.
		NHGUIPopup<NHPopup_ItemSetInfo>.Show( NHUIHelper.choiceItem.OID );
	}
}
