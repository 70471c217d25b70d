using UnityEngine;

/// <summary>
/// Boss stage failure: the same as the dungeon failure (CameraActorDGFail).
/// </summary>
public class CameraActorBSFail : CameraActorDGFail
{
}
