/*
 * Runs the adventure-selection popup. Awake moves the popup under the common popup root, places
 * the mode-select panel above it and anchors its widgets to the UI root. ShowWindow refreshes the
 * ticket and mana labels and each item card, follows the town chat line, and registers CloseFunc
 * on the state machine's path. Most entry methods close this popup through CloseFunc and then open
 * another popup, while the two mode methods hand off to the mode-select panel instead. While the
 * object is enabled, a coroutine refreshes the regeneration timers once a second.
 */
using UnityEngine;
using System;
using ProtoData;
using ZenriMex;
using System.Collections;
using System.Collections.Generic;

public class InAdventure : GUIPopupWindow
{
	/// <summary>
	/// One chat line: the label that mirrors the latest town chat text, plus its button.
	/// </summary>
	[Serializable]
	public struct ChatSet
	{
		public UILabel labeInfo;
		public UIButton Btn;
	}
	public ChatSet TownChatSet;
	/// <summary>
	/// Index into m_Item of the card currently centered, changed by LeftMove and RightMove.
	/// </summary>
	public int m_nCenterID = 0;
	public InAdventureItem[] m_Item;

	public UILabel TicketValue;
	public UILabel TicketReTime;
	public UILabel TicketMax;
	public UILabel ManaValue;
	public UILabel ManaReTime;
	public UILabel ManaMax;
	public GameObject m_CenterEffect;
	public InAdventureModeSelect m_modeSelect;
	public UIWidget[] m_Widgets;

	private User m_User;

	protected void Awake()
	{
		// 부모변경
		UIStateMachine.StaticUIMachine.MoveToContentsRoot(UIStateMachine.StaticUIMachine.rootPopupCommon.transform, transform);

		// One depth above the common popup root, so the mode-select panel draws over it.
		m_modeSelect.m_panel.depth	= UIStateMachine.StaticUIMachine.rootPopupCommon.depth + 1;

		for(byte i = 0; i < m_Widgets.Length; i++)
		{
			m_Widgets[i].SetAnchor(UIStateMachine.StaticUIMachine.root.gameObject);
		}

		base.Awake();
	}

	public override void ShowWindow (int type, object arg1 = null, object arg2 = null, object arg3 = null, float localPositionZ = 0)
	{
		// Only arg1, arg2 and localPositionZ reach the base window; type is not forwarded.
		base.ShowWindow(arg1, arg2, localPositionZ);

		CreditUpdate();
		NGUITools.SetActive(m_CenterEffect, true);
		for(byte i = 0; i < m_Item.Length; i++)
		{
			m_Item[i].SetAdventure();
		}

		if(UIStateMachine.StaticUIMachine.TownUI != null)
		{
			// The label is seeded with the current town chat text and then updated through
			// ChatLabelFunc until CloseFunc unsubscribes it.
			UIStateMachine.StaticUIMachine.TownUI.TownBtnMgr.ChatFuncAdd(ChatLabelFunc);
			TownChatSet.labeInfo.text = UIStateMachine.StaticUIMachine.TownUI.TownBtnMgr.TownChatSet.labeInfo.text; // acc chat msg
		}

		ZenriMexMgr.MyUser.friendlist.SetPlayWithFriend(0);
		// CloseFunc removes this path entry again, so each ShowWindow is paired with one close.
		UIStateMachine.StaticUIMachine.AddPath(gameObject, new System.Action[] { CloseFunc });
	}

	/// <summary>
	/// The four dungeon entries open the same InDungeonView popup. They differ only in the number
	/// passed (5 or 6) and the trailing flag: true for single, false for multi.
	/// </summary>
	public void SingleDungeon()
	{
		CloseFunc();
		UIStateMachine.ShowPopup("InDungeonView", UIStateMachine.StaticUIMachine.rootPopupCommon.transform, 5, true);
	}

	public void MultiDungeon()
	{
		CloseFunc();
		UIStateMachine.ShowPopup("InDungeonView", UIStateMachine.StaticUIMachine.rootPopupCommon.transform, 5, false);
	}

	public void SingleDungeonBoss()
	{
		CloseFunc();
		UIStateMachine.ShowPopup("InDungeonView", UIStateMachine.StaticUIMachine.rootPopupCommon.transform, 6, true);
	}

	/// <summary>
	/// Neither mode method closes this popup; the mode-select panel takes over on top of it.
	/// </summary>
	public void DungeonMode()
	{
		m_modeSelect.GoldDgMode();
	}

	public void DungeonBossMode()
	{
		m_modeSelect.BossDgMode();
	}

	public void MultiDungeonBoss()
	{
		CloseFunc();
		UIStateMachine.ShowPopup("InDungeonView", UIStateMachine.StaticUIMachine.rootPopupCommon.transform, 6, false);
	}

	public void PVPDungeon()
	{
		CloseFunc();
		// The stored ranking list is cleared before the PvP popup opens.
		ZenriMexMgr.MyUser.pvpInfo.PVPRankingListClear();
		UIStateMachine.ShowPopup("InAdventurePvpUI", UIStateMachine.StaticUIMachine.rootPopupCommon.transform, 69);
	}

	public void PVEDungeon()
	{
		// The PvE ranking request and the open flag are set only when a town UI exists; the popup
		// opens either way.
		if(UIStateMachine.StaticUIMachine.TownUI)
		{
			UIStateMachine.StaticUIMachine.TownUI.m_bOpenPveMainUI = true;
			ZenriMex.ArdorServerCaller.Instance.C2S_PVERanking(0, 0, false, true);
		}

		CloseFunc();
		UIStateMachine.ShowPopup("InAdventurePveUI", UIStateMachine.StaticUIMachine.rootPopupCommon.transform, 68);
	}

	public void WaveDungeon()
	{
		// Wave info is requested before this popup closes and the wave popup opens.
		ZenriMex.ArdorServerCaller.Instance.C2S_ReqWaveInfo();
		CloseFunc();
		UIStateMachine.ShowPopup("InAdventureWave", UIStateMachine.StaticUIMachine.rootPopupCommon.transform, 78);
	}

	/// <summary>
	/// The index is clamped to at least 1, the card there is centered, then the index steps down.
	/// At 0 this clamps to 1, centers card 1 and ends at 0.
	/// </summary>
	public void LeftMove()
	{
		if(m_nCenterID < 1)
		{
			m_nCenterID = 1;
		}

		m_Item[m_nCenterID].CenterMove();

		--m_nCenterID;
	}

	/// <summary>
	/// The index is clamped to at most 4 before centering, so m_Item needs at least five cards. At
	/// 5 this centers card 4 and ends at 5.
	/// </summary>
	public void RightMove()
	{
		if(m_nCenterID > 4)
		{
			m_nCenterID = 4;
		}

		m_Item[m_nCenterID].CenterMove();

		++m_nCenterID;
	}

	public void RankView()
	{
		// Records that the rank view should return to the adventure screen. CenterParticleActive
		// is passed so the center effect can be turned back on.
		cPersistData.Instance.m_RankBack = cPersistData.eRankBack.Adventure;
		CloseFunc();
		UIStateMachine.ShowPopup("InAdventureRank", UIStateMachine.StaticUIMachine.rootPopupCommon_Child.transform, 62, new System.Action(CenterParticleActive));
	}

	public void GotoChat()
	{
		// The popup stays open. The center effect is switched off here and turned back on by the
		// callback.
		NGUITools.SetActive(m_CenterEffect, false);
		UIStateMachine.ShowPopup("CommonChat", UIStateMachine.StaticUIMachine.rootPopupCommon.transform, 42, new System.Action(CenterParticleActive));
	}

	/// <summary>
	/// In the world state, the top of the UI stack is sent AdventureNewMark. Otherwise the town UI,
	/// if present, is switched to the world state. The chat subscription is always dropped at the
	/// end.
	/// </summary>
	public void CloseFunc()
	{
		UIStateMachine.StaticUIMachine.RemovePath(gameObject);
		this.HideWindow();
		if(UIStateMachine.StaticUIMachine.NowUIStateKey == eUIState.TW_World)
		{
			UIStateMachine.StackPeek().SendMessage("AdventureNewMark");
		}
		else if(UIStateMachine.StaticUIMachine.TownUI != null)
		{
			UIStateMachine.StaticUIMachine.TownUI.CheageMenuState(eUIState.TW_World, true);
		}

		if(UIStateMachine.StaticUIMachine.TownUI != null)
		{
			UIStateMachine.StaticUIMachine.TownUI.TownBtnMgr.ChatFuncRemove(ChatLabelFunc);
		}
	}

	private void CenterParticleActive()
	{
		m_CenterEffect.SetActive(true);
	}

	private void ChatLabelFunc(string chatTxt)
	{
		NGUITools.SetActive(TownChatSet.labeInfo.gameObject, true);
		TownChatSet.labeInfo.text = chatTxt;
	}

	void OnEnable()
	{
		// Stopping by name first keeps a single TickCounter running across repeated enables.
		StopCoroutine("TickCounter");
		StartCoroutine("TickCounter");
	}

	/// <summary>
	/// The user is cached on first use, and UpdateFunc relies on that cache. Counts above 999 show
	/// as "999", so 1200 tickets display "999".
	/// </summary>
	private void CreditUpdate()
	{
		if(m_User == null)
		{
			m_User = ZenriMexMgr.MyUser;
		}

		if(m_User == null)
		{
			return;
		}

		if(m_User.mana.CurTicket > 999)
		{
			TicketValue.text = "999";
		}
		else
		{
			TicketValue.text = m_User.mana.CurTicket.ToString();		
		}

		if(m_User.mana.CurMana > 999)
		{
			ManaValue.text = "999";
		}
		else
		{
			ManaValue.text = m_User.mana.CurMana.ToString();
		}

		TicketMax.text = "max " + m_User.mana.MaxMana;
		ManaMax.text = "max " + m_User.mana.MaxMana;
	}

	/// <summary>
	/// Nothing updates until the mode is set and CreditUpdate has cached the user. Each timer label
	/// shows only while its value is below the maximum. Minutes and seconds are joined without
	/// padding, so 4 minutes 5 seconds shows "4:5".
	/// </summary>
	private void UpdateFunc()
	{
		if(ZenriMexMgr.ModeID == ClientMode.None)
		{
			return;
		}

		if(m_User == null)
		{
			return;
		}

		if(m_User.mana.CurTicket < m_User.mana.MaxMana)
		{
			if(!TicketReTime.gameObject.activeSelf)
			{
				NGUITools.SetActive(TicketReTime.gameObject, true);
			}
			TicketReTime.text = m_User.mana.RemainRegenTime.Minutes + ":" + m_User.mana.RemainRegenTime.Seconds;
		}
		else
		{
			if(TicketReTime.gameObject.activeSelf)
			{
				NGUITools.SetActive(TicketReTime.gameObject, false);
			}
		}

		if(m_User.mana.CurMana < m_User.mana.MaxMana)
		{
			if(!ManaReTime.gameObject.activeSelf)
			{
				NGUITools.SetActive(ManaReTime.gameObject, true);
			}
			ManaReTime.text = m_User.mana.RemainRegenTime.Minutes + ":" + m_User.mana.RemainRegenTime.Seconds;
		}
		else
		{
			if(ManaReTime.gameObject.activeSelf)
			{
				NGUITools.SetActive(ManaReTime.gameObject, false);
			}
		}

		System.TimeSpan regenTime = m_User.mana.RemainRegenTime;
		// When the regeneration countdown reaches zero, or the global town-update flag is set, the
		// value labels are refreshed as well.
		if(regenTime.Minutes <= 0
			&& m_User.mana.RemainRegenTime.Seconds <= 0)
		{
			CreditUpdate();
		}

		if(GlobalData.Instance.bTownUIUpdate)
		{
			CreditUpdate();
		}
	}

	/// <summary>
	/// Ticks once a second until OnEnable stops it by name, or until Unity stops it when the
	/// GameObject is deactivated.
	/// </summary>
	private IEnumerator TickCounter()
	{
		while(true)
		{
			UpdateFunc();
			yield return new WaitForSeconds(1f);
		}
	}
}
