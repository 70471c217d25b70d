/*
 * Shows a tabbed popup listing per-act PvE rewards, either clear rewards or reset rewards, using a
 * small recycled pool of list rows. The state machine opens it through ShowWindow, which calls the
 * SetPveRewardItem handler registered in Awake. That handler sets the title, selects the tab
 * holding the current act and builds it via MakeScrollItems. As the panel scrolls, WrapContent
 * moves rows past either edge to the opposite end and refills them through UpdateItem. CloseFunc
 * hides the window and rewinds its tweens so the next TweenPlay runs from the start.
 */
using UnityEngine;
using System.Collections.Generic;

public class InAdventurePveRewardList : GUIPopupWindow
{
	/// <summary>
	/// Pool of m_CreateCnt rows, created on the first Init and reused for every tab and reward
	/// type.
	/// </summary>
	List<InAdventurePveRewardListItem> m_Item = null;

	public UILabel m_LabelTitle;
	public GameObject m_ItemObject;
	public UIScrollView m_Scroll;
	public UIGrid m_Grid;

	public float m_CellW;
	public float m_CellH;
	public int m_CreateCnt = 1;

	int m_nMinID;
	int m_nMaxID;
	int m_nTopID;
	int m_nBottomID;
	int m_startID;

	/// <summary>
	/// Cumulative last act of each tab: tab i covers acts m_EndIDXs[i-1]+1 through m_EndIDXs[i],
	/// and tab 0 starts at act 1. This array also sets how many of m_btnTabs are used.
	/// </summary>
	public int[] m_EndIDXs;
    public UIToggle[] m_btnTabs;

	int m_nMyActTab;

    InAdventurePveUI.PVE_REWARD m_eRewardType;
    int m_nCurrentAct;

    UITweener[] m_tweener = null;

    protected void Awake()
    {
        UIStateMachine.StaticUIMachine.MoveToContentsRoot(UIStateMachine.StaticUIMachine.rootPopupCommon_Child.transform, transform);
        deleCall[(int)UIStateMachine.eCallPopupFuncType.InAdventurePveRewardList] = SetPveRewardItem;
        base.Awake();
    }

    public override void ShowWindow(int type, object arg1 = null, object arg2 = null, object arg3 = null, float localPositionZ = 0)
    {
        base.ShowWindow(type, arg1, arg2, arg3, localPositionZ);

        deleCall[type](arg1, arg2, arg3);

        UIStateMachine.StaticUIMachine.AddPath(gameObject, new System.Action[] { CloseFunc });
    }
    public void CloseFunc()
    {
        UIStateMachine.StaticUIMachine.RemovePath(gameObject);

        HideWindow();
        TweenEnable();
    }   

	void Init()
	{
		m_nMinID = 0;
		m_nMaxID = 0;
		m_nTopID = 0;
		m_nBottomID = 0;

		m_startID = 0;

        if (m_Item == null)
        {
            m_Item = CreateItem<InAdventurePveRewardListItem>(m_CreateCnt, m_ItemObject, m_Grid.gameObject);
        }
	}

	public void OnClickTab0()
	{
		MakeScrollItems(0);
	}
	public void OnClickTab1()
	{
		MakeScrollItems(1);
	}
	public void OnClickTab2()
	{
		MakeScrollItems(2);
	}
	public void OnClickTab3()
	{
		MakeScrollItems(3);
	}
	public void OnClickTab4()
	{
		MakeScrollItems(4);
	}

	public void MakeScrollItems(int nIDX)
	{
	    Init();

		// For example, with m_EndIDXs {20, 40} and tab 1: m_startID is 20, m_nMaxID is 20, and
		// pool row 0 shows act 21.
		int nEndIDX = m_EndIDXs[nIDX];

		if(nIDX > 0)
		{
			m_startID = m_EndIDXs[nIDX-1];
		}		

		for (byte i = 0; i< m_Item.Count; ++i)
		{
			// Only pool rows that fall inside the tab's range are placed top-down and filled.
			if(nEndIDX > m_startID+i)
			{
				m_Item[i].transform.localPosition = new Vector3(0f, -m_CellH * i, 0f);
				UpdateItem(i, i);
			}		
		}
		
		m_nMaxID = nEndIDX - m_startID;

		// The grid is disabled so it does not reposition rows that WrapContent moves by hand.
		m_Grid.enabled = false;
		m_Scroll.panel.onClipMove = OnMove;
        m_Scroll.ResetPosition();

		// On the tab holding the current act, the list springs so that act sits about two rows
		// from the top, capped at m_nMaxID - 5. For example, with m_startID 20 and act 30, nBegin
		// is 10 and the offset is 8; with 20 acts in the tab the cap is 15, so the offset stays 8
		// and the target is y = 8 * m_CellH.
		if(nIDX == m_nMyActTab)
		{
			int nViewItem = 2;

			int OFFSET = 0;
			int nBegin = m_nCurrentAct - m_startID;
			
			if (nBegin > nViewItem)
			{
				OFFSET = OFFSET + (nBegin - nViewItem);
			}

            OFFSET = System.Math.Min(OFFSET, m_nMaxID - 5);
			if (OFFSET != 0)
			{
				SpringPanel.Begin(m_Scroll.gameObject, new Vector3(m_Item[0].transform.position.x, m_CellH * OFFSET, 0), 3).onFinished = RetargetingItem;
			}
		}
	}

    public void SetPveRewardItem(object arg1 = null, object arg2 = null, object arg3 = null)
    {
        Init();
        if (arg1 != null)
        {
            UIPanel panel = (UIPanel)arg1;
            if (panel != null)
            {
                MovetoParent(panel);
            }
        }

        // arg2 and arg3 are unboxed as the reward type and the current act; arg1, when given, is
        // the panel to attach under.
        m_eRewardType = (InAdventurePveUI.PVE_REWARD)arg2;
        m_nCurrentAct = (int)arg3;

        if (m_eRewardType == InAdventurePveUI.PVE_REWARD.CHALLENGE_REWARD)
        {
            m_LabelTitle.text = LocalizeArdor.GetUIString("UI_PVE_CLEAR_REWARD_TITLE", "UI_ST");
        }
        else
        {
            m_LabelTitle.text = LocalizeArdor.GetUIString("UI_PVE_RESET_REWARD_TITLE", "UI_ST");
        }

        for (int j = 0; j < m_EndIDXs.Length; ++j)
        {
            m_btnTabs[j].value = false;
        }

        // Picks the first tab whose end reaches the current act. If the act lies past every end,
        // no tab is selected and no list is built.
        for(int i = 0; i<m_EndIDXs.Length; ++i)
        {
            if (m_nCurrentAct <= m_EndIDXs[i])
            {
                m_btnTabs[i].value = true;
                m_nMyActTab = i;
                SendMessage("MakeScrollItems", i);
                               
                break;
            }
        }
        TweenPlay();
    }

	void RetargetingItem()
	{
		WrapContent();
    }

	void OnMove(UIPanel panel)
	{
        WrapContent();
	}

	void WrapContent()
	{
		UIPanel panel = m_Scroll.panel;

		int itemSize = System.Convert.ToInt32(m_CellH);

		List<InAdventurePveRewardListItem> managers = m_Item;
		int managerSize = managers.Count;
		// halfSize is half the pool's total height, and a row farther than that from the view
		// center moves one pool height to the other end. For example, with m_CellH 100 and 5 rows,
		// a row at y 0 with the center at -450 moves to -500, which is slot 5, if the tab has more
		// than five acts.
		float halfSize = itemSize * managerSize * 0.5f;
		Vector3[] corners = panel.worldCorners;
		for (byte j = 0; j < 4; j++)
		{
			Vector3 v = corners[j];
			v = m_Grid.transform.InverseTransformPoint(v);
			corners[j] = v;
		}
		Vector3 center = Vector3.Lerp(corners[0], corners[2], 0.5f);

		float totalCellSize = halfSize * 2f;
		float managerLeftSideThreshold = corners[0].y - itemSize;
		float managerRightSideThreshold = corners[2].y + itemSize;

		for (int i = 0; i < managerSize; i++)
		{
			Transform managerTransform = managers[i].transform;
			float distance = managerTransform.localPosition.y - center.y;
			if (distance < -halfSize)
			{
				Vector3 pos = managerTransform.localPosition;
				pos.y = pos.y + totalCellSize;
				distance = pos.y - center.y;

				// Rows sit at y = -slot * itemSize, so the absolute value of the rounded quotient
				// is the list slot.
				int slotNo = Mathf.RoundToInt(pos.y / itemSize);
				int realSlotNo = Mathf.Abs(slotNo);

				// A row moves only when its new slot lies inside 0..m_nMaxID-1; when min and max
				// are equal, that check is skipped. Outside the range the row stays where it is.
				if (m_nMinID == m_nMaxID || (m_nMinID <= -slotNo && slotNo <= m_nMaxID - 1))
				{
					managerTransform.localPosition = pos;

					if (m_nTopID != realSlotNo)
					{
						m_nTopID = realSlotNo;

						if (m_nTopID + m_CreateCnt <= m_nMaxID)
						{
							m_nBottomID = realSlotNo + m_CreateCnt;
						}
					}
					UpdateItem(i, realSlotNo);
				}
				continue;
			}

			if (distance > halfSize)
			{
				Vector3 v = managerTransform.localPosition;
				v.y = v.y - totalCellSize;
				distance = v.y - center.y;

				int slotNo2 = Mathf.RoundToInt(v.y / itemSize);
				int realSlotNo2 = Mathf.Abs(slotNo2);

				if (m_nMinID == m_nMaxID || (m_nMinID <= realSlotNo2 && realSlotNo2 <= m_nMaxID - 1))
				{
					managerTransform.localPosition = v;

					if (m_nBottomID != realSlotNo2)
					{
						m_nBottomID = realSlotNo2;

						if (m_nBottomID - (m_CreateCnt - 1) >= 0)
						{
							m_nTopID = m_nBottomID - (m_CreateCnt - 1);
						}
					}
					UpdateItem(i, realSlotNo2);
				}
			}
		}
	}

    void UpdateItem(int itemID, int listID)
    {
        // List slots are 0-based within the tab, while acts are 1-based starting at m_startID + 1.
        int actID = m_startID + listID + 1;

        if (m_eRewardType == InAdventurePveUI.PVE_REWARD.CHALLENGE_REWARD)
        {
            m_Item[itemID].SetChallengeItem(actID);
        }
        else
        {
            m_Item[itemID].SetResetItem(actID);
        }

		NGUITools.SetActive(m_Item[itemID].gameObject, true);
    }

    List<T> CreateItem<T>(int Count, GameObject createItem, GameObject parent) where T : UnityEngine.Component
    {
        List<T> item = new List<T>();
        for (byte i = 0; i < Count; ++i)
        {
            T tempItem = NGUITools.AddChild(parent, createItem).GetComponent(typeof(T)) as T;
            item.Add(tempItem);
        }

        // Rows start hidden; UpdateItem activates each one as it is filled.
        for (int i = 0; i < Count; ++i)
        {
            item[i].transform.parent = parent.transform;
            NGUITools.SetActive(item[i].gameObject, false);
        }

        return item;
    }

    void MovetoParent(UIPanel panel)
    {
        if (panel == null)
        {
            return;
        }

        transform.parent = panel.transform;
        UIStateMachine.ChangeLayersRecursively(transform, LayerMask.LayerToName(panel.gameObject.layer));
        // One depth above the host panel, so the list draws over it.
        m_Scroll.panel.depth = panel.depth + 1;
		
		//camera culling issue
		NGUITools.SetActive(gameObject, false);
        NGUITools.SetActive(gameObject, true);            
    } 

    /// <summary>
    /// Rewinds every child tween to its start, caching the tween list on first use, so the next
    /// TweenPlay runs the opening animation again.
    /// </summary>
    void TweenEnable()
    {
        if (m_tweener == null)
        {
            m_tweener = GetComponentsInChildren<UITweener>();
        }
        for (byte i = 0; i < m_tweener.Length; ++i)
        {
            m_tweener[i].ResetToBeginning();
        }
    }

    void TweenPlay()
    {
        if (m_tweener == null)
        {
            m_tweener = GetComponentsInChildren<UITweener>();
        }
        for (byte i = 0; i < m_tweener.Length; ++i)
        {
            m_tweener[i].PlayForward();
        }
    }
}
