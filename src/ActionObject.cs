/*
 * Base for map objects; on Start only the host registers the object with the server, so subclasses
 * overriding Start must call base.Start.
 */
using UnityEngine;
using ZenriMex;

public abstract class ActionObject : ADBehaviour
{
	public int m_MapObjcetID;
	protected float m_DelayWorkSec;

	public abstract void DoWork(float WorkDelay);
	public abstract void SetMapObjectID(int ID);

	protected virtual void Start()
	{
		if(ZenriMexMgr.IsHost)
		{
            ArdorServerCaller.Instance.C2S_RegMapObjcet(uid, m_MapObjcetID, transform.position, DungeonMgr.GenMonsterFloor, eTeamID.None);
        }
	}
}
