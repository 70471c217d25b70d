/*
 * Runs the store window: it wires the package, limited, black market and crown buttons to their
 * popups, and runs gacha purchases from the crown and friend-point buttons. A purchase tap starts
 * DoDrawingCrown or DoDrawingFriends. These pick a cost group from gachaTypePackages, wait on
 * CheckInventory for free slots and enough currency, send the matching server request, then show
 * an effect popup whose OK starts the same draw again. The summon preview follows the shared
 * display-summon table's current type and index; tabs and nav buttons move that state, then call
 * UpdateSummonPreview, which rebuilds the single boneAnim model. isOnSale is shared by both draw
 * flows and Refresh.
 */
using System.Collections;
using UnityEngine;
using ZenriMex;

public class NHWindow_Store : NHGUIWindow
{
	/// <summary>
	/// Tab indices used as positions in uiTabs; E_TAB_DEFAULT is only an alias of E_TAB_CROWN, and
	/// E_TAB_MAX serves as the "none chosen yet" starting value of m_eTapType.
	/// </summary>
	public enum EnumInAppTapType
	{
		E_TAB_CROWN,
		E_TAB_FRIEND,
		E_TAB_MAX,
		E_TAB_DEFAULT = E_TAB_CROWN,
	}

	/// <summary>
	/// Toggle i maps to display-summon type i + 1 in the onChange handler registered in Awake, so
	/// the order of these toggles must match that enum.
	/// </summary>
	public UIToggle[] uiTabs = null;
	public UISprite[] uiSprNewIndicate = null;

	public UIButton uiButtonPackage = null;
	public UIButton uiButtonLimited = null;
	public UIButton uiButtonBlackMarket = null;
	public UIButton uiButtonCrown = null;

	public UIGrid uiGridButtons = null;

	[NHInspectorDecoratorAttribute(true, "Gacha Buttons", separatorColor="green", separatorType=NHIDSeparatorType.ShadowLabel)] public bool __sub_sep_0__;
	public UIButton[] uiButtonCrownPackages = null;
	public UIButton[] uiButtonFriendPackages = null;
	public UILabel[] uiLabelCrownPrices = null;
	public UILabel[] uiLabelFriendPrices = null;

	public bool isOnSale;

	public GameObject[] goSummonPanels;
	/// <summary>
	/// The one live preview model; SetBoneAnim destroys the previous one before creating another,
	/// and OnDisable destroys it, so at most one exists at a time.
	/// </summary>
	NHBoneAnimation boneAnim = null;

	[NHInspectorDecoratorAttribute(true, "소환수 미리 보기", separatorColor="green", separatorType=NHIDSeparatorType.ShadowLabel)] public bool __sub_sep_1__;
	public GameObject[] goSlotSummons;
	public UIButton[] uiButtonsCrownSummonNav;
	public UIButton[] uiButtonsFriendSummonNav;
	public UILabel[] uiLabelsSummonRank;
	public UILabel[] uiLabelsSummonName;

	/// <summary>
	/// Starts as E_TAB_MAX and becomes E_TAB_CROWN in ShowWindow, where it also picks which toggle
	/// is switched on.
	/// </summary>
	EnumInAppTapType m_eTapType = EnumInAppTapType.E_TAB_MAX;
	
	/// <summary>
	/// Each value's ordinal is the row index into gachaTypePackages, so this order must stay in
	/// step with that table's rows.
	/// </summary>
	public enum eGachaType
	{
		CashNormal,
		CashSale,
		FriendPointNormal,
	}

	/// <summary>
	/// Columns are in the same order in every row: single summon, ten summon, single item, ten
	/// item. Purchase button i and price label i use column i, so those arrays can hold at most
	/// four entries before the lookups run out of range.
	/// </summary>
	ZenriMex.eCDGroup[][] gachaTypePackages = new ZenriMex.eCDGroup[][]
	{
		new ZenriMex.eCDGroup[] { eCDGroup.GachaSummon, eCDGroup.Gacha10Summon, eCDGroup.GachaItem, eCDGroup.Gacha10Item },
		new ZenriMex.eCDGroup[] { eCDGroup.GachaSummonConDis, eCDGroup.Gacha10SummonCon, eCDGroup.GachaItemConDis, eCDGroup.Gacha10ItemCon },
		new ZenriMex.eCDGroup[] { eCDGroup.GachaSummonFPoint, eCDGroup.Gacha10SummonsFpoint, eCDGroup.GachaItemFPoint, eCDGroup.Gacha10ItemFPoint },
	};

	protected new void Awake()
	{
		// Runs the base window setup first, before any handlers are attached to this window's
		// controls.
		base.Awake();

		if (uiButtonPackage != null)
			EventDelegate.Set(uiButtonPackage.onClick, delegate() { NHGUIPopup<NHPopup_StorePackageMonthly>.Show(); });

		if (uiButtonLimited != null)
			EventDelegate.Set(uiButtonLimited.onClick, delegate() { NHGUIPopup<NHPopup_StorePackageLimit>.Show(); });

		if (uiButtonBlackMarket != null)
			EventDelegate.Set(uiButtonBlackMarket.onClick, delegate() { NHGUIPopup<NHPopup_StoreBlackMarket>.Show(); });

		if (uiButtonCrown != null)
			EventDelegate.Set(uiButtonCrown.onClick, delegate() { NHGUIPopup<NHPopup_StoreCredit>.Show(new object[] { NHPopup_StoreCredit.EnumCreditType.E_TYPE_CROWN }); });

		//=====================================================
		// 구매 버튼
		if (uiButtonCrownPackages != null)
		{
			// Each button's handler receives its own loop index as tableIdx and passes the whole
			// button row, so the draw can disable every crown button while it runs.
			for (int i = 0, count = uiButtonCrownPackages.Length; i < count; i++)
			{
				NHCommonUtils.SetEventHandlerWithArgumentsEx<int>(uiButtonCrownPackages[i].onClick, i)(
					delegate(int tableIdx)
					{
						NHCommonUtils.Subroutine<int, UIButton[]>(this, DoDrawingCrown).Start(new System.Object[] { tableIdx, uiButtonCrownPackages });
					}
				);
			}
		}

		if (uiButtonFriendPackages != null)
		{
			for (int i = 0, count = uiButtonFriendPackages.Length; i < count; i++)
			{
				NHCommonUtils.SetEventHandlerWithArgumentsEx<int>(uiButtonFriendPackages[i].onClick, i)(
					delegate(int tableIdx)
					{
						NHCommonUtils.Subroutine<int, UIButton[]>(this, DoDrawingFriends).Start(new System.Object[] { tableIdx, uiButtonFriendPackages });
					}
				);
			}
		}

		//=====================================================
		// 소환몬스터 네비게이션
		NHCommonUtils.SetEventHandler(uiButtonsCrownSummonNav[0].onClick, PrevSummonPreview);
		// Index 0 of each nav pair is "previous" and index 1 is "next"; unlike the buttons above
		// these arrays are not null-checked, so both must be assigned with two entries.
		NHCommonUtils.SetEventHandler(uiButtonsCrownSummonNav[1].onClick, NextSummonPreview);
		NHCommonUtils.SetEventHandler(uiButtonsFriendSummonNav[0].onClick, PrevSummonPreview);
		NHCommonUtils.SetEventHandler(uiButtonsFriendSummonNav[1].onClick, NextSummonPreview);

		//=====================================================
		// 탭 전환
		for (int i = 0, count = uiTabs.Length; i < count; i++)
		{
			// The loop index i is passed in as idx, so each toggle's handler knows its own
			// position without capturing the loop variable.
			NHCommonUtils.AddEventHandlerWithArguments<int>(uiTabs[i].onChange,
				delegate (int idx)
				{
					// A toggle change fires for the tab being switched off as well, so only the
					// newly selected tab goes on to change the preview type.
					if (!uiTabs[idx].value)
						return;
					
					// 소환수 미리보기 갱신
					TableData<TableGachaDisplaySummon, DataGachaDisplaySummon>.Instance.SetCurSelType((eGachaDisplaySummonType)(idx + 1));
					// For example, selecting tab 0 sets display type 1, then the preview model and
					// labels are rebuilt for that type's current summon.
					UpdateSummonPreview();
				}, i);
		}
	}

	/// <summary>
	/// Destroys the preview model when the window is hidden so it does not linger;
	/// UpdateSummonPreview creates it again. A black market request stopped by the hiding
	/// leaves the server error popup off, so it is turned back on.
	/// </summary>
	void OnDisable()
	{
		ArdorServer.showServerErrorPopup = true;
		if (boneAnim != null)
		{
			Object.Destroy(boneAnim.gameObject);
			boneAnim = null;
		}
	}

	void PrevSummonPreview()
	{
		// Moves the shared table's index first, so that UpdateSummonPreview reads the new summon
		// and recomputes which nav buttons stay enabled.
		TableData<TableGachaDisplaySummon, DataGachaDisplaySummon>.Instance.PrevSummon();
		UpdateSummonPreview();
	}

	void NextSummonPreview()
	{
		TableData<TableGachaDisplaySummon, DataGachaDisplaySummon>.Instance.NextSummon();
		UpdateSummonPreview();
	}

	void UpdateSummonPreview()
	{
		// 직접 비활성화하기 전에는 꺼지지 않으므로, 미리보기 이동등의 동작에서 다시 켜준다
		if (goSummonPanels != null)
		{
			// HideSummonPreview switches these panels off during purchases and effect popups,
			// which is what this loop undoes.
			for (int i = 0, count = goSummonPanels.Length; i < count; ++i)
			{
				if (goSummonPanels[i] != null && !goSummonPanels[i].activeSelf)
					goSummonPanels[i].SetActive(true);
			}
		}

		// The selected type's index also picks the model slot and the name and rank labels, so
		// those arrays are laid out by display type.
		int slotIdx = TableData<TableGachaDisplaySummon, DataGachaDisplaySummon>.Instance.curSelTypeIdx;

		SetBoneAnim(slotIdx, TableData<TableGachaDisplaySummon, DataGachaDisplaySummon>.Instance.curSelSummonID);
		uiLabelsSummonName[slotIdx].text = TextLoader.Get(Files.SummonsName, TableData<TableGachaDisplaySummon, DataGachaDisplaySummon>.Instance.summon.NameText);
		// The label shows Rank minus one: a summon with Rank 4 displays "3".
		uiLabelsSummonRank[slotIdx].text = NHCommonUtils.Fmt("{0}", TableData<TableGachaDisplaySummon, DataGachaDisplaySummon>.Instance.summon.Rank - 1);

		switch (TableData<TableGachaDisplaySummon, DataGachaDisplaySummon>.Instance.curSelType)
		{
			case eGachaDisplaySummonType.Crown:
				// Prev is enabled only past the first summon and next only before the last; with
				// summonCount 5 and index 4, next is disabled, and with a single summon both are
				// off.
				uiButtonsCrownSummonNav[0].isEnabled = (TableData<TableGachaDisplaySummon, DataGachaDisplaySummon>.Instance.curSelSummonIdx > 0);
				uiButtonsCrownSummonNav[1].isEnabled = (TableData<TableGachaDisplaySummon, DataGachaDisplaySummon>.Instance.curSelSummonIdx < TableData<TableGachaDisplaySummon, DataGachaDisplaySummon>.Instance.summonCount - 1);
				break;
			case eGachaDisplaySummonType.Friend:
				uiButtonsFriendSummonNav[0].isEnabled = (TableData<TableGachaDisplaySummon, DataGachaDisplaySummon>.Instance.curSelSummonIdx > 0);
				uiButtonsFriendSummonNav[1].isEnabled = (TableData<TableGachaDisplaySummon, DataGachaDisplaySummon>.Instance.curSelSummonIdx < TableData<TableGachaDisplaySummon, DataGachaDisplaySummon>.Instance.summonCount - 1);
				break;
		}
	}

	void HideSummonPreview()
	{
		// The model is only deactivated here, not destroyed; the next UpdateSummonPreview replaces
		// it through SetBoneAnim.
		if (boneAnim != null && boneAnim.gameObject != null)
		{
			boneAnim.gameObject.SetActive(false);
		}

		if (goSummonPanels != null)
		{
			for (int i = 0, count = goSummonPanels.Length; i < count; ++i)
			{
				if (goSummonPanels[i] != null)
					goSummonPanels[i].SetActive(false);
			}
		}
	}

	void SetBoneAnim(int slotIdx, int summonID)
	{
		// Destroying the old model before creating the new one keeps only one preview model alive
		// when switching summons or tabs.
		if (boneAnim != null)
		{
			Object.Destroy(boneAnim.gameObject);
			boneAnim = null;
		}

		// If creation returns null, boneAnim stays null and no animation is played, and the later
		// null checks in this class skip it.
		var go = NHCharacterManager.Instance.CreateSummonSM(goSlotSummons[slotIdx], summonID, Vector3.zero, 5);
		if (go != null)
		{
			boneAnim = go.GetComponent<NHBoneAnimation>();
			boneAnim.Play("loop", WrapMode.Loop, 1f, 0.25f, true);
		}
	}

	/// <summary>
	/// Reports through onResult rather than a return value because it is a coroutine; callers run
	/// it with StartCoroutine and read the flag after it finishes. Each group in gachaTypePackages
	/// is either a summon or an item group, which selects the inventory checked.
	/// </summary>
	IEnumerator CheckInventory(eCDGroup cdGroup, DataINAPTable _data, System.Action<bool> onResult)
	{
		bool isGachaSummon = (cdGroup == eCDGroup.Gacha10SummonCon || cdGroup == eCDGroup.Gacha10Summon || cdGroup == eCDGroup.Gacha10SummonsFpoint
			|| cdGroup == eCDGroup.GachaSummon || cdGroup == eCDGroup.GachaSummonConDis || cdGroup == eCDGroup.GachaSummonFPoint);

		bool isGachaItem = (cdGroup == eCDGroup.Gacha10Item || cdGroup == eCDGroup.Gacha10ItemCon || cdGroup == eCDGroup.Gacha10ItemFPoint
			|| cdGroup == eCDGroup.GachaItem || cdGroup == eCDGroup.GachaItemConDis || cdGroup == eCDGroup.GachaItemFPoint);

		bool isGacha10 = (cdGroup == eCDGroup.Gacha10SummonCon || cdGroup == eCDGroup.Gacha10Summon || cdGroup == eCDGroup.Gacha10SummonsFpoint || cdGroup == eCDGroup.Gacha10Item
			|| cdGroup == eCDGroup.Gacha10ItemCon || cdGroup == eCDGroup.Gacha10ItemFPoint);

		ZenriMex.User user = ZenriMex.ArdorServer.MyUser;
		System.Func<int> invenCount = null;
		System.Func<int> elementCount = null;
		System.Func<bool> isInventoryFull = null;
		System.Func<bool> isInventoryMax = null;
		NHGUIItem_InvenPlus.InvenMode invenMode = NHGUIItem_InvenPlus.InvenMode.SummonInv;

		if (isGachaSummon)
		{
			invenMode = NHGUIItem_InvenPlus.InvenMode.SummonInv;
			// The lambdas read the live inventory each time, so the counts reflect any slots
			// bought in the loop below.
			invenCount = () => { return user.SummonInven.InvenCnt; };
			elementCount = () => { return user.SummonInven.summonsCount; };
			isInventoryFull = () => { return user.SummonInven.IsFull; };
			isInventoryMax = () => { return user.SummonInven.isInventoryMax; };
		}
		else if (isGachaItem)
		{
			invenMode = NHGUIItem_InvenPlus.InvenMode.ItemInv;
			invenCount = () => { return user.ItemInven.invenCount; };
			elementCount = () => { return user.ItemInven.ItemCnt; };
			isInventoryFull = () => { return user.ItemInven.IsFull; };
			isInventoryMax = () => { return user.ItemInven.isInventoryMax; };
		}

		// A single draw needs one free slot and a ten draw needs eleven. For example, with
		// capacity 50 and 45 held, emptySpace is 5; a ten draw fails the check and offers to buy
		// 11 - 5 = 6 slots.
		int chkCount = !isGacha10 ? 1 : 11;
		int emptySpace = (invenCount() - elementCount());

		// 10개 뽑기와 인벤토리 설정 맞춤
		if (isInventoryFull() || emptySpace < chkCount)
		{
			// Once the inventory is at its maximum size no more slots can be bought, so only a
			// message is shown.
			if (isInventoryMax())
			{
				yield return NHGUIPopup<NHPopup_SimpleMessage>.ShowModal(TextLoader.Get(eCommon.CHARACTER_INVENTORY_MAX));
			}
			else
			{
				// Repeats the slot purchase while, after an OK, the space is still short and the
				// player agrees to buy more; any other answer ends the loop.
				while (true)
				{
					// 소환수 추가 버튼을 누르면 팝업창을 독더덕 독덕 이동시킨다.
					// 그래서 다시 제자리에 돌려놓기 위한 장치
					HideSummonPreview();
					yield return NHGUIPopup<NHPopup_InventoryBuy>.ShowModal(invenMode, chkCount - emptySpace, false);
					if (NHGUIPopup<NHPopup_InventoryBuy>.lastReply == PopupReply.Ok)
					{
						// 한번 더 체크
						if ((isGachaSummon && (user.SummonInven.InvenCnt - user.SummonInven.summonsCount) < chkCount) ||
							(isGachaItem && (user.ItemInven.invenCount - user.ItemInven.ItemCnt) < chkCount))
						{
							yield return NHGUIPopup<NHPopup_YesNo>.ShowModal(TextLoader.Get(eCommon.SHOP_GACHA_BUYINVENTORYDESC), TextLoader.Get(eCommon.SHOP_GACHA_BUYINVENTORYTITLE));
							if (NHGUIPopup<NHPopup_YesNo>.lastReply == PopupReply.Ok)
							{
								continue;
							}
						}
					}
					break;
				}

				// Restores the preview hidden for the inventory popup.
				UpdateSummonPreview();
			}

			// The draw is refused even after slots were bought, so the player has to tap the
			// package again to draw.
			onResult(false);
			yield break;
		}

		// 결제 확인
		if (_data.CD_TYPE == DataINAPTable.eCDType.Cash)
		{
			// Only the currency named by the row's CD_TYPE is compared with CD_Pay; other types
			// pass straight through to success.
			if (user.Cash < _data.CD_Pay)
			{
				yield return NHGUIPopup<NHPopup_SimpleMessage>.ShowModal(TextLoader.Get(eCommon.GLOBAL_CASHSHORTAGE));
				onResult(false);
				yield break;
			}
		}
		else if (_data.CD_TYPE == DataINAPTable.eCDType.FPoint)
		{
			if (user.FPoint < _data.CD_Pay)
			{
				yield return NHGUIPopup<NHPopup_SimpleMessage>.ShowModal(TextLoader.Get(eCommon.BUY_WANT_FPOINT_INFO));
				onResult(false);
				yield break;
			}
		}

		onResult(true);
	}

	IEnumerator DoDrawingCrown(NHCoroutine cr, int idx, UIButton[] uiButtons)
	{
		// Buttons stay disabled until every exit path below turns them back on, which blocks a
		// second tap while a request is in flight.
		System.Array.ForEach(uiButtons, btn => btn.isEnabled = false);

		eCDGroup[] gachaTypeTable = null;
		DataINAPTable data = null;
		float salePercent = 0.0f;
		int salePay = 0;

		ZenriMex.eCDGroup[] gachaTypeTableNormal = GetGachaTypeTable(eGachaType.CashNormal);
		// The normal row is read without a length check, so every normal group in
		// gachaTypePackages needs at least one row in the in-app table.
		DataINAPTable dataNormal = TableData<TableINAPTable, DataINAPTable>.Instance.GetInAppGroup(gachaTypeTableNormal[idx])[0];

		ZenriMex.eCDGroup[] gachaTypeTableSale = GetGachaTypeTable(eGachaType.CashSale);
		DataINAPTable dataSale = null;
		DataINAPTable[] groupList = TableData<TableINAPTable, DataINAPTable>.Instance.GetInAppGroup(gachaTypeTableSale[idx]);
		if (groupList != null && groupList.Length > 0)
			dataSale = groupList[0];

		if (dataSale != null)
		{
			// Discount as a percentage of the normal price: normal 100 and sale 70 gives (1 -
			// 70/100) * 100 = 30. A non-positive normal price gives 0 and avoids dividing by zero.
			salePercent = (dataNormal.CD_Pay <= 0 ? 0.0f : (1.0f - (float)dataSale.CD_Pay / (float)dataNormal.CD_Pay) * 100.0f);
			salePay = dataSale.CD_Pay;
		}
		else
		{
			salePercent = 0.0f;
			salePay = dataNormal.CD_Pay;
		}

		// The sale column and row are used only when isOnSale is set, and the row falls back to
		// the normal one when no sale row exists. salePercent and salePay are worked out either
		// way for the effect popup.
		gachaTypeTable = !isOnSale ? gachaTypeTableNormal : gachaTypeTableSale;
		data = (!isOnSale || dataSale == null) ? dataNormal : dataSale;

		bool pass = false;
		// Waits for the inventory and currency check; pass is set by the callback before this
		// yield resumes.
		yield return StartCoroutine(CheckInventory(gachaTypeTable[idx], data, delegate (bool result) { pass = result; }));

		if (!pass)
		{
			System.Array.ForEach(uiButtons, btn => btn.isEnabled = true);
			// A refused check stops the coroutine wrapper here instead of reaching Finish at the
			// end.
			cr.Stop();
			yield break;
		}

		NHPopup_GachaEffect.ePopupType popupType = NHPopup_GachaEffect.ePopupType.Invalid;
		System.Object gachaResult = null;
		bool hasError = false;

		switch (gachaTypeTable[idx])
		{
			case eCDGroup.GachaSummon:
			case eCDGroup.GachaSummonConDis:

				// Single draws send a gacha type chosen by group, normal cash or discounted cash,
				// while ten draws below send the row's cdCode instead.
				yield return NHNet.RequestOneToOne("C2S_GachaSummons", (gachaTypeTable[idx] == eCDGroup.GachaSummon ? GachaType.Cash : GachaType.ConDisCash), false)(
					delegate(System.Object parameters, ErrorCode error)
					{
						gachaResult = parameters;
						hasError = (error != ErrorCode.None);
						popupType = NHPopup_GachaEffect.ePopupType.Popup_GachaEffect;
					}
				);
				break;

			case eCDGroup.Gacha10Summon:
			case eCDGroup.Gacha10SummonCon:

				yield return NHNet.RequestOneToOne("C2S_GachaTenSummons", data.cdCode)(
					delegate(System.Object parameters, ErrorCode error)
					{
						gachaResult = parameters;
						hasError = (error != ErrorCode.None);
						popupType = NHPopup_GachaEffect.ePopupType.Popup_Gacha10Effect;
					}
				);
				break;

			case eCDGroup.GachaItem:
			case eCDGroup.GachaItemConDis:

				yield return NHNet.RequestOneToOne("C2S_ItemGacha", (gachaTypeTable[idx] == eCDGroup.GachaItem ? GachaType.Cash : GachaType.ConDisCash))(
					delegate(System.Object parameters, ErrorCode error)
					{
						gachaResult = parameters;
						hasError = (error != ErrorCode.None);
						popupType = NHPopup_GachaEffect.ePopupType.Popup_GachaEffect;
					}
				);
				break;

			case eCDGroup.Gacha10Item:
			case eCDGroup.Gacha10ItemCon:

				yield return NHNet.RequestOneToOne("C2S_ItemTenGacha", data.cdCode)(
					delegate(System.Object parameters, ErrorCode error)
					{
						gachaResult = parameters;
						hasError = (error != ErrorCode.None);
						popupType = NHPopup_GachaEffect.ePopupType.Popup_Gacha10Effect;
					}
				);
				break;
		}

		// The effect popup is shown only when the server returned data without an error. With no
		// matched case popupType stays Invalid and a timed notice is shown instead.
		if (gachaResult != null && !hasError)
		{
			if (popupType != NHPopup_GachaEffect.ePopupType.Invalid)
			{
				yield return NHGUIPopup<NHPopup_GachaEffect>.Action.SelectPopup(popupType.ToString())
					.ShowModal(salePercent, salePay, gachaResult)
					.OnShown(() =>
					{
						HideSummonPreview();
					})
					.OnOK(() =>
					{
						// OK draws again with isOnSale set, so the repeat uses the sale column and
						// sale row when one exists.
						isOnSale = true;
						NHCommonUtils.Subroutine<int, UIButton[]>(this, DoDrawingCrown).Start(new System.Object[] { idx, uiButtonCrownPackages });
					})
					.OnCancel(() =>
					{
						// Cancel clears isOnSale, re-enables the row and brings the preview back.
						isOnSale = false;
						System.Array.ForEach(uiButtons, btn => btn.isEnabled = true);
						UpdateSummonPreview();
					}).YieldObject;
			}
			else
			{
				yield return NHGUIPopup<NHPopup_Confirm>.Action.Duration(15.0f).ShowModal(TextLoader.Get(eCommon.SHOP_GACHA_READYDIRECTION), "뽑기").YieldObject;
			}
		}

		// Reached after the popup closes, or when the request failed, so the buttons come back in
		// every case.
		System.Array.ForEach(uiButtons, btn => btn.isEnabled = true);
		cr.Finish();
	}

	IEnumerator DoDrawingFriends(NHCoroutine cr, int idx, UIButton[] uiButtons)
	{
		System.Array.ForEach(uiButtons, btn => btn.isEnabled = false);

		// Friend-point draws have a single row in gachaTypePackages, with no sale variant, so only
		// the row at index idx is read.
		ZenriMex.eCDGroup[] gachaTypeTable = GetGachaTypeTable(eGachaType.FriendPointNormal);

		DataINAPTable data = TableData<TableINAPTable, DataINAPTable>.Instance.GetInAppGroup(gachaTypeTable[idx])[0];

		bool pass = false;
		yield return StartCoroutine(CheckInventory(gachaTypeTable[idx], data, delegate (bool result) { pass = result; }));

		if (!pass)
		{
			System.Array.ForEach(uiButtons, btn => btn.isEnabled = true);
			cr.Stop();
			yield break;
		}

		NHPopup_GachaEffect.ePopupType popupType = NHPopup_GachaEffect.ePopupType.Invalid;
		System.Object gachaResult = null;
		bool hasError = false;
		
		switch (gachaTypeTable[idx])
		{
			case eCDGroup.GachaSummonFPoint:

				// Same requests as the crown flow with the friend-point gacha type, and ten draws
				// use a friend-specific effect popup.
				yield return NHNet.RequestOneToOne("C2S_GachaSummons", GachaType.FriendPoint, false)(
					delegate(System.Object parameters, ErrorCode error)
					{
						gachaResult = parameters;
						hasError = (error != ErrorCode.None);
						popupType = NHPopup_GachaEffect.ePopupType.Popup_GachaEffect;
					}
				);
				break;

			case eCDGroup.Gacha10SummonsFpoint:

				yield return NHNet.RequestOneToOne("C2S_GachaTenSummons", data.cdCode)(
					delegate(System.Object parameters, ErrorCode error)
					{
						gachaResult = parameters;
						hasError = (error != ErrorCode.None);
						popupType = NHPopup_GachaEffect.ePopupType.Popup_GachaFriend10Effect;
					}
				);
				break;

			case eCDGroup.GachaItemFPoint:

				yield return NHNet.RequestOneToOne("C2S_ItemGacha", GachaType.FriendPoint)(
					delegate(System.Object parameters, ErrorCode error)
					{
						gachaResult = parameters;
						hasError = (error != ErrorCode.None);
						popupType = NHPopup_GachaEffect.ePopupType.Popup_GachaEffect;
					}
				);
				break;

			case eCDGroup.Gacha10ItemFPoint:

				yield return NHNet.RequestOneToOne("C2S_ItemTenGacha", data.cdCode)(
					delegate(System.Object parameters, ErrorCode error)
					{
						gachaResult = parameters;
						hasError = (error != ErrorCode.None);
						popupType = NHPopup_GachaEffect.ePopupType.Popup_GachaFriend10Effect;
					}
				);
				break;
		}

		if (gachaResult != null && !hasError)
		{
			if (popupType != NHPopup_GachaEffect.ePopupType.Invalid)
			{
				yield return NHGUIPopup<NHPopup_GachaEffect>.Action.SelectPopup(popupType.ToString()).ShowModal(gachaResult)
					.OnShown(() =>
					{
						HideSummonPreview();
					})
					.OnOK(() =>
					{
						// OK sets the isOnSale flag shared with the crown flow, which switches
						// crown prices and crown draws to the sale column until a crown cancel
						// clears it.
						isOnSale = true;
						NHCommonUtils.Subroutine<int, UIButton[]>(this, DoDrawingFriends).Start(new System.Object[] { idx, uiButtonFriendPackages });
					})
					.OnCancel(() =>
					{
						System.Array.ForEach(uiButtons, btn => btn.isEnabled = true);
						UpdateSummonPreview();
					}).YieldObject;
			}
			else
			{
				yield return NHGUIPopup<NHPopup_Confirm>.Action.Duration(15.0f).ShowModal(TextLoader.Get(eCommon.SHOP_GACHA_READYDIRECTION), TextLoader.Get(eCommon.TAKEMSG_DRAW)).YieldObject;
			}
		}

		System.Array.ForEach(uiButtons, btn => btn.isEnabled = true);
		cr.Finish();
	}

	public override void OnFrontTop(bool forward)
	{
		base.OnFrontTop(forward);
		NHTownUI_Global.SetGlobalUIState(NHTownUI_Global.eType.Store);

		// While the effect popup is open its OnShown handler has hidden the preview, and
		// refreshing here would bring the panels and model back over it.
		if (!NHGUIPopup<NHPopup_GachaEffect>.isVisible)
		{
			UpdateSummonPreview();
		}
	}

	private IEnumerator ShowWindow()
	{
		ZenriMex.ErrorCode err = ErrorCode.None;

		// 블랙마켓 오픈여부를 서버로부터 가져온다
		if (uiButtonBlackMarket != null)
		{
			// The black market state comes from the server. None shows the button and ShopisClosed
			// hides it; any other error leaves its visibility as it was.
			yield return StartCoroutine(NHPopup_StoreBlackMarket.UpdateMarketInfo(
				delegate (ErrorCode _err) { err = _err; }
			));

			switch (err)
			{
				case ErrorCode.None:
					uiButtonBlackMarket.gameObject.SetActive(true);
					break;
				case ErrorCode.ShopisClosed:
					uiButtonBlackMarket.gameObject.SetActive(false);
					// Repositioning the grid closes the gap left by the hidden button.
					uiGridButtons.repositionNow = true;
					break;
			}
		}

		m_eTapType = EnumInAppTapType.E_TAB_CROWN;

		if (uiTabs.Length > 0)
		{
			// Switches on the crown toggle at index 0, guarded for an empty toggle array.
			uiTabs[(int)m_eTapType].value = true;
		}

		if (uiSprNewIndicate.Length > 0)
		{
			System.Array.ForEach(uiSprNewIndicate, x => x.cachedGameObject.SetActive(false));
		}

		// Builds the preview before the fade-in, so the window appears with its model in place.
		UpdateSummonPreview();

		NHEventManager.Instance.CheckEvent(DataEvent.eTrigger.EnterStore);

		NHLevelTransaction.FadeIn();

		C2SModule.Parameter reqArg = new C2SModule.Parameter();

		C2SModule.Error reqError = null;
		C2SModule.Inapp.Restore(reqArg, out reqError);
	}

	public override void Refresh ()
	{
		if (uiLabelCrownPrices != null)
		{
			// Crown price labels follow isOnSale, showing sale prices after an OK in an effect
			// popup and normal prices otherwise.
			ZenriMex.eCDGroup[] gachaTypeTable = GetGachaTypeTable(!isOnSale ? eGachaType.CashNormal : eGachaType.CashSale);

			for (int i = 0, len = uiLabelCrownPrices.Length; i < len; ++i)
			{
				eCDGroup idx = gachaTypeTable[i];

				int productPay = 0;
				// productPay keeps 0 whenever GetGachaPay leaves it unset, so the label then shows
				// "0".
				TableData<TableINAPTable, DataINAPTable>.Instance.GetGachaPay(idx, out productPay);

				// "{0:N0}" gives a whole number with group separators, for example 12000 shows as
				// "12,000" under an English culture.
				uiLabelCrownPrices[i].text = NHCommonUtils.Fmt("{0:N0}", productPay);
			}
		}

		if (uiLabelFriendPrices != null)
		{
			ZenriMex.eCDGroup[] gachaTypeTable = GetGachaTypeTable(eGachaType.FriendPointNormal);

			for (int i = 0, len = uiLabelFriendPrices.Length; i < len; ++i)
			{
				eCDGroup idx = gachaTypeTable[i];

				int productPay = 0;
				TableData<TableINAPTable, DataINAPTable>.Instance.GetGachaPay(idx, out productPay);

				uiLabelFriendPrices[i].text = NHCommonUtils.Fmt("{0:N0}", productPay);
			}
		}
	}

	ZenriMex.eCDGroup[] GetGachaTypeTable(eGachaType type)
	{
		// The cast uses the enum's ordinal as the row index: CashNormal is row 0, CashSale row 1
		// and FriendPointNormal row 2.
		return gachaTypePackages[(int)type];
	}
}
