/*
 * Renders one chat row with a clickable name label and a clickable message label. Awake gives both
 * labels box colliders and click handlers. SetChatIcon stores the chat entry, then fills the
 * labels with either the plain message or a formatted reward announcement. It then calls
 * OnLabelLength to fit the message width into the space the scroll panel leaves to the right of
 * the name. Clicking the name opens the user pick popup. Clicking the message opens a summon or
 * equipment preview for the entry's reward ID.
 */
using System;
using ZenriMex;
using UnityEngine;

public class NHGUIItem_ChatIcon : MonoBehaviour
{
	public UILabel uiLabName;
	public UILabel uiLabDesc;
	BoxCollider m_bColliderName;
	BoxCollider m_bColliderDesc;

	public Color uiColorMine;
	public Color uiColorYour;

	public Color[] uiColorTakeRank;
	public Color uiColorNotice;

	ChattingMgr.ChatInfo m_ChatInfo;
	System.Action m_touchIDFunc;
	UIScrollView m_uiscv;
	UITable m_uitable;
	UIPanel m_uipanel;

	private eRewardType m_takeReward;
	private int takeID = -1;

	void Awake()
	{
		// A collider is added only when none is set yet, so each label gets one hit area for
		// clicks.
		if(null == m_bColliderName)
		{
			m_bColliderName = uiLabName.cachedGameObject.AddComponent<BoxCollider>();
		}
		
		if(null == m_bColliderDesc )
		{
			m_bColliderDesc = uiLabDesc.cachedGameObject.AddComponent<BoxCollider>();
		}

		// Handlers are assigned, not added, so each collider's listener has exactly this one click
		// action.
		UIEventListener.Get(m_bColliderName.gameObject).onClick = delegate(GameObject obj) {
			OnTouchID();
		};
		UIEventListener.Get(m_bColliderDesc.gameObject).onClick = delegate(GameObject obj) {
			OnTouchDesc();
		};
	}

	void OnTouchID()
	{
		// Both touch handlers do nothing until SetChatIcon has supplied a chat entry.
		if (m_ChatInfo == null)
			return;
		NHPopup_Chat.UserPick(m_ChatInfo.id, true, uiLabName.transform);
	}

	void OnTouchDesc()
	{
		if (m_ChatInfo == null)
			return;

		// Only Summons and Equip rewards open a preview; any other reward type ignores the click.
		switch(m_ChatInfo.rType)
		{
		case eRewardType.Summons:
		{
			NHGUIPopup<NHPopup_SummonMiniview>.Show(new object[] {m_ChatInfo.rID});
			break;
		}
		case eRewardType.Equip:
		{
			DataItem di = TableData<TableItem, DataItem>.Instance.Find(m_ChatInfo.rID);
			Item item = new Item(new ItemInfo() { m_KindID = m_ChatInfo.rID });
			NHGUIPopup<NHPopup_EquipIconPreview>.Show(new object[] {item});
			break;
		}
		}
	}

	public void SetChatIcon(ChattingMgr.ChatInfo cinfo, Action func = null)
	{
		m_ChatInfo = cinfo;
		m_touchIDFunc = func;
		string msg = string.Empty;
		// Announcements (take not None) are built from table data. For reward types other than
		// Summons or Equip the message stays empty.
		if (cinfo.take != ChattingMgr.ChatInfo.eTakeType.None) {
			switch(cinfo.rType)
			{
			case eRewardType.Summons:
			{
				DataSummons ds = TableData<TableSummons, DataSummons>.Instance.Find(cinfo.rID);
				// The rank indexes uiColorTakeRank from 1, so rank 1 uses element 0. The name is
				// wrapped in an NGUI color tag and a link tag, e.g. pure red gives
				// "[FF0000][l]name[/l][-]".
				string nName = NHCommonUtils.Fmt("[{0}][l]{1}[/l][-]", ColorToHex(uiColorTakeRank[ds.Rank - 1]), ds.GetStrName());
				msg = NHCommonUtils.Fmt (TextLoader.Get(eCommon.TAKEMSG_INFO), cinfo.id, cinfo.take == ChattingMgr.ChatInfo.eTakeType.Take_Reward ? TextLoader.Get(eCommon.TAKEMSG_REWARD) : TextLoader.Get(eCommon.TAKEMSG_DRAW), nName);
				break;
			}
			case eRewardType.Equip:
			{
				DataItem di = TableData<TableItem, DataItem>.Instance.Find(cinfo.rID);
				// Equipment uses the item grade the same way rank is used for summons, also
				// starting at element 0 for grade 1.
				string nName = NHCommonUtils.Fmt("[{0}][l]{1}[/l][-]", ColorToHex(uiColorTakeRank[di.m_Grade - 1]), di.GetStrName());
				msg = NHCommonUtils.Fmt (TextLoader.Get(eCommon.TAKEMSG_INFO), cinfo.id, cinfo.take == ChattingMgr.ChatInfo.eTakeType.Take_Reward ? TextLoader.Get(eCommon.TAKEMSG_REWARD) : TextLoader.Get(eCommon.TAKEMSG_DRAW), nName);
				break;
			}
			}
		}
		else
		{
			// Each CRLF pair becomes a space so the message stays on one line.
			msg = cinfo.msg.Replace("\r\n", " ");
		}
		ChattingMgr.Instance.Label_LinkCollder_Set(ref uiLabName, ref m_bColliderName, NHCommonUtils.Fmt("[l]{0}[/l]", cinfo.id));
		ChattingMgr.Instance.Label_LinkCollder_Set(ref uiLabDesc, ref m_bColliderDesc, msg);

		// Width is recomputed after every text change.
		this.OnLabelLength();
	}

	private void OnLabelLength()
	{
		// The table, scroll view and panel are found once and cached, so this row must sit under a
		// UITable inside a UIScrollView that has a UIPanel.
		if (null == m_uitable)
			m_uitable = this.GetComponentInParent<UITable>();
		
		if (null == m_uiscv )
			m_uiscv = m_uitable.GetComponentInParent<UIScrollView>();
		
		if (null == m_uipanel )
			m_uipanel = m_uiscv.GetComponent<UIPanel>();
		
		Vector3[] fourCornersArray = m_uipanel.worldCorners;
		
		for (int i = 0; i < 4; ++i) 
		{
			Vector3 corner = fourCornersArray[i];
			corner = m_uitable.transform.InverseTransformPoint(corner);
			fourCornersArray[i] = corner;
		}
		
		Vector3[] fourCornersArray1 = uiLabName.worldCorners;
		for (int i = 0; i < 4; ++ i) 
		{
			Vector3 corner = fourCornersArray1[i];
			corner = m_uitable.transform.InverseTransformPoint(corner);
			fourCornersArray1[i] = corner;
		}
		
		// Corner index 3 is NGUI's bottom-right. Example: a panel right edge of 300.2 rounds up to
		// 301 and a name right edge of 80.5 to 81, so lnWidth is 220 and the label width becomes
		// 214.
		int lnWidth = Mathf.CeilToInt(fourCornersArray[3].x) - Mathf.CeilToInt(fourCornersArray1[3].x);
		// With ResizeHeight, long text wraps and the label grows downward instead of widening.
		uiLabDesc.overflowMethod = UILabel.Overflow.ResizeHeight;
		uiLabDesc.width = lnWidth-6;
	}

	/// <summary>
	/// This overload stores no chat entry, so later clicks do nothing, and it does not recompute
	/// the width.
	/// </summary>
	public void SetChatIcon(string _id, string _desc)
	{
		string msg = _desc.Replace("\r\n", " ");
		ChattingMgr.Instance.Label_LinkCollder_Set(ref uiLabName, ref m_bColliderName, _id);

		ChattingMgr.Instance.Label_LinkCollder_Set(ref uiLabDesc, ref m_bColliderDesc, msg);
	}
		
	public string ColorToHex(Color32 color)
	{
		// Each channel is written as two uppercase hex digits in RGB order, without alpha or '#',
		// as NGUI color tags expect.
		return NHCommonUtils.Fmt("{0}{1}{2}",color.r.ToString("X2"), color.g.ToString("X2"), color.b.ToString("X2"));
	}
}
