/*
 * Shows a compact gem entry: its icon, its name and a centred row of grade stars, all cleared by
 * Init before SetJewel fills them; a null gem leaves the entry blank.
 */
using UnityEngine;

public class InJeewlShortIcon : MonoBehaviour 
{
	public UISprite m_Icon;
	public UISprite[] m_Stars;
	public UILabel m_Info;

	public void Init()
	{
		m_Icon.atlas = null;
		for (byte i = 0; i < m_Stars.Length; i++)
		{
			NGUITools.SetActive (m_Stars [i].gameObject, false);
		}

		m_Info.text = string.Empty;
	}

	public void SetJewel(ZenriMex.Gemstone gem = null)
	{
		Init();
		if (gem == null)
		{
			return;
		}

		m_Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetJewelIcon((byte)gem.gemType);
		m_Icon.spriteName = cJewelManager.Instance.GetSpriteName((byte)gem.gemType, gem.Grade);
		m_Info.text = cJewelManager.Instance.GetJewelName((byte)gem.gemType);
		StarSet(gem.Grade);
	}
	
	void StarSet(byte num)
	{
		// Grade g shows g+1 stars, 16 units apart, centred with the count capped at 6 for the
		// offset. Grade 2 gives 3 stars at -16, 0, 16 and grade 3 gives 4 at -24, -8, 8, 24. Grade
		// 0 shows none, and grade 6 or higher uses the second star sprite.
		byte num2 = (byte)(num + 1);
		byte num3 = num2 < 7 ? num2 : System.Convert.ToByte(6);
		float startPos = num3 % 2 != 0 ? num3 / 2 * -16f : (num3 / 2) * -16f + 8f;
		if (m_Stars != null && m_Stars.Length > 0)
		{
			for (byte i = 0; i < m_Stars.Length; i++)
			{
				if (m_Stars[i] == null) continue;

				NGUITools.SetActive(m_Stars[i].gameObject, false);

				if (1 < num2 && i < num2)
				{
					if (num2 >= 7)
						m_Stars[i].spriteName = "icon_star_summon2";
					else
						m_Stars[i].spriteName = "icon_star_summon";
					
					NGUITools.SetActive(m_Stars[i].gameObject, true);
					m_Stars[i].transform.localPosition = new Vector3( startPos + ( i * 16f ) ,m_Stars[0].transform.localPosition.y,0);
				}
			}
		}
	}
}
