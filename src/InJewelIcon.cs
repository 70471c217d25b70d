/*
 * Draws one jewel entry of a list: icon, buff lines, reinforce level, grade stars, an equipped
 * mark and a bar for progress toward the next reinforce level. SetJewel always clears through Init
 * first and stores the index even for a null gem; OnClick reports that index through m_Func. When
 * the object carries a UIDragScrollView, Update and OnPress track whether the list scrolled during
 * a press.
 */
using UnityEngine;

public class InJewelIcon : MonoBehaviour 
{
	public TownInven.VoidClickFunc m_Func;

	[HideInInspector]
	public ZenriMex.Gemstone m_Gem = null;

	public UISlider m_reinBar;

	public UILabel m_eq;
	public UISprite m_icon;
	public UISprite[] m_stars;
	public UISprite m_select;
	public UILabel m_opInfo;
	public UILabel m_plusInfo;

	[HideInInspector]
	public int m_idx = -1;

	UIDragScrollView dragItem;
	UIScrollView scrollView;

	System.Text.StringBuilder m_txt = new System.Text.StringBuilder();

	bool bDown;
	bool bScroll;

	public void Init()
	{
		m_idx = -1;
		m_Gem = null;

		m_icon.atlas = null;


		for (byte i = 0; i < m_stars.Length; i++)
		{
			NGUITools.SetActive( m_stars[i].gameObject , false);
		}


		if (m_select)
		{
			NGUITools.SetActive( m_select.gameObject , false);
		}

		if (m_eq != null)
		{
			NGUITools.SetActive(m_eq.gameObject, false);
		}

		if (m_opInfo)
		{
			m_opInfo.text = string.Empty;
		}

		if (m_plusInfo)
		{
			m_plusInfo.text = string.Empty;
		}

		if (m_reinBar != null)
		{
			NGUITools.SetActive(m_reinBar.gameObject, false);
		}
	}

	public void SetJewel(int idx, ZenriMex.Gemstone stone = null)
	{
		Init ();
		m_idx = idx;
		if (stone == null)
		{
			return;
		}

		m_Gem = stone;

		m_icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetJewelIcon((byte)m_Gem.gemType);

		m_icon.spriteName = cJewelManager.Instance.GetSpriteName((byte)m_Gem.gemType, m_Gem.Grade);

		if (m_opInfo)
		{
			// The builder is a field reused between calls, so it is emptied first; the second buff
			// goes on its own line.
			m_txt.Remove(0, m_txt.Length);
			if (!string.IsNullOrEmpty(m_Gem.BuffID1Desc))
			{
				m_txt.AppendFormat("{0}", m_Gem.BuffID1Desc);
			}
			if (!string.IsNullOrEmpty(m_Gem.BuffID2Desc))
			{
				m_txt.AppendFormat("\n{0}", m_Gem.BuffID2Desc);
			}
			m_opInfo.text = m_txt.ToString();
		}

		// Any summon OID above 0 counts as equipped and shows the m_eq label.
		if (m_Gem.equipedSummonsOID > 0)
		{
			if (m_eq != null)
				NGUITools.SetActive(m_eq.gameObject, true);
		}

		m_plusInfo.text = "+" + m_Gem.Reinforce;

		StarSet (m_Gem.Grade);
		SetReinBar();
	}

	public void TestJewelSetting()
	{
		System.Random random = new System.Random ();

		int r = random.Next (1, 6);

		m_icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetJewelIcon(r);

		m_icon.spriteName = cJewelManager.Instance.GetSpriteName(r, r);


		for (byte i = 0; i < random.Next (1, 6); i++)
		{
			NGUITools.SetActive( m_stars[i].gameObject , false);
		}


		if (m_opInfo)
		{
			m_opInfo.text = "옵션11111111111\n옵션2222222222";
		}

		if (m_plusInfo)
		{
			m_plusInfo.text = "+" + random.Next (1, 3);
		}

		StarSet ((byte)random.Next (1, 6));
	}

	void StarSet(byte num)
	{
		// Same layout as the short icon: num+1 stars with the offset capped at 6 stars, e.g. grade
		// 4 gives 5 stars at -32, -16, 0, 16, 32.
		byte num2 = (byte)(num + 1);
		byte num3 = num2 < 7 ? num2 : System.Convert.ToByte(6);

		float startPos = num3 % 2 != 0 ? num3 / 2 * -16f : (num3 / 2) * -16f + 8f;

		if (m_stars != null && m_stars.Length > 0)
		{
			for (byte i = 0; i < m_stars.Length; i++)
			{
				if (m_stars[i] == null) continue;
				
				NGUITools.SetActive(m_stars[i].gameObject, false);
				
				if (1 < num2 && i < num2)
				{
					if (num2 >= 7)
						m_stars[i].spriteName = "icon_star_summon2";
					else
						m_stars[i].spriteName = "icon_star_summon";
					
					NGUITools.SetActive(m_stars[i].gameObject, true);

					
					m_stars[i].transform.localPosition = new Vector3( startPos + ( i * 16f ) ,m_stars[0].transform.localPosition.y,0);
				}
			}
		}
	}

	void SetReinBar()
	{
		if (m_reinBar == null)
			return;

		if (m_Gem == null && m_reinBar != null)
		{
			NGUITools.SetActive(m_reinBar.gameObject, false);
			return;
		}
		
		NGUITools.SetActive(m_reinBar.gameObject, true);

		// From reinforce level 3 on, the bar stays full; below that it shows progress within the
		// current third of the grade's needed points.
		if (m_Gem.Reinforce >= 3)
		{
			m_reinBar.value = 1f;
		}

		else
		{
			int nowPoint = m_Gem.ReinforcePoint;

			int totalNeedpoint = ProtoData.GemPointProto.GetNeedPoint(m_Gem.Grade);

			// e.g. need 300 and have 250 points: next is 250/100 = 2 and size is 2.5, so the bar
			// shows 0.5.
			int next = nowPoint / (totalNeedpoint/3);
			float size = nowPoint / (totalNeedpoint/3f);
			
			if(next > 0)
			{
				size -= next;
			}
			
			m_reinBar.value = size;

		}
	}

	void OnClick()
	{
		if (m_Func != null)
		{
			m_Func(m_idx);
		}
	}

	void Start()
	{
		// Only an object with a UIDragScrollView gets a scroll view, and without one Update does
		// no tracking.
		dragItem = gameObject.GetComponent<UIDragScrollView>();
		if (dragItem != null) {
			scrollView = gameObject.GetComponent<UIDragScrollView> ().scrollView;
		}
	}

	void Update()
	{
		if (scrollView == null) {
			return;
		}
		// while pressed, a moving scroll view marks the press as a scroll
		if (bDown == true) {
			// check momentum
			if (scrollView.currentMomentum != Vector3.zero)
				bScroll = true;
		}
	}
	
	/// <summary>
	/// A release clears bDown and, if the press was marked as a scroll, bScroll too, so the next
	/// press starts unmarked.
	/// </summary>
	void OnPress (bool isDown)
	{
		// when down, set press state on
		if (isDown == true) {
			bDown = true;
			return;
		}
		// when up, checking if this button pressed or if scrolled
		else if (isDown == false) {
			// when up, set press state off
			bDown = false;
			// if scrolled, return from pressed event
			if (bScroll == true) {
				bScroll = false;
				return;
			}
		}
	}
}
