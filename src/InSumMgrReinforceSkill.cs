/*
 * Runs a skill reinforcement screen where the player first picks a target summon from an inventory
 * list, then adds material items into up to ten slots. Every material change asks
 * User.IsEnableSkillUp for the predicted skill points and gold cost, and the SkillBarPlay
 * coroutine moves the level bar toward that prediction. State is shared through m_nSelectID (an
 * index into the summon list before a target is set, into the item list after), m_Item (the chosen
 * materials) and the last estimate in m_CurReinP and m_Gold. SetSkillLv must run first, because it
 * calls Init and binds m_Inven. NoticeReinforceSkill validates and confirms, CallByReinforceSkill
 * sends the request, and SetResultView shows the before and after summons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZenriMex;
using ProtoData;

public class InSumMgrReinforceSkill : MonoBehaviour
{
	#region Inspector
	/// <summary>
	/// Assigned from outside the Inspector; it supplies the summon inventory, the gold store jump
	/// and the skill info view.
	/// </summary>
	[HideInInspector] public Container_SumMgr m_SumMgr;

	public UILabel	m_Skill_Title;

	private Animation 	m_TitleAnim;

	public	TownInvenSummonIcon	m_TargetIcon;
	/// <summary>
	/// Ten material slots, created lazily in Init; the count matches the ten-material cap enforced
	/// in ErrorCheck.
	/// </summary>
	TownInvenItemIcon[] m_ItemIcon;
	public GameObject	ItemIconObj;
	public Transform	m_ItemIconP;

	private Animation 	m_TargetAnim;

	public	UILabel	SkillNowLv;
	public	UILabel	SkillNextLv;
	public	UILabel	SkillBarTxt;
	public  UISprite SkillLvBlank;
	public	UISlider m_SkillLvSlider;
	public	UILabel	m_SkillValueTxt;

	public	InSummonBuildUpAnim	m_EventAnim;

	public UIToggle m_ReinPlusTap;
	public UILabel	m_ReinPlusTxt;
	/// <summary>
	/// Extra-reinforcement flag passed to IsEnableSkillUp; ReinPlusCheck keeps it in step with the
	/// toggle and the potion count.
	/// </summary>
	bool	m_bReinPlus;
	bool	m_bReininPlusInit = true;

	TownInven	m_Inven;

	public UIButton			m_SkillInfoBtn;

	public GameObject		m_EventMark;
	
	#endregion Inspector

	/// <summary>
	/// Holds a summon index while no target is set and an item index once one is; TargetSearch sets
	/// it to -1 before scanning, and EquipCheckFunc ignores negative values.
	/// </summary>
	int		m_nSelectID;

	/// <summary>
	/// Point value the bar currently shows, kept as a float so the coroutine can move it by
	/// fractions each frame; SkillLvSet(true) seeds it from the summon's stored points.
	/// </summary>
	float	m_SkillLvValue;
	int		m_Gold;

	/// <summary>
	/// Predicted skill points from the last estimate; ErrorCheck compares it with the maximum to
	/// refuse further materials.
	/// </summary>
	int		m_CurReinP;
	/// <summary>
	/// Copy of the target taken just before the request, shown as the "before" side of the result
	/// popup.
	/// </summary>
	Summons		m_CurrentSummon;

	/// <summary>
	/// Chosen materials in slot order; ItemPosition puts entry i into slot i, so removal re-packs
	/// the slots from slot 0.
	/// </summary>
	List<Item>	m_Item = new List<Item>();

	TownInven.BottomInfoSet m_Infoset = new TownInven.BottomInfoSet(string.Empty, string.Empty, true, true, null, null);

	/// <summary>
	/// Up to nine divider sprites, built once by SliderBlankSet and reused afterwards.
	/// </summary>
	List<UISprite> m_SliderBlank = new List<UISprite>();

	CommonPopUp.PopupSet	m_PopUpSet = new CommonPopUp.PopupSet();

	/// <summary>
	/// Shared buffer that several methods reuse; each one clears it before appending.
	/// </summary>
	System.Text.StringBuilder m_txt = new System.Text.StringBuilder();
	
	/// <summary>
	/// Threshold table searched by SkillLvPoint and SkillLvPointMinus; the two scans give the next
	/// and current threshold when the values ascend.
	/// </summary>
	short[]		m_SkillupReqAddPoint = SummonsSkillUpProto.SkillupReqAddPoint;

	/// <summary>
	/// Resets the screen to an empty state; it only creates missing icons and panels, so repeated
	/// calls reuse the existing ones.
	/// </summary>
	void Init()
	{
		if( m_TitleAnim == null )
			m_TitleAnim = m_Skill_Title.GetComponent<Animation>();

		SkillLvInit();

		// Clears the target slot with index -1.
		m_TargetIcon.SummonIconSet(null, -1);
		if( m_TargetAnim == null )
			m_TargetAnim = m_TargetIcon.GetComponent<Animation>();

		if( m_ItemIcon == null )
			m_ItemIcon = new TownInvenItemIcon[10];

		for(byte i = 0 ; i < m_ItemIcon.Length ; ++i)
		{
			if( m_ItemIcon[i] == null )
				m_ItemIcon[i] = NGUITools.AddChild( m_ItemIconP.gameObject, ItemIconObj ).GetComponent<TownInvenItemIcon>();

			// Each slot gets its own panel with depth i+2 (slot 0 at 2, slot 9 at 11), so later
			// slots draw over earlier ones when the layout packs them closely.
			UIPanel panel = m_ItemIcon[i].gameObject.GetComponent<UIPanel>();
			if(panel == null)
				panel = m_ItemIcon[i].gameObject.AddComponent<UIPanel>();
			panel.depth = i+2;

			m_ItemIcon[i].ItemIconSet(null, i);
			// Clicking a filled slot sends its item back to the inventory through ItemRemove.
			m_ItemIcon[i].clickFunc = ItemRemove;
		}

		m_Item.Clear();
		ItemPosition();

		m_SkillValueTxt.text = "0";
		m_CurReinP = 0;
		m_Gold = 0;

		NGUITools.SetActive(m_SkillInfoBtn.gameObject, false);

		SlotSelectAnim();

		m_bReininPlusInit = true;

		// Turns the extra-reinforcement toggle off, both as its start state and as its current
		// value.
		m_ReinPlusTap.startsActive = false;
		m_ReinPlusTap.value = false;
		m_ReinPlusTap.Set(false);

		NGUITools.SetActive(m_EventMark.gameObject, false);
	}

	/// <summary>
	/// Click handler the inventory receives while summons are listed; it ignores -1, an inactive
	/// mode and icons that have no summon.
	/// </summary>
	void IconSummonClick( int idx )
	{
		if(idx == -1)
			return;

		if(ZenriMexMgr.ModeID == ClientMode.None)
			return;

		TownInvenSummonIcon icon = m_Inven.IconSummons.Find(delegate(TownInvenSummonIcon x) {return x.idx == idx;} );
		if(icon == null || icon.summon == null)
			return;

		SelectSummon(idx);
	}

	/// <summary>
	/// Programmatic selection: when a matching icon holds a summon, the icon's own click handler
	/// runs, so a user click and this call follow the same path.
	/// </summary>
	void IconSummonSelect( int idx )
	{
		if(idx == -1)
			return;

		if(ZenriMexMgr.ModeID == ClientMode.None)
			return;

		TownInvenSummonIcon icon = m_Inven.IconSummons.Find(delegate(TownInvenSummonIcon x) {return x.idx == idx;} );
		if(icon == null || icon.summon == null)
			SelectSummon(idx);
		else
			icon.clickFunc(idx);
	}

	/// <summary>
	/// Stores the index only when that list entry holds a summon; EquipCheckFunc then decides what
	/// the index means.
	/// </summary>
	void SelectSummon( int idx )
	{
		if(ZenriMexMgr.ModeID == ClientMode.None)
			return;

		m_Infoset.NullSet();

		Summons summon = m_Inven.InvenSummon.NowSummons[idx];
		if(summon == null)
			return;

		m_nSelectID = idx;

		EquipCheckFunc();
	}

	/// <summary>
	/// For -1 the bottom info is reset to the default detail and select-material labels, and
	/// control falls through to the lookup below, which resets it again and returns if no item
	/// matches.
	/// </summary>
	void IconItemClick( int idx )
	{
		m_Infoset.NullSet();

		if(idx == -1)
		{
			m_Infoset.BottomInfoValueSet(LocalizeArdor.GetUIString("BUTTON_DETAIL", "UI_ST"), LocalizeArdor.GetUIString("BUTTON_SELECT_MAT", "UI_ST"), false, false, null, null);
			m_Inven.InvenItem.SelectInfoSet(null, m_Infoset);
		}
		
		if(ZenriMexMgr.ModeID == ClientMode.None)
			return;

		TownInvenItemIcon icon = m_Inven.IconItem.Find(delegate(TownInvenItemIcon x) {return x.idx == idx;} );
		if(icon == null || icon.item == null)
		{
			m_Infoset.BottomInfoValueSet(LocalizeArdor.GetUIString("BUTTON_DETAIL", "UI_ST"), LocalizeArdor.GetUIString("BUTTON_SELECT_MAT", "UI_ST"), false, false, null, null);
			m_Inven.InvenItem.SelectInfoSet(null, m_Infoset);

			return;
		}

		SelectItem(idx);
	}

	/// <summary>
	/// When no icon matches, the inventory is told to select the index directly and SelectItem
	/// follows; otherwise the icon's handler takes over and this method returns.
	/// </summary>
	void IconItemSelect( int idx )
	{
		if(idx == -1)
			return;

		if(ZenriMexMgr.ModeID == ClientMode.None)
			return;

		TownInvenItemIcon icon = m_Inven.IconItem.Find(delegate(TownInvenItemIcon x) {return x.idx == idx;} );
		if(icon == null || icon.item == null)
			m_Inven.InvenItem.ItemSelect(idx);
		else
		{
			icon.clickFunc(idx);
			return;
		}

		SelectItem(idx);

	}

	void SelectItem( int idx )
	{
		if(ZenriMexMgr.ModeID == ClientMode.None)
			return;

		m_nSelectID = idx;

		EquipCheckFunc();
	}

	/// <summary>
	/// Dispatches on whether a target exists: without one the index names a summon to place, and
	/// with one it names a material to add. An equipped material first needs a Yes in a popup, and
	/// m_nSelectID must stay unchanged until that Yes runs ItemEquip.
	/// </summary>
	void EquipCheckFunc()
	{
		if(ZenriMexMgr.ModeID == ClientMode.None)
			return;

		if(m_nSelectID < 0)
			return;

		if(m_TargetIcon.summon == null)
		{
			if(m_Inven.InvenSummon.NowSummons.Count <= 0)
				return;

			Summons summon = m_Inven.InvenSummon.NowSummons[m_nSelectID];
			if(summon == null)
				return;
			
			if(!ErrorCheck(summon))
				return;

			SummonEquip();
		}
		else
		{
			Item item = m_Inven.InvenItem.NowItems[m_nSelectID];
			if(item == null)
				return;

			if(!ErrorCheck(null, item))
				return;

			if(item.isEquiped)
			{
				m_PopUpSet.NullSet();
				m_PopUpSet.TitleText = LocalizeArdor.GetUIString("SKILL_BUILDUP", "UI_ST");
				m_PopUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_NO", "UI_ST");
				m_PopUpSet.RightText = LocalizeArdor.GetUIString("BUTTON_YES", "UI_ST");
				m_PopUpSet.RightFunc = ItemEquip;
				
				// Builds a red warning title line over the message; Replace turns literal
				// backslash-n sequences in the localized text into real line breaks.
				m_txt.Remove(0, m_txt.Length);
				m_txt.AppendFormat("[FF0000]{0}[-]\n{1}", LocalizeArdor.GetUIString("WARRING_TITLE", "UI_ST"), LocalizeArdor.GetUIString("POPUP_SUMMGR_SKILL_ERROR_5", "UI_ST"));
				UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(m_PopUpSet, m_txt.ToString().Replace("\\n", "\n"));
			}
			else
				ItemEquip();

		}
	}

	/// <summary>
	/// Places the summon in the target slot, plays the input animation, resolves the skill title
	/// and switches the inventory to item mode so later clicks pick materials.
	/// </summary>
	void SummonEquip()
	{
		if(ZenriMexMgr.ModeID == ClientMode.None)
			return;

		if(m_nSelectID < 0)
			return;

		if(m_Inven.InvenSummon.NowSummons.Count <= 0)
			return;

		Summons summon = m_Inven.InvenSummon.NowSummons[m_nSelectID];
		if(summon == null)
			return;

		m_TargetIcon.SummonIconSet(summon, 0);
		m_TargetAnim.Stop();
		ActiveAnimation.Play(m_TargetAnim, "ItemInput", AnimationOrTween.Direction.Forward);

		// The title comes from the first active skill at the summon's current skill level.
		SkillUpProtoInfo SkillUpinfo = SummonsSkillUpProto.GetInfo(summon.KindID, System.Convert.ToByte(summon.skillLevel));
		SkillProtoInfo  info = SummonsSkillProto.GetInfo(SkillUpinfo.m_ActiveSkillID1);

		string ActiveSkillName = string.Empty;
		string ActiveSkillContent = string.Empty;

		CommFunc.SkillStringInfo(SkillUpinfo.m_ActiveSkillID1, summon.KindID, out ActiveSkillName, out ActiveSkillContent);

        // A buff-active first skill takes its name from the second skill instead, but only if that
        // second skill exists and is not heal, buff-active or summon; for example, buff plus an
        // attack-type second skill shows the second skill's name.
        if ((eSkillType)info.m_Type == eSkillType.ST_BuffActive)
        {
			SkillProtoInfo  nextInfo = SummonsSkillProto.GetInfo(SkillUpinfo.m_ActiveSkillID2);
			if(nextInfo != null)
			{
				switch((eSkillType)nextInfo.m_Type)
				{
				case eSkillType.ST_Heal:
				case eSkillType.ST_BuffActive:
				case eSkillType.ST_Summon:

					break;
				default:
					CommFunc.SkillStringInfo(SkillUpinfo.m_ActiveSkillID2, summon.KindID, out ActiveSkillName, out ActiveSkillContent);
					break;
				}
			}
        }

		m_Skill_Title.text = ActiveSkillName;

		// Draws the bar straight at the summon's stored points, with no animation, and seeds
		// m_SkillLvValue so later animations start there.
		SkillLvSet(true);

		// From here on, inventory clicks go to IconItemClick, which picks materials.
		m_Inven.InventorySet(TownInven.eInvenMode.Item_Info, IconItemClick, false);

		NGUITools.SetActive(m_SkillInfoBtn.gameObject, true);
		
		SlotSelectAnim();
	}

	/// <summary>
	/// Ignores an item whose OID is already in the list. After adding it, the method re-lays the
	/// slots, recomputes the estimate and removes the item from the inventory list so it cannot be
	/// picked twice.
	/// </summary>
	void ItemEquip()
	{
		if(ZenriMexMgr.ModeID == ClientMode.None)
			return;

		if(m_nSelectID < 0)
			return;

		Item item = m_Inven.InvenItem.NowItems[m_nSelectID];
		if(item == null)
			return;

		if(m_Item.FindIndex(delegate(Item x) {return x.OID == item.OID;} ) > -1)
			return;

		m_Item.Add(item);

		ItemPosition();

		SkillLvSet();

		m_Inven.InvenItem.RemoveItem(item.OID);

		SlotSelectAnim();

		MyQuestMgr.Instance.WaitCallComplete = true;
	}

	/// <summary>
	/// Empties the target slot and the material list, resets the skill display and puts the
	/// inventory back into summon mode.
	/// </summary>
	void SummonRemove( int idx )
	{
		if(m_TargetIcon.summon == null)
			return;

		Summons summon = m_TargetIcon.summon;
		m_TargetIcon.SummonIconSet(null, 0);

		SkillLvInit();

		m_Inven.SummonIconSort = SummonSort;
		m_Inven.SummonIconUpdate = null;
		m_Inven.InvenSummon.bEquipMain = 0;

		m_Inven.InventorySet(TownInven.eInvenMode.SkillUp, IconSummonClick, false);

		NGUITools.SetActive(m_SkillInfoBtn.gameObject, false);

		m_Item.Clear();
		ItemPosition();

		SlotSelectAnim();
	}

	/// <summary>
	/// Clears the slot, returns the item to the inventory and removes it from m_Item by OID;
	/// ItemPosition then re-packs the rest and SkillLvSet re-estimates.
	/// </summary>
	void ItemRemove( int idx )
	{
		Item item = m_ItemIcon[idx].item;
		if(item == null)
			return;

		m_ItemIcon[idx].ItemIconSet(null, idx);

		m_Inven.InvenItem.AddItem(item.OID);

		m_Item.RemoveAt(m_Item.FindIndex(delegate(Item x) {return x.OID == item.OID;} ));

		ItemPosition();
		
		SkillLvSet();

		SlotSelectAnim();
	}

	/// <summary>
	/// Hides every selection marker; only while no target is set does the target marker come back
	/// with a looping navigation animation.
	/// </summary>
	void SlotSelectAnim()
	{
		NGUITools.SetActive(m_TargetIcon.select.gameObject, false);
		for(byte i = 0 ; i < m_ItemIcon.Length ; ++i)
			NGUITools.SetActive(m_ItemIcon[i].select.gameObject, false);

		if(m_TargetIcon.summon == null)
		{
			NGUITools.SetActive(m_TargetIcon.select.gameObject, true);
			m_TargetAnim.enabled = true;

			m_TargetAnim.Stop();

			m_TargetAnim["SelectPositionNavi"].wrapMode = WrapMode.Loop;
			m_TargetAnim.PlayQueued("SelectPositionNavi", QueueMode.PlayNow);
		}
	}

	/// <summary>
	/// Lays out the filled slots at y 25. One item sits at x 0. Two items start at -55 and three at
	/// -110, with a step of 110, giving -55 and 55, or -110, 0 and 110. Four or more spread over
	/// -150 to 150 with a step of 300/(len-1), so four give -150, -50, 50 and 150. With len 0 the
	/// test i &lt;= -1 fails, so no slot is shown.
	/// </summary>
	void ItemPosition()
	{
		int len = m_Item.Count;
		for(byte i = 0; i < m_ItemIcon.Length ; ++i)
		{
			NGUITools.SetActive(m_ItemIcon[i].gameObject, false);
	
			if(i <= len - 1)
			{
				m_ItemIcon[i].ItemIconSet(m_Item[i], i);

				if(len == 1)
				{
					m_ItemIcon[i].transform.localPosition = new Vector3(0, 25, 0);
				}
				else if(len < 4)
				{
					float fStartPosX = (len % 2 != 0 ? -1f : -0.5f)* 110;
					m_ItemIcon[i].transform.localPosition = new Vector3(fStartPosX + 110 * i, 25, 0);
				}
				else
				{
					float fStartPosX = -150f;
					float fAddPos = 300f/ (len - 1);
					m_ItemIcon[i].transform.localPosition = new Vector3(fStartPosX + fAddPos * i, 25, 0);
				}

				NGUITools.SetActive(m_ItemIcon[i].gameObject, true);
			}
		}
	}
	
	/// <summary>
	/// Given to the inventory as its summon sort hook; it leaves the list unchanged.
	/// </summary>
	void SummonSort( List<TownInvenSummonIcon> list )
	{
	}

	/// <summary>
	/// Hides the mask object of every icon in the list; the order is left as it is.
	/// </summary>
	void ItemSort( List<TownInvenItemIcon> list )
	{
		for(byte i = 0 ; i < list.Count ; ++i)
			NGUITools.SetActive(list[i].mask.gameObject, false);
	}

	/// <summary>
	/// Picks the first candidate that passes ErrorCheck without popups. If none passes, index 0 is
	/// selected through the normal path, which then shows the matching error popup.
	/// </summary>
	void TargetSearch()
	{
		if(ZenriMexMgr.ModeID == ClientMode.None)
			return;

		m_nSelectID = -1;
		
		if(m_TargetIcon.summon == null)
		{
			if(m_Inven.InvenSummon.NowSummons.Count <= 0)
				return;

			List<Summons> list = m_Inven.InvenSummon.NowSummons;
			for(int i = 0 ; i < list.Count ; ++i)
			{
				Summons summon = list[i];
				if(ErrorCheck(summon, null, true))
				{
					IconSummonSelect(i);
					return;
				}
			}
			IconSummonSelect(0);
		}
		else
		{
			List<Item> list = m_Inven.InvenItem.NowItems;
			for(int i = 0 ; i < list.Count ; ++i)
			{
				Item item = list[i];
				if(ErrorCheck(null, item, true))
				{
					IconItemSelect(i);
					return;
				}
			}
			IconItemSelect(0);
		}
	}

	/// <summary>
	/// Builds nine dividers once, drawn one depth above the slider fill. With fullLv 0 all of them
	/// are hidden. Otherwise fullLv-1 dividers sit at integer steps: width 300 and fullLv 5 give
	/// pixelLen 60 and dividers at 60, 120, 180 and 240.
	/// </summary>
	void	SliderBlankSet( int fullLv = 0 )
	{
		if(m_SliderBlank.Count == 0)
		{
			for(byte i = 0 ; i < 9 ; ++i)
			{
				m_SliderBlank.Add(NGUITools.AddChild( m_SkillLvSlider.backgroundWidget.gameObject, SkillLvBlank.gameObject ).GetComponent<UISprite>());
				m_SliderBlank[i].depth = m_SkillLvSlider.foregroundWidget.depth + 1;
			}
		}

		m_SkillLvSlider.value = 0;

		if(fullLv == 0)
		{
			for(byte i = 0 ; i < m_SliderBlank.Count ; ++i)
				NGUITools.SetActive(m_SliderBlank[i].gameObject, false);

			return;
		}

		int pixelLen = m_SkillLvSlider.backgroundWidget.width / fullLv;
		for(byte i = 0 ; i < m_SliderBlank.Count ; ++i)
		{
			NGUITools.SetActive(m_SliderBlank[i].gameObject, false);

			if(i < fullLv - 1)
			{
				m_SliderBlank[i].transform.localPosition = new Vector3(pixelLen * (i+1), 2, 0);

				NGUITools.SetActive(m_SliderBlank[i].gameObject, true);
			}
		}
	}

	/// <summary>
	/// Clears the level labels and cost, and stops the bar animation; stopping by name works
	/// because SkillLvSet starts the coroutine by name.
	/// </summary>
	void SkillLvInit()
	{
		SkillNowLv.text = string.Empty;
		SkillNextLv.text = string.Empty;
		SkillBarTxt.text = "0/0";
		m_Skill_Title.text = string.Empty;

		m_SkillValueTxt.text = "0";
		m_CurReinP = 0;
		m_Gold = 0;

		m_SkillLvValue = 0;

		StopCoroutine("SkillBarPlay");
	}

	/// <summary>
	/// Any running bar animation is stopped first, so only one moves m_SkillLvValue at a time.
	/// </summary>
	void SkillLvSet( bool isTarget = false )
	{
		StopCoroutine("SkillBarPlay");

		if(m_TargetIcon.summon == null)
			return;

		User user = ZenriMexMgr.MyUser;
		Summons summon = m_TargetIcon.summon;
		short result = 0;
		int nGold = 0;

		if(isTarget)
		{
			SkillLvBar(summon, summon.skillLevelPoint);

			m_SkillLvValue = System.Convert.ToSingle(summon.skillLevelPoint);
		}
		else
		{
			// Estimates the result of the current materials: IsEnableSkillUp returns the predicted
			// points and gold cost, the cost turns red when gold is short, and the bar animates
			// toward the prediction.
			List<ulong> MaterialList = new List<ulong>();
			for(byte i = 0 ; i < m_Item.Count ; ++i)
			{
				if(m_Item[i] == null)
					continue;

				MaterialList.Add(m_Item[i].OID);
			}

			user.IsEnableSkillUp(summon.OID, MaterialList.ToArray(), out result, out nGold, m_bReinPlus);

			if(user.Gold >= nGold)
			{
				// Formats with group separators and no decimals, so 12500 becomes "12,500" under
				// an invariant-style culture.
				m_SkillValueTxt.text = string.Format("{0:n0}", nGold);
			}
			else
			{
				m_txt.Length = 0;
				m_txt.AppendFormat("[FF0000]{0}[-]", string.Format("{0:n0}", nGold));
				m_SkillValueTxt.text = m_txt.ToString();
			}
			

			m_CurReinP = result;
			m_Gold = nGold;

			StartCoroutine("SkillBarPlay", result);

		}
	}

	/// <summary>
	/// The direction is fixed at the start. Speed is 6 + 0.5*(level-1) points per second, taken
	/// from the level of the value shown, so level 3 moves 7 points per second. When the target is
	/// passed, the value is clamped to it, drawn once more and the loop ends. If the value already
	/// equals the target, the down branch overshoots on the first frame and clamps at once.
	/// </summary>
	IEnumerator SkillBarPlay( short skillP )
	{
		if(m_TargetIcon.summon == null)
			yield break;

		float		fskillP = System.Convert.ToSingle(skillP);
		Summons summon = m_TargetIcon.summon;
		bool	up = fskillP > m_SkillLvValue ? true : false;
		while(true)
		{
			int nowLv = SummonsSkillUpProto.ConvertToSkillLevel((short)m_SkillLvValue);

			if(up)
			{
				m_SkillLvValue += Time.deltaTime * (6.0f + ((nowLv - 1) * 0.5f));

				if(m_SkillLvValue > fskillP)
				{
					m_SkillLvValue = (fskillP);
					SkillLvBar(summon, m_SkillLvValue);
					break;
				}
			}
			else
			{
				m_SkillLvValue -= Time.deltaTime * (6.0f + ((nowLv - 1) * 0.5f));
				if(m_SkillLvValue < fskillP)
				{
					m_SkillLvValue = fskillP;
					SkillLvBar(summon, m_SkillLvValue);
					break;
				}

			}

			SkillLvBar(summon, m_SkillLvValue);

			yield return null;
		}

	}

	/// <summary>
	/// Returns the first threshold above lvPoint, or 0 when none is; with thresholds 10, 30 and 60
	/// and lvPoint 25 it gives 30.
	/// </summary>
	short SkillLvPoint( float lvPoint )
	{
		for(byte i = 0; i < m_SkillupReqAddPoint.Length; ++i)
		{
			if(m_SkillupReqAddPoint[i] > lvPoint )
				return m_SkillupReqAddPoint[i];
		}
		return 0;
	}
	/// <summary>
	/// Scans from the end for the last threshold at or below lvPoint, or 0 when none is; with the
	/// same table and 25 it gives 10.
	/// </summary>
	short SkillLvPointMinus( float lvPoint )
	{
		for(int i = m_SkillupReqAddPoint.Length - 1; i >= 0; --i)
		{
			if(m_SkillupReqAddPoint[i] <= lvPoint)
				return m_SkillupReqAddPoint[i];
		}
		return 0;
	}

	/// <summary>
	/// Shows progress inside the current threshold span: 25 between 10 and 30 gives cpoint 15,
	/// lpoint 20, slider 0.75 and the text "(15/20)". At or past the maximum it shows "(max/max
	/// Max)".
	/// </summary>
	void SkillLvBar( Summons summon, float _lvPoint)
	{
		float	lvPoint	= _lvPoint;
		float	reqPoint = SkillLvPoint(_lvPoint);
		float	currentReqPoint = SkillLvPointMinus(_lvPoint);
		float	maxSkillpoint = (float)summon.maxSkillLVPoint;
		float	lpoint = (float)(reqPoint - currentReqPoint);
		float	cpoint = (float)(lvPoint - currentReqPoint);
		float	sliderValue = cpoint / lpoint;
		int		maxSkillLv = summon.maxSkillLevel;
		short	lvPoint_ = System.Convert.ToInt16(lvPoint);
		int		nextLv = SummonsSkillUpProto.ConvertToSkillLevel(lvPoint_);
		// The next-level label defaults to the stored level plus one, capped at the maximum;
		// nextLv is the level the shown points reach, also capped.
		int		afterNextLv = summon.skillLevel + 1;

		if( afterNextLv >= maxSkillLv)
		{
			afterNextLv = maxSkillLv;
		}

		if(nextLv >= maxSkillLv)
		{
			nextLv = maxSkillLv;
			afterNextLv = maxSkillLv;
		}


		SkillUpProtoInfo info = SummonsSkillUpProto.GetInfo(summon.KindID, System.Convert.ToByte(nextLv));
		SkillProtoInfo	protoInfo = SummonsSkillProto.GetInfo(info.m_ActiveSkillID1);

		SkillNowLv.text = summon.skillLevel.ToString();


		SkillNextLv.text = afterNextLv.ToString();

		// When the shown points reach at least the next level, that level is shown at full alpha;
		// otherwise the plain next level is shown dimmed to 0.3.
		if(afterNextLv <= nextLv)
		{
			SkillNextLv.text = nextLv.ToString();

			SkillNextLv.alpha = 1;
		}
		else
		{
			SkillNextLv.text = afterNextLv.ToString();

			SkillNextLv.alpha = 0.3f;
		}

		m_txt.Remove(0, m_txt.Length);

		if(lvPoint >= maxSkillpoint)
		{
			m_SkillLvSlider.value = 1;
			m_txt.AppendFormat("({0}/{1} Max)", System.Convert.ToInt32(maxSkillpoint), System.Convert.ToInt32(maxSkillpoint));
		}
		else
		{
			m_SkillLvSlider.value = sliderValue;
			m_txt.AppendFormat("({0}/{1})", System.Convert.ToInt32(cpoint), System.Convert.ToInt32(lpoint));
			
		}


		// Once the value reaches the maximum, the bar ends full in both remaining branches.
		if(maxSkillpoint > _lvPoint)
		{	// 처음 머터리얼을 넣고 올렸을 경우 예상 보여줌
			m_SkillLvSlider.value = sliderValue;
		}
		else if(Mathf.Abs(_lvPoint - summon.skillLevelPoint) <= 0)
		{	// 머터리얼 하나씩 뺐을 경우 예상 보여줌
			m_SkillLvSlider.value = 0;

			if(lvPoint >= maxSkillpoint)
				m_SkillLvSlider.value = 1;
		}
		else 
		{	// 계속 머터리얼을 넣고 있을 경우 가상 수치 보여줌
			m_SkillLvSlider.value = 1;
		}

		SkillBarTxt.text = m_txt.ToString();
	}

	/// <summary>
	/// Validates a candidate target or material against the current material list, with popups
	/// unless notErrorMsg is set, as it is for TargetSearch's silent scan. With both arguments null
	/// it returns true.
	/// </summary>
	bool ErrorCheck( Summons summon=null, Item item=null, bool notErrorMsg=false )
	{
		User user = ZenriMexMgr.MyUser;
		short result = 0;
		int nGold = 0;
		
		List<ulong> MaterialList = new List<ulong>();
		for(byte i = 0 ; i < m_Item.Count ; ++i)
		{
			if(m_Item[i] == null)
				continue;

			MaterialList.Add(m_Item[i].OID);
		}

		string msg = string.Empty;

		m_PopUpSet.NullSet();
		m_PopUpSet.TitleText = LocalizeArdor.GetUIString("POPUP_SUMMGR_SKILL_ERROR_T", "UI_ST");
		m_PopUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");
		
		m_txt.Remove(0,m_txt.Length);
		
		// A tenth material fills every slot, so an eleventh is refused before any server-side rule
		// is checked.
		if(MaterialList.Count >= 10)
		{
			if(!notErrorMsg)
				UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(m_PopUpSet, LocalizeArdor.GetUIString("FULL_MATERIAL", "UI_ST").Replace("\\n", "\n"));

			return false;
		}
		
		// In material mode, the candidate is added to the list and checked against the current
		// target, which must already be set. The max-skill-point result is let through here;
		// instead the previous estimate blocks further materials once it reaches the maximum, so
		// one item may still overshoot.
		if(item != null)
		{
			MaterialList.Add(item.OID);

			byte errorOut = user.IsEnableSkillUp(m_TargetIcon.summon.OID, MaterialList.ToArray(), out result, out nGold, m_bReinPlus);
			if(errorOut > 0 && errorOut != (byte)SummonRet.SUMMON_ERROR_MAX_SKILL_POINT)
			{
				switch(errorOut)
				{
				case (byte)SummonRet.SUMMON_ERROR_NO_KEY:
					msg = LocalizeArdor.GetUIString("POPUP_SUMMGR_SKILL_ERROR_1", "UI_ST");
					break;
				case (byte)SummonRet.ARDOR_STATE_ERROR:
					msg = LocalizeArdor.GetUIString("POPUP_SUMMGR_SKILL_ERROR_2", "UI_ST");
					break;
				case (byte)SummonRet.ARDOR_STATE_LOCK:
					msg = LocalizeArdor.GetUIString("POPUP_SUMMGR_SKILL_ERROR_3", "UI_ST");
					break;
				case (byte)SummonRet.ARDOR_STATE_MAX_SKILL_LV:
					msg = LocalizeArdor.GetUIString("POPUP_SUMMGR_SKILL_ERROR_4", "UI_ST");
					break;
				case (byte)SummonRet.SUMMON_ERROR_EQUIP_ITEM:
					msg = LocalizeArdor.GetUIString("POPUP_SUMMGR_SKILL_ERROR_5", "UI_ST");
					break;
				case (byte)SummonRet.SUMMON_ERROR_MAX_SKILL_POINT:
					msg = LocalizeArdor.GetUIString("POPUP_SUMMGR_SKILL_ERROR_6", "UI_ST");
					break;
				case (byte)SummonRet.SUMMON_ERROR_NOT_ENOUGH_GOLD:
					msg = LocalizeArdor.GetUIString("POPUP_SUMMGR_SKILL_ERROR_7", "UI_ST");
					break;
				}
				if(!notErrorMsg)
					UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(m_PopUpSet, msg.ToString().Replace("\\n", "\n"));

				return false;
			}
			
			int maxLvPoint = m_TargetIcon.summon.maxSkillLVPoint;
			if(m_CurReinP >= maxLvPoint)
			{
				m_txt.AppendFormat("{0}", LocalizeArdor.GetUIString("POPUP_SUMMGR_SKILL_ERROR_8", "UI_ST"));
				if(!notErrorMsg)
					UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(m_PopUpSet, m_txt.ToString().Replace("\\n", "\n"));
				return false;
			}

			return true;
		}
		
		// In summon mode, the state-error and max-skill-point results are let through, so such
		// summons can still be placed as targets.
		if(summon != null)
		{
			byte errorOut = user.IsEnableSkillUp(summon.OID, MaterialList.ToArray(), out result, out nGold, m_bReinPlus);
			if(errorOut > 0 && errorOut != (byte)SummonRet.ARDOR_STATE_ERROR && errorOut != (byte)SummonRet.SUMMON_ERROR_MAX_SKILL_POINT)
			{
				switch(errorOut)
				{
				case (byte)SummonRet.SUMMON_ERROR_NO_KEY:
					msg = LocalizeArdor.GetUIString("POPUP_SUMMGR_SKILL_ERROR_1", "UI_ST");
					break;
				case (byte)SummonRet.ARDOR_STATE_LOCK:
					msg = LocalizeArdor.GetUIString("POPUP_SUMMGR_SKILL_ERROR_3", "UI_ST");
					break;
				case (byte)SummonRet.ARDOR_STATE_MAX_SKILL_LV:
					msg = LocalizeArdor.GetUIString("POPUP_SUMMGR_SKILL_ERROR_4", "UI_ST");
					break;
				case (byte)SummonRet.SUMMON_ERROR_EQUIP_ITEM:
					msg = LocalizeArdor.GetUIString("POPUP_SUMMGR_SKILL_ERROR_5", "UI_ST");
					break;
				case (byte)SummonRet.SUMMON_ERROR_MAX_SKILL_POINT:
					msg = LocalizeArdor.GetUIString("POPUP_SUMMGR_SKILL_ERROR_6", "UI_ST");
					break;
				case (byte)SummonRet.SUMMON_ERROR_NOT_ENOUGH_GOLD:
					msg = LocalizeArdor.GetUIString("POPUP_SUMMGR_SKILL_ERROR_7", "UI_ST");
					break;
				}
				if(!notErrorMsg)
					UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(m_PopUpSet, msg.ToString().Replace("\\n", "\n"));

				return false;
			}
			
			return true;
		}

		return true;
	}

	void SummonDetailInfo()
	{
		if(m_nSelectID < 0)
			return;

		if(m_Inven.InvenSummon.NowSummons.Count <= 0)
			return;

		Summons summon = m_Inven.InvenSummon.NowSummons[m_nSelectID];
		if(summon == null)
			return;
	}

	/// <summary>
	/// Opens the item detail panel for the item at the selected index.
	/// </summary>
	void ItemDetailInfo()
	{
		if(m_nSelectID < 0)
			return;

		Item item = m_Inven.InvenItem.NowItems[m_nSelectID];

		UIStateMachine.StaticUIMachine.TownUI.m_DetailItem.SetItemDetail(item);
	}

	/// <summary>
	/// Yes handler of the confirmation popup. It snapshots the target's exp, kind, reinforce and
	/// skill points for the result view, shows the loading overlay and sends the request with the
	/// toggle as 1 or 0.
	/// </summary>
	void CallByReinforceSkill()
	{
		Summons		summon = m_TargetIcon.summon;

		m_CurrentSummon = new Summons( new SummonsInfo{ m_Exp = summon.Exp, m_KindID = summon.KindID, m_MaxReinforce = summon.maxReinforce, m_Reinforce = summon.ReinforcePoint, m_SkillUpPoint = summon.skillLevelPoint});

		List<ulong> MaterialList = new List<ulong>();
		for(byte i = 0 ; i < m_Item.Count ; ++i)
		{
			if(m_Item[i] == null)
				continue;

			MaterialList.Add(m_Item[i].OID);
		}

		NGUITools.SetActive( UIStateMachine.StaticUIMachine.Loading.gameObject, true );
		ZenriMex.ArdorServerCaller.Instance.C2S_SkillUp( summon.OID, MaterialList.ToArray(), System.Convert.ToByte(m_ReinPlusTap.value), MyQuestMgr.Instance.NowTutorialPlaying);
	}

	/// <summary>
	/// Forces the toggle off when there is no skill potion or the target is already at maximum
	/// points. Otherwise it mirrors the toggle, and re-estimates when materials exist because the
	/// flag changes the IsEnableSkillUp result.
	/// </summary>
	public void ReinPlusCheck()
	{
		User user = ZenriMexMgr.MyUser;
		m_bReinPlus = true;

		if(user.stackItem.GetCount(eStackItemType.SkillPotion) <= 0)
		{
			m_ReinPlusTap.value = false;
			m_ReinPlusTap.Set(false);
			m_bReinPlus = false;
			return;
		}

		if(m_TargetIcon.summon != null)
		{
			if(m_TargetIcon.summon.skillLevelPoint >= m_TargetIcon.summon.maxSkillLVPoint)
			{
				m_ReinPlusTap.value = false;
				m_ReinPlusTap.Set(false);
				m_bReinPlus = false;
				return;
			}
		}

		if(m_ReinPlusTap.value)
		{
			m_bReinPlus = true;
		}
		else
		{
			m_bReinPlus = false;
		}

		if(m_Item.Count > 0)
			SkillLvSet();

		m_bReininPlusInit = false;
	}
	

	#region CallByScript
	/// <summary>
	/// Entry point of the screen: it resets state, binds the inventory in summon mode and, when a
	/// summon is given, preselects it by OID before showing the potion count.
	/// </summary>
	public void SetSkillLv( Summons summon )
	{
		Init();

		m_Inven = m_SumMgr.ReadSummonInven;

		m_Inven.SummonIconSort = SummonSort;
		m_Inven.SummonIconUpdate = null;
		m_Inven.InvenSummon.bEquipMain = 0;

		m_Inven.InventorySet(TownInven.eInvenMode.Summon, IconSummonClick, false);

		if(summon != null)
		{
			if(m_Inven.InvenSummon.NowSummons.Count <= 0)
				return;

			int idx = m_Inven.InvenSummon.NowSummons.FindIndex(delegate(Summons x) {return x.OID == summon.OID;} );
			if(idx < 0)
				return;

			IconSummonSelect(idx);
		}

		User user = ZenriMexMgr.MyUser;
		m_ReinPlusTxt.text = user.stackItem.GetCount(eStackItemType.SkillPotion).ToString();

		MyQuestMgr.Instance.WaitCallComplete = true;
	}

	/// <summary>
	/// Called with the server result; it refreshes the potion count, clears the toggle and opens
	/// the detail popup with the snapshot and the result side by side.
	/// </summary>
	public void SetResultView( Summons ResultSummon )
	{
		User user = ZenriMexMgr.MyUser;
		m_ReinPlusTxt.text = user.stackItem.GetCount(eStackItemType.SkillPotion).ToString();

		m_ReinPlusTap.value = false;
	 
		UIStateMachine.ShowPopup("InDetailSummon", UIStateMachine.StaticUIMachine.rootEvent.transform, 16, m_CurrentSummon, ResultSummon, null,0);
		System.GC.SuppressFinalize(m_CurrentSummon);
	}

	/// <summary>
	/// Hands the inventory and the chosen materials to the build-up animation.
	/// </summary>
	public void SetAnimFunc( Summons s )
	{
		if( m_EventAnim != null )
			m_EventAnim.m_inven = m_Inven;
		
		m_EventAnim.SetAnimIcons(s, m_Item.ToArray());
	}

	/// <summary>
	/// Checks in order for a missing target, no materials, and a last estimated cost above the
	/// player's gold, which offers the gold store. Only when all pass does the Yes of the
	/// confirmation popup send the request.
	/// </summary>
	public void NoticeReinforceSkill()
	{
		m_PopUpSet.NullSet();
		m_PopUpSet.TitleText = LocalizeArdor.GetUIString("POPUP_SUMMGR_SKILL_ERROR_T", "UI_ST");
		m_PopUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");

        if (m_TargetIcon.summon == null)
        {
			UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(m_PopUpSet, LocalizeArdor.GetUIString("POPUP_SUMMGR_SKILL_ERROR_9", "UI_ST").ToString().Replace("\\n", "\n"));
            return;
        }

		List<ulong> MaterialList = new List<ulong>();
		for(byte i = 0 ; i < m_Item.Count ; ++i)
		{
			if(m_Item[i] == null)
				continue;

			MaterialList.Add(m_Item[i].OID);
		}

		if(MaterialList.Count <= 0)
		{
			UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(m_PopUpSet, LocalizeArdor.GetUIString("POPUP_SUMMGR_SKILL_ERROR_10", "UI_ST").ToString().Replace("\\n", "\n"));
			return;
		}

		User user = ZenriMexMgr.MyUser;
		if(m_Gold > user.Gold)
		{
			m_PopUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");
			m_PopUpSet.RightText = LocalizeArdor.GetUIString("BUTTON_BUY", "UI_ST");
			m_PopUpSet.RightFunc = m_SumMgr.GotoGoldStore;

			m_txt.Length = 0;
			m_txt.AppendFormat("{0}", LocalizeArdor.GetUIString("BUY_WANT_GOLD_INFO", "UI_ST"));
			UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(m_PopUpSet, m_txt.ToString().Replace("\\n", "\n"));

			return;
		}

		m_PopUpSet.NullSet();
		m_PopUpSet.TitleText = LocalizeArdor.GetUIString("SKILL_BUILDUP", "UI_ST");
		m_PopUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_NO", "UI_ST");
		m_PopUpSet.RightText = LocalizeArdor.GetUIString("BUTTON_YES", "UI_ST");
		m_PopUpSet.RightFunc = CallByReinforceSkill;
		
		UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(m_PopUpSet, LocalizeArdor.GetUIString("POPUP_SUMMGR_SKILL_VALUE", "UI_ST").ToString().Replace("\\n", "\n"));
	}

	/// <summary>
	/// Opens the skill info view for the target, with the level capped at the summon's maximum.
	/// </summary>
	public void SkillInfoFunc()
	{
		if(m_TargetIcon.summon == null)
			return;

		Summons summon = m_TargetIcon.summon;
		
		float	lvPoint	= m_SkillLvValue;
		float	reqPoint = SkillLvPoint(m_SkillLvValue);
		float	currentReqPoint = SkillLvPointMinus(m_SkillLvValue);
		float	maxSkillpoint = (float)summon.maxSkillLVPoint;
		int		maxSkillLv = summon.maxSkillLevel;
		short	lvPoint_ = System.Convert.ToInt16(lvPoint);
		int		nowLv = summon.skillLevel;
		
		if(nowLv >= maxSkillLv)
			nowLv = maxSkillLv;
		
		m_SumMgr.SkillInfo(summon.KindID, nowLv, summon);
	}

	#endregion CallByScript
}
