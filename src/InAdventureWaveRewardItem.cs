/*
 * Shows one row of the wave-clear reward list. The owning list view calls SetWaveRWDItem with a
 * reward table index. That call looks up the wave stage and its reward entry, fills the labels,
 * and decides which of the claim button, completed mark and selection highlight are visible.
 * SetClearItem hides all three icon kinds and then enables the one that matches the reward type.
 * OnClickBtn shows the shared loading overlay and sends the claim request, and SetReceiveReward
 * later swaps the button for the completed mark. Start, Update and OnPress track whether a press
 * on the row became a drag of the enclosing scroll view.
 */
using System;
using System.Text;
using UnityEngine;
using ZenriMex;
using ProtoData;

public class InAdventureWaveRewardItem : MonoBehaviour
{
    /// <summary>
    /// Holds the three icon kinds for one reward, of which one is shown at a time, plus a name
    /// label that SetClearItem treats as optional and skips when null.
    /// </summary>
    [Serializable]
    public struct ClearItem
    {
        public TownInvenSummonIcon SummonIcon;
        public TownInvenItemIcon ItemIcon;
        public ETC_Icon ETCIcon;
        public UILabel ItemName;
    }

    /// <summary>
    /// Icon used for every reward type other than summons and items; Info holds the count or ticket
    /// text that SetClearItem builds.
    /// </summary>
    [Serializable]
    public struct ETC_Icon
    {
        public GameObject Parent;
        public UISprite Icon;
        public UILabel Info;
        public UISprite InfoBG;
    }

    public UILabel m_LabelWaveNo;
    public UILabel m_LabelWaveDesc;
    public GameObject m_BtnGetReward;
    public GameObject m_Complete;
    public GameObject m_SprSelect;
    public ClearItem m_RewardItem;

    private UIDragScrollView m_DragScroll;
    private UIScrollView m_Scroll;
    private bool bDown;
    private bool bScroll;
    /// <summary>
    /// Reward table index from the last SetWaveRWDItem call.
    /// </summary>
    private int m_IDX;
    /// <summary>
    /// True when this row shows the most recently cleared wave; the list view reads it through
    /// isLastClear to find the row to mark as received.
    /// </summary>
    private bool m_bLastClear;
    /// <summary>
    /// Reused for the ticket text so each rebind does not allocate a new builder.
    /// </summary>
    private StringBuilder builder = new StringBuilder();

    public bool isLastClear
    {
        get { return m_bLastClear; }
        set { m_bLastClear = value; }
    }

    /// <summary>
    /// The list view calls this only on rows flagged isLastClear.
    /// </summary>
    public void SetReceiveReward()
    {
        NGUITools.SetActive(m_BtnGetReward, false);
        NGUITools.SetActive(m_Complete, true);
    }

    /// <summary>
    /// Rows are recycled while scrolling, so all three state objects are hidden before any is
    /// enabled. bLastClear with bCanReward shows the highlight and the claim button. bLastClear
    /// without bCanReward shows the highlight and the completed mark. When bLastClear is false, all
    /// three stay hidden.
    /// </summary>
    public void SetWaveRWDItem(int nIDX, bool bLastClear, bool bCanReward)
    {
        m_bLastClear = bLastClear;
        m_IDX = nIDX;

        WayDayRWDInfo waveInfo = WaveDayRWDProto.GetWaveDayRWDInfo(m_IDX);
        m_LabelWaveNo.text = waveInfo.m_Stage.ToString();
        // The localized format receives the stage number as its only argument.
        m_LabelWaveDesc.text = string.Format(LocalizeArdor.GetUIString("UI_WAVE_RWD_VIEW_ITEM_DESC", "UI_ST"), waveInfo.m_Stage);

        NGUITools.SetActive(m_BtnGetReward, false);
        NGUITools.SetActive(m_Complete, false);
        NGUITools.SetActive(m_SprSelect, false);

        if (bLastClear)
        {
            NGUITools.SetActive(m_SprSelect, true);
            if (bCanReward)
                NGUITools.SetActive(m_BtnGetReward, true);
            else
                NGUITools.SetActive(m_Complete, true);
        }

        RWDListProtoInfo rwdInfo = RWDListProto.GetInfo(waveInfo.m_RwdID);
        SetClearItem(m_RewardItem, rwdInfo);
    }

    /// <summary>
    /// ClearItem is a struct, but its fields reference scene objects, so hiding them through this
    /// copy hides the shown icons.
    /// </summary>
    private void InitClearItem(ClearItem item)
    {
        NGUITools.SetActive(item.SummonIcon.gameObject, false);
        NGUITools.SetActive(item.ItemIcon.gameObject, false);
        NGUITools.SetActive(item.ETCIcon.Parent, false);
    }

    private void SetClearItem(ClearItem RewardItem, RWDListProtoInfo rwInfo)
    {
        TownInvenSummonIcon summonIcon = RewardItem.SummonIcon;
        TownInvenItemIcon itemIcon = RewardItem.ItemIcon;
        ETC_Icon etcIcon = RewardItem.ETCIcon;

        string spriteName = string.Empty;
        string atlasType = string.Empty;
        string itemName = string.Empty;
        UIAtlas sprAtlas;
        eRewardType type = rwInfo.m_Type;
        string increaseType = string.Empty;
        int count = rwInfo.m_Count;
        int vlID = rwInfo.m_VLID;

        InitClearItem(RewardItem);
        // Fills sprite, name, atlas and ticket text for any reward type; only the default branch
        // below reads them.
        CommFunc.SummonItemEtcNGUIDataInfo(type, vlID, out spriteName, out itemName, out atlasType, out sprAtlas, out increaseType);

        switch (type)
        {
            case eRewardType.Summons:
                {
                    SummonsProtoInfo summonInfo = SummonsProto.GetSummonsInfo(vlID);
                    summonIcon.SummonIconProtoSet(summonInfo, 0);
                    NGUITools.SetActive(RewardItem.SummonIcon.gameObject, true);
                    if (RewardItem.ItemName != null)
                        RewardItem.ItemName.text = summonInfo.Name;
                }
                break;
            case eRewardType.Item:
                {
                    // A temporary Item built from just the kind ID lets the shared icon component
                    // draw it.
                    Item item = new Item(new ItemInfo() { m_KindID = vlID });
                    itemIcon.ItemIconSet(item, 0, string.Empty);
                    NGUITools.SetActive(RewardItem.ItemIcon.gameObject, true);
                    ItemProtoInfo itemProto = ItemProto.GetItemInfo(item.KindID);
                    // The name is set only when the proto lookup finds an entry, otherwise the
                    // recycled label keeps its previous text.
                    if (RewardItem.ItemName != null && itemProto != null)
                        RewardItem.ItemName.text = itemProto.m_Name;
                }
                break;
            default:
                etcIcon.Icon.atlas = sprAtlas;
                etcIcon.Icon.spriteName = spriteName;
                NGUITools.SetActive(RewardItem.ETCIcon.Parent, true);

                // Ticket rewards show the ticket text followed by the count, e.g. count 3 appends
                // " x 3"; a count of 0 or less leaves the ticket text alone.
                if (type == eRewardType.SummonsTkt || type == eRewardType.ItemTkt)
                {
                    builder.Remove(0, builder.Length);
                    builder.Append(increaseType);
                    if (count > 0)
                        builder.AppendFormat(" x {0}", count);
                    etcIcon.Info.text = builder.ToString();
                }
                else
                {
                    // Other types show only the count, e.g. count 5 gives "x 5".
                    etcIcon.Info.text = string.Format("x {0}", count);
                }

                // The name label combines the reward name with the Info text just written.
                if (RewardItem.ItemName != null)
                    RewardItem.ItemName.text = string.Format("{0} {1}", itemName, etcIcon.Info.text);
                break;
        }
    }

    /// <summary>
    /// The request takes no row index, so the row only decides when the claim is sent.
    /// </summary>
    public void OnClickBtn()
    {
        NGUITools.SetActive(UIStateMachine.StaticUIMachine.Loading.gameObject, true);
        ArdorServerCaller.Instance.C2S_WaveReward();
    }

    private void Start()
    {
        // The drag component is optional; without it m_Scroll stays null and Update returns at
        // once.
        m_DragScroll = gameObject.GetComponent<UIDragScrollView>();
        if (m_DragScroll != null)
            m_Scroll = m_DragScroll.scrollView;
    }

    private void Update()
    {
        if (m_Scroll == null)
            return;

        // Any scroll momentum while the press is held marks the press as a drag.
        if (bDown && m_Scroll.currentMomentum != Vector3.zero)
            bScroll = true;
    }

    /// <summary>
    /// NGUI press callback; releasing clears both flags so the next press starts fresh.
    /// </summary>
    private void OnPress(bool isDown)
    {
        if (isDown)
        {
            bDown = true;
        }
        else
        {
            bDown = false;
            if (bScroll)
                bScroll = false;
        }
    }
}
