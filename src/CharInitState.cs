/*
 * Runs as a character's first state after loading. For the locally owned character, entering it
 * builds the floor-1 dungeon and its monsters, reports load completion to the server and may start
 * the PVE timer; every copy of the character then turns to face the nearest enemy. The per-update
 * check and OnMapGenComplete move the character on to DelayControlIdle once the client mode,
 * finished monster generation, a scenario or a tutorial allow it.
 */
using UnityEngine;
using ZenriMex;

public class CharInitState : CharIdleState {
	
	public override eActorStateID GetStateID ()
	{
		return eActorStateID.CharInit;
	}
	
	public override void InitState(eActorStateID oldState)
	{
		if(m_Control.isMine)
		{
			DungeonMgr.GenerateDungeon(1);
			DungeonMgr.GenerateMonster(1);
			ArdorServerCaller.Instance.C2S_LevelLoadEnd();
			if(ZenriMexMgr.gameOpenType == eGameOpenType.PVE && GameMgr.Instance.m_PveMgr)
			{
				GameMgr.Instance.m_PveMgr.StartPveTime();
			}
		}
		
		Actor enemy = m_Control.FindEnemyByDistance();
		if(enemy)
		{
		    Quaternion look = Quaternion.LookRotation(enemy.transform.position - m_Control.transform.position, Vector3.up);
			// Zeroing x and z leaves a quaternion proportional to the yaw part of the look
			// rotation, so the character turns toward the enemy without tilting.
			look.x = 0.0f;
			look.z = 0.0f;
			m_Control.transform.rotation = look;
	    }
			
		base.InitState(oldState);
	}
	
	public override void ChaUserControlUpdate ()
	{
		if(m_Control.isMine)
		{
			if(ZenriMexMgr.ModeID == ClientMode.InTown || ZenriMexMgr.ModeID == ClientMode.None)
			{
				m_Control.ChangeState(eActorStateID.DelayControlIdle);
				return;
			}
			else if(ZenriMexMgr.ModeID == ClientMode.InGame && ZenriMexMgr.gameOpenType == eGameOpenType.BossGame)
			{
				// This branch does not change state, so the boss intro camera and boss guide are
				// applied again on each call while the state lasts.
				SingletonUtil<CameraMgr>.Instance.CameraActorChange(CameraMgr.eCameraActor.BossIntro);
				Actor boss = Actor.FindBoss();
				if(boss != null)
				{
					GameMgr.Instance.SetBossGuide(boss);
				}	
				return;
			}
			else if(DungeonMgr.bMobGenComplete)
			{
				m_Control.ChangeState(eActorStateID.DelayControlIdle);
				return;
			}
			
		}
		if(GlobalData.Instance.m_bScenario || ZenriMexMgr.gameOpenType == eGameOpenType.TutorialGame) {
			m_Control.ChangeState(eActorStateID.DelayControlIdle);
		}
	}
	
	public override void OnDestroy (eActorStateID changingState)
	{
		if(m_Control.isMine)
		{
		
			if(m_Control.m_CurControlMode ==ControlMode.Auto ||
				m_Control.m_CurControlMode == ControlMode.DPad)
			{
				if(ZenriMexMgr.ModeID != ClientMode.InTown && PathArrow.instance != null)
				{
					PathArrow.instance.ActiveArrow(m_Control, m_Control.m_CurControlMode ==ControlMode.Auto? false:true);
				}
			}
		}
	}
	
	
	public void OnMapGenComplete()
	{
		if(m_Control.isMine)
		{
			m_Control.ChangeState(eActorStateID.DelayControlIdle);
		}
	}
	
}
