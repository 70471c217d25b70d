/*
 * Drives a two-choice difficulty popup for a boss group. SetLevel fills the easy and hard reward
 * slots from the group's entries in BossBTLProto, remembers the group, shows the panel and plays
 * its child tweens forward. The two toggles feed LevelSelect, which tracks whether easy is picked.
 * Each of the OK, cancel and close buttons runs its optional callback, rewinds the tweens to their
 * start and hides the panel, so the next SetLevel replays the opening animation.
 */
using System;
using UnityEngine;

using ZenriMex;
using ProtoData;

public class InWorldBossLevel : MonoBehaviour
{
	[Serializable]
	public struct RewardInfo
	{
		public UIToggle Toggle;
		public UISprite Icon;
		public UILabel	Info;
		public UILabel	InfoLevel;
	}

	public delegate void VoidFunc();

	// Variables
	public Container_InWorld InWorld;

	public UILabel	Title;
	public UIButton	CloseBtn;
	public UIButton CancelBtn;
	public UIButton	OkBtn;

	public RewardInfo	SelectEasy;
	public RewardInfo	SelectHard;

	public VoidFunc		GoPartyFunc;
	public VoidFunc		CancelFunc;
	public VoidFunc		CloseFunc;

	UITweener[] m_tweener;
	int			m_groupID	= -1;
	/// <summary>
	/// True when the easy toggle is the active one; only LevelSelect sets it.
	/// </summary>
	bool		m_bEasy;

	private void Start()
	{
		EventDelegate.Set(OkBtn		.onClick,		GoPartyAction);
		EventDelegate.Set(CancelBtn	.onClick,		CancelAction);
		EventDelegate.Set(CloseBtn	.onClick,		CloseAction);

		EventDelegate.Set(SelectEasy.Toggle.onChange,	LevelSelect);
		EventDelegate.Set(SelectHard.Toggle.onChange,	LevelSelect);
	}

	/// <summary>
	/// A null Info returns at once, leaving the panel and the stored group unchanged.
	/// </summary>
	public void SetLevel(BossBTLInfo Info)
	{
		if (Info == null)
			return;

		BossBTLInfo[] list = BossBTLProto.GetBossGroupInfo(Info.m_Group);

		for (byte i = 0; i < list.Length; i++)
		{
			if (list[i].m_Type == (int)eBossBTLType.Easy)
			{
				SelectEasy.Icon.atlas	= null;
				SelectEasy.Info.text	= "Boss Reward Info\n반드시 스트링 테이블을 참조합니다.".Replace(@"\n", "\n");
			}
			if (list[i].m_Type == (int)eBossBTLType.Hard)
			{
				SelectHard.Icon.atlas	= null;
				SelectHard.Info.text	= "Boss Reward Info\n반드시 스트링 테이블을 참조합니다.".Replace(@"\n", "\n");
			}
		}

		m_groupID				= Info.m_Group;
		// Easy is marked as the default choice of the toggle pair.
		SelectEasy.Toggle.startsActive	= true;
		SelectHard.Toggle.startsActive	= false;

		gameObject.SetActive(true);
		TweenPlay ();
	}

	/// <summary>
	/// Easy is checked first, so if both toggles read true the easy choice wins; if neither is on,
	/// the previous value stays.
	/// </summary>
	void LevelSelect()
	{
		if (SelectEasy.Toggle.value)
		{
			m_bEasy = true;
			return;
		}
		else if (SelectHard.Toggle.value)
		{
			m_bEasy = false;
			return;
		}
	}

	void GoPartyAction()
	{
		BossBTLInfo[] list = BossBTLProto.GetBossGroupInfo(m_groupID);

		for (byte i = 0; i < list.Length; i++)
		{
			if (m_bEasy	== true && list[i].m_Type == (int)eBossBTLType.Easy)
			{}
			else if (m_bEasy == false && list[i].m_Type == (int)eBossBTLType.Hard)
			{}
		}

		if (GoPartyFunc != null)
		{
			GoPartyFunc();
		}

		TweenEnable ();
		gameObject.SetActive(false);
	}

	void CancelAction()
	{
		if (CancelFunc != null)
		{
			CancelFunc();
		}

		TweenEnable ();
		gameObject.SetActive(false);
	}

	void CloseAction()
	{
		if (CloseFunc != null)
		{
			CloseFunc();
		}

		TweenEnable ();
		gameObject.SetActive(false);
	}

	void TweenEnable()
	{
		// The child tweener list is fetched on first use and cached for both TweenEnable and
		// TweenPlay.
		if (m_tweener == null)
			m_tweener = GetComponentsInChildren<UITweener>();

		for (byte i = 0; i < m_tweener.Length; i++)
		{
			m_tweener[i].ResetToBeginning();
		}
	}

	void TweenPlay()
	{
		if (m_tweener == null)
			m_tweener = GetComponentsInChildren<UITweener>();

		for (byte i = 0; i < m_tweener.Length; i++)
		{
			m_tweener[i].PlayForward();
		}
	}
}
