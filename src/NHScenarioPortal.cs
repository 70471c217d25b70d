using UnityEngine;

/// <summary>
/// Exit portal of a scenario stage. The game switches it on once the stage is cleared; when the
/// local player's character then walks in, the game is told (ScenarioPortalTriggerEntered) and
/// moves to the next level. Each activation is used once.
/// </summary>
public class NHScenarioPortal : MonoBehaviour
{
	bool isUsed = false;

	void OnEnable()
	{
		isUsed = false;
	}

	void OnTriggerEnter(Collider col)
	{
		if (!enabled || isUsed)
			return;

		CharacterControl character = col.gameObject.GetComponent<CharacterControl>();
		if (character == null || !character.isMine)
			return;

		isUsed = true;
		if (NHMessageObjectManager.Instance != null)
			NHMessageObjectManager.Instance.SendGameMessageToAll(null, eGameMessage.ScenarioPortalTriggerEntered, this, character);
	}
}
