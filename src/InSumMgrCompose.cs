/*
 * Runs the summon compose screen. The player fills a target slot and then a material slot from the
 * inventory, sees the gold price, confirms, and a fusion request goes to the server. SetCompose
 * loads the inventory and registers IconClick for icon taps. A tap flows through SelectSummon to
 * EquipCheckFunc, which sends the summon to TargetEquip while the target slot is empty and to
 * SummonEquip after that; both pull the summon out of the inventory list. NoticeCompose runs the
 * final checks, and CallByCompose sends the request. m_txt and m_PopUpSet are shared by most
 * methods.
 */
using System.Collections.Generic;
using System.Text;
using System;
using System.Linq;
using ZenriMex;
using ProtoData;
using UnityEngine;

public class InSumMgrCompose : MonoBehaviour
{
	[HideInInspector]
	public Container_SumMgr	m_SumMgr;

	public UILabel			m_resultGarde;
	public TownInvenSummonIcon	ResultIcon;
	public TownInvenSummonIcon	TargetIcon;
	public TownInvenSummonIcon	SummonIcon;
	public UILabel			m_ComposeTxt;
	public InSummonEvolveComposeAnim ComposeAnim;
	
	Animation m_TargetAnim;
	Animation m_SummonAnim;

	TownInven		m_Inven;
	TownInven.BottomInfoSet	m_Infoset =  new TownInven.BottomInfoSet(string.Empty,string.Empty,true,true,null,null);
	CommonPopUp.PopupSet	m_PopUpSet =  new CommonPopUp.PopupSet();

	/// <summary>
	/// Index into NowSummons of the current selection, with -1 meaning none; SetCompose and
	/// TargetSearch reset it, and EquipCheckFunc and SummonDetailInfo stop on a negative value.
	/// </summary>
	int				m_nSelectID;
	/// <summary>
	/// Price set in TargetEquip and compared with the player's gold in NoticeCompose.
	/// </summary>
	int				m_Gold;
	Summons			m_ResultSum;
	/// <summary>
	/// Kind IDs are captured in CallByCompose before the request, because SetAnimFunc needs them
	/// after it has emptied both slots.
	/// </summary>
	int				m_TargetID;
	int				m_SummonID;
	ulong			m_TargetOID;	
	ulong			m_SummonOID;

	/// <summary>
	/// Scratch buffer for popup and label text; its content stays until a method resets it.
	/// </summary>
	StringBuilder	m_txt = new StringBuilder();

	/// <summary>
	/// Empties all three icons, the grade label and the price, and clears the result. Tapping the
	/// material icon is wired to SummonRemove so that the material goes back to the inventory.
	/// </summary>
	private void Init()
	{
		m_resultGarde.text = string.Empty;
		ResultIcon.SummonIconSet(null,0,false);
		TargetIcon.SummonIconSet(null,0,false);
		SummonIcon.SummonIconSet(null,0,false);
		SummonIcon.clickFunc = new TownInven.VoidClickFunc(SummonRemove);
		
		// The Animation components are fetched once and then kept.
		if(m_TargetAnim == null)
			m_TargetAnim = TargetIcon.GetComponent<Animation>();
		if(m_SummonAnim == null)
			m_SummonAnim = SummonIcon.GetComponent<Animation>();

		m_ComposeTxt.text = "0";
		m_Gold = 0;

		m_ResultSum = null;
	}

	private void IconClick(int idx)
	{
		// An index of -1 stands for no icon, so nothing is selected.
		if(idx == -1) return;
        if (ZenriMexMgr.ModeID == ClientMode.None)
            return;
		// Taps on empty icon slots are ignored.
		TownInvenSummonIcon summonIcon =  m_Inven.IconSummons.Find(x=>x.idx == idx);
		if(summonIcon == null || summonIcon.summon == null)	return;
        SelectSummon(idx);
	}

	private void IconSelect(int idx)
	{
		if(idx == -1) return;
		if (ZenriMexMgr.ModeID == ClientMode.None)
			return;
		TownInvenSummonIcon summonIcon =  m_Inven.IconSummons.Find(x=>x.idx == idx);
		// If an icon with a summon exists, its own click handler runs as if it had been tapped.
		// Otherwise the inventory marks the index and the summon is selected directly.
		if(summonIcon != null && summonIcon.summon != null)
		{
			summonIcon.clickFunc(idx);
			return;
		}
		m_Inven.InvenSummon.SummonSelect(idx);
		SelectSummon(idx);
	}

	private void SelectSummon(int idx)
	{
        if (ZenriMexMgr.ModeID == ClientMode.None)
            return;
		
		m_Infoset.NullSet();

		if(m_Inven.InvenSummon.NowSummons.Count <=0)
			return;

		Summons summon = m_Inven.InvenSummon.NowSummons[idx];
		if(summon == null)	return;

		// Stored so that EquipCheckFunc, TargetEquip and SummonEquip all read the same entry.
		m_nSelectID = idx;
		EquipCheckFunc();
	}

	private void EquipCheckFunc()
	{
        if (ZenriMexMgr.ModeID == ClientMode.None)
            return;
		
		if(m_nSelectID < 0)
			return;
		
		if(m_Inven.InvenSummon.NowSummons.Count <=0)
			return;

		Summons selectSummon = m_Inven.InvenSummon.NowSummons[m_nSelectID];
		if(selectSummon == null)	return;

		// An empty target slot means this pick is the target, checked alone. Otherwise it is the
		// material, checked against the current target.
		if(TargetIcon.summon == null)
		{
			if(!ErrorCheck(true,selectSummon))
				return;
			TargetEquip();
		}
		else
		{
			if(selectSummon == null)	
				return;

			// 착용 여부
			if(	ErrorCheck(false,selectSummon) == false)	
				return;
			// An equipped material needs a confirmation first, and SummonEquip runs only from the
			// Yes button of that popup.
			if (selectSummon.bEquiped)
			{
				m_PopUpSet.NullSet();
				m_PopUpSet.TitleText = LocalizeArdor.GetUIString("COMPOSE", "UI_ST");
				m_PopUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_NO", "UI_ST");
				m_PopUpSet.RightText = LocalizeArdor.GetUIString("BUTTON_YES", "UI_ST");
				m_PopUpSet.RightFunc = new CommonPopUp.VoidFunc(SummonEquip);

				m_txt.Remove(0, m_txt.Length);
				m_txt.AppendFormat("[FF0000]{0}[-]\n{1}", LocalizeArdor.GetUIString("WARRING_TITLE", "UI_ST"), LocalizeArdor.GetUIString("POPUP_SUMMGR_EVOL_ERROR_12", "UI_ST"));
				UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(m_PopUpSet, m_txt.ToString().Replace("\\n","\n"));

				return;
			}

			SummonEquip();

		}
	}

	private void TargetEquip()
	{
		if (ZenriMexMgr.ModeID == ClientMode.None)
			return;
		
		if(m_Inven.InvenSummon.NowSummons.Count <=0)
			return;

		Summons selectSummon = m_Inven.InvenSummon.NowSummons[m_nSelectID];
		if(selectSummon == null)	return;

		ProtoData.SummonsProtoInfo protoSummon = ProtoData.SummonsProto.GetSummonsInfo(selectSummon.KindID);
		
		string  strGrade = string.Empty;
		// Rank is shifted by one before the lookup. For example, Rank 3 gives 4, which is "A".
		// Values outside 2..7, such as Rank 0 giving 1, fall to "D".
		switch(protoSummon.Rank+1)
		{
		case 2:	strGrade = "C";	break;
		case 3:	strGrade = "B";	break;
		case 4:	strGrade = "A";	break;
		case 5:	strGrade = "S";	break;
		case 6:	strGrade = "SS";break;
		case 7:	strGrade = "SSS";break;
		default:strGrade = "D";break;
		}
		m_txt.Remove(0, m_txt.Length);
		// GRADE_SUMMON is used as a format string whose {0} receives the grade letter; " " and the
		// COMPOSE text follow it.
		m_txt.AppendFormat(LocalizeArdor.GetUIString("GRADE_SUMMON", "UI_ST"), strGrade);
		m_txt.Append(" ");
		m_txt.Append(LocalizeArdor.GetUIString("COMPOSE", "UI_ST"));

		m_resultGarde.text = m_txt.ToString();

		TargetIcon.SummonIconSet(selectSummon,0,false);
		m_TargetAnim.Stop();
		ActiveAnimation.Play(m_TargetAnim, "ItemInput", AnimationOrTween.Direction.Forward);
		
		// Removing the summon from the list keeps it from being picked again as the material;
		// TargetRemove and SummonRemove add it back.
		m_Inven.InvenSummon.RemoveSummon(selectSummon.OID);

		User playerUser = ZenriMexMgr.MyUser;
		int price = 0;
		// The return code is ignored here because ErrorCheck has already passed; only the out
		// price is used.
		playerUser.IsRandomFusionSummon(selectSummon.OID, out price);
		// Thousands separators are applied. With 900 gold and a price of 1500, the label becomes
		// "[FF0000]1,500[-]", drawn in red.
		if(playerUser.Gold >= price)
			m_ComposeTxt.text = string.Format("{0:n0}",price);
		else
		{
			m_txt.Length = 0;
			m_txt.AppendFormat("[FF0000]{0}[-]",string.Format("{0:n0}",price));
			m_ComposeTxt.text = m_txt.ToString();
		}
		// Stored even when the player cannot afford it; NoticeCompose repeats the comparison.
		m_Gold = price;

		SlotSelectAnim();
	}

	private void SummonEquip()
	{
		if (ZenriMexMgr.ModeID == ClientMode.None)
			return;
		
		if (m_Inven.InvenSummon.NowSummons.Count <= 0)
			return;

		Summons selectSummon = m_Inven.InvenSummon.NowSummons[m_nSelectID];
		if (selectSummon == null) return;

		// The material slot holds one summon, so an occupied slot only shows the FULL_MATERIAL
		// popup.
		if(SummonIcon.summon != null)
		{
			m_txt.AppendFormat("{0}",LocalizeArdor.GetUIString("FULL_MATERIAL", "UI_ST"));
			UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(m_PopUpSet, m_txt.ToString().Replace("\\n","\n"));
			return;
		}

		SummonIcon.SummonIconSet(selectSummon, 0, false);
		m_SummonAnim.Stop();
		ActiveAnimation.Play(m_SummonAnim, "ItemInput", AnimationOrTween.Direction.Forward);
		
		m_Inven.InvenSummon.RemoveSummon(selectSummon.OID);

		SlotSelectAnim();
	}

	private void TargetRemove(int idx)
	{
		if(TargetIcon.summon == null)	
			return;
		Summons removeSum = TargetIcon.summon;
		Summons materialSum = SummonIcon.summon;
		
		// Init clears all three slots and the price, so the target summon and any summon left in
		// the material slot are returned to the inventory here.
		Init();

		m_Inven.InvenSummon.AddSummon(removeSum.OID);
		if(materialSum != null)
			m_Inven.InvenSummon.AddSummon(materialSum.OID);
		SlotSelectAnim();
	}
	/// <summary>
	/// Runs when the material icon is tapped. It returns the summon to the inventory, empties the
	/// slot and moves the highlight back to it.
	/// </summary>
	private void SummonRemove(int idx)
	{
		if(SummonIcon.summon == null)	
			return;
		Summons removeSum = SummonIcon.summon;
		m_Inven.InvenSummon.AddSummon(removeSum.OID);
		SummonIcon.SummonIconSet(null, 0, false);
		SlotSelectAnim();
	}

	private void SummonSort(List<TownInvenSummonIcon> list)
	{
	}

	/// <summary>
	/// Picks the first summon that passes ErrorCheck for whichever slot is empty, with the error
	/// popups suppressed. If none passes, it falls back to IconSelect(0).
	/// </summary>
	private void TargetSearch()
	{
        if (ZenriMexMgr.ModeID == ClientMode.None)
            return;

		m_nSelectID = -1;
		if(m_Inven.InvenSummon.NowSummons.Count <=0) return;
		List<Summons> nowSummons = m_Inven.InvenSummon.NowSummons;
		// The index covers the whole list, whatever its length.
		for(int index=0;index < nowSummons.Count ;++index)
		{
			if(TargetIcon.summon == null)
			{
				if(ErrorCheck(true,nowSummons[index],true))
				{
					IconSelect(index);
					return;
				}
			}
			else
			{
				if(ErrorCheck(false,nowSummons[index],true))
				{
					IconSelect(index);
					return;
				}
			}
		}
		IconSelect(0);
	}

	// 합성 가능 체크
	private bool ErrorCheck(bool isTarget=true,Summons summon=null,bool notErrorMsg=false)
	{
		// Codes 0 and 7 pass, and any other code fails with the message key
		// POPUP_SUMMFR_COMP_ERROR_{code+1}; for example, code 3 gives ERROR_4. Failing keys
		// therefore start at ERROR_2, while NoticeCompose uses ERROR_0 and ERROR_1 for empty
		// slots. The material branch reads TargetIcon.summon, so it needs a filled target.
		User playerUser = ZenriMexMgr.MyUser;
		int price = 0;
		m_txt.Remove(0, m_txt.Length);

		// Reset on every call so that a RightFunc left over from a confirmation popup does not end
		// up on an error popup.
		m_PopUpSet.NullSet();
		m_PopUpSet.TitleText = LocalizeArdor.GetUIString("POPUP_SUMMGR_COMP_ERROR_T", "UI_ST");
		m_PopUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");
		if(isTarget)
		{
			byte ret = playerUser.IsRandomFusionSummon(summon.OID, out price);
			if( ret > 0 && ret != 7)
			{
				m_txt.AppendFormat("POPUP_SUMMFR_COMP_ERROR_{0}",ret + 1);
				if(notErrorMsg == false)
					UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(m_PopUpSet, LocalizeArdor.GetUIString(m_txt.ToString(), "UI_ST").Replace("\\n","\n"));
				return false;
			}
			return true;
		}
		else
		{
			byte ret = playerUser.IsEnableRandomFusionSummons(TargetIcon.summon.OID, summon.OID);
			if( ret > 0 && ret != 7)
			{
				m_txt.AppendFormat("POPUP_SUMMFR_COMP_ERROR_{0}",ret + 1);
				if(notErrorMsg == false)
					UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(m_PopUpSet, LocalizeArdor.GetUIString(m_txt.ToString(), "UI_ST").Replace("\\n","\n"));
				return false;
			}

			return true;
		}
	}

	/// <summary>
	/// Opens the normal detail popup for the current selection, if there is one.
	/// </summary>
	private void SummonDetailInfo()
	{
		if(m_nSelectID < 0)
			return;
		if(m_Inven.InvenSummon.NowSummons.Count <=0)
			return;

		Summons selectSummon = m_Inven.InvenSummon.NowSummons[m_nSelectID];
		if(selectSummon == null)	return;

		UIStateMachine.ShowPopup("InDetailSummon", UIStateMachine.StaticUIMachine.rootEvent.transform, (int)UIStateMachine.eCallPopupFuncType.InDetailSummon_Normal,selectSummon);
	}

	/// <summary>
	/// Runs from the Yes button of NoticeCompose, which has already checked both slots. It shows
	/// the loading overlay and sends both object IDs to the server.
	/// </summary>
	private void CallByCompose()
	{
		m_TargetID = TargetIcon.summon.KindID;
		m_SummonID = SummonIcon.summon.KindID;
		m_TargetOID = TargetIcon.summon.OID;
		m_SummonOID = SummonIcon.summon.OID;

		NGUITools.SetActive(UIStateMachine.StaticUIMachine.Loading.gameObject , true);
        
		ArdorServerCaller.Instance.C2S_RandomFusionSummons(TargetIcon.summon.OID, SummonIcon.summon.OID);
	}

	private void CallByReCompose(ulong summonOID)
	{	
		// OIDs are unsigned, so this test only rejects zero.
		if(summonOID <= 0)
			return;
		NGUITools.SetActive(UIStateMachine.StaticUIMachine.Loading.gameObject , true);
		ArdorServerCaller.Instance.C2S_ReFusion(summonOID);
	}

	/// <summary>
	/// Highlights the first empty slot, the target before the material; with both filled, neither
	/// is highlighted. Stop clears that slot's animation before the looped navigation animation is
	/// queued behind any other clip still playing.
	/// </summary>
	private void SlotSelectAnim()
	{
		NGUITools.SetActive(TargetIcon.select.gameObject,false);
		NGUITools.SetActive(SummonIcon.select.gameObject,false);

		if(TargetIcon.summon == null)
		{
			NGUITools.SetActive(TargetIcon.select.gameObject,true);
			m_TargetAnim.enabled=true;
			m_TargetAnim.Stop();
			m_TargetAnim["SelectPositionNavi"].wrapMode = WrapMode.Loop;
			m_TargetAnim.PlayQueued("SelectPositionNavi", QueueMode.CompleteOthers);
		}
		else if(SummonIcon.summon == null)
		{
			NGUITools.SetActive(SummonIcon.select.gameObject,true);
			m_SummonAnim.enabled=true;
			m_SummonAnim.Stop();
			m_SummonAnim["SelectPositionNavi"].wrapMode = WrapMode.Loop;
			m_SummonAnim.PlayQueued("SelectPositionNavi",QueueMode.CompleteOthers);
		}
	}

	/// <summary>
	/// Handed to the result popup; it passes the fused summon to the parent and switches to
	/// reinforce.
	/// </summary>
	private void GoToReinforce()
	{
		m_SumMgr.TargetSummon = m_ResultSum;
		m_SumMgr.BackaToReinforce();
	}

	////////// CALL FROM PARENT ////////////////////
	public void SetCompose(Summons summon=null)
	{
		Init();

		m_nSelectID = -1;
		m_ComposeTxt.text = "0";
		m_Gold = 0;

		// Puts the shared inventory into compose mode, with IconClick as the tap handler and with
		// no icon update hook.
		m_Inven = m_SumMgr.ReadSummonInven;
		m_Inven.InvenSummon.bEquipMain = 0;
		m_Inven.SummonIconSort = new TownInven.SortSummon(SummonSort);
		m_Inven.SummonIconUpdate = null;
		m_Inven.InventorySet(TownInven.eInvenMode.Compose,new TownInven.VoidClickFunc(IconClick), false);

		if(summon != null)
		{
			int idx = m_Inven.InvenSummon.NowSummons.FindIndex(x => x.OID == summon.OID);
			// A summon that is not in the list ends setup early, before SlotSelectAnim.
			if(idx < 0)
				return;
			IconSelect(idx);
		}

		SlotSelectAnim();
	}

	public void SetResultView(Summons ResultSummon)
	{
		// Kept so that GoToReinforce can hand the result on.
		m_ResultSum = ResultSummon;
		UIStateMachine.ShowPopup("InDetailSummon", UIStateMachine.StaticUIMachine.rootEvent.transform, (int)UIStateMachine.eCallPopupFuncType.InDetailSummon_ReCompose, ResultSummon
			, (Action)GoToReinforce, (Action<ulong>)CallByReCompose);
	}

	public void SetAnimFunc(Summons s)
	{
		// The animation gets the inventory only if it has none yet. The slots are then emptied
		// without AddSummon.
		if(ComposeAnim.m_inven == null)
			ComposeAnim.m_inven = m_Inven;
		ComposeAnim.SetAnimIcons(s, m_TargetID, m_SummonID, null);
		TargetIcon.SummonIconSet(null,0,false);
		SummonIcon.SummonIconSet(null,0,false);
	}

	public void NoticeCompose()
	{
		m_PopUpSet.NullSet();
		m_PopUpSet.TitleText      = LocalizeArdor.GetUIString("POPUP_SUMMGR_COMP_ERROR_T", "UI_ST");
		m_PopUpSet.LeftText       = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");
		
		// Checks run in order: target, material, gold, then the confirmation. The first one that
		// fails shows its popup and stops.
		if(TargetIcon.summon == null)
		{
			UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(m_PopUpSet, LocalizeArdor.GetUIString("POPUP_SUMMFR_COMP_ERROR_0", "UI_ST").ToString().Replace("\\n","\n"));
			return;
		}

		if(SummonIcon.summon == null)
		{
			UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(m_PopUpSet, LocalizeArdor.GetUIString("POPUP_SUMMFR_COMP_ERROR_1", "UI_ST").ToString().Replace("\\n","\n"));
			return;
		}

		User playerUser = ZenriMexMgr.MyUser;

		if (m_Gold > playerUser.Gold)
		{
			m_PopUpSet.LeftText  = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");
			m_PopUpSet.RightText = LocalizeArdor.GetUIString("BUTTON_BUY", "UI_ST");
			// When gold is short, the right button opens the gold store instead of composing.
			m_PopUpSet.RightFunc = new CommonPopUp.VoidFunc(m_SumMgr.GotoGoldStore);

			m_txt.Length=0;
			m_txt.AppendFormat("{0}",LocalizeArdor.GetUIString("BUY_WANT_GOLD_INFO", "UI_ST"));
			UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(m_PopUpSet, m_txt.ToString().Replace("\\n","\n"));
			return;
		}


		// Rebuilt so that the Yes button now calls CallByCompose.
		m_PopUpSet.NullSet();
		m_PopUpSet.TitleText      = LocalizeArdor.GetUIString("COMPOSE", "UI_ST");
		m_PopUpSet.LeftText       = LocalizeArdor.GetUIString("BUTTON_NO", "UI_ST");
		m_PopUpSet.RightText      = LocalizeArdor.GetUIString("BUTTON_YES", "UI_ST");
		m_PopUpSet.RightFunc      = new CommonPopUp.VoidFunc(CallByCompose);

		// An equipped target gets its warning instead of the gem warning; only one warning text is
		// shown.
		if(TargetIcon.summon.bEquiped == true)
		{
			m_txt.Remove(0, m_txt.Length);
			m_txt.AppendFormat("{0}\n{1}",LocalizeArdor.GetUIString("POPUP_SUMMFR_COMP_ERROR_5", "UI_ST"),LocalizeArdor.GetUIString("POPUP_SUMMGR_COMP_VALUE", "UI_ST"));
			UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(m_PopUpSet, m_txt.ToString().Replace("\\n","\n"));
			return;
		}

		// Any non-null gem slot on either summon triggers the gem destruction warning.
		Gemstone[] tGem = Array.FindAll(TargetIcon.summon.GemStoneSlot, x => x != null);
		Gemstone[] sGem = Array.FindAll(SummonIcon.summon.GemStoneSlot, x => x != null);
		if(tGem.Length > 0 || sGem.Length > 0)
		{
			m_txt.Remove(0, m_txt.Length);
			m_txt.AppendFormat("[FF0000]{0}[-]\n{1}",LocalizeArdor.GetUIString("WARRING_EQUIP_GEM_DESTROY", "UI_ST"),LocalizeArdor.GetUIString("POPUP_SUMMGR_COMP_VALUE", "UI_ST"));
			UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(m_PopUpSet, m_txt.ToString().Replace("\\n","\n"));
			return;
		}
		UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(m_PopUpSet, LocalizeArdor.GetUIString("POPUP_SUMMGR_COMP_VALUE", "UI_ST").ToString().Replace("\\n","\n"));
	}
}
