// Stands in for the game's servers (not rebuilt): the tutorials. The tutorial battle is asked for by its number
// (C2S_TutorialGame): the server opens the account's room of the tutorial game (S2C_RoomInfo: the first floor of
// the game's TutorialGame row, played alone), closed when the account goes back to the town. The account keeps
// one flag per tutorial (TutorialSave: bit ID-1 of a 64-bit value, as the client reads it); a tutorial's end saves
// its flag (C2S_TutoralSave) and the client gets the account's flags back (S2C_TutorialSave). A new account starts
// with the starter file's "tutorialSave" (none: every tutorial still to play).
using System;
using ZenriMex;

public partial class GameServer
{
	void C2S_TutorialGame(Session s, byte ID)
	{
		DataTutorialGame stage = TableData<TableTutorialGame, DataTutorialGame>.Instance.Find(eGameDifficultyType.Easy, ID);
		if (stage == null)
		{
			s.Send(S2CMethodPacketID._S2C_ErrCode, (short)ErrorCode.InvaildStageID, (ushort)C2SMethodPacketID._C2S_TutorialGame);
			return;
		}
		OpenRoom(s, eGameOpenType.TutorialGame, stage.ActNo, stage.Difficulty, stage.GetDataFloor(1).SceneName);
	}

	void C2S_TutoralSave(Session s, byte ID)
	{
		Account a = s.account;
		if (ID >= 1 && ID <= 64)
			a.tutorialSave |= 1L << (ID - 1);
		Log("{0}: tutorial {1} saved", a.name, ID);
		s.Send(S2CMethodPacketID._S2C_TutorialSave, a.tutorialSave);
	}
}
