/*
 * Carries only the attacker UID and the hasAI flag.
 */
using System;

public struct sGMLiveSummonGenEnd {

	public UInt32	attackerUID;
	public Boolean	hasAI;
}
