/*
 * Resets a skill test game. It configures a mock user from the inspector's character kind, level
 * and summon skills. It then creates the player character from that user's PVE deck stats and asks
 * every CharacterActorMock in the scene to create its character. Mock setup runs only when MyUser
 * is a UserMock; otherwise the current user's data is used unchanged.
 */
using ZenriMex;
using UnityEngine;

class NHSkillTestGame : NHGameControllerEx
{
	protected override void Awake()
	{
		base.Awake();
	}
	
	protected override void ResetGame()
	{
		base.ResetGame();
		
		characterTeamIDType = eTeamID.Blue;
		
		User myUser = ArdorServer.MyUser;
		UserMock mockUser = myUser as UserMock;
		if(mockUser != null)
		{
			mockUser.SetMainCharacter(characterKindType);
			
			// The user's experience is set to the amount for characterLevel, so the level read
			// back later matches it.
			int exp = TableData<TableUserLevel, DataUserLevel>.Instance.GetLevelExp(characterLevel);
			mockUser.SetExp(exp);
			
			for(int nCount = 0; nCount < summonSkills.Length; nCount++)
			{
				NHGameController.SummonSkillInfo summonSkillInfo = summonSkills[nCount];
				
				// Entries with a level or skill level of zero or below are skipped.
				if(summonSkillInfo.level <= 0 || summonSkillInfo.skillLevel <= 0)
				{
					continue;
				}
				
				// The slot is the array index, so skipped entries leave gaps; for example, an
				// invalid entry 1 means only slots 0 and 2 get equipped.
				mockUser.EquipSummons((byte)nCount, summonSkillInfo.id, summonSkillInfo.level, summonSkillInfo.skillLevel, eDeckType.PVE);
			}
		}
		
		character = NHCharacterManager.Instance.CreateCharacter(ArdorServer.MyUser.ToCharacterStatInfo(eDeckType.PVE), ZenriMexMgr.GenADOID(), transform.position, ZenriMexMgr.MyPlayerID, eTeamID.Blue);
		
		// characterLevel is overwritten with the user's level, as derived from the experience set
		// above.
		characterLevel = myUser.Level;
		
		if(character != null)
		{
			character.myTransform.parent = transform;
		}
		
		if(character != null)
		{
			character.ChangeState(eActorStateID.DelayControlIdle);
		}
		
		CharacterActorMock[] mockCharacterList = FindObjectsOfType<CharacterActorMock>();
		foreach(CharacterActorMock mockCharacter in mockCharacterList)
		{
			mockCharacter.CreateMockCharacter();
		}
	}
}
