/*
 * Fills one PvP opponent or match-history row with level, name, ladder score, the win or loss
 * result and its score change, and one summon icon per character kind. It shows a selection
 * highlight when this row's user matches the popup's static SelectPvpUserOID. SetUserInfoItem
 * stores the user OID and the click callback that OnItemSelect later passes on. SetHistoryItem
 * goes through SetUserInfoItem after locking the highlight off. While the row is enabled,
 * ReflashState is registered with NHGlobalEvent, and a click marks NHGlobalEvent dirty before
 * notifying the parent.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using ZenriMex;
public class NHGUIItem_PvpBattleList : MonoBehaviour
{
	public delegate void OnClickParentCB(ulong od);

	public GameObject[] battleInfos;
	public GameObject[] anchorSummons;

	public UILabel uiLblLv;
	public UILabel uiLblName;
	public UILabel uiLblLadder;

	public NHGUIItem_SummonIcon pfSummonIcon;
	private NHGUIItem_SummonIcon[] loadedIcon;

	public UILabel uiLoseInfo;
	public UILabel uiWinInfo;

	public UISprite m_SprSelect;
	public UIButton m_BtnSelect;

	public NHGUIItem_PvpBattleList.OnClickParentCB onClickParentCB;
	
	private ulong m_UserOID;
	/// <summary>
	/// Set by SetHistoryItem and never cleared in this class, so a history row never shows the
	/// selection sprite again.
	/// </summary>
	private bool m_bSelectBlock;
	private StringBuilder m_txt = new StringBuilder();

	private void Awake()
	{
		if (m_BtnSelect != null)
		{
			EventDelegate.Set(m_BtnSelect.onClick, OnItemSelect);
		}
	}

	private void OnEnable()
	{
		NHGlobalEvent.Add(ReflashState);
	}

	private void OnDisable()
	{
		// Registration lasts only while the row is enabled, so a disabled row is not refreshed
		// through NHGlobalEvent.
		NHGlobalEvent.Remove(ReflashState);
	}

	public void OnItemSelect()
	{
		NHGlobalEvent.SetDirty(true);
		// A delegate to a static method has a null Target, so only instance-method callbacks are
		// invoked. The null callback passed by SetHistoryItem also stops here.
		if (onClickParentCB != null && onClickParentCB.Target != null)
		{
			onClickParentCB(m_UserOID);
		}
	}

	public void SetUserInfoItem(PVPBaseUserInfo info, NHGUIItem_PvpBattleList.OnClickParentCB cb)
	{
		m_UserOID = info.m_UserOID;
		onClickParentCB = cb;

		m_txt.Remove(0, m_txt.Length);
		m_txt.AppendFormat(TextLoader.Get(eCommon.GLOBAL_LEVEL), TableData<TableUserLevel, DataUserLevel>.Instance.CaclLevel(info.m_Exp));
		uiLblLv.text = m_txt.ToString();
		uiLblName.text = info.m_Name;

		m_txt.Remove(0, m_txt.Length);
		m_txt.AppendFormat("{0} {1}", TextLoader.Get(eCommon.LADDER_SCORE_TITLE), info.m_Score);
		uiLblLadder.text = m_txt.ToString();

		// Only the child whose index equals m_VsRet is shown. For example, m_VsRet 1 activates
		// battleInfos[1] and hides the rest, and a value outside the array hides all of them.
		for (int i = 0, max = battleInfos.Length; i < max; i++)
		{
			NGUITools.SetActive(battleInfos[i], (int)info.m_VsRet == i ? true : false);
		}

		m_txt.Remove(0, m_txt.Length);
		// Results other than Loss and Win leave both labels untouched; only Win puts a plus sign
		// before the score change.
		switch ((ePVPResult)info.m_VsRet)
		{
		case ePVPResult.Loss:
			m_txt.AppendFormat("{0}({1})", TextLoader.Get(eCommon.LOSE), info.m_SocreVar);
			uiLoseInfo.text = m_txt.ToString();
			break;
		case ePVPResult.Win:
			m_txt.AppendFormat("{0}(+{1})", TextLoader.Get(eCommon.WIN), info.m_SocreVar);
			uiWinInfo.text = m_txt.ToString();
			break;
		}
			
		// Icons are created once per anchor and reused on later calls, so the row can be refilled
		// without spawning duplicate icons.
		if (loadedIcon == null)
		{
			loadedIcon = new NHGUIItem_SummonIcon[anchorSummons.Length];
		}

		for (int i = 0, max = loadedIcon.Length; i < max; i++)
		{
			if (loadedIcon[i] == null)
			{
				loadedIcon[i] = NGUITools.AddChild(anchorSummons[i], pfSummonIcon.gameObject).GetComponent<NHGUIItem_SummonIcon>();
			}

			int SummonID = 0;
			// Slot i maps to kind i + 1; a slot whose kind is none of the three keeps SummonID 0.
			eCharacterKind type = (eCharacterKind)(1 + i);
			switch (type)
			{
			case eCharacterKind.Fighter: SummonID = info.m_FighterSummon; break;
			case eCharacterKind.Wizard: SummonID = info.m_WizardSummon; break;
			case eCharacterKind.Archer: SummonID = info.m_ArcherSummon; break;
			}
			DataSummons data = TableData<TableSummons, DataSummons>.Instance.Find(SummonID);
			// When no summon matches, the icon keeps whatever it showed before but is still
			// refreshed.
			if (data != null)
			{
				loadedIcon[i].SetSummonInfo(data, null);
			}
			loadedIcon[i].ReflashState();
		}

		ReflashState(false);
	}

	public void SetHistoryItem(PVPBaseUserInfo info)
	{
		m_bSelectBlock = true;
		NGUITools.SetActive(m_SprSelect.gameObject, false);
		SetUserInfoItem(info, null);
	}


	public void ReflashState(bool _onlyBody = true)
	{
		if(m_bSelectBlock) return;

		NGUITools.SetActive(m_SprSelect.gameObject, NHPopup_DungeonViewPVP.SelectPvpUserOID == m_UserOID);
	}
}
