/*
 * Shows the player's summons in a scrolling grid that reuses a fixed pool of icon objects, and
 * lets the player select one of them. SummonInvenSet is the entry point: Init copies the user's
 * summon list and builds the pool, the icons are laid out on a grid, and IconSort sorts the data
 * and fills each icon. As the panel scrolls, WarpContent moves icons that leave the view to the
 * other end of the pool and refills them through UpdateItem. Selection is kept as an index into
 * the sorted copy plus that summon's KindID, and AddSummon, RemoveSummon and the sort callbacks
 * keep it in line with the list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

using ProtoData;
using ZenriMex;

public class InTownSummonInven : MonoBehaviour
{
	[HideInInspector]
	public TownInven m_invenMgr;

	public GameObject SummonSortObj;

	public TownInvenItemEquip EquipInfo;
	public TownInvenBottom_OneItem StackInfo;
	public GameObject SummonIcon;

	/// <summary>
	/// Index into m_Summons of the selected summon, or -1 when nothing is selected; m_nSelectKindID
	/// holds that summon's KindID, or -1.
	/// </summary>
	int m_nSelectID = -1;
	int m_nSelectKindID = -1;

	/// <summary>
	/// Pool of icon objects, filled once and then reused; an icon's idx is the data index it
	/// currently shows, not its place in this list.
	/// </summary>
	List<TownInvenSummonIcon> m_Icons = new List<TownInvenSummonIcon>();
	/// <summary>
	/// Holds the user's own summon list, while m_Summons is a separate list copied from it that
	/// gets sorted, added to and removed from.
	/// </summary>
	List<Summons> m_TotalSummon;
	List<Summons> m_Summons = new List<Summons>();

	public UILabel	m_SummonTotalCount;
	public int IconCreateCnt;
	public int IconWidthCnt;
	public float IconCellW;
	public float IconCellH;
	UIScrollView m_Scroll;
	UIGrid m_Grid;
	/// <summary>
	/// Row bounds for scrolling: min and max are the first row and the row count, and top and
	/// bottom track the rows recently wrapped into view.
	/// </summary>
	int m_nMinID;
	int m_nMaxID;
	int m_nTopID;
	int m_nBottomID;
	int m_nTotalCnt = 0;

	public byte bEquipMain = 1;

	public List<TownInvenSummonIcon> SummonIcons
	{
		get
		{
			// Returns null rather than an empty list before Init has created the pool.
			if(m_Icons.Count <= 0)
				return null;
			return m_Icons;
		}
	}

	public int nSelectID
	{
		get { return m_nSelectID; }
		// The assigned value is never stored; while the tutorial is running and its step is not 5,
		// setting this clears both selection fields, and otherwise it does nothing.
		set {
			if(MyQuestMgr.Instance.NowTutorialNo < MyQuestMgr.Instance.EndTutorialNo && MyQuestMgr.Instance.NowTutorialNo != 5)
			{
				m_nSelectID = -1;
				m_nSelectKindID = -1;
			}
		}
	}

	public int nSelectKindID
	{
		get { return m_nSelectKindID; }
	}

	public List<Summons> NowSummons
	{
		get { return m_Summons; }
	}

	System.Text.StringBuilder m_txt = new System.Text.StringBuilder();
	public bool TutorialCheck
	{
		get { return m_TutorialSort; }
		// Takes the value only while the tutorial is running and its step is not 5; while it is
		// true, IconSort skips the manager's SummonIconSort callback.
		set
		{
			if(MyQuestMgr.Instance.NowTutorialNo < MyQuestMgr.Instance.EndTutorialNo && MyQuestMgr.Instance.NowTutorialNo != 5)
				m_TutorialSort = value;
		}
	}

	bool m_TutorialSort = false;
	public UILabel m_SortLabel;
	public UILabel m_SortUpDown;

	void Init()
	{
		if(ZenriMexMgr.ModeID == ZenriMex.ClientMode.None)
			return;

		User user = ZenriMexMgr.MyUser;

		SummonsInven summonInven = user.SummonInven;
		m_TotalSummon = summonInven.summonsList;
		m_Summons.Clear();
		m_Summons.InsertRange(0,m_TotalSummon);
		m_nTotalCnt = summonInven.InvenCnt;
		m_nTopID = 0;
		m_nBottomID = 0;
		m_nMinID = 0;
		// Rounds the row count up, so a capacity of 23 with 5 icons per row gives 4 plus 1 for the
		// remainder, that is 5 rows.
		m_nMaxID = m_nTotalCnt / IconWidthCnt;
		if(m_nTotalCnt % IconWidthCnt > 0)	m_nMaxID++;

		NGUITools.SetActive(EquipInfo.gameObject, false);
		NGUITools.SetActive(StackInfo.gameObject, false);

		NGUITools.SetActive(m_invenMgr.Scroll_Short.Parent, true);
		m_Scroll = m_invenMgr.Scroll_Short.ScrollView;
		m_Grid = m_invenMgr.Scroll_Short.Grid;

		// StackInfo is hidden with EquipInfo just above and then shown again, so both panels start
		// from the same state before InfoSet(false).
		NGUITools.SetActive(StackInfo.gameObject, true);
		StackInfo.InfoSet(false);

		// Item Icon Create
		if(m_Icons.Count <= 0)
		{
			// Icons are created under the grid only the first time, and later calls reuse the same
			// pool.
			for(byte i=0;i<IconCreateCnt;i++)
			{
				GameObject icon = NGUITools.AddChild(m_Grid.gameObject,SummonIcon);
				TownInvenSummonIcon script = icon.GetComponent<TownInvenSummonIcon>();
				m_Icons.Add(script);
			}
		}
		
		// Each pooled icon is put back under the grid and hidden, so SummonInvenSet can position
		// and show it again.
		for(byte i=0;i<IconCreateCnt;i++)
		{
			m_Icons[i].transform.parent = m_Grid.transform;
			NGUITools.SetActive(m_Icons[i].gameObject,false);
		}

		m_nSelectID = -1;
		m_nSelectKindID = -1;

		m_txt.Remove(0,m_txt.Length);
		m_txt.AppendFormat("({0}/{1})",m_TotalSummon.Count,summonInven.InvenCnt);
		m_SummonTotalCount.text = m_txt.ToString();

		m_bMark = false;
	}

	bool m_bMark = false;

	void IconSort()
	{
		if(ZenriMexMgr.ModeID == ZenriMex.ClientMode.None)
			return;

		User user = ZenriMexMgr.MyUser;
		Character mainChar = user.MainCharacter;
		SummonsInven summonInven = user.SummonInven;

		// Remembers the selected summon before sorting, then finds its new index afterward; if it
		// has left the list, IndexOf leaves the selection at -1.
		Summons selSummon = (m_nSelectID > -1 && m_nSelectID < m_Summons.Count) ? m_Summons[m_nSelectID] : null;
		InvenSortFunc.SummonSortFunc(ref m_Summons);
		if(selSummon != null)
			m_nSelectID = m_Summons.IndexOf(selSummon);

		// Data indices start at the top row, so with the top row at 2 and 5 icons per row, the
		// indices run from 10 to 10 plus the pool size minus 1.
		int nStart = m_nTopID * IconWidthCnt;
		int nCnt = nStart;

		bool bNewMark = false;

		// New marks are looked up only in the character and PVP setup screens.
		if(UIStateMachine.StaticUIMachine.NowUIStateKey == eUIState.TW_Character || UIStateMachine.StaticUIMachine.NowUIStateKey == eUIState.TW_PVPSet)
			bNewMark = ZenriMex.NewmarkMgr.IsOnNewMark(ZenriMex.eNewmarkType.AddedSummons);

		while(true)
		{
			// Visits one data index per pooled icon; an index that no icon currently shows is
			// skipped.
			if(nCnt == m_Icons.Count + nStart)
				break;

			int idx = m_Icons.FindIndex(delegate(TownInvenSummonIcon x)
			                            {
				return x.idx == nCnt;
			});
			
			if(idx <= -1)
			{
				nCnt++;
				continue;
			}
			
			if(m_Summons.Count > nCnt)
			{
				m_Icons[idx].SummonIconSet(m_Summons[nCnt],nCnt);
				if(bNewMark)
					m_Icons[idx].NewMarkUpdate();
			}
			else
				m_Icons[idx].SummonIconSet(null,nCnt);

			m_Icons[idx].EquipSetFunc(bEquipMain);
			nCnt++;
		}

		// The manager's own icon ordering runs last, and not while the tutorial sort flag is set.
		if(m_invenMgr.SummonIconSort != null && !m_TutorialSort)
			m_invenMgr.SummonIconSort(m_Icons);

		SortTitle();
	}

	void IconClick(int idx)
	{
		// Index -1 is ignored; otherwise every select marker is cleared first if a summon was
		// already selected.
		if(idx == -1)
			return;
		if(m_nSelectID > -1)
		{
			for(byte i=0;i<m_Icons.Count;i++)
			NGUITools.SetActive(m_Icons[i].select.gameObject,false);
		}

		TownInvenSummonIcon selectInfo = m_Icons.Find(delegate(TownInvenSummonIcon x){ return x.idx == idx; });

		// Clicking an empty slot, or an index no icon shows, clears the selection.
		if(selectInfo != null && selectInfo.summon != null)
		{
			NGUITools.SetActive(selectInfo.select.gameObject,true);
			m_nSelectKindID = selectInfo.summon.KindID;
			m_nSelectID = idx;
		}
		else
		{
			m_nSelectKindID = -1;
			m_nSelectID = -1;
		}

	}

	#region 무한스크롤
	/// <summary>
	/// Set as the panel's onClipMove in SummonInvenSet, so the icons are recycled each time the
	/// clipped area moves.
	/// </summary>
	void OnMeve(UIPanel panel){
		WarpContent();
	}
	
	/// <summary>
	/// Moves each icon that has passed more than half the pool's height from the view center by the
	/// full pool height, then refills it for its new row.
	/// </summary>
	void WarpContent(){
		if (m_Scroll == null){
			return;
		}
		UIPanel panel = m_Scroll.panel;
		int cell = System.Convert.ToInt32(IconCellH);
		int num = (m_Icons.Count / IconWidthCnt);
		// Half the height of all pooled rows: with 20 icons, 5 per row and 100-unit cells, that is
		// 4 rows, so extents is 200 and icons are moved by 400.
		float extents = (float)(cell * num)/2.0f;
		Vector3[] corners = panel.worldCorners;
		// Panel corners are brought into the grid's local space so they can be compared with the
		// icons' local positions.
		for (int i = 0; i < 4; ++i){
			Vector3 v__1 = corners[i];
			v__1 = m_Grid.transform.InverseTransformPoint(v__1);
			corners[i] = v__1;
		}
		Vector3 center = Vector3.Lerp(corners[0], corners[2], 0.5f);
		float totalExtents = extents * 2.0f;
		float buffY = corners[0].y - cell;
		float buffYEnd = corners[2].y + cell;
		for (int i = 0; i < m_Icons.Count; ++i){
			Transform t = m_Icons[i].transform;
			float distance = 0f;
			distance = t.localPosition.y - center.y;
			// An icon too far below the center moves up; rows run downward, so p is negative and
			// -p is the row number checked against the range.
			if (distance < -extents) {
				Vector3 v__1 = t.localPosition;
				v__1.y += totalExtents;
				distance = v__1.y - center.y;
				int p = Mathf.RoundToInt(v__1.y / cell);
				int n = Mathf.Abs(p);
				// Only rows from 0 to the row count minus 1 are accepted, unless min equals max,
				// which happens when the capacity is zero.
				if(m_nMinID == m_nMaxID || (m_nMinID <= -p && p <= (m_nMaxID-1)))
				{
					t.localPosition = v__1;
					Vector3 v = m_Icons[i].transform.localPosition;

					int a = Mathf.RoundToInt(v.x / IconCellW);
					// Column from x plus row times width: x 300 with 100-wide cells at row 2 and 5
					// per row gives data index 3 + 10 = 13.
					int realIdx = a + (n*IconWidthCnt);

					// The row moved into view becomes the top row, and the bottom row is set three
					// rows below it when that is within the row count.
					if(m_nTopID != n)
					{
						m_nTopID = n;
						
						if(m_nTopID+3 <= m_nMaxID)
							m_nBottomID = n + 3;
					}

					UpdateItem(realIdx,i);
				}
			}
			else if (distance > extents) {
				// An icon too far above the center moves down by the same height, and here the
				// bottom row moves and pulls the top row three rows up.
				Vector3 v__1 = t.localPosition;
				v__1.y -= totalExtents;
				distance = v__1.y - center.y;
				int p = Mathf.RoundToInt(v__1.y / cell);
				int n = Mathf.Abs(p);
				if(m_nMinID == m_nMaxID || (m_nMinID <= n && n <= (m_nMaxID-1)))
				{
					t.localPosition = v__1;
					
					int a = Mathf.RoundToInt(m_Icons[i].transform.localPosition.x / IconCellW);
					int realIdx = a + (n*IconWidthCnt);

					if(m_nBottomID != n)
					{
						m_nBottomID = n;

						if(m_nBottomID-3 >= 0 )
							m_nTopID = m_nBottomID-3;
					}

					UpdateItem(realIdx,i);
				}
			}
		}
	}
	
	/// <summary>
	/// Fills one pooled icon for a data index; indices at or beyond the capacity are hidden, and
	/// indices below capacity but past the owned summons show an empty slot.
	/// </summary>
	void UpdateItem(int itemID, int listID){
		NGUITools.SetActive(m_Icons[listID].gameObject,true);
		if(itemID < m_nTotalCnt)
		{
			if(m_Summons.Count > itemID)
			{
				m_Icons[listID].SummonIconSet(m_Summons[itemID],itemID);
				if(m_bMark)
					m_Icons[listID].NewMarkUpdate();
			}
			else
				m_Icons[listID].SummonIconSet(null,itemID);

			// Turns the select marker back on when a recycled icon now shows the selected index.
			if(m_nSelectID > -1 && m_nSelectID == itemID)
				NGUITools.SetActive(m_Icons[listID].select.gameObject,true);
		}
		else
		{
			NGUITools.SetActive(m_Icons[listID].gameObject,false);
		}

		m_Icons[listID].EquipSetFunc(bEquipMain);
	}

	#endregion

	#region 인벤토리 정렬
	/// <summary>
	/// Sets the short sort symbol and a localized "sort" plus criterion label; for a key with no
	/// case here, the label becomes empty and the symbol keeps its old text.
	/// </summary>
	void SortTitle()
	{
		m_txt.Remove(0,m_txt.Length);
		switch(InvenSortFunc.SummonSortKey)
		{
		case InvenSortFunc.eSortSummon.PICKUP:
			m_SortUpDown.text = "P";
			m_txt.AppendFormat("{0} {1}",LocalizeArdor.GetUIString("BUTTON_SORT","UI_ST"),LocalizeArdor.GetUIString("SORT_NOWTAKE","UI_ST"));
			break;
		case InvenSortFunc.eSortSummon.RANK_UP:
			m_SortUpDown.text = "▲";
			m_txt.AppendFormat("{0} {1}",LocalizeArdor.GetUIString("BUTTON_SORT","UI_ST"),LocalizeArdor.GetUIString("SORT_HIGHRANK","UI_ST"));
			break;
		case InvenSortFunc.eSortSummon.RANK_DOWN:
			m_SortUpDown.text = "▼";
			m_txt.AppendFormat("{0} {1}",LocalizeArdor.GetUIString("BUTTON_SORT","UI_ST"),LocalizeArdor.GetUIString("SORT_LOWRANK","UI_ST"));
			break;
		case InvenSortFunc.eSortSummon.LEVEL_UP:
			m_SortUpDown.text = "▲";
			m_txt.AppendFormat("{0} {1}",LocalizeArdor.GetUIString("BUTTON_SORT","UI_ST"),LocalizeArdor.GetUIString("SORT_HIGHLEVEL","UI_ST"));
			break;
		case InvenSortFunc.eSortSummon.LEVEL_DOWN:
			m_SortUpDown.text = "▼";
			m_txt.AppendFormat("{0} {1}",LocalizeArdor.GetUIString("BUTTON_SORT","UI_ST"),LocalizeArdor.GetUIString("SORT_LOWLEVEL","UI_ST"));
			break;
		case InvenSortFunc.eSortSummon.WATER:
			m_SortUpDown.text = "W";
			m_txt.AppendFormat("{0} {1}",LocalizeArdor.GetUIString("BUTTON_SORT","UI_ST"),LocalizeArdor.GetUIString("SORT_WATER","UI_ST"));
			break;
		case InvenSortFunc.eSortSummon.FIRE:
			m_SortUpDown.text = "F";
			m_txt.AppendFormat("{0} {1}",LocalizeArdor.GetUIString("BUTTON_SORT","UI_ST"),LocalizeArdor.GetUIString("SORT_FIRE","UI_ST"));
			break;
		case InvenSortFunc.eSortSummon.WIND:
			m_SortUpDown.text = "W";
			m_txt.AppendFormat("{0} {1}",LocalizeArdor.GetUIString("BUTTON_SORT","UI_ST"),LocalizeArdor.GetUIString("SORT_WIND","UI_ST"));
			break;
		case InvenSortFunc.eSortSummon.GROUND:
			m_SortUpDown.text = "G";
			m_txt.AppendFormat("{0} {1}",LocalizeArdor.GetUIString("BUTTON_SORT","UI_ST"),LocalizeArdor.GetUIString("SORT_LAND","UI_ST"));
			break;
		case InvenSortFunc.eSortSummon.LIGHT:
			m_SortUpDown.text = "L";
			m_txt.AppendFormat("{0} {1}",LocalizeArdor.GetUIString("BUTTON_SORT","UI_ST"),LocalizeArdor.GetUIString("SORT_LIGHT","UI_ST"));
			break;
		case InvenSortFunc.eSortSummon.DARK:
			m_SortUpDown.text = "D";
			m_txt.AppendFormat("{0} {1}",LocalizeArdor.GetUIString("BUTTON_SORT","UI_ST"),LocalizeArdor.GetUIString("SORT_DARK","UI_ST"));
			break;
		case InvenSortFunc.eSortSummon.FIGHTER:
			m_SortUpDown.text = "F";
			m_txt.AppendFormat("{0} {1}",LocalizeArdor.GetUIString("BUTTON_SORT","UI_ST"),LocalizeArdor.GetUIString("SORT_WARRIOR","UI_ST"));
			break;
		case InvenSortFunc.eSortSummon.WIZARD:
			m_SortUpDown.text = "W";
			m_txt.AppendFormat("{0} {1}",LocalizeArdor.GetUIString("BUTTON_SORT","UI_ST"),LocalizeArdor.GetUIString("SORT_WIZARD","UI_ST"));
			break;
		case InvenSortFunc.eSortSummon.ARCHER:
			m_SortUpDown.text = "A";
			m_txt.AppendFormat("{0} {1}",LocalizeArdor.GetUIString("BUTTON_SORT","UI_ST"),LocalizeArdor.GetUIString("SORT_ANCHER","UI_ST"));
			break;
		case InvenSortFunc.eSortSummon.REINFORCE_UP:
			m_SortUpDown.text = "▲";
			m_txt.AppendFormat("{0} {1}",LocalizeArdor.GetUIString("BUTTON_SORT","UI_ST"),LocalizeArdor.GetUIString("SORT_HIGHBUILD","UI_ST"));
			break;
		case InvenSortFunc.eSortSummon.REINFORCE_DOWN:
			m_SortUpDown.text = "▼";
			m_txt.AppendFormat("{0} {1}",LocalizeArdor.GetUIString("BUTTON_SORT","UI_ST"),LocalizeArdor.GetUIString("SORT_LOWBUILD","UI_ST"));
			break;
		}
		m_SortLabel.text = m_txt.ToString();
	}

	#endregion

	/// <summary>
	/// Init also sets m_bMark to false, so the new-mark flag has to be set after it.
	/// </summary>
	public void SummonInvenSet(TownInven.VoidClickFunc clickFunc, bool bnewMark = false)
	{
		if(ZenriMexMgr.ModeID == ZenriMex.ClientMode.None)
			return;

		Init();

		m_bMark = bnewMark;
		for(byte i=0;i<m_Icons.Count;i++)
		{
			if(clickFunc != null)
			{
				// IconClick is set first, so the selection is updated before the caller's handler
				// runs; with a null handler, each icon keeps its old click handlers.
				m_Icons[i].clickFunc = IconClick;
				m_Icons[i].clickFunc += clickFunc;
			}

			// Icons are placed row by row downward: with 5 per row and 100 by 120 cells, icon 7
			// goes to (200, -120).
			m_Icons[i].transform.localPosition = new Vector3(IconCellW * (i%IconWidthCnt), -IconCellH * (i/IconWidthCnt),0);
		
			m_Icons[i].SummonIconSet(null,i);
			m_Icons[i].EquipSetFunc(bEquipMain);
			NGUITools.SetActive(m_Icons[i].gameObject,true);
		}

		IconSort ();

		// The grid is disabled so that it does not lay out again the icons that WarpContent moves
		// by hand.
		m_Grid.enabled = false;
		if(m_Scroll.panel != null)
			m_Scroll.panel.onClipMove = OnMeve;
		m_Scroll.ResetPosition();
	}

	/// <summary>
	/// Looks the summon up by OID in the user's own list, so it must already be there; an OID that
	/// is not found is ignored.
	/// </summary>
	public void AddSummon(ulong OID)
	{
		if(ZenriMexMgr.ModeID == ZenriMex.ClientMode.None)
			return;

		Summons newitem = m_TotalSummon.Find(delegate (Summons x){ return x.OID == OID; }) ;

		if(newitem==null)
			return;
	
		m_Summons.Add(newitem);
		
		IconSort();
	}

	ulong _removeIDX = 0;
	/// <summary>
	/// Keeps the selection on the same summon: removing index 2 while index 5 is selected moves the
	/// selection to 4, and removing the selected summon clears it.
	/// </summary>
	public void RemoveSummon(ulong OID)
	{
		if(ZenriMexMgr.ModeID == ZenriMex.ClientMode.None)
			return;

		int idx = m_Summons.FindIndex(delegate (Summons x) {
			return x.OID == OID;
		}) ;
		if(idx < 0)
			return;
		_removeIDX = m_Summons[idx].OID;

		m_Summons.RemoveAt(idx);
		if(idx == m_nSelectID)
		{
			m_nSelectID = -1;
			m_nSelectKindID = -1;
		}
		else if(idx < m_nSelectID)
			m_nSelectID--;
		
		IconSort();
	}

	public void IconDisable()
	{
		for(byte i=0;i<m_Icons.Count;i++)
		{
			NGUITools.SetActive(m_Icons[i].gameObject,false);
		}
	}

	/// <summary>
	/// Selects by index into the sorted list and clears every marker without turning a new one on;
	/// a null entry leaves the old selection fields as they were.
	/// </summary>
	public void SummonSelect(int idx)
	{
		if(idx >= NowSummons.Count)
			return;
		for(byte i=0;i<m_Icons.Count;i++)
			NGUITools.SetActive(m_Icons[i].select.gameObject,false);

		Summons curSummon = NowSummons[idx];
		
		if(curSummon == null)
			return;
		
		
		m_nSelectKindID = curSummon.KindID;
		m_nSelectID = idx;
		
	}

	public void SetSummonInfo(Summons summon, TownInven.BottomInfoSet? bottomSet = default(TownInven.BottomInfoSet?))
	{
	}

	public void SummonSortFunc()
	{
		// Opens the summon sort popup and hands it IconSort as the callback for after a criterion
		// is chosen.
		UIStateMachine.ShowPopup("InInvenSortSummon",UIStateMachine.StaticUIMachine.rootEvent.transform, 52, new System.Action(IconSort));
	}

	public void SummonSortSwapFunc()
	{
		// IconSort is passed as the callback so the grid is sorted again after the swap.
		InvenSortFunc.SummonSwapFunc(IconSort);	
	}
}
