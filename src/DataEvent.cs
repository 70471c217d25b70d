#region
using System;
using System.Collections.Generic;
#endregion

/// <summary>
/// Row of the event table. Trigger and Checks arrive as newline-separated text and are expanded by
/// Initialize.
/// </summary>
public class DataEvent
{
    public const string DATA_PATH = "Assets/BundleResources/GameData/Event/Event.txt";

    #region Description
    /// <summary>
    /// Filled by Initialize, not by the loader. It stays null until then, so IsTriggered must not
    /// run earlier.
    /// </summary>
    [NoneGameDataFieldAttribute]
    public eTrigger[] Triggers;
    #endregion Description

    #region Members
    public readonly int ID;
    public readonly eType Type;
    public readonly int SaveIndex;
    public readonly string Trigger;
    public readonly eRepeatType RepeatType;
    public readonly int PrecedeEvent;
    public readonly ePlayPriority PlayPriority;
    public readonly string Checks;
    public readonly string OutputCommands;
    public readonly int LinkEvent;
    #endregion Members

    /// <summary>
    /// Holds one entry per line of Checks, built in Initialize.
    /// </summary>
    [NoneGameDataFieldAttribute]
    public List<Check> CheckList = new List<Check>();

    public DataEvent()
    {
    }

    #region Enum
    /// <summary>
    /// X is -1, so 0 stays a real type (Common).
    /// </summary>
    public enum eType : int
    {
        X = -1,
        Common = 0,
        Tutorial,
        MainQuest,
        SubQuest,
        IntroBattle,
    }

    public enum eRepeatType : int
    {
        X = 0,
        Always,							//항상
        Once,                           //한 번만
        Repeat_Day,                  	//1일 간격
        Repeat_Week,                 	//1주일 간격
        Repeat_Month,					//1달 간격
        Repeat_Hour,					//1시간 간격
    }

    public enum ePlayPriority : int
    {
        Normal = 0,						    // 일반(한 프레임에 처리 모두 처리)
        Solo,							    // 솔로(한 프레임에 1개만 처리)
        EmptySolo							// 빈 솔로(있으면 후처리, 없으면 즉시처리)
    }
    #endregion Enum

    #region Func

    /// <summary>
    /// 초기화
    /// </summary>
    public void Initialize()
    {
        // A set Triggers marks the row as done, so a second call does not append the checks again.
        if (Triggers != null)
            return;

        // Quotes wrap multi-line cells in the text file. Every remaining line must be an integer,
        // or int.Parse throws, so an empty Trigger cell fails here.
        string[] triggers = Trigger.Replace("\"", string.Empty).Split(new char[] { '\n' });
        if (1 > triggers.Length)
            return;

        Triggers = new eTrigger[triggers.Length];
        for (int i = 0, iMax = triggers.Length; iMax > i; ++i)
            Triggers[i] = (eTrigger)int.Parse(triggers[i]);

        // Each non-empty line is one check, parsed into a type name and its operands.
        string[] parseCommands = Checks.Replace("\"", string.Empty).Split(new char[] { '\n' });
        for (int i = 0, iMax = parseCommands.Length; iMax > i; ++i)
            if (!string.IsNullOrEmpty(parseCommands[i].Trim()))
                CheckList.Add(new Check(ParseCommand(parseCommands[i])));
    }

    /// <summary>
    /// 명령 파싱
    /// </summary>
    /// <param name="_command">명령</param>
    private string[] ParseCommand(string _command)
    {
        // For example, "IsAllClear[2, 5]" loses "]" and becomes "IsAllClear,2, 5". The split then
        // gives {"IsAllClear","2","5"}.
        _command = _command.Replace("]", string.Empty);
        // The opening bracket becomes the first separator, so the check name ends up as element 0.
        _command = _command.Replace("[", ",");

        string[] command = _command.Split(new char[] { ',' });
        for (int i = 0, iMax = command.Length; iMax > i; ++i)
            command[i] = command[i].Trim(new char[] { ' ' });

        return command;
    }

    /// <summary>
    /// 트리거 여부 체크
    /// </summary>
    public bool IsTriggered(eTrigger _trigger)
    {
        // Throws if Initialize has not run, because Triggers is then null.
        for (int i = 0, iMax = Triggers.Length; iMax > i; ++i)
            if (Triggers[i] == _trigger)
                return true;

        return false;
    }

    /// <summary>
    /// One parsed condition: a type name followed by up to two operands.
    /// </summary>
    public class Check
    {
        public enum eType
        {
            None,
            IsOpen,                                     // 오픈 여부
            IsProgress,                                 // 섹터의 특정 게임/퀘스트가 진행중일 때(미션인 경우 유아이 타입으로 체크 -> CheckCommand)
            IsAllClear,                                 // 섹터 진입 조건(해당 난이도, act 입력 = 해당 난이도, act까지 올 클리어에 대한 조건)
            IsCompleted,                                // 해당 ID 의 퀘이스트/트리거의 완료 확인
            IsLastClearSinarioStageID,					// 해당 ID 의 시나리오 스테이지를 마지막으로 클리어했을 때		// 컷인 시스템에서는 사용하지 않음(ClearScenarioStageID - ClearScenarioGameBoss 트리거로 사용)
            IsInTownByID,                               // 해당 ID 의 마을에 들어가있을 때
            IsInSlotSummons,                            // 해당 ID 의 소환수 슬롯에 장비될 때
            IsEquippedItem,                             // 해당 ID 의 아이템이 장비될 때
            IsOpenMainQuest,                            // 해당 타운의 메인퀘스트가 오픈되었을 때
            IsHaveSummonExp,                            // 소환수가 붙임 사탕을 획득했을 때
            InSpecialTime,								// 12시 -7시 (야간)				// 아침, 점심, 컷인 시스템에서는 사용하지 않음
            IsCompleteTutorial,							// 튜토리얼 완료
            IsNotCompleteTutorial,						// 튜토리얼 미완료
            IsTrigger,									// 특정 이벤트 ID 발생시
            IsInAct,                                    // ACT NUMBER
            JustClearedSinarioStage,					// 가장 최근에 클리어 했을 때
            CheckMainQuest,
            CheckSubQuest,
            CheckRewardNewUser,                         // 신규 유저 이벤트 받을 수 있는지 여부 확인
            CheckRewardAttendacne,                      // 출석 체크 이벤트
            CheckRewardLogin,                           // 로그인 체크 이벤트

            CheckNoticeExpireItem,                      // 유효기간 지난 아이템 알림
            CheckCrownTicketItem,                       // 제왕의 신전 입장권 안내 체크

            IsNotSavedTag,								// 해당 Save Tag가 저장되지 않았을 때
            IsInGameFloorIndex,						// (게임중에 쓰는 커맷)해당 Floor에 도달했을 때
            CheckAppReviewRequest,
        }

        public eType Type;
        public int ValueOne, ValueTwo;
        public string ValueString;

        public Check(string[] Command, int offset = 0)
        {
            // Enum.Parse throws when the name is not an eType member. The match is case-sensitive.
            Type = (eType)Enum.Parse(typeof(eType), Command[0 + offset]);

            // This reset covers commands with fewer than two operands.
            ValueOne = ValueTwo = 0;

            // 오퍼랜드 1
            if (1 + offset < Command.Length)
            {
                // A non-numeric operand leaves ValueOne at 0, but the operand is still kept in
                // ValueString.
                int.TryParse(Command[1 + offset], out ValueOne);
                ValueString = Command[1 + offset];
            }

            // 오퍼랜드 2
            if (2 + offset < Command.Length)
            {
                int.TryParse(Command[2 + offset], out ValueTwo);
                // With two operands, {"IsAllClear","2","5"} gives ValueOne 2, ValueTwo 5 and
                // ValueString "2,5". Operands past the second are ignored.
                ValueString = string.Format("{0},{1}", Command[1 + offset], Command[2 + offset]);
            }
        }
    }

    /// <summary>
    /// Stored as integers in the Trigger column and cast back, so existing numbers must not change.
    /// Talk* (40..53) must equal DataMainQuest.eQuestTrigger, which is cast straight to this type.
    /// </summary>
    public enum eTrigger
    {																			// 기존 EventManager.eTrigger
        X = 0,

        EnterTown = 10,
        EnterLibrary,                           //! none
        EnterStore,
        EnterQuest,
        EnterMission,
        EnterSummon,
        EnterCharacter,
        EnterPost,                              //! none
        EnterItem,
        EnterFriend,                            //! none
        EnterWorldMap,                          //! none
        EnterChallenge,                         //! none
        EnterRegion,							// 지역 입장
        EnterDungeonViewScenarioGame,           // 던전 보기에서 시나리오 게임

        TalkMaid = 40,							// W_01_Wind
        TalkSwordMaster,						// W_01_Fire
        TalkWaterPriest,						// W_01_Water
        TalkKnight,								// W_01_Earth
        TalkPhilosPrist,                        //! none
        TalkBlacksmith,							// W_01_Dark
        TalkMerchant,                           //! none
        TalkMuchacha,                           //! none
        TalkFire_Mer,							// W_01_Thunder
        TalkKnight2_F,							// W_01_Ice
        TalkHanita,				                // W_01_Holy					
        TalkInn,								// W_01_Chaos
        TalkLightMer,                           //! none
        TalkLightman,                           //! none

        EnterScenarioGame = 80,	 				//게임중 시나리오 스테이지 입구 진입했을 때
        MeetScenarioGameBoss,					//게임중 시나리오 스테이지 보스를 조우했을 때
        ClearScenarioGameBoss,					//게임중 시나리오 스테이지 보스를 몬스터를 클리어했을 때

        //게임모드 관련 Event-Trigger Function
        CheckIntro = 90,
        TutorialGameStart,
        TutorialGameFirstMeetMob,
        TutorialGameMeetTriggerMob,
        TutorialGamePortalEnabled,
        TutorialGameMeetBoss,
        TutorialGameEnd,
    }
    #endregion Func
}
