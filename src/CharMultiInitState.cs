/*
 * Holds a character in a waiting state at the start of a multiplayer game. On entry, the local
 * character with no ai builds the floor-1 dungeon, reports load completion and shows a wait popup.
 * Per-update control is empty, and OnPlayerAllReady moves the character on. Leaving the state
 * hides the popup and binds the camera and the GameMgr player to the local character.
 */
using UnityEngine;
using ZenriMex;

public class CharMultiInitState : CharIdleState {
	public override eActorStateID GetStateID ()
	{
		return eActorStateID.CharMultiInit;
	}

    public override void InitState(eActorStateID oldState)
	{
		if(m_Control.isMine && m_Control.ai == null)
		{
			DungeonMgr.GenerateDungeon(1);
			DungeonMgr.GenerateMonster(1);
			ArdorServerCaller.Instance.C2S_LevelLoadEnd();
				
			if(UIStateMachine.StaticUIMachine.GameUI != null)
				UIStateMachine.StaticUIMachine.GameUI.MultiWaitPopup(true);
		}
		
		base.InitState(oldState);
	}
	
	public override void ChaUserControlUpdate ()
	{
	}
	
	public override void OnDestroy (eActorStateID changingState)
	{
		if(UIStateMachine.StaticUIMachine.GameUI != null)
			UIStateMachine.StaticUIMachine.GameUI.MultiWaitPopup(false);
		
		if(m_Control.isMine && m_Control.ai == null)
		{
			m_Control.m_MainCamera.target = m_Control;
			if(GameMgr.Instance) GameMgr.Instance.player = m_Control;
		}

		if(m_Control.isMine)
		{
			if(m_Control.m_CurControlMode ==ControlMode.Auto ||
				m_Control.m_CurControlMode == ControlMode.DPad)
			{
				if(ZenriMexMgr.ModeID != ClientMode.InTown && 
					m_Control.ai == null	 && 
					PathArrow.instance != null)
				{ 
					PathArrow.instance.ActiveArrow(m_Control, m_Control.m_CurControlMode ==ControlMode.Auto? false:true);
				}
			}
		}
	}
	
	public void OnPlayerAllReady()
	{
		if(m_Control.isMine)
		{
			// In a boss game the owner stays in this state under the boss intro camera; in any
			// other game it moves to DelayControlIdle.
			if(ZenriMexMgr.gameOpenType == eGameOpenType.BossGame)
			{
				SingletonUtil<CameraMgr>.Instance.CameraActorChange(CameraMgr.eCameraActor.BossIntro);
				Actor boss = Actor.FindBoss();
				if(boss != null)
				{
					GameMgr.Instance.SetBossGuide(boss);
				}
			}
			else
			{
				m_Control.ChangeState(eActorStateID.DelayControlIdle);
			}
		}
	}
	
	
}
