/*
 * Shows the wave result screen as a UI state. On entry it resets the reward slots, picks the clear
 * or fail layout, plays the matching music and fills in the local user's level, name and
 * experience bar. On a clear, OnWaveClearPopup expands the server's reward counts and the gemstone
 * grade into one RWAni per unit, shuffles them and maps each to a slot. The DoAddReward coroutine
 * then plays the units one by one before SyncCheckRwards writes the final totals into the slot
 * icons. The character model and the daily best-wave reward appear at once on a fail, or after the
 * popup closes on a clear.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

using ZenriMex;


/// <summary>
/// 랜덤으로 돋는 보석을 뿌려라!
/// 웨이브 전체에서 받을 보상 정해지는 방식 -> 네트워크에서 정해주고 있음
/// </summary>

public class RWAni
{
    // 변수
    public Container_WaveResult.eWaveRwdPos pos;
    public ProtoData.RWDListProtoInfo rwInfo;
    public GemstoneInfo gemInfo;

    public RWAni()
    {
        rwInfo = null;
    }
}

public class Container_WaveResult : UIStateActor
{
    /// <summary>
    /// Three alternative views of one reward slot; SetClearItem hides all three and then shows the
    /// one that matches the reward type. The struct is copied when passed, but its fields are scene
    /// object references, so changes made through a copy still reach the shown icons.
    /// </summary>
    [System.Serializable]
    public struct ClearItem
    {
        public TownInvenSummonIcon SummonIcon;
        public TownInvenItemIcon ItemIcon;
        public ETC_Icon ETCIcon;
    }

    [System.Serializable]
    public struct ETC_Icon
    {
        public GameObject Parent;
        public UISprite Icon;
        public UILabel Info;
        public UISprite InfoBG;
    }

    #region VARIABLE
    /// <summary>
    /// Seconds waited before the first reward animation and again before each later one starts.
    /// </summary>
    private const float ANI_ADD_TICK = 0.2f;

    /// <summary>
    /// Each value is an index into m_WaveRewardAnis and into m_RewardEmpty; ITEM1 to ITEM4 also
    /// select m_RewardItem[0] to m_RewardItem[3].
    /// </summary>
    public enum eWaveRwdPos
    {
        WAVE_RWD_POS_JEWEL = 0, // 보석
        WAVE_RWD_POS_ITEM1 = 1, // 보상1
        WAVE_RWD_POS_ITEM2 = 2, // 보상2
        WAVE_RWD_POS_ITEM3 = 3, // 보상3
        WAVE_RWD_POS_ITEM4 = 4, // 보상4
    }

    /// <summary>
    /// Indexes m_Effects, so that array needs at least seven entries in this order. The first five
    /// are the range that testeffect draws from.
    /// </summary>
    public enum EnumEffectType
    {
        E_EFFECT_JEWEL = 0,
        E_EFFECT_ITEM1 = 1,
        E_EFFECT_ITEM2 = 2,
        E_EFFECT_ITEM3 = 3,
        E_EFFECT_ITEM4 = 4,
        E_EFFECT_ROLLING = 5,
        E_EFFECT_NEW = 6,
    }

    [System.Serializable]
    public struct ResultEffect
    {
        public GameObject m_Effect;
        public GameObject m_Parent;
    }
    /// <summary>
    /// Indexes m_EffectSoundClips; MakeEffect checks the array length before each lookup, so a
    /// shorter array simply plays no sound.
    /// </summary>
    public enum EnumEffectSoundType
    {
        E_SOUND_JEWEL   = 0,
        E_SOUND_ITEM    = 1,
        E_SOUND_ROLLING = 2,
    }

    /// <summary>
    /// Set on the first EnterState; nothing in this class clears it, so later entries on the same
    /// instance return early.
    /// </summary>
    bool bResultShow = false;

    /// <summary>
    /// Reward units for the clear popup: built and shuffled in OnWaveClearPopup, consumed in order
    /// by DoAddReward, cleared in ExitState.
    /// </summary>
    List<RWAni> rwAniList = new List<RWAni>();

    public WaveRewardAni[] m_WaveRewardAnis;
    public GameObject m_EffectPopup;
    public UIButton m_BtnPopupConfirm;
    public UILabel m_LabelPopupTitle;
    public UILabel m_LabelPopupCount;
    public GameObject m_RollAniNode;

    public UILabel m_LabelTitle;

    public UILabel GuildText;
    public UILabel InfoText;

    public UILabel ExpText;
    public UISlider ExpSlider;

    public Transform TopLeftTrans;
    public Transform BottomRightTrans;

    public InJewelIcon m_GemItem;
    public ClearItem[] m_RewardItem;
    public GameObject[] m_RewardEmpty;

    public UILabel m_LabelDailyDesc;
    public UISprite m_SprNewRecord;
    public ClearItem m_DailyClearItem;

    public UIWidget[] m_Widgets;
    public ResultEffect[] m_Effects;
    public AudioClip[] m_EffectSoundClips;

    /// <summary>
    /// The latest rolling effect and its shared audio source, kept so RollingEffectOff can hide and
    /// stop them.
    /// </summary>
    private GameObject m_RollingEffect = null;
    private AudioSource m_RollingSnd = null;

    /// <summary>
    /// Reused buffer for ticket reward text in SetClearItem.
    /// </summary>
    private StringBuilder builder = new StringBuilder();

    #endregion
    /// <summary>
    /// Runs only when ZenriMexMgr.ModeID is ClientMode.None: it creates the rolling and new-record
    /// effects once and starts testeffect.
    /// </summary>
    private void Start()
    {
        if(ZenriMexMgr.ModeID != ClientMode.None)
            return;

        // 미리 만들어 놓기
        MakeEffect(EnumEffectType.E_EFFECT_ROLLING);
        MakeEffect(EnumEffectType.E_EFFECT_NEW);

        // for test
        StartCoroutine(testeffect());
    }

    /// <summary>
    /// Endless loop that spawns a random effect every 0.3 seconds; RandomRange with int bounds
    /// excludes 5, so only the jewel effect and the four item effects come up.
    /// </summary>
    IEnumerator testeffect()
    {
        for(; ; )
        {
            MakeEffect((EnumEffectType)UnityEngine.Random.RandomRange(0, 5));
            yield return new WaitForSeconds(0.3f);
        }
    }

    /// <summary>
    /// Instantiates the prefab for the type under its parent with NGUITools.AddChild, then plays
    /// the type's clip through SoundMgr's shared source if the clip is set. Rolling records both
    /// objects for RollingEffectOff; NEW matches no case and plays no sound.
    /// </summary>
    public void MakeEffect(EnumEffectType type)
    {
        GameObject obj = NGUITools.AddChild(m_Effects[(int)type].m_Parent, m_Effects[(int)type].m_Effect);
        AudioSource auSource = null;
        switch(type)
        {
            case EnumEffectType.E_EFFECT_ROLLING:
                m_RollingEffect = obj;

                if(m_EffectSoundClips.Length > (int)EnumEffectSoundType.E_SOUND_ROLLING && m_EffectSoundClips[(int)EnumEffectSoundType.E_SOUND_ROLLING] != null)
                    auSource = SingletonUtil<SoundMgr>.Instance.GetSharedAudioSource(m_EffectSoundClips[(int)EnumEffectSoundType.E_SOUND_ROLLING]);

                m_RollingSnd = auSource;
                break;

            case EnumEffectType.E_EFFECT_JEWEL:
                if(m_EffectSoundClips.Length > (int)EnumEffectSoundType.E_SOUND_JEWEL && m_EffectSoundClips[(int)EnumEffectSoundType.E_SOUND_JEWEL] != null)
                    auSource = SingletonUtil<SoundMgr>.Instance.GetSharedAudioSource(m_EffectSoundClips[(int)EnumEffectSoundType.E_SOUND_JEWEL]);
                break;
            case EnumEffectType.E_EFFECT_ITEM1:
            case EnumEffectType.E_EFFECT_ITEM2:
            case EnumEffectType.E_EFFECT_ITEM3:
            case EnumEffectType.E_EFFECT_ITEM4:
                if(m_EffectSoundClips.Length > (int)EnumEffectSoundType.E_SOUND_ITEM && m_EffectSoundClips[(int)EnumEffectSoundType.E_SOUND_ITEM] != null)
                    auSource = SingletonUtil<SoundMgr>.Instance.GetSharedAudioSource(m_EffectSoundClips[(int)EnumEffectSoundType.E_SOUND_ITEM]);
                break;
        }

        if(auSource != null)
        {
            auSource.volume = 0.95f;
            auSource.Play();
        }
    }

    /// <summary>
    /// Only the first entry reaches base.EnterState and Init; later calls return before either.
    /// </summary>
    public override void EnterState(eUIState key, System.Object arg1 = null, System.Object arg2 = null)
    {
        // 결과 출력이 여러번되네?
        if(bResultShow)
            return;
        
        base.EnterState(key, arg1, arg2);

        bResultShow = true;

        Init();
    }

    /// <summary>
    /// Hides every view of the slot so SetClearItem can show exactly one.
    /// </summary>
    private void InitClearItem(ClearItem item)
    {
        NGUITools.SetActive(item.SummonIcon.gameObject, false);
        NGUITools.SetActive(item.ItemIcon.gameObject, false);

        NGUITools.SetActive(item.ETCIcon.Parent, false);
    }

    /// <summary>
    /// Clears the gem icon and hides all empty-slot markers and the new-record sprite; the fail
    /// path or SyncCheckRwards shows markers again where needed.
    /// </summary>
    private void InitRewards()
    {
        m_GemItem.Init();

        for(int i = 0, max =m_RewardEmpty.Length; i < max; ++i)
            m_RewardEmpty[i].SetActive(false);

        m_SprNewRecord.gameObject.SetActive(false);
    }

    /// <summary>
    /// Builds the screen from GameUI.GetWaveResultInfo. Setting m_bEndAct and hiding the condition
    /// detail and the loading screen come before the branch, so both outcomes share them.
    /// </summary>
    private void Init()
    {
        GameMgr.Instance.m_bEndAct = true;

        // 켜있으면 꺼둬
        if(UIStateMachine.StaticUIMachine.GameUI != null && UIStateMachine.StaticUIMachine.GameUI.ConsitionInfo != null && UIStateMachine.StaticUIMachine.GameUI.ConsitionInfo.DetailInfo.activeSelf)
            NGUITools.SetActive(UIStateMachine.StaticUIMachine.GameUI.ConsitionInfo.DetailInfo, false);

        NGUITools.SetActive(UIStateMachine.StaticUIMachine.Loading.gameObject, false);
        
        GameUI.WaveResultInfo info = UIStateMachine.StaticUIMachine.GameUI.GetWaveResultInfo;
        InitRewards();
        // On a clear the reward popup runs first, and SetCharacter and SetDailyReward wait for
        // OnClickClose. On a fail every slot shows its empty marker, and the character and daily
        // reward appear at once.
        if(info.IsClear == true)
        {
            NGUITools.SetActive(m_EffectPopup, true);
            m_LabelTitle.text = string.Format(LocalizeArdor.GetUIString("UI_WAVE_RESULT_TITLE", "UI_ST"), info.GetClearWaveNo);

            OnWaveClearPopup();
        }
        else
        {
            NGUITools.SetActive(m_EffectPopup, false);

            m_LabelTitle.text = LocalizeArdor.GetUIString("UI_WAVE_RESULT_FAIL_TITLE", "UI_ST");

            for(int i = 0, max = m_RewardEmpty.Length; i < max; ++i)
                m_RewardEmpty[i].SetActive(true);
            
            SetCharacter();
            SetDailyReward();
        }

        if(info.IsClear == true)
            BGMPlayer.instance.PlayBGM("BGM_success", false, 1.0f);
        else
            BGMPlayer.instance.PlayBGM("BGM_defeat", false, 1.0f);

        // 길드 / 유저 / 경험치
        User user = ZenriMexMgr.MyUser;

        // 길드
        {
            GuildText.text = string.Empty;
        }

        // 유저
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat(LocalizeArdor.GetUIString("ENTER_MULTI_CONDITION", "UI_ST"), user.Level);
            builder.AppendFormat(" ");
            builder.Append(user.Name);
            InfoText.text = builder.ToString();
        }

        // 경험치
        {
            // The bar value is the share of experience gained within the current level. With
            // thresholds of 100 for the level CaclLevel returns and 200 for the next, a total of
            // 150 gives (150 - 100) / (200 - 100) = 0.5 and the text "50.00%".
            int userAcTotEx = user.Exp;
            int nextAcLv = ProtoData.UserLevelProto.CaclLevel(userAcTotEx);
            float nextLvExp = ProtoData.UserLevelProto.GetLevelExp(nextAcLv);
            float currLvExp = ProtoData.UserLevelProto.GetLevelExp(nextAcLv + 1);

            float currSlide = ((float)userAcTotEx - nextLvExp) / (currLvExp - nextLvExp);

            ExpSlider.value = currSlide;
            ExpText.text = string.Format("{0:n2}", (currSlide * 100.0f)) + "%";
        }
    }

    /// <summary>
    /// Replaces the shared 3D model group on UIStateMachine with the main character, placed between
    /// the two corner transforms. The model holds the weapon kind from equip slot 0, or 0 when that
    /// slot is empty.
    /// </summary>
    private void SetCharacter()
    {
        GameUI.WaveResultInfo info = UIStateMachine.StaticUIMachine.GameUI.GetWaveResultInfo;

        Character MainCharacter = ZenriMexMgr.MyUser.MainCharacter;

        byte Result_ani = 0;
        switch(MainCharacter.KindID)
        {
            case eCharacterKind.Fighter:
                Result_ani = 0;
                break;
            case eCharacterKind.Wizard:
                Result_ani = 1;
                break;
            case eCharacterKind.Archer:
                Result_ani = 2;
                break;
        }

        int itemKind = 0;
        if(MainCharacter.ItemEquipSlots[0] != null)
            itemKind = MainCharacter.ItemEquipSlots[0].KindID;

        CommonUI3DGroup pre3DGroup = UIStateMachine.StaticUIMachine.m_UI3DGroup;
        UIStateMachine.StaticUIMachine.m_UI3DGroup = SingletonUtil<CommonUI3DMgr>.Instance.Character3DFunc(pre3DGroup, MainCharacter.KindID, TopLeftTrans, BottomRightTrans, 0.3f, itemKind);
        // The model camera renders one depth above this panel's widget, so the character draws on
        // top of it.
        UIStateMachine.StaticUIMachine.m_UI3DGroup.GetComponentInChildren<Camera>().depth = this.GetComponent<UIWidget>().depth + 1;

        // Victory loop on a clear, idle loop otherwise.
        if(info.IsClear == true)
            SingletonUtil<CommonUI3DMgr>.Instance.PlayAnimClip(UIStateMachine.StaticUIMachine.m_UI3DGroup, "Vic", WrapMode.Loop);
        else
            SingletonUtil<CommonUI3DMgr>.Instance.PlayAnimClip(UIStateMachine.StaticUIMachine.m_UI3DGroup, "Idle", WrapMode.Loop);
    }

    /// <summary>
    /// Shows the daily reward earned by the best cleared wave, plus the new-record mark when the
    /// result flags one.
    /// </summary>
    private void SetDailyReward()
    {
        GameUI.WaveResultInfo info = UIStateMachine.StaticUIMachine.GameUI.GetWaveResultInfo;
        // 최고 기록.
        {
            int userHighWave = info.GetHighClearWaveNo;
            int ID = ProtoData.WaveDayRWDProto.GetWaveClearLastID(userHighWave);
            string des = "UI_WAVE_RESULT_DAILY_DESC";
            // -1 means no daily tier matches the best wave; the second text is used and the daily
            // item slot is left untouched.
            if(ID == -1)
            {
                des = "UI_WAVE_RESULT_DAILY_DESC2";
            }
            else
            {
                ProtoData.WayDayRWDInfo wdAInfo = ProtoData.WaveDayRWDProto.GetWaveDayRWDInfo(ID);
                ProtoData.RWDListProtoInfo rwdInfo = ProtoData.RWDListProto.GetInfo(wdAInfo.m_RwdID);
                SetClearItem(m_DailyClearItem, rwdInfo);
            }

            // Localized strings carry literal backslash-n pairs; Replace turns them into real line
            // breaks.
            m_LabelDailyDesc.text = string.Format(LocalizeArdor.GetUIString(des, "UI_ST"), userHighWave).Replace("\\n", "\n");

            if(info.GetIsNewRecode == true)
            {
                // 신기록 표시. 
                m_SprNewRecord.gameObject.SetActive(true);

                MakeEffect(EnumEffectType.E_EFFECT_NEW);
            }

            // 모두 출력하고. 
            for(byte i = 0; i < m_Widgets.Length; ++i)
                m_Widgets[i].SetAnchor(UIStateMachine.StaticUIMachine.root.gameObject);
        }
    }

    /// <summary>
    /// Builds the reward animation list from the server's per-slot counts and the gem grade,
    /// shuffles it, assigns slots and starts DoAddReward. The popup count label starts at the
    /// number of units.
    /// </summary>
    private void OnWaveClearPopup()
    {
        byte[] array =  UIStateMachine.StaticUIMachine.GameUI.RewardTypeList.ToArray();
        int[] valueArray = UIStateMachine.StaticUIMachine.GameUI.RewardValueList.ToArray();
        short[] countArray = UIStateMachine.StaticUIMachine.GameUI.RewardCountList.ToArray();

        m_EffectPopup.SetActive(true);

        for(int i = 0, max = m_WaveRewardAnis.Length; i < max; ++i)
            m_WaveRewardAnis[i].sprite.enabled = false;


        m_BtnPopupConfirm.gameObject.SetActive(false);
        m_LabelPopupTitle.text = string.Format(LocalizeArdor.GetUIString("UI_WAVE_RESULT_POPUP_TITLE", "UI_ST"),
                    UIStateMachine.StaticUIMachine.GameUI.GetWaveResultInfo.GetClearWaveNo);

        rwAniList.Clear();

        #region 보상을 ANI 정리 할 리스트.
        List<ProtoData.RWDListProtoInfo> tempList = new List<ProtoData.RWDListProtoInfo>();
        // Each of the four wave reward slots adds count / unit-count entries of its proto info,
        // using integer division with the divisor floored at 1. For example, a count of 30 with a
        // unit of 10 adds 3 entries, while a count of 5 with a unit of 10 adds none.
        for(int i = 0, max = 4; i < max; ++i)
        {
            
            int dataRWDIdx = ProtoData.WaveRWDProto.GetWaveRWD(i);
            ProtoData.RWDListProtoInfo dataRWInfo = ProtoData.RWDListProto.GetInfo(dataRWDIdx);

            if(countArray[i] > 0)
            {
                int c = countArray[i]/ System.Math.Max(1, dataRWInfo.m_Count);
                for(int j = 0; j < c; ++j)
                {
                    tempList.Add(dataRWInfo);
                }
            }
        }

        for(int i = 0; i < tempList.Count; ++i)
        {
            RWAni info = new RWAni();
            info.rwInfo = tempList[i];

            rwAniList.Add(info);
        }

        // 보석.
        GemstoneInfo gemInfo = UIStateMachine.StaticUIMachine.GameUI.GetWaveResultInfo.GemInfo;
        // Adds one grade-1 gem of the same type per grade, so a grade 3 gem animates as three
        // units.
        for(int i = 0; i < gemInfo.m_Grade; ++i)
        {
            RWAni info = new RWAni();
            
            GemstoneInfo info2 = new GemstoneInfo();

            info2.m_GemType = gemInfo.m_GemType;
            info2.m_Grade = 1;

            info.gemInfo = info2;

            rwAniList.Add(info);
        }
        #endregion
        
        {
            // 우리가 아는 섞는 코드.
            int n = rwAniList.Count;
            // Each step swaps position n with a random index from 0 to n, working from the end
            // down, so every order is equally likely.
            System.Random rnd = new System.Random();
            while(n > 1)
            {
                n--;
                int k = rnd.Next(n + 1);
                RWAni value = rwAniList[k];
                rwAniList[k] = rwAniList[n];
                rwAniList[n] = value;
            }
        }

        // Distinct reward IDs, compared as bytes, are numbered in order of first appearance after
        // the shuffle and become slots ITEM1 onward; gems go to JEWEL. For example, shuffled IDs
        // 7, 3, 7 give the list [7, 3] and slots ITEM1, ITEM2, ITEM1. Only four proto entries feed
        // the list, so at most four item slots are used.
        List<int> sortIndex = new List<int>();
        {
            // 보상 정렬~
            for(int i = 0, max = rwAniList.Count; i < max; ++i)
            {
                if(rwAniList[i].rwInfo != null)
                {
                    if(sortIndex.FindIndex(x => x == (byte)rwAniList[i].rwInfo.m_ID) == -1)
                        sortIndex.Add((byte)rwAniList[i].rwInfo.m_ID);
                }
            }

            for(int i = 0, max = rwAniList.Count; i < max; ++i)
            {
                if(rwAniList[i].rwInfo != null)
                {
                    int temp = sortIndex.FindIndex(x => x == (byte)rwAniList[i].rwInfo.m_ID);
                    rwAniList[i].pos = (eWaveRwdPos)(1 + temp);

                }
                else
                    rwAniList[i].pos = eWaveRwdPos.WAVE_RWD_POS_JEWEL;
            }
        }

        m_LabelPopupCount.text = rwAniList.Count.ToString();

        sortIndex.Clear();
        sortIndex = null;
        tempList.Clear();
        tempList = null;

        // The coroutine's first step is a wait, so the rolling effect below is created before the
        // coroutine can turn it off.
        StartCoroutine("DoAddReward");

        // Starts the rolling effect even when there are no rewards; DoAddReward turns it off and
        // shows the confirm button either way.
        MakeEffect(EnumEffectType.E_EFFECT_ROLLING);
    }//end of OnWaveClearPopup

    /// <summary>
    /// Hides the rolling node and the latest rolling effect and stops its sound; the Unity null
    /// checks cover an effect or source that was never made.
    /// </summary>
    private void RollingEffectOff()
    {
        m_RollAniNode.SetActive(false);

        if(m_RollingEffect)
            m_RollingEffect.SetActive(false);

        if(m_RollingSnd)
            m_RollingSnd.Stop();
    }

    /// <summary>
    /// Plays the units in list order: each waits until its slot's WaveRewardAni is idle, then
    /// ANI_ADD_TICK, then hands the unit to DoAction and counts the label down. A unit whose slot
    /// is already idle waits only for the tick. Afterwards it writes the final totals, stops the
    /// rolling effect and shows the confirm button.
    /// </summary>
    private IEnumerator DoAddReward()
    {
        yield return new WaitForSeconds(ANI_ADD_TICK);

        int toFinish = rwAniList.Count;
        for(int i = 0, max = toFinish; i < toFinish; ++i)
        {
            eWaveRwdPos eWRPos = rwAniList[i].pos;
            while(m_WaveRewardAnis[(int)eWRPos].IsPlay)
                yield return null;

            yield return new WaitForSeconds(ANI_ADD_TICK);

            m_WaveRewardAnis[(int)eWRPos].DoAction(rwAniList[i], this);

            // With 5 units, the label reads 4 after the first unit and 0 after the last.
            m_LabelPopupCount.text = (max - (i + 1)).ToString();
        }

        yield return new WaitForSeconds(0.3f);

        SyncCheckRwards();
        RollingEffectOff();

        yield return new WaitForSeconds(0.5f);

        m_BtnPopupConfirm.gameObject.SetActive(true);
    }

    /// <summary>
    /// Fills the visible slots from what each WaveRewardAni last played in m_AniInfo. A slot with
    /// no unit shows its empty marker, slot 0 shows the gem, and the others show the matching
    /// reward with the server's total count.
    /// </summary>
    private void SyncCheckRwards()
    {
        byte[] array = UIStateMachine.StaticUIMachine.GameUI.RewardTypeList.ToArray();
        int[] valueArray = UIStateMachine.StaticUIMachine.GameUI.RewardValueList.ToArray();
        short[] countArray = UIStateMachine.StaticUIMachine.GameUI.RewardCountList.ToArray();
        GemstoneInfo gemInfo = UIStateMachine.StaticUIMachine.GameUI.GetWaveResultInfo.GemInfo;

        for(int i = 0, max = m_WaveRewardAnis.Length; i < max; ++i)
        {
            RWAni ani = m_WaveRewardAnis[i].m_AniInfo;
            if(ani == null)
            {
                m_RewardEmpty[i].SetActive(true);
                continue;
            }
            else if(i == 0) // 보석 처리.
            {
                Gemstone gemInfo2 = null;

                // A gem type of 0 or below means no gem. Otherwise the icon's current gem is
                // reused, or a Gemstone is built from the result info.
                if(gemInfo.m_GemType > 0)
                {
                    gemInfo2 = m_GemItem.m_Gem;

                    
                    if(gemInfo2 == null)
                        gemInfo2 = new Gemstone(gemInfo);

                    m_GemItem.SetJewel(-1, gemInfo2);
                }
                else
                {
                    m_RewardEmpty[i].SetActive(true);
                }

                continue;
            }

            if(ani.rwInfo != null)
            {
                // Finds which of the four wave reward slots has this ID and copies the unit's
                // proto info with the count replaced by that slot's server total, so the icon
                // shows the full amount rather than one unit's count. The item index is i - 1
                // because slot 0 is the gem.
                for(int j = 0; j < 4; ++j)
                {
                    // 보상 3개 중에서 
                    int dataRWDIdx = ProtoData.WaveRWDProto.GetWaveRWD(j);
                    if(dataRWDIdx == ani.rwInfo.m_ID)
                    {
                        ProtoData.RWDListProtoInfo rwInfo = new ProtoData.RWDListProtoInfo();
                        rwInfo.m_Count = countArray[j];
                        rwInfo.m_ID = ani.rwInfo.m_ID;
                        rwInfo.m_Type = ani.rwInfo.m_Type;
                        rwInfo.m_VLID = ani.rwInfo.m_VLID;

                        SetClearItem(m_RewardItem[i - 1], rwInfo);

                        break;
                    }
                }
            }
            else
            {
                m_RewardEmpty[i].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Shows one reward in a ClearItem: CommFunc.SummonItemEtcNGUIDataInfo supplies the sprite,
    /// atlas and description. The reward type then chooses the summon icon, an item icon built from
    /// the kind ID, or the generic icon with a count.
    /// </summary>
    private void SetClearItem(ClearItem RewardItem, ProtoData.RWDListProtoInfo rwInfo)
    {
        TownInvenSummonIcon summonIcon = RewardItem.SummonIcon;
        TownInvenItemIcon itemIcon = RewardItem.ItemIcon;
        ETC_Icon ETCIcon = RewardItem.ETCIcon;

        string tex =  string.Empty;
        string uiText = string.Empty;

        string summonScriptName = string.Empty;
        UIAtlas iconAtlas;

        eRewardType eCRT = rwInfo.m_Type;
        string etcExp = string.Empty;

        int count = rwInfo.m_Count;
        int compVN = rwInfo.m_VLID;

        InitClearItem(RewardItem);


        CommFunc.SummonItemEtcNGUIDataInfo(eCRT, compVN, out tex, out summonScriptName, out uiText, out iconAtlas, out etcExp);

        switch(eCRT)
        {
            case eRewardType.Summons:
                {
                    ProtoData.SummonsProtoInfo info = ProtoData.SummonsProto.GetSummonsInfo(compVN);
                    summonIcon.SummonIconProtoSet(info, 0);

                    NGUITools.SetActive(RewardItem.SummonIcon.gameObject, true);
                }
                break;
            case eRewardType.Item:
                {
                    Item item = new Item(new ItemInfo { m_KindID = compVN });
                    itemIcon.ItemIconSet(item, 0);

                    NGUITools.SetActive(RewardItem.ItemIcon.gameObject, true);
                }
                break;
            default:
                ETCIcon.Icon.atlas = iconAtlas;
                ETCIcon.Icon.spriteName = tex;

                NGUITools.SetActive(RewardItem.ETCIcon.Parent, true);
                // Tickets show their description followed by " x" and the count only when the
                // count is positive. Other generic rewards always show text such as "x 3", even
                // for a count of 0.
                if(eCRT == eRewardType.SummonsTkt || eCRT == eRewardType.ItemTkt)
                {
                    // Empties the shared builder before reuse.
                    builder.Remove(0, builder.Length);
                    builder.Append(etcExp);
                    if(count > 0)
                        builder.AppendFormat(" x {0}", count);

                    ETCIcon.Info.text = builder.ToString();
                }
                else
                {
                    ETCIcon.Info.text = string.Format("x {0}", count);
                }
                break;
        }
    }

    /// <summary>
    /// Clears the reward units; bResultShow stays set.
    /// </summary>
    public override void ExitState()
    {
        base.ExitState();

        // 나가기전 데이터 삭제.
        rwAniList.Clear();
    }

    public override void UpdateState()
    {
    }

    /// <summary>
    /// Closes the reward popup and shows the character and daily reward that the clear path held
    /// back.
    /// </summary>
    public void OnClickClose()
    {
        m_EffectPopup.SetActive(false);
        SetCharacter();
        SetDailyReward();
    }

    /// <summary>
    /// If the user's mana allows joining a WAVE on ZenriMexMgr.ActNo at Easy, shows the loading
    /// screen and calls C2S_ExitRewardMode with true. Otherwise a mana warning popup appears.
    /// </summary>
    private void GoGame()
    {
        User user = ZenriMexMgr.MyUser;
        if(user.mana.IsEnableJoinResource(eGameOpenType.WAVE, ZenriMexMgr.ActNo, eGameDifficultyType.Easy)) 
        {
            UIStateMachine.StaticUIMachine.Loading.gameObject.SetActive(true);

            ArdorServerCaller.Instance.C2S_ExitRewardMode(true);
        }
        else
        {
            PopupManaWarning();
        }
    }

    /// <summary>
    /// With a full gemstone inventory, shows a warning popup whose right button runs GoFunc, so the
    /// user can still go on; otherwise GoFunc runs at once.
    /// </summary>
    private void InvenCheck(CommonPopUp.VoidFunc GoFunc)
    {
        User user = ZenriMexMgr.MyUser;
        if(user.gemstoneInven.IsFull)
        {
            User userInven = ZenriMexMgr.MyUser;

            CommonPopUp.PopupSet popSet = new CommonPopUp.PopupSet();
            popSet.TitleText = LocalizeArdor.GetUIString("UI_WAVE_INTO_WARNING", "UI_ST");
            popSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CANCEL", "UI_ST");
            popSet.RightText = LocalizeArdor.GetUIString("BUTTON_STANCE", "UI_ST");
            popSet.RightFunc = GoFunc;

            UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popSet, LocalizeArdor.GetUIString("UI_WAVE_INTO_WARRING_INVEN", "UI_ST").Replace("\\n", "\n"));
        }
        else
            GoFunc();
    }
    
    /// <summary>
    /// Runs the inventory check first, then GoGame.
    /// </summary>
    public void OnClickRestartWave()
    {
        InvenCheck(GoGame);
    }

    /// <summary>
    /// Sets the town view to open on WAVE before calling C2S_ExitRewardMode with false.
    /// </summary>
    public void OnClickGoTown()
    {
        GlobalData.Instance.m_eShowTownView = GlobalData.eStartShowTownView.WAVE;

        UIStateMachine.StaticUIMachine.Loading.gameObject.SetActive(true);
        ArdorServerCaller.Instance.C2S_ExitRewardMode(false);
    }

    /// <summary>
    /// Close-only popup reporting that the act cannot start for lack of mana.
    /// </summary>
    private void PopupManaWarning()
    {
        CommonPopUp.PopupSet popupSet = new CommonPopUp.PopupSet();
        popupSet.NullSet();
        popupSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");
        popupSet.TitleText = LocalizeArdor.GetUIString("WORLDMAP_GOACT_FAIL", "UI_ST");

        UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popupSet,
            LocalizeArdor.GetUIString("WORLDMAP_GOACT_FAILINFO_MANA", "UI_ST"));
    }

}
