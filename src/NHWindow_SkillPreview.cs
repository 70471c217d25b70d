/*
 * Window for previewing a summon's skill. ShowWindow broadcasts a show message and sets the skill
 * name. It then stores the back type, loads the preview scene additively, and waits until
 * SkillPreviewMgr exists before fading in. OnBack broadcasts a hide message, ends the preview, and
 * reopens the summon preview popup with the stored back type. The replay button asks the manager
 * to repeat the preview.
 */
using UnityEngine;
using System.Collections;

using ZenriMex;

public class NHWindow_SkillPreview : NHGUIWindow
{
	public UILabel uiLabName;
	public UIButton uiBtnClose;
	public UIButton uiBtnReplay;

	/// <summary>
	/// Set by ShowWindow and cast to NHPopup_SummonPreview.eCallType in OnBack, so the popup
	/// reopens with the call type passed in here.
	/// </summary>
	byte backType;

	protected void Awake()
	{
		base.Awake();

		if (uiBtnClose != null)
		{
			EventDelegate.Set(uiBtnClose.onClick, () => { OnBack(); });
		}

		if (uiBtnReplay != null)
		{
			EventDelegate.Set(uiBtnReplay.onClick, () => { OnClickReplay(); });
		}
	}

	public override void OnBack()
	{
		if (NHMessageObjectManager.Instance != null)
		{
			NHMessageObjectManager.Instance.SendGameMessageToAll(null, eGameMessage.SkillPreviewHide, null);
		}

		if (SkillPreviewMgr.Instance != null)
		{
			SkillPreviewMgr.Instance.End();
		}
		
		base.OnBack();
		// The summon preview popup is shown only after the base back handling has run.
		NHGUIPopup<NHPopup_SummonPreview>.Show(SkillPreviewMgr.preViewSummon, (NHPopup_SummonPreview.eCallType)backType);
	}

	void SetInfo()
	{
		Summons info = SkillPreviewMgr.preViewSummon;

		DataSummons data = TableData<TableSummons, DataSummons>.Instance.Find(info.KindID);
		// Three table rows are looked up, but only the summon's skill name reaches the label.
		DataSummonsSkillup skillUpInfo = TableData<TableSummonsSkillup, DataSummonsSkillup>.Instance.Find(data.SummonClan, info.skillLevel);
		DataSummonsSkill skill = TableData<TableSummonsSkill,DataSummonsSkill>.Instance.Find(skillUpInfo.m_ActiveSkillID1);

		uiLabName.text = info.SkillName();
	}

	void OnClickClose()
	{
		
	}

	void OnClickReplay()
	{
		if (SkillPreviewMgr.Instance != null)
		{
			SkillPreviewMgr.Instance.Repeat();
		}
	}

	public void SetVisibleReplayBtn(bool bVisible)
	{
		NGUITools.SetActive(uiBtnReplay.gameObject, bVisible);
	}

	IEnumerator ShowWindow(byte _backType)
	{
		if (NHMessageObjectManager.Instance != null)
		{
			NHMessageObjectManager.Instance.SendGameMessageToAll(null, eGameMessage.SkillPreviewShow, null);
		}

		SetInfo();
		backType = _backType;

		NHLevelTransaction.LoadLevelAdditive("Scenario_SkillPreview");
		// Polls once per frame until the additively loaded scene provides
		// SkillPreviewMgr.Instance. The loop has no time limit, so the fade-in waits for that
		// manager.
		while (true)
		{
			if (SkillPreviewMgr.Instance != null)
			{
				break;
			}
			yield return null;
		}
		NHLevelTransaction.FadeIn();
		yield break;
	}

	public override void OnFrontTop(bool forward)
	{
		base.OnFrontTop(forward);
		NHTownUI_Global.SetGlobalUIState(NHTownUI_Global.eType.SkillPreView);
	}
}
