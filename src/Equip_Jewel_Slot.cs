/*
 * Drives one gem socket of a summon. Init clears the visuals and wires the pull and lock buttons.
 * SetData fills the slot with a gem and shows the pull button, while SetUnlock shows the locked
 * look and the lock button; m_eSlot records which was applied. A button press checks the action
 * with the current user and shows an error popup, a credit popup or a yes/no confirm whose yes
 * runs CallByPull or CallByUnlock.
 */
using UnityEngine;

public class Equip_Jewel_Slot : MonoBehaviour 
{
	/// <summary>
	/// empty is set by Init and kept when SetData gets no gem; ing follows SetData with a gem;
	/// unlock follows SetUnlock and makes OnClick ignore the slot.
	/// </summary>
	enum eSlot
	{
		empty = 0,
		ing = 1,
		unlock = 2,
	}

	eSlot m_eSlot = eSlot.empty;

	[HideInInspector]
	public ZenriMex.Gemstone m_Gem = null;
	[HideInInspector]
	public ZenriMex.Summons m_summon = null;
	[HideInInspector]
	public int m_idx = -1;

	public UISprite m_usBack;
	public UISprite m_usIcon;
	public UISprite m_usUnLock;
	public UISprite m_usSelect;
	public UILabel m_ulStrong;
	public UIButton m_ubLock = null;
	public UIButton m_ubPull = null;

	public System.Action<int, ulong> m_equipFunc;
	public System.Action<int, ulong> m_unlockFunc;
	public System.Action<int, ulong> m_pullFunc;

	CommonPopUp.PopupSet m_popupSet = new CommonPopUp.PopupSet();

	void Awake()
	{

	}

	/// <summary>
	/// Both setters begin here, so a reused slot loses its old gem, index and visible buttons;
	/// EventDelegate.Set replaces the click handler, so repeated calls leave one handler.
	/// </summary>
	public void Init()
	{
		m_summon = null;
		m_Gem = null;
		m_idx = -1;

		m_eSlot = eSlot.empty;
		m_usBack.spriteName = "bg_JewelSlot01";
		m_usIcon.spriteName = string.Empty;
		NGUITools.SetActive(m_usUnLock.gameObject, false);
		NGUITools.SetActive(m_usSelect.gameObject, false);
		m_ulStrong.text = string.Empty;

		if (m_ubPull != null)
		{
			EventDelegate.Set(m_ubPull.onClick, OnPullFunc);
			NGUITools.SetActive(m_ubPull.gameObject, false);
		}

		if (m_ubLock != null)
		{
			EventDelegate.Set(m_ubLock.onClick, OnLockFunc);
			NGUITools.SetActive(m_ubLock.gameObject, false);
		}
	}

	public void SetData(int id, ZenriMex.Gemstone gem = null, ZenriMex.Summons summon = null)
	{
		Init();
		m_idx = id;
		m_Gem = gem;
		m_summon = summon;

		// With no gem the slot stays empty but keeps its index and summon, so OnClick can still
		// report it.
		if (m_Gem == null)
		{
			return;
		}

		m_usIcon.atlas = SingletonDontD<UIDataMgr>.Instance.GetJewelIcon((byte)m_Gem.gemType);
		m_usIcon.spriteName = cJewelManager.Instance.GetSpriteName((byte)m_Gem.gemType, m_Gem.Grade);

		if (m_ubPull != null)
		{
			NGUITools.SetActive(m_ubPull.gameObject, true);
		}

		m_eSlot = eSlot.ing;
	}

	public void SetUnlock(int id, ZenriMex.Summons summon = null)
	{
		Init();
		m_idx = id;
		m_summon = summon;

		m_usBack.spriteName = "bg_JewelSlot02";
		NGUITools.SetActive(m_usUnLock.gameObject, true);
		if (m_ubLock != null)
		{
			NGUITools.SetActive(m_ubLock.gameObject, true);
		}

		m_eSlot = eSlot.unlock;
	}

	public void OnPullFunc()
	{
		if (m_summon == null || m_Gem == null)
		{
			return;
		}

		// The one popup set is reused for every popup this slot opens, so it is reset before new
		// texts and callbacks are filled in.
		m_popupSet.NullSet();
		m_popupSet.TitleText = LocalizeArdor.GetUIString("JEWEL_PULL", "UI_ST");
		m_popupSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");

		int cost = 0;
		ZenriMex.User user = ZenriMex.ZenriMexMgr.MyUser;
		byte isEquip = user.isEnableUnEquipGemstone(m_summon.OID, (byte)m_idx, m_Gem.OID, out cost);
		string txt = string.Empty;
		// Codes 1, 3 and 4 show a plain error popup. Code 2 shows the credit popup with the
		// returned cost and the GOLD_WARRING text. Any other code, 0 included, asks for
		// confirmation with the cost and runs CallByPull on yes.
		switch (isEquip)
		{
			case 1:
				txt = LocalizeArdor.GetUIString("JEWEL_NOT_EQUIP_ERROR", "UI_ST");
				UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(m_popupSet, txt);
				break;
			case 3:
				txt = LocalizeArdor.GetUIString("JEWEL_EQUIP_SUMMON_ERROR", "UI_ST");
				UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(m_popupSet, txt);
				break;
			case 4:
				txt = LocalizeArdor.GetUIString("JEWEL_NOW_SLOT_ERROR", "UI_ST");
				UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(m_popupSet, txt);
				break;
			case 2:
				txt = LocalizeArdor.GetUIString("GOLD_WARRING", "UI_ST");
				UIStateMachine.StaticUIMachine.TownUI.Popup.CreditPopupSet(m_popupSet, txt, cost, false);
				break;
			default:
				m_popupSet.LeftText = LocalizeArdor.GetUIString("BUTTON_NO", "UI_ST");
				m_popupSet.RightText = LocalizeArdor.GetUIString("BUTTON_YES", "UI_ST");
				m_popupSet.RightFunc = CallByPull;
				txt = LocalizeArdor.GetUIString("JEWEL_PULL_NOTICE", "UI_ST");

				UIStateMachine.StaticUIMachine.TownUI.Popup.CreditPopupSet(m_popupSet, txt, cost, false);
				break;
		}

	}

	public void OnLockFunc()
	{
		if (m_summon == null)
		{
			return;
		}

		m_popupSet.NullSet();
		m_popupSet.TitleText = LocalizeArdor.GetUIString("JEWEL_SLOT_OPEN", "UI_ST");
		m_popupSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");

		int cost = 0;
		ZenriMex.User user = ZenriMex.ZenriMexMgr.MyUser;
		byte isOpen = user.isEnableOpenGemstoneSlot(m_summon.OID, (byte)m_idx, out cost);
		string txt = string.Empty;
		// Code 1 shows an error, and 2 shows the credit popup with the CROWN_WARRING text; any
		// other code asks for confirmation and runs CallByUnlock on yes.
		switch (isOpen)
		{
			case 1:
				txt = LocalizeArdor.GetUIString("JEWEL_SLOT_OPEN_BEDOREHEAD_ERROR", "UI_ST");
				UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(m_popupSet, txt);
				break;
			case 2:
				txt = LocalizeArdor.GetUIString("CROWN_WARRING", "UI_ST");
				UIStateMachine.StaticUIMachine.TownUI.Popup.CreditPopupSet(m_popupSet, txt, cost, true);
				break;
			default:
				m_popupSet.LeftText = LocalizeArdor.GetUIString("BUTTON_NO", "UI_ST");
				m_popupSet.RightText = LocalizeArdor.GetUIString("BUTTON_YES", "UI_ST");
				m_popupSet.RightFunc = CallByUnlock;
				txt = LocalizeArdor.GetUIString("JEWEL_SLOT_OPEN_NOTICE", "UI_ST");

				UIStateMachine.StaticUIMachine.TownUI.Popup.CreditPopupSet(m_popupSet, txt, cost, true);
				break;
		}


	}
	public void OnClick()
	{
		if (m_eSlot == eSlot.unlock)
		{
			return;
		}

		// An empty slot reports gem id 0 and a filled one its gem's OID; the select sprite is
		// shown only when a callback is assigned.
		if (m_equipFunc != null)
		{
			m_equipFunc(m_idx, (ulong)(m_Gem != null ? m_Gem.OID : 0));
			NGUITools.SetActive(m_usSelect.gameObject, true);
		}
	}

	public void CallByPull()
	{
		if (m_pullFunc != null)
		{
			m_pullFunc(m_idx, m_Gem.OID);
		}
	}

	public void CallByUnlock()
	{
		if (m_unlockFunc != null)
		{
			// The gem id argument is always 0 here.
			m_unlockFunc(m_idx, 0);
		}
	}
}
