using System.IO;
using ZenriMex;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The battle modes from the login on, through the game server's stand-in (in this process) and the client's
	/// network code, on the project's Assets and starter account: each mode's entry (its room), its result as the
	/// battle sends it, what the account has after, and the rankings over the accounts the server holds. The battle
	/// itself (the floor scenes) is the run's: here the result is sent as the battle sends it at its end.
	/// </summary>
	[Collection("Engine")]
	public class ModesJobTests : GameTest
	{
		public ModesJobTests()
		{
			foreach (string file in Directory.GetFiles(Path.Combine(Harness.Assets, "CDN/Language/US")))
				Harness.Sheet(Path.GetFileNameWithoutExtension(file));
			Harness.StartServer();
			ArdorServer.showServerErrorPopup = false;
		}

		// PVE floor 1 (one ticket) as its popup starts it, cleared (its boss, 102, killed) in ms.
		static void ClearPveFloor(User me, double ms)
		{
			short tickets = me.mana.CurTicket;
			int exp = me.Exp;
			Assert.Equal(S2CMethodPacketID._S2C_RoomInfo, Harness.Request(S2CMethodPacketID._S2C_RoomInfo, "C2S_CreatePVEGame", 1));
			Assert.Equal(eGameOpenType.PVE, ZenriMexMgr.gameOpenType);
			Assert.Equal(1, ZenriMexMgr.PveModID);
			Assert.Equal(tickets - 1, me.mana.CurTicket);
			Assert.Equal(S2CMethodPacketID._S2C_PVEGameReward, Harness.Request(S2CMethodPacketID._S2C_PVEGameReward, "C2S_GameReusltReq",
				102, new int[] { 101 }, ms, 10, 10, 100, (short)0));
			Assert.True(me.Exp > exp);
		}

		// PVE and its ranking: two accounts clear floor 1, the faster first in this week's ranking page, read as
		// this week's; floor 2 (five tickets) is refused with four.
		[Fact]
		public void PveClearsRankTheAccountsByFloorAndTime()
		{
			ClearPveFloor(Harness.SignIn(81, "Ann"), 20000);
			User bob = Harness.SignIn(82, "Bob");
			ClearPveFloor(bob, 30000);
			Assert.Equal(S2CMethodPacketID._S2C_ErrCode, Harness.Request(S2CMethodPacketID._S2C_RoomInfo, "C2S_CreatePVEGame", 2));
			Assert.Equal(ErrorCode.NotEnoughTickets, NHNet.lastErrorCodeType);

			ArdorServerCaller.Instance.C2S_PVERanking(-1, -1, true, true);
			Harness.RunUntil(() => bob.PVEInfo.GetPVERankCounter(true) == 1);
			Assert.Equal(new[] { "Ann", "Bob" }, bob.PVEInfo.GetPVEInfo(0, true).ConvertAll(x => x.Name).ToArray());
			Assert.Equal(new short[] { 1, 1 }, bob.PVEInfo.GetPVEInfo(0, true).ConvertAll(x => x.StageNo).ToArray());
		}
	}
}
