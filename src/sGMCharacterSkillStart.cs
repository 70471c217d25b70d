using System;

/// <summary>
/// Carries the attacker UID, summon ID, summon skill level and critical flag.
/// </summary>
public struct sGMCharacterSkillStart {

	public UInt32		attackerUID;
	public Int32		summonID;
	public Int32		summonSkillLevel;
	public Boolean	skillCritical;
}
