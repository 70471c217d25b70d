/*
 * Drives the wave mode popup: it shows the daily reward for the cleared wave, the fixed clear
 * rewards, the mana cost and the player's current mana, and starts a wave game. ShowWindow
 * dispatches to SetWaveInfo, which stores the wave numbers and reward flag from its arguments,
 * fills the reward slots through SetClearItem and starts a coroutine that refreshes current mana
 * once a second. OnCreateGame runs an inventory check and then a mana check before it asks the
 * server to create the game. Both close methods stop that coroutine before hiding, and RewardView
 * hands the stored wave state to the reward view popup.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using ProtoData;
using ZenriMex;
using static CommonPopUp;


public class InAdventureWave : GUIPopupWindow
{
	#region 구조체

	[System.Serializable]
	public struct ETC_Icon
	{
		public GameObject	Parent;
		public	UISprite	Icon;
		public	UILabel		Info;
		public	UISprite	InfoBG;
	}

	[System.Serializable]
	public struct ClearItem
	{
		public	TownInvenSummonIcon SummonIcon;
		public	TownInvenItemIcon	ItemIcon;
		public	ETC_Icon			ETCIcon;
		public	UILabel				ItemName;
	}

	#endregion

	public InAdventurePveUserInfo	m_UserInfo;

	public	UILabel					m_LabelDailyRwdTitle;
	public	UILabel					m_LabelDailyRwdDesc;
	public	ClearItem				m_DailyRwdItem;

	/// <summary>
	/// Whether a reward can be claimed; SetWaveInfo sets it from arg3, SetReceiveReward clears it
	/// and RewardView passes it on.
	/// </summary>
	private	bool					m_bCanReward;
	private byte					m_LastClearWaveNo;
	private byte					m_ClearWaveNo;

	public	UIPanel					m_ViewParent;
	public	ClearItem[]				m_RewardItem;

	public UILabel					m_LabelNeedMana;
	public UILabel					m_LabelCurrMana;

	/// <summary>
	/// Set once any call gives a wave number; after that, calls without arguments keep the earlier
	/// values.
	/// </summary>
	private bool					m_bInit;

	public	UILabel					m_LabelNoneRewardDesc;

	StringBuilder builder = new StringBuilder();

	protected void Awake()
	{
		if (null == UIStateMachine.StaticUIMachine)
		{
			return;
		}

		UIStateMachine.StaticUIMachine.MoveToContentsRoot(UIStateMachine.StaticUIMachine.rootPopupCommon.transform, transform);
		
		deleCall[(int)UIStateMachine.eCallPopupFuncType.InAdventureWave]					= SetWaveInfo;
		
		base.Awake();
	}
	
	public override void ShowWindow(int type, object arg1 = null, object arg2 = null, object arg3 = null, float localPositionZ =0 )
	{
		base.ShowWindow();
		((deleCallFunc)deleCall[type])(arg1, arg2, arg3);
		
		UIStateMachine.StaticUIMachine.AddPath(gameObject, CloseFunc);
	}

	public void SetReceiveReward()
	{
		m_bCanReward		= false;
	}

	public void SetWaveInfo(object arg1 = null, object arg2 = null, object arg3 = null)
	{
		// Does nothing when the client mode is None.
		if(ZenriMexMgr.ModeID == ClientMode.None)
			return;

		// 클리어 한 이력이 없을경우 최초 셋팅
		if(m_bInit == false)
		{
			m_ClearWaveNo		= 0;
			m_LastClearWaveNo	= 0;
			m_bCanReward		= false;
		}

		if(null != arg1)
		{
			m_bInit				= true;
			// arg1, arg2 and arg3 must each be a boxed byte, because unboxing a boxed int to byte
			// throws InvalidCastException.
			m_ClearWaveNo		= (byte)arg1;
		}

		if(null != arg2)
			m_LastClearWaveNo	= (byte)arg2;

		if(null != arg3)
		{
			// A value of 1 means a reward is available; any other value means none.
			m_bCanReward		= (byte)arg3 == 1 ? true : false;
		}
		
		m_UserInfo.SetUserInfo();			

		// 일일보상 아이템
		m_LabelDailyRwdTitle.text	= string.Format(LocalizeArdor.GetUIString("UI_WAVE_DAILY_RWD_TITLE", "UI_ST"), m_ClearWaveNo);
		// The localized text holds a literal backslash-n, which becomes a real line break here.
		m_LabelDailyRwdDesc.text	= LocalizeArdor.GetUIString("UI_WAVE_DAILY_RWD_DESC", "UI_ST").Replace("\\n", "\n");

		int dayID = ProtoData.WaveDayRWDProto.GetWaveClearLastID(m_ClearWaveNo);

		// A result of -1 means the cleared wave has no daily reward, so an empty other-reward icon
		// and an explanation text are shown.
		if(dayID != -1)
		{
			m_LabelNoneRewardDesc.gameObject.SetActive(false);

			RWDListProtoInfo dayInfo = RWDListProto.GetInfo(ProtoData.WaveDayRWDProto.GetWaveDayRWDInfo(dayID).m_RwdID);
			
			SetClearItem(m_DailyRwdItem, dayInfo);
		}
		else
		{
			InitClearItem(m_DailyRwdItem);

			m_DailyRwdItem.ETCIcon.Parent.SetActive(true);
			m_DailyRwdItem.ETCIcon.Icon.spriteName	= string.Empty;
			m_DailyRwdItem.ETCIcon.Info.text		= string.Empty;

			m_LabelNoneRewardDesc.gameObject.SetActive(true);
			m_LabelNoneRewardDesc.text				= LocalizeArdor.GetUIString("UI_WAVE_NONE_REWARD", "UI_ST").Replace("\\n", "\n");
		}

		// 클리어 보상 아이템
		for(int i=0,cnt=m_RewardItem.Length;i<cnt;++i)
		{						
			int rwdID = ProtoData.WaveRWDProto.GetWaveRWD(i);

			RWDListProtoInfo info = RWDListProto.GetInfo(rwdID);

			if(null != info)
			{
				SetClearItem(m_RewardItem[i], info);
			}
		}

		// 필요마나 표시
		m_LabelNeedMana.text = ProtoData.BalanceProto.WaveTokenRes.ToString();
		// The coroutine is started by name so it can be stopped by name; stopping first keeps a
		// second call from running two refresh loops.
		StopCoroutine("UpdateLabel");
		StartCoroutine("UpdateLabel");
	}

	void InitClearItem(ClearItem item)
	{
		NGUITools.SetActive(item.SummonIcon.gameObject,	false);
		NGUITools.SetActive(item.ItemIcon.gameObject,	false);
		NGUITools.SetActive(item.ETCIcon.Parent,		false);
	}

	/// <summary>
	/// ClearItem is a struct copy, but its fields point at scene objects, so the icons and labels
	/// set here change the shown slot.
	/// </summary>
	void SetClearItem(ClearItem RewardItem, RWDListProtoInfo rwInfo)
	{
		TownInvenSummonIcon SummonIcon	= RewardItem.SummonIcon;
		TownInvenItemIcon	ItemIcon	= RewardItem.ItemIcon;
		ETC_Icon			ETCIcon		= RewardItem.ETCIcon;
		
		string				sIcon		= string.Empty;
		string				sName		= string.Empty;
		string				sDesc		= string.Empty;
		UIAtlas				sprAtlas	= null;
		
		eRewardType			rwType		= rwInfo.m_Type;
		string				InfoStr		= string.Empty;
		int					iCnt		= rwInfo.m_Count;
		int					iVLID		= rwInfo.m_VLID;
		
		// Hides all three icon kinds first, so only the one picked by the switch ends up visible.
		InitClearItem(RewardItem);
		
		CommFunc.SummonItemEtcNGUIDataInfo(rwType, iVLID, out sIcon, out sDesc, out sName, out sprAtlas, out InfoStr);
		
		switch(rwType)
		{
		case eRewardType.Summons:
		{
			SummonsProtoInfo info	= SummonsProto.GetSummonsInfo(iVLID);
			
			SummonIcon.SummonIconProtoSet(info, 0);
			NGUITools.SetActive(RewardItem.SummonIcon.gameObject,	true);
			
			if (null != RewardItem.ItemName)
			{
				RewardItem.ItemName.text = info.Name;
			}
			break;
		}
		case eRewardType.Item:
		{
			Item	item		= new Item(new ItemInfo(){m_KindID = iVLID});
			ItemIcon.ItemIconSet(item, 0, string.Empty);
			NGUITools.SetActive(RewardItem.ItemIcon.gameObject,		true);
			
			ProtoData.ItemProtoInfo info	= ProtoData.ItemProto.GetItemInfo(item.KindID);
			if (null != RewardItem.ItemName && null != info)
			{
				RewardItem.ItemName.text = info.m_Name;
			}
			break;
		}
		default:
		{
			ETCIcon.Icon.atlas			= sprAtlas;
			ETCIcon.Icon.spriteName		= sIcon;
			NGUITools.SetActive(RewardItem.ETCIcon.Parent,		true);
			
			// Tickets show the looked-up text plus the count when it is above zero, e.g. text T
			// with count 3 gives "T x 3"; other types show only "x 3".
			if(rwType == eRewardType.SummonsTkt || rwType == eRewardType.ItemTkt)
			{
				builder.Remove(0, builder.Length);
				builder.Append(InfoStr);

				if (iCnt > 0)
				{
					builder.AppendFormat(" x {0}", iCnt);
				}

				ETCIcon.Info.text		= builder.ToString();
			}
			else 
			{
				ETCIcon.Info.text		= string.Format("x {0}",iCnt);
			}
			
			if (null != RewardItem.ItemName)
			{
				// The name line joins the description with the text shown on the icon.
				RewardItem.ItemName.text = string.Format("{0} {1}", sDesc, ETCIcon.Info.text);
			}
			break;
		}			
		}
	}
	
	public void RewardView()
	{
		// Passes the parent panel, the reward flag and the last cleared wave to the reward view
		// popup.
		UIStateMachine.ShowPopup("InAdventureWaveRewardView", UIStateMachine.StaticUIMachine.root.transform,
		                         (int)UIStateMachine.eCallPopupFuncType.InAdventureWaveRewardView, m_ViewParent, m_bCanReward, m_LastClearWaveNo);
	}

	public void CloseFunc()
	{	
		StopCoroutine("UpdateLabel");
		// Shows the InAdventure popup again before removing this window from the path;
		// GoToItemCloseFunc does the same steps without it.
		UIStateMachine.ShowPopup("InAdventure", transform, -1);
		UIStateMachine.StaticUIMachine.RemovePath(gameObject);
		HideWindow();
	}

	public void GoToItemCloseFunc()
	{		
		StopCoroutine("UpdateLabel");
		UIStateMachine.StaticUIMachine.RemovePath(gameObject);
		HideWindow();
	}
	
	public void OnCreateGame()
	{
		InvenCheck(GoGame);
	}

	void GoGame()
	{
		User my = ZenriMexMgr.MyUser;

		// The mana check uses Easy difficulty; when it passes, the loading screen is shown and the
		// create request goes to the server.
		if (my.mana.IsEnableJoinResource(eGameOpenType.WAVE, ZenriMexMgr.ActNo, eGameDifficultyType.Easy))
		{
			UIStateMachine.StaticUIMachine.Loading.gameObject.SetActive(true);
			ArdorServerCaller.Instance.C2S_CreateGame(0, eGameOpenType.WAVE, eGameDifficultyType.None, 0, 0);
		}
		else
		{
			PopupSet set		= new PopupSet();
			set.NullSet();
			set.LeftText		= LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");
			set.TitleText		= LocalizeArdor.GetUIString("WORLDMAP_GOACT_FAIL", "UI_ST");
			UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(set, LocalizeArdor.GetUIString("WORLDMAP_GOACT_FAILINFO_MANA", "UI_ST"));
		}
	}

	void InvenCheck(VoidFunc GoFunc)
	{
		User my = ZenriMexMgr.MyUser;
		// A full gemstone inventory shows a warning popup whose right button runs GoFunc;
		// otherwise GoFunc runs at once.
		if (my.gemstoneInven.IsFull)
		{
			User user				= ZenriMexMgr.MyUser;
			PopupSet set			= new PopupSet();
			set.TitleText			= LocalizeArdor.GetUIString("UI_WAVE_INTO_WARNING", "UI_ST");
			set.LeftText			= LocalizeArdor.GetUIString("BUTTON_CANCEL", "UI_ST");
			set.RightText			= LocalizeArdor.GetUIString("BUTTON_STANCE", "UI_ST");
			set.RightFunc			= GoFunc;
			
			UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(set,
			                                                    LocalizeArdor.GetUIString("UI_WAVE_INTO_WARRING_INVEN", "UI_ST").Replace("\\n","\n"));
		}
		else
		{
			GoFunc();
		}
	}
	
	/// <summary>
	/// Runs until stopped by name in SetWaveInfo or a close method, updating the current mana right
	/// away and then every second.
	/// </summary>
	IEnumerator UpdateLabel()
	{
		while(true)
		{
			UpdateMana();
			yield return new WaitForSeconds(1);
		}
	}

	void UpdateMana()
	{
		// 현재 마나
		User my = ZenriMexMgr.MyUser;
		int mana = my.mana.CurMana;

		m_LabelCurrMana.text = mana.ToString();
	}
}
