/*
 * A popup that shows a friend's level, name and summon face icon and sends an invite request for
 * that friend. ShowWindow fills the labels and remembers the friend's OID, and OnInvite uses that
 * OID as a guard before sending. The invite reply handler keeps listening until it sees a success
 * packet or a matching error packet.
 */
using ZenriMex;
using UnityEngine;

public class NHPopup_AddFriend : NHGUIPopup<NHPopup_AddFriend>
{
    public UILabel uiLabLevel = null;

	public UILabel uiLabName = null;

	public UIButton uiBtnInvite = null;

    public GameObject uiFaceIconAnchor = null;

    /// <summary>
    /// Stays 0 until ShowWindow runs, so an invite press before any friend is shown sends nothing.
    /// </summary>
    ulong m_OID = 0;

    IconPackage m_uiFaceIconPackge = null;
    
	//-----------------------------------------------------------------------------------------------------------
	protected void Awake()
	{
		base.Awake();

		// 이벤트.
		if( null != uiBtnInvite )
		{
			EventDelegate.Add(uiBtnInvite.onClick, OnInvite );
		}
	}
    //-----------------------------------------------------------------------------------------------------------
    //-----------------------------------------------------------------------------------------------------------
    void ShowWindow (Friend friend)
    {
        // 고정된 내용들.
        uiLabLevel.text = friend.level.ToString();
		uiLabName.text	= friend.m_Name;

        // The icon package is loaded only on the first show and reused on later shows.
        if (null == m_uiFaceIconPackge)
        {
            m_uiFaceIconPackge = IconPackage.Load(uiFaceIconAnchor, "Face");
        }

        m_uiFaceIconPackge.SetIcon(IconPackage.eIconType.Summon_Face, friend.friendSummons.KindID);

        m_OID = friend.OID;
    }
  
	private void		OnInvite()
	{
        // The request itself sends the name label's text; the OID only decides whether a request
        // is sent.
        if (m_OID > 0)
        {
            NHNet.Request("C2S_InviteFriend", /* parameter */ uiLabName.text).
                OnReceived((S2CMethodPacketID SRFCID, object parameters) =>
                {
                    if (SRFCID == S2CMethodPacketID._S2C_AddFriend)
                    {
                        OnOK();
                        return NHNet.eWait.Stop; // 여기서 응답을기다림을 종료합니다.
                    }
                    else if (SRFCID == S2CMethodPacketID._S2C_ErrCode)
                    {
                        NHAsyncServerCaller.Params_S2C_ErrCode errParam = parameters as NHAsyncServerCaller.Params_S2C_ErrCode;

                        // An error for packet ID 42 stops waiting but leaves the popup open; any
                        // other error keeps the handler waiting.
                        if (errParam.C2SPacketID == 42)
                        {
                            return NHNet.eWait.Stop; // 여기서 응답을기다림을 종료합니다.
                        }
                    }
                    return NHNet.eWait.Continue;    // 계속해서 응답을 기다리고 싶을 때.
                });
        }
	}
}
