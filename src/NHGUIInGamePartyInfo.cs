/*
 * Shows the scenario party panel: one row and one name label per slot, filled in order from the
 * given characters, with unused slots hidden or blanked.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 시나리오 HUD 의 파티원 정보. 파티원마다 이름 줄 하나를 켠다.
/// </summary>
public class NHGUIInGamePartyInfo : MonoBehaviour
{
	[Tooltip("파티원 줄 (순서대로)")]
	public GameObject[] uiGoUsers;
	public UILabel[] uiLabUserNames;

	/// <summary>
	/// Holds a copy, so later changes to the caller's list do not change what is shown.
	/// </summary>
	protected List<CharacterControl> partyUsers = new List<CharacterControl>();

	public void SetPartyUser(List<CharacterControl> characters)
	{
		partyUsers.Clear();
		if (characters != null)
			partyUsers.AddRange(characters);

		for (int i = 0; uiGoUsers != null && i < uiGoUsers.Length; i++)
		{
			// Example: 2 members and 4 rows show rows 0 and 1 and hide rows 2 and 3.
			if (uiGoUsers[i] != null)
				uiGoUsers[i].SetActive(i < partyUsers.Count);
		}

		for (int i = 0; uiLabUserNames != null && i < uiLabUserNames.Length; i++)
		{
			if (uiLabUserNames[i] != null)
				uiLabUserNames[i].text = (i < partyUsers.Count && partyUsers[i] != null) ? partyUsers[i].chaName : string.Empty;
		}
	}
}
