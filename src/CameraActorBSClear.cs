using UnityEngine;

/// <summary>
/// Boss stage clear: the camera turns to the defeated boss and zooms for a few seconds (Play),
/// reports Complete, then goes back to the player with no actor. It is entered with the boss and
/// player transforms.
/// </summary>
public class CameraActorBSClear : CameraActor
{
	public enum eClearStep
	{
		None,
		Play,
		Complete,
	}

	const float CLEAR_TIME = 3.0f;

	eClearStep m_Step = eClearStep.None;
	float passT = 0.0f;
	Actor m_Player = null;

	public eClearStep ClearStepType { get { return m_Step; } }

	public override void Enter()
	{
		m_bControlUpdate = true;
		m_Step = eClearStep.Play;
		passT = 0.0f;
		m_camMgr.EventZoomStandard(CLEAR_TIME, 1.0f, false);
	}

	public override void Enter(object boss, object player)
	{
		Enter();

		Transform bossTransform = boss as Transform;
		Transform playerTransform = player as Transform;
		m_Player = (playerTransform != null) ? playerTransform.GetComponent<Actor>() : null;

		Actor bossActor = (bossTransform != null) ? bossTransform.GetComponent<Actor>() : null;
		if (m_camControl != null && bossActor != null)
			m_camControl.target = bossActor;
	}

	public override void Update()
	{
		if (m_Step == eClearStep.Complete)
		{
			m_camMgr.CameraActorChange(CameraMgr.eCameraActor.None);
			return;
		}

		passT += Time.deltaTime;
		if (passT > CLEAR_TIME)
			m_Step = eClearStep.Complete;
	}

	public override void Exit()
	{
		if (m_camControl != null && m_Player != null)
			m_camControl.target = m_Player;

		m_Player = null;
	}
}
