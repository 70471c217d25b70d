/*
 * Shows a summon's skill-level panel. The top holds the skill icon, a progress slider and point
 * labels. Below it sits a scroll list of per-level rows, drawn by a small pool of
 * InRightSkillInfoItem objects that are moved and refilled as the list scrolls. SetSummonSkillInfo
 * is the entry point: it resets the panel through Init, fills the top through SkillTopInfo, builds
 * and fills the pool, then hooks WarpContent to the panel's clip movement so rows get recycled.
 * Fields carry the shared state between these steps: current level, summon, list bounds and the
 * point total handed to each row. CloseFunc runs the caller's callback, hides the panel and
 * unregisters it from the UI state machine.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using System;

using ZenriMex;
using ProtoData;

public class InRightSkillInfo : MonoBehaviour
{
	#region Variable

	/// <summary>
	/// Row prefab cloned by CreateItem under the grid; it must carry an InRightSkillInfoItem
	/// component, since GetComponent is called on each clone.
	/// </summary>
	public GameObject m_InfoObj;

	public UIScrollView m_Scroll;
	public UIGrid m_Grid;

	public float m_ItemCellW;
	/// <summary>
	/// Vertical pitch between rows, used to stack rows, to map a row's y to a list index in
	/// WarpContent and to compute the initial scroll offset.
	/// </summary>
	public float m_ItemCellH;
	/// <summary>
	/// Size of the row pool; WarpContent uses the pool height (this count times the row height) as
	/// the distance a row jumps when recycled.
	/// </summary>
	public int m_ItemCreateCnt = 1;
	/// <summary>
	/// Bounds on the list indices WarpContent may assign: 0 and the rank's level count. When they
	/// are equal, no bound is applied.
	/// </summary>
	private int m_nMinID;
	private int m_nMaxID;
	/// <summary>
	/// First and last list indices tracked while wrapping; only WarpContent updates them.
	/// </summary>
	private int m_nTopID;
	private int m_nBottomID;

	private List<InRightSkillInfoItem> m_Item = new List<InRightSkillInfoItem>();


    #region Item

    /// <summary>
    /// Current skill level; rows below it are plain, the row equal to it is highlighted.
    /// </summary>
    private int m_nNowLv;

	private int m_nKindID;
    private bool m_bItemAnim;
    private int m_nByoned;
    #endregion

    #region Line

    public UISprite m_Icon;

	public UISprite m_Line;
	public UISlider m_Slider;
	/// <summary>
	/// Divider sprites created once by LineCreateFunc and reused on later calls.
	/// </summary>
	private List<UISprite> m_Lines = new List<UISprite>();
	#endregion

	#region Label

	public UILabel m_Skill_Info_1;

	public UILabel m_Skill_Info_2;

    public UILabel m_Title;

    public UIButton m_CloseBtn;
    #endregion

    /// <summary>
    /// Callback run by CloseFunc. Init resets it to null, so a caller must assign it after
    /// SetSummonSkillInfo, not before.
    /// </summary>
    public System.Action m_CloseFunc = null;

    #endregion

    #region Item

    StringBuilder m_txt = new StringBuilder(128);

    short[] m_SkillupReqPoint = ProtoData.SummonsSkillUpProto.SkillupReqPoint;
    short[] m_SkillupReqAddPoint = ProtoData.SummonsSkillUpProto.SkillupReqAddPoint;

    /// <summary>
    /// Summon's accumulated skill points, passed to every row so each can show its own progress
    /// text.
    /// </summary>
    private int m_skillUpPoint;
    private ZenriMex.Summons m_summon;
    /// <summary>
    /// True when the panel was opened without a real summon; rows above the current level then skip
    /// the reinforcement unlock check.
    /// </summary>
    private bool m_bAllprint = true;
    #endregion

    #region Main

    void Start()
	{

	}

	/// <summary>
	/// Puts the header widgets, point total and callback back to a blank state before each fill.
	/// </summary>
	void Init()
	{
		m_Icon.atlas = null;

		m_Slider.value = 0f;

        m_CloseFunc = null;

        m_txt.Remove(0, m_txt.Length);
        m_txt.AppendFormat("{0} 0/0", LocalizeArdor.GetUIString("SKILL_BUILDUP", "UI_ST"));
        m_Skill_Info_1.text =m_txt.ToString();
        m_Skill_Info_2.text = "(0/0)";

        m_skillUpPoint = 0;

        // Moves the scroll view, grid and close button onto this panel's layer when they differ.
        if (this.gameObject.layer != m_Scroll.gameObject.layer)
        {
            this.m_Scroll.gameObject.layer = this.gameObject.layer;
            this.m_Grid.gameObject.layer = this.gameObject.layer;
            this.m_CloseBtn.gameObject.layer = this.gameObject.layer;
        }

    }
    #endregion

    #region SkillInfo

    /// <summary>
    /// Fills the header from a summon: icon via CommFunc, slider as progress through the current
    /// point band, skill level against the rank's maximum, and points within the band. Example with
    /// thresholds 0, 10, 30, 60 and 15 points: next 30, start 10, band 20, progress 5, slider 0.25,
    /// second label "( 5 / 20 )".
    /// </summary>
    private void SkillTopInfo(ZenriMex.Summons summon)
    {
        ProtoData.SummonsProtoInfo summons = ProtoData.SummonsProto.GetSummonsInfo(summon.KindID);
        ProtoData.SkillUpProtoInfo skillUp = SummonsSkillUpProto.GetInfo(summon.KindID, 1);
        ProtoData.SkillProtoInfo skillInfo = SummonsSkillProto.GetInfo(summons.ID);

        string skillatlasname, spritname;
        CommFunc.SkillIconNGUIData(summon.KindID, summon.skillLevel, ref m_Icon, out skillatlasname, out spritname);

        m_skillUpPoint = summon.skillLevelPoint;
        float nowPoint = summon.skillLevelPoint;
        float nextTotalPoint = SkillLvPoint(nowPoint);
        float startPoint = SkillLvPointMinus(nowPoint);
        // At or past the last threshold, the range ends at the points themselves and the slider
        // shows full.
        if (nextTotalPoint <= startPoint) nextTotalPoint = nowPoint;
        float fullPoint = summon.maxSkillLVPoint;
        float skillPiont = nextTotalPoint - startPoint;
        float nextPiont = nowPoint - startPoint;
        // With no thresholds and zero points the band is zero wide; the slider then reads full
        // instead of dividing by zero.
        float filled = skillPiont > 0f ? nextPiont / skillPiont : 1f;

        m_Slider.value = filled;
        int fullLv = 0;
        // Maximum skill level by rank: 3, 4 and 5 for ranks 1 to 3, then 8, 11, 14 and 19 for
        // ranks 4 to 7. Any other rank leaves 0. SetSummonSkillInfo repeats this table.
        switch (summons.Rank)
        {
            case 1:
                fullLv = summons.Rank + 2;
                break;
            case 2:
                fullLv = summons.Rank + 2;
                break;
            case 3:
                fullLv = summons.Rank + 2;
                break;
            case 4:
                fullLv = 8;
                break;
            case 5:
                fullLv = 11;
                break;
            case 6:
                fullLv = 14;
                break;
            case 7:
                fullLv = 19;
                break;
        }
        m_txt.Remove(0, m_txt.Length);
        m_txt.AppendFormat("{0} ( {1} / {2} )", LocalizeArdor.GetUIString("SKILL_BUILDUP", "UI_ST"), summon.skillLevel, fullLv);
        m_Skill_Info_1.text = m_txt.ToString();

        m_txt.Remove(0, m_txt.Length);
        m_txt.AppendFormat("( {0} / {1} )", nextPiont, skillPiont);

        m_Skill_Info_2.text = m_txt.ToString();
        // The localized title holds a literal backslash-n sequence; replacing it with a space
        // keeps the title on one line.
        m_Title.text = LocalizeArdor.GetUIString("SKILL_INFO_NEWLINE", "UI_ST").Replace("\\n", " ");
    }

    /// <summary>
    /// Returns the first entry strictly above the given points, the total needed for the next
    /// level, or 0 when the points reach or pass every entry. Example: with 0, 10, 30, 60 and 30
    /// points it returns 60.
    /// </summary>
    short SkillLvPoint(float lvPoint)
    {
        for (byte i = 0; i < m_SkillupReqAddPoint.Length; i++)
        {
            if (m_SkillupReqAddPoint[i] > lvPoint)
                return m_SkillupReqAddPoint[i];
        }
        return 0;
    }

    /// <summary>
    /// Scans from the end for the first entry at or below the points, the start of the current
    /// band, or 0 when every entry is above. Example: with 0, 10, 30, 60 and 45 points it returns
    /// 30.
    /// </summary>
    short SkillLvPointMinus(float lvPoint)
    {
        for (int i = m_SkillupReqAddPoint.Length - 1; i >= 0; i--)
        {
            if (m_SkillupReqAddPoint[i] <= lvPoint)
                return m_SkillupReqAddPoint[i];
        }
        return 0;
    }

    /// <summary>
    /// Places level divider ticks on the slider. Example: background width 300 and fullLv 3 give a
    /// step of 100, ticks at x 100 and 200, and the rest hidden. Only nine sprites exist, so at
    /// most nine can show.
    /// </summary>
    void LineCreateFunc(int fullLv = 0)
	{
		
		if (m_Lines.Count == 0)
		{
            for (byte i = 0; i < 9; i++)
			{
				m_Lines.Add(NGUITools.AddChild(m_Slider.backgroundWidget.gameObject, m_Line.gameObject).GetComponent<UISprite>());
				// One depth above the slider fill so the ticks stay visible over it.
				m_Lines[i].depth = m_Slider.foregroundWidget.depth + 1;
			}
		}

        if (fullLv == 0)
        {
            for (byte i = 0; i < m_Lines.Count; i++)
            {
                NGUITools.SetActive(m_Lines[i].gameObject, false);
            }
            return;
        }
        // Integer division, so leftover pixels are dropped.
        int parentWidth = m_Slider.backgroundWidget.width / fullLv;
        for(byte i=0;i<m_Lines.Count;i++)
        {
            NGUITools.SetActive(m_Lines[i].gameObject, false);

            if (i < fullLv - 1)
            {
                m_Lines[i].transform.localPosition = new Vector3(parentWidth * (i + 1), 2, 0);
                NGUITools.SetActive(m_Lines[i].gameObject, true);
            }
        }
	}
    #endregion

    #region Item
    /// <summary>
    /// Opens the panel for a summon kind at skill level nowLv. With a null summon, a placeholder
    /// built from kindID stands in and unlock hints are turned off. Init must run first because it
    /// clears the labels and the callback. SkillTopInfo runs before m_summon is stored, and rows
    /// are filled before the scroll hooks are set.
    /// </summary>
    public void SetSummonSkillInfo(int kindID, int nowLv, bool bAnim, ZenriMex.Summons summon = null)
	{
		Init();
        NGUITools.SetActive(this.gameObject, true);

        m_nByoned = 0;

        ProtoData.SummonsProtoInfo summons = ProtoData.SummonsProto.GetSummonsInfo(kindID);
        if (summon != null)
        {
            m_bAllprint = false;
            this.SkillTopInfo(summon);
            m_summon = summon;
        }
        else
        {
            m_bAllprint = true;
            ZenriMex.Summons card = new ZenriMex.Summons(new SummonsInfo() { m_KindID = kindID });
            this.SkillTopInfo(card);
            m_summon = card;
        }

        CommFunc.MaxReinforceForSkillLv(m_summon.Rank, m_summon.ReinforceLevel, nowLv, 0);

        m_nKindID = kindID;
		m_nNowLv = nowLv;
		m_bItemAnim = bAnim;

		int fullLv = 0;

		switch(summons.Rank)
		{
		case 1:
			fullLv = summons.Rank+2;
			break;
		case 2:
			fullLv = summons.Rank+2;
			break;
		case 3:
			fullLv = summons.Rank+2;
			break;
		case 4:
			fullLv = 8;
			break;
		case 5:
			fullLv = 11;
			break;
		case 6:
			fullLv = 14;
			break;
		case 7:
			fullLv = 19;
			break;
		}

		// Every pooled row is hidden by CreateItem, so rows at or past the rank's level count stay
		// hidden. At this point the row index equals the list index.
		this.CreateItem();
		for (byte i = 0; i < m_Item.Count; i++)
		{
			if (i < fullLv)
			{
				UpdateItem(i, i);
			}
		}

		m_nMinID = 0;
		m_nMaxID = fullLv;

		m_nTopID = 0;
        m_nBottomID = 0;

        // Disables the grid so its own layout does not override the positions set by CreateItem
        // and WarpContent.
        m_Grid.enabled = false;
        // Every scroll move of the clipped panel triggers WarpContent to recycle rows.
        m_Scroll.panel.onClipMove = OnMove;
        m_Scroll.ResetPosition();

        // Finds the nearest enclosing panel other than the scroll view's own and puts the scroll
        // panel one depth above it, so the rows draw on top.
        UIPanel _parentPanel = Array.Find<UIPanel>(m_Scroll.GetComponentsInParent<UIPanel>(), x => x.gameObject.GetInstanceID() != m_Scroll.gameObject.GetInstanceID());
        if(_parentPanel != null)
        {
            m_Scroll.panel.depth = _parentPanel.depth + 1;
        }

        // Past level 3, the list jumps so the current level's row comes near the view. A strength
        // of float.MaxValue makes the spring finish at once, and WarpContent then refills rows for
        // the new offset. Example: row height 100 and level 5 give y 415.
        if (m_nNowLv>3)
        {
            SpringPanel.Begin(m_Scroll.gameObject, new Vector3(-473f, m_ItemCellH * (nowLv - 0.85f), 0f), float.MaxValue).onFinished = WarpContent;
        }

        if (UIStateMachine.StaticUIMachine != null)
        {
            // Registers CloseFunc with the UI state machine for this object; CloseFunc removes the
            // registration.
            UIStateMachine.StaticUIMachine.AddPath(this.gameObject, new System.Action[] { this.CloseFunc });
        }
    }

	/// <summary>
	/// The pool only grows while it holds fewer than m_ItemCreateCnt rows. Every row is then
	/// stacked downward from y 0, one row height apart, and hidden; UpdateItem reveals the ones in
	/// use.
	/// </summary>
	void CreateItem()
	{
		if (m_Item.Count < m_ItemCreateCnt)
		{
			for (byte i = 0; i < m_ItemCreateCnt; i++)
			{
				InRightSkillInfoItem item = NGUITools.AddChild(m_Grid.gameObject, m_InfoObj).GetComponent<InRightSkillInfoItem>();

				NGUITools.SetActive(item.gameObject, false);
				m_Item.Add(item);
			}
		}

		for (byte i = 0; i < m_Item.Count; i++)
		{
			m_Item[i].transform.localPosition = new Vector3(0, -m_ItemCellH * i, 0);
			NGUITools.SetActive(m_Item[i].gameObject, false);
		}
	}

	/// <summary>
	/// Fills pooled row itemID with data for list index listID, which is skill level listID + 1.
	/// Convert.ToByte throws OverflowException for levels above 255.
	/// </summary>
	void UpdateItem(int itemID, int listID)
	{
        
        byte nLv = Convert.ToByte(listID + 1);
        int nActiveID = -1;

        ProtoData.SkillUpProtoInfo skillup = SummonsSkillUpProto.GetInfo(m_nKindID, nLv);
        ProtoData.SkillProtoInfo skillinfo = SummonsSkillProto.GetInfo(skillup.m_ActiveSkillID1);
        nActiveID = skillup.m_ActiveSkillID1;

        // When the first active skill has type 20 and a second is set, the second is shown
        // instead. It is skipped when the lookup returns null or its type is 17, 18 or 20.
        if (skillinfo.m_Type == 20 && skillup.m_ActiveSkillID2 != 0)
        {
            ProtoData.SkillProtoInfo second = SummonsSkillProto.GetInfo(skillup.m_ActiveSkillID2);
            if (second != null && second.m_Type != 17 && second.m_Type != 18 && second.m_Type != 20)
            {
                nActiveID = skillup.m_ActiveSkillID2;
            }
        }
        m_Item[itemID].SetSkillInfo(nLv, m_nKindID, skillup.m_ID, nActiveID, m_skillUpPoint);
        NGUITools.SetActive(m_Item[itemID].gameObject, true);

        // Rows below the current level are unselected; the equal row is highlighted, animated if
        // requested. Rows above are unselected and, for a real summon, show the reinforcement step
        // still needed when that level is not unlocked yet.
        if (nLv < m_nNowLv)
            m_Item[itemID].SetSelect(false, false);
        else if (nLv == m_nNowLv)
            m_Item[itemID].SetSelect(true, m_bItemAnim);
        else
        {
            if (!m_bAllprint)
            {
                int needStep=0;
                bool isUnLock = false;
                isUnLock = ProtoData.SummonsSkillUpProto.MaxReinforceForSkillLv(m_summon.Rank, m_summon.fullReinforce, nLv, out needStep);
                if (!isUnLock)
                {
                    m_Item[itemID].SetUnLockInfo(needStep);
                }
            }

            m_Item[itemID].SetSelect(false, false);

        }

	}
    #endregion

    #region Move
    void OnMove(UIPanel panel) { WarpContent(); }
    /// <summary>
    /// Recycles pooled rows as an endless list. A row more than half the pool height from the view
    /// center jumps the full pool height to the other side and is refilled for index |round(y / row
    /// height)|. Example: height 100 and 5 rows give range 250 and jump 500; a row at -600 with
    /// center -200 moves to -100, index 1, level 2.
    /// </summary>
    void WarpContent()
    {
        if (m_Scroll == null) return;

        UIPanel panel = m_Scroll.panel;
        // Row height rounded to an integer for the index math below.
        int itemSize = System.Convert.ToInt32(m_ItemCellH);
        int itemCnt = m_Item.Count;
        float range = itemSize * itemCnt * 0.5f;
        Vector3[] corners = panel.worldCorners;

        // Converts the panel corners into grid space so they compare directly with each row's
        // localPosition.
        for (int i = 0; i < 4; ++i)
        {
            Vector3 v = corners[i];
            v = m_Grid.transform.InverseTransformPoint(v);
            corners[i] = v;
        }

        Vector3 center = Vector3.Lerp(corners[0], corners[2], 0.5f);
        float moveBoder = range * 2;
        float viewTop = corners[0].y - itemSize;
        float viewBottom = corners[2].y + itemSize;

        for (int i = 0; i < m_Item.Count; ++i)
        {
            Transform t = m_Item[i].transform;
            float dis = t.localPosition.y - center.y;
            if (dis < -range)
            {
                Vector3 pos = t.localPosition;
                pos.y += moveBoder;

                dis = pos.y - center.y;
                int idx = Mathf.RoundToInt(pos.y / itemSize);
                int listID = Math.Abs(idx);

                // Rows sit at zero or negative y, so -idx is the list index. An upward jump is
                // kept only while that index is at least the minimum, or always when the minimum
                // equals the maximum.
                if (m_nMinID == m_nMaxID || (m_nMinID <= (-idx) && (idx) <= m_nMaxID - 1))
                {
                    t.localPosition = pos;
                    if (m_nTopID != listID)
                    {
                        m_nTopID = listID;
                        if((m_nTopID + m_ItemCreateCnt) <= m_nMaxID)
                            m_nBottomID = listID + m_ItemCreateCnt;
                    }

                    UpdateItem(i, listID);
                }
            }
            else if (dis > range)
            {
                Vector3 pos = t.localPosition;
                pos.y -= moveBoder;

                dis = pos.y - center.y;
                int idx = Mathf.RoundToInt(pos.y / itemSize);
                int listID = Math.Abs(idx);

                // A downward jump is kept only for indices 0 through max - 1, so no row is placed
                // past the last level.
                if(m_nMinID == m_nMaxID || (m_nMinID <= (listID) && (listID) <=  m_nMaxID - 1))
                {
                    t.localPosition = pos;

                    if (m_nBottomID != listID)
                    {
                        m_nBottomID = listID;
                        if((m_nBottomID - m_ItemCreateCnt) >= 0)
                            m_nTopID = m_nBottomID - 3;
                    }

                    UpdateItem(i, listID);
                }
            }
        }
    }
    #endregion

    #region Close
    /// <summary>
    /// Runs the caller's callback before hiding the panel and removing its state machine
    /// registration.
    /// </summary>
    public void CloseFunc()
    {
        if (m_CloseFunc != null) m_CloseFunc();
        NGUITools.SetActive(this.gameObject, false);

        if (UIStateMachine.StaticUIMachine != null)
        {
            UIStateMachine.StaticUIMachine.RemovePath(this.gameObject);
        }
    }
    #endregion
}
