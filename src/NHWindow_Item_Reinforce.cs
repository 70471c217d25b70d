/*
 * Drives an equipment reinforce window where the player picks a target item and one material item
 * from an inventory list, sees a preview, success rate and gold cost, and then sends the reinforce
 * request to the server. ReflashState hands the inventory window click, disable and sort
 * callbacks. Clicks go through ErrorDialog and detail popups, then into OnAddTarget or
 * OnAddMaterialCheck. NHUIHelper.TargetItem is shared state: it holds the target, but briefly
 * holds a candidate material until OnAddMaterial points it back at the target slot's item. Items
 * placed in a slot leave the inventory list and are given back when the slot is cleared.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using ZenriMex;

public class NHWindow_Item_Reinforce : MonoBehaviour 
{
	//------------------------------------------------------------------
	const int MAX_MATERIAL_COUNT = 10;
	/// <summary>
	/// This is the reinforce-check code for too little gold. ErrorDialog lets it pass so items can
	/// still be placed, and only OnReinforceFunc stops on it.
	/// </summary>
	const int ERROR_INSUFFICIENCY_GOLD = 99;
	//------------------------------------------------------------------
	public GameObject		uiGoSlotPrefab;
	public GameObject		uiGoPreviewSlot;
	public GameObject		uiGoTagetSlot;
	public GameObject		uiGoMaterialSlot;

	public UILabel			uiLabName;
	public UILabel			uiLabSuccessRate;
	public UILabel			uiLabReieforceValue;
	public NHWindow_ItemInv m_uiEquipIconInv;

	public UIButton			uiButtonReinforce;	//< 강화 버튼

	/// <summary>
	/// The three slot icons are created once, on the first ReflashState(false). After that they are
	/// only reset and hidden, so the other handlers assume they exist.
	/// </summary>
	private NHGUIItem_EquipIcon		m_uiPreviewIcon;
	private NHGUIItem_EquipIcon		m_uiEquipIcon;
	private NHGUIItem_EquipIcon		m_uiMaterialIcon;
	//------------------------------------------------------------------

	void Awake()
	{
		if( uiButtonReinforce != null )
		{
			EventDelegate.Set( uiButtonReinforce.onClick, OnReinforceFunc );
		}
	}

	void OnEnable()
	{
		// Registered here and removed in OnDisable, so the global event only refreshes this window
		// while it is active.
		NHGlobalEvent.Add(ReflashState);

		// ReflashState(false) builds or resets the fixed slots before a target chosen elsewhere is
		// placed below.
		ReflashState( false );

		// 강화할대상이 있을경우 체크하여 표시해준다.
		if( NHUIHelper.TargetItem != null )
		{
			int nResult = 0;
			// A preset target that fails the check is not placed, and the check's own popup gives
			// the reason.
			if( ErrorDialog( out nResult, NHUIHelper.TargetItem ) == false ) 
			{
				if( nResult != ERROR_INSUFFICIENCY_GOLD )
					return;
			}
			OnAddTarget();
		}
	}

	void OnDisable()
	{
		NHGlobalEvent.Remove(ReflashState);
	}

	// 새로고침
	void ReflashState(bool _onlyBody = true)
	{
		// Clone 개체가 바디일때 ... 고정된 UI개체는 초기화 시킨다.
		if (!_onlyBody)
		{
			// 프리뷰 아이콘
			{
				if (m_uiPreviewIcon == null)
				{
					m_uiPreviewIcon = NGUITools.AddChild(uiGoPreviewSlot, uiGoSlotPrefab).GetComponent<NHGUIItem_EquipIcon>();
					m_uiPreviewIcon.SetMode(NHGUIItem_EquipIcon.eType.Info);
				}

				// 정보 초기화
				m_uiPreviewIcon.SetItemInfo((param) =>
																{
																},eDeckType.Invalid);
				m_uiPreviewIcon.cachedGameObject.SetActive(false);
			}

			// 대상 아이콘
			{
				if (m_uiEquipIcon == null)
				{
					m_uiEquipIcon = NGUITools.AddChild(uiGoTagetSlot, uiGoSlotPrefab).GetComponent<NHGUIItem_EquipIcon>();
					m_uiEquipIcon.SetMode(NHGUIItem_EquipIcon.eType.info_EquiqView);
				}

				// 정보 초기화
				m_uiEquipIcon.SetItemInfo((param) =>
				{
				}, eDeckType.Invalid);
				m_uiEquipIcon.cachedGameObject.SetActive(false);
			}

			// 재료 아이콘
			{
				if (m_uiMaterialIcon == null)
				{
					m_uiMaterialIcon = NGUITools.AddChild(uiGoMaterialSlot, uiGoSlotPrefab).GetComponent<NHGUIItem_EquipIcon>();
					m_uiMaterialIcon.SetMode(NHGUIItem_EquipIcon.eType.info_EquiqView);
				}

				// 정보 초기화
				m_uiMaterialIcon.SetItemInfo((param) =>
				{
				}, eDeckType.Invalid);
				m_uiMaterialIcon.cachedGameObject.SetActive(false);
			}

			// 이름
			if (uiLabName != null)
				uiLabName.text = string.Empty;

			// 성공 확률
			if (uiLabSuccessRate != null)
				uiLabSuccessRate.text = string.Empty;

			// 재련 수치
			if (uiLabReieforceValue != null)
				uiLabReieforceValue.text = "0";
		}

		if( m_uiEquipIconInv == null )
		{
			// When this field is not assigned in the inspector, the inventory is looked up among
			// the parent's children.
			m_uiEquipIconInv = transform.parent.GetComponentInChildren<NHWindow_ItemInv>();
		}

		if( m_uiEquipIconInv != null )
		{
			// Hands the inventory its click, disable-tint and sort callbacks, passing the same
			// three whether the whole window or only the body is refreshed.
			m_uiEquipIconInv.SetInvenInfo( _onlyBody,
									InvIconClick,
									SetIconDisable,
									OnStandardSortFunc);
		}
	}
	
	//------------------------------------------------------------------
	// 아이콘 클릭
	void InvIconClick(NHGUIItem_EquipIcon _icon)
	{
		int nResult = 0;

		// Clicks on icons that hold no item are ignored.
		if (_icon.IsInstEquipItem == false)
			return;

		if( ErrorDialog(out nResult, _icon.GetEquipItem) == false )
		{
			if( nResult != ERROR_INSUFFICIENCY_GOLD )
				return;
		}

		Item icon = _icon.GetEquipItem;
		// The current choiceItem is saved so that every detail popup's reply callback can put it
		// back, whatever the answer.
		Item tempIcon = NHUIHelper.choiceItem;

		// 대상 개체 예약이 없을경우
		if (m_uiEquipIcon.IsInstEquipItem == false)
		{
			// A nonzero SetItemID selects the set-item detail popup; apart from the popup type,
			// both branches act the same.
			if( icon.SetItemID > 0 )
			{
				NHGUIPopup< NHPopup_EquipSetItemDetailSelect >.Show( (reply) => {
						if( reply == PopupReply.Ok )
						{
							// An equipped item needs an extra yes/no confirmation before it
							// becomes the target.
							if( icon.isEquiped )
							{
								NHGUIPopup<NHPopup_YesNo>.Show( ( replyYesNo ) => {
										if( replyYesNo == PopupReply.Ok )
										{
											NHUIHelper.TargetItem = icon;
											OnAddTarget();
										}
								},TextLoader.Get( eCommon.GLOBAL_EQUIPITEM_NOTI ), TextLoader.Get( eCommon.ITEM_REINFORCE_ASKREADYTITLE ) );
							}
							else
							{
								NHUIHelper.TargetItem = icon;
								OnAddTarget();
							}
						}

						NHUIHelper.choiceItem = tempIcon;
				},icon,NHPopup_EquipSetItemDetailSelect.eMode.Reinforce_Equip);
			}
			else
			{
				NHGUIPopup< NHPopup_EquipItemDetailSelect >.Show( (reply) => {
						if( reply == PopupReply.Ok )
						{
							if( icon.isEquiped )
							{
								NHGUIPopup<NHPopup_YesNo>.Show( ( replyYesNo ) => {
										if( replyYesNo == PopupReply.Ok )
										{
											NHUIHelper.TargetItem = icon;
											OnAddTarget();
										}
								},TextLoader.Get( eCommon.GLOBAL_EQUIPITEM_NOTI ), TextLoader.Get( eCommon.ITEM_REINFORCE_ASKREADYTITLE ) );
							}
							else
							{
								NHUIHelper.TargetItem = icon;
								OnAddTarget();
							}
						}

						NHUIHelper.choiceItem = tempIcon;
				},icon,NHPopup_EquipItemDetailSelect.eMode.Reinforce_Equip);
			}
		}
		// 타겟팅 개체가 존재할경우
		else
		{
			// 재료 장비 추가
			if( icon.SetItemID > 0 )
			{
				NHGUIPopup< NHPopup_EquipSetItemDetailSelect >.Show( (reply) => {
						if( reply == PopupReply.Ok )
						{
							// TargetItem is set to the candidate material here. OnAddMaterial
							// reads it and then restores it to the target slot's item.
							NHUIHelper.TargetItem = icon;
							StartCoroutine( OnAddMaterialCheck() );
						}

						NHUIHelper.choiceItem = tempIcon;
				},icon,NHPopup_EquipSetItemDetailSelect.eMode.Reinforce_Equip);
			}
			else
			{
				NHGUIPopup< NHPopup_EquipItemDetailSelect >.Show( (reply) => {
						if( reply == PopupReply.Ok )
						{
							NHUIHelper.TargetItem = icon;
							StartCoroutine( OnAddMaterialCheck() );
						}

						NHUIHelper.choiceItem = tempIcon;
				},icon,NHPopup_EquipItemDetailSelect.eMode.Reinforce_Equip);
			}
		}
	}
	//------------------------------------------------------------------
	// 재료 장비 추가
	IEnumerator OnAddMaterialCheck()
	{
		Item icon = NHUIHelper.TargetItem;

		// 장착 장비인지 체크
		if (icon.isEquiped)
		{
			yield return NHGUIPopup<NHPopup_YesNo>.ShowModal(TextLoader.Get(eCommon.GLOBAL_EQUIPITEM_NOTI), TextLoader.Get(eCommon.ITEM_REINFORCE_ASKREADYTITLE));

			// 취소를 눌렀을경우
			if (NHGUIPopup<NHPopup_YesNo>.lastReply == PopupReply.Cancel)
				yield break;
		}

		// A material that is already reinforced gets a second warning before it is used.
		if( 0 < icon.Reinforce )
		{
			yield return NHGUIPopup<NHPopup_YesNo>.ShowModal(TextLoader.Get(eCommon.ITEM_REINFORCE_WARNINGDESC), TextLoader.Get(eCommon.ITEM_REINFORCE_WARNINGTITLE));

			// 취소를 눌렀을경우
			if (NHGUIPopup<NHPopup_YesNo>.lastReply == PopupReply.Cancel)
				yield break;
		}

		OnAddMaterial();
	}
	void OnAddMaterial( )
	{
		// 프로필 받아오기
		int iResult = 0;
		User user = ArdorServer.MyUser;
		Item icon = NHUIHelper.TargetItem;

		// 소재 아이콘이 이미 예약된 경우
		if (m_uiMaterialIcon.IsInstEquipItem)
		{
			NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.ITEM_REINFORCE_ALREADYSIGN));
			NHUIHelper.TargetItem = m_uiEquipIcon.GetEquipItem;
			return;
		}

		int maxValue = 0;

		// 장비 아이콘 가져오기
		Item tItem = m_uiEquipIcon.GetEquipItem;

		// 아이콘 복사하기
		Item tItem2 = tItem.Clone(1);

		// 미리보기 설정
		m_uiPreviewIcon.SetItemInfo( tItem2, null, eDeckType.Invalid );
		m_uiPreviewIcon.ReflashState( true );
		m_uiPreviewIcon.cachedGameObject.SetActive(true);

		// 소재 설정
		m_uiMaterialIcon.SetItemInfo( icon,OnRemoveMaterial, eDeckType.Invalid );
		m_uiMaterialIcon.ReflashState( true );
		m_uiMaterialIcon.cachedGameObject.SetActive(true);

		// 유저->강화할수 있는가?
		user.IsEnableReinforceItem(0, tItem.OID, icon.OID, out iResult, out maxValue);

		// 성공 확률
		if (uiLabSuccessRate != null)
		{
			// 최대값 + 세이브율로 표시
			float successValue = maxValue * 0.01f + user.FailSaveRate * 0.01f;
			uiLabSuccessRate.text = NHCommonUtils.Fmt(TextLoader.Get(eCommon.ITEM_REINFORCE_SUCCESSCHACEDESC), (object)successValue);
		}

		// The material leaves the inventory list while it sits in the slot; OnRemoveMaterial or
		// OnRemoveTarget adds it back.
		m_uiEquipIconInv.OnRemoveItem(icon);

		NHUIHelper.TargetItem = m_uiEquipIcon.GetEquipItem;
	}

	// 강화 대상 추가
	void OnAddTarget()
	{
		if (NHUIHelper.TargetItem == null)
			return;

		int iResult = 0;
		User user = ArdorServer.MyUser;
		Item icon = NHUIHelper.TargetItem;

		// 장비 설정
		m_uiEquipIcon.SetItemInfo(icon, OnRemoveTarget, eDeckType.Invalid);
		m_uiEquipIcon.ReflashState(true);
		m_uiEquipIcon.cachedGameObject.SetActive(true);

		// 강화 가능 체크
		user.IsReinforceItem(icon.OID, out iResult);

		// 이름 설정
		if (uiLabName != null)
		{
			uiLabName.text = TextLoader.Get(Files.ItemName, icon.KindID);
		}

		// 강화 수치
		if (uiLabReieforceValue != null)
		{
			// The cost turns red through NGUI color markup when gold is equal to or below it. For
			// example, a cost of 12500 with 10000 gold shows [FF0000]12,500[-].
			if( user.Gold <= iResult )
				uiLabReieforceValue.text = NHCommonUtils.Fmt("[FF0000]{0}[-]", (object)string.Format("{0:n0}", iResult));
			else
				uiLabReieforceValue.text = string.Format("{0:n0}", iResult);
		}

		m_uiEquipIconInv.OnRemoveItem(icon);
	}
	void OnRemoveMaterial(NHGUIItem_EquipIcon _icon)
	{
		if (_icon == null)
			return;

		// 설명 제거
		if (uiLabSuccessRate != null)
		{
			uiLabSuccessRate.text = string.Empty;
		}

		// Gives the material back to the inventory before the slot is emptied.
		m_uiEquipIconInv.OnAddItem( _icon.GetEquipItem );

		m_uiMaterialIcon.SetItemInfo((param) =>
		{
		}, eDeckType.Invalid);
		m_uiMaterialIcon.cachedGameObject.SetActive(false);

		m_uiPreviewIcon.SetItemInfo((param) =>
		{
		}, eDeckType.Invalid);
		// 업데이트
		m_uiPreviewIcon.ReflashState(true);
	}
	void OnRemoveTarget(NHGUIItem_EquipIcon _icon)
	{
		// 소재가 존재할경우에는 소재를 인벤토리 슬롯으로 이동...
		if (m_uiMaterialIcon.IsInstEquipItem)
			m_uiEquipIconInv.OnAddItem( m_uiMaterialIcon.GetEquipItem );

		// 이전 타겟팅 복구
		m_uiEquipIconInv.OnAddItem( m_uiEquipIcon.GetEquipItem );

		NHUIHelper.TargetItem = null;

		ReflashState(false);
	}

	// 타겟팅 설정
	List<NHGUIItem_EquipIcon> OnStandardSortFunc(List<NHGUIItem_EquipIcon> list)
	{
		// 장비 재료 정렬
		NHGUIItem_EquipIcon.OnIconSortReinforce(ref list, m_uiEquipIcon);

		return list;
	}
	void SetIconDisable(NHGUIItem_EquipIcon icon)
	{
		icon.DisableColor(false);

		if( icon == null || icon.IsInstEquipItem == false )
			return;

		User user		= ArdorServer.MyUser;
		int	 iResult	= 0;
		int	 maxValue	= 0;

		// 타겟팅 아이템이 없을 경우
		if( m_uiEquipIcon.IsInstEquipItem == false )
		{
			Item tItem = icon.GetEquipItem;

			// 강화 가능 체크
			byte bCheck = user.IsReinforceItem(tItem.OID, out iResult);

			// Any nonzero code tints the icon, including the gold-shortage code that ErrorDialog
			// lets through.
			if (bCheck > 0)
				icon.DisableColor(true);
		}
		// 타겟팅 아이템이 있을 경우
		else
		{
			ulong targetOID		= m_uiEquipIcon.GetEquipItem.OID;
			ulong mterialsOID	= icon.GetEquipItem.OID;

			// 강화 가능 체크
			byte bCheck = user.IsEnableReinforceItem((ulong)0, targetOID, mterialsOID, out iResult, out maxValue);

			if (bCheck > 0)
				icon.DisableColor(true);
		}
	}

	//------------------------------------------------------------------
	// 강화 가능 여부
	bool ErrorDialog(out int error, Item icon = null)
	{
		// 결과 오류
		error = 0;

		User user = ArdorServer.MyUser;
		int eckResult = 0;
		int maxValue = 0;
		ulong			mterialsOID = 0;

		// 타겟팅할 아이템이 없을경우
		if (m_uiEquipIcon.IsInstEquipItem == false)
		{
			if (icon == null)
			{
				NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.ITEM_REINFORCE_NOTSELECTTARGET));
				return false;
			}

			mterialsOID = icon.OID;

			// 강화 가능 체크
			error = user.IsReinforceItem(mterialsOID, out eckResult);
		}
		// 히얼 강화할 아이템이 있을경우
		else
		{
			// With a target set, a null icon means the material already in its slot is checked
			// instead.
			if( icon == null && m_uiMaterialIcon.IsInstEquipItem == false )
			{
				NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.ITEM_REINFORCE_NOTSELECTMATERIAL));
				return false;
			}

			ulong targetOID = m_uiEquipIcon.GetEquipItem.OID;
			mterialsOID = icon == null ? m_uiMaterialIcon.GetEquipItem.OID : icon.OID;

			// 강화 가능 체크
			error = user.IsEnableReinforceItem((ulong)0, targetOID, mterialsOID, out eckResult, out maxValue);
		}

		// 강화 불가능할경우
		if (error > 0 && error != ERROR_INSUFFICIENCY_GOLD)
		{
			switch (error)
			{
				case 1:
					NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.ITEM_REINFORCE_FAIL1));	// 아이템이 존재 하지 않음
					break;

				case 2:
					NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.ITEM_REINFORCE_FAIL2));	// 강화 할 수 없는 아이템
					break;

				case 3:
					NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.ITEM_REINFORCE_FAIL3));	// 강화재료로 사용할 수 없는 아이템
					break;

				case 4:
					NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.ITEM_REINFORCE_FAIL4));	// 외계인은 강화할 수 없음
					break;

				case 5:
					NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.ITEM_REINFORCE_FAIL5));	// 강화 가능 최대치에 도달
					break;

				case 6:
					NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.ITEM_REINFORCE_FAIL6));	// 장착중인 아이템은 강화 할 수 없음
					break;

				case 7:
					NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.ITEM_REINFORCE_FAIL7));	// 동급 이상의 아이템으로만 재료 가능
					break;

				case 8:
					NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.ITEM_REINFORCE_FAIL8));	// 강화할 아이템이 없음
					break;

				default:
					NHGUIPopup<NHPopup_SimpleMessage>.Show(NHCommonUtils.Fmt("{0} Error Code {1}", TextLoader.Get(eCommon.ITEM_REINFORCE_FAILNOTCAUSE), error));
					break;
			}

			return false;
		}

		return true;
	}

	void OnIconClear()
	{
		// Empties and hides all three slots without giving their items back to the inventory list.
		m_uiEquipIcon.SetItemInfo(null, eDeckType.Invalid);
		m_uiEquipIcon.cachedGameObject.SetActive(false);
		m_uiMaterialIcon.SetItemInfo(null, eDeckType.Invalid);
		m_uiMaterialIcon.cachedGameObject.SetActive(false);
		m_uiPreviewIcon.SetItemInfo(null, eDeckType.Invalid);
		m_uiPreviewIcon.cachedGameObject.SetActive(false);
	}

	// 강화 버튼
	void OnReinforceFunc()
	{
		int resultValue = 0;

		// Called without an icon, ErrorDialog only passes when both a target and a material are in
		// their slots, so both slots hold items when they are read below.
		if( ErrorDialog( out resultValue ) == false )
		{
			if( resultValue != ERROR_INSUFFICIENCY_GOLD )
				return;
		}

		// A gold shortage passed ErrorDialog, so it is refused here with its own message.
		if( resultValue == ERROR_INSUFFICIENCY_GOLD )
		{
			NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.GLOBAL_NOTENOUGHT_GOLD));
			return;
		}

		NHGUIPopup< NHPopup_YesNo >.Show((reply) => {
			if(PopupReply.Ok == reply)
			{
				// 서버로 강화 요청
				ulong target_oid		= m_uiEquipIcon.GetEquipItem.OID;
				ulong material_oid		= m_uiMaterialIcon.GetEquipItem.OID;

				int result_id			= m_uiEquipIcon.GetEquipItem.KindID;
				int material_id			= m_uiMaterialIcon.GetEquipItem.KindID;

				// Sends the target and material OIDs with a zero byte, the same zero the local
				// checks pass as their first argument.
				NHNet.Request("C2S_ReinforceItem", target_oid, material_oid, (byte)0)
					.OnReceived((SRFCID, parameters) =>
					{
						switch (SRFCID)
						{
							case S2CMethodPacketID._S2C_ReinforceItem:
							{
								// The slots are cleared before the animation, and the reply then
								// decides what is shown again.
								OnIconClear();

								var args = parameters as NHAsyncServerCaller.Params_S2C_ReinforceItem;

								// 강화 연출
								NHGUIPopup< NHPopup_ItemFusionAnim >.Show( (animRet)=>
								{
									// The reinforced item is looked up by the OID in the reply, so
									// later steps use the inventory's current entry.
									Item iconItem = ArdorServer.MyUser.ItemInven.FindItem(args.TargetItemOID);

									if (args.IsSuccess == 1)
									{							
										// 강화 확인 팝업
										NHGUIPopup< NHPopup_ItemPreview >.Show( (ret)=>
										{
											// Whether the attempt succeeded or not, the window is
											// rebuilt and the same item is re-targeted if it still
											// passes the check; otherwise TargetItem is cleared.
											ReflashState( false );

											// 강화 가능 체크
											if (ErrorDialog(out resultValue, iconItem) == false)
											{
												if (resultValue != ERROR_INSUFFICIENCY_GOLD)
												{
													NHUIHelper.TargetItem = null;
													return;
												}
											}

											NHUIHelper.TargetItem = iconItem;
											OnAddTarget();

											// 장비 정보 갱신
											ArdorServer.MyUser.UpdateAllCharacterStats();

										},iconItem,TextLoader.Get(eCommon.ITEM_REINFORCE_SUCCESS));
									}
									else
									{
										NHGUIPopup<NHPopup_Confirm>.Show( (ret)=>
										{
											ReflashState( false );

											// 강화 가능 체크
											if( ErrorDialog(out resultValue, iconItem) == false )
											{
												if (resultValue != ERROR_INSUFFICIENCY_GOLD)
												{
													NHUIHelper.TargetItem = null;
													return;
												}
											}

											NHUIHelper.TargetItem = iconItem;
											OnAddTarget();

										},TextLoader.Get(eCommon.ITEM_REINFORCE_FAIL), TextLoader.Get(eCommon.ITEM_REINFORCE_FAILTITLE));
									}

								},result_id,result_id,material_id,args.TargetItemOID);

								// Stop ends the wait once the reinforce reply arrives; any other
								// packet ID returns Continue, and the handler keeps waiting.
								return NHNet.eWait.Stop;
							}
						}

						return NHNet.eWait.Continue;
					});

			}

		},TextLoader.Get(eCommon.ITEM_REINFORCE_ASKREADY), TextLoader.Get(eCommon.ITEM_REINFORCE_ASKREADYTITLE));
	}

	//------------------------------------------------------------------
}
