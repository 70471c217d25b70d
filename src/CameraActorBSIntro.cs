using UnityEngine;

/// <summary>
/// Boss stage intro: the camera turns to the boss (Enter, then Loop while the boss name banner
/// shows), then ends and goes back to the player (End, then no actor). It is entered with the boss
/// and player transforms.
/// </summary>
public class CameraActorBSIntro : CameraActor
{
	public enum eBSIntro
	{
		Init,
		Enter,
		Loop,
		End,
	}

	const float ENTER_TIME = 1.0f;
	const float LOOP_TIME = 2.0f;

	eBSIntro m_State = eBSIntro.Init;
	float passT = 0.0f;
	Actor m_Player = null;

	public eBSIntro StateType { get { return m_State; } }

	public override void Enter()
	{
		m_bControlUpdate = true;
		m_State = eBSIntro.Enter;
		passT = 0.0f;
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
		passT += Time.deltaTime;

		switch (m_State)
		{
			case eBSIntro.Enter:
				if (passT > ENTER_TIME)
				{
					m_State = eBSIntro.Loop;
					passT = 0.0f;
				}
				break;
			case eBSIntro.Loop:
				if (passT > LOOP_TIME)
				{
					m_State = eBSIntro.End;
					passT = 0.0f;
				}
				break;
			case eBSIntro.End:
				m_camMgr.CameraActorChange(CameraMgr.eCameraActor.None);
				break;
		}
	}

	public override void Exit()
	{
		if (m_camControl != null && m_Player != null)
			m_camControl.target = m_Player;

		m_Player = null;
		m_State = eBSIntro.Init;
	}
}
