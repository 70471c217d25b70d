/*
 * Represents one friend entry built from a BaseFriendInfo: identity, the friend's summons rebuilt
 * as a Summons object, PVE stage progress, and three timestamps. The time-based properties compare
 * those timestamps with ServerTime.Now. They give a one-day cooldown for playing together and for
 * sending friend points, and a fourteen-day threshold after the last login. The setters replace a
 * timestamp from a raw tick count, so the cooldown properties change as soon as a new time is
 * stored.
 */
namespace ZenriMex
{
	using System;

	public class Friend
	{

		//-----------------------------------------------------------------
		// 친구 기본 정보
		private bool m_bOnLine = false;		
        private DateTime m_PlayWithTime;
        private DateTime m_SendFPointTime;
		
		// 접속종료 시간 2주 후 삭제
		protected DateTime m_LoginTime;		
 
		private readonly ulong			m_UserOID				= 0;
		public  readonly string			m_Name					= string.Empty;
        private readonly int m_SummonsID;
        private readonly int m_SummonsExp;
        private readonly Int16 m_SummonsReinforce, m_SummonsSkillUp;
        protected Summons m_FriendSummons;

        private readonly Int16 m_PVEStageNo;
        private readonly Int16 m_PVEClearTime;

		public Friend(BaseFriendInfo Info)
		{
			this.m_UserOID = Info.m_FriendOID;
			this.m_Name = Info.m_Name;
			
			this.m_SummonsID = Info.m_SummonsID;
            m_SummonsExp = Info.m_SummonsExp;
            m_SummonsReinforce = Info.m_SummonsReinforce;
            m_SummonsSkillUp = Info.m_SummonsSkillUp;

            m_PlayWithTime = new DateTime(Info.m_PlayWithTimeTick);
            m_SendFPointTime = new DateTime(Info.m_SendFPointTimeTick);

            m_LoginTime = new DateTime(Info.m_LoginTimeTick);

            // The summons is given the friend's user OID through OID, which works because
            // m_UserOID is assigned above.
            SummonsInfo sumInfo = new SummonsInfo();
            sumInfo.m_OID = OID;
            sumInfo.m_KindID = m_SummonsID;
            sumInfo.m_Exp = m_SummonsExp;
            sumInfo.m_Reinforce = m_SummonsReinforce;
            sumInfo.m_SkillUpPoint = m_SummonsSkillUp;
            m_FriendSummons = new Summons(sumInfo);

            m_PVEStageNo = Info.m_PVEStageNo;
            m_PVEClearTime = Info.m_PVEClearTime;
		}

        #region Properties

        public ulong OID
        {
            get { return this.m_UserOID; }
        }


        public bool IsOnline
        {
            get { return this.m_bOnLine; }
        }



        public Summons friendSummons
        {
            get { return this.m_FriendSummons; }
        }

        public Int16 level
        {
            // Falls back to level 1 when there is no summons.
            get { return m_FriendSummons == null ? (Int16)1 : m_FriendSummons.Level; }
        }



        public Int16 PveStateNo
        {
            get { return this.m_PVEStageNo; }
        }

        public Int16 PVEClearTime
        {
            get { return this.m_PVEClearTime; }
        }

        public DateTime PlayWithTime
        {
            get { return this.m_PlayWithTime; }
        }

        public bool isSleeping
        {
            get
            {
                // Fourteen days or more since m_LoginTime counts as sleeping.
                if (ServerTime.Now - m_LoginTime >= new TimeSpan(14, 0, 0, 0))
                    return true;
                else
                    return false;
            }
        }

		public virtual bool isPlayWith
        {
			get { 
                // True once a full day has passed since the last play together; a tick of 0 is
                // year 1, so it is true at once.
                if ((ServerTime.Now - m_PlayWithTime).Ticks >= TimeSpan.TicksPerDay)
					return true;
				else
					return false;
				}
        }

        public System.Int64 SendFPointTick
        {
            // A send six hours ago leaves 18 hours' worth of ticks; the value turns negative once
            // the day is over, when isSendFPoint becomes true.
            get { return TimeSpan.TicksPerDay - (ServerTime.Now - m_SendFPointTime).Ticks; }
        }
        //하트 보내기 가능 시간
        public virtual System.Boolean isSendFPoint
        {
            get
            {
                if ((ServerTime.Now - m_SendFPointTime).Ticks >= TimeSpan.TicksPerDay)
                    return true;
                else
                    return false;
            }
        }
		#endregion
        
        // 친구의 온라인 정보를 세팅한다.
        public void SetOnLine(bool bOnline)
        {
            m_bOnLine = bOnline;
        }

        public virtual void SetPlayWithTime(long UpdateTimeTikc)
        {
            m_PlayWithTime = new DateTime(UpdateTimeTikc);
        }

        public void SetSendFpointTime(long UpdateTimeTick)
        {
            m_SendFPointTime = new DateTime(UpdateTimeTick);
        }

        public void SetLoginTime(Int64 Ticks)
        {
            m_LoginTime = new DateTime(Ticks);
        }

	}//Friend
}//zenrimex
