/*
 * Carries attacker and victim UIDs, plus damage and currentHP as signed integers.
 */
using System;

public struct sGMActorDamaged {

	public UInt32	attackerUID;
	public UInt32	victimUID;
	public Int32	damage;
	public Int32	currentHP;
}
