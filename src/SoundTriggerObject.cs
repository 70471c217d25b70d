/*
 * Passes animation trigger names into two PlayMaker FSMs on the same object. Awake picks out the
 * FSMs named FSM Effect and FSM Sound and caches their trigger-name string variables. Each trigger
 * method writes the name before sending its event, so the FSM handles that event with the new
 * name. When no matching FSM was found, a call does nothing.
 */
using UnityEngine;

public class SoundTriggerObject : MonoBehaviour 
{
    private PlayMakerFSM m_EffectFSM = null;
    private PlayMakerFSM m_SoundFSM = null;

    private HutongGames.PlayMaker.FsmString m_EffectFSMStr;
    private HutongGames.PlayMaker.FsmString m_SoundFSMStr;

    private void Awake()
    {
        PlayMakerFSM[] playmakers = GetComponents<PlayMakerFSM>();

        for (int i = 0; i < playmakers.Length; i++)
        {
            // If several FSMs share a name, the last one in the array is kept.
            if(playmakers[i].FsmName == "FSM Effect")
            {
                m_EffectFSM = playmakers[i];
                m_EffectFSMStr = m_EffectFSM.FsmVariables.FindFsmString("Triger Name");
            }
            else if(playmakers[i].FsmName == "FSM Sound")
            {
                m_SoundFSM = playmakers[i];
                m_SoundFSMStr = m_SoundFSM.FsmVariables.FindFsmString("Sound Triger Name");
            }
        }
    }

    public void AnimationTriger(string TrigerName)
    {
        if (m_EffectFSM != null)
        {
            m_EffectFSMStr.Value = TrigerName;
            m_EffectFSM.SendEvent("On Anim Triger");
        }
    }

    public void AnimationSoundTriger(string TrigerName)
    {
        if (m_SoundFSM != null)
        {
            m_SoundFSMStr.Value = TrigerName;
            m_SoundFSM.SendEvent("On Anim Sound Triger");
        }
    }
}
