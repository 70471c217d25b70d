/*
 * Runs the jewel evolution panel, where one base gem and one material gem are combined; both must
 * be at reinforce 3 and share type and grade. IconClick filters inventory clicks and passes them
 * to CheckItem, which may ask for confirmation before EquipItem places the gem. EquipItem also
 * moves the gem's icon out of the inventory and reports the gold cost to
 * Container_JewelManagement. OnClickEquipItem reverses a placement, and CreateResSuccess and
 * InsertIntoInven handle what is shown and returned after an evolution. The slots, m_Item and
 * m_iCost are shared state that Init resets.
 */
using UnityEngine;
using ProtoData;
using System;
using System.Collections.Generic;
using System.Text;
using ZenriMex;

public class JewelContainer_Evol : MonoBehaviour
{
	/// <summary>
	/// Slot 0 holds the base gem, which the goal slot mirrors, and slot 1 holds the material.
	/// </summary>
	public static int MaxSlotCnt = 2;
	public Container_JewelManagement m_JewelManagement;
	[HideInInspector] public JewelSlot[] m_JewelSlot = new JewelSlot[MaxSlotCnt];
	public JewelSlot m_GoalSlot;
	JewelSlot m_CopyGoalSlot = new JewelSlot();
	public GameObject m_goIocnParent;
	InJewelIcon m_goResJewelIcon;
	public GameObject m_goResPanel;
	public UILabel m_ulRes;

	InJewelInven m_InJewelInven;
	int m_iSelectIdx;
	/// <summary>
	/// Gold shown on the action button for the current selection; it is zero while only the base
	/// gem is placed.
	/// </summary>
	int m_iCost;

	JewelAnimKey m_EquipAnim;

	List<Gemstone> m_Item = new List<Gemstone>();

	CommonPopUp.PopupSet m_PopUpSet = new CommonPopUp.PopupSet();

	//private_property
	StringBuilder m_txt = new StringBuilder();
	//
	// Properties
	//
	public List<Gemstone> Item { get { return m_Item; } }

	void Awake()
	{
		AllocateSpriteNLabel();
		m_EquipAnim = GetComponent<JewelAnimKey>();
	}

	public void Show()
	{
		if (!gameObject.activeSelf)
			gameObject.SetActive(true);
		
		Init();
		
		// Showing this container hides the create and strengthen containers, so only one of the
		// three is visible.
		m_JewelManagement.m_JewelContainer_Create.gameObject.SetActive(false);
		m_JewelManagement.m_JewelContainer_STR.gameObject.SetActive(false);
	}

	void AllocateSpriteNLabel()
	{
		for(int i=0; i < MaxSlotCnt; i++)
		{
			// Builds the names Sprite_Slot01 and Sprite_Slot02 from the one-based index padded to
			// two digits.
			string strSlot = "Sprite_Slot" + string.Format("{0:00}", i+1);
			m_JewelSlot[i] = transform.FindChild(strSlot).GetComponent<JewelSlot>();
		}
	}

	public void Init()
	{
		// Clear
		for(int i=0; i < MaxSlotCnt; i++)
		{
			if(m_JewelSlot[i] != null)
				m_JewelSlot[i].Init(true);
		}

		if(m_GoalSlot != null)
			m_GoalSlot.Init(false);

		m_Item.Clear();

		// Replacement
		m_iCost = 0;
	}

	public void IconClick(int idx)
	{
		// -1 marks no item; clicks are also ignored while the client mode is None.
		if(idx == -1)
			return;

		if(ZenriMexMgr.ModeID == ClientMode.None) return;

		m_InJewelInven = m_JewelManagement.m_InJewelInvenCtrl.m_InJewelInven;
		if(m_InJewelInven != null)
		{
			// An index with no icon left in the inventory list belongs to a gem already moved into
			// a slot, so the click is dropped.
			InJewelIcon icon = m_InJewelInven.IconList.Find(delegate(InJewelIcon x)
			                                                {
				return x.m_idx == idx;
			});

			// Already Equip.
			if(icon == null) return;
		}

		if(m_JewelManagement.PreventClick) return;

		CheckItem(idx);
	}

	void CheckItem(int idx)
	{
		Gemstone gem = cJewelManager.Instance.GetJewelInvenItem(idx, m_InJewelInven);
		if(gem == null) return;

		// Both the base and the material are already placed.
		if(m_Item.Count >= 2) return;

		// Kept because the confirmation callback ItemEquip takes no arguments and re-fetches the
		// gem by this index.
		m_iSelectIdx = idx;
		// A gem attached to a summon needs a Yes in the warning popup, which then runs ItemEquip;
		// any other gem is placed at once.
		if (gem.equipedSummonsOID > 0)
		{
			m_PopUpSet.NullSet();
			m_PopUpSet.TitleText = LocalizeArdor.GetUIString("JEWEL_MANAGER", "UI_ST");
			m_PopUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_NO", "UI_ST");
			m_PopUpSet.RightText = LocalizeArdor.GetUIString("BUTTON_YES", "UI_ST");
			m_PopUpSet.RightFunc = ItemEquip;

			m_txt.Remove(0, m_txt.Length);
			m_txt.AppendFormat("[FF0000]{0}[-]\n{1}", LocalizeArdor.GetUIString("WARRING_TITLE", "UI_ST"), LocalizeArdor.GetUIString("JEWEL_ALREADY_EQUIP", "UI_ST"));
			
			UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(m_PopUpSet, m_txt.ToString().Replace("\\n", "\n"));
		}
		else
		{
			EquipItem(gem);
		}
	}

	void ItemEquip()
	{
		Gemstone gem = cJewelManager.Instance.GetJewelInvenItem(m_iSelectIdx, m_InJewelInven);
		EquipItem(gem);
	}

	void EquipItem(Gemstone gem)
	{
		// The first gem becomes the base: it fills slot 0 and the goal slot, and both use
		// OnClickEquipItem for removal.
		if(m_GoalSlot.IsEmpty())
		{
			m_Item.Add(gem);
			m_JewelSlot[0].ItemIconSet(gem, OnClickEquipItem);
			m_GoalSlot.ItemIconSet(gem, OnClickEquipItem);
			m_CopyGoalSlot.ItemIconSet(m_GoalSlot);
			
			m_iCost = 0;
			
			m_EquipAnim.Particle_Index(0);
			m_JewelManagement.SetTargetJewelIcon(gem);
		}
		else
		{
			// A material is accepted only when both gems are at reinforce 3 and share type and
			// grade. Each failing check shows its own popup and returns before anything is added
			// or removed from the inventory.
			if(m_GoalSlot.m_myGemstone.Reinforce != 3 || gem.Reinforce != 3)
			{
				CommFunc.SimplePopup(m_PopUpSet, "JEWEL_EVOLUTION_CHECK_REINFORCE");
				return;
			}
			if(m_GoalSlot.m_myGemstone.gemType != gem.gemType)
			{
				CommFunc.SimplePopup(m_PopUpSet, "JEWEL_EVOLUTION_CHECK_ATTRI");
				return;
			}
			if(m_GoalSlot.m_myGemstone.Grade != gem.Grade)
			{
				CommFunc.SimplePopup(m_PopUpSet, "JEWEL_EVOLUTION_CHECK_GRADE");
				return;
			}

			m_Item.Add(gem);
			m_JewelSlot[1].ItemIconSet(gem, OnClickEquipItem);

			// The goal slot previews the higher grade only if AbleGoalGemEvolution also finds the
			// base below grade 6. The fusion cost is then read from the goal slot's grade as it
			// stands after that step.
			bool ableGoalGem = AbleGoalGemEvolution();
			if(ableGoalGem)
				m_GoalSlot.UpdateGrade();

			m_iCost = GemMakeGoldProto.GetFusionGold(m_GoalSlot.m_myGemstone.Grade);
			m_EquipAnim.Particle_Index(1);
		}

		// Removing the icon from the inventory list is what makes IconClick ignore this gem
		// afterwards.
		if(m_InJewelInven != null)
			m_InJewelInven.IconRemove(gem.OID);
		
		m_JewelManagement.ChangeBtnCost(m_iCost);
	}

	void OnClickEquipItem(object param)
	{
		JewelSlot slot = (JewelSlot)param;

		if(ZenriMexMgr.ModeID == ClientMode.None) return;
		if(slot.m_myGemstone == null) return;
		if(m_Item.Count <= 0) return;
		if(m_JewelManagement.PreventClick) return;
		// Slot 0 and the goal slot hold the same gem, so clicking either one removes the base.
		if(slot.m_myGemstone.OID == m_GoalSlot.m_myGemstone.OID)
		{
			// The base cannot be removed while a material is placed.
			if(!m_JewelSlot[1].IsEmpty())
			{
				m_PopUpSet.NullSet();
				m_PopUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");
				m_PopUpSet.TitleText = LocalizeArdor.GetUIString("JEWEL_MANAGER", "UI_ST");
				UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(m_PopUpSet, LocalizeArdor.GetUIString("JEWEL_FIRST_MATERIAL_RELEASE", "UI_ST"));
				return;
			}

			m_Item.Remove(slot.m_myGemstone);

			if(m_InJewelInven != null)
				m_InJewelInven.IconAdd(slot.m_myGemstone.OID);
			
			m_JewelManagement.SetTargetJewelIcon(null);

			m_JewelSlot[0].Init(true);
			m_GoalSlot.Init(true);

			m_JewelManagement.ChangeBtnCost(-m_iCost);
		}
		else
		{
			m_Item.Remove(slot.m_myGemstone);
			if(m_InJewelInven != null)
				m_InJewelInven.IconAdd(slot.m_myGemstone.OID);
			
			m_JewelManagement.SetTargetJewelIcon(m_JewelSlot[0].m_myGemstone);
			// Copying slot 0 back into the goal slot drops the grade preview applied when the
			// material was added.
			m_GoalSlot.ItemIconSet(m_JewelSlot[0]);
			
			m_JewelSlot[1].Init(true);

			m_JewelManagement.ChangeBtnCost(-m_iCost);
			m_iCost = 0;
		}
	}

	int GetEmptyPosition()
	{
		for(int i = 0; i < MaxSlotCnt; i++)
		{
			if(m_JewelSlot[i].IsEmpty() == true)
				return i;
		}
		
		return -1;
	}

	/// <summary>
	/// Returns true when either gem is missing. With both present, it returns false if the base is
	/// grade 6 or higher, if the material is not at reinforce 3, or if type or grade differ.
	/// </summary>
	bool AbleGoalGemEvolution()
	{
		bool ableCalculate = true;

		Gemstone goalGem = m_GoalSlot.m_myGemstone;
		Gemstone evolveItem = m_JewelSlot[1].m_myGemstone;

		if(goalGem != null && evolveItem != null)
		{
			if(goalGem.Grade >= 6 || evolveItem.Reinforce != 3 ||
			   goalGem.gemType != evolveItem.gemType || goalGem.Grade != evolveItem.Grade)
			{
				ableCalculate = false;
			}
		}

		return ableCalculate;
	}

	public void CreateResSuccess(byte UpdateGrade)
	{
		m_goResPanel.SetActive(false);
		// The result icon is created once under m_goIocnParent and reused for later results.
		if(m_goResJewelIcon == null)
		{
			m_goResJewelIcon = NGUITools.AddChild(m_goIocnParent, m_JewelManagement.m_goJeewlIcon).GetComponent<InJewelIcon>();
			m_goResJewelIcon.transform.localPosition = new Vector3(0f,296f,0f);
		}
		m_goResJewelIcon.gameObject.SetActive(false);

		m_goResJewelIcon.gameObject.SetActive(true);

		// Builds a display-only gem that keeps the goal's OID, type and buffs but takes the grade
		// passed in UpdateGrade.
		GemstoneInfo info = new GemstoneInfo();
		info.m_OID		= m_GoalSlot.m_myGemstone.OID;
		info.m_GemType	= (byte)m_GoalSlot.m_myGemstone.gemType;
		info.m_Grade	= UpdateGrade;
		info.m_BuffID1	= m_GoalSlot.m_myGemstone.BuffID1;
		info.m_BuffID2	= m_GoalSlot.m_myGemstone.BuffID2;
		Gemstone tmpGem = new Gemstone(info);
		m_goResJewelIcon.SetJewel(0, tmpGem);

		m_goResPanel.SetActive(true);
		m_ulRes.text = LocalizeArdor.GetUIString("EVOLVE", "UI_ST") + " " + LocalizeArdor.GetUIString("SUCCESS", "UI_ST");
	}

	public void DissapearResSuccess()
	{
		m_goResPanel.SetActive(false);
	}

	public void InsertIntoInven(ulong oid = 0)
	{
		// An oid of 0 means the goal slot's gem; nothing happens if the goal slot is empty or no
		// inventory is attached.
		if(oid == 0)
		{
			if(m_GoalSlot.m_myGemstone == null)
				return;

			oid = m_GoalSlot.m_myGemstone.OID;
		}

		if(oid > 0 && m_InJewelInven != null)
			m_InJewelInven.IconAdd(oid);
	}
}
