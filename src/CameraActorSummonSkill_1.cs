using UnityEngine;

/// <summary>
/// First summon skill camera: the same as the second (CameraActorSummonSkill_2).
/// </summary>
public class CameraActorSummonSkill_1 : CameraActorSummonSkill_2
{
}
