/*
 * Carries the attacker UID and a flag telling whether it has AI.
 */
using System;

public struct sGMFSMCharacterSkillReadyEnd {

	public UInt32	attackerUID;
	public Boolean	hasAI;
}
