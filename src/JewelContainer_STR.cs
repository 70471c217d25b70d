/*
 * Runs the jewel strengthening panel, where a goal gem absorbs material gems to raise its
 * reinforce level to at most 3. Inventory clicks pass through IconClick and CheckItem to
 * EquipItem. EquipItem fills the goal slot first and then the first free material slot,
 * recalculates the preview level with CalGoalGemReinforce, and reports gold to
 * Container_JewelManagement. A progress bar shows the goal's reinforce points within the current
 * level, animated by the ReinBarPlay coroutine. OnClickEquipItem undoes a placement, and
 * CreateResSuccess shows the result.
 */
using UnityEngine;
using ProtoData;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using ZenriMex;

public class JewelContainer_STR : MonoBehaviour
{
	public static int MaxSlotCnt = 10;
	public Container_JewelManagement m_JewelManagement;
	[HideInInspector] public JewelSlot[] m_JewelSlot = new JewelSlot[MaxSlotCnt];
	public JewelSlot m_GoalSlot;
	public GameObject m_goIocnParent;
	InJewelIcon m_goResJewelIcon;
	public GameObject m_goResPanel;
	public UILabel m_ulRes;
	InJewelInven m_InJewelInven;
	int m_iSelectIdx;
	int m_iCost;
	int m_iGoalGemGrade;
	JewelAnimKey m_EquipAnim;
	List<Gemstone> m_Item = new List<Gemstone>();

	public UISlider m_usdrReinBar;

	/// <summary>
	/// Reinforce points currently drawn on the bar; ReinBarPlay moves this value toward each newly
	/// computed total.
	/// </summary>
	float m_fReinPoint;
	/// <summary>
	/// Grade of the goal gem, used to scale the bar and its animation speed.
	/// </summary>
	byte m_goalGemGrade = 0;

	CommonPopUp.PopupSet m_PopUpSet = new CommonPopUp.PopupSet();


	//private_property
	StringBuilder m_txt = new StringBuilder();

	//
	// Properties
	//
	public List<Gemstone> Items { get { return m_Item; } }

	void Awake()
	{
		AllocateSpriteNLabel();
		m_EquipAnim = GetComponent<JewelAnimKey>();
	}

	void AllocateSpriteNLabel()
	{
		for(int i=0; i < MaxSlotCnt; i++)
		{
			string strSlot = "Sprite_Slot" + string.Format("{0:00}", i+1);
			m_JewelSlot[i] = transform.FindChild(strSlot).GetComponent<JewelSlot>();
		}
	}

	public void Show()
	{
		if(!gameObject.activeSelf)
			gameObject.SetActive(true);

		Init();

		// Showing this container hides the create and evolution containers.
		m_JewelManagement.m_JewelContainer_Create.gameObject.SetActive(false);
		m_JewelManagement.m_JewelContainer_Evol.gameObject.SetActive(false);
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
			m_GoalSlot.Init(true);

		m_Item.Clear();

		// Replacement
		m_iCost = 0;
		m_iGoalGemGrade = 0;
		cJewelManager.Instance.EquipSlotOpen(m_GoalSlot, m_JewelSlot);

		// ReinforceBar
		m_usdrReinBar.value = 0f;
		m_fReinPoint = 0f;
		m_goalGemGrade = 0;

	}

	public void IconClick(int idx)
	{
		if(idx == -1)
			return;

		if(ZenriMexMgr.ModeID == ClientMode.None) return;

		m_InJewelInven = m_JewelManagement.m_InJewelInvenCtrl.m_InJewelInven;
		if(m_InJewelInven != null)
		{
			InJewelIcon icon = m_InJewelInven.IconList.Find(delegate(InJewelIcon x)
			{
				return x.m_idx == idx;
			});

			// Already Equip
			if(icon == null) return;
		}

		if(m_JewelManagement.PreventClick) return;

		CheckItem(idx);
	}

	void CheckItem(int idx)
	{
		Gemstone gem = cJewelManager.Instance.GetJewelInvenItem(idx, m_InJewelInven);
		if(gem == null) return;
		
		if(m_Item.Count > 10) return; // slot full

		// A material may not be of a higher grade than the goal gem.
		if(!m_GoalSlot.IsEmpty() && m_GoalSlot.m_myGemstone.Grade < gem.Grade)
		{
			CommFunc.SimplePopup(m_PopUpSet, "JEWEL_REINFORCE_CHECK_GRADE");
			return;
		}

		// No more gems are accepted once the goal's previewed reinforce reaches 3, and a fully
		// reinforced gem cannot become the goal.
		if(m_GoalSlot.m_iTmpReinforce >= 3 ||
		   (m_GoalSlot.IsEmpty() && gem.isFullReinforce))
		{
			CommFunc.SimplePopup(m_PopUpSet, "POPUP_SUMMGR_BUILD_ERROR_13");
			return;
		}
		
		// Kept for ItemEquip, which the confirmation popup calls without arguments.
		m_iSelectIdx = idx;
		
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
		// m_Item holds the goal gem as well as the materials, and OnClickEquipItem relies on this
		// when it counts them.
		m_Item.Add(gem);

		// Check Current Item Index
		if(m_GoalSlot.IsEmpty())
		{
			m_GoalSlot.ItemIconSet(gem, OnClickEquipItem);

			m_iCost = 0;

			m_EquipAnim.Particle_Index(0);
			ReinforceBar(gem.Grade, gem.ReinforcePoint);
			// Seeds the bar animation with the goal's own points, so the next recalculation
			// animates from there.
			m_fReinPoint = gem.ReinforcePoint;
			m_goalGemGrade =  gem.Grade;
			m_JewelManagement.SetTargetJewelIcon(gem);
		}
		else
		{
			int posIndex = GetEmptyPosition();
			if(posIndex == -1)
				return;

			m_JewelSlot[posIndex].ItemIconSet(gem, OnClickEquipItem);
			
			// Amount Calculatation
			m_iGoalGemGrade = CalGoalGemReinforce();
			// The previewed level is capped at 3 even when the points would reach further.
			if(m_iGoalGemGrade > 3)
				m_iGoalGemGrade = 3;

			m_GoalSlot.UpdateReinforce(m_iGoalGemGrade);

			// The cost depends on the grades of the goal and of this material; removal recomputes
			// the same value to subtract it.
			m_iCost = GemMakeGoldProto.GetReinforceGold(m_GoalSlot.m_myGemstone.Grade, m_JewelSlot[posIndex].m_myGemstone.Grade);
			// Particle index 0 belongs to the goal slot, so material slot n uses n + 1.
			m_EquipAnim.Particle_Index(posIndex + 1);
		}

		if(m_InJewelInven != null)
			m_InJewelInven.IconRemove(gem.OID);

		cJewelManager.Instance.EquipSlotOpen(m_GoalSlot, m_JewelSlot);

		m_JewelManagement.ChangeBtnCost(m_iCost); // Calcurate Gold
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
	/// Adds the goal gem's points to GemPointProto's add-point value for each filled material slot,
	/// then animates the bar toward that total. It returns how many thirds of the grade's needed
	/// points the total covers; for example, 300 needed and 250 total gives 250 / 100 = 2. With no
	/// goal gem it clears the target icon, stops the animation, resets the bar and returns 0.
	/// </summary>
	int CalGoalGemReinforce()
	{
		int totalReinforcePoint = 0;
		int reinforceMaxPoint = 0;

		bool signalAble = true;

		Gemstone gem = m_GoalSlot.m_myGemstone;
		if(gem != null)
		{
			totalReinforcePoint += gem.ReinforcePoint;
		}
		
		for(int i=0; i < m_JewelSlot.Length; i++)
		{
			Gemstone slotGem = m_JewelSlot[i].m_myGemstone;
			if(gem != null && slotGem != null)
			{
				if(!m_GoalSlot.IsEmpty() && !m_JewelSlot[i].IsEmpty())
				{
					totalReinforcePoint += GemPointProto.GetAddPoint(gem.Grade, slotGem.Grade, slotGem.Reinforce);

					signalAble = false;
				}
			}
		}

		if(gem != null)
		{
			reinforceMaxPoint = GemPointProto.GetNeedPoint(m_GoalSlot.m_myGemstone.Grade);
			// Stopping by name first keeps two animations from moving m_fReinPoint at once.
			StopCoroutine("ReinBarPlay");
			StartCoroutine("ReinBarPlay",(short)totalReinforcePoint);

			return totalReinforcePoint / (reinforceMaxPoint / 3);
		}
		else
		{
			if(signalAble)
			{
				m_JewelManagement.SetTargetJewelIcon(null);
				StopCoroutine("ReinBarPlay");
				m_fReinPoint = 0f;
				ReinforceBar();
			}
		}

		return 0;
	}

	/// <summary>
	/// Shows the filled fraction of the current third of the grade's needed points. With 300 needed
	/// and 150 points, val is 1 and fVal 1.5, so the bar shows 0.5. Grade 0 empties the bar, and
	/// points at or past the need fill it.
	/// </summary>
	void ReinforceBar(byte grade = 0, int reinpoint = 0)
	{
		if(grade == 0)
		{
			m_usdrReinBar.value = 0f;
			return;
		}

		int reinforceMaxPoint = GemPointProto.GetNeedPoint(grade);

		int point = reinpoint;
		int max = 3;

		if(point >= reinforceMaxPoint)
		{
			m_usdrReinBar.value = 1f;
			return;
		}

		int val =  point / (reinforceMaxPoint / max);
		float fVal = point / (reinforceMaxPoint / (float)max);
		
		if(val > 0)
			fVal -= val;
		
		m_usdrReinBar.value = fVal;
	}

	/// <summary>
	/// Moves m_fReinPoint toward the target at 500 points per second plus 50 per grade, redrawing
	/// the bar each frame and snapping to the target once it is passed.
	/// </summary>
	IEnumerator ReinBarPlay(short reinp)
	{
 		if(m_GoalSlot.IsEmpty()) yield break;

		float r = (float)reinp;
		// The direction is fixed at start, so a new target needs a restarted coroutine.
		bool up = r > m_fReinPoint ? true : false;

		float speed = 500f + 50f* m_goalGemGrade;

		while(true)
		{
			if(up)
			{
				m_fReinPoint += Time.deltaTime * speed;
				if(m_fReinPoint > r)
				{
					m_fReinPoint = r;
					ReinforceBar(m_goalGemGrade, Mathf.RoundToInt(m_fReinPoint));
					break;
				}
			}
			else
			{
				m_fReinPoint -= Time.deltaTime * speed;
				if(m_fReinPoint < r)
				{
					m_fReinPoint = r;		
					ReinforceBar(m_goalGemGrade, Mathf.RoundToInt(m_fReinPoint));
					break;
				}
			}
			ReinforceBar(m_goalGemGrade, Mathf.RoundToInt(m_fReinPoint));
			yield return null;
		}
	}
	
	public void OnClickEvent()
	{
		
	}
	
	void OnClickEquipItem(object param)
	{
		JewelSlot slot = (JewelSlot)param;

		if(slot.m_myGemstone == null) return;
		ulong oid = slot.m_myGemstone.OID;

		if(ZenriMexMgr.ModeID == ClientMode.None) return;
		if(m_Item.Count <= 0) return;
		if(m_JewelManagement.PreventClick) return;
		// MainGem has Slot Clicked MainGem
		if(!m_GoalSlot.IsEmpty() && m_Item.Count > 1 && m_GoalSlot.m_myGemstone.OID == slot.m_myGemstone.OID)
			return;
		// Second Gem as Mai Gem 
		if(!m_GoalSlot.IsEmpty() && m_Item.Count == 1 && m_GoalSlot.m_myGemstone.OID == slot.m_myGemstone.OID)
			m_iCost = 0;
		else
			m_iCost = GemMakeGoldProto.GetReinforceGold(m_GoalSlot.m_myGemstone.Grade, slot.m_myGemstone.Grade);

		// The goal gem is refused while materials remain. The cost subtracted below is zero when
		// the goal gem is removed alone; otherwise it is the same grade-based cost EquipItem added
		// for this material.
		if(m_InJewelInven != null)
			m_InJewelInven.IconAdd(oid);

		m_JewelManagement.ChangeBtnCost(-m_iCost);
		
		// Remove
		m_Item.Remove(slot.m_myGemstone);
		// The gem leaves m_Item and its slot is reset before the recalculation, which then
		// animates the bar to the lower total.
		slot.Init(true);
		
		// Calculate
		m_iGoalGemGrade = CalGoalGemReinforce();
		m_GoalSlot.UpdateReinforce(m_iGoalGemGrade);
		
		cJewelManager.Instance.EquipSlotOpen(m_GoalSlot, m_JewelSlot);
	}

	public void CreateResSuccess(short ReinforcePoint, int buffID_1, int buffID_2)
	{
		m_goResPanel.SetActive(false);
		if(m_goResJewelIcon == null)
		{
			m_goResJewelIcon = NGUITools.AddChild(m_goIocnParent, m_JewelManagement.m_goJeewlIcon).GetComponent<InJewelIcon>();
			m_goResJewelIcon.transform.localPosition = new Vector3(0f,296f,0f);
		}
		m_goResJewelIcon.gameObject.SetActive(false);

		GemstoneInfo info = new GemstoneInfo();
		// The result gem is display-only: a fixed OID of 1, the goal's type and grade, and the
		// reinforce and buffs passed by the caller.
		info.m_OID				= 1;
		info.m_GemType			= (byte)m_GoalSlot.m_myGemstone.gemType;
		info.m_Grade			= m_GoalSlot.m_myGemstone.Grade;
		info.m_BuffID1			= buffID_1;
		info.m_BuffID2			= buffID_2;
		info.m_Reinforce		= ReinforcePoint;
		Gemstone tmpGem = new Gemstone(info);
		m_goResJewelIcon.SetJewel(0, tmpGem);
		m_goResJewelIcon.gameObject.SetActive(true);

		m_goResPanel.SetActive(true);
		
		m_ulRes.text = LocalizeArdor.GetUIString("REINFORCE", "UI_ST") + " " + LocalizeArdor.GetUIString("SUCCESS", "UI_ST");
	}

	public void InsertIntoInven(ulong oid = 0)
	{
		// An oid of 0 means the goal slot's gem; nothing happens if the goal slot is empty.
		if(oid == 0)
		{
			if(m_GoalSlot.m_myGemstone == null)
				return;

			oid = m_GoalSlot.m_myGemstone.OID;
		}
		
		if(oid > 0 && m_InJewelInven != null)
			m_InJewelInven.IconAdd(oid);
	}

	public void DissapearResSuccess()
	{
		m_goResPanel.SetActive(false);
	}
}
