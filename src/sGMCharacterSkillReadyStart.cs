/*
 * Carries the attacker, summon ID and level, and critical flag, followed by the skill ID and its
 * Vector3 direction.
 */
using System;

public struct sGMCharacterSkillReadyStart {

	public UInt32	attackerUID;
	public Int32	summonID;
	public Int32	summonSkillLevel;
	public Boolean	skillCritical;
	//---------------------------------
	public Int32	skillID;
	public UnityEngine.Vector3	skillDirection;
}
