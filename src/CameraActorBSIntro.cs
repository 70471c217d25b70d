using UnityEngine;

/// <summary>
/// Boss stage intro: the camera stops following, holds on the boss (Enter, then Loop while the
/// boss name banner shows), then ends and hands the camera back (End, then no actor).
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

	public eBSIntro StateType { get { return m_State; } }

	public override void Enter()
	{
		m_bControlUpdate = false;
		m_State = eBSIntro.Enter;
		passT = 0.0f;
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
		m_bControlUpdate = true;
		m_State = eBSIntro.Init;
	}
}
