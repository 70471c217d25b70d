/*
 * Shows the friends present in a PvE room. OnFriendInfo asks the InAdventurePveUI on top of the
 * popup stack for that room's friends. It turns on one slot sprite per friend, up to the number of
 * slots, and shows the first friend's name and summon icon. A name wider than the label's starting
 * width is cut short and given an ellipsis.
 */
using UnityEngine;
using System.Collections.Generic;
using ProtoData;
using LitJson;
using ZenriMex;
using System;
using System.Linq;

public class InAdventurePveFriendInfo : MonoBehaviour
{
    public UILabel m_FriendName;
    public UISprite m_FriendReaderIcon;

	public UISprite[] m_SpritesFriend;

    InAdventurePveUI m_PveUI;
	float m_originWidth;

	/// <summary>
	/// m_originWidth is captured on the first call and then serves as the width limit for every
	/// later name.
	/// </summary>
	void Init()
	{
        if (m_PveUI == null)
        {
            m_PveUI = UIStateMachine.PopupStackPeek().GetComponent<InAdventurePveUI>();
        }

		if (m_originWidth == 0)
		{
			m_originWidth = m_FriendName.width;
		}

		m_FriendName.text = string.Empty;
		m_FriendReaderIcon.spriteName = string.Empty;

		for (int i = 0; i < m_SpritesFriend.Length; i++)
		{
			m_SpritesFriend[i].gameObject.SetActive(false);
		}
	}

	public bool OnFriendInfo(short PveID)
	{
		Init();
        List<Friend> sorting = m_PveUI.GetExistFriends(PveID);
        if (sorting == null)
        {
			gameObject.SetActive(false);
            return false;            
        }

		gameObject.SetActive(true);

		int cnt = Mathf.Min(m_SpritesFriend.Length, sorting.Count);
		for (int i = 0; i < cnt; i++)
		{
			m_SpritesFriend[i].gameObject.SetActive(true);
		}
		string name = sorting[0].m_Name;
		Summons mySummons = sorting[0].friendSummons;
		SummonsProtoInfo rider = SummonsProto.GetSummonsInfo(mySummons.KindID);

		m_FriendReaderIcon.atlas = SingletonDontD<UIDataMgr>.Instance.GetSummonIconAtlas(rider.ID);
		m_FriendReaderIcon.spriteName = rider.File1;
		m_FriendName.text = name;

		// The width is read back after each text change. For example, with a 200-wide limit and a
		// 30-wide ellipsis, characters are dropped from the end until the remaining text fits in
		// 170.
		float after = m_FriendName.width;
		if (after > m_originWidth)
		{
			string omit = "...";
			m_FriendName.text = omit;
			float omitWidth = m_FriendName.width;
			float maxWidth = m_originWidth - omitWidth;
			char[] lengthtext = name.ToCharArray();
			string temp = name;
			for (int i = lengthtext.Length - 1; i > 0; --i)
			{
				temp = name.Substring(0, i);
				m_FriendName.text = temp;
				if (m_FriendName.width <= maxWidth)
				{
					temp += omit;
					break;
				}
			}
			m_FriendName.text = temp;
		}
		return true;
    }
}
