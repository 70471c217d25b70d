/*
 * Character state that halts movement, plays one named clip on a high animation layer, and times
 * it. InitState reads its settings from an sInitStateInfo boxed in arg1, and Update then counts
 * elapsed time until it passes length.
 */
using UnityEngine;

public class CharAnimActionState : CharacterState
{
    public struct sInitStateInfo
    {
        public string animName;
        public WrapMode wrapMode;
        public bool blendAnim;
        public float length;

        public void Clear()
        {
            animName = string.Empty;
            wrapMode = WrapMode.Default;
            blendAnim = true;
            length = 0;
        }
    }

    protected float time;
    protected float length;

    public override eActorStateID GetStateID()
    {
        return eActorStateID.AnimAction;
    }

    public override void InitState(eActorStateID oldState, object arg1, object arg2)
    {
        m_bPlayedAnim = false;

        m_Control.m_ActionTarget = null;

        m_Control.rvoController.StopMoving();

        // Unboxing cast: arg1 must hold an sInitStateInfo, otherwise an InvalidCastException is
        // thrown.
        CharAnimActionState.sInitStateInfo info = (CharAnimActionState.sInitStateInfo)arg1;

        time = 0;

        AnimationState animState = m_Control.animation[info.animName];
        if (animState != null)
        {
            animState.layer = 10;

            if (info.wrapMode != WrapMode.Default)
            {
                animState.wrapMode = info.wrapMode;
            }
        }

        // A nonzero info.length overrides the clip's own length; zero falls back to the clip.
        if (info.length != 0)
        {
            length = info.length;
        }
        else if (animState != null)
        {
            length = animState.length;
        }

        m_Control.PlayAnimationByName(info.animName, info.blendAnim);
    }

    public override void Update()
    {
        if (time != -1)
        {
            time += Time.deltaTime;

            // -1 marks the action as finished and stops further counting; e.g. length 1.2 at 60
            // fps is passed after about 73 frames.
            if (time > length)
            {
                time = -1;
            }
        }
    }
}
