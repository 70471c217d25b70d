/*
 * Carries the attacker's UID plus a flag telling whether it has AI.
 */
using System;

public struct sGMCharacterOwnSkillStart {

	public UInt32	attackerUID;
	public Boolean	hasAI;
}
