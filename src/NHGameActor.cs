using System;
using System.Collections;
using UnityEngine;
using ZenriMex;

/// <summary>
/// Actor driven by a named-state machine (NHActorStateMachine) instead of ActorState objects, and
/// taking part in game messages. The actor itself is not an NHMessageObject, so it keeps a hidden
/// relay component that is; the actor converts to that relay wherever the message manager expects
/// an NHMessageObject, and the relay passes each message back to GameMessageProc.
/// </summary>
public abstract class NHGameActor : Actor
{
	/// <summary>
	/// The NHMessageObject that stands for the actor in the message manager.
	/// </summary>
	public class MessageRelay : NHMessageObject
	{
		public NHGameActor actor;

		public override bool GameMessageProc(eGameMessage messageType, object arg1, object arg2)
		{
			if (actor == null)
				return false;

			return actor.GameMessageProc(messageType, arg1, arg2);
		}
	}

	protected NHActorStateMachine states;

	MessageRelay messageRelay;
	Transform m_CachedTransform;
	eActorStateID m_ActorStateID = eActorStateID.None;

	public Transform cachedTransform
	{
		get
		{
			if (m_CachedTransform == null)
				m_CachedTransform = transform;
			return m_CachedTransform;
		}
	}

	public MessageRelay messageObject
	{
		get { return messageRelay; }
	}

	public static implicit operator NHMessageObject(NHGameActor actor)
	{
		return (actor != null) ? actor.messageRelay : null;
	}

	protected override void Awake()
	{
		base.Awake();

		messageRelay = gameObject.AddComponent<MessageRelay>();
		messageRelay.actor = this;
	}

	protected virtual void OnEnable()
	{
	}

	protected virtual void OnDisable()
	{
	}

	public virtual bool GameMessageProc(eGameMessage messageType, object arg1, object arg2)
	{
		return false;
	}

	public virtual bool IsAlive()
	{
		return NowHP > 0;
	}

	/// <summary>
	/// Moves the named-state machine.
	/// </summary>
	public void ChangeState(string newState, object arg1 = null, object arg2 = null, bool forced = false)
	{
		states.ChangeState(newState, arg1, arg2, forced);
	}

	/// <summary>
	/// Actor-level state; only Die has an effect: the actor leaves its group as DestroyedState does.
	/// </summary>
	public virtual void ChangeState(eActorStateID fState, object arg1, object arg2)
	{
		m_ActorStateID = fState;
		if (fState == eActorStateID.Die)
			NpcGroup.DelActor(GroupID, this);
	}

	public override void ChangeState(eActorStateID fState)
	{
		ChangeState(fState, null, null);
	}

	public eActorStateID ActorStateID
	{
		get { return m_ActorStateID; }
	}

	public override void OnTargetReached()
	{
	}

	public override void Damaged(ref int Damage, uint attackerID, byte iAType, eElement DmgEle, ref int ChangedDmg, eDamageType DmgType, bool bSkipAnim = false)
	{
		Damaged(ref Damage, attackerID, iAType, DmgEle, DmgType, 0, bSkipAnim);
	}

	/// <summary>
	/// Hit by an attack; game actors decide for themselves what damage does.
	/// </summary>
	public virtual void Damaged(ref int Damage, UInt32 attackerID, byte iAType, eElement DmgEle, eDamageType DmgType, int SkillID, bool bSkipAnim = false)
	{
	}

	/// <summary>
	/// Waits the given game time (scaled by Time.timeScale, so a paused game waits).
	/// </summary>
	public IEnumerator CustomWaitForSeconds(float seconds)
	{
		float passed = 0.0f;
		while (passed < seconds)
		{
			passed += Time.deltaTime;
			yield return null;
		}
	}
}
