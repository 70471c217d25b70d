/*
 * Holds one player character: its kind, two parallel equipment arrays and two summons decks, one
 * set for PVE and one for PVP, picked everywhere by eDeckType. Equip and unequip calls update the
 * slot array and tell the Item through Equiped/UnEquiped, passing this character's OID. UpdateStat
 * clears m_StatInfo and runs CaclBaseStat, which folds in the chosen deck, summons, passives,
 * leader skill, equipment, set effects and gemstones before deriving DPS and defence points.
 * StatInfo and GetStat therefore reflect only the last UpdateStat call. Level and name come from
 * the attached User when one is set, otherwise from m_StatInfo.
 */
namespace ZenriMex
{
	using System.Collections.Generic;

	public class Character
	{
		// Character 기본 정보
		private ulong m_OID           = 0;
		private eCharacterKind m_KindID;

		// 인벤토리를 대신함
		private Item[] m_EquipSlot =  new Item[(int)eCharacterrEquipSlot.End];
		//전략대전
		private Item[] m_PVPEquipSlot = new Item[(int)eCharacterrEquipSlot.End];
		// 소환수 덱
		private SummonsDeck m_SummonsDeck;

		// 전략덱
		private SummonsDeck m_PVPSummonsDeck;

		/// <summary>
		/// The constructor does not create it and Clone does not copy it, so it stays null until
		/// the setter assigns it.
		/// </summary>
		private SummonsDeck	m_TutorialBackupDeck;

		// 캐릭터를 가진 유저 (이름, 레벨), UpdateStat 이 채우는 능력치
		private User m_User;
		private UserStatInfo m_StatInfo = new UserStatInfo();

		public enum eStat
		{
			ATK,
			DEF,
			HP,
			CRI,
			BattlePoint,
		}

		public Character(CharacterInfo Info)
		{
			this.m_OID     = Info.m_OID      ;
			this.m_KindID = (eCharacterKind)(Info.m_KindID);

			// Both decks are built from the character OID; the PVP one is the PVPSummonsDeck
			// subtype.
			this.m_SummonsDeck = new SummonsDeck(m_OID); 

			m_PVPSummonsDeck  = new PVPSummonsDeck(m_OID); 
		}


		public ulong OID
		{
			get { return this.m_OID; }
		}

		public eCharacterKind KindID
		{
			get { return this.m_KindID; }
		}

		// Character 의 소환수 덱  정보
		public SummonsDeck summonsDeck
		{
			get { return this.m_SummonsDeck; }
		}

		// Character 의 전략대전 소환수 덱  정보
		public SummonsDeck PVPsummonsDeck
		{
			get { return this.m_PVPSummonsDeck; }
		}

		public SummonsDeck TutorialBackupDeck
		{
			get{return this.m_TutorialBackupDeck;}
			set{this.m_TutorialBackupDeck = value;}
		}

		// Character 의 장비 슬롯 정보
		public Item[] ItemEquipSlots
		{
			get { return this.m_EquipSlot; }
		}

		public Item[] ItemEquipSlotsPvp
		{
			get{ return this.m_PVPEquipSlot;}
		}

		public User user
		{
			get { return this.m_User; }
			set { this.m_User = value; }
		}

		// UpdateStat 으로 계산한 능력치
		public UserStatInfo StatInfo
		{
			get { return this.m_StatInfo; }
		}

		// 캐릭터 레벨은 유저 레벨
		public short Level
		{
			// Without a User the level falls back to whatever m_StatInfo holds, such as the value
			// written by the last UpdateStat.
			get { return (m_User != null) ? m_User.Level : m_StatInfo.m_Level; }
		}

		public string GetUserName()
		{
			return (m_User != null) ? m_User.Name : m_StatInfo.m_NickName;
		}

		public short GetUserLevel()
		{
			return Level;
		}

		public string GetStrName()
		{
			switch (m_KindID)
			{
			case eCharacterKind.Fighter:	return TextLoader.Get(eCommon.WARRIOR_NAME);
			case eCharacterKind.Wizard:		return TextLoader.Get(eCommon.WIZARD_NAME);
			case eCharacterKind.Archer:		return TextLoader.Get(eCommon.ARCHER_NAME);
			}
			// Kinds other than the three listed give an empty string.
			return string.Empty;
		}

		// 캐릭터 액티브 스킬 (PCASkill) 의 이름, 그 레벨에서 열린 스킬의 설명
		public string GetStrSkillName()
		{
			// The active skill row is found by kind and current level, and its A_Skill_1_ID is
			// then resolved in the summons skill table; a miss at either step yields an empty
			// string.
			DataPCASkill data = TableData<TablePCASkill, DataPCASkill>.Instance.Find(m_KindID, Level);
			DataSummonsSkill skill = (data == null) ? null : TableData<TableSummonsSkill, DataSummonsSkill>.Instance.Find(data.A_Skill_1_ID);
			return (skill == null) ? string.Empty : skill.GetStrName();
		}

		public string GetStrSkillDesc(int level)
		{
			DataPCASkill data = TableData<TablePCASkill, DataPCASkill>.Instance.Find(m_KindID, level);
			return (data == null) ? string.Empty : TextLoader.Get(Files.SkillText, data.SkillText);
		}

		// 아이템 슬롯에 표시하는, 장착한 캐릭터 종류 (글자 아이콘 표가 없어 종류 이름)
		public string GetStrKindIconInSlot()
		{
			return GetStrName();
		}

		// 코스튬 슬롯 아이템의 의상 이름, 없으면 빈 문자열
		public string costumeName
		{
			get
			{
				// costumeID 0 means the costume slot is empty, so no table lookup is made.
				DataItem data = (costumeID == 0) ? null : TableItem.Instance.Find(costumeID);
				return (data == null || data.m_CostumeName == null) ? string.Empty : data.m_CostumeName;
			}
		}

		// dir (1 / -1) 만큼 다음 캐릭터 종류, Fighter ~ Archer 를 돈다
		public eCharacterKind GetNextCharacterType(int dir)
		{
			// Maps kind v to ((v-1+dir) mod count)+1, so results stay between 1 and End-1. For the
			// last kind with dir 1 the remainder is 0 and wraps to 1. For kind 1 with dir -1 the
			// -1 becomes count-1, giving End-1.
			int count = (int)eCharacterKind.End - 1;
			int next = ((int)m_KindID - 1 + dir) % count;
			if (next < 0)
				next += count;
			return (eCharacterKind)(next + 1);
		}

		// 능력치를 다시 계산한다
		public void UpdateStat(eDeckType deckType = eDeckType.PVE)
		{
			// Level is read before Clear because, without a User, it comes from m_StatInfo itself.
			short level = Level;
			m_StatInfo.Clear();
			m_StatInfo.m_KindID = (byte)m_KindID;
			m_StatInfo.m_Level = level;
			if (m_User != null)
				m_StatInfo.m_NickName = m_User.Name;
			CaclBaseStat(ref m_StatInfo, level, deckType);
		}

		private SummonsDeck GetDeck(eDeckType deckType)
		{
			// Any deck type other than PVP selects the PVE deck.
			return (deckType == eDeckType.PVP) ? m_PVPSummonsDeck : m_SummonsDeck;
		}

		public bool IsEquippedSummons(Summons summons, eDeckType deckType)
		{
			return summons != null && GetDeck(deckType).IsEquiped(summons.OID);
		}

		// 덱의 모든 슬롯에 소환수가 있다
		public bool IsFullEquipedSummons(eDeckType deckType)
		{
			SummonsDeck deck = GetDeck(deckType);
			// Checks every index up to eSummonsDeckIndex.End; a single empty slot makes the result
			// false.
			for (byte i = 0; i < (byte)eSummonsDeckIndex.End; i++)
			{
				if (deck.IsEmptySlot(i))
					return false;
			}
			return true;
		}

		// User.IsEnableEquipSummons 의 결과 (0 이면 장착 가능)
		public byte IsEnableEquipSummons(Summons summons, byte SlotNo, eDeckType deckType)
		{
			// A null summons returns 2 without asking the user; every other code comes from
			// User.IsEnableEquipSummons.
			if (summons == null)
				return 2;
			return m_User.IsEnableEquipSummons(summons.OID, m_OID, SlotNo, deckType);
		}

		// 장착중인 current 를 choice 로 바꿀 수 있는지, User.IsSwapSummons 의 결과
		public byte IsSwapSummons(Summons current, Summons choice, eDeckType deckType)
		{
			if (choice == null)
				return 1;
			// current is located in the chosen deck's SummonSlot list. A null choice returns 1,
			// and a current that is null or not in that deck returns 3. Only after that is User
			// consulted with the slot index found here.
			int slot = (current == null) ? -1 : GetDeck(deckType).SummonSlot.IndexOf(current);
			if (slot < 0)
				return 3;
			return m_User.IsSwapSummons(choice.OID, current.OID, m_OID, (byte)slot, deckType);
		}

		public int GetStat(eStat stat)
		{
			switch (stat)
			{
			case eStat.ATK:			return (int)m_StatInfo.ATK;
			case eStat.DEF:			return (int)m_StatInfo.DEF;
			case eStat.HP:			return (int)m_StatInfo.HP;
			case eStat.CRI:			return (int)m_StatInfo.CRI;
			case eStat.BattlePoint:	return (int)m_StatInfo.m_BattlePower;
			}
			return 0;
		}

		public int costumeID
		{
			// Slot 0 is the costume slot, and 0 means nothing is equipped there.
			get{return this.m_EquipSlot[0]==null?(int)0:this.m_EquipSlot[0].KindID;}            
		}

		public int costumePvpID
		{
			get{return this.m_PVPEquipSlot[0]== null? (int)0 : this.m_PVPEquipSlot[0].KindID;		}
		}

		// this Character를 Clone 화 한다
		public Character Clone()
		{
			CharacterInfo Info;
			// The clone gets OID 0 and shares the same User reference. It starts with a fresh
			// UserStatInfo, and each equipped item is copied with Item.Clone.
			Info.m_OID     = (ulong)0;
			Info.m_KindID = (byte)this.m_KindID;
			Character target = new Character(Info);
			target.m_User = this.m_User;
			for (int i = 0; i < (int)eCharacterrEquipSlot.End; i++)
			{
				if(this.m_EquipSlot[i] != null)
					target.m_EquipSlot[i] = this.m_EquipSlot[i].Clone();
				if(this.m_PVPEquipSlot[i] != null)
					target.m_PVPEquipSlot[i] = this.m_PVPEquipSlot[i].Clone();

			}
			
			// These replace the decks the clone's constructor built, so the clone carries
			// SummonsDeck copies rather than empty decks.
			target.m_SummonsDeck = this.m_SummonsDeck.Clone();
			target.m_PVPSummonsDeck = this.m_PVPSummonsDeck.Clone();
			return target;
		}
		
		public void EquipItem(Item item, byte SlotNo, eDeckType deckType)
		{
			// A slot at or past End, or a null item, makes the call do nothing.
			if ( SlotNo < (byte)eCharacterrEquipSlot.End && item != null)
			{
				Item[] slot = null;

				switch (deckType)
				{
				case eDeckType.PVE:{slot = m_EquipSlot;} break;
				case eDeckType.PVP:{slot = m_PVPEquipSlot;} break;					
				}

				// The previous occupant is told it is unequipped before it is overwritten, which
				// keeps each Item's equipped state in step with the array.
				if( slot[SlotNo] != null)
				{ 
					slot[SlotNo].UnEquiped( m_OID,deckType );	
				}

				slot[SlotNo] = item;
				item.Equiped( m_OID , deckType);
			}

		}

		public void UnEquipItem(ulong ItemOID, byte SlotNo, eDeckType deckType)
		{
			// Passing End as the slot means "find it by item OID". If the item is not found, End
			// comes back and nothing is done.
			if (SlotNo == (byte)eCharacterrEquipSlot.End)
			{
				SlotNo = (byte)FindEquipSlot(ItemOID, deckType);
				if (SlotNo == (byte)eCharacterrEquipSlot.End)
					return;
			}

			Item item = null;
			switch (deckType)
			{
			// The slot is emptied before the removed item is notified.
			case eDeckType.PVE:{item = m_EquipSlot[SlotNo]; m_EquipSlot[SlotNo] = null;} break;
			case eDeckType.PVP:{item = m_PVPEquipSlot[SlotNo]; m_PVPEquipSlot[SlotNo] = null; } break;
			}

			if ( item != null)
			{
				item.UnEquiped( m_OID, deckType );	
			}

		}

		private eCharacterrEquipSlot FindEquipSlot(ulong ItemOID , eDeckType deckType )
		{

			Item[] slot = null;
			
			switch (deckType)
			{
				case eDeckType.PVE:{slot = m_EquipSlot;} break;
				case eDeckType.PVP:{slot = m_PVPEquipSlot;} break;
					
			}

			if (slot != null)
			{
				for (int i=0; i < (int)eCharacterrEquipSlot.End; i++)
				{
					// Returns the first slot whose item OID matches; End means no slot holds it.
					if (slot[i] != null && slot[i].OID == ItemOID)
						return (eCharacterrEquipSlot)i;
					

				}
			}
			
			return eCharacterrEquipSlot.End;
		}

		public bool IsEnableEquipItem(Item i, byte SlotNo , eDeckType deckType)
		{

			// Skill orbs are refused for every slot.
			if (i.ItemType == eItemType.SkillOrb)
				return false;

			if (SlotNo < (byte)eCharacterrEquipSlot.End)
			{
				//현재 착용중인 것
				Item item = null;
				
				switch (deckType)
				{
				case eDeckType.PVE:{item = m_EquipSlot[SlotNo];} break;
				case eDeckType.PVP:{item = m_PVPEquipSlot[SlotNo];} break;					
				}
				// Equipping the item already in that slot returns false; otherwise the item
				// decides by slot, character kind and deck type.
				if ( item == null || item.OID != i.OID)
				{
					if ( i.IsEnableEquip( (eCharacterrEquipSlot)(SlotNo), m_KindID , deckType))
						return true;
				}
				
			}


			return false;
		}

		public bool IsEnableUnEuqipItem(ulong ItemOID, byte SlotNo, eDeckType deckType)
		{
			Item item = null;
			switch (deckType)
			{
			case eDeckType.PVE:{item = m_EquipSlot[SlotNo];} break;
			case eDeckType.PVP:{item = m_PVPEquipSlot[SlotNo];} break;
			}


			// True only when the given slot holds an item with exactly this OID.
			if (item != null && item.OID == ItemOID)
				return true;

			return false;
		}
	
		// Item, Summons Status 산출한 결과를 취합해서 CharacterInfo.BaseStatus에 세팅한다.
		public void CaclBaseStat(ref UserStatInfo StatInfo, short UserLevel ,eDeckType deckType= eDeckType.PVE )
		{
			// Contributions are applied in a fixed order: deck totals (which also hand back the
			// gemstones applied near the end), summons kinds and skill levels, PC passive by
			// level, leader skill, equipment base stats, equipment passives, set bonuses, then
			// gemstone buffs. The DPS and defence points are derived last from the totals.
			System.Collections.Generic.List<Gemstone> buffGemstones = null;
			//덱 타입에 따라 소환수 정보 변환
			if( deckType == eDeckType.PVE )
				summonsDeck.CaclBaseStat( ref StatInfo , out buffGemstones ); // 소환수
			else
			{
				PVPsummonsDeck.CaclBaseStat( ref StatInfo , out buffGemstones ); // 소환수
			}

			for (byte i = 0; i < (byte)eSummonsDeckIndex.End; i++ )
			{
				Summons sum=null;
				if( deckType == eDeckType.PVE )
					sum = summonsDeck.GetSummons(i);
				else
					sum = PVPsummonsDeck.GetSummons(i);


				if ( sum != null)
				{
					// Only filled deck slots write m_SummonsID and m_SummonsSkillLv; for empty
					// slots those arrays keep whatever they already held.
					StatInfo.m_SummonsID[i] = sum.KindID;
					StatInfo.m_SummonsSkillLv[i] = sum.skillLevel;
				}
			}
				
			ProtoData.PCPSkillProto.CaclBaseStat( ref StatInfo , UserLevel ); //Pc파시브

			//리더 스킬
			if (deckType == eDeckType.PVE)
			{
				if (summonsDeck.LeaderSummons != null)
					summonsDeck.LeaderSummons.CaclBaseStatByLeaderSkill(ref StatInfo);
			}
			else if (PVPsummonsDeck.LeaderSummons != null)
			{
				PVPsummonsDeck.LeaderSummons.CaclBaseStatByLeaderSkill(ref StatInfo);
			}

			//*셋트 파시브 스킬 계산 아이템이 장비되어 있는경우에만//콜로세움 장비 계산 다름

			Dictionary<int, int>	setItemCountList = new Dictionary<int, int>();
			// i2 packs equipped item kinds into consecutive entries, so an m_EquipItem index
			// differs from the slot index whenever an earlier slot is empty.
			int i2 =0;
			//장비 스텟 계산
			foreach( Item item in (deckType == eDeckType.PVE? m_EquipSlot : m_PVPEquipSlot ) )
			{

				if (item != null)
				{
					item.CaclBaseStat(ref StatInfo);
					StatInfo.m_EquipItem[i2] = item.KindID;//아이템의 기본정보.
					i2++;
					
					//셋트 아이템 갯수 정리
					if (setItemCountList.ContainsKey(item.SetItemID))
						setItemCountList[item.SetItemID] += 1;
					else
						setItemCountList.Add(item.SetItemID, 1);
					
				}
			}




			// A second pass runs the item passives only after every item's base stats have been
			// added.
			foreach( Item item in (deckType == eDeckType.PVE? m_EquipSlot : m_PVPEquipSlot ) )
			{

				if (item != null)
				{
					item.CaclBaseStateByPassive(ref StatInfo);
				}
				
			}
			
			
			//셋트효과 갯수에 따른 스킬 목록
			List<int> setItemSkillIDs = new List<int>();
			// Each set ID, together with its equipped piece count, asks SetItemProto for the
			// effect IDs reached, and these all accumulate in one list.
			foreach (var setItem in setItemCountList)
			{
				ProtoData.SetItemProto.GetSetEffectIDList(setItem.Key, setItem.Value, ref setItemSkillIDs);
			}
			
			//효과 계산
			foreach (var skillid in setItemSkillIDs)
			{
				ProtoData.SummonsBFSkillProto.CaclStatByPassive( skillid , ref StatInfo );
			}
			
			
			//젬스톤
			foreach (Gemstone gemstone in buffGemstones)
			{
				if (gemstone != null)
				{
					gemstone.CaclBaseStatByBuffs( ref StatInfo );
				}
   			}

			//Calculate DPS & DEF_POINT
			float underATK = (float)StatInfo.m_ATK + (float)StatInfo.m_ATK * ((float)StatInfo.m_LUC / 1000f);
			float overATK = (float)System.Math.Ceiling((double)(underATK * (0.8f + 0.8f * ((float)StatInfo.m_LUC / 10000f))));
			float AvgATK = (underATK + overATK) / 2f;
			float AtkSpeed = 1 - ((float)StatInfo.m_AtkSpeed / 10000.0f);
			float Cri = 1 + ((20f * (float)StatInfo.m_LUC / (1000f + (float)StatInfo.m_LUC * 1.25f)) + (float)StatInfo.m_Cri);
			float CriAvgATKDmg= StatInfo.m_AddCriDMG + AvgATK * (StatInfo.m_AddCriDMGPer / 10000.0f);
			// Worked example with m_ATK 200 and every other input 0: underATK 200, overATK
			// ceil(160) = 160, AvgATK 180, AtkSpeed 1, Cri 1, CriAvgATKDmg 0. DPS is then
			// (180*0.99 + 180*0.01*1.5) / 10 = 18.09.
			StatInfo.m_DPSPoint = (float)System.Math.Round((AvgATK * (1 / AtkSpeed) * ((100 - Cri) / 100) + (AvgATK + CriAvgATKDmg) * (1 / AtkSpeed) * (Cri / 100) * 1.5f) / 10.0f , 2);
			// DEFPoint is added to, not assigned. It combines HP, DEF, lifesteal scaled by the DPS
			// just computed, and HP-weighted resurrection, so the DPS line must run first.
			StatInfo.m_DEFPoint += ((float)StatInfo.m_HP * 0.2f) + ((int)StatInfo.m_DEF / 2);
			StatInfo.m_DEFPoint += StatInfo.m_DPSPoint * StatInfo.m_BloodSucking / 10000.0f / 3.0f;
			StatInfo.m_DEFPoint += (float)StatInfo.m_DEF + ((int)StatInfo.m_HP * StatInfo.m_Resurrection / 2.0f / 10000.0f);
		}




		// 덱 정보 스왑
		public void SwapDeck(SummonsDeck deckInfo, eDeckType deckType = eDeckType.PVE)
		{
			// Replaces the deck reference without copying or notifying any summons; any type other
			// than PVE swaps the PVP deck.
			if (deckType == eDeckType.PVE)
				m_SummonsDeck = deckInfo;
			else
				m_PVPSummonsDeck = deckInfo;
				
		}



		//전략대전 장비 초기화
		public void ClearPVPItemEquip()
		{
			// Each equipped PVP item is told it is unequipped before the whole array is nulled in
			// one step.
			foreach (Item item in m_PVPEquipSlot)
			{
				if( item != null)
				{
					item.UnEquiped( m_OID,eDeckType.PVP );	
				}
			}

			System.Array.Clear(m_PVPEquipSlot, 0 , m_PVPEquipSlot.Length);
		}

		public void GetGemstoneList(ref List<Gemstone> GemstoneInfoList,eDeckType DeckType)
		{
			// Appends to the caller's list in deck slot order and does not clear it first; empty
			// slots are skipped.
			for(byte i=0; i<(byte)eSummonsDeckIndex.End; i++)
			{
				Summons summons = null;

				switch (DeckType)
				{
					case eDeckType.PVE : {summons = m_SummonsDeck.GetSummons(i);}break;
					case eDeckType.PVP: { summons = m_PVPSummonsDeck.GetSummons(i);} break;
				}

				if(summons != null)
					summons.GetGemstoneList(ref GemstoneInfoList);
			}
		}
		
	} // Character
}
