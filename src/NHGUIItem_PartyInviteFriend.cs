/*
 * Shows one friend row in the party invite list. SetFriendInfoItem fills in the level, name,
 * online marker and summon icon, stores the friend's OID, and registers ReflashState with
 * NHGlobalEvent until the row is disabled. Selecting the row marks the global event dirty and
 * passes the OID to the parent callback. On refresh, each registered row shows its selection
 * sprite only while its OID equals NHPopup_PartyInviteFriend.m_OID.
 */
using UnityEngine;
using ZenriMex;
public class NHGUIItem_PartyInviteFriend : MonoBehaviour {

	public enum eOnlineState {
		Online = 0,
		Offline = 1
	}
	
	public delegate void OnClickParentCB(ulong od);

	[HideInInspector] public ulong m_uOID;

	public UILabel		uiLblLv;
	public UILabel		uiLblName;
	public UISprite[]	m_OnOff;
	public UISprite		m_SprSelect;
	public UIButton		m_BtnSelect;

	public OnClickParentCB	onClickParentCB;

	public NHGUIItem_SummonIcon		pfSummonIcon;
	public GameObject				summonAnchor;
	private NHGUIItem_SummonIcon	loadedIcon;

	void Awake()
	{
		if(m_BtnSelect != null)
		{
			EventDelegate.Set(m_BtnSelect.onClick, OnItemSelect);
		}
	}

	void OnDisable()
	{
		NHGlobalEvent.Remove( ReflashState );
	}

	public void OnItemSelect()
	{
		NHGlobalEvent.SetDirty(true);

		// The Target check skips any callback that has no instance target, such as a static
		// method.
		if(onClickParentCB != null && onClickParentCB.Target != null)
			onClickParentCB(m_uOID);
	}

	public void SetFriendInfoItem(ZenriMex.Friend friend, OnClickParentCB cb)
	{
		onClickParentCB = cb;

		// Summon setting
		var summonTableData = TableData<TableSummons, DataSummons>.Instance.Find(friend.friendSummons.KindID);
		if(summonTableData != null)
		{ 
			if (null == loadedIcon)
			{
				GameObject objIcon = NGUITools.AddChild(summonAnchor, pfSummonIcon.gameObject);

				loadedIcon = objIcon.GetComponent<NHGUIItem_SummonIcon>();
			}

			loadedIcon.SetSummonInfo( friend.friendSummons, null);
			loadedIcon.ReflashState(true);
		}

		// m_OnOff[0] is the online marker and m_OnOff[1] the offline one; only the matching marker
		// is switched on here.
		int iMsObject = friend.IsOnline ? 0 : 1;
		NGUITools.SetActive(m_OnOff[iMsObject].gameObject, true);

		uiLblName.text = friend.m_Name;
		uiLblLv.text = string.Format(TextLoader.Get(eCommon.ENTER_MULTI_CONDITION), friend.level);
		m_uOID = friend.OID;

		ReflashState(true);

		NHGlobalEvent.Add(ReflashState);
	}

	public void ReflashState(bool _onlyBody = true)
	{
		NGUITools.SetActive(m_SprSelect.gameObject, NHPopup_PartyInviteFriend.m_OID == m_uOID);
	}
}
