using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using ZenriMex;
using Xunit;

namespace Game.Tests
{
	// The summon jobs through the game server's stand-in (its own process, on the project's Assets and
	// starter account): the client's requests as the windows send them, the server's answers from the
	// account, the user's state as ArdorServer keeps it.
	[Collection("Engine")]
	public class SummonServerJobTests : IDisposable
	{
		readonly string m_Data = Path.Combine(Path.GetTempPath(), "SummonServerJobTests_" + Guid.NewGuid().ToString("N"));
		readonly string m_SavedContent = Engine.ContentPath;
		readonly string m_SavedData = Engine.PersistentDataPath;
		Process m_Server;

		public SummonServerJobTests()
		{
			string root = AppContext.BaseDirectory;
			while (!File.Exists(Path.Combine(root, "stubs/GameServer/starter.json")))
				root = Path.GetDirectoryName(root);
			Engine.Reset();
			Engine.ContentPath = Path.Combine(root, "Assets");
			Engine.PersistentDataPath = m_Data;
			ClearProtos();
			// The summons' text sheet, as the language download leaves it.
			string lang = LocalizeArdor.m_eNowLanguage.ToString();
			Directory.CreateDirectory(Path.Combine(m_Data, lang, "xml"));
			File.Copy(Path.Combine(root, "Assets/CDN/Language/US/Summon_ST.xml"), Path.Combine(m_Data, lang, "xml", "Summon_ST.xml"));
			PlayerPrefs.SetInt(lang + "Summon_ST", CurrentBundleVersion.StringVersion);
			System.Collections.IEnumerator load = LocalizeArdor.GetXmlDocWWW(LocalizeArdor.m_eNowLanguage, "Summon_ST");
			while (load.MoveNext()) { }

			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			ProcessStartInfo start = new ProcessStartInfo("dotnet", string.Join(" ", new[] { Path.Combine(AppContext.BaseDirectory, "GameServer.dll"),
				"--port", port.ToString(), "--http-port", (port + 1).ToString(), "--content", Engine.ContentPath, "--starter", Path.Combine(root, "stubs/GameServer/starter.json") }));
			start.RedirectStandardOutput = true;
			m_Server = Process.Start(start);
			Assert.Contains("game server on", m_Server.StandardOutput.ReadLine());

			GameObject net = new GameObject("ZenriMexMgr");
			net.AddComponent<ZenriMexMgrComponent>();
			net.AddComponent<NHNet>();
			NHNet.showIndicator = false;
			Assert.True(ZenriMexMgr.Connect("127.0.0.1", (ushort)port));
			RunUntil(S2CMethodPacketID._S2C_ConnectInfo);
			ArdorServerCaller.Instance.C2S_vidLoginReq(5, 1, 1, "pc", "key", eMarketType.GO, true, "os");
			RunUntil(S2CMethodPacketID._S2C_NickNameReq);
			ArdorServerCaller.Instance.C2S_CreateUser("Tamer");
			RunUntil(S2CMethodPacketID._S2C_SetClientMode);
		}

		public void Dispose()
		{
			ZenriMexMgr.Disconnect();
			Engine.Frame();
			ArdorServer.MyUser = null;
			ArdorServer.m_CanReconnectTry = false;
			m_Server.Kill();
			ClearProtos();
			Engine.Reset();
			Engine.ContentPath = m_SavedContent;
			Engine.PersistentDataPath = m_SavedData;
			Directory.Delete(m_Data, true);
		}

		// The summons' and levels' tables are caches other tests fill with rows of their own.
		static void ClearProtos()
		{
			typeof(User).Assembly.GetType("ProtoData.SummonsProto").GetMethod("Clear").Invoke(null, null);
			ProtoData.UserLevelProto.Clear();
		}

		static void RunUntil(S2CMethodPacketID id)
		{
			NHNet.lastReceivedID = (S2CMethodPacketID)0xFFFF;
			Stopwatch watch = Stopwatch.StartNew();
			while (NHNet.lastReceivedID != id && NHNet.lastReceivedID != S2CMethodPacketID._S2C_ErrCode)
			{
				Assert.True(watch.ElapsedMilliseconds < 20000, "timed out waiting for " + id);
				Engine.Frame();
				System.Threading.Thread.Sleep(1);
			}
			Assert.Equal(id, NHNet.lastReceivedID);
		}

		// The starter's summons of a kind, by their experience.
		static Summons Find(int kind, int exp)
		{
			return ArdorServer.MyUser.SummonInven.summonsList.Find(s => s.KindID == kind && s.Exp == exp);
		}

		[Fact]
		public void LevelUpFeedsTheMaterialAndSaleTakesTheTableGold()
		{
			User user = ArdorServer.MyUser;
			Summons target = Find(327, 120), material = Find(326, 200), main = user.SummonInven.FindSummons(user.MainDeck.GetSummons(0).OID);
			int count = user.SummonInven.summonsCount;
			// The main summon can't be fed: the server refuses as the window does, nothing changes.
			ArdorServerCaller.Instance.C2S_LevelUp(target.OID, new ulong[] { main.OID });
			RunUntil(S2CMethodPacketID._S2C_ErrCode);
			Assert.Equal(count, user.SummonInven.summonsCount);

			ArdorServerCaller.Instance.C2S_LevelUp(target.OID, new ulong[] { material.OID });
			RunUntil(S2CMethodPacketID._S2C_LevelUp);
			Assert.Equal(320, target.Exp);
			Assert.Equal(3, target.Level);
			Assert.Null(user.SummonInven.FindSummons(material.OID));

			int gold = user.Gold;
			ArdorServerCaller.Instance.C2S_SellSummonAll(new ulong[] { Find(327, 0).OID });
			RunUntil(S2CMethodPacketID._S2C_SellSummonAll);
			Assert.Equal(gold + 100, user.Gold);
			Assert.Equal(count - 2, user.SummonInven.summonsCount);
		}

		[Fact]
		public void SummonOfAnElementGoesIntoTheDeck()
		{
			Character main = ArdorServer.MyUser.MainCharacter;
			Summons summon = Find(327, 0);
			Assert.Equal(0, main.IsEnableEquipSummons(summon, 1, eDeckType.PVE));
			ArdorServerCaller.Instance.C2S_EquipSummons(summon.OID, main.OID, 1, eDeckType.PVE);
			RunUntil(S2CMethodPacketID._S2C_EquipSummons);
			Assert.Same(summon, main.summonsDeck.GetSummons(1));
			// The same kind twice is refused.
			Assert.Equal(5, main.IsEnableEquipSummons(Find(327, 120), 2, eDeckType.PVE));
		}

		[Fact]
		public void GemGoesIntoAnOpenedSlotAndOutForGold()
		{
			User user = ArdorServer.MyUser;
			Summons summon = Find(327, 0);
			Gemstone gem = user.gemstoneInven.gemStoneList[0];
			int cash = user.Cash, gold = user.Gold;
			Assert.Equal(1, user.isEnableEquipGemstone(summon.OID, 1, gem.OID));
			ArdorServerCaller.Instance.C2S_OpenGemstoneSlot(summon.OID, 1);
			RunUntil(S2CMethodPacketID._S2C_OpenGemstoneSlot);
			Assert.Equal(cash - 30, user.Cash);
			ArdorServerCaller.Instance.C2S_EquipGemstone(summon.OID, 1, gem.OID);
			RunUntil(S2CMethodPacketID._S2C_GemstoneEquip);
			Assert.Same(gem, summon.GemStoneSlot[1]);
			ArdorServerCaller.Instance.C2S_UnEquipGemstone(summon.OID, 1, gem.OID);
			RunUntil(S2CMethodPacketID._S2C_GemstoneUnEquip);
			Assert.Null(summon.GemStoneSlot[1]);
			Assert.Equal(gold - 100, user.Gold);
		}

		[Fact]
		public void OwnReviewComesFirstAndGoesWhenDeleted()
		{
			Evaluate reviews = ArdorServer.MyUser.Evaluation;
			ArdorServerCaller.Instance.C2S_EvaluateSummons(327, "Strong", 4);
			RunUntil(S2CMethodPacketID._S2C_EvaluateList);
			Assert.Equal("Strong", reviews.GetEavluate(327, 1)[0].Msg);
			Assert.Equal(4f, reviews.GetEvaluateAverage(327));
			ArdorServerCaller.Instance.C2S_DeleteEvaluate(327);
			RunUntil(S2CMethodPacketID._S2C_EvaluateList);
			Assert.Empty(reviews.GetEavluate(327, 1));
		}
	}
}
