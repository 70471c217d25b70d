/*
 * Keeps a single background-music player alive across scene loads and switches tracks by watching
 * the requested clip every frame. PlayBGM only records the clip and its settings. Update notices
 * that the clip differs from the one last started and restarts DoFadeIn, which fades the current
 * track out, applies the stored settings to the AudioSource and plays. OptionMgr.OptionBGM decides
 * whether the new track starts audible or muted, and m_oldVolume holds the volume that SetOn(true)
 * restores.
 */
using UnityEngine;
using System.Collections;

public class BGMPlayer : MonoBehaviour {
	
	// 시작할 때 BGM을 실행하려면 
	// 빈 게임오브젝트에 이 클래스를 추가한 후  
	// AudioSource를 추가한 후 AudioClip을 선택하면 자동으로 실행됩니다.
	
	
	private static BGMPlayer m_Instance;
	
	public static BGMPlayer instance { get { return m_Instance; }}
	
	public	AudioClip	m_AudioClip;
	public	bool		m_bLoop;
	
	[HideInInspector]
	public	AudioClip	m_BaseAudioClip;
	
	private	AudioSource	m_AudioSource;
	public 	int		m_nPriority = 128;
	public	float	m_fVolume = 1.0f;
	
	[HideInInspector]
	public float	m_oldVolume = 1.0f;
	
	public	float	m_fPitch = 1.0f;
	public	bool	m_bFadeOut = true;
	
	private	string	m_BGMName = "";
	
	// Destory 란 것이 있으니 Awake를 덮어 쓰지 마시고
	// PlayBGM을 호출하면 됩니다.
	// BGMPlayer.instance.PlayBGM(AudioClip clip, bool loop, float volume);
	void Awake() {
		// A second player keeps nothing of its own: it copies its inspector settings onto the
		// surviving instance and destroys itself, and the survivor's Update then switches to that
		// clip.
		if (m_Instance != null && m_Instance.gameObject != gameObject) {
			m_Instance.m_AudioClip = m_AudioClip;
			m_Instance.m_nPriority = m_nPriority;
			m_Instance.m_bLoop = m_bLoop;
			m_Instance.m_fPitch = m_fPitch;
			m_Instance.m_fVolume = m_fVolume;
			
			Destroy(gameObject);
			return;
		} else {
			m_AudioSource = GetComponent<AudioSource>();
			m_Instance = this;
		}
		
		DontDestroyOnLoad(gameObject);
	}
	
	void Update() {
		if (m_AudioSource != null && m_AudioClip != null) {
			// m_BGMName holds the ToString text of the clip last started, so an unchanged request
			// does nothing and a change restarts DoFadeIn once.
			if (m_BGMName != string.Empty &&
				m_BGMName == m_AudioClip.ToString() ) {
				return;
			}
			
			StopCoroutine("DoFadeIn");
			StartCoroutine("DoFadeIn");
			
			m_BGMName = m_AudioClip.ToString();
		}			
	}
	
	IEnumerator DoFadeIn() {
		
		// With fading on and a track already started, volume drops by 0.2 per second, so a fade
		// from 1.0 lasts about five seconds before the new clip is set.
		if( m_BGMName != string.Empty && m_bFadeOut)
		{
			while(true)
			{
				m_AudioSource.volume -= 0.2f * Time.deltaTime;
				
				if(m_AudioSource.volume == 0.0f)
					break;
				
				yield return new WaitForEndOfFrame();
			}
		}
		
		Resources.UnloadAsset( m_AudioSource.clip );
		
		m_AudioSource.clip = m_AudioClip;
		m_AudioSource.priority = m_nPriority;
		m_AudioSource.loop = m_bLoop;
		
		if( OptionMgr.OptionBGM == true ) {
			m_AudioSource.volume = m_fVolume;
		} else {
			m_oldVolume = m_fVolume;
			m_AudioSource.volume = 0.0f;
		}
		
		m_AudioSource.pitch = m_fPitch;
		
		m_AudioSource.playOnAwake = false;
		
		m_AudioSource.Play();
	}
	
	public void PlayBGM( AudioClip clip, bool loop, float volume, bool bFadeOut = true ) {
		if (m_AudioClip == clip)
			return;
		
		m_AudioClip = null;
		m_AudioClip = clip;
		m_bLoop = loop;
		
		if( OptionMgr.OptionBGM == true ) {
			m_fVolume = volume;
		} else {
			m_fVolume = volume;
			m_oldVolume = volume;
		}
		
		m_bFadeOut = bFadeOut;
	}
	
	public void PlayBGM(string clipName, bool loop, float volume, bool bFadeOut = true)
	{
		AudioClip bgmClip = null;
			
		if(BundleDownLoader.isUseBundle)
		{
			string	SoundBundleName	= BundleDownLoader.GetSoundBundleName(clipName);
			AssetBundle assetBundle	= BundleDownLoader.GetBundleFromFile(SoundBundleName);
			
			if(assetBundle != null)
			{
				bgmClip = assetBundle.Load(clipName, typeof(AudioClip)) as AudioClip;
			}	
		}
		else
			bgmClip = cPersistData.Instance.WrapperLoadAssetAtPath(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/sound/BGM/" + clipName + ".wav" ,typeof(AudioClip)) as AudioClip;
			
		// The loop, volume and bFadeOut arguments are not passed on: this overload always plays
		// once, at volume 1, without fading.
		PlayBGM(bgmClip, false, 1.0f, false);
	}
	
	public void SetOn(bool bOn) {
		if( bOn == true ) {
			m_AudioSource.volume = m_oldVolume;
		} else {
			m_AudioSource.volume = 0.0f;
		}
	}
	
	public void InitClip() {
		
		m_AudioClip = null;
		m_BaseAudioClip = null;

	}
	
}
