/*
 * Builds a wrapping scroll list of dungeons, with guerrilla rows first and co-op rows after them.
 * InitMakeDungeonList compares the guerrilla open state and end tick with the cached values,
 * fetches guerrilla info when it is open, then calls MakeDungeonList. That clears and rebuilds the
 * rows only after a change or when the wrap is empty, and SetDungeonItem maps each wrap row back
 * to a guerrilla index or a multiDgInfo entry.
 */
using Holoville.HOTween;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using ZenriMex;

public class NHPopup_DungeonViewMulti : NHGUIPopup<NHPopup_DungeonViewMulti>
{
	public UIButton 				uiBtnClose;
	public NHGUIItem_MultiDungeonList itemDungeon;
	public NHWrapContentEx			uiWrap;

	/// <summary>
	/// One co-op row: IDX indexes CoopDGList and subIDX is 0 or 1, since each co-op entry gives two
	/// rows.
	/// </summary>
	struct MultiDGInfo {
		public int IDX;
		public int subIDX;
	}
	bool isGuerrilla = false;
	int guerrillaCount = 0;
	long guerrillaEndTick = 0;

	List<MultiDGInfo> multiDgInfo = new List<MultiDGInfo>();

	protected void Awake()
	{
		base.Awake();

		if ( uiBtnClose != null )
			EventDelegate.Set( uiBtnClose.onClick, OnCancel);
	}

	
	public static void ShowPopup()
	{
		NHGUIPopup<NHPopup_DungeonViewMulti>.Show();
	}

	void ShowWindow()
	{
		StartCoroutine(InitMakeDungeonList());
	}

	IEnumerator InitMakeDungeonList()
	{
		var guerrillaDg = ArdorServer.MyUser.evnetList.guerillaDg;

		bool guerrilla = guerrillaDg.IsGuerillaDgOpen();
		long endTick = guerrillaDg.EndGdTimeTick;

		// A change in either the open state or the end tick forces the list to be rebuilt.
		bool bGuerrillaRefresh = !(guerrilla == isGuerrilla && endTick == guerrillaEndTick);
		isGuerrilla = guerrilla;
		guerrillaEndTick = endTick;

		guerrillaCount = 0;
		if ( isGuerrilla )
		{
			guerrillaCount = 0;

			if ( guerrillaDg.IsGuerillaDgOpen() )
			{
				yield return null;

				yield return NHNet.Request("C2S_GuerillaDG", guerrillaDg.GueriilaID).OnReceived(
					(S2CMethodPacketID SRFCID, object parameters) => 
					{	
						if(SRFCID == S2CMethodPacketID._S2C_GuerillaDGInfo )
						{
							// Two guerrilla rows are shown once the info reply arrives; when
							// guerrilla is closed the count stays 0.
							guerrillaCount = 2;
							return NHNet.eWait.Stop;
						}
						return NHNet.eWait.Continue;
					});
			}
		}

		MakeDungeonList( bGuerrillaRefresh );
		
		yield return null;
	}

	void MakeDungeonList(bool guerrillaRefresh)
	{
		User myUser = ArdorServer.MyUser;

		bool coopDungeonRefresh = myUser.CoopDGReservation.DoRefreshList();
		// Clearing empties the wrap, so the rebuild below runs; otherwise an existing list is kept
		// as it is.
		if(coopDungeonRefresh || guerrillaRefresh )
			ResetDungeonList();

		// 생성된 던전정보가 없으면 던전정보를 만든다.
		if( uiWrap.GetChildCount() == 0)
		{
			// Each co-op entry gives two rows: 3 entries give 6 rows, with IDX 0,0,1,1,2,2 and
			// subIDX 0,1,0,1,0,1.
			int coopDungeonRealCount = myUser.CoopDGReservation.CoopDGList.Count * 2;
			// 정렬을 위해 ++중복없는 MultiDGInfo 멤버에 정보 추가 후 첫번째 Open 시간으로 정렬
			multiDgInfo.Clear();
			if(coopDungeonRealCount > 0)
			{
				for(int i = 0; i < coopDungeonRealCount; i++)
				{
					MultiDGInfo info = new MultiDGInfo();
					info.IDX = i / 2;
					info.subIDX = i % 2;
					multiDgInfo.Add(info);
				}

				// 정렬, subIDX는 항상 0이 앞이라 별도의 정렬 불필요
				multiDgInfo.Sort(
					(MultiDGInfo a, MultiDGInfo b) =>
					{
						int result;
						// 던전개방이 안된 상태를 맨 뒤로 정렬
						bool a_open = false;
						bool b_open = false;
						a_open = myUser.CoopDGReservation.isOpened(a.IDX, a.subIDX);
						b_open = myUser.CoopDGReservation.isOpened(b.IDX, b.subIDX);
						// Arguments are swapped so opened rows (true) sort before unopened ones.
						result = b_open.CompareTo(a_open);
						if(result != 0)
							return result;

						// 시간별로 정렬 
						DateTime a_openDate = myUser.CoopDGReservation.CoopDGList[a.IDX].openDate;
						DateTime b_openDate = myUser.CoopDGReservation.CoopDGList[b.IDX].openDate;
						result = a_openDate.CompareTo(b_openDate);
						if(result != 0)
							return result;

						// 시간까지 같다면 IDX 순서로 정렬
						result = a.subIDX.CompareTo(b.subIDX);
						return result;
					}
					);
			}
			// The total now counts guerrilla rows too, while multiDgInfo keeps only the co-op
			// rows.
			coopDungeonRealCount += guerrillaCount;

			// 무한 정렬을 위해 첫 던전시간이 3시간 이후인 놈들은 0번째로 붙는다.
			int backIndex = 0;
			DateTime day3 = ServerTime.Now.AddHours(3);
			// Scans multiDgInfo, which holds no guerrilla rows, from its first co-op row;
			// the guerrilla rows are added to the wrap point afterwards.
			for(int count = multiDgInfo.Count; backIndex < count; ++backIndex)
			{
				if(myUser.CoopDGReservation.CoopDGList[multiDgInfo[backIndex].IDX].openDate >= day3)
					break;
			}

			backIndex += guerrillaCount;

			// Example: if the first row opening 3 or more hours from now is row 4 and
			// guerrillaCount is 2, backIndex is 6; with no such rows and no guerrilla it is at
			// least 4.
			backIndex = Math.Max(backIndex, 4);

			// 생성된 멀티 던전 갯수만큼 리스트를 만든다.
			uiWrap.SetWrapContent(
				null,
				coopDungeonRealCount,
				this.SetDungeonItem,
				true,
				(int)backIndex);
		}
	}

	void ResetDungeonList()
	{
		multiDgInfo.Clear();
		uiWrap.ClearChildList();
	}

	void SetDungeonItem( GameObject t, int wrapIndex, int realIndex)
	{
		NHGUIItem_MultiDungeonList obj = t.GetComponentInChildren<NHGUIItem_MultiDungeonList>();

		// A cell that already holds an item keeps it unchanged; only an empty cell gets a new
		// item.
		if ( obj != null )
			return;

		obj = NGUITools.AddChild(t, itemDungeon.gameObject).GetComponent<NHGUIItem_MultiDungeonList>();

		// Rows below guerrillaCount are guerrilla items; later rows are shifted: with
		// guerrillaCount 2, realIndex 5 uses multiDgInfo[3].
		if ( realIndex < guerrillaCount)
		{
			obj.SetGuerrillaItem( realIndex);
		}
		else
		{
			obj.SetMultiDGItem( multiDgInfo[realIndex - guerrillaCount].IDX, multiDgInfo[realIndex - guerrillaCount].subIDX );
		}
	}

}
