/*
 * Fills one boss raid dungeon row with its title, reward items, lock state and recommended battle
 * power, and reports clicks with the row index and unlock flag. SetRaidDungeonItem stores the
 * index, required battle point and unlock result that OnItemSelect and ReflashState read. While
 * the row is enabled, ReflashState is registered with NHGlobalEvent and re-checks the selection
 * highlight against the popup's static SelectDungeonIndex.
 */
using System.Collections.Generic;
using UnityEngine;
using ZenriMex;
public class NHGUIItem_RaidDungeonList : MonoBehaviour
{
	public delegate void OnClickParentCB(int id,bool unLock);

	public UILabel uiLblTitle;
	public UILabel uiLblPower;

	public UIButton uiBtnSelect;
	public UISprite m_SprSelect;
	public UILabel uiLblStageInfo;

	public UIGrid uiGrid;

	private RewardItemPackage[] rwdPackages;

	public GameObject uiLockObj;
	public UILabel uiLblLockInfo;

	public NHGUIItem_RaidDungeonList.OnClickParentCB onClickParentCB;
	
	private int m_ReqBattlePoint;
	private int m_Index;
	private bool m_UnLock;

	private void Awake()
	{
		if (this.uiBtnSelect != null)
		{
			EventDelegate.Set(this.uiBtnSelect.onClick, OnItemSelect);
		}
	}

	public void OnItemSelect()
	{
		NHGlobalEvent.SetDirty(true);
		// Locked rows still report the click with unLock false, so the parent decides how to
		// react. Static-method callbacks have a null Target and are skipped.
		if (onClickParentCB != null && onClickParentCB.Target != null)
		{
			onClickParentCB(this.m_Index,this.m_UnLock);
		}
	}

	private void OnEnable()
	{
		NHGlobalEvent.Add(ReflashState);
	}

	private void OnDisable()
	{
		NHGlobalEvent.Remove(ReflashState);
	}

	public void SetRaidDungeonItem(int idx, DataBossBTL info, NHGUIItem_RaidDungeonList.OnClickParentCB cb)
	{
		m_Index = idx;
		onClickParentCB = cb;

		this.uiLblTitle.text = TextLoader.Get(Files.BossBTL, info.No);
		m_ReqBattlePoint = info.ReqBattlePoint;
		int[] BossItems = info.Rewards;
		// The reward array grows when a reused row has more rewards.
		if (rwdPackages == null || rwdPackages.Length < BossItems.Length)
		{
			System.Array.Resize(ref rwdPackages, BossItems.Length);
		}

		for (byte i = 0; i < BossItems.Length; i++)
		{
			CommFunc.MakeRWDListItem(uiGrid.gameObject, ref rwdPackages[i], BossItems[i]);
		}

		string lockDesc = string.Empty;
		// lockDesc receives the text shown under the lock overlay.
		m_UnLock = ArdorServer.MyUser.clearedAct.IsCleardSingleAct(info.Limit_SingleACT, info.Boss_ACT_Diff_Info, out lockDesc,true);
		NGUITools.SetActive(uiLockObj, !m_UnLock);
		uiLblLockInfo.text = lockDesc;

		ReflashState(false);
	}

	public void ReflashState(bool _onlyBody = true)
	{
		NGUITools.SetActive(m_SprSelect.gameObject, NHPopup_DungeonViewBossRaid.SelectDungeonIndex == this.m_Index ? true : false);
		// Recomputed on each refresh from the current main character's battle power, so the label
		// follows changes in that power.
		uiLblPower.text = NHCommonUtils.RecommendBattlePower(m_ReqBattlePoint, NHUIHelper.curMainChar.StatInfo.m_BattlePower);
	}
}
