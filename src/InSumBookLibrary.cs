/*
 * Runs a summon catalogue screen with two tabs: a Dictionary grid of every summon grouped by rank,
 * and an Evolution list of summons that have evolution chains. Each tab fills a small fixed pool
 * of pooled icons (15 grid cells or 3 rows), and the panel's onClipMove handler moves pooled items
 * that scroll out of view to the opposite edge and rebinds them to the matching data index.
 * m_eSummonLibrary selects which data set the sort and rank-jump buttons act on. SetLibrary must
 * run first: it resolves the container, registers tab callbacks and builds the active tab.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class InSumBookLibrary : MonoBehaviour
{
	public Container_SumBook BookMgr;
	enum eSummonLibrary
	{
		Dictionary = 0,
		Evolution = 1
	};

	eSummonLibrary m_eSummonLibrary;

	public UIToggle[] CategoryTaps;
	public Animation[] CategoryAnim;

	public GameObject ScrollObject;
	public UIScrollView	Scroll;
	public UIGrid SummonGrid;

	//DictionaryMode
	public UIGrid EvolveGrid;
	/// <summary>
	/// When both the minimum and maximum bounds hold the same value, the warp code skips its bounds
	/// check.
	/// </summary>
	bool m_UpDown = true;

	/// <summary>
	/// Number of columns per grid row in Dictionary mode. Layout and scroll offsets use a literal 5
	/// instead, so this must stay 5.
	/// </summary>
	public int SumWidthItemCnt = 5;

	public float SumCellW;
	public float SumCellH;

	List<ProtoData.SummonsProtoInfo> m_SummonList;
	Dictionary<int, ProtoData.SummonsProtoInfo> m_SummonDic;

	/// <summary>
	/// List index (GetID) of the selected summon, or -1 for none; compared against each pooled
	/// icon's idx.
	/// </summary>
	int m_nSelectDicID = -1;

	Dictionary<int, int> m_SumRank;

	List<TownInvenSummonIcon> m_SummonItem;

	enum eSelectRank
	{
		D = 1,
		C,
		B,
		A,
		S,
		SS,
		SSS
	}

	/// <summary>
	/// Index into m_RankSelect is (int)m_eSelect - 1, so D maps to slot 0 and SSS to slot 6.
	/// </summary>
	eSelectRank m_eSelect = eSelectRank.D;

	//Evolve Mode
	public float EvolveCellH;
	/// <summary>
	/// Evolution keys in display order; a warped row index is used directly as an index into this
	/// array.
	/// </summary>
	int[] m_EvolveKeys;
	Dictionary<int, List<int>> m_EvolveDIc;
	
	List<InSumBookEvolveItem> m_EvolveItem;

	//Rank Start
	public UIWidget[] m_RankBar;

	public float m_RankCellH;

	public UIWidget[] m_RankSelect;

	public UIButton m_RankLeftBtn;
	public UIButton m_RankRightBtn;
	//Rank End

	public void SetLibrary()
	{
		// Init's tab setup runs the sort, which shows one rank marker, and then Init hides every
		// marker, so D has to be shown again afterward.
		this.Init();
		m_eSelect = eSelectRank.D;
		NGUITools.SetActive(m_RankSelect[(int)m_eSelect - 1].gameObject, true);

	}

	public void UpRankSortFunc()
	{
		switch (m_eSummonLibrary)
		{
			case eSummonLibrary.Dictionary:
				this.DictionaryKeySort(false);
				break;
			case eSummonLibrary.Evolution:
				this.EvolveKeySort(false);
				break;
		}
	}

	public void DownRankSortFunc()
	{
		switch (m_eSummonLibrary)
		{
			case eSummonLibrary.Dictionary:
				this.DictionaryKeySort(true);
				break;
			case eSummonLibrary.Evolution:
				this.EvolveKeySort(true);
				break;
		}
	}

	public void SelectRankLeft()
	{
		// Moves one rank down and wraps to the top rank when it passes D: SSS in Dictionary mode,
		// SS in Evolution mode, which has no SSS.
		m_eSelect = (eSelectRank)(m_eSelect - 1);

		if (m_eSelect <= 0)
		{
			if (m_eSummonLibrary == eSummonLibrary.Dictionary)
			{
				m_eSelect = eSelectRank.SSS;
			}
			else
			{
				m_eSelect = eSelectRank.SS;
			}
			
		}

		for (byte i = 0; i < m_RankSelect.Length; ++i)
		{
			NGUITools.SetActive(m_RankSelect[i].gameObject, false);
		}
		NGUITools.SetActive(m_RankSelect[(int)m_eSelect - 1].gameObject, true);

		if (m_eSummonLibrary == eSummonLibrary.Dictionary)
		{
			// Spring-scrolls to the first entry of the chosen rank. Example: idx 12 with SumCellH
			// 100 gives row 12/5 = 2, so y = 200 + 150 = 350. If no entry has that rank, idx is -1
			// and -1/5 is 0 in integer division, so the target is the first row's offset.
			int idx = m_SummonList.FindIndex(x => x.Rank == (int)m_eSelect);

			SpringPanel.Begin(Scroll.gameObject, new Vector3(Scroll.transform.localPosition.x, ((SumCellH * (idx / 5)) + (SumCellH+50f)), 0f), 5f);

		}
		else
		{
			int idx = System.Array.FindIndex(m_EvolveKeys, x => ProtoData.SummonsProto.GetSummonsInfo(x).Rank == (int)m_eSelect);
			SpringPanel.Begin(Scroll.gameObject, new Vector3(Scroll.transform.localPosition.x, (EvolveCellH * idx) + (EvolveCellH+20f), 0f), 5f);
		}
		
	}

	public void SelctRankRight()
	{
		// Mirrors SelectRankLeft: moves one rank up and wraps back to D after the last rank of the
		// current mode.
		m_eSelect = (eSelectRank)(m_eSelect + 1);

		if (m_eSummonLibrary == eSummonLibrary.Dictionary)
		{
			if (m_eSelect > eSelectRank.SSS)
			{
				m_eSelect = eSelectRank.D;
			}
		}
		else
		{
			if (m_eSelect > eSelectRank.SS)
			{
				m_eSelect = eSelectRank.D;
			}
		}
		

		for (byte i = 0; i < m_RankSelect.Length; ++i)
		{
			NGUITools.SetActive(m_RankSelect[i].gameObject, false);
		}
		NGUITools.SetActive(m_RankSelect[(int)m_eSelect - 1].gameObject, true);

		if (m_eSummonLibrary == eSummonLibrary.Dictionary)
		{
			int idx = m_SummonList.FindIndex(x => x.Rank == (int)m_eSelect);

			SpringPanel.Begin(Scroll.gameObject, new Vector3(Scroll.transform.localPosition.x, ((SumCellH * (idx / 5)) + (SumCellH+50f)), 0f), 5f);

		}
		else
		{
			int idx = System.Array.FindIndex(m_EvolveKeys, x => ProtoData.SummonsProto.GetSummonsInfo(x).Rank == (int)m_eSelect);
			SpringPanel.Begin(Scroll.gameObject, new Vector3(Scroll.transform.localPosition.x, (EvolveCellH * idx) + (EvolveCellH + 20f), 0f), 5f);
		}
	}

	void Init()
	{
		if (BookMgr == null)
		{
			// Falls back to the container on top of the UI stack when no container was assigned in
			// the inspector.
			BookMgr = UIStateMachine.StackPeek().GetComponent<Container_SumBook>();
		}

		for (byte i = 0; i < CategoryTaps.Length; ++i)
		{
			CategoryTaps[i].startsActive = false;
			EventDelegate.Set(CategoryTaps[i].onChange, CategoryFunc);
		}

		// The first tab starts selected, and CategoryFunc is called directly so the Dictionary
		// content is built during Init.
		CategoryTaps[0].value = true;

		this.CategoryFunc();

		for (byte i = 0; i < m_RankBar.Length; ++i)
		{
			NGUITools.SetActive(m_RankBar[i].gameObject, false);
		}

		for (byte i = 0; i < m_RankSelect.Length; ++i)
		{
			NGUITools.SetActive(m_RankSelect[i].gameObject, false);
		}
	}

	void CategoryFunc()
	{
		// Detaches the warp handler before rebuilding, so clip moves during the switch don't
		// reposition items against the old data set. Both pools are then hidden, and the chosen
		// Set method re-enables its own pool.
		Scroll.panel.onClipMove = null;
		if (m_EvolveItem != null)
		{
			for (byte i = 0; i < m_EvolveItem.Count; ++i)
			{
				NGUITools.SetActive(m_EvolveItem[i].gameObject, false);
			}
		}
		if (m_SummonItem != null)
		{
			for (byte i = 0; i < m_SummonItem.Count; ++i)
			{
				NGUITools.SetActive(m_SummonItem[i].gameObject, false);
			}
		}

		for (byte i = 0; i < CategoryTaps.Length; ++i)
		{
			if (CategoryTaps[i].value == true)
			{
				// The index of the toggle that is on picks the mode: 0 is Dictionary and 1 is
				// Evolution. That tab's animation then plays immediately.
				byte idx = i;
				switch (idx)
				{
					case 0:
						m_eSummonLibrary = eSummonLibrary.Dictionary;
						this.DictionarySet();
						break;
					case 1:
						m_eSummonLibrary = eSummonLibrary.Evolution;
						this.EvolveSet();
						break;
				}

				CategoryAnim[i].PlayQueued(CategoryAnim[i].clip.name, QueueMode.PlayNow);
			}
		}


	}

	void DictionarySet()
	{
		if (m_SummonDic == null)
		{
			// Built only once. m_SummonList concatenates summons of ranks 1 to 7 in rank order, so
			// any rank outside that range never appears.
			m_SummonDic = ProtoData.SummonsProto.summonMaps;
		}

		if (m_SummonList == null)
		{
			m_SummonList = new List<ProtoData.SummonsProtoInfo>();
			List<ProtoData.SummonsProtoInfo> AllList = m_SummonDic.Values.ToList<ProtoData.SummonsProtoInfo>();
			for (int i = 0; i < (int)eSelectRank.SSS; ++i)
			{
				List<ProtoData.SummonsProtoInfo> Rank = AllList.FindAll(x => x.Rank == (i + 1));
				int Remaining = Rank.Count % this.SumWidthItemCnt;
				byte SameRankStart = System.Convert.ToByte(i + 1);

				m_SummonList.AddRange(Rank);
			}

		}

		if (m_SummonItem == null)
		{
			// Pool of 15 icons, which is three rows of five; scrolling reuses these instead of
			// creating one icon per summon.
			m_SummonItem = BookMgr.CreateSummonItem(15, SummonGrid.gameObject);
		}

		this.m_nSelectDicID = -1;
		// Row count, rounded up. Example: 23 summons / 5 = 4 rows, with a remainder of 3, so
		// m_nMaxID becomes 5.
		m_nMaxID = m_SummonList.Count / this.SumWidthItemCnt;

		if (m_SummonList.Count % this.SumWidthItemCnt > 0)
		{
			m_nMaxID += 1;
		}

		this.DictionaryKeySort();

		Scroll.panel.onClipMove = this.OnMoveSummon;
	}

	void DictionaryKeySort(bool Up = true)
	{
		// Up (the default) sorts by ascending rank; otherwise it sorts by descending rank. Within
		// a rank, higher IDs come first either way.
		m_SummonList.Sort((infoX, infoY) => 
			{
				return (Up == true)
					? (((infoX.Rank.CompareTo(infoY.Rank) != 0)
					? infoX.Rank.CompareTo(infoY.Rank) : infoY.ID.CompareTo(infoX.ID)))
					: (((infoY.Rank.CompareTo(infoX.Rank) != 0)
					? infoY.Rank.CompareTo(infoX.Rank) : infoY.ID.CompareTo(infoX.ID)));
			}
		);

		// Binds the first pooled icons to the first list entries and lays them out on the grid.
		// Example: i = 7 sits in column 2, row 1, at (2·SumCellW, -SumCellH). Entries whose ID is
		// -1 stay hidden.
		for (byte i = 0; i < m_SummonItem.Count; ++i)
		{
			if(m_SummonList[i].ID == -1)
			{
				NGUITools.SetActive(m_SummonItem[i].gameObject, false);
				continue;
			}

			m_SummonItem[i].SummonIconProtoSet(m_SummonList[i], i);
			m_SummonItem[i].clickFunc = this.OnClickSummonIcon;
			m_SummonItem[i].transform.localPosition = new Vector3(this.SumCellW * (i % 5), -((this.SumCellH) * ( i / 5 )), 0f);
			NGUITools.SetActive(m_SummonItem[i].gameObject, true);
		}

		for (byte i = 0; i < m_RankSelect.Length; ++i)
		{
			NGUITools.SetActive(m_RankSelect[i].gameObject, false);
		}
		if (Up == true)
		{
			m_eSelect = eSelectRank.D;
			NGUITools.SetActive(m_RankSelect[(int)m_eSelect - 1].gameObject, true);
		}
		else
		{
			m_eSelect = eSelectRank.SSS;
			NGUITools.SetActive(m_RankSelect[(int)m_eSelect - 1].gameObject, true);
		}

		// Scrolls back to the top so the freshly laid-out first rows line up with the panel.
		this.Scroll.ResetPosition();
	}

	void OnMoveSummon(UIPanel panel)
	{
		this.SummonWarpContent();
	}

	void SummonWarpContent()
	{
		UIPanel panel = this.Scroll.panel;
		// Pool height in rows (15/5 = 3). range is half of that in pixels; an item more than range
		// away from the panel centre is moved by the full pool height, rangeWidt.
		int itemSize = System.Convert.ToInt32(this.SumCellH);

		int itemCnt = this.m_SummonItem.Count / this.SumWidthItemCnt;

		float range = itemSize * itemCnt * 0.5f;

		// Converts the panel corners into grid-local space so the centre can be compared with item
		// localPositions.
		Vector3[] corners = panel.worldCorners;

		for (byte i = 0; i < 4; ++i)
		{
			Vector3 v = corners[i];
			v = this.SummonGrid.transform.InverseTransformPoint(v);
			corners[i] = v;
		}

		Vector3 ConterPivot = Vector3.Lerp(corners[0], corners[2], 0.5f);
		float bottom = corners[0].y - itemSize;
		float top = corners[2].y + itemSize;

		float rangeWidt = range * 2.0f;

		for (int i = 0; i < m_SummonItem.Count; ++i)
		{
			Transform t = m_SummonItem[i].transform;

			float distance = t.localPosition.y - ConterPivot.y;
			// The item has fallen more than half the pool height below the centre, so it is moved
			// up by the pool height. Rows lie at negative y, so |round(y / itemSize)| is the row
			// index. Example: itemSize 100, y -500 → -200 gives row 2.
			if (distance < -range)
			{
				Vector3 v = t.localPosition;
				v.y += rangeWidt;
				distance = v.y - ConterPivot.y;
				
				int itemID = Mathf.RoundToInt(v.y / itemSize);
				int listID = Mathf.Abs(itemID);

				if (m_nMinID == m_nMaxID || ((-itemID >= m_nMinID) && ((itemID <= m_nMaxID - 1))))
				{
					t.localPosition = v;
					this.UpdateSummonItem(i, listID);
				}
			}
			else if (distance > range)
			{	
				// The item has risen past the range, so it is moved down by the pool height.
				// Example: itemSize 100, y 0 → -300 gives row 3, which is accepted only while it
				// is below m_nMaxID.
				Vector3 v = t.localPosition;
				v.y -= rangeWidt;
				distance = v.y - ConterPivot.y;

				int itemID = Mathf.RoundToInt(v.y / itemSize);
				int listID = Mathf.Abs(itemID);

				if (m_nMinID == m_nMaxID || ((listID >= m_nMinID) && ((listID <= m_nMaxID - 1))))
				{
					t.localPosition = v;
					this.UpdateSummonItem(i, listID);
				}

			}

		}

	}

	void UpdateSummonItem(int itemID, int listID)
	{
		// Recovers the item's column from its x position and turns column plus row into a list
		// index. Example: x = 2·SumCellW on row 3 gives 2 + 15 = 17. An index past the end hides
		// the icon.
		int idx = Mathf.RoundToInt(m_SummonItem[itemID].transform.localPosition.x/SumCellW);

		int GetID = idx + (listID * SumWidthItemCnt);

		NGUITools.SetActive(m_SummonItem[itemID].gameObject, true);

		if(GetID < m_SummonList.Count)
		{
			if(m_SummonList[GetID].ID == -1)
			{
				NGUITools.SetActive(m_SummonItem[itemID].gameObject, false);
			}
			else
			{
				m_SummonItem[itemID].SummonIconProtoSet(m_SummonList[GetID], GetID);

				// Restores the selection highlight when the selected entry scrolls back into a
				// reused icon.
				if(m_nSelectDicID > -1 && m_nSelectDicID == GetID)
				{
					NGUITools.SetActive(m_SummonItem[itemID].select.gameObject, true);
				}
			}
			
		}
		else
		{
			NGUITools.SetActive(m_SummonItem[itemID].gameObject, false);
		}
	}



	void OnClickSummonIcon(int idx)
	{
		if (this.m_nSelectDicID > -1)
		{
			// Clears the highlight on whichever pooled icon currently shows the previous
			// selection. That icon may already have been rebound to other data, in which case Find
			// returns null.
			var beforeSelect = m_SummonItem.Find(x => x.idx == this.m_nSelectDicID);
			if (beforeSelect != null)
			{
				NGUITools.SetActive(beforeSelect.select.gameObject, false);
			}
		}

		this.m_nSelectDicID = idx;
		TownInvenSummonIcon Select = m_SummonItem.Find(x => x.idx == this.m_nSelectDicID);
		NGUITools.SetActive(Select.select.gameObject, true);
		
		// Opens the detail popup for the clicked icon's kind.
		this.DictionaryDetailSummon(Select.KindIdx);
	}

	void DictionaryDetailSummon(int kindid)
	{
		if (UIStateMachine.StaticUIMachine == null)
		{
			return;
		}

		// Keeps the created summon in m_currentSum so DestroyCurrentSummon can drop the reference
		// later.
		m_currentSum = new ZenriMex.Summons(new ZenriMex.SummonsInfo() { m_KindID = kindid });

		UIStateMachine.ShowPopup("InDetailSummon", UIStateMachine.StaticUIMachine.rootEvent.transform, 12, m_currentSum);
	}

	void DestroyCurrentSummon()
	{
		System.GC.SuppressFinalize(m_currentSum);
		m_currentSum = null;
	}

	void EvolveSet()
	{
		if (m_EvolveDIc == null)
		{
			// Works on a copy of the proto table, so the removals below don't change the shared
			// data.
			m_EvolveDIc = new Dictionary<int, List<int>>(ProtoData.SummonsEvolveProto.AllEvolveID);
		}

		// Removes chains with a single member, using that member as the key. Because the keys
		// array below is built only on the first call, later calls don't change the shown rows.
		List<List<int>> CantEvolveList = m_EvolveDIc.Values.ToList<List<int>>().FindAll(x => x.Count == 1);

		for (int i = 0; i < CantEvolveList.Count; ++i)
		{
			m_EvolveDIc.Remove(CantEvolveList[i][0]);
		}

		if (m_EvolveKeys == null)
		{
			m_EvolveKeys = new int[m_EvolveDIc.Count];
			m_EvolveDIc.Keys.CopyTo(m_EvolveKeys, 0);
		}

		if (m_EvolveItem == null)
		{
			// Pool of three rows, laid out at 0, -EvolveCellH and -2·EvolveCellH; the warp handler
			// cycles them through m_EvolveKeys.
			m_EvolveItem = this.BookMgr.CreateEvoleItem(3, EvolveGrid.gameObject);
		}

		// In Evolution mode, the upper bound for warping is the number of keys, since each key is
		// one row.
		m_nMaxID = m_EvolveKeys.Length;

		this.EvolveKeySort();
		
		Scroll.panel.onClipMove = this.OnMoveEvolve;
	}



	void EvolveKeySort(bool Up = true)
	{
		// Up sorts by ascending rank and then ascending ID; otherwise it sorts by descending rank
		// and then descending ID. Ranks come from the summon proto for each key.
		System.Array.Sort(m_EvolveKeys, (x, y) => 
		{
			var first = ProtoData.SummonsProto.GetSummonsInfo(x);
			var next = ProtoData.SummonsProto.GetSummonsInfo(y);
			if (Up == true)
			{

				return (first.Rank.CompareTo(next.Rank) == 0) ? first.ID.CompareTo(next.ID) : first.Rank.CompareTo(next.Rank);
			}

			return (next.Rank.CompareTo(first.Rank) == 0) ? next.ID.CompareTo(first.ID) : next.Rank.CompareTo(first.Rank);
		});

		for (byte i = 0; i < m_EvolveItem.Count; ++i)
		{
			m_EvolveItem[i].SetSummonEvolve(m_EvolveDIc[m_EvolveKeys[i]]);
			m_EvolveItem[i].transform.localPosition = new Vector3(0f, -EvolveCellH * i, 0f);
			NGUITools.SetActive(m_EvolveItem[i].gameObject, true);
		}

		for (byte i = 0; i < m_RankSelect.Length; ++i)
		{
			NGUITools.SetActive(m_RankSelect[i].gameObject, false);
		}
		if (Up == true)
		{
			m_eSelect = eSelectRank.D;
			NGUITools.SetActive(m_RankSelect[(int)m_eSelect - 1].gameObject, true);
		}
		else
		{
			// SS is the highest rank in Evolution mode, so a descending sort marks SS instead of
			// SSS.
			m_eSelect = eSelectRank.SS;
			NGUITools.SetActive(m_RankSelect[(int)m_eSelect - 1].gameObject, true);
		}

		this.Scroll.ResetPosition();
	}

	void OnMoveEvolve(UIPanel panel)
	{
		this.EvolveWarpContent();
	}

	void EvolveWarpContent()
	{
		UIPanel panel = this.Scroll.panel;
		int itemSize = System.Convert.ToInt32(this.EvolveCellH);

		// Each pooled item is a full row, so the pool height is 3·EvolveCellH with no division by
		// columns.
		int itemCnt = this.m_EvolveItem.Count;

		float range = itemSize * itemCnt * 0.5f;

		Vector3[] corners = panel.worldCorners;

		for (byte i = 0; i < 4; ++i)
		{
			Vector3 v = corners[i];
			v = this.EvolveGrid.transform.InverseTransformPoint(v);
			corners[i] = v;
		}

		Vector3 ConterPivot = Vector3.Lerp(corners[0], corners[2], 0.5f);
		float bottom = corners[0].y - itemSize;
		float top = corners[2].y + itemSize;

		float rangeWidt = range * 2.0f;

		for (int i = 0; i < m_EvolveItem.Count; ++i)
		{
			Transform t = m_EvolveItem[i].transform;

			float distance = t.localPosition.y - ConterPivot.y;
			// Same recycling as the Dictionary grid, except that the row index selects a key
			// directly. Example: EvolveCellH 100, y 0 → -300 binds row 3 to m_EvolveKeys[3].
			if (distance < -range)
			{
				Vector3 v = t.localPosition;
				v.y += rangeWidt;
				distance = v.y - ConterPivot.y;

				int itemID = Mathf.RoundToInt(v.y / itemSize);
				int listID = Mathf.Abs(itemID);

				if (m_nMinID == m_nMaxID || ((-itemID >= m_nMinID) && ((itemID <= m_nMaxID - 1))))
				{
					t.localPosition = v;
					m_EvolveItem[i].SetSummonEvolve(m_EvolveDIc[m_EvolveKeys[listID]]);
				}
			}
			else if (distance > range)
			{
				Vector3 v = t.localPosition;
				v.y -= rangeWidt;
				distance = v.y - ConterPivot.y;

				int itemID = Mathf.RoundToInt(v.y / itemSize);
				int listID = Mathf.Abs(itemID);

				if (m_nMinID == m_nMaxID || ((listID >= m_nMinID) && ((listID <= m_nMaxID - 1))))
				{
					t.localPosition = v;
					m_EvolveItem[i].SetSummonEvolve(m_EvolveDIc[m_EvolveKeys[listID]]);
				}
			}

		}
	}

	/// <summary>
	/// Lower bound for warped rows; it keeps its default of 0 in this class.
	/// </summary>
	int m_nMinID;
	/// <summary>
	/// Upper bound for warped rows: the Dictionary row count or the Evolution key count, set by
	/// whichever tab was built last.
	/// </summary>
	int m_nMaxID;

	ZenriMex.Summons m_currentSum; 

}
