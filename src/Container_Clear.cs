/*
 * Fills and animates the stage-clear result screen for the player, the five main-deck summons,
 * reward items, experience and gold. When the state machine enters this state outside PVP,
 * EnterState reads the earned values from the shared GameUI and passes them to Init. Init fills
 * the labels and calls GoldAnResultSet, which lays out the reward slots and the gold breakdown. It
 * then calls GameClearBouns, which fades in and runs ClearCallFunc. ClearCallFunc chains timed
 * animations through Invoke: the summon panel clip, then ResultAnim, then GoldAndExpAnim. The
 * LvUpCheck and PlayVictoryAnim coroutines run alongside. Init must run first, because sumOIDs,
 * sumExps and m_ResultCount are written there and read later.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using ProtoData;
using UnityEngine;
using ZenriMex;

/// <summary>
/// A UI state actor whose public fields are wired in the inspector. Each summon-related array is
/// indexed by main-deck slot 0 to 4.
/// </summary>
public class Container_Clear : UIStateActor
{
    public UILabel GuildText;
    public UILabel InfoText;

    public UILabel ExpText;
    public UISlider ExpSlider;
    /// <summary>
    /// Needs at least five entries, one per deck slot. Entry 2 is also the anchor for the
    /// Particle_1 burst.
    /// </summary>
    public SummmonInfo[] SummonInfos;
    public UnityEngine.Animation SummonInfoAnim;

    public UILabel m_AddFPoint;
    public UILabel m_TotalFPoint;

    /// <summary>
    /// The widgets for one deck slot: an icon, a percentage label, a progress slider and a level-up
    /// animation.
    /// </summary>
    [Serializable]
    public struct SummmonInfo
    {
        public TownInvenSummonIcon Icon;
        public UILabel ExpText;
        public UISlider ExpSlide;
        public UnityEngine.Animation LvAnim;
    }

    public UnityEngine.Animation ExpAnim;
    public UILabel ExpHunter;
    public UILabel ExpPresist;
    public UILabel ExpEvent;
    public UILabel ExpPosion;
    public UILabel ExpTotal;

    public UnityEngine.Animation GoldAnim;
    public UILabel GoldHunter;
    public UILabel GoldTreasure;
    public UILabel GoldAdd;
    public UILabel GoldPersist;
    public UILabel GoldEvent;
    public UILabel GoldPotion;
    public UILabel GoldPersent;
    public UILabel GoldTotal;

    public UISprite GoldIcon;

    public UILabel m_Gold;
    public UILabel m_Exp;

    public UISprite m_iconHeart;

    /// <summary>
    /// Each background gets the item atlas and the same list-state sprite in Start.
    /// </summary>
    public UISprite[] m_ClearLabelBG;

    public UIButton m_ReStartBtn;

    /// <summary>
    /// One reward slot. GoldAnResultSet turns on at most one of its three icon kinds, chosen by
    /// reward type.
    /// </summary>
    [Serializable]
    public struct ClearItem
    {
        public UILabel RwrardInfo;
        public TownInvenSummonIcon SummonIcon;
        public TownInvenItemIcon ItemIcon;
        public ETC_Icon ETCIcon;
    }
    [Serializable]
    public struct ETC_Icon
    {
        public GameObject Parent;
        public UISprite Icon;
        public UILabel Info;
        public UISprite InfoBG;
    }
    /// <summary>
    /// Shared scratch buffer. Every user clears it before appending, so text left from an earlier
    /// label never leaks into the next.
    /// </summary>
    private StringBuilder m_txt = new StringBuilder();

    /// <summary>
    /// Rewards beyond this array's length are counted but never shown.
    /// </summary>
    public ClearItem[] RewardItem;
    /// <summary>
    /// ResultAnim reads RewardClip[m_ResultCount - 1], so this array needs an entry for every
    /// possible count of nonzero reward types.
    /// </summary>
    public AnimationClip[] RewardClip;
    public UnityEngine.Animation RewardAnim;


    public GameObject LvObject;
    private InGameClearLvUp m_LvUp;

    public GameObject Lv_SlideTarget;
    public GameObject Lv_SlideEffect;
    public GameObject Lv_UpTarget;
    /// <summary>
    /// Indexed by deck slot. ClearCallFunc attaches a Lv_Effect child to the matching entry when
    /// that summon levels up.
    /// </summary>
    public UnityEngine.Transform[] Lv_Effect_Summon_Tatget;

    public GameObject Lv_Effect;
    /// <summary>
    /// Parallel with sumExps: a summon's OID and its experience share one index. Init stores both
    /// so ClearCallFunc can look them up later.
    /// </summary>
    private ulong[] sumOIDs;
    private int[] sumExps;

    /// <summary>
    /// Set by GoldAnResultSet to the number of nonzero reward types. It counts entries that were
    /// skipped as well as those shown. ResultAnim uses it to pick a clip.
    /// </summary>
    private int m_ResultCount;

    public Transform TopLeftTrans;
    public Transform BottomRightTrans;

    public GameObject Particle_1;
    public GameObject Particle_2;

    public GameObject m_GoldEventSprite;
    public GameObject m_ExpEventSprite;
    public GameObject m_SummonEventSprite;

    public UILabel m_MoveToBtnTxt;

    /// <summary>
    /// Once true, NeedReviewFunc returns false for this instance. The popup's buttons call the same
    /// click handler again, and this lets that second call go through.
    /// </summary>
    private bool m_needreview = false;

    /// <summary>
    /// Plays the clear music only when a client mode is set. It also sets the sprites for the heart
    /// icon and the label backgrounds.
    /// </summary>
    void Start()
    {
        if (ZenriMexMgr.ModeID != ClientMode.None)
        {
            SetSoundPlay();
        }


        // With no client mode and no state machine, the effects are spawned directly, so they can
        // be seen without a live game.
        if (ZenriMexMgr.ModeID == ClientMode.None && UIStateMachine.StaticUIMachine == null)
        {
            Instantiate(Particle_1, SummonInfos[2].Icon.transform.position - Vector3.forward, Quaternion.identity);
            Instantiate(Particle_2, RewardAnim.transform.position - Vector3.forward, Quaternion.identity);
            Instantiate(Lv_SlideEffect.gameObject, Lv_SlideTarget.transform.position, Quaternion.identity);
        }

        m_iconHeart.atlas = SingletonDontD<UIDataMgr>.Instance.GetItemAtlas();
        m_iconHeart.spriteName = "icon_heart";

        for (int i = 0; i < m_ClearLabelBG.Length; ++i)
        {
            m_ClearLabelBG[i].atlas = SingletonDontD<UIDataMgr>.Instance.GetItemAtlas();
            m_ClearLabelBG[i].spriteName = "bg_itemListState";
        }
    }

    /// <summary>
    /// PVP skips all setup. Otherwise the deck overlay is hidden, the GameUI results are pushed
    /// into Init, and every widget is re-anchored to the UI root.
    /// </summary>
    public override void EnterState(eUIState key, object arg1 = null, object arg2 = null)
    {
        base.EnterState(key, arg1, arg2);

        if (ZenriMexMgr.gameOpenType != eGameOpenType.PVP)
        {
            GameUI gameUI = UIStateMachine.StaticUIMachine.GameUI;

            if (gameUI != null && gameUI.SumVisual != null)
                NGUITools.SetActive(gameUI.SumVisual.gameObject, false);

            // The arrays are indexed by fixed positions further down. AddExps needs at least five
            // entries and AddGolds at least seven.
            Init(gameUI.AddExp, gameUI.AddGolds, gameUI.SummonOIDs, gameUI.Exps, gameUI.AddFPoint);

            for (byte i = 0; i < m_Widgets.Length; ++i)
            {
                m_Widgets[i].SetAnchor(UIStateMachine.StaticUIMachine.root.gameObject);
            }
        }
    }

    public override void ExitState()
    {
        base.ExitState();
    }

    public override void UpdateState()
    {

    }

    /// <summary>
    /// The fade time is set before FadeIn so that this fade uses 0.5. ClearCallFunc then starts the
    /// result animations.
    /// </summary>
    public void GameClearBouns()
    {
        m_Machine.fadeT = 0.5f;
        m_Machine.FadeIn(true);
        ClearCallFunc();
    }

    public void Init(int[] AddExps, int[] AddGolds, ulong[] SummonOIDs, int[] Exps, int fPoint)
    {
        //MyUser 아바타모드에서는 nullpointer 발생
        if (ZenriMexMgr.ModeID == ClientMode.None)
        {
            return;
        }
        
        // Reached only with a client mode set, so MyUser and its main deck are expected to exist.
        User MyUser = ZenriMexMgr.MyUser;
        SummonsDeck mainDeck = MyUser.MainDeck;

        this.GuildText.text = String.Empty;
        this.InfoText.text = "Lv. " + MyUser.Level + " " + MyUser.Name;

        float BeforeExp = UserLevelProto.GetLevelExp(MyUser.Level);
        float AfterExp = UserLevelProto.GetLevelExp(MyUser.Level + 1);
        float ExpSliderValue = (MyUser.Exp - BeforeExp) / (AfterExp - BeforeExp);

        // The bar starts empty. LvUpCheck, started from ClearCallFunc, later moves it through
        // LevelProgressFunc.
        ExpSlider.value = 0.0f;

        sumOIDs = SummonOIDs;
        sumExps = Exps;

        // i is the deck slot, and it indexes SummonInfos directly.
        for (byte i = 0; i < 5; ++i)
        {
            Summons summon = mainDeck.GetSummons(i);

            if (summon != null)
            {
                SummonInfos[i].Icon.SummonIconSet(summon, 0,false);

                // Each deck summon's OID must appear in SummonOIDs. Exps is read at that same
                // index.
                int _index = Array.FindIndex(SummonOIDs, x => x == summon.OID);

                // Both levels come from the player level table. MAX_LV is the level reached at the
                // species' maximum experience.
                short OPEN_LV = ProtoData.UserLevelProto.CaclLevel(Exps[_index]);
                short MAX_LV = ProtoData.UserLevelProto.CaclLevel(ProtoData.SummonsProto.GetMaxExp(summon.KindID));

                // A summon at or above its cap shows a full bar and "100%".
                float SummonSlide = 1.0f;
                if (OPEN_LV < MAX_LV)
                {
                    float fBaseExp = Exps[_index];
                    float BeforeSummonExp = UserLevelProto.GetLevelExp(OPEN_LV);
                    float AfterSummonExp = UserLevelProto.GetLevelExp(OPEN_LV + 1);
                    // This is the fraction of the way through the current level. Example:
                    // thresholds of 100 and 200 with 150 experience give 0.5.
                    SummonSlide = (fBaseExp - BeforeSummonExp) / (AfterSummonExp - BeforeSummonExp);
                }

                StringBuilder sb = new StringBuilder();
                // F0 rounds to a whole percent, so 0.456 becomes "46%".
                sb.AppendFormat("{0}%", string.Format("{0:F0}",SummonSlide * 100f));
                SummonInfos[i].ExpText.text = sb.ToString();
                SummonInfos[i].ExpSlide.value = SummonSlide;
            }
            else
            {
                // An empty deck slot shows a blank icon, an empty bar and a dash.
                SummonInfos[i].Icon.SummonIconSet(null, 0, false);
                SummonInfos[i].ExpSlide.value = 0.0f;
                SummonInfos[i].ExpText.text = "-";
            }
        }

        m_AddFPoint.text = "+" + fPoint;
        m_TotalFPoint.text = MyUser.FPoint.ToString();

        // The slots used are 0 for hunter, 1 for persist, 2 for event and 4 for potion. Slot 3 has
        // no label of its own but still counts toward the Sum total. The event value is written
        // without thousands separators.
        this.ExpHunter.text = string.Format("{0:n0}", AddExps[0]);
        this.ExpPresist.text = string.Format("{0:n0}", AddExps[1]);
        m_txt.Remove(0, m_txt.Length);
        m_txt.Append(AddExps[2]);
        this.ExpEvent.text = m_txt.ToString();
        this.ExpPosion.text = string.Format("{0:n0}", AddExps[4]);
        this.ExpTotal.text = string.Format("{0:n0}", AddExps.Sum());

        m_Exp.text = string.Format("{0:n0}", AddExps.Sum());

        // The event marker shows only when event experience is positive.
        if (AddExps[2] > 0)
        {
            NGUITools.SetActive(m_ExpEventSprite.gameObject, true);
        }
        else
        {
            NGUITools.SetActive(m_ExpEventSprite.gameObject, false);
        }

        // Three parallel lists: position k in each describes the same reward.
        byte[] AddRewardTypes = UIStateMachine.StaticUIMachine.GameUI.RewardTypeList.ToArray();
        int[] AddRewardValues = UIStateMachine.StaticUIMachine.GameUI.RewardValueList.ToArray();
        short[] AddRewardCounts = UIStateMachine.StaticUIMachine.GameUI.RewardCountList.ToArray();

        // The label of the move button depends on whether this was a scenario stage.
        if (ZenriMexMgr.gameOpenType == eGameOpenType.ScenarioGame)
        {
            m_MoveToBtnTxt.text = LocalizeArdor.GetUIString("BUTTON_MOVETO_WORLDMAP", "UI_ST");
        }
        else
        {
            m_MoveToBtnTxt.text = LocalizeArdor.GetUIString("BUTTON_MOVETO_ADVENTURE_MENU", "UI_ST");
        }

        // This must run before GameClearBouns. ClearCallFunc triggers ResultAnim, which reads the
        // m_ResultCount set here.
        GoldAnResultSet(AddRewardTypes, AddRewardValues, AddRewardCounts, AddGolds);
        GameClearBouns();
    }

    /// <summary>
    /// Packs the nonzero rewards into consecutive slots, fills each slot's icon and amount, then
    /// writes the gold breakdown labels.
    /// </summary>
    private void GoldAnResultSet(byte[] typeArray, int[] valueArray, short[] countArray, int[] Golds)
    {
        m_ResultCount = 0;
        List<byte> rwdTypeList = new List<byte>();
        List<int> rwdValueList = new List<int>();
        List<short> rwdCountList = new List<short>();
        int rewardEventIndex = -1;
        
        // Zero-type entries are dropped, and the three lists stay aligned. Example: types
        // [5,0,2,7] become [5,2,7].
        for (byte i = 0; i < typeArray.Length; ++i)
        {
            if (typeArray[i] != 0)
            {
                rwdTypeList.Add(typeArray[i]);
                rwdValueList.Add(valueArray[i]);
                rwdCountList.Add(countArray[i]);
            }

            // Raw position 3 holds the event reward. Its 1-based position in the packed list is
            // recorded. With types [5,0,2,7] it is 3, so slot 2 is treated as the event. The value
            // -1 matches no slot.
            if (i == 3 && typeArray[i] != 0)
            {
                rewardEventIndex = rwdTypeList.Count;
            }
        }

        // Every slot is hidden first. Only slots that get a reward are turned back on.
        for (byte i = 0; i < RewardItem.Length; ++i)
        {
            TownInvenSummonIcon sumIcon = RewardItem[i].SummonIcon;
            TownInvenItemIcon itemIcon = RewardItem[i].ItemIcon;
            ETC_Icon etcIcon = RewardItem[i].ETCIcon;

            NGUITools.SetActive(RewardItem[i].SummonIcon.gameObject, false);
            NGUITools.SetActive(RewardItem[i].ItemIcon.gameObject, false);
            NGUITools.SetActive(RewardItem[i].ETCIcon.Parent, false);

            if (i < rwdTypeList.Count)
            {
                string rwrardInfo = string.Empty;
                string invenItemShortInfo = string.Empty;
                string iconSpriteName = string.Empty;
                // Placeholder only. The helper call below replaces it through its out parameter.
                UIAtlas atlas = new UIAtlas();
                eRewardType itemRewardType = eRewardType.None;
                int rwrardValue = 0;
                string resultString = string.Empty;
                int rwdVal = rwdValueList[i];
                int rwdCount = rwdCountList[i];

                // In scenario mode the event slot's value is an event id. The event record
                // supplies the real reward type and id.
                if (ZenriMexMgr.gameOpenType == eGameOpenType.ScenarioGame && i == rewardEventIndex - 1)
                {
                    GMS_RWD.GMSRwd ev = GMS_RWD.GetEventGMSSell(rwdValueList[i]);

                    // If the event lookup fails, the slot is skipped and stays hidden.
                    if (ev == null)
                    {
                        continue;
                    }

                    itemRewardType = ev.m_GMS_RWD_Type;
                    rwrardValue = ev.m_ID_VL;
                }
                else
                {
                    itemRewardType = (eRewardType)rwdTypeList[i];
                    rwrardValue = rwdVal;

                    if (itemRewardType == eRewardType.None) continue;
                }

                // Resolves the sprite, atlas and display strings for the final type and value.
                // These are used by the generic icon branch.
                CommFunc.SummonItemEtcNGUIDataInfo(itemRewardType, 
                                                rwrardValue, out iconSpriteName, out invenItemShortInfo, out rwrardInfo, 
                                                out atlas, out resultString);

                switch (itemRewardType)
                {
                    // For summons, the value is a species id, and the icon is built from its proto
                    // info.
                    case eRewardType.Summons: // SummonsKindID
                        {
                            SummonsProtoInfo summonInfo = SummonsProto.GetSummonsInfo(rwrardValue);
                            sumIcon.SummonIconProtoSet(summonInfo, 0);
                            NGUITools.SetActive(RewardItem[i].SummonIcon.gameObject, true);
                        }
                        break;

                    case eRewardType.Item: // ItemKindID
                        {
                            // A temporary Item is built only to draw the icon for this kind id.
                            Item item = new Item(new ItemInfo() { m_KindID = rwrardValue });
                            itemIcon.ItemIconSet(item, 0, string.Empty);
                            NGUITools.SetActive(RewardItem[i].ItemIcon.gameObject, true);
                        }
                        break;

                    case eRewardType.Gold:
                    case eRewardType.SummonsTkt:
                    case eRewardType.ItemTkt:
                    // Gold, tickets and any unlisted type share the generic icon with an info
                    // label.
                    default:
                        {
                            NGUITools.SetActive(RewardItem[i].ETCIcon.Parent, true);

                            etcIcon.Icon.atlas = atlas;
                            etcIcon.Icon.spriteName = iconSpriteName;
                            etcIcon.InfoBG.atlas = SingletonDontD<UIDataMgr>.Instance.GetItemAtlas();
                            etcIcon.InfoBG.spriteName = "bg_itemListState";

                            // Tickets show the helper's result text. The scenario event slot shows
                            // the event's amount. Everything else shows the reward count.
                            if (itemRewardType == eRewardType.SummonsTkt || itemRewardType == eRewardType.ItemTkt)
                            {
                                etcIcon.Info.text = resultString;
                            }
                            else if(ZenriMexMgr.gameOpenType == eGameOpenType.ScenarioGame && i == rewardEventIndex - 1)
                            {
                                etcIcon.Info.text = "x " + GMS_RWD.GetEventGMSSell(rwdValueList[i]).m_GMS_VL;
                            }
                            else
                            {
                                etcIcon.Info.text = "x " + rwdCountList[i];
                            }
                        }
                        break;
                }
            }
        }

        // The Golds positions are 0 hunter, 1 treasure, 2 persist, 3 event, 4 percent bonus, 5
        // potion and 6 add.
        GoldHunter.text = string.Format("{0:n0}", Golds[0]);
        GoldTreasure.text = string.Format("{0:n0}", Golds[1]);
        GoldAdd.text = string.Format("{0:n0}", Golds[6]);
        GoldPersist.text = string.Format("{0:n0}", Golds[2]);

        m_txt.Remove(0, m_txt.Length);
        m_txt.Append(Golds[3]);

        // The label stays the plain amount unless an active GameReward event is found. RewardValue
        // is a percentage, so 150 shows as "x1.5".
        if (Golds[3] > 0)
        {
            ZenriMex.EventInfo eInfo = new ZenriMex.EventInfo();
            if (ZenriMexMgr.MyUser.evnetList.GetEventInfo(eEventType.GameReward, ref eInfo))
            {
                m_txt.Remove(0, m_txt.Length);
                m_txt.AppendFormat("{0} - x{1}", Golds[3], eInfo.RewardValue * 0.01f);
            }
        }

        GoldEvent.text = m_txt.ToString();

        // The potion bonus is always labelled as a doubling. Example: 300 gives "300 - x2".
        if (Golds[5] > 0)
        {
            m_txt.Remove(0, m_txt.Length);
            m_txt.AppendFormat("{0} - x2", Golds[5]);
            GoldPotion.text = m_txt.ToString();
        }
        else
        {
            GoldPotion.text =string.Format("{0:n0}", Golds[5]);
        }

        if (Golds[4] > 0)
        {
            // Hunter plus treasure gold as a percentage of the added gold, with a zero divisor
            // guarded. Example: 200 plus 100 over 600 gives 50, shown as "Golds[4] - 50%".
            float bpGold = Golds[6] != 0 ? (float)(Golds[0] + Golds[1]) / Golds[6] * 100 : 0f;
            m_txt.Remove(0, m_txt.Length);
            m_txt.AppendFormat("{0} - {1}%", Golds[4], bpGold);
            GoldPersent.text = m_txt.ToString();
        }
        else
        {
            GoldPersent.text = "0";
        }

        // The total sums every entry of Golds, and the summary label copies it.
        GoldTotal.text = string.Format("{0:n0}", Golds.Sum());
        m_Gold.text = GoldTotal.text;
        if (Golds[3] > 0)
        {
            NGUITools.SetActive(m_GoldEventSprite.gameObject, true);
        }
        else
        {
            NGUITools.SetActive(m_GoldEventSprite.gameObject, false);
        }

        GoldIcon.atlas = SingletonDontD<UIDataMgr>.Instance.GetItemAtlas();
        GoldIcon.spriteName = "icon_gold";

        // This count includes rewards skipped above and rewards beyond RewardItem's length.
        m_ResultCount = rwdTypeList.Count;
    }

    #region Click Eevnt

    /// <summary>
    /// The review popup may take over first. The town view is then chosen from the mode and
    /// difficulty. Combinations not listed keep the earlier value. Finally the loading screen is
    /// shown and the server is told to leave reward mode without restarting.
    /// </summary>
    public void OnClickGoTown()
    {
        if (NeedReviewFunc(true))
            return;

        switch (ZenriMexMgr.gameOpenType)
        {
            case eGameOpenType.BossGame:
                switch (ZenriMexMgr.gameDiffType)
                {
                    case eGameDifficultyType.Easy:
                        GlobalData.Instance.m_eShowTownView = GlobalData.eStartShowTownView.BossSingle;
                        break;
                    case eGameDifficultyType.Normal:
                        GlobalData.Instance.m_eShowTownView = GlobalData.eStartShowTownView.BossMulti;
                        break;
                }
                break;

            case eGameOpenType.Week:
                switch (ZenriMexMgr.gameDiffType)
                {
                    case eGameDifficultyType.Easy:
                        GlobalData.Instance.m_eShowTownView = GlobalData.eStartShowTownView.DaySingle;
                        break;
                    case eGameDifficultyType.Normal:
                        GlobalData.Instance.m_eShowTownView = GlobalData.eStartShowTownView.DayMulti;
                        break;
                }
                break;

            case eGameOpenType.ScenarioGame:
                GlobalData.Instance.m_eShowTownView = GlobalData.eStartShowTownView.SingleAct;
                break;
        }

        UIStateMachine.StaticUIMachine.Loading.gameObject.SetActive(true);
        ArdorServerCaller.Instance.C2S_ExitRewardMode(false);
    }

    /// <summary>
    /// The order is review popup, then mana check, then the server call asking to restart.
    /// </summary>
    public void OnClickRestartDungeon()
    {
        if (NeedReviewFunc(false))
            return;

        if (!NeedGoodsFunc())
        {
            return;
        }

        UIStateMachine.StaticUIMachine.Loading.gameObject.SetActive(true);
        ArdorServerCaller.Instance.C2S_ExitRewardMode(true);
    }
    
    /// <summary>
    /// Returns false with no popup when there is no current act. It also returns false, after a
    /// popup, when the act's mana cost exceeds current mana.
    /// </summary>
    private bool NeedGoodsFunc()
    {
        int ActNo = GlobalData.Instance.m_NowPlayActNo;
        if (ActNo <= 0) return false;

        if (ProtoData.ActLockupProto.GetUseMana(Convert.ToInt16(ActNo), cPersistData.Instance.m_SingleActLv) > ZenriMexMgr.MyUser.mana.CurMana)
        {
            CommonPopUp.PopupSet mPopup = new CommonPopUp.PopupSet();
            mPopup.NullSet();
            mPopup.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");
            mPopup.TitleText = LocalizeArdor.GetUIString("WORLDMAP_GOACT_FAIL", "UI_ST");
            UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(mPopup, LocalizeArdor.GetUIString("WORLDMAP_GOACT_FAILINFO_MANA", "UI_ST"));
            return false;
        }
        return true;
    }
    #endregion

    /// <summary>
    /// Returns true only when it shows the rating popup, and the caller then stops. The popup's
    /// buttons re-enter the same handler. The popup appears only for scenario stages on easy
    /// difficulty at a specific last act, and only when no earlier prompt is recorded.
    /// </summary>
    private bool NeedReviewFunc(bool bTown = true)
    {
        if (m_needreview)
        {
            return false;
        }

        if (ZenriMexMgr.gameOpenType != eGameOpenType.ScenarioGame)
        {
            return false;
        }

        if (!cPersistData.Instance.bNeedReview && ZenriMexMgr.gameDiffType == eGameDifficultyType.Easy &&
                ZenriMexMgr.LastScenarioActNo == 6)
        {
            CommonPopUp.PopupSet mPopup = new CommonPopUp.PopupSet();
            mPopup.TitleText = LocalizeArdor.GetUIString("GRADE_TXT", "UI_ST");
            mPopup.LeftText = LocalizeArdor.GetUIString("BUTTON_NO", "UI_ST");
            mPopup.RightText = LocalizeArdor.GetUIString("BUTTON_YES", "UI_ST");

            if (bTown)
            {
                mPopup.RightFunc = GradeOpenURLGoTown;
                mPopup.LeftFunc = OnClickGoTown;
                mPopup.CloseFunc = OnClickGoTown;
            }
            else
            {
                mPopup.RightFunc = GradeOpenURLReStart;
                mPopup.LeftFunc = OnClickRestartDungeon;
                mPopup.CloseFunc = OnClickRestartDungeon;
            }

            // The localized text stores line breaks as a literal backslash-n, which is turned into
            // a real newline here.
            UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(mPopup, LocalizeArdor.GetUIString("GRADE_INFO", "UI_ST").Replace("\\n", "\n"));

            // Three flags are set so the prompt does not appear again: the persisted one, the
            // option one and this instance's.
            cPersistData.Instance.bNeedReview = true;
            OptionMgr.NeedReview = true;
            m_needreview = true;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Opens the app's store page through the platform URL handler.
    /// </summary>
    private void GradeOpenURL()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game");
    }

    /// <summary>
    /// Opens the store page, then goes on with the normal town navigation.
    /// </summary>
    private void GradeOpenURLGoTown()
    {
        GradeOpenURL();
        OnClickGoTown();
    }

    private void GradeOpenURLReStart()
    {
        GradeOpenURL();
        OnClickRestartDungeon();
    }

    /// <summary>
    /// Shows the screen and updates the summon level labels. It then starts the summon panel clip,
    /// the reward chain, the player level coroutine and the victory pose.
    /// </summary>
    public void ClearCallFunc()
    {
        NGUITools.SetActive(gameObject, true);

        SummonsDeck mainDeck = ZenriMexMgr.MyUser.MainDeck;
        Character m_character = ZenriMexMgr.MyUser.MainCharacter;
        
        byte index = 0;
        switch (m_character.KindID)
        {
            case eCharacterKind.Fighter: 
                index = 0; break;
            case eCharacterKind.Wizard: 
                index = 1; break;
            case eCharacterKind.Archer:
                index = 2; break;
        }

        int m_characterItem = 0;

        if (m_character.ItemEquipSlots[0] != null)
            m_characterItem = m_character.ItemEquipSlots[0].KindID;
    

        for (byte i = 0; i < 5; ++i)
        {
            Summons summon = mainDeck.GetSummons(i);

            if (summon != null)
            {
                // Uses the sumOIDs and sumExps stored by Init.
                int _index = Array.FindIndex(sumOIDs, x => x == summon.OID);
                short NOW_LV = UserLevelProto.CaclLevel(sumExps[_index]);

                short MAX_LV = UserLevelProto.CaclLevel(SummonsProto.GetMaxExp(summon.KindID));
                // The level before the stage, per deck slot. A negative value never takes the
                // level-up branch.
                int bf_Lv = UIStateMachine.StaticUIMachine.GameUI.SummonLevels[i];

                // A summon already at its cap shows the cap. One that rose shows its new level
                // plus an effect. Example: before 4, now 6, cap 10 gives "Lv.6" and the effect.
                if (bf_Lv >= MAX_LV)
                {
                    SummonInfos[i].Icon.level.text = "Lv." + MAX_LV;
                }
                else if (bf_Lv > -1 && bf_Lv < NOW_LV)
                {
                    SummonInfos[i].Icon.level.text = "Lv." + NOW_LV;
                    SummonInfos[i].LvAnim.gameObject.SetActive(true);
                    NGUITools.AddChild(Lv_Effect_Summon_Tatget[i].gameObject, Lv_Effect);
                }

            }
            else
            {
                SummonInfos[i].Icon.SummonIconSet(null, 0, false);
                SummonInfos[i].ExpSlide.value = 0.0f;
                SummonInfos[i].ExpText.text = "-";
            }
        }

        NGUITools.SetActive(SummonInfoAnim.gameObject, true);
        SummonInfoAnim.Play(SummonInfoAnim.clip.name);

        Instantiate(Particle_1, SummonInfos[2].Icon.transform.position - Vector3.forward, Quaternion.identity);

        // ResultAnim waits for the panel clip to finish.
        Invoke("ResultAnim", SummonInfoAnim.clip.length);

        if (ZenriMexMgr.gameOpenType != eGameOpenType.ScenarioGame)
        {
            NGUITools.SetActive(m_ReStartBtn.gameObject, false);
        }

        // Stopping by name first means a repeated ClearCallFunc restarts LvUpCheck instead of
        // running two copies.
        StopCoroutine("LvUpCheck");
        StartCoroutine("LvUpCheck");
        StartCoroutine(PlayVictoryAnim());
    }

    /// <summary>
    /// Builds the 3D character between the two corner transforms, holding the item in equip slot 0.
    /// It plays "Vic" once, then switches to a looping "Idle" after 30 frames. The delay is counted
    /// in frames, not seconds.
    /// </summary>
    private IEnumerator PlayVictoryAnim()
    {
        Character character = ZenriMexMgr.MyUser.MainCharacter;
        int id = 0;

        if (character.ItemEquipSlots[0] != null)
            id = character.ItemEquipSlots[0].KindID;
       
            CommonUI3DGroup mainGroup = UIStateMachine.StaticUIMachine.m_UI3DGroup;
            UIStateMachine.StaticUIMachine.m_UI3DGroup = SingletonUtil<CommonUI3DMgr>.Instance.Character3DFunc(mainGroup, character.KindID, TopLeftTrans, BottomRightTrans,0.3f, id);
            SingletonUtil<CommonUI3DMgr>.Instance.PlayAnimBleding(UIStateMachine.StaticUIMachine.m_UI3DGroup, "Vic", WrapMode.Once);
       for (int i = 0; i < 30; ++i)
       {
           yield return new WaitForEndOfFrame();
       }
       SingletonUtil<CommonUI3DMgr>.Instance.PlayAnimBleding(UIStateMachine.StaticUIMachine.m_UI3DGroup, "Idle", WrapMode.Loop);
    }
    

    /// <summary>
    /// The clip matches the reward count, so three rewards play RewardClip[2]. Gold and experience
    /// follow when the clip ends. With no rewards they start at once.
    /// </summary>
    private void ResultAnim()
    {
        if (m_ResultCount > 0)
        {
            RewardAnim.PlayQueued(RewardClip[m_ResultCount - 1].name, QueueMode.PlayNow);
            Invoke("GoldAndExpAnim", RewardClip[m_ResultCount - 1].length);
        }
        else
        {
            GoldAndExpAnim();
        }
    }

    /// <summary>
    /// PlayNow starts both clips at the same moment.
    /// </summary>
    private void GoldAndExpAnim()
    {
        ExpAnim.PlayQueued(ExpAnim.clip.name, QueueMode.PlayNow);
        GoldAnim.PlayQueued(GoldAnim.clip.name, QueueMode.PlayNow);
    }

    /// <summary>
    /// Sends the message to every GameObject found in the scene. Objects without a receiver are
    /// ignored.
    /// </summary>
    void Broadcast(string funcName)
    {
        GameObject[] objs = FindObjectsOfType(typeof(GameObject)) as GameObject[];

        for (int i = 0, imax = objs.Length; i < imax; ++i)
            objs[i].SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
    }

    void DetailExpInfo(bool bEnable)
    {
    }

    void DetailGoldInfo(bool bEnable)
    {
    }

    /// <summary>
    /// Turns a total experience into the current level's fraction. Example: thresholds of 1000 and
    /// 1500 with 1250 experience give 0.5, shown with two decimals as "50.00%".
    /// </summary>
    void LevelProgressFunc(int _progess)
    {
        int _level = UserLevelProto.CaclLevel(_progess);

        float BeforeExp = UserLevelProto.GetLevelExp(_level);
        float AfterExp = UserLevelProto.GetLevelExp(_level + 1);
        float ExpSliderValue = (_progess - BeforeExp) / (AfterExp - BeforeExp);

        ExpSlider.value = ExpSliderValue;

        ExpText.text = string.Format("{0:n2}", ExpSliderValue * 100.0f) + "%";
    }

    void LvUpPartucleFunc()
    {
        Instantiate(Lv_SlideEffect.gameObject, Lv_SlideTarget.transform.position, Quaternion.identity);
        
        m_LvUp = NGUITools.AddChild(UIStateMachine.StaticUIMachine.rootEvent.gameObject, LvObject).GetComponent<InGameClearLvUp>();
        m_LvUp.transform.localScale = LvObject.transform.localScale;
        m_LvUp.transform.localPosition = Lv_UpTarget.transform.localPosition;
        m_LvUp.SetLvUp(ZenriMexMgr.MyUser.Level);
    }

    /// <summary>
    /// Animates the bar from the persisted pre-stage experience up to the current experience. A
    /// stored value of 0 jumps straight to the end. The value is reset to 0 afterwards, so a rerun
    /// also jumps.
    /// </summary>
    IEnumerator LvUpCheck()
    {
        User m_MyUSer = ZenriMexMgr.MyUser;
        int _before = cPersistData.Instance.beforExp;
        int _beforeLv = UserLevelProto.CaclLevel(_before);
        int _now = m_MyUSer.Exp;
        int _nowLv = m_MyUSer.Level;

        if (cPersistData.Instance.beforExp == 0)
        {
            LevelProgressFunc(_now);
            yield break;
        }

        // Each frame adds total times deltaTime, so the fill takes roughly one second whatever the
        // gain.
        int _total = _now - _before;

        int _progess = _before;
        while (true)
        {
            if (_progess >= _now)
            {
                // The last step is clamped to the real experience, so overshooting the target
                // never shows past it.
                LevelProgressFunc(_now);
                break;
            }
            else LevelProgressFunc(_progess);

            // Convert rounds to the nearest integer, ties to even. Example: 600 at 0.016 seconds
            // gives 9.6, which becomes 10. The minimum of 1 guarantees progress.
            int _exp = Convert.ToInt32(_total * Time.deltaTime);
            if (_exp < 1) _exp = 1;
            _progess += _exp;

            yield return null;
        }

        // The player level-up effect fires only when the current level beats the level computed
        // from the stored experience.
        if (_nowLv > _beforeLv) LvUpPartucleFunc();
        cPersistData.Instance.beforExp = 0;
        yield return null;
    }

    public void ShowEventMark(int gold_event_id, int exp_event_id, int rwd_event_id)
    {
        if (gold_event_id > 0)
        {

        }

        if (exp_event_id > 0)
        {

        }

        if (rwd_event_id > 0)
        {

        }
    }

    /// <summary>
    /// Loads the clip once and caches a shared audio source. The clip comes from the downloaded
    /// bundle or from a resource path. Each call plays it at full volume.
    /// </summary>
    private void SetSoundPlay()
    {

        if (m_SoundSource == null)
        {
            if (BundleDownLoader.isUseBundle)
            {
                string soundName = BundleDownLoader.GetSoundBundleName("BGM_success");
                AssetBundle ab = BundleDownLoader.GetBundleFromFile(soundName);
                if (ab != null)
                {
                    m_SoundClip = ab.Load("BGM_success", typeof(AudioClip)) as AudioClip;
                }
            }
            else
            {
                m_txt.Remove(0, m_txt.Length);
                m_txt.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/sound/BGM/{0}.wav", "BGM_success");
                m_SoundClip = cPersistData.Instance.WrapperLoadAssetAtPath(m_txt.ToString(), typeof(AudioClip)) as AudioClip;
            }

            m_SoundSource = SingletonUtil<SoundMgr>.Instance.GetSharedAudioSource(m_SoundClip);
            
        }

        if (m_SoundSource != null)
        {
            m_SoundSource.volume = 1.0f;
            m_SoundSource.Play();
        }
    }

    /// <summary>
    /// All of these are anchored to the UI root in EnterState.
    /// </summary>
    public UIWidget[] m_Widgets;

    /// <summary>
    /// Cached by SetSoundPlay so the clip is loaded only on the first call.
    /// </summary>
    UnityEngine.AudioClip m_SoundClip = null;
    UnityEngine.AudioSource m_SoundSource = null;

}
