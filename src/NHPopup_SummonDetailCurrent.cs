/*
 * Shows the detail popup for the summon held in NHUIHelper.currentSummon, taken from the current
 * character's deck, and lets the player preview it, open skill info, rate it, make it leader, move
 * to the reinforce window or unequip it. ShowWindow stores the summon and deck type, starts the
 * average-score request and calls NHGlobalEvent.SetDirty. While the popup is enabled, ReflashState
 * is subscribed to NHGlobalEvent and redraws the icon, intimacy slider, leader toggle and
 * skill-label dimming from currentSummon. OnCancel sets currentSummon to null, after which
 * ReflashState and the unequip handler return early.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// SummonMode : Inven
/// </summary>
public class NHPopup_SummonDetailCurrent : NHGUIPopup<NHPopup_SummonDetailCurrent>
{
	public UIToggle uiTapLeader;
	public GameObject uiFaceIconAnchor;
	IconPackage m_uiFaceIconPackge;	

	public UIButton uiButtonBigView;
	public UISlider uiSliderIntimacy;
	public UILabel uiLabEvaluate;
	public UIButton uiButtonEvaluate;
	public UIButton uiButtonEvolveView;
	public UIButton uiButtonHelpProperty;
	public UIButton uiButtonNormalSkillDetail;
	public UIButton uiButtonJobSkillDetail;
	public UIButton uiButtonReinforce;
	public UIButton uiButtonUnEquip;	
	public UIGrid uiGridBtns;
	public UILabel uiLabClassTypeIcon;
	public UILabel uiLabStrJobSkillDesc;
	public UILabel uiLabStrNormalSkillDesc;

	/// <summary>
	/// Picks the deck, PVE or PVP, from which unequip reads the slot, and which it sends to the
	/// server; ShowWindow sets it.
	/// </summary>
	ZenriMex.eDeckType deckType = ZenriMex.eDeckType.PVE;//기본이 pve이다.!!

	protected void Awake ()
	{
		base.Awake ();

		//bigview
		if(null != uiButtonBigView)  EventDelegate.Set(uiButtonBigView.onClick, new EventDelegate.Callback(()=>
		{
			//prefab preview
			if(!NHGUIPopup<NHPopup_SummonPreview>.isVisible)
				NHGUIPopup<NHPopup_SummonPreview>.Show(NHUIHelper.currentSummon, NHPopup_SummonPreview.eCallType.Inven);			
		}));

		//평가
		if(null != uiButtonEvaluate) EventDelegate.Set(uiButtonEvaluate.onClick, new EventDelegate.Callback(OnEvaluateFunc));
		
		
		//진화정보
		if(null != uiButtonEvolveView) EventDelegate.Set(uiButtonEvolveView.onClick, new EventDelegate.Callback(()=>
		{
		}));

		//속성수치
		if(null != uiButtonHelpProperty) EventDelegate.Set(uiButtonHelpProperty.onClick, new EventDelegate.Callback(()=>
		{
		}));			

		//스킬정보(normal)
		if(null != uiButtonNormalSkillDetail) EventDelegate.Set(uiButtonNormalSkillDetail.onClick, new EventDelegate.Callback(() =>
		{
			NHGUIPopup<NHPopup_SummonSkillInfo>.Show(NHUIHelper.currentSummon, false);
		}));

		//잡스킬정보(job)
		if(null != uiButtonJobSkillDetail) EventDelegate.Set(uiButtonJobSkillDetail.onClick, new EventDelegate.Callback(() =>
		{			
			NHGUIPopup<NHPopup_SummonSkillInfo>.Show(NHUIHelper.currentSummon, true);

		}));

		//강화
		if(null != uiButtonReinforce) EventDelegate.Set(uiButtonReinforce.onClick, new EventDelegate.Callback(() =>
		{
			//UI change!
			ZenriMex.Summons tSummon = NHUIHelper.currentSummon;
			// The summon was copied to tSummon first because OnCancel sets currentSummon to null,
			// and the fade-out callback that opens the Summon window runs later.
			OnCancel();
			//gachaPopup 진입
			NHLevelTransaction.FadeOut(()=>{
				NHMonoSingleton<NHGUIManager>.Instance.ShowWindow ("Summon", tSummon);						
			});			
		}));
		//해제
		if(null != uiButtonUnEquip) EventDelegate.Set(uiButtonUnEquip.onClick, new EventDelegate.Callback(OnClickUnEquipFunc));

		
		// 대표 설정
		EventDelegate.Set(uiTapLeader.onChange, new EventDelegate.Callback (OnClickLeaderSelect));		
	}

	/// <summary>
	/// currentSummon is set first because OnLoadEvaluate and ReflashState both read it;
	/// special-type summons get no reinforce button.
	/// </summary>
	void ShowWindow(ZenriMex.Summons _summon, ZenriMex.eDeckType _deckType  = ZenriMex.eDeckType.PVE)
	{
		NHUIHelper.currentSummon = _summon;
		deckType = _deckType;

		StartCoroutine (OnLoadEvaluate ());

		//set Reinforce or set History 
		uiButtonReinforce.gameObject.SetActive(!_summon.IsSpecialType);

		NHGlobalEvent.SetDirty(true);
	}

	void OnEnable()
	{
		// ReflashState is subscribed only while enabled; OnDisable removes it, so a hidden popup
		// is not redrawn.
		NHGlobalEvent.Add(ReflashState);
	}
	
	void OnDisable()
	{
		NHGlobalEvent.Remove(ReflashState);
	}

	public override void HideWindow(EventDelegate.Callback onFinished = null, bool immediately = false)
	{
		base.HideWindow(()=>
		                {
			if(onFinished!=null)
			{
				onFinished();
			}
		}, immediately);		
	}


	/// <summary>
	/// The reinforce and unequip-success paths also end here, which clears the shared summon.
	/// </summary>
	public override void OnCancel ()
	{
		base.OnCancel ();
		NHUIHelper.currentSummon = null;
		NHGlobalEvent.SetDirty(true);
	}	

	/// <summary>
	/// The evaluation label is emptied on every refresh; only OnLoadEvaluate or the evaluation view
	/// fills it again.
	/// </summary>
	void ReflashState(bool _onlyBody = true)
	{
		if(NHUIHelper.currentSummon == null)
		{
			return;
		}


		//평가없으면 안그림
		if(null != uiLabEvaluate)
			uiLabEvaluate.text = string.Empty;

		//교감 슬라이더
		if(null != uiSliderIntimacy)
			uiSliderIntimacy.value = 0;

		int typeID = NHUIHelper.currentSummon.KindID;
		//특성아이콘
		if(m_uiFaceIconPackge == null)
		{
			// The icon package is loaded into the anchor once and reused; later refreshes only
			// swap the icon.
			m_uiFaceIconPackge = IconPackage.Load(uiFaceIconAnchor, string.Empty);
		}
		m_uiFaceIconPackge.SetIcon(IconPackage.eIconType.Summon_Face, typeID);

		//교감
		if(null != uiSliderIntimacy)
			uiSliderIntimacy.value = NHUIHelper.currentSummon.IntimacyPer;

		//대표유닛
		uiTapLeader.value = ZenriMex.ArdorServer.MyUser.IsLeaderMonster(NHUIHelper.currentSummon);
		// A summon that is already leader gets a disabled toggle, so it can't be turned off here.
		uiTapLeader.enabled = !uiTapLeader.value;

		uiLabClassTypeIcon.alpha = 1;
		uiLabStrJobSkillDesc.alpha = 1;
		uiLabStrNormalSkillDesc.alpha = 1;

		// Exactly one side is dimmed to 0.35. If a main character exists and the summon's job
		// skill doesn't apply to its kind, the class icon and job-skill text fade. Otherwise,
		// including when there is no main character, the normal-skill text fades.
		if(NHUIHelper.curMainChar != null && !NHUIHelper.currentSummon.tableData.IsApplyJabSkill(NHUIHelper.curMainChar.KindID))
		{
			uiLabClassTypeIcon.alpha = 0.35f;
			uiLabStrJobSkillDesc.alpha = 0.35f;
		}
		else
		{
			uiLabStrNormalSkillDesc.alpha = 0.35f;
		}
	}

	IEnumerator OnLoadEvaluate()
	{
		if(NHUIHelper.currentSummon == null)
		{
			yield break;
		}

		ZenriMex.User user = ZenriMex.ArdorServer.MyUser;
		int kindID = NHUIHelper.currentSummon.KindID;
		
		// The label waits for the server's average of this summon (the one opened, even if the popup
		// has closed since); with none (6, or no reply) it shows the reviews read before.
		yield return NHNet.RequestOneToOne<NHAsyncServerCaller.Params_S2C_Evaluate>("C2S_GetAverage", kindID).Invoke((parameters, errCode) => {
			//평가평균
			if(null != uiLabEvaluate)
			    uiLabEvaluate.text = NHCommonUtils.Fmt(TextLoader.Get(eCommon.CHARACTER_SUMMON_APPRAISALSCORE), (null != parameters && 6 != parameters.Average) ? parameters.Average : user.Evaluation.GetEvaluateAverage(kindID));
		});
		
	}

	void OnClickUnEquipFunc()
	{
		//InvenUI condition
		if(NHUIHelper.currentSummon == null)
		{
			return;
		}

		ZenriMex.User user = ZenriMex.ArdorServer.MyUser;

		//해제당해지는 몬스터가 속해 있는 slotindex
		byte curEquipedIndex;
		// The slot holding the summon is looked up in the deck that deckType names; the same index
		// goes to the local check and to the request.
		if( deckType == ZenriMex.eDeckType.PVE)
		{
			curEquipedIndex = NHUIHelper.curMainChar.summonsDeck.GetSummonSlot(NHUIHelper.currentSummon.OID);
		}
		else
		{
			curEquipedIndex = NHUIHelper.curMainChar.PVPsummonsDeck.GetSummonSlot(NHUIHelper.currentSummon.OID);
		}
		
		// Codes 1 and 2 show a refusal message; any other value sends C2S_UnEquipSummons.
		byte uResult = user.IsUnEquipSummons(NHUIHelper.currentSummon.OID, NHUIHelper.curMainChar.OID, curEquipedIndex , deckType);
		switch(uResult)
		{
		case 1:
			NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.CHARACTER_SUMMON_CLEARONLYERROR));
			break;
		case 2:
			NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.CHARACTER_SUMMON_CLEARLEADERERROR));
			break;	
		default:
			NHNet.Request("C2S_UnEquipSummons", NHUIHelper.currentSummon.OID, NHUIHelper.curMainChar.OID, curEquipedIndex, deckType).OnReceived((SRFCID, parameters) => {
				switch (SRFCID) {
				case ZenriMex.S2CMethodPacketID._S2C_UnEquipSummons:
					// On success the summon is cleared, the character's stats are recomputed and
					// the popup is cancelled. SetDirty(false) comes after OnCancel's
					// SetDirty(true).
					NHUIHelper.currentSummon = null;
					//update
					NHUIHelper.curMainChar.UpdateStat();
					OnCancel();
					//global
					NHGlobalEvent.SetDirty(false);
					return NHNet.eWait.Stop;
				case ZenriMex.S2CMethodPacketID._S2C_ErrCode:
					NHAsyncServerCaller.Params_S2C_ErrCode e = parameters as NHAsyncServerCaller.Params_S2C_ErrCode;
					// An error reply ends the wait, with nothing shown, only when its C2SPacketID
					// is 18; other errors keep the handler waiting.
					if( e.C2SPacketID == 18 ) {
						
						
						return NHNet.eWait.Stop;
					}
					return NHNet.eWait.Continue;
				}
				return NHNet.eWait.Continue;
			});
			break;
		}
	}

	/// <summary>
	/// Drops the cached page 1 of this kind's reviews, then requests page 1. The evaluation view's
	/// reply rewrites the label from the locally cached average, reading currentSummon at that
	/// moment.
	/// </summary>
	void OnEvaluateFunc()
	{
		//평가여부
		ZenriMex.User user = ZenriMex.ArdorServer.MyUser;
		user.Evaluation.OnPageClear(NHUIHelper.currentSummon.KindID, 1);
		
		
		NHNet.Request("C2S_GetEvaluate", NHUIHelper.currentSummon.KindID, (byte)1).OnReceived((SRFCID, parameters) => {
			switch (SRFCID) {				
			case ZenriMex.S2CMethodPacketID._S2C_EvaluateList:				
				NHGUIPopup<NHPopup_EvaluationView>.Show((PopupReply reply) => {
					if(null != uiLabEvaluate)
						uiLabEvaluate.text = NHCommonUtils.Fmt(TextLoader.Get(eCommon.CHARACTER_SUMMON_APPRAISALSCORE), user.Evaluation.GetEvaluateAverage(NHUIHelper.currentSummon.KindID));					
				}, NHUIHelper.currentSummon.tableData);
				return NHNet.eWait.Stop;				
			}
			return NHNet.eWait.Continue;
		});
	}

	/// <summary>
	/// Only a change to true sends C2S_SetMainSummons. On confirmation the toggle is set on and
	/// disabled, the same rule ReflashState applies to leaders.
	/// </summary>
	void OnClickLeaderSelect()
	{
		if(uiTapLeader.value == false)
			return;

		NHNet.Request("C2S_SetMainSummons", NHUIHelper.currentSummon.OID).OnReceived((SRFCID, parameters) => {
			switch (SRFCID) {
				
			case ZenriMex.S2CMethodPacketID._S2C_SetMainSummons:
				uiTapLeader.value = true;
				uiTapLeader.enabled = false;
				
				//global
				NHGlobalEvent.SetDirty(false);
				return NHNet.eWait.Stop;				
			}
			return NHNet.eWait.Continue;
		});
	}
}
