/*
 * Runs a window that raises a summon's skill by choosing one target summon and up to ten material
 * summons from a sibling inventory window. Inventory clicks go through ErrorDialog, which asks
 * MyUser.IsEnableSkillUp whether the pairing is allowed. They then either fill the target slot
 * after a confirm popup or fill the next material slot after optional warnings. Each change stores
 * the projected skill points in prevPoint, and the ShowSkillUp coroutine animates the bar from
 * currentPoint toward them. NHUIHelper.TargetSummon, bUsePotion and the two point fields are
 * shared across these handlers. The confirm button sends C2S_SkillUp and, after the reply
 * animation, resets the window and reselects the upgraded summon.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NHWindow_Summon_SkillReinforce : MonoBehaviour
{
	public GameObject uiGoEventMark;
	public GameObject uiGoTargetSlot;
	public GameObject uiGoTargetPrefab;
	/// <summary>
	/// Target slot icon, created lazily in ReflashState. Whether it holds a summon (IsInstSummons)
	/// decides whether an inventory click picks a target or adds a material.
	/// </summary>
	private NHGUIItem_SummonIconLong m_uiSummonIcon;

	public UIGrid uiGridMaterialSlot;
	public GameObject uiGoMaterialPrefab;
	/// <summary>
	/// Fixed set of MAX_MATERIAL_COUNT slot icons, created once and reused. Slots fill from the
	/// lowest free index and empty from the highest filled one, so filled slots stay contiguous
	/// from index 0.
	/// </summary>
	private NHGUIItem_SummonIconLong[] m_uiMaterialIcons;

	public UILabel uiLabName;
	/// <summary>
	/// Level indicator states: index 0 is shown with a target only, index 1 once a material is
	/// added, and all are hidden on refresh.
	/// </summary>
	public GameObject[] uiGoLevelOnOff;

	public UILabel uiLabSkillName;
	public UILabel uiLabTargetEmpty;
	public UILabel uiLabNowSkillLevelSingle;
	public UILabel uiLabNowSkillLv;
	public UILabel uiLabResultSkillLv;
	public UILabel uiLabFullSkillLv;
	public UISlider uiSliderSkillValue;
	public UILabel uiLabSkillValue;
	public UILabel uiLabPrice;

	public UIToggle uiToggleUsePotion;
	public UILabel uiLabUsePotionCount;
	public GameObject[] uiGoUsePotionToggle;
	public GameObject uiGoUsePotionZero;

	const int MAX_MATERIAL_COUNT = 10;

	/// <summary>
	/// Compared against IsEnableSkillUp results. 99 does not block selecting summons; it only stops
	/// the final request with a not-enough-gold message. 199 is set locally by ErrorDialog, not
	/// returned by IsEnableSkillUp.
	/// </summary>
	const int ERROR_INSUFFICIENCY_GOLD = 99;
	const int ERROR_FULL_VALUE = 199;

	public UIButton uiButtonSkillRinforce;
	public NHWindow_SummonInv m_uiSummonInv;

	/// <summary>
	/// Total width, in grid units, that more than three material icons are squeezed into by
	/// MaterialGridReposion.
	/// </summary>
	int materialWidth = 310;

	/// <summary>
	/// Per material slot index, maps each child widget's instance ID to its base depth, so the
	/// per-slot depth offset is always added to the original value.
	/// </summary>
	Dictionary<int, Dictionary<int, int>> m_matDepthDic = new Dictionary<int, Dictionary<int, int>>();
	/// <summary>
	/// Mirrors the potion toggle and is passed to IsEnableSkillUp and to the skill-up request.
	/// </summary>
	bool bUsePotion = false;
	/// <summary>
	/// Projected skill points for the current selection, or the target's own points when no
	/// material is chosen.
	/// </summary>
	float prevPoint = 0;
	/// <summary>
	/// Point the bar animation starts from; ErrorDialog also compares it with the target's maximum.
	/// </summary>
	float currentPoint = 0;

	void Awake()
	{
		// EventDelegate.Set replaces any existing click handlers, while the toggle below uses Add
		// and keeps existing ones.
		if (uiButtonSkillRinforce != null)
			EventDelegate.Set(uiButtonSkillRinforce.onClick, delegate ()
				{
					OnSkillUpFunc();
				});

		if (uiToggleUsePotion != null)
		{
			EventDelegate.Add(uiToggleUsePotion.onChange, delegate ()
				{
					bUsePotion = uiToggleUsePotion.value;

					// Turning the toggle on without owning a potion switches it straight back off.
					// With a potion, the bar restarts from the last projected point.
					if(uiToggleUsePotion.value)
					{
						if(ZenriMex.ArdorServer.MyUser.stackItem.GetCount(ZenriMex.eStackItemType.SkillPotion) > 0)
						{
							currentPoint = prevPoint;
						}
						else
						{
							bUsePotion = false;
							uiToggleUsePotion.value = false;
						}
					}

					if (m_uiSummonIcon != null)
					{
						// The preview is recomputed only when a target is set; ShowSkillUp also
						// exits early when no material is chosen.
						if (m_uiSummonIcon.IsInstSummons == true)
						{
							// Started and stopped by name, because Unity's StopCoroutine(string)
							// only stops coroutines that were started by name.
							StopCoroutine("ShowSkillUp");
							StartCoroutine("ShowSkillUp");
						}
					}
				});
		}
	}

	void OnEnable()
	{

	}

	void OnTapFunc()
	{
		// Subscribes the refresh to the global event; OnDisable removes the same handler.
		NHGlobalEvent.Add(ReflashState);

		ReflashState(false);

		if (NHUIHelper.TargetSummon != null)
		{
			int error = 0;
			// Continues when the check passes or fails only for lack of gold; any other failure
			// has already shown its popup.
			if (false == ErrorDialog(out error, NHUIHelper.TargetSummon))
				if (error != ERROR_INSUFFICIENCY_GOLD)
					return;

			OnAddTarget();
		}
	}

	void OnDisable()
	{
		NHGlobalEvent.Remove(ReflashState);
	}

	void ReflashState(bool _onlyBody = true)
	{
		// Stops the bar animation first so it cannot overwrite the reset slider and labels.
		StopCoroutine("ShowSkillUp");

		if (uiGoEventMark != null)
		{
			uiGoEventMark.SetActive(false);
		}

		if (m_uiSummonIcon == null)
		{
			m_uiSummonIcon = NGUITools.AddChild(uiGoTargetSlot, uiGoTargetPrefab).GetComponent<NHGUIItem_SummonIconLong>();
		}

		m_uiSummonIcon.SetSummonInfo((NHGUIItem_SummonIconLong param)=>{});
		m_uiSummonIcon.SetMode(NHGUIItem_SummonIconLong.eType.Info);
		m_uiSummonIcon.cachedGameObject.SetActive(false);

		if (m_uiMaterialIcons == null)
		{
			m_uiMaterialIcons = new NHGUIItem_SummonIconLong[MAX_MATERIAL_COUNT];
		}
		for(int i = 0; i < MAX_MATERIAL_COUNT; ++i)
		{
			if (m_uiMaterialIcons[i] == null)
			{
				m_uiMaterialIcons[i] = NGUITools.AddChild(uiGridMaterialSlot.gameObject, uiGoMaterialPrefab).GetComponent<NHGUIItem_SummonIconLong>();
				// Initial placement 50 units per slot, for example slot 3 at x=150;
				// MaterialGridReposion lays the grid out again once materials are added.
				m_uiMaterialIcons[i].transform.localPosition = new Vector3((50.0f*i), 0, 0);
				m_uiMaterialIcons[i].SetMode(NHGUIItem_SummonIconLong.eType.Info);
			}
			m_uiMaterialIcons[i].SetSummonInfo((NHGUIItem_SummonIconLong param) => { });
			m_uiMaterialIcons[i].cachedGameObject.SetActive(false);
		}

		Array.ForEach(uiGoLevelOnOff, x =>
				{
					x.gameObject.SetActive(false);
				});

		if (uiLabTargetEmpty != null)
		{
			uiLabTargetEmpty.alpha = 1;
		}

		if (uiLabName != null)
		{
			uiLabName.text = string.Empty;
		}
		if (uiLabNowSkillLevelSingle != null)
		{
			uiLabNowSkillLevelSingle.text = string.Empty;
		}
		if (uiLabNowSkillLv != null)
		{
			uiLabNowSkillLv.text = string.Empty;
		}
		if (uiLabResultSkillLv != null)
		{
			uiLabResultSkillLv.text = string.Empty;
		}

		if (uiLabFullSkillLv != null)
		{
			uiLabFullSkillLv.text = string.Empty;
		}
		if (uiSliderSkillValue != null)
		{
			uiSliderSkillValue.value = 0;
		}
		if (uiLabSkillValue != null)
		{
			uiLabSkillValue.text = string.Empty;
		}
		if (uiLabPrice != null)
		{
			uiLabPrice.text = "0";
		}

		// The potion count is read once here and drives the count label, the zero marker and the
		// toggle objects.
		int stackCount = ZenriMex.ArdorServer.MyUser.stackItem.GetCount(ZenriMex.eStackItemType.SkillPotion);

		if(uiToggleUsePotion != null)
			uiToggleUsePotion.value = false;
		if(uiLabUsePotionCount != null)
			uiLabUsePotionCount.text = stackCount.ToString();
		if (uiGoUsePotionZero != null)
			uiGoUsePotionZero.SetActive(stackCount == 0);

		for(int i = 0, iCnt = uiGoUsePotionToggle.Length ; i < iCnt  ; ++i)
		{
			uiGoUsePotionToggle[i].SetActive(stackCount > 0);
		}

		if (m_uiSummonInv == null)
		{
			// The inventory window is looked up among the children of this window's parent and
			// cached.
			m_uiSummonInv = transform.parent.GetComponentInChildren<NHWindow_SummonInv>();
		}

		if (m_uiSummonInv != null)
		{
			// Hands the inventory its click, disable-tint and sort callbacks; _onlyBody is
			// forwarded as given.
			m_uiSummonInv.SetInvenInfo(_onlyBody, InvIconClick, SetIconDisable, OnInvIconSortFunc);
		}

		// Clears projected points and the potion flag so the next selection starts from nothing.
		prevPoint = 0;
		currentPoint = 0;

		bUsePotion = false;
	}

	void InvIconClick(NHGUIItem_SummonIconLong icon)
	{
		int error = 0;
		if (icon.IsInstSummons == false)
		{
			return;
		}
		else if (false == ErrorDialog(out error, icon.GetSummons))
		{
			if(error != ERROR_INSUFFICIENCY_GOLD)
			{
				if (error == ERROR_FULL_VALUE)
				{
					NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_SKILLREINFORCE_OVEREXP));
				}

				return;
			}
		}

		StopCoroutine("ShowSkillUp");

		ZenriMex.Summons tSummon = icon.GetSummons;
		// choiceSummon is saved here and restored after the detail popup closes, whatever the
		// reply.
		ZenriMex.Summons temp = NHUIHelper.choiceSummon;
		if (m_uiSummonIcon.IsInstSummons == false)
		{
			NHGUIPopup<NHPopup_SummonDetailSelect>.Show((reply) =>
			{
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
			StartCoroutine(OnAddMaterialCheck(tSummon));
		}
	}

	IEnumerator OnAddMaterialCheck( ZenriMex.Summons _summon )
	{
		// An equipped material, then a material ranked above the target, each ask for
		// confirmation. Cancel on either stops before the slot is filled.
		if (_summon.bEquiped == true)
		{
			yield return NHGUIPopup<NHPopup_YesNo>.ShowModal(TextLoader.Get(eCommon.GLOBAL_EQUIPSUMMON_NOTI), TextLoader.Get(eCommon.SUMMON_SKILLREINFORCE_ASKREADYTITLE));
			if (NHGUIPopup<NHPopup_YesNo>.lastReply == PopupReply.Cancel)
			{
				yield break;
			}
		}

		ZenriMex.Summons target = m_uiSummonIcon.GetSummons;
		if (target != null && target.Rank < _summon.Rank)
		{
			yield return NHGUIPopup<NHPopup_YesNo>.ShowModal(TextLoader.Get(eCommon.GLOBAL_UPPERSUMMON_NOTI), TextLoader.Get(eCommon.SUMMON_SKILLREINFORCE_ASKREADYTITLE));
			if (NHGUIPopup<NHPopup_YesNo>.lastReply == PopupReply.Cancel)
			{
				yield break;
			}
		}

		OnAddMaterial(_summon);
	}

	void OnAddMaterial(ZenriMex.Summons _summon)
	{
		// Takes the first empty slot; with all ten filled the call does nothing.
		int iIndex = System.Array.FindIndex(m_uiMaterialIcons, x => x.IsInstSummons == false);
		if (iIndex == -1)
			return;

		NHGUIItem_SummonIconLong icon = m_uiMaterialIcons[iIndex];

		icon.SetSummonInfo(_summon, OnRemoveMaterial);
		icon.ReflashState(true);
		icon.DisableColor(false);
		icon.cachedGameObject.SetActive(true);

		Array.ForEach(uiGoLevelOnOff, x =>
		{
			x.gameObject.SetActive(false);
		});

		uiGoLevelOnOff[1].SetActive(true);

		// 종속 되어있는 오브젝트 depth 잡기.
		Dictionary<int, int> dic = null;
		UIWidget[] widgetArray = icon.cachedGameObject.GetComponentsInChildren<UIWidget>(true);
		// Base depths are cached per slot the first time it is used, so later additions reuse the
		// stored originals.
		if (m_matDepthDic.TryGetValue(iIndex, out dic) == false || m_matDepthDic.Count != widgetArray.Length)
		{
			if (dic == null)
			{
				dic = new Dictionary<int, int>();
			}

			for (int i = 0, iCnt = widgetArray.Length; i < iCnt; ++i)
			{
				if (dic.ContainsKey(widgetArray[i].GetInstanceID()) == false)
				{
					dic.Add(widgetArray[i].GetInstanceID(), widgetArray[i].depth);
				}
			}

			if (m_matDepthDic.ContainsKey(iIndex) == false)
			{
				m_matDepthDic.Add(iIndex, dic);
			}
		}

		for (int i = 0, iCnt = widgetArray.Length; i < iCnt; ++i)
		{
			int instance = widgetArray[i].GetInstanceID();
			if (dic.ContainsKey(instance))
			{
				// Adds 500 per slot index, for example slot 2 adds 1000, so later materials draw
				// above earlier ones without overlapping depth ranges.
				widgetArray[i].depth = dic[instance] + (5*100) * iIndex;
			}
		}

		MaterialGridReposion();

		// The chosen summon leaves the inventory list while it sits in a slot; the remove handlers
		// add it back.
		m_uiSummonInv.OnRemoveItem(_summon);

		// The bar animates from the previous projection toward the new one computed in
		// ShowSkillUp.
		currentPoint = prevPoint;
		StartCoroutine("ShowSkillUp");
	}

	void OnAddTarget()
	{
		if (NHUIHelper.TargetSummon == null)
		{
			return;
		}

		ZenriMex.Summons targetSummons = NHUIHelper.TargetSummon;

		// With no materials yet, the projection equals the target's current points and the
		// animation start is reset.
		prevPoint = targetSummons.skillLevelPoint;
		currentPoint = 0;

		if (uiLabName != null)
		{
			uiLabName.text = targetSummons.tableData.GetStrSkillName();
		}

		if (uiLabTargetEmpty != null)
		{
			uiLabTargetEmpty.alpha = 0;
		}

		// The skill level is derived from accumulated points through the skill-up level table.
		int nSkilllvOld = TableData<TableSkillUpLevel, DataSkillUpLevel>.Instance.GetSkillLevelByExp(targetSummons.skillLevelPoint);

		if (uiLabNowSkillLevelSingle != null)
		{
			uiLabNowSkillLevelSingle.text = nSkilllvOld.ToString();
		}

		if (uiLabNowSkillLv != null)
		{
			uiLabNowSkillLv.text = nSkilllvOld.ToString();
		}
		if (uiLabResultSkillLv != null)
		{
			// Before any material, the result label simply shows the next level.
			uiLabResultSkillLv.text = (nSkilllvOld+1).ToString();
		}
		
		if (uiLabFullSkillLv != null)
		{
			uiLabFullSkillLv.text = NHCommonUtils.Fmt("Max\n{0}", targetSummons.fullSkillLv);
		}

		Array.ForEach(uiGoLevelOnOff, x =>
		{
			x.gameObject.SetActive(false);
		});

		uiGoLevelOnOff[0].SetActive(true);

		m_uiSummonIcon.SetSummonInfo(targetSummons, OnRemoveTatget);
		m_uiSummonIcon.ReflashState(true);
		m_uiSummonIcon.cachedGameObject.SetActive(true);

		m_uiSummonInv.OnRemoveItem(targetSummons);

		// Draws the bar for the target's current points without animation.
		SkillBar(prevPoint);
	}

	private void OnRemoveTatget(NHGUIItem_SummonIconLong _icon)
	{
		// 타겟 제거시 재료도 함꼐 제거.
		Array.ForEach(m_uiMaterialIcons, x =>
			{
				if (x.IsInstSummons == true)
				{
					m_uiSummonInv.OnAddItem(x.GetSummons);
				}
				x.SetSummonInfo((NHGUIItem_SummonIconLong param) => { });
				x.cachedGameObject.SetActive(false);
			});

		// 타겟 제거.
		ZenriMex.Summons summon = m_uiSummonIcon.GetSummons;
		m_uiSummonIcon.SetSummonInfo((NHGUIItem_SummonIconLong param) => { });
		m_uiSummonIcon.cachedGameObject.SetActive(false);
		m_uiSummonInv.OnAddItem(summon);

		NHUIHelper.TargetSummon = null;
		ReflashState(true);
	}

	private void OnRemoveMaterial(NHGUIItem_SummonIconLong _icon)
	{
		// Always removes the highest-index filled slot, which keeps the filled slots contiguous
		// for OnAddMaterial.
		NHGUIItem_SummonIconLong removeIcon = Array.FindLast(m_uiMaterialIcons, x => x.IsInstSummons == true);

		if (removeIcon == null)
			return;

		ZenriMex.Summons removeSummon = removeIcon.GetSummons;

		removeIcon.SetSummonInfo(OnRemoveMaterial);
		removeIcon.cachedGameObject.SetActive(false);

		m_uiSummonInv.OnAddItem(removeSummon);

		int iIndex = System.Array.FindIndex(m_uiMaterialIcons, x=>x.IsInstSummons == true);

		// 제거 후 재료가 비어있다면
		if (iIndex == -1)
		{
			if (uiLabPrice != null)
			{
				uiLabPrice.text = "0";
			}

			int skillLevType = TableData<TableSkillUpLevel, DataSkillUpLevel>.Instance.GetSkillLevelByExp(m_uiSummonIcon.GetSummons.skillLevelPoint);
			if (uiLabNowSkillLevelSingle != null)
			{
				uiLabNowSkillLevelSingle.text = skillLevType.ToString();
			}
			if (uiLabNowSkillLv != null)
			{
				uiLabNowSkillLv.text = skillLevType.ToString();
			}
			if (uiLabResultSkillLv != null)
			{
				uiLabResultSkillLv.text = (skillLevType + 1).ToString();
			}
			Array.ForEach(uiGoLevelOnOff, x =>
				{
					x.gameObject.SetActive(false);
				});

			uiGoLevelOnOff[0].SetActive(true);

			ZenriMex.Summons targetSummon = m_uiSummonIcon.GetSummons;
			SkillBar(targetSummon.skillLevelPoint);
			prevPoint = targetSummon.skillLevelPoint;
			currentPoint = 0;

			return;
		}

		ZenriMex.User myUser = ZenriMex.ArdorServer.MyUser;

		int gold = 0;
		short goal = 0;

		{
			ZenriMex.Summons targetSummon = m_uiSummonIcon.GetSummons;

			List<ulong> matOID = new List<ulong>();
			// Collects the distinct OIDs of the remaining materials.
			NHGUIItem_SummonIconLong[] materials = System.Array.FindAll(m_uiMaterialIcons, x =>
				{
					if (x.IsInstSummons == true)
					{
						if (matOID.Contains(x.GetSummons.OID) == false)
						{
							matOID.Add(x.GetSummons.OID);
						}
						return true;
					}
					return false;
				});

			// Recomputes the projected points (goal) for the remaining materials; the result code
			// is ignored here.
			myUser.IsEnableSkillUp(targetSummon.OID, matOID.ToArray(), out goal, out gold, bUsePotion);
		}

		// 아이콘 폼 꾸미기.
		MaterialGridReposion();
		// The bar then animates from currentPoint down to the new projection.
		prevPoint = goal;
		StopCoroutine("ShowSkillUp");
		StartCoroutine("ShowSkillUp");
	}

	/// <summary>
	/// Returns true when the selection may proceed and puts the check's code in error. Without a
	/// target, icon is tested alone as a target. With one, current materials plus icon are tested
	/// as materials.
	/// </summary>
	bool ErrorDialog(out int error, ZenriMex.Summons icon = null)
	{
		error = 0;

		ZenriMex.User myUser = ZenriMex.ArdorServer.MyUser;

		int gold = 0;
		short goal = 0;
		ulong targetOID = 0;

		if (m_uiSummonIcon.IsInstSummons == false)
		{
			{
				if (icon == null)
				{
					NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_SKILLREINFORCE_NOTSELECTTARGET));
					return false;
				}

				targetOID = icon.OID;

				ulong[] _null = { };
				error = myUser.IsEnableSkillUp(targetOID, _null, out goal, out gold, bUsePotion);
			}
		}
		else
		{
			{
				List<ulong> matOID = new List<ulong>();
				Array.ForEach(m_uiMaterialIcons, x =>
				{
					if (x != null && x.IsInstSummons == true)
					{
						matOID.Add(x.GetSummons.OID);
					}
				});

				if (icon != null)
				{
					matOID.Add(icon.OID);
				}

				// With a target but no material, the message is shown and error stays 0, so
				// callers checking for 99 stop here.
				if (matOID.Count == 0)
				{
					NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_SKILLREINFORCE_NOTSELECTMATERIAL));
					return false;
				}


				targetOID = m_uiSummonIcon.GetSummons.OID;
				error = myUser.IsEnableSkillUp(targetOID, matOID.ToArray(), out goal, out gold, bUsePotion);
			}
		}

		if(m_uiSummonIcon.IsInstSummons == true)
		{
			ZenriMex.Summons targetSummon = m_uiSummonIcon.GetSummons;
			float targetMaxSkillPoint = targetSummon.maxSkillLVPoint;

			// Only when a new summon is offered: once the animated point reaches the target's
			// maximum, 199 is returned without a popup.
			if(icon != null && currentPoint >= targetMaxSkillPoint)
			{
				error = ERROR_FULL_VALUE;
				return false;
			}
		}

		// A gold shortage falls through and returns true with error 99, so each caller decides how
		// to treat it.
		if (error > 0 && error != ERROR_INSUFFICIENCY_GOLD)
		{
			switch (error)
			{
				case 1:
					NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_SKILLREINFORCE_FAIL1));
					break;
				case 2:
					NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_SKILLREINFORCE_FAIL2));
					break;
				case 3:
					NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_SKILLREINFORCE_FAIL3));
					break;
				case 4:
					NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_SKILLREINFORCE_FAIL4));
					break;
				case 5:
					NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_SKILLREINFORCE_FAIL5));
					break;
				case 6:
					NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_SKILLREINFORCE_FAIL6));
					break;
				case 7:
					NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_SKILLREINFORCE_FAIL7));
					break;
				case 8:
					NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_SKILLREINFORCE_FAIL8));
					break;
				case 9:
					NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_SKILLREINFORCE_FAIL9));
					break;
				case 10:
					NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_SKILLREINFORCE_FAIL10));
					break;
				default:
					// Unlisted codes reuse the FAIL8 text with the numeric code appended.
					NHGUIPopup<NHPopup_SimpleMessage>.Show(NHCommonUtils.Fmt("{0} Error Code {1}",  TextLoader.Get(eCommon.SUMMON_SKILLREINFORCE_FAIL8), error));
					break;
			}
			return false;
		}

		return true;
	}

	void SkillBar(float _skillPoint = 0)
	{
		// Zero or negative points clear the label and empty the slider.
		if (_skillPoint <= 0)
		{
			uiLabSkillValue.text = string.Empty;
			uiSliderSkillValue.value = 0;
			return;
		}

		float fMax = 0;
		float fCurr = 0;

		ZenriMex.Summons targetSummon = m_uiSummonIcon.GetSummons;

		float maxSkillPoint = targetSummon.maxSkillLVPoint;

		// The table turns total points into progress inside the current level, fCurr out of fMax.
		TableData<TableSummons, DataSummons>.Instance.GetSkillValue(_skillPoint, out fCurr, out fMax);
		// At or above the target's maximum it shows "Max" and a full bar. Otherwise, for example
		// fCurr 30 and fMax 120 give "(30 / 120)" and 0.25.
		uiLabSkillValue.text = (maxSkillPoint <= _skillPoint ? "Max" : NHCommonUtils.Fmt("({0} / {1})", (int)fCurr, (int)fMax));
		uiSliderSkillValue.value = (maxSkillPoint <= _skillPoint ? 1 : (fCurr / fMax));
	}

	private void MaterialGridReposion()
	{
		int width = 0;
		int iconWidth = 0;
		int iconCount = 0;
		// Collects the filled slots; the width used below is that of the last one.
		NHGUIItem_SummonIconLong[] ret2 = Array.FindAll(m_uiMaterialIcons, x => x.IsInstSummons == true);
		if (ret2 == null)
			return;

		Array.ForEach(ret2, x =>
		{
			++iconCount;
			iconWidth += x.cachedWidget.width;
			width = x.cachedWidget.width;
		});

		// Up to three icons sit at their natural width. With more, each cell is materialWidth
		// divided by the count, for example 310 / 5 = 62.
		if (iconCount <= 3)
		{
			uiGridMaterialSlot.cellWidth = width;
		}
		else
		{
			var spacingRate = materialWidth / ((float)width * ret2.Length);
			var cellWidth = (width) * spacingRate;

			uiGridMaterialSlot.cellWidth = cellWidth;
		}
		uiGridMaterialSlot.Reposition();
	}

	private List<NHGUIItem_SummonIconLong> OnInvIconSortFunc(List<NHGUIItem_SummonIconLong> list)
	{
		// Ordering is delegated to the shared skill-up sort, which is given the current target and
		// materials.
		NHGUIItem_SummonIconLong.OnIconSortSkillUp(ref list, m_uiSummonIcon, m_uiMaterialIcons);

		return list;
	}

	/// <summary>
	/// Tints an inventory icon as unusable when IsEnableSkillUp rejects it, with a gold shortage
	/// not counted as a rejection. The check runs without the potion flag.
	/// </summary>
	private void SetIconDisable(NHGUIItem_SummonIconLong icon)
	{
		icon.DisableColor(false);

		if (icon == null)
			return;

		if (icon.IsInstSummons == false)
			return;

		ZenriMex.User myUser = ZenriMex.ArdorServer.MyUser;

		int gold = 0;
		short goal = 0;

		if (m_uiSummonIcon.IsInstSummons == false)
		{
			// 타겟 없음.
			ZenriMex.Summons summon = icon.GetSummons;
			byte error = myUser.IsEnableSkillUp(summon.OID, new ulong[]{}, out goal, out gold, false);
			if (error > 0 && error != ERROR_INSUFFICIENCY_GOLD)
			{
				icon.DisableColor(true);
			}
		}
		else
		{
			// Materials are gathered by non-null summon, then the candidate is appended as one
			// more material.
			List<ulong> matarial = new List<ulong>();
			Array.ForEach(m_uiMaterialIcons, x =>
			{
				if (x.GetSummons != null)
				{
					matarial.Add(x.GetSummons.OID);
				}
			});

			ulong targetOID = m_uiSummonIcon.GetSummons.OID;
			matarial.Add(icon.GetSummons.OID);

			byte error = myUser.IsEnableSkillUp(targetOID, matarial.ToArray(), out goal, out gold, false);
			if (error > 0 && error != ERROR_INSUFFICIENCY_GOLD)
			{
				// 비활성 텍스쳐 보여주기.
				icon.DisableColor(true);
			}
		}
	}

	private void OnIconClear()
	{
		// Clears the target and every slot by binding a null summon.
		m_uiSummonIcon.SetSummonInfo((ZenriMex.Summons)null);
		m_uiSummonIcon.cachedGameObject.SetActive(false);

		Array.ForEach(m_uiMaterialIcons, x =>
		{
			x.SetSummonInfo((ZenriMex.Summons)null);
			x.cachedGameObject.SetActive(false);
		});
	}

	private void OnSkillUpFunc()
	{
		int error = 0;
		// Proceeds when the check passes or reports only gold or full value.
		if( !(ErrorDialog(out error) || error == ERROR_INSUFFICIENCY_GOLD || error == ERROR_FULL_VALUE) )
			return;

		if (error == ERROR_INSUFFICIENCY_GOLD)
		{
			NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.GLOBAL_NOTENOUGHT_GOLD));
			return;
		}

		ulong tOID = m_uiSummonIcon.GetSummons.OID;
		int tKindID = m_uiSummonIcon.GetSummons.KindID;
		List<int> matID = new List<int>();
		List<ulong> matOID = new List<ulong>();
		List<Transform> matTrans = new List<Transform>();
		// Material kind IDs, OIDs and transforms are captured now for the request and the
		// reinforce animation popup.
		Array.ForEach(m_uiMaterialIcons, x =>
		{
			if (x.IsInstSummons == true)
			{
				matID.Add(x.GetSummons.KindID);
				matOID.Add(x.GetSummons.OID);
				matTrans.Add(x.cachedTransform);
			}
		});

		NHGUIPopup<NHPopup_YesNo>.Show((reply) =>
			{
				if (reply != PopupReply.Ok)
					return;

				// 스킬업 실행
				StopCoroutine("ShowSkillUp");

				// The potion flag is sent as a byte. The handler returns Stop on the skill-up
				// reply and Continue for any other packet, so it keeps waiting.
				NHNet.Request("C2S_SkillUp", tOID, matOID.ToArray(), System.Convert.ToByte(bUsePotion), false).OnReceived(delegate (ZenriMex.S2CMethodPacketID SRFCID, object parameters)
				{
					if (SRFCID == ZenriMex.S2CMethodPacketID._S2C_SkillUp)
					{
						// Slots are cleared before the animation, which gets the target transform
						// and material transforms captured earlier.
						OnIconClear();

						NHAsyncServerCaller.Params_S2C_SkillUp args = parameters as NHAsyncServerCaller.Params_S2C_SkillUp;

						NHGUIPopup<NHPopup_SummonReinforceAnim>.Show((popupParam) =>
						{
							// After the animation, the updated summon is looked up and reselected
							// as target unless its check fails for a reason other than gold.
							ZenriMex.Summons summon = ZenriMex.ArdorServer.MyUser.SummonInven.FindSummons(args.TargetSummonsOID);

							ReflashState(false);
							if (false == ErrorDialog(out error, summon) && error != ERROR_INSUFFICIENCY_GOLD)
							{
								NHUIHelper.TargetSummon = null;
							}
							else
							{
								NHUIHelper.TargetSummon = summon;
								OnAddTarget();
							}

							ZenriMex.ArdorServer.MyUser.UpdateAllCharacterStats();
						}, m_uiSummonIcon.transform, tKindID, matTrans.ToArray(), matID.ToArray(), args.TargetSummonsOID);
						

						return NHNet.eWait.Stop;
					}

					return NHNet.eWait.Continue;
				}
				);
			}, TextLoader.Get(eCommon.SUMMON_SKILLREINFORCE_ASKREADY), TextLoader.Get(eCommon.SUMMON_SKILLREINFORCE_ASKREADYTITLE));
	}


	IEnumerator ShowSkillUp()
	{
		// Exits without a target or without any material.
		ZenriMex.Summons targetSummon = m_uiSummonIcon.GetSummons;
		if (targetSummon == null)
			yield break;

		List<ulong> matarial = new List<ulong>();
		Array.ForEach(m_uiMaterialIcons, x =>
		{
			if (x.GetSummons != null)
			{
				matarial.Add(x.GetSummons.OID);
			}
		});

		if (matarial.Count == 0)
			yield break;

		ZenriMex.User myUser = ZenriMex.ArdorServer.MyUser;

		float time = 0;
		const float timeConst = 1.0f;
			
		short goal = 0;
		int gold = 0;

		// goal is the projected total points after the chosen materials, and it becomes the new
		// prevPoint.
		int error = myUser.IsEnableSkillUp(targetSummon.OID, matarial.ToArray(), out goal, out gold, bUsePotion);
		prevPoint = goal;

		if (uiLabPrice != null)
		{
			// The price turns red when the user's gold is at or below the cost.
			uiLabPrice.text = myUser.Gold <= gold ? NHCommonUtils.Fmt("[FF0000]{0}[-]", string.Format("{0:n0}", gold)) : string.Format("{0:n0}", gold);
		}

		if (uiLabResultSkillLv != null)
		{
			int currLv = TableData<TableSkillUpLevel, DataSkillUpLevel>.Instance.GetSkillLevelByExp(m_uiSummonIcon.GetSummons.skillLevelPoint);
			int nextLv = TableData<TableSkillUpLevel, DataSkillUpLevel>.Instance.GetSkillLevelByExp(goal);
			// If the projection stays within the current level, the result still shows one level
			// up.
			if (currLv >= nextLv)
			{
				uiLabResultSkillLv.text = (currLv + 1).ToString();
			}
			else
			{
				uiLabResultSkillLv.text = nextLv.ToString();
			}
		}

		// Eases from the previous start point to prevPoint over timeConst seconds; for example, at
		// 0.5 s from 100 to 300 the bar shows 200.
		float tempCurrendPoint = currentPoint;
		float tempPoint = 0;
		// currentPoint is set to the end value up front, so a restart after StopCoroutine begins
		// from the new projection.
		currentPoint = prevPoint;

		do
		{
			time += Time.deltaTime;

			if(time > timeConst)
			{
				// The loop ends through this break after one second, drawing the exact final
				// value.
				time = -1.0f;
				SkillBar(prevPoint);
				break;
			}

			tempPoint = Mathf.Lerp(tempCurrendPoint, prevPoint, time / timeConst);

			SkillBar(tempPoint);
			yield return null;
		}
		while(timeConst != -1.0f);
	}
}
