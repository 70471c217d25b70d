/*
 * Rebuilds the current floor after a reconnect. Unlike a normal gate-on it keeps the floor number,
 * skips the base setup, clears the action target, and generates dungeon, teleport and monsters
 * synchronously before calling OnMapGenComplete directly.
 */
using UnityEngine;
using ZenriMex;

public class CharReconnectGateOnState : CharGateOnState
{
    public CharReconnectGateOnState()
    {
    }

    public override eActorStateID GetStateID()
    {
        return eActorStateID.ReconnectGateOn;
    }

    public override void InitState(eActorStateID oldState)
    {
		m_bBossApear = false;
		m_Control.rvoController.StopMoving();
		m_bPlayedAnim = false;
		
		m_Control.m_ActionTarget = null;
		
		if(m_Control.isMine)
		{
			UIStateMachine.StaticUIMachine.BlackScreen(true);
		}
		
		// A network-owned actor that is not the local character syncs right away, before any floor
		// data exists.
		if(m_Control.ADO.isMine && !m_Control.isMine)
			SendStateSync();
		
		if(m_Control.isMine)
		{
			DungeonMgr.GenerateDungeon(m_Control.m_FloorPos);
			m_Control.TeleportPosOnGateState = DungeonMgr.GetCurFloorStarPos(m_Control.m_FloorPos);
			
			if(m_Control.ADO.isMine)
				SendStateSync();
			
			m_Control.rvoController.IterPolationOff();
			m_Control.rvoController.Teleport(m_Control.TeleportPosOnGateState);
			m_Control.rvoController.StopMoving();
			
			DungeonMgr.GenerateMonster(m_Control.m_FloorPos);
			
			OnMapGenComplete();
		}
    }

    public override void SendStateSync()
    {
		object[] param = new object[4];
		param[0] = m_Control.myTransform.position;
		param[1] = m_Control.TeleportPosOnGateState;
		param[2] = m_Control.NowHP;
		// Adds the floor number to the gate-on fields so the server receives which floor is being
		// rebuilt.
		param[3] = m_Control.m_FloorPos;
		
		m_Control.ADO.Send((ushort)eActorSRFC.SyncState, Target.Server, (int)GetStateID(), param);
    }
}
