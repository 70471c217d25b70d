/*
 * Keeps a static map of actors by group id so that, on the host, a target seen by one member is
 * handed to every member of the group. Lists persist until ReleaseGroup clears each list and then
 * the map.
 */
using System.Collections.Generic;

public static class NpcGroup
{
	private static Dictionary<ushort,List<Actor>> m_NpcGroupMap = new Dictionary<ushort,List<Actor>>();

	public static void ReleaseGroup()
	{
		foreach(KeyValuePair<ushort,List<Actor>> item in m_NpcGroupMap)
		{
			item.Value.Clear();
		}
		
		m_NpcGroupMap.Clear();
	}

	public static void AddActor(ushort GroupID,Actor a)
	{
		// Group 0 and TreasureBox actors are never registered. Calling this twice adds the actor
		// twice.
		if(GroupID == 0 || a is TreasureBox)
            return;
			
		if(m_NpcGroupMap.ContainsKey(GroupID) == false)
			m_NpcGroupMap.Add(GroupID , new List<Actor>());

		m_NpcGroupMap[GroupID].Add(a);
	}
	
	public static void DelActor(ushort GroupID,Actor a)
	{
		List<Actor> values = null;
		if(m_NpcGroupMap.TryGetValue(GroupID,out values) == true)
		{
			values.Remove(a);
		}
	}

	public static void SetOnTargetState(ushort GroupID,Actor OwnerActor,Actor ActionTarget)
	{
        if(ZenriMex.ZenriMexMgr.IsHost)
        {
		    List<Actor> values = null;
    		if(m_NpcGroupMap.TryGetValue(GroupID, out values) == true)
    		{
    			// If the owner is registered, it is alerted along with the rest of its group.
    			for (int i = 0, iMax = values.Count; i < iMax; ++i)
    			{
    				DoPlayerDectact(values[i], ActionTarget);
    			}
    		}
    		else
    		{
    			// When there is no group entry, for example for id 0, only the owner is alerted.
    			DoPlayerDectact(OwnerActor, ActionTarget);
    		}
        }
	}
	
	static private void DoPlayerDectact(Actor OwnerActor, Actor ActionTarget)
    {
        // Idle actors get the target and switch to OnTarget, and FSMIdle NPCs hand it to their ai.
        // Actors in any other state are left as they are.
        if (OwnerActor.CurStateID == eActorStateID.Idle)
        {
            OwnerActor.m_ActionTarget = ActionTarget;
            OwnerActor.ChangeState(eActorStateID.OnTarget);
        }
        else if (OwnerActor.CurStateID == eActorStateID.FSMIdle)
        {
            Npc npc = OwnerActor as Npc;
            if(npc != null && npc.ai != null)
            {
                npc.ai.SetTarget(ActionTarget.gameObject);
                npc.ai.DoStartBattle();
            }
        }
    }
}
