/*
 * Carries the attacker UID with skillCanceled and skillCritical flags.
 */
using System;

public struct sGMCharacterSkillEnd {

	public UInt32	attackerUID;
	public Boolean	skillCanceled;
	public Boolean	skillCritical;
}
