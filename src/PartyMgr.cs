using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player characters of the party in a dungeon (taken from Actor's PC list). While bUpdate is
/// set, GameMgr calls FrameUpdate every frame to refresh the list of living members.
/// </summary>
[Serializable]
public class PartyMgr
{
	public bool bUpdate = true;

	List<CharacterControl> m_LiveMembers = new List<CharacterControl>();

	public void FrameUpdate()
	{
		m_LiveMembers.Clear();

		LinkedList<Actor>.Enumerator iter = Actor.PCListIter;
		while (iter.MoveNext())
		{
			CharacterControl member = iter.Current as CharacterControl;
			if (member != null && member.NowHP > 0)
				m_LiveMembers.Add(member);
		}
	}

	/// <summary>The living member with the most HP, or null.</summary>
	public CharacterControl GetMostHPCharacter()
	{
		FrameUpdate();

		CharacterControl most = null;
		for (int i = 0; i < m_LiveMembers.Count; ++i)
		{
			if (most == null || m_LiveMembers[i].NowHP > most.NowHP)
				most = m_LiveMembers[i];
		}
		return most;
	}

	/// <summary>
	/// Position of the living member nearest to pos; pos itself when nobody is alive.
	/// </summary>
	public Vector3 GetNearCharacterPos(Vector3 pos)
	{
		FrameUpdate();

		Vector3 nearPos = pos;
		float nearSqrDist = float.MaxValue;
		for (int i = 0; i < m_LiveMembers.Count; ++i)
		{
			Vector3 memberPos = m_LiveMembers[i].myTransform.position;
			float sqrDist = (memberPos - pos).sqrMagnitude;
			if (sqrDist < nearSqrDist)
			{
				nearSqrDist = sqrDist;
				nearPos = memberPos;
			}
		}
		return nearPos;
	}
}
