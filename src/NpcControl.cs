/*
 * Bone-animated NPC actor. Awake spawns the animation prefab and registers the state machine.
 * Update turns the sprite toward the camera and hooks boss NPCs up to the boss bar. Clip names are
 * built from a front or back direction plus an action suffix. GetAnimDir both picks that direction
 * and mirrors the sprite, so every caller also updates the facing. Animation events tagged attack
 * become a host-sent damage message, and those tagged projectile launch a pooled projectile.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZenriMex;
using ProtoData;
using System.Text;

public class NpcControl : Npc
{
    [HideInInspector]
    public SmoothMoves.BoneAnimation anims;
    public GameObject animsPrefab;
    public Material changeMaterial;
    protected StringBuilder strBuilder = new StringBuilder();
    public string oldAimDir;
    private InGameBossBar bossInfo;

    private Texture m_MainTex;

    protected override void Awake()
    {
        base.Awake();
        GameObject go = Instantiate(animsPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        anims = go.GetComponent<SmoothMoves.BoneAnimation>();

        // If several children are named HeadUpPos, the last one wins. If there are none, the HUD
        // follows the animation root.
        for (int i = 0; i < go.transform.childCount; i++)
            if (go.transform.GetChild(i).name == "HeadUpPos")
                headHud.TargetPos = go.transform.GetChild(i).transform;

        if (headHud.TargetPos == null)
            headHud.TargetPos = go.transform;
        go.transform.parent = myTransform;
        go.transform.localPosition = Vector3.zero;

        AddState(eActorStateID.Idle, new NpcIdleState());
        AddState(eActorStateID.OnTarget, new NpcOnTargetState());
        AddState(eActorStateID.Move, new NpcMoveState());

        AddState(eActorStateID.Attack, new Npc2DAttackState());
        AddState(eActorStateID.Return, new Npc2DReturnState());
        AddState(eActorStateID.Die, new Npc2DDieState());
        AddState(eActorStateID.Confusion, new NpcConfusionState());
        AddState(eActorStateID.Stun, new NpcStunState());
        AddState(eActorStateID.Sleep, new NpcSleepState());
        AddState(eActorStateID.KnockBack, new NpcKnockBackState());
        AddState(eActorStateID.FSMMovetoPos, new FSMMovetoPosState());
        AddState(eActorStateID.FSMIdle, new FSMIdleState());
    }

    protected override void Start()
    {
        base.Start();
        // The renderer and its original texture are captured once here, so ChangeMaterial can put
        // the texture back on each new material.
        myRenderer[0] = anims.renderer;
        m_MainTex = myRenderer[0].material.mainTexture;
        anims.RegisterUserTriggerDelegate(UserTrigger);
    }

    protected override void Update()
    {
        base.Update();
        // The animation is turned to the camera's forward direction every frame, before the early
        // returns below.
        anims.transform.rotation = Quaternion.LookRotation(Camera.main.transform.forward);

        // For non-boss NPCs, bossInfo stays null, so these checks repeat every frame. For a boss,
        // the checks repeat until the in-game main UI is up, and the setup then runs once.
        if (bossInfo == null)
        {
            if (UIStateMachine.StaticUIMachine.GameUI == null) return;
            if (UIStateMachine.StaticUIMachine.NowUIStateKey != eUIState.IG_Main) return;

            if (actorType == eActorType.Boss)
            {
                bossInfo = UIStateMachine.StaticUIMachine.GameUI.BossBar;
                MonsterProtoInfo xMonster = MonsterProto.GetMosterInfo(m_MonsterID);
                NGUITools.SetActive(bossInfo.gameObject, true);
                bossInfo.BossInfoSet(Level, xMonster.m_MonName, this);

                if (UIStateMachine.StaticUIMachine.GameUI.PvePortalHP)
                {
                    NGUITools.SetActive(UIStateMachine.StaticUIMachine.GameUI.PvePortalHP.gameObject, false);                      
                }
            }
        }
    }

    public virtual string GetAnimDir()
    {
        float characterAngle = this.transform.eulerAngles.y;		// 캐릭터의 Angle
        float viewAngle = Camera.main.transform.eulerAngles.y;	// View의 Angle

        // The angle is made relative to the view and folded into 0–360. For example, character 30
        // and view 300 give 90. Character 300 and view 10 give 650, which folds to 290.
        characterAngle = (characterAngle + 360.0f) - viewAngle;

        if (characterAngle > 360.0f)
            characterAngle -= 360.0f;

        Vector3 scale = anims.transform.localScale;

        // The ranges split as [0,90) back, [90,181) front, [181,271) front, and the rest back. The
        // first two force scale.x negative and the others force it positive, keeping its
        // magnitude.
        if (characterAngle < 90.0f && characterAngle >= 0.0f)
        {
            if (scale.x > 0.0f)
                scale.x *= -1.0f;

            anims.transform.localScale = scale;
            return "back";
        }

        if (characterAngle >= 90.0f && characterAngle < 181.0f)
        {
            if (scale.x > 0.0f)
                scale.x *= -1.0f;

            anims.transform.localScale = scale;
            return "front";
        }

        if (characterAngle >= 181.0f && characterAngle < 271.0f)
        {
            if (scale.x < 0.0f)
                scale.x *= -1.0f;

            anims.transform.localScale = scale;
            return "front";
        }

        if (scale.x < 0.0f)
            scale.x *= -1.0f;

        anims.transform.localScale = scale;
        return "back";
    }

    public override void PlayAnimation(eActorStateID fState)
    {
        // This call also updates the mirroring and stores the direction for IsDirectionChange and
        // Npc2DReturnState.
        string sAnimDir = GetAnimDir();
        oldAimDir = sAnimDir;
        strBuilder.Length = 0;
        strBuilder.Append(sAnimDir);

        switch (fState)
        {
            case eActorStateID.Return:
            case eActorStateID.OnTarget:
                strBuilder.Append("_move");
                // Move clips run at the RVO speed ratio, set before playback. For example, speed 3
                // over base 2 plays at 1.5x.
                anims.mAnimationStates[anims.GetAnimationClipIndex(strBuilder.ToString())].speed = rvoController.Speed / rvoController.baseSpeed;
                break;
            case eActorStateID.Idle: strBuilder.Append("_stand"); break;
            case eActorStateID.Attack: strBuilder.Append("_attack"); break;
            case eActorStateID.Die:
                // Die and Stun drop the direction prefix and use a single clip for both facings.
                strBuilder.Length = 0;
                strBuilder.Append("death");
                break;
            case eActorStateID.Stun:
                strBuilder.Length = 0;
                strBuilder.Append("states");
                break;
            // Other states play nothing, although oldAimDir and the mirroring have already been
            // updated.
            default: return;
        }
        PlayAnimationByName(strBuilder.ToString(), false);
    }

    public override bool IsDirectionChange()
    {
        // Comparing against a fresh GetAnimDir also re-mirrors the sprite.
        if (oldAimDir != GetAnimDir()) return true;
        return false;
    }
    public override void PlayAnimationByName(string AnimName, bool bBlend = false)
    {
        base.PlayAnimationByName(AnimName, false);
        anims.Play(AnimName);
    }

    public override bool IsPossibleHit()
    {
        // An NPC cannot be hit while in Skill or SkillReady, or while either attack clip is the
        // current animation.
        if (CurStateID != eActorStateID.Skill
            && CurStateID != eActorStateID.SkillReady
            && PlayAnimationName != "front_attack"
            && PlayAnimationName != "back_attack")
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public override void PlayHitAnim()
    {
        if (IsPossibleHit())
            PlayForceHitAnim();
    }

    /// <summary>
    /// Plays &lt;dir&gt;_damage whether or not IsPossibleHit allows it. PlayHitAnim is the guarded
    /// caller.
    /// </summary>
    public override void PlayForceHitAnim()
    {
        strBuilder.Length = 0;
        strBuilder.AppendFormat("{0}_damage", GetAnimDir());
        PlayAnimationByName(strBuilder.ToString(), false);
    }

    public override bool IsPlayingAnim()
    {
        return anims.isPlaying;
    }

    protected override IEnumerator ChangeMaterial(eElement type)
    {
        // A new hit material is applied for 0.2 seconds, then a new Particles/Alpha Blended
        // material. Each one gets the texture captured in Start.
        Shader shader = Shader.Find("MyShader/Hit");
        myRenderer[0].material = new Material(shader);
        myRenderer[0].material.mainTexture = m_MainTex;

        yield return new WaitForSeconds(0.2f);

        Color color;
        color.r = 0.5f; color.g = 0.5f; color.b = 0.5f; color.a = 0.5f;

        shader = Shader.Find("Particles/Alpha Blended");
        myRenderer[0].material = new Material(shader);
        myRenderer[0].material.mainTexture = m_MainTex;
    }


    public override void AttackAnimPlay()
    {
        strBuilder.Length = 0;
        string s = strBuilder.AppendFormat("{0}_attack", GetAnimDir()).ToString();
        // The clip speed is set to current over base attack speed before the clip starts.
        anims.mAnimationStates[anims.GetAnimationClipIndex(s)].speed = m_NowAttackSpeed / m_BaseAttackSpeed;
        PlayAnimationByName(s, false);
    }

    public void UserTrigger(SmoothMoves.UserTriggerEvent userTriggerEvent)
    {
        if (userTriggerEvent.tag == "attack")
        {
            // Melee damage is computed only on the host and sent as a NormalAttack message
            // carrying the target uid, damage and element.
            if (ZenriMexMgr.IsHost)
            {
                NpcAttackState xAttackState = CurState as NpcAttackState;

                if (xAttackState != null && m_ActionTarget != null)
                {
                    bool bCritical = false;
                    bool bMissed = false;
                    int AttackElemnt = 0;
                    int Damage = CalcDamage(m_ActionTarget.DEF, out bCritical, false, m_ActionTarget.Element, out AttackElemnt, out bMissed);
                    Send((ushort)eActorSRFC.NormalAttack, Target.Select, m_ActionTarget.uid, Damage, AttackElemnt);
                }
            }
        }
        else if (userTriggerEvent.tag == "projectile")
        {
            // Projectiles spawn on any client whose NPC has a target, not only on the host.
            if (m_ActionTarget == null) return;

            ProjectileInduce xInst = null;

            // PVP games take the projectile from the PvP manager's pool. All other game types use
            // the game manager's pool.
            if (ZenriMexMgr.gameOpenType != eGameOpenType.PVP)
            {
                xInst = GameMgr.Instance.projectileInducePool.pop();
            }
            else
            {
                xInst = PvpMgr.Instance.projectileInducePool.pop();
            }

            xInst.gameObject.SetActive(true);

            // The projectile starts at the NPC's centre with the NPC's rotation, and
            // InitProjectile then sets its target and projectile ID.
            xInst.m_Trans.position = CenterPosition;
            xInst.m_Trans.rotation = transform.rotation;

            xInst.InitProjectile(this, m_ActionTarget, (int)m_BaseAttackProjectileID, 0, AttackType.AttackType_Normal, 1, false);
        }
    }

    [ZenriMex.SRFC((ushort)eActorSRFC.NormalAttack)]
    private void NormalAttack(uint Targetuid, int Damage, int ChangedDmg)
    {
        NpcAttackState xAttackState = CurState as NpcAttackState;

        // The message only has an effect for close-range NPCs still in an attack state. Otherwise
        // it is dropped.
        if (xAttackState != null && m_eAttackRangeType == eAttackRangeType.ART_Close)
        {
            xAttackState.SetDamageInfo(Targetuid, Damage, ChangedDmg);
            xAttackState.DoDamage();
        }
    }
}
