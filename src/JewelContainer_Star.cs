/*
 * Shows a centred row of star sprites for a given number, and Init hides them all.
 */
using UnityEngine;
using ProtoData;
using System;

public class JewelContainer_Star : MonoBehaviour
{
	public UISprite[] m_usStar;

	void Awake()
	{
		Init();
	}

	// Usually Operatoration
	public void Init()
	{
		for(int i = 0; i < m_usStar.Length; ++i)
		{
			if(m_usStar != null && m_usStar[i] != null)
				m_usStar[i].gameObject.SetActive(false);
		}
	}

	public void StarSet(byte num)
	{
		// num + 1 stars are shown; a count of 1 shows none, and 7 or more switch to the second
		// sprite. Positions are centred on the count capped at 6, with stars 16 apart: 4 stars sit
		// at -24, -8, 8 and 24.
		byte count = (byte)(num + 1);
		byte realCount = count < 7 ? count : Convert.ToByte(6);

		float xPosmin = realCount % 2 != 0 ? 
											(realCount / 2) * -16f : 
											((realCount / 2) * -16f) + 8f;
		if(m_usStar != null && m_usStar.Length > 0)
		{
			for(byte i = 0; i < m_usStar.Length; ++i)
			{
				if(m_usStar[i] == null) continue;

				NGUITools.SetActive(m_usStar[i].gameObject, false);

				if(1 < count)
				{
					if(i < count)
					{
						if(count >= 7) m_usStar[i].spriteName = "icon_star_summon2";
						else m_usStar[i].spriteName = "icon_star_summon";

						NGUITools.SetActive(m_usStar[i].gameObject, true);
						m_usStar[i].transform.localPosition =  new Vector3(xPosmin + (i * 16f), m_usStar[0].transform.localPosition.y, 0f);
					}
				}
			}
		}
	}
}
