/*
 * Carries the attacker UID and whether the NPC skill ready was canceled.
 */
using UnityEngine;
using System;

public struct sGMNpcSkillReadyEnd {

	public	UInt32	attackerUID;
	public	Boolean	skillCanceled;
}
