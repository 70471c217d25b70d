/*
 * Shows one mail entry in the post list and claims its attachment. SetItem reads the MailInfo,
 * maps its asset type to a reward icon type, picks the sender icon, name and description, and
 * shows the time left before expiry. OnReceivePost first checks inventory space and running
 * boosts, then starts the ReceivePost coroutine, which sends the receive request. RecvMailProcess
 * then handles each server reply until it returns Stop. bGiveEvent and bGachaShow are set in
 * SetItem and OnReceivePost and decide how that reply chain ends and whether the gacha effect is
 * shown.
 */
using ZenriMex;
using System;
using System.Collections;
using System.Text;
using UnityEngine;

public class NHGUIItem_Post : MonoBehaviour
{
	public GameObject uiAnchorSender;
	public GameObject uiAnchorGift;
	public UILabel uiLblSenderName;
	public UILabel uiLblGiftDesc;
	public UIButton uiBtnReceive;
	public UILabel uiLblRemainTime;
	/// <summary>
	/// True for summon and item mail, which keeps the reply handler waiting past RecvMailOK for a
	/// gacha result.
	/// </summary>
	private bool bGiveEvent;
	private readonly StringBuilder m_txt = new StringBuilder();
	private IconPackage iconPackage;
	private RewardItemPackage rwdPackage;
	/// <summary>
	/// Copied into cPersistData when receiving; false when the gacha effect should be skipped.
	/// </summary>
	private bool bGachaShow = true;
	private MailInfo m_MailInfo;
	private int m_nIndex;
	private int m_nPageNo;
	private void Awake()
	{
		if (this.uiBtnReceive != null)
		{
			EventDelegate.Set(this.uiBtnReceive.onClick, new EventDelegate.Callback(this.OnReceivePost));
		}
	}
	/// <summary>
	/// The same _info object is stored and, for stackable assets, has AssetValue2 overwritten, so
	/// later reads through m_MailInfo see the rewritten value.
	/// </summary>
	public void SetItem(int index, MailInfo _info, bool bGift, int pageNo)
	{
		User myUser = ArdorServer.MyUser;
		eRewardType type = eRewardType.None;
		this.m_MailInfo = _info;
		this.m_nIndex = index;
		this.m_nPageNo = pageNo;
		this.bGachaShow = true;
		switch ((eAssetType)_info.AssetType)
		{
		case eAssetType.FPoint:
			type = eRewardType.Heart;
			break;
		case eAssetType.Mana:
			type = eRewardType.Mana;
			break;
		case eAssetType.Ticket:
			type = eRewardType.Ticket;
			break;
		case eAssetType.Gold:
			type = eRewardType.Gold;
			break;
		case eAssetType.Cash:
			type = eRewardType.Cash;
			break;
		// Each stackable asset type rewrites AssetValue2 to the item id passed to SetRewardItem
		// below.
		case eAssetType.Potion:
			_info.AssetValue2 = 3;
			type = eRewardType.StackItem;
			break;
		case eAssetType.GoldPotion1:
			_info.AssetValue2 = 7;
			type = eRewardType.StackItem;
			break;
		case eAssetType.GoldPotion5:
			_info.AssetValue2 = 8;
			type = eRewardType.StackItem;
			break;
		case eAssetType.GoldPotion12:
			_info.AssetValue2 = 9;
			type = eRewardType.StackItem;
			break;
		case eAssetType.ExpPotion1:
			_info.AssetValue2 = 4;
			type = eRewardType.StackItem;
			break;
		case eAssetType.ExpPotion5:
			_info.AssetValue2 = 5;
			type = eRewardType.StackItem;
			break;
		case eAssetType.ExpPotion12:
			_info.AssetValue2 = 6;
			type = eRewardType.StackItem;
			break;
		case eAssetType.ResScroll:
			_info.AssetValue2 = 1;
			type = eRewardType.StackItem;
			break;
		case eAssetType.PartyResScroll:
			_info.AssetValue2 = 2;
			type = eRewardType.StackItem;
			break;
		case eAssetType.SummonPotion:
			_info.AssetValue2 = 10;
			type = eRewardType.StackItem;
			break;
		case eAssetType.SkillPotion:
			_info.AssetValue2 = 11;
			type = eRewardType.StackItem;
			break;
		case eAssetType.FusionTkt:
			_info.AssetValue2 = 12;
			type = eRewardType.StackItem;
			break;
		case eAssetType.Summons:
		{
			type = eRewardType.SummonsTkt;
			int num = 0;
			int num2 = 0;
			// When the two grades returned for this value are equal, the gacha effect is turned
			// off.
			myUser.PostMgr.GetGradeFromValue((int)_info.AssetValue2, out num, out num2);
			if (num == num2)
			{
				this.bGachaShow = false;
			}
			break;
		}
		case eAssetType.AssignSummons:
		case eAssetType.PointSummons:
			// Assigned and point summons never show the gacha effect popup.
			this.bGachaShow = false;
			type = eRewardType.Summons;
			break;
		case eAssetType.Item:
		{
			type = eRewardType.ItemTkt;
			int num3 = 0;
			int num4 = 0;
			myUser.PostMgr.GetGradeFromValue((int)_info.AssetValue2, out num3, out num4);
			if (num3 == num4)
			{
				this.bGachaShow = false;
			}
			break;
		}
		case eAssetType.AssignItem:
			type = eRewardType.Equip;
			this.bGachaShow = false;
			break;
		}
		if (this.iconPackage == null)
		{
			this.iconPackage = IconPackage.Load(this.uiAnchorSender, "Sender");
		}
		// Gift mail always uses the fixed NPC face; other mail uses the sender's summon face.
		if (bGift)
		{
			this.iconPackage.SetIcon(IconPackage.eIconType.NPC_Face, 54);
		}
		else
		{
			this.iconPackage.SetIcon(IconPackage.eIconType.Summon_Face, _info.SenderKindID);
		}
		if (this.rwdPackage == null)
		{
			this.rwdPackage = NHCommonUtils.AttachRewardItemPackage(this.uiAnchorGift, "icon");
		}
		if (this.rwdPackage != null)
		{
			this.rwdPackage.SetRewardItem(type, (int)_info.AssetValue2, _info.AssetValue1);
		}
		// Only asset type 30 shows the real sender name; every other type shows the game-master
		// text.
		if (_info.AssetType == 30)
		{
			this.uiLblSenderName.text = _info.SenderName;
		}
		else
		{
			this.uiLblSenderName.text = TextLoader.Get(eCommon.GAME_MARSTER);
		}
		string senderName = _info.SenderName;
		switch (senderName)
		{
		// Event reward mail takes its description from the message body, parsed by DefaultSet;
		// only the part after the separator is displayed.
		case "LoginEvent_RWD":
		case "TSLoginEvent_RWD":
		case "AssetGMS_RWD":
		case "GameRewardEvent_RWD":
		case "MercuryEvent_RWD":
		{
			string txt = _info.Message;
			string text;
			string text2;
			this.DefaultSet(txt, out text, out text2);
			this.m_txt.AppendFormat("{0}", text2);
			this.uiLblGiftDesc.text = text2;
			break;
		}
		case "InviteFriend_RWD":
			this.uiLblGiftDesc.text = TextLoader.Get(eCommon.MAIL_REWARD_INVITEFRIEND);
			break;
		case "PVERanking_RWD":
			this.uiLblGiftDesc.text = TextLoader.Get(eCommon.MAIL_REWARD_PVE);
			break;
		case "PVPRanking_RWD":
			this.uiLblGiftDesc.text = TextLoader.Get(eCommon.MAIL_REWARD_PVP);
			break;
		case "PShopBuy":
			this.uiLblGiftDesc.text = TextLoader.Get(eCommon.MAIL_REWARD_PACKEGE);
			break;
		case "LShopBuy":
			this.uiLblGiftDesc.text = TextLoader.Get(eCommon.MAIL_REWARD_BLACKMARKET);
			break;
		case "Attendance_RWD":
			this.uiLblGiftDesc.text = TextLoader.Get(eCommon.MAIL_REWARD_ATTENDANCE);
			break;
		case "Quest_RWD":
			this.uiLblGiftDesc.text = TextLoader.Get(eCommon.MAIL_REWARD_QUEST);
			break;
		case "OnceAttendance_RWD":
			this.uiLblGiftDesc.text = TextLoader.Get(eCommon.NEWUSER_EVENT_GIFT_MESSAGE_SHORT);
			break;
		case "DailyPay":
			this.uiLblGiftDesc.text = TextLoader.Get(eCommon.NEWUSER_EVENT_LONG_GIFT_CROWN);
			break;
		case "PVEWEEKLY_RWD":
			this.uiLblGiftDesc.text = TextLoader.Get(eCommon.MAIL_REWARD_PVEWEEKLY);
			break;
		case "PVEREPEAT_RWD":
			this.uiLblGiftDesc.text = TextLoader.Get(eCommon.MAIL_REWARD_PVEREPEAT);
			break;
		// Any sender name not listed here falls back to the friend-point text.
		default:
			this.uiLblGiftDesc.text = TextLoader.Get(eCommon.MAIL_REWARD_FRIENDPOINT);
			break;
		}
		// Shows the time left at once, then schedules one more refresh.
		this.TimeUpdate();
		base.StartCoroutine(this.CheckTime());
	}
	/// <summary>
	/// Splits txt at the first "///" into title and info, starting from the localized defaults.
	/// "A///B" gives A and B. "///B" keeps the default title and sets info to B. "A///" sets the
	/// title only. Text without a separator becomes the title. A part that is exactly one space
	/// keeps both defaults, so " ///B" leaves title and info unchanged.
	/// </summary>
	private void DefaultSet(string txt, out string _title, out string _info)
	{
		_title = TextLoader.Get(eCommon.GM_GIFT_TITLE);
		_info = TextLoader.Get(eCommon.GM_GIFT_INFO);
		if (string.IsNullOrEmpty(txt))
		{
			return;
		}
		int num = txt.IndexOf("///");
		if (num < 0)
		{
			_title = txt;
			return;
		}
		string text = txt.Substring(0, num);
		string text2 = txt.Substring(num + 3, txt.Length - (num + 3));
		bool flag = string.IsNullOrEmpty(text);
		bool flag2 = string.IsNullOrEmpty(text2);
		if (flag && flag2)
		{
			return;
		}
		if (!flag && text != " " && !flag2 && text2 != " ")
		{
			_title = text;
			_info = text2;
		}
		if (flag)
		{
			_info = text2;
		}
		if (flag2)
		{
			_title = text;
		}
	}
	/// <summary>
	/// Refreshes the label once, 60 seconds later; it does not repeat, and each SetItem call starts
	/// another one.
	/// </summary>
	private IEnumerator CheckTime()
	{
		yield return new WaitForSeconds(60f);
		this.TimeUpdate();
	}
	private void TimeUpdate()
	{
		// Remaining time is in ticks; a negative value means the mail has already expired.
		long num = this.m_MailInfo.ExpireDateTick - ServerTime.Now.Ticks;
		if (num < 0L)
		{
			this.uiLblRemainTime.text = "expire";
			return;
		}
		TimeSpan timeSpan = new TimeSpan(num);
		this.m_txt.Remove(0, this.m_txt.Length);
		// Shows the largest unit only, without zero padding; e.g. 2 hours 5 minutes gives "2:5",
		// and 3 days 4 hours gives "3 Day".
		if (timeSpan.Days > 0)
		{
			this.m_txt.AppendFormat("{0} Day", timeSpan.Days);
		}
		else if (timeSpan.Hours > 0)
		{
			this.m_txt.AppendFormat("{0}:{1}", timeSpan.Hours, timeSpan.Minutes);
		}
		else
		{
			this.m_txt.AppendFormat("{0}:{1}", timeSpan.Minutes, timeSpan.Seconds);
		}
		this.uiLblRemainTime.text = this.m_txt.ToString();
	}
	/// <summary>
	/// Returns early without contacting the server when inventory space is short or a matching
	/// boost is still running.
	/// </summary>
	public void OnReceivePost()
	{
		Boost boostInfo = ArdorServer.MyUser.BoostInfo;
		long num = 0L;
		this.bGiveEvent = false;
		switch ((eAssetType)this.m_MailInfo.AssetType)
		{
		case eAssetType.Summons:
		case eAssetType.AssignSummons:
		case eAssetType.PointSummons:
		{
			this.bGiveEvent = true;
			// A positive result opens the inventory purchase popup with that number, and the mail
			// is not claimed.
			int num2 = NHPopup_InventoryBuy.IsPassSummonInvenSpace(NHPopup_InventoryBuy.eContentType.POST_SUMMON, null);
			if (0 < num2)
			{
				NHGUIPopup<NHPopup_InventoryBuy>.Show(new object[]
				{
					NHGUIItem_InvenPlus.InvenMode.SummonInv,
					num2,
					false
				});
				return;
			}
			break;
		}
		case eAssetType.Item:
		case eAssetType.AssignItem:
		{
			this.bGiveEvent = true;
			int num3 = NHPopup_InventoryBuy.IsPassItemInvenSpace(NHPopup_InventoryBuy.eContentType.POST_ITEM, null);
			if (0 < num3)
			{
				NHGUIPopup<NHPopup_InventoryBuy>.Show(new object[]
				{
					NHGUIItem_InvenPlus.InvenMode.ItemInv,
					num3,
					false
				});
				return;
			}
			break;
		}
		case eAssetType.ExpPotion1:
		case eAssetType.ExpPotion5:
		case eAssetType.ExpPotion12:
			// The boost expiry is in ticks; a value still in the future blocks the potion and
			// shows a warning.
			num = boostInfo.ExpBoost - ServerTime.Now.Ticks;
			if (0L < num)
			{
				NHGUIPopup<NHPopup_Confirm>.Show(new object[]
				{
					TextLoader.Get(eCommon.EXP_BOOST_NOT_END),
					TextLoader.Get(eCommon.WARRING_TITLE)
				});
				return;
			}
			break;
		case eAssetType.GoldPotion1:
		case eAssetType.GoldPotion5:
		case eAssetType.GoldPotion12:
			num = boostInfo.GoldBoost - ServerTime.Now.Ticks;
			if (0L < num)
			{
				NHGUIPopup<NHPopup_Confirm>.Show(new object[]
				{
					TextLoader.Get(eCommon.GOLD_BOOST_NOT_END),
					TextLoader.Get(eCommon.WARRING_TITLE)
				});
				return;
			}
			break;
		}
		// Starting by name lets the name-based stop end any earlier run, so only one request
		// coroutine is active.
		base.StopCoroutine("ReceivePost");
		base.StartCoroutine("ReceivePost");
	}
	private IEnumerator ReceivePost()
	{
		// Stored globally before the request so the gacha effect popup, opened later from the
		// reply handler, can read it.
		cPersistData.Instance.bGachaShow = this.bGachaShow;
		// The third argument maps the list index to a page of five; e.g. index 7 gives (int)1.4 +
		// 1 = 2.
		NHNet.Request("C2S_RecvMail", new object[]
		{
			(eCategory)this.m_MailInfo.Category,
			this.m_MailInfo.OID,
			(int)(this.m_nIndex * 0.2) + 1
		}).OnReceived(delegate(S2CMethodPacketID SRFCID, object parameters)
		{
			return this.RecvMailProcess(SRFCID, parameters);
		});
		yield break;
	}
	/// <summary>
	/// Called for each server packet after the request; Stop ends the wait and Continue keeps
	/// listening for further packets.
	/// </summary>
	private NHNet.eWait RecvMailProcess(S2CMethodPacketID SRFCID, object parameters)
	{
		switch (SRFCID)
		{
		case S2CMethodPacketID._S2C_ErrCode:
		{
			NHAsyncServerCaller.Params_S2C_ErrCode params_S2C_ErrCode = parameters as NHAsyncServerCaller.Params_S2C_ErrCode;
			// An error for request id 58 ends the wait; other errors keep listening.
			if (params_S2C_ErrCode.C2SPacketID == 58)
			{
				return NHNet.eWait.Stop;
			}
			break;
		}
		case S2CMethodPacketID._S2C_MailList:
		{
			NHAsyncServerCaller.Params_S2C_MailList params_S2C_MailList = parameters as NHAsyncServerCaller.Params_S2C_MailList;
			NHWindow_Post nHWindow_Post = NHMonoSingleton<NHGUIManager>.Instance.Find("Post") as NHWindow_Post;
			if (nHWindow_Post)
			{
				nHWindow_Post.SetScrollUpdate(params_S2C_MailList.category);
			}
			break;
		}
		case S2CMethodPacketID._S2C_RecvMailOK:
		{
			NHAsyncServerCaller.Params_S2C_RecvMailOK params_S2C_RecvMailOK = parameters as NHAsyncServerCaller.Params_S2C_RecvMailOK;
			NHWindow_Post nHWindow_Post2 = NHMonoSingleton<NHGUIManager>.Instance.Find("Post") as NHWindow_Post;
			if (nHWindow_Post2)
			{
				nHWindow_Post2.SetScrollUpdate(params_S2C_RecvMailOK.category);
			}
			// Without a gift the claim is finished here; summon and item mail keep waiting for the
			// gacha result.
			if (!this.bGiveEvent)
			{
				return NHNet.eWait.Stop;
			}
			break;
		}
		case S2CMethodPacketID._S2C_UpdateCoins:
		case S2CMethodPacketID._S2C_UpdateMana:
			NHGlobalEvent.SetDirty(true);
			break;
		case S2CMethodPacketID._S2C_ItemGachaResult:
		case S2CMethodPacketID._S2C_GachaResult:
			// The popup receives the raw result packet, and the wait ends once it is shown.
			NHGUIPopup<NHPopup_GachaEffect>.Action.SelectPopup(NHPopup_GachaEffect.ePopupType.Popup_GachaEffect.ToString()).ShowModal(new object[]
			{
				parameters
			});
			return NHNet.eWait.Stop;
		}
		return NHNet.eWait.Continue;
	}
}
