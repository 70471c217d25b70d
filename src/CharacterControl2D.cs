/*
 * Base for player characters drawn with SmoothMoves bone animation. Awake spawns the animation
 * prefab as a child and wires up its user-trigger events and head HUD anchor. Update steps a fade
 * each frame while a fade state is set. The animation helpers pick clip names and playback speeds
 * from the current state. Subclasses add attack states and handle their own attack tags in
 * UserTrigger.
 */
using UnityEngine;
using ZenriMex;
using ProtoData;

public class CharacterControl2D : CharacterControl {

    public GameObject animsPrefab;
    private SmoothMoves.BoneAnimation m_BoneAnims;

    public SmoothMoves.BoneAnimation anims
    {
        get { return m_BoneAnims; }
    }

    public override bool isPlayAnim
    {
        get { return m_BoneAnims.isPlaying; }
    }

    protected override void Awake()
    {
        base.Awake();

        // The prefab must carry a BoneAnimation component. From here on, anims, isPlayAnim and the
        // fades all read m_BoneAnims.
        GameObject go = Instantiate(animsPrefab, Vector3.zero, Quaternion.identity) as GameObject;

        m_BoneAnims = go.GetComponent<SmoothMoves.BoneAnimation>();
        go.transform.parent = this.transform;
        go.transform.localPosition = Vector3.zero;

        m_BoneAnims.RegisterUserTriggerDelegate(UserTrigger);
        m_BoneAnims.gameObject.AddComponent<CameraViewer>();

        // If no child is named HeadUpPos, m_HeadPos and the HUD target are left unchanged.
        for (int i = 0; i < go.transform.childCount; i++)
            if (go.transform.GetChild(i).name == "HeadUpPos")
            {
                m_HeadPos = go.transform.GetChild(i).transform;

                // The anchor sits at local height 340 in InGame mode and at 330 in every other
                // mode.
                if (ZenriMexMgr.ModeID == ClientMode.InGame)
                    m_HeadPos.localPosition = new Vector3(0, 340, 0);
                else
                    m_HeadPos.localPosition = new Vector3(0, 330, 0);

                headHud.TargetPos = m_HeadPos;
            }
    }

    protected override void Update()
    {
        base.Update();
        //---------------------- Fade In / Out ---------------
        if (m_ePcFadeState != eFadeState.FS_None)
        {
            // FadeIn and FadeOut clear m_ePcFadeState once they reach their limit, which ends
            // these per-frame calls.
            if (m_ePcFadeState == eFadeState.FS_In)
                FadeIn(anims, true);
            else
                FadeOut(anims, true);
        }
    }

    public virtual void UserTrigger(SmoothMoves.UserTriggerEvent userTriggerEvent)
    {
        if (userTriggerEvent.tag == "Skill")
        {
            CharOwnSkillState xCharOwnSkillState = CurState as CharOwnSkillState;

            if (xCharOwnSkillState != null)
                xCharOwnSkillState.DoSkill();
        }
    }

    public void FadeIn(SmoothMoves.BoneAnimation boneAni, bool bPc)
    {
        Color xFadeColor = boneAni.mMeshColor;

        float ScaleFactor = 1.0f;

        if (bPc) ScaleFactor = m_PcFadeScaleFactor;

        // FadeIn lowers alpha toward 0 and FadeOut raises it toward 1, both at ScaleFactor per
        // second. For example, a factor of 2 takes half a second to go from 1 to 0.
        xFadeColor.a -= Time.deltaTime * ScaleFactor;

        if (xFadeColor.a <= 0.0f)
        {
            xFadeColor.a = 0.0f;

            // With bPc false, the clamp still applies but the shared fade state is left untouched.
            if (bPc) m_ePcFadeState = eFadeState.FS_None;
        }

        boneAni.SetMeshColor(xFadeColor);
    }

    public void FadeOut(SmoothMoves.BoneAnimation boneAni, bool bPc)
    {
        Color xFadeColor = boneAni.mMeshColor;

        float ScaleFactor = 1.0f;

        if (bPc) ScaleFactor = m_PcFadeScaleFactor;

        xFadeColor.a += Time.deltaTime * ScaleFactor;

        if (xFadeColor.a >= 1.0f)
        {
            xFadeColor.a = 1.0f;

            if (bPc) m_ePcFadeState = eFadeState.FS_None;
        }

        boneAni.SetMeshColor(xFadeColor);
    }

    public override void PlayAnimationByName(string AnimName, bool bBlend)
    {
        // bBlend is not forwarded, so the base always receives false.
        base.PlayAnimationByName(AnimName, false);

        if (CurStateID == eActorStateID.Attack)
        {
            // Attack clips play at the ratio of current to base attack speed. For example, 1.5
            // over 1.0 gives 1.5x.
            anims.mAnimationStates[anims.GetAnimationClipIndex(AnimName)].speed = m_NowAttackSpeed / m_BaseAttackSpeed;
        }
        else if (CurStateID == eActorStateID.Move || CurStateID == eActorStateID.OnTarget)
        {
            // Movement clips follow the RVO controller's current speed relative to its base speed.
            anims.mAnimationStates[anims.GetAnimationClipIndex(AnimName)].speed = rvoController.Speed / rvoController.baseSpeed;
        }

        anims.Play(AnimName);
    }

    public override string MakeAnimName(eActorStateID stateID)
    {
        m_StrBuilder.Length = 0;

        switch (stateID)
        {
            case eActorStateID.Idle: m_StrBuilder.Append("stand_"); break;
            case eActorStateID.OnTarget:
            case eActorStateID.Move:
            case eActorStateID.SkillOnTarget:
            case eActorStateID.OwnSkillOnTarget: m_StrBuilder.Append("move_"); break;
            case eActorStateID.Die: m_StrBuilder.Append("dead"); break;
        }

        // Any state not listed yields an empty name.
        return m_StrBuilder.ToString();
    }

    public override string MakeAttackAnimName(int MotionID, byte RandNo)
    {
        m_StrBuilder.Length = 0;

        // Always returns an empty string, since the builder is only cleared.
        return m_StrBuilder.ToString();
    }

}
