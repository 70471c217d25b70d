/*
 * Drives one reusable popup window that is shown in many layouts: quest and event rewards, item or
 * summon sale prompts, credit prices, plain messages, errors, a waiting panel and a boss-mode
 * choice. Each public show method first calls Init to hide every sub-panel and reactivate the
 * window. It then fills the panel it needs, registers the window with UIStateMachine through
 * AddPath, wires one or two button callbacks through SingleFuncSet or DoubleFuncSet and plays the
 * child tweens. The close paths undo this: RemovePath, rewind tweens, deactivate, clear closeFunc,
 * then show the next queued plain message. Shared state is the callback fields, the error flag and
 * the queue that NormalPopupSet fills while a popup is already on screen.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZenriMex;
using ProtoData;
using UnityEngine;
using Random = UnityEngine.Random;
/// <summary>
/// Attached to the popup's root object; the serialized form structs below hold the widgets of each
/// layout, and after Init only the panel of the current layout is turned back on.
/// </summary>
public class CommonPopUp : MonoBehaviour 
{
	/// <summary>
	/// Objects turned off by every Init call, before the show method turns on the parts its layout
	/// needs.
	/// </summary>
	public GameObject[] EnableWidgets;

	public UISprite BackSprite;
	public UISprite TitleSprite;
	public UILabel TitleText;

	public UIButton CloseBtn;
	public UIButton SingleBtn;
	public UIButton LeftBtn;
	public UIButton RightBtn;

	public UILabel singleBtnText;
	public UILabel leftBtnText;
	public UILabel rightBtnText;

    /// <summary>
    /// MainPopBase holds the regular layouts and WaitPopBase the waiting and boss-select panel;
    /// Init shows the first and hides the second, and PopupWait and PopupBossSelect swap them.
    /// </summary>
    public  UIWidget MainPopBase;
    public  UIWidget WaitPopBase;
    public UILabel WaitTitle, WaitInfo;

    public delegate void VoidFunc();

    /// <summary>
    /// Callback run by SingleBtnAction, which both the single button and the left button reach;
    /// DoubleFuncSet stores the left callback here.
    /// </summary>
    public VoidFunc singleFunc;
    /// <summary>
    /// Callback for the right button, set only by DoubleFuncSet; the close paths do not clear it,
    /// so it keeps its last value until the next DoubleFuncSet.
    /// </summary>
    public VoidFunc doubleFunc;
    /// <summary>
    /// Run only by CloseBtnAction; ClosePopupWindow and DoubleBtnAction clear it without calling
    /// it.
    /// </summary>
    public VoidFunc closeFunc;

    /// <summary>
    /// Filled on first use by TweenEnable or TweenPlay from the child UITweener components, then
    /// reused.
    /// </summary>
    private UITweener[] m_tweener;

    /// <summary>
    /// True only after ErrorPopupSet; it lets the close button work during a tutorial, when
    /// CloseBtnAction otherwise ignores it. Most show methods reset it to false.
    /// </summary>
    private bool m_bErrorCheck;

	/// <summary>
	/// First-in, first-out queue of plain messages that arrived while another popup was showing;
	/// each close path shows entry 0 and then removes it.
	/// </summary>
	private List<PopupSet> m_PopupSetList = new List<PopupSet>();

	/// <summary>
	/// Caller data attached to the popup; Init resets it to null, so it has to be set after calling
	/// a show method.
	/// </summary>
	public object param { get; set; }

	/// <summary>
	/// Anchors the backdrop to the UI root when one exists, binds the four buttons and runs Init,
	/// which also activates this object.
	/// </summary>
	void Awake()
	{
		if (UIStateMachine.StaticUIMachine.root != null) 
		{
            BackSprite.SetAnchor(UIStateMachine.StaticUIMachine.root.gameObject);
		}
		EventDelegate.Set(SingleBtn.onClick, SingleBtnAction);
		// The left button shares SingleBtnAction, so in a two-button layout it runs singleFunc,
		// which DoubleFuncSet sets to the left callback.
		EventDelegate.Set(LeftBtn.onClick, SingleBtnAction);
		EventDelegate.Set(RightBtn.onClick, DoubleBtnAction);
		EventDelegate.Set(CloseBtn.onClick, CloseBtnAction);

		Init();
	}

	/// <summary>
	/// Describes a popup to show: title, button texts and callbacks. A non-null RightFunc selects
	/// the two-button layout; otherwise LeftFunc is the only button's callback.
	/// </summary>
	public struct PopupSet
	{
		public VoidFunc CloseFunc;
		public VoidFunc LeftFunc;
		public VoidFunc RightFunc;

		public string TitleText;
        public string LeftText;
        public string RightText;
		/// <summary>
		/// Body text; NormalPopupSet copies its Info argument here so a queued popup keeps its
		/// message.
		/// </summary>
		public string Info;

		/// <summary>
		/// Clears the callbacks and the title and button texts but leaves Info unchanged.
		/// </summary>
		public void NullSet()
		{
			this.CloseFunc = null;
			this.LeftFunc = null;
			this.RightFunc = null;
			this.TitleText = string.Empty;
			this.LeftText = string.Empty;
			this.RightText = string.Empty;
		}
	}


    public void EventRewardSummon(int kindID, VoidFunc _func)
    {
    }

    public void EventRewardItem(int kindID, VoidFunc _func)
    {
    }

    public void EventRewardETC(ZenriMex.eRewardType type, int value, int count, VoidFunc _func)
    {
    }

    /// <summary>
    /// Shows the quest panel with only the icon block. The icon comes from
    /// SummonItemEtcNGUIDataInfo called with the fixed Cash type and value 0, and the count is
    /// shown with a plus sign, so count 3 gives "+3". The close button and title sprite are hidden.
    /// </summary>
    public void ACommuterTicketPopup(string _title, string _info, int count, VoidFunc _func)
    {
        Init();

        NGUITools.SetActive(QuestSet.Parent, true);
        NGUITools.SetActive(QuestSet.Summon.gameObject, false);
        NGUITools.SetActive(QuestSet.Item.gameObject, false);
        NGUITools.SetActive(QuestSet.ETCIcon.Parent, true);

        if (TitleSprite != null)
        {
            NGUITools.SetActive(TitleSprite.gameObject, false);
        }

        TitleText.text = string.Empty;

        QuestSet.ETCIcon.Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetStoreAtlas();

        string strFileName = string.Empty, name = string.Empty, tkt = string.Empty;
        UIAtlas _atlas = new UIAtlas();

        eRewardType type = eRewardType.Cash;
        int value = 0;
        string str = string.Empty;

        CommFunc.SummonItemEtcNGUIDataInfo(type, value, out strFileName, out name, out tkt, out _atlas, out str);

        NGUITools.SetActive(CloseBtn.gameObject, false);

        QuestSet.ETCIcon.Icon.atlas = _atlas;
        QuestSet.ETCIcon.Icon.spriteName = strFileName;
        QuestSet.ETCIcon.Info.text = "+" + count;

        QuestSet.Title.text = string.Empty;
        QuestSet.Info_1.text = string.Empty;
        QuestSet.Info_2.text = string.Empty;
        // Turns each literal backslash-n pair in the text into a real line break.
        QuestSet.Info_3.text = _info.Replace("\\n", "\n");

        UIStateMachine.StaticUIMachine.AddPath(gameObject, CloseBtnAction);

        SingleFuncSet(_func, LocalizeArdor.GetUIString("BUTTON_OK", "UI_ST"));
        closeFunc = _func;

        TweenPlay();
    }


    /// <summary>
    /// Looks up a reward record by id and fills the quest panel by its reward type: summons and
    /// items use their own icon widgets and proto texts, while every other type gets icon, name and
    /// sprite from SummonItemEtcNGUIDataInfo.
    /// </summary>
    public void EventRewardPopup(int eventReward, VoidFunc _func)
    {
        Init();
        m_bErrorCheck = false;

        ProtoData.GMS_RWD.GMSRwd Info = ProtoData.GMS_RWD.GetEventGMSSell(eventReward);

        NGUITools.SetActive(QuestSet.Parent, true);
        NGUITools.SetActive(QuestSet.Summon.gameObject, false);
        NGUITools.SetActive(QuestSet.Item.gameObject, false);
        NGUITools.SetActive(QuestSet.ETCIcon.Parent, false);
        QuestSet.Info_3.text = string.Empty;
        TitleText.text = LocalizeArdor.GetUIString("TAKEMSG_REWARD", "UI_ST");
        switch (Info.m_GMS_RWD_Type)
        {
            case eRewardType.Summons:
                # region 소환수 보상
                SummonsProtoInfo sInfo = ProtoData.SummonsProto.GetSummonsInfo(Info.m_ID_VL);

                NGUITools.SetActive(QuestSet.Summon.gameObject, true);
                
                QuestSet.Summon.SummonIconProtoSet(sInfo, 0);
                QuestSet.Title.text = sInfo.Name;
                QuestSet.Info_1.text = sInfo.DescShort;

                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("{0} {1}", sInfo.Name, LocalizeArdor.GetUIString("QUEST_REWARD_TXT", "UI_ST"));
                QuestSet.Info_2.text = sb.ToString();
                # endregion
                break;
            case eRewardType.Item:
                # region 아이템 보상
                NGUITools.SetActive(QuestSet.Item.gameObject, true);

                ZenriMex.Item item = new ZenriMex.Item(new ZenriMex.ItemInfo() { m_KindID = Info.m_ID_VL });
                ItemProtoInfo iInfo = ProtoData.ItemProto.GetItemInfo(Info.m_ID_VL);
                // With no proto entry the item icon is cleared and all three text lines are
                // emptied instead of filled.
                if (iInfo == null)
                {
                    QuestSet.Item.ItemIconSet(null, 0, string.Empty);
                    QuestSet.Title.text = string.Empty;
                    QuestSet.Info_1.text = string.Empty;
                    QuestSet.Info_2.text = string.Empty;
                }
                else
                {
                    QuestSet.Item.ItemIconSet(item, 0, string.Empty);
                    QuestSet.Title.text = iInfo.m_Name;
                    QuestSet.Info_1.text = iInfo.m_desc_Short;
                    var sb1 = new StringBuilder();
                        sb1.AppendFormat("{0} {1}", iInfo.m_Name, LocalizeArdor.GetUIString("QUEST_REWARD_TXT", "UI_ST"));
                    QuestSet.Info_2.text = sb1.ToString();
                }
                   
                # endregion
                break;
            default:
                # region 기타 보상
                NGUITools.SetActive(QuestSet.ETCIcon.Parent, true);
                QuestSet.ETCIcon.Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetStoreAtlas();

                string strFileName = string.Empty, name = string.Empty, tkt = string.Empty;
                UIAtlas _atlas = new UIAtlas();
                eRewardType type = Info.m_GMS_RWD_Type;
                int value = Info.m_ID_VL;
                string str = string.Empty;
                CommFunc.SummonItemEtcNGUIDataInfo(type, value, out strFileName, out name, out tkt, out _atlas, out str);

                // Ticket rewards show the string produced by SummonItemEtcNGUIDataInfo on the
                // icon; other types show the amount m_GMS_VL.
                if (type == eRewardType.SummonsTkt || type == eRewardType.ItemTkt) QuestSet.ETCIcon.Info.text = str;
                else QuestSet.ETCIcon.Info.text = Info.m_GMS_VL.ToString();
                QuestSet.Title.text = name;
                
                QuestSet.ETCIcon.Icon.atlas = _atlas;
                QuestSet.ETCIcon.Icon.spriteName = strFileName;

                StringBuilder sb2 = new StringBuilder();
                // The amount sits directly before the reward text with no space: name "Gold" and
                // amount 500 give "Gold 500" followed at once by the localized text.
                sb2.AppendFormat("{0} {1}{2}", name, Info.m_GMS_VL, LocalizeArdor.GetUIString("QUEST_REWARD_TXT", "UI_ST"));
                QuestSet.Info_1.text = sb2.ToString();
                QuestSet.Info_2.text = string.Empty;
                # endregion
                break;
        }
        UIStateMachine.StaticUIMachine.AddPath(gameObject, CloseBtnAction);

        SingleFuncSet(_func, LocalizeArdor.GetUIString("BUTTON_OK", "UI_ST"));
        // The close path runs the same callback as OK, so the reward callback runs whichever way
        // the popup is dismissed.
        closeFunc = _func;

        TweenPlay();
    }

    /// <summary>
    /// Shows a summon reward from its kind id; when the proto lookup returns null, the icon and
    /// texts keep whatever they held before, and only the panel toggles and Info_3 are reset.
    /// </summary>
    public void QuestRewardSummon(int kindID,VoidFunc _func)
    {
        Init();
        m_bErrorCheck = false;

        NGUITools.SetActive(QuestSet.Parent, true);
        NGUITools.SetActive(QuestSet.Summon.gameObject, true);
        NGUITools.SetActive(QuestSet.Item.gameObject, false);
        NGUITools.SetActive(QuestSet.ETCIcon.Parent, false);
        TitleText.text = LocalizeArdor.GetUIString("TAKEMSG_REWARD", "UI_ST");
        QuestSet.Info_3.text = string.Empty;

        var summonInfo = ProtoData.SummonsProto.GetSummonsInfo(kindID);

        if (summonInfo != null)
        {
            QuestSet.Summon.SummonIconProtoSet(summonInfo, 0);

            QuestSet.Title.text = summonInfo.Name;
            QuestSet.Info_1.text = summonInfo.DescShort;

            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0} {1}", summonInfo.Name, LocalizeArdor.GetUIString("QUEST_REWARD_TXT", "UI_ST"));
            QuestSet.Info_2.text = sb.ToString();
        }

        SingleFuncSet(_func, LocalizeArdor.GetUIString("BUTTON_OK", "UI_ST"));
        closeFunc = _func;
        UIStateMachine.StaticUIMachine.AddPath(gameObject, CloseBtnAction);

        TweenPlay();
    }

    /// <summary>
    /// Builds a bare Item carrying only the kind id for the icon, and empties the icon and texts
    /// when the id has no proto entry.
    /// </summary>
    public void QuestRewardItem(int kindID, VoidFunc _func)
    {
        Init();
        m_bErrorCheck = false;

        NGUITools.SetActive(QuestSet.Parent, true);
        NGUITools.SetActive(QuestSet.Summon.gameObject, false);
        NGUITools.SetActive(QuestSet.Item.gameObject, true);
        NGUITools.SetActive(QuestSet.ETCIcon.Parent, false);
        TitleText.text = LocalizeArdor.GetUIString("TAKEMSG_REWARD", "UI_ST");
        QuestSet.Info_3.text = string.Empty;

        ZenriMex.Item item = new ZenriMex.Item(new ZenriMex.ItemInfo() { m_KindID = kindID });

        var itemInfo = ProtoData.ItemProto.GetItemInfo(kindID);

        if (itemInfo == null)
        {
            QuestSet.Item.ItemIconSet(null, 0, string.Empty);
            QuestSet.Title.text = string.Empty;
            QuestSet.Info_1.text = string.Empty;
            QuestSet.Info_2.text = string.Empty;
        }
        else
        {
            QuestSet.Item.ItemIconSet(item, 0, string.Empty);
            QuestSet.Title.text = itemInfo.m_Name;
            QuestSet.Info_1.text = itemInfo.m_desc_Short;
            var sb = new StringBuilder();
            sb.AppendFormat("{0} {1}", itemInfo.m_Name, LocalizeArdor.GetUIString("QUEST_REWARD_TXT", "UI_ST"));
            QuestSet.Info_2.text = sb.ToString();
        }
        UIStateMachine.StaticUIMachine.AddPath(gameObject, CloseBtnAction);

        SingleFuncSet(_func, LocalizeArdor.GetUIString("BUTTON_OK", "UI_ST"));
        closeFunc = _func;

        TweenPlay();
    }

    /// <summary>
    /// Same layout as the default branch of EventRewardPopup, with type, value and count passed in:
    /// value picks the icon through SummonItemEtcNGUIDataInfo, and count is the shown amount unless
    /// the type is a ticket.
    /// </summary>
    public void QuestRewardETC(ZenriMex.eRewardType type, int value, int count, VoidFunc _func)
    {
        Init();
        m_bErrorCheck = false;

        NGUITools.SetActive(QuestSet.Parent, true);
        NGUITools.SetActive(QuestSet.Summon.gameObject, false);
        NGUITools.SetActive(QuestSet.Item.gameObject, false);
        NGUITools.SetActive(QuestSet.ETCIcon.Parent, true);

        StringBuilder sb = new StringBuilder();
        TitleText.text = LocalizeArdor.GetUIString("TAKEMSG_REWARD", "UI_ST");
        QuestSet.Info_3.text = string.Empty;

        QuestSet.ETCIcon.Icon.atlas = SingletonDontD<UIDataMgr>.Instance.GetStoreAtlas();

        string strFileName = string.Empty, name = string.Empty, tkt = string.Empty;
        UIAtlas _atlas = null;
        string str = string.Empty;
        CommFunc.SummonItemEtcNGUIDataInfo(type, value, out strFileName, out name, out tkt, out _atlas, out str);

        if (type == eRewardType.SummonsTkt || type == eRewardType.ItemTkt) QuestSet.ETCIcon.Info.text = str;
        else QuestSet.ETCIcon.Info.text = count.ToString();
        QuestSet.Title.text = name;

        QuestSet.ETCIcon.Icon.atlas = _atlas;
        QuestSet.ETCIcon.Icon.spriteName = strFileName;

        // With count 100 and name N, Info_1 becomes "N 100" followed directly by the localized
        // reward text.
        sb.AppendFormat("{0} {1}{2}", name, count, LocalizeArdor.GetUIString("QUEST_REWARD_TXT", "UI_ST"));
        QuestSet.Info_1.text = sb.ToString();
        QuestSet.Info_2.text = string.Empty;
        UIStateMachine.StaticUIMachine.AddPath(gameObject, CloseBtnAction);

        SingleFuncSet(_func, LocalizeArdor.GetUIString("BUTTON_OK", "UI_ST"));
        closeFunc = _func;
        TweenPlay();
    }

    /// <summary>
    /// Shows the item panel for a kind. The icon is rebuilt from the proto id rather than taken
    /// from the passed item, and the gold row stays hidden. item must be non-null and have a proto
    /// entry, since both are dereferenced directly.
    /// </summary>
    public void ItemPoupupSet(PopupSet popupSet, ZenriMex.Item item = null)
    {
        Init();
        m_bErrorCheck = false;
        NGUITools.SetActive(ItemSet.Parent, true);
        TitleText.text = popupSet.TitleText;
        ProtoData.ItemProtoInfo iInfo = ProtoData.ItemProto.GetItemInfo(item.KindID);
        ZenriMex.Item iItem = new ZenriMex.Item(new ZenriMex.ItemInfo() { m_KindID = iInfo.m_ID });
        NGUITools.SetActive(ItemSet.ItemIcon.gameObject, true);

        ItemSet.ItemIcon.ItemIconSet(iItem, 0, string.Empty);
        ItemSet.ItemName.text = iInfo.m_Name;
        ItemSet.ItemInfo.text = iInfo.m_desc_Short;
        NGUITools.SetActive(ItemSet.Gold, false);

        // A null CloseFunc leaves closeFunc unchanged; every close path clears it, so after a
        // normal close that means no close callback.
        if (popupSet.CloseFunc != null)
            closeFunc = popupSet.CloseFunc;

        UIStateMachine.StaticUIMachine.AddPath(gameObject, CloseBtnAction);

        // RightFunc decides the layout: when present, left and right buttons are shown; when
        // absent, one button runs LeftFunc with LeftText.
        if (popupSet.RightFunc != null)
        {
            DoubleFuncSet(popupSet.LeftFunc, popupSet.RightFunc, popupSet.LeftText, popupSet.RightText);
            TweenPlay();
        }
        else
        {
            SingleFuncSet(popupSet.LeftFunc, popupSet.LeftText);
            TweenPlay();
        }  
        
    }

    /// <summary>
    /// Shows a sale prompt for a summon. The icon comes from the passed summon, while the name,
    /// rank letter and gold price come from its proto entry, so summon must be non-null.
    /// </summary>
    public void SummonSellPopupSet(PopupSet popupSet, ZenriMex.Summons summon = null)
    {  
        Init();
        m_bErrorCheck = false;
        TitleText.text = popupSet.TitleText;
        NGUITools.SetActive(ItemSet.Parent, true);
        NGUITools.SetActive(ItemSet.SummonIcon.gameObject, true);
        NGUITools.SetActive(ItemSet.ETCIcon.Parent, false);
        NGUITools.SetActive(ItemSet.ItemIcon.gameObject, false);
        ProtoData.SummonsProtoInfo iInfo = ProtoData.SummonsProto.GetSummonsInfo(summon.KindID);
        ItemSet.SummonIcon.SummonIconSet(summon, -1, false);
        ItemSet.ItemName.text = iInfo.Name;

        StringBuilder sb = new StringBuilder();
        string grade = string.Empty;
        // Maps rank 1 to 7 onto D, C, B, A, S, SS, SSS; any other rank leaves the grade empty.
        // Rank 4 gives "A", which fills placeholder {0} of the localized SUMMON_SELL_INFO text.
        switch (iInfo.Rank)
        {
            case 1:
                grade = "D";
                break;
            case 2:
                grade = "C";
                break;
            case 3:
                grade = "B";
                break;
            case 4:
                grade = "A";
                break;
            case 5:
                grade = "S";
                break;
            case 6:
                grade = "SS";
                break;
            case 7:
                grade = "SSS";
                break;
            default:
                break;
        }
        sb.AppendFormat(LocalizeArdor.GetUIString("SUMMON_SELL_INFO", "UI_ST"), grade);
        ItemSet.ItemInfo.text = sb.ToString();
        NGUITools.SetActive(ItemSet.Gold, true);
        // n0 formats with group separators and no decimals in the current culture, e.g. 12345 as
        // "12,345" under an English culture.
        ItemSet.GoldLabel.text = string.Format("{0:n0}", iInfo.Gold);

        if (popupSet.CloseFunc != null)
            closeFunc = popupSet.CloseFunc;

        UIStateMachine.StaticUIMachine.AddPath(gameObject, CloseBtnAction);

        if (popupSet.RightFunc != null)
        {
            DoubleFuncSet(popupSet.LeftFunc, popupSet.RightFunc, popupSet.LeftText, popupSet.RightText);
            TweenPlay();
        }
        else
        {
            SingleFuncSet(popupSet.LeftFunc, popupSet.LeftText);
            TweenPlay();
        }
    }

    /// <summary>
    /// Works like SummonSellPopupSet but for items: the grade and sell price come from the passed
    /// item instance, and the proto entry supplies only the icon id and name.
    /// </summary>
    public void ItemSellPoupupSet(PopupSet popupSet, ZenriMex.Item item = null)
    {
        Init();
        m_bErrorCheck = false;
        TitleText.text = popupSet.TitleText;
        ProtoData.ItemProtoInfo iInfo = ProtoData.ItemProto.GetItemInfo(item.KindID);
        ZenriMex.Item iItem = new ZenriMex.Item(new ZenriMex.ItemInfo() { m_KindID = iInfo.m_ID });
        NGUITools.SetActive(ItemSet.Parent, true);
        NGUITools.SetActive(ItemSet.SummonIcon.gameObject, false);
        NGUITools.SetActive(ItemSet.ETCIcon.Parent, false);
        NGUITools.SetActive(ItemSet.ItemIcon.gameObject, true);

        ItemSet.ItemIcon.ItemIconSet(iItem, 0, string.Empty);
        ItemSet.ItemName.text = iInfo.m_Name;

        StringBuilder sb = new StringBuilder();
        string grade = string.Empty;
        // Same grade letters as the summon sale, read from the item's own grade; grade 6 gives
        // "SS".
        switch (item.grade)
        {
            case 1:
                grade = "D";
                break;
            case 2:
                grade = "C";
                break;
            case 3:
                grade = "B";
                break;
            case 4:
                grade = "A";
                break;
            case 5:
                grade = "S";
                break;
            case 6:
                grade = "SS";
                break;
            case 7:
                grade = "SSS";
                break;
            default:
                break;
        }
        sb.AppendFormat(LocalizeArdor.GetUIString("ITEM_SELL_INFO", "UI_ST"), grade);
        ItemSet.ItemInfo.text = sb.ToString();
        NGUITools.SetActive(ItemSet.Gold, true);
        ItemSet.GoldLabel.text = string.Format("{0:n0}", item.SellGold);

        if (popupSet.CloseFunc != null)
            closeFunc = popupSet.CloseFunc;
        UIStateMachine.StaticUIMachine.AddPath(gameObject, CloseBtnAction);

        if (popupSet.RightFunc != null)
        {
            DoubleFuncSet(popupSet.LeftFunc, popupSet.RightFunc, popupSet.LeftText, popupSet.RightText);
            TweenPlay();
        }
        else
        {
            SingleFuncSet(popupSet.LeftFunc, popupSet.LeftText);
            TweenPlay();
        }
    }


    /// <summary>
    /// Widgets of the item and summon panel, serialized so they can be assigned in the Unity
    /// inspector; the sale methods show one icon kind plus the gold row.
    /// </summary>
    [Serializable]
    public struct ItemForm
    {
        public GameObject Parent;
        public TownInvenItemIcon ItemIcon;
        public TownInvenSummonIcon SummonIcon;
        public ETC_Icon ETCIcon;

        public UILabel ItemName;
        public UILabel ItemInfo;
        public GameObject Gold;
        public UILabel GoldLabel;
    }

    public ItemForm ItemSet;

    /// <summary>
    /// Widgets of the friend panel; FriendPopupSet only turns on its Parent.
    /// </summary>
    [Serializable]
    public struct FriendForm
    {
        public GameObject Parent;
        public GameObject OnLine;
        public GameObject OffLine;
        public GameObject Recommned;
        public UISprite FreindIcon;
        public UILabel FriendOption;
        public UILabel FriendName;
        public UILabel FriendInfo;
    }

    public FriendForm FriendSet;

    [Serializable]
    public struct NormalForm
    {
        public GameObject Parent;

        public UILabel Info;
    }

    public NormalForm NormalSet;

    /// <summary>
    /// Widgets of the reward panel: the reward methods show one of the three icon blocks at a time,
    /// with Title and Info_1 to Info_3 as text lines.
    /// </summary>
    [Serializable]
    public struct QuestForm
    {
        public GameObject Parent;

        public TownInvenItemIcon Item;
        public TownInvenSummonIcon Summon;
        public ETC_Icon ETCIcon;

        public UILabel Title;
        public UILabel Info_1;
        public UILabel Info_2;
        public UILabel Info_3;
    }    

    public QuestForm QuestSet;

    /// <summary>
    /// Generic icon block: a sprite plus a label used for the amount or ticket text.
    /// </summary>
    [Serializable]
    public struct ETC_Icon
    {
        public GameObject Parent;

        public UISprite Icon;
        public UILabel Info;
    }


    /// <summary>
    /// Price panel with a currency icon, the formatted amount and a message line.
    /// </summary>
    [Serializable]
    public struct CreditForm
    {
        public GameObject Parent;
        public UISprite m_Icon;
        public UILabel m_Value;
        public UILabel m_Info;
    }

    public CreditForm m_CreditForm;

    /// <summary>
    /// Shows a price: credit true picks the cash icon sprite and false the gold one; price 1500 is
    /// shown as "1,500" under an English culture.
    /// </summary>
    public void CreditPopupSet(PopupSet popupSet, string Info = "", int price = 0, bool credit = true)
    {
        Init();
        TitleText.text = popupSet.TitleText;
        m_CreditForm.Parent.SetActive(true);
        m_CreditForm.m_Value.text = string.Format("{0:n0}", price);
        m_CreditForm.m_Info.text = Info;
        m_CreditForm.m_Info.gameObject.SetActive(true);
        m_CreditForm.m_Icon.gameObject.SetActive(true);
        if (credit)
        {
            m_CreditForm.m_Icon.spriteName = "icon_cash";
        }
        else
        {
            m_CreditForm.m_Icon.spriteName = "icon_gold";
        }

        if (popupSet.CloseFunc != null)
            closeFunc = popupSet.CloseFunc;

        UIStateMachine.StaticUIMachine.AddPath(gameObject, CloseBtnAction);

        if (popupSet.RightFunc != null)
        {
            DoubleFuncSet(popupSet.LeftFunc, popupSet.RightFunc, popupSet.LeftText, popupSet.RightText);
            TweenPlay();
        }
        else
        {
            SingleFuncSet(popupSet.LeftFunc, popupSet.LeftText);
            TweenPlay();
        }
    }

    /// <summary>
    /// Shows the friend panel with the title and buttons from popupSet.
    /// </summary>
    public void FriendPopupSet(PopupSet popupSet, ZenriMex.Friend friend = null)
    {
        Init();
        m_bErrorCheck = false;
        TitleText.text = popupSet.TitleText;
        FriendSet.Parent.SetActive(true);

        if (popupSet.CloseFunc != null)
            closeFunc = popupSet.CloseFunc;

        UIStateMachine.StaticUIMachine.AddPath(gameObject, CloseBtnAction);

        if (popupSet.RightFunc != null)
        {
            DoubleFuncSet(popupSet.LeftFunc, popupSet.RightFunc, popupSet.LeftText, popupSet.RightText);
            TweenPlay();
        }
        else
        {
            SingleFuncSet(popupSet.LeftFunc, popupSet.LeftText);
            TweenPlay();
        }
    }

    /// <summary>
    /// Shows a plain message or queues it. If the popup is already active and not showing the wait
    /// panel, popupSet and its Info are appended to m_PopupSetList for a close path to show later;
    /// if the wait panel is up, the message replaces it at once.
    /// </summary>
    public void NormalPopupSet(PopupSet popupSet, string Info = "")
    {
        popupSet.Info = Info;
        m_bErrorCheck = false;
        // This check must come before Init, because Init activates this object and would make
        // every call look like a busy popup.
        if (gameObject.activeSelf)
        {
            if (WaitPopBase.gameObject.activeSelf == false)
            {
                m_PopupSetList.Add(popupSet);
                return;
            }
        }

        Init();
        TitleText.text = popupSet.TitleText;
        NormalSet.Parent.SetActive(true);
        NormalSet.Info.text = Info;

        if (popupSet.CloseFunc != null)
            closeFunc = popupSet.CloseFunc;

        UIStateMachine.StaticUIMachine.AddPath(gameObject, CloseBtnAction);

        if (popupSet.RightFunc != null)
        {
            DoubleFuncSet(popupSet.LeftFunc, popupSet.RightFunc, popupSet.LeftText, popupSet.RightText);
            TweenPlay();
        }
        else
        {
            SingleFuncSet(popupSet.LeftFunc, popupSet.LeftText);
            TweenPlay();
        }
    }

	/// <summary>
	/// Hides the loading indicator if there is one, then shows the message as a normal popup. The
	/// flag is set after the call because NormalPopupSet clears it; while it is set, the close
	/// button works even during a tutorial.
	/// </summary>
	public void ErrorPopupSet(PopupSet popupSet, string Info = "")
	{
	    if (UIStateMachine.StaticUIMachine.Loading != null)
	    {
            NGUITools.SetActive(UIStateMachine.StaticUIMachine.Loading.gameObject, false);
	    }
        NormalPopupSet(popupSet, Info);
        m_bErrorCheck = true;
	}

    /// <summary>
    /// Switches to the wait panel with a title and message, hides the close button and marks
    /// matching as in progress in cPersistData. It makes no AddPath call, so no close callback is
    /// registered with the state machine.
    /// </summary>
    public void PopupWait(string title, string info)
    {
        Init();
        NGUITools.SetActive(CloseBtn.gameObject, false);
        NGUITools.SetActive(MainPopBase.gameObject, false);
        NGUITools.SetActive(WaitPopBase.gameObject, true);
        NGUITools.SetActive(WaitInfo.gameObject, true);

        WaitTitle.text = title;
        WaitInfo.text = info;

        cPersistData.Instance.bMatching = true;
        TweenPlay();
    }

    public BoxCollider[] m_BossBtn;

    /// <summary>
    /// Reuses the wait panel as a two-way choice: button 0 runs m_Multi and button 1 runs m_Single,
    /// and each then closes through ClosePopupWindow. m_BossBtn needs at least two entries.
    /// </summary>
    public void PopupBossSelect(Action m_Single = null, Action m_Multi = null)
    {
        Init();
        NGUITools.SetActive(MainPopBase.gameObject, false);
        NGUITools.SetActive(WaitPopBase.gameObject, true);
        NGUITools.SetActive(WaitInfo.gameObject, false);
        WaitTitle.text = LocalizeArdor.GetUIString("WORLDMAP_BOSS", "UI_ST");

        for (byte i = 0; i < m_BossBtn.Length; i++)
            NGUITools.SetActive(m_BossBtn[i].gameObject, true);

        UIStateMachine.StaticUIMachine.AddPath(gameObject, ClosePopupWindow);

        // Assigning onClick replaces any handler from an earlier call, so repeated calls do not
        // stack callbacks.
        UIEventListener.Get(m_BossBtn[0].gameObject).onClick = delegate(GameObject objects) {
            if (m_Multi != null)
                m_Multi();
            ClosePopupWindow();
        };
        UIEventListener.Get(m_BossBtn[1].gameObject).onClick = delegate(GameObject objects) {
            if (m_Single != null)
                m_Single();
            ClosePopupWindow();
        };

        TweenPlay();
    }

    /// <summary>
    /// Returns the window to a neutral state before each layout. It activates the window, hides
    /// EnableWidgets, the quest, item and credit panels, the wait panel and the boss buttons, shows
    /// the close button, title sprite and main base, and clears param. Null checks guard the
    /// optional panels.
    /// </summary>
    private void Init()
    {
        this.gameObject.SetActive(true);

        for (byte i = 0; i < EnableWidgets.Length; i++)
        {
            EnableWidgets[i].SetActive(false);
        }

        if (QuestSet.Parent != null)
            NGUITools.SetActive(QuestSet.Parent, false);

        if (ItemSet.Parent != null)
            NGUITools.SetActive(ItemSet.Parent, false);

        if (m_CreditForm.Parent != null)
            NGUITools.SetActive(m_CreditForm.Parent, false);

        NGUITools.SetActive(CloseBtn.gameObject, true);

        if (TitleSprite != null)
            NGUITools.SetActive(TitleSprite.gameObject, true);

        if (MainPopBase != null)
            NGUITools.SetActive(MainPopBase.gameObject, true);

        if (WaitPopBase != null)
            NGUITools.SetActive(WaitPopBase.gameObject, false);

        for (byte i = 0; i < m_BossBtn.Length; i++)
            NGUITools.SetActive(m_BossBtn[i].gameObject, false);

        param = null;
    }


    /// <summary>
    /// Shows the single button with Text and makes SingleFunc the callback that SingleBtnAction
    /// runs.
    /// </summary>
    private void SingleFuncSet(VoidFunc SingleFunc, string Text = "")
    {
        SingleBtn.gameObject.SetActive(true);
        singleBtnText.text = Text;

        singleFunc = SingleFunc;
    }

    /// <summary>
    /// Shows the left and right buttons; the left callback goes to singleFunc, run by
    /// SingleBtnAction, and the right one to doubleFunc, run by DoubleBtnAction.
    /// </summary>
    private void DoubleFuncSet(VoidFunc leftFunc, VoidFunc rightFunc, string leftText = "", string rightText = "")
    {
        LeftBtn.gameObject.SetActive(true);
        RightBtn.gameObject.SetActive(true);

        leftBtnText.text = leftText;
        rightBtnText.text = rightText;

        singleFunc = leftFunc;
        doubleFunc = rightFunc;
    }

    /// <summary>
    /// Runs the single or left callback, then closes without running closeFunc.
    /// </summary>
    private void SingleBtnAction()
    {
        if (singleFunc != null)
            singleFunc();

        ClosePopupWindow();
    }

    /// <summary>
    /// Closes without running closeFunc: removes the state-machine entry, rewinds the tweens and
    /// deactivates. Deactivation must come before the next queued message is shown, or
    /// NormalPopupSet would see an active popup and queue it again.
    /// </summary>
    public void ClosePopupWindow()
    {
        UIStateMachine.StaticUIMachine.RemovePath(gameObject);

        TweenEnable();
        gameObject.SetActive(false);
        closeFunc = null;

        if (m_PopupSetList.Count > 0)
        {
            // The queued message's own Info is passed back, so it is not replaced by the empty
            // default.
            NormalPopupSet(m_PopupSetList[0], m_PopupSetList[0].Info);
            m_PopupSetList.RemoveAt(0);
        }
    }

    /// <summary>
    /// Right button. It runs the right callback and then closes like ClosePopupWindow, clearing
    /// closeFunc without calling it.
    /// </summary>
    private void DoubleBtnAction()
    {
        if (doubleFunc != null)
            doubleFunc();

        UIStateMachine.StaticUIMachine.RemovePath(gameObject);

        TweenEnable();
        gameObject.SetActive(false);
        closeFunc = null;

        if (m_PopupSetList.Count > 0)
        {
            NormalPopupSet(m_PopupSetList[0], m_PopupSetList[0].Info);
            m_PopupSetList.RemoveAt(0);
        }
    }

    /// <summary>
    /// Close button and state-machine close path. While the town UI exists, the state is not
    /// Common_Story and a tutorial is running, it does nothing unless the current popup is an
    /// error; otherwise it runs closeFunc and closes like ClosePopupWindow.
    /// </summary>
    private void CloseBtnAction()
    {
        if (UIStateMachine.StaticUIMachine.TownUI != null)
        {
            if (UIStateMachine.StaticUIMachine.NowUIStateKey != eUIState.Common_Story && MyQuestMgr.Instance.NowTutorialPlaying)
            {
                if (m_bErrorCheck == false)
                {
                    return;
                }
            }
        }

        // closeFunc runs before RemovePath and deactivation, so it still sees the popup open.
        if (closeFunc != null)
        {
            closeFunc();
        }

        UIStateMachine.StaticUIMachine.RemovePath(gameObject);

        TweenEnable();
        gameObject.SetActive(false);

        closeFunc = null;

        if (m_PopupSetList.Count > 0)
        {
            NormalPopupSet(m_PopupSetList[0], m_PopupSetList[0].Info);
            m_PopupSetList.RemoveAt(0);
        }
    }

    /// <summary>
    /// Rewinds every cached tweener so the next TweenPlay starts from the beginning.
    /// </summary>
    void TweenEnable()
    {
        if (m_tweener == null)
        {
            // GetComponentsInChildren returns only active components by default, so the cache
            // holds the tweeners that are active at the first call.
            m_tweener = GetComponentsInChildren<UITweener>();
        }

        for (byte i = 0; i < m_tweener.Length; ++i)
        {
            m_tweener[i].ResetToBeginning();
        }
    }

    /// <summary>
    /// Plays every cached tweener forward; each show method calls it last.
    /// </summary>
    void TweenPlay()
    {
        if (m_tweener == null)
        {
            m_tweener = GetComponentsInChildren<UITweener>();
        }

        for (byte i = 0; i < m_tweener.Length; ++i)
        {
            m_tweener[i].PlayForward();
        }
    }
}
