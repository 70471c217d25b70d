/*
 * Timed buff that switches its owner's element to the skill's element on init and back to None
 * when it ends, with OptionVlu1 as its duration.
 */
using System;
using UnityEngine;
using ZenriMex;
using ProtoData;

public class ChangeElementBuf : LengthBuf
{
	/// <summary>
	/// Replaced by the skill element in the constructor.
	/// </summary>
	eElement	m_TargetEle = eElement.Dark;
	public ChangeElementBuf( SummonsBFSKillInfo BuffInfo, Actor MomActor )
	: base( BuffInfo, MomActor )
	{
		m_BuffLenth = BuffInfo.OptionVlu1;
		m_TargetEle = BuffInfo.SkillElement;
	}
	public override void OnInit(bool isCri)
	{
		if(isCri)
		{
			m_BuffLenth = (int)Math.Ceiling(m_BuffLenth * 1.5f);
		}
		m_MomActor.ChangeElement( m_TargetEle, this );
		base.OnInit( isCri );
	}
		
	protected override void OnBufEnd()
	{
		m_MomActor.ChangeElement( eElement.None, this );
	}
}
