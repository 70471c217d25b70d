/*
 * Carries only the attacker's UID as an unsigned 32-bit value.
 */
using System;

public struct sGMCharacterOwnSkillEnd {

	public UInt32	attackerUID;
}
