/*
 * Drives a NGUI window for reinforcing a summon card. The player picks one target card and up to
 * MAX_MATERIAL_COUNT material cards from a sibling NHWindow_SummonInv. Every pick is checked
 * through User.IsEnableReinforceSummons, and the bar, price and result level are then animated
 * toward the resulting exp by the ShowReinforceUp coroutine. NHUIHelper.TargetSummon holds the
 * chosen target across refreshes. prevPoint (goal exp) and currentPoint (animation start) are
 * shared by the add, remove, potion toggle and validation paths. OnReinforceFunc confirms with the
 * player, sends C2S_ReinforceSummons, plays the result animation, then rebuilds the window around
 * the updated target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using ZenriMex;

public class NHWindow_Summon_Reinforce : MonoBehaviour
{
	// constants
	private const int MAX_MATERIAL_COUNT = 10;

	/// <summary>
	/// Return code of User.IsEnableReinforceSummons that the checks here let through: ErrorDialog
	/// returns true for it, inventory icons are not dimmed for it, and only OnReinforceFunc stops
	/// on it, showing the not-enough-gold popup.
	/// </summary>
	private const int ERROR_INSUFFICIENCY_GOLD	= 99; // 이건 재화가 부족해도 계속 진행해야 한다...!
	/// <summary>
	/// Set only by ErrorDialog, when currentPoint exceeds the accumulated exp of the target's full
	/// reinforce level. ErrorDialog then returns false without a popup; InvIconClick shows the
	/// over-exp message, while OnReinforceFunc lets the request go ahead.
	/// </summary>
	private const int ERROR_FULL_VALUE			= 199; // 이건 재화가 부족해도 계속 진행해야 한다...!

	// variables in inspector 
	public GameObject	uiGoEventReinforcePointEvent;	// 강화 포인트 이벤트
	public GameObject	uiGoEventReinforceGoldEvent;	// 강화 골드 이벤트

	public GameObject	uiGoTargetSlot;
	public GameObject	uiGoTargetPrefab;
	private NHGUIItem_SummonIconLong	m_uiSummonIcon; // 강화될 카드 보여주는 부분

	public UIGrid		uiGridMaterialSlot;
	public GameObject	uiGoMaterialPrefab;
	private NHGUIItem_SummonIconLong[]	m_uiMaterialIcons; // 강화 재료로 쓰일 카드 보여주는 부분
	 
	public UILabel			uiLabName;	// 이름
	public GameObject[]		uiGoLevelOnOff; // 레벨 부분 온오프

	public UILabel			uiLabTargetEmpty;	// 강화 대상이 없을때 표시 온오프
	public UILabel			uiLabNowReinforceLevelSingle;	// 현재 강화치
	public UILabel			uiLabNowReinforceLv;	// 현재 강화치
	public UILabel			uiLabResultReinforceLv;	// 결과치
	public UILabel			uiLabFullReinforceLv;	// 최대 강화치

	public UISlider			uiSliderReinforceValue;	// 강화치 %
	public UILabel			uiLabRinforceValue;		// 강화량

	public UILabel			uiLabPrice;	// 가격

	public UIToggle			uiToggleUsePotion;
	public UILabel			uiLabUsePotionCount;
	public GameObject[]		uiGoUsePotionToggle; // 포션개수
	public GameObject		uiGoUsePotionZero; // 포션개수

	public UIButton			uiButtonRinforce; // 강화 버튼

	public NHWindow_SummonInv m_uiSummonInv;

	// member variables
	private int		materialWidth = 310;
	/// <summary>
	/// Mirrors the potion toggle and is passed to every validation and to the request; ReflashState
	/// resets it to false.
	/// </summary>
	private bool	bUsePotion = false;
	/// <summary>
	/// Goal exp of the target with the current materials; ShowReinforceUp animates the bar toward
	/// this value and rewrites it from the server-side calculation.
	/// </summary>
	private float	prevPoint = 0f;
	/// <summary>
	/// Start value for the next bar animation and the value ErrorDialog compares with the
	/// full-reinforce exp; the add paths set it to prevPoint before restarting the animation, so
	/// the bar moves on from the last goal.
	/// </summary>
	private float	currentPoint = 0f;

	/// <summary>
	/// Per material slot index, maps each child widget's instance ID to its first recorded depth,
	/// so the per-slot depth offset in OnAddMaterial is applied to the original depth and does not
	/// accumulate over repeated adds.
	/// </summary>
	private Dictionary<int, Dictionary<int, int>> m_matDepthDic = new Dictionary<int, Dictionary<int, int>>();

	// methods ----
	

	void	Awake()
	{
		if (uiButtonRinforce != null)
		{
			EventDelegate.Set(uiButtonRinforce.onClick, () => 
			{
				OnReinforceFunc();
			});
		}

		if (uiToggleUsePotion != null)
		{
			// Turning the potion on is accepted only when the user holds at least one
			// SummonPotion; otherwise both the flag and the toggle are forced back to false.
			EventDelegate.Add(uiToggleUsePotion.onChange, () => 
			{
				bUsePotion = uiToggleUsePotion.value;

				// 갯수 있을 경우에만 작동
				if (uiToggleUsePotion.value == true)
				{
					if (ArdorServer.MyUser.stackItem.GetCount(eStackItemType.SummonPotion) > 0)
					{
						// Starting the animation from the last goal makes the bar slide from the
						// previous result to the new potion-adjusted one.
						currentPoint = prevPoint;
					}
					else
					{
						bUsePotion = false;
						uiToggleUsePotion.value = false;
					}
				}

				if (m_uiSummonIcon != null &&
					m_uiSummonIcon.IsInstSummons)
				{
					// Stop before start so only one ShowReinforceUp runs at a time; this applies
					// only while a target is shown.
					StopCoroutine("ShowReinforceUp");
					StartCoroutine("ShowReinforceUp");
				}
			});
		}
	}

	void	OnEnable()
	{
	}

	void	OnTapFunc()
	{
		// Subscribes ReflashState to global events and rebuilds the whole window, including the
		// inventory (false). If a target is already stored in NHUIHelper, it is re-validated and
		// re-shown; a gold shortage does not block this.
		NHGlobalEvent.Add(ReflashState);
		ReflashState(false);

		if (NHUIHelper.TargetSummon != null)
		{
			int error = 0;
			if (!ErrorDialog(out error, NHUIHelper.TargetSummon) &&
				error != ERROR_INSUFFICIENCY_GOLD)
			{
				return;
			}
			OnAddTarget();
		}
	}

	void	OnDisable()
	{
		NHGlobalEvent.Remove(ReflashState);
	}

	/// <summary>
	/// Returns the window to its empty state. It stops the animation, shows the event markers,
	/// creates the target icon and the ten material icons on first use, hides them, clears every
	/// label, slider and potion display, hands callbacks to the inventory and resets the point
	/// fields. _onlyBody is passed through to SetInvenInfo.
	/// </summary>
	void	ReflashState(bool _onlyBody=true)
	{
		StopCoroutine("ShowReinforceUp");

		EventList eventList = ArdorServer.MyUser.evnetList;

		// 강화 포인트 이벤트
		if (uiGoEventReinforcePointEvent != null)
		{
			if (eventList.IsEventCheck(eEventType.ReinforcePoint))
				uiGoEventReinforcePointEvent.SetActive(true);
			else
				uiGoEventReinforcePointEvent.SetActive(false);
		}

		// 강화 골드 이벤트
		if (uiGoEventReinforceGoldEvent != null)
		{
			if (eventList.IsEventCheck(eEventType.ReinforcePrice))
				uiGoEventReinforceGoldEvent.SetActive(true);
			else
				uiGoEventReinforceGoldEvent.SetActive(false);
		}

		// Icons are created once and reused; later refreshes only clear and hide them.
		if (m_uiSummonIcon == null)
			m_uiSummonIcon = NGUITools.AddChild(uiGoTargetSlot, uiGoTargetPrefab).GetComponent<NHGUIItem_SummonIconLong>();

		m_uiSummonIcon.name = string.Format("Icon_Empty");
		m_uiSummonIcon.SetMode(NHGUIItem_SummonIconLong.eType.Info);
		m_uiSummonIcon.SetSummonInfo((_param)=>{}, eDeckType.End);
		m_uiSummonIcon.cachedGameObject.SetActive(false);

		if (m_uiMaterialIcons == null)
		{
			m_uiMaterialIcons = new NHGUIItem_SummonIconLong[MAX_MATERIAL_COUNT];
		}

		for(	int n = 0, end = MAX_MATERIAL_COUNT;
				n < end;
				++n )
		{
			if (m_uiMaterialIcons[n] == null)
			{
				m_uiMaterialIcons[n] = NGUITools.AddChild(uiGridMaterialSlot.gameObject, uiGoMaterialPrefab).GetComponent<NHGUIItem_SummonIconLong>();
				m_uiMaterialIcons[n].SetMode(NHGUIItem_SummonIconLong.eType.Info);
			}

			m_uiMaterialIcons[n].SetSummonInfo((_param) => { return; }, eDeckType.End);	
			m_uiMaterialIcons[n].cachedGameObject.SetActive(false);
		}

		Array.ForEach(uiGoLevelOnOff, (x) => { x.gameObject.SetActive(false); });

		if (uiLabTargetEmpty != null)	uiLabTargetEmpty.alpha = 1f;
		if (uiLabName != null) uiLabName.text = string.Empty;
		if (uiLabNowReinforceLevelSingle != null) uiLabNowReinforceLevelSingle.text = string.Empty;
		if (uiLabNowReinforceLv != null) uiLabNowReinforceLv.text = string.Empty;
		if (uiLabResultReinforceLv != null) uiLabResultReinforceLv.text = string.Empty;
		if (uiLabFullReinforceLv != null) uiLabFullReinforceLv.text = string.Empty;

		if (uiSliderReinforceValue != null)	uiSliderReinforceValue.value = 0f;
		if (uiLabRinforceValue != null) uiLabRinforceValue.text = string.Empty;
		if (uiLabPrice != null) uiLabPrice.text = "0";

		int itemCnt = ArdorServer.MyUser.stackItem.GetCount(eStackItemType.SummonPotion);

		if (uiToggleUsePotion != null)	uiToggleUsePotion.value = false;
		if (uiLabUsePotionCount != null) uiLabUsePotionCount.text = itemCnt.ToString();
		if (uiGoUsePotionZero != null) uiGoUsePotionZero.SetActive(itemCnt == 0);
		for (int n = 0, end = uiGoUsePotionToggle.Length; n < end; ++n)
			uiGoUsePotionToggle[n].SetActive(itemCnt > 0);

		// 인벤
		if (m_uiSummonInv == null)
		{
			// The inventory window is looked up once among the siblings under this object's parent
			// and then kept.
			m_uiSummonInv = transform.parent.GetComponentInChildren<NHWindow_SummonInv>();
		}

		if (m_uiSummonInv != null)
		{
			m_uiSummonInv.SetInvenInfo(
				_onlyBody,
				InvIconClick,
				OnInvIconSetFunc,
				OnInvIconSortFunc
				);
		}

		// Done after SetInvenInfo so the inventory callbacks run while the previous points are
		// still set; afterwards both animation endpoints start at zero.
		prevPoint = 0f;
		currentPoint = 0f;
		bUsePotion = false;
	}

	/// <summary>
	/// Inventory click handler; empty icons are ignored. If no target is shown, a detail-select
	/// popup lets the player confirm the card as target. Otherwise the card goes through the
	/// material confirmation coroutine.
	/// </summary>
	void	InvIconClick(NHGUIItem_SummonIconLong icon)
	{
		int error = 0;

		if (icon.IsInstSummons == false)
			return;

		if (!ErrorDialog(out error, icon.GetSummons) &&
			error != ERROR_INSUFFICIENCY_GOLD)
		{
			if (error == ERROR_FULL_VALUE)
			{
				NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_REINFORCE_OVEREXP));
			}
			return;
		}
		
		StopCoroutine("ShowReinforceUp");

		Summons			tSummon = icon.GetSummons;
		// NHUIHelper.choiceSummon is saved here and restored in the popup callback whatever the
		// reply, so the detail popup cannot leave it changed.
		Summons			temp = NHUIHelper.choiceSummon; // 백업

		if (m_uiSummonIcon.IsInstSummons == false)
		{
			// 타겟없으면 타겟으로
			NHGUIPopup<NHPopup_SummonDetailSelect>.Show(
				(reply) => {
					if (reply == PopupReply.Ok)
					{
						NHUIHelper.TargetSummon = tSummon;
						OnAddTarget();
					}
					NHUIHelper.choiceSummon = temp;
				}, tSummon, NHPopup_SummonDetailSelect.eMode.SummonReinforce_Inven);
		}
		else
		{
			// 강화카드 있으면 재료로 넣는 전제...
			StartCoroutine(OnAddMaterialCheck(tSummon));
		}
	}

	/// <summary>
	/// Asks for confirmation when the material is equipped or has a higher Rank than the target; a
	/// Cancel on either prompt drops the material. Both prompts are waited for modally, one after
	/// the other.
	/// </summary>
	IEnumerator		OnAddMaterialCheck(Summons _summon)
	{
		if (_summon.bEquiped)
		{
			yield return NHGUIPopup<NHPopup_YesNo>.ShowModal(
				TextLoader.Get(eCommon.GLOBAL_EQUIPSUMMON_NOTI),
				TextLoader.Get(eCommon.SUMMON_REINFORCE_ASKREADYTITLE));

			if (NHGUIPopup<NHPopup_YesNo>.lastReply == PopupReply.Cancel)
				yield break;
		}

		Summons target = m_uiSummonIcon.GetSummons;
		if (target != null &&
			target.Rank < _summon.Rank)
		{
			yield return NHGUIPopup<NHPopup_YesNo>.ShowModal(
				TextLoader.Get(eCommon.GLOBAL_UPPERSUMMON_NOTI),
				TextLoader.Get(eCommon.SUMMON_REINFORCE_ASKREADYTITLE));

			if (NHGUIPopup<NHPopup_YesNo>.lastReply == PopupReply.Cancel)
				yield break;
		}

		OnAddMaterial(_summon);
	}

	void	OnAddMaterial(Summons _summon)
	{
		// Uses the first empty slot; when all ten are filled the card is silently not added.
		int index = System.Array.FindIndex(m_uiMaterialIcons, 
			(x) => {return x.IsInstSummons == false;});
		if (index == -1)
			return;

		NHGUIItem_SummonIconLong find = m_uiMaterialIcons[index];

		find.SetSummonInfo(_summon, OnRemoveMaterial, eDeckType.End);
		find.ReflashState();
		find.DisableColor(false);
		find.cachedGameObject.SetActive(true);

		Array.ForEach(uiGoLevelOnOff, (x) => { x.gameObject.SetActive(false); });
		uiGoLevelOnOff[1].SetActive(true);

#region 서치Widget

		// 인덱서 구성에서 서치 속도 향상
		Dictionary<int, int> dic = null;
		UIWidget[] widgets = find.cachedGameObject.GetComponentsInChildren<UIWidget>(true);		
		// The depth table for this slot is built (or completed) when the slot has no entry or the
		// counts differ. Keys already present keep their first depth, so later adds reuse the
		// original values.
		if (m_matDepthDic.TryGetValue(index, out dic) == false ||
			m_matDepthDic.Count != widgets.Length)
		{
			if (dic == null)
				dic = new Dictionary<int, int>();

			// 처음 들어가는 위젯들을 짬통에 넣고
			for (int n = 0, end = widgets.Length; n < end; ++n)
			{
				if (dic.ContainsKey(widgets[n].GetInstanceID()) == false)
					dic.Add(widgets[n].GetInstanceID(), widgets[n].depth);
			}

			// 실제 사용할 인덱서에 등록
			if (m_matDepthDic.ContainsKey(index) == false)
				m_matDepthDic.Add(index, dic);
		}

		// 뎁스 보정
		for (int n = 0, end = widgets.Length; n < end; ++n)
		{
			// Each slot's widgets are shifted by 500 per slot index (slot 2 gets +1000), so later
			// slots draw above earlier ones where the compressed grid overlaps them.
			int findDepth = widgets[n].GetInstanceID();
			if (dic.ContainsKey(findDepth) == true)
				widgets[n].depth = dic[findDepth] + ( 500 * (index)) ;
		}

#endregion

		// 위젯 재정렬
		MaterialGridReposion();

		// 인벤에서제거
		m_uiSummonInv.OnRemoveItem(_summon);

		// 타겟의 경험치 갱신
		currentPoint = prevPoint;

		// 이펙트 출력
		StartCoroutine("ShowReinforceUp");
	}

	/// <summary>
	/// Shows NHUIHelper.TargetSummon as the target and removes it from the inventory list.
	/// prevPoint is set to the card's own ReinforcePoint and currentPoint to zero, and the bar is
	/// drawn at that value without animation. The result label defaults to level + 1.
	/// </summary>
	void	OnAddTarget()
	{
		if (NHUIHelper.TargetSummon == null)
			return;

		Summons tSummon = NHUIHelper.TargetSummon;
		DataSummons tableSummon = tSummon.tableData;

		prevPoint = tSummon.ReinforcePoint;
		currentPoint = 0f;

		if (uiLabTargetEmpty != null) uiLabTargetEmpty.alpha = 0f;
		if (uiLabName != null) uiLabName.text = tableSummon.GetStrName();
		int level = tSummon.ReinforceLevel;
		if (uiLabNowReinforceLevelSingle != null) uiLabNowReinforceLevelSingle.text = level.ToString();
		if (uiLabNowReinforceLv != null) uiLabNowReinforceLv.text = level.ToString();
		if (uiLabResultReinforceLv != null) uiLabResultReinforceLv.text = (level + 1).ToString();
		if (uiLabFullReinforceLv != null) uiLabFullReinforceLv.text = NHCommonUtils.Fmt("Max\n{0}", tSummon.fullReinforce.ToString());

		Array.ForEach(uiGoLevelOnOff, (x) => { x.gameObject.SetActive(false); });
		uiGoLevelOnOff[0].SetActive(true);

		m_uiSummonIcon.SetSummonInfo(tSummon, OnRemoveTatget, eDeckType.End);
		m_uiSummonIcon.ReflashState();
		m_uiSummonIcon.cachedGameObject.SetActive(true);

		m_uiSummonInv.OnRemoveItem(tSummon);

		// 타겟 경험치바와 강화치 갱신
		ReinforceBar(prevPoint);
	}
	
	/// <summary>
	/// Sends every filled material back to the inventory, then the target itself. It clears
	/// NHUIHelper.TargetSummon and calls ReflashState with its default true.
	/// </summary>
	void	OnRemoveTatget(NHGUIItem_SummonIconLong _icon)
	{
		Array.ForEach(m_uiMaterialIcons, (x) => 
		{
			if (x.IsInstSummons)
			{
				m_uiSummonInv.OnAddItem(x.GetSummons);
			}
			x.SetSummonInfo((_param) => { return; }, eDeckType.End);
			x.cachedGameObject.SetActive(false);
		});

		Summons m = m_uiSummonIcon.GetSummons;
		m_uiSummonIcon.SetSummonInfo((_param) => { return; }, eDeckType.End);
		m_uiSummonIcon.cachedGameObject.SetActive(false);

		m_uiSummonInv.OnAddItem(m);

		NHUIHelper.TargetSummon = null;

		ReflashState();
	}

	/// <summary>
	/// Always removes the last filled material slot, whichever icon raised the callback, and
	/// returns that card to the inventory. If no materials remain, the labels, price and bar revert
	/// to the target's own values. Otherwise the goal is recomputed from the remaining materials
	/// before the animation restarts.
	/// </summary>
	void	OnRemoveMaterial(NHGUIItem_SummonIconLong _icon)
	{
		NHGUIItem_SummonIconLong find;
		find = Array.FindLast(m_uiMaterialIcons,
			(x) => { return x.IsInstSummons == true; });

		if (find == null)
			return;

		Summons tSummon = find.GetSummons;
		find.SetSummonInfo(OnRemoveMaterial, eDeckType.End);
		find.cachedGameObject.SetActive(false);

		m_uiSummonInv.OnAddItem(tSummon);

		int index = System.Array.FindIndex(m_uiMaterialIcons,
			(x) => { return x.IsInstSummons == true; });

		if (index == -1)
		{
			int level = m_uiSummonIcon.GetSummons.ReinforceLevel;

			if (uiLabNowReinforceLevelSingle != null) uiLabNowReinforceLevelSingle.text = level.ToString();
			if (uiLabNowReinforceLv != null) uiLabNowReinforceLv.text = level.ToString();

			if (uiLabResultReinforceLv != null) uiLabResultReinforceLv.text = (level + 1).ToString();

			if (uiLabPrice != null) uiLabPrice.text = "0";
			Array.ForEach(uiGoLevelOnOff, (x) => { x.gameObject.SetActive(false); });

			uiGoLevelOnOff[0].SetActive(true);

			// 경험치바 리셋
			Summons targetSummon = m_uiSummonIcon.GetSummons;
			ReinforceBar(targetSummon.ReinforcePoint);
			prevPoint = targetSummon.ReinforcePoint;
			currentPoint = 0f;
		}
		else
		{
			// 경험치바 리셋
			User ServerUser = ArdorServer.MyUser;
			int Gold = 0;
			short goal = 0;
			Summons targetSummon = m_uiSummonIcon.GetSummons;

			List<ulong> matOID = new List<ulong>();
			NHGUIItem_SummonIconLong[] matUis
				= Array.FindAll(m_uiMaterialIcons, 
					(x) => { if(x.IsInstSummons == true) 
							{
								// Duplicate OIDs are skipped, so each card is counted once in the
								// check.
								if (matOID.Contains(x.GetSummons.OID) == false)
									matOID.Add(x.GetSummons.OID);

								return true;
							}
							return false;});

			ServerUser.IsEnableReinforceSummons(targetSummon.OID, matOID.ToArray(), out goal, out Gold, bUsePotion);

			MaterialGridReposion();
			prevPoint = goal;
		}

		StopCoroutine("ShowReinforceUp");
		StartCoroutine("ShowReinforceUp");
	}

	/// <summary>
	/// Validates the current selection, plus the optional extra card. With no target shown, icon is
	/// tested as a target without materials. With a target shown, icon is tested as one more
	/// material. It returns false with a popup for missing target/material or server codes 1–10 and
	/// others. It returns false without a popup for ERROR_FULL_VALUE, and true for no error or the
	/// gold shortage code.
	/// </summary>
	bool	ErrorDialog(out int error, Summons icon=null)
	{
		error = 0;
		User User = ArdorServer.MyUser;
		int Gold = 0;
		short diffEXP = 0;
				
		ulong tOID = 0;
		if (m_uiSummonIcon.IsInstSummons == false)
		{
			// 타겟없으면 선택연출인 경우가 있으므로 처리
			if (icon == null)
			{
				NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_REINFORCE_NOTSELECTTARGET));
				return false;
			}

			tOID = icon.OID;
			error = User.IsEnableReinforceSummons(tOID, new ulong[0], out diffEXP, out Gold, bUsePotion);
		}
		else
		{
			tOID = m_uiSummonIcon.GetSummons.OID;
			NHGUIItem_SummonIconLong[] finds = 
				Array.FindAll(m_uiMaterialIcons, (x) => { return x.IsInstSummons == true;});

			List<ulong> matOID = new List<ulong>();
			Array.ForEach(finds, (x) => { matOID.Add(x.GetSummons.OID); });
			 
			// 체크중인 아이콘이 없으면에러처리
			if (icon != null)
			{
				matOID.Add(icon.OID);
			}

			if (matOID.Count == 0)
			{
				NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_REINFORCE_NOTSELECTMATERIAL));
				return false;
			}

			error = User.IsEnableReinforceSummons(tOID, matOID.ToArray(), out diffEXP, out Gold, bUsePotion);
		}

		// 맥스일때 추가수칙 검사
		if (m_uiSummonIcon.IsInstSummons == true)
		{
			Summons target = m_uiSummonIcon.GetSummons;

			// The full-value check runs after the server check and overrides its code whenever the
			// animated currentPoint has passed the total exp of the full reinforce level.
			float maxCurrentPoint
				 = TableData<TableReinforce, DataReinforce>.Instance.GetAccumulationExp(target.Rank, target.fullReinforce);
	
			if (currentPoint > maxCurrentPoint)
			{
				error = ERROR_FULL_VALUE;
				return false;
			}
		}

		// Codes 1 to 10 have their own failure texts; any other positive code shows the generic
		// text with the number appended.
		if (error > 0 &&
			error != ERROR_INSUFFICIENCY_GOLD)
		{
			switch (error)
			{
			case 1: NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_REINFORCE_FAIL1)); break;
			case 2: NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_REINFORCE_FAIL2)); break;
			case 3: NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_REINFORCE_FAIL3)); break;
			case 4: NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_REINFORCE_FAIL4)); break;
			case 5: NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_REINFORCE_FAIL5)); break;
			case 6: NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_REINFORCE_FAIL6)); break;
			case 7: NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_REINFORCE_FAIL7)); break;
			case 8: NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_REINFORCE_FAIL8)); break;
			case 9: NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_REINFORCE_FAIL9)); break;
			case 10: NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_REINFORCE_FAIL10)); break;
			default : 
				NHGUIPopup<NHPopup_SimpleMessage>.Show(string.Format("{0} Error Code {1}", TextLoader.Get(eCommon.SUMMON_REINFORCE_FAILNOTCAUSE), error));
				break;
			}

			return false;
		}

		return true;
	}

	/// <summary>
	/// Draws the bar for an exp value. The table gives the accumulation bounds around _value for
	/// the target's Rank. Example: with bounds 100 and 250 and _value 180, the label reads "(80 /
	/// 150)" and the slider is about 0.53. A value of zero or less clears both. A value past the
	/// full-reinforce exp shows "Max" and a full slider.
	/// </summary>
	void	ReinforceBar(float _value=0f)
	{
		if (_value <= 0f)
		{
			uiLabRinforceValue.text = string.Empty;
			uiSliderReinforceValue.value = 0f;
			return;
		}

		User ServerUser = ArdorServer.MyUser;
		Summons target = m_uiSummonIcon.GetSummons;

		// 현재 레벨
		int LoopSum = TableData<TableReinforce, DataReinforce>.Instance.GetFindAccumulationExp(m_uiSummonIcon.GetSummons.Rank,
			(x) => { return x > _value; }
		);

		int LoopLowSum = TableData<TableReinforce, DataReinforce>.Instance.GetFindAccumulationExp(m_uiSummonIcon.GetSummons.Rank,
			(x) => { return x <= _value; }, true
		);

		// 풀경험치
		float ratio = TableData<TableReinforce, DataReinforce>.Instance.GetAccumulationExp(target.Rank, target.fullReinforce);

		float transRange = LoopSum - LoopLowSum;
		float currentRange = _value - LoopLowSum;

		// 강화치 갱신 레벨 갱신시 특별히 소수 표시
		if (uiLabRinforceValue != null) uiLabRinforceValue.text 
			= (ratio >= _value) ?
			  NHCommonUtils.Fmt("({0} / {1})", Mathf.CeilToInt(currentRange), (int)transRange)
			  : "Max";

		// 진행바
		if (uiSliderReinforceValue != null) uiSliderReinforceValue.value 
			= (ratio >= _value) ?
				currentRange / transRange
				: 1f;
	}

	/// <summary>
	/// Lays out the filled material slots. Up to three use one icon width per cell. Beyond that,
	/// the cells shrink so all icons fit in materialWidth. Example: five icons 100 wide give ratio
	/// 310/500 = 0.62 and cells 62 wide.
	/// </summary>
	void	MaterialGridReposion()
	{
		int		width = 0;
		int		iconWidth = 0;
		int		iconCount = 0;
		NHGUIItem_SummonIconLong[] finds 
			= Array.FindAll(m_uiMaterialIcons, 
				(x) => { return x.IsInstSummons == true; });

		if (finds == null)
			return;

		Array.ForEach(finds, 
			(x) => 
		{ 
			++iconCount; 
			iconWidth += x.cachedWidget.width;
			width = x.cachedWidget.width;
		});

		// 3을 넘어가면 카드 자르기
		if (iconCount <= 3)
		{
			uiGridMaterialSlot.cellWidth = width;
		}
		else
		{
			float ratio = (float)materialWidth / (width * finds.Length);	
			float cellwidth = (float)width * ratio;
			uiGridMaterialSlot.cellWidth = cellwidth;
		}

		uiGridMaterialSlot.Reposition();
	}

#region 소팅컨테이너

	List<NHGUIItem_SummonIconLong>	OnInvIconSortFunc(List<NHGUIItem_SummonIconLong> list)
	{
		NHGUIItem_SummonIconLong.OnIconSortReinforce(ref list, this.m_uiSummonIcon, this.m_uiMaterialIcons);
		return list;
	}

	/// <summary>
	/// Dims inventory icons that would fail validation (ignoring the gold shortage code). Without a
	/// target, the icon is tested as a target with no materials. With a target, it is tested as an
	/// extra material alongside every filled slot. The potion is not counted here.
	/// </summary>
	void	OnInvIconSetFunc(NHGUIItem_SummonIconLong icon)
	{
		icon.DisableColor(false);

		if (icon == null ||
			icon.IsInstSummons == false)
			return;

		User ServerUser = ArdorServer.MyUser;
		int Gold = 0;
		short goal = 0;
		if (m_uiSummonIcon.IsInstSummons == false)
		{
			Summons target = icon.GetSummons;
			byte err = ServerUser.IsEnableReinforceSummons(target.OID, new ulong[0], out goal, out Gold, false);
			if (err > 0 &&
				err != ERROR_INSUFFICIENCY_GOLD )
			{
				icon.DisableColor(true);
			}
		}
		else
		{
			List<ulong> matarial = new List<ulong>();
			
			Array.ForEach(m_uiMaterialIcons, 
				(x) => {if(x.GetSummons != null){matarial.Add(x.GetSummons.OID);}});

			ulong targetSummonOID = m_uiSummonIcon.GetSummons.OID;
			matarial.Add(icon.GetSummons.OID);
			byte err = ServerUser.IsEnableReinforceSummons(targetSummonOID, matarial.ToArray(), out goal, out Gold, false);
			if (err > 0 &&
				err != ERROR_INSUFFICIENCY_GOLD )
			{
				icon.DisableColor(true);
			}
		}
	}
#endregion


	void	OnIconClear()
	{
		m_uiSummonIcon.SetSummonInfo(null, eDeckType.End);
		m_uiSummonIcon.cachedGameObject.SetActive(false);

		Array.ForEach(m_uiMaterialIcons, 
			(x) => 
			{
				x.SetSummonInfo(null, eDeckType.End);
				x.cachedGameObject.SetActive(false);
			});
	}

	/// <summary>
	/// Material full-value errors still pass, but a gold shortage stops here with its own popup.
	/// The OIDs, kind IDs and transforms are collected before the confirmation popup, because the
	/// success handler clears the icons.
	/// </summary>
	void	OnReinforceFunc()
	{
		int error = 0;

		// 강화가능인지 채크
		if (!ErrorDialog(out error) && 
			error != ERROR_INSUFFICIENCY_GOLD &&
			error != ERROR_FULL_VALUE)
		{
			return;
		}

		if (error == ERROR_INSUFFICIENCY_GOLD)
		{
			NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.GLOBAL_NOTENOUGHT_GOLD));
			// 골드가 없는 컨텐츠 접근을 막기 위법
			return;
		}

		ulong tOID = m_uiSummonIcon.GetSummons.OID;
		int tKindID = m_uiSummonIcon.GetSummons.KindID;

		List<int>		matID = new List<int>();
		List<ulong>		matOID = new List<ulong>();
		List<Transform> matTrans = new List<Transform>();

		Array.ForEach(m_uiMaterialIcons, 
			(x) => 
		{
			if (x.IsInstSummons == true)
			{
				matID.Add(x.GetSummons.KindID);
				matOID.Add(x.GetSummons.OID);

				matTrans.Add(x.cachedTransform);
			}
		});
		
		// 카드 강화 연출 만드시~
		NHGUIPopup<NHPopup_YesNo>.Show(
			(reply) => 
			{
				if (reply != PopupReply.Ok)
					return;

				StopCoroutine("ShowReinforceUp");

				// The potion flag goes to the server as a byte (0 or 1).
				NHNet.Request(
					"C2S_ReinforceSummons", 
					tOID, 
					matOID.ToArray(), Convert.ToByte(bUsePotion), false)
					.OnReceived(
					(SRFCID, parammters) => 
					{ 
						// On success the icons are cleared at once and the reinforce animation
						// popup is given the saved transforms and kinds; the window is rebuilt
						// only when that popup's callback runs.
						if (SRFCID == S2CMethodPacketID._S2C_ReinforceSummons)
						{
							OnIconClear();

							NHAsyncServerCaller.Params_S2C_ReinforceSummons args = parammters as NHAsyncServerCaller.Params_S2C_ReinforceSummons;

						NHGUIPopup<NHPopup_SummonReinforceAnim>.Show(
							(popup) => 
						{
							// The target is found again by the OID the server returned, and is put
							// back as target only if it still passes ErrorDialog.
							Summons icon = ArdorServer.MyUser.SummonInven.FindSummons(args.TargetSummonsOID);
							ReflashState(false);

							if (!ErrorDialog(out error, icon) &&
								error != ERROR_INSUFFICIENCY_GOLD)
							{
								NHUIHelper.TargetSummon = null;
							}
							else
							{
								NHUIHelper.TargetSummon = icon;
								OnAddTarget();
							}

							ArdorServer.MyUser.UpdateAllCharacterStats();
						},
						m_uiSummonIcon.transform
							, tKindID
							, matTrans.ToArray()
							, matID.ToArray()
							
							, args.TargetSummonsOID
							);

							// Both the success packet and an error-code packet end the wait; any
							// other packet keeps waiting.
							return NHNet.eWait.Stop;
						}
						else if (SRFCID == S2CMethodPacketID._S2C_ErrCode)
						{
							// 에러코드 검출 리퀘스트로 넘어감....함수 공백해제
							return NHNet.eWait.Stop;
						}

						return NHNet.eWait.Continue;
					});
			},
			TextLoader.Get(eCommon.SUMMON_REINFORCE_ASKREADY),
			TextLoader.Get(eCommon.SUMMON_REINFORCE_ASKREADYTITLE));
	}

	/// <summary>
	/// Recomputes the goal exp and gold cost for the target plus all materials. It updates the
	/// price, colored red when the user's gold is at or below the cost, and the result level. It
	/// then tweens the bar from the previous currentPoint to the new goal over 1.5 seconds. It
	/// exits early with no target or no materials.
	/// </summary>
	IEnumerator	ShowReinforceUp()
	{
		Summons tSummon = m_uiSummonIcon.GetSummons;
		if (tSummon == null)
			yield break;

		// 업데이트를 통한 [ICON 진행도 + 시스템 강화치]

		List<ulong> matarial = new List<ulong>();
		Array.ForEach(m_uiMaterialIcons, 
			(x) => {if(x.GetSummons != null){matarial.Add(x.GetSummons.OID);}});
		 
		if (matarial.Count == 0)
			yield break;

		User ServerUser = ArdorServer.MyUser;
		float timeConst = 1.5f;
		float timeVal = 0f;
		int Gold = 0;
		short goal = 0;
		int error = ServerUser.IsEnableReinforceSummons(tSummon.OID, matarial.ToArray(), out goal, out Gold, bUsePotion);
		float fullexp = TableData<TableReinforce, DataReinforce>.Instance.GetAccumulationExp(tSummon.Rank, tSummon.fullReinforce);
		// The value returned in goal becomes both prevPoint and the end point of the tween.
		prevPoint = goal;
		
		if (uiLabPrice != null) uiLabPrice.text = 
				(ServerUser.Gold <= Gold) ? 
				  NHCommonUtils.Fmt("[FF0000]{0}[-]", string.Format("{0:n0}", Gold)) 
				: string.Format("{0:n0}", Gold);

		if (uiLabResultReinforceLv != null)
		{
			// If the table grade for the goal is not above the current level, the result label
			// still shows the current level + 1.
			int currLv = m_uiSummonIcon.GetSummons.ReinforceLevel;
			int nextLv = TableData<TableReinforce, DataReinforce>.Instance.GetAccumulateExpCalcGrade(tSummon.Rank, goal);

			// 다이얼로그 첫 진입에서 지나가는 연산
			if (currLv >= nextLv)
			{
				uiLabResultReinforceLv.text = (currLv + 1).ToString();
			}
			else
			{
				uiLabResultReinforceLv.text = nextLv.ToString();
			}
		}

		// 경험치 보상 바 처리
		float exp = 0f;
		// The old currentPoint is kept as the tween start before currentPoint is moved to the new
		// goal.
		float expPrev = currentPoint;

		currentPoint = prevPoint;

		do
		{
			timeVal += Time.deltaTime;

			// The loop ends only through this break, once the elapsed time passes timeConst; the
			// bar is then drawn exactly at the goal.
			if (timeVal > timeConst)
			{
				timeVal = -1;
				ReinforceBar(prevPoint);
				break;
			}

			// Example: tweening from 100 to 250, after 0.75 s of 1.5 s the bar shows 175.
			exp = Mathf.Lerp(expPrev, (prevPoint), timeVal / timeConst);	
			ReinforceBar(exp);

			yield return null;
		}
		while (timeConst != -1f);

		yield break;
	}
}
