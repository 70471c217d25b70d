/*
 * Shows a column of short messages on the left using a pool of five item widgets. SetMsg springs
 * the scroll view up one cell and places the next message below the last one. Once the pool is
 * used up, further messages only advance the scroll. Each clip move of the panel runs WarpContent,
 * which wraps items that leave the view to the other end and reuses them for the latest message. A
 * static instance gives other code access while this component exists.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class InGameLeftMsg : MonoBehaviour {
	
	public GameObject m_ScrollObject;
	
	public UIScrollView				LeftMsgScroll;
	public UIGrid					LeftMsgGrid;
	public GameObject				LeftMsgItem;
	
	public float					EnableTime;
	
	/// <summary>
	/// m_nMinID and m_nMaxID are not assigned in this class, so they stay equal and the wrap tests
	/// in WarpContent pass.
	/// </summary>
	private int m_nMinID;
	private int m_nMaxID;
	/// <summary>
	/// Counts every message posted. It picks the next pool item and sets the scroll target.
	/// </summary>
	private int m_nFullCount;
	
	List<InGameLeftMsgItem> m_MsgItems 					= new List<InGameLeftMsgItem>();
	
	StringBuilder m_StrBld								= new StringBuilder();

	private string 			m_Msg;
	private Color 			m_Color;
	
	private UIPanel m_MsgPanel;
	
	private static InGameLeftMsg m_Instance				= null;
	
	public static InGameLeftMsg instance
	{
		get 
		{
			return m_Instance;
		}
	}
	
	public StringBuilder strBld
	{
		get
		{
			// Returns the shared builder emptied, so a caller must finish with it before the next
			// access.
			m_StrBld.Length = 0;
			return m_StrBld;
		}
	}
	
	void Start()
	{
		m_MsgPanel = LeftMsgScroll.GetComponent<UIPanel>();
		m_MsgPanel.onClipMove = OnMove;
		
		// The pool is built before the instance is published, so instance stays null until Start
		// has run.
		MsgItemSet(5);
		
		m_Instance = this;
	}
	
	void OnDestroy()
	{
		m_Instance = null;
	}
	
	public void SetMsg(string text, Color color)
	{
		m_Msg = text;
		m_Color = color;
		
		// The target y is count times cell height, so with 30-pixel cells the third message (count
		// 2) scrolls to 60.
		SpringPanel.Begin(LeftMsgScroll.gameObject, new Vector3(0, m_nFullCount * LeftMsgGrid.cellHeight, 0), 30f);

		if( m_nFullCount < m_MsgItems.Count )
		{
			// Items stack downward at minus count times cell height, so item 2 sits at y -60 with
			// 30-pixel cells.
			m_MsgItems[m_nFullCount].transform.localPosition = new Vector3(0, m_nFullCount * -LeftMsgGrid.cellHeight, 0);
				
			NGUITools.SetActive( m_MsgItems[m_nFullCount].gameObject, true );
			
			m_MsgItems[m_nFullCount].SetText(m_Msg, m_Color);
		}
		m_nFullCount++;
	}
	
	void MsgItemSet(int count)
	{
		for(int i=0;i<count;++i)
		{
			InGameLeftMsgItem item = NGUITools.AddChild(LeftMsgGrid.gameObject, LeftMsgItem).GetComponent<InGameLeftMsgItem>();
			m_MsgItems.Add(item);
			
			NGUITools.SetActive( m_MsgItems[i].gameObject, false );
		}
	}
	
	void OnMove(UIPanel panel)
	{
		WarpContent();
	}
	
	void WarpContent()
	{
		int cellHeightInt = System.Convert.ToInt32(LeftMsgGrid.cellHeight);
		int itemCount = m_MsgItems.Count;
		// Half the height spanned by the whole pool. Five 30-pixel items give 75, and items wrap
		// by the full 150.
		float halfViewHeight = cellHeightInt * itemCount * 0.5f;

		Vector3[] WorldCorners = m_MsgPanel.worldCorners;
		
		for( byte i = 0; i < 4; ++i )
		{
			Vector3 v = WorldCorners[i];
			// Panel corners are moved into the grid's local space so they can be compared with
			// item localPosition.
			v = LeftMsgGrid.transform.InverseTransformPoint(v);
			WorldCorners[i] = v;
		}
		
		Vector3 center = Vector3.Lerp(WorldCorners[0], WorldCorners[2], 0.5f);
		float totalHeight = (halfViewHeight * 2f);
		
		float extents = cellHeightInt;
		float ymin = WorldCorners[0].y - extents;
		float ymax = WorldCorners[2].y + extents;
		
		for (int i = 0; i < m_MsgItems.Count; ++i)
		{
			Transform t = m_MsgItems[i].transform;
			float distance = t.localPosition.y - center.y;
			
			// If the object is too close to the bottom, move it to the top
			if (distance < -halfViewHeight) 
			{
				Vector3 v = t.localPosition;
				v.y += totalHeight;
				distance = v.y - center.y;
				int realIndex = Mathf.RoundToInt(v.y / cellHeightInt);
				int index = Mathf.Abs(realIndex);
				
				// With the two bounds equal, this test passes and the item moves up.
				if(m_nMinID == m_nMaxID || (m_nMinID <= -realIndex && realIndex <= m_nMaxID-1))
				{
					t.localPosition = v;
				
					// Cancels the item's pending auto-hide once it wraps to the top.
					m_MsgItems[i].SetInvokeStop();
				}
				
			}
				
			// If the object is too close to the top, move it to the bottom
			else if (distance > halfViewHeight) 
			{
				Vector3 v = t.localPosition;
				v.y -= totalHeight;
				distance = v.y - center.y;
				int realIndex = Mathf.RoundToInt(v.y / cellHeightInt);
				int index = Mathf.Abs(realIndex);
				
				if(m_nMinID == m_nMaxID || (m_nMinID <= index && index <= m_nMaxID-1))
				{
					t.localPosition = v;
				
					NGUITools.SetActive( m_MsgItems[i].gameObject, true );
					
					// An item wrapped to the bottom is shown again with the most recent message
					// and colour.
					m_MsgItems[i].SetText(m_Msg, m_Color);
				}				
			}
		}
	}
}
