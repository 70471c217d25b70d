/*
 * Moves a pooled projectile along a flat straight line and applies one skill hit to the first
 * living enemy Actor it enters. OnEnable clears the attacker and direction, so Init must be called
 * after the object comes out of the pool. FixedUpdate then advances the projectile until it hits
 * or its lifetime runs out. DeleteObject returns both the projectile and its attached effect to
 * EffectPool.
 */
using UnityEngine;
using System.Collections.Generic;
using ZenriMex;

public class TurretProjectile : MonoBehaviour 
{
	private Actor			m_Attacker = null;
	private Vector3 		m_Dir = Vector3.zero;
	private bool			m_isTargetPc = false;
	
	private float			m_PassTime = 0.0f;
	private float			m_Speed = 10.0f;
	private float			m_EndTime = 5.0f;
	
	private GameObject		m_Effect = null;
	/// <summary>
	/// Passed to SendSkillAttack: 2 when Init gets bCri, otherwise 1.
	/// </summary>
	private int				m_CriMultifly = 1;
	
	public Transform		m_Trans;
	private int				m_SkillID = 0;
	private int				m_SlotNo = 0;
	
	private bool			m_bHited = false;
	
	/// <summary>
	/// Shared by every projectile to pass the single target without allocating a list per hit; it
	/// is cleared before and after each use.
	/// </summary>
	private static List<Actor> actorList = new List<Actor>();
	
	void Awake()
	{
		m_Trans = transform;
	}

	void OnEnable()
	{
		m_Dir = Vector3.zero;
		m_Attacker = null;
		m_PassTime = 0.0f;
		m_SkillID = 0;
		m_SlotNo = 0;
		m_bHited = false;
		
		m_isTargetPc = false;
		
		m_Effect = null;
	}
	
	public void Init(Actor Attacker, Vector3 dir, int SkillID, int SlotNo, GameObject Prefab, bool bCri)
	{
		m_Attacker = Attacker;
		m_Dir = dir.normalized;
		// y is zeroed after normalizing, so the stored vector can be shorter than 1, and
		// FixedUpdate normalizes it again. For example, (1,1,0) becomes (0.71,0.71,0), then
		// (0.71,0,0), and the projectile moves along (1,0,0) at m_Speed.
		m_Dir.y = 0.0f;
		
		m_PassTime = 0.0f;
		m_SkillID = SkillID;
		m_SlotNo = SlotNo;
		m_bHited = false;
		
		if (bCri)
		{
			m_CriMultifly = 2;
		}
		else
		{
			m_CriMultifly = 1;
		}
		
		// A PC attacker's shot targets non-PCs; any other attacker's shot targets PCs.
		if (m_Attacker.actorType == eActorType.PC)
		{
			m_isTargetPc = false;
		}
		else
		{
			m_isTargetPc = true;
		}
		
		m_Effect = EffectPool.Create(Prefab);
		Transform EffTrans = m_Effect.transform;
		EffTrans.parent = m_Trans;
		EffTrans.localPosition = Vector3.zero;
	}
	
	void FixedUpdate()
	{
        if (m_bHited)
            return;
        
		m_PassTime += Time.fixedDeltaTime;
		// The lifetime is counted in fixed steps against m_EndTime, 5 seconds unless changed.
		if (m_PassTime >= m_EndTime)
		{
			DeleteObject();
		}
        
		Vector3 addPos = m_Dir.normalized * Time.fixedDeltaTime * m_Speed;
		m_Trans.position += addPos;
	}
	
	void DeleteObject()
	{
		if (m_Effect != null)
		{
			EffectPool.Restore(m_Effect);
		}
		EffectPool.Restore(gameObject);
	}
	
	void OnTriggerEnter(Collider col) 
	{
        if (m_bHited)
            return;
        
		Actor actor = col.gameObject.GetComponent<Actor>();
		if (!actor)
		{
			return;
		}

		if (actor.CurStateID == eActorStateID.Die)
		{
			return;
		}
		
		if (m_Attacker.IsEnemy(actor))
		{
			// Only the host sends hits on PCs, only the attacker's own client sends hits by a PC,
			// and in town any client sends them. Every other client just removes the projectile.
			if ((m_isTargetPc && ZenriMexMgr.IsHost) || (!m_isTargetPc && m_Attacker.isMine) || ZenriMexMgr.ModeID == ClientMode.InTown)
			{				
				actorList.Clear();
				actorList.Add(actor);
				m_Attacker.SendSkillAttack(m_SkillID, m_SlotNo, m_CriMultifly, false, actorList);
				actorList.Clear();
			}
			DeleteObject();
			// Once set, later triggers and FixedUpdate steps ignore this projectile until OnEnable
			// resets the flag on reuse.
			m_bHited = true;
		}
	}
}
