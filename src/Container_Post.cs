/*
 * Shows the mailbox as a container with five category tabs and a vertical list that reuses a fixed
 * pool of row objects. EnterState calls Init, which selects the first tab and runs SetMails to
 * rebuild the pool and fill it from the user's PostMgr; TapFunc does the same for the other tabs.
 * While the panel clips, OnMove runs WarpContent, which moves rows that leave the view to the
 * other end and redraws them through UpdateItem. UpdateItem also asks the server for the next
 * five-mail page once the last loaded mail is reached. UpdateCategory either rebuilds the list or
 * redraws it in place, and NewMarkUpdate keeps each tab's new mark in step.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using ZenriMex;

/// <summary>
/// <para> 분류 : 공통 창(컨테이너) 우편함 </para>
/// </summary>
public class Container_Post : UIStateActor
{
	/// <summary>
	/// Shown only on the FPoint tab, where m_FPointTxt holds the user's FPoint value.
	/// </summary>
	public GameObject m_FPoint;
	public UILabel m_FPointTxt;

	public UIToggle[] m_Taps;
	public Animation[] m_TapAnims;
	/// <summary>
	/// Only TapFunc assigns this; UpdateItem and UpdateMails-driven redraws use it for server page
	/// requests and for SetItem.
	/// </summary>
	eCategory m_eNowCategory;

	public GameObject m_ScrollObject;

	public UIScrollView m_Scroll;
	public UIGrid m_Grid;

	public float m_ItemCellW;
	public float m_ItemCellH;

	/// <summary>
	/// Pool size: the number of row objects reused while scrolling, and also the mail count below
	/// which SetMails asks the server for page 1.
	/// </summary>
	public int m_ItemCreateCnt = 1;

	/// <summary>
	/// Bounds of loaded mail indices for WarpContent; when both are equal, as right after a reset,
	/// every index passes its range check.
	/// </summary>
	int m_nMinID = 0;
	int m_nMaxID = 0;

	/// <summary>
	/// List indices of the first and last mails the pool currently covers; UpdateCategory treats a
	/// top of 0 as "not scrolled" and rebuilds.
	/// </summary>
	int m_nTopID = 0;
	int m_nBottomID = 0;

	int m_nTotalCnt = 0;
	/// <summary>
	/// Count of full five-mail pages loaded, e.g. 12 mails gives 12 / 5 = 2; UpdateItem compares it
	/// to decide when to request the next page.
	/// </summary>
	int m_nPageView = 0;

	public GameObject m_ItemObj;
	List<InPostItem> m_Item = new List<InPostItem>();

	private List<MailInfo> m_Mails;

	public UILabel m_Title;

	public UISprite[] m_NewMark;		// 0:체력 1:우정 2:금 3:캐시 4:기타


	public override void EnterState(eUIState key, object arg1 = null, object arg2 = null)
	{
		// The base state must be entered before Init runs, and the new marks are refreshed for all
		// tabs by calling NewMarkUpdate with no category.
		base.EnterState(key, arg1, arg2);

		Init();

		NewMarkUpdate();

		Actor.ControlActor.ChangeState( eActorStateID.UIMode );

		if( UIStateMachine.StaticUIMachine != null )
		{
			m_Machine.TownUI.CommonCredit.TitleSet(true, LocalizeArdor.GetUIString("CREDIT_POST", "UI_ST"), new TownCredit.ExitFunc(CloseBtn));

			UIStateMachine.StaticUIMachine.ContainerIngBack(true, 0.1f);

			if (UIStateMachine.StaticUIMachine.TownUI.CurUIState == eUIState.TW_Main)
			{
				UIStateMachine.StaticUIMachine.TownUI.TownBtnMgr.TownMenuSide(true);
			}

			if (UIStateMachine.StaticUIMachine.TownUI.CurUIState == eUIState.TW_World)
			{
				UIStateMachine.StaticUIMachine.TownUI.TownBtnMgr.WorldMenuSide(true);
			}

			UIStateMachine.StaticUIMachine.TownUI.TownBtnMgr.LeftMenuSet();

			// Registers CloseBtn as the back action for this container; ExitState removes the same
			// path.
			UIStateMachine.StaticUIMachine.AddPath(this.gameObject, new System.Action[] { new System.Action(CloseBtn) });
		}
	}

	public override void ExitState( )
	{
		UIStateMachine.StaticUIMachine.RemovePath(this.gameObject);
		UIStateMachine.StaticUIMachine.ContainerIngBack(false, 0.1f);

		if (UIStateMachine.StaticUIMachine.TownUI.CurUIState == eUIState.TW_Main)
		{
			UIStateMachine.StaticUIMachine.TownUI.TownBtnMgr.TownMenuSide(true);
		}

		if (UIStateMachine.StaticUIMachine.TownUI.CurUIState == eUIState.TW_World)
		{
			UIStateMachine.StaticUIMachine.TownUI.TownBtnMgr.WorldMenuSide(true);
		}

		base.ExitState();

		// Atlas bundles are freed only after the base state has exited.
		SingletonDontD<UIDataMgr>.Instance.LimitStoreAtlasBundleFree();
		SingletonDontD<UIDataMgr>.Instance.StoreAtlasBundleFree();
		SingletonDontD<UIDataMgr>.Instance.ItemAtlasBundleFree();
	}

	public override void UpdateState()
	{
	}

	// UI 초기화
	void Init()
	{ 
		// Clears every tab before choosing one, so no earlier selection survives a re-entry.
		for( byte i = 0; i<m_Taps.Length; ++i)
		{ 
			m_Taps[i].Set(false);
			m_Taps[i].value = false;
			m_Taps[i].startsActive = false;

			// EventDelegate.Set replaces the handler list instead of adding to it, so entering the
			// state again does not stack TapFunc calls.
			EventDelegate.Set(m_Taps[i].onChange, TapFunc);
		}

		m_Taps[0].Set(true);
		m_Taps[0].value = true;

		// Loads the Mana list directly, without going through TapFunc.
		SetMails(eCategory.Mana);
	}

	// 탭 클릭
	void TapFunc()
	{
		// Acts on the first tab whose value is true; the early returns leave the whole method,
		// skipping the animation when that tab is already current.
		for( byte i = 0; i<m_Taps.Length; ++i)
		{
			if(m_Taps[i].value )
			{
				switch( i )
				{
				case 0 :
					{
						if( m_eNowCategory == eCategory.Mana ) 
							return;

						m_eNowCategory = eCategory.Mana;
													
						// Clearing the flag lets SetMails ask the server for page 1 again when the
						// new category has fewer mails than the pool.
						cPersistData.Instance.bPostCall = false;
						SetMails(eCategory.Mana);

						m_Title.text = LocalizeArdor.GetUIString("TICKET_MANA", "UI_ST").Replace("\\n"," ");

					}break;
				case 1 :
					{
						if( m_eNowCategory == eCategory.FPoint )
							return;

						m_eNowCategory = eCategory.FPoint;
						cPersistData.Instance.bPostCall = false;
						SetMails(eCategory.FPoint);
						m_Title.text = LocalizeArdor.GetUIString("FRIEND_POINT", "UI_ST");
					}break;
				case 2 :
					{
						if( m_eNowCategory == eCategory.Gold )
							return;

						m_eNowCategory = eCategory.Gold;
						cPersistData.Instance.bPostCall = false;
						SetMails(eCategory.Gold);

						m_Title.text = LocalizeArdor.GetUIString("GOLD", "UI_ST");
					}break;
				case 3 :
					{
						if( m_eNowCategory == eCategory.Cash )
							return;

						m_eNowCategory = eCategory.Cash;
						cPersistData.Instance.bPostCall = false;
						SetMails(eCategory.Cash);

						m_Title.text = LocalizeArdor.GetUIString("CASH", "UI_ST");
					}break;
				case 4 :
					{
						if( m_eNowCategory == eCategory.etc )
							return;

						m_eNowCategory = eCategory.etc;
						cPersistData.Instance.bPostCall = false;
						SetMails(eCategory.etc);

						m_Title.text = LocalizeArdor.GetUIString("GIFT", "UI_ST");
					}break;
				}

				// PlayNow restarts the tab's clip at once instead of waiting for a running one.
				m_TapAnims[i].PlayQueued(m_TapAnims[i].clip.name, QueueMode.PlayNow);
			}
		}
	}

	// 보여질 아이템 파라메타 세팅
	void CreateItem(int count)
	{ 
		// Rows are created only while the pool is smaller than m_ItemCreateCnt; later calls reuse
		// the existing objects.
		if( m_Item.Count < m_ItemCreateCnt )
		{
			for( byte i = 0; i<m_ItemCreateCnt; ++i )
			{ 
				InPostItem temp = NGUITools.AddChild(m_Grid.gameObject, m_ItemObj).GetComponent< InPostItem >();

				m_Item.Add(temp);
			}
		}

		for( byte i = 0; i < m_Item.Count; ++i )
		{
			// Each row gets its pool index and is stacked downward, e.g. with a cell height of 100
			// the third row sits at y = -200; all start hidden until UpdateItem fills them.
			m_Item[ i ].SetItemID( i );
			m_Item[i].transform.localPosition = new Vector3(0f, -m_ItemCellH * i, 0f);

			NGUITools.SetActive(m_Item[i].gameObject , false);
		}
	}

	// 아이템 내용 표시
	void UpdateItem(int itemID, int listID, Vector3 pos)
	{
		// Nothing is drawn when no mails are loaded.
		if (m_Mails == null || m_Mails.Count <= 0)
			return;

		// When the row would show the last loaded mail and that mail sits on the newest page, the
		// next page is requested instead of drawing it. Example: 10 mails give m_nMaxID 10 and
		// m_nPageView 2; listID 9 is on page 9 / 5 + 1 = 2, so page 3 is requested and m_nPageView
		// becomes 3.
		if (listID + 1 == m_nMaxID && (listID / 5) + 1 == m_nPageView)
		{
			ArdorServerCaller.Instance.C2S_MailList(m_eNowCategory, m_nPageView + 1);
			m_nPageView++;
			return;
		}

		m_Item[itemID].transform.localPosition = pos;

		// The page number passed is derived with the same five-per-page rule as the request above.
		m_Item[itemID].SetItem(listID, m_eNowCategory, (listID / 5) +1, m_Mails[listID]);

		NGUITools.SetActive(m_Item[itemID].gameObject, true);
	}

	// 스크롤 이동
	void OnMove(UIPanel panel)
	{
		WarpContent();
	}

	// 스크롤 이동 처리
	void WarpContent()
	{
		// Moves pooled rows that drift more than half the pool height from the view center to the
		// opposite end, then redraws them with the mail at their new index.
		if (m_Scroll == null)
			return;

		UIPanel panel = m_Scroll.panel;
		// Cell height is rounded to an int and used both as the wrap distance unit and to turn a
		// row's y position back into a list index.
		int nameCellOffset	= System.Convert.ToInt32(m_ItemCellH);

		int itemCnt = m_Item.Count;
		float halfItemArea = ( nameCellOffset * itemCnt )  * 0.5f;

		// Panel corners are brought into the grid's local space so they can be compared with row
		// localPosition values.
		Vector3[ ] pCornersArray = panel.worldCorners;

		for( byte i = 0; i<4; ++i )
		{
			Vector3 v = pCornersArray[ i ];
			v = m_Grid.transform.InverseTransformPoint(v);
			pCornersArray[ i ] = v;
		}

		// Corners 0 and 2 are opposite, so their midpoint is the view center.
		Vector3 center = Vector3.Lerp(pCornersArray[0], pCornersArray[2], 0.5f);
		float totalOffset = halfItemArea * 2.0f;
		float borderArea_TOP 	= pCornersArray[0].y - nameCellOffset;
		float borderArea_BOTTOM = pCornersArray[2].y + nameCellOffset;

		for( int i = 0; i<m_Item.Count; ++i)
		{
			Transform t = m_Item[i].transform;

			float offset = t.localPosition.y - center.y;

			if (offset < -halfItemArea)
			{
				Vector3 v = t.localPosition;
				v.y += totalOffset;

				offset = v.y - center.y;

				// Rows run downward from 0, so indices come out negative. Example: cell height 100
				// and six rows give a wrap distance of 600; a row at y = -700 moved up lands at
				// -100, giving realIndex -1 and realID 1.
				int realIndex =  Mathf.RoundToInt( ( v.y/  nameCellOffset) );
				int realID  = Mathf.Abs( realIndex );
				// The wrapped row is drawn only if its index lies within the loaded range;
				// otherwise it keeps its old content.
				if ( m_nMinID == m_nMaxID || (m_nMinID <= (-realIndex) && realIndex <= (m_nMaxID-1)) )
				{
					if( m_nTopID != realID )
					{
						
						// The wrapped row becomes the top of the window, and the bottom follows
						// one pool length below it while that stays within m_nMaxID.
						m_nTopID = realID;

						if(m_nTopID + ( m_ItemCreateCnt - 1 ) <= m_nMaxID )
							m_nBottomID = realID + ( m_ItemCreateCnt - 1 ) ;	
					}

					// UpdateItem may request the next page instead of drawing when this is the
					// last loaded mail.
					UpdateItem(i, realID, v);		
				}
			}
			else if (offset > halfItemArea)
			{
				Vector3 v = t.localPosition;
				v.y -= totalOffset;

				offset = v.y - center.y;
				int realIndex  =  Mathf.RoundToInt( ( v.y / nameCellOffset ) );
				int realID  = Mathf.Abs( realIndex );

				// Mirror of the branch above for rows moved down: the wrapped row becomes the
				// bottom and the top is kept one pool length above it when that is not negative.
				if ( m_nMinID == m_nMaxID || (m_nMinID <= realID && realID <= (m_nMaxID-1)) )
				{
					if(m_nBottomID != realID)
					{
						m_nBottomID = realID;

						if( m_nBottomID - ( m_ItemCreateCnt - 1 ) >= 0 )
							m_nTopID = m_nBottomID - ( m_ItemCreateCnt - 1 );
					}

					UpdateItem(i, realID, v);
				}
			}
		}
	}


	//메일 리스트 뿌리기
	void SetMails( eCategory category)
	{
		// A None category loads nothing and leaves the current list as it is.
		if( category == eCategory.None)
			return;

		m_nMinID = 0; 
		m_nMaxID = 0;
		 
		m_nTopID = 0;
		m_nBottomID = 0;
		 
		m_nTotalCnt = 0;
		m_nPageView = 0;

		// Rebuilds and hides the pool so rows left over from the previous category are not shown.
		CreateItem(m_ItemCreateCnt);

		User user = ZenriMexMgr.MyUser;

		// Fills both the total count and the cached list for the category from the user's PostMgr.
		user.PostMgr.GetMails(category, out m_nTotalCnt , out m_Mails);
		if (category != eCategory.FPoint)
		{
			NGUITools.SetActive(m_FPoint, false);
		}
		else
		{
			NGUITools.SetActive(m_FPoint, true);
			// The n0 format prints the value with group separators and no decimals, e.g. 12345 as
			// 12,345 under an English culture.
			m_FPointTxt.text = string.Format("{0:n0}", user.FPoint);
		}
		// Item이 아예 없을때에만 서벼영 호출
		if (m_Mails == null || m_Mails.Count < m_ItemCreateCnt)
		{
			// The flag alternates on each short-list call, so consecutive calls with too few mails
			// request page 1 once and then skip one request.
			if (cPersistData.Instance.bPostCall == false)
			{
				cPersistData.Instance.bPostCall = true;
				ArdorServerCaller.Instance.C2S_MailList(category, 1);
			}
			else
			{
				cPersistData.Instance.bPostCall = false;
			}

			// With no mails, the method stops here, so the range, new mark and scroll hook below
			// are not updated.
			if (m_Mails == null || m_Mails.Count == 0)
				return;
		}

		// Only the first min(pool size, mail count) rows are filled; the rest stay hidden.
		for (byte i = 0; i < m_Item.Count; ++i)
		{ 
			if( i < m_Mails.Count )
			{
				UpdateItem(i, i, m_Item[ i ].transform.localPosition);
			}
		}

		// Twelve mails, for example, set the range to 12 and the page count to 2.
		m_nMaxID = m_Mails.Count;
		m_nPageView = m_nMaxID / 5;

		NewmarkMgr.OpenedMail(category);
		NewMarkUpdate(category);

		// The grid is disabled so it does not reposition rows that WarpContent now places by hand,
		// and the clip hook starts wrapping.
		m_Grid.enabled = false;
		m_Scroll.panel.onClipMove = OnMove;
		m_Scroll.ResetPosition();
	}


	//메일 리스트 재뿌리기
	void UpdateMails(eCategory category )
	{ 
		// Redraws the current window in place instead of resetting the scroll, using the list
		// freshly read from PostMgr.
		User user = ZenriMexMgr.MyUser;

		user.PostMgr.GetMails(category, out m_nTotalCnt , out m_Mails);

		if (category != eCategory.FPoint)
		{
			NGUITools.SetActive(m_FPoint, false);
		}
		else
		{
			NGUITools.SetActive(m_FPoint, true);
			m_FPointTxt.text = string.Format("{0:n0}", user.FPoint);
		}

		// With no list at all, the rows keep their previous content.
		if (m_Mails == null)
			return;

		NewMarkUpdate(category);
		NewmarkMgr.OpenedMail(category);

		// my_nTopID 기준으로 모두 초기화 시킨다음 미리생성한 ItemCount 만큼 그리고 감!
		{
			// Starting from the current top index, at most one pool length of mails is drawn,
			// stopping early at the end of the list.
			int startID = m_nTopID;
			int idx = startID;

			for (byte i = 0; i < m_Item.Count; ++i )
			{
				NGUITools.SetActive(m_Item[i].gameObject, false);
			}

			for (; ; )
			{ 
				if (idx == (m_Item.Count + startID))
					break;

				if (idx >= m_Mails.Count)
					break;
					
				// Only the pooled row whose ID equals the index is redrawn at its current
				// position; indices with no such row are skipped and stay hidden.
				int itemidx = m_Item.FindIndex(p => p.ID == idx);
				if (itemidx < 0)
				{
					idx++;
					continue;
				}
				else
				{
					UpdateItem(itemidx, idx, m_Item[itemidx].transform.localPosition);

					idx++;

				}
			}

			// Range and page count are refreshed afterwards so UpdateItem's page check matches the
			// new list.
			m_nMaxID = m_Mails.Count;
			m_nPageView = m_nMaxID / 5;
		}
	}


	public void UpdateCategory(eCategory category)
	{ 
		// A top index of 0 means the list has not been scrolled, so a full rebuild is used;
		// otherwise the scroll position is kept.
		if( m_nTopID == 0 )
		{ 
			SetMails(category);
		}
		else 
		{ 
			UpdateMails(category);
		}
	}

	void CloseBtn()
	{
		// Asks the town UI to return to its current menu state, which leaves this container.
		m_Machine.TownUI.CheageMenuState(UIStateMachine.StaticUIMachine.TownUI.CurUIState);
	}

	void RewardPopup()
	{

	}

	public void NewMarkUpdate(eCategory type = eCategory.None)
	{
		// An empty array disables all marks; the default branch needs at least five entries.
		if (m_NewMark.Length <= 0)
			return;

		switch (type)
		{
		case eCategory.Mana:
			NGUITools.SetActive(m_NewMark[0].gameObject, NewmarkMgr.IsOnNewMark(eNewmarkType.Mail_Mana));
			break;
		case eCategory.FPoint:
			NGUITools.SetActive(m_NewMark[1].gameObject, NewmarkMgr.IsOnNewMark(eNewmarkType.Mail_FPoint));
			break;
		case eCategory.Gold:
			NGUITools.SetActive(m_NewMark[2].gameObject, NewmarkMgr.IsOnNewMark(eNewmarkType.Mail_Gold));
			break;
		case eCategory.Cash:
			NGUITools.SetActive(m_NewMark[3].gameObject, NewmarkMgr.IsOnNewMark(eNewmarkType.Mail_Cash));
			break;
		case eCategory.etc:
			NGUITools.SetActive(m_NewMark[4].gameObject, NewmarkMgr.IsOnNewMark(eNewmarkType.Mail_etc));
			break;
		// No category (None) hides every mark and then turns each one back on from NewmarkMgr.
		default:
			for (byte i = 0; i < m_NewMark.Length; i++)
				NGUITools.SetActive(m_NewMark[i].gameObject, false);

			NGUITools.SetActive(m_NewMark[0].gameObject, NewmarkMgr.IsOnNewMark(eNewmarkType.Mail_Mana));
			NGUITools.SetActive(m_NewMark[1].gameObject, NewmarkMgr.IsOnNewMark(eNewmarkType.Mail_FPoint));
			NGUITools.SetActive(m_NewMark[2].gameObject, NewmarkMgr.IsOnNewMark(eNewmarkType.Mail_Gold));
			NGUITools.SetActive(m_NewMark[3].gameObject, NewmarkMgr.IsOnNewMark(eNewmarkType.Mail_Cash));
			NGUITools.SetActive(m_NewMark[4].gameObject, NewmarkMgr.IsOnNewMark(eNewmarkType.Mail_etc));
			break;
		}
	}
}
