/*
 * Moves the follow camera back into its orbit around the target after a short pause. Enter
 * snapshots the controller's rotateXAxis and rotateYAxis and resets the step and timers. Update
 * then waits 0.5 seconds. It next spends 0.6 seconds easing the camera toward an orbit point,
 * rebuilt from the target each frame. Finally it hands control back by switching the camera actor
 * to None.
 */
using UnityEngine;

public class CameraActorKnockBack : CameraActor
{
	enum eKnockBack : int
	{
		Wait,
		Revise,
	}
	
	private eKnockBack  m_eStep;
	
	private Vector3		nowPos		= Vector3.zero;
	private Vector3		wantPos		= Vector3.zero;
	private Vector3		forward		= Vector3.zero;
	private Vector3		loopPos		= Vector3.zero;
	private Vector3		rightDir	= Vector3.zero;
	private Vector3		movePos		= Vector3.zero;
	
	private float 		loopT;
	private float 		passT;
	
	private float		rotateXs;
	private float		rotateYs;
	
	private Quaternion	quat        = Quaternion.Euler(0f, 90f, 0f);
	private Transform	camTrans;
	
	public CameraActorKnockBack() : base ()
	{
	}
	
	public override void Enter()
	{
		// Without the UI machine or a camera controller there is nothing to drive, so the actor
		// switches itself off at once.
		if (UIStateMachine.StaticUIMachine == null || m_camControl == null)
		{
			m_camMgr.CameraActorChange(CameraMgr.eCameraActor.None);
			return;
		}
		
		m_bControlUpdate = false;
		
		camTrans			= m_camControl.m_Trans;
		
		rotateXs			= m_camControl.rotateXAxis;
		rotateYs			= m_camControl.rotateYAxis;
		
		movePos				= m_camControl.target.myTransform.position;
		quat				= Quaternion.Euler(0f, 90f, 0f);
		
		nowPos				= Vector3.zero;
		wantPos				= Vector3.zero;
		
		m_eStep				= eKnockBack.Wait;
		
		loopT				= 0.5f;
		passT				= 0f;
	}
	
	public override void Exit()
	{
	}
	
	public override void Update()
	{
		passT += Time.deltaTime;
		
		switch (m_eStep)
		{
			case eKnockBack.Wait:
				if ((passT) > loopT)
				{
					passT		= 0f;
					loopT		= 0.6f;
					
					movePos		= m_camControl.target.myTransform.position;
					
					m_eStep		= eKnockBack.Revise;
				}
				break;
				
			case eKnockBack.Revise:
				Delay();
				break;
		}
	}
	
	private void Delay()
	{
		Transform targetTrans	= m_camControl.target.myTransform;
		Vector3 pos				= targetTrans.position;
		
		
		// This is the fraction of the 0.6 second revise phase. Lerping from the current position
		// each frame makes the approach speed up: at 0.3 seconds the camera covers half its
		// remaining gap. At 1 or more it lands exactly on pos.
		float adly				= passT / loopT;
		
		pos						+= new Vector3(0, m_camControl.nowDistance, -m_camControl.nowDistance);
		
		pos						= m_camMgr.RotateAround(pos, targetTrans.position, Vector3.up, rotateYs);
		pos						= m_camMgr.RotateAround(pos, targetTrans.position, m_camControl.m_Trans.right, rotateXs);
		
		// bring on a new position the current one
		m_camControl.m_Trans.position	= Vector3.Lerp(m_camControl.m_Trans.position, pos, adly);
		
		if (adly >= 1f)
		{
			m_camMgr.CameraActorChange(CameraMgr.eCameraActor.None);
		}
	}
	
	private void WaitFunc()
	{
	}
}
