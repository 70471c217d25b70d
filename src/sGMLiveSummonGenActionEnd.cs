/*
 * Carries the attacker UID, summon ID, summon skill level and hasAI flag.
 */
using System;

public struct sGMLiveSummonGenActionEnd {

	public UInt32	attackerUID;
	public Int32	summonID;
	public Int32	summonSkillLevel;
	public Boolean	hasAI;
}
