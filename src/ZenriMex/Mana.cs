/*
 * Tracks the player's mana, tickets and mana regeneration countdown, and decides whether they
 * cover the cost of entering a game mode. IsEnableJoinResource sends Week and ScenarioGame to the
 * mana check, and boss, guerilla, PVE and PVP modes to the ticket check. It checks WAVE against
 * BalanceProto.WaveTokenRes directly. Costs come from ProtoData tables through GetUseMana and
 * GetUseTicket. The countdown is kept as a remaining tick count plus the ServerTime.Now at which
 * it was set, so RemainRegenTime shrinks as server time passes without further updates.
 */
using System;

namespace ZenriMex
{
    public class Mana
    {
        /// <summary>
        /// The starting values of 5 are overwritten by the constructor.
        /// </summary>
        short m_CurMana = 5;
        short m_CurTicket = 5;

        DateTime m_UpdateManaTime;
        long m_RemainGenTicks;

        short m_UserLevel = 1;

        //==========================================================================================
        public Mana(long AddTimeTick, short CurMana, short CurTicket, short UserLevel)
        {
            // SetRemainGenTick runs last, so the countdown is stamped with the server time of
            // construction.
            m_UserLevel = UserLevel;
            m_CurTicket = CurTicket;
            m_CurMana = CurMana;
            SetRemainGenTick(AddTimeTick);
        }

        public short CurMana
        {
            get { return m_CurMana; }
            set { m_CurMana = value; }
        }

        public short CurTicket
        {
            get { return m_CurTicket; }
            set { m_CurTicket = value; }
        }

        public short MaxMana
        {
            // Read from the level table on every access, so a LevelChanged call takes effect at
            // once.
            get { return ProtoData.UserLevelProto.GetMP(m_UserLevel); }
        }
        public TimeSpan RemainRegenTime
        {
            get
            {
                // These are TimeSpan ticks of 100 ns. 600,000,000 ticks is 60 s, so a countdown
                // set 20 s ago returns 40 s, and the result turns negative once the regen time has
                // passed.
                TimeSpan remainTime = new TimeSpan(m_RemainGenTicks);
                DateTime RegenTime = m_UpdateManaTime + remainTime;

                return RegenTime - ServerTime.Now;
            }
        }

        public void SetRemainGenTick(long RemainGenTicks)
        {
            // Call this with each new remaining count, because the stored time is the base the
            // countdown is measured from.
            m_UpdateManaTime = ServerTime.Now;
            m_RemainGenTicks = RemainGenTicks;
        }

        //--------------------------------------------------
        #region //레벨 체크
        public void LevelChanged(short Level)
        {
            m_UserLevel = Level;
        }
        #endregion

        //--------------------------------------------------
        #region //UI에서 사용할 함수 리소스 조건 체크
        public bool IsEnableJoinResource(eGameOpenType OpenType, short ID, eGameDifficultyType diffType = eGameDifficultyType.None)
        {
            // Any mode not listed below returns false.
            switch (OpenType)
            {
                case eGameOpenType.Week:
                case eGameOpenType.ScenarioGame:
                    return IsEnableJoinMana(OpenType, ID, diffType);
                case eGameOpenType.BossGame:
				case eGameOpenType.GuerillaMulti:
				case eGameOpenType.GuerillaBoss:
				case eGameOpenType.PVE:
				case eGameOpenType.PVP:
                    return IsEnableJoinTicket(OpenType, ID, diffType);
                case eGameOpenType.WAVE:
					// WAVE is checked here rather than through IsEnableJoinMana, which returns
					// false for every mode except Week and ScenarioGame.
					if (m_CurMana >= ProtoData.BalanceProto.WaveTokenRes)
					{
						return true;
					}
					break;
            }
            return false;
        }
        #endregion

        //--------------------------------------------------
        #region //UI에서 사용할 함수 리소스 조건 체크
        bool IsEnableJoinMana(eGameOpenType OpenType, short ActNo, eGameDifficultyType diffType)
        {
			// Fails when the cost is above the held mana or when the mode is not one of the two
			// mana modes.
			if (GetUseMana(OpenType, ActNo, diffType) > CurMana
				|| (OpenType != eGameOpenType.Week && OpenType != eGameOpenType.ScenarioGame))
			{
				return false;
			}

			return true;
        }

        bool IsEnableJoinTicket(eGameOpenType OpenType, short BossID, eGameDifficultyType diffType)
        {
            // A cost above the held tickets fails before the mode is checked, and modes outside
            // the list below fail even when affordable.
            if (GetUseTicket(OpenType, BossID, diffType) > CurTicket)
                return false;

			switch(OpenType)
			{
			case eGameOpenType.BossGame:
			case eGameOpenType.GuerillaMulti:
			case eGameOpenType.GuerillaBoss:
			case eGameOpenType.PVE:
			case eGameOpenType.PVP:
				break;
			default:
				return false;
			}
			return true;
        }

        short GetUseMana(eGameOpenType type, short ActNo, eGameDifficultyType diffType)
        {
            short ReturnMana = 0;

            switch (type)
            {
                case eGameOpenType.ScenarioGame:
					ReturnMana = ProtoData.ActLockupProto.GetUseMana(ActNo, diffType);
                    break;
                case eGameOpenType.Week:
					ProtoData.MultiDungeonInfo[] MDGInfo = ProtoData.MultiDungeonProto.GetWeekMultiDGsInfo();
					// Each dungeon overwrites the result, so the last entry's m_NeedMP is used. An
					// empty array leaves the cost at 0.
					foreach (ProtoData.MultiDungeonInfo dungeonInfo in MDGInfo)
					{
						ReturnMana = (short)dungeonInfo.m_NeedMP;
					}
                    break;
                case eGameOpenType.WAVE:
                    ReturnMana =(short)ProtoData.BalanceProto.WaveTokenRes;
                    break;
                default:
                    ReturnMana = 0;
                    break;
            }

            return ReturnMana;
        }

        /// <summary>
        /// Modes without a case cost 0 tickets.
        /// </summary>
        public short GetUseTicket(eGameOpenType type, short BossID = 0, eGameDifficultyType diffType = eGameDifficultyType.None)
        {
            short NeedTicket = 0;

            switch (type)
            {
                case eGameOpenType.BossGame:
					ProtoData.BossBTLInfo btlInfo = ProtoData.BossBTLProto.GetBossBTLInfo(BossID, diffType);
					// The cost counts only when the returned entry's m_Type equals the requested
					// difficulty. Otherwise it stays 0, and any ticket count passes the check.
					if(btlInfo!=null && btlInfo.m_Type == (byte)diffType)
					{
						NeedTicket = btlInfo.m_NeedTicket;
					}
                    break;
                case eGameOpenType.PVE:
                	ProtoData.PveGenProtoInfo info = ProtoData.PveGenProto.GetPveProtoInfo(BossID);
					if(info!=null)
					{
						// PVE takes its ticket cost from the entry's m_NeedMana field. An unknown
						// ID costs 0.
						NeedTicket = info.m_NeedMana;
					}
                    break;
                case eGameOpenType.PVP:
					// 전략대전 한 판에 티켓 2장 (InAdventurePvpItem 과 같다)
					NeedTicket = 2;
                    break;
                case eGameOpenType.GuerillaMulti:
                case eGameOpenType.GuerillaBoss:
					// 열린 게릴라 던전의 티켓 (NHPopup_DungeonViewGuerilla 와 같다)
					NeedTicket = (short)ArdorServer.MyUser.evnetList.guerillaDg.NeedTicket;
                    break;
                default:
                    NeedTicket = 0;
                    break;
            }
            return NeedTicket;
        }
        #endregion
    }
}
