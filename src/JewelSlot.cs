/*
 * One gem slot in the jewel UI: an icon sprite, a reinforce label, grade stars, and a highlight
 * sprite that shows while the slot is open for placement. Awake looks up the child objects by
 * name. The ItemIconSet overloads then fill the slot from a live Gemstone, another slot, gem data
 * or a bare sprite, and each one ends by hiding the highlight. m_iTmpReinforce holds the reinforce
 * level shown in the label, kept apart from the gem's own value. UpdateReinforce and UpdateGrade
 * change what is shown without touching the gem.
 */
using UnityEngine;
using ZenriMex;
using ProtoData;


public class JewelSlot : MonoBehaviour
{
	// 원본
	public Gemstone m_myGemstone { get; set; }

	// 임시
	public int m_iTmpReinforce { get; set; }

	// Gemstone Icon
	public TownInven.VoidClickFuncParam clickFunc;

	// Grade
	public JewelContainer_Star m_Star;

	private UISprite m_usIcon = new UISprite();
	private UISprite m_usExist = new UISprite();
	private UILabel m_ulStrength = new UILabel();
	
	private void Awake()
	{
		// Children are looked up by name; if a child is missing, its field keeps its initial
		// value.
		Transform sp = this.transform.FindChild("SpriteIcon");
		if (sp != null)
		{
			m_usIcon = sp.GetComponent<UISprite>();
		}

		Transform la = this.transform.FindChild("Label_Str");
		if (la != null)
		{
			m_ulStrength = la.GetComponent<UILabel>();
		}

		Transform exi = this.transform.FindChild("Sprite_Sel");
		if (exi != null)
		{
			m_usExist = exi.GetComponent<UISprite>();
		}
	}
	
	private void OnClick()
	{
		if (clickFunc != null)
			clickFunc(this);
	}
	
	/// <summary>
	/// Clears the icon, label and stars and drops the gem link. openSlot decides whether the
	/// highlight shows afterwards.
	/// </summary>
	public void Init(bool openSlot = true)
	{
		if (m_usIcon != null)
		{
			m_usIcon.spriteName = string.Empty;
		}

		if (m_ulStrength != null)
		{
			m_ulStrength.text = string.Empty;
		}

		if (m_Star != null)
		{
			m_Star.Init();
		}

		m_myGemstone = null;
		m_iTmpReinforce = 0;

		OpenSlot(openSlot);
	}

	/// <summary>
	/// Copies the gem, click handler, atlas, sprite and label text from another slot, and seeds the
	/// temporary reinforce from the copied gem.
	/// </summary>
	public void ItemIconSet(JewelSlot slot)
	{
		m_myGemstone = slot.m_myGemstone;
		clickFunc	 = slot.clickFunc;

		if (m_myGemstone != null)
		{
			m_iTmpReinforce = m_myGemstone.Reinforce;
		}

		m_usIcon.atlas = slot.m_usIcon.atlas;
		m_usIcon.spriteName = slot.m_usIcon.spriteName;

		if (m_ulStrength != null)
		{
			m_ulStrength.text = slot.m_ulStrength.text;
		}

		if (m_Star != null)
		{
			m_Star.StarSet(slot.m_myGemstone.Grade);
		}

		OpenSlot(false);
	}

	/// <summary>
	/// Display-only fill from gem data. No Gemstone is linked, and the temporary reinforce is zero
	/// even though the label shows gem.m_Reinforce.
	/// </summary>
	public void ItemIconSet(GemstoneInfo gem, TownInven.VoidClickFuncParam func = null)
	{
		m_myGemstone = null;
		clickFunc	 = func;
		m_iTmpReinforce = 0;

		m_usIcon.atlas = SingletonDontD<UIDataMgr>.Instance.GetJewelIcon(gem.m_GemType);
		m_usIcon.spriteName	= cJewelManager.Instance.GetSpriteName(gem.m_GemType, gem.m_Grade);
		
		if (m_ulStrength != null)
		{
			m_ulStrength.text = gem.m_Reinforce.ToString();
		}
		
		if (m_Star != null)
		{
			m_Star.StarSet(gem.m_Grade);
		}
		
		OpenSlot(false);
	}

	/// <summary>
	/// Copies only the sprite and clears the click handler. The label and stars keep whatever they
	/// showed before.
	/// </summary>
	public void ItemIconSet(UISprite icon)
	{
		m_myGemstone = null;
		m_iTmpReinforce = 0;
		clickFunc = null;

		m_usIcon.atlas = icon.atlas;
		m_usIcon.spriteName = icon.spriteName;

		OpenSlot(false);
	}


	public void ItemIconSet(Gemstone gem, TownInven.VoidClickFuncParam func)
	{
		m_myGemstone = gem;
		clickFunc	 = func;

		if (m_myGemstone != null)
		{
			m_iTmpReinforce = m_myGemstone.Reinforce;
		}

		m_usIcon.atlas = SingletonDontD<UIDataMgr>.Instance.GetJewelIcon((byte)gem.gemType);
		m_usIcon.spriteName	= cJewelManager.Instance.GetSpriteName((byte)gem.gemType, gem.Grade);

		if (m_ulStrength != null)
		{
			m_ulStrength.text = gem.Reinforce.ToString();
		}
		
		if (m_Star != null)
		{
			m_Star.StarSet(gem.Grade);
		}

		OpenSlot(false);
	}
	
	/// <summary>
	/// m_myGemstone is left as it was, and the label reads "0" whatever the making info holds.
	/// </summary>
	public void ItemIconSet(GemStoneMakingInfo gem, TownInven.VoidClickFuncParam func)
	{
		clickFunc	 = func;
		m_iTmpReinforce = 0;
		
		m_usIcon.atlas = SingletonDontD<UIDataMgr>.Instance.GetJewelIcon((byte)gem.m_GemType);
		m_usIcon.spriteName	= cJewelManager.Instance.GetSpriteName((byte)gem.m_GemType, gem.m_Grade);

		if (m_ulStrength != null)
		{
			m_ulStrength.text = "0";
		}

		if (m_Star != null)
		{
			m_Star.StarSet(gem.m_Grade);
		}

		OpenSlot(false);
	}

	public bool IsEmpty()
	{
		// Emptiness is judged by the sprite name alone. Init makes a slot empty, and each
		// ItemIconSet overload fills it.
		return (string.IsNullOrEmpty(m_usIcon.spriteName));
	}

	public void OpenSlot(bool open)
	{
		if (m_usExist != null)
		{
			m_usExist.gameObject.SetActive(open);
		}
	}

	public void UpdateReinforce(int strength)
	{
		// Values above 3 are clamped, so 5 becomes 3 and shows "3". Values at or below 3,
		// negatives included, pass through unchanged.
		m_iTmpReinforce	= strength;
		if (m_iTmpReinforce > 3) m_iTmpReinforce = 3;
		m_ulStrength.text = m_iTmpReinforce.ToString();
	}
	
	public void UpdateReinforceReplace(int strength)
	{
		m_iTmpReinforce	= strength;
		if (m_iTmpReinforce > 3) m_iTmpReinforce = 3;
		m_ulStrength.text = m_iTmpReinforce.ToString();
	}
	
	public void UpdateGrade()
	{
		if (m_myGemstone == null)
			return;

		// Grades above 5 are left alone. Otherwise the icon and stars preview the next grade, so
		// grade 2 shows grade-3 sprites. The label resets to "0", and the gem itself is unchanged.
		if (m_myGemstone.Grade > 5)
			return;

		m_usIcon.atlas = SingletonDontD<UIDataMgr>.Instance.GetJewelIcon((byte)m_myGemstone.gemType);
		m_usIcon.spriteName	= cJewelManager.Instance.GetSpriteName((byte)m_myGemstone.gemType, m_myGemstone.Grade + 1);

		if (m_ulStrength != null)
		{
			m_ulStrength.text = "0";
		}
		
		if (m_Star != null)
		{
			m_Star.StarSet((byte)(m_myGemstone.Grade + 1));
		}
	}
}
