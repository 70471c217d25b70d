using UnityEngine;
using ZenriMex;

/// <summary>
/// Turret set down by a character's turret skill (ZenriMexMgr.CreateTurret). It stays where it is
/// and attacks enemies in range (the rooted attack state). Attacks on the turret are answered by
/// going for the character that set it down (momActor).
/// </summary>
public class Turret : NpcControl3D
{
	Actor m_MomActor = null;
	bool m_bCri = false;

	/// <summary>The character that set the turret down.</summary>
	public Actor momActor
	{
		get { return m_MomActor; }
	}

	/// <summary>The skill that created the turret was a critical hit.</summary>
	public bool isCri
	{
		get { return m_bCri; }
	}

	protected override void Awake()
	{
		base.Awake();

		// A turret never moves: its idle and chase states are the rooted attack.
		AddState(eActorStateID.Idle,		new NpcUnmovableState());
		AddState(eActorStateID.OnTarget,	new NpcUnmovableState());
	}

	public override void InitActor(ActorStat Stat, ushort GroupID, byte GenFloor, int TableID, ZenriMexObjectType NetObjType, eTeamID teamID, uint CreatorUID, int SkillID = 0, int SlotNo = -1)
	{
		base.InitActor(Stat, GroupID, GenFloor, TableID, NetObjType, teamID, CreatorUID, SkillID, SlotNo);

		m_MomActor = FIndActor(CreatorUID);
		if (m_MomActor != null)
			this.teamID = m_MomActor.teamID;
	}

	public void SetCri(bool bCri)
	{
		m_bCri = bCri;
	}
}
