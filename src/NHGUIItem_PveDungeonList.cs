/*
 * Builds one row of the PVE dungeon list: title, time limit, recommended power, lock text and the
 * reward icons for the row's state. SetPveItem stores the id, state, lock flag and click callback.
 * It then shows the matching state node, fills the rewards through SetRewardItem and calls
 * ReflashState. ReflashState runs again through NHGlobalEvent while the row is enabled and updates
 * the selection highlight and power label. All table lookups use stage 1 of the dungeon id.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class NHGUIItem_PveDungeonList : MonoBehaviour
{
	public enum EnumPveReward
	{
		E_PVE_REWARD_CHALLENGE,
		E_PVE_REWARD_RESET,
		E_PVE_REWARD_EXPLORE1,
		E_PVE_REWARD_EXPLORE2,
		E_PVE_REWARD_EXPLORE3,
		E_PVE_REWARD_MAX
	}

	public enum EnumPveState
	{
		E_PVE_STATE_CHALLENGE,
		E_PVE_STATE_RESET,
		E_PVE_STATE_EXPLORE,
		E_PVE_STATE_LOCK,
		E_PVE_STATE_MAX
	}

	/// <summary>
	/// Invoked with the row's dungeon id when its button is clicked.
	/// </summary>
	public delegate void OnClickParentCB(int id);

	public GameObject[] m_StateNodes;

	public GameObject[] m_RewardNodes;

	public GameObject m_rwdExploreRoot;

	private RewardItemPackage rwdPackage;

	/// <summary>
	/// One package per explore reward, kept across calls so icons are reused rather than rebuilt.
	/// </summary>
	private RewardItemPackage[] rwdExplore;

	public UILabel m_LabelTitle;

	public UILabel m_LabelLimitTime;

	public UILabel m_LabelPower;

	public UISprite m_SprSelect;

	public UIButton m_BtnSelect;

	public UILabel m_LabelLock;

	private bool m_bLock;

	private int m_PveID;

	private NHGUIItem_PveDungeonList.EnumPveState m_ePveState;

	public NHGUIItem_PveDungeonList.OnClickParentCB onClickParentCB;

	private readonly StringBuilder m_txt = new StringBuilder();

	public int PveID
	{
		get
		{
			return this.m_PveID;
		}
	}

	private void Awake()
	{
		if (this.m_BtnSelect != null)
		{
			EventDelegate.Set(this.m_BtnSelect.onClick, new EventDelegate.Callback(this.OnItemSelect));
		}
	}

	/// <summary>
	/// Static callbacks, whose Target is null, are not invoked; SetPveItem disables the button when
	/// no callback is given.
	/// </summary>
	public void OnItemSelect()
	{
		NHGlobalEvent.SetDirty(true);
		if (this.onClickParentCB.Target != null)
		{
			this.onClickParentCB(this.m_PveID);
		}
	}

	private void OnEnable()
	{
		NHGlobalEvent.Add(new Action<bool>(this.ReflashState));
	}

	private void OnDisable()
	{
		NHGlobalEvent.Remove(new Action<bool>(this.ReflashState));
	}

	/// <summary>
	/// Challenge and reset show the same RP_RWD reward in node 0 or node 1. Explore fills nodes
	/// from index 2, one per reward, so m_RewardNodes needs 2 plus the number of rewards.
	/// </summary>
	private void SetRewardItem()
	{
		DataPVE pveInfo = TableData<TablePVE, DataPVE>.Instance.GetPveInfo(this.m_PveID, 1);
		NGUITools.SetActive(this.m_RewardNodes[0].gameObject, false);
		NGUITools.SetActive(this.m_RewardNodes[1].gameObject, false);
		NGUITools.SetActive(this.m_rwdExploreRoot, false);
		int index_ = 0;
		switch (this.m_ePveState)
		{
		case NHGUIItem_PveDungeonList.EnumPveState.E_PVE_STATE_CHALLENGE:
		{
			NGUITools.SetActive(this.m_RewardNodes[0].gameObject, true);
			index_ = TableData<TablePVE_RP_RWD, DataPVE_RP_RWD>.Instance.Find(this.m_PveID).RP_RWD;
			// Challenge shows node 0 and builds the reward into node 0.
			CommFunc.MakeRWDListItem(this.m_RewardNodes[0], ref this.rwdPackage, index_);
			break;
		}
		case NHGUIItem_PveDungeonList.EnumPveState.E_PVE_STATE_RESET:
		{
			NGUITools.SetActive(this.m_RewardNodes[1].gameObject, true);
			index_ = TableData<TablePVE_RP_RWD, DataPVE_RP_RWD>.Instance.Find(this.m_PveID).RP_RWD;
			CommFunc.MakeRWDListItem(this.m_RewardNodes[1], ref this.rwdPackage, index_);
			break;
		}
		case NHGUIItem_PveDungeonList.EnumPveState.E_PVE_STATE_EXPLORE:
		{
			NGUITools.SetActive(this.m_rwdExploreRoot, true);
			if (this.rwdExplore == null || this.rwdExplore.Length < pveInfo.Rewards.Length)
			{
				// Sized from the first stage seen and grown when a later stage has more rewards.
				Array.Resize(ref this.rwdExplore, pveInfo.Rewards.Length);
			}
			for (int i = 0; i < pveInfo.Rewards.Length; i++)
			{
				index_ = pveInfo.Rewards[i];
				CommFunc.MakeRWDListItem(this.m_RewardNodes[2 + i], ref this.rwdExplore[i], index_);
			}
			break;
		}
		}
		if (this.m_bLock)
		{
			this.m_txt.Remove(0, this.m_txt.Length);
			// The lock text is formatted with the id minus one, e.g. dungeon 5 shows 4.
			this.m_txt.AppendFormat(TextLoader.Get(eCommon.PVE_CONDITIONDESC), this.m_PveID - 1);
			this.m_LabelLock.text = this.m_txt.ToString();
		}
	}

	public void SetPveItem(int pveID, NHGUIItem_PveDungeonList.EnumPveState ePveState, bool isLock, NHGUIItem_PveDungeonList.OnClickParentCB cb)
	{
		this.m_PveID = pveID;
		this.m_ePveState = ePveState;
		this.m_bLock = isLock;
		this.onClickParentCB = cb;
		if (this.onClickParentCB == null)
		{
			this.m_BtnSelect.enabled = false;
		}
		this.m_txt.Remove(0, this.m_txt.Length);
		this.m_txt.AppendFormat(TextLoader.Get(eCommon.UI_PVE_ROOM_TITLE), this.m_PveID);
		this.m_LabelTitle.text = this.m_txt.ToString();
		NHGUIItem_PveDungeonList.EnumPveState enumPveState = this.m_ePveState;
		// Activates only the state node whose index equals the state value, across the four state
		// nodes.
		for (int i = 0; i < 4; i++)
		{
			NGUITools.SetActive(this.m_StateNodes[i], (int)enumPveState == i);
		}
		this.SetRewardItem();
		// Node 3 is then driven by isLock alone, so the lock overlay can appear in any state.
		NGUITools.SetActive(this.m_StateNodes[3].gameObject, isLock);
		DataPVE pveInfo = TableData<TablePVE, DataPVE>.Instance.GetPveInfo(this.m_PveID, 1);
		this.m_txt.Remove(0, this.m_txt.Length);
		// ClearTime is split into minutes and seconds, e.g. 150 gives 2 and 30.
		this.m_txt.AppendFormat(TextLoader.Get(eCommon.PVE_LIMITTIMEDESC), pveInfo.ClearTime / 60, pveInfo.ClearTime % 60);
		this.m_LabelLimitTime.text = this.m_txt.ToString();
		this.ReflashState(false);
	}

	/// <summary>
	/// The highlight is shown only when this row's id is the one selected in the dungeon popup.
	/// </summary>
	public void ReflashState(bool _onlyBody = true)
	{
		NGUITools.SetActive(this.m_SprSelect.gameObject, NHPopup_DungeonViewPVE.SelectPveID == this.m_PveID);
		this.m_LabelPower.text = NHCommonUtils.RecommendBattlePower(TableData<TablePVE, DataPVE>.Instance.GetPveInfo(this.m_PveID, 1).ReqBattlePoint, NHUIHelper.curMainChar.StatInfo.m_BattlePower);
	}
}
