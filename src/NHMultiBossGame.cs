/*
 * Runs a co-op boss stage whose actors the server creates and keeps in step. Start drives the
 * sequence: reset the HUD, wait for the level load, and build the level in InitLevel (boss IDs,
 * stage set, path graph, then every party member's character). It then reports load end to the
 * server and waits for the all-ready message before the boss intro. m_Characters holds every party
 * character, human or AI, and defeat checks, end-of-game handling and the HUD party list all read
 * it. A reconnect message reruns a server sync that removes actors the server no longer lists and
 * recreates the ones it lists but the client lacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZenriMex;

public abstract class NHMultiBossGame : NHBaseBossGame 
{	
	protected int m_BossStageSetID;
	protected uint m_BossAnObjcetID;
	protected NHScenarioHUD multigameHUD;

	protected List<CharacterControl> m_Characters = new List<CharacterControl>();
	protected override uint bossAnObjcetID { get { return m_BossAnObjcetID; } }

	// it need for progress after LevelLoad...
	private bool isAllReadyEnd = false;

	#region Message Receiver
	public override bool GameMessageProc(eGameMessage messageType, object arg1, object arg2)
	{
		switch (messageType)
		{
		case eGameMessage.CharacterControlDestroy:
			{
				foreach (CharacterControl target in m_Characters)
				{
					// arg1 must be a boxed uint uid, or the unboxing cast throws. The break right
					// after Remove keeps the foreach from moving on over the changed list.
					if (target.ADO.uid == (uint)arg1)
					{
						m_Characters.Remove(target);
						break;
					}
				}
				// Called for every destroy message, whether a uid matched or not, because losing a
				// character can leave only dead or bot characters.
				CheckDefeat();
			}
			return true;

		case eGameMessage.Reconnected:
			{
				// Stopping by name first means a second reconnect restarts the sync instead of
				// running two at once.
				StopCoroutine("ReconnectProcess");
				StartCoroutine("ReconnectProcess");
			}
			return true;
		// LoadLevelEnd polls the flag set here, and AIPlyaerActive messages are dropped until it
		// is true.
		case eGameMessage.MultiPlayerAllReady:
			{
				isAllReadyEnd = true;
			}
			return true;

		case eGameMessage.AIPlyaerActive:
			{
				if (false == isAllReadyEnd)
					return true;

				//AI Act
				foreach (CharacterControl cc in m_Characters)
				{
					if (cc == null)
						continue;

					if (cc.ai != null)
					{
						// Only characters that have an ai component are switched to Idle; null
						// entries are skipped.
						cc.ChangeState(eActorStateID.Idle);
					}
				}

			}
			return true;
		}
		return base.GameMessageProc(messageType, arg1, arg2);
	}
	#endregion

	#region Unity
	protected override void Awake()
	{
		//Already Singletone GameController, Remove for Multi Create a Character!
		if (NHGameController.instance != null)
		{
			// Another game controller already exists, so this copy removes itself before
			// base.Awake runs.
			GameObject.DestroyImmediate(this.gameObject);
			return;
		}

		base.Awake();

		if (NHMessageObjectManager.Instance != null)
		{
			NHMessageObjectManager msgMgr = NHMessageObjectManager.Instance;
			msgMgr.SubscribeToMessage(eGameMessage.CharacterControlDestroy, this);
			msgMgr.SubscribeToMessage(eGameMessage.MultiPlayerAllReady, this);
			msgMgr.SubscribeToMessage(eGameMessage.AIPlyaerActive, this);
		}

	}
	protected IEnumerator Start()
	{
		ResetGame();

		while (!NHLevelTransaction.Instance.IsLoadingIdle)
            yield return null;


		// StartGame on Client
		yield return StartCoroutine(StartGame());

		// Garbage is collected after the level is built and before load end is reported, so the
		// collection pause comes before play starts.
		System.GC.Collect();

		//ZenriMex
		ArdorServerCaller.Instance.C2S_LevelLoadEnd();

		// waiting for all ready...
		yield return StartCoroutine(LoadLevelEnd());

		// The fade-in happens only after every client is ready and the boss intro has started.
		NHLevelTransaction.FadeIn(null);
	}
	#endregion 

	#region Game Progress manage
	protected override void SetCharacter()
	{
		stageID = ZenriMexMgr.StageID;

		UserStatInfo userInfo = ArdorServer.MyUser.ToCharacterStatInfo(eDeckType.PVE);
		characterKindType = (eCharacterKind)userInfo.m_KindID;

		costumeID = ArdorServer.MyUser.MainCharacter.costumeID;		
		localGameMode = false;
		characterTeamIDType = eTeamID.Blue;

		User me = ArdorServer.MyUser;
		characterLevel = me.Level;
	}

	/// <summary>
	/// 고유게임처리
	/// 다른 정보들은 MultiPlayer에 있으니,
	/// GameSpecific 한 초기화만 하면 댐
	/// 
	/// 옛날에 처리한거니, NHCharacterManager는 건들이지 말자!
	/// </summary>
	protected override void ResetGame()
	{
		base.ResetGame();

		// multigameHUD keeps the scenario-specific view of gameHUD, which InitLevel later uses to
		// fill the party list.
		multigameHUD = gameHUD as NHScenarioHUD;
		multigameHUD.LoadPartyUserInfo();
	}

	protected override IEnumerator StartGame()
	{
		yield return StartCoroutine(base.StartGame());
	}

	protected override IEnumerator InitLevel()
	{
		// Waits until the monster list or an error code arrives; only the first stage set ID and
		// the first object ID are kept, as the boss's.
		yield return NHNet.Request(
			"C2S_MonsterGenListReq",
			new object[] { (byte)1 }
		).OnReceived((SRFCID, parameters) =>
		{
			switch (SRFCID)
			{
				case S2CMethodPacketID._S2C_MonsterGenListAck:
					{
						NHAsyncServerCaller.Params_S2C_MonsterGenListAck ack =
							parameters as NHAsyncServerCaller.Params_S2C_MonsterGenListAck;

						m_BossStageSetID = ack.StageSetIDs[0];
						m_BossAnObjcetID = ack.AnObjectIDs[0];
					}
					return NHNet.eWait.Stop;
				case S2CMethodPacketID._S2C_ErrCode:
					return NHNet.eWait.Stop;
				default:
					return NHNet.eWait.Continue;
			}
		});

		InitRoute(1);
		LoadStageSet(1);
		
		// 지형 생성후 graph를 Update하기 위해 길찾기 그래프를 새로 갱신해줌.
		AstarPath.active.Scan(); 

		// Boss and skill-object actors already spawned by the stage set are put into NPC group 1.
		LinkedList<Actor>.Enumerator iter = Actor.ActorListIter;
		while (iter.MoveNext())
		{
			Actor actor = iter.Current;
			if (actor.actorType == eActorType.Boss ||
				actor.actorType == eActorType.SkillObject)
			{
				actor.GroupID = 1;
				NpcGroup.AddActor(1, actor);
			}
		}


		Transform startPoint = GetStartPoint(1);

        yield return NHNet.Request(
			"C2S_CreatePlayerActor",
			new object[] { startPoint.position }
		).OnReceived((SRFCID, parameters) =>
		{
			switch (SRFCID)
			{
				case S2CMethodPacketID._S2C_CreatePlayerActor:
					CreatePlayerActor(parameters);
					// The count is checked only when a player packet arrives, and AI characters
					// count too. For example, with three characters already listed, the next
					// player packet makes four and ends the wait, while AI packets never end it.
					return (m_Characters.Count < 4) ?
						NHNet.eWait.Continue :
						NHNet.eWait.Stop;
				case S2CMethodPacketID._S2C_CreateAiPlayerActor:
					CreateAIPlayerActor(parameters);
					return NHNet.eWait.Continue;
				default:
					return NHNet.eWait.Continue;
			}
		});

		//adjust name
		multigameHUD.InitPartyUserInfo(m_Characters);

		yield return null;
	}

	private void CreateAIPlayerActor(object parameters)
	{
		NHAsyncServerCaller.Params_S2C_CreateAiPlayerActor ack = parameters as NHAsyncServerCaller.Params_S2C_CreateAiPlayerActor;

		CharacterControl cc = NHCharacterManager.Instance.CreateAICharacter(new UserStatInfo(ack.StatInfo),
			ack.AnObjectID, ack.Pos, ack.OwnerPlayerID, eTeamID.Blue);

		cc.myTransform.parent = this.transform;
		m_Characters.Add(cc);
	}

	private void CreatePlayerActor(object parameters)
	{
		NHAsyncServerCaller.Params_S2C_CreatePlayerActor ack = parameters as NHAsyncServerCaller.Params_S2C_CreatePlayerActor;

		CharacterControl cc = NHCharacterManager.Instance.CreateCharacter(new UserStatInfo(ack.StatInfo),
			ack.AnObjectID, ack.Pos, ack.OwnerPlayerID, eTeamID.Blue, false);

		cc.myTransform.parent = this.transform;

		// Only the character owned by this client becomes character, the one that LoadLevelEnd
		// turns toward the boss.
		if (ZenriMexMgr.MyPlayerID == ack.OwnerPlayerID)
			character = cc;

		m_Characters.Add(cc);
	}

	protected IEnumerator LoadLevelEnd()
	{
		// Blocks until the MultiPlayerAllReady message sets the flag.
		while (!isAllReadyEnd)
			yield return null;

		//Boss
		if (bossSpawner != null)
		{
			gameHUD.InitBossHP(bossSpawner.LastSpawnedActor as Npc, bossSpawner.bossInfo.bossHPBarCount);
			gameHUD.ShowBossHPBar();

			Npc boss = bossSpawner.LastSpawnedActor as Npc;
			this.ChangeState("BossIntro", boss);

            // Reference Change!
			Vector3 direction = boss.myTransform.position - character.myTransform.position;
			// Turns the local character to face the boss's current position.
			Quaternion rotation = Quaternion.LookRotation(direction);
			character.SetRotation(rotation);
		}
	}
	#endregion

	#region Handling Events
	protected override void OnActorDeath(Actor victim)
	{
		if (isGameEnd)
			return;

		Npc victimAsNpc = victim as Npc;

		// Stays 0 for victims that are not Npc, and such victims are not added to deathMonsterIDs.
		int monsterId = 0;
		if (victimAsNpc != null)
		{
			monsterId = victimAsNpc.monsterID;
			deathMonsterIDs.Add(monsterId);
		}

		if (victim.actorType == eActorType.Boss)
		{
			ChangeState("BossDeath", victim);
			killedBossID = monsterId;

			KillAllEnemy();
		}
		else if (victim.actorType == eActorType.PC)
		{
			// Cannot Tracking who is the last CC, 
			// so, We need check All PCs dead.
			CheckDefeat();
		}
	}

	private void CheckDefeat()
	{
		if (isGameEnd)
			return;

		// Bots are ignored and null entries skipped, so the game is lost once every human
		// character is in Die; an empty list also counts as all dead.
		bool isAllDead = true;
		foreach (CharacterControl cc in m_Characters)
		{
			if (cc == null)
				continue;

			if (cc.CurStateID != eActorStateID.Die && cc.m_bBot == false)
			{
				isAllDead = false;
				break;
			}
		}

		if (isAllDead)
		{
			EndGame(eGameEnd.Defeat);
			killedBossID = 0;
		}
	}

	protected override void EndGame(eGameEnd type)
	{
		base.EndGame(type);

		foreach (CharacterControl cc in m_Characters)
		{
			if (cc == null)
				continue;

			// Bot AI is stopped whenever the game ends. On defeat bots are also forced into Die,
			// since CheckDefeat ends the game without waiting for them.
			if (cc.m_bBot == true)
			{
				cc.ai.StopAI(true);

				if (type == eGameEnd.Defeat)
				{
					cc.ChangeState(eActorStateID.Die);
				}
			}
		}
	}
	#endregion

	#region Reconnect Logic( Client - Server Refreshing Logic)
	private IEnumerator ReconnectProcess()
	{
		// The monster list ack refreshes the boss IDs but keeps the request waiting; only the
		// reconnect ack ends it.
		yield return NHNet.Request(
			"C2S_InGameReconnect",
			new object[] { (byte)1 }
		).OnReceived((SRFCID, parameters) =>
		{
			switch (SRFCID)
			{
				case S2CMethodPacketID._S2C_MonsterGenListAck:
					{
						NHAsyncServerCaller.Params_S2C_MonsterGenListAck ack =
							parameters as NHAsyncServerCaller.Params_S2C_MonsterGenListAck;

						m_BossStageSetID = ack.StageSetIDs[0];
						m_BossAnObjcetID = ack.AnObjectIDs[0];
					}
					return NHNet.eWait.Continue;
				case S2CMethodPacketID._S2C_InGameReconnect:
					return NHNet.eWait.Stop;
				default:
					return NHNet.eWait.Continue;
			}
		});

		List<uint> recvUIDs = new List<uint>();
		yield return NHNet.Request("C2S_ActorUIDsReq", new object[0]
		).OnReceived((SRFCID, parameters) =>
		{
			if (SRFCID == S2CMethodPacketID._S2C_ActorUIDs)
			{
				NHAsyncServerCaller.Params_S2C_ActorUIDs ack =
					parameters as NHAsyncServerCaller.Params_S2C_ActorUIDs;

				recvUIDs.AddRange(ack.UIDs);
				return NHNet.eWait.Stop;
			}
			return NHNet.eWait.Continue;
		});

		// Uses the server's uid list to remove stale client actors and to collect the uids the
		// client still needs.
		List<uint> notEnableActorIDs = FixActor(recvUIDs);

		// Recover Actor Type Again!
		if (notEnableActorIDs.Count > 0)
		{
			// Missing actors are recreated from server data until the end-of-list packet; only
			// player and AI player packets are handled.
			yield return NHNet.Request(
				"C2S_CreatedActorInfoReq",
				new object[] { notEnableActorIDs.ToArray() }
			).OnReceived((SRFCID, parameters) =>
			{
				switch (SRFCID)
				{
					case S2CMethodPacketID._S2C_CreatePlayerActor:
						CreatePlayerActor(parameters);
						return NHNet.eWait.Continue;
					case S2CMethodPacketID._S2C_CreateAiPlayerActor:
						CreateAIPlayerActor(parameters);
						return NHNet.eWait.Continue;
					case S2CMethodPacketID._S2C_EndActorInfo:
						return NHNet.eWait.Stop;
					default:
						return NHNet.eWait.Continue;
				}
			});
		}
	}

	//return uid, whose actor does not exist.
	private List<uint> FixActor(List<uint> recvUIDs)
	{
		List<uint> retNotEnableActorIDs = new List<uint>();

		//Server - Client Copy
		foreach (uint serverActorUid in recvUIDs)
		{
			if (Actor.FIndActor(serverActorUid) == null)
			{
				retNotEnableActorIDs.Add(serverActorUid);
			}
		}

		//Kill Client Not Alive Actor
		List<uint> destroyDoubt = new List<uint>();
		// Stale uids are only collected during this enumeration; death handling and destruction
		// happen in the loop below.
		LinkedList<Actor>.Enumerator iter = Actor.ActorListIter;
		while (iter.MoveNext())
		{
			Actor clientActor = iter.Current;
			if (!recvUIDs.Contains(clientActor.uid))
			{
				//may destroy
				destroyDoubt.Add(clientActor.uid);
			}
		}

		foreach (uint doubtActorUid in destroyDoubt)
		{
			Actor target = Actor.FIndActor(doubtActorUid);
			if (target != null)
			{
				// OnActorDeath runs before Destroy, so a removed boss or player still goes through
				// the boss-kill or defeat handling.
				OnActorDeath(target);
				Destroy(target.gameObject);
			}
		}

		return retNotEnableActorIDs;
	}
	#endregion
};
