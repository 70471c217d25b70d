/*
 * Answers the newest pending party invite: the invite is captured when the window is shown, OK
 * sends acceptance, and Cancel sends refusal and drops the request.
 */
using UnityEngine;

/// <summary>
/// 받은 파티 초대 (가장 최근 것) 응답 창. 확인은 초대를 받아들이고, 취소는 거절한다 (InInviteView 의 응답과 같다).
/// </summary>
public class NHPopup_PartyUserInvite : NHGUIPopup<NHPopup_PartyUserInvite>
{
	public UILabel uiLabInvitorName;

	protected cInviteManager.cInviteData invite = null;

	private void ShowWindow()
	{
		invite = cInviteManager.Instance.GetLastInviteReq();
		if (uiLabInvitorName != null)
			uiLabInvitorName.text = (invite != null) ? invite.InvitorName : string.Empty;
	}

	public override void OnOK()
	{
		if (invite != null)
		{
			// On accept, the invite becomes the manager's current invite and result 1 is sent with
			// its routing fields (act, open type, level, game server, team).
			cInviteManager.Instance.m_Invite = invite;
			ZenriMex.ArdorServerCaller.Instance.C2S_InviteTeamReqResult(1, invite.ActID, invite.OpenType, invite.LevelType, invite.GameSvrID, invite.TeamID);
		}
		base.OnOK();
	}

	public override void OnCancel()
	{
		if (invite != null)
		{
			// Refusal sends result 0, then removes the pending request by inviter name. Clearing
			// the field means a second cancel sends nothing.
			ZenriMex.ArdorServerCaller.Instance.C2S_InviteTeamReqResult(0, invite.ActID, invite.OpenType, invite.LevelType, invite.GameSvrID, invite.TeamID);
			cInviteManager.Instance.InviteReqCancel(invite.InvitorName);
			invite = null;
		}
		base.OnCancel();
	}
}
