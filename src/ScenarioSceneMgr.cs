using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// [인트로 씬]
//   전투 전/후의 시나리오를 플레이 시켜준다.
public class ScenarioSceneMgr : MonoBehaviour
{
	// [프리팹 FSM
	//    전투전/후/알수 없음 순서로 설정해 주면 된다.
	public PlayMakerFSM[] pfFsm;

	/// <summary>
	/// The values double as indexes into pfFsm, so their order must match the prefab order set
	/// there.
	/// </summary>
	public enum eIntroType
	{
		BeforeBattle = 0,
		AfterBattle = 1,
		None = 2,
		Max = 3,
	};
	
	/// <summary>
	/// Static so the choice survives the scene load started by PlayIntro.
	/// </summary>
	private static eIntroType IntroType = eIntroType.AfterBattle;
	// [사용법] 스테이지 씬 일때
	//			ScenarioSceneMgr.PlayIntro(ScenarioSceneMgr.eIntroType.BeforeBattle);
	//			while(false==ScenarioSceneMgr.bIsFinish)yield return null;
	public static void PlayIntro(eIntroType eType)
	{
		// Cleared before loading so callers waiting on bIsFinish cannot see the previous intro's
		// result.
		bIsFinish = false;
		IntroType = eType;
		NHLevelTransaction.FadeOut_And_LoadLevel_WithLoading("Scenario_IntroBase", false);
	}
	
	public static bool bIsFinish;

	// Loading this fsm	
	PlayMakerFSM loadedFSM = null;
	// Loading playmaker camera
	GameObject playMakerCamera = null;
	
	// Awake is called when the script instance is being loaded.
	void Awake()
	{
		bIsFinish = false;
	}
	
	IEnumerator Start()
	{
		// Waits for the level transition to go idle before fading, so the fade is not overlapped
		// by the loading sequence.
		while( false == NHLevelTransaction.Instance.IsLoadingIdle )
			yield return null;
		
		yield return NHLevelTransaction.FadeOut();

		int idx = (int)IntroType;
		// Any type without a prefab, such as None when only two are set, finishes at once with
		// nothing played.
		if( 0 > idx || idx >= pfFsm.Length )
		{
			bIsFinish = true;
			yield break;
		}

		// load playmaker camera
		string cameraResPath = TableData<TableResourceFile, DataResourceFile>.Instance.GetFileByID(eResourceFile.PLAYMAKER_CAMERA);
		GameObject pfPlayMakerCamera = NHAssets.Load<GameObject>(cameraResPath);
		// A missing camera asset leaves bIsFinish false, so a caller that waits on it keeps
		// waiting.
		if( null == pfPlayMakerCamera )
			yield break;
		playMakerCamera = Instantiate(pfPlayMakerCamera) as GameObject;
		playMakerCamera.transform.parent = gameObject.transform;
		playMakerCamera.name = "PlayMakerCamera";

		// Instantiate the game object
		GameObject ob = Instantiate(pfFsm[idx].gameObject) as GameObject;
		if( null == ob )
		{
			bIsFinish = true;
			yield break;
		}
		loadedFSM = ob.GetComponent<PlayMakerFSM>();
		
		NHGUIPopup<NHPopup_PlayMakerBack>.Show( loadedFSM );
	}
	
	public void Finish()
	{
		// Set first so waiting callers are released even if the cleanup below is slow.
		bIsFinish = true;
		
		if( null != playMakerCamera )
			Destroy( playMakerCamera );

		NHMonoSingleton<NHGUIManager>.Instance.HideWindow(NHGUIPopup<NHPopup_PlayMakerBack>.PopupName, null, false);

		NHLevelTransaction.FadeIn();
	}
}
