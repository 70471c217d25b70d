/*
 * Drives the summon-evolution window, where the player puts a target summon and one material
 * summon from the inventory panel into slots and pays gold to fuse them. The target slot also
 * fills a result slot with the summon named by the target's NextSummonsID, and the label shows
 * that name and the gold price. NHUIHelper.TargetSummon is the shared handoff between popup
 * callbacks and the slot methods. It holds the target, except while a material is being placed,
 * when it briefly holds the material and is then reset to the target. ReflashState(false) must run
 * before anything touches the three slot icons, because it creates them. The evolve button checks
 * the pair, asks for confirmation, sends C2S_FusionSummons, and on _S2C_FusionResult empties the
 * slots and plays the fusion animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using ZenriMex;

public class NHWindow_Summon_Evoluation : MonoBehaviour {

	/// <summary>
	/// Error code that OnTapFunc and OnEvolveFunc let past their first ErrorDialog check.
	/// OnEvolveFunc then answers it with the not-enough-gold message.
	/// </summary>
	const int Error_InsufficiencyGold	=	99;

	public UnityEngine.GameObject	uiGoResultSlot;
	public UnityEngine.GameObject	uiGoResultPrefab;
	/// <summary>
	/// Built once by ReflashState and reused afterwards; shows the evolved form that OnAddTarget
	/// looks up.
	/// </summary>
	NHGUIItem_SummonIconLong		m_uiReusltIcon		=	null;

	public UnityEngine.GameObject	uiGoTargetSlot;
	public UnityEngine.GameObject	uiGoMaterialSlot;
	public UnityEngine.GameObject	uiGoSlotPrefab;
	/// <summary>
	/// Both slot icons come from uiGoSlotPrefab and are switched to Info mode when they are first
	/// created.
	/// </summary>
	NHGUIItem_SummonIconLong		m_uiTargetIcon		=	null;
	NHGUIItem_SummonIconLong		m_uiMaterialIcon	=	null;
	
	public	UILabel					uiLabName = null;
	public	UILabel					uiLabPrice = null;

	public UIButton					uiButtonEvolve = null;

	/// <summary>
	/// When left unassigned, ReflashState looks for it among the children of this window's parent.
	/// </summary>
	public	NHWindow_SummonInv		m_uiSummonInv = null;

	void Awake()
	{
		if(uiButtonEvolve != null)
		{
			// The button's click list is replaced, not appended to, so OnEvolveFunc is its only
			// click handler.
			EventDelegate.Set(uiButtonEvolve.onClick, () => {
				OnEvolveFunc();
			});
		}
	}
	
	void OnEnable()
	{
	}

	/// <summary>
	/// Registers ReflashState with NHGlobalEvent, which OnDisable removes again, then rebuilds the
	/// window. If NHUIHelper.TargetSummon is already set, it is placed straight into the target
	/// slot.
	/// </summary>
	void OnTapFunc()
	{
		NHGlobalEvent.Add(ReflashState);
		ReflashState(false);

		if(NHUIHelper.TargetSummon != null)
		{
			int iGold = 0;
			// For example, error code 99 makes ErrorDialog return false, but the second test
			// fails, so the summon is still placed as the target.
			if(ErrorDialog(out iGold, NHUIHelper.TargetSummon) == false && iGold != Error_InsufficiencyGold)
			{
				return;
			}

			OnAddTarget();
		}
	}

	void OnDisable()
	{
		NHGlobalEvent.Remove(ReflashState);
	}

	/// <summary>
	/// With the default true it does nothing. With false it empties and hides all three slots,
	/// resets the name to empty and the price to "0", and re-registers the inventory callbacks.
	/// </summary>
	void ReflashState(bool _onlyBody = true)
	{
		if( _onlyBody )
			return;

		// Each icon is created only while its field is null, so repeated refreshes reuse the same
		// child objects.
		if( m_uiReusltIcon == null )
			m_uiReusltIcon		=	NGUITools.AddChild(uiGoResultSlot, uiGoResultPrefab).GetComponent<NHGUIItem_SummonIconLong>();
		m_uiReusltIcon.SetSummonInfo( (NHGUIItem_SummonIconLong param) => {}, eDeckType.None );
		m_uiReusltIcon.cachedGameObject.SetActive(false);

		if( m_uiTargetIcon == null )
		{
			m_uiTargetIcon		=	NGUITools.AddChild(uiGoTargetSlot, uiGoSlotPrefab).GetComponent<NHGUIItem_SummonIconLong>();
			m_uiTargetIcon.SetMode(NHGUIItem_SummonIconLong.eType.Info);
		}
		m_uiTargetIcon.SetSummonInfo( (NHGUIItem_SummonIconLong param) => {}, eDeckType.None );
		m_uiTargetIcon.cachedGameObject.SetActive(false);

		if( m_uiMaterialIcon == null )
		{
			m_uiMaterialIcon	=	NGUITools.AddChild(uiGoMaterialSlot, uiGoSlotPrefab).GetComponent<NHGUIItem_SummonIconLong>();
			m_uiMaterialIcon.SetMode(NHGUIItem_SummonIconLong.eType.Info);
		}
		m_uiMaterialIcon.SetSummonInfo( (NHGUIItem_SummonIconLong param) => {}, eDeckType.None );
		m_uiMaterialIcon.cachedGameObject.SetActive(false);

		if( uiLabName != null )
			uiLabName.text = string.Empty;

		if( uiLabPrice != null )
			uiLabPrice.text = "0";

		if( m_uiSummonInv == null )
			m_uiSummonInv = transform.parent.GetComponentInChildren<NHWindow_SummonInv>();

		if( m_uiSummonInv != null )
		{
			// _onlyBody is always false here, because a true value returned at the top.
			m_uiSummonInv.SetInvenInfo(_onlyBody, InvIconClick, SetIconDisable, OnInvIconSortFunc);
		}
	}

	void InvIconClick(NHGUIItem_SummonIconLong icon)
	{
		int iGold = 0;
		// Inventory icons that hold no summon instance do nothing when clicked.
		if(icon.IsInstSummons == false)
		{
			return;
		}

		// Error code 7 still shows its failure popup in ErrorDialog, but the click goes on to the
		// detail popup.
		if(ErrorDialog(out iGold, icon.GetSummons) == false && iGold != 7)
		{
			return;
		}

		User user					=	ArdorServer.MyUser;
		Summons info				=	icon.GetSummons;
		// The current choiceSummon is saved, and every popup callback below puts it back, whatever
		// the reply.
		Summons summon				=	NHUIHelper.choiceSummon;

		// An empty target slot means the clicked summon becomes the target; otherwise it is
		// offered as the material.
		if(m_uiTargetIcon.IsInstSummons == false)
		{
			NHGUIPopup<NHPopup_SummonDetailSelect>.Show((PopupReply reply) => {
				if(reply == PopupReply.Ok)
				{
					if( info.bEquiped )
					{
						NHGUIPopup<NHPopup_YesNo>.Show((PopupReply replyYesNo) => {
							if(replyYesNo == PopupReply.Ok)
							{
								NHUIHelper.TargetSummon = info;
								OnAddTarget();
							}
						}, TextLoader.Get(eCommon.GLOBAL_EQUIPSUMMON_NOTI), TextLoader.Get(eCommon.SUMMON_EVOLUATION_ASKREADYTITLE));
					}
					else
					{
						NHUIHelper.TargetSummon = info;
						OnAddTarget();
					}
				}

				NHUIHelper.choiceSummon	=	summon;
			},  info,	NHPopup_SummonDetailSelect.eMode.SummonReinforce_Inven);
		}
		else
		{
			NHGUIPopup<NHPopup_SummonDetailSelect>.Show((PopupReply reply) => {
				if(reply == PopupReply.Ok)
				{
					// TargetSummon temporarily carries the material candidate to OnAddMaterial,
					// which resets it to the target afterwards.
					NHUIHelper.TargetSummon = info;
					StartCoroutine(OnAddMaterialCheck( info ));
				}
				NHUIHelper.choiceSummon	=	summon;
			},  info,	NHPopup_SummonDetailSelect.eMode.SummonReinforce_Inven);
		}
	}

	/// <summary>
	/// A coroutine so it can wait on the modal yes/no popup for an equipped summon. Cancel restores
	/// TargetSummon to the target and adds nothing.
	/// </summary>
	IEnumerator OnAddMaterialCheck(Summons _summon)
	{
		if( _summon.bEquiped )
		{
			yield return NHGUIPopup<NHPopup_YesNo>.ShowModal(TextLoader.Get(eCommon.GLOBAL_EQUIPSUMMON_NOTI), TextLoader.Get(eCommon.SUMMON_EVOLUATION_ASKREADYTITLE));
			if( NHGUIPopup<NHPopup_YesNo>.lastReply == PopupReply.Cancel )
			{
				NHUIHelper.TargetSummon	=	m_uiTargetIcon.GetSummons;
				yield break;
			}
		}
		OnAddMaterial();
	}
	
	void OnAddMaterial()
	{
		// Only one material is allowed, so a filled slot shows a message and leaves everything
		// unchanged.
		if(m_uiMaterialIcon.IsInstSummons == true)
		{
			NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_EVOLUATION_MATERIALADD));
			NHUIHelper.TargetSummon	=	m_uiTargetIcon.GetSummons;
			return;
		}

		Summons tSummon	=	NHUIHelper.TargetSummon;
		
		m_uiMaterialIcon.SetSummonInfo(tSummon, OnRemoveMaterial, eDeckType.None);
		m_uiMaterialIcon.ReflashState(true);
		m_uiMaterialIcon.DisableColor(false);
		m_uiMaterialIcon.cachedGameObject.SetActive(true);

		m_uiSummonInv.OnRemoveItem(tSummon);
		// Puts the handoff value back to the summon in the target slot.
		NHUIHelper.TargetSummon		=	m_uiTargetIcon.GetSummons;
	}

	void OnAddTarget()
	{
		int iNeedGold	=	0;

		User user					=	ArdorServer.MyUser;
		Summons tSummon				=	NHUIHelper.TargetSummon;
		
		DataSummons data			=	TableData<TableSummons, DataSummons>.Instance.Find(tSummon.KindID);
		// The result is the table entry named by the target's NextSummonsID.
		DataSummons dataResult		=	TableData<TableSummons, DataSummons>.Instance.Find(data.NextSummonsID);

		// 결과 아이콘 작업
		m_uiTargetIcon.SetSummonInfo(tSummon, OnRemoveTatget, eDeckType.None);
		m_uiTargetIcon.ReflashState(true);
		m_uiTargetIcon.cachedGameObject.SetActive(true);

		m_uiReusltIcon.SetSummonInfo(dataResult, (NHGUIItem_SummonIconLong param) => {}, eDeckType.None);
		m_uiReusltIcon.ReflashState(true);
		m_uiReusltIcon.cachedGameObject.SetActive(true);
		
		// Only the out value is used here: it is the gold the evolution needs.
		user.IsFusionSummon( tSummon.OID, out iNeedGold );

		if( uiLabName != null )
			uiLabName.text = dataResult.GetStrName();

		if( uiLabPrice != null )
		{
			// Equal amounts also count as too little. With 1000 gold and a price of 1000, the
			// price shows in red, for example "1,000".
			if( user.Gold <= iNeedGold )
				uiLabPrice.text = NHCommonUtils.Fmt("[FF0000]{0}[-]", string.Format( "{0:n0}", iNeedGold ) );
			else
				uiLabPrice.text = string.Format( "{0:n0}", iNeedGold );
		}
		
		m_uiSummonInv.OnRemoveItem(tSummon);
	}

	void OnRemoveMaterial( NHGUIItem_SummonIconLong _icon )
	{
		Summons removeSummon = m_uiMaterialIcon.GetSummons;
		m_uiMaterialIcon.SetSummonInfo( (NHGUIItem_SummonIconLong param) => {} , eDeckType.None );
		m_uiMaterialIcon.cachedGameObject.SetActive(false);
		// The removed material goes back into the inventory list.
		m_uiSummonInv.OnAddItem(removeSummon);
	}

	void OnRemoveTatget( NHGUIItem_SummonIconLong _icon )
	{
		// Returns both the material, if any, and the target to the inventory, clears TargetSummon
		// and rebuilds the empty window.
		if( m_uiMaterialIcon.IsInstSummons == true )
		{
			Summons tSelf	=	m_uiMaterialIcon.GetSummons;
			m_uiSummonInv.OnAddItem(tSelf);
		}

		Summons tSummon		=	m_uiTargetIcon.GetSummons;
		m_uiSummonInv.OnAddItem(tSummon);

		NHUIHelper.TargetSummon		=	null;
		ReflashState(false);
	}

	/// <summary>
	/// Returns true only when the check code is 0. Callers read the out value as that code, not as
	/// an amount of gold. Any nonzero code shows a popup, and a missing target or material shows
	/// its own message and leaves the code at 0.
	/// </summary>
	bool ErrorDialog(out int error, Summons icon = null)
	{
		error = 0;
		User user = ArdorServer.MyUser;
		int gold = 0;
		ulong target_oid;
		if( !m_uiTargetIcon.IsInstSummons )
		{
			if(icon == null)
			{
				NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_EVOLUATION_NOTSELECTTARGET));
				return false;
			}
			
			target_oid = icon.OID;
			error = user.IsFusionSummon(icon.OID, out gold);
		}
		else
		{
			if(icon == null && !m_uiMaterialIcon.IsInstSummons)
			{
				NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_EVOLUATION_NOTSELECTMATERIAL));
				return false;
			}
			
			target_oid = m_uiTargetIcon.GetSummons.OID;
			// A given candidate is checked as the material; with null, the material already in its
			// slot is checked.
			error = user.IsEnableFusionSummons(target_oid, icon == null ? m_uiMaterialIcon.GetSummons.OID : icon.OID, out gold);
		}

		if(error > 0)
		{
			switch(error)
			{
			case 1:
				NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_EVOLUATION_FAIL1));
				break;
			case 2:
				NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_EVOLUATION_FAIL2));
				break;
			case 3:
				NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_EVOLUATION_FAIL3));
				break;
			case 4:
				NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_EVOLUATION_FAIL4));
				break;
			case 5:
				NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_EVOLUATION_FAIL5));
				break;
			case 6:
				NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_EVOLUATION_FAIL6));
				break;
			case 7:
				NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_EVOLUATION_FAIL7));
				break;
			case 8:
				NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_EVOLUATION_FAIL8));
				break;
			case 9:
				NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_EVOLUATION_FAIL9));
				break;
			case 10:
				NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_EVOLUATION_FAIL10));
				break;
			case 11:
				NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_EVOLUATION_FAIL11));
				break;
			case 12:
				NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_EVOLUATION_FAIL12));
				break;
			case 13:
				NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_EVOLUATION_FAIL13));
				break;
			default:
				// Codes outside 1 to 13 show the generic failure text followed by the number.
				NHGUIPopup<NHPopup_SimpleMessage>.Show(NHCommonUtils.Fmt("{0} Error Code {1}",TextLoader.Get(eCommon.SUMMON_EVOLUATION_FAILNOTCAUSE), error));
				break;
			}
			return false;
		}

		return true;
	}

	List<NHGUIItem_SummonIconLong> OnInvIconSortFunc( List<NHGUIItem_SummonIconLong> list )
	{
		// The sort is done by NHGUIItem_SummonIconLong using the target icon as reference, and it
		// may replace the list through ref.
		NHGUIItem_SummonIconLong.OnIconSortEvolve(ref list, m_uiTargetIcon);
		return list;
	}

	void SetIconDisable(NHGUIItem_SummonIconLong icon)
	{
		// Each inventory icon is reset to normal colour first, then greyed only if it fails the
		// target check or, once a target is set, the material check against it.
		icon.DisableColor(false);
		if(icon == null)
		{
			return;
		}

		if(icon.IsInstSummons == false)
		{
			return;	
		}
		User user = ArdorServer.MyUser;	
		int iGold;
		if(m_uiTargetIcon.IsInstSummons == false)
		{
			Summons		tTmp		=	icon.GetSummons;
			byte iResult = user.IsFusionSummon(tTmp.OID , out iGold);
			if(iResult > 0)
			{
				icon.DisableColor(true);
				return;
			}
		}
		else
		{
			ulong tTmp = m_uiTargetIcon.GetSummons.OID;
			byte iResult = user.IsEnableFusionSummons(tTmp , icon.GetSummons.OID, out iGold);
			if(iResult > 0)
			{
				icon.DisableColor(true);
				return;
			}
		}
	}
	
	void OnIconClear()
	{
		m_uiReusltIcon.SetSummonInfo( null, eDeckType.None );
		m_uiReusltIcon.cachedGameObject.SetActive(false);

		m_uiTargetIcon.SetSummonInfo( null, eDeckType.None );
		m_uiTargetIcon.cachedGameObject.SetActive(false);

		m_uiMaterialIcon.SetSummonInfo( null, eDeckType.None );
		m_uiMaterialIcon.cachedGameObject.SetActive(false);
	}
	
	void OnEvolveFunc()
	{
		int iGold = 0;
		// Passing null makes ErrorDialog check the target slot against the material slot.
		if(ErrorDialog(out iGold, null) == false && iGold != Error_InsufficiencyGold)
		{
			return;
		}

		if(iGold == Error_InsufficiencyGold)
		{
			NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.GLOBAL_NOTENOUGHT_GOLD));			
			return;
		}

		NHGUIPopup<NHPopup_YesNo>.Show( (PopupReply reply) => {
			if(reply != PopupReply.Ok)
			{
				return;
			}

			// The IDs are read before the response arrives, because OnIconClear and ReflashState
			// empty the slots before the animation popup needs them.
			ulong target_oid = m_uiTargetIcon.GetSummons.OID;
			ulong material_oid = m_uiMaterialIcon.GetSummons.OID;

			int result_id = m_uiTargetIcon.GetSummons.KindID;
			int material_id = m_uiMaterialIcon.GetSummons.KindID;

			NHNet.Request("C2S_FusionSummons", target_oid, material_oid)
				.OnReceived((S2CMethodPacketID SRFCID, object parameters) =>
				{
					if( SRFCID == S2CMethodPacketID._S2C_FusionResult )
					{
						OnIconClear();

						NHAsyncServerCaller.Params_S2C_FusionResult	param = parameters as NHAsyncServerCaller.Params_S2C_FusionResult;

						NHUIHelper.TargetSummon = null;
						ReflashState( false );

						NHGUIPopup<NHPopup_SummonFusionAnim>.Show((PopupReply popupParam) => {
						},0, 
							result_id,
							material_id,
							param.Info.m_OID
							);

						// Stop ends the wait once the fusion result arrives; any other packet
						// returns Continue, so the handler keeps listening.
						return NHNet.eWait.Stop;
					}

					return NHNet.eWait.Continue;				
				} );
		}, TextLoader.Get(eCommon.SUMMON_EVOLUATION_ASKREADY),  TextLoader.Get(eCommon.SUMMON_EVOLUATION_ASKREADYTITLE));
	}
}
