/*
 * Drives the town post window. Start wires its buttons and gives both detail popups a back
 * reference to this window. PostSet opens the window, plays its tweens and fills the grid with
 * sample rows only once, and row clicks move a single selection highlight. SetGiftInfo and
 * SetFPointInfo open the detail popups and show the shared backdrop, which the popups hide again
 * when they close.
 */
using UnityEngine;
using System.Collections.Generic;

public class TownPost : MonoBehaviour
{
	public UIButton CloseBtn;

	// Post Button
	public UIButton PostDeleteBtn;
	public UIButton PostAcceptBtn;
	public UIButton PostReceiveBtn;

	public UIWidget PopupBack;

	// 편지 , 친구 정보
	public TownPostGiftInfo GiftInfo;
	public TownPostFPInfo FPInfo;

	// 우편물
	public UIScrollView SrollView;
	public UIGrid GridParent;
	public TownPostItem PostItem;

	/// <summary>
	/// Cached on the first TweenEnable or TweenPlay call, so children added later are not included.
	/// </summary>
	private UITweener[] m_tweener;

	private List<TownPostItem> m_postItems = new List<TownPostItem>();
	/// <summary>
	/// Index of the highlighted row in m_postItems; -1 when none is highlighted.
	/// </summary>
	private int m_nSelect = -1;

	void Start()
	{
		EventDelegate.Set(CloseBtn.onClick,			ExitFunc);
		EventDelegate.Set(PostDeleteBtn.onClick,	PostDelete);
		EventDelegate.Set(PostAcceptBtn.onClick,	PostAllAccept);
		EventDelegate.Set(PostReceiveBtn.onClick,	PostAllReceive);

		GiftInfo.TPost = this;
		FPInfo.TPost = this;

		PopupBack.SetAnchor(UIStateMachine.StaticUIMachine.root.transform);
	}

	public void PostSet()
	{
		SrollView.ResetPosition();
		GridParent.Reposition();

		UIStateMachine.StaticUIMachine.FadeEvent.gameObject.SetActive(true);
		gameObject.SetActive(true);
		
		TweenPlay();
	
		// Rows are created only once; on later opens at least 20 already exist.
		if ( m_postItems.Count >= 20 )
		{
			return;
		}

		for ( byte i = 0; i < 20; ++i )
		{
			TownPostItem Item = NGUITools.AddChild( GridParent.gameObject, PostItem.gameObject).GetComponent<TownPostItem>();
			// Stacks rows 125 units apart downward, so row 3 sits at y -375.
			Item.transform.localPosition = new Vector3(0, i * -125.0f, 0);
			Item.TPost = this;
			Item.clickFunc = SelectItem;

			// Cycles the three row kinds: rows 0, 3, 6 and so on are friend points, rows 1, 4 and
			// so on are gifts, and rows 2, 5 and so on are recommend.
			switch ( i % 3 )
			{
			case 0:
				Item.SetPostItem(TownPostItem.ePostSet.FP,			i, "아이템 테스트", "아이템 내용입니다");
				break;
			case 1:
				Item.SetPostItem(TownPostItem.ePostSet.Gift,		i, "아이템 테스트", "아이템 내용입니다");
				break;
			case 2:
				Item.SetPostItem(TownPostItem.ePostSet.Recommend,	i, "아이템 테스트", "아이템 내용입니다");
				break;
			}

			m_postItems.Add(Item);
		}
	}

	/// <summary>
	/// Indexes come from SetPostItem and match list positions because rows are added in order.
	/// </summary>
	private void SelectItem(int idx)
	{
		if (m_nSelect > -1)
		{
			m_postItems[m_nSelect].Select.gameObject.SetActive(false);
		}
		m_nSelect = idx;
		m_postItems[m_nSelect].Select.gameObject.SetActive(true);
	}

	private void PostDelete()
	{

	}

	private void PostAllAccept()
	{

	}

	private void PostAllReceive()
	{

	}

	private void ExitFunc()
	{
		TweenEnable();
		gameObject.SetActive(false);

		UIStateMachine.StaticUIMachine.FadeEvent.gameObject.SetActive(false);
	}

	/// <summary>
	/// Rewinds every tween so the next PostSet plays from the start.
	/// </summary>
	void TweenEnable()
	{
		if ( m_tweener == null )
		{
			m_tweener = GetComponentsInChildren<UITweener>();
		}

		for ( byte i = 0; i < m_tweener.Length; ++i )
		{
			m_tweener[i].ResetToBeginning();
		}
	}

	void TweenPlay()
	{
		if ( m_tweener == null )
		{
			m_tweener = GetComponentsInChildren<UITweener>();
		}

		for ( byte i = 0; i < m_tweener.Length; ++i )
		{
			m_tweener[i].PlayForward();
		}
	}

	public void SetGiftInfo()
	{
		PopupBack.gameObject.SetActive(true);
		GiftInfo.SetGiftInfo("테스트 이름", "테스트 내용");
	}

	public void SetFPointInfo()
	{
		PopupBack.gameObject.SetActive(true);
		FPInfo.SetFPInfo("테스트 이름", "테스트 내용");
	}
}
