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

		int m_NowTSID;
		byte m_CompleteTSNo;
		short m_NowTSTime;
		long m_NowTSTimeTick;

		long m_beginTick;
		long m_endTick;

		public EventList()
		{
			
		}

		/// <summary>
		/// 이벤트 리스트 추가.
		/// </summary>
		/// <param name="info"></param>
		public void  AddEventList(EventInfo[] info)
		{
			// Appends without removing duplicates; call ClearEventList before reloading.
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
			// The deadline is the server time now plus TSTime minutes, stored as ticks.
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
			int index = m_info.FindIndex(x => x.ID == _info.ID);
			if ( index > -1)
			{
				m_info[index] = _info;
			}
		}
		public bool GetEventInfo( eEventType _eventType , ref EventInfo _info)
		{
			// The caller's struct is reset to empty values first, so on a false return it never
			// keeps stale data.
			_info.ID = 0; 												
			_info.Type = eEventType.None; 									 											
			_info.RecvReward = 0;
			_info.RewardType = 0;
			_info.RewardValue = 0;
			_info.Spec = 0;
			_info.EndTimeTick = 0;
			_info.BeginTimeTick = 0;

			// Only the first event of the given type is returned.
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

			int index = m_info.FindIndex( x => x.ID == _id);
			if ( index > -1)
			{
				_info = m_info[index];
				return true;
			}
			return false;
		}

		/// <summary>
		/// 현재 시간과 비교해서 현재 진행중인 이벤트들.
		/// </summary>
		/// <returns></returns>
		public List<EventInfo> NowEventList()
		{
			// Attendance and login types are left out; an event is current only while it has not
			// ended and its reward is not yet claimed.
			List<EventInfo> info = m_info.FindAll(x => x.Type != eEventType.TSLogin &&
			                                      x.Type != eEventType.Attendance &&
			                                      x.Type != eEventType.Login &&
			                                      x.EndTimeTick > ServerTime.Now.Ticks && x.RecvReward == 0);
			return info;
		}

		public void SetLoginEventComplete()
		{
			// -1 means there is no pending login event, and the flags below are left as they are.
			if (cPersistData.Instance.loginEventID == -1)
			{
				return;
			}
			for (int i = 0; i < m_info.Count; ++i)
			{
				if (m_info[i].Type == eEventType.Login)
				{
                    // EventInfo is a value type, so the changed copy has to be written back into
                    // the list.
                    EventInfo temp = m_info[i];
                    temp.RecvReward = 1;
                    m_info[i] = temp; 
				}
			}
			cPersistData.Instance.bLoginEvent = false;
			cPersistData.Instance.loginEventID = -1;
		}
	}
}
