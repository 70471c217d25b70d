// Stands in for the game's servers (not rebuilt): the wave mode (the orb's defence, five rounds of five waves).
// Each account keeps its day's best count of waves cleared; the next day that best earns the daily reward of the
// highest Wave_Day_RWD row it reached, taken once (C2S_WaveReward). A game costs the balance's wave mana
// (WAVE_TOKEN_RES), refused when the account has less. Its result is the wave reached (26: all cleared): each
// round cleared rolls each clear reward (Wave_RWD: its percent, its RWDList row) and adds a grade to the gem won.
using System;
using System.Collections.Generic;
using System.Xml;
using ZenriMex;

public partial class GameServer
{
	public class WaveRecord
	{
		public DateTime day;
		public byte best, lastBest;
		public bool rewarded;
	}

	/// <summary>Each account's wave record (the day it is of, that day's best, the day before's).</summary>
	public readonly Dictionary<Account, WaveRecord> waves = new Dictionary<Account, WaveRecord>();

	WaveRecord Wave(Account a)
	{
		WaveRecord r;
		DateTime today = Now.Date;
		if (!waves.TryGetValue(a, out r))
			waves[a] = r = new WaveRecord { day = today, rewarded = true };
		if (r.day != today)
		{
			r.lastBest = r.day == today.AddDays(-1) ? r.best : (byte)0;
			r.rewarded = false;
			r.best = 0;
			r.day = today;
		}
		return r;
	}

	// 그 표 (xml) 의 줄마다 칸들의 글.
	List<string[]> XmlRows(string table)
	{
		XmlDocument doc = new XmlDocument();
		doc.Load(System.IO.Path.Combine(m_Content, "BundleResources/xml", table + ".xml"));
		List<string[]> rows = new List<string[]>();
		foreach (XmlNode node in doc.SelectNodes("root/" + table))
		{
			string[] row = new string[node.ChildNodes.Count];
			for (int i = 0; i < row.Length; i++)
				row[i] = node.ChildNodes[i].InnerText;
			rows.Add(row);
		}
		return rows;
	}

	// 어제의 기록이 닿은 일일 보상 (가장 높은 줄의 RWDList 번호), 없으면 0.
	int WaveDayReward(byte count)
	{
		int reward = 0;
		foreach (string[] row in XmlRows("Wave_Day_RWD"))
			if (count >= int.Parse(row[1]))
				reward = int.Parse(row[2]);
		return reward;
	}

	void C2S_ReqWaveInfo(Session s)
	{
		WaveRecord r = Wave(s.account);
		s.Send(S2CMethodPacketID._S2C_WaveInfo, r.best, r.lastBest, (byte)(!r.rewarded && WaveDayReward(r.lastBest) != 0 ? 1 : 0));
	}

	void C2S_WaveReward(Session s)
	{
		WaveRecord r = Wave(s.account);
		int reward = WaveDayReward(r.lastBest);
		if (r.rewarded || reward == 0)
		{
			Fail(s, ErrorCode.RewardWaveFail, C2SMethodPacketID._C2S_WaveReward);
			return;
		}
		r.rewarded = true;
		GiveRewardRow(s, s.account, reward);
		Log("{0}: wave reward of {1} waves: {2}", s.account.name, r.lastBest, reward);
		s.Send(S2CMethodPacketID._S2C_WaveReward, r.lastBest, reward);
	}

	void C2S_CreateGame(Session s, short ActNm, eGameOpenType type, eGameDifficultyType diffType, ulong FriendOID, byte TogleItem)
	{
		Account a = s.account;
		int cost = 0;
		foreach (string[] row in XmlRows("Balance"))
			if (row[1] == ((int)ProtoData.eBalanceType.WAVE_TOKEN_RES).ToString())
				cost = int.Parse(row[2]);
		if (type != eGameOpenType.WAVE || a.mana < cost)
		{
			Log("{0}: {1} game refused ({2} mana, needs {3})", a.name, type, a.mana, cost);
			Fail(s, type != eGameOpenType.WAVE ? ErrorCode.SvrErr : ErrorCode.NotEnoughTokens, C2SMethodPacketID._C2S_CreateGame);
			return;
		}
		a.mana -= (short)cost;
		s.Send(S2CMethodPacketID._S2C_UpdateMana, a.mana, a.ticket, RegenRemain(a, DateTime.Now));
		OpenRoom(s, eGameOpenType.WAVE, 0, diffType, "Wave_Orb");
	}

	// 결과: 닿은 웨이브 (killedBossID), 다 깨면 26.
	void C2S_GameReusltReq_WAVE(Session s, int killedBossID, int[] DeathMobIDs, double ClearTime, int ATK, int DEF, int HP, short LUC)
	{
		Account a = s.account;
		m_Rooms.Remove(a);
		WaveRecord r = Wave(a);
		byte cleared = (byte)Math.Max(0, Math.Min(25, killedBossID - 1));
		int rounds = cleared / 5;
		bool record = cleared > r.best;
		if (record)
			r.best = cleared;
		List<string[]> rwd = XmlRows("Wave_RWD");
		byte[] types = new byte[4];
		int[] values = new int[4];
		short[] counts = new short[4];
		Random rnd = new Random();
		for (int i = 0; i < 4 && rwd.Count > 0; i++)
		{
			DataRWDList row = TableData<TableRWDList, DataRWDList>.Instance.Find(int.Parse(rwd[0][i * 2 + 1]));
			types[i] = (byte)row.RWD_Type;
			values[i] = row.ID_VL;
			for (int n = 0; n < rounds; n++)
				if (rnd.Next(100) < int.Parse(rwd[0][i * 2]))
					counts[i] += (short)row.RWD_VL;
			if (counts[i] > 0)
				GiveReward(s, a, row.RWD_Type, row.ID_VL, counts[i], false);
		}
		GemstoneInfo gem = new GemstoneInfo();
		if (rounds > 0)
		{
			gem.m_OID = accounts.NewOID();
			gem.m_GemType = rnd.Next(1, 7);
			gem.m_Grade = (byte)rounds;
			a.gemstones.Add(gem);
			s.Send(S2CMethodPacketID._S2C_AddGemstone, gem);
		}
		Log("{0}: wave game, {1} waves cleared (best {2}), rewards {3}, gem grade {4}", a.name, cleared, r.best, string.Join(",", counts), gem.m_Grade);
		s.Send(S2CMethodPacketID._S2C_WaveGameResult, gem, types, values, counts, (byte)(rounds > 0 ? 1 : 0), cleared, r.best, (byte)(record ? 1 : 0));
	}
}
