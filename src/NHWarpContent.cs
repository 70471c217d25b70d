/*
 * Recycles a small pool of rows inside an NGUI scroll view to show a longer list. SetNHWrapContent
 * caches the parent scroll view and panel, builds the pool once and hooks the clip-move event.
 * After that, each scroll runs WrapContent, which moves rows leaving the pool's span to the other
 * end and passes them to UpdateItem for hiding or the item callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class NHWarpContent : MonoBehaviour
{
	UIScrollView uiScvIdentified;
	
	public float m_uiCellW = 0;
	public float m_uiCellH = 0;
	public int m_uiCellMultiWidth;
	
	private int m_minID = 0;
	private int m_maxID = 5;
	
	private UIPanel mPanel;
	private Transform mTrans;
	
	private Action<Transform,int,int> mChildFunc;
	
	private List<Transform> mChildren = new List<Transform>();
	public List<Transform> mChildrenItem { get { return mChildren; } }
	
	public void SetNHWrapContent( GameObject goPrefab,int maxID,Action<Transform,int,int> itemfunc )
	{
		if(uiScvIdentified == null)
			uiScvIdentified = gameObject.GetComponentInParent<UIScrollView>();
		if(mPanel == null)
			mPanel = gameObject.GetComponentInParent<UIPanel>();
		if(mTrans == null)
			mTrans = transform;
		
		if(itemfunc != null)
			mChildFunc = itemfunc;
		
		if(goPrefab != null)
		{
			CreateItem(goPrefab,maxID);
		}
		
		m_minID = 0;
		m_maxID = maxID;
		
		uiScvIdentified.GetComponent<UIPanel>().onClipMove = OnMove;
		
		ResetPosition();
	}
	
	void CreateItem(GameObject goPrefab,int maxCount)
	{
		if(mChildren.Count > 0)
			return;
		// Rows are created until they cover the view plus two cells, which needs m_uiCellH above
		// zero or the loop never ends. For example, a view of 400 with a cell of 100 gives
		// maxPanelH 500, and the loop stops after the eighth child, when 7*100 exceeds 600.
		int maxPanelH = Mathf.CeilToInt(mPanel.GetViewSize().y) + Mathf.CeilToInt(m_uiCellH);
		int childCount = 0;
		while(true)
		{
			Transform child = NGUITools.AddChild(mTrans.gameObject,goPrefab).transform;
			mChildren.Add(child);

			if(m_uiCellH*childCount > maxPanelH + m_uiCellH)
				break;
			childCount++;
		}
	}
		
	void Awake()
	{
	}

	void OnMove(UIPanel panel)
	{
		WrapContent();
	}
	
	void WrapContent()
	{
		int uiNumCellH = Convert.ToInt32(m_uiCellH);

		// m_uiCellMultiWidth must be nonzero. extents is half the pool's height: 8 rows of 100
		// give 400, so a row more than 400 from the view centre moves by the full 800.
		int childRowCount = mChildren.Count/m_uiCellMultiWidth;
		float extents = uiNumCellH * childRowCount * 0.5f;

		Vector3[] corners = this.mPanel.worldCorners;
		for (int i = 0; i < 4; ++i)
		{
			Vector3 v = corners[i];
			v = this.mTrans.InverseTransformPoint(v);
			corners[i] = v;
		}
		
		Vector3 center = Vector3.Lerp(corners[0], corners[2], 0.5f);

		var clipHalfsize = extents*2;
		// scrollview y, + 가 끝트머리
		float distanceFromTopOriginal = corners[0].y - uiNumCellH;
		float distanceFromBottomOriginal = corners[2].y + uiNumCellH;
		
		for(int i = 0 , cnt = mChildren.Count; i < cnt; i++)
		{
			Transform t = mChildren[i];
			float distance = t.localPosition.y - center.y;

			if (distance < -extents)
			{
				Vector2 pos = t.localPosition;
				pos.y += clipHalfsize;
				distance = pos.y - center.y;
				
				// Rows lie at negative y, so itemID is negative and listID is the list position;
				// for example, y -700 with a cell of 100 gives -7 and 7.
				int itemID = Mathf.RoundToInt(pos.y / uiNumCellH);
				int listID = Mathf.Abs(itemID);
				
				// When m_minID equals m_maxID, as with a maxID of 0, no range check applies.
				if (m_minID == m_maxID || ( -itemID >= m_minID && itemID <= m_maxID - 1 ) )
				{
					t.localPosition = pos;
					
					UpdateItem(t , itemID , listID);
				}
			} 
			else if (distance > extents)
			{
				Vector2 pos = t.localPosition;
				pos.y -= clipHalfsize;
				
				distance = pos.y - center.y;
				int itemID = Mathf.RoundToInt(pos.y / uiNumCellH);
				int listID = Mathf.Abs(itemID);
				
				if (m_minID == m_maxID || ( listID >= m_minID && listID <= m_maxID - 1 ) )
				{
					t.localPosition = pos;

					UpdateItem(t , itemID , listID);
				}
			}
		}
		
		uiScvIdentified.InvalidateBounds();
	}
	
	void UpdateItem(Transform t , int itemID , int listID)
	{
		// Rows at or past the list end are hidden; for example, with maxID 3, ResetPosition hides
		// rows 3 to 7 of an 8-row pool.
		if(itemID >= m_maxID)
		{
			t.gameObject.SetActive(false);
			return;
		}
		if(t.gameObject.activeSelf == false)
			t.gameObject.SetActive(true);
		
		if(mChildFunc != null)
			mChildFunc(t , itemID , listID);
	}
	
	void ResetPosition()
	{
		int uiNumCellH = Convert.ToInt32(m_uiCellH);

		for (int i = 0 , cnt = mChildren.Count; i < cnt; i++)
		{
			Transform t = mChildren[i];
			t.localPosition = new Vector3(0, -i * uiNumCellH,0);
			
			UpdateItem(t , i , i);
		}
	}
}
