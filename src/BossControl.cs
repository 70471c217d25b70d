/*
 * Boss controller. Awake registers NPC states and skill handlers, picks out the effect, sound and
 * AI PlayMaker FSMs by name, and anchors the head HUD. Cooldowns are tracked per skill ID through
 * CheckUseSkill, which both tests and records a use. Actor states map to legacy Animation clips,
 * and a coroutine fades a material factor after hits. Animation events deal host-side damage or
 * launch pooled projectiles. RPC handlers play the normal attack and show boss messages taken from
 * a localized XML table that is cached statically and reloaded when the language changes.
 */
using System;
using ZenriMex;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;

/// <summary>
/// 보스 컨트롤 클래스
/// </summary>
public class BossControl : Npc
{
    public GameObject mesh;
    
    public PlayMakerFSM m_AiFSM;    // FSM

    /// <summary>
    /// Maps skill ID to the nowTime of its last approved use. Each boss instance has its own map.
    /// </summary>
    Dictionary<int, float> m_SkillCooltimeMap = new Dictionary<int, float>();    // 스킬쿨타임(스킬ID key)

    /// <summary>
    /// Static, so every boss shares one ID-to-text table; ReadSayHuhu fills it.
    /// </summary>
    static Dictionary<int, string> m_SayHuhu = new Dictionary<int, string>();
    /// <summary>
    /// Language the shared table was loaded for, compared in ReadSayHuhu.
    /// </summary>
    static eLocalLanguage m_OldLocalLanguage = eLocalLanguage.None;

    #region Unity

    protected override void Awake()
    {
        base.Awake();

        /// 추가
        AddState(eActorStateID.Idle, new NpcIdleState());
        AddState(eActorStateID.OnTarget, new NpcOnTargetState());   // 이동
        AddState(eActorStateID.Attack, new NpcAttackState());   // 일반어택
        AddState(eActorStateID.Return, new NpcReturnState());   // 리턴
        AddState(eActorStateID.Die, new NpcDieState()); // 죽음
        AddState(eActorStateID.SkillReady, new NpcSkillReadyState());   // 스킬준비
        AddState(eActorStateID.Skill, new NpcSkillState()); // 스킬
        AddState(eActorStateID.Confusion, new NpcConfusionState()); // 혼란
        AddState(eActorStateID.Stun, new NpcStunState());   // 기절
        AddState(eActorStateID.Sleep, new NpcSleepState()); // 잠듦
        AddState(eActorStateID.FSMIdle, new FSMIdleState());
		AddState(eActorStateID.FSMNormallAttack, new FSMNormalAttackState());
        AddState(eActorStateID.FSMSkill, new FSMSkillState());
        AddState(eActorStateID.FSMRunAway, new FSMRunAwayState());
        AddState(eActorStateID.FSMKeepDistance, new FSMKeepDistanceState());
        AddState(eActorStateID.FSMMovetoPos, new FSMMovetoPosState());
        AddState(eActorStateID.KnockBack, new NpcKnockBackState());
        AddState(eActorStateID.Suck, new NpcSuckState());   // 흡수
        AddState(eActorStateID.SuckRound, new NpcSuckRoundState());   // 흡수
		AddState(eActorStateID.Unmovable, new NpcUnmovableState());

        // 스킬 추가 (FSM에서 사용만을 기본으로 한다.)
        AddSkill(eSkillType.ST_TargetAttack, new SkillTargetAttack()); // 타겟 어택
        AddSkill(eSkillType.ST_AreaAttack, new SkillAreaAttack()); // 광역 어택 (타겟을 중심으로)
        AddSkill(eSkillType.ST_Projectile, new SkillProjectile()); // 발사체 스킬 
        AddSkill(eSkillType.ST_FanShapeRandom, new SkillFanShapeRandom()); // 부채꼴 난사 랜덤방향 스킬
        AddSkill(eSkillType.ST_FanShapeSpray, new SkillFanShapeSpray()); // 부채꼴 난사 일정방향 스킬
        AddSkill(eSkillType.ST_FanShapeScan, new SkillFanShapeScan()); // 부채꼴 난사 스캐닝 스킬
        AddSkill(eSkillType.ST_AreaRoundDot, new SkillAreaRoundDot()); // 원형범위 DOT 스킬
        AddSkill(eSkillType.ST_RandomProjectile, new SkillRandomProjectile());  // 랜덤발사체 스킬
        AddSkill(eSkillType.ST_AreaDonutDot, new SkillAreaDonutDot());  // 도넛범위 DOT 스킬
        AddSkill(eSkillType.ST_AreaDonutSpread, new SkillAreaDonutSpread()); // 도넛범위 확산 스킬
        AddSkill(eSkillType.ST_Dash, new SkillDash());  // 대쉬 스킬;
        AddSkill(eSkillType.ST_Heal, new SkillHeal());  // 소환술사 체력회복 스킬
        AddSkill(eSkillType.ST_Summon, new SkillSummon());  // 소환술사 몬스터 소환 스킬
        AddSkill(eSkillType.ST_BuffActive, new BuffActiveSkill());  //  활성화 버프 스킬
        AddSkill(eSkillType.ST_Pull, new SkillPull());
        AddSkill(eSkillType.ST_PullRound, new SkillPullRound());
        AddSkill(eSkillType.ST_Turret, new SkillTurret());  // 포거

        // FSMs are matched by exact FsmName. If two share a name, the later one wins, and names
        // that match nothing leave the field unset.
        PlayMakerFSM[] fsmList = GetComponents<PlayMakerFSM>();

        for (int i = 0; i < fsmList.Length; ++i)
        {
            if (fsmList[i].FsmName == "FSM Effect")
            {
                m_EffectFSM = fsmList[i];
                // Looks up the named string variable of the effect FSM, as the next line does for
                // the sound FSM.
                m_EffectFSMStr = m_EffectFSM.FsmVariables.FindFsmString("Triger Name");
            }
            else if (fsmList[i].FsmName == "FSM Sound")
            {
                m_SoundFSM = fsmList[i];
                m_SoundFSMStr = m_SoundFSM.FsmVariables.FindFsmString("Sound Triger Name");
            }
            else if (fsmList[i].FsmName == "FSM AI")
            {
                m_AiFSM = fsmList[i];
            }
        }

        // The loop stops at the first "HeadUpPos" child. Any child before it sets TargetPos to the
        // boss transform, which is overwritten when the match is found. For example, with children
        // [Body, HeadUpPos] TargetPos ends as HeadUpPos. With no children the loop body never
        // runs.
        for (int i = 0; i < myTransform.childCount; ++i)
        {
            if (myTransform.GetChild(i).name.Equals("HeadUpPos"))
            {
                m_HeadPos = myTransform.GetChild(i).transform;
                headHud.TargetPos = m_HeadPos;
                break;
            }
            else
            {
                headHud.TargetPos = myTransform;
            }
        }
        // Cached for ChangeMaterial.
        myRenderer = GetComponentsInChildren<Renderer>();
    }

    #endregion

    /// <summary>
    /// 쿨타임 체크
    /// </summary>
    /// <param name="skillID">스킬ID</param>
    /// <param name="nowTime">현재시간</param>
    /// <param name="coolTime">쿨타임</param>
    /// <returns></returns>
    public bool CheckUseSkill(int skillID, float nowTime, float coolTime)
    {
        // A true result also stamps nowTime, so asking consumes the cooldown, while a false result
        // changes nothing. The first query for an ID always passes. For example, with coolTime 5
        // and a last use at 10: at 14 it returns false (4 < 5), and at 15 it returns true and
        // stores 15.
        float skillTime;
        if (m_SkillCooltimeMap.TryGetValue(skillID, out skillTime))  // 이전에 발동시간 체크
        {
            if ((nowTime - skillTime) >= coolTime)
            {
                m_SkillCooltimeMap[skillID] = nowTime;
                return true;
            }
            else
            {
                return false;
            }
        }
        else    //이전에 발동시간 체크가 없을경우 ( 첫 사용 스킬 )
        {
            m_SkillCooltimeMap.Add(skillID, nowTime);
            return true;
        }
    }

    #region 애니메이션

    /// <summary>
    /// 애니메이션 플레이
    /// </summary>
    public override void PlayAnimation(eActorStateID fState)
    {
        // States not listed below return without touching the animation.
        string name = string.Empty;

        switch (fState)
        {
            case eActorStateID.Die:
                name = "Die";
                break;
            case eActorStateID.Skill:
                name = m_SkillAniName;// 스킬종류에 따라 몬스터 스크립트에 재할당
                break;
            case eActorStateID.SkillReady:
                // 스킬준비
                name = "Ready";
                break;
            case eActorStateID.OnTarget:
            case eActorStateID.Return:
                name = "Run";
                // The run clip speed follows the ratio of current to base movement speed; for
                // example, 3 / 2 plays at 1.5×.
                this.animation[name].speed = this.rvoController.Speed / this.rvoController.baseSpeed;
                break;
            case eActorStateID.Idle:
                name = "Idle";
                break;
            case eActorStateID.Stun:
            case eActorStateID.Sleep:
                // Stun and Sleep share the "Stu" clip.
                name = "Stu";
                break;
            default: return;
        }
       
        PlayAnimationByName(name, true);
    }

    // 이름별 애니메이션 실행
    public override void PlayAnimationByName(string AnimName, bool bBlend)
    {
        // The base is always told not to blend. The blend choice is applied here on the legacy
        // Animation component.
        base.PlayAnimationByName(AnimName, false);

        if (bBlend)
            this.animation.CrossFade(AnimName);
        else
			this.animation.Play(AnimName);
    }

    public override bool IsPlayingAnim()
    {
        return this.animation.isPlaying;
    }

	// 머터리얼 조정
	protected override IEnumerator ChangeMaterial(eElement type)
	{
		// factor starts at 10 and drops 35 per second, so it falls below 1 after about 9/35 ≈ 0.26
		// s. It is then pinned to 1, the color is reset to white and the coroutine ends.
		float factor = 10f;
		while (true)
		{
			factor -= Time.deltaTime * 35f;
			if (factor < 1f)
			{
				for (int i = 0; i < myRenderer.Length; i++)
				{
					myRenderer[i].material.SetFloat("_Factor", 1f);
					myRenderer[i].material.SetColor("_Color", Color.white);
				}
				yield break;
			}

			for(int i =0; i < myRenderer.Length; i++)
			{
				myRenderer[i].material.SetFloat("_Factor", factor);
			}
			yield return null;
		}
	}

    #endregion

	#region 애니메이션 트리거

	/// <summary>
	/// 애니메이션 트리거 실행시 실제데이터 변경
	/// </summary>
	public void AnimationAttackTriger()
	{
		// 데이터베이스에 변경하는 함수는 여기에 있다. 고로 스킬에서 실행하지 않도록 주의
        NpcAttackState _attackState = CurState as NpcAttackState;
        // Attack state is checked first, then skill state, then the skill-preview fallback.
        NpcSkillState _skillState = CurState as NpcSkillState;

        if (_attackState != null)
        {
            // Only the host computes damage, sending target uid, damage and element result as RPC
            // 108 to the host.
            if (ZenriMexMgr.IsHost) // 서버일때에만 처리
            {
                if (m_ActionTarget == null) return;
                bool isWreck = false;
                int elementCheck;
                bool bStun;
                int damage = CalcDamage(m_ActionTarget.DEF, out isWreck, m_ActionTarget.actorType == eActorType.Boss, m_ActionTarget.Element, out elementCheck, out bStun);
                Send(108, Target.Host, new object[] { m_ActionTarget.uid, damage,elementCheck });
            }
        }
        else if (_skillState != null)
        {
            _skillState.SkiilInit();
        }
        else if (SkillPreviewMgr.Instance != null)
        {
            // Fallback that runs only when a SkillPreviewMgr exists; it checks the preview
            // attacker's state, not this boss's.
            CharSkillPreviewState _skillPreview = SkillPreviewMgr.Instance.m_Attacker.CurState as CharSkillPreviewState;
            if (_skillPreview != null)
            {
                _skillPreview.SkillInit();
            }
        }
	}

	/// <summary>
	/// 애니메이션 트리거 원거리 투사체 발사
	/// </summary>
	/// <param name="projectileName"></param>
    public void AnimationProjectileTrigger(string projectileName)
    {
        // Without a target no projectile is launched. In PVP the pool comes from PvpMgr, otherwise
        // from GameMgr. The projectile is activated at the boss center, faces the boss's rotation,
        // then is initialized with the base attack projectile ID.
        if (m_ActionTarget == null) return;
        ProjectileInduce projectile = null;
        if (ZenriMexMgr.gameOpenType != eGameOpenType.PVP)
            projectile = GameMgr.Instance.projectileInducePool.pop();
        else
            projectile = PvpMgr.Instance.projectileInducePool.pop();
        projectile.gameObject.SetActive(true);
        projectile.m_Trans.position = CenterPosition;
        projectile.m_Trans.rotation = myTransform.rotation;
        projectile.InitProjectile(this, m_ActionTarget, m_BaseAttackProjectileID, 0, AttackType.AttackType_Normal, 1, false);
    }

	#endregion

	/// <summary>
	/// 피격모션
	/// </summary>
	public override void PlayHitAnim()
	{
        // The hit clip is suppressed during attack, skill, skill-ready and summon states, so it
        // cannot cut those animations. PlayForceHitAnim ignores state.
        if (CurStateID != eActorStateID.Skill && CurStateID != eActorStateID.SkillReady
            && CurStateID != eActorStateID.Attack && CurStateID != eActorStateID.FSMNormallAttack && CurStateID != eActorStateID.SummonGen)
		{
            PlayAnimationByName("Hit01", true);
		}
	}

	/// <summary>
	/// 강제피격모션
	/// </summary>
	public override void PlayForceHitAnim()
	{
            this.animation.CrossFade("Hit01");
	}

    #region 스킬 & 일반공격 ( RPC )

    // 일반 공격
    [SRFC(103)]
	protected void NormalAttack(uint Targetuid, int Damage, int ChangedDmg)
	{
        // RPC 103 acts only while in NpcAttackState. It stops movement and scales AttackN by
        // attack speed; for example, 1.2 / 1.0 plays at 1.2×.
        NpcAttackState _normalAttack = CurState as NpcAttackState;
        if (_normalAttack != null)
        {
            rvoController.StopMoving();
            this.animation["AttackN"].speed = m_NowAttackSpeed / m_BaseAttackSpeed;
            //무조건 공격
            PlayAnimationByName("AttackN", false);
        }
	}

    /// <summary>
    /// 몬스터 툴바 메세지 [호후후후]
    /// </summary>
    /// <param name="StrID"></param>
    [SRFC(116)]
    void SayHuHu(int StrID)
    {
        // RPC 116 is ignored once dead. Unknown IDs show "None Txt", and the text goes to both the
        // left message panel and the system log.
        if (CurStateID == eActorStateID.Die) return;            //안 죽었을때만
        ReadSayHuhu();
        string str = string.Empty;
        if (!m_SayHuhu.TryGetValue(StrID, out str)) str = "None Txt";
        InGameLeftMsg.instance.SetMsg(str, Color.red);
        cMassageManager.Instance.PrintSystemMsg(str);
    }

    /// <summary>
    /// 몬스터 툴바 메세지 [호후후후]
    /// </summary>
    /// <param name="Str"></param>
    [SRFC(134)]
    void SayHuHu(string Str)
    {
        // RPC 134 shows the given text with no death check and no table lookup.
        InGameLeftMsg.instance.SetMsg(Str, Color.red);
        cMassageManager.Instance.PrintSystemMsg(Str);
    }

	 /// <summary>
    /// XML파일을 읽어온다
    /// </summary>
    void ReadSayHuhu()
    {
        // The language is compared before it is recorded, so a switch clears the table and the
        // rows below reload it. If the XML is missing, the table stays empty and the next call
        // tries again.
        if (LocalizeArdor.eSelectLanguage != m_OldLocalLanguage)
        {
            m_SayHuhu.Clear();
        }
        m_OldLocalLanguage = LocalizeArdor.eSelectLanguage;

        if (m_SayHuhu.Count > 0) return;

        StringBuilder str = new StringBuilder();

        XmlDocument xmlDoc = LocalizeArdor.GetXmlDoc("Sayhuhu_ST");
        
        if (xmlDoc == null) return;

        XmlNodeList itemNodes = xmlDoc.SelectNodes("root/Sayhuhu_ST");

        for (int i = 0; i < itemNodes.Count; i++)
        {
            XmlNode Node = itemNodes[i];
            int columIndex = 0;

            // Column 0 is an integer ID and column 1 the text. Convert.ToInt32 throws on
            // non-numeric text, and Dictionary.Add throws on a repeated ID.
            int nid = Convert.ToInt32(Node.ChildNodes[columIndex].InnerText);
            columIndex++;

            string strName = Node.ChildNodes[columIndex].InnerText;
            columIndex++;
            
            m_SayHuhu.Add(nid, strName);
        }
    }

    #endregion

}
