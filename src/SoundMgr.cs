/*
 * Hands out one AudioSource per distinct clip, added to this manager's GameObject on first request
 * and returned on later requests. The clip and source lists are parallel, so index i of one
 * matches index i of the other. While OptionMgr.OptionEffect is off it returns null, so callers
 * must check the result. OnDestroy empties and drops both lists.
 */
using System.Collections.Generic;
using UnityEngine;
using ZenriMex;
using ProtoData;

public class SoundMgr : SingletonUtil<SoundMgr>
{
    private AudioSource m_BgmAudioSource;
    protected List<AudioClip> m_SharedAudioClips = new List<AudioClip>();
    protected List<AudioSource> m_SharedAudioSources = new List<AudioSource>();
    
    public AudioSource BgmAudioSource { get { return m_BgmAudioSource; } }


    public AudioSource GetSharedAudioSource(AudioClip audioClip)
    {
        if (OptionMgr.OptionEffect == false)
            return null;

        int index = m_SharedAudioClips.IndexOf(audioClip);
        AudioSource audioSource;

        if (index < 0)
        {
            m_SharedAudioClips.Add(audioClip);
            audioSource = gameObject.AddComponent<AudioSource>();
            audioSource.clip = audioClip;
            m_SharedAudioSources.Add(audioSource);
        }
        else
        {
            audioSource = m_SharedAudioSources[index];
        }

        return audioSource;
    }


    void OnDestroy()
    {
        m_SharedAudioClips.Clear();
        m_SharedAudioClips = null;

        m_SharedAudioSources.Clear();
        m_SharedAudioSources = null;
    }
}
