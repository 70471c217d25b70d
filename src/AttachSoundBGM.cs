/*
 * Switches background music when the UI state machine changes state: the town clip plays on
 * TW_Main and the world clip on TW_World, and nothing happens during a scenario. m_current holds
 * the last handled state, so each change is acted on once.
 */
using UnityEngine;

public class AttachSoundBGM : MonoBehaviour 
{
	//====================================================================================================
	//	Member Data
	//====================================================================================================
	public AudioMember InTownBGMClip;
	public AudioMember InWorldBGMClip;
	
	private eUIState m_current = eUIState.IG_Main;
	
	[System.Serializable]
	public struct AudioMember
	{
		/// <summary>
		/// Volumne is passed to PlayBGM as the volume, and the inspector limits it to 0..1.
		/// </summary>
		public AudioClip Clip;
		[Range(0f, 1f)]
		public float Volumne;
	}
	
	//====================================================================================================
	//	Update Function
	//====================================================================================================
	void Update()
	{
		if( GlobalData.Instance.m_bScenario )
			return;

		if (UIStateMachine.StaticUIMachine != null)
		{
			// 같으면 패스.
			if( m_current == UIStateMachine.StaticUIMachine.NowUIStateKey )
				return;
			
			switch( UIStateMachine.StaticUIMachine.NowUIStateKey )
			{
				case eUIState.TW_Main:
				{
					// For a new user, the first entry to TW_Main turns effects off and plays
					// nothing; the static m_bCheckNewUser then lets every later entry play the
					// town music and turn effects back on.
					if (!ZenriMex.ZenriMexMgr.IsNewUser)
					{
						BGMPlayer.instance.PlayBGM(InTownBGMClip.Clip, true, InTownBGMClip.Volumne, true);
						OptionMgr.Effect = true;
					}
					else
					{
						if (m_bCheckNewUser)
						{
							BGMPlayer.instance.PlayBGM(InTownBGMClip.Clip, true, InTownBGMClip.Volumne, true);
							OptionMgr.Effect = true;
						}
						else
						{
							OptionMgr.Effect = false;
							m_bCheckNewUser = true;
						}
					}
				}break;
				case eUIState.TW_World:
				{
					BGMPlayer.instance.PlayBGM(InWorldBGMClip.Clip,true,InWorldBGMClip.Volumne,true);
				}break;
			}
			
			// Other states only update m_current, so returning to town from any of them plays the
			// town clip again.
			m_current = UIStateMachine.StaticUIMachine.NowUIStateKey;	
		}
	}
	
	/// <summary>
	/// Static, so it is shared by all instances for the life of the application.
	/// </summary>
	static bool m_bCheckNewUser = false;
}
