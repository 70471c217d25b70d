/*
 * Shows a scrollable list of dungeon stages in boss or multi mode, reusing a pool of
 * InWorldMapStageItem rows under GridParent. BossStateListSet sizes the pool with CreateItem,
 * fills one row per boss group that allows single play, and records the mode. Clicking a row
 * highlights it and, when a client mode is active, enables OK only if the user has the act open
 * and enough tickets. OK, exit and close rewind the child tweens and hide the panel; exit also
 * clears the selection and runs exitFunc. Each row tells a click from a drag by watching the
 * scroll view's momentum while pressed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using ZenriMex;
using ProtoData;

public class InWorldMapStage : MonoBehaviour
{
	// Delegate
	public delegate void VoidFunc();

	// Enum
	enum StageMode
	{
		Boss		= 0,
		Multi,
	}

	// Veriables
	private StageMode	m_mode;

	// Pubilc
	public	Container_InWorld	InWorld;

	public UIButton				ExitBtn;
	public UIButton				CloseBtn;
	public UIButton				OkBtn;

	public UILabel				Title;

	public UIGrid				GridParent;

	public GameObject			StateItem;

	public VoidFunc				exitFunc;

	UITweener[]								m_tweener;

	List<InWorldMapStageItem>	m_StateItems	= new List<InWorldMapStageItem>();

	/// <summary>
	/// Index into m_StateItems of the highlighted row, or -1 when none.
	/// </summary>
	int										m_nSelectIdx = -1;

	private void Start()
	{
		EventDelegate.Set(ExitBtn	.onClick,			ExitFunc);
		EventDelegate.Set(CloseBtn	.onClick,			ExitFunc);

		EventDelegate.Set(OkBtn		.onClick,			OkFunc);
	}

	public void MultiStateListSet()
	{
		Title.text = "멀티 던전 리스트";

		List<MultiDungeonInfo>		list = ProtoData.MultiDungeonProto.MultiDGMaps.Values.ToList();

		CreateItem(list.Count);

		int set = 0;

		for (byte i = 0; i < list.Count; i++)
		{
			MultiDungeonInfo	info = ProtoData.MultiDungeonProto.GetMultiDGInfo(i + 1);

		}

		m_mode = StageMode.Multi;

		gameObject.SetActive(true);
		TweenPlay ();
	}

	public void BossStateListSet()
	{
		Title.text = "보스 던전 리스트";

		List<BossBTLInfo>		list = ProtoData.BossBTLProto.BossMaps.Values.ToList();

		CreateItem(list.Count);

		int set = 0;

		// Boss entries are looked up by id i + 1, so ids are taken to run from 1 to the map's
		// count.
		for (byte i = 0; i < list.Count; i++)
		{
			BossBTLInfo info = ProtoData.BossBTLProto.GetBossBTLInfo(i + 1);

			// Rows are filled densely: set only advances for accepted entries, so with entries
			// whose limits are 3, 0 and 2 in distinct groups, rows 0 and 1 are used and row 2
			// stays hidden.
			if (info.m_Limit_SingleAct <= 0)
				continue;
			// CreateItem reset every groupID to -1, so this check only sees rows placed in this
			// pass, and each group gets a row only for its first qualifying entry in id order.
			if (!BossOverLapCheck(info.m_Group))
				continue;

			m_StateItems[set].StageItemBossSet(info);
			m_StateItems[set].clickFunc			= OnClickBossState;
			m_StateItems[set].idx				= set;

			m_StateItems[set].gameObject.SetActive(true);

			set++;
		}

		m_mode = StageMode.Boss;

		gameObject.SetActive(true);
		TweenPlay ();
	}

	private bool MultiOverLapCheck(int groupID)
	{
		for (byte i = 0; i < m_StateItems.Count; i++)
		{
			if (m_StateItems[i].groupID == groupID)
				return false;
		}

		return true;
	}

	private bool BossOverLapCheck(int groupID)
	{
		for (byte i = 0; i < m_StateItems.Count; i++)
		{
			if (m_StateItems[i].groupID == groupID)
				return false;
		}

		return true;
	}

	void OnClickMultiState(int idx)
	{
		if (m_nSelectIdx > -1)
		{
			m_StateItems[m_nSelectIdx].Select.gameObject.SetActive(false);
		}
		
		m_nSelectIdx = idx;
		
		m_StateItems[m_nSelectIdx].Select.gameObject.SetActive(true);

		if (ZenriMexMgr.ModeID == ClientMode.None)
		{
			return;
		}

		User pUser = ZenriMexMgr.MyUser;

		MultiDungeonInfo info = MultiDungeonProto.GetMultiDGInfo(m_StateItems[m_nSelectIdx].groupID);
	}

	void OnClickBossState(int idx)
	{
		if (m_nSelectIdx > -1)
		{
			m_StateItems[m_nSelectIdx].Select.gameObject.SetActive(false);
		}

		m_nSelectIdx	= idx;

		m_StateItems[m_nSelectIdx].Select.gameObject.SetActive(true);

		// Without a client mode the row is still highlighted, but OK's enabled state is left as it
		// was.
		if (ZenriMexMgr.ModeID == ClientMode.None)
		{
			return;
		}

		User pUser = ZenriMexMgr.MyUser;

		BossBTLInfo info = BossBTLProto.GetBossBTLInfo(m_StateItems[m_nSelectIdx].actID);


		// Openness is checked on easy difficulty only, and the ticket test can switch OK back off,
		// so OK ends enabled only when the act is open and CurTicket covers m_NeedTicket.
		if (pUser.clearedAct.IsOpenBossAct((short)info.m_ID, eGameDifficultyType.Easy))
		{
			OkBtn.isEnabled = true;

			if (info.m_NeedTicket > pUser.mana.CurTicket)
			{
				OkBtn.isEnabled = false;
			}
		}
		else
		{
			OkBtn.isEnabled = false;
		}
	}
 
	/// <summary>
	/// Grows the pool to at least count rows by cloning StateItem under GridParent, then resets
	/// each row's ids, stacks rows 152 units apart downward (row 3 sits at y = -456) and hides all
	/// rows, including any beyond count; callers re-activate the rows they fill.
	/// </summary>
	void CreateItem(int count)
	{
		for (byte i = 0; i < count; i++)
		{
			if (m_StateItems.Count <= i)
			{
				InWorldMapStageItem inst = NGUITools.AddChild(GridParent.gameObject, StateItem).GetComponent<InWorldMapStageItem>();
				m_StateItems.Add(inst);
			}

			m_StateItems[i].idx							= -1;
			m_StateItems[i].actID						= -1;
			m_StateItems[i].groupID						= -1;

			m_StateItems[i].transform.localPosition	= new Vector3(0,-152 * i,0);
			m_StateItems[i].gameObject.SetActive(false);
		}

		if (m_StateItems.Count >= count)
		{
			for (int i = count; i < m_StateItems.Count; i++)
			{
				m_StateItems[i].transform.localPosition	= new Vector3(0,-152*i,0);
				m_StateItems[i].gameObject.SetActive(false);
			}
		}
	}

	void OkFunc()
	{
		// Nothing happens without a selection; the panel hides before the mode branch runs.
		if (m_nSelectIdx == -1)
		{
			return;
		}

		TweenEnable ();
		gameObject.SetActive(false);

		if (m_mode == StageMode.Boss)
		{
			BossBTLInfo info = BossBTLProto.GetBossBTLInfo(m_StateItems[m_nSelectIdx].actID);
			
		}
		
		if (m_mode == StageMode.Multi)
		{
		}
	}

	void ExitFunc()
	{
		if (exitFunc != null)
		{
			exitFunc();
		}

		// Clearing the selection here means the next click starts with no previous row to
		// unhighlight.
		m_nSelectIdx		= -1;

		TweenEnable ();
		gameObject.SetActive(false);
	}

	void LevelAndGoParty()
	{
		if (m_mode == StageMode.Boss)
		{
		}
		
		
		if (m_mode == StageMode.Multi)
		{
		}
	}

	void LevelCancel()
	{
		gameObject.SetActive(true);
		TweenPlay ();
	}
	
	void LevelClose()
	{
		if (exitFunc != null)
		{
			exitFunc();
		}
	}

	#region AboutTween

	void TweenEnable()
	{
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

	#endregion
}

public class InWorldMapStageItem : MonoBehaviour
{
	// Delegate
	public delegate void VoidFunc(int idx);

	// Public
	public GameObject	Select;

	public UISprite		Icon;
	public UILabel		Title;
	public UILabel		Info;

	public GameObject	Token;
	public UILabel		TokenText;

	public GameObject	Ticket;
	public UILabel		TicketText;
	[HideInInspector] public int idx		= -1;
	[HideInInspector] public int groupID	= -1;
	[HideInInspector] public int actID		= -1;

	public VoidFunc	clickFunc;

	UIScrollView 	scrollView;

	bool		bDown;
	bool		bScroll;

	void Start()
	{
		scrollView = gameObject.GetComponent<UIDragScrollView>().scrollView;
	}

	/// <summary>
	/// While pressed, any scroll momentum marks the press as a drag so that OnPress on release
	/// skips the click.
	/// </summary>
	void Update()
	{
		if (bDown && scrollView.currentMomentum != Vector3.zero)
		{
			bScroll = true;
		}
	}

	void OnPress(bool isDown)
	{
		if (isDown)
		{
			bDown		= true;
		}
		else if (isDown == false)
		{
			bDown		= false;

			if (bScroll)
			{
				bScroll	= false;
				return;
			}

			OnClickedFunc();
		}
	}

	void OnClickedFunc()
	{
		if (clickFunc != null)
		{
			clickFunc(idx);
		}
	}

	/// <summary>
	/// Takes the icon from the summon linked to the boss's first monster, falling back to no atlas
	/// when there is none.
	/// </summary>
	public void StageItemBossSet(BossBTLInfo info)
	{
		MonsterProtoInfo		mon		= MonsterProto.GetMosterInfo(info.m_Monster1No);
		SummonsProtoInfo		sum		= SummonsProto.GetSummonsInfo (mon.m_SummonsNum);

		if (sum != null)
		{
			Icon.atlas		= SingletonDontD<UIDataMgr>.Instance.GetSummonIconAtlas(mon.m_SummonsNum);
			Icon.spriteName	= sum.File1;
		}
		else
		{
			Icon.atlas		= null;
		}

		Title.text		= info.m_BossName;

		if (ZenriMexMgr.ModeID != ClientMode.None)
		{
			User pUser	= ZenriMexMgr.MyUser;

			// Here openness is checked with the group id on easy difficulty; the description is
			// replaced by a warning when the act is closed or CurTicket is below m_NeedTicket.
			if (pUser.clearedAct.IsOpenBossAct((short)info.m_Group, eGameDifficultyType.Easy))
			{
				Info.text	= info.m_Desc;

				if (pUser.mana.CurTicket < info.m_NeedTicket)
				{
					Info.text	= "[FF0000]티겟[-]이 모자릅니다.";
				}
			}
			else
			{
				Info.text	= "[FF0000]생성[-]할 수 없는 보스방입니다.";
			}
		}
		else
		{
			Info.text	= info.m_Desc;
		}

		Ticket.gameObject.SetActive(true);
		TicketText.text	= "X"+info.m_NeedTicket.ToString();

		Token.gameObject.SetActive(false);
		
		// groupID feeds BossOverLapCheck, and actID feeds the lookups in OnClickBossState and
		// OkFunc.
		groupID			= info.m_Group;
		actID			= info.m_ID;

		Select.gameObject.SetActive(false);
	}

	public void StageItemMultiSet(MultiDungeonInfo info)
	{
		Icon.atlas		= null;

		Ticket.gameObject.SetActive(false);

		Select.gameObject.SetActive(false);
	}
}
