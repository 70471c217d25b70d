/*
 * Shows the detail popup for a summon picked from a list and held in NHUIHelper.choiceSummon,
 * while NHUIHelper.currentSummon holds the summon already in the character's deck slot, if any. In
 * Character_Inven mode the popup offers Equip into a free slot or a Swap with currentSummon. In
 * the other modes it offers a register button that confirms the pick through OnOK. ShowWindow
 * hides every action button, stores summon, mode and deck type, and calls SetDirty; ReflashState,
 * subscribed while enabled, then shows the buttons the mode needs. Equip and swap first run a
 * local check, show a message on refusal and only otherwise send a request.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// SummonMode : 선택
/// </summary>
public class NHPopup_SummonDetailSelect : NHGUIPopup<NHPopup_SummonDetailSelect>
{
	/// <summary>
	/// ReflashState tests only for Character_Inven; None and SummonReinforce_Inven both get the
	/// register button, and SummonReinforce_Inven also hides reinforce.
	/// </summary>
	public enum eMode
	{
		None =0,
		Character_Inven,
		SummonReinforce_Inven,
		Max,
	}

	public UIToggle uiTapLeader;
	public GameObject uiFaceIconAnchor;
	IconPackage m_uiFaceIconPackge;	
	
	eMode mode = eMode.None;

	
	public UIButton uiButtonBigView;
	public UISlider uiSliderIntimacy;
	public UILabel uiLabEvaluate;
	public UIButton uiButtonEvaluate;
	public UIButton uiButtonEvolveView;
	public UIButton uiButtonHelpProperty;
	public UIButton uiButtonNormalSkillDetail;
	public UIButton uiButtonJobSkillDetail;
	public UIButton uiButtonReinforce;	
	public UIButton uiButtonEquip;
	public UIButton uiButtonSwap;
	public UIButton uiButtonRegistor;	
	public UIGrid uiGridBtns;
	public UIGrid uiBtnsGrid;		
	public UILabel uiLabClassTypeIcon;
	public UILabel uiLabStrJobSkillDesc;
	public UILabel uiLabStrNormalSkillDesc;

	/// <summary>
	/// Chooses the deck, PVE or PVP, used by the equip, swap and button-state checks and sent with
	/// each request.
	/// </summary>
	ZenriMex.eDeckType deckType = ZenriMex.eDeckType.PVE;//기본이 pve이다.!!

	protected void Awake ()
	{
		base.Awake ();

		//bigview
		if(null != uiButtonBigView)  EventDelegate.Set(uiButtonBigView.onClick, new EventDelegate.Callback(()=>
		{			
			//prefab preview
			NHGUIPopup<NHPopup_SummonPreview>.Show(NHUIHelper.choiceSummon, NHPopup_SummonPreview.eCallType.Inven);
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
			NHGUIPopup<NHPopup_SummonSkillInfo>.Show(NHUIHelper.choiceSummon, false);						
		}));
		
		//잡스킬정보(job)
		if(null != uiButtonJobSkillDetail) EventDelegate.Set(uiButtonJobSkillDetail.onClick, new EventDelegate.Callback(() =>
		{			
			NHGUIPopup<NHPopup_SummonSkillInfo>.Show(NHUIHelper.choiceSummon, true);			
		}));
		
		//강화		
		if(null != uiButtonReinforce) EventDelegate.Set(uiButtonReinforce.onClick, new EventDelegate.Callback(() =>
		{
			//UI change!
			ZenriMex.Summons tSummon = NHUIHelper.choiceSummon;			
			//destroy popup			
			OnCancel();
			//gachapopup
			NHLevelTransaction.FadeOut(()=>{
				// Uses tSummon, captured before OnCancel set choiceSummon to null, because this
				// runs only after the fade-out.
				NHMonoSingleton<NHGUIManager>.Instance.ShowWindow ("Summon", tSummon);				
			});
		}));
		//착용
		if(null != uiButtonEquip) EventDelegate.Set(uiButtonEquip.onClick, new EventDelegate.Callback(()=>
		{
			//착용하고있지 않는 몹이라면 착용
			//이미 착용되어있으면 교체
			OnEquipSwapButtonFunc();			
		}));
		//교체
		if(null != uiButtonSwap) EventDelegate.Set(uiButtonSwap.onClick, new EventDelegate.Callback(()=>
		{						
			// Equip and Swap share one handler, which chooses the action from currentSummon and
			// deck fullness, not from the button pressed.
			OnEquipSwapButtonFunc();			
		}));		
		//강화용 - 강화선택
		if(null != uiButtonRegistor) EventDelegate.Set(uiButtonRegistor.onClick, new EventDelegate.Callback(()=>
		{
			OnReinforceEquip();
		}));	

		// 대표 설정
		EventDelegate.Set(uiTapLeader.onChange, new EventDelegate.Callback (OnClickLeaderSelect));		
	}

	/// <summary>
	/// Equip, Swap and register start hidden here, and ReflashState shows the right one. Reinforce
	/// stays hidden in SummonReinforce_Inven mode and for special-type summons. The leader toggle
	/// is set here, not on each refresh.
	/// </summary>
	void ShowWindow(ZenriMex.Summons _summon, eMode _mode, ZenriMex.eDeckType _deckType = ZenriMex.eDeckType.PVE)
	{
		NHUIHelper.choiceSummon = _summon;
		mode = _mode;
		deckType = _deckType;

		//초기값
		NGUITools.SetActive(uiButtonEquip.gameObject, false);		
		NGUITools.SetActive(uiButtonSwap.gameObject, false);
		NGUITools.SetActive(uiButtonRegistor.gameObject, false);				
		uiButtonReinforce.gameObject.SetActive(mode != eMode.SummonReinforce_Inven && !_summon.IsSpecialType);		
		//owner
		uiTapLeader.value = ZenriMex.ArdorServer.MyUser.IsLeaderMonster(_summon);
		uiTapLeader.enabled = !uiTapLeader.value;

		StartCoroutine (OnLoadEvaluate ());
		
		NHGlobalEvent.SetDirty(true);
	}

	void OnEnable()
	{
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
	
	public override void OnCancel ()
	{
		base.OnCancel ();
		NHUIHelper.choiceSummon = null;
		NHGlobalEvent.SetDirty(true);
	}

	void ReflashState(bool _onlyBody = true)
	{
		// Returns at once once choiceSummon is cleared, e.g. after a successful equip, swap or
		// cancel.
		if(NHUIHelper.choiceSummon == null)
		{
			return;
		}		

		//id
		int typeID = NHUIHelper.choiceSummon.KindID;

		//특성아이콘
		if(m_uiFaceIconPackge == null)
		{
			// Loaded once into the anchor and reused; refreshes only change the icon.
			m_uiFaceIconPackge = IconPackage.Load(uiFaceIconAnchor, string.Empty);
		}
		m_uiFaceIconPackge.SetIcon(IconPackage.eIconType.Summon_Face, typeID);

		//교감
		if(null != uiSliderIntimacy)
			uiSliderIntimacy.value = NHUIHelper.choiceSummon.IntimacyPer;

		uiLabClassTypeIcon.alpha = 1;
		uiLabStrJobSkillDesc.alpha = 1;
		uiLabStrNormalSkillDesc.alpha = 1;

		// Same dimming rule as the current-summon popup: the job-skill side fades when a main
		// character exists and the job skill doesn't apply to its kind, otherwise the normal-skill
		// text fades.
		if(NHUIHelper.curMainChar != null && !NHUIHelper.choiceSummon.tableData.IsApplyJabSkill(NHUIHelper.curMainChar.KindID))
		{
			uiLabClassTypeIcon.alpha = 0.35f;
			uiLabStrJobSkillDesc.alpha = 0.35f;
		}
		else
		{
			uiLabStrNormalSkillDesc.alpha = 0.35f;
		}
		//버튼			
		uiButtonEquip.isEnabled = true;		
		// A non-null currentSummon shows Swap, a null one shows Equip. Either is enabled only if
		// choiceSummon is not already equipped in this deck and its SpecialType is None.
		if(mode == eMode.Character_Inven)
		{
			bool isNotNone = null != NHUIHelper.currentSummon;
			uiButtonSwap.gameObject.SetActive(isNotNone);
			uiButtonEquip.gameObject.SetActive(!isNotNone);

			uiButtonEquip.isEnabled = !NHUIHelper.curMainChar.IsEquippedSummons(NHUIHelper.choiceSummon, deckType) && NHUIHelper.choiceSummon.tableData.SpecialType == ZenriMex.eSpecialType.None;
			uiButtonSwap.isEnabled = !NHUIHelper.curMainChar.IsEquippedSummons(NHUIHelper.choiceSummon, deckType) && NHUIHelper.choiceSummon.tableData.SpecialType == ZenriMex.eSpecialType.None;
		}
		else
		{
			// Other modes show only the register button; Equip stays enabled but hidden.
			uiButtonRegistor.gameObject.SetActive(true);
		}
		//table position reset
		if(null != uiBtnsGrid)
			uiBtnsGrid.Reposition();
	}


	IEnumerator OnLoadEvaluate()
	{
		if(NHUIHelper.choiceSummon == null)
		{
			yield break;
		}
		
		ZenriMex.User user = ZenriMex.ArdorServer.MyUser;
		int kindID = NHUIHelper.choiceSummon.KindID;
		
		// The label waits for the server's average of this summon (the one opened, even if the popup
		// has closed since); with none (6, or no reply) it shows the reviews read before.
		yield return NHNet.RequestOneToOne<NHAsyncServerCaller.Params_S2C_Evaluate>("C2S_GetAverage", kindID).Invoke((parameters, errCode) => {
			//평가평균
			if(null != uiLabEvaluate)
			    uiLabEvaluate.text = NHCommonUtils.Fmt(TextLoader.Get(eCommon.CHARACTER_SUMMON_APPRAISALSCORE), (null != parameters && 6 != parameters.Average) ? parameters.Average : user.Evaluation.GetEvaluateAverage(kindID));
		});
		
	}

	/// <summary>
	/// With currentSummon set it always swaps. With none, a deck with room gets an equip, while a
	/// full deck goes to OnSwapFunc, which then shows a message and stops because currentSummon is
	/// still null.
	/// </summary>
	void OnEquipSwapButtonFunc()
	{
		//몬스터 선택정보가 없다면
		if(NHUIHelper.choiceSummon == null)
		{
			return;
		}		

		//착용무소속일경우 비어있는 슬롯번호를 구지 신경쓰지 맙시다. 서버에서 처리합니다.
		if(NHUIHelper.currentSummon == null)
		{
			//착용가능한지 확인
			if(!NHUIHelper.curMainChar.IsFullEquipedSummons(deckType))
			{
				OnEquipFunc();	
			}	
			else
			{
				OnSwapFunc();
			}			
		}			
		else
		{
			OnSwapFunc();
		}
	}

	void OnEquipFunc()
	{
		//InvenUI condition
		if(NHUIHelper.choiceSummon == null)
		{
			return;
		}
		
		//무소속이므로 착용하려는 캐릭터정보를 받아옴
		ZenriMex.Character owner = NHUIHelper.curMainChar;
		
		ZenriMex.SummonsDeck value = null;
		int tEmptySlotIndex = 0;
		// PVE asks the deck for an empty slot. PVP uses NHUIHelper.currentSummonIdx clamped at 0,
		// so -1 gives 0 and 2 stays 2. The index is cast to byte for both the check and the
		// request.
		if( deckType == ZenriMex.eDeckType.PVE)
		{
			value = owner.summonsDeck;
			tEmptySlotIndex = value.GetEmptySlotIndex();
		}
		else
		{
			value = owner.PVPsummonsDeck;	
			tEmptySlotIndex = NHUIHelper.currentSummonIdx <= 0 ? 0 : NHUIHelper.currentSummonIdx;
		}
		
		// Result codes 1 to 6 each show a refusal message; any other value sends C2S_EquipSummons.
		byte uResult = owner.IsEnableEquipSummons(NHUIHelper.choiceSummon, (byte)tEmptySlotIndex , deckType);
		switch(uResult)
		{
		case 1:
			NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.CHARACTER_SUMMON_UNUSUALCHARCTEREQUIPDESC));
			break;
		case 2:
			NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.CHARACTER_SUMMON_UNUSUALSUMMONEQUIPDESC));
			break;
		case 3:
			NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.CHARACTER_SUMMON_AREADYEQUIPSLOT));
			break;
		case 4:
			NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.CHARACTER_SUMMON_AREADYEQUIPTOUCH));
			break;
		case 5:
			NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.CHARACTER_SUMMON_SAMESUMMONEQUIPDESC));
			break;
		case 6:
			NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.CHARACTER_SUMMON_NOTEQUIPSPICIALSUMMON));
			break;
		default:
			NHNet.Request("C2S_EquipSummons", NHUIHelper.choiceSummon.OID, owner.OID, (byte)tEmptySlotIndex, deckType).OnReceived((SRFCID, parameters) => {
				switch (SRFCID) {				
				case ZenriMex.S2CMethodPacketID._S2C_EquipSummons:
					// On success the choice is cleared, stats are recomputed, the popup is
					// cancelled, then SetDirty(false) follows OnCancel's SetDirty(true).
					NHUIHelper.choiceSummon = null;
					//update
					NHUIHelper.curMainChar.UpdateStat();
					//closepopup
				
					OnCancel();
					//global
					NHGlobalEvent.SetDirty(false);
					return NHNet.eWait.Stop;
				}
				return NHNet.eWait.Continue;
			});
			break;
		}
	}
	
	void OnSwapFunc()
	{
		//InvenUI condition
		if(NHUIHelper.choiceSummon == null)
		{
			return;
		}
		


		// A swap needs a target: with no currentSummon only the message is shown.
		if(NHUIHelper.currentSummon == null)
		{
			NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.CHARACTER_SUMMON_CHANGESELETDESC));
			return;
		}
		//교체당해지는 몬스터가 속해 있는 slotindex
		ZenriMex.Character owner = NHUIHelper.curMainChar;

		ZenriMex.SummonsDeck value = null;
		if( deckType == ZenriMex.eDeckType.PVE)
		{
			value = owner.summonsDeck;
		}
		else
		{
			value = owner.PVPsummonsDeck;	
		}
		
		// IsSwapSummons takes the summon being replaced first and the chosen one second; codes 4
		// and 5 show the same text.
		byte uResult = owner.IsSwapSummons(NHUIHelper.currentSummon, NHUIHelper.choiceSummon, deckType);
		switch(uResult)
		{
		case 1:
			NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.CHARACTER_SUMMON_UNUSUALSUMMONEQUIPDESC));
			break;
		case 2:
			NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.CHARACTER_SUMMON_UNUSUALCHARCTEREQUIPDESC));
			break;
		case 3:
			NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.CHARACTER_SUMMON_CHANGETARGETNONEDESC));
			break;
		case 4:
			NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.CHARACTER_SUMMON_SAMESUMMONEQUIPDESC));
			break;
		case 5:
			NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.CHARACTER_SUMMON_SAMESUMMONEQUIPDESC));
			break;
		case 6:
			NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.CHARACTER_SUMMON_NOTEQUIPSPICIALSUMMON));
			break;
		default:
			{
				// The slot is read only after the check passes, from the deck matching deckType;
				// it is currentSummon's slot, the one being replaced.
				byte curEquipedIndex = value.GetSummonSlot(NHUIHelper.currentSummon.OID);
				
				NHNet.Request("C2S_SwapSummons", NHUIHelper.choiceSummon.OID, NHUIHelper.currentSummon.OID, owner.OID, curEquipedIndex, deckType).OnReceived((SRFCID, parameters) => {
					switch (SRFCID) {				
					case ZenriMex.S2CMethodPacketID._S2C_SwapSummons:
						// The chosen summon becomes the current one and the choice is cleared
						// before OnCancel, so currentSummon still names the newly equipped summon
						// afterwards.
						NHUIHelper.currentSummon = NHUIHelper.choiceSummon;
						NHUIHelper.choiceSummon = null;
						//update
						NHUIHelper.curMainChar.UpdateStat();
						//closepopup
						
						OnCancel();
						//global
						NHGlobalEvent.SetDirty(false);
						return NHNet.eWait.Stop;
					}
					return NHNet.eWait.Continue;
				});
			}			
			break;
		}
	}
	
	/// <summary>
	/// The register button confirms through OnOK; unlike OnCancel, nothing here clears
	/// choiceSummon.
	/// </summary>
	void OnReinforceEquip()
	{
		OnOK();
	}	

	void OnClickLeaderSelect()
	{
		if(uiTapLeader.value == false)
			return;

		// Only a change to true sends the request; on confirmation the toggle is set on and
		// disabled.
		NHNet.Request("C2S_SetMainSummons", NHUIHelper.choiceSummon.OID).OnReceived((SRFCID, parameters) => {
			switch (SRFCID) {
				
			case ZenriMex.S2CMethodPacketID._S2C_SetMainSummons:
				uiTapLeader.value = true;
				uiTapLeader.enabled = false;

				// After confirmation Character_Inven calls SetDirty(false), every other mode
				// SetDirty(true).
				if(mode == eMode.Character_Inven)
				{
					//global
					NHGlobalEvent.SetDirty(false);
				}
				else
				{
					//global
					NHGlobalEvent.SetDirty(true);	
				}
				return NHNet.eWait.Stop;				
			}
			return NHNet.eWait.Continue;
		});
	}
	/// <summary>
	/// Drops cached page 1 of this kind's reviews and requests it again. When the evaluation view
	/// replies, the label is rewritten from the cached average of choiceSummon as it is at that
	/// moment.
	/// </summary>
	void OnEvaluateFunc()
	{
		//평가여부
		ZenriMex.User user = ZenriMex.ArdorServer.MyUser;
		user.Evaluation.OnPageClear(NHUIHelper.choiceSummon.KindID, 1);
		
		
		NHNet.Request("C2S_GetEvaluate", NHUIHelper.choiceSummon.KindID, (byte)1).OnReceived((SRFCID, parameters) => {
			switch (SRFCID) {				
			case ZenriMex.S2CMethodPacketID._S2C_EvaluateList:				
				NHGUIPopup<NHPopup_EvaluationView>.Show((PopupReply reply) => {
					if(null != uiLabEvaluate)
						uiLabEvaluate.text = NHCommonUtils.Fmt(TextLoader.Get(eCommon.CHARACTER_SUMMON_APPRAISALSCORE), user.Evaluation.GetEvaluateAverage(NHUIHelper.choiceSummon.KindID));					
				}, NHUIHelper.choiceSummon.tableData);
				return NHNet.eWait.Stop;				
			}
			return NHNet.eWait.Continue;
		});
	}
}
