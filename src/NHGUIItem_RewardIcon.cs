/*
 * Shows one reward as a clickable icon. SetReward creates the icon under uiGoIconAnchor on first
 * use, fills it from the reward entry and keeps that entry. The button wired in Awake then opens a
 * simple reward info popup for the kept entry's No.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;
using ZenriMex;

public class NHGUIItem_RewardIcon : MonoBehaviour
{
	public UIButton uiBtn;
	public GameObject uiGoIconAnchor;

	private RewardItemPackage loadedIcon = null;
	private eType itemType = eType.InValid;

	public enum eType
	{
		InValid = -1,
		ScenarioGame,

		Max
	}

	protected void Awake()
	{
		if (uiBtn != null)
		{
			EventDelegate.Set(uiBtn.onClick, OnRewardInfo);
		}
	}

	public bool SetReward(DataRWDList _rewardInfo)
	{
		if (null == loadedIcon)
		{
			// 아이콘 Instantiate
			loadedIcon = NHCommonUtils.AttachRewardItemPackage(uiGoIconAnchor, "icon");
		}
		
		loadedIcon.SetRewardItem(_rewardInfo.RWD_Type, _rewardInfo.ID_VL, _rewardInfo.RWD_VL);
		
		if (_rewardInfo.RWD_Type == eRewardType.Equip)
		{
			DataItem rewardItem = TableData<TableItem, DataItem>.Instance.Find(_rewardInfo.ID_VL);
		}
		else if (_rewardInfo.RWD_Type == eRewardType.Summons)
		{
			DataSummons rewardSummons = TableData<TableSummons, DataSummons>.Instance.Find(_rewardInfo.ID_VL);
		}

		info = _rewardInfo;

		return true;
	}

	DataRWDList info = null;
	public void OnRewardInfo()
	{
		// Nothing opens before SetReward has run, because info starts null.
		if (info == null)
			return;

		NHGUIPopup<NHPopup_SimpleRewardInfo>.Show(info.No, true);
	}
}
