// Stands in for the game's servers (not rebuilt): the story battle's answers. A stage (a row of the game's
// ScenarioGame table) opens when the account has cleared the act before it at that difficulty, and costs the
// row's mana (NEED_MP), refused when the account has less. The game's result is
// taken once: a kill of the stage's boss clears it (the act's gold and exp, the act recorded as cleared), a
// death gives nothing. The battle's damage logs are taken without an answer.
using System;
using System.Collections.Generic;
using ZenriMex;

public partial class GameServer
{
	// 계정마다 지금 하고 있는 이야기 스테이지 (결과는 한 번만 받는다).
	readonly Dictionary<Account, DataScenarioGame> m_Playing = new Dictionary<Account, DataScenarioGame>();

	void C2S_CreateScenarioGame(Session s, int ActID, ulong FriendOID, byte TogleItem)
	{
		Account a = s.account;
		DataScenarioGame stage = TableData<TableScenarioGame, DataScenarioGame>.Instance.Find(ActID);
		if (stage == null)
		{
			s.Send(S2CMethodPacketID._S2C_ErrCode, (short)ErrorCode.InvaildStageID, (ushort)C2SMethodPacketID._C2S_CreateScenarioGame);
			return;
		}
		if (stage.ActNo > ClearedActNo(a, stage.Difficulty) + 1)
		{
			s.Send(S2CMethodPacketID._S2C_ErrCode, (short)ErrorCode.NotOpenStage, (ushort)C2SMethodPacketID._C2S_CreateScenarioGame);
			return;
		}
		if (a.mana < stage.NEED_MP)
		{
			Log("{0}: stage {1} needs {2} mana, has {3}", a.name, stage.ID, stage.NEED_MP, a.mana);
			s.Send(S2CMethodPacketID._S2C_ErrCode, (short)ErrorCode.NotEnoughTokens, (ushort)C2SMethodPacketID._C2S_CreateScenarioGame);
			return;
		}
		a.mana -= (short)stage.NEED_MP;
		m_Playing[a] = stage;
		s.Send(S2CMethodPacketID._S2C_UpdateMana, a.mana, a.ticket, RegenRemain(a, DateTime.Now));
		PlayerID(s, 0);	// 혼자 하는 게임의 자리 (방처럼)
		NHAsyncServerCaller.Params_S2C_ScenarioJoinComplete p = new NHAsyncServerCaller.Params_S2C_ScenarioJoinComplete();
		p.stageID = stage.ID;
		s.Send(p);
	}

	void C2S_GameReusltReq(Session s, int killedBossID, int[] DeathMobIDs, double ClearTime, int ATK, int DEF, int HP, short LUC)
	{
		Account a = s.account;
		DataScenarioGame stage;
		if (!m_Playing.TryGetValue(a, out stage))
			return;		// 이미 받은 결과 (다시 보내는 요청)
		m_Playing.Remove(a);
		int bossID = TableData<TableScenarioGameStageSet, DataScenarioGameStageSet>.Instance.FindBossID(stage.Difficulty, stage.RegionID, stage.ActID);
		bool cleared = killedBossID != 0 && killedBossID == bossID;
		int exp = cleared ? stage.ACT_EXP : 0, gold = cleared ? stage.ACT_Gold : 0;
		a.exp += exp;
		a.gold += gold;
		if (cleared && stage.ActNo > ClearedActNo(a, stage.Difficulty))
		{
			a.clearedActs.RemoveAll(c => c.GameType == (byte)eGameOpenType.ScenarioGame);
			ClearedActInfo info = new ClearedActInfo();
			info.ActNo = (short)stage.ActNo;
			info.DifficultyType = (byte)stage.Difficulty;
			info.GameType = (byte)eGameOpenType.ScenarioGame;
			a.clearedActs.Add(info);
			s.Send(S2CMethodPacketID._S2C_UpdateClearedAct, eGameOpenType.ScenarioGame, (short)stage.ActNo, stage.Difficulty);
		}
		Log("{0}: stage {1} {2}, +{3} exp, +{4} gold", a.name, stage.ID, cleared ? "cleared" : "failed", exp, gold);
		s.Send(S2CMethodPacketID._S2C_GameReward, a.gold, a.exp, a.fpoint, new int[] { exp }, new int[] { gold },
			new ulong[0], new int[0], new byte[0], new int[0], new short[0], (byte)(cleared ? 1 : 0));
	}

	// 싸움의 피해 기록 (부정 검사용): 받기만 하고 답은 없다.
	void C2S_DamageLog(Session s, int Dmg, bool isCri, int[] CharBuffsID, ZenriMexObjectType objType, int TargetID, int[] TargetBuffsID, bool isIgnoreDEF)
	{
	}

	void C2S_SkillDmgLog(Session s, int Dmg, bool isCri, int SkillID, byte SkillLv, int[] CharBuffsID, ZenriMexObjectType objType, int TargetID, int[] TargetBuffsID)
	{
	}

	// 이야기에서 그 난이도로 깬 마지막 액트 (ClearedAct 처럼: 이야기는 한 줄, 가장 앞선 난이도와 액트).
	static int ClearedActNo(Account a, eGameDifficultyType difficulty)
	{
		foreach (ClearedActInfo c in a.clearedActs)
			if (c.GameType == (byte)eGameOpenType.ScenarioGame)
				return c.DifficultyType == (byte)difficulty ? c.ActNo : (c.DifficultyType > (byte)difficulty ? int.MaxValue : 0);
		return 0;
	}
}
