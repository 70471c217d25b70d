/*
 * Runs the startup asset-bundle download from a UI coroutine and keeps static maps from asset file
 * names to the bundle files that hold them. StartDownload first waits for DownloadManager's config
 * and Unity's cache. It then clears the cache on a version change, builds the name maps and
 * requests every bundle not cached at its version in shuffled order. Next it polls those bundles
 * one at a time while driving the progress bar and counter, and finally sets the UI language,
 * enables the login controls and hides this object. Error popups restart StartDownload by name
 * through OnDownloadError or InitDownloadError. The static Get* and *Async helpers resolve a file
 * name through the maps and load from the bundle that DownloadManager.GetWWWReload returns, so
 * they give null for names MakeSumAnimMap has not mapped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;


public class BundleDownLoader : MonoBehaviour
{
	/// <summary>
	/// Filled from BuildStates.txt by CheckVersion and updated by SaveAssetBundle with the current
	/// build state of each bundle written to disk; DeleteBundleFile drops the entry along with the
	/// file.
	/// </summary>
	Dictionary<string, BundleBuildState>	m_SaveBundleStateMap = new Dictionary<string, BundleBuildState>();	// 메모리 캐쉬의 Bundle 상태
	public UISlider							uiProgress;
	public UILabel							uiCountTxt;

	/// <summary>
	/// Set true when StartDownload begins and set false by InitLanguage; read from outside only
	/// through isUseBundle.
	/// </summary>
	static bool								m_isUseBundle		= false;
	/// <summary>
	/// Bundle name to its BundleData, filled by SceneBundleListMake and walked by getDependList
	/// through each entry's parent link.
	/// </summary>
	static Dictionary<string, BundleData>	m_BundleDataMap		= new Dictionary<string, BundleData>();
	public static  bool isUseBundle{ get{ return m_isUseBundle; } }
	/// <summary>
	/// Reused by LoadAllBundle to compose each bundle path; Length is reset to 0 before every
	/// build.
	/// </summary>
	static System.Text.StringBuilder		devicePath			= new System.Text.StringBuilder();
	/// <summary>
	/// LoadAllBundle stores entries under the file name with ".assetBundle" appended.
	/// </summary>
	static Dictionary<string, AssetBundle>	m_BundleMap			= new Dictionary<string, AssetBundle>();
	/// <summary>
	/// Scene bundle names without extension, appended by SceneBundleListMake and loaded by
	/// LoadSceneBundle.
	/// </summary>
	static List<string>						m_SceneBundleList	= new List<string>();
	/// <summary>
	/// In the five maps below, keys are file names without folder or extension and values are the
	/// bundle name plus ".assetBundle", as MakeSumAnimMap writes them.
	/// </summary>
	static Dictionary<string, string>		m_SumAnimBundleMap	= new Dictionary<string, string>();			//파일이름과 번들파일이 매치된 맵
	static Dictionary<string, string>		m_SoundBundleMap	= new Dictionary<string, string>();			//파일이름과 번들파일이 매치된 맵
	static Dictionary<string, string>		m_FXBundleMap		= new Dictionary<string, string>();			//파일이름과 번들파일이 매치된 맵
	static Dictionary<string, string>		m_PrefabBundleMap	= new Dictionary<string, string>();			//파일이름과 번들파일이 매치된 맵
	static Dictionary<string, string>		m_SceneBundleMap	= new Dictionary<string, string>();			//파일이름과 번들파일이 매치된 맵


	/// <summary>
	/// The popup callbacks stop and restart this coroutine by its string name, so the name must
	/// stay in step with those calls.
	/// </summary>
	IEnumerator StartDownload()
	{
		uiCountTxt.text				= string.Empty;

		m_isUseBundle						= true;

		uiProgress.gameObject.SetActive(true);
		uiProgress.value	= 0f;

		// 0x80000000 is 2,147,483,648 bytes, the 2 GB in the note.
		Caching.maximumAvailableDiskSpace	= 0x80000000;	//2G

		// Checks once per frame until both the config and the cache are ready. If DownloadManager
		// reports InitFail instead, it shows a popup whose buttons call InitDownloadError, drops
		// pending requests and ends this run.
		while( true )
		{
			yield return null;
			if( true == DownloadManager.Instance.ConfigLoaded && true == Caching.ready ) break;

			if ( DownloadManager.Instance.inistate == IniState.InitFail )
			{
				if( UIStateMachine.StaticUIMachine != null )
				{
					CommonPopUp.PopupSet	popup	= new CommonPopUp.PopupSet();
					popup.TitleText 		    	= LocalizeArdor.GetUIString( "DOWNLOAD_FAILED_TITLE", "UI_ST_LOGIN" );
					popup.LeftText 			    	= LocalizeArdor.GetUIString( "BUTTON_CLOSE", "UI_ST_LOGIN" );
					popup.CloseFunc                 = InitDownloadError;
					popup.LeftFunc					= InitDownloadError;
					UIStateMachine.StaticUIMachine.Popup.NormalPopupSet( popup, LocalizeArdor.GetUIString( "DOWNLOAD_FAILED_INFO", "UI_ST_LOGIN" ).Replace( "\\n", "\n" ) );
				}
				DownloadManager.Instance.ClearWWWRequst();
				yield break;
			}
		}

		// The version must finish loading before IsCleanBundle is read; after CleanCache nothing
		// is cached, so every bundle is queued below.
		yield return StartCoroutine( CurrentBundleVersion.LoadVersion());
		if ( CurrentBundleVersion.IsCleanBundle ) // 버전정보가 달라지면 bundle 정리, 버전 저장
		{
			Caching.CleanCache();
			CurrentBundleVersion.SaveVersion( );
		}

		// Maps are rebuilt from the current build states before any download, so name lookups work
		// as soon as bundles arrive.
		MakeSumAnimMap();

		List<string>				DownLoaedBundles				= new List<string>();
		// A bundle is queued only when Unity's cache lacks its url at that version; cached ones
		// are marked used so the cache keeps them.
		foreach ( BundleBuildState state in DownloadManager.Instance.BuildStates )
		{
			string					url								= DownloadManager.Instance.formatUrl( state.bundleName + ".assetBundle" );
			if ( false == Caching.IsVersionCached( url, state.version ) ) // 새로 내려 받아야할 버전
			{
				DownLoaedBundles.Add( state.bundleName );
			}
			else
			{
				Caching.MarkAsUsed( url, state.version );
			}
		}

		int						totalCount		= DownLoaedBundles.Count;
		int 					Count 			= 0;

		// Fisher–Yates shuffle: Random.Range with ints excludes the upper bound, so position i
		// swaps with a random index from i to the end. With three bundles, i=0 picks from 0..2,
		// i=1 from 1..2 and i=2 only itself. Requests and polling both follow this order.
		for (int i = 0; i < DownLoaedBundles.Count; i++)
		{
			string				temp				= DownLoaedBundles[i];
			int					randomIndex			= Random.Range(i, DownLoaedBundles.Count);
			DownLoaedBundles[i]						= DownLoaedBundles[randomIndex];
			DownLoaedBundles[randomIndex]			= temp;
		}

		// Every request is issued up front; the loop below then waits on them one by one in list
		// order.
		foreach (string sceneBundleName in DownLoaedBundles)
		{
			DownloadManager.Instance.StartDownload(sceneBundleName + ".assetBundle");
		}

		// Count is still 0 here, so with five queued bundles the label first reads "... - 0 / 5".
		uiCountTxt.text	= LocalizeArdor.GetUIString( "BUNDLE_DOWNLOAD", "UI_ST_LOGIN" ) + " - " + Count + " / " + totalCount;

		// For each bundle, repeats once per frame until GetWWW returns non-null. Count rises only
		// on that final pass, so each bundle is counted once.
		foreach (string sceneBundleName in DownLoaedBundles)
		{
			bool sceneBundleSucceed = false;
			do
			{
				sceneBundleSucceed = true;

				WWW www = DownloadManager.Instance.GetWWW( sceneBundleName + ".assetBundle");

				if ( www == null)
				{
					sceneBundleSucceed = false;
				}
				else
				{
					++Count;
				}

				// Checked on every pass, not only when the request is still pending. Any error
				// aborts the whole run and shows a popup whose buttons restart via
				// OnDownloadError.
				string errStr = DownloadManager.Instance.GetError();

				if ( errStr != null)
				{
					if( UIStateMachine.StaticUIMachine != null )
					{
						CommonPopUp.PopupSet	popup	= new CommonPopUp.PopupSet();
						popup.TitleText		    		= LocalizeArdor.GetUIString( "DOWNLOAD_FAILED_TITLE", "UI_ST_LOGIN" );
						popup.LeftText		    		= LocalizeArdor.GetUIString( "BUTTON_CLOSE", "UI_ST_LOGIN" );
						popup.CloseFunc                 = OnDownloadError;
						popup.LeftFunc					= OnDownloadError;
						UIStateMachine.StaticUIMachine.Popup.NormalPopupSet( popup, LocalizeArdor.GetUIString("DOWNLOAD_FAILED_INFO", "UI_ST_LOGIN").Replace( "\\n", "\n") );
					}
					DownloadManager.Instance.ClearWWWRequst();
					yield break;
				}

				string	sceneBundle 		= sceneBundleName + ".assetBundle";
				// The bar shows only this bundle's progress, so it restarts for each bundle. The
				// counter text is refreshed only once the bar reaches 1.0.
				float	progressOfScenes	= DownloadManager.Instance.ProgressOfBundles( sceneBundle );
				
				uiProgress.value		= progressOfScenes;

				if ( uiProgress.value >= 1.0f)
				{
					uiCountTxt.text	= LocalizeArdor.GetUIString( "BUNDLE_DOWNLOAD", "UI_ST_LOGIN" ) + " - " + Count + " / " + totalCount;
				}

				yield return		null;
				
			} while ( !sceneBundleSucceed);
			
		}
		
		// Maps the system language code the same way InitLanguage does, with any unlisted code
		// falling back to KR; the two switches must be kept in step.
		DownloadManager.Instance.UnLoadAll();
		string strLang				= AndroidManager.Instance.systemLanguage;
		switch ( strLang )
		{
		case "ja":
			LocalizeArdor.m_eNowLanguage		= eLocalLanguage.JP;
			break;
		case "en":
			LocalizeArdor.m_eNowLanguage		= eLocalLanguage.US;
			break;
		case "zh_CN":
			LocalizeArdor.m_eNowLanguage		= eLocalLanguage.CH_sim;
			break;
		case "zh_TW":
			LocalizeArdor.m_eNowLanguage		= eLocalLanguage.TW;
			break;
		default:
			LocalizeArdor.m_eNowLanguage		= eLocalLanguage.KR;
			break;
		}
		// The language loader draws its own progress on the same bar and label; if it reports
		// failure, the same retry popup is shown.
		yield return StartCoroutine( LocalizeArdor.GetChangeLangauge( LocalizeArdor.m_eNowLanguage, uiProgress, uiCountTxt ) );	

		if( LocalizeArdor.isDownlaodFailed && UIStateMachine.StaticUIMachine != null )
		{
			CommonPopUp.PopupSet	popup	= new CommonPopUp.PopupSet();
			popup.TitleText		    		= LocalizeArdor.GetUIString( "DOWNLOAD_FAILED_TITLE", "UI_ST_LOGIN" );
			popup.LeftText		    		= LocalizeArdor.GetUIString( "BUTTON_CLOSE", "UI_ST_LOGIN" );
			popup.CloseFunc                 = OnDownloadError;
			popup.LeftFunc					= OnDownloadError;
			UIStateMachine.StaticUIMachine.Popup.NormalPopupSet( popup, LocalizeArdor.GetUIString( "DOWNLOAD_FAILED_INFO", "UI_ST_LOGIN" ).Replace( "\\n", "\n" ) );
		}

		uiProgress.gameObject.SetActive(false);

		// 게스트로그인을 활성화.
		GameObject				login	= GameObject.Find( "LoginInput" );
		// GameObject.Find returns only an active object named LoginInput. If none exists or it
		// lacks LgoinInput, the login controls stay as they are and m_bDowndloadEnd is not set.
		if ( login != null )
		{
			LgoinInput	lgoinInput	= login.GetComponent<LgoinInput>();
			if ( lgoinInput != null )
			{
				// Auto-login shows the touch prompt. Otherwise each of the two login buttons
				// follows its own show flag and the text button is hidden.
				if ( lgoinInput.m_bAutoLogin )
				{
					lgoinInput.SetProcessText( true );
					lgoinInput.SetProcessText( LocalizeArdor.GetUIString( "LOGIN_SCREEN_TOUCH", "UI_ST_LOGIN" ) );
				}
				else
				{
					if( lgoinInput.m_bShowHiveBtn 	)
						lgoinInput.m_HiveBtn.gameObject.SetActive( true );
					else
						lgoinInput.m_HiveBtn.gameObject.SetActive( false );
					if( lgoinInput.m_bShowGuestBtn )
						lgoinInput.m_GuestBtn.gameObject.SetActive( true );
					else
						lgoinInput.m_GuestBtn.gameObject.SetActive( false );

					lgoinInput.m_TextBtn.gameObject.SetActive( false );
				}

				// Set in both branches, so the login screen learns the download has ended either
				// way.
				lgoinInput.m_bDowndloadEnd	= true;
			}
		}

		// The two named bundles are fetched through GetWWWReload right after the free call; their
		// return values are not kept here.
		DownloadManager.Instance.FreeWWWLoadAssetBundle( null );
		GetBundleFromFile( "FX.assetBundle" );
		GetBundleFromFile( "UI_AtlasIcon.assetBundle" );
		
		// OnDownloadError reactivates the object before restarting, since a coroutine cannot be
		// started on an inactive object.
		gameObject.SetActive( false );

		System.GC.Collect();
	}

	/// <summary>
	/// Showing the bar resets it to 0; hiding it leaves the value as it was.
	/// </summary>
	public void UIProgressActive( bool active )
	{
		uiProgress.gameObject.SetActive( active );
		if( true == active )
			uiProgress.value		= 0;
	}

	/// <summary>
	/// Language-only startup path: turns the bundle flag off, picks the language as StartDownload
	/// does and shows the same retry popup on failure. That popup's buttons call OnDownloadError,
	/// which starts the full StartDownload.
	/// </summary>
	public IEnumerator InitLanguage()
	{
		if ( isUseBundle ) // -번들 디버그 용
			m_isUseBundle		= false;

		string strLang					= AndroidManager.Instance.systemLanguage;

		switch ( strLang )
		{
		case "ja":
			LocalizeArdor.m_eNowLanguage	= eLocalLanguage.JP;
			break;
		case "en":
			LocalizeArdor.m_eNowLanguage	= eLocalLanguage.US;
			break;
		case "zh_CN":
			LocalizeArdor.m_eNowLanguage	= eLocalLanguage.CH_sim;
			break;
		case "zh_TW":
			LocalizeArdor.m_eNowLanguage	= eLocalLanguage.TW;
			break;
		default:
			LocalizeArdor.m_eNowLanguage	= eLocalLanguage.KR;
			break;
		}
		yield return StartCoroutine( LocalizeArdor.GetChangeLangauge( LocalizeArdor.m_eNowLanguage, uiProgress, uiCountTxt ) );

		if( LocalizeArdor.isDownlaodFailed && UIStateMachine.StaticUIMachine != null )
		{
			CommonPopUp.PopupSet	popup	= new CommonPopUp.PopupSet();
			popup.TitleText		    		= LocalizeArdor.GetUIString( "DOWNLOAD_FAILED_TITLE", "UI_ST_LOGIN" );
			popup.LeftText		    		= LocalizeArdor.GetUIString( "BUTTON_CLOSE", "UI_ST_LOGIN" );
			popup.CloseFunc                 = OnDownloadError;
			popup.LeftFunc					= OnDownloadError;
			UIStateMachine.StaticUIMachine.Popup.NormalPopupSet( popup, LocalizeArdor.GetUIString( "DOWNLOAD_FAILED_INFO", "UI_ST_LOGIN" ).Replace( "\\n", "\n" ) );
		}
	}

	/// <summary>
	/// Same login-control setup that ends StartDownload, for callers that skip the bundle download.
	/// </summary>
	public void LoginInputProcess()
	{
		// 게스트로그인을 활성화.
		GameObject				login	= GameObject.Find( "LoginInput" );
		if ( login != null )
		{
			LgoinInput	lgoinInput		= login.GetComponent<LgoinInput>();
			if ( lgoinInput != null )
			{
				if ( lgoinInput.m_bAutoLogin )
				{
					lgoinInput.SetProcessText( true );
					lgoinInput.SetProcessText( LocalizeArdor.GetUIString( "LOGIN_SCREEN_TOUCH", "UI_ST_LOGIN" ) );
				}
				else
				{
					if( lgoinInput.m_bShowHiveBtn 	)
						lgoinInput.m_HiveBtn.gameObject.SetActive( true );
					else
						lgoinInput.m_HiveBtn.gameObject.SetActive( false );
					if( lgoinInput.m_bShowGuestBtn )
						lgoinInput.m_GuestBtn.gameObject.SetActive( true );
					else
						lgoinInput.m_GuestBtn.gameObject.SetActive( false );

					lgoinInput.m_TextBtn.gameObject.SetActive( false );
				}

				
				lgoinInput.m_bDowndloadEnd	= true;
			}
		}
	}

	void OnDestroy()
	{
	}

	/// <summary>
	/// Reactivation comes first because StartCoroutine fails on an inactive object. Stopping by
	/// name before restarting leaves only one StartDownload running.
	/// </summary>
	void	OnDownloadError()
	{
		gameObject.SetActive( true );
		StopCoroutine( "StartDownload" );
		StartCoroutine( "StartDownload" );
	}

	/// <summary>
	/// DoInit runs on DownloadManager's own object and is not awaited here; the restarted
	/// StartDownload polls ConfigLoaded and the init state again.
	/// </summary>
	void InitDownloadError()
	{
		// 다운로드 시작전 에러 처리 검사.
		DownloadManager.Instance.StartCoroutine ( DownloadManager.Instance.DoInit() );
		StopCoroutine( "StartDownload" );
		StartCoroutine( "StartDownload" );
	}

	/// <summary>
	/// Sorts each build state by the first tag its name contains, in the order SumAnim, Sound, FX,
	/// Prefab, Scene, so a name containing several tags lands only in the first. Extensions are
	/// compared lower-cased. Each entry uses Remove then Add, so a file name found in two bundles
	/// keeps the later one. For example, dependency "Assets/X/Hero.prefab" in bundle "SumAnim_01"
	/// maps "Hero" to "SumAnim_01.assetBundle".
	/// </summary>
	void MakeSumAnimMap()
	{
		foreach( BundleBuildState state in DownloadManager.Instance.BuildStates )
		{
		   	// States with no dependency list add nothing to any map.
		   	if ( state.lastBuildDependencies == null )
	   			continue;
			
			if ( state.bundleName.Contains( "SumAnim" ) )
			{
				foreach ( string InFileFullName in state.lastBuildDependencies )
				{
					string		InFileExtention		= System.IO.Path.GetExtension( InFileFullName );
					if ( InFileExtention.ToLower () == ".prefab" )
					{
						string		InFileName			= System.IO.Path.GetFileNameWithoutExtension( InFileFullName ); 
						m_SumAnimBundleMap.Remove(InFileName);
						m_SumAnimBundleMap.Add(InFileName, state.bundleName+ ".assetBundle" );
					}
				}
			}
			else if ( state.bundleName.Contains( "Sound" ) )
			{
				foreach ( string InFileFullName in state.lastBuildDependencies )
				{
					string		InFileExtention		= System.IO.Path.GetExtension( InFileFullName );
					if ( InFileExtention.ToLower () == ".wav" || InFileExtention.ToLower () == ".ogg" )
					{
						string		InFileName			= System.IO.Path.GetFileNameWithoutExtension( InFileFullName ); 
						m_SoundBundleMap.Remove(InFileName);
						m_SoundBundleMap.Add(InFileName, state.bundleName+ ".assetBundle" );
					}
				}
			}
			else if ( state.bundleName.Contains( "FX" ) )
			{
				// 이펙트의 경우 프리팹만 매칭한다.
				foreach ( string InFileFullName in state.lastBuildDependencies )
				{
					string		InFileExtention		= System.IO.Path.GetExtension( InFileFullName );
					if ( InFileExtention.ToLower () == ".prefab" )
					{
						string		InFileName			= System.IO.Path.GetFileNameWithoutExtension( InFileFullName ); 
						m_FXBundleMap.Remove(InFileName);
						m_FXBundleMap.Add(InFileName, state.bundleName+ ".assetBundle" );
					}
				}
			}
			else if ( state.bundleName.Contains( "Prefab" ) )
			{
				foreach ( string InFileFullName in state.lastBuildDependencies )
				{
					string			InFileExtention		= System.IO.Path.GetExtension( InFileFullName );
					if ( InFileExtention.ToLower () == ".prefab" )
					{
						string		InFileName			= System.IO.Path.GetFileNameWithoutExtension( InFileFullName ); 

						// Prefab bundles need a BundleDataMap entry marked as a non-scene bundle;
						// without one, their prefabs stay unmapped.
						BundleData			bundleData;
						if ( DownloadManager.Instance.BundleDataMap.TryGetValue ( state.bundleName, out bundleData ) 
							&& bundleData.sceneBundle == false )
						{
							m_PrefabBundleMap.Remove ( InFileName );
							m_PrefabBundleMap.Add ( InFileName, state.bundleName + ".assetBundle" );
						}
					}
				}
			}
			else if ( state.bundleName.Contains( "Scene" ) )
			{
				foreach ( string InFileFullName in state.lastBuildDependencies )
				{
					string			InFileExtention		= System.IO.Path.GetExtension( InFileFullName );
					if ( InFileExtention.ToLower () == ".unity" )
					{
						string		InFileName			= System.IO.Path.GetFileNameWithoutExtension( InFileFullName ); 
						
						// Scene bundles are the mirror case: only entries marked sceneBundle map
						// their .unity files.
						BundleData			bundleData;
						if ( DownloadManager.Instance.BundleDataMap.TryGetValue ( state.bundleName, out bundleData ) 
				            && bundleData.sceneBundle == true )
						{
							m_SceneBundleMap.Remove ( InFileName );
							m_SceneBundleMap.Add ( InFileName, state.bundleName + ".assetBundle" );
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Each lookup returns null for an unknown name, and GetBundleFromFile turns a null name into a
	/// null bundle.
	/// </summary>
	public static string GetSumAnimBundleName( string fileName )
	{
		string	name;
		if( true == m_SumAnimBundleMap.TryGetValue( fileName, out name) )
			return name;
		return null;
	}

	public static string GetSoundBundleName( string fileName )
	{
		string	name;
		if( true == m_SoundBundleMap.TryGetValue( fileName, out name) )
			return name;
		return null;
	}

	public static string GetFXBundleName( string fileName )
	{
		string					name;

		if ( true == m_FXBundleMap.TryGetValue( fileName, out name ) )
			return name;
		return null;
	}

	public static string GetPrefabBundleName( string fileName )
	{
		string					name;

		if ( true == m_PrefabBundleMap.TryGetValue( fileName, out name ) )
			return name;
		return null;
	}

	public static string GetSceneBundleName( string seneName )
	{
		string					name;
		
		if ( true == m_SceneBundleMap.TryGetValue( seneName, out name ) )
			return name;

		return null;
	}

	/// <summary>
	/// Both collections are filled with Add, so a name already present in m_BundleDataMap makes the
	/// call throw.
	/// </summary>
	void SceneBundleListMake()
	{
		foreach(BundleData data in DownloadManager.Instance.BuiltBundles)
		{
			if( data.sceneBundle )
				m_SceneBundleList.Add(data.name);
			m_BundleDataMap.Add (data.name, data);
		}
	}

	/// <summary>
	/// Walks parent links upward, collecting every ancestor found in m_BundleDataMap, and stops at
	/// an empty parent or an unknown name. The bundle itself is not included. With C→B→A and A's
	/// parent empty, the walk adds B then A and the reverse returns [A, B], root first. An unknown
	/// bundle gives an empty list.
	/// </summary>
	static List<string> getDependList(string bundle)
	{
		List<string>	result = new List<string>();
		
		if(m_BundleDataMap.ContainsKey(bundle) == false)
			return result;

		while ( m_BundleDataMap[bundle].parent != string.Empty )
		{
			bundle	= m_BundleDataMap[bundle].parent;
			if ( m_BundleDataMap.ContainsKey(bundle) )
			{
				result.Add(bundle);
			}
			else
			{
				break;
			}
				
		}
		result.Reverse();
	
		return result;
	}

	/// <summary>
	/// Serializes with LitJson, pretty-prints, and writes the text to path; StreamWriter replaces
	/// any existing file.
	/// </summary>
	static void	saveObjectToJsonFile<T>(T data, string path)
	{
		System.IO.TextWriter stream	= new System.IO.StreamWriter(path);

		if(stream == null)
		{
			return;
		}
		
		string inifile	= LitJson.JsonMapper.ToJson(data);
		
		inifile	= JsonFormatter.PrettyPrint(inifile);
		
		stream.Write(inifile);
		
		stream.Flush();
		stream.Close();
	} // end of saveObjectToJsonFile

	/// <summary>
	/// Writes the bytes to persistentDataPath/AssetBundles/&lt;fileName&gt;.assetBundle, creating
	/// the folder if needed; FileMode.Create truncates an existing file. The current build state
	/// for that name is then recorded if DownloadManager knows it. Null data writes nothing.
	/// </summary>
	void SaveAssetBundle( byte[] byteData, string fileName )
	{
		if ( byteData == null )
			return;
		
		string devicePath = Application.persistentDataPath; 
		
		System.IO.DirectoryInfo		AssetBundleDirectory	= new System.IO.DirectoryInfo(devicePath+ "/AssetBundles");
		if( AssetBundleDirectory.Exists == false )
		{
			AssetBundleDirectory.Create();
		}
		
		System.IO.FileStream	stream	= new System.IO.FileStream(devicePath+"/AssetBundles/" + fileName + ".assetBundle", System.IO.FileMode.Create);
	
		stream.Seek ( 0, System.IO.SeekOrigin.Begin );

		stream.Write(byteData, 0, byteData.Length);
		stream.Close();

		BundleBuildState	state;
		if ( DownloadManager.Instance.BuildStatesMap.TryGetValue( fileName, out state ) )
		{
			if ( !m_SaveBundleStateMap.ContainsKey ( fileName ) )
			{
				m_SaveBundleStateMap.Add ( fileName, state );
			}
			else
			{
				m_SaveBundleStateMap[fileName] = state;
			}
		}

		System.GC.Collect();
	}

	/// <summary>
	/// Removes both the file on disk and its recorded state.
	/// </summary>
	void DeleteBundleFile( string fileName )
	{
		string path = Application.persistentDataPath; 
		System.IO.File.Delete( path+ "/AssetBundles/" + fileName + ".assetBundle" );
		m_SaveBundleStateMap.Remove( fileName );
	}

	/// <summary>
	/// Compares the states saved in BuildStates.txt with DownloadManager's current ones. For
	/// example, saved {A v1, B v2, C v1} against current {A v1, B v3, D v1} gives Load [A],
	/// Download [B, D] and Delete [C]. Any read error is swallowed and treated as no saved states,
	/// so every current bundle lands in the download list.
	/// </summary>
	void CheckVersion( out List<string> LoadBundles, out List<string> DownLoaedBundles, out List<string> DeleteBundles )
	{
		LoadBundles					= new List<string>();
		DownLoaedBundles			= new List<string>();
		DeleteBundles				= new List<string>();

		string						str				= null;
		// xcode에서는 에러가 나고... 에디터에서는 에러가 안난다.. 빌드 캐쉬를 불러오는데 에러가 난다.
		try
		{
			// OpenOrCreate makes an empty file on first run, which reads back as an empty string
			// and skips the comparison.
			System.IO.FileStream	stream 			= new System.IO.FileStream(Application.persistentDataPath + "/AssetBundles/" + "BuildStates.txt", System.IO.FileMode.OpenOrCreate);

			byte[]					data			= new byte[stream.Length];
			
			stream.Read(data, 0, data.Length);
			stream.Close();
			
			str										= System.Text.Encoding.UTF8.GetString(data);
		}
		catch{}

		if ( str != null && str.Length != 0)
		{
			List<BundleBuildState>	tempBundles		= LitJson.JsonMapper.ToObject<List<BundleBuildState>>( str );

			if ( tempBundles != null )
			{
				// 이전 캐쉬가 가지고 있는 번들
				foreach ( BundleBuildState state in tempBundles )
				{
					m_SaveBundleStateMap.Add( state.bundleName, state );
					
					// 1. 이전 캐쉬에 있는 번들 정보가 지금의 번들 목록에도 있는지 확인
					BundleBuildState	newBundleSate	= null;
					if ( DownloadManager.Instance.BuildStatesMap.TryGetValue(state.bundleName, out newBundleSate ) )
					{
						// 이전 캐쉬와 번들의 버전이 서로 일치하는가
						if ( state.version == newBundleSate.version )
						{
							// 같을 경우 기존 캐쉬를 그대로 사용
							LoadBundles.Add( state.bundleName );
						}
						else
						{
							// 다운받아야 되는것.
							DownLoaedBundles.Add( state.bundleName );
						}
					}
					else
					{
						// 삭제해야 할 번들
						DeleteBundles.Add( state.bundleName );
					}
				}
			}
		}
		
		// 2. 지금의 번들 목록에만 있고, 이전 캐쉬에는 없는 정보라면 번들 정보 추가.
		foreach ( BundleBuildState state in DownloadManager.Instance.BuildStates )
		{
			// Current bundles missing from the saved file are downloaded.
			if ( !LoadBundles.Contains ( state.bundleName ) && !DownLoaedBundles.Contains ( state.bundleName ) )
			{
				DownLoaedBundles.Add ( state.bundleName );
			}
		}
	}

	//============================================



	IEnumerator LoadAllBundle()
	{
		// Reads each bundle file fully into memory and waits a frame at a time for
		// CreateFromMemory. The result is stored under the file name with extension.
		foreach ( BundleData data in m_BundleDataMap.Values )
		{
			if ( !m_BundleMap.ContainsKey( data.name ) )
			{
				string	fileName	= data.name + ".assetBundle";

				devicePath.Length	= 0;
				devicePath.AppendFormat( "{0}/AssetBundles/{1}", Application.persistentDataPath, fileName );

				//	한글폴더 이름 비어있을 경우 문제 발생
				System.IO.FileStream fs = new System.IO.FileStream( devicePath.ToString(), System.IO.FileMode.Open );
				if ( fs != null )
				{
					byte[] datas	= new byte[fs.Length];
					fs.Read(datas, 0, datas.Length);
					fs.Close();
					
					AssetBundleCreateRequest	bundleReq	= AssetBundle.CreateFromMemory(datas);
					while ( bundleReq.isDone == false )
						yield return null;
					m_BundleMap.Add( fileName, bundleReq.assetBundle );
				}
			}
		}
	}
	
	/// <summary>
	/// Goes through DownloadManager.GetWWWReload rather than opening a file here. A null name or a
	/// null request both give null.
	/// </summary>
	public static AssetBundle	GetBundleFromFile(string fileName)
	{
		if ( fileName == null )
			return null;

		WWW		www		= DownloadManager.Instance.GetWWWReload( fileName );
		if ( www != null)
			return www.assetBundle;
		
		return null;
	}

	/// <summary>
	/// Cleanup 씬에서 씬이 바뀔 때마다 부른다: 쓰지 않는 에셋을 내린다.
	/// </summary>
	public static void UnloadAllUnusedAssets()
	{
		// The unload runs as an asynchronous operation; this call returns without waiting for it.
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// 받아 둔 번들을 찾아 onLoaded 에 넘긴다 (없으면 null).
	/// </summary>
	public static Coroutine GetBundleAsync( MonoBehaviour runner, string bundleName, System.Action<AssetBundle> onLoaded )
	{
		return runner.StartCoroutine( CrGetBundle( bundleName, onLoaded ) );
	}

	/// <summary>
	/// Waits one frame before the synchronous lookup, so onLoaded runs at least a frame later even
	/// when no bundle is found.
	/// </summary>
	static IEnumerator CrGetBundle( string bundleName, System.Action<AssetBundle> onLoaded )
	{
		yield return null;
		onLoaded( GetBundleFromFile( bundleName ) );
	}

	public static Coroutine GetPrefabAsync( MonoBehaviour runner, string fileName, System.Action<GameObject> onLoaded )
	{
		return GetPrefabAsync( runner, fileName, BundleType.Prefab, onLoaded );
	}

	public static Coroutine GetPrefabAsync( MonoBehaviour runner, string fileName, BundleType bundleType, System.Action<GameObject> onLoaded )
	{
		// The bundle name is resolved when this is called; an unmapped file name reaches the
		// callback as null.
		return runner.StartCoroutine( CrLoadAsset( GetBundleName( fileName, bundleType ), fileName, typeof(GameObject), delegate( Object asset ) { onLoaded( asset as GameObject ); } ) );
	}

	public static Coroutine GetAudioClipAsync( MonoBehaviour runner, string fileName, System.Action<AudioClip> onLoaded )
	{
		return runner.StartCoroutine( CrLoadAsset( GetSoundBundleName( fileName ), fileName, typeof(AudioClip), delegate( Object asset ) { onLoaded( asset as AudioClip ); } ) );
	}

	/// <summary>
	/// A missing bundle calls onLoaded(null) in the starting frame. Otherwise LoadAsync is polled
	/// each frame; an asset of another type becomes null after the caller's cast.
	/// </summary>
	static IEnumerator CrLoadAsset( string bundleName, string fileName, System.Type type, System.Action<Object> onLoaded )
	{
		AssetBundle bundle = GetBundleFromFile( bundleName );
		if ( bundle == null )
		{
			onLoaded( null );
			yield break;
		}
		AssetBundleRequest req = bundle.LoadAsync( fileName, type );
		while ( !req.isDone )
			yield return null;
		onLoaded( req.asset );
	}

	/// <summary>
	/// 이름이 든 번들 (MakeSumAnimMap 의 맵) 에서 읽는다. 번들이 없거나 맵에 없으면 null.
	/// </summary>
	public static GameObject GetPrefab( string fileName )
	{
		return GetPrefab( fileName, BundleType.Prefab );
	}

	/// <summary>
	/// Synchronous counterpart of GetPrefabAsync. The single-argument overload looks in the prefab
	/// map.
	/// </summary>
	public static GameObject GetPrefab( string fileName, BundleType bundleType )
	{
		AssetBundle bundle = GetBundleFromFile( GetBundleName( fileName, bundleType ) );
		return ( bundle != null ) ? bundle.Load( fileName, typeof(GameObject) ) as GameObject : null;
	}

	public static AudioClip GetAudioClip( string fileName )
	{
		AssetBundle bundle = GetBundleFromFile( GetSoundBundleName( fileName ) );
		return ( bundle != null ) ? bundle.Load( fileName, typeof(AudioClip) ) as AudioClip : null;
	}

	/// <summary>
	/// Any type other than FX, SumAnim or Sound, including Prefab, uses the prefab map; scene names
	/// are looked up only through GetSceneBundleName.
	/// </summary>
	static string GetBundleName( string fileName, BundleType bundleType )
	{
		switch ( bundleType )
		{
		case BundleType.FX:			return GetFXBundleName( fileName );
		case BundleType.SumAnim:	return GetSumAnimBundleName( fileName );
		case BundleType.Sound:		return GetSoundBundleName( fileName );
		default:					return GetPrefabBundleName( fileName );
		}
	}

	public static bool IsSetSuccessdReq( string fileName )
	{
		return DownloadManager.Instance.IsSetSuccessdReq( fileName );
	}

	public static void _refresh_shader(GameObject go)
	{
	}

	/// <summary>
	/// Only names added by SceneBundleListMake are loaded, and the returned bundles are not kept
	/// here.
	/// </summary>
	public static void LoadSceneBundle()
	{
		foreach ( string str in m_SceneBundleList )
			GetBundleFromFile( str + ".assetBundle" );
	}
}
