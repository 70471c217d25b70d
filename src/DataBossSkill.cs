/*
 * Holds one read-only boss skill row: a boss and slot pair, a passive flag, a cooldown, and three
 * active and three passive skill numbers.
 */
using UnityEngine;

/// <summary>
/// DataBossSkill
/// </summary>
public class DataBossSkill
{
	public const string DATA_PATH = "Assets/BundleResources/GameData/BossSkill.txt";
	
    /// <summary>
    /// BossID and SlotNo together key the row in TableBossSkill.
    /// </summary>
    public readonly int BossID;
    public readonly int SlotNo;
    public readonly bool IsPassive;
    public readonly int Skill_Cooltime;
    public readonly int BASE_ASKILL_NM_1;
    public readonly int BASE_ASKILL_NM_2;
    public readonly int BASE_ASKILL_NM_3;
    public readonly int BASE_PSKILL_NM_1;
    public readonly int BASE_PSKILL_NM_2;
    public readonly int BASE_PSKILL_NM_3;
}
