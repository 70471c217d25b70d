/*
 * Starts background music through BGMPlayer when the state is entered, then finishes. An assigned
 * clip plays directly. Otherwise the clip is loaded by m_ClipName from its sound bundle when
 * bundles are in use, or from m_AssetPath, and played if found.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("AdorNet")]
public class PlayBGM : FsmStateAction
{
	[RequiredField]
	public AudioClip m_AudioClip;

	public string		m_ClipName;
	public string		m_AssetPath;

	public bool 		m_bLoop = false;
	[HasFloatSlider(0, 1)]
	public float		m_fVolume = 1.0f;
	public bool 		m_bFadeOut = true;
	
	public override void OnEnter()
	{
		if(m_AudioClip != null)
		{
			BGMPlayer.instance.PlayBGM(m_AudioClip, m_bLoop, m_fVolume, m_bFadeOut);
		}
		else
		{
			// 번들기능이 켜져 있으면 번들에서 사운드를 뽑아 낸다.
			if(BundleDownLoader.isUseBundle)
			{
				string strBundleName = BundleDownLoader.GetSoundBundleName(m_ClipName);
				
				AssetBundle TempBundle = BundleDownLoader.GetBundleFromFile(strBundleName);
				if(TempBundle != null)
				{
					// The loaded clip is kept in m_AudioClip, so later entries play it directly
					// without loading again.
					m_AudioClip = TempBundle.Load(m_ClipName, typeof(AudioClip)) as AudioClip;
				}
			}
			else
			{
				m_AudioClip = cPersistData.Instance.WrapperLoadAssetAtPath(m_AssetPath, typeof(AudioClip)) as AudioClip;
			}

			// If loading fails nothing plays, but the action still finishes.
			if(m_AudioClip != null)
			{
				BGMPlayer.instance.PlayBGM(m_AudioClip, m_bLoop, m_fVolume, m_bFadeOut);
			}
		}

		Finish();
	}
}
