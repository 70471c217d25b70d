/*
 * Holds a boss's three active skill IDs and three buff IDs. It applies those buffs to targets hit
 * by its main skill, at most once per target UID, until ClearBuffedUID empties the record.
 */
using System.Collections.Generic;

using UnityEngine;
using ZenriMex;
using System;
using ProtoData;

public class MonsterSkill
{
	private	bool m_bSubMainSkill;
	private int[] m_BuffID = new int[3];                          
	private	int[] m_SkillID = new int[3];
	private HashSet<uint> m_BuffedUidMap = new HashSet<uint>();
	private Actor m_MomActor;


	public MonsterSkill(ProtoData.BossSkillInfo Info, Actor MomActor)
	{
		m_SkillID[0] = Info.m_ActiveSkill1;
		m_SkillID[1] = Info.m_ActiveSkill2;
		m_SkillID[2] = Info.m_ActiveSkill3;

		m_BuffID[0] = Info.m_BuffSkill1;
		m_BuffID[1] = Info.m_BuffSkill2;
		m_BuffID[2] = Info.m_BuffSkill3;

		ProtoData.SkillProtoInfo MainSkillProto = ProtoData.SummonsSkillProto.GetInfo(m_SkillID[0]);

		// SubMainSkill becomes true only when the main skill's proto has type 20 and the second
		// skill ID is positive.
		if (MainSkillProto.m_Type == 20)
		{
			if(m_SkillID[1] >0)
			{
				m_bSubMainSkill = true;
			}
		}
		m_MomActor = MomActor;
	}


	public int[] BuffIDList
	{
		get
		{
			return m_BuffID;
		}
	}

	public int[] SkillIDList
	{
		get
		{
			return m_SkillID;
		}
	}

	public bool SubMainSkill
	{
		get
		{
			return m_bSubMainSkill;
		}
	}

	public void ClearBuffedUID(){
		this.m_BuffedUidMap.Clear();
	}

	public void GiveBuff(int skillID,Actor TargetActor)
	{
		// Only hits from the first active skill grant buffs; hits from any other skill return at
		// once.
		if(skillID != m_SkillID[0])
			return;

		if(m_BuffedUidMap.Contains(TargetActor.uid) == false)
		{
			for(int i=0;i<3;++i)
			{
				if(m_BuffID[i] != 0)
				{
					// Outside town each buff is sent to the target as a message carrying the
					// owner's UID, or 0 when there is no owner; in town the buff is added
					// directly.
					if(ZenriMexMgr.ModeID != ClientMode.InTown)
					{
						TargetActor.Send((ushort)111,ZenriMex.Target.SELF, new object[]{m_BuffID[i], Buff.MakeBuffID(),false,false,(m_MomActor !=null) ? m_MomActor.uid:(uint)0});
					}
					else
					{
						TargetActor.AddBuff(m_BuffID[i],Buff.MakeBuffID(),false,false,m_MomActor);
					}
				}
			}
			// The UID is recorded after the loop, so a second hit on the same target adds nothing.
			m_BuffedUidMap.Add(TargetActor.uid);
		}
	}

	public void DoHitMotion(Actor TargetActor)
	{

	}

}
