/*
 * Shows the user's costume items in a scroll view that reuses a fixed pool of icons. ItemInvenSet
 * calls Init, which copies the inventory, keeps only the three costume types, builds the icon pool
 * once and works out the row count. It then lays the icons out, sorts them with IconSort and hooks
 * the panel's clip-move event to WarpContent. As the view scrolls, WarpContent moves icons that
 * leave the visible band to the other end, and UpdateItem rebinds each one to the item at its new
 * row and column. Selection is kept as a list index plus kind ID and is looked up again after each
 * sort.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using ZenriMex;

public class InTownCostumeInven : MonoBehaviour
{
	#region Create Item Value
	// 인벤토리와 착용에 필요한 UI정보
	[HideInInspector] public TownInven m_invenMgr = null;		// 인벤토리 매니저
	public GameObject costumeIcon = null;			// 인벤토리에 보여질 유직븐의 정보가 있는 Icon 객체
	
	// 생성되어지는 스크롤뷰의 객체에 관한 값
	public int IconCreateCnt = 0; 
	public int IconWidthCnt = 0;
	public float IconCellW = 0;
	public float IconCellH = 0;
	
	UIScrollView m_Scroll = null;					//스크롤 뷰 값 저장될 변수
	UIGrid m_Grid = null;							//그리드 저장될 변수
	
	// 스크롤 뷰에 생성되어지는 객체 List
	List<TownInvenItemCostumeIcon> m_Icons = new List<TownInvenItemCostumeIcon>();
	
	/// <summary>
	/// m_nMinID is the first row and m_nMaxID the row count; WarpContent only moves icons into rows
	/// inside this range.
	/// </summary>
	int m_nMinID = 0;								// 인벤토리가 가진 아이템 갯수의 최대값과 최소값
	int m_nMaxID = 0;
	
	/// <summary>
	/// Kept up to date by WarpContent; IconSort uses m_nTopID to find the first item index to
	/// rebind.
	/// </summary>
	int m_nTopID = 0;								// 스크롤 뷰 기준으로 맨위에 보여지는 객체의 라인수
	int m_nBottomID = 0;							// 스크롤 뷰 기준으로 맨아래에 보여지는 객체의 라인수
	
	
	int m_nTotalCnt = 0;							// 인벤토리가 가진 아이템 총 갯수
	
	public UILabel m_CostumeTotalCount;
	
	#endregion
	
	TownInven.VoidFunc m_SortFunc = null;
	bool m_bNewMark = false;
	int m_nSelectID = -1;
	int m_nSelectKindID = -1;
	public int nSelectID { get { return m_nSelectID; } }
	public int nSelectKindID { get { return m_nSelectKindID;} }
	
	/// <summary>
	/// Returns null rather than an empty list until the pool has been created.
	/// </summary>
	public List<TownInvenItemCostumeIcon> CostumeIcons {
		get 
		{
			if(m_Icons.Count <= 0)
				return null;
			return m_Icons;
		}
	}
	public List<Item> NowCostumes { get { return m_Items;} }
	
	List<Item> m_Items = new List<Item>();
	StringBuilder m_txt = new  StringBuilder();
	
	#region Init

	void Init()
	{
		if( ZenriMexMgr.ModeID == ClientMode.None )
			return;
		
		User user = ZenriMexMgr.MyUser;
		Inventory nowInven = user.ItemInven;
		
		if(m_Items == null)		m_Items = new List<Item>();
		
		// 정렬버튼과 퀵소팅 버튼의 초기화
		EventDelegate.Set(m_SortBtn.onClick, CostumeSortFunc);
		EventDelegate.Set(m_QuickSortBtn.onClick, CostumeQuickSortFunc);
		
		// 아이템 리스트의 초기화
		m_Items.Clear();
		// The list copy lets RemoveAll below filter only m_Items and not the inventory's own list.
		m_Items.InsertRange(0,nowInven.itemList);
		m_txt.Remove(0,m_txt.Length);
		// This runs before the costume filter, so the label counts every inventory item against
		// capacity.
		m_txt.AppendFormat("({0}/{1})",m_Items.Count,nowInven.InvenFullCnt);
		m_CostumeTotalCount.text = m_txt.ToString();
		m_Items.RemoveAll(x => x.ItemType != eItemType.Costume_Fighter && x.ItemType != eItemType.Costume_Wizard && x.ItemType != eItemType.Costume_Archer);
			
			

		
		NGUITools.SetActive( m_invenMgr.Scroll_Costume.Parent, true );
		m_Scroll = m_invenMgr.Scroll_Costume.ScrollView;
		m_Grid = m_invenMgr.Scroll_Costume.Grid;
		// 인벤토리의 스크롤뷰의 리스트 long List
		// 스크롤뷰의 그리드에 미리 생성해 놓아야한다.
		CreateIconItem(m_Items.Count);
		
		m_nSelectID = -1;
		m_nSelectKindID = -1;
		m_nTotalCnt = m_Items.Count;
		m_nTopID = 0;
		m_nBottomID = 0;
		m_nMinID = 0;
		
		// 인벤토리가 가진 아이템 갯수의 최대갯수를 가지고와 최대 줄 수를 판별한다.
		m_nMaxID = m_nTotalCnt / IconWidthCnt;
		if( m_nTotalCnt % IconWidthCnt > 0)
			m_nMaxID +=1;
		
		m_bNewMark = false;
	}   
	
	// UI에 보여질 아이템 The amount of list Creation
	void CreateIconItem(int count)
	{
		// The pool is built only on the first call; later calls just hide the existing icons so
		// UpdateItem can show the ones needed.
		if(m_Icons.Count <= 0)
		{
			for(byte i =0; i < IconCreateCnt; i++){
				TownInvenItemCostumeIcon item = NGUITools.AddChild(m_Grid.gameObject,costumeIcon).GetComponent<TownInvenItemCostumeIcon>();
				item.transform.localScale = new Vector3(0.9f,0.9f,1);
				m_Icons.Add(item);
			}
		}
		for(byte i =0; i < IconCreateCnt; i++){
			NGUITools.SetActive(m_Icons[i].gameObject,false);
		}
		
	}
	#endregion
	
	#region SortFunction

	void IconSort() // icon Item sorting of inventory Order (showing a skin)
	{
		if(ZenriMexMgr.ModeID == ClientMode.None)
			return;
		
		// User Information
		User user = ZenriMexMgr.MyUser;
		Character character = user.MainCharacter;
		Item selItem = (m_nSelectID > -1 && m_nSelectID < m_Items.Count) ? m_Items[m_nSelectID] : null;
		InvenSortFunc.CostumeSortFunc(ref m_Items);
		if(m_nSelectID > -1)
		{
			TownInvenItemCostumeIcon before = m_Icons.Find(x => x.idx == m_nSelectID);
			if(before != null)
				NGUITools.SetActive(before.Select.gameObject,false);
			m_nSelectID = selItem != null ? m_Items.IndexOf(selItem) : -1;
			if(m_nSelectID == -1)
				m_nSelectKindID = -1;
		}
		

		// E.g. top row 2 with 4 per row starts at index 8; each icon whose idx falls in 8 up to 8
		// plus pool size minus 1 is rebound, and icons past the item count are cleared.
		int StartID = m_nTopID * IconWidthCnt;	// 스크롤뷰의 TopID 기준으로 값의 변동을 준다

		
		for(int idx = StartID; idx< m_Icons.Count + StartID; idx++)
		{
			int num = m_Icons.FindIndex(x => x.idx == idx);
			if(num > -1)
			{
				if( m_Items.Count > idx)
					UpdateItem(idx,num);
				else
					m_Icons[num].CostumeIconSet(null,idx);
			}
			else
				continue;
		}
		
		if(m_SortFunc != null)
			m_SortFunc();
		
		SortTitle();
		
	}
	void IconClick(int idx)
	{
		if(idx == -1)
		{
			return;	
		}
		if(m_nSelectID > -1) // 선택되어져 있는 아이템의 Select 꺼준다
		{
			TownInvenItemCostumeIcon before = m_Icons.Find(x => x.idx == m_nSelectID);	
			if(before != null)
			NGUITools.SetActive(before.Select.gameObject,false);
		}
		// Clicking an icon with no item clears the selection instead of setting it.
		TownInvenItemCostumeIcon now = m_Icons.Find(x=> x.idx == idx);
		if(now != null && now.item != null)
		{
			NGUITools.SetActive(now.Select.gameObject,true);
			m_nSelectKindID = now.item.KindID;
			m_nSelectID = idx;
		}
		else
		{
			m_nSelectKindID = -1;
			m_nSelectID = -1;
		}
	}

	void OnMeve(UIPanel panel)
	{	
		WarpContent();
	}
	
	void WarpContent()
	{
		if(m_Scroll == null)
			return;
		
		UIPanel panel = m_Scroll.panel;
	
		int nCellH = System.Convert.ToInt32(IconCellH);
		
		// 현재 인벤토리 아이템의 갯수
		int ItemRowCnt = m_Icons.Count / IconWidthCnt;
		// 스크롤뷰의 상/하단 끝까지 이동했을 경우 그냥 넘겨준다.Offset값
		float offset = (nCellH * ItemRowCnt) * 0.5f; 
		
		
		
		// The corners are turned into grid-local space so they can be compared with the icons'
		// localPosition values.
		Vector3[] corners = panel.worldCorners;
		
		// 스크롤의 offset 값에 의한 변환이 일어지지 않기위해 넘겨준다
		for(byte i = 0; i < 4; i++)
		{
			Vector3 v = corners[i];
			v = m_Grid.transform.InverseTransformPoint(v);
			corners[i] = v;
		}

		Vector3 center = Vector3.Lerp(corners[0], corners[2], 0.5f);
		
		
		float totalX = offset * 2;
		float minZ = corners[0].y - nCellH;
		float maxZ = corners[2].y + nCellH;
		

		for( int i = 0; i < m_Icons.Count; i++)
		{
			Transform t = m_Icons[i].transform;

			float posy = t.localPosition.y - center.y;
				
			
			
			// An icon more than half a pool height below the centre is moved up by one pool height
			// so it reappears at the top.
			if(posy < -offset)		
			{
				Vector3 v = t.localPosition;
				v.y += totalX;
				posy = v.y - center.y;
				// Rows run down at negative y, so y of -700 with 100-unit cells gives num -7 and
				// row 7; the item index is then column plus 7 times the row width.
				int num = Mathf.RoundToInt(v.y / nCellH);
				int num2 = Mathf.Abs(num);
				int MinMax = 0;
				
				if(m_nMinID == m_nMaxID || ( m_nMinID <= -num && num  <= m_nMaxID -1))
				{
					t.localPosition = v;
					
					int X = Mathf.RoundToInt(m_Icons[i].transform.localPosition.x / IconCellW);
					int find = X + (num2*IconWidthCnt);
					
					
					// The top row becomes this row, and the bottom row is set three rows lower
					// only if that row still exists.
					if(m_nTopID != num2)
					{
						m_nTopID = num2;
						if((m_nTopID+3) <= m_nMaxID)
						 	m_nBottomID = num2+3;

					}
					UpdateItem(find,i);
				}
			}
			else if(posy > offset)
			{
				Vector3 v = t.localPosition;
				v.y -= totalX; 
				posy = v.y - center.y;
				int num = Mathf.RoundToInt(v.y / nCellH);
				int num2 = Mathf.Abs(num);
				
				if(m_nMinID == m_nMaxID || ( m_nMinID <= num2 && num2  <= m_nMaxID - 1))
				{
					t.localPosition = v;
					int X = Mathf.RoundToInt(m_Icons[i].transform.localPosition.x / IconCellW);
					int find = X + (num2*IconWidthCnt);
					
					
					
					if(m_nBottomID != num2)	
					{
						m_nBottomID = num2;
						if(m_nBottomID-3 >= 0)
						 	m_nTopID = m_nBottomID-3;

					}
					UpdateItem(find,i);
				}
			}
		}
		
	}
	
	/// <summary>
	/// itemID is the index in m_Items and listID the slot in the icon pool.
	/// </summary>
	void UpdateItem(int itemID, int listID)
	{
		// Slots at or past the item count are hidden, e.g. with 5 items, slot 7 never shows.
		if(m_Items.Count <= listID)
		{
			NGUITools.SetActive(m_Icons[listID].gameObject,false); // 무조건 비활성화 해준다.
			return;
		}
		
		NGUITools.SetActive(m_Icons[listID].gameObject,true);

		if( itemID < m_nTotalCnt)
		{
			if( m_Items.Count > itemID)
			{
				m_Icons[listID].CostumeIconSet(m_Items[itemID],itemID);
				if(m_bNewMark)
				{
					// newMark Update.
					m_Icons[listID].NewMarkUpdate();
				}
			}
			else
				m_Icons[listID].CostumeIconSet(null,itemID);
			
			// Recycled icons get their highlight back when they land on the selected index.
			if(m_nSelectID > -1)
			{
				if(m_nSelectID == itemID)
				{
					NGUITools.SetActive(m_Icons[listID].Select.gameObject,true);
				}
			}

			if(m_invenMgr.CostumeIconUpdate != null)
				m_invenMgr.CostumeIconUpdate(m_Icons[listID]);
			
		}
		else
		{
			NGUITools.SetActive(m_Icons[listID].gameObject,false);
		}
	}
	
	/// <summary>
	/// Sets the quick-sort symbol and the sort title from the current sort key; a key not listed
	/// leaves the title empty and the symbol unchanged.
	/// </summary>
	void SortTitle()
	{
		m_txt.Remove(0, m_txt.Length);

		switch(InvenSortFunc.CostumeSortKey)
		{
		case InvenSortFunc.eSortItem.PICKUP: // 가지고 있는 순
			m_QuickSortTxt.text = "P";
			m_txt.AppendFormat("{0} {1}",LocalizeArdor.GetUIString("BUTTON_SORT"), LocalizeArdor.GetUIString("SORT_NOWTAKE"));
			break;
		case InvenSortFunc.eSortItem.RANK_UP:
			m_QuickSortTxt.text = "▲";
			m_txt.AppendFormat("{0} {1}",LocalizeArdor.GetUIString("BUTTON_SORT"), LocalizeArdor.GetUIString("SORT_HIGHRANK"));
			break;
		case InvenSortFunc.eSortItem.RANK_DOWN:
			m_QuickSortTxt.text = "▼";
			m_txt.AppendFormat("{0} {1}",LocalizeArdor.GetUIString("BUTTON_SORT"), LocalizeArdor.GetUIString("SORT_LOWRANK"));
			break;
		case InvenSortFunc.eSortItem.LEVEL_UP:
			m_QuickSortTxt.text = "▲";
			m_txt.AppendFormat("{0} {1}",LocalizeArdor.GetUIString("BUTTON_SORT"), LocalizeArdor.GetUIString("SORT_HIGHLEVEL"));
			break;
		case InvenSortFunc.eSortItem.LEVEL_DOWN:
			m_QuickSortTxt.text = "▼";
			m_txt.AppendFormat("{0} {1}",LocalizeArdor.GetUIString("BUTTON_SORT"), LocalizeArdor.GetUIString("SORT_LOWLEVEL"));

			break;
		case InvenSortFunc.eSortItem.FIGHTER:
			m_QuickSortTxt.text = "F";
			m_txt.AppendFormat("{0} {1}",LocalizeArdor.GetUIString("BUTTON_SORT"), LocalizeArdor.GetUIString("SORT_WARRIOR"));
			break;
		case InvenSortFunc.eSortItem.WIZARD:
			m_QuickSortTxt.text = "W";
			m_txt.AppendFormat("{0} {1}",LocalizeArdor.GetUIString("BUTTON_SORT"), LocalizeArdor.GetUIString("SORT_WIZARD"));
			break;
		case InvenSortFunc.eSortItem.ARCHER:
			m_QuickSortTxt.text = "A";
			m_txt.AppendFormat("{0} {1}",LocalizeArdor.GetUIString("BUTTON_SORT"), LocalizeArdor.GetUIString("SORT_ANCHER"));
			break;
		case InvenSortFunc.eSortItem.EQUAL_SET:
			m_QuickSortTxt.text = "E";
			m_txt.AppendFormat("{0} {1}",LocalizeArdor.GetUIString("BUTTON_SORT"), "같은 세트순");
			break;
		}
		
		m_SortTxt.text = m_txt.ToString();
	}
	
	#endregion
	
	#region public Function
	public void ItemInvenSet(TownInven.VoidClickFunc clickFunc = null,bool bnewMark = false)
	{
		if(ZenriMexMgr.ModeID == ClientMode.None)
			return;
		
		Init();
		m_bNewMark = bnewMark;
		for(byte i = 0; i < m_Icons.Count; i++)
		{
			if(clickFunc != null)	
			{
				// Sets the handler to IconClick and then adds the caller's, so both run on a
				// click; with no clickFunc the icons' handlers are left as they are.
				m_Icons[i].clickFunc = IconClick;
				m_Icons[i].clickFunc += clickFunc;
			}
			// Icon i goes to column i mod width and row i div width, e.g. i 5 at 4 per row sits at
			// (IconCellW, -IconCellH).
			m_Icons[i].transform.localPosition = new Vector3(IconCellW * (i%IconWidthCnt), -IconCellH * (i/IconWidthCnt), 0);
			m_Icons[i].CostumeIconSet(null,i);
			
			if(m_Items.Count > i)
			NGUITools.SetActive(m_Icons[i].gameObject,true);
		}
		IconSort();
		
		// The grid is disabled so it no longer positions its children, leaving placement to
		// WarpContent.
		m_Grid.enabled = false;
		m_Scroll.panel.onClipMove = OnMeve;
		m_Scroll.ResetPosition();
		
	}
	
	
	public void IconDisable()
	{
		for(byte i = 0; i < m_Icons.Count; i++)		
		{
			NGUITools.SetActive(m_Icons[i].gameObject,false);
		}
	}
	
	// bottomInfo
	public TownInvenBottom_OneItem StackInfo;
	
	
	public void StackInfoSet()
	{
		NGUITools.SetActive(StackInfo.gameObject,true);
		StackInfo.InfoSet(true);
	}
	
	
	
	// 아이템 착용에 맞는 비교 정보
	public TownInvenItemEquip EquipInfo;
	public void EquipFunc(Item now, Item after, string notEquipInfo ="")
	{
		EquipInfo.SetItemCompare(now, after, notEquipInfo);
	}
	
	#endregion
	
	#region UI Function
	
	public UIButton m_SortBtn;// 정렬 버튼
	public UIButton m_QuickSortBtn;// 퀵 소팅 버튼
	public UILabel m_SortTxt;// 정렬 문구 버튼의 문자열
	public UILabel m_QuickSortTxt;// 퀵 소팅 버튼의 문자열
	
	
	public void CostumeSortFunc()
	{
		// The sort popup calls IconSort back, which re-sorts and refreshes the visible icons.
		UIStateMachine.ShowPopup("InInvenSortCostume",UIStateMachine.StaticUIMachine.rootEvent.transform,50,new System.Action(IconSort));
	}
	
	public void CostumeQuickSortFunc()
	{
		InvenSortFunc.CostumeQuickFunc(IconSort);
	}
	
	#endregion
}
