/*
 * Holds the player's items by OID, within a slot count that SetInvenCount can change. Items from a
 * bulk load are stored quietly. Items that arrive through AddItem are also marked new in one of
 * two lists, one for costumes and one for other items. Each list is cleared when its UI opens.
 * Lookups return the shared Item objects.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ProtoData;

namespace ZenriMex
{
    public class Inventory
    {
        short m_InvenCnt;
        Dictionary<ulong, Item> m_ItemMap = new Dictionary<ulong, Item>();
        List<ulong> m_NewItemUOIDList = new List<ulong>();

        /// <summary>
        /// Costume types have their own new marks, so the costume UI and the item UI each clear
        /// only their own.
        /// </summary>
        List<ulong> m_NewCostumeUOIDList = new List<ulong>();

        public Inventory(short InvenCnt)
        {
            m_InvenCnt = InvenCnt;
        }

        public bool IsFull
        {
            get
            {
                return (m_ItemMap.Count >= m_InvenCnt);
            }
        }

        public bool isInventoryMax
        {
            get
            {
                return IsFull;
            }
        }

        public int ItemCnt
        {
            get
            {
                return m_ItemMap.Count;
            }
        }


        public int InvenFullCnt
        {
            get
            {
                return m_InvenCnt;
            }
        }

		public int EmptyCnt
		{
			get
			{
				// This goes negative if SetInvenCount lowers the capacity below the number of
				// items held.
				return m_InvenCnt - ItemCnt;
			}
		}
		
        public List<Item> itemList
		{
			get
			{
                return m_ItemMap.Values.ToList();
			}
		}
		
        public short invenCount
        {
            get
            {
                return m_InvenCnt;
            }
        }

        public bool isAddedItem
        {
            get
            {
                return m_NewItemUOIDList.Count > 0;
            }
        }

        public bool isAddedCostume
        {
            get
            {
                return m_NewCostumeUOIDList.Count > 0;
            }
        }

        public void AddItemList(ItemInfo[] InfoList)
        {
            for (int i = 0, cnt = InfoList.Length; i < cnt; i++)
            {
                ItemInfo TInfo = InfoList[i];
                Item taItem = new Item(TInfo);
                if (taItem != null)
                {
                    // A bulk load marks nothing as new. Dictionary.Add throws on an OID that is
                    // already present.
                    m_ItemMap.Add(taItem.OID, taItem);
                }
            }
        }

        public bool AddItem(Item i)
        {
            if (i == null)
                return false;
            // An item with the same OID is replaced instead of causing an exception.
            m_ItemMap.Remove(i.OID);
            m_ItemMap.Add(i.OID, i);

            // The remove-then-add keeps each OID once in its new list and moves it to the end.
            if (i.ItemType == eItemType.Costume_Archer || i.ItemType == eItemType.Costume_Fighter || i.ItemType == eItemType.Costume_Wizard)
            {
                m_NewCostumeUOIDList.Remove(i.OID);
                m_NewCostumeUOIDList.Add(i.OID);
            }
            else
            {
                m_NewItemUOIDList.Remove(i.OID);
                m_NewItemUOIDList.Add(i.OID);
            }

            return true;
        }

        public void DelItem(ulong ItemOID)
        {
            // Only the map changes. A new mark for this OID stays until the matching UI-open call
            // clears it.
            if (m_ItemMap.ContainsKey(ItemOID))
                m_ItemMap.Remove(ItemOID);
        }

        public Item FindItem(ulong OID)
        {
            Item taItem = null;
            if( m_ItemMap.TryGetValue(OID, out taItem) )
                return taItem;
            return null;
        }

        /// <summary>
        /// An item of this kind that some character wears in the given deck, or null.
        /// </summary>
        public Item isEquipItem(int KindID, eDeckType deckType)
        {
            // Returns the first match in dictionary order when several items of one kind are worn.
            foreach (Item taItem in m_ItemMap.Values)
            {
                if (taItem.KindID == KindID && taItem.isCharacterEquipCheck(deckType))
                    return taItem;
            }
            return null;
        }

        public void SetInvenCount(short Cnt)
        {
            m_InvenCnt = Cnt;
        }

        public bool isNewItem(ulong OID)
        {
            return m_NewItemUOIDList.Contains(OID);
        }


        public bool isNewCostume(ulong OID)
        {
            return m_NewCostumeUOIDList.Contains(OID);
        }

        public void OpendItemUI()
        {
            m_NewItemUOIDList.Clear();
        }

        public void OpendCostumeUI()
        {
            m_NewCostumeUOIDList.Clear();
        }

        public short GetInvenBuyCount(short ClearActNo)
        {
            short tCount = 0;
            if (ClearActNo < 9)
            {
                // The count is the slots above the base, divided by 4 with integer division. With
                // 34 slots: act below 9 gives (34 − 26) / 4 + 1 = 3, and act 9 or higher gives (34
                // − 30) / 4 + 1 = 2.
                tCount = (short)((m_InvenCnt - 26) / 4);
            }
            else
                tCount = (short)((m_InvenCnt - 26 - 4) / 4);
            return (short)(tCount + 1);
        }
        
    }
}
