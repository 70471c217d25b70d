/*
 * Runs a two-slot fusion panel where the player picks a target summon and then a material summon
 * from a sibling inventory window, sees the gold price and presses compose. OnTapFunc hooks
 * ReflashState to the global event, rebuilds both slot icons and, if NHUIHelper.TargetSummon is
 * already set, validates it and places it as target. Inventory clicks go through ErrorDialog, a
 * detail popup and, for equipped summons, a yes/no confirmation, filling the target slot first and
 * the material slot after. NHUIHelper.TargetSummon is shared state that the slot methods read and
 * reset, and summons leave the inventory list while they sit in a slot and go back when removed.
 * OnComposeFunc checks again, asks for confirmation, sends the fusion request and resets the panel
 * when the result packet arrives.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ZenriMex;

// 현재 합성중인 아이콘을 알고 있어야 함
// Target + Material
public class NHWindow_Summon_Compose : MonoBehaviour 
{
	// Consts ///////////////////////////////
	const int ERROR_INSUFFICIENCY_GOLD = 99;
	///////////////////////////////  Consts

	// Members //////////////////////////////
	public GameObject		uiGoTargetSlot;
	public GameObject		uiGoMaterialSlot;
	
	public GameObject		uiGoSlotPrefab;

	/// <summary>
	/// Created lazily by ReflashState(false) from uiGoSlotPrefab; most methods use both icons
	/// without null checks, so ReflashState(false) must run first, as OnTapFunc does.
	/// </summary>
	NHGUIItem_SummonIconLong			m_uiTargetIcon;
	NHGUIItem_SummonIconLong			m_uiMaterialIcon;

	public UILabel				uiLabName;
	public UILabel				uiLabPrice;
	
	public UIButton				uiButtonCompose;

	/// <summary>
	/// If not assigned in the inspector, ReflashState looks it up among the children of this
	/// object's parent.
	/// </summary>
	public NHWindow_SummonInv	m_uiSummonInv;
	////////////////////////////// Memberss

	// MonoBehaviour ////////////////////////
	void Awake()
	{
		if(uiButtonCompose != null)
		{
			EventDelegate.Set(uiButtonCompose.onClick,delegate()
			{
				OnComposeFunc();
			});
		}
	}

	void OnEnable()
	{
	}

	#region TapFunc
	/// <summary>
	/// Resets the panel before placing a preset target, so a target from an earlier visit is
	/// cleared and then set again from NHUIHelper.TargetSummon.
	/// </summary>
	void OnTapFunc()
	{
		// 돈이 부족해서 못 띄워준다던지 하는 리턴 메시지는 할 필요 없다.
		// 그냥 넘겨주자.
		NHGlobalEvent.Add(ReflashState);
		ReflashState(false);

		// 합성 타겟을 바꿔준다.
		if(NHUIHelper.TargetSummon != null)
		{
			int error = 0;
			if(ErrorDialog(out error,NHUIHelper.TargetSummon) == false)
			{
				// With only a gold shortage the target is still placed; OnAddTarget then shows the
				// price in red.
				if(error != ERROR_INSUFFICIENCY_GOLD)
				{
					return;
				}
			}
			
			OnAddTarget();
		}
	}

	#endregion TapFunc

	void OnDisable()
	{
		NHGlobalEvent.Remove(ReflashState);
	}

	#region ReflashState
	/// <summary>
	/// With _onlyBody true this returns at once. With false it builds any missing icons, empties
	/// and hides both slots, clears the name, sets the price to 0 and rebinds the inventory with
	/// this window's click, disable and sort callbacks.
	/// </summary>
	void ReflashState(bool _onlyBody = true /**< add event all */)
	{
		if( _onlyBody )
			return;

		if(m_uiTargetIcon == null)
		{
			GameObject goIcon = NGUITools.AddChild(uiGoTargetSlot, uiGoSlotPrefab);
			m_uiTargetIcon = goIcon.GetComponent<NHGUIItem_SummonIconLong>();
			m_uiTargetIcon.SetMode( NHGUIItem_SummonIconLong.eType.Info );
		}				

		m_uiTargetIcon.SetSummonInfo(delegate(NHGUIItem_SummonIconLong param)
		{
		}
		, ZenriMex.eDeckType.DEFENCE);
		m_uiTargetIcon.cachedGameObject.SetActive(false);
		
		if(m_uiMaterialIcon == null)
		{
			GameObject goIcon = NGUITools.AddChild(uiGoMaterialSlot, uiGoSlotPrefab);
			m_uiMaterialIcon = goIcon.GetComponent<NHGUIItem_SummonIconLong>();
			m_uiMaterialIcon.SetMode( NHGUIItem_SummonIconLong.eType.Info );
		}				

		m_uiMaterialIcon.SetSummonInfo(delegate(NHGUIItem_SummonIconLong param)
		{
		}
		, ZenriMex.eDeckType.DEFENCE);
		m_uiMaterialIcon.cachedGameObject.SetActive(false);
		
		#region SetSummonInfo
		if(uiLabName != null)
		{
			uiLabName.text = string.Empty;
		}		
		
		if(uiLabPrice != null)
		{
			uiLabPrice.text = "0";
		}

		if(m_uiSummonInv == null)
		{
			m_uiSummonInv = transform.parent.GetComponentInChildren<NHWindow_SummonInv>();
		}

		if( null != m_uiSummonInv )
		{
			m_uiSummonInv.SetInvenInfo( _onlyBody , this.InvIconClick , SetIconDisable ,OnInvIconSortFunc );
		}
		#endregion SetSummonInfo
	}

	#endregion ReflashState

	#region UI Event
	/// <summary>
	/// Empty icons are ignored. The icon is validated against the current slots, and
	/// NHUIHelper.choiceSummon is saved and written back after the detail popup closes, whatever
	/// the reply. An Ok reply makes the summon the target when the target slot is empty, and the
	/// material otherwise.
	/// </summary>
	void InvIconClick(NHGUIItem_SummonIconLong icon)
	{
		int error = 0;
		// 합성에 대한 에러 메시지
		if(!icon.IsInstSummons)
		{
			return;
		}
		
		if(ErrorDialog(out error,icon.GetSummons) == false)
		{
			if(error != ERROR_INSUFFICIENCY_GOLD)
			{
				return;
			}
		}

		User my = ArdorServer.MyUser;
		Summons tSummon = icon.GetSummons;
		Summons temp = NHUIHelper.choiceSummon;

		if(!m_uiTargetIcon.IsInstSummons)
		{
			NHGUIPopup<NHPopup_SummonDetailSelect>.Show(delegate(PopupReply reply)
			{
				if (reply == PopupReply.Ok)
				{
					if(tSummon.bEquiped)
					{				
						NHGUIPopup<NHPopup_YesNo>.Show(delegate(PopupReply replyYesNo)
						{
							if (replyYesNo == PopupReply.Ok)
							{
								NHUIHelper.TargetSummon = tSummon;
								OnAddTarget();
							}
						}, TextLoader.Get(eCommon.GLOBAL_EQUIPSUMMON_NOTI), TextLoader.Get(eCommon.SUMMON_COMPOSE_ASKREADYTITLE));
					}
					else
					{
						NHUIHelper.TargetSummon = tSummon;
						OnAddTarget();
					}
				}
				NHUIHelper.choiceSummon = temp;
			}, tSummon,NHPopup_SummonDetailSelect.eMode.SummonReinforce_Inven);
		}
		else
		{
			NHGUIPopup<NHPopup_SummonDetailSelect>.Show(delegate(PopupReply reply)
			{
				if (reply == PopupReply.Ok)
				{
					// TargetSummon briefly holds the material candidate; OnAddMaterial reads it
					// and then sets it back to the target icon's summon.
					NHUIHelper.TargetSummon = tSummon;
					StartCoroutine(OnAddMaterialCheck(tSummon));
				}
				NHUIHelper.choiceSummon = temp;
			}, tSummon, NHPopup_SummonDetailSelect.eMode.SummonReinforce_Inven);
		}
	}

	/// <summary>
	/// Waits for the modal yes/no for an equipped summon and adds it as material only when
	/// lastReply is Ok.
	/// </summary>
	IEnumerator OnAddMaterialCheck(Summons _summon)
	{
		if (_summon.bEquiped)
		{
			yield return NHGUIPopup<NHPopup_YesNo>.ShowModal(TextLoader.Get(eCommon.GLOBAL_EQUIPSUMMON_NOTI), TextLoader.Get(eCommon.SUMMON_COMPOSE_ASKREADYTITLE));
			if (NHGUIPopup<NHPopup_YesNo>.lastReply != PopupReply.Ok)
				yield break;
		}
		
		OnAddMaterial();
		yield break;
	}

	void OnAddMaterial()
	{
		// Only one material is allowed; if the slot is full, the candidate is dropped and
		// TargetSummon is restored.
		if(m_uiMaterialIcon.IsInstSummons == true)
		{
			NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_COMPOSE_MATERIALADD));
			// 타겟을 원래 상태로 돌려놔 준다.
			NHUIHelper.TargetSummon = m_uiTargetIcon.GetSummons;
			return;
		}
		Summons summon = NHUIHelper.TargetSummon;
		m_uiMaterialIcon.SetSummonInfo(summon, OnRemoveMaterial, ZenriMex.eDeckType.DEFENCE);
		m_uiMaterialIcon.ReflashState();
		m_uiMaterialIcon.DisableColor(false);
		m_uiMaterialIcon.cachedGameObject.SetActive(true);

		// Taking the summon out of the inventory list stops it being picked twice;
		// OnRemoveMaterial and OnRemoveTatget put it back.
		m_uiSummonInv.OnRemoveItem(summon);


		// 선택된 타겟은 원래 상태로 돌려놔 준다.
		NHUIHelper.TargetSummon = m_uiTargetIcon.GetSummons;
	}

	/// <summary>
	/// Fills the target slot from NHUIHelper.TargetSummon and sets the name and price labels; the
	/// summon is then removed from the inventory list.
	/// </summary>
	void OnAddTarget()
	{		
		if(NHUIHelper.TargetSummon == null)
		{
			return;
		}

		int error = 0;
		User my = ArdorServer.MyUser;

		Summons recipe = NHUIHelper.TargetSummon;
		// 이름 갱신
		if(uiLabName != null)
		{
			uiLabName.text = recipe.tableData.GetStrName();
		}
		// 가격 갱신
		DataSummons targetData = recipe.tableData;
		DataSummons resultData = TableData<TableSummons, DataSummons>.Instance.Find(targetData.NextSummonsID);

		m_uiTargetIcon.SetSummonInfo(recipe, OnRemoveTatget, ZenriMex.eDeckType.DEFENCE);
		m_uiTargetIcon.ReflashState();
		m_uiTargetIcon.cachedGameObject.SetActive(true);

		// The out value here is the fusion price, the same out slot ErrorDialog reads as price.
		my.IsRandomFusionSummon(recipe.OID, out error);

		if(uiLabName != null)
			uiLabName.text = TextLoader.Get(Files.SummonsName, recipe.KindID);
		if(uiLabPrice != null)
			uiLabPrice.text =  my.Gold <= error ? NHCommonUtils.Fmt("[FF0000]{0}[-]",String.Format("{0:n0}",error)) : String.Format("{0:n0}",error);

		// 인벤 창에 소환수 목록에 있으면 지워준다.
		m_uiSummonInv.OnRemoveItem(recipe);
	}

	void OnRemoveMaterial(NHGUIItem_SummonIconLong _icon)
	{
		Summons prev = m_uiMaterialIcon.GetSummons;
		// 아이콘 클리어
		m_uiMaterialIcon.SetSummonInfo(delegate(NHGUIItem_SummonIconLong param)
		{
		}
		, ZenriMex.eDeckType.DEFENCE);
		m_uiMaterialIcon.cachedGameObject.SetActive(false);
		// 인벤 창에 추가
		m_uiSummonInv.OnAddItem(prev);
	}

	/// <summary>
	/// Returns any material to the inventory first, then the target, clears TargetSummon and fully
	/// resets through ReflashState(false), which also rebinds the inventory callbacks.
	/// </summary>
	void OnRemoveTatget(NHGUIItem_SummonIconLong _icon)
	{
		// 재료가 남아 있으면 재료도 제거해준다.
		if(m_uiMaterialIcon.IsInstSummons == true)
		{
			m_uiSummonInv.OnAddItem(m_uiMaterialIcon.GetSummons);
			m_uiMaterialIcon.SetSummonInfo(delegate(NHGUIItem_SummonIconLong param)
			{
			}
			, ZenriMex.eDeckType.DEFENCE);
			m_uiMaterialIcon.cachedGameObject.SetActive(false);
		}
		Summons summon = m_uiTargetIcon.GetSummons;
		// 타겟 아이콘 제거
		m_uiTargetIcon.SetSummonInfo(delegate(NHGUIItem_SummonIconLong param)
		{
		}
		, ZenriMex.eDeckType.DEFENCE);
		m_uiTargetIcon.cachedGameObject.SetActive(false);
		// 인벤 창에 추가
		m_uiSummonInv.OnAddItem(summon);
		NHUIHelper.TargetSummon = null;
		ReflashState(false);
	}

	/// <summary>
	/// Returns true when the check code is 0 or the gold-shortage code, and false after a popup
	/// otherwise. With no target set, icon is tested as a possible target. With a target set, the
	/// pair is tested using icon as material, or the placed material when icon is null, as on the
	/// compose path.
	/// </summary>
	bool ErrorDialog(out int error, Summons icon = null)
	{
		error = 0;
		User my = ArdorServer.MyUser;
		
		int price = 0;
		UInt64 nSerial = 0;

		if(!m_uiTargetIcon.IsInstSummons)
		{
			if( null == icon )
			{
				NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_COMPOSE_NOTSELECTTARGET));
				return false;
			}

			nSerial = icon.OID;
			error = my.IsRandomFusionSummon(icon.OID, out price);
		}
		else
		{
			// Compose with no target fails in the first branch; compose with a target but no
			// material fails here.
			if( null == icon && m_uiMaterialIcon.IsInstSummons == false )
			{
				NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_COMPOSE_NOTSELECTMATERIAL));
				return false;
			}

			nSerial = m_uiTargetIcon.GetSummons.OID;
			error = my.IsEnableRandomFusionSummons( nSerial , icon == null ? m_uiMaterialIcon.GetSummons.OID : icon.OID , out price );
		}
	
		// Codes come from byte-returning checks, so they range from 0 to 255, and only codes above
		// 0 other than 99 are shown as errors.
		if( error > 0 && error != ERROR_INSUFFICIENCY_GOLD ) 
		{
			switch(error)
			{
			case (byte)S2CErrorFusionAdd.NOTHING_SUMMONS :
				NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_COMPOSE_FAIL1));
				break;
			case (byte)S2CErrorFusionAdd.NOT_FUSION_RECIPE :
				NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_COMPOSE_FAIL2));
				break;
			case (byte)S2CErrorFusionAdd.NOT_RANDOM_FUSION_RECIPE :
				NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_COMPOSE_FAIL3));
				break;
			case (byte)S2CErrorFusionAdd.MAX_LEVEL_SUMMON :
				NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_COMPOSE_FAIL4));
				break;
			case (byte)S2CErrorFusionAdd.BAN_TYPE_CHANGE_SUMMON :
				NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_COMPOSE_FAIL5));
				break;
			case (byte)S2CErrorFusionAdd.ALREADY_TARGET :
				NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_COMPOSE_FAIL6));
				break;
			case (byte)S2CErrorFusionAdd.NOT_SAME_MATERIAL :
				NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_COMPOSE_FAIL7));
				break;
			case (byte)S2CErrorFusionAdd.ADD_SUMMONS_EQUIPMENT :
				NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_COMPOSE_FAIL8));
				break;
			case (byte)S2CErrorFusionAdd.ADD_LOCK_SUMMONS :
				NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_COMPOSE_FAIL9));
				break;
			case (byte)S2CErrorFusionAdd.ABISIMAL_SUMMONS :
				NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_COMPOSE_FAIL10));
				break;
			case (byte)S2CErrorFusionAdd.MIC_CHANGE_SUMMON :
				NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_COMPOSE_FAIL11));
				break;
			case (byte)S2CErrorFusionAdd.CANT_ADD_RENEWAL :
				NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_COMPOSE_FAIL12));
				break;
			case (byte)S2CErrorFusionAdd.CANT_ADD_LESS_REINFORCE_COUNT :
				NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_COMPOSE_FAIL13));
				break;
			default:
				// An unknown code is shown with its number next to the generic failure text.
				NHGUIPopup<NHPopup_SimpleMessage>.Show(NHCommonUtils.Fmt("{0} Error Code {1}", TextLoader.Get(eCommon.SUMMON_COMPOSE_FAILNOTCAUSE) , error));
				break;
			}			
			return false;
		}

		return true;
	}

	List<NHGUIItem_SummonIconLong> OnInvIconSortFunc(List<NHGUIItem_SummonIconLong> list)
	{
		// Inventory ordering depends on the current target icon, so ReflashState reapplies it
		// whenever the slots reset.
		NHGUIItem_SummonIconLong.OnIconSortCompose(ref list , m_uiTargetIcon );
		return list;
	}

	/// <summary>
	/// Greys out inventory icons that fail the same checks ErrorDialog uses, without popups; any
	/// code above 0, the gold-shortage code included, greys the icon.
	/// </summary>
	void SetIconDisable(NHGUIItem_SummonIconLong icon)
	{
		// The colour is reset first so an icon greyed in an earlier state is not left grey.
		icon.DisableColor(false);

		if(icon == null || icon.IsInstSummons == false)
		{
			return;
		}

		User my = ArdorServer.MyUser;
		int error = 0;

		// Without a target each icon is judged as a possible target; with one it is judged as
		// material for that target.
		if(!m_uiTargetIcon.IsInstSummons)
		{
			Summons recipe = icon.GetSummons;
			byte check =my.IsRandomFusionSummon(recipe.OID, out error);
			
			if(check > 0)
			{
				icon.DisableColor(true);
			}
		}
		else
		{
			UInt64 target = m_uiTargetIcon.GetSummons.OID;
			byte check =my.IsEnableRandomFusionSummons(target, icon.GetSummons.OID, out error);

			if(check > 0)
			{
				icon.DisableColor(true);
			}
		}
	}

	/// <summary>
	/// Clears both slots with a null callback and hides them, without sending the summons back to
	/// the inventory.
	/// </summary>
	void OnIconClear()
	{
		m_uiTargetIcon.SetSummonInfo((Action<NHGUIItem_SummonIconLong>)null, ZenriMex.eDeckType.DEFENCE);
		m_uiTargetIcon.cachedGameObject.SetActive(false);

		m_uiMaterialIcon.SetSummonInfo((Action<NHGUIItem_SummonIconLong>)null, ZenriMex.eDeckType.DEFENCE);
		m_uiMaterialIcon.cachedGameObject.SetActive(false);
	}

	void OnComposeFunc()
	{
		int error = 0;
		// ErrorDialog is called without an icon, so it checks the target and material already
		// placed.
		if(ErrorDialog(out error) == false)
		{
			if(error != ERROR_INSUFFICIENCY_GOLD)
			{				
				return;
			}
		}
		if(error == ERROR_INSUFFICIENCY_GOLD){
			NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.GLOBAL_NOTENOUGHT_GOLD));
		}else{
			// 예 아니오 묻기
			NHGUIPopup<NHPopup_YesNo>.Show(delegate(PopupReply reply){
				if (reply == PopupReply.Ok){
					// Ids and kinds are read before the request because OnIconClear empties the
					// icons when the result arrives, and the animation still needs both kinds.
					UInt64 result_OID = m_uiTargetIcon.GetSummons.OID;
					UInt64 material_OID = m_uiMaterialIcon.GetSummons.OID;
					int result_id = m_uiTargetIcon.GetSummons.KindID;
					int material_id = m_uiMaterialIcon.GetSummons.KindID;
					NHNet
					.Request(
						"C2S_RandomFusionSummons",
						result_OID, material_OID
					)
					.OnReceived
					(
						delegate(S2CMethodPacketID SRFCID,object parameters){
						// Other packet ids return Continue to keep waiting; the fusion result
						// returns Stop after the panel is reset.
						if (SRFCID == S2CMethodPacketID._S2C_FusionResult)
						{	
							OnIconClear();
							NHAsyncServerCaller.Params_S2C_FusionResult ret = parameters as NHAsyncServerCaller.Params_S2C_FusionResult;
							NHUIHelper.TargetSummon = null;
							ReflashState(false);
							// The animation gets the target and material kinds and the OID that
							// comes back in the result.
							NHGUIPopup<NHPopup_SummonFusionAnim>.Show(delegate(PopupReply popupParam)
						    {
						     }
						     ,
						     0, 
						     result_id, 
						     material_id,
						     ret.Info.m_OID
						     );
						     return NHNet.eWait.Stop;
						}
						return NHNet.eWait.Continue;
					});
				}
			}, TextLoader.Get(eCommon.SUMMON_COMPOSE_ASKREADY), TextLoader.Get(eCommon.SUMMON_COMPOSE_ASKREADYTITLE));
		}
	}
	#endregion UI Event

}
