/*
 * Shows the list of events currently running as a recycled scroll list. A fixed pool of
 * m_CreateCnt rows is created once and stacked downward by m_CellH, and the first rows are bound
 * to events. Whenever the panel's clipping moves, WarpContent moves any row that has drifted more
 * than half the pool's height from the panel centre by the full pool height. It then rebinds that
 * row to the list index implied by its new y position, within the bounds m_nMinID to m_nMaxID.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ProtoData;
using ZenriMex;

public class InEventNowList : MonoBehaviour {

	List<ZenriMex.EventInfo> m_Info;

	public GameObject ItemObject;
	List<InEventNowListItem> m_Item;

	public UIScrollView m_Scroll;
	public UIGrid m_Grid;

	public float m_CellW;
	public float m_CellH;

	/// <summary>
	/// Pool size; fixed after the first Init, because the pool is only built while m_Item is null.
	/// </summary>
	public int m_CreateCnt = 1;

	private int m_nMinID;
	private int m_nMaxID;
	private int m_nTopID;
	private int m_nBottomID;

	public void SetNowEventList()
	{
		Init ();
		if (ZenriMexMgr.ModeID == ClientMode.None) {
			return;
		}
		User myUser = ZenriMexMgr.MyUser;

		List<ZenriMex.EventInfo> nowEList = myUser.evnetList.NowEventList ();
		m_Info = nowEList;

		for (byte i = 0; i < m_Item.Count; i++) {
			// Row i sits at y = -m_CellH * i, so a row's list index is -y / m_CellH. WarpContent
			// reverses this mapping.
			m_Item [i].transform.localPosition = new Vector3 (0, -m_CellH * i, 0);
			NGUITools.SetActive (m_Item [i].gameObject, false);
			if (i < m_Info.Count) {
				NGUITools.SetActive (m_Item [i].gameObject, true);
				UpdateItem (i, i);
			}
		}

		// The upper bound used by WarpContent; if it equals m_nMinID, as it does for an empty
		// list, the bounds check in WarpContent never passes.
		m_nMaxID = m_Info.Count;

		// The grid is disabled so it does not reposition rows that WarpContent now places by hand.
		m_Grid.enabled = false;
		m_Scroll.panel.onClipMove = new UIPanel.OnClippingMoved (OnMove);
		m_Scroll.ResetPosition ();
	}

	void Init()
	{
		if (m_Item == null) {
			m_Item = CreateItem<InEventNowListItem> (m_CreateCnt, ItemObject, m_Grid.gameObject);
		}

		m_nMinID = 0;
		m_nMaxID = 0;
		m_nTopID = 0;
		m_nBottomID = 0;
	}

	#region UISCROLL
	void OnMove(UIPanel panel)
	{
		WarpContent ();
	}

	void WarpContent()
	{
		if (m_Scroll == null) {
			return;
		}
		UIPanel panel = m_Scroll.panel;
		int nCellHeight = Convert.ToInt32(m_CellH);
		int nItemCount = m_Item.Count;
		// Half the height of the whole pool. For example, with 100-unit cells and 5 rows, halfCell
		// is 250 and rows jump by 500.
		float halfCell = nCellHeight * nItemCount * 0.5f;
		Vector3[] corners = panel.worldCorners;
		for (byte j = 0; j < 4; ++j)
		{
			Vector3 v = corners[j];
			// The panel corners are converted into grid space so they compare directly with row
			// local positions.
			v = m_Grid.transform.InverseTransformPoint(v);
			corners[j] = v;
		}

		Vector3 center = Vector3.Lerp (corners [0], corners [2], 0.5f);
		float dis = halfCell * 2f;
		float ext = corners [0].y - nCellHeight;
		float min = corners [2].y + nCellHeight;

		for (int i = 0; i < m_Item.Count; i++) {
			Transform t = m_Item [i].transform;
			float offset = t.localPosition.y - center.y;
			// For example, with cells at 0 through -400 and the centre scrolled to -300, the row
			// at 0 has offset +300, which exceeds 250. It takes the second branch: it moves to
			// -500 and binds index 5 if m_nMaxID is at least 6.
			if (offset < -halfCell) {
				Vector3 v = t.localPosition;
				v.y += dis;
				offset = v.y - center.y;
				int iRoundPosY = Mathf.RoundToInt(v.y / nCellHeight);
				int iIndex = Mathf.Abs (iRoundPosY);
				
				// With m_nMinID at 0, this condition refuses any move that would put a row above
				// the first row's position.
				if (m_nMinID < m_nMaxID && m_nMinID <= (-iRoundPosY) && iRoundPosY <= (m_nMaxID - 1)) {
					t.localPosition = v;
				
					if (m_nTopID != iIndex) {
						m_nTopID = iIndex;
						if (m_nTopID + m_CreateCnt <= m_nMaxID) {
							m_nBottomID = iIndex + m_CreateCnt;
						}
					}
				
					UpdateItem (i, iIndex);
				}
			}
			else if (offset > halfCell) {
				Vector3 v = t.localPosition;
				v.y -= dis;
				offset = v.y - center.y;
				int iRoundPosY = Mathf.RoundToInt(v.y / nCellHeight);
				int iIndex = Mathf.Abs (iRoundPosY);
				if (m_nMinID < m_nMaxID && m_nMinID <= iIndex && iIndex <= (m_nMaxID - 1)) {
					t.localPosition = v;
				
					if (m_nBottomID != iIndex) {
						m_nBottomID = iIndex;
						if (m_nBottomID - m_CreateCnt >= 0) {
							m_nTopID = m_nBottomID - 3;
						}
					}
					UpdateItem (i, iIndex);
				}
			}
		}
	}
	void UpdateItem(int itemID, int listID)
	{
		// listID must be below m_Info.Count; the bounds checks in WarpContent keep it there.
		m_Item [itemID].SetNowEvent(m_Info[listID]);
	}
	#endregion

	/// <summary>
	/// Instantiates Count copies of the prefab under parent and returns their T components, all
	/// left inactive. SetNowEventList activates only the rows it needs.
	/// </summary>
	List<T> CreateItem<T>(int Count, GameObject createItem, GameObject parent) where T : UnityEngine.Component
	{
		List<T> item = new List<T> ();

		for (byte i = 0; i < Count; i++) {
			T createGo = NGUITools.AddChild (parent, createItem).GetComponent (typeof(T)) as T;
			item.Add (createGo);
		}

		for (int i = 0; i < Count; i++) {
			item[i].transform.parent = parent.transform;
			NGUITools.SetActive (item[i].gameObject, false);
		}

		return item;
	}
}
