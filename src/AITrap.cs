/*
 * Runs a timed trap: after DoWork it waits the given delay, then the host broadcasts a ready
 * message, waits the ready time and broadcasts repeated hit messages. Each hit message carries the
 * uids of actors now inside the trigger, all with the same damage. Trigger callbacks keep that uid
 * list on every peer. The message handlers show the ready and hit effects and damage the actors
 * that pass the team filter. DoWork must run first, since it sets the hit count the coroutine
 * loops over.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZenriMex;

public class AITrap : ActionObject
{
	const ushort PROTOCOL_MAP_OBJ_READY = 113;
	const ushort PROTOCOL_MAP_OBJ_ACTION = 114;
	const int UID_TYPE_MAP = 2;

	public float m_ReadyTime;		//작동 준비시간
	public float m_ActionTime;		//작동 유지시간
	public float m_ActionGabTime;	//작동 타격 간격

	public eTargetType m_TargetType;
	eTeamID m_TeamID = eTeamID.White;

	public GameObject m_ReadyEffectPrefab;
	public GameObject m_EffectPrefab;
	GameObject m_ReadyEffect;
	GameObject m_Effect;

	int m_ActionCnt = 0;
	int m_DMG = 1;

	/// <summary>
	/// Uids of filtered actors inside the trigger; an actor that enters twice is added twice, and
	/// each exit removes one copy.
	/// </summary>
	List<uint> m_InTrapActor = new List<uint>();

	protected override void Start ()
	{
		base.Start ();

		// Loads damage from the proto table for the serialized ID; if there is no entry, m_DMG
		// stays 1.
		SetMapObjectID(m_MapObjcetID);
	}

	public override void DoWork(float WorkDelay)
	{
		// Truncated: an action time of 1.0 with a gap of 0.3 gives 3.33, so 3 hits.
		m_ActionCnt = (int)(m_ActionTime / m_ActionGabTime);

		m_DelayWorkSec = WorkDelay;
		StartCoroutine("DoWorkIdle");
	}

	public override void SetMapObjectID(int ID)
	{
		m_MapObjcetID = ID;

		ProtoData.MapOBJInfo MOI = ProtoData.MapObjProto.GetMapOBJInfo(ID);

		if(MOI != null)
		{
			m_DMG = MOI.m_DMG;
		}
	}

	IEnumerator DoWorkIdle()
	{
		yield return new WaitForSeconds(m_DelayWorkSec);

		if(ZenriMexMgr.IsHost == true)
		{
			Send(PROTOCOL_MAP_OBJ_READY, Target.All);
		}

		yield return new WaitForSeconds(m_ReadyTime);

		for(int Idx = 0; Idx < m_ActionCnt; Idx++)
		{
			if(ZenriMexMgr.IsHost == true)
			{
				// Every listed actor gets m_DMG; an empty list is still sent, so peers still show
				// the hit effect.
				int[] Damages = new int[m_InTrapActor.Count];

				for(int Jdx = 0; Jdx < Damages.Length; Jdx++)
				{
					Damages[Jdx] = m_DMG;
				}

				Send(PROTOCOL_MAP_OBJ_ACTION, Target.All, m_InTrapActor.ToArray(), Damages);
			}

			yield return new WaitForSeconds(m_ActionGabTime);
		}
	}

	IEnumerator DestroyEffect()
	{
		yield return new WaitForSeconds(m_ActionTime);
		Destroy(m_Effect);
		m_Effect = null;
	}

	void OnDestroy()
	{
		m_InTrapActor.Clear();
	}

	void OnTriggerEnter(Collider col)
	{
		Actor HitActor = col.gameObject.GetComponent<Actor>();

		if(HitActor != null)
		{
			// Friend keeps same-team actors, Enemy other-team actors and None everyone, all
			// relative to the fixed White team.
			if(HitActor.teamID == m_TeamID && m_TargetType == eTargetType.Friend ||
			   HitActor.teamID != m_TeamID && m_TargetType == eTargetType.Enemy ||
			   m_TargetType == eTargetType.None)			
			{
				m_InTrapActor.Add(HitActor.uid);
			}
		}
	}

	void OnTriggerExit(Collider col)
	{
		Actor HitActor = col.gameObject.GetComponent<Actor>();

		if(HitActor != null)
		{
			m_InTrapActor.Remove(HitActor.uid);
		}
	}

	[SRFC(PROTOCOL_MAP_OBJ_READY)]
	protected void TrapReady()
	{
		m_ReadyEffect = Instantiate(m_ReadyEffectPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		m_ReadyEffect.transform.parent = transform;
		m_ReadyEffect.transform.localPosition = Vector3.zero;
	}

	[SRFC(PROTOCOL_MAP_OBJ_ACTION)]
	protected void TrapAction(uint[] uids, int[] Damage)
	{
		Destroy(m_ReadyEffect);

		// The effect is created only on the first hit and removed by DestroyEffect after
		// m_ActionTime, so later hits reuse it.
		if(m_Effect == null)
		{
			m_Effect = Instantiate(m_EffectPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			m_Effect.transform.parent = transform;
			m_Effect.transform.localPosition = Vector3.zero;

			StartCoroutine("DestroyEffect");
		}

		if(uids == null || Damage == null)
		{
			return;
		}

		// Only index pairs present in both arrays are applied.
		for(int Idx = 0, Cnt = Mathf.Min(uids.Length, Damage.Length); Idx < Cnt; Idx++)
		{
			Actor HitActor = Actor.FIndActor(uids[Idx]);

			if(HitActor != null)
			{
				if(HitActor.teamID == m_TeamID && m_TargetType == eTargetType.Friend ||
				   HitActor.teamID != m_TeamID && m_TargetType == eTargetType.Enemy ||
				   m_TargetType == eTargetType.None)	
				{
					int ResDamage = 0;
					// Damage is passed by ref, so Damaged may change the array entry; the source
					// is this trap's uid with the map uid type.
					HitActor.Damaged(ref Damage[Idx], uid, UID_TYPE_MAP, eElement.None, ref ResDamage, eDamageType.NormalDamage, false);
                }
			}
		}
	}
}
