/*
 * Carries the attacker UID, skill ID, Vector3 direction, buff flag and float delayTime.
 */
using System;

public struct sGMNpcSkillReadyStart {

	public	UInt32	attackerUID;
	public	Int32	skillID;
	public	UnityEngine.Vector3	skillDirection;
	public	Boolean	hasBuff;
	public	Single	delayTime;
}
