/*
 * Drives a networked monster or boss on top of Actor. Awake loads the shadow assets. InitActor
 * reads the monster's stats and skills from the proto tables. Start enters Idle, asks the host for
 * a state sync when this peer is a client, and shows the boss bar. ChangeState swaps the active
 * state object and restarts StateCorutine, which calls the current state's Action each frame or
 * after the delay it returns. On the host, states run and broadcast through the SRFC methods.
 * Clients apply the received position, HP and target in SyncState before entering the same state,
 * and Damaged handles HP loss, retargeting, HUD numbers and death.
 */
using System.Collections;
using System.Collections.Generic;
using ProtoData;
using UnityEngine;
using ZenriMex;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using Pathfinding;
using System;

public abstract class Npc : Actor
{
	public bool m_bIgnoreChangeState;
	public eAttackRangeType m_eAttackRangeType;
	/// <summary>
	/// Assigned 0 by InitActor for monsters spawned as summon skills.
	/// </summary>
	public float moveDistance = 15f;
	public int targetPlayerCnt = 0;
	public GameObject enemyShadow;
	
	[HideInInspector]
	public Vector3 m_DeadAttackDir = Vector3.zero;
	[HideInInspector]
	public Renderer[] myRenderer;
    /// <summary>
    /// Three skill ids filled by SetSkillID from the chosen slot; index 0 is the main skill, 1 the
    /// alternate main skill picked when m_bSubMainSkill is set.
    /// </summary>
    [HideInInspector]
    public int[] m_SkillID;
	[HideInInspector]
	public bool m_bBuffInSkill = false;
	[HideInInspector]
	public bool m_bSubMainSkill = false;
	[HideInInspector]
	public string m_SkillAniName;
    [HideInInspector]
    public int m_SkillSlotNo;
	
	protected PlayMakerFSM m_EffectFSM;
	protected PlayMakerFSM m_SoundFSM;
	protected FsmString m_EffectFSMStr;
	protected FsmString m_SoundFSMStr;
	
	protected int m_MonsterID;
	/// <summary>
	/// Difficulty rating from ZenriMexMgr, set in InitActor and used as p in CalcSkillDamage's
	/// outgoing-damage scaling.
	/// </summary>
	protected int m_MobStrongPoint;
		
	protected NpcAI m_NpcAI;
	
	/// <summary>
	/// Last trigger names sent to the effect and sound FSMs, so a looping animation does not resend
	/// the same trigger.
	/// </summary>
	private string m_OldAnimTrigerName = string.Empty;
	private string m_OldSoundAnimTrigerName = string.Empty;
	
	private string m_NPCName = "NPC";

	public int m_BaseAttackProjectileID = 1; 

	/// <summary>
	/// Attack delay in seconds; stays 3 unless InitActor finds a proto entry, which converts it
	/// from milliseconds.
	/// </summary>
	private float m_AttackDelayTime = 3.0f;
		
	private Vector3 m_StartPos = Vector3.zero;
		
	/// <summary>
	/// Skills by type, managed through AddSkill/GetSkill(eSkillType); separate from m_SkillList,
	/// which holds table-driven monster skills keyed by slot number.
	/// </summary>
	private Dictionary<eSkillType, Skill> m_SkillMap = new Dictionary<eSkillType, Skill>();
	private SortedList<int, MonsterSkill> m_SkillList = new SortedList<int, MonsterSkill>();
	
	private byte m_PvePoint;
	public byte PvePoint { get { return m_PvePoint; } set { m_PvePoint = value; } }
	
	private bool m_ForceDestoryed;
	public bool ForceDestoryed { get { return m_ForceDestoryed; } set { m_ForceDestoryed = value; } }
	
	private Renderer m_EnemyShadowRender;
	private Material m_MyShadowMat;
	/// <summary>
	/// Seven shadow textures: index 0 is the plain shadow, 1 to 6 follow the load order in Awake
	/// and are indexed directly by element value in SetElementShadow.
	/// </summary>
	private Texture[] m_ShadowTexture = new Texture[7];

	protected Npc()
	{
	}

	private static Color m_CriHudColor = new Color(1f, 1f, 0.2f);
	private static Color m_SkillHudColor = new Color(1f, 0.75f, 0.25f);
	
	//= ||======================================================||
	//||             MultiPlayers Sync Function
	//||-------------------------------------------------------||
	public virtual void PlayAnimation(eActorStateID state) { }
	/// <summary>
	/// Default hooks report no animation playing and no direction change and play nothing;
	/// subclasses with their own animation setup override them.
	/// </summary>
	public virtual bool IsPlayingAnim() { return false; }
	public virtual void PlayHitAnim() { }
	public virtual void PlayForceHitAnim() { }
	public virtual void PlayKnockBackAnim(int MotionID, int AnimID) { }
	public virtual bool IsDirectionChange() { return false; }
	
	//- - - - - - - - - - - - - - - - - - - - - - - - - - - - - -
	protected virtual IEnumerator ChangeMaterial(eElement type)
	{
		// Default material reaction does nothing for one frame; Damaged starts it by name with the
		// damage element on every non-lethal hit.
		yield return null;
	}
	//||--------------------------------------------------------||
	//= ||======================================================||
	
	public Vector3 StartPos
	{
		get { return m_StartPos; }
	}
	
	/// <summary>
	/// Returns m_HP, the full HP set by the base actor, while m_NowHP holds the current value.
	/// </summary>
	public int MaxHP
	{
		get { return m_HP; }
	}
	
	public NpcAI ai
	{
		get { return m_NpcAI; }
	}
	
	protected NpcState CurNpcState
	{
		get
		{
			return m_State as NpcState;
		}
	}
	
	public float AttackDelayTime
	{
		get { return m_AttackDelayTime; }
	}
	
	public int monsterID
	{
		get { return m_MonsterID; }
	}

	public DataMonster DataMonster
	{
		// Looks the row up in the monster table on every access; it is not cached.
		get { return TableData<TableMonster, DataMonster>.Instance.Find(m_MonsterID); }
	}
	
	public override string actorName
	{
		get { return m_NPCName; }
	}
	
	protected override void Awake()
	{
		base.Awake();
		// Fresh three-slot skill id array per instance, filled later by SetSkillID.
		m_SkillID = new int[3];
		m_NpcAI = GetComponent<NpcAI>();
		m_StartPos = myTransform.position;
		// Every NPC starts on the White team; InitActor can override it through the base teamID
		// argument.
		m_TeamID = eTeamID.White;
		
		if (animation != null)
		{
			animation.cullingType = AnimationCullingType.BasedOnRenderers;
		}

		GameObject EnemyShadowObj = PrefabPool.instance.GetPrefab("ENEMY_SHADOW");

		// The shadow prefab and the seven textures come either from the FX asset bundle or from
		// the resource path in the project, matching how the rest of the game loads assets.
		if (BundleDownLoader.isUseBundle)
		{
			AssetBundle FXResorceBundle = BundleDownLoader.GetBundleFromFile("FX.assetBundle");
			EnemyShadowObj = FXResorceBundle.Load("ENEMY_SHADOW", typeof(GameObject)) as GameObject;
			m_ShadowTexture[0] = FXResorceBundle.Load("Shadow2", typeof (Texture)) as Texture;
			m_ShadowTexture[1] = FXResorceBundle.Load("shadow_wind", typeof(Texture)) as Texture;
			m_ShadowTexture[2] = FXResorceBundle.Load("shadow_water", typeof(Texture)) as Texture;
			m_ShadowTexture[3] = FXResorceBundle.Load("shadow_land", typeof(Texture)) as Texture;
			m_ShadowTexture[4] = FXResorceBundle.Load("shadow_fire", typeof(Texture)) as Texture;
			m_ShadowTexture[5] = FXResorceBundle.Load("shadow_light", typeof(Texture)) as Texture;
			m_ShadowTexture[6] = FXResorceBundle.Load("shadow_dark", typeof(Texture)) as Texture;
		}
		else
		{
			EnemyShadowObj = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/FX/PlayerSkill/ENEMY_SHADOW.prefab", typeof(GameObject)) as GameObject;
			m_ShadowTexture[0] = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/FX/PlayerSkill/Shadow2.tga", typeof (Texture)) as Texture;
			m_ShadowTexture[1] = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/FX/PlayerSkill/shadow_wind.png", typeof(Texture)) as Texture;
			m_ShadowTexture[2] = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/FX/PlayerSkill/shadow_water.png", typeof(Texture)) as Texture;
			m_ShadowTexture[3] = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/FX/PlayerSkill/shadow_land.png", typeof(Texture)) as Texture;
			m_ShadowTexture[4] = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/FX/PlayerSkill/shadow_fire.png", typeof(Texture)) as Texture;
			m_ShadowTexture[5] = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/FX/PlayerSkill/shadow_light.png", typeof(Texture)) as Texture;
			m_ShadowTexture[6] = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/FX/PlayerSkill/shadow_dark.png", typeof(Texture)) as Texture;
		}
		
		enemyShadow = Instantiate(EnemyShadowObj, Vector3.zero, Quaternion.identity) as GameObject;
		// The shadow is parented to the NPC and raised 0.03 units so it follows the body and sits
		// just above the ground.
		enemyShadow.transform.parent = myTransform;	
		enemyShadow.transform.localPosition = Vector3.up * 0.03f;
		
		m_EnemyShadowRender = enemyShadow.GetComponentInChildren<Renderer>();
		if(m_EnemyShadowRender != null)
		{
			// Reading Renderer.material gives this NPC its own material instance, so
			// SetElementShadow changes only this shadow.
			m_MyShadowMat = m_EnemyShadowRender.material;
		}
	}

	protected override void Start()
	{
		base.Start();
		// HP starts full here, after InitActor has set m_HP through the base class.
		m_NowHP = m_HP;
				
		if(!ZenriMexMgr.IsHost)
		{
			// A client asks the host for the current state; the host answers in RequestSync
			// through the state's SendStateSync, which arrives here as SyncState.
			ADO.Send((ushort) eActorSRFC.RequestSync, (Target) 0, new object[] { ZenriMexMgr.MyPlaerID });
		}
		
		if(this is LiveSummon == false)
		{
			// Live summons are excluded; every other NPC enters Idle, which ChangeState turns into
			// FSMIdle when an NpcAI component is present.
			ChangeState(eActorStateID.Idle);
		}

		if (headHud != null && m_NpcAI != null)
		{
			headHud.HudSet(this, string.Empty, 0);
		}

		// Outside wave mode a boss gets the shared boss HP bar filled with its level and table
		// name, and the PVE portal HP display is hidden while it is up.
		if (ZenriMexMgr.gameOpenType != eGameOpenType.WAVE && actorType == eActorType.Boss)
		{
			InGameBossBar bossBar = UIStateMachine.StaticUIMachine.GameUI.BossBar;
			ProtoData.MonsterProtoInfo Monster = ProtoData.MonsterProto.GetMosterInfo(m_MonsterID);
			NGUITools.SetActive(bossBar.gameObject, true);
			bossBar.BossInfoSet(this.Level, Monster.m_MonName, this);
			
			if (UIStateMachine.StaticUIMachine.GameUI.PvePortalHP)
			{
				NGUITools.SetActive(UIStateMachine.StaticUIMachine.GameUI.PvePortalHP.gameObject, false);
			}
		}
	}

	void OnEnable()
	{
		// Makes sure no state loop is running when the object becomes active; the next ChangeState
		// starts it again.
		StopCoroutine("StateCorutine");
	}

	protected virtual void Update()
	{

	}

	void OnCameraEventEnd()
	{
		
	}
	
	public void SetBaseShadow()
	{
		if (m_EnemyShadowRender != null)
		{
			m_EnemyShadowRender.material.mainTexture = m_ShadowTexture[0];
		}
	}
	
	/// <summary>
	/// The element shadow is shown only when the given element matches this NPC's own element; any
	/// other value falls back to the base shadow at index 0. The value must be 0 to 6 because it
	/// indexes m_ShadowTexture directly, and the texture is assigned only when it differs.
	/// </summary>
	public void SetElementShadow(byte element)
	{
		if(m_EnemyShadowRender != null)
		{
			if(element == (byte)Element)
			{
				if(m_MyShadowMat.mainTexture != m_ShadowTexture[element])
				{
					m_MyShadowMat.mainTexture = m_ShadowTexture[element];
				}
			}
			else
			{
				if(m_MyShadowMat.mainTexture != m_ShadowTexture[0])
				{
					m_MyShadowMat.mainTexture = m_ShadowTexture[0];
				}
			}
		}
	}

	public void SetMonsterID(int id)
	{
		m_MonsterID = id;
	}

	public override void InitActor(ActorStat Stat, ushort GroupID, byte GenFloor, int TableID, ZenriMexObjectType NetObjType, eTeamID teamID, uint userID, int SkillID = 0, int SlotNo = -1)
	{
		base.InitActor(Stat, GroupID, GenFloor, TableID, NetObjType, teamID, userID, SkillID, SlotNo);
		
		// The rating depends on game mode, act number and difficulty, and feeds CalcSkillDamage.
		m_MobStrongPoint = ZenriMexMgr.GetMobStrongPoint(ZenriMexMgr.gameOpenType, ZenriMexMgr.ActNo, ZenriMexMgr.gameDiffType);

		if (NetObjType == ZenriMexObjectType.SummonSkill_Monster)
		{
			//만약 어싸신의 실비아의 경우 시야 거리가 충분하지 않아서 시야 밖의 적을 추적하지 않으므로(최초 소환시에만). 시야거리를 1000으로 설정.
			sightDistance = 1000f;
			moveDistance = 0f;
		}
		
		m_MonsterID = TableID;
		MonsterProtoInfo Monster = MonsterProto.GetMosterInfo(m_MonsterID);

		if (Monster != null)
		{
			m_Element = (eElement)Monster.m_MonElement;
			m_eAttackRangeType = (eAttackRangeType)Monster.m_AtkType;
			// Table delay is in milliseconds: 1500 becomes 1.5 seconds.
			m_AttackDelayTime = (float)Monster.m_AtkDelayTime/(float)(1000);
			attackDistance = Monster.m_AtkRange;
			m_BaseAttackProjectileID = Monster.m_AtkProjectileID;
			m_NPCName = Monster.m_MonName;
		}

		// Must run once per instance, because SetSkill adds to m_SkillList and SortedList.Add
		// throws on a slot number that is already present.
		SetSkill(m_MonsterID);

		//PVE 패시브 정보 생성........
		if (ZenriMexMgr.gameOpenType == eGameOpenType.PVE && m_MonsterID > 0)
		{
			short passive = PveGenProto.GetPveProtoInfo(ZenriMexMgr.ActNo).m_PvePassive;
			if (passive != 0)
			{
				AddBuff(passive, Buff.MakeBuffID(), true, false, null);
			}
		}
	}

	public void SetSkill(int id)
	{
		// Active boss skills become MonsterSkill objects keyed by slot number, in sorted slot
		// order. Passive entries add their three buffs immediately, but only in single-player
		// games.
		List<BossSkillInfo> BossSkills = BossSkillProto.GetBossSkillInfos(id);

		if (BossSkills != null)
		{
			for (int i = 0, imax = BossSkills.Count; i < imax; ++i)
			{
				if(BossSkills[i].IsPassive == false)
				{
					m_SkillList.Add(BossSkills[i].SlotNo, new MonsterSkill(BossSkills[i], this));
				}
				else
				{
					if (ZenriMexMgr.isMultiGame == false)
					{
						AddBuff(BossSkills[i].m_BuffSkill1, Buff.MakeBuffID(), true, false, null);
						AddBuff(BossSkills[i].m_BuffSkill2, Buff.MakeBuffID(), true, false, null);
						AddBuff(BossSkills[i].m_BuffSkill3, Buff.MakeBuffID(), true, false, null);
					}
				}
			}
		}
	}
	bool m_bBossUpdate = false;

	public override void ChangeState(eActorStateID fState)
	{
		// Re-entering the current state does nothing, and a dead NPC (Die or SummonDie) accepts
		// only Destroyed, so late hits or syncs cannot revive it.
		if (CurStateID == fState || ((CurStateID == eActorStateID.Die || CurStateID == eActorStateID.SummonDie) && fState != eActorStateID.Destroyed))
		{
			return;
		}

		// While this flag is set every transition is refused, including Destroyed.
		if(m_bIgnoreChangeState)
		{
			return;
		}

		// AI로 별도 구현가능한 상태는 FSM으로 설정.
		if(fState == eActorStateID.Idle)
		{
			if (ai != null)
			{
				fState = eActorStateID.FSMIdle;
			}
		}

		// Entering Return hides the HP bar.
		if (fState == eActorStateID.Return && headHud.Hud != null)
		{
			headHud.SetHPBarActive(false);
		}

		// Unknown states (GetState returns null) leave the current state running untouched.
		ActorState CurState = GetState(fState);
		if (CurState != null)
		{
			eActorStateID oldState = eActorStateID.None;
			if (m_State != null)
			{
				oldState = m_State.GetStateID();
				// The old state is told which state replaces it before the loop stops. Its pooled
				// PlayMaker effect is returned and its FSM audio is stopped, so nothing from the
				// old state carries over.
				m_State.OnDestroy(fState);
				// 코루틴 시작전에 시간을 끊어 준다..
				StopCoroutine("StateCorutine");
				if (m_UsingPlayMakerEffect != null)
				{
					EffectPool.Restore(m_UsingPlayMakerEffect);
					m_UsingPlayMakerEffect = null;
				}

				if (m_AudioSourceByFSM != null)
				{
					m_AudioSourceByFSM.Stop();
					m_AudioSourceByFSM = null;
				}
			}
			m_State = CurState as ActorState;
			((ActorState)m_State).InitState(oldState);
			if (fState != eActorStateID.Destroyed)
			{
				// The loop is started by name so that StopCoroutine("StateCorutine") elsewhere can
				// stop it; Destroyed gets no loop.
				StartCoroutine("StateCorutine");
			}
			// The battle's controller counts the dead (portal, boss, result).
			if (fState == eActorStateID.Die && NHMessageObjectManager.Instance != null)
				NHMessageObjectManager.Instance.SendGameMessageToAll(null, eGameMessage.ActorDeath, new sGMActorDeath { victim = this }, null);
		}
	}

	protected IEnumerator StateCorutine()
	{
		// The first Action runs one frame after the state change.
		yield return null;
		
		while(true)
		{
			if (CurNpcState != null)
			{
				float WaitSec = 0;
				try
				{
					// Action returns how long to wait before calling it again: 0 means next frame,
					// 0.5 means half a second. A FormatException from Action is absorbed and
					// counts as a zero wait.
					WaitSec = CurNpcState.Action();
				}
				catch(System.FormatException e)
				{
			
				}

				if (WaitSec == 0)
				{
					yield return null;
				}
				else
				{
					// WaitForSeconds덕에 CoLateUpdate보다 늦게 호출된다....ㅠㅠ
					yield return new WaitForSeconds(WaitSec);
				}
			}
			else
			{
				// With no NpcState active the loop only polls once a second.
				yield return new WaitForSeconds(1f);
			}
		}
	}

	public override void OnTargetReached()
	{
		if (CurNpcState != null)
		{
			CurNpcState.OnTargetReached();
		}
	}

	protected override void OnDestroy()
	{
		m_MyShadowMat = null;
		m_EnemyShadowRender = null;

		for (int i = 0; i < m_ShadowTexture.Length; ++i)
		{
			m_ShadowTexture[i] = null;
		}
		m_ShadowTexture = null;

		// Assumes myRenderer has been assigned (it is hidden in the inspector and not set here).
		for (int i = 0; i < myRenderer.Length; ++i)
		{
			myRenderer[i] = null;
		}
		myRenderer = null;

		// References are cleared before the base teardown, and the state loop is stopped last.
		base.OnDestroy();

		StopCoroutine("StateCorutine");
	}
	
	protected IEnumerator DeleteObject()
	{
		// Waits half a second before removing the object through ZenriMexMgr rather than
		// destroying it directly.
		yield return new WaitForSeconds(0.5f);
		ZenriMexMgr.Destroy(this.gameObject);
	}
	
	public void PlayerDetact()
	{
		if (myRenderer[0] && myRenderer[0].isVisible)
		{
		}
	}
	
	public void SetDelete()
	{
		StartCoroutine(DeleteObject());
	}
		
	protected IEnumerator CheckMovingTime()
	{
		// Must be started while the current state is a FSMKeepDistanceState; it waits that state's
		// MovingTime, ends the AI action, and on the host returns to Idle.
		FSMKeepDistanceState state = CurState as FSMKeepDistanceState;
		
		yield return new WaitForSeconds(state.MovingTime);
		
		ai.FinishAction();
		
		if (ZenriMexMgr.IsHost)
		{
			ChangeState(eActorStateID.Idle);
		}
	}

	public override void SetMaxHP()
	{
		m_NowHP = MaxHP;
	}
	
	public virtual ProtoData.SkillProtoInfo GetMainSkillInfo()
	{
		int skillid = 0;
		
		if (m_bSubMainSkill == false)
			skillid = m_SkillID[0];
		else
			skillid = m_SkillID[1];
		
		return SummonsSkillProto.GetInfo(skillid);
	}

	protected void AddSkill(eSkillType id, Skill skill)
	{
		// Remove then Add replaces any existing skill of that type instead of throwing on a
		// duplicate key.
		m_SkillMap.Remove(id);
		m_SkillMap.Add(id, skill);
	}

	public Skill GetSkill(eSkillType id)
	{
		Skill sk = null;

		if (m_SkillMap.TryGetValue(id, out sk))
		{
			return sk;
		}

		return null;
	}

	/// <summary>
	/// Loads the three skill ids for a slot. Returns true when the slot has a MonsterSkill from
	/// SetSkill, or false when it falls back to the boss skill table, where m_bSubMainSkill keeps
	/// its previous value. m_bBuffInSkill is set when the first buff id is positive; a MonsterSkill
	/// also needs not to be sub-main.
	/// </summary>
	public bool SetSkillID(string SkillAnimName, int SlotNo)
	{
		m_SkillSlotNo = SlotNo;
		MonsterSkill ss = GetSkill(SlotNo);
		m_SkillAniName = SkillAnimName;
		
		if (ss != null)
		{
			int[] skillids = ss.SkillIDList;
			m_SkillID[0] = skillids[0];
			m_SkillID[1] = skillids[1];
			m_SkillID[2] = skillids[2];
			m_bSubMainSkill = ss.SubMainSkill;
			
			if (ss.BuffIDList[0] > 0 && m_bSubMainSkill == false)
			{
				m_bBuffInSkill = true;
				return true;
			}
			else
			{
				m_bBuffInSkill = false;
				return true;
			}
		}
		else
		{
			ProtoData.BossSkillInfo monsterSkills = ProtoData.BossSkillProto.GetBossSkillInfo(this.m_MonsterID, SlotNo);
			m_SkillID[0] = monsterSkills.m_ActiveSkill1;
			m_SkillID[1] = monsterSkills.m_ActiveSkill2;
			m_SkillID[2] = monsterSkills.m_ActiveSkill3;

			if (monsterSkills.m_BuffSkill1 > 0)
			{
				m_bBuffInSkill = true;
				return false;
			}
			else
			{
				m_bBuffInSkill = false;
				return false;
			}
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		// The collider's name is recorded before the actor check, so triggers without an Actor
		// still update m_TriggerName.
		m_TriggerName = other.name;

		Actor actor = other.transform.GetComponent<Actor>();

		if (actor != null && CurNpcState != null)
		{
			CurNpcState.OnTrigerEnter(actor);
		}
	}

	public IEnumerator Shake(float delayTime)
	{
		float passTime = 0;
		Vector3 originPos = myTransform.position;

		while (passTime < delayTime)
		{
			passTime += Time.deltaTime;
			// Each frame the NPC jumps to a random point within 0.2 units of the start position on
			// the X/Y plane, and it is put back exactly at the end.
			Vector2 RndPos = UnityEngine.Random.insideUnitCircle * 0.2f;
			transform.position = new Vector3(originPos.x + RndPos.x, originPos.y + RndPos.y, originPos.z);
			yield return null;
		}
		transform.position = originPos;
	}
	
	public override void Damaged(ref int damage, uint attackerID, byte iAType, eElement DmgEle, ref int ChangedDmg, eDamageType DmgType, bool bSkipAnim = false)
	{
		// Live summons ignore damage entirely; in god mode every hit becomes 1000000.
		if (actorType == eActorType.LiveSummons)
		{
			return;
		}
		else if(GlobalData.Instance.m_bGodMode)
		{
			damage = 1000000;
		}

		// The base call may change damage and ChangedDmg through ref, so everything below uses the
		// adjusted values.
		base.Damaged(ref damage, attackerID, iAType, DmgEle, ref ChangedDmg, DmgType, bSkipAnim);

		// NPCs already dying or returning take no further HP change, retargeting or hit reaction.
		if (CurStateID == eActorStateID.Die || CurStateID == eActorStateID.Return)
		{
			return;
		}

		if (damage > 0)		//hp 증가시에는 할필요 없음
		{
			CurNpcState.OnHit();
		}
		if (ZenriMexMgr.gameOpenType != eGameOpenType.PVP)
		{
			m_NowHP -= damage;
		}
		else
		{
			// PVP applies a sixth of the damage, rounded up: 100 gives ceil(16.67) = 17. Negative
			// damage heals, so -13 gives ceil(-2.17) = -2.
			m_NowHP -= (int)Math.Ceiling(damage / 6.0f);
		}
		
		// Heals are capped at full HP.
		if (m_NowHP > m_HP)
		{
			m_NowHP = m_HP;
		}
		
		Actor AttackActor = Actor.FIndActor(attackerID);
		// An untargeted NPC adopts an enemy attacker other than itself only when both stand in the
		// same A* graph area, i.e. the attacker is reachable. The m_OnlyTargetType filter must
		// allow the attacker's type.
		if (m_ActionTarget == null && AttackActor != null && IsEnemy(AttackActor) && attackerID != uid)
		{
			NNInfo Points = AstarPath.active.GetNearest(myTransform.position, NNConstraint.Default);
			NNInfo AttactPoints = AstarPath.active.GetNearest(AttackActor.myTransform.position, NNConstraint.Default);
			
			if (Points.node != null && AttactPoints.node != null && Points.node.Area == AttactPoints.node.Area)
			{
				if (m_OnlyTargetType == eActorType.None || (m_OnlyTargetType != eActorType.None && m_OnlyTargetType == AttackActor.actorType))
				{
					m_ActionTarget = AttackActor;

					if (AttackActor is Turret)
					{
						// Turrets and live summons are replaced by their owner, so the NPC chases
						// the player behind them.
						m_ActionTarget = (AttackActor as Turret).momActor;
					}

					if (AttackActor is LiveSummon)
					{
						m_ActionTarget = (AttackActor as LiveSummon).momActor;
					}
					
					if (CurStateID == eActorStateID.Idle || CurStateID == eActorStateID.FSMIdle)
					{
						// Only an idle NPC triggers the group, which lets its group go after the
						// new target too.
						NpcGroup.SetOnTargetState(GroupID, this, m_ActionTarget);
					}
				}
			}
		}

		if (AttackActor != null && headHud != null && headHud.Hud != null)
		{
			// Numbers and the HP bar appear only when the head position passes HpBarIsVisible.
			if (HpBarIsVisible(headHud.TargetPos.position))
			{
				AttackType AttackT = (AttackType)iAType;
				headHud.SetHPBarActive(true);
				headHud.SetHpValue(m_NowHP, MaxHP);
				
				m_StrBuilder.Length = 0;
				
				if (ChangedDmg != 0)
				{
					if (damage > 0)
					{
						// Damage 120 with ChangedDmg 20 shows "120 (+20)"; with -15 it shows "120
						// (-15)". Heals are shown as a positive magnitude.
						m_StrBuilder.AppendFormat(ChangedDmg > 0 ? "{0} (+{1})" : "{0} ({1})", damage.ToString(), ChangedDmg.ToString());
					}
					else
					{
						m_StrBuilder.AppendFormat(ChangedDmg > 0 ? "{0} (+{1})" : "{0} ({1})", (damage * -1).ToString(), ChangedDmg.ToString());
					}
				}
				else
				{
					if (damage > 0)
					{
						m_StrBuilder.AppendFormat("{0}", damage.ToString(), ChangedDmg.ToString());
					}
					else
					{
						m_StrBuilder.AppendFormat("{0}", (damage * -1).ToString(), ChangedDmg.ToString());
					}
				}
				// Typed colors are used only for hits by a locally owned, player-driven attacker:
				// white normal, yellow double-size critical, orange skill damage, green skill
				// heals. Allies other than this NPC show green, and self-inflicted changes show
				// orange.
				if (AttackActor.isMine && IsAIActor(AttackActor) == false)
				{
					switch (AttackT)
					{
						case AttackType.AttackType_Normal:
							headHud.SetText(m_StrBuilder.ToString(), Color.white);
							break;
						case AttackType.AttackType_Critical:
							headHud.SetText(m_StrBuilder.ToString(), m_CriHudColor, headHud.fontSize*2);
							break;
						case AttackType.AttackType_Skill:
							if (damage >= 0)
							{
								headHud.SetText(m_StrBuilder.ToString(), m_SkillHudColor);
							}
							else
							{
								headHud.SetText(m_StrBuilder.ToString(), Color.green);
							}
							break;
					}
				}
				else if (AttackActor.IsEnemy(this) == false && (attackerID != uid))
				{
					headHud.SetText(m_StrBuilder.ToString(), Color.green);
				}
				else if (attackerID == uid)
				{
					headHud.SetText(m_StrBuilder.ToString(), m_SkillHudColor);
				}
			}
		}

		if (m_NowHP <= 0)
		{
			if (AttackActor != null)
			{
				// Direction from attacker to NPC, kept for the death reaction.
				m_DeadAttackDir = (myTransform.position - AttackActor.myTransform.position).normalized;
			}

			// Only a single-player game calls Death here.
			if (!ZenriMexMgr.isMultiGame)
			{
				Death();
			}
		}
		else
		{
			// Survivors react with the element material coroutine and, unless skipped or healed,
			// the hit animation.
			StartCoroutine("ChangeMaterial", DmgEle);
			
			if (!bSkipAnim)
			{
				if (damage >= 0)
				{
					PlayHitAnim();
				}
			}
		}
	}

	/// <summary>
	/// Applies the same reachable-target and type-filter rules as Damaged, but without redirecting
	/// turrets or summons to their owner and without the self check.
	/// </summary>
	public void SkillAttackedByPlayer(uint attackerID)
	{
		Actor AttackActor = Actor.FIndActor(attackerID);
		if (m_ActionTarget == null && AttackActor != null && IsEnemy(AttackActor))
		{
			NNInfo Points = AstarPath.active.GetNearest(myTransform.position, NNConstraint.Default);
			NNInfo AttactPoints = AstarPath.active.GetNearest(AttackActor.myTransform.position, NNConstraint.Default);

			if (Points.node != null && AttactPoints.node != null && Points.node.Area == AttactPoints.node.Area)
			{
				if (m_OnlyTargetType == eActorType.None || (m_OnlyTargetType != eActorType.None && m_OnlyTargetType == AttackActor.actorType))
				{
					m_ActionTarget = AttackActor;

					if (CurStateID == eActorStateID.Idle || CurStateID == eActorStateID.FSMIdle)
					{
						NpcGroup.SetOnTargetState(GroupID, this, m_ActionTarget);
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns false for a character with no ai or a live summon whose owner has no ai; any other
	/// actor counts as AI-driven. Damaged uses this to decide whether the typed hit colors apply.
	/// </summary>
	private bool IsAIActor(Actor actor)
	{
		CharacterControl pControl = actor as CharacterControl;

		if (pControl != null)
		{
			if (pControl.ai == null)
				return false;
		}

		LiveSummon summon = actor as LiveSummon;
		if(summon != null)
		{
			if (summon.momActor.ai == null)
				return false;
		}

		return true;
	}

	public MonsterSkill GetSkill(int SlotNo)
	{
		MonsterSkill monSkill = null;

		m_SkillList.TryGetValue(SlotNo, out monSkill);

		return monSkill;
	}

	//BossGame에서는 몬스터 세기를 변경하지 않는다.
	public override int CalcSkillDamage(int Dmg, eElement SkillElement, eSkillType SkillType, eElement TargetElement, out int ChangedDmg, int EnemyDEF)
	{
		// Live summons keep the unscaled damage. Boss, guerrilla boss and PVP modes also leave it
		// alone, and every other mode scales it by 1.5/p + p/10 with p = m_MobStrongPoint.
		if (this is LiveSummon == false)
		{
			switch (ZenriMex.ZenriMexMgr.gameOpenType)
			{
				case eGameOpenType.BossGame:
				case eGameOpenType.GuerillaBoss:
				case eGameOpenType.PVP:
					break;
				case eGameOpenType.TutorialGame:
				case eGameOpenType.GuerillaMulti:
				case eGameOpenType.PVE:
				default:
					//(Dmg * (1.5 / level레이팅) + Dmg * level레이팅 / 10)			//레벨에따른 체력 리소스가 다름.
					Dmg = (int)Math.Ceiling((Dmg * (1.5f / m_MobStrongPoint) + Dmg * m_MobStrongPoint / 10.0f));
					break;
			}
		}

		return base.CalcSkillDamage(Dmg, SkillElement, SkillType, TargetElement, out ChangedDmg, EnemyDEF);
	}

	public void AnimationTriger(string TrigerName)
	{
		if (m_EffectFSM != null)
		{
			// The same trigger is sent again only while the playing animation is not looping, so
			// one-shot animations can retrigger their effects and loops fire once.
			if (m_OldAnimTrigerName != TrigerName || animation[m_PlayAnimName].wrapMode != WrapMode.Loop)
			{
				// In Week mode the Die trigger spawns the gold effect instead of telling the
				// effect FSM. The prefab is loaded from the bundle or the resource path on first
				// use and cached in PrefabPool.
				if (ZenriMexMgr.gameOpenType == eGameOpenType.Week && TrigerName == "Die")
				{
					GameObject GoldEffect = PrefabPool.instance.GetPrefab("GOLD_EFFECT");
					if (GoldEffect == null)
					{
						if (BundleDownLoader.isUseBundle)
						{
							AssetBundle OtherBundle = BundleDownLoader.GetBundleFromFile("Prefab_Others.assetBundle");
							GoldEffect = OtherBundle.Load("GOLD_EFFECT", typeof(GameObject)) as GameObject;
						}
						else
						{
							GoldEffect = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/Others/GOLD_EFFECT.prefab", typeof(GameObject)) as GameObject;
						}
						
						PrefabPool.instance.AddPrefab("GOLD_EFFECT", GoldEffect);
					}

					if (GoldEffect != null)
					{
						enemyShadow = Instantiate(GoldEffect, myTransform.position, Quaternion.identity) as GameObject;
					}
				}
				else
				{
					// The trigger name goes through the FSM string variable first, then the event
					// makes the FSM read it.
					m_EffectFSMStr.Value = TrigerName;
					m_EffectFSM.SendEvent("On Anim Triger");
					m_OldAnimTrigerName = TrigerName;
				}
			}
		}
	}

	public virtual void AnimationSoundTriger (string TrigerName)
	{
		if (m_SoundFSM != null)
		{
			if (m_OldSoundAnimTrigerName != TrigerName || animation[m_PlayAnimName].wrapMode != WrapMode.Loop)
			{
				m_SoundFSMStr.Value = TrigerName;
				m_SoundFSM.SendEvent("On Anim Sound Triger");
				m_OldSoundAnimTrigerName = TrigerName;
			}
		}
	}

	///---------------------------------------------  리모트 콜 영역
	/// RPC 설계 러프하게 제작.
	/// -------------------------------------------------
	/// 클라->서버의 리모트콜
	//=================================================||
	[SRFC((ushort)eActorSRFC.RequestSync)]
	protected void RequestSync(int givePlayerID)
	{
		// Only the host answers; its current state sends the sync that clients receive in
		// SyncState.
		if (ZenriMexMgr.IsHost)
		{
			CurNpcState.SendStateSync();
		}
	}

	/// 서버->클라의 리모트콜
	//=================================================||
	[SRFC((ushort)eActorSRFC.SyncState)]
	protected void SyncState(int StateID, object[] StateParam)
	{
		// The host owns NPC state and ignores its own broadcast.
		if (ZenriMexMgr.IsHost)
		{
			return;
		}
		
		eActorStateID SelectState = (eActorStateID)StateID;

		// StateParam layout depends on the state; index 0 is the position in almost all of them.
		// For FSMSkill the layout is position, target uid, slot number and skill animation name.
		// Values are applied before ChangeState so the new state starts with them.
		switch (SelectState)
		{
			case eActorStateID.Idle:
			case eActorStateID.FSMIdle:
				rvoController.Teleport((Vector3)StateParam[0]);
				m_NowHP = (int)StateParam[1];
				break;
			case eActorStateID.Suck:
			case eActorStateID.SuckRound:
				// Suck states carry the extra move speed at index 1 and no position is applied.
				m_AddMoveSpeed = (float)StateParam[1];
				break;
			case eActorStateID.KnockBack:
			case eActorStateID.KnockBackByNA:
				rvoController.Teleport((Vector3)StateParam[0]);
				m_KnockBackSpeed = (float)StateParam[1];
				break;
			case eActorStateID.OnTarget:
				rvoController.Teleport((Vector3)StateParam[0]);
				m_ActionTarget = Actor.FIndActor((uint)StateParam[1]);
				break;
			case eActorStateID.Attack:
			case eActorStateID.FSMNormallAttack:	
				rvoController.Teleport((Vector3)StateParam[0]);
				m_NowHP = (int)StateParam[1];
				m_ActionTarget = Actor.FIndActor((uint)StateParam[2]);
				break;
			case eActorStateID.FSMSkill:
				rvoController.Teleport((Vector3)StateParam[0]);
				m_ActionTarget = Actor.FIndActor((uint)StateParam[1]);
				SetSkillID((string)StateParam[3], (int)StateParam[2]);	//skill anim name 정보 동기 추가함...
				break;
			case eActorStateID.SkillReady:
				rvoController.Teleport((Vector3)StateParam[0]);
				m_ActionTarget = Actor.FIndActor((uint)StateParam[1]);
				bSkillNeedTarget = (bool)StateParam[2];
				break;
			case eActorStateID.Skill:
				rvoController.Teleport((Vector3)StateParam[0]);
				m_ActionTarget = Actor.FIndActor((uint)StateParam[1]);
				skillDir = (Vector3)StateParam[2];
				break;
			case eActorStateID.Confusion:
			case eActorStateID.Stun:
			case eActorStateID.Sleep:
			case eActorStateID.Unmovable:
			
				rvoController.Teleport((Vector3)StateParam[0]);
				break;
			case eActorStateID.Die:
				rvoController.Teleport((Vector3)StateParam[0]);
				m_NowHP = (int)StateParam[1];
				break;
			case eActorStateID.FSMRunAway:
				rvoController.Teleport((Vector3)StateParam[0]);
				Vector3 EndPos = (Vector3)StateParam[1];
				rvoController.SetTargetPos(EndPos);
				break;
			case eActorStateID.FSMKeepDistance:
				rvoController.Teleport((Vector3)StateParam[0]);
				// (라이가 한무한테 적을 감지시킴)
				m_ActionTarget = Actor.FIndActor((uint)StateParam[1]);
				break;
			default:
				// Unlisted states try a teleport to index 0, and a missing or mistyped entry is
				// absorbed.
				try
				{
					rvoController.Teleport((Vector3)StateParam[0]);
				}
				catch
				{
					
				}
				break;
		}
		
		ChangeState(SelectState);

		// These settings need the state object that ChangeState just activated, so they come after
		// it.
		switch (SelectState)
		{
			case eActorStateID.FSMKeepDistance:
				{
					float distance = (float)StateParam[2];
					float movingTime = (float)StateParam[3];
					FSMKeepDistanceState state = CurState as FSMKeepDistanceState;
					state.SetMovingTime(movingTime);
					state.SetDistance(distance);
					break;
				}
			case eActorStateID.KnockBack:
				{
					// KnockBack payload: power at 2, hit type at 3, attacker uid at 4; nothing
					// happens if the attacker is no longer found.
					float KnockBackPower = (float)StateParam[2];
					Int32 eHitType = (Int32)StateParam[3];
					uint uid = (uint)StateParam[4];
					Actor Attacker = Actor.FIndActor(uid);
					NpcKnockBackState knockState = CurState as NpcKnockBackState;
					if (knockState != null && Attacker != null)
					{
						knockState.DoKnockBack(Attacker, KnockBackPower, eHitType);
					}
					break;
				}
			case eActorStateID.KnockBackByNA:
				{
					Vector3 Origin = (Vector3)StateParam[0];
					float LoopSpeed = (float)StateParam[2];
					Int32 eHitType = (Int32)StateParam[3];
					uint uid = (uint)StateParam[4];
					Vector3 NAKnockdir = (Vector3)StateParam[5];
					Actor Attacker = Actor.FIndActor(uid);
					NpcKnockBackByNAState NAknockState = CurState as NpcKnockBackByNAState;
					if (NAknockState != null && Attacker != null)
					{
						NAknockState.SyncKnockBack(Attacker, Origin, NAKnockdir, LoopSpeed, eHitType);
					}
					break;
				}
		}
	}
	
	[SRFC((ushort)eActorSRFC.MoveTo)]
	protected void MoveTarget(Vector3 CurPos, Vector3 Targetpos)
	{
		// Clients snap to the host's position before pathing to the target; the direct variant
		// below moves straight to it.
		if (ZenriMexMgr.IsHost == false)
		{
			rvoController.Teleport(CurPos);
			rvoController.SetTargetPos(Targetpos);
		}
	}
	
	[SRFC((ushort)eActorSRFC.MoveToDirect)]
	protected void MoveDirectTarget(Vector3 CurPos, Vector3 Targetpos)
	{
		if(ZenriMexMgr.IsHost == false)
		{
			rvoController.Teleport(CurPos);
			rvoController.SetTargetForDirectMove(Targetpos);
		}
	}

	[SRFC((ushort)eActorSRFC.SkillAttack)]
	public override void SkillAttack(int SkillID, uint[] TargetIDs, int[] Damages, int SlotNo, bool bLastAttack, int[] ChangedDmgs, bool isCri)
	{
		base.SkillAttack(SkillID, TargetIDs, Damages, SlotNo, bLastAttack, ChangedDmgs, isCri);

		// In single-player, this NPC's own hits apply the slot's skill buffs to each target that
		// is found.
		if (isMine && ZenriMexMgr.isMultiGame == false)
		{
			for (int i = 0; i < TargetIDs.Length; ++i)
			{
				Actor targetActor = Actor.FIndActor(TargetIDs[i]);
				MonsterSkill monSkill;
				if (targetActor != null && m_SkillList.TryGetValue(SlotNo, out monSkill))
				{
					// give Buff
					monSkill.GiveBuff(SkillID, targetActor);
				}
			}
		}

		if (bLastAttack == true)
		{
			for (int i = 0; i < TargetIDs.Length; ++i)
			{
				Actor targetActor = Actor.FIndActor(TargetIDs[i]);
				// On the final hit, only targets owned by this peer are knocked back, when the
				// skill has a hit type, the target allows mezzing and is alive. The knockback
				// speed is set to 10 before entering the state.
				if (targetActor != null && targetActor.isMine == true)
				{
					ProtoData.SkillProtoInfo skillInfo = ProtoData.SummonsSkillProto.GetInfo(SkillID);

					if( skillInfo.m_HitType != 0 && targetActor.m_bEnbalMez)
					{
						if (targetActor.CurStateID != eActorStateID.Die)
						{
							targetActor.m_KnockBackSpeed = 10;
							targetActor.ChangeState(eActorStateID.KnockBack);
							// A live summon as attacker expects an NPC target state with power 5,
							// and any other attacker a character knockback state.
							if (this is LiveSummon)
							{
								NpcKnockBackState state = targetActor.CurState as NpcKnockBackState;
								if (state != null)
								{
									state.DoKnockBack(this, 5, skillInfo.m_HitType);
								}
							}
							else
							{
								CharKnockBackState state = targetActor.CurState as CharKnockBackState;
								if (state != null)
								{
									state.DoKnockBack(this, skillInfo.m_HitType);
								}
							}
							
						}
					}
					
				}
			}
		}
	}

	[SRFC((ushort)eActorSRFC.MonsterUseSkill)]
	public void MonsterUseSkill(int SlotNo)
	{
		MonsterSkill monSkill;
		if (m_SkillList.TryGetValue(SlotNo, out monSkill))
		{
			// The slot's record of buffed targets is cleared each time the skill is used, so the
			// new cast can buff them again.
			monSkill.ClearBuffedUID();		//버프된 타겟을 기록하므로 지우자..
		}
	}
	
	//=================================================||
	/// + ProjectTileNormalAttack
	[SRFC((ushort)eActorSRFC.ProjectileNormalAttack)]
	protected void ProjecttileNormalAttack(uint Targetuid, int Damage, int ChangedDmg)
	{
		Actor pTarget = Actor.FIndActor(Targetuid);
        // Dead or unknown targets are skipped; otherwise a normal hit effect plays at the target's
        // center and it takes normal damage in this NPC's element.
        if (pTarget != null && pTarget.CurStateID != eActorStateID.Die)
		{
			// 히트 이펙트 출력
			GameObject hitEffect = LoadHitEffectPrefab("Hit_Normal 1");
			EffectPool.Create(hitEffect, pTarget.CenterPosition, Quaternion.identity);
			
			// 데미지 처리.
			pTarget.Damaged(ref Damage, uid, 0, Element, ref ChangedDmg, eDamageType.NormalDamage, false);
		}
	}
	
	
	private void PveAbsorb(byte Point)
	{
		UnityEngine.Object pPrefabAbsorb = SingletonDontD<UIDataMgr>.Instance.GetUIParticle("Absorb");
		GameObject pObject = Instantiate(pPrefabAbsorb, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;

		CharacterControl pControl = Actor.ControlActor;

		// The absorb effect starts 1.5 units behind the NPC and flies to the PVE portal HP
		// display, carrying Point.
		Vector3 Foward = Vector3.Normalize(this.transform.forward) * -1.5f;
		pObject.GetComponent<AbsorbEffect>().CreateAbsorb(this.gameObject, Foward, UIStateMachine.StaticUIMachine.GameUI.PvePortalHP.transform.position, Point);
	}

	[SRFC((ushort)eActorSRFC.Death)]
	protected override void Death()
	{
		// Monsters, bosses, keeps and treasure boxes not removed by force are recorded as killed
		// when they are enemies of the controlled actor, and a boss's id is stored as the killed
		// boss.
		if(actorType == eActorType.Monster || actorType == eActorType.Boss || actorType == eActorType.Keep ||	actorType == eActorType.TreasureBox)
		{
			if(ForceDestoryed == false)
			{
				Npc AttackNPC = this;

				// Npc가 죽으면 monster id 리스트에 추가.
				//만약 이미 죽은 몬스터 라면 추가 할 필요가 없는거라 조건처리....
				if (Actor.ControlActor.IsEnemy(AttackNPC))
				{
					Actor.m_DeathMonsterIDs.Add(AttackNPC.monsterID);
				}

				if (actorType == eActorType.Boss)
				{
					GameMgr.Instance.killedBossID = AttackNPC.monsterID;
				}
			}
		}
		
		if (ZenriMexMgr.IsHost)
		{
			// Only the host enters Die; clients reach it through SyncState.
			ChangeState(eActorStateID.Die);
		}

		if(ZenriMexMgr.gameOpenType == eGameOpenType.PVE)
		{
			if (actorType == eActorType.Boss)
			{
				GameMgr.Instance.m_PveMgr.SetBossKilled();
			}
			else if (GameMgr.Instance.m_PveMgr.IsAddPvePoint(PvePoint))
			{
				GameMgr.Instance.m_PveMgr.LastMobPosInfo(transform.position, transform.rotation);
				PveAbsorb(PvePoint);
			}
		}
	}


	[SRFC((ushort)eActorSRFC.ChangeTarget)]
	public void ChangeTarget(uint uid)
	{
		Actor ProvocationTgt = Actor.FIndActor(uid);
		// The provocation target is stored on every peer, but only the host retargets. It skips
		// provokers that are dead, confused, stunned or unmovable, and goes back to Idle so the AI
		// picks up the new target.
		this.m_ProvocationTarget = ProvocationTgt;

		if (ZenriMexMgr.IsHost && ProvocationTgt != null)
		{
			if (ProvocationTgt.CurStateID != eActorStateID.Die && ProvocationTgt.CurStateID != eActorStateID.Confusion && ProvocationTgt.CurStateID != eActorStateID.Stun && ProvocationTgt.CurStateID != eActorStateID.Unmovable)
			{
				this.m_ActionTarget = ProvocationTgt;
				ChangeState(eActorStateID.Idle);
			}
		}
	}
	
	[SRFC((ushort)eActorSRFC.SetTarget)]
	public void SetTarget(uint uid)
	{
		// Clients only; the host picks targets itself.
		if (!ZenriMexMgr.IsHost)
		{
			m_ActionTarget = Actor.FIndActor(uid);
		}
	}
	
	public virtual void AttackAnimPlay ()
	{

	}
}
