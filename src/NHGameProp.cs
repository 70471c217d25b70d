/*
 * A destructible prop driven by a small state machine. Awake subscribes to camera-shake messages
 * and builds the state machine. It also files the NHGamePropState components into an array indexed
 * by their stateType. Init then sets up each state component and enters IdleState. Damage arrives
 * through Damaged, or through a camera shake while the prop is horizontally on screen, and goes to
 * the current state. Idle turns the prop away from the attacker and switches to DamageState. That
 * state plays for one loop and returns to Idle, or goes straight to DestroyState if there is no
 * damage component. DestroyState plays, moves the actor to Die and finally deactivates the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System;
using ZenriMex;

public class NHGameProp : NHGameActor
{
    public GameObject defaultMesh;
    public bool damageByCameraShake;
    public bool damageDirectionIgnored;

    /// <summary>
    /// One slot per Type from Idle to Destroy, which is three. A slot stays null when no component
    /// declares that type, and a later component with the same type overwrites an earlier one.
    /// </summary>
    protected NHGamePropState[] propStates = new NHGamePropState[(int)NHGamePropState.Type.TypeEnd];

    /// <summary>
    /// Remembers the last setting so EnableCollision can skip calls that change nothing.
    /// </summary>
    protected bool collisionEnabled = true;

    /// <summary>
    /// Casts the machine's current state; the result is null when that state is not one of the
    /// nested BaseState types.
    /// </summary>
    protected BaseState State
    {
        get
        {
            return states.State as BaseState;
        }
    }

    public override bool GameMessageProc(eGameMessage messageType, object arg1, object arg2)
    {
        // An inactive prop ignores every message and reports it as unhandled.
        if (!gameObject.activeInHierarchy)
        {
            return false;
        }

        switch (messageType)
        {
            case eGameMessage.CameraShaked:
                // Camera shakes are handled here and reported as handled, without reaching the
                // base class.
                OnCameraShaked(null);
                return true;
        }

        return base.GameMessageProc(messageType, arg1, arg2);
    }

    protected override void Awake()
    {
        base.Awake();
        
        if (NHMessageObjectManager.Instance != null)
        {            
            NHMessageObjectManager messageObjectManager = NHMessageObjectManager.Instance;
            messageObjectManager.SubscribeToMessage(eGameMessage.CameraShaked, this);
        }

        states = new NHActorStateMachine(this);

        NHGamePropState[] propStateComponents = GetComponents<NHGamePropState>();
        for (int i = 0, count = propStateComponents.Length; i < count; ++i)
        {
            NHGamePropState.Type type = propStateComponents[i].stateType;
            propStates[(int)type] = propStateComponents[i];

        }

        m_TeamID = eTeamID.White;

        ADO.InitADObject(0, 0);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        // Removes the registration made in Awake before the base teardown runs.
        if (NHMessageObjectManager.Instance != null)
        {
            NHMessageObjectManager.Instance.RemoveMessageObject(this);
        }

        base.OnDisable();
    }

    /// <summary>
    /// Must run after Awake has filled propStates. Each state receives the default mesh as its
    /// fallback.
    /// </summary>
    public void Init()
    {
        for (int i = 0; i < propStates.Length; ++i)
        {
            if (propStates[i] != null)
            {
                propStates[i].Init(this, defaultMesh);
            }
        }

        ChangeState("IdleState", null, null, false);
    }
    public void ChangeMaterialColor(Color color)
    {
        if (defaultMesh != null)
        {
            defaultMesh.renderer.material.color = color;
        }
    }
    /// <summary>
    /// The damage amount, element, type and skill are all ignored. Only the attacker id is used,
    /// and the actor it resolves to is passed on as it is.
    /// </summary>
    public override void Damaged(ref int Damage, UInt32 attackerID, byte iAType, eElement DmgEle, eDamageType DmgType,
                                 int SkillID, bool bSkipAnim = false)
    {
        Actor attacker = Actor.FIndActor(attackerID);
        TakeDamage(attacker);
    }

    private void TakeDamage(Actor attacker)
    {
        State.TakeDamage(attacker);
    }

    /// <summary>
    /// Depends only on the object's own active flag, so a prop counts as alive until DestroyState
    /// deactivates it.
    /// </summary>
    public override bool IsAlive()
    {
        if (gameObject == null || !gameObject.activeSelf)
        {
            return false;
        }
        return true;
    }
    
    

    void SetAnimSpeed(float speed)
    {
        var propState = State.PropState;
        if (propState != null)
        {
            propState.SetAnimSpeed(speed);
        }
    }

    void OnCameraShaked(NHGameActor sender)
    {
        if (damageByCameraShake == false)
            return;

        if (IsAlive() == false)
            return;

        var cam = Camera.main;

        // Only the horizontal viewport range is tested. A prop at viewport x 1.2 takes no damage,
        // while one at x 0.5 still takes damage even if it sits above or below the screen.
        var viewPos = cam.WorldToViewportPoint(transform.position);
        if (viewPos.x < 0 || viewPos.x > 1)
            return;

        TakeDamage(null);
    }

    public void EnableCollision(bool enabled)
    {
        if (collisionEnabled == enabled)
            return;

        collisionEnabled = enabled;
        // Colliders on inactive children are not returned by this call, so they keep their
        // previous enabled state.
        Collider[] colliders = GetComponentsInChildren<Collider>();
        for (int i = 0, count = colliders.Length; i < count; ++i)
        {
            colliders[i].enabled = enabled;
        }
    }

    protected class BaseState : NHActorStateMachine.NHActorState
    {
        protected NHGamePropState propState;
        public NHGamePropState PropState { get { return propState; } }

        protected NHGameProp Owner
        {
            get
            {
                return base.Owner as NHGameProp;
            }
        }

        /// <summary>
        /// arg1 must be a boxed NHGamePropState.Type. Each subclass overwrites it with its own type
        /// before calling, so the caller's arguments are never used.
        /// </summary>
        public override void BeginState(object arg1, object arg2)
        {
            propState = Owner.propStates[(int)arg1];
            if (propState != null)
            {
                propState.Play();
            }
        }

        public override IEnumerator Coroutine()
        {
            yield return null;
        }

        public override void Update()
        {
        }

        public override void EndState()
        {
            if (propState != null)
            {
                propState.Stop();
            }
        }

        /// <summary>
        /// This base version does nothing. DamageState and DestroyState do not override it, so hits
        /// taken in those states have no effect.
        /// </summary>
        public virtual void TakeDamage(Actor attacker)
        {
        }
    }

    protected class IdleState : BaseState
    {
        public override void BeginState(object arg1, object arg2)
        {
            arg1 = NHGamePropState.Type.Idle;
            base.BeginState(arg1, arg2);
        }

        public override void TakeDamage(Actor attacker)
        {
            base.TakeDamage(attacker);

            // Example: a prop at (0,0,0) and an attacker at (2,5,0) give (-2,-5,0). Zeroing y
            // leaves (-2,0,0), so the prop faces -x, away from the attacker, and stays upright.
            if (!Owner.damageDirectionIgnored && attacker != null)
            {
                // 공격 받는 방향을 현재위치 - 이펙트위치로 계산
                Vector3 effectPos = Owner.cachedTransform.position - attacker.myTransform.position;
                effectPos.y = 0;
                Owner.cachedTransform.rotation = Quaternion.LookRotation(effectPos);
            }

            ChangeState("DamageState", null, null);
        }
    }

    protected class DamageState : BaseState
    {
        public override void BeginState(object arg1, object arg2)
        {
            arg1 = NHGamePropState.Type.Damage;

            base.BeginState(arg1, arg2);

            // With no damage component, the first hit destroys the prop.
            if (propState == null)
            {
                ChangeState("DestroyState", null, null);
            }
        }

        /// <summary>
        /// Waits one loop of the damage presentation, then returns to Idle so the prop can be hit
        /// again.
        /// </summary>
        public override IEnumerator Coroutine()
        {
            var loopTime = propState.LoopTime;
            yield return StartCoroutine(Owner.CustomWaitForSeconds(loopTime));

            ChangeState("IdleState", null, null);
        }
    }

    protected class DestroyState : BaseState
    {
        public override void BeginState(object arg1, object arg2)
        {
            arg1 = NHGamePropState.Type.Destroy;
            base.BeginState(arg1, arg2);

            // Also puts the actor into its Die state through the eActorStateID overload.
            Owner.ChangeState(eActorStateID.Die, null, null);
        }

        public override IEnumerator Coroutine()
        {
            if (propState != null)
            {
                var loopTime = propState.LoopTime;
                yield return StartCoroutine(Owner.CustomWaitForSeconds(loopTime));
            }

            if (propState != null)
            {
                propState.Stop();
            }

            // Deactivation makes IsAlive return false and triggers OnDisable, which unregisters
            // the prop from messages.
            Owner.gameObject.SetActive(false);
        }
    }
}
