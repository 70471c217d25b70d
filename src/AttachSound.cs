/*
 * Plays a configured clip once each time the component is enabled, through an audio source shared
 * by SoundMgr, applying the clip, priority, loop, volume and pitch settings.
 */
using UnityEngine;

public class AttachSound : MonoBehaviour 
{
	//====================================================================================================
	//	Member Data
	//====================================================================================================
	public AudioClip m_AudioClip;
	public bool m_bLoop ;
	public int m_nPriority = 128;
	public float m_fVolume = 1.0f;
	public float m_fPitch = 1.0f;
	
	protected AudioSource m_AudioSource;
	protected bool m_bEnable = true;
	

	//====================================================================================================
	//	Update Function
	//====================================================================================================
	void Update()
	{
		// While the effect option is off nothing is consumed, so a pending play waits until
		// effects are turned on.
		if(!OptionMgr.Effect)
			return;
		if( m_AudioClip == null )
		{
			// Without a clip the component disables itself; enabling it again re-arms it through
			// OnEnable.
			enabled = false;
			return;
		}

		if( m_bEnable == false )
			return;
		enabled = true;
		// Clearing the flag makes the play happen only once per enable.
		m_bEnable = false;
		
		//자기 AudioSouce를 새로 만드는것보다  SoundMgr에서 관리하는  AudioSouce를 이용해 배경음 처럼 재생해본다.
		m_AudioSource = SoundMgr.Instance.GetSharedAudioSource( m_AudioClip );
		if( m_AudioSource != null )
		{
			m_AudioSource.clip = m_AudioClip;
			m_AudioSource.priority = m_nPriority;
			m_AudioSource.loop = m_bLoop;
			m_AudioSource.volume = m_fVolume;
			m_AudioSource.pitch = m_fPitch;
			m_AudioSource.playOnAwake = false;
			m_AudioSource.Play();
		}		
	}
	
	//====================================================================================================
	//	Delegate
	//====================================================================================================
	void OnEnable()
	{
		// Re-arms playback for the next Update.
		m_bEnable = true;
		enabled = true;
	}
	
	void OnDestroy()
	{
		m_AudioClip = null;
	}
}
