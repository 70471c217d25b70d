/*
 * Paralysis buff: on init it lengthens the duration by half on a critical apply, shows a purple
 * label over the owner and posts a side message. At end it returns the owner to Idle. The label
 * text is looked up once per instance.
 */
using System;
using UnityEngine;
using ZenriMex;
using ProtoData;

public class MesmerizeBuff : LengthBuf, IBuffFun
{
	protected string	m_MeserizeName = LocalizeArdor.GetUIString("PARALYSIS", "UI_ST");
	public MesmerizeBuff( SummonsBFSKillInfo BuffInfo, Actor MomActor )
	: base( BuffInfo, MomActor )
	{
		m_BuffLenth = BuffInfo.OptionVlu1;
	}

	public override void OnInit(bool bCri)
	{
		if(bCri)
		{
			m_BuffLenth = (int)Math.Ceiling(m_BuffLenth * 1.5f);
		}
		base.OnInit(bCri);
		m_MomActor.HeadHud.SetCenterText(m_MeserizeName, HeadHud.purple, 0);

		if(InGameLeftMsg.instance != null)
		{
			System.Text.StringBuilder strBld = InGameLeftMsg.instance.strBld;
			strBld.AppendFormat(LocalizeArdor.GetUIString("MES_MSG","UI_ST"), m_MomActor.actorName, m_MeserizeName);
			Color col = Color.green;
			// Green when the owner is on the controlled actor's team, red otherwise.
			if(Actor.ControlActor.teamID != m_MomActor.teamID )
			{
				col = Color.red;
			}
			InGameLeftMsg.instance.SetMsg(strBld.ToString(), col);
		}
	}
		
	protected override void OnBufEnd()
	{
		// Only the side that drives this actor changes its state: the owning client for a player
		// character, the host for bosses and monsters.
		if( ( m_MomActor.actorType == eActorType.PC && m_MomActor.isMine ) || ( (m_MomActor.actorType == eActorType.Boss || m_MomActor.actorType == eActorType.Monster) && ZenriMexMgr.IsHost) )
		{
			if( m_MomActor.CurStateID != eActorStateID.Die 
			    && m_MomActor.m_bEnbalMez )
				m_MomActor.ChangeState( eActorStateID.Idle );
		}
	}

	public void PlusBuff( int PlusVlu )
	{
	}

	public void PlusPerBuff( int PlusVlu )
	{

	}

	public void PlusLengh( int AddLength )
	{
		if(m_BuffLenth > 0)
		{
			// Clamped to 1 so shortening never ends it early; a length of 0 or less is left alone.
			m_BuffLenth = Math.Max(1, m_BuffLenth + AddLength );
		}
	}
}
