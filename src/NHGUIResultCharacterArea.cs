using UnityEngine;

/// <summary>
/// 결과 팝업의 캐릭터 자리. 주인공 캐릭터를 anchor 에 보여준다 (캐릭터 모델은 anchor 를 따라간다).
/// </summary>
public class NHGUIResultCharacterArea : MonoBehaviour
{
	public UILabel uiLabCharacterName;

	protected CharacterControl owner;
	protected Transform anchor;

	public void Init(CharacterControl _owner, Transform _anchor)
	{
		owner = _owner;
		anchor = _anchor;

		if (anchor != null)
		{
			transform.position = anchor.position;
			transform.rotation = anchor.rotation;
		}

		if (uiLabCharacterName != null)
			uiLabCharacterName.text = (owner != null) ? owner.chaName : string.Empty;
	}
}
