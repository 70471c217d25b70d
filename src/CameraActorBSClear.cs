using UnityEngine;

/// <summary>
/// Boss stage clear: zooms on the defeated boss for a few seconds (Play), reports Complete, then
/// hands the camera back.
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

	public eClearStep ClearStepType { get { return m_Step; } }

	public override void Enter()
	{
		m_bControlUpdate = false;
		m_Step = eClearStep.Play;
		passT = 0.0f;
		m_camMgr.EventZoomStandard(CLEAR_TIME, 1.0f, false);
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
		m_bControlUpdate = true;
	}
}
