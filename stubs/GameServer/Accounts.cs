// Stands in for the game's servers (not rebuilt): the accounts, in memory for the server's run, keyed
// by the sign-in id (vid). A new account starts from the starter file beside the server (plain JSON:
// its coins, characters, items, summons and gems, by the kind ids of the game's tables). Every
// answer reads and changes these records; the packet structs are the project's own.
using System;
using System.Collections.Generic;
using System.IO;
using MiniJSON;
using ZenriMex;

public class Account
{
	public ulong vid;
	public ulong OID;
	public string name;
	public int exp, gold, cash, fpoint;
	public short mana, ticket;
	public short invenCount, summonsInvenCount, gemstoneInvenCount;
	public long tutorialSave;
	public byte summonMileage;
	public ulong mainCharOID, mainSummonsOID;
	public List<CharacterInfo> characters = new List<CharacterInfo>();
	public List<ItemInfo> items = new List<ItemInfo>();
	public List<SummonsInfo> summons = new List<SummonsInfo>();
	public List<DeckInfo> deck = new List<DeckInfo>();
	public List<GemstoneInfo> gemstones = new List<GemstoneInfo>();
	public List<ItemEquipInfo> itemEquips = new List<ItemEquipInfo>();
	public List<StackInfo> stacks = new List<StackInfo>();
	public List<QuestInfo> quests = new List<QuestInfo>();
	public List<MissionInfo> missions = new List<MissionInfo>();
	public List<ClearedActInfo> clearedActs = new List<ClearedActInfo>();
	public List<BaseFriendInfo> friends = new List<BaseFriendInfo>();
	public List<ZenriMex.EventInfo> events = new List<ZenriMex.EventInfo>();
	public int attendCount;
	public DateTime lastAttend;		// the day of the last attendance counted
	public DateTime manaTime;		// when the mana regen was last counted (MinValue: not yet)
	public eTownType town = eTownType.Normal;
	public List<GemstoneEquipInfo> gemEquips = new List<GemstoneEquipInfo>();
	public DateTime questDay, questWeek;	// the day (the week's Sunday) the daily (weekly) quests are of
	public bool dayAllClear, weekAllClear;	// their all-clear reward taken
	public DateTime attendRewarded, onceLast, onceRewarded;	// the days of the attendance rewards; of the new-user attendance counted
	public int onceCount;
	public long commonEventSave, commonEventSaveTime;
	public Dictionary<string, object> starter;	// the starter file it was made from (its attendance lists)
	public Dictionary<string, int> bought = new Dictionary<string, int>();	// the store's limited goods bought, by table and number
	public Session session;		// the connection it is logged in on, or null
	public List<MailInfo> mails = new List<MailInfo>();
	public ushort chatChannel;

	public ZenriMex.UserInfo ToUserInfo()
	{
		ZenriMex.UserInfo info = new ZenriMex.UserInfo();
		info.m_OID = OID;
		info.m_Name = name;
		info.m_Exp = exp;
		info.m_Mana = mana;
		info.m_Ticket = ticket;
		info.m_Gold = gold;
		info.m_Cash = cash;
		info.m_FPoint = fpoint;
		info.m_InvenCnt = invenCount;
		info.m_SummonsInvenCnt = summonsInvenCount;
		info.m_GemstoneInvenCnt = gemstoneInvenCount;
		info.m_MainChaOID = mainCharOID;
		info.m_MainSummonsOID = mainSummonsOID;
		info.m_SummonMileage = summonMileage;
		info.m_TutorialSave = tutorialSave;
		info.m_CommonEventSave = commonEventSave;
		info.m_CommonEventSaveTimeTick = commonEventSaveTime;
		info.TutorialAccept = new byte[15];
		info.TutorialComplete = new byte[15];
		return info;
	}
}

public class Accounts
{
	readonly Dictionary<ulong, Account> m_ByVid = new Dictionary<ulong, Account>();
	readonly Dictionary<string, Account> m_ByName = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
	readonly string m_StarterFile;
	// 1 is no account: the friend list shows a friend of OID 1 without its buttons (the game's own). The ids lie far
	// above the client's own (QuestMgr makes its restored quests and missions ids counting from 1).
	ulong m_LastOID = 1000000000;

	/// <summary>
	/// Tutorial flags every new account gets on top of the starter file's (TutorialSave bits): a run about other
	/// jobs starts past the tutorial with 1 (the first tutorial, the one a new account plays on entering the town).
	/// </summary>
	public long tutorialsDone;

	public Accounts(string starterFile)
	{
		m_StarterFile = starterFile;
	}

	/// <summary>A new object id (accounts, characters, items, summons, gems share one count).</summary>
	public ulong NewOID()
	{
		return ++m_LastOID;
	}

	public Account Find(ulong vid)
	{
		Account a;
		return m_ByVid.TryGetValue(vid, out a) ? a : null;
	}

	public Account FindByOID(ulong OID)
	{
		foreach (Account a in m_ByVid.Values)
			if (a.OID == OID)
				return a;
		return null;
	}

	public IEnumerable<Account> All()
	{
		return m_ByVid.Values;
	}

	public Account FindByName(string name)
	{
		Account a;
		return m_ByName.TryGetValue(name, out a) ? a : null;
	}

	/// <summary>
	/// The account of a new user, from the starter file; null when the name is taken.
	/// </summary>
	public Account Create(ulong vid, string name)
	{
		if (FindByName(name) != null)
			return null;

		Dictionary<string, object> starter = (Dictionary<string, object>)Json.Deserialize(File.ReadAllText(m_StarterFile));
		Account a = new Account();
		a.vid = vid;
		a.OID = NewOID();
		a.name = name;
		a.starter = starter;
		GameServer.MakeEvents(a, starter);
		a.exp = Int(starter, "exp");
		a.gold = Int(starter, "gold");
		a.cash = Int(starter, "cash");
		a.fpoint = Int(starter, "fpoint");
		a.mana = (short)Int(starter, "mana");
		a.ticket = (short)Int(starter, "ticket");
		a.invenCount = (short)Int(starter, "invenCount");
		a.summonsInvenCount = (short)Int(starter, "summonsInvenCount");
		a.gemstoneInvenCount = (short)Int(starter, "gemstoneInvenCount");
		a.tutorialSave = (uint)Int(starter, "tutorialSave") | tutorialsDone;

		foreach (Dictionary<string, object> c in List(starter, "characters"))
		{
			CharacterInfo info = new CharacterInfo();
			info.m_OID = NewOID();
			info.m_KindID = (byte)Int(c, "kind");
			a.characters.Add(info);
		}
		if (a.characters.Count > 0)
			a.mainCharOID = a.characters[0].m_OID;

		foreach (Dictionary<string, object> i in List(starter, "items"))
		{
			ItemInfo info = new ItemInfo();
			info.m_OID = NewOID();
			info.m_KindID = Int(i, "kind");
			a.items.Add(info);
		}

		// A summons with a "deckSlot" sits in that slot of the main character's PVE deck.
		foreach (Dictionary<string, object> s in List(starter, "summons"))
		{
			SummonsInfo info = new SummonsInfo();
			info.m_OID = NewOID();
			info.m_KindID = Int(s, "kind");
			info.m_Exp = Int(s, "exp");
			info.m_Reinforce = (short)Int(s, "reinforce");
			a.summons.Add(info);
			if (s.ContainsKey("deckSlot") && a.mainCharOID != 0)
			{
				DeckInfo d = new DeckInfo();
				d.m_CharOID = a.mainCharOID;
				d.m_SummonsOID = info.m_OID;
				d.m_SlotNo = (short)Int(s, "deckSlot");
				d.m_DeckType = (byte)eDeckType.PVE;
				a.deck.Add(d);
				if (a.mainSummonsOID == 0)
					a.mainSummonsOID = info.m_OID;
			}
		}

		foreach (Dictionary<string, object> g in List(starter, "gemstones"))
		{
			GemstoneInfo info = new GemstoneInfo();
			info.m_OID = NewOID();
			info.m_GemType = Int(g, "type");
			info.m_Grade = (byte)Int(g, "grade");
			info.m_Reinforce = (short)Int(g, "reinforce");
			a.gemstones.Add(info);
		}

		m_ByVid[vid] = a;
		m_ByName[name] = a;
		return a;
	}

	static int Int(Dictionary<string, object> d, string key)
	{
		object v;
		return d.TryGetValue(key, out v) ? Convert.ToInt32(v) : 0;
	}

	static IEnumerable<Dictionary<string, object>> List(Dictionary<string, object> d, string key)
	{
		object v;
		if (d.TryGetValue(key, out v))
			foreach (object o in (List<object>)v)
				yield return (Dictionary<string, object>)o;
	}
}
