/*
 * Lets the player pick one summon as a level-up target and queue up to ten others as materials,
 * previews the experience the target would reach, and sends the level-up request. Clicks from a
 * sibling inventory window arrive through InvIconClick. The first accepted summon becomes the
 * target; later ones pass confirmation prompts and fill material slots. Each pick is taken out of
 * the inventory and given back when it is cleared. The projected experience comes from the user's
 * IsEnableExpUpSummons check, ShowLevelUp animates the bar from currentPoint toward prevPoint, and
 * ErrorDialog gates every add and the final request.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System;
using System.Collections.Generic;

using ZenriMex;

public class NHWindow_Summon_LevelUp : MonoBehaviour
{
	/// <summary>
	/// Number of material slots that ReflashState creates; OnAddMaterial does nothing once all of
	/// them are filled.
	/// </summary>
	const int MAX_MATERIAL_COUNT	= 10;
	/// <summary>
	/// Code that ErrorDialog sets itself when the projected exp exceeds the user's Exp.
	/// InvIconClick answers it with the max-level message, while OnLevelUpFunc lets the request go
	/// ahead despite it.
	/// </summary>
	const int ERROR_FULL_VALUE		= 199;

	public GameObject				uiGoEventMark;

	public GameObject				uiGoTargetSlot;
	public GameObject				uiGoTargetPrefab;

	NHGUIItem_SummonIconLong		m_uiSummonIcon = null;

	public UIGrid					uiGridMaterialSlot;
	public GameObject				uiGoMaterialPrefab;

	NHGUIItem_SummonIconLong[]		m_uiMaterialIcons = null;

	public UILabel					uiLabTargetEmpty;
	public UILabel					uiLabName;

	/// <summary>
	/// Index 0 is shown while the target has no materials and index 1 once a material is added;
	/// both indexes are used directly, so at least two entries are needed.
	/// </summary>
	public GameObject[]				uiGoLevelOnOff;
	public UILabel					uiLabNowLevelSingle;
	public UILabel					uiLabNowLv;
	public UILabel					uiLabFullLv;
	public UILabel					uiLabResultLv;

	public UISlider					uiSliderLvPointValue;
	public UILabel					uiLabLvPointValue;

	public UILabel					uiLabPrice;

	public UIButton					uiButtonLevelUp;

	public NHWindow_SummonInv		m_uiSummonInv		= null;

	/// <summary>
	/// Total width the material grid is squeezed into when more than three materials are shown.
	/// </summary>
	int								materialWidth	= 400;

	/// <summary>
	/// Start value of the bar animation. ShowLevelUp also stores the projected total here, which
	/// ErrorDialog compares with the user's Exp.
	/// </summary>
	float							currentPoint	= 0f;
	/// <summary>
	/// End value of the bar animation: the target's exp with the current materials applied, or the
	/// target's own Exp when no material is set.
	/// </summary>
	float							prevPoint		= 0f;

	void Awake()
	{
		if (uiButtonLevelUp != null)
		{
			EventDelegate.Set(uiButtonLevelUp.onClick, delegate() { OnLevelUpFunc(); });
		}
	}
	void OnEnable()
	{
	}

	/// <summary>
	/// Registers ReflashState for global events, which OnDisable undoes, and does a full refresh.
	/// If a target was preselected through NHUIHelper.TargetSummon, it is validated and placed in
	/// the target slot; a failed check leaves the slot empty.
	/// </summary>
	void OnTapFunc()
	{
		NHGlobalEvent.Add(ReflashState);
		ReflashState(false);

		if (NHUIHelper.TargetSummon != null)
		{
			int error = 0;
			if (!ErrorDialog(out error, NHUIHelper.TargetSummon))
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
	/// Returns the window to its empty state: the icons are created on the first call and reused
	/// afterwards, and every slot, label, slider and point value is cleared. _onlyBody is passed on
	/// to the inventory refresh.
	/// </summary>
	void ReflashState(bool _onlyBody = true)
	{
		if (uiGoEventMark != null)
		{
			uiGoEventMark.SetActive(false);
		}

		if (m_uiSummonIcon == null)
		{
			m_uiSummonIcon = NGUITools.AddChild(uiGoTargetSlot, uiGoTargetPrefab).GetComponent<NHGUIItem_SummonIconLong>();
		}

		m_uiSummonIcon.SetSummonInfo(delegate(NHGUIItem_SummonIconLong param) { }, eDeckType.NORMAL);
		m_uiSummonIcon.SetMode(NHGUIItem_SummonIconLong.eType.Info);
		m_uiSummonIcon.cachedGameObject.SetActive(false);

		if (m_uiMaterialIcons == null)
		{
			m_uiMaterialIcons = new NHGUIItem_SummonIconLong[MAX_MATERIAL_COUNT];
		}

		for (int i = 0; i < MAX_MATERIAL_COUNT; i++)
		{
			if (m_uiMaterialIcons[i] == null)
			{
				m_uiMaterialIcons[i] = NGUITools.AddChild(uiGridMaterialSlot.gameObject, uiGoMaterialPrefab).GetComponent<NHGUIItem_SummonIconLong>();
				// Starting spacing of 50 per slot; MaterialGridReposion later sets the real cell
				// width.
				m_uiMaterialIcons[i].transform.localPosition = new Vector3(50f * i, 0f, 0f);
				m_uiMaterialIcons[i].SetMode(NHGUIItem_SummonIconLong.eType.Info);
			}
			m_uiMaterialIcons[i].SetSummonInfo(delegate(NHGUIItem_SummonIconLong param) { }, eDeckType.NORMAL);
			m_uiMaterialIcons[i].cachedGameObject.SetActive(false);
		}
				
		Array.ForEach(uiGoLevelOnOff, x => { x.gameObject.SetActive(false); });
		if (uiLabTargetEmpty != null) { uiLabTargetEmpty.alpha = 1f; }
		if (uiLabName != null) { uiLabName.text = string.Empty; }
		if (uiLabNowLevelSingle != null) { uiLabNowLevelSingle.text = string.Empty; }
		if (uiLabNowLv != null) { uiLabNowLv.text = string.Empty; }
		if (uiLabResultLv != null) { uiLabResultLv.text = string.Empty; }
		if (uiLabFullLv != null) { uiLabFullLv.text = string.Empty; }

		if (uiSliderLvPointValue != null) { uiSliderLvPointValue.value = 0f; }
		if (uiLabLvPointValue != null) { uiLabLvPointValue.text = string.Empty; }
		if (uiLabPrice != null) { uiLabPrice.text = "0"; }

		if (m_uiSummonInv == null)
		{
			// The inventory is looked up among the parent's children on the first refresh and then
			// cached; if none is found, no callbacks are registered.
			m_uiSummonInv = this.transform.parent.GetComponentInChildren<NHWindow_SummonInv>();
		}
		if (m_uiSummonInv != null)
		{
			// The inventory receives three callbacks: one for clicks, one to grey out summons that
			// can't be used, and one for the sort order.
			m_uiSummonInv.SetInvenInfo(_onlyBody
					, new Action<NHGUIItem_SummonIconLong>(InvIconClick)
					, new Action<NHGUIItem_SummonIconLong>(SetIconDisable)
					, new Func<List<NHGUIItem_SummonIconLong>, List<NHGUIItem_SummonIconLong>>(OnInvIconSortFunc));
		}

		currentPoint = 0f;
		prevPoint = 0f;;
	}

	/// <summary>
	/// Empty icons are ignored. The clicked summon is checked as the target when no target is set,
	/// otherwise as one more material. Only ERROR_FULL_VALUE needs a message here, because
	/// ErrorDialog shows its own messages for the other codes.
	/// </summary>
	void InvIconClick(NHGUIItem_SummonIconLong icon)
	{
		int error = 0;

		if (!icon.IsInstSummons)
		{
			return;
		}

		if (false == ErrorDialog(out error, icon.GetSummons))
		{
			if (error == ERROR_FULL_VALUE)
			{
				NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_LEVELUP_MAXLEVEL));
			}
			return;
		}

		StopCoroutine("ShowLevelUp");

		ZenriMex.Summons tSummon = icon.GetSummons;
		// The current choiceSummon is restored after the detail popup closes, whatever the reply.
		ZenriMex.Summons temp = NHUIHelper.choiceSummon;
		if (m_uiSummonIcon.IsInstSummons == false)
		{
			NHGUIPopup<NHPopup_SummonDetailSelect>.Show
				(delegate(PopupReply reply)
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


	/// <summary>
	/// Asks for confirmation when the material is equipped, and again when it outranks the target.
	/// Both prompts are modal, and any reply other than Ok stops without adding the material.
	/// </summary>
	IEnumerator OnAddMaterialCheck(ZenriMex.Summons _summon)
	{
		if (_summon.bEquiped == true)
		{
			yield return NHGUIPopup<NHPopup_YesNo>.ShowModal(TextLoader.Get(eCommon.GLOBAL_EQUIPSUMMON_NOTI), TextLoader.Get(eCommon.SUMMON_LEVELUP_ASKREADYTITLE));
			if (NHGUIPopup<NHPopup_YesNo>.lastReply != PopupReply.Ok)
			{
				yield break;
			}
		}


		ZenriMex.Summons target = m_uiSummonIcon.GetSummons;
		if (target != null && target.Rank < _summon.Rank)
		{
			yield return NHGUIPopup<NHPopup_YesNo>.ShowModal(TextLoader.Get(eCommon.GLOBAL_UPPERSUMMON_NOTI), TextLoader.Get(eCommon.SUMMON_LEVELUP_ASKREADYTITLE));
			if (NHGUIPopup<NHPopup_YesNo>.lastReply != PopupReply.Ok)
			{
				yield break;
			}

		}

		OnAddMaterial(_summon);
	}

	/// <summary>
	/// Puts the summon into the first empty slot, lifts that slot's widget depths, repacks the
	/// grid, takes the summon out of the inventory and restarts the preview.
	/// </summary>
	void OnAddMaterial(ZenriMex.Summons _summon)
	{
		int findIdx = Array.FindIndex(m_uiMaterialIcons, x => x.IsInstSummons == false);
		if (findIdx == -1)
		{
			return;
		}
		NHGUIItem_SummonIconLong findItem = m_uiMaterialIcons[findIdx];

		findItem.SetSummonInfo(_summon, OnRemoveMaterial, eDeckType.NORMAL);
		findItem.ReflashState();
		findItem.cachedGameObject.SetActive(true);
		findItem.DisableColor(false);

		Array.ForEach(uiGoLevelOnOff, x => { x.gameObject.SetActive(false); });
		uiGoLevelOnOff[1].SetActive(true);

		Dictionary<int, int> widDic = null;
		UIWidget[] widgets = findItem.cachedGameObject.GetComponentsInChildren<UIWidget>(true);

		// The original depths of each slot's widgets are recorded by instance ID the first time
		// the slot is filled, so refilling the slot applies the offset to the original values
		// instead of stacking it.
		if (m_matDepthDic.TryGetValue(findIdx, out widDic) == false || m_matDepthDic.Count != widgets.Length)
		{
			if(widDic == null)
			{
				widDic = new Dictionary<int, int>();
			}

			for(int i=0, size=widgets.Length; i< size; i++)
			{
				if (widDic.ContainsKey(widgets[i].GetInstanceID()) == false)
				{
					widDic.Add(widgets[i].GetInstanceID(), widgets[i].depth);
				}
			}

			if (m_matDepthDic.ContainsKey(findIdx) == false)
			{
				m_matDepthDic.Add(findIdx, widDic);
			}
		}

		for (int i = 0, size = widgets.Length; i < size; i++)
		{
			int wid = widgets[i].GetInstanceID();
			if (widDic.ContainsKey(wid))
			{
				// Example: a widget with depth 10 in slot 3 becomes 10 + 500 × 3 = 1510, so later
				// slots draw above earlier ones where the packed grid overlaps them.
				widgets[i].depth = widDic[wid] + (500 * findIdx);
			}
		}

		MaterialGridReposion();


		m_uiSummonInv.OnRemoveItem(_summon);

		// The previous projected total becomes the start of the animation; ShowLevelUp then
		// computes the new total.
		currentPoint = prevPoint;
		StartCoroutine("ShowLevelUp");
	}

	Dictionary<int, Dictionary<int, int>> m_matDepthDic = new Dictionary<int, Dictionary<int, int>>();

	/// <summary>
	/// Shows TargetSummon in the target slot with its name, level, next level and max level, takes
	/// it out of the inventory, and sets the bar to its current exp.
	/// </summary>
	void OnAddTarget()
	{
		if (NHUIHelper.TargetSummon == null)
		{
			return;
		}

		ZenriMex.Summons tSummon = NHUIHelper.TargetSummon;
		DataSummons tData = tSummon.tableData;

		prevPoint = tSummon.Exp;
		currentPoint = 0f;

		if (uiLabTargetEmpty != null) { uiLabTargetEmpty.alpha = 0f; }

		short level = TableData<TableUserLevel, DataUserLevel>.Instance.CaclLevel(tSummon.Exp);

		if (uiLabName != null) { uiLabName.text = tData.GetStrName(); }
		if (uiLabNowLevelSingle != null) { uiLabNowLevelSingle.text = level.ToString(); }
		if (uiLabNowLv != null) { uiLabNowLv.text = level.ToString(); }
		if (uiLabResultLv != null) { uiLabResultLv.text = (level+1).ToString(); }
		if (uiLabFullLv != null) { uiLabFullLv.text = NHCommonUtils.Fmt("Max\n{0}", tSummon.FullLv); }

		Array.ForEach(uiGoLevelOnOff, x => { x.gameObject.SetActive(false); });
		uiGoLevelOnOff[0].SetActive(true);

		// Tapping the target icon calls OnRemoveTatget.
		m_uiSummonIcon.SetSummonInfo(tSummon, OnRemoveTatget, eDeckType.NORMAL);
		m_uiSummonIcon.ReflashState();
		m_uiSummonIcon.cachedGameObject.SetActive(true);
		
		m_uiSummonInv.OnRemoveItem(tSummon);

		LevelBar(prevPoint);
	}

	/// <summary>
	/// Gives every material and the target back to the inventory, clears TargetSummon, and resets
	/// the window with the default _onlyBody of true.
	/// </summary>
	void OnRemoveTatget(NHGUIItem_SummonIconLong _icon)
	{
		Array.ForEach(m_uiMaterialIcons, x =>
		{
			if (x.IsInstSummons)
			{
				m_uiSummonInv.OnAddItem(x.GetSummons);
			}
			x.SetSummonInfo(delegate(NHGUIItem_SummonIconLong param) { }, eDeckType.NORMAL);
			x.cachedGameObject.SetActive(false);
		});

		ZenriMex.Summons tSummon = m_uiSummonIcon.GetSummons;
		m_uiSummonIcon.SetSummonInfo(delegate(NHGUIItem_SummonIconLong param) { }, eDeckType.NORMAL);
		m_uiSummonIcon.cachedGameObject.SetActive(false);

		m_uiSummonInv.OnAddItem(tSummon);

		NHUIHelper.TargetSummon = null;

		ReflashState();
	}

	/// <summary>
	/// Clears the last filled slot; _icon itself is not used. Because adds fill the first empty
	/// slot and removals clear the last filled one, the filled slots stay at the front.
	/// </summary>
	void OnRemoveMaterial(NHGUIItem_SummonIconLong _icon)
	{
		NHGUIItem_SummonIconLong findItem = Array.FindLast(m_uiMaterialIcons, x => (x.IsInstSummons == true));

		if (findItem == null)
		{
			return;
		}

		ZenriMex.Summons tSummon = findItem.GetSummons;
		findItem.SetSummonInfo(OnRemoveMaterial, eDeckType.NORMAL);
		findItem.cachedGameObject.SetActive(false);

		m_uiSummonInv.OnAddItem(tSummon);

		int findIdx = Array.FindIndex(m_uiMaterialIcons, x => x.IsInstSummons == true);


		// With no materials left, the labels, bar and points go back to the target's own exp, as
		// in OnAddTarget.
		if (findIdx == -1)
		{
			int level = TableData<TableUserLevel, DataUserLevel>.Instance.CaclLevel(m_uiSummonIcon.GetSummons.Exp);

			if (uiLabNowLevelSingle != null) { uiLabNowLevelSingle.text = level.ToString(); }
			if (uiLabNowLv != null) { uiLabNowLv.text = level.ToString(); }
			if (uiLabResultLv != null) { uiLabResultLv.text = (level + 1).ToString(); }
			
			Array.ForEach(uiGoLevelOnOff, x => { x.gameObject.SetActive(false); });
			uiGoLevelOnOff[0].SetActive(true);

			ZenriMex.Summons target = m_uiSummonIcon.GetSummons;
			LevelBar(target.Exp);

			prevPoint = target.Exp;
			currentPoint = 0f;
		}
		else
		{
			ZenriMex.User user = ZenriMex.ArdorServer.MyUser;
			int addPoint = 0;
			ZenriMex.Summons tSelectSummon = m_uiSummonIcon.GetSummons;
			List<ulong> matOID = new List<ulong>();
			// Material OIDs are collected inside the FindAll predicate, and duplicates are
			// skipped.
			NHGUIItem_SummonIconLong[] matIcons = Array.FindAll(m_uiMaterialIcons, x =>
			{
				if (x.IsInstSummons)
				{
					if (matOID.Contains(x.GetSummons.OID) == false)
					{
						matOID.Add(x.GetSummons.OID);
					}
					return true;
				}
				return false;
			});
			user.IsEnableExpUpSummons(tSelectSummon.OID, matOID.ToArray(), out addPoint);
			MaterialGridReposion();

			// prevPoint becomes the new projected total, while currentPoint keeps the last
			// animated value, so the bar moves from there to the new total.
			prevPoint = addPoint;
		}
		StopCoroutine("ShowLevelUp");
		StartCoroutine("ShowLevelUp");
	}

	/// <summary>
	/// Returns true when the target alone (no target yet) or the target with all materials plus
	/// icon passes IsEnableExpUpSummons. On failure it puts the code in error and shows a message,
	/// except for ERROR_FULL_VALUE, which returns without a popup.
	/// </summary>
	bool ErrorDialog(out int error, ZenriMex.Summons icon = null)
	{
		error = 0;

		ZenriMex.User user = ZenriMex.ArdorServer.MyUser;
		int addPoint = 0;
		ulong tSelectSummonOID = 0;

		if (m_uiSummonIcon.IsInstSummons == false)
		{
			if (icon == null)
			{
				NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_LEVELUP_NOTSELECTTARGET));
				return false;
			}
			tSelectSummonOID = icon.OID;
			error = user.IsEnableExpUpSummons(tSelectSummonOID, null, out addPoint);
		}
		else
		{
			NHGUIItem_SummonIconLong[] matIcons = Array.FindAll(m_uiMaterialIcons, x => x.IsInstSummons == true);

			List<ulong> matOID = new List<ulong>();
			Array.ForEach(matIcons, x => 
			{
				matOID.Add(x.GetSummons.OID);
			});

			if (icon != null)
			{
				matOID.Add(icon.OID);
			}

			if (matOID.Count == 0)
			{
				NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_LEVELUP_NOTSELECTMATERIAL));
				return false;
			}

			tSelectSummonOID = m_uiSummonIcon.GetSummons.OID;
			error = user.IsEnableExpUpSummons(tSelectSummonOID, matOID.ToArray(), out addPoint);
		}

		if (m_uiSummonIcon.IsInstSummons)
		{
			ZenriMex.Summons tSelectSummon = m_uiSummonIcon.GetSummons;

			// The full check runs whenever a target is set, even if the exp check above found no
			// error.
			if (currentPoint > user.Exp)
			{
				error = ERROR_FULL_VALUE;
				return false;
			}
		}

		if (error > 0)
		{
			switch (error)
			{
			case 1:
				NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_LEVELUP_FAIL1));
				break;
			case 2:
				NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_LEVELUP_FAIL2));
				break;
			case 3:
				NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_LEVELUP_FAIL3));
				break;
			case 4:
				NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_LEVELUP_FAIL4));
				break;
			case 5:
				NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_LEVELUP_FAIL5));
				break;
			case 6:
				NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.SUMMON_LEVELUP_FAIL6));
				break;
			default:
				// Codes outside 1 to 6 fall back to a generic message that includes the raw code.
				NHGUIPopup<NHPopup_SimpleMessage>.Show(NHCommonUtils.Fmt("{0} Error Code {1}", TextLoader.Get(eCommon.SUMMON_LEVELUP_FAILNOTCAUSE), error));
				break;
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// Fills the bar within the level that _value falls in. Example: min 100, max 300 and a value
	/// of 150 show "(50 / 200)" with the slider at 0.25. A value of zero or below clears both.
	/// </summary>
	void LevelBar(float _value = 0f)
	{
		if (_value <= 0f)
		{
			uiLabLvPointValue.text = string.Empty;
			uiSliderLvPointValue.value = 0f;
			return;
		}

		ZenriMex.User user = ZenriMex.ArdorServer.MyUser;

		short level = TableData<TableUserLevel, DataUserLevel>.Instance.CaclLevel(Mathf.CeilToInt(_value));

		int maxExp = 0;
		int minExp = 0;
		
		TableData<TableUserLevel, DataUserLevel>.Instance.GetMinMaxExp(level, out minExp, out maxExp);

		float ClampLenght = maxExp - minExp;
		float nowExp = _value - minExp;

		if (uiLabLvPointValue != null)
		{
			// Once the computed level reaches the user's level, the user-level text and a full bar
			// are shown instead.
			if (user.Level > level)
			{
				uiLabLvPointValue.text = NHCommonUtils.Fmt("({0} / {1})", Mathf.FloorToInt(nowExp), Mathf.CeilToInt(ClampLenght));
			}
			else
			{
				uiLabLvPointValue.text = NHCommonUtils.Fmt(TextLoader.Get(eCommon.SUMMON_LEVELUP_CURRENTUSERLEVEL), user.Level);
			}
		}

		if (uiSliderLvPointValue != null)
		{
			uiSliderLvPointValue.value = ((user.Level > level) ? nowExp / ClampLenght : 1f);
		}
	}

	/// <summary>
	/// Sets the grid cell width from the filled material icons and repositions the grid.
	/// </summary>
	void MaterialGridReposion()
	{
		int width = 0;
		int iconWidth = 0;
		int iconCount = 0;
		NHGUIItem_SummonIconLong[] matIcons = Array.FindAll(m_uiMaterialIcons, x => x.IsInstSummons == true);

		if (matIcons == null)
		{
			return;
		}

		Array.ForEach(matIcons, x =>
		{
			iconCount++;
			iconWidth += x.cachedWidget.width;
			width = x.cachedWidget.width;
		});

		if (iconCount <= 3)
		{
			uiGridMaterialSlot.cellWidth = width;
		}
		else
		{
			// This works out to materialWidth / count: five icons give 400 / 5 = 80 whatever the
			// icon width. With three or fewer icons, the last icon's width is used, and with none
			// the width stays 0.
			float scaleValue = materialWidth / ((float)width * (float)matIcons.Length);
			float value = (float)width * scaleValue;
			uiGridMaterialSlot.cellWidth = value;
		}
		uiGridMaterialSlot.Reposition();
	}

	List<NHGUIItem_SummonIconLong> OnInvIconSortFunc(List<NHGUIItem_SummonIconLong> list)
	{
		// The helper can replace the list through ref, so the returned list is the sorted one.
		NHGUIItem_SummonIconLong.OnIconSortLevelUp(ref list, m_uiSummonIcon, m_uiMaterialIcons);
		return list;
	}


	/// <summary>
	/// Greys out an inventory icon that would fail as the target when no target is set, or as one
	/// more material added to the current ones.
	/// </summary>
	void SetIconDisable(NHGUIItem_SummonIconLong icon)
	{
		icon.DisableColor(false);
		if (icon == null || icon.IsInstSummons == false)
		{
			return;
		}

		ZenriMex.User user = ZenriMex.ArdorServer.MyUser;
		int addPoint = 0;
                
		if (m_uiSummonIcon.IsInstSummons == false)
		{
			ZenriMex.Summons tSummon = icon.GetSummons;
			byte type = user.IsEnableExpUpSummons(tSummon.OID, null, out addPoint);

			if (type > 0)
			{
				icon.DisableColor(true);
			}
		}
		else
		{
			List<ulong> matarial = new List<ulong>();

			Array.ForEach(m_uiMaterialIcons, x =>
			{
				if (x.GetSummons != null)
				{
					matarial.Add(x.GetSummons.OID);
				}
			});

			ulong OID = m_uiSummonIcon.GetSummons.OID;
			matarial.Add(icon.GetSummons.OID);
			byte type = user.IsEnableExpUpSummons(OID, matarial.ToArray(), out addPoint);

			if (type > 0)
			{
				icon.DisableColor(true);
			}
		}
	}

	/// <summary>
	/// Clears the target and every material slot without giving summons back to the inventory; it
	/// is used after a successful level-up, when the materials are gone.
	/// </summary>
	void OnIconClear()
	{
		m_uiSummonIcon.SetSummonInfo(null, eDeckType.NORMAL);
		m_uiSummonIcon.cachedGameObject.SetActive(false);
		Array.ForEach(m_uiMaterialIcons, x =>
		{
			x.SetSummonInfo(null, eDeckType.NORMAL);
			x.cachedGameObject.SetActive(false);
		});
	}

	void OnLevelUpFunc()
	{
		int error = 0;
		if (!ErrorDialog(out error) && error != ERROR_FULL_VALUE)
		{
			return;
		}

		// The target, materials and transforms are captured before the confirmation, because the
		// slots are cleared when the reply arrives.
		ulong TargetOID = m_uiSummonIcon.GetSummons.OID;
		int tKindID = m_uiSummonIcon.GetSummons.KindID;
		List<int> matID = new List<int>();
		List<ulong> matOID = new List<ulong>();
		List<Transform> matTrans = new List<Transform>();

		Array.ForEach(m_uiMaterialIcons, x =>
		{
			if(x.IsInstSummons)
			{
				matID.Add(x.GetSummons.KindID);
				matOID.Add(x.GetSummons.OID);
				matTrans.Add(x.cachedTransform);
			}

		});

		NHGUIPopup<NHPopup_YesNo>.Show(delegate(PopupReply reply)
		{
			if (reply == PopupReply.Ok)
			{
				StopCoroutine("ShowLevelUp");
				// The preview is stopped so it can't redraw the bar while the result animation
				// plays.
				NHNet.Request("C2S_LevelUp", TargetOID, matOID.ToArray())
					.OnReceived(
					(SRFCID, parameters) =>
					{
						if (SRFCID == ZenriMex.S2CMethodPacketID._S2C_LevelUp)
						{
							OnIconClear();

							
							NHAsyncServerCaller.Params_S2C_LevelUp args = parameters as NHAsyncServerCaller.Params_S2C_LevelUp;
							NHGUIPopup<NHPopup_SummonReinforceAnim>.Show(delegate(PopupReply popupParam)
							{
								ZenriMex.Summons tSummon = ZenriMex.ArdorServer.MyUser.SummonInven.FindSummons(args.TargetSummonsOID);

								// After the animation, the window is refreshed and the upgraded
								// summon is checked as the target again; if the check fails, no
								// target is preselected.
								ReflashState(false);
								if (!ErrorDialog(out error ,tSummon))
								{
									NHUIHelper.TargetSummon = null;
								}
								else
								{
									NHUIHelper.TargetSummon = tSummon;
									OnAddTarget();
								}

								ZenriMex.ArdorServer.MyUser.UpdateAllCharacterStats();

							}, m_uiSummonIcon.transform, tKindID, matTrans.ToArray(), matID.ToArray(), args.TargetSummonsOID);

							return NHNet.eWait.Stop;
						}

						// Packets other than the level-up reply keep the request waiting.
						return NHNet.eWait.Continue;
					});
			}
		}, TextLoader.Get(eCommon.SUMMON_LEVELUP_ASKREADY), TextLoader.Get(eCommon.SUMMON_LEVELUP_ASKREADYTITLE));
	}

	/// <summary>
	/// Computes the projected exp for the target and all filled slots, updates the result level,
	/// and moves the bar from the old currentPoint to the new total over three seconds.
	/// </summary>
	IEnumerator ShowLevelUp()
	{
		ZenriMex.Summons tSummon = m_uiSummonIcon.GetSummons;
		if (tSummon == null)
		{
			yield break;
		}


		List<ulong> matarial = new List<ulong>();
		Array.ForEach(m_uiMaterialIcons, x =>
		{
			if (x.GetSummons != null)
			{
				matarial.Add(x.GetSummons.OID);
			}
		});

		if (matarial.Count == 0)
		{
			yield break;
		}

		ZenriMex.User user = ZenriMex.ArdorServer.MyUser;
		float time = 0f;
		float timeConst = 3f;
		int addPoint = 0;

		int error = user.IsEnableExpUpSummons(tSummon.OID, matarial.ToArray(), out addPoint);

		prevPoint = addPoint;

		int currentLv = TableData<TableUserLevel, DataUserLevel>.Instance.CaclLevel(tSummon.Exp);
		int resultLv = TableData<TableUserLevel, DataUserLevel>.Instance.CaclLevel(addPoint);

		if (uiLabResultLv != null)
		{
			// Example: target at level 5 with materials projecting level 5 shows 6, and with
			// materials projecting level 8 shows 8.
			uiLabResultLv.text = ((resultLv <= currentLv) ? (currentLv + 1).ToString() : (resultLv.ToString()));
		}

		float tempCurrendPoint = currentPoint;
		float tempPoint = 0f;
		currentPoint = prevPoint;
		
		do
		{
			time += Time.deltaTime;

			// After three seconds the exact total is drawn and the break ends the loop.
			if (time > timeConst)
			{
				time = -1f;
				LevelBar(prevPoint);
				break;
			}

			tempPoint = Mathf.Lerp(tempCurrendPoint, prevPoint, time / timeConst);
			LevelBar(tempPoint);

			yield return null;
		}
		while (timeConst != -1f);
	}
}
