/*
 * Pulls a character toward a point rather than onto a line. DoSuck sets speed to four times the
 * distance and a target 70% of the way there; Update slows it by 3 per second down to 8 and leaves
 * the exit to CharSuckState, with turning disabled until OnDestroy.
 */
using UnityEngine;
using ZenriMex;

public class CharSuckRoundState : CharSuckState
{
	private float	m_Speed;
	
	private float	m_StartTIme;
	private int		m_OldTurningSpeed;
	
    public CharSuckRoundState()
    {
    }

    public override eActorStateID GetStateID()
    {
        return eActorStateID.SuckRound;
    }

    public override void InitState(eActorStateID oldState)
    {
		base.InitState(oldState);
		
		m_Control.animation.Stop();
		
		m_OldTurningSpeed = m_Control.rvoController.turningSpeed;
		
		m_Control.rvoController.turningSpeed = 0;
		m_StartTIme = Time.time;
    }

    public override void Update()
    {
		m_Control.rvoController.AddSpeed(m_addSpeed * -1.0f);
		
		m_Speed -= Time.deltaTime * 3.0f;
		if (m_Speed < 8.0f)
		{
			m_Speed = 8.0f;
		}

		// Boost is measured from base speed, and the previous one was removed above so they do not
		// pile up.
		m_addSpeed = m_Speed - m_Control.rvoController.baseSpeed;

		
		m_Control.rvoController.AddSpeed(m_addSpeed);

        base.Update();
    }

	public void DoSuck(Vector3 pullPos)
	{
		float distance = Vector3.Distance(m_Control.myTransform.position, pullPos);
		
		// A pull point 10 units away gives speed 40 and a target 7 units along; after one second
		// of frames speed is 37.
		m_Speed = distance * 4.0f;
		
		m_addSpeed = m_Speed - m_Control.rvoController.baseSpeed;

		m_Control.rvoController.AddSpeed(m_addSpeed);

		m_StartPos = m_Control.myTransform.position;
		Vector3 dir = (pullPos - m_StartPos).normalized;
		
		
		m_TargetPos = m_StartPos + dir * distance * 0.7f;
		
		if(m_Control.ai != null)
		{
			m_Control.ai.FinishAction();
			m_Control.ai.StopAI();
		}
		
		SetMove(distance);
	}

    public override void OnDestroy(eActorStateID changingState)
    {
		base.OnDestroy(changingState);
		
		m_Control.rvoController.turningSpeed = m_OldTurningSpeed;
    }
}
