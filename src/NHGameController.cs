using System;
using System.Collections;
using UnityEngine;
using ZenriMex;

/// <summary>
/// 전투 게임 컨트롤러의 기반 클래스. 씬에 하나만 있고(instance), 상태 머신(NHSceneController)으로
/// 게임 진행 단계를 바꿉니다.
/// 시작 순서 : Awake -> Start(ResetGame, 로딩 대기, StartGame, 페이드 인) -> ... -> EndGame
/// </summary>
public abstract class NHGameController : NHSceneController
{
	/// <summary>
	/// 전투에 가지고 들어가는 소환수 스킬 (인스펙터 테스트 설정과 서버 정보에서 채웁니다).
	/// </summary>
	[Serializable]
	public class SummonSkillInfo
	{
		public int id;
		public int level;
		public int skillLevel;
	}

	/// <summary>현재 씬의 게임 컨트롤러.</summary>
	public static NHGameController instance = null;
	public static NHGameController Instance { get { return instance; } }

	/// <summary>서버 없이 혼자 진행하는 게임인가 (게임 오픈 타입이 DEFAULT).</summary>
	public bool localGameMode = false;
	/// <summary>내 캐릭터의 팀.</summary>
	public eTeamID characterTeamIDType = eTeamID.Blue;
	public eAutoMode autoModeType = eAutoMode.AUTOMODE_MANUAL;

	public bool isGameEnd = false;
	public eGameEnd gameEndType = eGameEnd.Invalid;
	public bool isGameProgress = false;

	protected bool gamePaused = false;
	/// <summary>결과 화면에서 마을로 가는 요청을 이미 보냈는가 (두 번 보내지 않도록).</summary>
	protected bool resultTownEntered = false;

	protected ReadyEffectMgr readyEffectManager = null;
	protected NHBaseGameHUD baseGameHUD = null;

	public eTeamID CharacterTeamIDType { get { return characterTeamIDType; } }
	public bool IsGameEnd { get { return isGameEnd; } }

	protected override void Awake()
	{
		// 전투의 메시지 관리자 (마을에서는 NHScene_Town3D 가 만든다). base.Awake 가 여기에 등록한다.
		NHMessageObjectManager.CreateInstance(transform);
		base.Awake();

		instance = this;

		readyEffectManager = FindObjectOfType(typeof(ReadyEffectMgr)) as ReadyEffectMgr;
		baseGameHUD = FindObjectOfType(typeof(NHBaseGameHUD)) as NHBaseGameHUD;
	}

	protected override void OnDestroy()
	{
		if (instance == this)
			instance = null;

		base.OnDestroy();
	}

	protected IEnumerator Start()
	{
		//게임 시작 시 초기화 작업
		ResetGame();

		while (!NHLevelTransaction.Instance.IsLoadingIdle)
			yield return null;

		//게임 시작
		yield return StartCoroutine(StartGame());

		NHLevelTransaction.FadeIn();
	}

	protected virtual void ResetGame()
	{
		isGameEnd = false;
		gameEndType = eGameEnd.Invalid;
		isGameProgress = false;
		gamePaused = false;
		resultTownEntered = false;
	}

	protected virtual IEnumerator StartGame()
	{
		yield break;
	}

	/// <summary>
	/// 게임 종료. 처음 한 번만 결과를 기록합니다.
	/// </summary>
	protected virtual void EndGame(eGameEnd type)
	{
		if (isGameEnd)
			return;

		isGameEnd = true;
		gameEndType = type;
	}

	public virtual void PauseGame(bool pause)
	{
		gamePaused = pause;
	}

	/// <summary>
	/// 결과 화면에서 마을 입장을 요청한 뒤 : 게임 진행을 멈추고 시간 배율을 되돌립니다.
	/// </summary>
	protected IEnumerator InitializingResultTownEntered()
	{
		isGameProgress = false;
		Time.timeScale = 1.0f;
		yield return null;
	}

	/// <summary>스킬 연출 중 배경을 어둡게 합니다.</summary>
	public virtual void ChangeBackgroundColor()
	{
	}

	public virtual void RestoreBackgroundColor()
	{
	}

	/// <summary>PlayMaker 연출이 진행 중인 동안 게임 입력/HUD 를 끕니다.</summary>
	public virtual void SetOnPlayMaker(bool enabled)
	{
	}

	public virtual CarrotPicker GetCarrotPicker()
	{
		return null;
	}

	/// <summary>PlayMaker 연출 때문에 꺼져 있는 보스.</summary>
	public virtual GameObject FindPlayerMakerInactiveBoss()
	{
		return null;
	}

	/// <summary>현재 층.</summary>
	public virtual int GetFloor()
	{
		return 0;
	}
}
