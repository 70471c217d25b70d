/*
 * Holds the same four fields as sGMLiveSummonGenActionEnd: attacker, summon, level, hasAI.
 */
using System;

public struct sGMLiveSummonGenStart {

	public UInt32	attackerUID;
	public Int32	summonID;
	public Int32	summonSkillLevel;
	public Boolean	hasAI;
}
