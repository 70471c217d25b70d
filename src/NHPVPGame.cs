/*
 * Runs a match between a blue and a red team. Characters announce themselves through game messages
 * and are sorted into the blue and red team lists. These lists then drive HUD setup, camera and
 * attack targeting, AI start and stop, and the win check. In local mode, ResetGame builds both
 * sides from characterInfos: the first three entries become the player's blue side and the last
 * three the opponent's red side. StartGame turns the AI on after one second, each death removes
 * the victim from its list, and when one list empties DelayResult reports the outcome until a
 * result popup appears.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using ZenriMex;

public class NHPVPGame : NHGameController
{
	/// <summary>
	/// Inspector setup for one local-mode character. Its index in summonSkills becomes the deck
	/// slot number.
	/// </summary>
	[ Serializable ]
	public class CharacterInfo
	{
		public eCharacterKind	characterKindType = eCharacterKind.Fighter;
		public int 				costumeID;
		public NHGameController.SummonSkillInfo[]	summonSkills;
	}
	
	/// <summary>
	/// Read only in local mode, which needs exactly six entries: indices 0 to 2 set up the player's
	/// side and 3 to 5 the opponent's.
	/// </summary>
	public NHPVPGame.CharacterInfo[] characterInfos;
	protected NHPVPHud	gameHUD;
	protected bool		m_bWin = false;
	/// <summary>
	/// Living characters per team. CheckPvpEnd removes the dead, so an empty list means that team
	/// has lost.
	/// </summary>
	private List<CharacterControl> m_RedTeamList  = new List<CharacterControl>();
	private List<CharacterControl> m_BlueTeamList = new List<CharacterControl>();
	
	private List<CharacterControl> m_AllList = new List<CharacterControl>();
	
	/// <summary>
	/// The local player gets the experience for this level. redTeamCharacterLevel is passed as the
	/// opponent's level when the local target is registered.
	/// </summary>
	public int blueTeamCharacterLevel = 1;
	public int redTeamCharacterLevel = 1;
	/// <summary>
	/// Handles the six messages Awake subscribes to and passes any other type to the base
	/// controller.
	/// </summary>
	public override bool GameMessageProc(eGameMessage messageType, object arg1, object arg2)
	{
		switch ( messageType )
		{
			case eGameMessage.CharacterInitialized:
			{
				CharacterControl cha = arg1 as CharacterControl;
				if (cha.ai == null)		// PVP 의 캐릭터는 Start 에서 제 AI 를 이미 붙였다 (둘이면 FSM 동작들이 멈춘 첫 것을 잡는다)
					cha.AddAI(true);
				// Any team other than Blue is filed as red.
				if(cha.teamID == eTeamID.Blue)
				{
					m_BlueTeamList.Add(cha);
				}
				else
				{
					m_RedTeamList.Add(cha);
				}
				gameHUD.Init(cha);
				
				return true;
			}
			case eGameMessage.ActorDeath:
			{
				sGMActorDeath deathInfo = (sGMActorDeath)arg1;
				CheckPvpEnd(deathInfo.victim);
				return true;
			}
			// Giving up counts as a loss: the game ends as aborted, all AI stops, and the loss is
			// reported after the usual delay.
			case eGameMessage.PauseGoToTown:
			{
				m_bWin = false;
				EndGame( eGameEnd.Abort );
				ActiveAI(false);
				StartCoroutine( "DelayResult" );
				
				return true;
			}
			case eGameMessage.ResultGoToTown:
			{
				EndPvp();
				return true;
			}
			case eGameMessage.ChangeCameraTargetInPVP:
			{
				// arg1 must be a boxed uint. Unboxing any other type, such as a boxed int, throws
				// InvalidCastException.
				SetCameraTarget( (uint)arg1 );
				return true;
			}
			case eGameMessage.ChangeAttackTargetInPVP:
			{
				SetTarget( (uint)arg1 );
				return true;
			}
			
			default:
				return base.GameMessageProc( messageType, arg1, arg2 );
		}
	}

	protected override void Awake()
	{
		// Only one game controller may exist. A duplicate destroys itself at once, before
		// base.Awake or any subscription runs.
		if ( NHGameController.instance != null )
		{
			GameObject.DestroyImmediate( gameObject );
			return;
		}
		
		base.Awake();
		
		if ( NHMessageObjectManager.Instance != null )
		{
			NHMessageObjectManager	mManager = NHMessageObjectManager.Instance;
			mManager.SubscribeToMessage( eGameMessage.CharacterInitialized, this );
			mManager.SubscribeToMessage( eGameMessage.ActorDeath, this );
			mManager.SubscribeToMessage( eGameMessage.PauseGoToTown, this );
			mManager.SubscribeToMessage( eGameMessage.ResultGoToTown, this );
			mManager.SubscribeToMessage( eGameMessage.ChangeCameraTargetInPVP, this );
			mManager.SubscribeToMessage( eGameMessage.ChangeAttackTargetInPVP, this );
		}

		// Without an open type from ZenriMexMgr, both teams are built locally in ResetGame.
		if ( ZenriMexMgr.gameOpenType == eGameOpenType.None )
		{
			localGameMode = true;
		}
		else
		{
			localGameMode = false;
		}
		
		// The base HUD must be an NHPVPHud; otherwise the as cast leaves gameHUD null.
		gameHUD = baseGameHUD as NHPVPHud;
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		m_RedTeamList.Clear();
		m_RedTeamList = null;
		
		m_BlueTeamList.Clear();
		m_BlueTeamList = null;
		
		// Clears the opponent id that ResetGame sets to 2 in local mode.
		GlobalData.Instance.m_PvpTargetOID = 0;
	}
	
	protected override void ResetGame()
	{
		base.ResetGame();
		
		// The player is always on the blue team.
		characterTeamIDType = eTeamID.Blue;
		
		User m = ArdorServer.MyUser;
		if ( localGameMode == true )
		{
			GlobalData.Instance.m_PvpTargetOID = 2;
			
			UserMock	LocalUser = m as UserMock;
			if(LocalUser != null && characterInfos.Length == 6)
			{
				// Opponent summon table: each of the three red characters owns six consecutive
				// slots, 18 in all.
				PVPSummonsInfo[] m_SummonList = new PVPSummonsInfo[18];
				
				for(int i=0; i<characterInfos.Length; ++i)
				{
					CharacterInfo charInfo = characterInfos[i];
					
					if(i < 3)
					{
						// Each blue entry in turn becomes the main character, gets the experience
						// for blueTeamCharacterLevel and equips its summons into the PVP deck.
						LocalUser.SetMainCharacter(charInfo.characterKindType);
						int m_Exp = TableData<TableUserLevel, DataUserLevel>.Instance.GetLevelExp(blueTeamCharacterLevel);
						LocalUser.SetExp(m_Exp);
						for(int j=0; j<charInfo.summonSkills.Length; ++j)
						{
							NHGameController.SummonSkillInfo skill = charInfo.summonSkills[j];
							
							// A level of zero or below marks an empty slot.
							if(skill.level <= 0)
								continue;
							
							LocalUser.EquipSummons((byte)j, skill.id, skill.level, skill.skillLevel, eDeckType.PVP);
						}
					}
					else
					{
						for(int j =0; j < charInfo.summonSkills.Length; ++j)
						{
							// Red entry i uses slots (i-3)*6 to (i-3)*6+5. For i=4 and j=2 the
							// index is 1*6+2 = 8.
							int Index = (i-3)*6 + j;
							
							NHGameController.SummonSkillInfo skill = charInfo.summonSkills[j];
							
							// The kind is written before the empty-slot check, so even unused
							// slots carry their owner's kind.
							m_SummonList[Index].m_CharKind = (byte)charInfo.characterKindType;
							
							if(skill.level <= 0)
								continue;
							
							m_SummonList[Index].m_DeckSlotNo = (byte)j;
							// The summon's level becomes experience and its skill level becomes
							// skill-up points, both through the level and skill-up tables.
							m_SummonList[Index].m_Exp = TableData<TableUserLevel, DataUserLevel>.Instance.GetLevelExp(skill.level);
							m_SummonList[Index].m_KindID = skill.id;
							m_SummonList[Index].m_GemSlot = 255;
							m_SummonList[Index].m_MaxReinforce = 0;
							m_SummonList[Index].m_SummonsOID = LocalUser.MakeOID();
							m_SummonList[Index].m_Reinforce = 0;
							m_SummonList[Index].m_SkillUpPoint = TableData<TableSummonsSkillup, DataSummonsSkillup>.Instance.ConverToSkillPoint(skill.skillLevel);
						}
					}
				}
				
				// Registers the opponent under id 2 with redTeamCharacterLevel and the 18-slot
				// table, then tells all listeners that local setup is done.
				LocalUser.pvpInfo.AddPVPTargetUserInofoInLocal(GlobalData.Instance.m_PvpTargetOID, redTeamCharacterLevel, m_SummonList);
				
				if(NHMessageObjectManager.Instance != null)
				{
					NHMessageObjectManager.Instance.SendGameMessageToAll( this, eGameMessage.PVPSettingEndInLocal, null, null );
				}
			}
			else
			{
				// Without a mock user or exactly six entries, the method returns here, before the
				// result popups are preloaded.
				return;
			}
		}
		
		// Both result popups are loaded ahead because DelayResult shows one of them.
		NHMonoSingleton<NHGUIManager>.Instance.Preload( NHGUIPopup<NHPopup_ResultPVPGame>.PopupName );
		NHMonoSingleton<NHGUIManager>.Instance.Preload( NHGUIPopup<NHPopup_ResultFailPVPGame>.PopupName );
	}
	
	protected override IEnumerator StartGame()
	{
		// Waits for the base start sequence to finish before marking the game in progress.
		yield return StartCoroutine( base.StartGame() );
		
		isGameProgress = true;
		
		StartCoroutine( DelayStart() );
	}

	/// <summary>
	/// Searches only the blue team. If no uid matches, the camera target becomes null, and the
	/// camera button is shown either way.
	/// </summary>
	public void	SetCameraTarget( uint id )
	{
		CharacterControl Target = null;
		for(int i=0; i<m_BlueTeamList.Count; ++i)
		{
			if(m_BlueTeamList[i].uid == id)
			{
				Target = m_BlueTeamList[i];
				break;
			}
		}
		
		NHMonoSingleton<PvpCamera>.Instance.target = Target;
		gameHUD.SetVisibleCamBtn(true);
	}
	
	/// <summary>
	/// Searches only the red team. If no uid matches, Target stays null and clears every blue
	/// character's forced target.
	/// </summary>
	public void	SetTarget( uint id )
	{
		Actor Target = null;
		for(int i=0; i<m_RedTeamList.Count; ++i)
		{
			if(m_RedTeamList[i].uid == id)
			{
				Target = m_RedTeamList[i];
				break;
			}
		}
		
		// All blue characters share one forced target, so the first stands for the team. An
		// unchanged target skips restarting their battle state.
		if(m_BlueTeamList[0].m_ForcedTarget == Target)
		{
			return;
		}
		
		for(int i=0; i<m_BlueTeamList.Count; ++i)
		{
			m_BlueTeamList[i].m_ForcedTarget = Target;
			m_BlueTeamList[i].ai.SetBattle();
		}
	}
	
	private void	CheckAllPlayerReady()
	{
		int Value = 0;
		Value += m_RedTeamList.Count;
		Value += m_BlueTeamList.Count;
		
		if(Value == 6)
		{
			return;
		}
	}
	
	private void	CheckPvpEnd(Actor actor)
	{
		// Remove does nothing for a character not in the list, so a repeated death report changes
		// no count.
		if(actor.teamID == eTeamID.Red)
		{
			m_RedTeamList.Remove(actor as CharacterControl);
		}
		else
		{
			m_BlueTeamList.Remove(actor as CharacterControl);
		}
		
		int RedTeamCount = m_RedTeamList.Count;
		int BlueTeamCount = m_BlueTeamList.Count;
		
		// A given-up game (PauseGoToTown) has its result, the loss, on its way.
		if( ( RedTeamCount == 0 || BlueTeamCount == 0 ) && !isGameEnd )
		{
			//Result Scene start
			if( RedTeamCount == 0 )
			{
				// Red is checked first, so if both lists empty at once the match still counts as a
				// win.
				m_bWin = true;
			}
			else
			{
				m_bWin = false;
			}
			
			if ( OptionMgr.OptionVibrator ) Handheld.Vibrate();
			
			StartCoroutine( "DelayResult" );
		}
	}
	
	/// <summary>
	/// Waits three seconds, then sends the locally decided outcome and retries every second until a
	/// result reply arrives. The popup follows the server's bWin, not m_bWin.
	/// </summary>
	IEnumerator DelayResult()
	{
		yield return new WaitForSeconds( 3.0f );
		
		bool bRecvResult;
		while ( true )
		{
			bRecvResult = false;			
			
			yield return NHNet.Request( "C2S_PVPResult", m_bWin ).OnReceived( (SRFCID, parameters) =>
			{
				if ( SRFCID == S2CMethodPacketID._S2C_PVPResult )
				{
					NHAsyncServerCaller.Params_S2C_PVPResult	sParameters = parameters as NHAsyncServerCaller.Params_S2C_PVPResult;

					if ( sParameters.bWin )
					{
						NHGUIPopup<NHPopup_ResultPVPGame>.Show();
					}
					else
					{
						NHGUIPopup<NHPopup_ResultFailPVPGame>.Show();
					}

					bRecvResult = true;
					return NHNet.eWait.Stop;
				}

				// Any other reply keeps the request waiting for the result packet.
				return NHNet.eWait.Continue;
			} );

			
			// The callback sets bRecvResult, so the flag is read only after the request's yield
			// has finished.
			if ( bRecvResult == true )
			{
				break;
			}
			
			yield return new WaitForSeconds( 1.0f );			
		}
		
	}
	
	IEnumerator DelayStart()
	{
		yield return new WaitForSeconds( 1.0f );
		
		// Skips starting the AI if the game ended during the delay.
		if ( !isGameEnd )
			ActiveAI(true);
	}
	
	private void	ActiveAI(bool bActive)
	{
		for(int i=0;i<m_BlueTeamList.Count; ++i)
		{
			// StopAI takes the inverse flag, so ActiveAI(true) resumes and ActiveAI(false) stops
			// every character on both teams.
			m_BlueTeamList[i].ai.StopAI(!bActive);
		}
		
		for(int i=0;i<m_RedTeamList.Count; ++i)
		{
			m_RedTeamList[i].ai.StopAI(!bActive);
		}
	}
	
	private void	EndPvp()
	{
		// Enters the town only once, even if ResultGoToTown arrives again.
		if( resultTownEntered == true )
			return;
		
        NHScene_TownUI.SetTownStartLocation(NHScene_TownUI.eStartLocation.PvpGameDungeionView,0);
		ArdorServerCaller.Instance.C2S_EnterTown( eTownType.Normal );
		resultTownEntered = true;
		StartCoroutine( InitializingResultTownEntered() );
	}
}
