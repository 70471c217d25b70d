/*
 * Asks the player to deal with a full summon or item inventory before content that drops into it.
 * The static IsPass helpers estimate how many slots a content type will fill and return how many
 * more empty slots are needed. ShowWindow stores the mode and fills the description with that
 * count and the player's cash. The manage button uses the stored mode to fade into the matching
 * screen, and the pass button closes the popup with OK.
 */
using UnityEngine;
using ZenriMex;

public class NHPopup_InventoryBuy : NHGUIPopup<NHPopup_InventoryBuy>
{
    #region

    /// <summary>
    /// 보관함 구입 증가 개수.
    /// </summary>
    private const int INVENTORY_PURCHASE_UNITS = 5;
    #endregion

    #region UI REFERENCING
    public UILabel uiLabelDesc;
    public UILabel uiLabelCash;
    public UIGrid uiGriButtons;

    public UIButton uiBtnPass;
    public UIButton uiBtnManage;
    #endregion
    
    #region ETC VARIABLE
    /// <summary>
    /// Set by ShowWindow and read by OnManage to choose which screen to open.
    /// </summary>
    private NHGUIItem_InvenPlus.InvenMode mode;
    #endregion
    protected new void Awake()
    {
        base.Awake();

        if (uiBtnPass != null)
        {
            EventDelegate.Set(uiBtnPass.onClick, OnPass);
        }

        if (uiBtnManage != null)
        {
            EventDelegate.Set(uiBtnManage.onClick, OnManage);
        }
    }

    private void ShowWindow(NHGUIItem_InvenPlus.InvenMode invenMode, int _needSpaceCount, bool bActivePassButton)
    {
        mode = invenMode;

        NHCommonUtils.Safe(uiLabelCash).text = NHCommonUtils.ToStringCurrency(ArdorServer.MyUser.Cash);

        string keywordStr = mode == NHGUIItem_InvenPlus.InvenMode.SummonInv ? TextLoader.Get(eCommon.SUMMON) : TextLoader.Get(eCommon.STORE_ITEM);

        // The same keyword fills two placeholders, followed by the needed slot count.
        NHCommonUtils.Safe(uiLabelDesc).text = NHCommonUtils.Fmt(TextLoader.Get(eCommon.CHARACTER_INVENTORY_BUYDESC), keywordStr, keywordStr, _needSpaceCount);

        uiBtnPass.gameObject.SetActive(bActivePassButton);

        // Re-lay the button row, since the pass button may have just been hidden.
        uiGriButtons.Reposition();
    }

    private void OnManage()
    {
        switch (mode)
        {
            case NHGUIItem_InvenPlus.InvenMode.SummonInv:
                {
                    // The screen switch runs inside the fade-out callback, not right away.
                    NHLevelTransaction.FadeOut(() =>
                    {
                        NHMonoSingleton<NHGUIManager>.Instance.ShowWindow("Summon", new object[1]);
                    });
                    break;
                }
            case NHGUIItem_InvenPlus.InvenMode.ItemInv:
                {
                    NHLevelTransaction.FadeOut(() =>
                    {
                        NHMonoSingleton<NHGUIManager>.Instance.ShowWindow("Item", new object[1]);
                    });
                    break;
                }
        }

        // Closes with cancel for every mode, including modes with no screen to open.
        OnCancel();
    }

    private void OnPass()
    {
        OnOK();
    }

    /// <summary>
    /// Returns how many summon slots must be freed, not a bool. Scenario and gold dungeon count 3
    /// drops and posted summons count 1. For reward-list content, it counts one per reward whose
    /// type is Summons or SummonsTkt.
    /// </summary>
    public static int IsPassSummonInvenSpace(eContentType type, int[] rewards = null)
    {
        int dropCount = 0;

        switch (type)
        {
            case eContentType.SCENARIO_GAME:
                dropCount = 3;
                break;
            case eContentType.GOLD_DUNGEON:
                dropCount = 3;
                break;
            case eContentType.BOSS_RAID:
            case eContentType.PVE:
            case eContentType.QUEST:
            case eContentType.MISSION:
                // A null reward array leaves the count at zero for these types.
                if (rewards != null)
                {
                    for (int i = 0, ii = rewards.Length; i < ii; i++)
                    {
                        var dataRWDList = TableData<TableRWDList, DataRWDList>.Instance.Find(rewards[i]);

                        if (dataRWDList.RWD_Type == eRewardType.Summons
                            || dataRWDList.RWD_Type == eRewardType.SummonsTkt)
                        {
                            dropCount += 1;
                        }
                    }
                }
                break;
            case eContentType.POST_SUMMON:
                dropCount = 1;
                break;
        }

        // Example: 3 drops with 1 empty slot gives 2. With 5 empty slots it gives -2, which Max
        // clamps to 0.
        int needEmtpySpace = dropCount - ArdorServer.MyUser.SummonInven.emptyCount;

        return Mathf.Max(0, needEmtpySpace);
    }

    /// <summary>
    /// Works like the summon check but against the item inventory. It counts Equip and ItemTkt
    /// rewards, and counts 1 for posted items.
    /// </summary>
    public static int IsPassItemInvenSpace(eContentType type, int[] rewards = null)
    {
        int dropCount = 0;

        switch (type)
        {
            case eContentType.SCENARIO_GAME:
                dropCount = 3;
                break;
            case eContentType.GOLD_DUNGEON:
                dropCount = 3;
                break;
            case eContentType.BOSS_RAID:
            case eContentType.PVE:
            case eContentType.QUEST:
            case eContentType.MISSION:
                if (rewards != null)
                {
                    for (int i = 0, ii = rewards.Length; i < ii; i++)
                    {
                        var dataRWDList = TableData<TableRWDList, DataRWDList>.Instance.Find(rewards[i]);

                        if (dataRWDList.RWD_Type == eRewardType.Equip
                            || dataRWDList.RWD_Type == eRewardType.ItemTkt)
                        {
                            dropCount += 1;
                        }
                    }
                }
                break;
            case eContentType.POST_ITEM:
                dropCount = 1;
                break;
        }

        int needEmtpySpace = dropCount - ArdorServer.MyUser.ItemInven.EmptyCnt;

        return Mathf.Max(0, needEmtpySpace);
    }

    /// <summary>
    /// A type missing from a check's switch, such as POST_ITEM in the summon check, counts zero
    /// drops there.
    /// </summary>
    public enum eContentType
    {
        SCENARIO_GAME,
        GOLD_DUNGEON,
        BOSS_RAID,
        PVE,
        QUEST,
        MISSION,
        POST_SUMMON,
        POST_ITEM,
    }
}
