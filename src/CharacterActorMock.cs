using UnityEngine;
using ZenriMex;

/// <summary>
/// Test stand-in for another player in the skill test scene: placed in the scene, it makes an
/// AI-driven character of the chosen kind and team at its own position when the test game asks
/// (after the main character exists).
/// </summary>
public class CharacterActorMock : MonoBehaviour
{
	public eCharacterKind characterKindType = eCharacterKind.Fighter;
	public eTeamID teamID = eTeamID.Blue;

	CharacterControl character = null;

	public void CreateMockCharacter()
	{
		if (character != null)
			return;

		UserMock mockUser = new UserMock();
		mockUser.SetMainCharacter(characterKindType);

		character = NHCharacterManager.Instance.CreateAICharacter(mockUser.ToCharacterStatInfo(eDeckType.PVE), ZenriMexMgr.GenADOID(),
			transform.position, ZenriMexMgr.MyPlayerID, teamID);

		if (character != null)
			character.myTransform.parent = transform;
	}
}
