/*
 * Holds two NGUI components. TownInvenSummon fills a pooled grid of summon icons from the player's
 * summon inventory and tracks the selected icon. InInvenSortCostume is a popup whose three toggles
 * choose a costume sort group. SummonInventoeySet grows the pool to InvenCnt, fills and places the
 * icons, then calls SummonInventorySort, which rewrites them from the summons they already hold
 * and sets SortComplate. The popup saves the chosen key in InvenSortFunc.CostumeSortKey, runs its
 * stored callback and closes.
 */
using ZenriMex;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public	class	TownInvenSummon : MonoBehaviour
{
	[HideInInspector]
	public TownInven m_InvenMgr;		// 인벤토리 관리하는 객체

	public GameObject SummonIcon;	// 소환수 아이콘

	public UILabel SummonTotalCnt;	// 소환수 갯수

	List<TownInvenSummonIcon> m_summonIcons = new List<TownInvenSummonIcon>();

	public GameObject SortSelect;		// 정렬 선화면

	int m_nSelectID = -1;			// 소환수 인벤 ID
	int m_nSelectSummonID = -1;	// 현재 선택된 소환수 kind ID

	bool m_bSortComplate;

	/// <summary>
	/// The setter writes only while MyQuestMgr's NowTutorialNo is 7 or lower; otherwise the
	/// assignment is ignored.
	/// </summary>
	public int SelectID
	{
		get { return m_nSelectID; }
		set
		{
			if (MyQuestMgr.Instance.NowTutorialNo <= 7)
			{
				m_nSelectID = value;
			}
		}
	}

	public	int				SelectSummonID
	{
		get	{ return m_nSelectSummonID; }
	}

	public bool	SortComplate
	{
		get	{ return m_bSortComplate; }
		set	{ m_bSortComplate = value; }
	}

	/// <summary>
	/// Returns null rather than an empty list before any icon has been created, so callers must
	/// check for null.
	/// </summary>
	public List<TownInvenSummonIcon> SummonIcons
	{
		get
		{
			if (m_summonIcons.Count <= 0)
			{
				return null;
			}

			return m_summonIcons;
		}
	}

	/// <summary>
	/// Deactivates every pooled summon icon; SummonInventoeySet reactivates the ones it places.
	/// </summary>
	public void InventoeyEnable()
	{
		for (byte i = 0; i < m_summonIcons.Count; ++i)
		{
			NGUITools.SetActive(m_summonIcons[i].gameObject, false);
		}
	}

	// 인벤토리 불러올때 사용 할 것.
	// 1. 인벤토리를 최초 불러 올 때
	// 2. 처음으로 tower mode 를 위한 진형에 queue에서 뭔가 넣을껀지 결정할때
	public void SummonInventoeySet(TownInven.VoidClickFunc clickFunc)
	{
		if (ZenriMexMgr.ModeID == ClientMode.None)
		{
			return;
		}

		// SortComplate stays false from here until SummonInventorySort finishes.
		m_bSortComplate = false;


		NGUITools.SetActive(m_InvenMgr.Scroll_Short.Parent, true);
		UIScrollView sv = m_InvenMgr.Scroll_Short.ScrollView;
		UIGrid grid = m_InvenMgr.Scroll_Short.Grid;

		grid.enabled = false;
		User user_backup = ZenriMexMgr.MyUser;
		int val = user_backup.SummonInven.InvenCnt;

		Summons[] summonsList = new Summons[val];
		// CopyTo throws if summonsList holds more than InvenCnt entries.
		user_backup.SummonInven.summonsList.CopyTo(summonsList, 0);

		if (m_summonIcons.Count < val)
		{
			// 아이템 갯수만큼 아이템 아이콘 생성
			for (int i = m_summonIcons.Count; i < val; ++i)
			{
				// 오브젝트 생성
				TownInvenSummonIcon itemIcon = NGUITools.AddChild(grid.gameObject, this.SummonIcon).GetComponent<TownInvenSummonIcon>();
				m_summonIcons.Add(itemIcon);
			}
		}

		for (byte i = 0; i < val; ++i)
		{
			// Clearing the handler first keeps refreshes from stacking delegates. Filled slots
			// then get SummonIconClick, followed by the caller's callback if one was given.
			m_summonIcons[i].clickFunc = null;
			if (summonsList.Length > i)
			{
				m_summonIcons[i].SummonIconSet(summonsList[i], i);

				// 아이템 정보갱신, 소환수인경우 최초엔 등록이 안되어 있으므로 이쪽으로 옮겨줌
				m_summonIcons[i].clickFunc = SummonIconClick;

				if (clickFunc != null)
				{
					m_summonIcons[i].clickFunc += clickFunc;
				}
			}
			else
			{
				m_summonIcons[i].SummonIconSet(null, -1);
			}

			// Four columns 114 units apart and rows 160 units down; slot 5 is column 1, row 1,
			// which gives (114, -160).
			m_summonIcons[i].transform.localPosition = new Vector3(114 * (i % 4), -160 * (i / 4), 0);
			NGUITools.SetActive(m_summonIcons[i].gameObject, true);
		}

		SummonInventorySort();

		sv.ResetPosition();

		StringBuilder str = new StringBuilder();
		// Shows summonsCount over InvenCnt in parentheses, for example "(8/20)".
		str.AppendFormat("({0}/{1})", 
			user_backup.SummonInven.summonsCount, user_backup.SummonInven.InvenCnt);

		SummonTotalCnt.text = str.ToString();
	}


	/// <summary>
	/// Keeps the icons' current order with no comparison. Summons are packed into the leading slots
	/// with fresh indices, the rest are emptied, and the sort is then marked complete.
	/// </summary>
	public	void SummonInventorySort()
	{
		if (ZenriMexMgr.ModeID == ClientMode.None)
		{
			return;
		}

		User user = ZenriMexMgr.MyUser;
		Character ch = user.MainCharacter;

		List<Summons> temp = new List<Summons>();
		for (byte i = 0; i < m_summonIcons.Count; ++i)
		{
			if (m_summonIcons[i].summon != null)
			{
				temp.Add(m_summonIcons[i].summon);
			}
		}

		for (byte i = 0; i < m_summonIcons.Count; ++i)
		{
			if (temp.Count > i)
			{
				m_summonIcons[i].SummonIconSet(temp[i], i);
			}
			else
			{
				m_summonIcons[i].SummonIconSet(null, -1);
			}
		}

		m_bSortComplate = true;
	}

	/// <summary>
	/// Ignores empty slots, removes the old highlight, records KindID when the slot holds a summon,
	/// then highlights the clicked slot.
	/// </summary>
	void SummonIconClick(int idx)
	{
		if (idx == -1)
		{
			return;
		}

		if (m_nSelectID > -1)
		{
			NGUITools.SetActive(m_summonIcons[m_nSelectID].select.gameObject, false);
		}

		m_nSelectID = idx;
		if ((m_nSelectID > -1) && (m_summonIcons[m_nSelectID].summon != null))
		{
			m_nSelectSummonID = m_summonIcons[m_nSelectID].summon.KindID;
		}
		
		NGUITools.SetActive(m_summonIcons[m_nSelectID].select.gameObject, true);
	}

	public void BottomInfoSet(Summons summon, TownInven.BottomInfoSet? bottomSet=null)
	{
	}


	// 소팅 창 열어주기
	public	void SortWindowEnable()
	{
		// Opens the "InvenSort" popup under the event root and passes SortSelectUpdate as its
		// completion callback.
		UIStateMachine.ShowPopup("InvenSort", UIStateMachine.StaticUIMachine.rootEvent.transform, 52, new System.Action(SortSelectUpdate));
	}

	void SortSelectUpdate()
	{
		m_nSelectID = -1;
		SummonInventorySort();
	}
}

// 인벤토리에서 아이템 소팅창 함수 보유중
public	class	InInvenSortCostume : GUIPopupWindow
{
	public	UIToggle[]		m_Toggle;

	/// <summary>
	/// Group whose toggle is currently on; each sort method returns early when its group is already
	/// current.
	/// </summary>
	InvenSortFunc.eGroupCostume m_eCurGroup;

	/// <summary>
	/// Starts from the shared CostumeSortKey and is reloaded from it at the end of every
	/// OnSortFunc.
	/// </summary>
	InvenSortFunc.eSortItem	m_SortState = InvenSortFunc.CostumeSortKey;

	System.Action m_OkFunc;

	UITweener[]	m_tweener;
	
	/// <summary>
	/// Registers OnSortFunc as deleCall handler 50, reparents and anchors the popup to the UI root,
	/// wires every toggle to TapFunc, and moves the hierarchy to the UIEvent layer. All of this is
	/// skipped when no UIStateMachine exists.
	/// </summary>
	protected void Awake()
	{
		if (UIStateMachine.StaticUIMachine == null)
		{
			return;
		}

		deleCall[50] = OnSortFunc;
		UIStateMachine.StaticUIMachine.MoveToContentsRoot(UIStateMachine.StaticUIMachine.rootEvent.transform, transform);

		gameObject.GetComponent<UIWidget>().SetAnchor(UIStateMachine.StaticUIMachine.root.gameObject);

		for (byte i = 0; i < m_Toggle.Length; i++)
		{
			EventDelegate.Set(m_Toggle[i].onChange, TapFunc);
		}

		UIStateMachine.ChangeLayersRecursively(this.transform, "UIEvent");
	}


	public	override void ShowWindow(int type, object arg1 = null, object arg2 = null, object arg3 = null, float localPositionZ = 0)
	{
		base.ShowWindow();
		// Dispatches through deleCall[type], so type must be an index that has a registered
		// handler, such as 50; the tweens then restart from the beginning.
		deleCall[type](arg1, arg2, arg3);

		TweenerReset();
		TweenerPlay();
	}

	public void OnSortFunc(object arg1 = null, object arg2 = null, object arg3 = null)
	{
		// arg1, when given, is the System.Action run after a sort is chosen; a null arg1 keeps the
		// previous callback.
		if (arg1 != null)
		{
			m_OkFunc = (System.Action)arg1;
		}

		NGUITools.SetActive(gameObject, true);

		UIStateMachine.StaticUIMachine.AddPath(gameObject, new System.Action[]{CloseFunc});

		// Maps the saved key to its toggle group, so RANK_DOWN selects RANK. The toggle index
		// comes from the group's numeric value, so the group enum order must match the m_Toggle
		// order.
		switch (m_SortState)
		{
			case InvenSortFunc.eSortItem.PICKUP:
				m_eCurGroup = InvenSortFunc.eGroupCostume.PICKUP;
				break;
			case InvenSortFunc.eSortItem.RANK_UP:
			case InvenSortFunc.eSortItem.RANK_DOWN:
				m_eCurGroup = InvenSortFunc.eGroupCostume.RANK;
				break;
			case InvenSortFunc.eSortItem.FIGHTER:
			case InvenSortFunc.eSortItem.WIZARD:
			case InvenSortFunc.eSortItem.ARCHER:
				m_eCurGroup = InvenSortFunc.eGroupCostume.JOB;
				break;
		}

		// If switching the toggle on reaches TapFunc, the matching sort method returns early
		// because m_eCurGroup already equals that group.
		for (byte i = 0; i < m_Toggle.Length; i++)
		{
			m_Toggle[i].startsActive = false;
			m_Toggle[i].value = false;
			m_Toggle[i].Set(false);
		}

		m_Toggle[System.Convert.ToByte(m_eCurGroup)].value = true;
		m_Toggle[System.Convert.ToByte(m_eCurGroup)].Set(true);

		m_SortState = InvenSortFunc.CostumeSortKey;
	}
	
	void TapFunc()
	{
		// Acts on every toggle that is on: index 0 picks up, index 1 sorts by rank, index 2 sorts
		// by job.
		for (byte i = 0; i < m_Toggle.Length; i++)
		{
			if (m_Toggle[i].value == false)
			{
				continue;
			}

			switch (i)
			{
				case 0:	// 픽업
				{
					PickUpSort();
				}
				break;

				case 1:	// 등급 ( 상 -하 순서로 정렬 시킴 )
				{
					RankSort();
				}
				break;

				case 2:	// 직업군 (전사,마법,궁)
				{
					JobSort();
				}
				break;
			}
		}
	}
	// 픽업 정렬
	void PickUpSort()
	{
		if (m_eCurGroup == InvenSortFunc.eGroupCostume.PICKUP)
		{
			return;
		}

		m_SortState = InvenSortFunc.eSortItem.PICKUP;

		m_eCurGroup = InvenSortFunc.eGroupCostume.PICKUP;

		SortOk();
	}
	// 등급 정렬
	void RankSort()
	{
		if (m_eCurGroup == InvenSortFunc.eGroupCostume.RANK)
		{
			return;
		}

		// Choosing the rank group always starts from RANK_UP.
		m_SortState = InvenSortFunc.eSortItem.RANK_UP;
		
		m_eCurGroup = InvenSortFunc.eGroupCostume.RANK;

		SortOk();
	}
	// 직업군
	void JobSort()
	{
		if (m_eCurGroup == InvenSortFunc.eGroupCostume.JOB)
		{
			return;
		}

		// Choosing the job group always starts from FIGHTER.
		m_SortState = InvenSortFunc.eSortItem.FIGHTER;
		
		m_eCurGroup = InvenSortFunc.eGroupCostume.JOB;

		SortOk();
	}

	void SortOk()
	{
		// 열려있지 않은상황에선 소팅하면 안됨...
		if (gameObject.activeSelf == false)
		{
			return;
		}

		// The key is stored before the callback, so a callback that reads CostumeSortKey sees the
		// new choice.
		InvenSortFunc.CostumeSortKey = m_SortState;

		if (m_OkFunc != null)
		{
			m_OkFunc();
		}
		CloseFunc();
	}

	/// <summary>
	/// Removes the path entry added in OnSortFunc, then hides the popup.
	/// </summary>
	public	void	CloseFunc()
	{
		UIStateMachine.StaticUIMachine.RemovePath(gameObject);
		NGUITools.SetActive(gameObject, false);
	}
	void TweenerReset()
	{
		// Tweeners are collected once and cached, so children added later are not included.
		if (m_tweener == null)
		{
			m_tweener = GetComponentsInChildren<UITweener>();
		}

		for (byte i = 0; i < m_tweener.Length; i++)
		{
			m_tweener[i].ResetToBeginning();
		}
	}

	void TweenerPlay()
	{
		if (m_tweener == null)
		{
			m_tweener = GetComponentsInChildren<UITweener>();
		}

		for (byte i = 0; i < m_tweener.Length; i++)
		{
			m_tweener[i].PlayForward();
		}
	}
	
}
