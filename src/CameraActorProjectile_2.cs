using UnityEngine;

/// <summary>
/// Projectile camera (variant 2): the camera keeps following the player while a projectile flies; the
/// actor only turns control updates on.
/// </summary>
public class CameraActorProjectile_2 : CameraActor
{
	public override void Enter()
	{
		m_bControlUpdate = true;
	}

	public override void Update()
	{
	}

	public override void Exit()
	{
	}
}
