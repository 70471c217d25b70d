/*
 * Shows PVP or PVE rank rewards in a scroll list that reuses a small pool of row items. Awake maps
 * the two popup call types to PVERewardSet and PVPRewardSet, and ShowWindow dispatches to one of
 * them with its arguments. Either setter resets the scroll counters, fills the pool with the first
 * data rows and hooks the panel's clip movement to WrapContent. As the list scrolls, WrapContent
 * moves rows that leave the view to the other end and refills them through UpdateItem from
 * whichever list m_eRank selects. CloseFunc hides the window and rewinds the tweens so the next
 * show plays them from the start.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

using ZenriMex;
using static CommonPopUp;
using ProtoData;

public class InAdventureRankRewardView : GUIPopupWindow
{
	private List<PvpRewardProtoInfo>	m_pvpInfo;
	private List<PveRewardProtoInfo>	m_pveInfo;

	enum eRankMode
	{
		PVP,
		PVE,
	}

	private List<InAdventureRankRewardViewItem>			m_Item;

	/// <summary>
	/// Chooses which list UpdateItem reads, so it must be set before any row is filled or wrapped.
	/// </summary>
	private eRankMode	m_eRank			= eRankMode.PVE;
	private StringBuilder m_txt			= new StringBuilder();

	public UILabel			m_Title;
	public GameObject		m_ItemObject;
	public UIScrollView		m_Scroll;
	public UIGrid			m_Grid;

	/// <summary>
	/// Size of the row pool, which stays fixed after the first Init; the wrap step uses it to keep
	/// the top and bottom row numbers this many rows apart.
	/// </summary>
	public int				m_CreateCnt		= 1;

	public float			m_CellW;
	/// <summary>
	/// Row spacing: row n sits at local y = -m_CellH * n, and WrapContent turns a y position back
	/// into a row number with this value.
	/// </summary>
	public float			m_CellH;

	// 시작과 마지막 번호
	private int m_nMinID;
	private int m_nMaxID;

	// 위 아래 아이템 번호 ( 루트 )
	private int m_nTopID;
	private int m_nBottomID;

	private int	m_nPageNo;

	private	UITweener[]	m_tweener;

	protected void Awake()
	{
		UIStateMachine.StaticUIMachine.MoveToContentsRoot(UIStateMachine.StaticUIMachine.root.transform, transform);

		deleCall[(int)UIStateMachine.eCallPopupFuncType.InAdventureRankRewardView_PVE]	= PVERewardSet;
		deleCall[(int)UIStateMachine.eCallPopupFuncType.InAdventureRankRewardView_PVP]	= PVPRewardSet;

		base.Awake();
	}

	/// <summary>
	/// deleCall[type] is filled in Awake, so type must be one of the two reward call types or the
	/// cast-and-invoke fails.
	/// </summary>
	public override void ShowWindow(int type, object arg1 = null, object arg2 = null, object arg3 = null, float localPositionZ =0 )
	{
		base.ShowWindow(type, arg1, arg2, arg3, localPositionZ);
		((deleCallFunc)deleCall[type])(arg1, arg2, arg3);

		// Registers CloseFunc with the UI state machine under this object; CloseFunc removes the
		// entry again.
		UIStateMachine.StaticUIMachine.AddPath(gameObject, CloseFunc);
	}

	public void CloseFunc()
	{
		UIStateMachine.StaticUIMachine.RemovePath(gameObject);
		HideWindow();

		// Rewinds every tween to its start so that TweenPlay on the next show animates in from the
		// beginning.
		TweenEnable();
	}

	public void PVERewardSet(object arg1 = null, object arg2 = null, object arg3 = null)
	{
		Init();

		m_eRank	= eRankMode.PVE;

		// An optional UIPanel in arg1 makes the view reparent under it and draw one depth above
		// it.
		if (null != arg1)
		{
			UIPanel panel = (UIPanel)arg1;
			if (panel != null)
			{
				MovetoParent(panel);
			}		
		}		

		TweenPlay();

		// The PVE data is taken from the proto table on the first call only and then reused.
		if (null == m_pveInfo)
			m_pveInfo = PvpPveRewardProto.PveInfo;

		// Places pool item i at row i and fills it with data row i; items with no matching data
		// row are hidden. Example: 5 items and 3 rows leaves items 3 and 4 inactive.
		for (byte i=0;i<m_Item.Count; i++)
		{
			if (m_pveInfo.Count > i)
			{
				m_Item[i].transform.localPosition	= new Vector3(0f, -m_CellH * i, 0f);
				UpdateItem(i, i);
			}
			else
				NGUITools.SetActive(m_Item[i].gameObject, false);
		}

		m_Title.text = LocalizeArdor.GetUIString("RANK_REWARD_PVE", "UI_ST");

		m_nMaxID = m_pveInfo.Count;

		// Keeps UIGrid from rearranging the rows that this method and WrapContent position by
		// hand.
		m_Grid.enabled					= false;

		// From here on every scroll of the clip region calls WrapContent through OnMove.
		m_Scroll.panel.onClipMove		= OnMove;
		m_Scroll.ResetPosition();
	}

	/// <summary>
	/// Same steps as PVERewardSet, run on the PVP list and title.
	/// </summary>
	public void PVPRewardSet(object arg1 = null, object arg2 = null, object arg3 = null)
	{
		Init();

		m_eRank		= eRankMode.PVP;

		if (null != arg1)
		{
			UIPanel panel = (UIPanel)arg1;
			if (panel != null)
			{
				MovetoParent(panel);
			}		
		}
		
		if (null == m_pvpInfo)			
			m_pvpInfo = PvpPveRewardProto.PvpInfo;

		NGUITools.SetActive(gameObject, true);

		TweenPlay();

		for (byte i=0;i<m_Item.Count; i++)
		{
			if (m_pvpInfo.Count > i)
			{
				m_Item[i].transform.localPosition	= new Vector3(0f, -m_CellH * i, 0f);
				UpdateItem(i, i);
			}
			else
				NGUITools.SetActive(m_Item[i].gameObject, false);
		}

		m_Title.text = LocalizeArdor.GetUIString("RANK_REWARD_PVP", "UI_ST");

		m_nMaxID = m_pvpInfo.Count;

		m_Grid.enabled					= false;

		m_Scroll.panel.onClipMove		= OnMove;
		m_Scroll.ResetPosition();
	}

	private void Init()
	{
		m_nMinID	= 0;
		m_nMaxID	= 0;

		m_nTopID	= 0;
		m_nBottomID	= 0;

		m_nPageNo	= 0;

		// The pool is built once under the grid and kept across later shows; only the counters
		// above are reset each time.
		if(null == m_Item)
			m_Item = CreateItem<InAdventureRankRewardViewItem>(m_CreateCnt, m_ItemObject, m_Grid.gameObject);
	}

	private void MovetoParent(UIPanel panel)
	{
		if(null == panel)
		{
			return;
		}		

		base.transform.parent = panel.transform;

		UIStateMachine.ChangeLayersRecursively(base.transform, LayerMask.LayerToName(panel.gameObject.layer));

		m_Scroll.panel.depth = panel.depth + 1;

		// Turning the object off and on again makes the NGUI components run their enable step
		// again under the new parent panel.
		NGUITools.SetActive(gameObject, false);		
		NGUITools.SetActive(gameObject, true);		
	}

	void OnMove (UIPanel panel) { WrapContent(); }

	/// <summary>
	/// Recycles pool rows: a row more than half the pool's height above or below the view centre is
	/// moved by the pool's full height to the other end. Example with cell 100 and 5 items:
	/// halfSize 250, span 500; with the centre at y=-400 the row at y=0 is 400 above, so it moves
	/// to y=-500, which is row 5 and gets data row 5.
	/// </summary>
	void WrapContent()
	{
		UIPanel panel		= m_Scroll.panel;
		int		cellHeight	= System.Convert.ToInt32(m_CellH);
		int		listCount	= m_Item.Count;		
		float	halfSize	= cellHeight * listCount * 0.5f;

		#region Wrap

		// Converts the panel's four world corners into grid space so they compare directly with
		// the rows' local positions.
		Vector3[] corners = panel.worldCorners;
		for (byte i = 0; i < 4; i++)
		{
			Vector3 v = corners[i];
			v = m_Grid.transform.InverseTransformPoint(v);
			corners[i]	= v;
		}

		Vector3 center		= Vector3.Lerp(corners[0], corners[2], 0.5f);
		float wrapCenter	= halfSize * 2f;
		float minY			= corners[0].y - cellHeight;
		float maxY			= corners[2].y + cellHeight;

		for (int i = 0; i < listCount; ++i)
		{
			Transform t = m_Item[i].transform;
			float distance = t.localPosition.y - center.y;

			if(distance < -halfSize)
			{
				Vector3 pos	= t.localPosition;
				pos.y		+= wrapCenter;
				distance	= pos.y - center.y;

				// Rows sit at negative y, so realIndex is the negative row number and dataIndex
				// the row number itself, e.g. y=-300 with cell 100 gives -3 and 3.
				int realIndex	= Mathf.RoundToInt(pos.y / cellHeight);
				int dataIndex	= Mathf.Abs(realIndex);

				// When min and max are equal (both zero, an empty range) the row moves with no
				// range check.
				if( m_nMinID == m_nMaxID)
				{
					t.localPosition = pos;

					// 루트 갱신
					if(m_nTopID != dataIndex)
					{
						m_nTopID = dataIndex;

						// Keeps the bottom row number one pool length below the new top row while
						// that still lies inside the data.
						if((m_nTopID + m_CreateCnt) <= m_nMaxID)
							m_nBottomID = dataIndex + m_CreateCnt;
					}

					UpdateItem(i, dataIndex);
				}
				// 아래에서 위로 들어 올 경우
				else if((m_nMinID <= -realIndex) && realIndex <= (m_nMaxID - 1))
				{
					t.localPosition = pos;

					// 루트 갱신
					if(m_nTopID != dataIndex)
					{
						m_nTopID = dataIndex;

						if((m_nTopID + m_CreateCnt) <= m_nMaxID)
							m_nBottomID = dataIndex + m_CreateCnt;
					}

					UpdateItem(i, dataIndex);
				}	
			}
			else if(distance > halfSize)
			{
				Vector3 pos	= t.localPosition;
				pos.y		-= wrapCenter;
				distance	= pos.y - center.y;

				int realIndex	= Mathf.RoundToInt(pos.y / cellHeight);
				int dataIndex	= Mathf.Abs(realIndex);

				if( m_nMinID == m_nMaxID)
				{
					t.localPosition = pos;

					// 루트 갱신
					if(m_nBottomID != dataIndex)
					{
						m_nBottomID = dataIndex;

						// Mirrors the upward case: the top row number follows the new bottom row,
						// one pool length minus one above it, as long as it is not negative.
						if(m_nBottomID - (m_CreateCnt - 1) >= 0)
							m_nTopID = m_nBottomID - (m_CreateCnt - 1);
					}

					UpdateItem(i, dataIndex);
				}
				// 위에서 아래로 들어 올 경우
				else if(m_nMinID <= dataIndex && dataIndex <= m_nMaxID - 1)
				{
					t.localPosition = pos;

					// 루트 갱신
					if(m_nBottomID != dataIndex)
					{
						m_nBottomID = dataIndex;

						if(m_nBottomID - (m_CreateCnt - 1) >= 0)
							m_nTopID = m_nBottomID - (m_CreateCnt - 1);
					}

					UpdateItem(i, dataIndex);
				}
			}
		}

		#endregion
	}

	/// <summary>
	/// Fills pool item itemID with data row listID from the list chosen by m_eRank and makes it
	/// visible; listID must be below that list's count.
	/// </summary>
	void UpdateItem(int itemID, int listID)
	{
		switch(m_eRank)
		{
		case eRankMode.PVP:			
			m_Item[itemID].SetPVPReward(m_pvpInfo[listID]);
			break;
		case eRankMode.PVE:
			m_Item[itemID].SetPVEReward(m_pveInfo[listID]);
			break;
		}

		NGUITools.SetActive(m_Item[itemID].gameObject, true);
	}

	List<T> CreateItem<T> (int Count, GameObject createItem, GameObject parent)
		where T : Component
	{
		List<T> itemList = new List<T>();

		for(byte i=0;i<Count;i++)
		{
			// NGUITools.AddChild makes a copy of the prefab under parent; the component of type T
			// is taken from that copy.
			T item = NGUITools.AddChild(parent, createItem).GetComponent(typeof(T)) as T;
			itemList.Add(item);
		}
		for(int i=0;i<Count;++i)
		{
			itemList[i].transform.parent	= parent.transform;
			// Every new row starts hidden; UpdateItem shows it once it is given data.
			NGUITools.SetActive(itemList[i].gameObject, false);
		}

		return itemList;
	}

	void TweenEnable()
	{
		// The child tweens are looked up once and cached; TweenPlay fills the same cache, so
		// either method can run first.
		if(null == m_tweener)
		{
			m_tweener	= this.GetComponentsInChildren<UITweener>();
		}

		for(byte i=0;i<m_tweener.Length;i++)
		{
			m_tweener[i].ResetToBeginning();
		}

	}

	void TweenPlay()
	{
		if(null == m_tweener)
		{
			m_tweener	= GetComponentsInChildren<UITweener>();
		}

		for(byte i=0;i<m_tweener.Length;i++)
		{
			m_tweener[i].PlayForward();
		}
	}
}
