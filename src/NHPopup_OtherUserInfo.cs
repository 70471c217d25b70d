/*
 * Shows another player's three characters with their equipment and summons, read by name from the
 * local user's PvP info. ShowWindow fills a three-entry cache with consecutive kinds starting at
 * Fighter, makes the Fighter the current character in NHUIHelper.OtherUserChar and calls
 * NHGlobalEvent.SetDirty. ReflashState is registered on that global event only while the popup is
 * enabled. It pushes the current character into every equip and summon slot, then shows all three
 * on the shared NHCharacterRT view. The previous and next buttons swipe that view and switch the
 * current kind only when the swipe reports success.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ZenriMex;
using System.Timers;

public class NHPopup_OtherUserInfo : NHGUIPopup<NHPopup_OtherUserInfo>
{
	#region Member Values 		///////////////////////////////////////////////////////////////
	public UIButton uiButtonPrevious;
	public UIPlayTween uiTweenPrev;
	public UIButton uiButtonNext;
	public UIPlayTween uiTweenNext;

	public NHGUIEquipIconSlot[] m_uiEquipSlot = null;
	public NHGUISummonSlot[] m_uiSummonSlot = null;

	private ZenriMex.eDeckType m_deckType;
	private Character[] m_uicharacters = null;

	private eCharacterKind m_Kindid = eCharacterKind.Fighter;
	#endregion

	#region System
	protected override void Awake()
	{
		base.Awake();

		// Slots not assigned in the inspector are gathered from children, inactive ones included,
		// and every slot is switched to the OtherUserInfo mode before use.
		if (null == m_uiEquipSlot || 0 == m_uiEquipSlot.Length)
		{
			m_uiEquipSlot = this.gameObject.GetComponentsInChildren<NHGUIEquipIconSlot>(true);
		}

		for (int i = 0; i < m_uiEquipSlot.Length; i++)
		{
			m_uiEquipSlot[i].SetMode(NHGUIEquipIconSlot.eType.OtherUserInfo);
		}

		if (null == m_uiSummonSlot || 0 == m_uiSummonSlot.Length)
		{
			m_uiSummonSlot = this.gameObject.GetComponentsInChildren<NHGUISummonSlot>(true);
		}

		for (int i = 0; i < m_uiSummonSlot.Length; i++)
		{
			m_uiSummonSlot[i].SetMode(NHGUISummonSlot.eType.OtherUserInfo);
		}

		if (null != uiButtonPrevious)
		{
			// EventDelegate.Set replaces any listener already on the button, so each button keeps
			// one handler, passing -1 or 1 as the direction.
			EventDelegate.Set(uiButtonPrevious.onClick, 
				delegate()
				{
					OnNextCharacterButtonClick(-1);
				}
			);		
		}

		if (null != uiButtonNext)
		{
			EventDelegate.Set(uiButtonNext.onClick, 
				delegate()
				{
					OnNextCharacterButtonClick(1);
				}
			);		
		}

	}

	void OnEnable()
	{
		NHGlobalEvent.Add(ReflashState);
	}

	void OnDisable()
	{
		NHMonoSingleton<NHCharacterRT>.Instance.Hide();
		NHGlobalEvent.Remove(ReflashState);
	}

	void ShowWindow(string _name, ZenriMex.eDeckType deckType)
	{
		// The view must exist before ShowWindow returns, because ReflashState and the swipe
		// handlers call NHCharacterRT.Instance without a null check.
		if (null == NHMonoSingleton<NHCharacterRT>.Instance)
		{
			// RT 초기화
			GameObject.Instantiate(NHCharacterManager.Instance.LoadCharacterRT(), new Vector3(0, -50, 0), Quaternion.identity);
		}

		User user = ZenriMex.ArdorServer.MyUser;

		if (null == m_uicharacters)
		{
			m_uicharacters = new Character[3];
		}

		m_deckType = deckType;
		m_Kindid = eCharacterKind.Fighter;
		// Kinds are consecutive enum values: i = 0 asks for Fighter, i = 1 for Fighter + 1 and i =
		// 2 for Fighter + 2, each stored at the same index.
		for (int i=0; i<m_uicharacters.Length; ++i)
		{
			ZenriMex.Character character = null;
			user.pvpInfo.GetCharacterInfo(_name, (ZenriMex.eCharacterKind)((int)m_Kindid+i), out character);
			m_uicharacters[i] = character;
		}

		NHUIHelper.OtherUserChar = System.Array.Find(m_uicharacters, delegate(Character x) { return x.KindID == m_Kindid; });

		NHGlobalEvent.SetDirty();
	}

	private void ReflashState(bool _onlyBody = true)
	{
		Character curCharacter = NHUIHelper.OtherUserChar;

		for (int i=0; i<m_uiEquipSlot.Length; ++i)
		{
			m_uiEquipSlot[i].ReflashState(curCharacter, m_deckType);
		}

		for (int i=0; i<m_uiSummonSlot.Length; ++i)
		{
			m_uiSummonSlot[i].ReflashState(curCharacter, m_deckType);
		}

		NHMonoSingleton<NHCharacterRT>.Instance.Show(m_Kindid, m_uicharacters);
	}

	/// <summary>
	/// Only 1 and -1 do anything. The next kind is taken from the character current at click time,
	/// captured before the swipe, and nothing changes when the swipe callback reports false.
	/// </summary>
	private void OnNextCharacterButtonClick(int dir)
	{
		string cid = string.Empty;
		Character _character = NHUIHelper.OtherUserChar;

		if (1 == dir)
		{
			NHMonoSingleton<NHCharacterRT>.Instance.SwipeRight( delegate(bool rtn) 
			{
				if (rtn)
				{
					m_Kindid = _character.GetNextCharacterType(dir);
					this.uiTweenNext.Play(true);
					NHUIHelper.OtherUserChar = System.Array.Find(m_uicharacters, delegate(Character x) { return x.KindID == m_Kindid; });
					NHGlobalEvent.SetDirty();
				}
			});
		}
		else if (-1 == dir)
		{
			NHMonoSingleton<NHCharacterRT>.Instance.SwipeLeft( delegate(bool rtn) 
			{
				if (rtn)
				{
					m_Kindid = _character.GetNextCharacterType(dir);
					this.uiTweenPrev.Play(true);		
					NHUIHelper.OtherUserChar = System.Array.Find(m_uicharacters, delegate(Character x) { return x.KindID == m_Kindid; });
					NHGlobalEvent.SetDirty();	
				}
			});
		}
	}

	#endregion
}
