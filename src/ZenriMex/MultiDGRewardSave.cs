/*
 * Remembers when each reward was last received, keyed by weekNo, multiSW and ActNo packed into one
 * long. InitSave rebuilds the map from saved records and UpdateRewarSave overwrites one entry.
 * CanRecvReward refuses a key whose stored time is at most one day before the local clock.
 */
using System;
using System.Collections.Generic;





namespace ZenriMex
{
    public class MultiDGRewardSave
    {
        private Dictionary<long, DateTime> m_SaveMap = new Dictionary<long, DateTime>();
        
        public MultiDGRewardSave() 
        { 

        }
        
        public void InitSave(MultiDGRewardSaveInfo[] multiDGRewardSaveInfo)
        {
            m_SaveMap.Clear();

            foreach (var info in multiDGRewardSaveInfo)
            {
                DateTime d = new DateTime(info.m_RewadedTick);
                // Dictionary.Add throws if two records pack to the same key, which leaves the map
                // only partly rebuilt.
                m_SaveMap.Add(MakeKey(info.m_WeekNo, info.m_MultiSW, info.m_ActNo), d);
            }
        }

        /// <summary>
        /// weekNo fills bits 48-55, multiSW bits 32-39 and ActNo the low 32 bits. The uint cast
        /// keeps a negative ActNo from sign-extending over the upper fields. Example: 3, 1, 5 gives
        /// 0x0003000100000005.
        /// </summary>
        private long MakeKey(Byte weekNo, Byte multiSW, int ActNo)
        {
            long key = 0;
            key |= (long)weekNo << 48;
            key |= (long)multiSW << 32;
            key |= (uint)ActNo;

            return key;
        }

        public bool CanRecvReward(Byte weekNo, byte multiSW, int ActNo)
        {
            long key = MakeKey(weekNo, multiSW, ActNo);
            DateTime d;
            if (m_SaveMap.TryGetValue(key, out d))
            {
                // Example: a reward stored 20 hours ago gives 0.83 days and returns false. One
                // stored 30 hours ago gives 1.25 days and returns true. A stored time in the
                // future gives a negative span and also returns false.
                if ((DateTime.Now - d).TotalDays <= 1)
                {
                    return false;
                }
            }

            return true;
        }

        public void UpdateRewarSave(Byte weekNo, byte multiSW, int ActNo, long tick)
        {
            long key = MakeKey(weekNo, multiSW, ActNo);

            m_SaveMap.Remove(key);
            m_SaveMap.Add(key, new DateTime(tick));
        }
    }
}
