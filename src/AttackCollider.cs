/*
 * Collects extra enemies hit by an attack with a sphere trigger, then reports the main target plus
 * those extras in one attack packet. SetActive sizes the sphere, picks a cone angle from the
 * motion ID and activates the object. OnTriggerEnter gathers qualifying actors, and
 * DoActiveCollider ends the window after two physics steps. SendAttackPck builds parallel arrays
 * with the main target at index 0, computes damage only for the local player's attacker, and then
 * clears the list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//====================================================================================================
//	Using
//====================================================================================================
using ZenriMexMgr = ZenriMex.ZenriMexMgr;
using Target = ZenriMex.Target;

public class AttackCollider : MonoBehaviour 
{
	//====================================================================================================
	//	Member Data
	//====================================================================================================
	protected int m_TargetCnt = 0;
	/// <summary>
	/// uid of the primary target; it always goes at index 0 and is excluded from the trigger list.
	/// </summary>
	protected uint m_MainTargetID = 0;

	protected Actor m_Attacker = null;
	protected SphereCollider m_SCollider = null;
	protected List <Actor> m_ActorList = new List<Actor>();

	private byte m_MotionID = (byte)1;
	private float m_ActiveSec = 0.0f;
	/// <summary>
	/// Cone angle for IsInAngle; motion IDs outside 1 to 4 keep the previous value, initially 60.
	/// </summary>
	private float m_AttackAngle = 60f;
	
	//====================================================================================================
	//	Initialize
	//====================================================================================================
	void Awake()
	{
		m_SCollider = GetComponent<SphereCollider>();
	}
	
	void OnDestroy()
	{
		m_ActorList.Clear();
	}
	
	//====================================================================================================
	//	Control Function
	//====================================================================================================
	public virtual void SetActive( Actor Attacker, int TargetCnt, uint MainTargetID, float ActiveSec, byte MotionID ) 
	{
		// Ignored while a window is already open.
		if( gameObject.activeSelf )	
			return;
		// A collider that starts inactive in the character prefab (CharacterControl3D) has not woken yet.
		if( m_SCollider == null )
			m_SCollider = GetComponent<SphereCollider>();


		// The caller's count is replaced, so an early send happens only after 99 extra actors.
		TargetCnt = 100;
		
		// Reach is the attack distance plus the attacker's own radius.
		m_SCollider.radius = Attacker.attackDistance + Attacker.rvoController.Radius;
		m_MainTargetID = MainTargetID;
		m_TargetCnt = TargetCnt;
		m_Attacker = Attacker;
		m_ActiveSec = ActiveSec;
		m_MotionID = MotionID;

		// Archers get narrower cones than other attackers for the same motion.
		if( Attacker is Archer3D )
		{
			switch( m_MotionID )
			{
			case 1: m_AttackAngle = 70f;  break;
			case 2: m_AttackAngle = 90f;  break;
			case 3: m_AttackAngle = 100f; break;
			case 4: m_AttackAngle = 120f; break;
			}
		}
		else
		{
			switch( m_MotionID )
			{
			case 1: m_AttackAngle = 90f;  break;
			case 2: m_AttackAngle = 120f; break;
			case 3: m_AttackAngle = 140f; break;
			case 4: m_AttackAngle = 170f; break;
			}
		}
		
		// Cleared before activation so stale hits from an earlier window are not reported.
		m_ActorList.Clear();
		gameObject.SetActive( true );
		StartCoroutine( "DoActiveCollider" );
	}

	IEnumerator DoActiveCollider()
	{
		// Two physics steps give the trigger time to report overlaps; if OnTriggerEnter already
		// sent and deactivated the object, Unity stops this coroutine, so no second packet goes
		// out.
		yield return new WaitForFixedUpdate();
		yield return new WaitForFixedUpdate();
		
		SendAttackPck();
		
		gameObject.SetActive( false );
	}
	
	void OnTriggerEnter(Collider col)
	{
		if( !gameObject.activeSelf )
			return;

		Actor Target = col.gameObject.GetComponent<Actor>();
		if( Target != null && 
			Target.uid != m_MainTargetID && 
			m_Attacker.IsEnemy( Target ) && 
			(Target.CurStateID != eActorStateID.Die) && 
			m_Attacker.IsInAngle( Target, m_AttackAngle ) )
		{
			// Repeated enter events add an actor only once.
			if( !m_ActorList.Contains( Target ) )
				m_ActorList.Add( Target );
			if( m_ActorList.Count >= m_TargetCnt-1 )
			{
				SendAttackPck();
				gameObject.SetActive( false );
			}
		}
	}
	
	protected void SendAttackPck()
	{
		// One slot for the main target plus one per collected actor.
		int nListCnt = m_ActorList.Count + 1;
		
		uint[] LinkIDAry	= new uint[nListCnt];
		int[] LinkDmgAry	= new int[nListCnt];
		bool[] LinkCriAry	= new bool[nListCnt];
		int[] LinkElement	= new int[nListCnt];
		bool[] LinkMonster_Killed		= new bool[nListCnt];
		
		try
		{
			Actor target = Actor.FIndActor(m_MainTargetID);
			// If the main target no longer exists nothing is sent, though the list is still
			// cleared.
			if( target != null )
			{
				LinkIDAry[0] = m_MainTargetID;
				
				int outElement = 0;
				if(m_Attacker.isMine)
				{
					LinkDmgAry[0] = m_Attacker.CalcDamage(target.DEF, out LinkCriAry[0], target.actorType == ZenriMex.eActorType.Boss? true:false, target.Element, out outElement, out LinkMonster_Killed[0]);
					LinkElement[0] = outElement;
				}	
					
				for(int i = 0, iend = m_ActorList.Count; i < iend; ++i)
				{
					Actor target2 = m_ActorList[i];
					
					LinkIDAry[i + 1] = target2.uid;
					if(m_Attacker.isMine)
					{
						int outElementVal = 0;

						LinkDmgAry[i + 1] = m_Attacker.CalcDamage(target2.DEF, out LinkCriAry[i + 1], target2.actorType == ZenriMex.eActorType.Boss? true:false, target2.Element, out outElementVal, out LinkMonster_Killed[i + 1]);
						LinkElement[i + 1] = outElementVal;
					}
				}
				
				// The hit effect plays for any CharacterControl attacker, while the packet is sent
				// only for the local player's.
				CharacterControl Attacker = m_Attacker as CharacterControl;
				if( Attacker != null )
				{
					Attacker.CharacterAttackEffect( LinkIDAry, m_MotionID );
				}
				
				// Target.Zone reads from the aliased ZenriMex.Target type, since the only local
				// here is lowercase target.
				if(m_Attacker.isMine)
					m_Attacker.Send( (ushort)ZenriMex.eActorSRFC.PlayerAttack, Target.Zone, LinkIDAry, LinkDmgAry, LinkCriAry, m_MotionID, LinkElement, LinkMonster_Killed );
			}
		}
		finally
		{
			// Runs even if a damage calculation throws, so the next window starts empty.
			m_ActorList.Clear();	
		}
	}
}
