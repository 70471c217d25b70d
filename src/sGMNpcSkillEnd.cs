/*
 * Carries only the attacker's UID as an unsigned 32-bit value.
 */
using System;

public struct sGMNpcSkillEnd {

	public UInt32	attackerUID;
}
