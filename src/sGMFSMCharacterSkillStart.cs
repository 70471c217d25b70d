/*
 * Carries the attacker UID, skill ID, Vector3 skill direction and hasAI flag.
 */
using System;

public struct sGMFSMCharacterSkillStart {

	public UInt32	attackerUID;
	public Int32	skillID;
	public UnityEngine.Vector3	skillDirection;
	public Boolean	hasAI;
}
