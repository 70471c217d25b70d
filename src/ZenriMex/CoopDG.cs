/*
 * Tracks co-op dungeon reservations and clears per day, and works out each listed dungeon's
 * reservation state. Reservations are stored per sub index as bit arrays keyed by day of month;
 * clears are one 120-bit array per day. DoRefreshList replaces the list of reservable open-time
 * rows from the table, and GetStateReserve combines that list with the reservation and clear data.
 * OnReserveTimer walks the list and starts a timer for each cancelable slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZenriMex;

namespace ZenriMex
{
    /// <summary>
    /// 협동던전 데이터 처리 정보
    /// </summary>
    public class CoopDG
    {
        // 예약정보
        public class DGReserveInfo
        {
            /// <summary>
            /// Keyed by day of month only, so the same key comes back the next month.
            /// </summary>
            Dictionary<int, BitArray> daysData = new Dictionary<int,BitArray>();
            public Dictionary<int, BitArray> DaysData { get { return daysData; } }

            public void SetToday(byte idx, byte[] Today)
            {
                // The byte array becomes eight bits per byte, and GetReserveIdx reads bit id-1 as
                // the reservation of dungeon id.
                BitArray SubIDXData = new BitArray(Today);
                // Replaces any earlier data stored for today's day of month.
                int keyDay = ServerTime.Now.Day;

                if (DaysData.ContainsKey(keyDay))
                    DaysData[keyDay] = SubIDXData;
                else
                    DaysData.Add(keyDay, SubIDXData);
            }

            public void SetTomorrow(byte idx, byte[] Tomorrow)
            {
                BitArray SubIDXData = new BitArray(Tomorrow);
                // Tomorrow's key is the day of month one day ahead, so on a month's last day it is
                // 1.
                int keyDay = ServerTime.Now.AddDays(1d).Day;

                if (DaysData.ContainsKey(keyDay))
                    DaysData[keyDay] = SubIDXData;
                else
                    daysData.Add(keyDay, SubIDXData);
            }
        }

        // 클리어 정보 (던전ID별 클리어 정보)
        public class DGClearInfo
        {
            Dictionary<int, BitArray> daysData = new Dictionary<int,BitArray>();
            public Dictionary<int, BitArray> DaysData { get { return daysData; } }

            public void SetData(int id)
            {
                int keyDay = ServerTime.Now.Day;                              // 현재 날짜
                // Each call adds to the day's data, so every dungeon cleared that
                // day stays marked. The ID must be below 120.
                BitArray todayData = daysData.ContainsKey(keyDay) ? daysData[keyDay] : new BitArray( 120 );   // 던전ID

                todayData.Set(id, true);        // id의 값을 true 처리 한다.

                if (daysData.ContainsKey(keyDay))
                    daysData[keyDay] = todayData;
                else
                    daysData.Add(keyDay, todayData);
            }
        }

        /// <summary>
        /// One reservation record per sub index, created on first use by the setters below.
        /// </summary>
        Dictionary<byte /* subIDX*/, DGReserveInfo> m_ReserveData = new Dictionary<byte, DGReserveInfo>();
        DGClearInfo m_ClearData = new DGClearInfo();    // 던전이 클리어 되었는지 확인하기 위한 정보.

        /// <summary>
        /// Null until DoRefreshList runs. OnReserveTimer, isOpened and GetStateReserve read it
        /// without a check, so DoRefreshList must run first.
        /// </summary>
        List<DataCoopDGOpenTime> m_CoopDGList;
        public List<DataCoopDGOpenTime> CoopDGList { get { return m_CoopDGList; } } // 공개


        public void SetTodayReserveData(byte idx, byte[] todayData)
        {
            DGReserveInfo dgreserveInfo;

            // Creates the record for this sub index the first time it is seen.
            if (m_ReserveData.TryGetValue(idx, out dgreserveInfo) == false)
            {
                dgreserveInfo = new DGReserveInfo();
                m_ReserveData.Add(idx, dgreserveInfo);
            }

            dgreserveInfo.SetToday(idx, todayData);
        }

        public void SetTomorrowReserveData(byte idx, byte[] tomorrowData)
        {
            DGReserveInfo dgreserveInfo;

            if (m_ReserveData.TryGetValue(idx, out dgreserveInfo) == false)
            {
                dgreserveInfo = new DGReserveInfo();
                m_ReserveData.Add(idx, dgreserveInfo);
            }

            dgreserveInfo.SetTomorrow(idx, tomorrowData);
        }

        /// <summary>
        /// 던전 아이디로 클리어 설정.
        /// </summary>
        /// <param name="id"></param>
        public void SetClearData( int id)
        {
            m_ClearData.SetData(id);
        }

        /// <summary>
        /// 던전 아이디가 클리어 되었는지 확인
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool IsCleard( int id, int day)
        {
            BitArray dayData;
            bool bIsClear = false;

            // A day with no clear data reads as not cleared; otherwise bit id of that day's array
            // is returned.
            if (m_ClearData.DaysData.TryGetValue(day, out dayData))
                bIsClear = dayData.Get(id);

            return bIsClear;
        }

        /// <summary>
        /// 던전ID에 대한 예약된 던전 IDX 획득, 예약 안되어있으면 -1
        /// </summary>
        /// <param name="id">DataID </param>
        /// <returns>IDX 0~1 or -1(예약안됨)</returns>
        public int GetReserveIdx( int id, int day)
        {
            // Checks sub index 0, then 1, and returns the first that has bit id-1 set for the day,
            // so 0 wins when both are set.
            for (int i = 0; i <= 1; ++i)
            {
                DGReserveInfo dgreserveInfo;

                if (m_ReserveData.TryGetValue((byte)i, out dgreserveInfo))
                {
                    BitArray dayData;
                    bool bIsReserve = false;
                    if (dgreserveInfo.DaysData.TryGetValue(day, out dayData))
                        bIsReserve = dayData.Get(id-1);

                    if (bIsReserve)
                        return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// 협동던전 종류에 한해 리스트 업데이트 한다.
        /// </summary>
        /// <returns></returns>
        public bool DoRefreshList()
        {
            List<DataCoopDGOpenTime> list = TableData<TableCoopDGOpenTime, DataCoopDGOpenTime>.Instance.GetReserveableList();
            
            // The list is kept when it has the same count and neither list has rows missing from
            // the other, as compared by Except's default equality. Any difference replaces the
            // list and returns true.
            if (CoopDGList != null && list.Count == CoopDGList.Count && list.Except(CoopDGList).Any() == false && CoopDGList.Except(list).Any() == false)
                return false;
            
            m_CoopDGList = list;
            return true;
        }

        public List<int> RefIDXList(DataCoopDGOpenTime.EnumMultiDGType eDgType)
        {
            // Returns indices into CoopDGList, not IDs. NONE selects every entry, and null comes
            // back when the list is empty or not yet loaded.
            if (CoopDGList == null || CoopDGList.Count == 0)
                return null;
            List<int> Templist = new List<int>();
            int refDataType = (int)eDgType;
            for (int i = 0; i < CoopDGList.Count; i++)
            {
                if ( eDgType == DataCoopDGOpenTime.EnumMultiDGType.E_MULTI_TYPE_NONE
                    || refDataType == CoopDGList[i].DoungenType)
                {
                    Templist.Add(i);
                }
            }
            return Templist;
        }

        /// <summary>
        /// 협동던전 예약 타이머
        /// </summary>
        public void OnReserveTimer()
        {
            // Every dungeon of every list entry is checked, and a cancelable state, meaning this
            // sub index holds the reservation, starts a reservation timer for it.
            for (int i = 0, cnt = CoopDGList.Count; i < cnt; ++i)
            {
                DataCoopDGOpenTime dataCoop = CoopDGList[i];
                for (int j = 0, dungeonCnt = dataCoop.DungeonIDs.Length; j < dungeonCnt; j++)
                {
                    bool block = false;
                    CoopDGReserveState state = GetStateReserve(i, j, out block);
                    if (state == CoopDGReserveState.E_STATE_CANCELABLE)
                    {
                        NHTimerMgr.Instance.MultiReserveTimer(dataCoop.openDate, dataCoop.ID, j);
                    }
                }
            }
        }

        /// <summary>
        /// 동시 IDX 속 subIDX가 오픈 되었는지?
        /// </summary>
        /// <param name="IDX"></param>
        /// <param name="subIDX"></param>
        /// <returns></returns>
        public bool isOpened(int IDX, int subIDX)
        {
            var info = CoopDGList[IDX];
            return info.IsOpened(subIDX);
        }

        /// <summary>
        /// 인덱스에 해당 동시IDX 협동던전의 상태 찾기 ( 블락 : 예약되어서 플레이 안됨.
        /// </summary>
        /// <param name="block"></param>
        /// <returns></returns>
        public CoopDGReserveState GetStateReserve(int IDX, int subIDX, out bool block)
        {
            // block starts false, and an index past the end of the list returns NONE.
            block = false;
            if (CoopDGList.Count <= IDX)
            {
                return CoopDGReserveState.E_STATE_NONE;
            }

            var info = CoopDGList[IDX];

            DateTime dtNow = ServerTime.Now;
            DateTime dtOpen = info.openDate;

            // Slots that are not open yet are blocked; the checks below can also block.
            block = !isOpened(IDX, subIDX);
            CoopDGReserveState result = CoopDGReserveState.E_STATE_NONE;
            // 예약 상태 검토
            if (info.IsReserveable())       // 예약 할수 있는 타입만.
            {
                result = CoopDGReserveState.E_STATE_RESERVEABLE;

                // The reservation lookup uses the day of the open date, not today's.
                int temp = GetReserveIdx(info.ID, dtOpen.Day);
                if (temp != -1)     // 예약됨.
                {
                    // If this sub index holds the reservation, the state becomes cancelable. If
                    // the other sub index holds it, this slot stays reservable but is blocked.
                    if (temp == subIDX)
                        result = CoopDGReserveState.E_STATE_CANCELABLE;
                    else
                        block = true;
                }
            }
            else
            {
                // Entries that cannot be reserved are playable, but blocked when not playable now
                // or already cleared on the open date's day.
                result = CoopDGReserveState.E_STATE_PLAYABLE;

                if ( !info.IsPlayable() || IsCleard(info.ID, dtOpen.Day) )
                {
                    block = true;
                    return result;
                }
            }

            return result;
        }
    }

}
