/*
 * Carries the attacker UID with canceled and critical flags, like sGMCharacterSkillEnd.
 */
using System;

public struct sGMCharacterSkillReadyEnd {

	public UInt32	attackerUID;
	public Boolean	skillCanceled;
	public Boolean	skillCritical;
}
