/*
 * Runs a three-tier difficulty popup used for both single acts and multi dungeons. SetActLevel and
 * SetMultiLevel each clear the stored act and multi state, rebind OK to their own action, reset
 * the toggles to the first tier and fill the tier texts. Both return early while no client mode is
 * set; otherwise they store their id, show the panel and play its tweens. LevelSelect records the
 * chosen tier and, where a cap is set, enables OK only up to that tier. GoToSenario later uses the
 * stored act id and tier to call C2S_CreateGame for a scenario game.
 */
using System;
using UnityEngine;

using ZenriMex;
using ProtoData;

public class InWorldStageLevel : MonoBehaviour
{
	// Delegate
	public delegate void VoidFunc();

	// Structure
	[Serializable]
	public struct RewardInfo
	{
		public	UIToggle	Toggle;
		
		public	UISprite	Icon;
		public	UILabel		Info;
		public	UILabel		InfoLevel;
	}

	// Variables
	// Pubilc
	public	Container_InWorld InWorld;

	public	UILabel		Title;

	public	UIButton	CloseBtn;
	public	UIButton	CancelBtn;

	public	UIButton	OkBtn;

	public RewardInfo[]	SelectLevel;

	public	VoidFunc	GoActFunc;
	public	VoidFunc	GoPartyFunc;
	public	VoidFunc	CancelFunc;
	public	VoidFunc	CloseFunc;

	// Private
	UITweener[]			m_tweener;

	/// <summary>
	/// Index of the checked toggle, 0 to SelectLevel.Length - 1; GoToSenario adds 1 to turn it into
	/// a difficulty value.
	/// </summary>
	byte				m_selectLevel;

	/// <summary>
	/// -1 means no act is set; SetActLevel stores the passed id only when a client mode is active.
	/// </summary>
	short				m_setActID				= -1;
	int					m_setActLevel			= -1;

	/// <summary>
	/// Highest tier index the user may start in multi mode, or -1 when not computed.
	/// </summary>
	int					m_setMultiLevel			= -1;
	int					m_setMultiGroupID		= -1;

	private void Start()
	{
		EventDelegate.Set(CancelBtn	.onClick,		CancelAction);
		EventDelegate.Set(CloseBtn	.onClick,		CloseAction);

		for (byte i = 0; i < SelectLevel.Length; i++)
		{
			EventDelegate.Set(SelectLevel[i].Toggle.onChange,		LevelSelect);
		}
	}

	public void Init()
	{

	}

	public void SetMultiLevel(int groupID)
	{
		m_setActID					= -1;
		m_setActLevel				= -1;

		m_setMultiLevel				= -1;
		m_setMultiGroupID			= -1;

		// EventDelegate.Set replaces the previous OK handler, so OK runs whichever of
		// GoPartyAction or GoActAction the last setup bound.
		EventDelegate.Set(OkBtn		.onClick,		GoPartyAction);

		for (byte i = 0; i < SelectLevel.Length; i++)
		{
			SelectLevel[i].Toggle.startsActive		= false;
			SelectLevel[i].Toggle.value				= false;
		}
		// The tier texts below assume SelectLevel has at least three entries.
		SelectLevel[0].Toggle.value		= true;

		for (byte i = 0; i < SelectLevel.Length; i++)
		{
			SelectLevel[i].Icon.atlas		= null;
		}

		SelectLevel[0].InfoLevel.text	= "승리할 기회가 높지만\n보상이 상대적으로 낮을 수 있습니다.".Replace(@"\n", "\n");
		SelectLevel[1].InfoLevel.text	= "승리하기 쉽지 않지만\n상당한 보상이 기다립니다.".Replace(@"\n", "\n");
		SelectLevel[2].InfoLevel.text	= "승리하기 쉽지 않지만\n상당한 보상이 기다립니다.".Replace(@"\n", "\n");

		if (ZenriMexMgr.ModeID == ClientMode.None)
		{
			return;
		}

		// Checks from hardest down, so the first open difficulty sets the cap: if Normal is open
		// but Hard is not, the cap is 1 and tier 2's text points at the lower mode; if none is
		// open, the cap stays -1.
		if (ZenriMexMgr.MyUser.clearedAct.IsOpenMultiAct((short)groupID, eGameDifficultyType.Hard))
		{
			m_setMultiLevel		= (byte)2;
		}
		else if (ZenriMexMgr.MyUser.clearedAct.IsOpenMultiAct((short)groupID, eGameDifficultyType.Normal))
		{
			SelectLevel[2].InfoLevel.text	= "[FF0000]Normal[-] 모드를 클리어 하세요.";
			m_setMultiLevel		= (byte)1;
		}
		else if (ZenriMexMgr.MyUser.clearedAct.IsOpenMultiAct((short)groupID, eGameDifficultyType.Easy))
		{
			SelectLevel[1].InfoLevel.text	= "[FF0000]Easy[-] 모드를 클리어 하세요.";
			SelectLevel[2].InfoLevel.text	= "[FF0000]Normal[-] 모드를 클리어 하세요.";
			m_setMultiLevel		= (byte)0;
		}

		m_setMultiGroupID		= groupID;

		// Runs after the cap is set, so OK's enabled state matches the first tier at once.
		LevelSelect();

		MultiRewardSet(m_setMultiGroupID);

		gameObject.SetActive(true);
		TweenPlay ();
	}
	
	void MultiRewardSet(int GroupID)
	{
		MultiDungeonInfo[] info = MultiDungeonProto.GetMultiDGsInfo(GroupID);

		for (byte i = 0; i < info.Length; i++)
		{
		}
	}

	public void SetActLevel(short actIdx)
	{
		m_setActID					= -1;
		m_setActLevel				= -1;
		
		m_setMultiLevel				= -1;
		m_setMultiGroupID			= -1;

		EventDelegate.Set(OkBtn		.onClick,		GoActAction);
		OkBtn.isEnabled			= true;
		
		for (byte i = 0; i < SelectLevel.Length; i++)
		{
			SelectLevel[i].Toggle.startsActive		= false;
			SelectLevel[i].Toggle.value				= false;
		}
		SelectLevel[0].Toggle.value		= true;
		
		for (byte i = 0; i < SelectLevel.Length; i++)
		{
			SelectLevel[i].Icon.atlas		= null;
		}
		
		SelectLevel[0].InfoLevel.text	= "승리할 기회가 높지만\n보상이 상대적으로 낮을 수 있습니다.".Replace(@"\n", "\n");
		SelectLevel[1].InfoLevel.text	= "승리하기 쉽지 않지만\n상당한 보상이 기다립니다.".Replace(@"\n", "\n");
		SelectLevel[2].InfoLevel.text	= "승리하기 쉽지 않지만\n상당한 보상이 기다립니다.".Replace(@"\n", "\n");
		
		if (ZenriMexMgr.ModeID == ClientMode.None)
		{
			return;
		}
		
		m_setActID		= actIdx;
		
		SingleRewardSet(m_setActID);

		gameObject.SetActive(true);
		TweenPlay ();
	}
	
	void SingleRewardSet(int ActID)
	{
		for (byte i = 0; i < SelectLevel.Length; i++)
		{
			SelectLevel[i].Info.text		= "-";
		}
	}

	/// <summary>
	/// The act cap is checked before the multi cap. With a cap of 1, picking tier 0 or 1 enables OK
	/// and tier 2 disables it; when neither cap is set, m_selectLevel still updates but OK is left
	/// alone.
	/// </summary>
	void LevelSelect()
	{
		for (byte i = 0; i < SelectLevel.Length; i++)
		{
			if (SelectLevel[i].Toggle.value)
			{
				m_selectLevel = i;

				if (m_setActLevel > -1)
				{
					if (m_setActLevel >= i)
					{
						OkBtn.isEnabled = true;
					}
					else
					{
						OkBtn.isEnabled = false;
					}

					break;
				}
				else if (m_setMultiLevel > -1)
				{	
					if (m_setMultiLevel >= i)
					{
						OkBtn.isEnabled = true;
					}
					else
					{
						OkBtn.isEnabled = false;
					}

					break;
				}
			}
		}
	}

	void GoActAction()
	{
		if (GoActFunc != null)
		{
			GoActFunc();
		}

		TweenEnable ();
		gameObject.SetActive(false);
	}

	public void GoToSenario()
	{
		if (m_setActID == -1)
		{
			return;
		}

		// The loading indicator is shown before the create-game request goes out.
		UIStateMachine.StaticUIMachine.Loading.gameObject.SetActive(true);

		// Tier index 0 maps to difficulty value 1, and tier 2 to value 3.
		ArdorServerCaller.Instance.C2S_CreateGame(m_setActID, eGameOpenType.ScenarioGame, (eGameDifficultyType)(m_selectLevel + (byte)1), (ulong)0, (int)0);
	}

	void GoPartyAction()
	{
		MultiDungeonInfo		info	= MultiDungeonProto.GetWeekMultiDGInfo(m_setMultiGroupID, false);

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
