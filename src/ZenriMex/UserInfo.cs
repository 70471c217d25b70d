using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ZenriMex {
	/// <summary>
	/// 소환수 인스턴스 클래스
	/// </summary>
	public class Summons {
		private ulong m_OID;
		private int m_KindID;
		private short m_Level;
		private int m_Exp;
		private int m_SkillID;
		private int m_HP;
		private ushort m_ATK;
		private ushort m_DEF;
		private short m_LUC;
		private byte m_Rank;
		private short m_ReinforcePoint;
		private byte m_MaxReinforce; //최대 강화치
		private byte m_SkillLv = 1;
		private short m_SkillUpPoint;
		private int m_LeaderSkill;
		private eCharacterKind m_SummonsCharKind;
		private HashSet<ulong> m_EquipedChaSet = new HashSet<ulong>(); //소환수를 장착하고 있는 캐릭터들의 OID
		private HashSet<ulong> m_PVPEquipedChaSet = new HashSet<ulong>(); //소환수를 장착하고 있는 캐릭터들의 OID(PVP덱에 장착) 
		private BitArray m_GemSlotOpen; //젬스톤 슬롯 오픈 비트
		private Gemstone[] m_GemstoneEquipSlot = new Gemstone[3];//최대3개 장착가능

		private int m_Intimacy;
		private int m_MaxIntimacy = int.MaxValue;
		private byte m_BaseMaxLv = 1;
		private eElement m_Element;

		/// <summary>
		/// 소환수 생성
		/// </summary>
		public Summons(SummonsInfo Info) {
			m_OID = Info.m_OID;

			m_KindID = Info.m_KindID;
			m_Exp = Info.m_Exp;
			m_ReinforcePoint = Info.m_Reinforce;
			m_MaxReinforce = Info.m_MaxReinforce;
			m_SkillUpPoint = Info.m_SkillUpPoint;
			m_Intimacy = Info.m_Intimacy;

			// The single byte sets at most eight slot bits; only bits 0..2 are ever read, one per
			// gem slot.
			BitArray GemSlotOpen = new BitArray(new byte[] { Info.m_GemSlot }); ;
			m_GemSlotOpen = GemSlotOpen;

			//레벨은 참조되는빈도가 높아 매번 검사 하지 않도록 메모리에 저장
			m_Level = ProtoData.UserLevelProto.CaclLevel(Info.m_Exp);
			
			//Kind에 따라서 달라지는 다른 변수들도 여기에서 칵쿨타입 저장
			ProtoData.SummonsProtoInfo si = ProtoData.SummonsProto.GetSummonsInfo(m_KindID);
			if (si != null) {
				m_SummonsCharKind = (eCharacterKind)si.Type;
				m_Rank = si.Rank;
				m_LeaderSkill = si.LeaderSkill;
				// The level derived from Exp is capped at the kind's base max level, so extra Exp
				// does not raise stats past it.
				if (m_Level > si.BaseMaxLv) m_Level = si.BaseMaxLv;
				m_BaseMaxLv = si.BaseMaxLv;
				m_Element = (eElement)si.Element;
				// CaclSkillLv takes the skill point by ref and may rewrite m_SkillUpPoint, so the
				// stored point can differ from Info.m_SkillUpPoint.
				m_SkillLv = ProtoData.SummonsSkillUpProto.CaclSkillLv(ref m_SkillUpPoint, m_Rank, m_MaxReinforce);

				ProtoData.FshipProtoInfo fshipInfo = ProtoData.FshipListProto.GetInfo(m_Rank);
				// Without friendship data for this rank, m_MaxIntimacy stays int.MaxValue and
				// IntimacyPer stays near zero.
				if (fshipInfo != null) {
					m_MaxIntimacy = fshipInfo.m_MaxIntimayPoint;
				}
			}

			//현재 레벨과 강화포인트에 따른 스텟을 구한다.
			ProtoData.SummonsProto.CalcStat(m_KindID, m_Level, m_ReinforcePoint, m_MaxReinforce, eCharacterKind.None, out m_HP, out m_ATK, out m_DEF, out m_LUC);
		}

		public ulong OID { get { return m_OID; } }
		public int KindID { get { return m_KindID; } }
		public Int16 Level { get { return m_Level; } }
		public int Exp { get { return m_Exp; } }
		public int SkillID { get { return m_SkillID; } }
		public int HP { get { return m_HP; } }
		public ushort ATK { get { return m_ATK; } }
		public ushort DEF { get { return m_DEF; } }
		public Int16 LUC { get { return m_LUC; } }
		public byte Rank { get { return m_Rank; } }
		/// <summary>
		/// The Summons.txt row of this kind; null when the table has no such row.
		/// </summary>
		public DataSummons tableData { get { return TableSummons.Instance.Find(m_KindID); } }
		/// <summary>
		/// The kind's base max level, the cap of Level.
		/// </summary>
		public int FullLv { get { return m_BaseMaxLv; } }
		public Int16 CRI { get { return m_LUC; } } //치명(LUC)
		public bool isRepresent { get { return ArdorServer.MyUser.GetMainSummonChkec(m_OID); } } //대표 소환수
		/// <summary>
		/// Special summons (reinforce, exp, skill-up, fusion material) per the table's SpecialType.
		/// </summary>
		public bool IsSpecialType { get { DataSummons data = tableData; return data != null && data.SpecialType != eSpecialType.None; } }
		public bool isNew { get; set; } //뽑기에서 처음 얻은 종류

		public bool IsEnableFusion { //진화 가능 여부
			// Fusion needs (Rank + 2) * 15 reinforce points; for example Rank 1 needs 45.
			get { return m_ReinforcePoint >= ((m_Rank + 2) * 15) ? true : false; }
		}

		public Int16 ReinforcePoint { get { return m_ReinforcePoint; } }
		/// <summary>
		/// Every 15 reinforce points make one reinforce level; 44 points give level 2.
		/// </summary>
		public byte ReinforceLevel { get { return (byte)(m_ReinforcePoint / 15); } }
		public byte maxReinforce { get { return m_MaxReinforce; } }
		public bool bEquiped { get { return (m_EquipedChaSet.Count > 0 || m_PVPEquipedChaSet.Count > 0) ; } }

		public int leaderSkill { get { return m_LeaderSkill; } }
		public Int16 fullReinforcePoint { get { return (Int16)((maxReinforce + m_Rank + 2) * 15); } }
		public byte fullReinforce { get { return (byte)(maxReinforce + m_Rank + 2); } }

		public UInt64[] equipedChaOIDs { get { return m_EquipedChaSet.ToArray(); } }
		public UInt64[] PVPEquipedChaOIDs { get { return m_PVPEquipedChaSet.ToArray(); } }
		public Int16 skillLevelPoint { get { return m_SkillUpPoint; } }
		public byte skillLevel { get { return m_SkillLv; } }
		public int fullSkillLv { get { return m_Rank + 2; } }
		public int nextSkillLv { get { return skillLevel < maxSkillLevel ? skillLevel + 1 : skillLevel; } }
		public eElement element { get { return m_Element; } }
		public Gemstone[] GemStoneSlot { get { return m_GemstoneEquipSlot; } }
		/// <summary>
		/// A negative intimacy marks an already claimed reward and reads as 100 percent; for
		/// example 50 of 200 gives 25.
		/// </summary>
		public float IntimacyPer { get { return (m_Intimacy >= 0) ? (m_Intimacy / (float)m_MaxIntimacy * 100.0f) : 100; } }
		public Int16 maxSkillLVPoint {
			get { return ProtoData.SummonsSkillUpProto.GetMaxSkillPoint(m_Rank, m_MaxReinforce); }
		}
		public byte maxSkillLevel {
			get { return ProtoData.SummonsSkillUpProto.ConvertToSkillLevel(maxSkillLVPoint); }
		}
		public bool isFullReinforce {
			get { if (m_ReinforcePoint >= ((maxReinforce + m_Rank + 2) * 15)) return true; return false; }
		}

		/// <summary>
		/// Only the main character's OID counts here; equips on other characters are ignored.
		/// </summary>
		public bool isEquipedInMainDeck { get { return m_EquipedChaSet.Contains(ZenriMexMgr.MyUser.MainCharacter.OID); } }
		public bool isEquipedInPvpDeck { get { return m_PVPEquipedChaSet.Contains(ZenriMexMgr.MyUser.MainCharacter.OID); } }
		/// <summary>
		/// Packs the slot bits back into one byte so Clone can rebuild the same open slots.
		/// </summary>
		private byte curGemOpenSlotBit { get { Byte[] buff = new Byte[1]; m_GemSlotOpen.CopyTo(buff, 0); return buff[0]; } }
		public string SkillName() { return tableData.GetStrSkillName(); }
		public string SkillDesc(bool bClassSkill) { return tableData.GetStrSkillDesc(m_SkillLv, bClassSkill); }
		public string NextSkillDecs(bool bClassSkill) { return tableData.GetStrSkillDesc(nextSkillLv, bClassSkill); }

		/// <summary>
		/// Whether the character wears this summons in its deck of the given type; other deck types
		/// give false.
		/// </summary>
		public bool isCharacterEquipCheck(eDeckType deckType, Character character) {
			switch (deckType) {
			case eDeckType.PVE: return m_EquipedChaSet.Contains(character.OID);
			case eDeckType.PVP: return m_PVPEquipedChaSet.Contains(character.OID);
			}
			return false;
		}
		public bool isMaxSkillUp { get { return m_SkillUpPoint < ProtoData.SummonsSkillUpProto.GetMaxSkillPoint(m_Rank, m_MaxReinforce) ? false : true; } }

		/// <summary>
		/// 장착하고 있는 젬스톤 OID 리스트 반환
		/// </summary>
		public List<UInt64> equipGemsontOIDs {
			get {
				List<UInt64> buff = new List<ulong>();
				foreach (Gemstone gem in m_GemstoneEquipSlot) {
					if (gem != null) buff.Add(gem.OID);
				}
				return buff;
			}
		}

		/// <summary>
		/// The copy is rebuilt from the stored values, so equip sets and gem slots are not carried
		/// over and start empty.
		/// </summary>
		public Summons Clone() {
			SummonsInfo info = new SummonsInfo();
			info.m_OID = m_OID;
			info.m_KindID = m_KindID;
			info.m_Exp = m_Exp;
			info.m_Reinforce = m_ReinforcePoint;
			info.m_MaxReinforce = m_MaxReinforce;
			info.m_SkillUpPoint = m_SkillUpPoint;
			info.m_Intimacy = m_Intimacy;
			info.m_GemSlot = curGemOpenSlotBit;

			Summons newSem = new Summons(info);
			return newSem;
		}

		/// <summary>
		/// Stats are recomputed only when the capped level changes; Exp and intimacy are always
		/// stored.
		/// </summary>
		public void SetLevel(int Exp, int Intimacy) {
			Int16 Lvl = ProtoData.UserLevelProto.CaclLevel(Exp);
			//기본 최대 레벨 검사
			if (Lvl > m_BaseMaxLv) Lvl = m_BaseMaxLv;

			//레벨에 따른 스텟 다시 계산
			if (m_Level != Lvl) {
				ProtoData.SummonsProto.CalcStat(m_KindID, Lvl, m_ReinforcePoint, m_MaxReinforce, eCharacterKind.None, out m_HP, out m_ATK, out m_DEF, out m_LUC);
			}

			m_Level = Lvl;
			m_Exp = Exp;
			m_Intimacy = Intimacy;
		}

		public void Reinforce(Int16 ReinforcePoint) {
			// Stats are recomputed only when points rise; a lower value is stored without
			// recalculating, so stats keep the higher value.
			if (m_ReinforcePoint < ReinforcePoint) {
				ProtoData.SummonsProto.CalcStat(m_KindID, m_Level, ReinforcePoint, m_MaxReinforce, eCharacterKind.None, out m_HP, out m_ATK, out m_DEF, out m_LUC);
			}
			m_ReinforcePoint=ReinforcePoint;
		}

		/// <summary>
		/// Stats and skill level are not recomputed here.
		/// </summary>
		public void MaxReinforce(byte ReinforcePoint) {
			m_MaxReinforce = ReinforcePoint;
		}

		/// <summary>
		/// Sets the shown skill level only; the skill points stay as they are.
		/// </summary>
		public void SetSkillLevel(byte SkillLv) {
			m_SkillLv = SkillLv;
		}

		/// <summary>
		/// 소환수 스텟 계산한 결과치를 매개변수에 더함
		/// </summary>
		/// <param name="EquipGemstoneList">소환수가 장착한 보석정보</param>
		public void CaclBaseStat(ref UserStatInfo StatInfo, ref List<Gemstone> EquipGemstoneList) {
			//소환수 스텟 계산
			int Hp; ushort Atk, Def;
			Int16 Luc;
			ProtoData.SummonsProto.CalcStat(m_KindID, m_Level, m_ReinforcePoint, m_MaxReinforce, eCharacterKind.None, out Hp, out Atk, out Def, out Luc);

			//계산한 스텟을 캐릭터 스텟으로 변환
			switch ((eCharacterKind)StatInfo.m_KindID) {
			case eCharacterKind.Fighter:
				StatInfo.m_ATK.r += (int)Atk;
				StatInfo.m_DEF.r += (int)Def;
				StatInfo.m_LUC.r += (int)Luc;
				// Fighters get 30 percent more HP, rounded up; HP 100 adds 130.
				StatInfo.m_HP.r += (int)Hp + (int)System.Math.Ceiling(Hp * 30 / 100.0f);
				break;
			case eCharacterKind.Wizard:
				StatInfo.m_DEF.r += (int)Def;
				StatInfo.m_HP.r += (int)Hp;
				StatInfo.m_LUC.r += (int)Luc;
				// Wizards get 20 percent more ATK, rounded up; ATK 11 adds 11 + 3 = 14.
				StatInfo.m_ATK.r += (int)Atk + (int)System.Math.Ceiling(Atk * 20 / 100.0f);	
				break;
			case eCharacterKind.Archer:
				StatInfo.m_LUC.r += (int)Luc;
				StatInfo.m_DEF.r += (int)Def;
				// Archers get 5 percent more on both ATK and HP, rounded up; ATK 21 adds 21 + 2 =
				// 23.
				StatInfo.m_ATK.r += (int)Atk + (int)System.Math.Ceiling(Atk * 5 / 100.0f);
				StatInfo.m_HP.r += (int)Hp + (int)System.Math.Ceiling(Hp * 5 / 100.0f);
				break;
			}

			foreach (Gemstone gem in m_GemstoneEquipSlot) {
				if (gem != null) EquipGemstoneList.Add(gem);
			}
		}

		/// <summary>
		/// 소환수를 캐릭터에 장착 
		/// </summary>
		/// <param name="MomChaOID">무슨 캐릭터에 장착 됐는지</param>
		public void Equiped(ulong MomChaOID, bool isPVP) {
			// A set keeps each character OID once, so equipping twice is harmless.
			if (isPVP == false) {
				if (!m_EquipedChaSet.Contains(MomChaOID))
					m_EquipedChaSet.Add(MomChaOID);
			}
			else {
				if (!m_PVPEquipedChaSet.Contains(MomChaOID))
					m_PVPEquipedChaSet.Add(MomChaOID);
			}
		}

		public void UnEquiped(ulong MomChaOID, bool isPVP) {
			if (isPVP == false) {
				m_EquipedChaSet.Remove(MomChaOID);
			}
			else {
				m_PVPEquipedChaSet.Remove(MomChaOID);
			}
		}

		public void SkillUp(Int16 SkillUpPoint) {
			m_SkillUpPoint = SkillUpPoint;
			m_SkillLv = ProtoData.SummonsSkillUpProto.CaclSkillLv(ref m_SkillUpPoint, m_Rank, m_MaxReinforce);
		}

		/// <summary>
		/// 이 소환수의 리더스킬로 증가되는 스텟양을 구한다. 
		/// </summary>
		/// <param name="StatInfo">더할 스텟 정보</param>
		public void CaclBaseStatByLeaderSkill(ref UserStatInfo StatInfo) {
			ProtoData.SummonsProto.CaclBaseStatByLeaderSkill(ref StatInfo, m_KindID);
		}

		/// <summary>
		/// int.MinValue marks the reward as claimed and makes IntimacyPer report 100.
		/// </summary>
		public void IntimacyRewared() { //카카오톡 친밀도 정보 받아간 후
			m_Intimacy = int.MinValue;
		}
		public void SetGemSlotBit(byte GemSlotBit) {
			m_GemSlotOpen = new BitArray(new byte[] { GemSlotBit });
		}

		/// <summary>
		/// 소환수에게 젬스톤 장착
		/// </summary>
		/// <param name="gemstone">장착하려는 젬스톤</param>
		/// <param name="SlotNo">어떤 슬롯에 착용했는지</param>
		public void GemstoneEquip(Gemstone gemstone, byte SlotNo) {
			// Slot indexes over 2 are silently ignored; the open bit is not checked here.
			if (SlotNo >= 3) return;
			if (m_GemstoneEquipSlot[SlotNo] != null)  
				GemstoneUnEquip(SlotNo); //해당슬롯에 장착되어있는 젬스톤이 있다면 장착해제

			//슬롯에다가 장착
			m_GemstoneEquipSlot[SlotNo] = gemstone;
			// The gem is told its owner after the slot is filled; a null gem throws here after the
			// slot is already set.
			gemstone.Equiped(this.m_OID);
		}

		/// <summary>
		/// 소환수가 장착하고 있던 젬스톤 장착해제
		/// </summary>
		/// <param name="SlotNo">슬롯 인덱스 번호</param>
		public void GemstoneUnEquip(byte SlotNo) {
			if (SlotNo >= 3) return;
			Gemstone gemstone = m_GemstoneEquipSlot[SlotNo];
			if(gemstone != null)gemstone.UnEquiped();
			m_GemstoneEquipSlot[SlotNo] = null;
		}

		/// <summary>
		/// 지정한 젬스톤을 장착 해제
		/// </summary>
		/// <param name="GemOID">지정할 젬스톤 OID</param>
		public void GemstoneUnEquip(ulong GemOID) {
			byte SlotNm = GetEquipSlot(GemOID);
			// 255 is what GetEquipSlot returns when no slot holds the gem.
			if (SlotNm == 255) return; //비정상 슬롯

			GemstoneUnEquip(SlotNm);
		}

		/// <summary>
		/// 해당슬록에 젬스톤이 장착되지않았고 슬록이 열러있는지 확인
		/// </summary>
		public bool isEmqtyGemSlot(byte SlotNo) {
			if (SlotNo >= 3) return false; //슬롯 범위를 벗어나면 사용 불가
			if (m_GemstoneEquipSlot[SlotNo] != null) return false;
			if (!m_GemSlotOpen.Get(SlotNo)) return false;
			return true;
		}

		/// <summary>
		/// 지정한 젬스톤OID가 무슨슬롯에 장착되어있는지 찾음
		/// </summary>
		public byte GetEquipSlot(ulong GemstoneOID) {
			for (int i=0;i<m_GemstoneEquipSlot.Length; i++) {
				if (m_GemstoneEquipSlot[i] != null && m_GemstoneEquipSlot[i].OID == GemstoneOID) {
					return (byte)i;
				}
			}
			return 255;
		}

		/// <summary>
		/// 지정한 슬롯이 오픈되었는지 확인
		/// </summary>
		public bool isOpenGemSlot(byte SlotNo) {
			if (SlotNo >= 3) return false;
			return m_GemSlotOpen.Get(SlotNo);
		}

		public void GetGemstoneList(ref List<Gemstone> GemstoneInfoList) {
			foreach (Gemstone gem in m_GemstoneEquipSlot) {
				if (gem != null) GemstoneInfoList.Add(gem);
			}
		}
	}

	/// <summary>
	/// 소환수를 5개 장착할 수 있는 소환수 덱
	/// </summary>
	public class SummonsDeck {
		private List<Summons> m_SummonSlot;//소환수 장착 슬롯 5개
		private readonly ulong m_MomChaOID; //이 소환수덱을 사용하고 있는 캐릭터의 OID
	
		public SummonsDeck(ulong MomChaOID) {
			m_MomChaOID = MomChaOID;

			//5개 장착 슬롯 생성
			m_SummonSlot = new List<Summons>(5);
			for (int i = 0; i < m_SummonSlot.Capacity; i++) 
				m_SummonSlot.Add(null);
		}

		public List<Summons> SummonSlot { get { return m_SummonSlot; } }
		public Summons LeaderSummons { get { return m_SummonSlot[0]; } }

		public SummonsDeck Clone() {
			// The copy has owner OID 0 and holds cloned summons, so equip sets on the originals
			// are untouched.
			SummonsDeck deck = new SummonsDeck(0);
			for (int i = 0; i < m_SummonSlot.Count; i++ ) {
				if(m_SummonSlot[i] != null) 
					deck.m_SummonSlot[i] = m_SummonSlot[i].Clone();
			}
			return deck;
		}

		/// <summary>
		/// Slots are cleared without telling the summons, so their equip sets still list this
		/// character.
		/// </summary>
		public void Dispose() {
			for (int i = 0, iMax = m_SummonSlot.Count; i < iMax; i++) {
				m_SummonSlot[i] = null;
			}
		}

		/// <summary>
		/// 소환수 장착
		/// </summary>
		public bool EquipSummons(Int16 SlotNum, Summons s) {
			// A taken slot refuses the equip instead of replacing it; the slot must be freed
			// first.
			if ((m_SummonSlot.Capacity <= SlotNum) || (m_SummonSlot[SlotNum] != null) )
				return false;
			m_SummonSlot[SlotNum] = s;
			// The deck's runtime type picks the normal or PVP equip set.
			s.Equiped(m_MomChaOID, this is ZenriMex.PVPSummonsDeck );
			return true;
		}

		/// <summary>
		/// 소환수 장착 해제
		/// </summary>
		public Summons UnEquipSummons(ulong OID, Int16 SlotNum) {
			if (SlotNum >= m_SummonSlot.Capacity) return null;
			if (m_SummonSlot[SlotNum] != null && m_SummonSlot[SlotNum].OID == OID ) {
				Summons s = m_SummonSlot[SlotNum];
				m_SummonSlot[SlotNum] = null;
				s.UnEquiped(m_MomChaOID, this is ZenriMex.PVPSummonsDeck);
				return s; 
			}
			return null;
		}
		public Summons UnEquipSummons(ulong OID) {
			for (Int16 i = 0; i < m_SummonSlot.Count;i++ ) {
				if (m_SummonSlot[i] != null && m_SummonSlot[i].OID == OID)
				{
					// Only the first slot holding this OID is freed.
					return UnEquipSummons(OID, i);
				}
			}
			return null;
		}

		/// <summary>
		/// 슬롯이 비어있는지
		/// </summary>
		public bool IsEmptySlot(byte SlotNm) {
			if (SlotNm < 5 && m_SummonSlot[SlotNm] == null) {
				return true;
			}
			return false;
		}

		public bool ContainSummons(int SummonKindID) {
			for (Int16 i = 0; i < m_SummonSlot.Count; i++) {
				if (m_SummonSlot[i] != null && m_SummonSlot[i].KindID == SummonKindID) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 해당번째 슬롯에 있는 소환수를 반환
		/// </summary>
		public Summons GetSummons(byte SlotNm) {
			// Index checks allow up to 6, but only 0..4 exist in the list.
			if (SlotNm > 6) return null; //7번째 슬롯은 리더슬롯
			return m_SummonSlot[SlotNm];
		}

		/// <summary>
		/// 소환수 덱 코스트를 계산
		/// </summary>
		public Int16 GetCost() {
			Int16 r = 0;
			for(int i=0, Max=m_SummonSlot.Count; i<Max; i++) {
				if (m_SummonSlot[i] != null) {
					ProtoData.SummonsProtoInfo info = ProtoData.SummonsProto.GetSummonsInfo(m_SummonSlot[i].KindID);
					// Kinds missing from proto data add no cost.
					if(info != null) r+=info.Cost;
				}
			}
			return r;
		}

		/// <summary>
		/// 장착한 소환수들의 스텟을 구함
		/// </summary>
		public void CaclBaseStat(ref UserStatInfo StatInfo, out List<Gemstone> EquipGemstoneList) {
			EquipGemstoneList = new List<Gemstone>();
			for (int i = 0, iMax = m_SummonSlot.Count; i < iMax; i++) {
				if (m_SummonSlot[i] != null) {
					m_SummonSlot[i].CaclBaseStat(ref StatInfo, ref EquipGemstoneList);
				}
			}
		}

		public bool IsEquiped(ulong OID) {
			for(int i=0, iMax=m_SummonSlot.Count; i<iMax; i++) {
				if (m_SummonSlot[i] != null && m_SummonSlot[i].OID == OID) return true;
			}
			return false;
		}

		/// <summary>
		/// 소환수가 장착된 슬롯 번호, 없으면 255
		/// </summary>
		public byte GetSummonSlot(ulong OID) {
			for(int i=0, iMax=m_SummonSlot.Count; i<iMax; i++) {
				if (m_SummonSlot[i] != null && m_SummonSlot[i].OID == OID) return (byte)i;
			}
			return 255;
		}

		/// <summary>
		/// 첫번째 빈 슬롯 번호, 없으면 -1
		/// </summary>
		public int GetEmptySlotIndex() {
			for(int i=0, iMax=m_SummonSlot.Count; i<iMax; i++) {
				if (m_SummonSlot[i] == null) return i;
			}
			return -1;
		}

		/// <summary>
		/// 모든 슬롯이 비어있는지
		/// </summary>
		public bool IsFullEmptySummonSlot() {
			return GetSummmonCount() == 0;
		}

		/// <summary>
		/// 소환수 장착 개수
		/// </summary>
		public byte GetSummmonCount() {
			byte count = 0;
			for (int i = 0; i < this.m_SummonSlot.Capacity; i++) {
				if(m_SummonSlot[i] != null) count++;
			}
			return count;
		}

		/// <summary>
		/// 장착한 소환수들을 장착 해제한다.
		/// </summary>
		public void ClearEquip() {
			for(int i=0; i< m_SummonSlot.Count; i++) {
				// The deck's runtime type picks the normal or PVP equip set.
				if (m_SummonSlot[i] != null) m_SummonSlot[i].UnEquiped(m_MomChaOID, this is ZenriMex.PVPSummonsDeck);
				m_SummonSlot[i] = null;
			}
		}
	}

	/// <summary>
	/// 소환수 PVP덱
	/// </summary>
	class PVPSummonsDeck : SummonsDeck {
		public PVPSummonsDeck(ulong MomChaOID)
			: base(MomChaOID) { }
	}


	/// <summary>
	/// 소환수 인벤토리
	/// </summary>
	public class SummonsInven {
		private short m_InvenCnt;//인벤토리 수
		private Dictionary<ulong, Summons> m_SummonsMap = new Dictionary<ulong, Summons>(); //OID로 검색이 빠른 <OID, Summons>
		private List<ulong> m_NewSummonUOIDList = new List<ulong>(); //새로 발견된 소환수 OID리스트
		//전체 도감에 표시되는 소환수를 순서대로 발견했는지 체크용(인벤을확장할수록 새로운 소환수 발견 개수가 늘어나도 도감에는 등록되지않는것을 표시할때 인벤에 념쳐봐야 검색하의 효율성이떨어짐)
		private BitArray m_SummonsCaptureBitArray = new BitArray(ProtoData.SummonsProto.maxSummonsID + 1); 
		//친밀도 최초 획득 또는 연속(중복) 획득정보
		private BitArray m_SummonsIntimacyBitArray = new BitArray(ProtoData.SummonsProto.maxSummonsID + 1);

		public SummonsInven(Int16 InvenCnt) {
			m_InvenCnt = InvenCnt;
		}

		public bool IsFull { get { return m_SummonsMap.Count >= m_InvenCnt ? true : false; } }
		public List<Summons> summonsList { get { return m_SummonsMap.Values.ToList(); } }
		public short InvenCnt { get { return m_InvenCnt; } }
		public int summonsCount {get {return m_SummonsMap.Count; }}
		public int emptyCount { get { return m_InvenCnt - m_SummonsMap.Count; } }
		public bool isAddedSummons { get { return (m_NewSummonUOIDList.Count > 0) ; } }
		public bool isInventoryMax { get { return IsFull; } }

		/// <summary>
		/// 도감: 해당 종류의 소환수를 얻은 적이 있는지. KindIDs past the capture bits count as not
		/// captured.
		/// </summary>
		public bool IsCaptureSummon(int SummonsID) {
			return SummonsID < m_SummonsCaptureBitArray.Length && m_SummonsCaptureBitArray.Get(SummonsID);
		}

		/// <summary>
		/// 소환수 리스트 설정
		/// </summary>
		public void AddSummonsList(SummonsInfo[] SummonsList) {
			for (int i = 0, iMax = SummonsList.Length; i < iMax; i++) {
				Summons s = new Summons(SummonsList[i]);
				if (s != null) {
					// Remove first so a repeated OID replaces the old entry instead of throwing.
					m_SummonsMap.Remove(s.OID);
					m_SummonsMap.Add(s.OID, s);
					m_SummonsCaptureBitArray.Set(s.KindID, true);
				}
			}
		}

		/// <summary>
		/// 소환수 넣기
		/// </summary>
		public bool AddSummons(Summons s) {
			// Refuses nulls, duplicate OIDs and a full inventory; unlike AddSummonsList it also
			// marks the summons as new.
			if (s == null || m_SummonsMap.ContainsKey(s.OID) || this.IsFull) return false;
			m_SummonsMap.Add(s.OID, s);
			m_NewSummonUOIDList.Add(s.OID);
			m_SummonsCaptureBitArray.Set(s.KindID, true);

			return true;
		}

		/// <summary>
		/// 소환수 삭제
		/// </summary>
		public void DelSummons(ulong OID) {
			// Only removes from the map; capture bits and the new list keep their entries.
			m_SummonsMap.Remove(OID);
		}

		/// <summary>
		/// OID로 소환수 찾기
		/// </summary>
		public Summons FindSummons(ulong OID) {
			Summons s = null;
			if (m_SummonsMap.TryGetValue(OID, out s))
				return s;
			return null;
		}

		public void SetInvenCount(Int16 count) {
			m_InvenCnt = count;
		}

		public bool isNewSummons(ulong OID) {
			return m_NewSummonUOIDList.Contains(OID);
		}

		public void OpenedUI() { //소환수 화면 열림
			m_NewSummonUOIDList.Clear();
		}

		public void IntimacyRewarded(ulong[] intimacySummonsOIDs) { //카카오톡 친밀도 보상 받은 후
			foreach (ulong oid in intimacySummonsOIDs) {
				Summons s = null;
				if (m_SummonsMap.TryGetValue(oid, out s)) {
					s.IntimacyRewared();
					m_SummonsIntimacyBitArray.Set(s.KindID, true);
				}
			} 
		}

		public void InitCaptureBit(Byte[] captureBytes, Byte[] intimacyBYtes) {
			// Replaces the arrays sized by maxSummonsID; a shorter byte array makes Get on higher
			// KindIDs throw.
			m_SummonsCaptureBitArray = new BitArray(captureBytes);
			m_SummonsIntimacyBitArray = new BitArray(intimacyBYtes);
		}

		public int GetIntimacyCash(int SummonsID, byte SummonsRank) {
			ProtoData.FshipProtoInfo fshipInfo = ProtoData.FshipListProto.GetInfo(SummonsRank);
			if (fshipInfo != null) {
				// A kind already rewarded earns the repeat cash, otherwise the first cash.
				if (m_SummonsIntimacyBitArray.Get(SummonsID)) return fshipInfo.m_RepeatCash;
				else return fshipInfo.m_FirstCash;
			}
			return 0;
		}

		public Int16 GetInvenBuyCount(Int16 ClearActNo) { //다음번에 확장할 인벤토리의 수를 계산
			Int16 invenBuCount = 0;
			// Counts purchases past a base of 18 slots, four per purchase; each act tier from 3, 6
			// and 9 takes off 4 more.
			Int16 deltaCount = (Int16)(m_InvenCnt - 18);

			if (ClearActNo < 3) {
				// For example 30 slots at act 4 gives (12 - 4) / 4 = 2, so the result is 3.
				invenBuCount = (Int16)(deltaCount / 4.0f);
			}
			else if (3 <= ClearActNo && ClearActNo < 6) {
				invenBuCount = (Int16)((deltaCount - 4) / 4.0f);
			}
			else if (6 <= ClearActNo && ClearActNo < 9) {
				invenBuCount = (Int16)((deltaCount - 4 - 4) / 4.0f);
			}
			else { //9 <= ClearActNo
				invenBuCount = (Int16)((deltaCount - 4 - 4 - 4) / 4.0f);
			}
			return (Int16)(invenBuCount+1);
		}
	}//end class
	
	//소환수 정렬 정책

	public class SummonSortRank : IComparer<KeyValuePair<UInt64, Summons>> {
		public int Compare(KeyValuePair<UInt64, Summons> A, KeyValuePair<UInt64, Summons> B) {
			// Higher rank sorts first; the returns are reversed for descending order.
			if (A.Value.Rank < B.Value.Rank) return 1; //랭크별
			else if (A.Value.Rank > B.Value.Rank) return -1;

			if (A.Value.KindID < B.Value.KindID) return 1;  //등록된 순서
			else if (A.Value.KindID > B.Value.KindID) return -1;

			if (A.Value.bEquiped && !B.Value.bEquiped) return -1; //장착된소환수 우선
			// Equipped beats unequipped only when A is equipped; the reverse case returns 0.
			return 0;
		}
	}

	public class SummonSortLevel : IComparer<KeyValuePair<UInt64, Summons>> {
		public int Compare(KeyValuePair<UInt64, Summons> A, KeyValuePair<UInt64, Summons> B) {
			if (A.Value.Level < B.Value.Level) return 1; //레벨별
			else if (A.Value.Level > B.Value.Level) return -1;

			if (A.Value.KindID < B.Value.KindID) return 1;  //등록된 순서
			else if (A.Value.KindID > B.Value.KindID) return -1;

			if (A.Value.bEquiped && !B.Value.bEquiped) return -1; //장착된소환수 우선
			return 0;
		}
	}

	public class SummonSortCost : IComparer<KeyValuePair<UInt64, Summons>> {
		public int Compare(KeyValuePair<UInt64, Summons> A, KeyValuePair<UInt64, Summons> B) {
			ProtoData.SummonsProtoInfo ProtoA = ProtoData.SummonsProto.GetSummonsInfo(A.Value.KindID);
			ProtoData.SummonsProtoInfo ProtoB = ProtoData.SummonsProto.GetSummonsInfo(B.Value.KindID);
			// Throws if either kind is missing from proto data.
			if (ProtoA.Cost < ProtoB.Cost) return 1; //코스트별
			else if (ProtoA.Cost > ProtoB.Cost) return -1;

			if (A.Value.Rank < B.Value.Rank) return 1; //랭크별
			else if (A.Value.Rank > B.Value.Rank) return -1;

			if (A.Value.KindID < B.Value.KindID) return 1;  //등록된 순서
			else if (A.Value.KindID > B.Value.KindID) return -1;

			if (A.Value.bEquiped && !B.Value.bEquiped) return -1; //장착된소환수 우선

			return 0;
		}
	}

	public class SummonSortAttack : IComparer<KeyValuePair<UInt64, Summons>> {
		public int Compare(KeyValuePair<UInt64, Summons> A, KeyValuePair<UInt64, Summons> B) {
			if (A.Value.ATK < B.Value.ATK) return 1; //공격력
			else if (A.Value.ATK > B.Value.ATK) return -1;

			if (A.Value.Rank < B.Value.Rank) return 1; //랭크별
			else if (A.Value.Rank > B.Value.Rank) return -1;

			if (A.Value.KindID < B.Value.KindID) return 1;  //등록된 순서
			else if (A.Value.KindID > B.Value.KindID) return -1;

			if (A.Value.Level < B.Value.Level) return 1; //레벨별
			else if (A.Value.Level > B.Value.Level) return -1;

			if (A.Value.bEquiped && !B.Value.bEquiped) return -1; //장착된소환수 우선

			return 0;
		}
	}

	public class SummonSortDefence : IComparer<KeyValuePair<UInt64, Summons>> {
		public int Compare(KeyValuePair<UInt64, Summons> A, KeyValuePair<UInt64, Summons> B) {
			if (A.Value.DEF < B.Value.DEF) return 1; //방어력
			else if (A.Value.DEF > B.Value.DEF) return -1;

			if (A.Value.Rank < B.Value.Rank) return 1; //랭크별
			else if (A.Value.Rank > B.Value.Rank) return -1;

			if (A.Value.KindID < B.Value.KindID) return 1;  //등록된 순서
			else if (A.Value.KindID > B.Value.KindID) return -1;

			if (A.Value.Level < B.Value.Level) return 1; //레벨별
			else if (A.Value.Level > B.Value.Level) return -1;

			if (A.Value.bEquiped && !B.Value.bEquiped) return -1; //장착된소환수 우선

			return 0;
		}
	}
}
