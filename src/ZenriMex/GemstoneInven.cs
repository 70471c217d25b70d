/*
 * Holds the player's gemstones by OID, together with a slot capacity given at construction. The
 * initial load goes through InitList. Gems gained later through AddGemstones are also noted as
 * new, so the UI can mark them. That list of new gems stays until OpendGemstoneUI clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenriMex
{
    public class GemstoneInven
    {
        short m_InvenCnt;
        Dictionary<ulong, Gemstone> m_GemstoneMap = new Dictionary<ulong, Gemstone>();

        /// <summary>
        /// Holds the OIDs of gems added since the gemstone UI was last opened. Deleting a gem does
        /// not take its OID off this list.
        /// </summary>
        List<ulong> m_NewGemstoneUOIDList = new List<ulong>();

        public GemstoneInven(short InvenCnt)
        {
            m_InvenCnt = InvenCnt;
        }

		public List<Gemstone> gemStoneList
		{
			get
			{
				return m_GemstoneMap.Values.ToList();
			}
		}
		
        public bool canMakeInvenCount
        {
            get
            {
                // True only with more than 3 free slots. With a capacity of 50, holding 46 gives
                // true and holding 47 gives false.
                return ((m_InvenCnt - m_GemstoneMap.Count) > 3 ? true : false);
            }
        }
        
        public int fullCount
        {
            get
            {
                return m_InvenCnt;
            }
        }

        public int itemCount
        {
            get
            {
                return m_GemstoneMap.Count;
            }
        }

        public bool IsFull
        {
            get
            {
                return (itemCount >=fullCount);
            }
        }

        public bool isAddedGemstone
        {
            get
            {
                return m_NewGemstoneUOIDList.Count > 0;
            }
        }


        public void InitList(GemstoneInfo[] Infos)
        {
            foreach (GemstoneInfo info in Infos )
            {
                // The initial load does not mark gems as new.
                AddGemStone(info);
            }
        }

        public Gemstone FindGemstone(ulong OID)
        {
            Gemstone gem;
            if (m_GemstoneMap.TryGetValue(OID, out gem))
                return gem;
            return null;
        }

        public void AddGemstones(GemstoneInfo[] gemInfos)
        {
            foreach (GemstoneInfo info in gemInfos)
            {
                AddGemStone(info);
                // Every gem from this call is marked new. Dictionary.Add in AddGemStone throws on
                // an OID that is already held.
                m_NewGemstoneUOIDList.Add(info.m_OID);
            }
        }

        private void AddGemStone(GemstoneInfo Info)
        {
            Gemstone taItem = new Gemstone(Info);
            if (taItem != null)
                m_GemstoneMap.Add(taItem.OID, taItem);
        }

        public void DeleteGemstone(ulong srcGemOID)
        {
            m_GemstoneMap.Remove(srcGemOID);
        }

        public void OpendGemstoneUI()
        {
            // Clears every new mark when the gemstone UI is opened.
            m_NewGemstoneUOIDList.Clear();
        }
        
        public bool IsNewGemstone (ulong OID)
        {
            return m_NewGemstoneUOIDList.Contains(OID);
        }
    }
}
