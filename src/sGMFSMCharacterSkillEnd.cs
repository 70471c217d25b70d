/*
 * Carries the attacker UID with hasAI and skillCanceled flags.
 */
using System;

public struct sGMFSMCharacterSkillEnd {

	public UInt32	attackerUID;
	public Boolean	hasAI;
	public Boolean	skillCanceled;
}
