/*
 * Lazily created shared state for the jewel UI. It keeps the chosen jewel sorts and builds gem
 * icon sprite names and localized gem names. GetSpriteName reuses one StringBuilder, clearing it
 * on each call, so each returned string is built fresh. EquipSlotOpen decides which slot shows the
 * placement highlight, and GetJewelInvenItem reads a gem from the jewel inventory by index.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using ZenriMex;

public class cJewelManager
{
	private static cJewelManager instance;

	// 보석 상태창
	private string[]	m_DefJewelSpriteName = new string[6] {"ATK", "DEF", "DEBUFFDEF", "DEBUFFTIME", "DOTDEF", "DOTTIME"};
	
	private StringBuilder m_JewelSprite = new StringBuilder();

	private cJewelManager()
	{
		Init();
	}

	public static cJewelManager Instance
	{
		get
		{
			// The instance is created on first access, and its constructor sets the jewel sort to
			// PICKUP.
			if (instance == null)
			{
				instance = new cJewelManager();
			}

			return instance;
		}
	}
	
	public InvenSortFunc.eSortJewelList JewelListChoicedSort { get; set; }
	public InvenSortFunc.eSortJewel		JewelChoicedSort	{ get; set; }

	public void Init()
	{
		JewelChoicedSort = InvenSortFunc.eSortJewel.PICKUP;	
	}
	
	public string GetSpriteName(int genType, int genGrade)
	{
		JewelSpriteNameInit();
		
		// genType is a 1-based index into the six-name table, and the grade is padded to two
		// digits. For example, type 1 with grade 3 gives "Icon_JewelATK03".
		m_JewelSprite.AppendFormat("Icon_Jewel" + m_DefJewelSpriteName[genType - 1] + string.Format("{0:00}", genGrade));
		
		return m_JewelSprite.ToString();
	}

	public string GetJewelName(int gentype)
	{
		// Gem types outside the six handled cases fall through and return an empty string.
		switch ((eGemType)(byte)gentype)
		{
		case eGemType.Attack :
			return LocalizeArdor.GetUIString("JEWEL_ATTACK", "UI_ST");
		case eGemType.Depense :
			return LocalizeArdor.GetUIString("JEWEL_DEFENCE", "UI_ST");
		case eGemType.DotRes :
			return LocalizeArdor.GetUIString("JEWEL_DOT_AGAINST", "UI_ST");
		case eGemType.DotDmgDec :
			return LocalizeArdor.GetUIString("JEWEL_DOT_TIME_DCR", "UI_ST");
		case eGemType.MesRes :
			return LocalizeArdor.GetUIString("JEWEL_STATUS", "UI_ST");			
		case eGemType.MesLenthDec :
			return LocalizeArdor.GetUIString("JEWEL_STATUS_TIME", "UI_ST");											
		}

		return string.Empty;
	}
	
	public void JewelSpriteNameInit()
	{
		m_JewelSprite.Remove(0, m_JewelSprite.Length);
	}
	
	public void EquipSlotOpen(JewelSlot GoalSlot, JewelSlot[] JewelSlot)
	{
		// If the goal slot is given and empty, only that slot is highlighted, and every other slot
		// is closed. Otherwise the first empty slot is highlighted and each later empty slot is
		// closed, while filled slots keep their state.
		if(GoalSlot != null && GoalSlot.IsEmpty())
		{			
			GoalSlot.OpenSlot(true);
			
			for (int idx = 0; idx < JewelSlot.Length; ++idx)
			{
				if (JewelSlot[idx] != null && JewelSlot[idx] != GoalSlot)
				{
					JewelSlot[idx].OpenSlot(false);
				}
			}
		}
		else
		{
					
			for (int idx = 0; idx < JewelSlot.Length; ++idx)
			{
				if (JewelSlot[idx] != null && JewelSlot[idx].IsEmpty())
				{
					JewelSlot[idx].OpenSlot(true);
					
					for (int i = idx + 1; i < JewelSlot.Length; ++i)
					{
						if (JewelSlot[i] != null && JewelSlot[i].IsEmpty())
						{
							JewelSlot[i].OpenSlot(false);
						}
					}

					break;
				}
			}
		}		
	}
	
	public Gemstone GetJewelInvenItem(int idx, InJewelInven m_InJewelInven)
	{
		if (m_InJewelInven != null)
		{
			// Returns null when the icon list is empty, when idx is past the end of Items, or when
			// the entry at idx is null.
			if(m_InJewelInven.IconList.Count <= 0)
				return null;

			if (m_InJewelInven.Items.Count <= idx)
			{
				return null;
			}

			Gemstone inven = m_InJewelInven.Items[idx];
			
			if (inven == null)
			{
				return null;
			}
					
			return inven;		
		}

		return null;
	}
}
