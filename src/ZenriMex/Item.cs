/*
 * Builds an item either from a server ItemInfo or from just a kind ID, filling its derived fields
 * once in the constructor through CalcStat. Equip state is held per deck as the wearing
 * character's OID, with 0 meaning unworn. Equiped and UnEquiped change it, and IsEnableEquip and
 * the check methods read it. Expiry is measured against ServerTime. CaclBaseStat adds the scaled
 * values into a caller's UserStatInfo.
 */
using System;
using ProtoData;

namespace ZenriMex
{
    /// <summary>
    /// An item's stats come from ItemProto by KindID. Only the OID, reinforce level, expiry and
    /// equip owners are per-instance.
    /// </summary>
    public class Item
    {
        ulong m_OID;
        int m_HP;
        short m_LUC;
        ushort m_ATK;
        ushort m_DEF;
        int m_KindID;
        int m_SellGold;
        eItemType m_Type;
        eItemOption m_Option;
        int m_EquipLvelv;
        byte m_Grade;
        int m_SetItemID;
        ulong m_EquipedChaOID;
        ulong m_PVPEquipedChaOID;
        byte m_Reinforce; //강화 단계
        /// <summary>
        /// DateTime.MaxValue means the item never expires. isExpireItem then stays false and
        /// expireRemainDays returns 0.
        /// </summary>
        DateTime m_ExpireTime = DateTime.MaxValue;
		
        public Item (ItemInfo Info)
        {
            m_OID = Info.m_OID;
            m_KindID = Info.m_KindID;
            m_Reinforce = Info.m_Reinforce;

            // An expiry tick of 0 means no expiry, so the MaxValue default is kept.
            if (Info.m_ExpireTimeTick != 0)
                m_ExpireTime = new DateTime(Info.m_ExpireTimeTick);

            CalcStat();
		}

		public Item (int kindID)
		{
			// A bare kind item has OID 0, reinforce level 0 (so its stats are not scaled) and no
			// expiry.
			m_OID = 0;
			m_KindID = kindID;
			
			CalcStat();
		}

		
        public ulong OID
		{
			get
			{
				return m_OID;
			}
		}

        public int KindID
        {
			get
			{
				return m_KindID;
			}
		}
		
        public int SellGold
        {
			get
			{
				return m_SellGold;
			}
		}
		
        public int EquipLevel
        {
			get
			{
				return m_EquipLvelv;
			}
		}
		
        public eItemType ItemType
        {
			get
			{
				return m_Type;
			}
		}
		
        public eItemOption optionType
        {
			get
			{
				return m_Option;
			}
		}
		
        public int HpValue
        {
			get
			{
				return m_HP;
			}
		}
		
        public short LucValue
        {
			get
			{
				return m_LUC;
			}
		}

        public ushort AtkValue
        {
			get
			{
				return m_ATK;
			}
		}

        public ushort DefValue
        {
			get
			{
				return m_DEF;
			}
		}

        public byte grade
        {
			get
			{
				return m_Grade;
			}
		}

        public ulong EquipedChaOID
        {
			get
			{
				return m_EquipedChaOID;
			}
		}

        public ulong PVPEquipedChaOID
        {
			get
			{
				return m_PVPEquipedChaOID;
			}
		}

        public bool isExpireItem
        {
			get
			{
				// The item counts as expired at the exact expiry moment.
				return m_ExpireTime <= ServerTime.Now;
			}
		}

        public int expireRemainDays
        {
			get
			{
                // Partial days round up: 1.2 days left gives 2. After expiry it gives 0 or a
                // negative count, for example −1.5 days gives −1.
                return (m_ExpireTime != DateTime.MaxValue) ? (int)Math.Ceiling((m_ExpireTime - ServerTime.Now).TotalDays) : 0;
			}
		}

        public int SetItemID
        {
			get
			{
				return m_SetItemID;
			}
		}

        public bool isEquiped
        {
            get
            {
                return m_EquipedChaOID != 0 || m_PVPEquipedChaOID != 0;
            }
        }
        
        public bool isEquipedMainSlot
        {
            get
            {
                // This compares the PVE owner with the main character's OID. An item worn by
                // another character gives false.
                return m_EquipedChaOID.Equals(ZenriMexMgr.MyUser.MainCharacter.OID);
            }
        }

        public bool isEquipedPvpSlot
        {
            get
            {
                return m_PVPEquipedChaOID.Equals(ZenriMexMgr.MyUser.MainCharacter.OID);
            }
        }

        /// <summary>
        /// The Item.txt row of this kind; null when the table has no such row.
        /// </summary>
        public DataItem TableData
        {
            get
            {
                return TableItem.Instance.Find(m_KindID);
            }
        }

        public byte Reinforce
        {
            get
            {
                return m_Reinforce;
            }
        }

        /// <summary>
        /// The highest reinforce level: the number of steps ItemReinforce lists for the item's
        /// grade.
        /// </summary>
        public byte FullReinforce
        {
            get
            {
                byte steps = 0;
                // Every byte level from 0 to 255 is tried, and the loop counts the levels that
                // have rows rather than taking the highest one. Rows for levels 1 to 5 give 5.
                for (int r = 0; r <= byte.MaxValue; r++)
                {
                    if (TableItemReinforce.Instance.GetInfo(m_Grade, (byte)r) != null)
                        steps++;
                }
                return steps;
            }
        }

        /// <summary>
        /// The value of the item's option stat (optionType); 0 for an item without an option.
        /// </summary>
        public int optionValue
        {
            get
            {
                switch (m_Option)
                {
                    // The stat value is read back from the field CalcStat filled for that option,
                    // including any reinforce scaling.
                    case eItemOption.ATK: return m_ATK;
                    case eItemOption.DEF: return m_DEF;
                    case eItemOption.HP: return m_HP;
                    case eItemOption.LUC: return m_LUC;
                }
                return 0;
            }
        }

        public bool isSetItem
        {
            get
            {
                return m_SetItemID > 0;
            }
        }

        /// <summary>
        /// Equipped by any character in the PVE deck (isEquipedMainSlot asks about the main
        /// character only).
        /// </summary>
        public bool isEquipedPve
        {
            get
            {
                return m_EquipedChaOID != 0;
            }
        }

        public bool isEquipedPvp
        {
            get
            {
                return m_PVPEquipedChaOID != 0;
            }
        }

        /// <summary>
        /// The equip slot the Item.txt row gives for this kind.
        /// </summary>
        public byte GetSlotNo()
        {
            return (byte)TableData.GetEquipSlot();
        }

        /// <summary>
        /// Whether some character wears the item in the given deck; other deck types give false.
        /// </summary>
        public bool isCharacterEquipCheck(eDeckType deckType)
        {
            switch (deckType)
            {
                case eDeckType.PVE: return m_EquipedChaOID != 0;
                case eDeckType.PVP: return m_PVPEquipedChaOID != 0;
            }
            return false;
        }

        /// <summary>
        /// Whether the character ChaOID wears the item in the given deck; other deck types give false.
        /// </summary>
        public bool isCharacterEquipCheck(eDeckType deckType, ulong ChaOID)
        {
            switch (deckType)
            {
                case eDeckType.PVE: return m_EquipedChaOID == ChaOID;
                case eDeckType.PVP: return m_PVPEquipedChaOID == ChaOID;
            }
            return false;
        }


        /// <summary>
        /// The copy keeps only OID, KindID and reinforce level. Expiry and equip state are dropped.
        /// </summary>
        public Item Clone()
        {
            return Clone(0);
        }

        /// <summary>
        /// A copy AddReinforce levels higher, to preview a reinforce.
        /// </summary>
        public Item Clone(int AddReinforce)
        {
            ItemInfo iInfo;
            iInfo.m_OID = this.m_OID;
            iInfo.m_KindID = this.m_KindID;
            iInfo.m_ExpireTimeTick = 0;
            // The new Item runs CalcStat at the raised level, so its stats show the reinforced
            // values. Levels above 255 wrap around in the byte cast.
            iInfo.m_Reinforce = (byte)(this.m_Reinforce + AddReinforce);
            return new Item(iInfo);
        }
        
        private void CalcStat()
        {
            ProtoData.ItemProtoInfo iInfo = ProtoData.ItemProto.GetItemInfo(m_KindID);
            if (iInfo != null)
            {
                m_SellGold = iInfo.m_SellGold;
                m_Type = (eItemType)iInfo.m_Type;
                m_EquipLvelv = iInfo.m_ItemLv;
                m_Grade = iInfo.m_Grade;
                m_SetItemID = iInfo.m_SetItemID;
                // Only the first option is read. An unknown option type leaves m_Option at its
                // default, and all four stats stay at 0.
                switch ((eItemOption)iInfo.m_Option1)
                {
                    case eItemOption.ATK: m_ATK = (ushort)iInfo.m_OptionVl1; m_Option = eItemOption.ATK; break;
                    case eItemOption.DEF: m_DEF = (ushort)iInfo.m_OptionVl1; m_Option = eItemOption.DEF; break;
                    case eItemOption.HP: m_HP = (int)iInfo.m_OptionVl1; m_Option = eItemOption.HP; break;
                    case eItemOption.LUC: m_LUC = (short)iInfo.m_OptionVl1; m_Option = eItemOption.LUC; break;
                }

                // A reinforced item's stat is scaled by the percent that ItemReinforce gives its
                // grade and level, as TableSummons.CalcStat does for summons: ATK 100 at 120 is 120.
                DataItemReinforce rInfo = (m_Reinforce > 0) ? TableItemReinforce.Instance.GetInfo(m_Grade, m_Reinforce) : null;
                if (rInfo != null)
                {
                    // Integer arithmetic drops the fraction: DEF 55 at a multiplier of 115 gives
                    // 6325 / 100 = 63.
                    m_ATK = (ushort)(m_ATK * rInfo.StatMulti_ATK / 100);
                    m_DEF = (ushort)(m_DEF * rInfo.StatMulti_DEF / 100);
                    m_HP = m_HP * rInfo.StatMulti_HP / 100;
                    m_LUC = (short)(m_LUC * rInfo.StatMulti_CRI / 100);
                }
            }
        }

        public void CaclBaseStat(ref UserStatInfo StatInfo)
        {
            // The unsigned ATK and DEF values are cast to short before they are added.
            StatInfo.m_ATK += (short)m_ATK;
            StatInfo.m_DEF += (short)m_DEF;
            StatInfo.m_HP += (int)m_HP;
            StatInfo.m_LUC += m_LUC;
        }

        public void CaclBaseStateByPassive(ref UserStatInfo Statinfo)
        {
            // The result depends only on KindID, so the reinforce level and equip state don't
            // change it.
            ProtoData.ItemProto.CaclBaseStat(m_KindID, ref Statinfo);
        }

        public bool IsEnableEquip(eCharacterrEquipSlot SlotNo, eCharacterKind ChaKind, eDeckType deckType)
        {
            // An item already worn in the asked deck is refused, even by the same character. For
            // other deck types this check is skipped.
            switch (deckType)
            {
                case eDeckType.PVE: if (m_EquipedChaOID != 0) return false; break;
                case eDeckType.PVP: if (m_PVPEquipedChaOID != 0) return false; break;
            }

            // The item type must match both the slot and the character class. A Wizard's SubWeapon
            // slot, for example, takes only MagicNote. Ring, earring and necklace slots accept any
            // class.
            switch (SlotNo)
            {
                case eCharacterrEquipSlot.Weapon:
                    switch (ChaKind)
                    {
                        case eCharacterKind.Fighter: if (m_Type == eItemType.Sword) return true; break;
                        case eCharacterKind.Wizard: if (m_Type == eItemType.Staff) return true; break;
                        case eCharacterKind.Archer: if (m_Type == eItemType.Bow) return true; break;
                    }
                    break;
                case eCharacterrEquipSlot.Armor:
                    switch (ChaKind)
                    {
                        case eCharacterKind.Fighter: if (m_Type == eItemType.Armor) return true; break;
                        case eCharacterKind.Archer: if (m_Type == eItemType.LeatherArmor) return true; break;
                        case eCharacterKind.Wizard: if (m_Type == eItemType.Robe) return true; break;
                    }
                    break;
                case eCharacterrEquipSlot.SubWeapon:
                    switch (ChaKind)
                    {
                        case eCharacterKind.Fighter: if (m_Type == eItemType.Shield) return true; break;
                        case eCharacterKind.Wizard: if (m_Type == eItemType.MagicNote) return true; break;
                        case eCharacterKind.Archer: if (m_Type == eItemType.Quiver) return true; break;
                    }
                    break;
                case eCharacterrEquipSlot.Ring: if (m_Type == eItemType.Ring) return true; break;
                case eCharacterrEquipSlot.Erring: if (m_Type == eItemType.Erring) return true; break;
                case eCharacterrEquipSlot.Necklace: if (m_Type == eItemType.Necklace) return true; break;
                case eCharacterrEquipSlot.Costume:
                    switch (ChaKind)
                    {
                        case eCharacterKind.Fighter: if (m_Type == eItemType.Costume_Fighter) return true; break;
                        case eCharacterKind.Wizard: if (m_Type == eItemType.Costume_Wizard) return true; break;
                        case eCharacterKind.Archer: if (m_Type == eItemType.Costume_Archer) return true; break;
                    }
                    break;
            }
            return false;
        }

        public void Equiped(ulong MomChaOID, eDeckType deckType)
        {
            // OID 0 is ignored, so 0 keeps meaning unworn. A non-zero OID replaces any earlier
            // owner in that deck.
            if (MomChaOID == 0)
                return;
            switch (deckType)
            {
                case eDeckType.PVE: m_EquipedChaOID = MomChaOID; break;
                case eDeckType.PVP: m_PVPEquipedChaOID = MomChaOID; break;
            }
        }

        public void UnEquiped(ulong MomChaOID, eDeckType deckType)
        {
            switch (deckType)
            {
                // The slot is cleared only if this character is the one wearing the item, so an
                // unequip for a different character does nothing.
                case eDeckType.PVE: if (m_EquipedChaOID == MomChaOID) m_EquipedChaOID = 0; break;
                case eDeckType.PVP: if (m_PVPEquipedChaOID == MomChaOID) m_PVPEquipedChaOID = 0; break;
            }
        }
    }
}
