/*
 * Runs one card in the adventure carousel, whose eAdventure value picks its title, its unlock rule
 * and the InAdventure method it triggers. SetAdventure resets the card and runs StanceErorCheck
 * without a popup. Only a card that passes gets an action in m_Func. A press released without
 * scrolling runs m_Func, while a click reruns the check with a popup so a locked card explains
 * itself. The reward helpers fill the card's reward slots from the reward table, with one icon
 * kind per slot.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZenriMex;
using ProtoData;

public class InAdventureItem : MonoBehaviour
{
	/// <summary>
	/// Icon holder for rewards that are neither summons nor items.
	/// </summary>
	[Serializable]
	public struct ETC_Icon
	{
		public GameObject m_Parent;
		public UISprite m_Icon;
	}

	/// <summary>
	/// One reward slot. SetRewardInfo enables at most one of its three icons.
	/// </summary>
	[Serializable]
	public struct RewardInfo
	{
		public GameObject m_Parent;
		public TownInvenSummonIcon m_SummonIcon;
		public TownInvenItemIcon m_ItemIcon;
		public ETC_Icon m_EtcIcon;
	}

	public enum eAdventure
	{
		Wave,
		Multi,
		BossMulti,
		PVP,
		PVE
	}
	public eAdventure m_eAdventure;
	public InAdventure m_Adventure;

	public UISprite m_RankIcon;
	public UILabel m_Rank;
	public UILabel m_Title;
	public UISprite m_icon;
	public UISprite m_iconBg;
	public UILabel m_UnlockTitle;
	public UILabel m_UnlockValue;
	public RewardInfo[] m_Reward;
	/// <summary>
	/// Stays null while the card is locked, so a release then does nothing.
	/// </summary>
	private System.Action m_Func;
	public UISprite m_NewMark;

	StringBuilder m_txt = new StringBuilder();
	private UIDragScrollView dragItem;
	private UIScrollView scrollView;
	/// <summary>
	/// When bScroll is set at release, the release is consumed and the flag cleared instead of
	/// calling m_Func.
	/// </summary>
	private bool bDown = false;
	private bool bScroll = false;

	private UICenterOnChild m_CenterMove;
	/// <summary>
	/// The UICenterOnChild is found in the parents once and cached; CenterOn then scrolls the
	/// carousel to this card.
	/// </summary>
	public void CenterMove()
	{
		if(m_CenterMove == null)
		{
			m_CenterMove = NGUITools.FindInParents<UICenterOnChild>(gameObject);
		}

		m_CenterMove.CenterOn(transform);
	}

	void Start()
	{
		dragItem = gameObject.GetComponent<UIDragScrollView>();
		if(dragItem != null)
		{
			// The scroll view is taken from the drag component only when one is attached.
			scrollView = gameObject.GetComponent<UIDragScrollView>().scrollView;
		}
		SetAdventure();
	}

	void Update()
	{

	}

	void OnPress(bool isDown)
	{
		if(isDown)
		{
			bDown = true;
		}
		else if(!isDown)
		{
			bDown = false;
			if(bScroll)
			{
				bScroll = false;
			}
			else
			{
				CallFunc();
			}
		}
	}

	public void CallFunc()
	{
		if(m_Func != null)
		{
			m_Func();
		}
	}

	/// <summary>
	/// With the popup flag set, a locked card shows the unlock error. On an unlocked card this only
	/// refreshes the title and rank labels.
	/// </summary>
	void OnClick()
	{
		StanceErorCheck(true);
	}

	/// <summary>
	/// init clears m_Func first, so a card that fails the check keeps no action from an earlier
	/// call. A Multi card opens the gold mode selection rather than a dungeon.
	/// </summary>
	public void SetAdventure()
	{
		init();
		User user = ZenriMexMgr.MyUser;
		switch(m_eAdventure)
		{
		case eAdventure.PVE:
			{
				if(StanceErorCheck(false))
				{
					m_Func = PVEDungeon;
				}
				NGUITools.SetActive(m_NewMark.gameObject, NewmarkMgr.IsOnNewMark(eNewmarkType.PVE));
			}
			break;
		case eAdventure.PVP:
			{
				if(StanceErorCheck(false))
				{
					m_Func = PVPDungeon;
				}
			}
			break;
		case eAdventure.Multi:
			{
				if(StanceErorCheck(false))
				{
					m_Func = MultiDungeon;
				}
			}
			break;
		case eAdventure.BossMulti:
			{
				if(StanceErorCheck(false))
				{
					m_Func = MultiDungenBoss;
				}
				NGUITools.SetActive(m_NewMark.gameObject, NewmarkMgr.IsOnNewMark(eNewmarkType.Boss));
				NGUITools.SetActive(m_NewMark.gameObject, NewmarkMgr.IsOnNewMark(eNewmarkType.BossMulti));
			}
			break;
		case eAdventure.Wave:
			{
				if(StanceErorCheck(false))
				{
					m_Func = WaveDungeon;
				}
			}
			break;
		}
	}

	/// <summary>
	/// Resets the card: reward slots, rank icon, rank text, unlock texts, new mark and action.
	/// </summary>
	private void init()
	{
		for(byte i = 0; i < m_Reward.Length; i++)
		{
			NGUITools.SetActive(m_Reward[i].m_Parent, false);
		}

		NGUITools.SetActive(m_RankIcon.gameObject, false);
		m_Rank.text			= string.Empty;
		m_UnlockTitle.text	= string.Empty;
		m_UnlockValue.text	= string.Empty;
		m_Func				= null;
		NGUITools.SetActive(m_NewMark.gameObject, false);
	}

	// 최대 4개까지 보상 이미지 대응 가능
	private void RewardSet(int[] reward)
	{
		// An even count starts at -43, an odd count at -86, and each slot sits 86 further right.
		// Four slots land at -43, 43, 129, 215.
		float statPosX = (reward.Length % 2 == 0) ? -43f : -86f;

		// reward must hold at least as many entries as m_Reward has slots, or indexing it throws.
		for(byte i = 0; i < m_Reward.Length; i++)
		{
			m_Reward[i].m_Parent.transform.localPosition = new Vector3((statPosX + (86f * i)), -114f, 0f);
			SetRewardInfo(m_Reward[i], reward[i]);
		}
	}

	/// <summary>
	/// An unknown reward index returns early and leaves the slot hidden. RewardInfo is a struct
	/// copied in, but its fields refer to scene objects, so these changes still show.
	/// </summary>
	private void SetRewardInfo(RewardInfo reward, int rewardIndex)
	{
		ProtoData.RWDListProtoInfo rewardItem = ProtoData.RWDListProto.GetInfo(rewardIndex);
		if(rewardItem == null)
		{
			return;
		}

		NGUITools.SetActive(reward.m_Parent, true);
		NGUITools.SetActive(reward.m_EtcIcon.m_Parent.gameObject, false);
		NGUITools.SetActive(reward.m_SummonIcon.gameObject, false);
		NGUITools.SetActive(reward.m_ItemIcon.gameObject, false);

		string unitKindImg		= string.Empty;
		string sprName			= string.Empty;
		string rarityImg		= string.Empty;
		// Out arguments are always assigned by the callee, so these starting values are replaced.
		UIAtlas imgAtlas		= new UIAtlas();
		string unitRarity		= string.Empty;
		CommFunc.SummonItemEtcNGUIDataInfo(rewardItem.m_Type, rewardItem.m_VLID,
			out unitKindImg, out rarityImg, out sprName, out imgAtlas, out unitRarity);

		switch(rewardItem.m_Type)
		{
		case eRewardType.Summons:
			{
				// The icon is built from a new Summons that carries only the kind ID.
				SummonsProtoInfo sprotoInfo = SummonsProto.GetSummonsInfo(rewardItem.m_VLID);
				Summons summons = new Summons(new SummonsInfo
											  {
												  m_KindID = sprotoInfo.ID
											  });
				reward.m_SummonIcon.SummonIconSet(summons);
				NGUITools.SetActive(reward.m_SummonIcon.gameObject, true);
			}
			break;
		case eRewardType.Item:
			{
				// Same pattern as summons: an Item holding just the kind ID feeds the item icon.
				ProtoData.ItemProtoInfo itemInfo = ProtoData.ItemProto.GetItemInfo(rewardItem.m_VLID);
				ZenriMex.Item item = new ZenriMex.Item(new ZenriMex.ItemInfo
													   {
														   m_KindID = itemInfo.m_ID
													   });
				reward.m_ItemIcon.ItemIconSet(item);
				NGUITools.SetActive(reward.m_ItemIcon.gameObject, true);
			}
			break;
		default:
			{
				// Any other reward type uses the atlas and the kind sprite name returned above.
				NGUITools.SetActive(reward.m_EtcIcon.m_Parent, true);
				reward.m_EtcIcon.m_Icon.atlas	= imgAtlas;
				reward.m_EtcIcon.m_Icon.spriteName	= unitKindImg;
			}
			break;
		}
	}

	private void WaveDungeon()
	{
		m_Adventure.WaveDungeon();
	}

	private void SingleDungeon()
	{
		m_Adventure.SingleDungeon();
	}

	/// <summary>
	/// Opens the mode-select panel instead of entering a multi dungeon directly.
	/// </summary>
	private void MultiDungeon()
	{
		m_Adventure.DungeonMode();
	}

	private void SingleDungeonBoss()
	{
		NewmarkMgr.OpenedBoss();
		m_Adventure.SingleDungeonBoss();
	}

	private void MultiDungenBoss()
	{
		// The new mark is cleared before the mode-select panel opens; PvE below follows the same
		// order.
		NewmarkMgr.OpendBossMulti();
		m_Adventure.DungeonBossMode();
	}

	private void PVEDungeon()
	{
		NewmarkMgr.OpenedPVE();
		m_Adventure.PVEDungeon();
	}

	private void PVPDungeon()
	{
		m_Adventure.PVPDungeon();
	}

	/// <summary>
	/// Returns false while the mode is unset. Otherwise it restores the icon and full background
	/// alpha and sets the title. A locked mode dims the background to 0.8, shows "Clear Act" with
	/// the required number, and raises the popup only when errorPopup is true. Modes that pass or
	/// break out reach the final true.
	/// </summary>
	private bool StanceErorCheck(bool errorPopup)
	{
		// 모드아이디가 아직 설정되어있지 않으면
		if(ZenriMexMgr.ModeID == ClientMode.None)
		{
			return false;
		}

		User user = ZenriMexMgr.MyUser;
		NGUITools.SetActive(m_icon.gameObject, true);
		m_iconBg.color = new Color(1f, 1f, 1f, 1f);
		switch(m_eAdventure)
		{
		case eAdventure.Wave:
			{
				m_Title.text	= LocalizeArdor.GetUIString("UI_WAVE_TITLE", "UI_ST");

				QuestMgr questMgr = ZenriMexMgr.MyUser.questMgr;
				// Wave uses the PvP threshold. Reaching that cleared act unlocks it, and so does a
				// current scenario quest with openActNo 160 and nextQuestID 0.
				if(ZenriMexMgr.MyUser.clearedAct.ClearActNo < BalanceProto.PvPOpenCondition
					&& !(questMgr.CurScenarioQuest.openActNo == 160
						&& questMgr.CurScenarioQuest.nextQuestID == 0))
				{
					m_iconBg.color				= new Color(1f, 1f, 1f, 0.8f);
					m_UnlockTitle.text			= "Clear Act";
					m_UnlockValue.text			= BalanceProto.PvPOpenCondition.ToString();
					if(errorPopup)
					{
						ErrorCheck();
					}

					return false;
				}
				return true;
			}

		case eAdventure.Multi:
			{
				m_Title.text							= LocalizeArdor.GetUIString("TODAY_DUNGEON_TITLE", "UI_ST");
				// Weekly multi dungeons of type 1 are sorted by ID and the lowest is used. First
				// throws when none match.
				List<ProtoData.MultiDungeonInfo> runableMulti = ProtoData.MultiDungeonProto.GetWeekMultiDGsInfo().ToList<ProtoData.MultiDungeonInfo>().FindAll(x => x.m_Type == 1);
				runableMulti.Sort((x, y) => x.m_ID.CompareTo(y.m_ID));
				ProtoData.MultiDungeonInfo firstRunableMulti			= runableMulti.First();

				QuestMgr questMgr = ZenriMexMgr.MyUser.questMgr;
				// Same quest exception as Wave, but with a fixed threshold of 7 cleared acts.
				if(!(questMgr.CurScenarioQuest.openActNo == 160
						&& questMgr.CurScenarioQuest.nextQuestID == 0)
						&& ZenriMexMgr.MyUser.clearedAct.ClearActNo < 7)
				{
					m_iconBg.color				= new Color(1f, 1f, 1f, 0.8f);
					m_UnlockTitle.text			= "Clear Act";
					m_UnlockValue.text			= "7";
					if(errorPopup)
					{
						ErrorCheck();
					}
					return false;
				}

				if(user.clearedAct.IsOpenMultiAct(Convert.ToInt16(firstRunableMulti.m_ActNo), ZenriMex.eGameDifficultyType.Easy))
				{
					if(user.mana.CurMana < firstRunableMulti.m_NeedMP)
					{
					}
				}
			}
			break;
		case eAdventure.BossMulti:
			{
				m_Title.text							= LocalizeArdor.GetUIString("BOSS_MULTI_DUNGEON_TITLE", "UI_ST");
				// Boss maps matching the stored single-play difficulty and type 1. When there are
				// none, the card skips the lock check and passes.
				List<ProtoData.BossBTLInfo> runableBoss	= ProtoData.BossBTLProto.BossMaps.Values.ToList()
															.FindAll(x => x.m_LimitSilgleDiff == cPersistData.Instance.m_SingleActLv && x.m_Type == 1);
				if(runableBoss == null || runableBoss.Count == 0)
				{
					break;
				}

				runableBoss.Sort((x, y) => x.m_ID.CompareTo(y.m_ID));
				ProtoData.BossBTLInfo firstRunableBoss	= runableBoss.First();

				QuestMgr questMgr = ZenriMexMgr.MyUser.questMgr;
				// The unlock check applies only on Easy; other difficulties pass here.
				if(cPersistData.Instance.m_SingleActLv == ZenriMex.eGameDifficultyType.Easy)
				{
					if(!user.clearedAct.IsOpenBossAct(Convert.ToInt16(firstRunableBoss.m_Group), (ZenriMex.eGameDifficultyType)firstRunableBoss.m_Type))
					{
						m_iconBg.color				= new Color(1f, 1f, 1f, 0.8f);
						m_UnlockTitle.text			= "Clear Act";
						m_UnlockValue.text			= runableBoss.First().m_Limit_SingleAct.ToString();
						if(errorPopup)
						{
							ErrorCheck();
						}
						return false;
					}
				}

				if(user.mana.CurTicket < firstRunableBoss.m_NeedTicket)
				{
				}
			}
			break;
		case eAdventure.PVE:
			{
				m_Title.text						= LocalizeArdor.GetUIString("PVE_DUNGEON", "UI_ST");

				QuestMgr questMgr = ZenriMexMgr.MyUser.questMgr;
				if(!(questMgr.CurScenarioQuest.openActNo == 160
					&& questMgr.CurScenarioQuest.nextQuestID == 0)
					&& ZenriMexMgr.MyUser.clearedAct.ClearActNo < BalanceProto.PvEOpenCondition)
				{
					m_iconBg.color				= new Color(1f, 1f, 1f, 0.8f);
					m_UnlockTitle.text			= "Clear Act";
					m_UnlockValue.text			= BalanceProto.PvEOpenCondition.ToString();
					if(errorPopup)
					{
						ErrorCheck();
					}
					return false;
				}

				// The rank icon and rank text appear only once PvE is unlocked.
				NGUITools.SetActive(m_RankIcon.gameObject, true);
				m_Rank.text							= user.PVEInfo.MyPVERank.Ranking.ToString();
			}
			break;
		case eAdventure.PVP:
			{
				m_Title.text						= LocalizeArdor.GetUIString("PVP_ARENA", "UI_ST");

				QuestMgr questMgr = ZenriMexMgr.MyUser.questMgr;
				if(!(questMgr.CurScenarioQuest.openActNo == 160
					&& questMgr.CurScenarioQuest.nextQuestID == 0)
					&& ZenriMexMgr.MyUser.clearedAct.ClearActNo < BalanceProto.PvPOpenCondition)
				{
					m_iconBg.color				= new Color(1f, 1f, 1f, 0.8f);
					m_UnlockTitle.text			= "Clear Act";
					m_UnlockValue.text			= BalanceProto.PvPOpenCondition.ToString();
					if(errorPopup)
					{
						ErrorCheck();
					}
					return false;
				}
				NGUITools.SetActive(m_RankIcon.gameObject, true);
				// The first tier with entries wins, in the order pro, amateur, beginner. If none
				// has entries, m_Rank keeps its current text, which is empty after init.
				if(user.pvpInfo.PVPProRankCount > 0)
				{
					m_Rank.text						= user.pvpInfo.PVPRankProInfo.Ranking.ToString();
				}
				else if(user.pvpInfo.PVPAmaRankCount > 0)
				{
					m_Rank.text						= user.pvpInfo.PVPRankAmaInfo.Ranking.ToString();
				}
				else if(user.pvpInfo.PVPBeginnerRankCount > 0)
				{
					m_Rank.text						= user.pvpInfo.PVPRankBeginnerInfo.Ranking.ToString();
				}
			}
			break;
		}

		return true;
	}

	/// <summary>
	/// NullSet clears the popup set first; then a close button, title and message are filled from
	/// the localized UI strings.
	/// </summary>
	private void ErrorCheck()
	{
		CommonPopUp.PopupSet set = new CommonPopUp.PopupSet();
		set.NullSet ();
		set.LeftText		= LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");
		set.TitleText		= LocalizeArdor.GetUIString("WORLDMAP_GOACT_FAIL", "UI_ST");
		UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(set,
			LocalizeArdor.GetUIString("WORLDMAP_GOACT_FAILINFO_TXT", "UI_ST"));
	}
}
