/*
 * Shows one row of the add-friend page, with a summon icon, a name and either a cancel or an
 * invite button that sends a request through ArdorServerCaller.
 */
using UnityEngine;
using ProtoData;
using ZenriMex;

/// <summary>
/// 내가 친구 추가를 신청한 대상, 추천 친구 아이템.
/// </summary>
public class InFriendAddItem : MonoBehaviour {
	private int m_ID = -1;
	private ulong m_OID;
	public UISprite Icon;
	public UILabel Name;
    public UIButton CancelBtn;
    public UIButton InviteBtn;
	
	public void Init()
	{
		NGUITools.SetActive(InviteBtn.gameObject, false);
		NGUITools.SetActive(CancelBtn.gameObject, false);
		
		EventDelegate.Set(CancelBtn.onClick, CancelFunc);
		EventDelegate.Set(InviteBtn.onClick, InviteFunc);
	}
	
	/// <summary>
	/// Init hides both buttons and rebinds their clicks, and one button is then shown. With null
	/// info the ids reset to -1 and 0, so CancelFunc and InviteFunc send nothing, while the icon
	/// and name keep their old values.
	/// </summary>
	public void AddItemSet( int id, bool cancel = true, Friend _info = null)
	{
		Init();
		
		if(cancel)
		{
			NGUITools.SetActive(CancelBtn.gameObject, true);
		}
		else
		{
			NGUITools.SetActive(InviteBtn.gameObject, true);
		}
		
		if( _info == null)
		{
			m_ID = -1;
			m_OID = 0;
			return;
		}
		
		m_ID = id;
		m_OID = _info.OID;
		
		SummonsProtoInfo summon = SummonsProto.GetSummonsInfo( _info.friendSummons.KindID);
		
		Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetSummonIconAtlas(summon.ID);
		Icon.spriteName = summon.File1;
		Name.text = _info.m_Name;
	}
	
	public void AddRecommendItemSet( int id, RecommendFriendInfo _info)
	{
		Init();
		
		NGUITools.SetActive(InviteBtn.gameObject, true);
		
		m_ID = id;
		m_OID = _info.m_FriendOID;
		
		SummonsProtoInfo summon = SummonsProto.GetSummonsInfo( _info.m_SummonsID);
		
		Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetSummonIconAtlas(summon.ID);
		Icon.spriteName = summon.File1;
		Name.text = _info.m_Name;
	}

	void CancelFunc()
	{
		if(m_OID > 0)
		{
			ArdorServerCaller.Instance.C2S_RemoveFriend(m_OID);
		}
	}
	
	void InviteFunc()
	{
		if(m_OID > 0)
		{
			// The invite is sent by the displayed name; m_OID only gates it.
			ArdorServerCaller.Instance.C2S_InviteFriend(Name.text);
		}
	}
}
