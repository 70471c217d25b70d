/*
 * Base for timed buffs that are told through OnAttacked about a damage amount and type; ending
 * needs no cleanup.
 */
using UnityEngine;
using ZenriMex;
using ProtoData;

public abstract class AttackActionBuff : LengthBuf
{
	public AttackActionBuff( SummonsBFSKillInfo BuffInfo, Actor MomActor )
	: base( BuffInfo, MomActor )
	{
	}
	public abstract void OnAttacked( int Damage, eDamageType DType );
	protected override void OnBufEnd()
	{
	}
}
