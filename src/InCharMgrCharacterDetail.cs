/*
 * Fills a character detail popup with active skill text, passive buff descriptions and equipment
 * buff options for two panels, one for the user's current level and one for the next. Awake
 * registers CharacterInfoSet in the deleCall table so ShowWindow can dispatch to it by type.
 * CharacterInfoSet narrows the UI viewport, picks the skill rows for both levels and calls
 * TotalOptionSet once per panel. TotalOptionSet builds a list of text lines and writes them into a
 * pool of option rows that grows on demand and is reused on later calls. ExitFunc undoes the
 * viewport change, removes the popup from the UI path, hides it and then runs the close callback
 * passed in at open time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ZenriMex;
using ProtoData;
using System.Text;

public class InCharMgrCharacterDetail : GUIPopupWindow
{
    /// <summary>
    /// One pooled option row: its root object, its text label and the background sprite used for
    /// alternating stripes.
    /// </summary>
    public struct OptionItemInfo
    {
        public GameObject Parent;
        public UILabel Info;
        public UISprite Back;
    }

    /// <summary>
    /// Widgets for one panel. The struct is passed to TotalOptionSet by value, so only the
    /// TotalOptions list, being a shared reference, keeps the rows added there between calls.
    /// </summary>
    [Serializable]
    public struct UserLevelSet
    {
        public UISprite[] SkillIcon;
        public UILabel SkillName;
        public UILabel SkillInfo_1;
        public UILabel SkillInfo_2;
        public UILabel SkillInfo_3;
        public UIGrid parentGrid;
        /// <summary>
        /// Created in code before first use rather than serialized; holds the reusable option rows
        /// for this panel.
        /// </summary>
        [HideInInspector]
        public List<OptionItemInfo> TotalOptions;
    }

    [HideInInspector]
    public Container_CharMgr     charMgr;

    public UserLevelSet CharacterInfo;
    public UserLevelSet CharacterInfoNext;
    /// <summary>
    /// Corners handed to Container_CharMgr to shrink its viewport camera while the popup is open.
    /// </summary>
    public Transform ViewPortTopLeft;
    public Transform ViewPortBottomRight;
    /// <summary>
    /// Prefab cloned under parentGrid when a panel needs more option rows than it has pooled.
    /// </summary>
    public GameObject   OptionItem;
    public UILabel GuildText;
    public UILabel UserInfoText;
    public UIButton CloseBtn;
    public UIWidget BackGround;
    /// <summary>
    /// Callback taken from arg2 of CharacterInfoSet and run last in ExitFunc, after the popup is
    /// hidden.
    /// </summary>
    Action m_closeFunc;

    /// <summary>
    /// Child tweeners, looked up on first use by TweenEnable or TweenPlay and then cached.
    /// </summary>
    UITweener[] m_tweener;

    //======================================================================
    protected override void Awake()
    {
        // Registers CharacterInfoSet under its popup type so the deleCall dispatch in ShowWindow
        // reaches it; the popup is then moved under the common popup root before the base Awake
        // runs.
        deleCall[(int)UIStateMachine.eCallPopupFuncType.InCharacterDetail_CharacterInfoSet] = CharacterInfoSet;

        if (UIStateMachine.StaticUIMachine != null)
        {
            UIStateMachine.StaticUIMachine.MoveToContentsRoot(UIStateMachine.StaticUIMachine.rootPopupCommon.transform, transform);
        }

        base.Awake();
    }

    public override void ShowWindow(int type, object arg1 = null, object arg2 = null, object arg3 = null, float localPositionZ = 0)
    {
        base.ShowWindow();
        // Forwards the three arguments to the handler registered for type; localPositionZ is not
        // passed on.
        deleCall[type](arg1, arg2, arg3);
    }

    //======================================================================
    public void CharacterInfoSet(object arg1 = null, object arg2 = null, object arg3 = null)
    {
        // arg1 must be a boxed ulong character ID and arg2 an Action or null, or these casts
        // throw. An ID of 0 leaves both panels untouched but still registers the popup and plays
        // its tweens.
        ulong CharacterID = (ulong)arg1;
        m_closeFunc = (Action)arg2;

        if (charMgr == null)
        {
            // Falls back to the Container_CharMgr on the object at the top of the UI stack when
            // none was assigned.
            charMgr = UIStateMachine.StackPeek().GetComponent<Container_CharMgr>();
        }

        gameObject.SetActive(true);
        // Set replaces any earlier handlers, so reopening the popup does not stack ExitFunc calls.
        EventDelegate.Set(CloseBtn.onClick, ExitFunc);

        // The lists must exist before TotalOptionSet receives a copy of each struct, because
        // creating them inside that method would only change the copy.
        if (CharacterInfo.TotalOptions == null)
        {
            CharacterInfo.TotalOptions = new List<OptionItemInfo>();
        }
        if (CharacterInfoNext.TotalOptions == null)
        {
            CharacterInfoNext.TotalOptions = new List<OptionItemInfo>();
        }

        if (charMgr != null)
        {
            // Restricts the character manager's view camera to the area between the two corners;
            // ExitFunc restores it with SetViewPortCam.
            charMgr.SetViewPortCamNone(true, ViewPortTopLeft, ViewPortBottomRight, 0.3f);
        }

        //======================================================================
        if (UIStateMachine.StaticUIMachine != null)
        {
            BackGround.SetAnchor(UIStateMachine.StaticUIMachine.TownUI.root.transform);
        }

        // With no client mode both panels are cleared and their grids hidden, and the method
        // returns before the popup is added to the UI path or its tweens start.
        if (ZenriMexMgr.ModeID == ClientMode.None)
        {
            GuildText.text = string.Empty;
            UserInfoText.text = string.Empty;
            TotalOptionSet(CharacterInfo, null);
            TotalOptionSet(CharacterInfoNext, null, null, null, true);
            return;
        }
        else
        {
            if (CharacterID > 0)
            {
                // FindLast picks, in list order, the last skill entry whose open level the user
                // has reached; the Next variants allow one level more. With open levels 1, 5 and
                // 10 and user level 9, the current panel gets the level 5 entry and the next panel
                // the level 10 entry.
                User user = ZenriMexMgr.MyUser;
                Character Charcter = ZenriMexMgr.MyUser.GetCharacter(CharacterID);
                List<PCASKillProtoInfo> AccSkillList = PCASkillProto.GetInfoList((byte)Charcter.KindID);
                List<PCPSKillProtoInfo> PassiveSKillList = PCPSkillProto.GetInfoList((byte)Charcter.KindID);
                // 스킬 레벨을 고려하여 계산하여 한다.

                PCASKillProtoInfo CharAccSkill = AccSkillList.FindLast(x => x.m_OepnLevel <= user.Level);
                PCPSKillProtoInfo CharPassiveSkill = PassiveSKillList.FindLast(x => x.m_OepnLevel <= user.Level);
                PCASKillProtoInfo CharAccSkillNext = AccSkillList.FindLast(x => x.m_OepnLevel <= user.Level + 1);
                PCPSKillProtoInfo CharPassiveSkillNext = PassiveSKillList.FindLast(x => x.m_OepnLevel <= user.Level + 1);
                GuildText.text = string.Empty;
                UserInfoText.text = string.Concat("Lv. ", user.Level, " ", user.Name);
                TotalOptionSet(CharacterInfo, Charcter, CharAccSkill, CharPassiveSkill);
                TotalOptionSet(CharacterInfoNext, Charcter, CharAccSkillNext, CharPassiveSkillNext, true);

            }
        }
        // Registers ExitFunc as the back action for this popup; ExitFunc removes the path entry
        // again.
        UIStateMachine.StaticUIMachine.AddPath(gameObject, new Action[] { ExitFunc });
        TweenPlay();
    }
    //======================================================================

    void TotalOptionSet(UserLevelSet InfoSet, Character Character = null, PCASKillProtoInfo PCAInfo = null, PCPSKillProtoInfo PCPInfo = null, bool nextInfo = false )
    {
        // Each call first hides all class icons and clears the four texts, so content from an
        // earlier call does not remain.
        for (byte i = 0; i < InfoSet.SkillIcon.Length; ++i)
        {
            NGUITools.SetActive(InfoSet.SkillIcon[i].gameObject, false);
        }
        InfoSet.SkillName.text = string.Empty;
        InfoSet.SkillInfo_1.text = string.Empty;
        InfoSet.SkillInfo_2.text = string.Empty;
        InfoSet.SkillInfo_3.text = string.Empty;

        if (Character == null)
        {
            // A null character hides the whole option grid and skips every lookup below.
            InfoSet.parentGrid.gameObject.SetActive(false);
            return;
        }

        List<string> TotalOption = new List<string>();
        // Icons are indexed by KindID - 1, so kind 1 shows SkillIcon[0]; the array needs one entry
        // per kind.
        NGUITools.SetActive(InfoSet.SkillIcon[(int)Character.KindID - 1].gameObject, true);

        if (PCAInfo != null)
        {
            SkillProtoInfo TargetSkill = SummonsSkillProto.GetInfo(PCAInfo.m_SkillID);
            SummonsBFSKillInfo TagetBufInfo = SummonsBFSkillProto.GetBFSkillInfo(PCAInfo.m_BufID1);
            SummonsBFSKillInfo TagetBufInfo2 = SummonsBFSkillProto.GetBFSkillInfo(PCAInfo.m_BufID2);

            if (TargetSkill != null)
            {
                float skillCoolTime = 0;
                //현재 레벨을 가져와서 계산한다.
                List<PCASKillProtoInfo> AccSkillList = PCASkillProto.GetInfoList( (byte)Character.KindID );

                // Finds the cooldown for the user's current level, whatever nextInfo is: the first
                // entry above the level yields its predecessor's cooldown, an exact match its own,
                // and past the end the last entry is used. With open levels 1, 5 and 10, level 7
                // takes the level 5 entry and level 12 the level 10 one; Math.Max keeps index 0 if
                // even the first entry is above the level.
                for (int i = 0; i < AccSkillList.Count; ++i)
                {
                    if( AccSkillList[i].m_OepnLevel > ZenriMexMgr.MyUser.Level )
                    {
                        skillCoolTime = (float)(AccSkillList[Math.Max(i - 1, 0)].m_CoolTime / 1000.0f);
                        break;
                    }
                    else if( AccSkillList[i].m_OepnLevel == ZenriMexMgr.MyUser.Level )
                    {
                        skillCoolTime = (float)(AccSkillList[i].m_CoolTime / 1000.0f);
                        break;
                    }
                    else if( i == AccSkillList.Count - 1 )
                    {
                        skillCoolTime = (float)(AccSkillList[i].m_CoolTime / 1000.0f);
                    }
                }

                StringBuilder sb = new StringBuilder();
                // m_Desc is a format string whose {0} takes the cooldown, m_CoolTime divided by
                // 1000 with one decimal, so 2500 gives 2.5; literal \n sequences are then
                // flattened to spaces.
                sb.AppendFormat(TargetSkill.m_Desc, string.Format("{0:n1}", skillCoolTime));
                // This Lv. text is replaced in the passive loop whenever LevelRangeList holds a
                // non-null entry.
                InfoSet.SkillName.text = string.Concat("Lv.", ZenriMexMgr.MyUser.Level);
                InfoSet.SkillInfo_1.text = sb.ToString().Replace("\\n", " ");
            }
            else
            {
                InfoSet.SkillName.text = string.Empty;
                InfoSet.SkillInfo_1.text = string.Empty;
            }
        }
        //
        //  패시브 스킬.
        User user = ZenriMexMgr.MyUser;
        // Collects every passive entry already open, or open by the next level when nextInfo is
        // set, so all buffs gained so far are listed and not just the newest.
        List<PCPSKillProtoInfo> PassiveSkillList = PCPSkillProto.GetInfoList((byte)Character.KindID);
        List<PCPSKillProtoInfo> LevelRangeList = null;
        // 스킬 레벨을 고려하여 계산하여 한다.
        if (!nextInfo)
        {
            LevelRangeList = PassiveSkillList.FindAll(x => x.m_OepnLevel <= user.Level);
        }
        else
        {
            LevelRangeList = PassiveSkillList.FindAll(x => x.m_OepnLevel <= user.Level + 1);
        }


        // 레벨별 모든 옵션 출력.
        for (byte i = 0; i < LevelRangeList.Count; ++i )
        {
            PCPSKillProtoInfo PassiveSkill = LevelRangeList[i];

            if (PassiveSkill != null)
                {
                    SummonsBFSKillInfo TagetPassiveBuffInfo = SummonsBFSkillProto.GetBFSkillInfo(PassiveSkill.m_BufID1);
                    SummonsBFSKillInfo TagetPassiveBuffInfo2 = SummonsBFSkillProto.GetBFSkillInfo(PassiveSkill.m_BufID2);
                    SummonsBFSKillInfo TagetPassiveBuffInfo3 = SummonsBFSkillProto.GetBFSkillInfo(PassiveSkill.m_BufID3);

                    // In the next panel, buffs from an entry that opens exactly at level + 1 are
                    // wrapped in the NGUI colour tag [FFFF00]...[-] to mark what the next level
                    // adds; the rest stay plain. Each entry adds up to three lines, one per
                    // non-null buff record.
                    if ( nextInfo && PassiveSkill.m_OepnLevel == user.Level + 1 )
                    {
                        if (TagetPassiveBuffInfo != null)
                        {
                            TotalOption.Add("[FFFF00]" + SkillBuffSTProto.GetBuffDesc(TagetPassiveBuffInfo.ID) + "[-]");
                        }
                        if (TagetPassiveBuffInfo2 != null)
                        {
                            TotalOption.Add("[FFFF00]" + SkillBuffSTProto.GetBuffDesc(TagetPassiveBuffInfo2.ID) + "[-]");
                        }
                        if (TagetPassiveBuffInfo3 != null)
                        {
                            TotalOption.Add("[FFFF00]" + SkillBuffSTProto.GetBuffDesc(TagetPassiveBuffInfo3.ID) + "[-]");
                        }

                    }
                    else
                    {
                        if (TagetPassiveBuffInfo != null)
                        {
                            TotalOption.Add(SkillBuffSTProto.GetBuffDesc(TagetPassiveBuffInfo.ID));
                        }
                        if (TagetPassiveBuffInfo2 != null)
                        {
                            TotalOption.Add(SkillBuffSTProto.GetBuffDesc(TagetPassiveBuffInfo2.ID));
                        }

                        if( TagetPassiveBuffInfo3 != null )
                        {
                            TotalOption.Add(SkillBuffSTProto.GetBuffDesc(TagetPassiveBuffInfo3.ID));
                        }
                        
                    }
                    // Ends holding the open level of the last non-null entry in LevelRangeList.
                    InfoSet.SkillName.text = string.Concat("Lv.", PassiveSkill.m_OepnLevel);
                }
        }
        //
        //  장비 옵션
        for (byte i = 0; i < ZenriMexMgr.MyUser.CommonItems.Length; ++i)
        {
            // Each equipped common item adds up to two green-tagged lines from its m_OptionVl2 and
            // m_OptionVl3 buff IDs; empty slots are skipped, and these lines are the same in both
            // panels.
            Item MyItem = ZenriMexMgr.MyUser.CommonItems[i];
            if (MyItem != null)
            {
                ItemProtoInfo Info = ItemProto.GetItemInfo(MyItem.KindID);
                SummonsBFSKillInfo TagetBufInfo = SummonsBFSkillProto.GetBFSkillInfo(Info.m_OptionVl2);
                SummonsBFSKillInfo TagetBufInfo2 = SummonsBFSkillProto.GetBFSkillInfo(Info.m_OptionVl3);

                if (TagetBufInfo != null)
                    TotalOption.Add("[00FF00]" + SkillBuffSTProto.GetBuffDesc(TagetBufInfo.ID) + "[-]");
                if (TagetBufInfo2 != null)
                    TotalOption.Add("[00FF00]" + SkillBuffSTProto.GetBuffDesc(TagetBufInfo2.ID) + "[-]");
            }
        }
        InfoSet.parentGrid.gameObject.SetActive(true);

        // Reuses pooled rows by index and clones OptionItem only when the pool is shorter than the
        // list, so the pool grows to the largest count ever shown. Odd rows show their background
        // sprite and even rows hide it, giving alternating stripes.
        for (byte i = 0; i < TotalOption.Count; ++i)
        {
            if (InfoSet.TotalOptions.Count <= i)
            {
                GameObject temp = NGUITools.AddChild(InfoSet.parentGrid.gameObject, OptionItem);
                OptionItemInfo Create = new OptionItemInfo();
                Create.Parent = temp;
                Create.Info = temp.GetComponentInChildren<UILabel>();
                Create.Back = temp.GetComponentInChildren<UISprite>();
                InfoSet.TotalOptions.Add(Create);
            }
            OptionItemInfo temp1 = InfoSet.TotalOptions[i];
            temp1.Parent.SetActive(true);
            if (i % 2 == 0)
            {
                OptionItemInfo temp2 = InfoSet.TotalOptions[i];
                temp2.Back.gameObject.SetActive(false);
            }
            else
            {
                OptionItemInfo temp2 = InfoSet.TotalOptions[i];
                temp2.Back.gameObject.SetActive(true);
            }
            OptionItemInfo temp3 = InfoSet.TotalOptions[i];
            temp3.Info.text = TotalOption[i];
        }

        // Surplus pooled rows left from a longer earlier list are deactivated rather than
        // destroyed.
        if (InfoSet.TotalOptions.Count >= TotalOption.Count)
        {
            for (int i = TotalOption.Count; i < InfoSet.TotalOptions.Count; ++i)
            {
                InfoSet.TotalOptions[i].Parent.SetActive(false);
            }
        }
        // Re-lays the grid after rows were shown, hidden or added.
        InfoSet.parentGrid.Reposition();
    }

    void ExitFunc()
    {
        // Tweens are rewound first so the next TweenPlay starts from the beginning; then the full
        // viewport is restored, the path entry removed and the popup hidden, and m_closeFunc runs
        // only after all of that.
        TweenEnable();
        if (charMgr != null )
        {
            charMgr.SetViewPortCam( true, null, null);
        }
        UIStateMachine.StaticUIMachine.RemovePath(gameObject);
        HideWindow();

        if (m_closeFunc != null)
        {
            m_closeFunc();
        }
    }
    void TweenEnable()
    {
        // Rewinds every child tweener to its start; the cached array is shared with TweenPlay.
        if (m_tweener == null)
        {
            m_tweener = GetComponentsInChildren<UITweener>();
        }
        for (byte i = 0; i < m_tweener.Length; ++i)
        {
            m_tweener[i].ResetToBeginning();
        }
    }
    void TweenPlay()
    {
        // Plays each cached child tweener forward, the opening animation started at the end of
        // CharacterInfoSet.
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
