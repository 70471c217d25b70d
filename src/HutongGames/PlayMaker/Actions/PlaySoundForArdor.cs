/*
 * Plays a clip through a shared audio source from the sound manager when the effect option is on.
 * Once a non-looping clip stops, it finishes. The clip comes from the clip field if set; otherwise
 * it is looked up by name in the clip pool, loaded from an asset bundle or an asset path on a
 * miss, and the result is stored in the pool. OnEnter sets up and starts playback, and OnUpdate
 * polls it each frame. A looping clip never finishes here, so the state must be left another way.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory( ActionCategory.Audio )]
	[Tooltip( "배경음 or 효과음을 재생시킵니다. Option Mgr 스크립트의 영향을 받습니다. (On/Off)" )]
	public class PlaySoundForArdor : FsmStateAction
	{	
		public FsmOwnerDefault gameObject;
		
		[Title( "Audio Clip" )]
		[ObjectType( typeof( AudioClip ) )]
		[RequiredField]
		public FsmObject clip;
		
		public string m_ClipName;
		public string m_AssetPath;
		
		private AudioSource m_AudioSource;
		private AudioClip   m_AudioClip;
		
		public ArdorSoundType type;

		[HasFloatSlider( 0f, 1f )]
		public FsmFloat volume = 1f;
		public FsmBool loop;

		[Tooltip( "주인의 자식으로 붙혀 줄지" )]
		public FsmBool m_bStopOnStateChange;

		void Awake( )
		{
			if( clip != null )
			{
				m_ClipName = clip.Name;
			}
		}
		
		public override void Reset()
		{
			m_AudioSource = null;
			m_AudioClip   = null;
			loop     	  = false;
		}
		
		// Code that runs on entering the state.
		public override void OnEnter()
		{
			// With the effect option off, the action finishes at once without fetching a source or
			// playing anything.
			if(OptionMgr.OptionEffect == false)
			{
				Finish( );
				return;
			}

			DoPlaySoundInit();
		}		

		// Code that runs every frame.
		public override void OnUpdate()
		{
			DoPlaySoundUpdate();
		}
		
		private void DoPlaySoundInit()
		{	
			GameObject go = Fsm.GetOwnerDefaultTarget( gameObject );
			if( go == null )
				return;

			// 시나리오 도중에 몬스터 죽는 경우 사운드 플레이 안함
			if(GlobalData.Instance.m_bScenario == true && go.GetComponent<Actor>() != null)
			{
				 Finish();
				return;
			}

			if ( clip.Value != null )
			{		
				m_AudioClip = clip.Value as AudioClip;
			}				
			else if( m_ClipName.Length > 0 )
			{
				if(BundleDownLoader.isUseBundle == true) 
				{	m_AudioClip = AudioClipPool.instance.GetAudioClip(m_ClipName);

					if(m_AudioClip == null)
					{
						var bundleName = BundleDownLoader.GetSoundBundleName(m_ClipName);

						AssetBundle assetBundle = BundleDownLoader.GetBundleFromFile(bundleName);
						if(assetBundle != null)
						{
							m_AudioClip = assetBundle.Load(m_ClipName, typeof(AudioClip)) as AudioClip;
						}

						AudioClipPool.instance.AddAudioClip(m_ClipName, m_AudioClip);
					}
				}
				else
				{
					m_AudioClip = AudioClipPool.instance.GetAudioClip(m_ClipName);

					if(m_AudioClip == null)
					{
						m_AudioClip = cPersistData.Instance.WrapperLoadAssetAtPath(m_AssetPath, typeof(AudioClip)) as AudioClip;

						AudioClipPool.instance.AddAudioClip(m_ClipName, m_AudioClip);
					}
				}

			}
			
			// 효과음
			m_AudioSource = SoundMgr.Instance.GetSharedAudioSource(m_AudioClip);
			
			if( m_AudioSource != null )
			{
				m_AudioSource.clip  = m_AudioClip;
				m_AudioSource.loop   = loop.Value;
				m_AudioSource.volume  = volume.Value;
				
				// BGM은 panLevel을 0으로 한다.
				if( type == ArdorSoundType.BGM )
					m_AudioSource.panLevel = 0;

				// When set, the source is registered with the owner's Actor through
				// SetAudioSourceByFSM. Owners without an Actor skip this and just play.
				if(m_bStopOnStateChange.Value == true)
				{
					Actor _mya = Owner.GetComponent<Actor>();
					if(_mya != null)
					{
						_mya.SetAudioSourceByFSM(m_AudioSource);
					}
				}
					
					
				m_AudioSource.Play();
			}
		}
		
		private void DoPlaySoundUpdate()
		{
			// Looping playback is never finished from here, so the action stays active for as long
			// as its state does.
			if( loop.Value == false )
			{
				// Finishes when there is no source or clip, or when playback stops or reaches the
				// clip length.
				if( m_AudioSource == null || m_AudioClip == null || !m_AudioSource.isPlaying || m_AudioSource.time >= m_AudioClip.length )
				{
					Finish();
				}
			}
		}
	}
}
