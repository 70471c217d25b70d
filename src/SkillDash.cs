/*
 * Moves the caster in a straight line along the cast direction and damages each enemy it touches
 * once. Init raises the movement controller's speed, turns off neighbour avoidance and the
 * collider, and starts a direct move. UpdateFrame ends the dash on distance, arrival or timeout,
 * and OnTrigerEnter applies hits. OnDestroy undoes the speed and neighbour changes.
 */
using UnityEngine;
using ZenriMex;
using ProtoData;
using System.Collections.Generic;

public class SkillDash : Skill {

    private float passTime;
    private float endTime;
    private float speed;
    private float distance;
    private float addSpeed;
    private Collider m_AttackerCol;

    private bool bEnd;

	private Vector3 m_OldPos;

    /// <summary>
    /// Holds the uids of actors already handled during this dash, so repeated trigger contacts do
    /// not hit twice.
    /// </summary>
    private List<uint> damagedActorList = new List<uint>();

    public SkillDash() { }

    public override float Init(Actor aUser, Actor aTarget, Vector3 dir, Vector3 effectPos, int aSkillID, int SlotNo, bool bCri = false)
    {
        base.Init(aUser, aTarget, dir, effectPos, aSkillID, SlotNo, bCri);
        
        // Converts milliseconds to seconds: 800 gives 0.8.
        endTime = (float)(info.m_optionValue[0] / 1000f);
        distance = info.m_optionValue[1];
        speed = info.m_optionValue[2];
        bEnd = false;
        passTime = 0.0f;

		m_OldPos = aUser.myTransform.position;

		damagedActorList.Clear();

        Vector3 targetPos = attacker.myTransform.position + dir.normalized * distance;
        // The gap between the configured speed and the current realSpeed is added now. The same
        // amount is added back, negated, in OnDestroy.
        addSpeed = speed - attacker.rvoController.realSpeed;
        attacker.rvoController.AddSpeed(addSpeed);
        // Neighbour avoidance is set to 0 for the dash. OnDestroy sets it to 10, not to a saved
        // value.
        attacker.rvoController.MaxNeighbours = 0;
        attacker.rvoController.SetTargetForDirectMove(targetPos);

        m_AttackerCol = attacker.GetComponent<Collider>();
        // The collider stays off only until the first UpdateFrame, which turns it back on.
        if (m_AttackerCol != null)
            m_AttackerCol.enabled = false;

        return endTime;
    }

    public override bool UpdateFrame(float deltaTime)
    {
        if(m_AttackerCol != null)
            m_AttackerCol.enabled = true;

		// This is straight-line distance from the start point. It is checked before the arrival
		// flag and the timer, so covering the full distance ends the dash first.
		if (Vector3.Distance(m_OldPos, attacker.myTransform.position) >= distance)
        {
			attacker.OnTargetReached();

			attacker.rvoController.StopMoving();
			return false;
		}

		if (bEnd)
			return false;

        passTime += deltaTime;
        // The timer ends the dash even if the caster is blocked short of the target.
        if (passTime >= endTime)
        {
            return false;
        }

        return true;
    }

    public override void OnTargetReached()
    {
        bEnd = true;
    }

    public override void EffectShow()
    {
        base.EffectShow();

        if (m_SkillEffect != null)
        {
            // Parenting the effect at zero offset makes it travel with the caster.
            m_SkillEffect.transform.parent = attacker.myTransform;
            m_SkillEffect.transform.localPosition = Vector3.zero;
        }
    }

    public override void OnTrigerEnter(Actor EnterActor)
    {
        if (damagedActorList.Contains(EnterActor.uid))
            return;

        if (attacker.IsEnemy(EnterActor))
		{
            // The hit is sent by the client with authority over the victim: the host for
            // non-player actors, the owner for its own player, or any client in town mode.
            if ((EnterActor.actorType != ZenriMex.eActorType.PC && ZenriMexMgr.IsHost) || (EnterActor.isMine) || (ZenriMexMgr.ModeID == ClientMode.InTown))
            {
                attacker.SendSkillAttack(info.m_ID, m_SlotNo, m_CriMultifly, true, EnterActor);
            }

            // The uid is recorded even when this client sent nothing, so that actor is never
            // checked again during this dash.
            damagedActorList.Add(EnterActor.uid);
		}
    }

    public override void OnDestroy(bool bCancel) {
        base.OnDestroy(bCancel);
		attacker.rvoController.AddSpeed( addSpeed * -1.0f );
        attacker.rvoController.MaxNeighbours = 10;
    }

    protected override void CameraEventStart()
    {
        if (attacker.isMine && isUserPc  && bBaseSkill && !m_bCri && (attacker as CharacterControl).ai == null) {
            SingletonUtil<CameraMgr>.Instance.EventZoomStandard(0.2f, 2f, false);
        }
    }

    protected override void CameraEventEnd()
    {
        if (attacker.isMine && isUserPc && bBaseSkill && !m_bCri && (attacker as CharacterControl).ai == null) {
            SingletonUtil<CameraMgr>.Instance.EventZoomClear();
        }
    }
}
