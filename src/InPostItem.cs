/*
 * Renders one mail entry in the post list and handles claiming it. SetItem maps the mail's
 * category and asset type to a reward icon, a name and a description. It also remembers the mail's
 * OID, page, expiry and whether the claim should play the gacha animation. Update counts down to
 * the expiry each frame and asks the server to delete the mail once the expiry passes. ReceiveFunc
 * reads the stored MailInfo and refuses the claim when the matching inventory is full or a boost
 * of the same kind is still running; otherwise it shows the loading overlay and sends the receive
 * request. Init clears all of this so the row can be reused.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using ZenriMex;
using ProtoData;

public class InPostItem : MonoBehaviour
{
	/// <summary>
	/// Server id of the bound mail, sent with both the delete and the receive request; 0 after
	/// Init.
	/// </summary>
	private ulong m_OID;

	public UISprite UserIcon;
	public UISprite UserIcon2;
	public UILabel UserName;
	public UILabel UserDesc;
	public TownInvenSummonIcon SummonIcon;
	public TownInvenItemIcon ItemIcon;

	[System.Serializable]
	public struct ETC_Icon
	{
		public GameObject Parent;
		public UISprite Icon;
		public UILabel Info;
	}
	/// <summary>
	/// Generic reward icon with a count or info label; assigned and point summon or item rewards
	/// hide it and use SummonIcon or ItemIcon instead.
	/// </summary>
	public ETC_Icon EtcIcon;

	public UIButton ReceiveBtn;
	public UILabel ReceiveTime;

	/// <summary>
	/// Slot id given by the caller; -1 means nothing is bound.
	/// </summary>
	private int m_ID = -1;
	public int ID { get { return m_ID; } }

	/// <summary>
	/// Expiry in server ticks; 0 stops the countdown in Update.
	/// </summary>
	private long m_endTime;
	private eCategory m_eCategory;
	private int m_nPageNo;

	public delegate void VoidFunc();
	/// <summary>
	/// Runs at the very start of ReceiveFunc, before any inventory or boost check, so it fires even
	/// when the claim is then refused.
	/// </summary>
	public VoidFunc clickFunc;

	/// <summary>
	/// Reused buffer for every label text built here; each use clears it first.
	/// </summary>
	private StringBuilder m_txt = new StringBuilder();
	private Container_Post m_Post = null;
    /// <summary>
    /// Copied into cPersistData when the claim is sent; false for fixed-grade tickets and for
    /// assigned summons or items.
    /// </summary>
    private bool bGachaShow = true;

	/// <summary>
	/// Shared warning popup settings, reset with NullSet before each use.
	/// </summary>
	private CommonPopUp.PopupSet popupSet = new CommonPopUp.PopupSet();
	/// <summary>
	/// Hides all three reward icons, rebinds the receive button and forgets the bound mail, so
	/// Update stops counting until SetItem runs again. The Container_Post on top of the UI stack is
	/// looked up only the first time.
	/// </summary>
	public void Init()
	{
		NGUITools.SetActive(SummonIcon.gameObject,   false);
		NGUITools.SetActive(ItemIcon.gameObject,	 false);
		NGUITools.SetActive(EtcIcon.Parent,			 false);

		// Set replaces the button's existing handlers, so calling Init many times still leaves
		// exactly one.
		EventDelegate.Set(ReceiveBtn.onClick, ReceiveFunc);

		if(m_Post == null )
		{
			m_Post =
			UIStateMachine.StackPeek().GetComponent<Container_Post>();
		}

		clickFunc = null;
		m_MailInfo = null;
		m_ID = -1;
		m_OID = 0;
		m_endTime = 0;
		m_nPageNo = -1;
	}

	/// <summary>
	/// Binds only a slot id with no mail; Init runs first so no countdown or mail from an earlier
	/// use survives.
	/// </summary>
	public void SetItemID(int id)
	{
		Init();
		m_ID = id;
	}

	void Update()
	{
		if ( m_endTime > 0 )
		{
			// Remaining time in ticks, where 10,000,000 ticks make one second.
			long lGap = m_endTime - ServerTime.Now.Ticks;
			
			// Once expired, the delete request is sent and Init zeroes m_endTime, so the request
			// goes out one time rather than every frame.
			if (lGap < 0 )
			{
				ArdorServerCaller.Instance.C2S_DeleteMail(m_eCategory, m_OID);
				Init();
				return;
			}
			else
			{
				System.TimeSpan time = new System.TimeSpan(lGap);
				m_txt.Remove(0, m_txt.Length);
				// The largest nonzero unit wins and values are not zero padded: 2 days 3 hours
				// gives "2 Day", 1 hour 5 minutes gives "1:5", 90 seconds gives "1:30".
				if ( time.Days > 0 )
				{
					m_txt.AppendFormat("{0} Day", time.Days);
				}
				else if ( time.Hours > 0 )
				{
					m_txt.AppendFormat("{0}:{1}", time.Hours, time.Minutes);
				}
				else
				{
					m_txt.AppendFormat("{0}:{1}", time.Minutes, time.Seconds);
				}

				ReceiveTime.text = m_txt.ToString();
			}
		}
	}

	/// <summary>
	/// Null until SetItem runs; ReceiveFunc reads .Value, so it needs SetItem to have run after the
	/// last Init.
	/// </summary>
	private MailInfo? m_MailInfo = null;
    
	/// <summary>
	/// Fills the row from a mail in two passes. The category switch picks the reward type and the
	/// index nSet, or for assigned and point rewards draws the icon and name directly. The sender
	/// switch then picks the title and description, and the count label is set last. Unlike Init,
	/// this leaves the button binding, the callback and the cached container untouched.
	/// </summary>
	public void SetItem(int id, eCategory category, int pageNo, MailInfo mailInfo)
	{	
		NGUITools.SetActive(SummonIcon.gameObject,   false);
		NGUITools.SetActive(ItemIcon.gameObject,	 false);
		NGUITools.SetActive(EtcIcon.Parent,			 false);

		m_ID			= id;
		m_OID           = mailInfo.OID;
		m_nPageNo		= pageNo;
		m_endTime		= mailInfo.ExpireDateTick;
        bGachaShow      = true;
		User user		= ZenriMexMgr.MyUser;

		// Default portrait; the default sender branch below may replace it with a summon face.
		UserIcon.atlas = SingletonDontD<UIDataMgr>.Instance.GetItemAtlas();
		UserIcon.spriteName = "ICON_NPC_Face";
		m_MailInfo = mailInfo;
		UserName.text = mailInfo.SenderName;
		m_eCategory = category;

		// The generic icon is shown by default; the assigned and point cases hide it again.
		NGUITools.SetActive(EtcIcon.Parent, true);

		m_txt.Remove(0, m_txt.Length);

		// None means the CommFunc lookup below is skipped, so the current icon and strStackName
		// are kept.
		eRewardType tempType = eRewardType.None;
		int nSet = 0;

		string strStackSprite	= string.Empty;
		string strStackGrade	= string.Empty;
		string strStackName		= string.Empty;
		UIAtlas refatlas		= null;
		string strStackInfo		= string.Empty;

		switch ( (eCategory)mailInfo.Category )
		{
		case eCategory.Mana:
			// A Mana mail with any other asset type keeps None and gets no icon lookup.
			if ( (eAssetType)mailInfo.AssetType == eAssetType.Mana )
			{
				tempType = eRewardType.Mana;
			}
			else if ( (eAssetType)mailInfo.AssetType == eAssetType.Ticket )
			{
				tempType = eRewardType.Ticket;
			}
			break;
		case eCategory.Gold:	tempType = eRewardType.Gold;	break;
		case eCategory.Cash:	tempType = eRewardType.Cash;	break;
		case eCategory.etc:
			{
				tempType = eRewardType.StackItem;

				// Each stack asset maps to an nSet index for CommFunc.SummonItemEtcNGUIDataInfo;
				// asset types not listed here leave nSet at 0.
				switch ( (eAssetType)mailInfo.AssetType )
				{
				case eAssetType.Potion:				nSet = 3;					break;
				case eAssetType.GoldPotion1:		nSet = 7;					break;
				case eAssetType.GoldPotion5:		nSet = 8;					break;
				case eAssetType.GoldPotion12:		nSet = 9;					break;
				case eAssetType.ExpPotion1:			nSet = 4;					break;
				case eAssetType.ExpPotion5:			nSet = 5;					break;
				case eAssetType.ExpPotion12:		nSet = 6;					break;
				case eAssetType.ResScroll:			nSet = 1;					break;
				case eAssetType.PartyResScroll:		nSet = 2;					break;
				case eAssetType.SummonPotion:		nSet = 10;					break;
				case eAssetType.SkillPotion:		nSet = 11;					break;
				case eAssetType.FusionTkt:			nSet = 12;					break;
				case eAssetType.Summons:
					{// 소환석 티켓은 성급까지 명시함
						int nSumStar = 0;
						int nSumPoint = 0;
						// AssetValue2 is split into two grade values. When they are equal the
						// ticket has one fixed result, so the gacha animation is turned off.
						// AssetValue2 itself becomes nSet.
						user.PostMgr.GetGradeFromValue(mailInfo.AssetValue2, out nSumStar, out nSumPoint);
						tempType = eRewardType.SummonsTkt;
						
                        if (nSumStar == nSumPoint)
                        {// 확률형이 아닐때는 GACHA연출이 필요없다.
                            bGachaShow = false;
                        }
                        nSet = mailInfo.AssetValue2;
					}
					break;
				case eAssetType.Item:
					{// 아이템 티켓은 성급까지 명시함
						int nItemStar = 0;
						int nItemLevel = 0;
						user.PostMgr.GetGradeFromValue(mailInfo.AssetValue2, out nItemStar, out nItemLevel);
						tempType = eRewardType.ItemTkt;
						if (nItemStar == nItemLevel)
                        {// 확률형이 아닐때는 GACHA연출이 필요없다.
                            bGachaShow = false;
                        }
						nSet = mailInfo.AssetValue2;
					}
					break;
				// A specific summon: the kind id in AssetValue2 drives a real summon icon. The
				// name is the localized star rank followed by the summon's table name. tempType
				// None keeps this name from being overwritten by CommFunc.
				case eAssetType.AssignSummons:
					{
						NGUITools.SetActive(EtcIcon.Parent, false);
						NGUITools.SetActive(SummonIcon.gameObject, true);

						Summons tempSummons = new Summons(new SummonsInfo() { m_KindID = mailInfo.AssetValue2 });
						SummonIcon.SummonIconSet(tempSummons, 0, false);
                        bGachaShow = false;
						tempType = eRewardType.None;
						m_txt.Remove(0, m_txt.Length);
						m_txt.AppendFormat(LocalizeArdor.GetUIString("STAR_RANK_UNIT", "UI_ST"), tempSummons.Rank);
						{
							string str = m_txt.ToString();
							m_txt.Remove(0, m_txt.Length);
							m_txt.AppendFormat("{0} {1}", str, SummonsProto.GetSummonsInfo(tempSummons.KindID).Name);
						}

						strStackName = m_txt.ToString();
					}
					break;
				// Same as AssignSummons but for an item, using its grade and its item table name.
				case eAssetType.AssignItem:
					{
						NGUITools.SetActive(EtcIcon.Parent, false);
						NGUITools.SetActive(ItemIcon.gameObject, true);

						ZenriMex.Item tempItem = new ZenriMex.Item( new ItemInfo { m_KindID = mailInfo.AssetValue2 } );
						ItemIcon.ItemIconSet(tempItem, 0, string.Empty);
						bGachaShow = false;
						tempType = eRewardType.None;
						m_txt.Remove(0, m_txt.Length);
						m_txt.AppendFormat(LocalizeArdor.GetUIString("STAR_RANK_UNIT", "UI_ST"), tempItem.grade);
						{
							string str = m_txt.ToString();
							m_txt.Remove(0, m_txt.Length);
							m_txt.AppendFormat("{0} {1}", str, ItemProto.GetItemInfo(tempItem.KindID).m_Name);
						}
						strStackName = m_txt.ToString();
					}
					break;
				// Built like AssignSummons, except that bGachaShow stays true.
				case eAssetType.PointSummons:
					{
						NGUITools.SetActive(EtcIcon.Parent, false);
						NGUITools.SetActive(SummonIcon.gameObject, true);

						Summons tempSummons = new Summons(new SummonsInfo() { m_KindID = mailInfo.AssetValue2 });
						SummonIcon.SummonIconSet(tempSummons, 0, false );
						tempType = eRewardType.None;
						m_txt.Remove(0, m_txt.Length);
						m_txt.AppendFormat(LocalizeArdor.GetUIString("STAR_RANK_UNIT", "UI_ST"), tempSummons.Rank);
						{
							string str = m_txt.ToString();
							m_txt.Remove(0, m_txt.Length);
							m_txt.AppendFormat("{0} {1}", str, SummonsProto.GetSummonsInfo(tempSummons.KindID).Name);
						}

						strStackName = m_txt.ToString();
					}
					break;
				}
			}
			break;
		// Friend points set their heart icon and name here and keep tempType None, so the CommFunc
		// lookup below does not replace them.
		case eCategory.FPoint:
			EtcIcon.Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetItemAtlas();
			EtcIcon.Icon.spriteName = "icon_heart";
			strStackName = LocalizeArdor.GetUIString("FRIEND_POINT", "UI_ST");
			break;
		default:				tempType = eRewardType.None;	break;
		}

		if ( tempType != eRewardType.None )
		{
			// Fills the sprite, name, grade, atlas and info for the reward type and nSet,
			// replacing any strStackName set above.
			CommFunc.SummonItemEtcNGUIDataInfo(tempType, nSet, out strStackSprite, out strStackName, out strStackGrade, out refatlas, out strStackInfo);
			EtcIcon.Icon.atlas		= refatlas;
			EtcIcon.Icon.spriteName = strStackSprite;
		}

		// Clearing here drops the assigned-reward name text from the buffer; strStackName already
		// holds a copy.
		m_txt.Remove(0, m_txt.Length);
		// The reward name is the default title; the sender cases below may overwrite it.
		UserName.text = strStackName;

        // System senders are matched by exact name, and most fill a localized template with the
        // source and the reward name. Any other sender falls to default.
        switch (mailInfo.SenderName)
        {
			case "LoginEvent_RWD":// 로그인 이벤트
			case "TSLoginEvent_RWD":// 로그인 이벤트(TravelerScheduler)
			case "AssetGMS_RWD":// 긴급 점검, 사밍 처리 보상
			case "GameRewardEvent_RWD":// 게임 이벤트 보상
			case "MercuryEvent_RWD":// 메르큐리 이벤트 보상
                {

                    // These senders carry their own title and text in Message, which DefaultSet
                    // splits.
                    string str = mailInfo.Message;
                    string title;
                    string info;
                    DefaultSet(str, out title, out info);
                    UserName.text = title;
                    m_txt.AppendFormat("{0}", info);
                }
                break;
            case "InviteFriend_RWD":// 초대보상
                m_txt.AppendFormat(LocalizeArdor.GetUIString("MAIL_REWARD_INFO_RECEIVE", "UI_ST"), LocalizeArdor.GetUIString("PARTY_INVITE_FRIEND", "UI_ST"), strStackName);
                break;
            case "PVERanking_RWD":// pve순위보상
                m_txt.AppendFormat(LocalizeArdor.GetUIString("MAIL_REWARD_INFO_RECEIVE", "UI_ST"), LocalizeArdor.GetUIString("PVE_DUNGEON", "UI_ST"), strStackName);
                break;
            case "PVPRanking_RWD":// pvp순위보상
                m_txt.AppendFormat(LocalizeArdor.GetUIString("MAIL_REWARD_INFO_RECEIVE", "UI_ST"), LocalizeArdor.GetUIString("PVP_ARENA", "UI_ST"), strStackName);
                break;
            case "PShopBuy":// 패키지상점구입
                m_txt.AppendFormat(LocalizeArdor.GetUIString("MAIL_REWARD_INFO_BUY", "UI_ST"), LocalizeArdor.GetUIString("PACKEGE_SHOP", "UI_ST"), strStackName);
                break;
            case "LShopBuy":// 블랙마켓구입
                m_txt.AppendFormat(LocalizeArdor.GetUIString("MAIL_REWARD_INFO_BUY", "UI_ST"), LocalizeArdor.GetUIString("BLACK_MARKET_SHOP", "UI_ST"), strStackName);
                break;
            case "Attendance_RWD":// 이달의 출석
                m_txt.AppendFormat(LocalizeArdor.GetUIString("MAIL_REWARD_INFO_RECEIVE", "UI_ST"), LocalizeArdor.GetUIString("ATTENDANCE_TODAY", "UI_ST"), strStackName);
                break;
            case "Quest_RWD":// 퀘스트
                m_txt.AppendFormat(LocalizeArdor.GetUIString("MAIL_REWARD_INFO_RECEIVE", "UI_ST"), LocalizeArdor.GetUIString("BUTTON_QUEST", "UI_ST"), strStackName);
                break;
            case "OnceAttendance_RWD":// 신규 출석
                UserName.text = LocalizeArdor.GetUIString("NEWUSER_EVENT_ATTENDANCE_TITLE", "UI_ST");
                m_txt.Append(LocalizeArdor.GetUIString("NEWUSER_EVENT_GIFT_MESSAGE_SHORT", "UI_ST"));
                break;
            case "DailyPay":// 데일리 보상
                UserName.text = LocalizeArdor.GetUIString("NEWUSER_EVENT_ATTENDANCE_TITLE", "UI_ST");
                m_txt.Append(LocalizeArdor.GetUIString("NEWUSER_EVENT_LONG_GIFT_CROWN", "UI_ST"));
                break;
            case "Wave_RWD":// 첫클리어 보상
            case "LastWave_RWD":// 안배
                m_txt.AppendFormat(LocalizeArdor.GetUIString("MAIL_REWARD_INFO_RECEIVE", "UI_ST"), LocalizeArdor.GetUIString("UI_WAVE_TITLE", "UI_ST"), strStackName);
                break;
        default:
			// A nonzero SenderKindID shows that summon as the portrait when the table has it,
			// together with the sender's name. Otherwise the mail is shown as sent by the game
			// master.
			if ( mailInfo.SenderKindID != 0 )
			{
                SummonsProtoInfo tempInfo = SummonsProto.GetSummonsInfo(mailInfo.SenderKindID);
                if (tempInfo != null)
                {
                    UserIcon.atlas = SingletonDontD<UIDataMgr>.Instance.GetSummonIconAtlas(tempInfo.ID);
                    UserIcon.spriteName = tempInfo.File1;
                }
                UserName.text = mailInfo.SenderName;
				m_txt.AppendFormat(LocalizeArdor.GetUIString("MAIL_REWARD_INFO_TO_USER", "UI_ST"), mailInfo.SenderName, strStackName);
			}
			else
			{
				UserName.text = LocalizeArdor.GetUIString("GAME_MARSTER", "UI_ST");
				m_txt.AppendFormat(LocalizeArdor.GetUIString("MAIL_REWARD_INFO_TO_USER", "UI_ST"), LocalizeArdor.GetUIString("GAME_MARSTER", "UI_ST"), strStackName);
			}
			break;
		} 

		UserDesc.text = m_txt.ToString();

		// Tickets show the info text from CommFunc; every other reward shows its count, so an
		// AssetValue1 of 500 gives "x500".
		if ( tempType == eRewardType.SummonsTkt || tempType == eRewardType.ItemTkt )
		{
			EtcIcon.Info.text = strStackInfo;
        }
		else
		{
			m_txt.Remove(0, m_txt.Length);
			m_txt.AppendFormat("x{0}", mailInfo.AssetValue1);
			EtcIcon.Info.text = m_txt.ToString();
		}
	}

	/// <summary>
	/// Claims the bound mail. Only etc mails are checked: summon-type assets need room in the
	/// summon inventory, item-type assets need room in the item inventory, and potions are blocked
	/// while the same boost is still running. A refused claim shows a warning popup and sends
	/// nothing.
	/// </summary>
	private void ReceiveFunc()
	{
		if (clickFunc != null)
		{
			clickFunc();
		}

		Boost userBoost = ZenriMexMgr.MyUser.BoostInfo;

		long lGap = 0;
		// Throws if no mail is bound, so this needs SetItem after the last Init.
		MailInfo info = m_MailInfo.Value;
		eCategory eTempCategory = (eCategory)info.Category;

		switch ( eTempCategory )
		{
		case eCategory.etc:
			{
				MailInfo mail = m_MailInfo.Value;
				eAssetType eTempAsset = (eAssetType)mail.AssetType;

				switch ( eTempAsset )
				{
				case eAssetType.Summons:
					if ( GoToInvenCheck(true) == false )
					{
						return;
					}
					break;
				case eAssetType.Item:
					if ( GoToInvenCheck(false) == false )
					{
						return;
					}
					break;
				case eAssetType.AssignSummons:
					if ( GoToInvenCheck(true) == false )
					{
						return;
					}
					break;
				case eAssetType.AssignItem:
					if ( GoToInvenCheck(false) == false )
					{
						return;
					}
					break;
				case eAssetType.PointSummons:
					if ( GoToInvenCheck(true) == false )
					{
						return;
					}
					break;
				case eAssetType.ExpPotion1:
				case eAssetType.ExpPotion5:
				case eAssetType.ExpPotion12:
					// ExpBoost holds an end time in ticks; a positive gap means the boost has not
					// ended, so another exp potion cannot be claimed yet.
					lGap = (long)userBoost.ExpBoost - ServerTime.Now.Ticks;
					if (lGap > 0)
					{
						popupSet.NullSet();
						popupSet.TitleText = LocalizeArdor.GetUIString("WARRING_TITLE", "UI_ST");
						popupSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");

						// The localized text keeps line breaks as a literal backslash-n, and they
						// are turned into real newlines here.
						UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popupSet, LocalizeArdor.GetUIString("EXP_BOOST_NOT_END", "UI_ST").Replace("\\n", "\n"));
						return;
					}
					break;
				case eAssetType.GoldPotion1:
				case eAssetType.GoldPotion5:
				case eAssetType.GoldPotion12:
					// Same rule as the exp potions, checked against the gold boost end time.
					lGap = (long)userBoost.GoldBoost - ServerTime.Now.Ticks;
					if (lGap > 0)
					{
						popupSet.NullSet();
						popupSet.TitleText = LocalizeArdor.GetUIString("WARRING_TITLE", "UI_ST");
						popupSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");

						UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popupSet, LocalizeArdor.GetUIString("GOLD_BOOST_NOT_END", "UI_ST").Replace("\\n", "\n"));
						return;
					}
					break;
				}
			}
			break;
		}

		NGUITools.SetActive(UIStateMachine.StaticUIMachine.Loading.gameObject, true);

		// The gacha flag chosen in SetItem is stored in shared persistent data as the request is
		// sent.
		cPersistData.Instance.bGachaShow = bGachaShow;
		// Sends the category, OID and page number remembered by SetItem.
		ArdorServerCaller.Instance.C2S_RecvMail(m_eCategory, m_OID, m_nPageNo );
	}

	private void ReceiveFPoint()
	{

	}
	private void DeletePost()
	{

	}

	/// <summary>
	/// Returns false and shows a warning popup when the summon inventory (bSummon true) or the item
	/// inventory is full, and true otherwise. The popup title and close text are set on every call,
	/// even when no popup is shown.
	/// </summary>
	private bool GoToInvenCheck(bool bSummon = true)
	{
		User myUser = ZenriMexMgr.MyUser;

		popupSet.NullSet();
		popupSet.TitleText = LocalizeArdor.GetUIString("WARRING_TITLE", "UI_ST");
		popupSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");

		if ( bSummon )
		{
			if ( myUser.SummonInven.IsFull )
			{
				string strTxt = LocalizeArdor.GetUIString("WARRING_ISFULL_SUMMONINVEN", "UI_ST");

				UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popupSet, strTxt.Replace("\\n", "\n"));
				return false;
			}
		}
		else
		{
			if ( myUser.ItemInven.IsFull )
			{
				UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popupSet, LocalizeArdor.GetUIString("WARRING_ISFULL_ITEMINVEN", "UI_ST").Replace("\\n", "\n"));
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Splits a message at the first "///" into a title and info, falling back to the localized
	/// gift title and info for any empty part. "Event///Thanks" gives both parts, "///Thanks" keeps
	/// the default title, and "Event///" keeps the default info. Text with no "///" is used whole
	/// as the title, and any later "///" stays in the info.
	/// </summary>
	private void DefaultSet(string txt, out string _title, out string _info)
	{
		_title = LocalizeArdor.GetUIString("GM_GIFT_TITLE", "UI_ST");
		_info = LocalizeArdor.GetUIString("GM_GIFT_INFO", "UI_ST");
		if (string.IsNullOrEmpty(txt) == true)
		{// 별도의 메세지를 받은게 없을 경우에는 디폴트로 표시
			return;
		}
		int endindex = txt.IndexOf("///");
		if (endindex < 0)
		{// /// 단어가 포함 되어있지 않다면 타이틀로만 메세지가 넘어온 것이다.
			_title = txt;
		}
		else
		{// /// 가 있으니 타이틀과 내용을 분리해야 한다.
			string sTitle = txt.Substring(0, endindex);
			// Adding 3 skips the length of the "///" separator.
			string sInfo = txt.Substring(endindex + 3, txt.Length - (endindex + 3));
			bool bTitle = string.IsNullOrEmpty(sTitle);
			bool bInfo = string.IsNullOrEmpty(sInfo);
			if (bTitle == true && bInfo == true)
			{// 둘다 빈값으로 넘어온다면 아무것도 할 수 없음.
				return;
			}
			if (bTitle == false && bInfo == false)
			{// 둘 다 값이 있다면...
				_title = sTitle;
				_info = sInfo;
			}
			if (bTitle == true)
			{// 타이틀에 값이 없다면
				_info = sInfo;
			}
			if (bInfo == true)
			{// 내용에 값이 없다면
				_title = sTitle;
			}
		}
	}
}
