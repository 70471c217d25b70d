/*
 * Shows one party invitation in a label and hands the inviter's name to the ok or cancel callback.
 * SetItem first clears earlier state through Init, stores the invite and callbacks, then picks a
 * title and name by open type. It wraps them as "[title : name]" and passes that, with the
 * inviter's name, into a localized format string. The buttons do nothing while the invite or their
 * callback is null.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// 파티 초대 알림 항목 : 초대자로부터 던전 파티로 초대되었음을 표시한다.
/// </summary>
public class InInviteViewItem : MonoBehaviour {

	#region Inspector Property
	public UILabel m_InviteInfo;

	#endregion

	// Inviter Data
	private cInviteManager.cInviteData m_Invite;
	// ok event
	private Action<string> m_Ok;
	// cancel event
	private Action<string> m_Cancel;
	//
	private StringBuilder m_txt = new StringBuilder();

	public void SetItem( cInviteManager.cInviteData invite, Action<string> ok, Action<string> cancel )
	{
		Init();

		m_Invite = invite;
		m_Cancel = cancel;
		m_Ok = ok;

		// The callbacks are stored before this return, but the buttons still ignore them while the
		// invite is null.
		if( m_Invite == null ) return; // invite data null

		// Title
		string title = string.Empty;
		string openText = string.Empty;

		ZenriMex.eGameOpenType openType = invite.OpenType;
		// Open types not listed leave both strings empty, which gives "[ : ]" as the title text.
		switch( openType )
		{
		case ZenriMex.eGameOpenType.GuerillaMulti:
		case ZenriMex.eGameOpenType.GuerillaBoss:
			// The guerilla subtype picks the name; any other value leaves it empty.
			switch( invite.guerillaType )
			{
			case ZenriMex.eGameOpenType.GuerillaBoss: openText = LocalizeArdor.GetUIString("GUERILLA_TITLE_BOSS", "UI_ST"); break;
			case ZenriMex.eGameOpenType.GuerillaMulti: openText = LocalizeArdor.GetUIString("GUERILLA_TITLE_MULTI", "UI_ST"); break;
			}
			title = LocalizeArdor.GetUIString("WORLDMAP_GURE", "UI_ST");
			break;	// 출현던전

		case ZenriMex.eGameOpenType.BossGame:
			{
				ProtoData.BossBTLInfo bossInfo = ProtoData.BossBTLProto.GetBossBTLInfo(m_Invite.ActID, m_Invite.LevelType);
				openText = bossInfo.m_BossName;
				title = LocalizeArdor.GetUIString("WORLDMAP_BOSS", "UI_ST"); // 보스전
			}
			break;
		case ZenriMex.eGameOpenType.Week:		// 주간던전
			{
				ProtoData.MultiDungeonInfo multiInfo = ProtoData.MultiDungeonProto.GetWeekMultiDGInfo(m_Invite.ActID);
				openText = multiInfo.m_ActNM;
				title = LocalizeArdor.GetUIString("WORLDMAP_MULTI", "UI_ST"); // 멀티던전
			}
			break;
		}

		// 타이틀 텍스트 
		m_txt.Remove(0, m_txt.Length);
		m_txt.AppendFormat("[{0} : {1}]", title, openText );
		openText = m_txt.ToString();

		// 초대문구 출력
		m_txt.Remove(0, m_txt.Length);
		// The localized format takes the inviter's name as {0} and the bracketed title as {1}.
		m_txt.AppendFormat(LocalizeArdor.GetUIString("INVITE_INFO", "UI_ST"), m_Invite.InvitorName, openText);
		m_InviteInfo.text = m_txt.ToString();
	}

	#region Inspector Event

	// button ok event
	public void OkFunc()
	{
		if( m_Invite == null ) return;
		if( m_Ok == null ) return;

		m_Ok(m_Invite.InvitorName);
	}

	// button cancel event
	public void CancelFunc()
	{
		if( m_Invite == null ) return;
		if( m_Cancel == null ) return;

		m_Cancel(m_Invite.InvitorName);
	}

	#endregion

	// Set Empty
	private void Init()
	{
		m_Ok = null;
		m_Cancel = null;

		m_Invite = null;

		m_InviteInfo.text = string.Empty;
	}
}
