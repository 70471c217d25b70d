/*
 * Holds 64 common-event flags packed into a long, together with the time they were last saved, and
 * clears flags whose repeat period has passed. The constructor and UpdateSave both unpack the long
 * into a bit array and run SyncDateInfo, which SetEvent also runs before it writes. GetSaveData
 * and GetSaveTime pack the flags and the time back for saving. Event IDs are 1-based, so ID n maps
 * to bit n-1.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ZenriMex
{
    public class CommonEventSave
    {
        BitArray m_EventSave;
        DateTime m_SaveTime;

        public CommonEventSave(long saveData, long TimeTick)
        {
            // TimeTick is in DateTime ticks, the same unit GetSaveTime returns.
            m_SaveTime = new DateTime(TimeTick);
            // BitConverter gives 8 bytes here, so the array always holds 64 flags.
            byte[] bytes = BitConverter.GetBytes(saveData);
            m_EventSave = new BitArray(bytes);

            SyncDateInfo();
        }

        public void UpdateSave(long saveData, long TimeTick)
        {
            m_SaveTime = new DateTime(TimeTick);
            byte[] bytes = BitConverter.GetBytes(saveData);
            m_EventSave = new BitArray(bytes);

            SyncDateInfo();
        }

        public void SetEvent(int EventID, bool isOn)
        {
            // IDs above 64 are ignored. SyncDateInfo runs first so that expired flags are cleared
            // before the new value is written.
            if (m_EventSave.Length < EventID)
                return;

            SyncDateInfo();

            m_EventSave.Set(EventID - 1, isOn);
        }

        public bool IsActive(int EventID)
        {
            // An ID above 64 reads as inactive.
            if (m_EventSave.Length < EventID)
                return false;

            return m_EventSave.Get(EventID - 1);
        }

        public void SyncDateInfo()
        {
            // Runs at most once per server hour; an unchanged day and hour returns early.
            DateTime Nowtime = ServerTime.Now;
            if (Nowtime.DayOfYear == m_SaveTime.DayOfYear &&
                Nowtime.Year == m_SaveTime.Year && Nowtime.Hour == m_SaveTime.Hour)
                return;

            // Only common-type events are reset, and each event's SaveIndex is 1-based like the
            // event IDs.
            var EventList = TableData<TableEvent, DataEvent>.Instance.GetEvents(DataEvent.eType.Common);
            if (EventList == null)
                return;

            int saveIndex = 0;
            EventList.ForEach((DataEvent evt) => {
                saveIndex = evt.SaveIndex - 1;
                // Flags that are already off are left alone.
                if (m_EventSave[saveIndex] == false)
                    return;

                switch (evt.RepeatType)
                {
                    case DataEvent.eRepeatType.Repeat_Month:
                        if (m_SaveTime.Year < Nowtime.Year)
                            m_EventSave.Set(saveIndex, false);
                        if (m_SaveTime.Month < Nowtime.Month)
                            m_EventSave.Set(saveIndex, false);
                        break;
                    case DataEvent.eRepeatType.Repeat_Week:
                        if (m_SaveTime.Year < Nowtime.Year)
                            m_EventSave.Set(saveIndex, false);
                        if (m_SaveTime.Month < Nowtime.Month)
                            m_EventSave.Set(saveIndex, false);
                        {
                            // A week flag clears once the day gap reaches the number of days until
                            // Sunday after the saved weekday. Example: saved on a Wednesday
                            // (DayOfWeek 3) gives 7 - 3 = 4, so the flag clears from the following
                            // Sunday, four days later.
                            int betweenDay = Nowtime.DayOfYear - m_SaveTime.DayOfYear;
                            int lastDayofWeek = 7 - (int)m_SaveTime.DayOfWeek;
                            if (betweenDay >= lastDayofWeek)
                                m_EventSave.Set(saveIndex, false);
                        }
                        break;
                    // Day flags clear when the year or the day of year moves on.
                    case DataEvent.eRepeatType.Repeat_Day:
                        if (m_SaveTime.Year < Nowtime.Year)
                            m_EventSave.Set(saveIndex, false);
                        if (m_SaveTime.DayOfYear < Nowtime.DayOfYear)
                            m_EventSave.Set(saveIndex, false);
                        break;
                    // Hour flags clear when the year, the day of year or the hour moves on.
                    case DataEvent.eRepeatType.Repeat_Hour:
                        if (m_SaveTime.Year < Nowtime.Year)
                            m_EventSave.Set(saveIndex, false);
                        if (m_SaveTime.DayOfYear < Nowtime.DayOfYear)
                            m_EventSave.Set(saveIndex, false);
                        if (m_SaveTime.Hour < Nowtime.Hour)
                            m_EventSave.Set(saveIndex, false);
                        break;
                }

            });

            // The save time moves to now, so the same reset will not run again until the next
            // hour.
            m_SaveTime = Nowtime;
        }

        public long GetSaveData()
        {
            // Count is 64, so this makes a 64-byte array. CopyTo into a byte array packs eight flags
            // a byte, so the 64 flags fill its first 8 bytes, which ToInt64 reads.
            byte[] BitData = new byte[m_EventSave.Count];
            m_EventSave.CopyTo(BitData, 0);

            return BitConverter.ToInt64(BitData, 0);
        }

        public long GetSaveTime()
        {
            return m_SaveTime.Ticks;
        }
    }
}
