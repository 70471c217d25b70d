/*
 * Drives the loading screen. One NHLoadingAction, picked by m_CurrentLoadingActionObject, is shown
 * by ReadyLoading, fed progress while LoadingLevel loads the scene and unloads unused assets, and
 * hidden by FinishLoading.
 */
using System.Collections;
using UnityEngine;

public class NHLoading : MonoBehaviour
{
	public NHLoadingAction[] m_LoadingActionObject;

	private eLoadingActionType	m_CurrentLoadingActionObject;
	
	void Awake()
	{
		if(  m_CurrentLoadingActionObject != eLoadingActionType.MAX )
		{
			// Null entries are skipped; every other loading screen starts hidden.
			for(int i = 0; i<m_LoadingActionObject.Length;++i)
			{
				if( null == m_LoadingActionObject[i] ) continue;
				m_LoadingActionObject[i].gameObject.SetActive( false );
			}


			if( null != m_LoadingActionObject[0] )
			{
				m_CurrentLoadingActionObject = eLoadingActionType.SCENE;			
			}
		}
	}

	public IEnumerator LoadingLevel(string _levelname)
        {
            // A null or empty name ends the coroutine without loading anything or updating
            // progress.
            if( _levelname == null || _levelname == string.Empty)
		{
			yield break;
		}

        NHLoadingAction action = m_LoadingActionObject[(int)m_CurrentLoadingActionObject];
		action.DoAction( true );

		float progress = 0f;
            AsyncOperation async = NHAssets.LoadLevelAsync(_levelname);
		progress = 0f;
		// Progress climbs at most 0.04 per 0.01 s wait and fills the first half of the bar. For
		// example, progress 0.5 with async.progress 0.9 becomes 0.54 and shows as 0.27. The loop
		// runs until the operation is done and progress reaches 1.
		while ( !async.isDone || 1f > progress )
		{
			yield return new WaitForSeconds(0.01f);
			if ( async.progress > progress )
			{
				progress = Mathf.Min( progress + 0.04f, async.progress );
				action.SetProgress( progress * 0.5f);			
			}
		}
		progress = 1f;
		action.SetProgress( progress * 0.5f );


		yield return null;

		async = Resources.UnloadUnusedAssets();
		progress = 0f;
		// Asset unloading uses the same easing on the second half of the bar, so progress 0.5
		// shows as 0.75.
		while ( !async.isDone || 1f > progress )
		{
			yield return new WaitForSeconds(0.01f);
			if ( async.progress > progress )
			{
				progress = Mathf.Min( progress + 0.04f, async.progress );
				action.SetProgress( 0.5f + progress * 0.5f );			
			}
		}
		progress = 1f;
		action.SetProgress( 0.5f + progress * 0.5f );
		yield return null;
	}

	public void ReadyLoading()
	{
        NHLoadingAction action = m_LoadingActionObject[(int)m_CurrentLoadingActionObject];
		action.DoAction( true );
		action.SetProgress( 0f );
	}
	public void FinishLoading()
	{
        NHLoadingAction action = m_LoadingActionObject[(int)m_CurrentLoadingActionObject];
		action.DoAction( false );
	}

	public bool IsLoading()
	{
        NHLoadingAction action = m_LoadingActionObject[(int)m_CurrentLoadingActionObject];
		// The loading screen counts as showing while its GameObject is active.
		return action.gameObject.activeSelf;
	}
}
