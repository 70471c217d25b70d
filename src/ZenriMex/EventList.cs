/*
 * Client-side store of event data: a flat list of EventInfo records from the server, plus nested
 * holders for the guerrilla dungeon, the timed-login state, attendance, new-user attendance and
 * the app review choice. Checks for running events compare ServerTime.Now ticks against each
 * record's begin-inclusive, end-exclusive range. Records are changed by replacing the list
 * element, as SetEvent and SetLoginEventComplete do. TSLogin reads its owner's fields live rather
 * than holding copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenriMex
{

/// <summary>
/// 이벤트 리스트.
/// 클라이언트가 가지고 있어야 할 이벤트들 목록입니다.
/// 이벤트가 다른 케릭으로 로그인 시 리셋됩니다.
/// </summary>
	public class EventList
	{

		List<EventInfo> m_info = new List<EventInfo>();

		/// <summary>
		/// Timed-login state, written by SetNowTSEevnt and read back by GetNowTSEvent and TSLogin.
		/// </summary>
		int m_NowTSID;
		byte m_CompleteTSNo;
		short m_NowTSTime;
		long m_NowTSTimeTick;

		long m_beginTick;
		long m_endTick;

		/// <summary>
		/// 게릴라 던전. 열림(S2C_GuerillaDGOpen)과 정보(S2C_GuerillaDGInfo)를 담는다.
		/// </summary>
		public class GuerillaDungeon
		{
			/// <summary>
			/// 게릴라 던전 한 단계 (쉬움 / 어려움)
			/// </summary>
			public struct DungeonInfo
			{
				public int id;							// DataGuerrillaStage.ID
				public int dgBossID;					// 보스 몬스터 ID
				public int[] clearRewards;				// 클리어 보상 (RWDList ID)
				public eGameOpenType openType;
				public eGameDifficultyType difficulty;

				public DataGuerrillaStage tableDgStageData
				{
					// Looked up in the table on every read; nothing is cached.
					get { return TableData<TableGuerrillaStage, DataGuerrillaStage>.Instance.Find(id); }
				}

				public string GetStageTitle()
				{
					return TextLoader.Get(openType == eGameOpenType.GuerillaBoss ? eCommon.GUERILLA_TITLE_BOSS : eCommon.GUERILLA_TITLE_MULTI);
				}
			}

			public int GueriilaID;
			public eGameOpenType eGameOpenType;
			public long BeginGdTimeTick;
			public long EndGdTimeTick;
			public int NeedTicket;
			public DungeonInfo[] GuerillaDgInfo = new DungeonInfo[0];

			/// <summary>
			/// Sets only the ID and the end; BeginGdTimeTick and the dungeon entries keep their
			/// earlier values.
			/// </summary>
			public void SetOpen(int id, long endTick)
			{
				GueriilaID = id;
				EndGdTimeTick = endTick;
			}

			public void SetInfo(GuerillaDGInfo info)
			{
				GueriilaID = info.ID;
				// eGameOpenType is assigned before MakeInfo runs because MakeInfo copies it into
				// each entry.
				eGameOpenType = info.Type;
				NeedTicket = info.UseTicket;
				BeginGdTimeTick = info.BeginDateTick;
				EndGdTimeTick = info.EndDateTick;
				// Always exactly two entries, index 0 Easy and index 1 Hard.
				GuerillaDgInfo = new DungeonInfo[] {
					MakeInfo(info.EasyID, info.EasyRWDs, eGameDifficultyType.Easy),
					MakeInfo(info.HardID, info.HardRWDs, eGameDifficultyType.Hard) };
			}

			DungeonInfo MakeInfo(int id, int[] rewards, eGameDifficultyType difficulty)
			{
				DungeonInfo dg = new DungeonInfo();
				dg.id = id;
				dg.dgBossID = TableData<TableGuerrillaStageSet, DataGuerrillaStageSet>.Instance.FindBoss(id);
				// A null reward list becomes an empty array, so callers can iterate it without a
				// null check.
				dg.clearRewards = (rewards == null) ? new int[0] : rewards;
				dg.openType = eGameOpenType;
				dg.difficulty = difficulty;
				return dg;
			}

			// 열린 게릴라 던전이 있고 끝나지 않았다
			public bool IsGuerillaDgOpen()
			{
				long now = ServerTime.Now.Ticks;
				// ID 0 means no dungeon; the window includes the begin tick and excludes the end
				// tick.
				return GueriilaID != 0 && BeginGdTimeTick <= now && now < EndGdTimeTick;
			}
		}

		/// <summary>
		/// 연속 접속 이벤트
		/// </summary>
		public class TSLogin
		{
			EventList m_Owner;

			public TSLogin(EventList owner)
			{
				m_Owner = owner;
			}

			/// <summary>
			/// Each access filters the owner's list again and returns a new list.
			/// </summary>
			public List<EventInfo> tsEvent { get { return m_Owner.GetTSEvent(); } }
			public byte completeTsStep { get { return m_Owner.m_CompleteTSNo; } }
			public long nowTsTimeTick { get { return m_Owner.m_NowTSTimeTick; } }
		}

		/// <summary>
		/// 출석부 (S2C_Attendance). 보상 목록은 ';' 로 나뉜 보상 ID.
		/// </summary>
		public class Attendance
		{
			protected int m_AttendCount;
			protected List<int> m_RewardList = new List<int>();
			protected bool m_IsReward;

			public Attendance(int attendCount, string rewardList, bool isReward)
			{
				m_AttendCount = attendCount;
				m_IsReward = isReward;
				if (rewardList != null)
				{
					// Entries that do not parse as integers are skipped, so "101;;x;102" yields
					// 101 and 102.
					foreach (string id in rewardList.Split(';'))
					{
						int value;
						if (int.TryParse(id, out value))
							m_RewardList.Add(value);
					}
				}
			}

			public List<int> GetRewardList() { return m_RewardList; }
			public int GetAttendDay() { return m_AttendCount; }
			// 오늘 보상을 받았다
			public bool GetRewardCheck() { return m_IsReward; }
		}

		/// <summary>
		/// 신규 유저 출석 (S2C_OnceAttendance)
		/// </summary>
		public class NewUserAttendance : Attendance
		{
			public NewUserAttendance(int attendCount, string rewardList, bool isReward) : base(attendCount, rewardList, isReward) {}

			public int NowAttendanceCount { get { return m_AttendCount; } }
			public List<int> RewardList { get { return m_RewardList; } }
			public bool IsReward { get { return m_IsReward; } }
		}

		/// <summary>
		/// 앱 리뷰 요청에 대한 유저의 선택
		/// </summary>
		public class ApplicationReviewRequest
		{
			public enum eState { None, Reviewed, Refused, Later }

			public eState state = eState.None;
			public DateTime nextRequestTime;		// Later 일 때 다시 물어볼 시간

			public void GoToReview() { state = eState.Reviewed; }
			public void NoWork() { state = eState.Refused; }
			public void LaterOneWeek()
			{
				state = eState.Later;
				// The next request time is seven days after the current server time.
				nextRequestTime = ServerTime.Now.AddDays(7);
			}
		}

		GuerillaDungeon m_GuerillaDg = new GuerillaDungeon();
		TSLogin m_TSLogin;
		Attendance m_Attendance;
		NewUserAttendance m_NewAttendance;
		ApplicationReviewRequest m_ReviewRequest = new ApplicationReviewRequest();

		public GuerillaDungeon guerillaDg { get { return m_GuerillaDg; } }
		public TSLogin tsLogin { get { return m_TSLogin; } }
		public Attendance attendanceInfo { get { return m_Attendance; } set { m_Attendance = value; } }
		public NewUserAttendance newAttendacne { get { return m_NewAttendance; } set { m_NewAttendance = value; } }
		public ApplicationReviewRequest applicationReviewRequest { get { return m_ReviewRequest; } }
		public List<EventInfo> AllEventList { get { return m_info; } }

		public EventList()
		{
			m_TSLogin = new TSLogin(this);
		}

		// 지금 진행중인 그 종류의 이벤트가 있다
		public bool IsEventCheck(eEventType type)
		{
			long now = ServerTime.Now.Ticks;
			// Any single record of the type inside its time window is enough.
			return m_info.Exists(x => x.Type == type && x.BeginTimeTick <= now && now < x.EndTimeTick);
		}

		/// <summary>
		/// 진행중인 추가 보상 이벤트(PlusReward) 중 보상 종류가 rewardType 인 것이 있으면 value 에
		/// 그 퍼센트를 더한 값을 result 에 준다.
		/// </summary>
		public bool IsPlusRewardEventCheck(int rewardType, int value, out int result)
		{
			result = value;
			long now = ServerTime.Now.Ticks;
			int index = m_info.FindIndex(x => x.Type == eEventType.PlusReward && x.RewardType == rewardType && x.BeginTimeTick <= now && now < x.EndTimeTick);
			if (index < 0)
				return false;
			// Only the first matching event counts, and integer division truncates. Value 200 at
			// 15 gives 230, while value 10 at 15 gives 10 + 150/100 = 11.
			result = value + (value * m_info[index].RewardValue) / 100;
			return true;
		}

		/// <summary>
		/// 이벤트 리스트 추가.
		/// </summary>
		/// <param name="info"></param>
		public void  AddEventList(EventInfo[] info)
		{
			// Appends without checking IDs, so repeated calls can leave duplicates until
			// ClearEventList empties the list.
			m_info.AddRange(info.ToList());
		}

		/// <summary>
		/// 로그아웃시 이벤트 리스트 클리어.
		/// </summary>
		public void ClearEventList()
		{
			if (m_info.Count > 0)
			{
				m_info.Clear();
			}
		}

		/// <summary>
		/// 로그인시 출석 이벤트 셋팅 
		/// </summary>
		/// <param name="id"></param>
		/// <param name="completeNo"></param>
		/// <param name="TSTime"></param>
		public void SetNowTSEevnt(int id,byte completeNo, short TSTime)
		{
			m_NowTSID = id;
			m_CompleteTSNo = completeNo;
			m_NowTSTime = TSTime;
			// The deadline is the current server time plus TSTime minutes; 30, for example, gives
			// a tick 30 minutes ahead.
			m_NowTSTimeTick = ServerTime.Now.Ticks +  new TimeSpan(0, TSTime, 0).Ticks;
		}
		public void GetNowTSEvent(out int id, out byte completeNo , out short TSTime, out long tick)
		{
			id = m_NowTSID;
			 completeNo= m_CompleteTSNo;
			 TSTime = m_NowTSTime;
			 tick = m_NowTSTimeTick;
		}



		/// <summary>
		/// 출석 이벤트 리스트
		/// </summary>
		public List<EventInfo> GetTSEvent()
		{
			List<EventInfo> ioList = m_info.FindAll(x => x.Type == eEventType.TSLogin);
			return ioList;
		}

		public List<EventInfo> GetEventList(eEventType type)
		{
			List<EventInfo> ioList = m_info.FindAll(x => x.Type == type);
			return ioList;
		}

		public void SetEvent(EventInfo _info)
		{
			// Replaces only an existing record with the same ID; an unknown ID is ignored, not
			// added.
			int index = m_info.FindIndex(x => x.ID == _info.ID);
			if ( index > -1)
			{
				m_info[index] = _info;
			}
		}
		public bool GetEventInfo( eEventType _eventType , ref EventInfo _info)
		{
			// The fields are reset first, so a miss leaves a zeroed record with Type None, while a
			// hit copies the first record of that type.
			_info.ID = 0; 												
			_info.Type = eEventType.None; 									 											
			_info.RecvReward = 0;
			_info.RewardType = 0;
			_info.RewardValue = 0;
			_info.Spec = 0;
			_info.EndTimeTick = 0;
			_info.BeginTimeTick = 0;

			int index = m_info.FindIndex( x => x.Type == _eventType);
			if ( index > -1)
			{
				_info = m_info[index];
				return true;
			}
			return false;
		}

		public bool GetEventInfo(int _id, ref EventInfo _info)
		{
			_info.ID = 0; 												
			_info.Type = eEventType.None; 									 											
			_info.RecvReward = 0;
			_info.RewardType = 0;
			_info.RewardValue = 0;
			_info.Spec = 0;
			_info.EndTimeTick = 0;
			_info.BeginTimeTick = 0;

			// Same reset-then-copy as the type overload, but matching on ID.
			int index = m_info.FindIndex( x => x.ID == _id);
			if ( index > -1)
			{
				_info = m_info[index];
				return true;
			}
			return false;
		}

		/// <summary>
		/// 이벤트 종류의 제목 (EVENTTITLE_*) 과 설명 (이름이 같은 EVENT_* 문구). 문구가 없는 종류는
		/// 빈 문자열이고 false.
		/// </summary>
		public bool GetEventInfo(eEventType _eventType, out string title, out string desc)
		{
			title = string.Empty;
			desc = string.Empty;
			// Login, ReinforcePoint and ReinforcePrice get both strings, ShopBonus gets only a
			// description, and the other listed types get only a title.
			switch (_eventType)
			{
			case eEventType.Login:			title = TextLoader.Get(eCommon.EVENTTITLE_CONNETREWARD); desc = TextLoader.Get(eCommon.EVENT_LOGIN_NOW); break;
			case eEventType.PlusReward:		title = TextLoader.Get(eCommon.EVENTTITLE_REWARDPLUSGET); break;
			case eEventType.GameReward:		title = TextLoader.Get(eCommon.EVENTTITLE_CLEARSCNARIOREWARD); break;
			case eEventType.TSLogin:		title = TextLoader.Get(eCommon.EVENTTITLE_CONNETKEEPREWARD); break;
			case eEventType.ReinforcePoint:	title = TextLoader.Get(eCommon.EVENTTITLE_SUMMONREINFORCEREWARD); desc = TextLoader.Get(eCommon.EVENT_REINFORCE_POINT); break;
			case eEventType.ReinforcePrice:	title = TextLoader.Get(eCommon.EVENTTITLE_SUMMONREINFORCESALE); desc = TextLoader.Get(eCommon.EVENT_REINFORCE_SALE); break;
			case eEventType.ShopSale:		title = TextLoader.Get(eCommon.EVENTTITLE_SHOPSALE); break;
			case eEventType.ShopBonus:		desc = TextLoader.Get(eCommon.EVENT_SHOP_BONUS); break;
			case eEventType.Attendance:		title = TextLoader.Get(eCommon.EVENT_TITLE_ATTENDANCE); break;
			case eEventType.OnceAttendance:	title = TextLoader.Get(eCommon.EVENTTITLE_REWARDNEWUSER); break;
			default:						return false;
			}
			return true;
		}

		/// <summary>
		/// 현재 시간과 비교해서 현재 진행중인 이벤트들.
		/// </summary>
		/// <returns></returns>
		public List<EventInfo> NowEventList()
		{
			// Only the end time is compared. TSLogin, Attendance and Login records are excluded,
			// as are records whose reward was already received.
			List<EventInfo> info = m_info.FindAll(x => x.Type != eEventType.TSLogin &&
			                                      x.Type != eEventType.Attendance &&
			                                      x.Type != eEventType.Login &&
			                                      x.EndTimeTick > ServerTime.Now.Ticks && x.RecvReward == 0);
			return info;
		}

		public void SetLoginEventComplete()
		{
			// -1 in the persisted login event ID means there is nothing to complete, and the list
			// stays untouched.
			if (cPersistData.Instance.loginEventID == -1)
			{
				return;
			}
			for (int i = 0; i < m_info.Count; ++i)
			{
				if (m_info[i].Type == eEventType.Login)
				{
                    // Every Login record is marked as received and written back by replacing the
                    // element.
                    EventInfo temp = m_info[i];
                    temp.RecvReward = 1;
                    m_info[i] = temp; 
				}
			}
			// The persisted flags are reset after the list, so later calls return early.
			cPersistData.Instance.bLoginEvent = false;
			cPersistData.Instance.loginEventID = -1;
		}
	}
}
