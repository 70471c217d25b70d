/*
 * Base for buffs that react when their owner takes damage: subclasses return the damage to apply
 * from OnDamaged, and ending needs no cleanup.
 */
using UnityEngine;
using ZenriMex;
using ProtoData;

/// <summary>
/// 피격당할때 반응하는 버프들.
/// </summary>
public abstract class ActionBuff : LengthBuf
{
	public ActionBuff( SummonsBFSKillInfo BuffInfo, Actor MomActor )
	: base( BuffInfo, MomActor )
	{
	}
	public abstract int OnDamaged(Actor Attacker, Actor Damager, int Damage, eDamageType DType, eElement DElement, ref int ChangedDmg);

	protected override void OnBufEnd()
	{
	}
}
