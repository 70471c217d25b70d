/*
 * Shows the player's PVP defense history as a scroll list, fetched from the server every time the
 * window is shown. RequestPvpHistory waits for the history reply, clears the previous rows and
 * data, copies the received infos into m_UserList and builds one row per entry. SetPvpHistoryItem
 * fills row index i from m_UserList[i].
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZenriMex;
using UnityEngine;

public class NHPopup_PVPDefenseRecord : NHGUIPopup<NHPopup_PVPDefenseRecord>
{
	public NHGUIItem_PvpBattleList itemBattle;  // btl 목록
	public UIGrid uiGrid;
	public UIButton uiBtnClose;
	List<NHGUIItem_PvpBattleList> loadedBattleItems = new List<NHGUIItem_PvpBattleList>();
	List<PVPBaseUserInfo> m_UserList = new List<PVPBaseUserInfo>();

	protected override void Awake()
	{
		base.Awake();

		if (uiBtnClose != null)
		{
			EventDelegate.Set(uiBtnClose.onClick, OnCancel);
		}
	}

	public static void ShowPopup()
	{
		Show();
	}

	
	private void ShowWindow()
	{
		StartCoroutine(RequestPvpHistory());
	}

	void HideWindow()
	{
	}

	// 새로 갱신을 위해 기존 있던 아이템 제거
	private void ResetPvpHistory()
	{
		// Destroys rows from the end backward, removing each one from the list, so the loop ends
		// when the list is empty.
		while (loadedBattleItems.Count > 0) {
			NGUITools.Destroy(loadedBattleItems[loadedBattleItems.Count - 1].gameObject);
			loadedBattleItems.Remove(loadedBattleItems[loadedBattleItems.Count - 1]);
		}
		m_UserList.Clear();
	}

	private IEnumerator RequestPvpHistory()
    {
		yield return NHNet.Request("C2S_PVPDefenseHistory").OnReceived(delegate (S2CMethodPacketID SRFCID, System.Object parameters)
		    {
		        if (SRFCID == S2CMethodPacketID._S2C_PVPDefenseHistroy)
		        {
		            // Old rows are cleared only once the reply arrives, so they stay visible while
		            // the request is pending; other packet IDs return Continue and keep waiting.
		            ResetPvpHistory();
		            NHAsyncServerCaller.Params_S2C_PVPDefenseHistroy p = parameters as NHAsyncServerCaller.Params_S2C_PVPDefenseHistroy;
		            m_UserList.AddRange(p.Infos);

		            CommFunc.MakeScrollList<NHGUIItem_PvpBattleList>(uiGrid, itemBattle, loadedBattleItems, m_UserList.Count, SetPvpHistoryItem);

		            return NHNet.eWait.Stop;
		        }

		        return NHNet.eWait.Continue;
		    });
	}

	//리스트 UI 셋업
	void SetPvpHistoryItem(NHGUIItem_PvpBattleList item, int index)
	{
		item.SetHistoryItem(m_UserList[index]);
	}
}
