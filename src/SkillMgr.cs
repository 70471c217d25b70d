/*
 * Tracks cooldowns for a fixed set of skill slots plus one separate player skill, and picks which
 * ready slot a character uses next. SkillMgr owns an array of SkillInfo values and ticks them
 * through Update. After a skill fires, SetCoolTime restarts that slot and holds every other slot
 * to at least the global cooldown. CheckSkill and CheckSkillInUnmovableState test slots with
 * IsUseSkill, then GetUseSkillType writes the chosen slot's targeting data into the owning
 * CharacterControl. Init must run first, since it allocates the slot arrays.
 */
using UnityEngine;
using System.Collections.Generic;
using ZenriMex;
using ProtoData;

/// <summary>
/// Value type: SkillMgr changes slots in place through array element access, so editing a local
/// copy leaves the slot untouched, though the copy shares the same HashSet of buffed targets.
/// </summary>
public struct SkillInfo
{
	public float coolTimeMax;
	public float baseCoolTImeMax;
	public float nowTimeMax;
	public float coolTime;
	/// <summary>
	/// Set to 1 second by Init; the shortest wait SetGlobalCoolTime imposes on a slot after any
	/// skill is used.
	/// </summary>
	private float globalCoolTime;
	public eElement element;
	public int summonID;
	public byte summonSkillLevel;
	public eSkillType skillType;
	public eSkillType subSkillType;
	public int attackPossibleRange;
	public int hitType;
	public int skillID;
	public byte rank;
	public int[] m_BuffID;
	public bool bUpdateBlock;

	/// <summary>
	/// Uids already buffed during the current use; IsUseSkill clears it when the slot is ready, so
	/// each target gets the buffs at most once per use.
	/// </summary>
	private HashSet<uint> m_BuffedUidMap;

	/// <summary>
	/// Must run before IsUseSkill or GiveBuff, which need the array and set allocated here;
	/// coolTimeMax, element and skillType are left as they were.
	/// </summary>
	public void Init()
	{
		summonID = 0;
		nowTimeMax = 0f;
		coolTime = 0f;
		globalCoolTime = 1f;
		subSkillType = eSkillType.ST_None;
		m_BuffID = new int[3];
        m_BuffedUidMap = new HashSet<uint>();
		bUpdateBlock = false;
	}
	
	/// <summary>
	/// Checking has a side effect: a ready slot forgets its buffed targets even if the skill is not
	/// then used.
	/// </summary>
	public bool IsUseSkill()
	{
		if (bUpdateBlock)
			return false;
	
		if (coolTime <= 0f)
		{
            m_BuffedUidMap.Clear();
			return true;
		}
		
		return false;
	}
	
	public void Update(float deltaTime)
	{
		if (bUpdateBlock)
			return;
	
		if (coolTime > 0f)
		{
			coolTime -= deltaTime;
		}
	}
	
	/// <summary>
	/// Only lengthens a shorter wait: a slot with 0.3 s left goes to 1 s, one with 4 s left keeps 4
	/// s.
	/// </summary>
	public void SetGlobalCoolTime()
	{
		if (coolTime < globalCoolTime)
			coolTime = nowTimeMax = globalCoolTime;	
	}
	
	public void SetCoolTime()
	{
		coolTime = coolTimeMax;
		nowTimeMax = coolTimeMax;
	}
	
	public void SetCoolTime(float time)
	{
		coolTime = time;
	}
	
	/// <summary>
	/// val is scaled by 0.001, so 500 cuts 0.5 s from coolTimeMax; aElement None applies to every
	/// slot. The amount removed is returned so InitCoolTImeMax can add it back.
	/// </summary>
	public float SetMinusMaxCoolTIme(float val, eElement aElement)
	{
		float value = 0f;

		if (element == aElement || aElement == eElement.None)
		{
			value = val * 0.001f;
			coolTimeMax -= value;
		}

		return value;
	}
	
	/// <summary>
	/// val is in hundredths of a percent: 1000 times 0.0001 is 10%, so a 20 s maximum loses 2 s;
	/// returns 0 when the element does not match.
	/// </summary>
	public float SetMinusPerMaxCoolTIme(float val, eElement aElement)
	{
		float value = 0f;

		if (element == aElement || aElement == eElement.None)
		{
			value = coolTimeMax * (val * 0.0001f);			
			coolTimeMax -= value;
		}

		return value;
	}
	
	public void InitCoolTImeMax(float val)
	{
		coolTimeMax += val;
	}
	
	/// <summary>
	/// Applies each non-zero m_BuffID entry with a fresh buff id, then records the target uid so
	/// later hits in the same use skip it.
	/// </summary>
	public void GiveBuff(int aSkillID, Actor TargetActor, bool bCri, uint uid)
	{
		if(aSkillID != skillID) return;
		
        if (!m_BuffedUidMap.Contains(TargetActor.uid))
        {
            for (int i = 0; i < 3; ++i)
            {
                if (m_BuffID[i] != 0)
                    TargetActor.SyncAddBuff(m_BuffID[i], Buff.MakeBuffID(), false, bCri, uid);
            }

            m_BuffedUidMap.Add(TargetActor.uid);
        }
	}
	
	/// <summary>
	/// ChangeState must run first so CurState is the knockback state the casts below expect; if a
	/// cast fails, no push is applied.
	/// </summary>
	public void DoHitMotion(Actor Attacker, Actor TargetActor)
	{
		if (hitType != 0 && TargetActor.m_bEnbalMez)
		{
			TargetActor.m_KnockBackSpeed = 10f;
			TargetActor.ChangeState(eActorStateID.KnockBack);
			
			if (TargetActor.actorType != eActorType.PC)
			{
				NpcKnockBackState knockState = (TargetActor.CurState as NpcKnockBackState);

				if (knockState != null)
					knockState.DoKnockBack(Attacker, 5.0f, hitType);
			}
			else
			{
				CharKnockBackState knockState = (TargetActor.CurState as CharKnockBackState);

				if(knockState != null)
					knockState.DoKnockBack(Attacker, 1);
			}	
		}
	}
	
	/// <summary>
	/// Heal, Turret and BuffActive without a sub type give UST_SummonNow with no target; Summon
	/// gives UST_SummonGen; BuffActive with a sub type, or any other type, needs a target within
	/// attackPossibleRange and gives UST_Summon.
	/// </summary>
	public eUseSkillType GetUseSkillType(ref CharacterControl cha)
	{
		cha.bSkillNeedTarget = true;
		cha.m_bSubSkillMain = false;
		cha.m_eNowSkillType = skillType;
		cha.bookedSummonID = summonID;
		cha.bookedSummonSkillLevel = summonSkillLevel;
		
		if (skillType == eSkillType.ST_Heal || skillType == eSkillType.ST_Summon || skillType == eSkillType.ST_BuffActive || skillType == eSkillType.ST_Turret)
		{
			cha.bSkillNeedTarget = false;
			
			if (skillType == eSkillType.ST_Summon)
			{
				return eUseSkillType.UST_SummonGen;
			}
			
			if (skillType == eSkillType.ST_BuffActive)
			{
				if (subSkillType == eSkillType.ST_None)
				{
					return eUseSkillType.UST_SummonNow;
				}
				else
				{
					cha.m_eNowSkillType = subSkillType;
					cha.m_bSubSkillMain = true;
					cha.bSkillNeedTarget = true;
					cha.skillDistance = attackPossibleRange;
					return eUseSkillType.UST_Summon;
				}
				
			}
			return eUseSkillType.UST_SummonNow;
		}
		cha.skillDistance = attackPossibleRange;
		return eUseSkillType.UST_Summon;
	}
}

public class SkillMgr
{
	private CharacterControl m_Owner;
	
	// for Use Heal Skill;
	public byte[] m_HealskillIIdx;
	// for Use Attack Skill;
	public byte[] m_OtherskillIIdx;
	
	/// <summary>
	/// Entries of both index arrays are positions in m_Infos; either array may be null, which the
	/// selection methods check first.
	/// </summary>
	public byte[] HealSkillIdx { get { return m_HealskillIIdx; } }
	public byte[] OtherSkillIdx { get { return m_OtherskillIIdx; } }
	
	public SkillInfo[] m_Infos;
	/// <summary>
	/// Addressed by the special index 100 in SetCoolTime and tried by the selection methods only
	/// after no indexed slot is ready.
	/// </summary>
	public SkillInfo m_PlayerSkill;
	
	/// <summary>
	/// Targets per element, indexed by eElement value; allocated only in multiplayer or WAVE games,
	/// yet UseGuideSkill and CheckSkillElement read it.
	/// </summary>
	private byte[] m_TargetElementCount;
	
	/// <summary>
	/// ScenarioGame gets six slots, all other modes five.
	/// </summary>
	public void Init(CharacterControl cha)
	{
		if(ZenriMexMgr.gameOpenType == eGameOpenType.ScenarioGame)
			m_Infos = new SkillInfo[6];
		else
			m_Infos = new SkillInfo[5];
		
		if (ZenriMexMgr.isMultiGame || ZenriMexMgr.gameOpenType == eGameOpenType.WAVE)
			m_TargetElementCount = new byte[7];
	
		for (int i = 0; i < m_Infos.Length; ++i)
		{
			m_Infos[i].Init();
		}
		
		m_PlayerSkill.Init();
		
		m_Owner = cha;
	}
	
	public void SetElement(int idx, eElement aElement)
	{
		m_Infos[idx].element = aElement;
	}

	/// <summary>
	/// Index 100 restarts only the player skill; any other index restarts that slot and holds the
	/// player skill to the global cooldown. The loop then leaves a just-restarted slot with 8 s
	/// unchanged.
	/// </summary>
	public void SetCoolTime(int idx)
	{
		if(idx == 100)
		{
			m_PlayerSkill.SetCoolTime();
		}
		else
		{
			m_Infos[idx].SetCoolTime();
			m_PlayerSkill.SetGlobalCoolTime();
		}
		
		for (int i = 0; i < m_Infos.Length; ++i)
		{
			m_Infos[i].SetGlobalCoolTime();
		}		
	}
	
	/// <summary>
	/// values needs an entry per slot; passing it to InitMaxCoolTIme restores the old maxima.
	/// </summary>
	public void SetMinusMaxCoolTIme(float val, eElement element, ref float[] values)
	{
		for (int i = 0; i < m_Infos.Length; ++i)
		{
			values[i] = m_Infos[i].SetMinusMaxCoolTIme(val, element);
		}	
	}
	
	public void SetMinusPerMaxCoolTIme(float val, eElement element, ref float[] values)
	{
		for (int i = 0; i < m_Infos.Length; ++i)
		{
			values[i] = m_Infos[i].SetMinusPerMaxCoolTIme(val, element);
		}
	}
	
	public void InitMaxCoolTIme(float[] values)
	{
		for (int i = 0; i < m_Infos.Length; ++i)
		{
			m_Infos[i].InitCoolTImeMax(values[i]);
		}
	}
	
	public void Update(float deltaTime)
	{
		for (int i = 0; i < m_Infos.Length; ++i)
		{
			m_Infos[i].Update(deltaTime);
		}
		
		m_PlayerSkill.Update(deltaTime);
	}
	
	public bool IsUseSkill()
	{
		for (int i = 0; i < m_Infos.Length; ++i)
		{
			if (m_Infos[i].IsUseSkill())
				return true;
		}
		
		if (m_PlayerSkill.IsUseSkill())
			return true;
		else
			return false;
	}
	
	/// <summary>
	/// Below 30% HP books the first ready heal slot, or else, in non-PVP full auto for an owner
	/// without ai, calls UseHpPotionInUnmovableState. Otherwise a slot or the player skill is
	/// accepted only if the target is already within skillDistance. RedZone gives UST_None.
	/// </summary>
	public eUseSkillType CheckSkillInUnmovableState(Actor actor)
	{
		eUseSkillType value = eUseSkillType.UST_None;
		
		bool bCheck = false;
		
		if (m_Owner.CurStateID != eActorStateID.RedZone)
		{
			 if (m_Owner.HpPer < 0.3f)
			{
				if (m_HealskillIIdx != null)
				{
					for (int i = 0; i < m_HealskillIIdx.Length; ++i)
					{
						if (m_Infos[m_HealskillIIdx[i]].IsUseSkill())
						{
							value = m_Infos[m_HealskillIIdx[i]].GetUseSkillType(ref m_Owner);
							m_Owner.bookedSummonIdx = m_HealskillIIdx[i];
							bCheck = true;
							break;
						}
					}
				}
					
				if (bCheck == false && ZenriMexMgr.gameOpenType != eGameOpenType.PVP && m_Owner.ai == null
						&& GameMgr.Instance.m_AutoHunt == eAutoMode.AUTOMODE_FULL_AUTO)
				{
					GameMgr.Instance.UseHpPotionInUnmovableState();
				}
			}
			else if(bCheck == false)
			{
				if (m_OtherskillIIdx != null)
				{
					value = UseSkillInUnmovableState(actor);
					
					if (value != eUseSkillType.UST_None)
						bCheck = true;
					
					if (bCheck == false)
					{
						if (m_PlayerSkill.IsUseSkill())
						{
							value = CheckOwnSKill();
							bCheck = true;
							
							if (value == eUseSkillType.UST_OwnSkill)
							{
								float dis = Vector3.Distance(m_Owner.myTransform.position, actor.myTransform.position);
								
								if (dis > m_Owner.skillDistance)
								{
									bCheck = false;
									value = eUseSkillType.UST_None;
								}
							}
						}
					}
				}
			}
		}
	
		return value;
	}

	/// <summary>
	/// Returns an eUseSkillType as int. Random.Range(1, 101) yields 1 to 100, so percent 30 takes
	/// the element-guided choice 30 times in 100; PVP always uses first-ready order. The player
	/// skill is tried last, only when m_OtherskillIIdx is set.
	/// </summary>
	public int CheckSkill(int percent)
	{
		eUseSkillType value = eUseSkillType.UST_None;
		if (m_Owner.m_bAttract) return (int)value;

		bool bCheck = false;
		
		if (m_Owner.CurStateID != eActorStateID.RedZone)
		{
			// check use Heal Skill
			if (m_Owner.HpPer < 0.3f)
			{
				if (m_HealskillIIdx != null)
				{
					for (int i = 0; i < m_HealskillIIdx.Length; ++i)
					{
						if (m_Infos[m_HealskillIIdx[i]].IsUseSkill())
						{
							value = m_Infos[m_HealskillIIdx[i]].GetUseSkillType(ref m_Owner);
							m_Owner.bookedSummonIdx = m_HealskillIIdx[i];
							bCheck = true;
							break;
						}
					}
				}
			}
			else if(bCheck == false)
			{			
				if (m_OtherskillIIdx != null)
				{
					bool bCheckPercent = false;
					
					int ran = Random.Range(1, 101);
					
					if (ran <= percent)
					{
						bCheckPercent = true;
					}
				
					if (bCheckPercent == false || ZenriMexMgr.gameOpenType == eGameOpenType.PVP)
					{
						value = UseSkill();
						
						if (value != eUseSkillType.UST_None)
							bCheck = true;
					}
					else
					{
						value = UseGuideSkill();
						
						if (value != eUseSkillType.UST_None)
							bCheck = true;
						
						if (bCheck == false)
						{					
							value = UseSkill();
							
							if (value != eUseSkillType.UST_None)
								bCheck = true;						
						}
					}
					
					if(bCheck == false && m_PlayerSkill.IsUseSkill())
					{
						value = CheckOwnSKill();
						bCheck = true;	
					}
				}
			}
		}
		
		return (int)value;
	}
	
	/// <summary>
	/// isSame counts ties with the running maximum. For counts 0,3,1,3,0,0,0 index 1 leads with 3
	/// and index 3 ties, so isSame ends at 1; with no targets it ends at 6. A single leader tries
	/// the slot for GetGoodElement of it; on a tie the action target's element is used if it shares
	/// the top count, otherwise CheckSkillElement runs.
	/// </summary>
	private eUseSkillType UseGuideSkill()
	{
		for (byte i = 0; i < m_TargetElementCount.Length; ++i)
			m_TargetElementCount[i] = 0;
	
		List<Npc>.Enumerator iter = GameMgr.Instance.TargetListIter;
		while (iter.MoveNext())
		{
			Npc ac = iter.Current;
			byte element = (byte)(int)ac.Element;
			
			if (element < m_TargetElementCount.Length)
				m_TargetElementCount[element]++;
		}
		
		byte count = 0;
		byte isSame = 0;
		byte gElement = 0;
		
		for (byte i = 0; i < m_TargetElementCount.Length; ++i)
		{
			if(m_TargetElementCount[i] > count)
			{
				isSame = 0;
				gElement = i;
				count = m_TargetElementCount[i];	
			}
			else if (m_TargetElementCount[i] == count)
			{
				isSame++;
			}
		}
		
		if (isSame == 0)
		{
			eElement element = GetGoodElement(gElement);
			
			return UseElementSkill(element);
		}
		else
		{
			if (m_Owner.m_ActionTarget != null)
			{
				byte element = (byte)(int)m_Owner.m_ActionTarget.Element;
				
				if (count == m_TargetElementCount[element])
				{
					eElement useElement = GetGoodElement(element);
					return UseElementSkill(useElement);
				}
				else
				{
					return CheckSkillElement(count);
				}
			}
			else
			{
				return CheckSkillElement(count);
			}
		}
	}
	
	/// <summary>
	/// This path checks IsUseSkill, so it returns only a skill that is ready.
	/// </summary>
	private eUseSkillType CheckSkillElement(byte maxCount)
	{
		// First slot, in index order, whose own element has maxCount targets and is ready.
		for (int i = 0; i < m_OtherskillIIdx.Length; ++i)
		{
			if (m_Infos[m_OtherskillIIdx[i]].skillType == eSkillType.ST_BuffActive && m_Infos[m_OtherskillIIdx[i]].subSkillType == eSkillType.ST_None)
				continue;
					
			if(m_Infos[m_OtherskillIIdx[i]].summonID == 0)
				continue;
				
			if (m_TargetElementCount[(byte)m_Infos[m_OtherskillIIdx[i]].element] == maxCount && m_Infos[m_OtherskillIIdx[i]].IsUseSkill())
			{
				m_Owner.bookedSummonIdx = m_OtherskillIIdx[i];

				return m_Infos[m_OtherskillIIdx[i]].GetUseSkillType(ref m_Owner);
			}
		}
		return eUseSkillType.UST_None;
	}
	
	// 상생작용에 대한 값
	private eElement GetGoodElement(byte element)
	{
		// Water, Wind, Earth and Fire form a cycle, Dark and Light pair up, and anything else
		// gives None.
		switch((eElement)element)
		{
		case eElement.Water: return eElement.Wind;
		case eElement.Fire: return eElement.Water;
		case eElement.Wind: return eElement.Earth;
		case eElement.Earth: return eElement.Fire;
		case eElement.Dark: return eElement.Light;
		case eElement.Light: return eElement.Dark;
		default: return eElement.None;
		}
	}
	
	private eUseSkillType UseElementSkill(eElement element)
	{
		// Skips BuffActive slots without a sub type and slots with summonID 0; None matches only
		// slots whose element is None.
		for (int i = 0; i < m_OtherskillIIdx.Length; ++i)
		{
			if (m_Infos[m_OtherskillIIdx[i]].skillType == eSkillType.ST_BuffActive && m_Infos[m_OtherskillIIdx[i]].subSkillType == eSkillType.ST_None )
				continue;
			
			if(m_Infos[m_OtherskillIIdx[i]].summonID == 0)
				continue;
			
			if (element == m_Infos[m_OtherskillIIdx[i]].element)
			{
				if (m_Infos[m_OtherskillIIdx[i]].IsUseSkill())
				{
					m_Owner.bookedSummonIdx = m_OtherskillIIdx[i];
					
					return m_Infos[m_OtherskillIIdx[i]].GetUseSkillType(ref m_Owner);	
				}
			}
		}
		
		return eUseSkillType.UST_None;
	}

	private eUseSkillType UseSkill()
	{
		for (int i = 0; i < m_OtherskillIIdx.Length; ++i)
		{
			if (m_Infos[m_OtherskillIIdx[i]].IsUseSkill())
			{
				m_Owner.bookedSummonIdx = m_OtherskillIIdx[i];
				
				return m_Infos[m_OtherskillIIdx[i]].GetUseSkillType(ref m_Owner);
			}	
		}
		
		return eUseSkillType.UST_None;
	}
			
	/// <summary>
	/// Each ready slot is booked before the range test, so when nothing qualifies the owner's
	/// booking fields keep the last slot checked. UST_Summon is kept only within the skillDistance
	/// GetUseSkillType just set; other modes return at once.
	/// </summary>
	private eUseSkillType UseSkillInUnmovableState(Actor actor)
	{
		eUseSkillType value = eUseSkillType.UST_None;
		
		for (int i = 0; i < m_OtherskillIIdx.Length; ++i)
		{
			if (m_Infos[m_OtherskillIIdx[i]].IsUseSkill())
			{
				m_Owner.bookedSummonIdx = m_OtherskillIIdx[i];
				
				value = m_Infos[m_OtherskillIIdx[i]].GetUseSkillType(ref m_Owner);
			
				if (value == eUseSkillType.UST_None || value != eUseSkillType.UST_Summon)
					return value;
				
				float dis = Vector3.Distance(m_Owner.myTransform.position, actor.myTransform.position);
								
				if (dis <= m_Owner.skillDistance)
					return value;
			
				value = eUseSkillType.UST_None;
			}	
		}
		return value;
	}
	
	/// <summary>
	/// If SummonsSkillProto has no entry it returns UST_None with bSkillNeedTarget left true;
	/// ranged types take skillDistance from the proto.
	/// </summary>
	private eUseSkillType CheckOwnSKill()
	{
		m_Owner.bSkillNeedTarget = true;
		
		SkillProtoInfo skill = SummonsSkillProto.GetInfo(m_PlayerSkill.summonID);

		if (skill == null)
		{
			return eUseSkillType.UST_None;
		}
		
		eSkillType skllType = (eSkillType)skill.m_Type;
		
		m_Owner.bookedSkillID = m_PlayerSkill.summonID;
		
		if (skllType == eSkillType.ST_Heal || skllType == eSkillType.ST_Summon || skllType == eSkillType.ST_BuffActive)
		{
			m_Owner.bSkillNeedTarget = false;
			
			return eUseSkillType.UST_OwnSkillNow;
		}
		else
		{
			m_Owner.skillDistance = skill.m_Range;			
			return eUseSkillType.UST_OwnSkill;
		}
	}

	/// <summary>
	/// Update, IsUseSkill and the selection methods need both references, so none of them can run
	/// afterwards.
	/// </summary>
	public void OnDestroy()
	{
		m_Infos = null;
		m_Owner = null;
	}
}
