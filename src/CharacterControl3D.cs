/*
 * Sets up and drives a 3D player character. Awake finds the head HUD anchor, picks a gate teleport
 * position, registers a state object for each state the character can enter and a skill object for
 * each skill type, and caches the PlayMaker effect and sound FSMs. Start takes per-renderer
 * material instances. Each Update applies the fade state to those materials and to the hide
 * objects, while the trigger methods pass names to the FSMs or call into the current attack or
 * skill state.
 */
using UnityEngine;
using System.Collections;
using ZenriMex;

public class CharacterControl3D : CharacterControl {
	public GameObject AttackColliderPrefab;
	/// <summary>
	/// These are per-renderer material instances taken in Start, so the fade and colour methods
	/// change _Color on this character only.
	/// </summary>
	protected Material m_Mat;
	protected Material m_AddMesh1Mat;
	protected Material m_AddMesh2Mat;
	
	public GameObject m_Mesh;
	public GameObject m_AddMesh1;
	public GameObject m_AddMesh2;
	/// <summary>
	/// These objects are switched off while the character is hidden or fading out of sight, and
	/// switched back on when it reappears.
	/// </summary>
	public GameObject m_HideObj1;
	public GameObject m_HideObj2;
	public GameObject m_HideObj3;
	
	public int m_TriggerEnterCount = 0;
	
	/// <summary>
	/// Holds the last trigger name sent to the effect FSM; AnimationTriger uses it to skip repeats
	/// on looping clips.
	/// </summary>
	private string m_OldAnimTrigerName;
	private PlayMakerFSM	m_EffectFSM;
	private PlayMakerFSM	m_SoundFSM;
	/// <summary>
	/// These FSM string variables are written before the matching event is sent, so the FSM can
	/// read the trigger name when it handles the event.
	/// </summary>
	private HutongGames.PlayMaker.FsmString m_EffectFSMStr;
	private HutongGames.PlayMaker.FsmString m_SoundFSMStr;
	
	protected override void Awake() {
		base.Awake();

		m_OldAnimTrigerName = string.Empty;
		m_TeamID = eTeamID.Blue;
		
		// Searches direct children only and stops at the first one named HeadUpPos; without one,
		// m_HeadPos and the HUD target are left unchanged.
		for(int i=0; i < myTransform.childCount; ++i)
		{
			if(myTransform.GetChild(i).name == "HeadUpPos")
			{
				m_HeadPos = myTransform.GetChild(i).transform;
				
				if(ZenriMexMgr.ModeID == ClientMode.InGame || ZenriMexMgr.ModeID == ClientMode.None) {
					m_HeadPos.localPosition = new Vector3(0.0f, 2.0f, 0.0f);
				}
				else {
					m_HeadPos.localPosition = new Vector3(0.0f, 2.0f, 0.0f);
				}
				headHud.TargetPos = m_HeadPos;
				break;
			}
		}
		
		TeleportPosOnGateState = DungeonMgr.GetCurFloorStarPos(1);
		// Vector3.zero is treated as no start position for the floor, and the character's own
		// spawn position is used instead.
		if(TeleportPosOnGateState == Vector3.zero)
		{
			TeleportPosOnGateState = myTransform.position;
		}
		
		// One state object is registered for each state ID this character can enter, including the
		// loading states CharInit and CharMultiInit and the SkillIdle pause.
		AddState(eActorStateID.SkillReady, new CharSkillReadyState());
		AddState(eActorStateID.Skill, new CharSkillState());
		AddState(eActorStateID.GateOn, new CharGateOnState());
		AddState(eActorStateID.Die, new CharDieState());
		AddState(eActorStateID.Idle, new CharIdleState());
		AddState(eActorStateID.Move, new CharMoveState());
		AddState(eActorStateID.Attack, new CharAttackState());
		AddState(eActorStateID.OnTarget, new CharOnTargetState());
		AddState(eActorStateID.Confusion, new CharConfusionState());
		AddState(eActorStateID.Stun, new CharStunState());
		AddState(eActorStateID.Sleep, new CharSleepState());
		AddState(eActorStateID.KnockBack, new CharKnockBackState());
		AddState(eActorStateID.CameraEvent, new CharCameraEventState());
		AddState(eActorStateID.RedZone, new CharRedZoneState());
		AddState(eActorStateID.CharInit, new CharInitState());
		AddState(eActorStateID.OwnSkill, new CharOwnSkillState());
		AddState(eActorStateID.SkillOnTarget, new CharSkillOnTargetState());
		AddState(eActorStateID.OwnSkillOnTarget, new CharOwnSkillOnTargetState());
		AddState(eActorStateID.DieGateOn, new CharDieGateOnState());
		AddState(eActorStateID.Suck, new CharSuckState());
		AddState(eActorStateID.UIMode, new CharUIStateMode());
		AddState(eActorStateID.SkillIdle, new CharSkillIdleState());
		AddState(eActorStateID.MoveInAutoControl, new CharMoveInAutoControl());
		AddState(eActorStateID.DelayControlIdle, new CharDelayControlIdleState());
		AddState(eActorStateID.GetUp, new CharGetUpState());
		AddState(eActorStateID.SummonGen, new CharSummonSkillGenState());
		AddState(eActorStateID.SuckRound, new CharSuckRoundState());
		AddState(eActorStateID.CharMultiInit, new CharMultiInitState());
		AddState(eActorStateID.ReconnectGateOn, new CharReconnectGateOnState());
		AddState(eActorStateID.FSMKeepDistance, new FSMOnTargetState());
		AddState(eActorStateID.FSMSkill, new FSMCharSkillState());
		AddState(eActorStateID.FSMSummonGen, new FSMSummonGenState());
		AddState(eActorStateID.FSMOwnSkill, new FSMOwnSkillState());
		AddState(eActorStateID.FSMIdle, new FSMCharIdleState());
		AddState(eActorStateID.PveBossRoomIdle, new CharPveBossRoomIdleState());
		AddState(eActorStateID.AnimAction, new CharAnimActionState());
        
        AddSkill(eSkillType.ST_Turret, new SkillTurret());
        AddSkill(eSkillType.ST_AreaAttack, new SkillAreaAttack());
        AddSkill(eSkillType.ST_Projectile, new SkillProjectile());
        AddSkill(eSkillType.ST_FanShapeRandom, new SkillFanShapeRandom());
        AddSkill(eSkillType.ST_FanShapeSpray, new SkillFanShapeSpray());
        AddSkill(eSkillType.ST_FanShapeScan, new SkillFanShapeScan());
        AddSkill(eSkillType.ST_AreaRoundDot, new SkillAreaRoundDot());
		AddSkill(eSkillType.ST_RandomProjectile, new SkillRandomProjectile());
		AddSkill(eSkillType.ST_AreaDonutDot, new SkillAreaDonutDot());
		AddSkill(eSkillType.ST_AreaDonutSpread, new SkillAreaDonutSpread());
		AddSkill(eSkillType.ST_Heal, new SkillHeal());
		AddSkill(eSkillType.ST_Dash, new SkillDash());
		AddSkill(eSkillType.ST_Summon, new SkillSummon());
		AddSkill(eSkillType.ST_BuffActive, new BuffActiveSkill());
		AddSkill(eSkillType.ST_Pull, new SkillPull());
		AddSkill(eSkillType.ST_PullRound, new SkillPullRound());
		AddSkill(eSkillType.ST_Wall, new WallSkill());
		AddSkill(eSkillType.ST_TargetAttack, new SkillTargetAttack());

		// FSMs are matched by FsmName; if either FSM is missing, its fields stay null.
		PlayMakerFSM[] FSMs = GetComponents<PlayMakerFSM>();
		
		for(int i = 0; i < FSMs.Length; ++i)
		{
			if(FSMs[i].FsmName == "FSM Effect")
			{
				m_EffectFSM = FSMs[i];
				m_EffectFSMStr = m_EffectFSM.FsmVariables.FindFsmString("Triger Name");
			}
			else if(FSMs[i].FsmName == "FSM Sound")
			{
				m_SoundFSM = FSMs[i];
				m_SoundFSMStr = m_SoundFSM.FsmVariables.FindFsmString("Sound Triger Name");
			}
		}
	}
	protected override void Start() {
		base.Start();
		
		if(m_Mesh != null)
		{
			m_Mat = m_Mesh.renderer.material;
		}
		if(m_AddMesh1 != null)
		{
			m_AddMesh1Mat = m_AddMesh1.renderer.material;
		}
		if(m_AddMesh2 != null)
		{
			m_AddMesh2Mat = m_AddMesh2.renderer.material;
		}
		
		switch(ZenriMexMgr.ModeID)
		{
		case ClientMode.InTown:
			// In town the avoidance radius is zeroed and the speed is raised by the gap to 14;
			// e.g. a baseSpeed of 6 adds 8.
			rvoController.Radius = 0.0f;
			rvoController.AddSpeed(14f - rvoController.baseSpeed);
			break;
		}
	}
	
	protected override void Update(){
		base.Update();
		
		// FS_In fades the materials out of sight over several frames and FS_Out fades them back
		// in. FS_In_Now hides them at once, and any other non-None state shows them at once. The
		// hide and fade methods reset the state to FS_None when they finish, which ends this
		// block.
		if(m_ePcFadeState != eFadeState.FS_None)
		{
			if(m_ePcFadeState == eFadeState.FS_In)
			{
				if(m_Mat != null)
					FadeIn(m_Mat);
				if(m_AddMesh1Mat != null)
					FadeIn(m_AddMesh1Mat);
				if(m_AddMesh2Mat != null)
					FadeIn(m_AddMesh2Mat);
				if(m_HideObj1 != null)
					m_HideObj1.SetActive(false);
				if(m_HideObj2 != null)
					m_HideObj2.SetActive(false);
				if(m_HideObj3 != null)
					m_HideObj3.SetActive(false);
			}
			else if(m_ePcFadeState == eFadeState.FS_Out)
			{
				if(m_Mat != null)
					FadeOut(m_Mat);
				if(m_AddMesh1Mat != null)
					FadeOut(m_AddMesh1Mat);
				if(m_AddMesh2Mat != null)
					FadeOut(m_AddMesh2Mat);
				if(m_HideObj1 != null)
					m_HideObj1.SetActive(true);
				if(m_HideObj2 != null)
					m_HideObj2.SetActive(true);
				if(m_HideObj3 != null)
					m_HideObj3.SetActive(true);
			}
			else if(m_ePcFadeState == eFadeState.FS_In_Now)
			{
				if(m_Mat != null)
					SetHide(m_Mat, true);
				if(m_AddMesh1Mat != null)
					SetHide(m_AddMesh1Mat, true);
				if(m_AddMesh2Mat != null)
					SetHide(m_AddMesh2Mat, true);
				if(m_HideObj1 != null)
					m_HideObj1.SetActive(false);
				if(m_HideObj2 != null)
					m_HideObj2.SetActive(false);
				if(m_HideObj3 != null)
					m_HideObj3.SetActive(false);
			}
			else
			{
				if(m_Mat != null)
					SetHide(m_Mat, false);
				if(m_AddMesh1Mat != null)
					SetHide(m_AddMesh1Mat, false);
				if(m_AddMesh2Mat != null)
					SetHide(m_AddMesh2Mat, false);
				if(m_HideObj1 != null)
					m_HideObj1.SetActive(true);
				if(m_HideObj2 != null)
					m_HideObj2.SetActive(true);
				if(m_HideObj3 != null)
					m_HideObj3.SetActive(true);
			}
		}
	}
	
	void SetBuffEffectVisible(bool bVisible)
	{
		var enu = AllBuffList.GetEnumerator();
		while(enu.MoveNext())
		{
			Buff tempBuff = enu.Current;
			tempBuff.SetVisibleEffect(bVisible);
		}
		
	}
	
	/// <summary>
	/// Sets alpha straight to 0 or 1 and toggles buff effects to match. It also clears the fade
	/// state, so the instant change runs for one frame only.
	/// </summary>
	public void SetHide(Material mat, bool bHide)
	{
		m_bHide = bHide;

		Color col = Color.black;
		if(mat != null)
		{
			col = mat.GetColor("_Color");
		}
		
		if(bHide)
		{
			SetBuffEffectVisible(false);
			col.a = 0.0f;	
		}
		else
		{
			SetBuffEffectVisible(true);
			col.a = 1.0f;
		}
		
		m_ePcFadeState = eFadeState.FS_None;
		mat.SetColor("_Color", col);
	}
	
	/// <summary>
	/// Lowers alpha by deltaTime times m_PcFadeScaleFactor on each call; e.g. a factor of 2 at 60
	/// frames per second removes about 0.033 per frame, so a full fade from 1 takes about half a
	/// second before alpha clamps at 0 and the fade state clears.
	/// </summary>
	public void FadeIn(Material mat)
	{
		m_bHide = true;
		SetBuffEffectVisible(false);
		
		if(mat != null)
		{
			Color col = mat.GetColor("_Color");
			col.a -= Time.deltaTime * m_PcFadeScaleFactor;
			if(col.a <= 0)
			{
				col.a = 0.0f;
				m_ePcFadeState = eFadeState.FS_None;
			}
			mat.SetColor("_Color", col);
		}
	}
	
	/// <summary>
	/// Mirrors FadeIn: it raises alpha at the same rate, clamps at 1 and clears the fade state;
	/// buff effects are shown from the first call.
	/// </summary>
	public void FadeOut(Material mat)
	{
		m_bHide = false;
		SetBuffEffectVisible(true);
				
		if(mat != null)
		{
			Color col = mat.GetColor("_Color");
			col.a += Time.deltaTime * m_PcFadeScaleFactor;
			if(col.a >= 1)
			{
				col.a = 1.0f;
				m_ePcFadeState = eFadeState.FS_None;
			}
			mat.SetColor("_Color", col);
		}
	}
	
	/// <summary>
	/// Stopping by name before starting ends any colour blend still running, so only the latest
	/// target colour is applied.
	/// </summary>
	public void ChangeMatColor(Color col)
	{
		StopCoroutine("SetSmoothMatColor");
		StartCoroutine("SetSmoothMatColor", col);
	}

	public void SetMatColor(Color col)
	{
		if(m_Mat != null)
		{
			m_Mat.SetColor("_Color", col);
		}
		if(m_AddMesh1Mat != null)
		{
			m_AddMesh1Mat.SetColor("_Color", col);
		}
		if(m_AddMesh2Mat != null)
		{
			m_AddMesh2Mat.SetColor("_Color", col);
		}
	}

	IEnumerator SetSmoothMatColor(Color col)
	{
		float passTime = 0.0f;
		Color baseCol;
		// A blend to white starts from the main material's current colour; a blend to any other
		// colour starts from white.
		if(col == Color.white)
		{
			baseCol = m_Mat.GetColor("_Color");
		}
		else
		{
			baseCol = Color.white;
		}
		
		while(true)
		{
			passTime += Time.deltaTime;
			if(passTime > 0.2f)
				break;
			// The blend factor is the elapsed time, so it reaches at most 0.2 inside this loop;
			// e.g. at 0.1 s the colour is 10% of the way to the target. Once 0.2 s have passed,
			// the exact target colour is set.
			Color changeCol = Color.Lerp(baseCol, col, passTime);
			SetMatColor(changeCol);
			yield return null;
		}
		
		Color changeMoreCol = Color.Lerp(baseCol, col, 1.0f);
		SetMatColor(changeMoreCol);
	}
	
	/// <summary>
	/// bBlend is not forwarded: base always receives false, and the clip is then cross-faded over
	/// 0.2 s.
	/// </summary>
	public override void PlayAnimationByName(string AnimName, bool bBlend) {
		base.PlayAnimationByName(AnimName, false);
		
		if(CurState as CharAttackState != null)
		{
			AnimationState aniState = animation[AnimName];
			// Attack clips play at the attack speed ratio; e.g. m_NowAttackSpeed 1.5 against
			// m_BaseAttackSpeed 1.0 plays at 1.5 times speed. Move clips likewise follow current
			// speed over base speed.
			aniState.speed = m_NowAttackSpeed / m_BaseAttackSpeed;
		}
		else if(CurState as CharMoveState != null)
		{
			AnimationState aniState = animation[AnimName];
			aniState.speed = rvoController.Speed / rvoController.baseSpeed;
		}
		
		animation.CrossFade(AnimName, 0.2f);
	}
	
	public void AnimationTriger(string TrigerName)
	{
		if(isMine == false)
			return;
		
		// Reads as a changed name, or else a current clip that exists and does not loop. A
		// one-shot clip can therefore resend the same trigger, while a looping clip sends it only
		// once.
		if(m_OldAnimTrigerName != TrigerName || animation[m_PlayAnimName] != null && animation[m_PlayAnimName].wrapMode != WrapMode.Loop)
		{	
			m_EffectFSMStr.Value = TrigerName;
			m_EffectFSM.SendEvent("On Anim Triger");
			m_OldAnimTrigerName = TrigerName;
		}
	}
	
	/// <summary>
	/// Unlike AnimationTriger, this sends sound triggers for every copy of the character, not only
	/// the owned one, and does no repeat check.
	/// </summary>
	public void AnimationSoundTriger(string TrigerName)
	{
		m_SoundFSMStr.Value = TrigerName;
		m_SoundFSM.SendEvent("On Anim Sound Triger");
	}
	
	/// <summary>
	/// Passes the call to the current state: an attack state applies its damage and an own-skill
	/// state starts its skill. In any other state nothing happens.
	/// </summary>
	public void AnimationAttackTriger()
	{
		CharAttackState curAttackState = CurState as CharAttackState;
		CharOwnSkillState curSkillState = CurState as CharOwnSkillState;
		if(curAttackState != null)
		{
			curAttackState.DoDamage();
		}
		else if(curSkillState != null) {
			curSkillState.SkillInit();
		}
	}
	
	/// <summary>
	/// The shared builder is cleared first; a state not listed below produces an empty name.
	/// </summary>
	public override string MakeAnimName(eActorStateID stateID)
	{
		m_StrBuilder.Length = 0;
		switch (stateID)
		{
		case eActorStateID.Idle:
			m_StrBuilder.Append("Idle");
			break;
		case eActorStateID.Move:
		case eActorStateID.OnTarget:
		case eActorStateID.OwnSkillOnTarget:
		case eActorStateID.SkillOnTarget:
			m_StrBuilder.Append("Run");
			break;
		case eActorStateID.Die:
			m_StrBuilder.Append("Die");
			break;
		}
		
		return m_StrBuilder.ToString();
	}

	/// <summary>
	/// The combo's motions 1 to 4 play A, B, C and D (the eJobClass values 0 to 3); B and D choose
	/// between two clips by RandNo 0 or 1.
	/// </summary>
	public override string MakeAttackAnimName(int MotionID, byte RandNo)
	{
		m_StrBuilder.Length = 0;
		// A MotionID or RandNo outside the handled cases leaves the builder empty and gives an
		// empty name; e.g. MotionID 2 with RandNo 1 gives Attack_B_02.
		switch(MotionID - 1)
		{
		case (int)eJobClass.jc_Warrior:
			m_StrBuilder.AppendFormat("Attack_A");
			break;
		case (int)eJobClass.jc_Archer:
			switch(RandNo)
			{
			case 0:
				m_StrBuilder.AppendFormat("Attack_B_01");
				break;
			case 1:
				m_StrBuilder.AppendFormat("Attack_B_02");
				break;
			}
			break;
		case (int)eJobClass.jc_Ninja:
			m_StrBuilder.AppendFormat("Attack_C");
			break;
		case (int)eJobClass.jc_Mage:
			switch(RandNo)
			{
			case 0:
				m_StrBuilder.AppendFormat("Attack_D_01");
				break;
			case 1:
				m_StrBuilder.AppendFormat("Attack_D_02");
				break;
			}
			break;
		}
		
		return m_StrBuilder.ToString();
	}
}
