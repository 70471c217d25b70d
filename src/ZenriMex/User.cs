/*
 * Keeps one player's client-side account state: currencies, level and exp, characters keyed by
 * OID, the item, summons and gemstone inventories, and many sub-managers. SetUserInfo must run
 * first because it creates the inventories and mana that most methods use; after it come
 * AddCharacter, AddItem and AddSummons, then InitDeck, InitItemEquip and InitGemstoneEquip, which
 * link the loaded objects by OID. The IsEnable checks read state only and return a byte code,
 * where 0 means allowed, and output costs or resulting points. Matching result methods such as
 * ReinforceResultSummons, SkillUp, SellSummons and GemstoneFusionRet apply the change. They remove
 * used materials through DelItem, DelSummons and DelGemstone, which first detach them from decks
 * and summons. Stat previews run CaclBaseStat on a cloned character with the deck or item swapped
 * in.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using System.Collections;

namespace ZenriMex
{
	/// <summary>
	/// Dispose empties the character map, drops the item inventory, summons inventory and mana, and
	/// disposes the quest manager.
	/// </summary>
	public class User : IDisposable
	{
		/// <summary>
		/// Keyed by character OID. AddCharacter uses Dictionary.Add, so a repeated OID throws
		/// ArgumentException instead of replacing the entry.
		/// </summary>
		protected Dictionary<ulong, Character> m_CharacterMap = new Dictionary<ulong,Character>();
		
		private int								m_Gold;
		private int								m_Cash;
		private int								m_FPoint;
		private string							m_Name;
		/// <summary>
		/// Always derived from m_Exp through UserLevelProto.CaclLevel, both in SetUserInfo and in
		/// SetExp.
		/// </summary>
		private Int16							m_Level;
		private Int32							m_Exp;
		private byte							m_SummonMileage;
		private int								m_FailSaveRate;
		
		/// <summary>
		/// Created only when null in SetUserInfo, so a later SetUserInfo keeps the existing Mana
		/// and its timer state.
		/// </summary>
		private Mana							m_Mana = null;
		
		/// <summary>
		/// 0 until SetUserInfo or SetMainSummonsOID sets it. Exp-up, reinforce, max reinforce and
		/// fusion checks refuse to consume this summons.
		/// </summary>
		private ulong							m_MainSummonsOID = 0;
		/// <summary>
		/// Null until SetUserInfo, so isAddedItem, isAddedCostume and every item method throw
		/// NullReferenceException before then.
		/// </summary>
		private Inventory						m_Inventory = null;			//유저가 가지고있는 아이템 리스트
		private Inventory						m_SummonsItems = new Inventory(32767);			//유저가 가지고 있는 소환수 장비 아이템 리스트
		private SummonsInven					m_SummonInven = null;			//유저가 가지고있는 소환수
		private System.Random					m_Random = new System.Random();
		
		private FriendList						m_FriendList = new FriendList();
		private QuestMgr						m_QuestMgr = new QuestMgr();
		/// <summary>
		/// Replaced with a new TutorialSave on every SetUserInfo.
		/// </summary>
		private TutorialSave					m_TutorialSave = null;
		private ClearedAct						m_ClearedAct = new ClearedAct();
		private StackItem						m_StackItem = new StackItem();
		private Post							m_Post = new Post();
		private Evaluate						m_Evaluate = new Evaluate();
		/// <summary>
		/// Null until SetTogleItem; after that it always holds exactly 8 bits built from one byte.
		/// </summary>
		private System.Collections.BitArray		m_TogleItem;
		private MultiDGRewardSave				m_MultiDGRewardSave = new MultiDGRewardSave();
		/// <summary>
		/// Null until SetUserInfo builds it with the gemstone inventory count.
		/// </summary>
		private GemstoneInven					m_GemstoneInven = null;
		private Boost							m_BoostInfo = new Boost();
		
		private PVE								m_PVE = new PVE();
		private PVPInfo							m_PVPInfo = new PVPInfo();
		private EventList						m_EventList = new EventList();
		
		/// <summary>
		/// Shared instance that ToCharacterStatInfo clears and refills and then returns, so a
		/// reference kept from an earlier call sees later results.
		/// </summary>
		private UserStatInfo					m_StatInfo = new UserStatInfo();
		private CoopDG							m_CoopDG = new CoopDG();
		/// <summary>
		/// Null until assigned through the intimacyInfo setter.
		/// </summary>
		private IntimacyInfo					m_IntimacyInfo = null;

		// 요일 던전 / 보스 던전 입장 횟수
		private Int16							m_WeekDGCount = 0;
		/// <summary>
		/// Set by SetWeekDGInfo and SetBossDGInfo. The refresh times stay default(DateTime) until
		/// the matching setter runs.
		/// </summary>
		private Int16							m_BossDGCount = 0;
		private DateTime						m_WeekDGCountRefreshTime;
		private DateTime						m_BossDGCountRefreshTime;
		
		/// <summary>
		/// OID of the main character. 0 means none yet, and the array overload of AddCharacter then
		/// takes the first character it adds.
		/// </summary>
		private ulong							m_SelectChaOID = 0;
		private ulong							m_UserOID = 0;

		
		/// <summary>
		/// Leaves every inventory and mana null; SetUserInfo must be called before nearly any other
		/// member.
		/// </summary>
		public User ()
		{
		}
		
		public int 						Cash { get { return m_Cash; } set { m_Cash = value; } }
		public int 						FPoint { get { return m_FPoint; } set { m_FPoint = value; } }
		
		
		public string 					Name { get { return m_Name; } }
		public Int16 					Level { get { return m_Level; } }
		public Int32 					Exp { get { return m_Exp; } }
		/// <summary>
		/// Read live from the ClearedAct manager, not stored on the user.
		/// </summary>
		public Int16 					ActNo { get { return m_ClearedAct.ClearActNo; } }
		
		public int 						Gold { get { return m_Gold; } set { m_Gold = value; } }
		
		public ulong 					UserOID { get { return m_UserOID; } }	
		public byte 					SummonMileage {get{return m_SummonMileage;}}
		public int 						FailSaveRate { get { return m_FailSaveRate; } }				//아이템 강화 실패 보정
		
		/// <summary>
		/// These three flags come from inventories created by SetUserInfo and throw if read before
		/// it.
		/// </summary>
		public bool 					isAddedItem { get { return m_Inventory.isAddedItem; } }					//아이템 신규 습득 여부
		public bool 					isAddedSummons { get { return m_SummonInven.isAddedSummons; } }			//소환수 신규 습득 여부
		public bool 					isAddedCostume { get { return m_Inventory.isAddedCostume; } }			//코스튬일 신규 습득 여부
		
		public bool 					isAddedGemstone { get { return m_GemstoneInven.isAddedGemstone; } }
		
		public SummonsInven				SummonInven { get { return m_SummonInven; } }							//소환수 인벤토리
		public Inventory 				ItemInven { get { return m_Inventory; } }								//유저 아이템 인벤토리
		public Mana 					mana { get { return m_Mana; } }
		public FriendList 				friendlist { get { return m_FriendList; } }
		public QuestMgr 				questMgr { get { return m_QuestMgr; } }
		public ClearedAct 				clearedAct { get { return m_ClearedAct; } }
		public Post 					PostMgr { get { return m_Post; } }
		public Evaluate 				Evaluation { get { return m_Evaluate; } }
		public TutorialSave 			tutorialSave { get {return m_TutorialSave; } }
		// 공통 이벤트 기록 (64 비트): 처음 쓸 때 받은 값으로 만든다 (만들 때 이벤트 테이블로 날이 지난 기록을 지운다)
		public CommonEventSave			commonEventSave { get { if (m_CommonEventSave == null) m_CommonEventSave = new CommonEventSave (m_CommonEventSaveData, m_CommonEventSaveTimeTick); return m_CommonEventSave; } }
		/// <summary>
		/// Built on first access to commonEventSave from the raw value and tick below. SetUserInfo
		/// resets it to null so the next access rebuilds it from fresh data.
		/// </summary>
		CommonEventSave m_CommonEventSave = null;
		long m_CommonEventSaveData, m_CommonEventSaveTimeTick;
		public Boost 					BoostInfo {get { return m_BoostInfo; } }
		
		public PVE 						PVEInfo { get { return m_PVE; } }
		public PVPInfo 					pvpInfo { get { return m_PVPInfo; } }
		public EventList				evnetList { get { return m_EventList; } }
		public CoopDG					CoopDGReservation { get { return m_CoopDG; } }					//협동던전 예약
		public IntimacyInfo				intimacyInfo { get { return m_IntimacyInfo; } set { m_IntimacyInfo = value; } }
		public Int16					WeekDGCount { get { return m_WeekDGCount; } }
		public Int16					BossDGCount { get { return m_BossDGCount; } }
		public DateTime					WeekDGCountRefreshTime { get { return m_WeekDGCountRefreshTime; } }
		public DateTime					BossDGCountRefreshTime { get { return m_BossDGCountRefreshTime; } }
		
		/// <summary>
		/// ToList builds a new list on every read, in dictionary enumeration order. Adding to or
		/// removing from it does not change the user's characters.
		/// </summary>
		public List<Character> 			Characters { get { return m_CharacterMap.Values.ToList(); } }			//캐릭터
		public System.Collections.BitArray togleItem { get { return m_TogleItem; } }							//자동 아이템 획득
		public MultiDGRewardSave 		multiDGRewardSave { get { return m_MultiDGRewardSave; } }
		public GemstoneInven 			gemstoneInven { get { return m_GemstoneInven; } }
		
		/// <summary>
		/// Looks up m_SelectChaOID on every read. It returns null when that OID is 0 or no longer
		/// in the map, for example after DeleteCharater removed the selected one.
		/// </summary>
		public Character MainCharacter //메인 캐릭터
		{ 
			get
			{
				Character character = null;
				if(m_CharacterMap.TryGetValue(m_SelectChaOID, out character))
				{
					return character;				
				}
				return null;
			}
		} 
		
		/// <summary>
		/// Evaluates MainCharacter twice, each a dictionary lookup, and gives null when there is no
		/// main character.
		/// </summary>
		public SummonsDeck MainDeck //메인 인벤
		{ get{ return (MainCharacter == null) ? null : MainCharacter.summonsDeck; } } //메인 캐릭터에 장착되어 있는 소환수덱
		
		public SummonsDeck PVPDeck
		{ get{ return (MainCharacter == null) ? null : MainCharacter.PVPsummonsDeck; } } //메인 캐릭터에 장착되어 있는 소환수덱
		
		/// <summary>
		/// Always returns a new empty array.
		/// </summary>
		public Item[] CommonItems
		{ 
			get 
			{
				return new Item[0];
			} 
		} 
		
		
		/// <summary>
		/// Exposes the live dictionary itself, so changes made through it act on this user
		/// directly.
		/// </summary>
		public Dictionary<ulong, Character> CharacterMaps
		{
			get {return m_CharacterMap;}
		}
		
		public StackItem stackItem
		{
			get {return m_StackItem;}
		}
		
		/// <summary>
		/// Collects KindIDs from the main character's PVE equip slots only, skipping empty slots
		/// and keeping duplicates. It gives an empty list when there is no main character.
		/// </summary>
		public List<Int32> equItemList
		{
			get
			{
				List<Int32> characterEquipedItemList = new List<int> ();
				
				if (MainCharacter != null)
				{
					foreach (Item item in MainCharacter.ItemEquipSlots)
					{
						if(item != null)
						{
							characterEquipedItemList.Add(item.KindID);
						}
					}
				}
				
				return characterEquipedItemList;
			}
		}

		#region Method

		/// <summary>
		/// The gemstone inventory and the other managers are left as they are; later calls that
		/// touch the nulled fields throw.
		/// </summary>
		public void		Dispose ()
		{
			m_CharacterMap.Clear ();
			m_Inventory = null;
			m_SummonInven = null;
			m_Mana = null;
			m_QuestMgr.Dispose ();
		}

		/// <summary>
		/// Each call replaces the item, summons and gemstone inventories with new empty ones sized
		/// from Info. Items, summons and all equip links must therefore be loaded again afterwards.
		/// </summary>
		public void		SetUserInfo (UserInfo Info)
		{
			m_UserOID = Info.m_OID;
			m_SelectChaOID = Info.m_MainChaOID;
			m_Gold = Info.m_Gold;
			m_Cash = Info.m_Cash;
			m_FPoint = Info.m_FPoint;
			m_Exp = Info.m_Exp;
			m_Name = Info.m_Name; //이름
			m_SummonMileage = Info.m_SummonMileage; //역소환수 마일리지
			
			// The level is never taken from the server record; it is recomputed from total exp
			// with the level table.
			m_Level = ProtoData.UserLevelProto.CaclLevel (Info.m_Exp);
			m_MainSummonsOID = Info.m_MainSummonsOID;
			m_FailSaveRate = Info.m_FailSaveRate;
			
			m_StatInfo.m_Level = m_Level;
			m_StatInfo.m_NickName = Info.m_Name;
			// KindID is fixed at 1 here; ToCharacterStatInfo later writes the main character's
			// kind into the same object.
			m_StatInfo.m_KindID = 1;
			
			m_Inventory = new Inventory (Info.m_InvenCnt);
			m_SummonInven = new SummonsInven (Info.m_SummonsInvenCnt);
			if (m_Mana == null)
			{
				m_Mana = new Mana (Info.m_ManaAddTimeTick, Info.m_Mana, Info.m_Ticket, m_Level);
			}

			m_TutorialSave = new TutorialSave (Info.m_TutorialSave);
			// Only the raw common-event value and tick are stored. Nulling the cached object makes
			// commonEventSave rebuild from them on next access.
			m_CommonEventSaveData = Info.m_CommonEventSave;
			m_CommonEventSaveTimeTick = Info.m_CommonEventSaveTimeTick;
			m_CommonEventSave = null;
			m_GemstoneInven = new GemstoneInven (Info.m_GemstoneInvenCnt);
		}

		/// <summary>
		/// Adds to the inventory only. Equip state is linked separately by InitItemEquip.
		/// </summary>
		public void AddItem(ItemInfo[] InfoList) //아이템 여러개 추가
		{
			m_Inventory.AddItemList (InfoList); //유저 인벤엔 넣고
		}

		/// <summary>
		/// Does nothing when ChaOID is not in the map. newItem comes straight from FindItem and may
		/// be null, in which case it is passed on unchanged.
		/// </summary>
		private void EquipItem(Item newItem, ulong ChaOID, byte SlotNo, eDeckType deckType)
		{//아이템 장착 캐릭터 찾아서 장착하는거
			Character cha = null;
			if (m_CharacterMap.TryGetValue (ChaOID, out cha))
			{
				cha.EquipItem (newItem, SlotNo, deckType);
			}
		}
		
		public void AddSummons(SummonsInfo[] SummonsList)
		{
			m_SummonInven.AddSummonsList (SummonsList);
		}

		/// <summary>
		/// Wraps a single SummonsInfo in a new Summons before adding it. The array overload lets
		/// the summons inventory build them instead.
		/// </summary>
		public void AddSummons(SummonsInfo Info)
		{
			Summons newSummons = new Summons (Info);
			m_SummonInven.AddSummons (newSummons);
		}

		/// <summary>
		/// When no main character is set, the first entry with a non-zero OID becomes main. For
		/// example, with MainChaOID 0 and the array [A, B], A is selected and B is simply added.
		/// </summary>
		public void AddCharacter(CharacterInfo[] ChaInfoArray)
		{
			int i = 0, cnt = ChaInfoArray.Length;
			for (; i < cnt; i++)
			{
				if (m_SelectChaOID == 0)
				{
					m_SelectChaOID = ChaInfoArray [i].m_OID;
				}
				AddCharacter (ChaInfoArray [i]);
			}
		}

		/// <summary>
		/// Sets the back-reference to this user before storing the character, so character code can
		/// reach the user's inventories.
		/// </summary>
		public void AddCharacter(CharacterInfo Info)
		{
			Character character = new Character (Info);
			character.user = this;
			m_CharacterMap.Add (Info.m_OID, character);
		}

		// 요일 던전 입장 횟수를 정하고, 다음 갱신은 다음 날
		public void SetWeekDGInfo(Int16 count)
		{
			m_WeekDGCount = count;
			// The refresh point is the start of the next server day. A call at any time of day
			// sets midnight after ServerTime.Now.Date.
			m_WeekDGCountRefreshTime = ServerTime.Now.Date.AddDays(1);
		}

		/// <summary>
		/// Same rule as SetWeekDGInfo for the boss dungeon count.
		/// </summary>
		public void SetBossDGInfo(Int16 count)
		{
			m_BossDGCount = count;
			m_BossDGCountRefreshTime = ServerTime.Now.Date.AddDays(1);
		}

		// 종류로 캐릭터를 찾는다. 없으면 null
		public Character FindCharacter(eCharacterKind kind)
		{
			// Returns the first match in dictionary enumeration order if several characters share
			// a kind.
			foreach (Character character in m_CharacterMap.Values)
			{
				if (character.KindID == kind)
					return character;
			}
			return null;
		}

		// 모든 캐릭터의 능력치를 다시 계산한다
		public void UpdateAllCharacterStats()
		{
			// Recomputes every character's stats, not just the main one.
			foreach (Character character in m_CharacterMap.Values)
				character.UpdateStat();
		}

		/// <summary>
		/// 소환수 경험치 올리기 (레벨업): 재료 소환수들의 경험치를 대상이 받는다. exp 는 받은 뒤의
		/// 경험치 (재료가 없으면 지금 경험치). 1 대상 없음, 2 이미 유저 경험치에 이름 (소환수는
		/// 유저 레벨을 넘지 못한다), 3 재료 없음, 4 재료가 대상, 5 대표 소환수, 6 장착중.
		/// </summary>
		public byte IsEnableExpUpSummons(ulong TargetSummonsOID, ulong[] SrcSummonsOIDs, out int exp)
		{
			// exp stays 0 only when the target is missing. Otherwise it starts at the target's exp
			// and grows as each valid material is added. When a material fails, the method returns
			// at once and exp holds the partial sum.
			exp = 0;
			Summons target = m_SummonInven.FindSummons(TargetSummonsOID);
			if (target == null)
				return 1;

			exp = target.Exp;
			// Compares the target's exp with the user's total exp, so equal values already block
			// the exp-up.
			if (target.Exp >= m_Exp)
				return 2;

			// A null material array is accepted and gives 0 with exp equal to the target's current
			// exp. For example, a target at 100 exp with materials of 40 and 30 gives exp 170.
			if (SrcSummonsOIDs != null)
			{
				foreach (ulong oid in SrcSummonsOIDs)
				{
					Summons src = m_SummonInven.FindSummons(oid);
					if (src == null)
						return 3;
					if (oid == TargetSummonsOID)
						return 4;
					if (oid == m_MainSummonsOID)
						return 5;
					if (src.bEquiped)
						return 6;
					exp += src.Exp;
				}
			}
			return 0;
		}

		/// <summary>
		/// 아이템을 강화 대상으로 쓸 수 있는지: 1 없음, 2 강화 단계가 없는 아이템, 5 최대 강화,
		/// 골드가 모자라면 NotEnoughBalance. gold 는 다음 단계 (ItemReinforce) 의 가격.
		/// </summary>
		public byte IsReinforceItem(ulong TargetItemOID, out int gold)
		{
			gold = 0;
			// Looks in the item inventory only, so summons equipment in m_SummonsItems cannot be a
			// target.
			Item target = m_Inventory.FindItem(TargetItemOID);
			if (target == null)
				return 1;

			// A FullReinforce of 0 marks an item that has no reinforce steps at all.
			byte full = target.FullReinforce;
			if (full == 0)
				return 2;
			if (target.Reinforce >= full)
				return 5;

			// Prices the next step. An item of grade 3 at reinforce 2 asks the table for grade 3,
			// step 3.
			gold = TableItemReinforce.Instance.GetCostGold(target.grade, (byte)(target.Reinforce + 1));
			// gold is already filled in when the balance check fails, so the caller can still show
			// the price.
			if (m_Gold < gold)
				return (byte)eReturnResult.NotEnoughBalance;
			return 0;
		}

		/// <summary>
		/// 재료로 강화할 수 있는지: 대상이 없으면 8, 대상 검사 (IsReinforceItem), 재료가 없으면 1,
		/// 대상 자신이면 3, 장착중이면 6, 대상보다 등급이 낮으면 7. rate 는 성공 확률
		/// (ItemReinforceRate, 대상 등급 / 재료 등급). IsUsePotion 은 C2S_ReinforceItem 의 물약 값
		/// (아이템 강화 물약은 없어 늘 0).
		/// </summary>
		public byte IsEnableReinforceItem(ulong IsUsePotion, ulong TargetItemOID, ulong SrcItemOID, out int gold, out int rate)
		{
			rate = 0;
			// A missing target gets its own code 8 here, so IsReinforceItem's code 1 for a missing
			// target never reaches the caller. Code 1 from this method means the material is
			// missing.
			if (m_Inventory.FindItem(TargetItemOID) == null)
			{
				gold = 0;
				return 8;
			}

			byte result = IsReinforceItem(TargetItemOID, out gold);
			// NotEnoughBalance does not stop the checks. Material errors are reported first, and
			// when the material is valid the rate is still filled in and the balance code is
			// returned at the end.
			if (result > 0 && result != (byte)eReturnResult.NotEnoughBalance)
				return result;

			Item target = m_Inventory.FindItem(TargetItemOID);
			Item src = m_Inventory.FindItem(SrcItemOID);
			if (src == null)
				return 1;
			if (src.OID == target.OID)
				return 3;
			if (src.isEquiped)
				return 6;
			if (src.grade < target.grade)
				return 7;

			// The rate is whatever the rate table writes for the pair of target grade and material
			// grade; its return value is not used.
			TableItemReinforceRate.Instance.GetRate(target.grade, src.grade, out rate);
			return result;
		}

		/// <summary>
		/// 아이템 진화 (등급 올리기) 대상으로 쓸 수 있는지: 1 없음, 2 아직 최대 강화가 아님 (진화는
		/// 강화를 다 한 뒤), 3 다음 등급이 없음 (ItemReinforce 에 다음 등급 단계가 없다). 진화 가격
		/// 표가 없어 gold 는 0 (서버가 남은 골드를 알려준다).
		/// </summary>
		public byte IsFusionItem(ulong TargetItemOID, out int gold)
		{
			// Evolution needs the item at its full reinforce step first.
			gold = 0;
			Item target = m_Inventory.FindItem(TargetItemOID);
			if (target == null)
				return 1;
			if (target.Reinforce < target.FullReinforce)
				return 2;

			// r is an int because a byte counter could never exceed 255 and the loop would not
			// end. At most 256 lookups ask whether any step exists for the next grade, and the
			// first hit returns 0.
			for (int r = 0; r <= byte.MaxValue; r++)
			{
				if (TableItemReinforce.Instance.GetInfo((byte)(target.grade + 1), (byte)r) != null)
					return 0;
			}
			return 3;
		}

		// 재료로 진화할 수 있는지: 대상 검사 (IsFusionItem), 4 재료 없음, 5 재료가 대상, 6 재료 장착중
		public byte IsEnableFusionItem(ulong TargetItemOID, ulong SrcItemOID, out int gold)
		{
			// Any target failure stops here, unlike item reinforce. The material codes 4 to 6 are
			// kept apart from the target codes 1 to 3.
			byte result = IsFusionItem(TargetItemOID, out gold);
			if (result > 0)
				return result;

			Item src = m_Inventory.FindItem(SrcItemOID);
			if (src == null)
				return 4;
			if (SrcItemOID == TargetItemOID)
				return 5;
			if (src.isEquiped)
				return 6;
			return 0;
		}

		/// <summary>
		/// 자동 장착을 할 수 있는지 (kind 가 None 이면 모든 캐릭터): 1 모든 슬롯이 차 있음, 2 빈
		/// 슬롯에 장착할 수 있는 (그 덱에서 장착 안 된) 아이템이 없음, 0 할 수 있음.
		/// </summary>
		public byte isEnableAutoEquip(eCharacterKind kind, eDeckType deckType)
		{
			// hasEmptySlot records whether any slot of the chosen characters was empty. With every
			// slot filled the result is 1; with empty slots but no usable item it is 2.
			bool hasEmptySlot = false;
			foreach (Character cha in m_CharacterMap.Values)
			{
				// eCharacterKind.None means every character is checked.
				if (kind != eCharacterKind.None && cha.KindID != kind)
					continue;

				// PVP equipment lives in its own slot array, so the same item can be free in one
				// deck and taken in the other.
				Item[] slots = (deckType == eDeckType.PVP) ? cha.ItemEquipSlotsPvp : cha.ItemEquipSlots;
				for (byte slot = 0; slot < (byte)eCharacterrEquipSlot.End; slot++)
				{
					if (slots[slot] != null)
						continue;

					hasEmptySlot = true;
					// An item counts as free when its owner OID for the chosen deck is 0. The
					// first free item the character accepts for the empty slot makes the result 0.
					foreach (Item item in m_Inventory.itemList)
					{
						ulong owner = (deckType == eDeckType.PVP) ? item.PVPEquipedChaOID : item.EquipedChaOID;
						if (owner == 0 && cha.IsEnableEquipItem(item, slot, deckType))
							return 0;
					}
				}
			}
			return (byte)(hasEmptySlot ? 2 : 1);
		}

		// 아이템을 장착한 캐릭터 (deckType 의 장비), 없으면 null
		public Character GetCharacterByEquippedItem(Item item, eDeckType deckType)
		{
			// A null item, an owner OID of 0, or an owner not in the map all give null.
			if (item == null)
				return null;
			return GetCharacter(deckType == eDeckType.PVP ? item.PVPEquipedChaOID : item.EquipedChaOID);
		}
		
		/// <summary>
		/// Removes the character from the map only. m_SelectChaOID and the OIDs stored on items and
		/// summons are not changed here.
		/// </summary>
		public void DeleteCharater(ulong ChaOID)
		{
			m_CharacterMap.Remove (ChaOID);
		}

		/// <summary>
		/// The OID is not checked; MainCharacter returns null if it is not in the map.
		/// </summary>
		public void SelectMainCharater(ulong ChaOID)
		{
			m_SelectChaOID = ChaOID;
		}
		
		/// <summary>
		/// Returns null for unknown OIDs, including 0.
		/// </summary>
		public Character GetCharacter(ulong OID)
		{
			Character character = null;
			if (m_CharacterMap.TryGetValue (OID, out character))
			{
				return character;
			}
			return null;
		}
		
		/// <summary>
		/// The level is always the user's level. The deck depends on the PVP league: Pro uses the
		/// character's PVP deck, and any other league uses PVE. An unknown OID returns info with
		/// only the level set.
		/// </summary>
		public UserStatInfo GetCharacterStateInfo (ulong old)
		{
			UserStatInfo info = new UserStatInfo();
			Character cha = GetCharacter(old);
			
			if(cha != null)
				info.m_KindID = (byte)cha.KindID;
			info.m_Level = m_Level;
			
			if(cha != null)
			{
				if(m_PVPInfo.leagueType == ePVPLeagueType.Pro)
				{
					cha.CaclBaseStat(ref info, Level, eDeckType.PVP);
				}else
				{
					cha.CaclBaseStat(ref info, Level, eDeckType.PVE);
				}
			}
			
			return info;
		}
		
		/// <summary>
		/// Clears and refills the shared m_StatInfo and returns it. With no main character the
		/// cleared object is returned.
		/// </summary>
		public UserStatInfo	ToCharacterStatInfo (eDeckType deckType = eDeckType.PVE)
		{
			m_StatInfo.Clear();
			if(MainCharacter != null)
			{
				m_StatInfo.m_KindID = (byte)MainCharacter.KindID;
			}
			if(MainCharacter != null)
			{
				MainCharacter.CaclBaseStat(ref m_StatInfo, Level, deckType);
			}
			return m_StatInfo;
		}
		
		//캐릭터 정보와 덱 정보 -> 스테이지 정보 변경
		public UserStatInfo GetCharacterStateForDeckInfo (ulong charOID, SummonsDeck deckInfo, eDeckType deckType = eDeckType.PVE)
		{
			UserStatInfo info = new UserStatInfo();
			info.Clear();
			Character cha = GetCharacter(charOID);
			
			if(cha != null)
			{
				info.m_KindID = (byte)cha.KindID;
				
				Character copyCharacter = cha.Clone();
				copyCharacter.SwapDeck(deckInfo, deckType);
				copyCharacter.CaclBaseStat(ref info, Level, deckType);
			}
			
			return info;
		}
		
		//코스팅
		public UserStatInfo GetCharacterStateForItemInfo (Item item, eDeckType deck = eDeckType.PVE)
		{
			UserStatInfo info = new UserStatInfo();
			info.Clear();
			if(MainCharacter != null)
			{
				info.m_KindID = (byte)MainCharacter.KindID;
				
				Character copyCharacter = MainCharacter.Clone();
				
				Item clonedItem = item.Clone(); //장착중인 아이템을 정보만 바꿔서 카피 장착해서 정보뽑아냄
				
				eCharacterrEquipSlot slot = ProtoData.ItemProto.GetEquipSlot(clonedItem.KindID, MainCharacter.KindID);
				copyCharacter.EquipItem (clonedItem, (byte)slot, deck);
				
				copyCharacter.CaclBaseStat(ref info, Level, deck);
			}
			return info;
		}
		
		/// <summary>
		/// Always returns a single space.
		/// </summary>
		public string GetDeckLabel ()
		{
			return " ";
		}
		
		/// <summary>
		/// Codes: 1 no character, 2 no summons, 3 slot taken, 4 summons already in this deck, 5
		/// another summons of the same kind in the deck, 6 no prototype or element at or above
		/// eElement.NONE. Only PVE and PVP set deck; any other deckType leaves it null and the slot
		/// check throws.
		/// </summary>
		public byte IsEnableEquipSummons(ulong OID, ulong CharOID, byte SlotNm, eDeckType deckType)
		{
			Character cha = GetCharacter(CharOID);
			if(cha == null)
				return 1;
			
			Summons newSun = m_SummonInven.FindSummons(OID);
			if(newSun == null)
				return 2;
			
			SummonsDeck deck = null;
			switch(deckType)
			{
				case eDeckType.PVE:
					deck = cha.summonsDeck;
					break;
				case eDeckType.PVP:
					deck = cha.PVPsummonsDeck;
					break;
			}
			
			//Initiator에 빈 슬롯임

			if(!deck.IsEmptySlot(SlotNm))
				return 3;
			
			if(deck.IsEquiped(OID))
				return 4;
			
			//이미 장착하고 있다
			if(deck.ContainSummons(newSun.KindID))
				return 5;
			
			ProtoData.SummonsProtoInfo info = ProtoData.SummonsProto.GetSummonsInfo(newSun.KindID);
			if(info == null || info.Element >= (int)eElement.NONE)
				return 6;
			
			return 0;
		}
		
		/// <summary>
		/// Returns 0 only when the given slot holds exactly this summons OID. An unknown character,
		/// an empty slot, a different OID or another deck type all return 1.
		/// </summary>
		public byte IsUnEquipSummons(ulong OID, ulong CharOID, byte SlotNm, eDeckType deckType)
		{
			Character cha = GetCharacter(CharOID);
			if(cha != null) 
			{
				switch(deckType)
				{
					case eDeckType.PVE:
					{
						Summons tempSum = cha.summonsDeck.GetSummons(SlotNm);
						if((tempSum != null) && (tempSum.OID == OID))
						{
							return 0;
						}
					}
					break;
					
					case eDeckType.PVP:
					{
						Summons tempsum = cha.PVPsummonsDeck.GetSummons(SlotNm);
						if((tempsum != null) && (tempsum.OID == OID))
						{
							return 0;
						}
					}
					break;
				}
			}
			return 1;
		}
		
		/// <summary>
		/// Only existence is checked, so callers run IsEnableEquipSummons first. The deck's own
		/// EquipSummons result is returned, and any deck type other than PVE or PVP gives false.
		/// </summary>
		public bool EquipSummons(ulong OID, ulong CharOID, byte SlotNm, eDeckType DeckType)
		{
			Summons newSun = m_SummonInven.FindSummons(OID);
			Character cha = GetCharacter(CharOID);
			if((newSun != null) && (cha != null) && (newSun.OID == OID))
			{
				switch(DeckType)
				{
					case eDeckType.PVE:
						return cha.summonsDeck.EquipSummons(SlotNm, newSun);
					case eDeckType.PVP:
						return cha.PVPsummonsDeck.EquipSummons(SlotNm, newSun);
				}	
			}
			return false;
		}
		
		/// <summary>
		/// Succeeds only when the deck actually returns a removed summons for that OID and slot.
		/// </summary>
		public bool UnEquipSummons(ulong OID, ulong CharOID, byte SlotNm, eDeckType DeckType)
		{
			Character cha = GetCharacter(CharOID);
			if(cha != null)
			{
				Summons returnSummons = null;
				switch(DeckType)
				{
					case eDeckType.PVE:
					{
						returnSummons = cha.summonsDeck.UnEquipSummons(OID, SlotNm);
					}
					break;
					
					case eDeckType.PVP:
					{
						returnSummons = cha.PVPsummonsDeck.UnEquipSummons(OID, SlotNm);
					}
					break;
				}
				
				if(returnSummons != null)
				{
					return true;
				}
			} 
			return false;
		}
		
		/// <summary>
		/// Takes the destination summons out of the slot, then puts the source into the same slot.
		/// It reports true once the removal succeeded; EquipSummons' own result is not checked.
		/// </summary>
		public bool SwapSummmons(ulong SrcSummonsOID, ulong DstSummonsOID, ulong CharOID, byte SlotNm, eDeckType DeckType)
		{
			Summons SrcSummons = m_SummonInven.FindSummons(SrcSummonsOID);
			if((SrcSummons != null))
			{
				Character cha = GetCharacter(CharOID);
				if(cha != null)
				{
					switch(DeckType)
					{
						case eDeckType.PVE:
						{
							Summons dstSummons = cha.summonsDeck.UnEquipSummons(DstSummonsOID, SlotNm);
							if(dstSummons != null)
							{
								cha.summonsDeck.EquipSummons(SlotNm, SrcSummons);
								return true;
							}
						}
						break;
						
						case eDeckType.PVP:
						{
							Summons dstSummons = cha.PVPsummonsDeck.UnEquipSummons(DstSummonsOID, SlotNm);
							if(dstSummons != null)
							{
								cha.PVPsummonsDeck.EquipSummons(SlotNm, SrcSummons);
								return true;
							}
						}
						break;
					}
				}
			}
			return false;
		}
		
		/// <summary>
		/// Here dstSum holds the summons found by SrcOID, the one being placed into the slot. Code
		/// 3 means the slot does not hold DstOID, and code 4 means the incoming summons is already
		/// somewhere in this deck.
		/// </summary>
		public byte IsSwapSummons(ulong SrcOID, ulong DstOID, ulong CharOID, byte SlotNm, eDeckType deckType)
		{
			Summons dstSum = m_SummonInven.FindSummons(SrcOID);
			
			if(dstSum == null)
				return 1;
			
			Character cha = GetCharacter(CharOID);
			
			if(cha == null)
				return 2;
			
			SummonsDeck deck = null;
			
			switch(deckType)
			{
				case eDeckType.PVE:
					deck = cha.summonsDeck;
					break;
				case eDeckType.PVP:
					deck = cha.PVPsummonsDeck;
					break;
			}
			
			Summons tempSum = deck.GetSummons(SlotNm);
			
			if(tempSum == null || tempSum.OID != DstOID)
				return 3;
			
			if(deck.IsEquiped(SrcOID))
				return 4;
			
			// A kind already in the deck is allowed only when it is the kind being replaced. For
			// example, the slot holds kind 10 and the incoming summons is kind 10: allowed.
			// Incoming kind 12 while another slot holds kind 12: code 5.
			if(deck.ContainSummons (dstSum.KindID))
			{
				if(dstSum.KindID != tempSum.KindID)
					return 5;
			}
			
			ProtoData.SummonsProtoInfo info = ProtoData.SummonsProto.GetSummonsInfo(dstSum.KindID);
			if(info == null || info.Element >= (int)eElement.NONE)
				return 6;
			
			return 0;
		}
		
		/// <summary>
		/// Scans only PVE deck slots 0 to 4 and stops at the first summons of the same kind. With
		/// no same-kind match it returns true.
		/// </summary>
		public bool IsSummonCompare (ulong charOID, ulong OID, int SlotNum = -1)
		{
			Character cha = GetCharacter (charOID);
			Summons TargetSummons = m_SummonInven.FindSummons (OID);

			if (cha == null || TargetSummons == null)
			{
				return false;
			}
			
			//장착한 소환수인지 아닌지 체크해줌 스왑 처리 체크해주기 위해
			for (byte i = 0; i < 5; i++)
			{
				Summons chaSum = cha.summonsDeck.GetSummons (i);
				if (chaSum != null && chaSum.KindID == TargetSummons.KindID)
				{
					// The only same-kind match that still returns true is a swap: SlotNum was
					// given, the match sits in exactly that slot, and it is a different summons.
					// For example, SlotNum 2 with slot 2 holding another summons of the kind gives
					// true; a match in slot 0 gives false.
					if(SlotNum > -1 && chaSum.OID != TargetSummons.OID && i == SlotNum)
						return true;
					
					return false;
				}
			}
						
			return true;
		}
		
		// 0 팔 수 있음, 1 없는 소환수, 2 장착중
		public byte IsSellSummons(ulong OID)
		{
			Summons sellSun = m_SummonInven.FindSummons(OID);
			if(sellSun == null)
				return 1;
			if(sellSun.bEquiped)
				return 2;
			
			return 0;
		}
		
		/// <summary>
		/// 모두 팔 수 있는지 (IsSellSummons), 판매 금액 합계 (소환수 테이블의 Gold, 판매 팝업이
		/// 보여주는 값).
		/// </summary>
		public bool isEnableSummonSell(ulong[] SummonsOIDs, out int SellGold)
		{
			// Keeps going past summons that cannot be sold, so SellGold sums only the sellable
			// ones while the result is false if any one fails. A kind with no table row adds
			// nothing. A null array throws.
			SellGold = 0;
			bool enable = true;
			foreach (ulong oid in SummonsOIDs)
			{
				if (IsSellSummons(oid) != 0)
				{
					enable = false;
					continue;
				}
				DataSummons data = TableData<TableSummons, DataSummons>.Instance.Find(m_SummonInven.FindSummons(oid).KindID);
				if (data != null)
					SellGold += data.Gold;
			}
			return enable;
		}

		/// <summary>
		/// DelSummons first detaches the summons from every deck and deletes its gemstones. The
		/// gold amount is whatever the caller passes and is not recomputed.
		/// </summary>
		public void SellSummons(ulong OID, int SellGold)
		{
			DelSummons(OID);
			Gold += SellGold;
		}
		
		public void BuySummonsInven(Int16 UpdatedInevnCnt)
		{
			m_SummonInven.SetInvenCount (UpdatedInevnCnt);
		}
		
		public void SetSummonsLevel(ulong SummonsOID, Int32 Exp, Int32 Intimacy)
		{
			Summons targetSummons = m_SummonInven.FindSummons(SummonsOID);
			if(targetSummons == null)
			{
				targetSummons = m_SummonInven.FindSummons(SummonsOID);
			}
			
			if(targetSummons != null)
			{
				targetSummons.SetLevel(Exp, Intimacy);
			}
		}
		
		/// <summary>
		/// Must run after the characters and summons are loaded. Entries whose summons or character
		/// is missing are skipped, as are deck type values other than PVE and PVP.
		/// </summary>
		public void InitDeck(DeckInfo[] DeckArray)
		{
			int i = 0, cnt = DeckArray.Length;
			for (; i < cnt; i++)
			{
				DeckInfo info = DeckArray[i];
				Summons newSum = m_SummonInven.FindSummons(info.m_SummonsOID);
				Character cha = GetCharacter(info.m_CharOID);
				if(newSum != null && cha != null)
				{
					switch ((eDeckType)info.m_DeckType)
					{
						case eDeckType.PVE:
							cha.summonsDeck.EquipSummons(info.m_SlotNo, newSum);
							break;
						case eDeckType.PVP:
							cha.PVPsummonsDeck.EquipSummons(info.m_SlotNo, newSum);
							break;
						default:
							break;
					}
				}
			}
		}
		
		/// <summary>
		/// The material deletions go through DelSummons, so materials leave every deck and their
		/// gemstones are deleted too.
		/// </summary>
		public void ReinforceResultSummons(ulong TargetSummonsOID, ulong[] SrcSummonsOID, Int16 ReinforcePoint)
		{
			//목표 소환수에 포인트 증가시켜줌
			Summons TargetSun = m_SummonInven.FindSummons(TargetSummonsOID);
			if(TargetSun != null)
			{
				TargetSun.Reinforce(ReinforcePoint);
			}
			
			//강화에 쓴 소환수 삭제해줌
			for (int i = 0, cnt = SrcSummonsOID.Length; i < cnt; i++)
			{
				DelSummons (SrcSummonsOID [i]);
			}
		}
		
		public byte IsEnableReinforceSummons(ulong TargetSummonsOID, ulong[] SrcSummonsOIDs, out Int16 ReinforcePoint, out Int32 userGold, bool IsUseSummonsPotion = false)
		{
			EventInfo eventInfo = new EventInfo();
			float discountRate = 0.0f;
			ReinforcePoint = 0;
			userGold = 0;
			// More than 10 materials is refused before any lookup.
			if(SrcSummonsOIDs.Length > 10)
				return 1;
			
			//소환수에게 최고레벨 이상의 경험치 주지 못하도록 해준다.
			Summons TargetSun = m_SummonInven.FindSummons(TargetSummonsOID);
			
			if(TargetSun == null)
				return 2;
			
			// Integer division turns the reinforce point into a level. For example, Rank 3 gives a
			// goal of 15, and a point of 225 gives level 15, so code 3.
			int checkLevel = System.Convert.ToInt32((TargetSun.ReinforcePoint / 15));
			
			int ReinforceGoal = TargetSun.Rank + 2 + 10; //10은 최대 레벨
			
			if(checkLevel >= ReinforceGoal)
				return 3;
			
			if(TargetSun.isFullReinforce)
				return 4;
			
			int usedGold = 0;
			
			Int16 OriginalRP = TargetSun.ReinforcePoint;
			// ReinforcePoint starts at the target's current point and grows as ReinforceSummons
			// adds each material's share.
			ReinforcePoint = (Int16)TargetSun.ReinforcePoint;
			
			for (int i = 0, cnt = SrcSummonsOIDs.Length; i < cnt; i++)
			{
				// Each material is priced and scored against the target's rank and element.
				// Nonzero codes are translated by their eReturnResult value, and values with no
				// case pass through unchanged.
				byte i32Ret  = ReinforceSummons(SrcSummonsOIDs[i], TargetSun.Rank, ref ReinforcePoint, ref usedGold, TargetSun.element);
				if(i32Ret > 0)
				{
					switch((eReturnResult)i32Ret)
					{
						case eReturnResult.NotExistReinforcementSummons:
							return 5;

						case eReturnResult.MatchSummons:
							return 6;
						case eReturnResult.IllegalReinforcementBigRank:
							return 7;
						case eReturnResult.IllegalReinforcementOwner:
							return 8;
						case eReturnResult.IllegalReinforcementElement:
							return 14;

						default:
							return i32Ret;
					}
				}
				
				// 서로 다른 소환수가 있는지 검사한다.
				if(TargetSummonsOID == SrcSummonsOIDs[i])
				{
					return 9;
				}
			}
			
			// totalRP is the gain from materials alone; the event and potion bonuses are
			// percentages of it. For example, an original point of 30 and a gain of 25 give 55. A
			// 50% event adds 25*50/100 = 12 in integer math, giving 67, and the potion adds
			// ceil(25*0.2) = 5, giving 72.
			Int16 totalRP = (Int16)(ReinforcePoint - OriginalRP);
			
			// The same eventInfo instance is reused below for the price event lookup.
			bool bEvent = evnetList.GetEventInfo(eEventType.ReinforcePoint,ref eventInfo);
			if(bEvent)
			{
				ReinforcePoint = (Int16)(ReinforcePoint + ((totalRP * eventInfo.RewardValue)/100));
			}
			if(IsUseSummonsPotion)
			{
				if(stackItem.IsUseBoostPotion(eStackItemType.SummonPotion))
				{
					ReinforcePoint = (Int16)(ReinforcePoint + (Int16)System.Math.Ceiling((totalRP *20.0f) / 100.0f));
				}
				else
				{
					// Asking for the potion when IsUseBoostPotion reports false fails the whole
					// check.
					return (byte)eReturnResult.NotExistBoostPotion;
				}	
			}
			
			bool bPriceEvnet = evnetList.GetEventInfo(eEventType.ReinforcePrice,ref eventInfo);
			if(bPriceEvnet)
			{
				// The discount is a percentage of the summed price. For example, 1000 gold at
				// RewardValue 30 gives 1000*0.3 = 300 off, so 700. Convert.ToInt16 rounds the
				// float to the nearest value with ties to even, and throws OverflowException above
				// the Int16 range.
				discountRate = (float)eventInfo.RewardValue * 0.01f;
				userGold = usedGold - System.Convert.ToInt16(usedGold * discountRate);
			}
			else
			{
				userGold = usedGold;
			}
			
			if(m_Gold < userGold)
			{
				return (byte)eReturnResult.NotEnoughBalance;
			}
			
			ProtoData.SummonsProtoInfo info = ProtoData.SummonsProto.GetSummonsInfo(TargetSun.KindID);
			// The target's element is checked last, so gold shortage is reported before code 12.
			if(info.Element == (int)eElement.NONE)
			{
				return 12;
			}
			
			return 0;
		}
		
		/// <summary>
		/// Per-material step. Codes: 1 missing, 2 main summons, 3 material rank above target, 4
		/// rank gap over 3, 5 no price. UsedGold and ReinforcePoint change only when it returns 0.
		/// </summary>
		public byte ReinforceSummons(ulong SrcSummonsOID, byte TargetRank, ref Int16 ReinforcePoint, ref Int32 UsedGold, eElement targetElement)
		{
			Int16 sumRP = 0;
			Summons srcSun = m_SummonInven.FindSummons(SrcSummonsOID);
			
			if(srcSun == null)
			{
				return 1;
			}
			
			if(SrcSummonsOID == m_MainSummonsOID)
			{
				return 2;
			}
			
			if(TargetRank < srcSun.Rank)
			{	
				return 3;
			}
			
			// Both ranks are bytes promoted to int, so the difference cannot wrap. A negative gap
			// was already rejected with code 3.
			if(TargetRank - srcSun.Rank > 3)
			{
				return 4;
			}
			
			// Base points by rank gap: 0 gives 15, 1 gives 10, 2 gives 4, 3 gives 2.
			switch(TargetRank - srcSun.Rank)
			{
				case 0 :
					sumRP += 15;
					break;
				case 1 :
					sumRP += 10;
					break;
				case 2 :
					sumRP += 4;
					break;
				case 3 :
					sumRP += 2;
					break;
				default :
					return 4;
			}
			
			ProtoData.SummonsProtoInfo info = ProtoData.SummonsProto.GetSummonsInfo(srcSun.KindID);
			if(info != null)
			{
				if(info.Element == (int)eElement.NONE)
				{
					// A material whose element is NONE multiplies its base points by its prototype
					// Cost.
					sumRP = (Int16)(sumRP * info.Cost);
				}else if(info.Element >= (int)eElement.Water_ElementReinforce)
				{
					// An element-reinforce material triples its points only when the target has
					// the matching base element or the same element-reinforce type. For example, a
					// gap-1 Fire_ElementReinforce material on a Fire target gives 10*3 = 30; on a
					// Water target it stays 10.
					switch((eElement)info.Element)
					{
						case eElement.Water_ElementReinforce :
							if(targetElement == eElement.Water || (int)targetElement == info.Element)
							{
								sumRP = (Int16)(sumRP * 3.0f);
							}
							break;
						
						case eElement.Fire_ElementReinforce :
							if(targetElement == eElement.Fire || (int)targetElement == info.Element)
							{
								sumRP = (Int16)(sumRP * 3.0f);
							}
							break;
						
						case eElement.Wind_ElementReinforce :
							if(targetElement == eElement.Wind || (int)targetElement == info.Element)
							{
								sumRP = (Int16)(sumRP * 3.0f);
							}
							break;
						
						case eElement.Earth_ElementReinforce :
							if(targetElement == eElement.Earth || (int)targetElement == info.Element)
							{
								sumRP = (Int16)(sumRP * 3.0f);
							}
							break;
						
						case eElement.Dark_ElementReinforce :
							if(targetElement == eElement.Dark || (int)targetElement == info.Element)
							{
								sumRP = (Int16)(sumRP * 3.0f);
							}
							break;
						
						case eElement.Light_ElementReinforce :
							if(targetElement == eElement.Light || (int)targetElement == info.Element)
							{
								sumRP = (Int16)(sumRP * 3.0f);
							}
							break;
					}
				}
			}
			
			// The price depends on the target and material ranks. A price of 0 means the table has
			// no entry, and the method returns 5.
			int price = ProtoData.InGamePriceProto.GetPrice(eInGamePriceType.Reinforce, TargetRank, srcSun.Rank);
			if(price == 0)
			{
				return 5;
			}
			
			UsedGold = UsedGold + price;
			
			ReinforcePoint = (Int16)(ReinforcePoint + sumRP);
			return 0;
		}

		/// <summary>
		/// Applies the new max reinforce value and deletes the single material through DelSummons.
		/// </summary>
		public void MaxReinforceResultSummons(ulong TargetSummonsOID, ulong SrcSummonsOID, byte ReinforcePoint)
		{
			Summons TargetSun = m_SummonInven.FindSummons(TargetSummonsOID);
			if(TargetSun != null)
			{
				TargetSun.MaxReinforce(ReinforcePoint);
			}
			
			DelSummons(SrcSummonsOID);
		}
		
		
		//====================================합성====================================
		public byte IsEnableFusionSummons(ulong TargetSummonsOID, ulong SrcSummonsOID)
		{
			int price;
			return IsEnableFusionSummons(TargetSummonsOID, SrcSummonsOID, out price);
		}

		// price 는 합성 골드 (IsFusionSummon)
		public byte IsEnableFusionSummons(ulong TargetSummonsOID, ulong SrcSummonsOID, out int price)
		{
			// Code 7 from IsFusionSummon means not enough gold. It is held back so material
			// problems are reported first, then returned before the element check.
			byte result = IsFusionSummon(TargetSummonsOID, out price);
			if(result > 0 && result != 7)
				return result;
			
			Summons TargetSun = m_SummonInven.FindSummons(TargetSummonsOID);
			Summons SrcSun = m_SummonInven.FindSummons(SrcSummonsOID);
			
			if(SrcSun == null)
			{
				return 8;
			}
			
			if(TargetSummonsOID == SrcSummonsOID)
			{
				return 9;
			}
			
			if(!SrcSun.IsEnableFusion)
			{
				return 10;
			}
			
			if(TargetSummonsOID == m_MainSummonsOID || SrcSummonsOID == m_MainSummonsOID)
			{
				return 12;
			}
		
			if(TargetSun.Rank != SrcSun.Rank)
			{
				return 13; 
			}
			
			if(result == 7)
			{
				return result;
			}	
			
			// A source at or above Water_ElementReinforce is an element-reinforce summons and must
			// have exactly the target's element value.
			if(SrcSun.element >= eElement.Water_ElementReinforce &&
				TargetSun.element != SrcSun.element)
			{
				return 14;
			}
			
			return 0;
		}	
		
		//====================================합성====================================
		public byte IsEnableRandomFusionSummons(ulong TargetSummonsOID, ulong SrcSummonsOID)
		{
			int price;
			return IsEnableRandomFusionSummons(TargetSummonsOID, SrcSummonsOID, out price);
		}

		public byte IsEnableRandomFusionSummons(ulong TargetSummonsOID, ulong SrcSummonsOID, out int price)
		{
			// Same flow as IsEnableFusionSummons, with the random fusion price and rank rules.
			byte result = IsRandomFusionSummon(TargetSummonsOID, out price);
			if(result > 0 && result != 7)
				return result;
			
			Summons TargetSun = m_SummonInven.FindSummons(TargetSummonsOID);
			Summons SrcSun = m_SummonInven.FindSummons(SrcSummonsOID);
			
			if(SrcSun == null)
			{
				return 8;
			}
			
			if(TargetSummonsOID == SrcSummonsOID)
			{
				return 9;
			}
			
			if(!SrcSun.IsEnableFusion)
			{
				return 10;
			}
			
			if(TargetSummonsOID == m_MainSummonsOID || SrcSummonsOID == m_MainSummonsOID)
			{
				return 12;
			}
			
			if(TargetSun.Rank != SrcSun.Rank)
			{
				return 13; 
			}
			
			if(result == 7)
			{ 
				return result;
			}	
			
			// Random fusion refuses any element-reinforce source, whatever the target's element.
			if(SrcSun.element >= eElement.Water_ElementReinforce)
			{
				return 14;
			}
			
			return 0;
		}
		
		/// <summary>
		/// Checks a max-reinforce that uses one material of the same kind. Reports the new max
		/// point and its gold cost.
		/// </summary>
		// 초월 강화 (IsEnableMaxReinforceSummons)
		public byte IsEnableOverReinforceSummon(ulong TargetSummonsOID, ulong SrcSummonsOID, out byte MaxReinforcePoint, out Int32 RetUsedGold)
		{
			return IsEnableMaxReinforceSummons(TargetSummonsOID, SrcSummonsOID, out MaxReinforcePoint, out RetUsedGold);
		}

		/// <summary>
		/// 재료 없이 대상만 초월 강화할 수 있는지: 1 대상 없음, 2 이미 최대, 골드가 모자라면
		/// NotEnoughBalance. gold 는 다음 한 단계의 가격.
		/// </summary>
		public byte isOverReinforceSummon(ulong TargetSummonsOID, out Int32 gold)
		{
			gold = 0;
			Summons TargetSun = m_SummonInven.FindSummons(TargetSummonsOID);
			if(TargetSun == null)
				return 1;

			// The limit is Rank + 12, the same goal the other reinforce checks use.
			if(System.Convert.ToInt32(TargetSun.fullReinforce) >= TargetSun.Rank + 2 + 10)
				return 2;

			// The price step is the current maxReinforce halved. For example, maxReinforce 4 asks
			// for step 2. Convert.ToByte throws if the value does not fit a byte.
			gold = (int) ProtoData.InGamePriceProto.GetMaxReinforcePrice (TargetSun.Rank, Convert.ToByte (TargetSun.maxReinforce / 2),  eInGamePriceType.MaxReinforce);
			if(m_Gold < gold)
				return (byte)eReturnResult.NotEnoughBalance;
			return 0;
		}

		/// <summary>
		/// Codes: 1 no target, 2 fullReinforce at Rank + 12, 3 to 5 or a raw value from
		/// MaxReinforceSummons, 6 target element NONE, 7 gold short. The gold shortage uses plain 7
		/// here, not NotEnoughBalance.
		/// </summary>
		public byte IsEnableMaxReinforceSummons(ulong TargetSummonsOID, ulong SrcSummonsOID, out byte MaxReinforcePoint, out Int32 RetUsedGold)
		{ 
			MaxReinforcePoint = 0;
			RetUsedGold = 0;
			
			Summons TargetSun = m_SummonInven.FindSummons(TargetSummonsOID);
			
			if(TargetSun == null)
			{
				return 1;
			}
			
			int inputFullpoint = System.Convert.ToInt32(TargetSun.fullReinforce);
			int reinforceGoal = TargetSun.Rank + 2 + 10; //10은 최대 레벨
			
			if(inputFullpoint >= reinforceGoal)
			{
				return 2;
			}
			
			int usedGold = 0;
			MaxReinforcePoint = TargetSun.maxReinforce;
			// MaxReinforcePoint starts at the target's current max and receives the increased
			// value.
			byte i16Ret = MaxReinforceSummons(TargetSun , SrcSummonsOID, ref MaxReinforcePoint, ref usedGold);
			if(i16Ret > 0)
			{
				switch ((eReturnResult)i16Ret)
				{
					case eReturnResult.NotExistReinforcementSummons:
						return 3;
					case eReturnResult.MatchSummons:
						return 4;
					case eReturnResult.IllegalReinforcementBigRank:
						return 5;
					default:
						return i16Ret;
				}
			}
			
			RetUsedGold = usedGold;
			
			ProtoData.SummonsProtoInfo info = ProtoData.SummonsProto.GetSummonsInfo(TargetSun.KindID);
			if(info.Element == (int)eElement.NONE)
			{
				return 6;
			}
			
			if(m_Gold < usedGold)
			{
				return 7;
			}
			
			return 0;
		}
		
		/// <summary>
		/// The material must exist, must not be the main summons, and must share the target's
		/// KindID. Its codes 1 to 3 are mapped by eReturnResult in the caller.
		/// </summary>
		private byte MaxReinforceSummons(Summons TargetSummons, ulong materialSummonsOID, ref byte MaxReinforcePoint, ref int UsedGold)
		{
			Summons materialSummons = m_SummonInven.FindSummons (materialSummonsOID);
			
			if(materialSummons == null)
			{
				return 1;
			}
			
			if(materialSummonsOID == m_MainSummonsOID)
			{
				return 2;
			}
			
			if(TargetSummons.KindID != materialSummons.KindID)
			{
				return 3;
			}
            	
			// Each use adds 2, capped at 10. For example, 9 becomes 11 and is clamped to 10.
			MaxReinforcePoint += 2;
			if (MaxReinforcePoint > 10)
			{
				MaxReinforcePoint = 10;
			}
			
			// Priced from the target's stored maxReinforce before the increase, not from the new
			// value.
			UsedGold = (int) ProtoData.InGamePriceProto.GetMaxReinforcePrice (TargetSummons.Rank, Convert.ToByte (TargetSummons.maxReinforce / 2),  eInGamePriceType.MaxReinforce);
			return 0;
		}
		
		
		/// <summary>
		/// Codes: 1 no target, 2 not fusible, 4 no next kind (GetNextSummonsID at or below 0), 5 no
		/// price, 6 element NONE, 7 gold short. This method never returns 3.
		/// </summary>
		public byte IsFusionSummon (ulong targetOID, out int gold)
		{
			gold = 0;
			
			Summons targetSummon = m_SummonInven.FindSummons (targetOID);
			
			if (targetSummon == null)
			{
				return 1;
			}
			
			//합성이 가능한지 판별해줌
			if(!targetSummon.IsEnableFusion)
			{
				return 2;
			}
			
			//가능한 다음 단계가 있는지 체크
			int i32NextSumKindID = ProtoData.SummonsProto.GetNextSummonsID (targetSummon.KindID);
			if (i32NextSumKindID <= 0)
			{
				return 4;
			}
			
			// The price is looked up for the rank after fusion, Rank + 1, with a fixed second
			// argument of 2.
			int i32Price = ProtoData.InGamePriceProto.GetPrice (eInGamePriceType.Fusion, (byte)(targetSummon.Rank + 1), 2);
			if (i32Price == 0)
			{
				return 5;
			}
			
			ProtoData.SummonsProtoInfo proto = ProtoData.SummonsProto.GetSummonsInfo(targetSummon.KindID);
			if(proto.Element == (int)eElement.NONE)
			{
				return 6;
			}
			
			//합성 골드는 유저의 창에 보여주도록 한다. 유저 골드보다 큰 경우는 막아버린다. 
			gold = i32Price;
			if (m_Gold < i32Price)
			{
				return 7;
			}
			
			return 0;
		}
		
		/// <summary>
		/// Same codes as IsFusionSummon except that 3 replaces the next-kind check: ranks of 7 or
		/// more cannot take part. The price comes from the Randomfusion table.
		/// </summary>
		public byte IsRandomFusionSummon (ulong targetOID, out int gold)
		{
			gold = 0;
			
			Summons targetSummon = m_SummonInven.FindSummons (targetOID);
			
			if (targetSummon == null)
			{
				return 1;
			}
			
			//합성이 가능한지 판별해줌
			if(!targetSummon.IsEnableFusion)
			{
				return 2;
			}
			
			//랭크 7은 합성이 불가능
			if(targetSummon.Rank >= 7)
			{
				return 3;
			}
			
			int i32Price = ProtoData.InGamePriceProto.GetPrice (eInGamePriceType.Randomfusion, (byte)(targetSummon.Rank + 1), 2);
			if (i32Price == 0)
			{
				return 5;
			}
			
			ProtoData.SummonsProtoInfo proto = ProtoData.SummonsProto.GetSummonsInfo(targetSummon.KindID);
			if(proto.Element == (int)eElement.NONE)
			{
				return 6;
			}
			
			//합성 골드는 유저의 창에 보여주도록 한다. 유저 골드보다 큰 경우는 막아버린다. 
			gold = i32Price;
			if (m_Gold < i32Price)
			{
				return 7;
			}
			
			return 0;
		}
		
		//========================강화========================
		public void SetCoins(Int32 Gold,Int32 Cash, Int32 FPoint)
		{
			m_Gold = Gold;
			m_Cash = Cash;
			m_FPoint = FPoint;
		}
		
		public void SetSummonMileage(byte Mileage)
		{
			m_SummonMileage = Mileage;
		}
		
		//items 
		public bool IsEnableSell(ulong ItemOID, out Item i)
		{
			i = m_Inventory.FindItem (ItemOID);
			if(i != null)
			{
				return true;
			}else
			{
				return false;
			}
		}
		
		/// <summary>
		/// Before removal, the item is unequipped from whichever character holds it in the PVE deck
		/// and in the PVP deck. The inventory delete runs even when the item was not found.
		/// </summary>
		public void DelItem(ulong ItemOID)
		{
			Item item = m_Inventory.FindItem (ItemOID);
			if(item != null)
			{
				Character cha = GetCharacter(item.EquipedChaOID);
				if(cha != null)
				{
					cha.UnEquipItem(ItemOID, (byte)eCharacterrEquipSlot.End, eDeckType.PVE);
				}
				
				cha = GetCharacter(item.PVPEquipedChaOID);
				if(cha != null)
				{
					cha.UnEquipItem(ItemOID, (byte)eCharacterrEquipSlot.End, eDeckType.PVP);
				}
			}
			m_Inventory.DelItem(ItemOID);
		}
		
		/// <summary>
		/// Detaches the summons from every character listed as holding it in a PVE or PVP deck,
		/// then deletes each gemstone on it, then removes the summons.
		/// </summary>
		public void DelSummons(ulong summonsOID)
		{
			Summons summons = m_SummonInven.FindSummons (summonsOID);
			if ( ( summons != null ) )
			{
				foreach ( var OID in summons.equipedChaOIDs)
				{
					Character cha = GetCharacter(OID);
					if(cha != null)
					{
						cha.summonsDeck.UnEquipSummons(summonsOID);
					}
				}
				
				foreach ( var PVPOID in summons.PVPEquipedChaOIDs)
				{
					Character cha = GetCharacter(PVPOID);
					if(cha != null)
					{
						cha.PVPsummonsDeck.UnEquipSummons(summonsOID);
					}
				}
				
				// The attached gemstones are deleted outright through DelGemstone, not returned to
				// the gemstone inventory.
				foreach ( var gemOID in summons.equipGemsontOIDs)
				{
					DelGemstone(gemOID);
				}
			}
		
			m_SummonInven.DelSummons(summonsOID);
		}
		
		/// <summary>
		/// Cash and ConDisCash are compared with cash, FriendPoint with friend points. When the
		/// price lookup fails, no balance check is made but the full-inventory check still applies.
		/// Unknown gacha types return false with PayVl 0.
		/// </summary>
		public bool IsEnableItemgacha(GachaType type, out int PayVl)
		{
			PayVl = 0;
			
			switch(type)
			{
				case GachaType.Cash :
					if(ProtoData.INAPTableProto.GetGachaPay(eCDGroup.GachaItem, out PayVl))
					{
						if(m_Cash < PayVl)
						{
							return false;
						}
					}
					break;
					
				case GachaType.FriendPoint :
					if(ProtoData.INAPTableProto.GetGachaPay(eCDGroup.GachaItemFPoint, out PayVl))
					{
						if(m_FPoint < PayVl)
						{
							return false;
						}
					}
					break;
					
				case GachaType.ConDisCash :
					if(ProtoData.INAPTableProto.GetGachaPay(eCDGroup.GachaItemConDis, out PayVl))
					{
						if(m_Cash < PayVl)
						{
							return false;
						}
					}
					break;
					
				default :
					return false;
			}
			
			if(m_Inventory.IsFull)
			{
				return false;
			}
			
			return true;
		}
		
		/// <summary>
		/// Needs the item in inventory, a user level at least the item's EquipLevel, a non-zero
		/// character OID, and the character's own slot check.
		/// </summary>
		public bool IsEnableItemEquip(ulong ItemOID, ulong ChaOID, byte SlotNo, eDeckType deckType)
		{
			Item newItem = m_Inventory.FindItem (ItemOID);
			if(newItem != null && m_Level >= newItem.EquipLevel && ChaOID != 0)
			{
				Character cha;
				
				if(m_CharacterMap.TryGetValue(ChaOID, out cha) && cha.IsEnableEquipItem(newItem, SlotNo, deckType))
				{
					return true;
				}
			}
			return false;
		}
		
		
		/// <summary>
		/// A zero item or character OID is refused before the character is looked up.
		/// </summary>
		public bool IsEnableUnEuqipItem(ulong ItemOID, ulong ChaOID, byte SlotNo, eDeckType deckType)
		{
			if(ChaOID == 0 || ItemOID == 0)
			{
				return false;
			}
		
			Character cha;
			
			if(m_CharacterMap.TryGetValue(ChaOID, out cha) && cha.IsEnableUnEuqipItem(ItemOID, SlotNo, deckType))
			{
				return true;
			}
			
			return false;

		}
		
		/// <summary>
		/// Does no checks itself; IsEnableItemEquip is expected to have passed.
		/// </summary>
		public void EuqipItem(ulong ItemOID, ulong ChaOID, byte SlotNo, eDeckType deckType)
		{
			Item newItem = m_Inventory.FindItem (ItemOID);
			EquipItem(newItem, ChaOID, SlotNo, deckType);
		
		}
		
		
		public void UnEuqipItem(ulong ItemOID, ulong ChaOID, byte SlotNo, eDeckType deckType)
		{
			Character cha = null;
			if(m_CharacterMap.TryGetValue(ChaOID, out cha))
			{
				cha.UnEquipItem(ItemOID, SlotNo, deckType);
			}
		}
		
		/// <summary>
		/// m_Mana must already exist, so SetUserInfo must have run. Mana and
		/// HiveModuleDelegate.MATEventLevel15 are told only when the recomputed level differs. For
		/// example, exp moving the level from 14 to 15 calls both; more exp within level 15 calls
		/// neither.
		/// </summary>
		public void SetExp(Int32 Exp)
		{
			m_Exp = Exp;
			
			Int16 calcLv = ProtoData.UserLevelProto.CaclLevel (Exp);
			
			if (calcLv != m_Level)
			{
				m_Level = calcLv;
				m_Mana.LevelChanged (m_Level);
				
				if (calcLv == 15)
				{
					HiveModuleDelegate.MATEventLevel15();
				}
			}
		}
		
		//스킬업
		public byte IsEnableSkillUp(ulong TargetSummonsOID, ulong[] SrcItemsOIDs, out short SkillLevelPoint, out Int32 RetUsedGold, bool IsUsePotion = false)
		{
			SkillLevelPoint = 0;
			RetUsedGold = 0;
			
			Summons TargetSun = m_SummonInven.FindSummons(TargetSummonsOID);
			if(TargetSun == null)
				return 1;
			
			if(TargetSun.isMaxSkillUp)
				return 2;
			
			short stackSkillLevelPoint = 0;
			SkillLevelPoint = TargetSun.skillLevelPoint;
			
			// Each OID is looked up as an item and as a summons. An item wins when both match, and
			// a summons supplies its Rank where an item would supply its grade.
			foreach(ulong itemOID in SrcItemsOIDs)
			{
				Item srcItem = m_Inventory.FindItem(itemOID);
				// 소환수 창은 소환수를 재료로 준다: 그 등급이 아이템의 grade 자리 (가격표의 materialRank)
				Summons srcSun = m_SummonInven.FindSummons(itemOID);
				if(srcItem == null && srcSun == null)
					return 3;
				byte grade = srcItem != null ? srcItem.grade : srcSun.Rank;
				
				short skillLevelPoint = 0;
				// Grades 1 to 7 take their points from BalanceProto. Any other grade gives 0
				// points but is still priced.
				switch(grade)
				{
					case 1 :
						skillLevelPoint = (short)ProtoData.BalanceProto.SkillUPPoint_1;
						break;
					
					case 2 :
						skillLevelPoint = (short)ProtoData.BalanceProto.SkillUPPoint_2;
						break;	
					
					case 3 :
						skillLevelPoint = (short)ProtoData.BalanceProto.SkillUPPoint_3;
						break;	
					
					case 4 :
						skillLevelPoint = (short)ProtoData.BalanceProto.SkillUPPoint_4;
						break;
					
					case 5 :
						skillLevelPoint = (short)ProtoData.BalanceProto.SkillUPPoint_5;
						break;
					
					case 6 :
						skillLevelPoint = (short)ProtoData.BalanceProto.SkillUPPoint_6;
						break;
					
					case 7 :
						skillLevelPoint = (short)ProtoData.BalanceProto.SkillUPPoint_7;
						break;
				}
				
				// A SkillOrb item multiplies its points by its option value 1, converted to a
				// byte.
				if(srcItem != null && srcItem.ItemType == eItemType.SkillOrb)
				{
					ProtoData.ItemProtoInfo itemInfo = ProtoData.ItemProto.GetItemInfo(srcItem.KindID);
					if(itemInfo != null)
					{
						skillLevelPoint = (short)(skillLevelPoint * System.Convert.ToByte(itemInfo.m_OptionVl1));
					}
				}
				
				//스킬 업
				int price = ProtoData.InGamePriceProto.GetPrice(eInGamePriceType.Skillup, TargetSun.Rank, grade);
				// A missing price entry for the target rank and material grade fails with 4.
				if(price == 0)
				{
					return 4;
				}
				
				RetUsedGold = RetUsedGold + price;
				
				stackSkillLevelPoint = (short)(stackSkillLevelPoint + skillLevelPoint);
			}
			
			
			
			if(IsUsePotion)
			{
				if(stackItem.IsUseBoostPotion(eStackItemType.SkillPotion))
				{
					// The potion adds 20% of the material points, rounded up and cast to byte. For
					// example, 10 points gain ceil(2.0) = 2, giving 12.
					stackSkillLevelPoint = (short)(stackSkillLevelPoint + (byte)System.Math.Ceiling((stackSkillLevelPoint * 20.0f) / 100.0f));
				}
				else
				{
					return 8; 
				}
			}
			
			
			SkillLevelPoint = (Int16)(SkillLevelPoint + stackSkillLevelPoint);
			// The final value is clamped to the summons' maximum. For example, a current 90 plus
			// 12 gives 102, which is capped to a max of 100.
			if(SkillLevelPoint > TargetSun.maxSkillLVPoint)
			{
				SkillLevelPoint = (Int16)TargetSun.maxSkillLVPoint;
			}
			
			// The gold check comes after the point calculation, so SkillLevelPoint is already
			// filled in when 6 is returned.
			if(RetUsedGold > m_Gold)
			{
				return 6;
			}
			
			ProtoData.SummonsProtoInfo info = ProtoData.SummonsProto.GetSummonsInfo(TargetSun.KindID);
			if(info.Element == (int)eElement.NONE)
			{
				return 7;
			}
			
			return 0;
		}
		
		/// <summary>
		/// Both DelItem and DelSummons are called for every material OID because a material may be
		/// either kind.
		/// </summary>
		public void SkillUp(ulong TargetSummonsOID, ulong[] SrcItemOIDs, Int16 SkillUpPoint)
		{
			Summons TargetSun = m_SummonInven.FindSummons(TargetSummonsOID);
			if(TargetSun != null)
			{
				TargetSun.SkillUp(SkillUpPoint);
			}
			
			//스킬업 시킨놈들 지워줌
			for (int i = 0, cnt = SrcItemOIDs.Length; i < cnt; i++)
			{
				DelItem(SrcItemOIDs[i]);
				DelSummons(SrcItemOIDs[i]);
			}
		}
		
		/// <summary>
		/// Must run after items and characters are loaded. An OID missing from the inventory passes
		/// a null item on to the character.
		/// </summary>
		public void InitItemEquip(ItemEquipInfo[] itemEquipArray)
		{
			for(int i = 0; i < itemEquipArray.Length; ++i)
			{
				Item item = m_Inventory.FindItem(itemEquipArray[i].m_ItemOID);
				EquipItem(item, itemEquipArray[i].m_ChaOID, itemEquipArray[i].m_SlotNo, (eDeckType)itemEquipArray[i].m_DeckType);
			}
		}
		
		public void SetMainSummonsOID(ulong summonsOID)
		{
			m_MainSummonsOID = summonsOID;
		}

		/// <summary>
		/// GetMainSummonCheck and IsLeaderMonster both delegate to this comparison.
		/// </summary>
		public bool GetMainSummonChkec(ulong summonOID)
		{
			return m_MainSummonsOID.Equals(summonOID);
		}

		public bool GetMainSummonCheck(ulong summonOID)
		{
			return GetMainSummonChkec(summonOID);
		}

		// 대표 소환수인지
		public bool IsLeaderMonster(Summons summons)
		{
			return summons != null && GetMainSummonChkec(summons.OID);
		}

		// 팔 수 있는 아이템들인지 (가지고 있고 장착중이 아님), 판매 금액 합계
		public bool isEnableGatherSell(ulong[] ItemOIDs, out int SellGold)
		{
			SellGold = 0;
			bool enable = true;
			foreach (ulong oid in ItemOIDs)
			{
				Item item = m_Inventory.FindItem(oid);
				if (item == null || item.isEquiped)
				{
					enable = false;
					continue;
				}
				SellGold += item.SellGold;
			}
			return enable;
		}

		/// <summary>
		/// BitArray fills bit index 0 from the byte's least significant bit. For example, 5 sets
		/// indexes 0 and 2.
		/// </summary>
		public void SetTogleItem(byte TogleItem)
		{
			byte[] buff = new byte[1];
			buff[0] = TogleItem;
			m_TogleItem = new BitArray(buff);
		}
		
		/// <summary>
		/// First empties every character's PVP summons deck and PVP item slots, then reloads from
		/// the arrays. PVE entries in those arrays would also be applied to PVE decks by InitDeck
		/// and InitItemEquip.
		/// </summary>
		public void CopyedPVPDeck(DeckInfo[] deckInfos, ItemEquipInfo[] itemEqupipInfos)
		{
			foreach(Character cha in m_CharacterMap.Values)
			{
				cha.PVPsummonsDeck.ClearEquip();
				cha.ClearPVPItemEquip();
			}
			
			InitDeck(deckInfos);
			InitItemEquip(itemEqupipInfos);
		}
		
		//보석
		public bool isEnableMakeGemstone(ulong[] ItemOIDs, out List<Int32> ItemKindIDs)
		{
			ItemKindIDs = new List<Int32>();
			
			foreach(ulong itemOID in ItemOIDs)
			{
				Item item = ItemInven.FindItem(itemOID);
				if(item == null)
					return false;
				
				ItemKindIDs.Add(item.KindID);
			}
			
			if(!m_GemstoneInven.canMakeInvenCount)
				return false;
			
			return true;
		}
		
		//보석 초기화
		public void InitGemstoneEquip(GemstoneEquipInfo[] equipArray)
		{
			if(equipArray == null)
				return;
			
			foreach(GemstoneEquipInfo equip in equipArray)
			{
				Summons summons = m_SummonInven.FindSummons(equip.m_SummonsOID);
				Gemstone gemstone = m_GemstoneInven.FindGemstone(equip.m_GemstonOID);
				if(summons != null && gemstone != null)
				{
					summons.GemstoneEquip(gemstone, equip.m_SlotNo);
				}
			}
		}

		//보석 강화시키기
		public bool isEnableGemstoneReinforce(ulong TargetGemOID, ulong[] SrcGemOIDs, out Int16 ReinforcePoint, out Int32 UsedGold)
		{
			ReinforcePoint = 0;
			UsedGold = 0;
			
			Gemstone targetGem = m_GemstoneInven.FindGemstone(TargetGemOID);
			if(targetGem == null)
				return false;
			
			if(targetGem.isFullReinforce)
				return false;
			
			ReinforcePoint = targetGem.ReinforcePoint;
			
			foreach(ulong gemOID in SrcGemOIDs)
			{
				Gemstone srcGem = m_GemstoneInven.FindGemstone(gemOID);
				if(srcGem == null)
					return false;
				
				ReinforcePoint = (Int16)(ReinforcePoint + ProtoData.GemPointProto.GetAddPoint(targetGem.Grade, srcGem.Grade, srcGem.Reinforce));
				UsedGold = UsedGold + ProtoData.GemMakeGoldProto.GetReinforceGold(targetGem.Grade, srcGem.Grade);
			}
			
			if(m_Gold < UsedGold)
				return false;
			
			if(ReinforcePoint > ProtoData.GemPointProto.GetNeedPoint(targetGem.Grade))
				ReinforcePoint = ProtoData.GemPointProto.GetNeedPoint(targetGem.Grade);
			
			return true;
		}
		
		//보석 제거
		public void DelGemstone(ulong srcGemOID)
		{
			Gemstone gemstone = gemstoneInven.FindGemstone(srcGemOID);
			if(gemstone != null)
			{
				if(gemstone.equipedSummonsOID != 0)
				{
					Summons summons = m_SummonInven.FindSummons(gemstone.equipedSummonsOID);
					if(summons != null)
					{
						summons.GemstoneUnEquip(gemstone.OID);
					}
				}
				gemstoneInven.DeleteGemstone(srcGemOID);
			}
		}
		
		//보석 합성할 수 있는지 체크
		public bool isEnableGemstoneFusion(ulong TargetGemOID, ulong SrcGemOID, out Int32 UsedGold, out byte UpdateGrade)
		{
			UsedGold = 0;
			UpdateGrade = (byte)eGemGrade.Onyx;
			
			Gemstone targetGem = gemstoneInven.FindGemstone(TargetGemOID);
			Gemstone srcGem = gemstoneInven.FindGemstone(SrcGemOID);
			if(targetGem == null || srcGem == null)
				return false;
			
			if(!targetGem.isFullReinforce || !srcGem.isFullReinforce)
				return false;
			
			if(targetGem.Grade >= (byte)eGemGrade.Diamond)
				return false;
			
			if(targetGem.Grade != srcGem.Grade)
				return false;
			
			if(targetGem.gemType != srcGem.gemType)
				return false;
			
			UsedGold = ProtoData.GemMakeGoldProto.GetFusionGold(targetGem.Grade);
			
			UpdateGrade = (byte)(targetGem.Grade+1);
			
			return true;
		}
		
		//보석 합성 결과 
		public void GemstoneFusionRet(ulong TargetOID, ulong SrcOID, byte UpdateGrade)
		{
			Gemstone targetGem = gemstoneInven.FindGemstone(TargetOID);
			if(targetGem != null)
			{
				targetGem.SetGrade(UpdateGrade);
			}
			
			Gemstone srcGem = gemstoneInven.FindGemstone(SrcOID);
			if(srcGem != null)
			{
				Summons summons = m_SummonInven.FindSummons(srcGem.equipedSummonsOID);
				if(summons != null)
				{
					summons.GemstoneUnEquip(srcGem.OID);
				}
				gemstoneInven.DeleteGemstone(srcGem.OID);
			}
			
		}
		
		//보석 장착
		public byte isEnableEquipGemstone(ulong SummonsOID, byte SlotNo, ulong GemstoneOID)
		{
			Summons summons = m_SummonInven.FindSummons(SummonsOID);
			if(summons == null || !summons.isEmqtyGemSlot(SlotNo))
				return 1;
			
			Gemstone gemstone = gemstoneInven.FindGemstone(GemstoneOID);
			if(gemstone == null || gemstone.equipedSummonsOID != 0)
				return 2;
			
			return 0;
		}
		
		//보석 장착시키기
		public void EquipGemstone(ulong SummonsOID, byte SlotNo, ulong GemOID)
		{
			Summons summons = m_SummonInven.FindSummons(SummonsOID);
			if(summons != null)
			{
				Gemstone gemstone = gemstoneInven.FindGemstone(GemOID);
				if(gemstone != null)
				{
					summons.GemstoneEquip(gemstone, SlotNo);
				}
			}
			
		}
		
		//보석 해제
		public byte isEnableUnEquipGemstone(ulong SummonsOID, byte SlotNo, ulong GemstoneOID, out Int32 UnEquipGold)
		{
			UnEquipGold = 0;
			Gemstone gemstone = gemstoneInven.FindGemstone(GemstoneOID);
			if(gemstone == null || gemstone.equipedSummonsOID == 0)
				return 1;
			
			UnEquipGold = ProtoData.GemMakeGoldProto.GetUnEquipGold(gemstone.Grade);
			if(m_Gold < UnEquipGold)
				return 2;
			
			Summons summons = m_SummonInven.FindSummons(gemstone.equipedSummonsOID);
			if(summons == null)
				return 3;
			
			if(SlotNo != summons.GetEquipSlot (GemstoneOID))
				return 4;
			
			return 0;
		}
		
		//보석 해제하기
		public void UnEquipGemstone(ulong GemOID)
		{
			Gemstone gemstone = gemstoneInven.FindGemstone(GemOID);
			if(gemstone != null)
			{
				Summons summons = m_SummonInven.FindSummons(gemstone.equipedSummonsOID);
				if(summons != null)
				{
					summons.GemstoneUnEquip(GemOID);
				}
			}
		}
		
		/// <summary>
		/// Checks only the gem being equipped: it must exist and not already be on a summons.
		/// </summary>
		public byte isEnableSwapGemstone(ulong EquipGemOID, ulong UnEquipGemOID, ulong SummonsOID, byte SlotNo)
		{
			//장착할 보석 체크
			Gemstone gemstone = gemstoneInven.FindGemstone(EquipGemOID);
			if(gemstone == null || gemstone.equipedSummonsOID != 0)
				return 1;
			
			return 0;
		}
		
		//보석 오픈 가능 한지
		public byte isEnableOpenGemstoneSlot(ulong SummonsOID, byte SlotNo, out Int32 usedCash)
		{
			usedCash = 1; //1입력
			
			Summons summons = m_SummonInven.FindSummons(SummonsOID);
			if(summons == null || summons.isOpenGemSlot(SlotNo))
				return 1;
			
			usedCash = ProtoData.GemMakeGoldProto.GetOpenGemSlotCash(1);
			if(m_Cash < usedCash)
				return 2;
			
			return 0;
		}
		#endregion
	}

}
