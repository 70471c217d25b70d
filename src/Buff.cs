/*
 * Builds buffs from skill table entries and applies them to an Actor. Buff reads its entry and
 * loads and caches its effect prefab. A static factory maps the entry's Type, and for Mesmerize
 * its TypeID, to a concrete subclass, and NewBuff stamps the caller's UID. Callers then run OnInit
 * to apply the buff, and OnDestroy undoes it if it is removed early. DotBuf and DotHealBuf tick
 * once a second in a coroutine on the owning actor, while LengthBuf waits out a single timer and
 * then calls OnBufEnd, which StatBuff uses to take back the stat it added. In multiplayer games
 * the ticks deal nothing and buffs do not remove themselves.
 */
using UnityEngine;
using ZenriMex;
using System.Collections;
using System;
using ProtoData;
using System.Text;

/// <summary>
/// Adjusts a running buff by a flat amount, by a share counted in ten-thousandths, or by a length
/// change in milliseconds.
/// </summary>
public interface IBuffFun
{
	void PlusBuff( int PlusVlu);
	void PlusPerBuff( int PlusPerVlu);
	void PlusLengh( int AddLength);
}

public abstract class Buff
{
	/// <summary>
	/// Length in milliseconds; timers compare it with elapsed seconds after dividing by 1000, and 0
	/// means the buff never ends by itself.
	/// </summary>
	protected int m_BuffLenth = 0;
	/// <summary>
	/// Used only by GetNormalizedRemainedTime; the coroutines time themselves with Time.time
	/// instead.
	/// </summary>
	protected int m_StartTick;
	protected Actor m_MomActor = null;
	protected int m_BuffID = 0;
	protected eElement m_Element = eElement.None;
	protected eBuffOptionID m_BufOptID = eBuffOptionID.None;
	protected eBuffType		m_BufType	= 0;
	protected GameObject	m_BuffEffect = null;
	private GameObject		m_EffectPrefab = null;
		
	protected static StringBuilder m_StrBuilder = new StringBuilder();
	
	/// <summary>
	/// Starts at the lowest int and goes up by one on each MakeBuffID call, so the IDs it hands out
	/// are all distinct until the counter wraps.
	/// </summary>
	private static int		m_BuffIDSeed = int.MinValue;
	/// <summary>
	/// Set by NewBuff after construction, not by the constructor.
	/// </summary>
	private int		m_BuffUID ;
	/// <summary>
	/// Chooses the attach point that EffectShow uses.
	/// </summary>
	private int		m_BuffPosID;
	
	public bool	m_bPassive = false;		// 패시브 버프 인가
	
	public eBuffType BuffType { get{ return m_BufType; } }
	public eBuffOptionID	BufOptID { get { return m_BufOptID; } }
	public int ID { get { return m_BuffID; } }
	public bool IsPassiveBuf { get { return m_bPassive; } }
	public int UID { get { return m_BuffUID; } }

	/// <summary>
	/// Share of the buff's length still left, from 1 down to 0; a buff with no length gives 1.
	/// </summary>
	public float GetNormalizedRemainedTime()
	{
		if (m_BuffLenth <= 0)
			return 1f;
		// Example: length 4000 ms with 1000 ms elapsed gives 1 - 0.25 = 0.75; past the end,
		// Clamp01 holds the result at 0.
		return Mathf.Clamp01(1f - (float)(Environment.TickCount - m_StartTick) / m_BuffLenth);
	}
	
	public Buff( SummonsBFSKillInfo BuffInfo, Actor MomActor )
	{
		m_MomActor = MomActor;
		m_StartTick = Environment.TickCount;
		m_BuffID = BuffInfo.ID;
		m_Element = BuffInfo.SkillElement;
		m_BufOptID = (eBuffOptionID)BuffInfo.TypeID;
		m_BufType = (eBuffType)BuffInfo.Type;
		m_BuffPosID = BuffInfo.m_BuffPosIdx;
		
		// An effect name of "0" means no effect, and EffectShow then returns at once.
		if (BuffInfo.m_EffectNm != "0")
		{
			// The prefab pool caches by effect name, so only the first buff that uses a name loads
			// it from the bundle or from disk.
			m_EffectPrefab = PrefabPool.instance.GetPrefab(BuffInfo.m_EffectNm);
			if (m_EffectPrefab == null)
			{
				if (BundleDownLoader.isUseBundle)
				{
					AssetBundle effectBundle = BundleDownLoader.GetBundleFromFile("FX_SummonSkill.assetBundle");
					m_EffectPrefab = effectBundle.Load(BuffInfo.m_EffectNm, typeof(GameObject)) as GameObject;
				}
				else
				{
					// The StringBuilder is static and shared, so it is emptied before each reuse.
					m_StrBuilder.Length = 0;
					m_StrBuilder.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/FX/SummonSkill/{0}.prefab", BuffInfo.m_EffectNm);
					m_EffectPrefab = cPersistData.Instance.WrapperLoadAssetAtPath(m_StrBuilder.ToString(), typeof(GameObject)) as GameObject;
				}
				
				PrefabPool.instance.AddPrefab(BuffInfo.m_EffectNm, m_EffectPrefab);
			}
		}
	}
	
	public virtual void OnDestroy()
	{
	}
	
	public void RestoreEffect() {
		if (m_BuffEffect != null){
			EffectPool.Restore(m_BuffEffect, 0);
			m_BuffEffect = null;
		}
	}
	
	public void SetVisibleEffect(bool bVisible)
	{
		if (m_BuffEffect != null){
			
			if(bVisible)
			{
				m_BuffEffect.SetActive(true);
			}
			else
			{
				m_BuffEffect.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Only the six element options map to an element; AllSummons and every other option give None.
	/// </summary>
	public eElement	GetElementByOptID()
	{
		switch( m_BufOptID )
		{
		case eBuffOptionID.Fire: return eElement.Fire;		
		case eBuffOptionID.Water: return eElement.Water;	
		case eBuffOptionID.Earth: return eElement.Earth;	
		case eBuffOptionID.Wind:  return eElement.Wind;		
		case eBuffOptionID.Light: return eElement.Light;	
		case eBuffOptionID.Dark:  return eElement.Dark;		
		case eBuffOptionID.AllSummons: return eElement.None;
		}
		
		return eElement.None;
	}
	
	/// <summary>
	/// Returns null when the ID has no table entry or when its type has no subclass. The giver is
	/// passed on only to damage-over-time buffs.
	/// </summary>
	public static Buff NewBuff( int BuffID,Actor MomActor, Actor GiverActor, int BuffUID )
	{
		Buff RetBuff = null;
		SummonsBFSKillInfo BfInfo = SummonsBFSkillProto.GetBFSkillInfo(BuffID);
		if (BfInfo != null ){
			RetBuff = NewBuffByBFInfo(MomActor, GiverActor,  RetBuff,  BfInfo );	
		}
				
		if(RetBuff != null)
			RetBuff.m_BuffUID = BuffUID;
		
		return RetBuff;
	}
	
	/// <summary>
	/// Uses the owner as the giver, so damage-over-time buffs built here scale their damage from
	/// the owner's own CalcSkillDamage.
	/// </summary>
	public static Buff NewBuff( SummonsBFSKillInfo BFInfo,Actor MomActor, int BuffUID )
	{
		Buff RetBuff = null;
	
		if (BFInfo != null ){
			RetBuff = NewBuffByBFInfo(MomActor, MomActor, RetBuff, BFInfo );	
		}
				
		if(RetBuff != null)
			RetBuff.m_BuffUID = BuffUID;
		
		return RetBuff;
	}
	
	private static Buff NewBuffByBFInfo(Actor MomActor, Actor GiverActor, Buff RetBuff, SummonsBFSKillInfo BfInfo )
	{
		// Several types share one class: BuffPlus with DebuffPlus, BuffPlusPer with DebuffPlusPer,
		// and BuffDuration with DebuffDuration. Unlisted types give null.
		switch((eBuffType)BfInfo.Type)
		{
		case eBuffType.DotHeal: 			RetBuff = new DotHealBuf( BfInfo, MomActor);					break;
		case eBuffType.ReflectDmg:			RetBuff = new ReflectDmgBuf( BfInfo, MomActor);					break;
		case eBuffType.ChangeElement:		RetBuff = new ChangeElementBuf( BfInfo, MomActor);				break;
		case eBuffType.Protect:				RetBuff = new ProtectBuff( BfInfo, MomActor);					break;
		case eBuffType.BloodSuckingBUff:   	RetBuff = new BloodSuckingBuff( BfInfo, MomActor);				break;
		case eBuffType.BloodSuckingDebuff: 	RetBuff = new BloddSuckingDeBuf( BfInfo, MomActor);				break;
		case eBuffType.Mesmerize:
			// Poison, Bleeding, Fever, Ice, Electric and Stone all become damage ticks, and
			// Paralysis reuses StunBuf. A Mesmerize entry with an unlisted option gives null.
			switch((eBuffOptionID)BfInfo.TypeID)
			{
			case eBuffOptionID.Poison:		RetBuff = new DotBuf(BfInfo, MomActor, GiverActor);				break;
			case eBuffOptionID.Bleeding:	RetBuff = new DotBuf(BfInfo, MomActor, GiverActor);				break;
			case eBuffOptionID.Fever:		RetBuff = new DotBuf(BfInfo, MomActor, GiverActor);				break;
			case eBuffOptionID.Ice:			RetBuff = new DotBuf(BfInfo, MomActor, GiverActor);				break;
			case eBuffOptionID.Electric:	RetBuff = new DotBuf(BfInfo, MomActor, GiverActor);				break;
			case eBuffOptionID.Stone:		RetBuff = new DotBuf(BfInfo, MomActor, GiverActor);				break;
			case eBuffOptionID.Confusion:	RetBuff = new ConfusionBuf(BfInfo,MomActor);					break; 
			case eBuffOptionID.Stun:		RetBuff = new StunBuf(BfInfo,MomActor);							break;
			case eBuffOptionID.Sleep:		RetBuff = new SleepBuf(BfInfo,MomActor);						break;
			case eBuffOptionID.Attract:		RetBuff = new AttractBuf(BfInfo,MomActor);						break;
			// Unmovable is built only when the owner's m_bEnbalMez is set; otherwise this case
			// gives null.
			case eBuffOptionID.UnMovevle:	if (MomActor.m_bEnbalMez) 
												RetBuff = new UnmovableBuf(BfInfo,MomActor);				break;
			case eBuffOptionID.Provocation: RetBuff = new ProvocationBuf(BfInfo,MomActor);					break;
			case eBuffOptionID.Paralysis:	RetBuff = new StunBuf(BfInfo,MomActor);						break;
			}
			break;
		case eBuffType.ResistancePer: 		RetBuff = new ResistancePerBuff( BfInfo, MomActor);				break;
		case eBuffType.DeBuff_ResistancePer:RetBuff = new ResistancePerDeBuff( BfInfo, MomActor);			break;
		case eBuffType.StatPlus: 			RetBuff = new StatBuff( BfInfo, MomActor);						break;
		case eBuffType.StatMinus:			RetBuff = new StatDebuff( BfInfo, MomActor);					break;
		case eBuffType.StatPlusPer:			RetBuff = new StatPerBuff( BfInfo, MomActor);					break;
		case eBuffType.StatMinusPer:		RetBuff = new StatPerDebuff( BfInfo, MomActor);					break;
		case eBuffType.ElementDmgDec:		RetBuff = new ElementDmgDecBuff( BfInfo, MomActor );			break;
		case eBuffType.ElementDmgDecPer:	RetBuff = new ElementDmgDecPerBuff( BfInfo, MomActor );			break;
		case eBuffType.ElementDmgPlus:		RetBuff = new ElementDmgPlusBuff( BfInfo, MomActor);			break;
		case eBuffType.ElementDmgPlusPer:	RetBuff = new ElementDmgPlusPerBuff( BfInfo, MomActor );		break;
		case eBuffType.DmgDec:				RetBuff = new DmgDecBuff( BfInfo, MomActor);					break;
		case eBuffType.DmgDecPer:			RetBuff = new DmgDecPerBuff(BfInfo, MomActor);					break;
		case eBuffType.MesmerizeDurationAdd:RetBuff = new MesmerizeDurationBuff(BfInfo, MomActor);			break;
		case eBuffType.MesmerizeDurationDec:RetBuff = new MesmerizeDurationDeBuff(BfInfo, MomActor);		break;
		case eBuffType.CooltimeDec:			RetBuff = new CoolTimeDecBuff (BfInfo, MomActor);				break;
		case eBuffType.CooltimmeDecPer:		RetBuff = new CoolTimeDecPerBuff (BfInfo, MomActor);			break;
		case eBuffType.HealPlus:			RetBuff = new HealPlusBuff( BfInfo, MomActor );					break;
		case eBuffType.HealPlusPer:			RetBuff = new HealPlusPerBuff( BfInfo, MomActor );				break;
		case eBuffType.BuffPlus:			
		case eBuffType.DebuffPlus:			RetBuff = new BuffPlus(BfInfo, MomActor);						break;
		case eBuffType.BuffPlusPer:			
		case eBuffType.DebuffPlusPer:		RetBuff = new BuffPerPlus(BfInfo, MomActor);					break;
		case eBuffType.BuffDuration:		
		case eBuffType.DebuffDuration: 		RetBuff = new BuffDurationBuff(BfInfo, MomActor);				break;
		case eBuffType.DebuffDurationDec:	RetBuff = new BuffDurationDebuff(BfInfo, MomActor);				break;
		case eBuffType.IgnoreDEF:			RetBuff = new IgnoreDEFBuff( BfInfo, MomActor);					break;
		case eBuffType.MoreDmgBoss:			RetBuff = new MoreDmgBoss(BfInfo, MomActor);					break;
		case eBuffType.MoreDmgBossPer:		RetBuff = new MoreDmgBossPer(BfInfo, MomActor);					break;
		case eBuffType.MoreDmgCri:			RetBuff = new MoreDmgCir(BfInfo, MomActor);						break;
		case eBuffType.MoreDmgCirPer:		RetBuff = new MoreDmgCirPer(BfInfo, MomActor);					break;
		case eBuffType.Resurrection:		RetBuff = new ResurrectionBuff(BfInfo, MomActor);				break;
		case eBuffType.Exp:					RetBuff = new ExpBuff(BfInfo, MomActor);						break;
		case eBuffType.ExpPer:				RetBuff = new ExpPerBuff(BfInfo, MomActor);						break;
		case eBuffType.GoldPer:				RetBuff = new GoldPerBuff(BfInfo, MomActor);					break;
		case eBuffType.AttackAura:			RetBuff = new AttackAuraBuff(BfInfo,MomActor);					break;
		case eBuffType.ElementNormalAttak:	RetBuff = new ElementNormalAttackBuff(BfInfo,MomActor);			break;
		case eBuffType.Provocation: 		RetBuff = new ProvocationBuf(BfInfo, MomActor);					break;
		case eBuffType.ElementAttackPlus: 	RetBuff = new ElementAttackPlus(BfInfo, MomActor);				break;
		case eBuffType.ElementAttackPlusPer: RetBuff = new ElementAttackPlusPer(BfInfo, MomActor);			break;
		default:							RetBuff = null;													break;
		}
		
		return RetBuff;
	}
	
	/// <summary>
	/// Empty in the base class; subclasses override it to apply the buff and start its timing.
	/// </summary>
	public virtual void OnInit(bool bCri)
	{
		
	}
	
	public static int MakeBuffID()
	{
		return m_BuffIDSeed++;
	}
	
	/// <summary>
	/// Head parents the effect to HeadTrans and CenterBody to CenterTrans; every other position
	/// spawns it at the actor's root and parents it there. Parenting makes the effect follow the
	/// actor as it moves.
	/// </summary>
	protected void EffectShow()
	{
		if (m_EffectPrefab == null)
			return;
		
		if (m_BuffPosID == (int)ZenriMex.eEffectDummyPos.Head)
		{
			m_BuffEffect = EffectPool.Create(m_EffectPrefab, m_MomActor.HeadTrans.position, m_MomActor.myTransform.rotation);
			if (m_BuffEffect!= null)
			{
				m_BuffEffect.transform.parent = m_MomActor.HeadTrans;
			}
		}
		else if (m_BuffPosID == (int)ZenriMex.eEffectDummyPos.CenterBody )
		{
			m_BuffEffect = EffectPool.Create(m_EffectPrefab, m_MomActor.CenterPosition, m_MomActor.myTransform.rotation);
			if (m_BuffEffect != null)
			{
				m_BuffEffect.transform.parent = m_MomActor.CenterTrans;
			}
		}
		else
		{
			m_BuffEffect = EffectPool.Create(m_EffectPrefab, m_MomActor.myTransform.position, m_MomActor.myTransform.rotation);
			if (m_BuffEffect != null)
				m_BuffEffect.transform.parent = m_MomActor.myTransform;
		}
		
		if (m_BuffEffect == null)
			return;
		
		FX_DestroyTime destroyTime = m_BuffEffect.GetComponent<FX_DestroyTime>();
		if (destroyTime != null)
		{
			destroyTime.SetIgnoreDestroy();
		}
		
		// On a hidden actor, every effect except those at Origin or Foot starts inactive;
		// SetVisibleEffect can turn it back on later.
		if (m_MomActor.m_bHide)
		{
			if ((m_BuffPosID != (int)eEffectDummyPos.Origin) && (m_BuffPosID != (int)eEffectDummyPos.Foot))
				m_BuffEffect.SetActive(false);
		}
	}
}

public class DotHealBuf : DotBuf
{
	public DotHealBuf( SummonsBFSKillInfo BuffInfo, Actor MomActor ) : base( BuffInfo, MomActor, null )
	{
		// The table damage is a share of the owner's HP in ten-thousandths: 500 with HP 2000 gives
		// 2000 × 0.05 = 100. A result of 0 is raised to 1, and then the sign is flipped to -100
		// for Damaged.
		m_Damage = (int)(MomActor.HP*(((float)m_Damage)*0.0001f));
		if (m_Damage  == 0)
		{
			m_Damage  = 1;
		}
		
		m_Damage *= -1;
	}
	
	public override void OnInit(bool bCri) 
	{
		if (bCri)
		{
			// Math.Ceiling rounds toward positive infinity, so on the negative heal value a crit
			// of -3 becomes -4.5 and then -4.
			m_Damage = (int)Math.Ceiling((float)m_Damage*1.5f);
		}
		
		// Stored in m_DmgCorutine so that the inherited DotBuf.OnDestroy stops this heal loop as
		// well.
		m_DmgCorutine = DoDotHeal();
		m_MomActor.StartCoroutine( m_DmgCorutine );	
	}
	
	IEnumerator DoDotHeal()
	{
		EffectShow();
		float startTime = UnityEngine.Time.time;
		while(true)
		{		
			// The first tick lands one second after the start, and the length is checked only
			// after each tick, so the last tick can fall at or just past the end of the length.
			yield return new WaitForSeconds(1f);
			
			if( ZenriMexMgr.isMultiGame == false ) {
				int ChangedDmg = 0;
				int damage = m_Damage;
				m_MomActor.Damaged(ref damage , m_MomActor.uid, 2, m_Element, ref ChangedDmg, eDamageType.BuffDamage, false);							
			}
			
			if ( m_BuffLenth != 0 )
			{
				if (UnityEngine.Time.time - startTime > m_BuffLenth/1000f)
				{
					break;
				}
			}
		}
		
		RestoreEffect();
		
		if( ZenriMexMgr.isMultiGame == false ) {
			m_MomActor.RemoveBuff(this);
		}
	}
}

public class DotBuf : Buff , IBuffFun
{
	protected int m_Damage = 0;
	protected IEnumerator m_DmgCorutine = null;
	private Actor m_GiverActor;
	
	public DotBuf( SummonsBFSKillInfo BuffInfo, Actor MomActor, Actor GiverActor ) : base( BuffInfo, MomActor )
	{
		// Damage-over-time buffs take their length from OptionVlu1, while StatBuff takes its
		// length from OptionVlu2.
		m_BuffLenth = BuffInfo.OptionVlu1; 
		m_Damage = BuffInfo.Damage;
		m_GiverActor = GiverActor;
	}
	
	public override void OnInit(bool bCri) 
	{
		if (bCri)
		{
			// Example: damage 3 becomes ceil(4.5) = 5 on a critical application.
			m_Damage = (int)Math.Ceiling((float)m_Damage*1.5f);
		}
			
		m_DmgCorutine = DoDotDamage();
		m_MomActor.StartCoroutine( m_DmgCorutine );	
	}
	
	public override void OnDestroy ()
	{
		// Stops the tick loop and returns the effect right away; RemoveBuff is then not reached
		// from the coroutine.
		m_MomActor.StopCoroutine(m_DmgCorutine);
		m_DmgCorutine = null;
		RestoreEffect();
	}

	IEnumerator DoDotDamage()
	{
		EffectShow();
		float startTime = UnityEngine.Time.time;
		while(true)
		{		
			yield return new WaitForSeconds(1f);
			
			if( ZenriMexMgr.isMultiGame == false ) {
				int ChangedDmg = 0;
				int damage = m_Damage;
				if (m_GiverActor != null)
				{
					// With a giver, each tick's damage is recomputed through the giver's
					// CalcSkillDamage against the target's element and DEF; without one, the raw
					// table damage is used.
					damage = m_GiverActor.CalcSkillDamage(m_Damage, m_Element, eSkillType.ST_None, m_MomActor.Element, out ChangedDmg, m_MomActor.DEF);
				}
				m_MomActor.Damaged(ref damage, m_MomActor.uid, 2, m_Element, ref ChangedDmg, eDamageType.BuffDamage, false);				
			}
			
			// m_BuffLenth is read again on every tick, so a PlusLengh call made during the loop
			// changes when it ends.
			if ( m_BuffLenth != 0 )
			{
				if (UnityEngine.Time.time - startTime > m_BuffLenth / 1000f)
				{
					break;
				}
			}
		}
		
		RestoreEffect();
		
		if( ZenriMexMgr.isMultiGame == false ) {
						
			m_MomActor.RemoveBuff(this);
		}
	}
	public void PlusBuff(int PlusVlu)
	{
		
	}
	
	public void PlusPerBuff(int PlusVlu)
	{
		
	}
	
	public void PlusLengh(int AddLength)
	{
		// Only finite buffs change, and the floor of 1 ms stops a reduction from turning one
		// endless: 3000 plus -5000 gives 1.
		if( m_BuffLenth > 0 )
		{
			m_BuffLenth = Math.Max(1, m_BuffLenth+AddLength);
		}
	}
}

/// <summary>
/// Applies an effect once and undoes it through OnBufEnd, either when its timer runs out or when
/// the buff is removed first.
/// </summary>
public abstract class LengthBuf : Buff
{	
	private IEnumerator m_BuffCheckCorutine = null;
	private bool m_bEndless = false;

	public LengthBuf(SummonsBFSKillInfo BuffInfo, Actor MomActor) : base (BuffInfo, MomActor)
	{
	}

	public override void OnInit(bool bCri)
	{
		// A length of 0 or less starts no timer and shows no effect, so the buff lasts until it is
		// removed, and OnDestroy then runs OnBufEnd.
		if ( m_BuffLenth > 0 )
		{
			m_BuffCheckCorutine = BufLenthCheck();
			m_MomActor.StartCoroutine(m_BuffCheckCorutine);
		}
		else
		{
			m_bEndless = true;
		}
	}

	IEnumerator	BufLenthCheck()
	{
		EffectShow();
		// The wait is fixed from m_BuffLenth when the coroutine first runs, so length changes made
		// after OnInit do not move the end time.
		yield return new WaitForSeconds(m_BuffLenth / 1000f);
		OnBufEnd();
		RestoreEffect();
		m_BuffCheckCorutine = null;
		
		if( ZenriMexMgr.isMultiGame == false ) {				
			m_MomActor.RemoveBuff(this);
		}
	}
	public void AddBuffLength( int Duration )
	{
		// Unlike PlusLengh, this also changes endless buffs, and only a negative result is raised
		// to 1; a sum of exactly 0 stays 0, which OnInit treats as endless.
		m_BuffLenth += Duration;
		if (m_BuffLenth < 0 )
		{
			m_BuffLenth = 1;
		}
	}
	
	
	public override void OnDestroy ()
	{
		// OnBufEnd runs only while the timer is still pending or the buff is endless, so the
		// effect is never undone twice.
		if (m_BuffCheckCorutine != null)
		{
			m_MomActor.StopCoroutine(m_BuffCheckCorutine);
			m_BuffCheckCorutine = null;
			OnBufEnd();
			RestoreEffect();
		}
		else if (m_bEndless)
		{
			m_bEndless = false;
			OnBufEnd();
		}
	}
	protected abstract void OnBufEnd();
}

public class StatBuff : LengthBuf, IBuffFun
{
	/// <summary>
	/// The amount the stat was raised by; OnBufEnd subtracts this same field.
	/// </summary>
	protected int m_PlusVlu;
	/// <summary>
	/// Keeps the table value so that percentage increases scale from the base and do not compound:
	/// a base of 200 with PlusPerBuff(1500) adds ceil(200 × 0.15) = 30.
	/// </summary>
	protected int m_BasePlusVlu;
	
	public StatBuff( SummonsBFSKillInfo BuffInfo, Actor MomActor) : base(BuffInfo,MomActor)
	{
		m_PlusVlu = BuffInfo.OptionVlu1;
		m_BuffLenth = BuffInfo.OptionVlu2;
		m_BasePlusVlu = m_PlusVlu;
		
	}
	public virtual void PlusBuff(int PlusVlu)
	{
		m_PlusVlu += PlusVlu;		
	}
	
	public virtual void PlusLengh(int Length)
	{
		if ( m_BuffLenth > 0 ) 
		{
			m_BuffLenth += Length;
			if (m_BuffLenth <= 0)
			{
				m_BuffLenth = 1;
			}
		}
	}
	
	public virtual void PlusPerBuff(int PlusVlu)
	{
		m_PlusVlu += (int)Math.Ceiling((float)m_BasePlusVlu*((float)PlusVlu*0.0001f));
	}
	
	public override void OnInit(bool bCri) 
	{
		if (bCri)
		{
			m_PlusVlu = (int)Math.Ceiling((float)m_PlusVlu*1.5f);
		}
		
		StringBuilder strBufMessage = new StringBuilder();
		
		// A value of 0 changes no stat and shows no text, but the timer still starts through
		// base.OnInit.
		if (m_PlusVlu != 0 )
		{
			switch(m_BufOptID)
			{
			case eBuffOptionID.ATK:	
				m_MomActor.PlusAtk(m_PlusVlu);
				if( m_PlusVlu > 0 )
				{
					strBufMessage.AppendFormat("{0} {1}",LocalizeArdor.GetUIString("ATK", "UI_ST"),LocalizeArdor.GetUIString("BUFF_ADD", "UI_ST"));
					m_MomActor.HeadHud.SetCenterText(strBufMessage.ToString(), Color.green, 0);
				}
				else
				{
					strBufMessage.AppendFormat("{0} {1}",LocalizeArdor.GetUIString("ATK", "UI_ST"),LocalizeArdor.GetUIString("BUFF_REMOE", "UI_ST"));
					m_MomActor.HeadHud.SetCenterText(strBufMessage.ToString(), HeadHud.purple, 0);
				}
				break;
			case eBuffOptionID.HP:	
				if( ZenriMexMgr.gameOpenType == ZenriMex.eGameOpenType.PVP )
				{
					// In PVP the HP gain is divided by 6 and rounded up, so 100 becomes 17. The
					// result is stored back so that OnBufEnd removes the same reduced amount.
					m_PlusVlu = (int)( Math.Ceiling((float)m_PlusVlu/(float)6.0f));
				}
				
				m_MomActor.PlusHP(m_PlusVlu);
				
				if( m_PlusVlu > 0 )
				{
					strBufMessage.AppendFormat("{0} {1}",LocalizeArdor.GetUIString("HP", "UI_ST"),LocalizeArdor.GetUIString("BUFF_ADD", "UI_ST"));
					m_MomActor.HeadHud.SetCenterText(strBufMessage.ToString(), Color.green, 0);	
				}
				
				else
				{
					strBufMessage.AppendFormat("{0} {1}",LocalizeArdor.GetUIString("HP", "UI_ST"),LocalizeArdor.GetUIString("BUFF_REMOE", "UI_ST"));
					m_MomActor.HeadHud.SetCenterText(strBufMessage.ToString(), HeadHud.purple, 0);
				}
				break;
			case eBuffOptionID.DEF:	
				m_MomActor.PlusDEF(m_PlusVlu);
				
				if( m_PlusVlu > 0 )
				{
					strBufMessage.AppendFormat("{0} {1}",LocalizeArdor.GetUIString("DEF", "UI_ST"),LocalizeArdor.GetUIString("BUFF_ADD", "UI_ST"));
					m_MomActor.HeadHud.SetCenterText(strBufMessage.ToString(), Color.green, 0);	
				}				
				else
				{
					strBufMessage.AppendFormat("{0} {1}",LocalizeArdor.GetUIString("DEF", "UI_ST"),LocalizeArdor.GetUIString("BUFF_REMOE", "UI_ST"));
					m_MomActor.HeadHud.SetCenterText(strBufMessage.ToString(), HeadHud.purple, 0);
				}
				break;
			case eBuffOptionID.Cri:	
				m_MomActor.PlusCri(m_PlusVlu);
				
				if( m_PlusVlu > 0 )
				{
					strBufMessage.AppendFormat("{0} {1}",LocalizeArdor.GetUIString("CRITICAL", "UI_ST"),LocalizeArdor.GetUIString("BUFF_ADD", "UI_ST"));
					m_MomActor.HeadHud.SetCenterText(strBufMessage.ToString(), Color.green, 0);	
				}
				else
				{
					strBufMessage.AppendFormat("{0} {1}",LocalizeArdor.GetUIString("CRITICAL", "UI_ST"),LocalizeArdor.GetUIString("BUFF_REMOE", "UI_ST"));
					m_MomActor.HeadHud.SetCenterText(strBufMessage.ToString(), HeadHud.purple, 0);
				}
				break;
			case eBuffOptionID.AttackSpeed:			
				m_MomActor.PlusAttackSpeed(m_PlusVlu);
				
				if( m_PlusVlu > 0 )
				{
					strBufMessage.AppendFormat("{0} {1}",LocalizeArdor.GetUIString("ATTACK_SPEED", "UI_ST"),LocalizeArdor.GetUIString("BUFF_ADD", "UI_ST"));
					m_MomActor.HeadHud.SetCenterText(strBufMessage.ToString(), Color.green, 0);	
				}
				else
				{
					strBufMessage.AppendFormat("{0} {1}",LocalizeArdor.GetUIString("ATTACK_SPEED", "UI_ST"),LocalizeArdor.GetUIString("BUFF_REMOE", "UI_ST"));
					m_MomActor.HeadHud.SetCenterText(strBufMessage.ToString(), HeadHud.purple, 0);
				}
				break;
			case eBuffOptionID.MoveSpeed:			
				m_MomActor.PlusMoveSpeed(m_PlusVlu);
				
				if( m_PlusVlu > 0 )
				{
					strBufMessage.AppendFormat("{0} {1}",LocalizeArdor.GetUIString("MOVE_SPEED", "UI_ST"),LocalizeArdor.GetUIString("BUFF_ADD", "UI_ST"));
					m_MomActor.HeadHud.SetCenterText(strBufMessage.ToString(), Color.green, 0);	
				}	
				else
				{
					strBufMessage.AppendFormat("{0} {1}",LocalizeArdor.GetUIString("MOVE_SPEED", "UI_ST"),LocalizeArdor.GetUIString("BUFF_REMOE", "UI_ST"));
					m_MomActor.HeadHud.SetCenterText(strBufMessage.ToString(), HeadHud.purple, 0);
				}
				break;			
			}
		}
		
		// Runs after the stat is applied, starting the timer or marking the buff endless.
		base.OnInit(bCri);		
	}
	protected override void OnBufEnd()
	{
		// Negates m_PlusVlu as it stands, including any crit or PVP scaling applied in OnInit;
		// options outside this switch were never applied, so nothing is undone for them.
		int PlusVlu = m_PlusVlu*-1;
		
		switch(m_BufOptID)
		{
		case eBuffOptionID.ATK:	
			m_MomActor.PlusAtk(PlusVlu);
			break;
		case eBuffOptionID.HP:	
			m_MomActor.PlusHP(PlusVlu);
			break;
		case eBuffOptionID.DEF:	
			m_MomActor.PlusDEF(PlusVlu);
			break;
		case eBuffOptionID.Cri:	
			m_MomActor.PlusCri(PlusVlu);
			break;
		case eBuffOptionID.AttackSpeed:			
			m_MomActor.PlusAttackSpeed(PlusVlu);
			break;
		case eBuffOptionID.MoveSpeed:			
			m_MomActor.PlusMoveSpeed(PlusVlu);
			break;
		}
		
	}
	
	
}
