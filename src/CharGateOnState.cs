/*
 * Moves a character to the next dungeon floor. Entering raises the floor counter, blacks out the
 * owner's screen and starts a coroutine that builds the floor, teleports the owner to its start
 * and spawns monsters one frame later. OnMapGenComplete then chooses a scripted boss meeting, a
 * boss guide with intro camera, or a delayed return to control. Leaving turns enemies toward the
 * arrival point and fades back in unless the boss event took over.
 */
using UnityEngine;
using System.Collections;
using ZenriMex;

public class CharGateOnState : CharIdleState
{
	/// <summary>
	/// Set when OnMapGenComplete starts the boss-meeting event, so OnDestroy leaves the screen fade
	/// to that event.
	/// </summary>
	protected bool			m_bBossApear;
	
    public CharGateOnState()
    {
    }

    public override eActorStateID GetStateID()
    {
        return eActorStateID.GateOn;
    }

    public override void InitState(eActorStateID oldState)
    {
		// Raised before generation, so DoGenDungeon builds the following floor; floor 2 becomes 3.
		m_Control.m_FloorPos++;
		
		m_bBossApear = false;
		
		if(m_Control.isMine)
		{
			UIStateMachine.StaticUIMachine.BlackScreen(true);
		}
		
		base.InitState(oldState);
		
		m_Control.StartCoroutine(DoGenDungeon());
    }

    public override void OnDestroy(eActorStateID changingState)
    {
		if(m_Control.isMine)
		{
			System.GC.Collect();
			
			System.Collections.Generic.LinkedList<Actor>.Enumerator it = Actor.ActorListIter;
			while (it.MoveNext())
			{
				Actor enemy = it.Current;
				
				// Bosses, keeps and monsters are turned to face the point where the player
				// arrived.
				if((enemy.actorType == eActorType.Boss) || (enemy.actorType == eActorType.Keep) || (enemy.actorType == eActorType.Monster))
					enemy.myTransform.forward = Vector3.Normalize(m_Control.TeleportPosOnGateState - enemy.myTransform.position);
			}
			
			if(m_Control.isMine == true && m_bBossApear == false)
			{
				UIStateMachine.StaticUIMachine.GameUI.fadeT = 1.0f;
				UIStateMachine.StaticUIMachine.FadeIn(false);
			}
		}

		// An auto-mode character without its own AI hands control back to auto-hunt with the saved
		// setting.
		if ((m_Control.m_CurControlMode == ControlMode.Auto) && (m_Control.ai == null) )
		{
			GameMgr.Instance.SetAutoHunt(GlobalData.Instance.m_Auto);
		}
    }
	
	public override void SendStateSync()
	{
		object[] param = new object[3];
		param[0] = m_Control.myTransform.position;
		param[1] = m_Control.TeleportPosOnGateState;
		param[2] = m_Control.NowHP;
		
		m_Control.ADO.Send((ushort)eActorSRFC.SyncState, Target.Server, (int)GetStateID(), param);
	}
	
	protected virtual IEnumerator DoGenDungeon()
	{
		// Generation runs on the next frame, after InitState has returned.
		yield return null;
		
		if(m_Control.isMine)
		{
			DungeonMgr.GenerateDungeon(m_Control.m_FloorPos);
			// The start position is stored on the control so SendStateSync and OnDestroy use the
			// same arrival point.
			m_Control.TeleportPosOnGateState = DungeonMgr.GetCurFloorStarPos(m_Control.m_FloorPos);
			
			m_Control.rvoController.IterPolationOff();
			m_Control.rvoController.Teleport(m_Control.TeleportPosOnGateState);
			m_Control.rvoController.StopMoving();
			
			DungeonMgr.GenerateMonster(m_Control.m_FloorPos);
			
			if(ZenriMexMgr.isMultiGame)
			{
				GameMgr.Instance.SetBotWarp();
			}
		}
		
		// On the host, any live summon is sent a Death message when the floor changes.
		if(m_Control.m_LiveSummon != null)
		{
			if(ZenriMexMgr.IsHost == true)
				m_Control.m_LiveSummon.Send((ushort)eActorSRFC.Death, Target.Server);
		}
	}
	
	public override void ChaUserControlUpdate ()
	{
	}
	
	public virtual void OnMapGenComplete()
	{
        Actor boss = Actor.FindBoss();
		
		if(boss != null)
		{
			// With a boss and a running game FSM, the scripted meeting takes over: black fade,
			// scenario flag, event index 2, the current BGM clip kept as base, then the OnBossMeet
			// event.
			if(GameMgr.Instance.m_Fsm != null)
			{
				m_bBossApear = true;
				
				UIStateMachine.StaticUIMachine.FadeWidget.color = Color.black;
				UIStateMachine.StaticUIMachine.FadeWidget.gameObject.SetActive(true);
				GlobalData.Instance.m_bScenario = true;
				GameMgr.Instance.m_bBossMeetEvent = true;
				GameMgr.Instance.m_EventIdx = 2;
				Actor.ControlActor.FadeAllNow(true);
				
				BGMPlayer.instance.m_BaseAudioClip = BGMPlayer.instance.m_AudioClip;
				
				GameMgr.Instance.m_Fsm.SendEvent("OnBossMeet");
				
				return;
			}
			
			if(m_Control.isMine)
			{
				GameMgr.Instance.SetBossGuide(boss);
			    SingletonUtil<CameraMgr>.Instance.CameraActorChange(CameraMgr.eCameraActor.BossIntro);
			}
		}
		else
		{
			// No boss on this floor, so the owner moves on to DelayControlIdle.
			if(m_Control.isMine)
				m_Control.ChangeState(eActorStateID.DelayControlIdle);
		}
	}
	
	public override void OnTargetReached ()
	{
	}
}
