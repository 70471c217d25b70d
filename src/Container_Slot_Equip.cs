/*
 * Shows a copy of a picked jewel icon above a slot panel and replays that panel's tweens.
 * SetEquipSolts hands the summon and the three callbacks to the base SetData. It then builds the
 * InJewelIcon clone once and reuses it afterwards, moves it to the jewel's position, and resets
 * then plays the cached tweens. CancelFunc hides the panel.
 */
using System;
using UnityEngine;

public class Container_Slot_Equip : Container_Slot
{
	public UIWidget m_parent;
	public GameObject icon = null;
	public GameObject m_TweenObj = null;

	InJewelIcon	m_targetIcon = null;
	UITweener[] m_tweener = null;

	public Action m_GemActionFunc = null;

	UIPanel m_panel = null;

	public void SetEquipSolts(ZenriMex.Summons target, InJewelIcon jewel, Action<int, ulong> func, Action<int, ulong> unlock, Action<int, ulong> pull )
	{
		SetData(target, func,unlock, pull);

		if (m_targetIcon == null)
		{
			m_targetIcon = NGUITools.AddChild (m_parent.gameObject, icon).GetComponent<InJewelIcon> ();

		}

		// Cleared on every call, so a caller must assign the action after SetEquipSolts; until
		// then EquipGemFunc does nothing.
		m_GemActionFunc = null;

		Camera cam = UIStateMachine.StaticUIMachine.rootCamera.camera;

		if (m_panel == null)
		{
			m_panel = jewel.GetComponentInParent<UIPanel>();
		}

		Vector3 v = jewel.transform.localPosition;

		// The enclosing panel's local y is added to the jewel's, e.g. jewel y 40 in a panel at y
		// -120 puts the clone at y -80.
		float yy = v.y+m_panel.transform.localPosition.y;
		m_targetIcon.transform.localPosition = new Vector3(v.x, yy, v.z);

		m_targetIcon.SetJewel(jewel.m_idx, jewel.m_Gem);

		NGUITools.SetActive(m_targetIcon.m_select.gameObject, true);
		NGUITools.SetActive(gameObject, true);
		TweenerReset ();
		TweenerPlay ();
	}

	public void EquipGemFunc()
	{
		if (m_GemActionFunc != null)
		{
			m_GemActionFunc();
		}
	}

	public void CancelFunc()
	{
		NGUITools.SetActive(gameObject, false);
	}

	void TweenerReset()
	{
		if(m_tweener == null)
		{
			m_tweener = m_TweenObj.GetComponentsInChildren<UITweener>(true);
		}

		for (byte i = 0; i < m_tweener.Length; i++)
		{
			m_tweener[i].ResetToBeginning();
		}
	}

	void TweenerPlay()
	{
		if(m_tweener == null)
		{
			m_tweener = m_TweenObj.GetComponentsInChildren<UITweener>(true);
		}

		for (byte i = 0; i < m_tweener.Length; i++)
		{
			m_tweener[i].PlayForward();
		}
	}
}
