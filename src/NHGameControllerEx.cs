/*
 * Acts as the per-stage game controller: Awake subscribes it to a fixed set of game messages,
 * spawns the carrot picker and path arrow prefabs under it, and caches the HUD. GameMessageProc
 * sends each message to a handler, and any message it does not handle falls to the base class.
 * Most skill and summon handlers act only when the attacker is the player's character: they switch
 * summon camera shots, show or hide the summon HUD, hide the chat popup and later restore it, tint
 * the background, and create or destroy ready effects. SetAutoModeType starts or stops the
 * DoAutoSkill coroutine, which casts skills by itself. PauseGame and SetOnPlayMaker each save
 * state on entry and restore it on exit, so their true and false calls must come in pairs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZenriMex;

public class NHGameControllerEx : NHGameController
{
	public GameObject carrotPickPrefab;
	public GameObject pathArrowPrefab;

	public eCharacterKind characterKindType = eCharacterKind.Fighter;
	public int characterLevel = 1;
	public int costumeID = 0;
	public SummonSkillInfo[] summonSkills;

	protected NHGameHUD			gameHUD		= null;
	protected CharacterControl	character	= null;
	protected int		stageID;
	protected NHBackground background	= null;
	/// <summary>
	/// Opaque dark grey that every tinting path in this class applies; RestoreBackgroundColor
	/// undoes it.
	/// </summary>
	protected Color bgColorBySkill = new Color(0.1f, 0.1f, 0.1f, 1.0f);

	/// <summary>
	/// The prev* fields hold state saved by PauseGame or by SetOnPlayMaker(true), and the matching
	/// resume call reads it back.
	/// </summary>
	protected bool prevGameHUDEnabled = false;
	protected eAutoMode prevAutoModeType = eAutoMode.AUTOMODE_MANUAL;
	protected bool prevHPWarningEnabled = false;
	protected bool prevCarrotPickerEnabled = false;
	/// <summary>
	/// Set when a critical skill or a summon hides the chat popup, and cleared once the chat is
	/// shown again, so a later end message cannot reopen a chat the player had closed.
	/// </summary>
	protected bool prevChatVisible = false;
	protected CarrotPicker carrotPicker;
	/// <summary>
	/// Holds the actors that SetOnPlayMaker(true) deactivated. SetOnPlayMaker(false) reactivates
	/// them but does not clear the list, so FindPlayerMakerInactiveBoss still sees them afterwards.
	/// </summary>
	protected List<Actor> playerMakerInactiveActor = new List<Actor>();

	#region Event

	/// <summary>
	/// Returns true for every message listed here, so these messages are treated as consumed even
	/// when the handler does nothing because they concern another actor.
	/// </summary>
	public override bool GameMessageProc(eGameMessage messageType, object arg1, object arg2)
	{
		switch (messageType)
		{
			case eGameMessage.AutoPlayModeChanged:
				OnAutoPlayModeChanged();
				return true;
			case eGameMessage.CharacterInitialized:
				CharacterControl character = arg1 as CharacterControl;
				// Only the controller's own character triggers HUD setup; an initialization
				// message for any other character is swallowed without effect.
				if (this.character == character)
					OnCharacterInitialized();
				return true;
			case eGameMessage.CharacterSkillReadyStart:
				OnCharacterSkillReadyStart((sGMCharacterSkillReadyStart)arg1);
				return true;
			case eGameMessage.CharacterSkillReadyEnd:
				OnCharacterSkillReadyEnd((sGMCharacterSkillReadyEnd)arg1);
				return true;
			case eGameMessage.CharacterSkillStart:
				OnCharacterSkillStart((sGMCharacterSkillStart)arg1);
				return true;
			case eGameMessage.CharacterSkillStartAttackTrigger:
				OnCharacterSkillStartAttackTrigger((sGMCharacterSkillStartAttackTrigger)arg1);
				return true;
			case eGameMessage.CharacterSkillEnd:
				OnCharacterSkillEnd((sGMCharacterSkillEnd)arg1);
				return true;
			case eGameMessage.FSMCharacterSkillStart:
				OnFSMCharacterSkillStart((sGMFSMCharacterSkillStart)arg1);
				return true;
			case eGameMessage.FSMCharacterSkillReadyEnd:
				OnFSMCharacterSkillReadyEnd((sGMFSMCharacterSkillReadyEnd)arg1);
				return true;
			case eGameMessage.FSMCharacterSkillEnd:
				OnFSMCharacterSkillEnd((sGMFSMCharacterSkillEnd)arg1);
				return true;
			case eGameMessage.CharacterOwnSkillStart:
				OnCharacterOwnSkillStart((sGMCharacterOwnSkillStart)arg1);
				return true;
			case eGameMessage.CharacterOwnSkillEnd:
				OnCharacterOwnSkillEnd((sGMCharacterOwnSkillEnd)arg1);
				return true;
			case eGameMessage.LiveSummonGenStart:
				OnLiveSummonGenStart((sGMLiveSummonGenStart)arg1);
				return true;
			case eGameMessage.LiveSummonGenActionEnd:
				OnLiveSummonGenActionEnd((sGMLiveSummonGenActionEnd)arg1);
				return true;
			case eGameMessage.LiveSummonGenEnd:
				OnLiveSummonGenEnd((sGMLiveSummonGenEnd)arg1);
				return true;
			case eGameMessage.NpcSkillReadyStart:
				OnNpcSkillReadyStart((sGMNpcSkillReadyStart)arg1);
				return true;
			case eGameMessage.NpcSkillReadyEnd:
				OnNpcSkillReadyEnd((sGMNpcSkillReadyEnd)arg1);
				return true;
			case eGameMessage.NpcSkillAttackTrigger:
				OnNpcSkillAttackTrigger((sGMNpcSkillAttackTrigger)arg1);
				return true;
			case eGameMessage.NpcSkillEnd:
				OnNpcSkillEnd((sGMNpcSkillEnd)arg1);
				return true;
			case eGameMessage.SkillObjSKillStart:
				OnSkillObjSKillStart((sGMSkillObjSKillStart)arg1);
				return true;
			case eGameMessage.CharacterComboCountChanged:
				OnCharacterComboCountChanged((int)arg1);
				return true;
			case eGameMessage.CharacterComboCountEnd:
				OnCharacterComboEnd((bool)arg1);
				return true;
			case eGameMessage.ActorDamaged:
				OnActorDamaged((sGMActorDamaged)arg1);
				return true;
		}

		// Any message not listed above is left to the base controller.
		return base.GameMessageProc (messageType, arg1, arg2);
	}

	#endregion
	
	protected override void Awake()
	{
		base.Awake();

		// When no message manager exists at this point, none of the handlers below is ever
		// reached.
		if (NHMessageObjectManager.Instance != null)
		{
			NHMessageObjectManager manager = NHMessageObjectManager.Instance;
			manager.SubscribeToMessage( eGameMessage.AutoPlayModeChanged, this );
			manager.SubscribeToMessage( eGameMessage.CharacterInitialized, this );
			manager.SubscribeToMessage( eGameMessage.CharacterSkillReadyStart, this);
			manager.SubscribeToMessage( eGameMessage.CharacterSkillReadyEnd, this);
			manager.SubscribeToMessage( eGameMessage.CharacterSkillStart, this);
			manager.SubscribeToMessage( eGameMessage.CharacterSkillStartAttackTrigger, this);
			manager.SubscribeToMessage( eGameMessage.CharacterSkillEnd, this);
			manager.SubscribeToMessage( eGameMessage.FSMCharacterSkillStart, this);
			manager.SubscribeToMessage( eGameMessage.FSMCharacterSkillReadyEnd, this);
			manager.SubscribeToMessage( eGameMessage.FSMCharacterSkillEnd, this);
			manager.SubscribeToMessage( eGameMessage.CharacterOwnSkillStart, this);
			manager.SubscribeToMessage( eGameMessage.CharacterOwnSkillEnd, this);
			manager.SubscribeToMessage( eGameMessage.LiveSummonGenStart, this);
			manager.SubscribeToMessage( eGameMessage.LiveSummonGenActionEnd, this);
			manager.SubscribeToMessage( eGameMessage.LiveSummonGenEnd, this);
			manager.SubscribeToMessage( eGameMessage.NpcSkillReadyStart, this);
			manager.SubscribeToMessage( eGameMessage.NpcSkillReadyEnd, this);
			manager.SubscribeToMessage( eGameMessage.NpcSkillAttackTrigger, this);
			manager.SubscribeToMessage( eGameMessage.NpcSkillEnd, this);
			manager.SubscribeToMessage( eGameMessage.SkillObjSKillStart, this);
			manager.SubscribeToMessage( eGameMessage.CharacterComboCountChanged, this);
			manager.SubscribeToMessage( eGameMessage.CharacterComboCountEnd, this);
			manager.SubscribeToMessage( eGameMessage.ActorDamaged, this );
		}

		// Without a prefab, carrotPicker stays null and GetCarrotPicker returns null.
		if (carrotPickPrefab != null)
		{
			GameObject go = Instantiate(carrotPickPrefab) as GameObject;
			if(go != null)
			{
				// Instantiate appends "(Clone)" to the object's name, so the prefab's name is
				// copied back onto the instance.
				go.name = carrotPickPrefab.name;
				go.transform.parent = transform;
				carrotPicker = go.GetComponent<CarrotPicker>();
			}
		}

		if (pathArrowPrefab != null)
		{
			// The arrow instance is not kept in a field; the code later reaches the arrow only
			// through PathArrow.instance.
			GameObject go = Instantiate(pathArrowPrefab) as GameObject;
			if(go != null)
			{
				go.transform.parent = transform;
			}
		}
		
		// Stays null when the base HUD is not an NHGameHUD, and most handlers call gameHUD without
		// checking.
		gameHUD = baseGameHUD as NHGameHUD;
	}
	
	protected override IEnumerator StartGame()
	{
		yield return StartCoroutine (base.StartGame ());
	}

	/// <summary>
	/// Searches the whole route subtree for the start point, so the point may be nested at any
	/// depth below the route.
	/// </summary>
	protected Transform GetStartPoint(int routeID)
	{
		Transform startPointTransform = null;
		
		Transform routeTransform = GetRouteTransform(routeID);
		string startPointName = GetStartPointName();
		
		startPointTransform = NHCommonUtils.FindTransformRecursively(routeTransform, startPointName);
		
		return startPointTransform;
	}
	
	/// <summary>
	/// Locates the portal object under the route the same way GetStartPoint does, then reads its
	/// NHScenarioPortal component.
	/// </summary>
	protected NHScenarioPortal GetPortal(int routeID)
	{
		NHScenarioPortal portal = null;
		
		Transform routeTransform = GetRouteTransform(routeID);
		string portalName = GetPortalName();
		
		Transform portal_tf = NHCommonUtils.FindTransformRecursively(routeTransform, portalName);
		
		portal = portal_tf.GetComponent<NHScenarioPortal>();
		
		return portal;
	}
	
	/// <summary>
	/// Returns null when no object in the scene carries the "StageSet" tag; otherwise it searches
	/// that object's hierarchy for the route name.
	/// </summary>
	protected Transform GetRouteTransform(int routeID)
	{
		Transform routeTrasform = null;
		
		GameObject stageset = GameObject.FindGameObjectWithTag("StageSet");
		
		if (stageset == null)
			return routeTrasform;
		
		string routeName = GetRouteName(routeID);
		
		routeTrasform = NHCommonUtils.FindTransformRecursively(stageset.transform, routeName);
		
		return routeTrasform;
	}
	
	protected string GetRouteName(int routeID)
	{
		// The format pads to at least two digits: 3 gives "Route03", 12 gives "Route12" and 123
		// gives "Route123". The same padding applies to the NPC, TriggerNPC and Spawner names
		// below.
		string routeName = string.Format("Route{0:00}", routeID);
		return routeName;
	}
	
	protected string GetStartPointName()
	{
		string startPointName = "StartPoint";
		return startPointName;
	}
	
	protected string GetPortalName()
	{
		string portalName = "Portal";
		return portalName;
	}
	
	protected string GetSpawnerGroupName(int group)
	{
		// For example, group 5 gives "NPC05" here and "TriggerNPC05" from
		// GetTriggerSpawnerGroupName.
		string groupName = string.Format("NPC{0:00}", group);
		return groupName;
	}
	
	protected string GetTriggerSpawnerGroupName(int group)
	{
		string groupName = string.Format("TriggerNPC{0:00}", group);
		return groupName;
	}
	
	protected string GetSpawnerName(int number)
	{
		string spawnerName = string.Format("Spawner{0:00}", number);
		return spawnerName;
	}
	
	protected string GetObstacleName()
	{
		string obstacleName = "Obstacle";
		return obstacleName;
	}
	
	private void OnAutoPlayModeChanged()
	{
		int mode = (int)autoModeType;
		// Steps to the next mode and wraps after three: an underlying value of 2 becomes 3, and 3
		// % 3 gives 0.
		mode = ++mode % 3;		
		SetAutoModeType((eAutoMode) (byte) mode);		
	}

	/// <summary>
	/// Ignored when there is no character or the character is dead, so PauseGame cannot switch
	/// modes for a dead character either.
	/// </summary>
	public void SetAutoModeType( eAutoMode autoModeType )
	{
		if (character == null)
			return;

		if (character.CurStateID == eActorStateID.Die)
			return;

		// This local shadows the field of the same name, which PauseGame uses; the field is not
		// changed here.
		var prevAutoModeType = this.autoModeType;
		this.autoModeType = autoModeType;

		if (GlobalData.Instance.m_Auto != autoModeType) {
			GlobalData.Instance.m_Auto = autoModeType;
		}

		// The coroutine was started by name, and Unity can only stop a coroutine by name when it
		// was started that way. It is stopped only when leaving full auto.
		if (prevAutoModeType == eAutoMode.AUTOMODE_FULL_AUTO && prevAutoModeType != autoModeType)
			StopCoroutine("DoAutoSkill");

		switch (autoModeType)
		{
			case eAutoMode.AUTOMODE_SEMI_AUTO:
			case eAutoMode.AUTOMODE_FULL_AUTO:
				character.m_CurControlMode = ControlMode.Auto;
				PathArrow.instance.bRender = false;
				
				// Starting only on the transition into full auto keeps a single DoAutoSkill
				// running; a repeated full-auto call does not start a second one.
				if (prevAutoModeType != eAutoMode.AUTOMODE_FULL_AUTO && autoModeType == eAutoMode.AUTOMODE_FULL_AUTO)
					StartCoroutine("DoAutoSkill");
				break;
			
			default:
				// When switching to manual, the character is forced to Idle, unless it is already
				// idle, in a delayed-control idle, in multiplayer init, or held by a mesmerize
				// buff.
				if (character.CurStateID != eActorStateID.Idle
				    && character.CurStateID != eActorStateID.DelayControlIdle
				    && character.CurStateID != eActorStateID.CharMultiInit)
				{
					MesmerizeBuff curMesBuff = character.CurMesBuff;
					if(curMesBuff == null)
					{
						character.ChangeState(eActorStateID.Idle, null, null);
					}
				}
				
				character.m_CurControlMode = ControlMode.Picking;
				PathArrow.instance.bRender = true;
				break;
		}

		// Runs on every accepted mode change, so the HUD button always matches the stored mode.
		gameHUD.UpdateAutoPlayButtonState(autoModeType);
	}
	
	/// <summary>
	/// Runs until SetAutoModeType stops it and casts at most one skill per pass. Heal skills come
	/// first when health is low, then the other skills, then the player skill. After a cast it
	/// waits one second; otherwise it checks again next frame.
	/// </summary>
	private IEnumerator DoAutoSkill()
	{
		float minHPRateForHealSkill = 0.3f;
		
		while(true)
		{
			// While the character is not moving, the loop checks only once per second.
			if (character.rvoController.Speed <= 0)
			{
				yield return new WaitForSeconds(1);
				continue;
			}
			
			bool skillUsed = false;
			
			// No skill is cast during red zone or init states, while a carrot is visible, or after
			// the game has ended.
			if (character.CurStateID != eActorStateID.RedZone
			    && character.CurStateID != eActorStateID.CharInit
			    && character.CurStateID != eActorStateID.CharMultiInit
			    && character.carrotpicker.IsVisibleCarrot() == false
			    && IsGameEnd == false)
			{
				float hpRate = 0;
				// When max HP is 0, hpRate stays 0 and counts as low HP. For example, 250 out of
				// 1000 gives 0.25, which is at most 0.3, so heal skills are tried first.
				if (character.HP != 0)
					hpRate = (float)character.NowHP / (float)character.HP;
				
				byte[] skillIndexes;
				if (hpRate <= minHPRateForHealSkill)
				{
					skillIndexes = character.MySkillMgr.m_HealskillIIdx;
					if (skillIndexes != null) {
						for (int i = 0; i < skillIndexes.Length; i++) {
							int skillIndex = skillIndexes [i];
							// Casts the first heal skill in list order that IsUseSkill allows.
							if (character.MySkillMgr.m_Infos [skillIndex].IsUseSkill ()) {
								character.OnSkillClick (skillIndexes [i]);
								skillUsed = true;
								break;
							}
						}
					}
				}
				
				if (skillUsed == false)
				{
					skillIndexes = character.MySkillMgr.m_OtherskillIIdx;
					if (skillIndexes != null) {
						for (int i = 0; i < skillIndexes.Length; i++) {
							int skillIndex = skillIndexes [i];
							if (character.MySkillMgr.m_Infos [skillIndex].IsUseSkill ()) {
								// A summon skill is skipped while the current live summon exists
								// and is not in SummonDie, so a second summon is not cast over a
								// living one.
								if (character.m_LiveSummon != null && 
									character.m_LiveSummon.CurStateID != eActorStateID.SummonDie &&
									character.MySkillMgr.m_Infos [skillIndex].skillType == eSkillType.ST_Summon)
									continue;
								character.OnSkillClick (skillIndex);
								skillUsed = true;
								break;
							}
						}
					}
				}
				
				// The player skill is tried only when no listed skill was cast in this pass.
				if (skillUsed == false && character.MySkillMgr.m_PlayerSkill.IsUseSkill())
				{
					character.OnPlayerSkillClick();
					skillUsed = true;
				}
			}
			
			if (skillUsed == false)
				yield return null;			
			else
				yield return new WaitForSeconds(1);
		}
	}

	protected virtual void OnCharacterInitialized()
	{
		// Sets up the HUD for the character, its summon and character skills, the summon panel,
		// and the camera.
		gameHUD.InitCharacter(ArdorServer.MyUser, character);
		gameHUD.InitSummonSkill (character, character.MySkillMgr);
		gameHUD.InitCharacterSkill(character);
		
		gameHUD.InitSummonSM(character.MySkillMgr);
		gameHUD.InitCamera();
	}
	
	private void OnCharacterSkillReadyStart( sGMCharacterSkillReadyStart temp )
	{
		if (temp.attackerUID == character.uid)
		{
			// The summon camera shot and summon panel appear only for critical skills outside
			// multiplayer. Chat visibility is saved before hiding so the end handlers can restore
			// it.
			if (temp.skillCritical && !ZenriMexMgr.isMultiGame)
			{
				SingletonUtil<CameraMgr>.Instance.SummonSkillChange(CameraMgr.eCameraActor.Skill_1, temp.summonID, temp.summonSkillLevel);
				gameHUD.ShowSummonSM( temp.summonID );
				
				prevChatVisible = NHGUIPopup<NHPopup_Chat>.isVisible;
				NHPopup_Chat.Hide(true);
			}
			
			if (background != null)
				background.ChangeBackgroundColor(bgColorBySkill);
			
			if (readyEffectManager != null)
			{
				Actor attacker = Actor.FIndActor(temp.attackerUID);
				readyEffectManager.SetReadyEffect(temp.attackerUID, temp.skillID, attacker, temp.skillDirection, false);
			}
		}
	}
	
	private void OnCharacterSkillReadyEnd( sGMCharacterSkillReadyEnd temp )
	{
		// Cleans up here only when the skill was canceled; otherwise the cleanup happens in
		// OnCharacterSkillEnd.
		if (temp.attackerUID == character.uid && temp.skillCanceled)
		{
			if (temp.skillCritical && !ZenriMexMgr.isMultiGame)
			{
				SingletonUtil<CameraMgr>.Instance.SummonSkillChange(CameraMgr.eCameraActor.Skill_3, -1, -1);
				// The camera is reset to None only after the summon panel has finished hiding,
				// through the callback.
				gameHUD.HideSummonSM(()=>
				                     {
										 SingletonUtil<CameraMgr>.Instance.CameraActorChange(CameraMgr.eCameraActor.None, null, null);
				                     });
			}
			
			// Chat is reopened only if it was visible before the skill and the game is still in
			// progress; the flag is then cleared.
			if (prevChatVisible && isGameProgress)
			{
				NHGUIPopup<NHPopup_Chat>.Show();
				prevChatVisible = false;
			}
			
			if (background != null)
				background.RestoreBackgroundColor();
			
			if (readyEffectManager != null)
			{
				readyEffectManager.DestroyEffect(temp.attackerUID);
			}
		}
	}

	private void OnCharacterSkillStart( sGMCharacterSkillStart temp )
	{
		if (temp.attackerUID == character.uid)
		{
			// Moves to the second summon camera shot when the skill fires, and hides the panel the
			// same way the cancel path does.
			if( temp.skillCritical && !ZenriMexMgr.isMultiGame)
			{
				SingletonUtil<CameraMgr>.Instance.SummonSkillChange(CameraMgr.eCameraActor.Skill_2, temp.summonID, temp.summonSkillLevel);
				gameHUD.HideSummonSM(()=>
				                     {
										 SingletonUtil<CameraMgr>.Instance.CameraActorChange(CameraMgr.eCameraActor.None, null, null);
				                     });
			}
		}
	}
	
	private void OnCharacterSkillStartAttackTrigger( sGMCharacterSkillStartAttackTrigger temp )
	{
		if( temp.attackerUID == character.uid )
		{
			if (readyEffectManager != null)
			{
				readyEffectManager.DestroyEffect(temp.attackerUID);
			}
		}
	}

	private void OnCharacterSkillEnd( sGMCharacterSkillEnd temp )
	{
		if (temp.attackerUID == character.uid)
		{
			// The camera and panel cleanup here runs only for a canceled critical skill. The chat,
			// background and ready-effect cleanup runs on every end of the character's skill.
			if( temp.skillCanceled && temp.skillCritical && !ZenriMexMgr.isMultiGame)
			{
				SingletonUtil<CameraMgr>.Instance.SummonSkillChange(CameraMgr.eCameraActor.Skill_3, -1, -1);
				gameHUD.HideSummonSM(()=>
				                     {
										 SingletonUtil<CameraMgr>.Instance.CameraActorChange(CameraMgr.eCameraActor.None, null, null);
				                     });
			}
			
			if (prevChatVisible && isGameProgress)
			{
				NHGUIPopup<NHPopup_Chat>.Show();
				prevChatVisible = false;
			}
			
			if (background != null)
				background.RestoreBackgroundColor();
			
			if (readyEffectManager != null)
			{
				readyEffectManager.DestroyEffect(temp.attackerUID);
			}
		}
	}
	
	private void OnFSMCharacterSkillStart( sGMFSMCharacterSkillStart temp )
	{
		if (temp.attackerUID == character.uid)
		{
			// The FSM variants apply the tint and ready effect only when the skill has no AI.
			if (!temp.hasAI)
			{
				if (background != null)
					background.ChangeBackgroundColor(bgColorBySkill);

				if (readyEffectManager != null)
				{
					Actor attacker = Actor.FIndActor(temp.attackerUID);
					readyEffectManager.SetReadyEffect(temp.attackerUID, temp.skillID, attacker, temp.skillDirection, false);
				}
			}
		}
	}
	
	private void OnFSMCharacterSkillReadyEnd( sGMFSMCharacterSkillReadyEnd temp )
	{
		if (temp.attackerUID == character.uid)
		{
			if (!temp.hasAI)
			{
				if (background != null)
					background.RestoreBackgroundColor();

				if (readyEffectManager != null)
				{
					readyEffectManager.DestroyEffect(temp.attackerUID);
				}
			}
		}
	}
	
	private void OnFSMCharacterSkillEnd( sGMFSMCharacterSkillEnd temp )
	{
		if (temp.attackerUID == character.uid)
		{
			if (!temp.hasAI)
			{
				if (background != null)
					background.RestoreBackgroundColor();

				if (readyEffectManager != null)
				{
					readyEffectManager.DestroyEffect(temp.attackerUID);
				}
			}
		}
	}
	
	private void OnCharacterOwnSkillStart( sGMCharacterOwnSkillStart temp )
	{
		if (temp.attackerUID == character.uid)
		{
			if (!temp.hasAI && background != null)
				background.ChangeBackgroundColor(bgColorBySkill);
		}
	}

	private void OnCharacterOwnSkillEnd( sGMCharacterOwnSkillEnd temp )
	{
		if (temp.attackerUID == character.uid)
		{
			// Restores the background even when the skill had AI, although the start handler tints
			// only without AI. Restoring when no tint was applied is harmless only if
			// RestoreBackgroundColor tolerates it.
			if (background != null)
				background.RestoreBackgroundColor();
		}
	}

	private void OnLiveSummonGenStart( sGMLiveSummonGenStart temp )
	{
		if (temp.attackerUID == character.uid)
		{
			// The summon camera and panel follow the same start, action-end and end steps as
			// critical skills: Skill_1, then Skill_2, then Skill_3 and a reset to None.
			if (!temp.hasAI && !ZenriMexMgr.isMultiGame)
			{
				SingletonUtil<CameraMgr>.Instance.SummonSkillChange(CameraMgr.eCameraActor.Skill_1, temp.summonID, temp.summonSkillLevel);
				gameHUD.ShowSummonSM( temp.summonID );

				prevChatVisible = NHGUIPopup<NHPopup_Chat>.isVisible;
				NHPopup_Chat.Hide(true);
			}

			if (!temp.hasAI && background != null)
				background.ChangeBackgroundColor(bgColorBySkill);
		}
	}
	
	private void OnLiveSummonGenActionEnd( sGMLiveSummonGenActionEnd temp )
	{
		if (temp.attackerUID == character.uid)
		{
			if (!temp.hasAI && !ZenriMexMgr.isMultiGame)
			{
				SingletonUtil<CameraMgr>.Instance.SummonSkillChange(CameraMgr.eCameraActor.Skill_2, temp.summonID, temp.summonSkillLevel);
				gameHUD.HideSummonSM(()=>
				                     {
										 SingletonUtil<CameraMgr>.Instance.CameraActorChange(CameraMgr.eCameraActor.None, null, null);
				                     });
			}
		}
	}
	
	private void OnLiveSummonGenEnd( sGMLiveSummonGenEnd temp )
	{
		if (temp.attackerUID == character.uid)
		{
			if (!temp.hasAI && !ZenriMexMgr.isMultiGame)
			{
				SingletonUtil<CameraMgr>.Instance.SummonSkillChange(CameraMgr.eCameraActor.Skill_3, -1, -1);
				gameHUD.HideSummonSM(()=>
				                     {
										 SingletonUtil<CameraMgr>.Instance.CameraActorChange(CameraMgr.eCameraActor.None, null, null);
				                     });
			}
			
			if (prevChatVisible && isGameProgress)
			{
				NHGUIPopup<NHPopup_Chat>.Show();
				prevChatVisible = false;
			}
			
			if (background != null)
				background.RestoreBackgroundColor();
		}
	}
	
	private void OnNpcSkillReadyStart( sGMNpcSkillReadyStart temp )
	{
		// 즉발스킬은 예외
		if (temp.delayTime != 0 && readyEffectManager != null)
		{
			Actor attacker = Actor.FIndActor(temp.attackerUID);
			readyEffectManager.SetReadyEffect(temp.attackerUID, temp.skillID, attacker, temp.skillDirection, temp.hasBuff);
		}
	}
	
	private void OnNpcSkillReadyEnd( sGMNpcSkillReadyEnd temp )
	{
		// A ready effect is destroyed here only on cancel; otherwise the attack trigger or the
		// skill end removes it.
		if (temp.skillCanceled && readyEffectManager != null)
		{
			readyEffectManager.DestroyEffect(temp.attackerUID);
		}
	}
	
	private void OnNpcSkillAttackTrigger( sGMNpcSkillAttackTrigger temp )
	{
		if( readyEffectManager != null)
		{
			readyEffectManager.DestroyEffect(temp.attackerUID);
		}
	}
	
	private void OnNpcSkillEnd( sGMNpcSkillEnd temp )
	{
		if (readyEffectManager != null)
		{
			readyEffectManager.DestroyEffect(temp.attackerUID);
		}
	}
	
	private void OnSkillObjSKillStart( sGMSkillObjSKillStart temp )
	{
		if (readyEffectManager != null)
		{
			readyEffectManager.DestroyEffect(temp.attackerUID);
		}
	}
	
	private void OnCharacterComboCountChanged(int comboCount)
	{
		gameHUD.ShowCombo(comboCount);
	}
	
	private void OnCharacterComboEnd(bool immediately)
	{
		gameHUD.HideCombo(immediately);
	}
	
	/// <summary>
	/// Lets other code apply the same skill tint through the base controller's interface.
	/// </summary>
	public override void ChangeBackgroundColor()
	{
		if (background != null)
			background.ChangeBackgroundColor(bgColorBySkill);
	}
	
	public override void RestoreBackgroundColor()
	{
		if (background != null)
			background.RestoreBackgroundColor();
	}

	public override void PauseGame(bool pause)
	{
		// Repeated calls with the same value are ignored, so a second pause cannot overwrite the
		// saved mode with manual.
		if (gamePaused == pause)
			return;

		gamePaused = pause;

		if (pause)
		{
			// For example, pausing in full auto stores FULL_AUTO and stops DoAutoSkill; resuming
			// calls SetAutoModeType(FULL_AUTO), which starts it again.
			prevAutoModeType = autoModeType;
			SetAutoModeType(eAutoMode.AUTOMODE_MANUAL);
		}
		else
		{
			SetAutoModeType(prevAutoModeType);
		}
	}

	public override void SetOnPlayMaker(bool enabled)
	{
		if (character != null)
		{
			if (enabled)
			{
				// The HUD state is saved before hiding, so the HUD reappears on exit only if it
				// was shown before.
				prevGameHUDEnabled = gameHUD.enabled;
				if (gameHUD.enabled)
					gameHUD.DisappearHUD(false);

				if (PathArrow.instance != null)
					PathArrow.instance.DeActiveArrow();

				playerMakerInactiveActor.Clear();
				
				LinkedList<Actor>.Enumerator iter = Actor.ActorListIter;
				while (iter.MoveNext())
				{
					Actor iterActor = iter.Current;

					// Player, summon, enemy and object actors are gathered in a first pass and
					// deactivated in a second pass, instead of being switched off while the actor
					// list is being enumerated.
					if (iterActor.actorType == eActorType.PC ||
							iterActor.actorType == eActorType.LiveSummons ||
							iterActor.actorType == eActorType.Monster ||
							iterActor.actorType == eActorType.Boss ||
							iterActor.actorType == eActorType.Keep ||
							iterActor.actorType == eActorType.Trap ||
							iterActor.actorType == eActorType.SkillObject ||
							iterActor.actorType == eActorType.Turret)
					{
						playerMakerInactiveActor.Add(iterActor);
					}
				}

				for (int i = 0, count = playerMakerInactiveActor.Count; i < count; ++i)
				{
					playerMakerInactiveActor[i].gameObject.SetActive(false);
				}

				// The carrot picker, HP warning and cameras are saved and switched off, and the
				// false branch restores them.
				prevCarrotPickerEnabled = carrotPicker.gameObject.activeSelf;
				carrotPicker.gameObject.SetActive(false);

				prevHPWarningEnabled = SingletonUtil<CameraMgr>.Instance.ControlCam.IsHPWarningEnabled();
				SingletonUtil<CameraMgr>.Instance.ControlCam.HideHPWarning();

				SingletonUtil<CameraMgr>.Instance.ControlCam.enabled = false;
				SingletonUtil<CameraMgr>.Instance.MainCamera.enabled = false;
			}
			else
			{
				if (prevGameHUDEnabled)
					gameHUD.AppearHUD();

				for (int i = 0, count = playerMakerInactiveActor.Count; i < count; ++i)
				{
					playerMakerInactiveActor[i].gameObject.SetActive(true);
				}

				if (PathArrow.instance != null)
					PathArrow.instance.ActiveArrow(character, character.m_CurControlMode == ControlMode.Auto ? false : true);

				carrotPicker.gameObject.SetActive(prevCarrotPickerEnabled);
				if(prevHPWarningEnabled)
					SingletonUtil<CameraMgr>.Instance.ControlCam.ShowHPWarning();

				SingletonUtil<CameraMgr>.Instance.ControlCam.enabled = true;
				SingletonUtil<CameraMgr>.Instance.MainCamera.enabled = true;
			}
		}
	}

	private void OnActorDamaged( sGMActorDamaged temp )
	{
		if (character.uid == temp.victimUID)
		{
			// The warning threshold is strictly below 0.2: 190 out of 1000 gives 0.19, which shows
			// the warning, and 200 out of 1000 gives 0.2, which hides it. The state is checked
			// first, so the warning is shown or hidden only when it actually changes.
			float hpRate = (float)character.NowHP / (float)character.HP;
			if (hpRate < 0.2f)
			{
				if (!SingletonUtil<CameraMgr>.Instance.ControlCam.IsHPWarningEnabled())
					SingletonUtil<CameraMgr>.Instance.ControlCam.ShowHPWarning();
			}
			else
			{
				if (SingletonUtil<CameraMgr>.Instance.ControlCam.IsHPWarningEnabled())
					SingletonUtil<CameraMgr>.Instance.ControlCam.HideHPWarning();
			}
		}
	}

	public override CarrotPicker GetCarrotPicker()
	{
		return carrotPicker;
	}

	/// <summary>
	/// Returns the first Boss in the list from the last SetOnPlayMaker(true) call, or null if that
	/// list has no boss.
	/// </summary>
	public override GameObject FindPlayerMakerInactiveBoss()
	{
		GameObject bossObj = null;

		for (int i = 0; i < playerMakerInactiveActor.Count; ++i)
		{
			if (playerMakerInactiveActor[i].actorType == eActorType.Boss)
			{
				bossObj = playerMakerInactiveActor[i].gameObject;
				break;
			}
		}

		return bossObj;
	}
}
