/*
 * Runs a popup that puts a chosen summon into one of five slots of the current deck, or swaps it
 * with the summon already in that slot. SetSummonEquip is reached through ShowWindow's handler
 * table. It fills the slot icons from the main deck or the PVP deck, picks the first empty slot
 * and draws the summon's level and reinforcement info. Each DeckSlotSelect call points EquipFunc
 * at the equip or swap request, refreshes both skill panels and previews the stat change in
 * ValueStateUpdtae. OK runs a client-side check and then either shows an error popup or sends the
 * request and closes.
 */
using System;
using System.Text;
using System.Collections.Generic;
using ZenriMex;

public class InCharMgrSumEquip : GUIPopupWindow
{
	/// <summary>
	/// The deck slot now chosen, 0 to 4. It is -1 from the start of SetSummonEquip until its first
	/// DeckSlotSelect call.
	/// </summary>
	public int SelectDeckIdx
	{
		get { return m_nSelectDeckIdx; }
	}

    /// <summary>
    /// Widgets for one skill panel. SkillInfoSet fills one for the summon in the selected slot and
    /// one for the summon being placed.
    /// </summary>
    [Serializable]
    public struct SkillInfo
    {
        public UIButton m_SkillBtn;
        public UISprite m_ActiveIcon;
        public UILabel m_ActiveLv;
        public UILabel m_ActiveDesc;

        /// <summary>
        /// SkillInfoSet shows index 0 when the summon has no leader skill info and index 1 when it
        /// has.
        /// </summary>
        public UISprite[] m_LeaderIcon;
        public UILabel m_LeaderDesc;

        /// <summary>
        /// Indexed by the proto Type minus one and shown only for types up to Tanker. m_StyleIcon
        /// is indexed by CriChance minus one.
        /// </summary>
        public UISprite[] m_ClassIcon;
        public UISprite[] m_StyleIcon;
        /// <summary>
        /// As SkillInfoSet maps them: 0 Earth, 1 Dark, 2 Light, 3 Fire, 4 Water, 5 Wind.
        /// </summary>
        public UISprite[] m_TypeIcon;

        /// <summary>
        /// One icon per gem slot, filled from summon.GemStoneSlot at the same index.
        /// </summary>
        public InJeewlShortIcon[] m_JewelIcon;
    }

    /// <summary>
    /// Taken from the top of the UI stack in SetSummonEquip when unset. Its viewport camera is
    /// turned off while this popup is open.
    /// </summary>
    [UnityEngine.HideInInspector]
    public Container_CharMgr charMgr = null;

    /// <summary>
    /// Backdrop that is shown while a skill or attribute sub-popup is open. PopupClose hides it.
    /// </summary>
    public UISprite m_PopupBack;
    public InRightSkillInfo m_SkillInfo;
    public InRightAttributeInfo m_Attribute;

	public InDetailSummonCycle	m_Cycle;
	public UILabel				m_Namelbl;
	public UISlider				m_LvSlider;
	public UILabel				m_Lvlbl;
	public UISlider				m_ReinSlider;
	public UISprite				m_ReinBack;
	
	/// <summary>
	/// Labels for one stat row. NormalT holds the current value, and UpText or DwText holds the gap
	/// the preview would make.
	/// </summary>
	[Serializable]
	public struct ValueState
	{
		public UILabel	TitleT;
        public UILabel	NormalT;
        public UILabel	UpText;
        public UILabel	DwText;
	}

	/// <summary>
	/// ValueStateUpdtae fills the ATK, DEF, HP and LUC rows with whole numbers. PowerfulState and
	/// ToughState get the DPS and defense points.
	/// </summary>
	public ValueState	ATKState;
	public ValueState	DEFState;
	public ValueState	HPState;
	public ValueState	LUCState;
	public ValueState	PowerfulState;
	public ValueState	ToughState;
	
	/// <summary>
	/// EquipAndSwapAnimPlay sets this to loop and starts it only when it is idle.
	/// </summary>
	public UnityEngine.Animation	CurSummonAnim;
	/// <summary>
	/// One preview icon per slot. Only the selected slot's icon is active, and it shows
	/// m_sumTarget.
	/// </summary>
	public TownInvenSummonIcon[]	CurSummonIcons;
	/// <summary>
	/// Deck slot buttons. Their click handler is DeckSlotSelect with the slot index.
	/// </summary>
	public TownInvenSummonIcon[]	SummonIcons;
	/// <summary>
	/// Filled in SetSummonEquip from the Animation components of SummonIcons.
	/// </summary>
	UnityEngine.Animation[]	SummonIconAnims;

    /// <summary>
    /// CurSummonInfo describes the summon in the selected slot and is left blank for an empty slot.
    /// NowSummonInfo describes m_sumTarget.
    /// </summary>
    public SkillInfo CurSummonInfo;
    public SkillInfo NowSummonInfo;

    delegate void VoidFunc();
	/// <summary>
	/// DeckSlotSelect sets EquipFunc to NoticeEquipFunc for an empty slot or NoticeSwapFunc for a
	/// filled one. OK runs it through EquipBtnFunc.
	/// </summary>
	VoidFunc EquipFunc	= null;
	VoidFunc SwapFunc	= null;

    public UIButton CancelBtn;
    public UIButton OkBtn;
	public UILabel	OkText;

    /// <summary>
    /// m_sumTarget is the summon being placed. m_curTarget is the summon in the selected slot, or
    /// null when that slot is empty.
    /// </summary>
    private ZenriMex.Summons m_sumTarget;
    private ZenriMex.Summons m_curTarget;
    private int m_nSelectDeckIdx;
    /// <summary>
    /// Reset with NullSet before each check, then filled only when the check fails.
    /// </summary>
    private CommonPopUp.PopupSet popUpSet = new CommonPopUp.PopupSet();    // 서버에서 에러가 올 경우 팝업용.

    /// <summary>
    /// Spawned 0.2 in front of the selected slot's icon on the z axis each time a new slot is
    /// chosen.
    /// </summary>
    public UnityEngine.GameObject   Select_Effect;

	/// <summary>
	/// Scratch buffers that SkillInfoSet clears. ActiveInfo adds to the damage and heal lists, and
	/// ActiveDesc reads them together with m_Shape.
	/// </summary>
	int[]			m_code	= new int[3];
	string[]		m_Shape	= new string[3];
	List<int>		m_Damege	= new List<int>();
	List<int>		m_Heal		= new List<int>();

    /// <summary>
    /// Registers SetSummonEquip as handler 60, so ShowWindow(60, summon) opens this popup. The
    /// window is also moved under the common popup root before the base Awake runs.
    /// </summary>
    protected void Awake()
    {
        deleCall[60] = SetSummonEquip;

        if (UIStateMachine.StaticUIMachine != null)
        {
            UIStateMachine.StaticUIMachine.MoveToContentsRoot(UIStateMachine.StaticUIMachine.rootPopupCommon.transform, this.transform);
        }

        base.Awake();
    }

    /// <summary>
    /// The base window is shown with no arguments first, then the handler stored under type gets
    /// the three arguments.
    /// </summary>
    public override void ShowWindow(int type, object arg1 = null, object arg2 = null, object arg3 = null, float localPositionZ = 0)
    {
        base.ShowWindow(null, null);
        deleCall[type](arg1, arg2, arg3);
    }

    /// <summary>
    /// arg1 is cast to Summons, so any other object type throws an InvalidCastException. OK and
    /// Cancel are rebound on every call, which replaces any earlier handlers.
    /// </summary>
    public void SetSummonEquip(object arg1 = null, object arg2 = null, object arg3 = null)
    {
        Summons sum = (Summons)arg1;
        if (UIStateMachine.StackPeek() != null && charMgr == null)
        {
            charMgr = UIStateMachine.StackPeek().GetComponent<Container_CharMgr>();
        }

        if (charMgr != null)
        {
            charMgr.SetViewPortCam(false);
        }

        NGUITools.SetActive(this.gameObject, true);
        UIStateMachine.StaticUIMachine.AddPath(this.gameObject, CloseFunc);
        EventDelegate.Set(OkBtn.onClick, EquipBtnFunc);
        EventDelegate.Set(CancelBtn.onClick, CloseFunc);

        m_SkillInfo.CloseFunc();
        m_Attribute.CloseFunc();

        m_sumTarget = sum;
        m_curTarget = null;
        // The character screen uses the main deck and every other state uses the PVP deck.
        // ValueStateUpdtae makes the same choice.
        var nowDeck = (UIStateMachine.StaticUIMachine.NowUIStateKey == eUIState.TW_Character) ? ZenriMexMgr.MyUser.MainDeck : ZenriMexMgr.MyUser.PVPDeck;
        SummonIconAnims = new UnityEngine.Animation[5];
        for (byte i = 0; i < 5; i++)
        {
            SummonIcons[i].SummonIconSet(nowDeck.GetSummons(i), i);
            SummonIcons[i].clickFunc = DeckSlotSelect;
            SummonIconAnims[i] = SummonIcons[i].GetComponent<UnityEngine.Animation>();
        }

        // Scans from slot 4 down to 0 and keeps the last empty slot it meets, which is the lowest
        // one. With slots 1 and 3 empty, blank becomes 3 and then 1. If all five are full, slot 4
        // is chosen.
        int blank = 4;
        for (int j = 4; j > -1; j--)
        {
            if (nowDeck.GetSummons((byte)j) == null)
            {
                blank = j;
            }
        }
        
        // Hides every preview icon. EquipAndSwapAnimPlay later shows only the selected one.
        for (byte i = 0; i < 5; i++)
        {
            CurSummonIcons[i].SummonIconSet(null, i);
            NGUITools.SetActive(CurSummonIcons[i].gameObject, false);
        }

        // Setting -1 makes the next DeckSlotSelect treat the slot as a fresh choice rather than a
        // second tap, so it sets up the button instead of sending a request.
        m_nSelectDeckIdx = -1;
        DeckSlotSelect(blank);
        LeftInfoFunc(sum);

        ValueStateUpdtae();
    }

    /// <summary>
    /// A first tap on a slot selects it, sets the OK label and request, and refreshes the panels
    /// and preview. Tapping the selected slot again sends the request directly. That only happens
    /// once the tutorial is past EndTutorialNo or at step 5.
    /// </summary>
    void DeckSlotSelect(int idx)
    {
        // Hides the previous slot's highlight. This is skipped while the index is still -1.
        if (m_nSelectDeckIdx > -1)
        {
            NGUITools.SetActive(SummonIcons[m_nSelectDeckIdx].select.gameObject, false);
        }
        m_curTarget = null;

        SummonIconAnims[idx].PlayQueued("SelectPositionNavi", UnityEngine.QueueMode.PlayNow);
        NGUITools.SetActive(SummonIcons[idx].select.gameObject, true);
        // An empty slot leads to an equip. A filled slot leads to a swap, and m_curTarget is set
        // to the summon in it.
        if (SummonIcons[idx].summon == null)
        {
            // A second tap returns here, before the selection, effect, animation and preview are
            // redone.
            if (m_nSelectDeckIdx == idx)
            {
                if (MyQuestMgr.Instance.NowTutorialNo > MyQuestMgr.Instance.EndTutorialNo || MyQuestMgr.Instance.NowTutorialNo == 5)
                {
                    NoticeEquipFunc();
                }
                return;
            }

            OkText.text = LocalizeArdor.GetUIString("BUTTON_EQUIP", "UI_ST");
            EquipFunc = NoticeEquipFunc;
            SkillStateUpdate(m_sumTarget);
        }
        else
        {
            if (m_nSelectDeckIdx == idx)
            {
                if (MyQuestMgr.Instance.NowTutorialNo > MyQuestMgr.Instance.EndTutorialNo || MyQuestMgr.Instance.NowTutorialNo == 5)
                {
                    NoticeSwapFunc();
                }
                return;
            }

            OkText.text = LocalizeArdor.GetUIString("BUTTOM_SWAP", "UI_ST");
            EquipFunc = NoticeSwapFunc;
            m_curTarget = SummonIcons[idx].summon;
            SkillStateUpdate(m_sumTarget, SummonIcons[idx].summon);
        }

        // Stored only after the branches above, so the second-tap checks compare against the
        // previous selection.
        m_nSelectDeckIdx = idx;
        UnityEngine.Object.Instantiate(Select_Effect, SummonIcons[m_nSelectDeckIdx].transform.position - new UnityEngine.Vector3(0f, 0f, 0.2f), Select_Effect.transform.rotation);
        EquipAndSwapAnimPlay();

        ValueStateUpdtae();
    }

    void UserValueSet()
    { }

	/// <summary>
	/// Clears every widget in the panel and the shared scratch buffers. When a summon is given, it
	/// fills the active skill, leader skill, element, class, style and gem icons from proto data.
	/// _info is a struct copy, but its fields refer to the same widgets, so the changes show on
	/// screen.
	/// </summary>
	void SkillInfoSet(SkillInfo _info, ZenriMex.Summons summon = null)
    {
        _info.m_ActiveIcon.atlas = null;
        _info.m_ActiveLv.text = string.Empty;
        _info.m_ActiveDesc.text = string.Empty;
        NGUITools.SetActive(_info.m_SkillBtn.gameObject, false);

        for (byte i = 0; i < _info.m_LeaderIcon.Length; i++)
        {
            NGUITools.SetActive(_info.m_LeaderIcon[i].gameObject, false);
        }
        _info.m_LeaderDesc.text = string.Empty;

        for (byte i = 0; i < _info.m_ClassIcon.Length; i++)
        {
            NGUITools.SetActive(_info.m_ClassIcon[i].gameObject, false);
        }

        for (byte i = 0; i < _info.m_StyleIcon.Length; i++)
        {
            NGUITools.SetActive(_info.m_StyleIcon[i].gameObject, false);
        }

        for (byte i = 0; i < _info.m_TypeIcon.Length; i++)
        {
            NGUITools.SetActive(_info.m_TypeIcon[i].gameObject, false);
        }

        for (int i = 0; i < m_code.Length; i++)
        {
            m_code[i] = 0;
        }

        for (int i = 0; i < m_Shape.Length; i++)
        {
            m_Shape[i] = string.Empty;
        }

        for (byte i = 0; i < _info.m_JewelIcon.Length; i++)
        {
            _info.m_JewelIcon[i].Init();
        }

        m_Damege.Clear();
        m_Heal.Clear();

        // A null summon stops here and leaves the panel blank, which is how an empty slot is
        // shown.
        if (summon == null)
        {
            return;
        }
        StringBuilder sb = new StringBuilder();

        sb.Length = 0;
        var sumInfo = ProtoData.SummonsProto.GetSummonsInfo(summon.KindID);
        var skillInfo = ProtoData.SummonsSkillUpProto.GetInfo(summon.KindID, summon.skillLevel);
        var leaderInfo = ProtoData.SummonsBFSkillProto.GetBFSkillInfo(summon.leaderSkill);

        if (skillInfo != null)
        {
			string _icon = string.Empty;
			string _desc = string.Empty;
			// The icon sprite is set through ref and the returned text is used as a format. Its
			// {0} gets the base cooldown in seconds with one decimal, so 2500 ms becomes 2.5.
			CommFunc.SkillIconNGUIData(summon.KindID, summon.skillLevel, ref _info.m_ActiveIcon, out _icon, out _desc);

			sb.AppendFormat(_desc, string.Format("{0:n1}", sumInfo.BaseSkillCool / 1000f));
            // Literal backslash-n pairs in the proto text become real line breaks.
            _info.m_ActiveDesc.text = sb.ToString().Replace("\\n", "\n");
            _info.m_ActiveLv.text = "Lv." + summon.skillLevel;
        }

		sb.Length = 0;
        if (leaderInfo != null)
        {
            _info.m_LeaderDesc.text = ProtoData.SummonsBFSkillProto.GetPassiveDesc(leaderInfo.Type, leaderInfo.TypeID, leaderInfo.OptionVlu1);
            NGUITools.SetActive(_info.m_LeaderIcon[1].gameObject, true);
        }
        else
        {
            _info.m_LeaderDesc.text = string.Empty;
            NGUITools.SetActive(_info.m_LeaderIcon[0].gameObject, true);
        }

        sb.Length = 0;
        if (sumInfo != null)
        {
            if (sumInfo.Element == (int)eSummonsElementType.Light)
            {
				NGUITools.SetActive(_info.m_TypeIcon[2].gameObject, true);
            }
			if (sumInfo.Element == (int)eSummonsElementType.Dark)
            {
				NGUITools.SetActive(_info.m_TypeIcon[1].gameObject, true);
            }
			if (sumInfo.Element == (int)eSummonsElementType.Earth)
            {
				NGUITools.SetActive(_info.m_TypeIcon[0].gameObject, true);
            }
			if (sumInfo.Element == (int)eSummonsElementType.Fire)
            {
				NGUITools.SetActive(_info.m_TypeIcon[3].gameObject, true);
            }
			if (sumInfo.Element == (int)eSummonsElementType.Water)
            {
				NGUITools.SetActive(_info.m_TypeIcon[4].gameObject, true);
            }
			if (sumInfo.Element == (int)eSummonsElementType.Wind)
            {
				NGUITools.SetActive(_info.m_TypeIcon[5].gameObject, true);
            }
        }

        // Type 1 maps to m_ClassIcon[0], and types above Tanker show no class icon. The style icon
        // index is CriChance minus one, so CriChance must be at least 1.
        if (sumInfo.Type <= (int)eSummonsClassType.Tanker)
        {
            NGUITools.SetActive(_info.m_ClassIcon[sumInfo.Type - 1].gameObject, true);
        }
		NGUITools.SetActive(_info.m_StyleIcon[sumInfo.CriChance - 1].gameObject, true);

        // summon is non-null here, so each gem icon gets GemStoneSlot[i]. GemStoneSlot needs at
        // least as many entries as m_JewelIcon.
        for (byte i = 0; i < _info.m_JewelIcon.Length; i++)
        {
            if (summon == null)
            { _info.m_JewelIcon[i].SetJewel(null); }
            else
            { _info.m_JewelIcon[i].SetJewel(summon.GemStoneSlot[i]); }
        }
    }

    /// <summary>
    /// The deck summon goes to CurSummonInfo, where null blanks it for an empty slot. The placed
    /// summon goes to NowSummonInfo.
    /// </summary>
    void SkillStateUpdate(ZenriMex.Summons targetSum, ZenriMex.Summons deckSum = null)
    {
        SkillInfoSet(CurSummonInfo, deckSum);
        SkillInfoSet(NowSummonInfo, targetSum);
    }

    /// <summary>
    /// Starts the looping animation when idle, then shows only the preview icon at the selected
    /// index, holding m_sumTarget with -1 as its slot argument.
    /// </summary>
    void EquipAndSwapAnimPlay()
    {
		if(false == CurSummonAnim.isPlaying) {
			CurSummonAnim[CurSummonAnim.clip.name].wrapMode = UnityEngine.WrapMode.Loop;
			CurSummonAnim.PlayQueued(CurSummonAnim.clip.name, UnityEngine.QueueMode.PlayNow);
		}
        
		for (byte i = 0; i < CurSummonIcons.Length; i++)
        {
            NGUITools.SetActive(CurSummonIcons[i].gameObject, false);
            if (i == m_nSelectDeckIdx)
            {
                CurSummonIcons[i].SummonIconSet(m_sumTarget, -1);
                NGUITools.SetActive(CurSummonIcons[i].gameObject, true);
            }
        }
    }

    /// <summary>
    /// Builds a trial deck for the main character from clones, so the real deck is left as it is.
    /// Every slot copies the current deck except the selected one. That slot keeps its summon if it
    /// has the same OID as m_sumTarget, and otherwise gets a clone of m_sumTarget. Stats from the
    /// trial deck are then compared with the user's current stats. With the index at -1 nothing is
    /// replaced, so no row shows a change.
    /// </summary>
    void ValueStateUpdtae()
    {
        var user = ZenriMexMgr.MyUser;
        var mainChar = user.MainCharacter;
        var mainDeck = (UIStateMachine.StaticUIMachine.NowUIStateKey == eUIState.TW_Character) ? user.MainDeck : user.PVPDeck;
        var newDeck = new SummonsDeck(mainChar.OID);

        // 새로운 소환수 등록
        var swapSum = m_sumTarget.Clone();
        for (byte i = 0; i < 5; i++)
        {
            var slot = mainDeck.GetSummons(i) != null ? mainDeck.GetSummons(i).Clone() : null;
            if (m_nSelectDeckIdx == i)
            {
                if (slot != null)
                {
                    if (m_sumTarget != null)
                    {
                        if (slot.OID != m_sumTarget.OID)
                        {
                            newDeck.EquipSummons(i, swapSum);
                        }
                        else
                        {
                            newDeck.EquipSummons(i, slot);
                        }
                    }
                    else if (slot != null)
                    {
                        newDeck.EquipSummons(i, slot);
                    }
                }
                else
                {
                    newDeck.EquipSummons(i, swapSum);
                }
            }
            else
            {
                if (slot != null)
                {
                    newDeck.EquipSummons(i, slot);
                }
            }
        }

        // PVE on the character screen and PVP otherwise, matching the deck chosen above.
        var userStat = user.ToCharacterStatInfo(UIStateMachine.StaticUIMachine.NowUIStateKey != eUIState.TW_Character ? eDeckType.PVP : eDeckType.PVE);
        var changeStat = user.GetCharacterStateForDeckInfo(mainChar.OID, newDeck, UIStateMachine.StaticUIMachine.NowUIStateKey != eUIState.TW_Character ? eDeckType.PVP : eDeckType.PVE);

        CompareValueSet(changeStat.m_DPSPoint, userStat.m_DPSPoint, PowerfulState);
        CompareValueSet(changeStat.m_DEFPoint, userStat.m_DEFPoint, ToughState);

        // The casts drop fractions, so these rows use the whole-number overload.
        CompareValueSet((int)(changeStat.m_ATK), (int)(userStat.m_ATK), ATKState);
        CompareValueSet((int)(changeStat.m_DEF), (int)(userStat.m_DEF), DEFState);
        CompareValueSet((int)(changeStat.m_HP), (int)(userStat.m_HP), HPState);
        CompareValueSet((int)(changeStat.m_LUC), (int)(userStat.m_LUC), LUCState);
    }

    /// <summary>
    /// Shows the current value in NormalT with two decimals. If the preview differs, the gap
    /// appears in UpText with "+" or DwText with "-", always as a positive size. For main 10.5 and
    /// compare 12, NormalT shows 10.50 and UpText shows +1.50. Equal values hide both.
    /// </summary>
    void CompareValueSet(float compare, float main, ValueState state)
    {
        NGUITools.SetActive(state.UpText.gameObject, false);
        NGUITools.SetActive(state.DwText.gameObject, false);
        NGUITools.SetActive(state.NormalT.gameObject, true);
        state.UpText.text = string.Empty;
        state.DwText.text = string.Empty;
        state.NormalT.text = string.Format("{0:n2}", main);

        if (compare > main)
        {
            NGUITools.SetActive(state.UpText.gameObject, true);
            state.UpText.text = "+" + string.Format("{0:n2}", compare - main);
        }
        else if (compare < main)
        {
            NGUITools.SetActive(state.DwText.gameObject, true);
            state.DwText.text = "-" + string.Format("{0:n2}", main - compare);
        }
    }

    /// <summary>
    /// Same as the float version with whole numbers. Main 1200 and compare 1150 show 1,200 in an
    /// English culture and -50.
    /// </summary>
    void CompareValueSet(int compare, int main, ValueState state)
    {
        NGUITools.SetActive(state.UpText.gameObject, false);
        NGUITools.SetActive(state.DwText.gameObject, false);
        NGUITools.SetActive(state.NormalT.gameObject, true);
        state.UpText.text = string.Empty;
        state.DwText.text = string.Empty;
        state.NormalT.text = string.Format("{0:n0}", main);

        if (compare > main)
        {
            NGUITools.SetActive(state.UpText.gameObject, true);
            state.UpText.text = "+" + (compare - main);
        }
        else if (compare < main)
        {
            NGUITools.SetActive(state.DwText.gameObject, true);
            state.DwText.text = "-" + (main - compare);
        }
    }

    /// <summary>
    /// Used by Cancel and by the UI path's back handling. It turns the viewport camera back on only
    /// on the character screen, then removes this window from the path and hides it.
    /// </summary>
    void CloseFunc()
    {
        if (charMgr != null && UIStateMachine.StaticUIMachine.NowUIStateKey == eUIState.TW_Character)
        {
            charMgr.SetViewPortCam(true);
        }
        UIStateMachine.StaticUIMachine.RemovePath(this.gameObject);
        HideWindow();
    }

    /// <summary>
    /// Runs whichever request DeckSlotSelect chose last, and does nothing while none is set.
    /// </summary>
    void EquipBtnFunc()
    {
        if (EquipFunc != null)
        {
            EquipFunc();
        }
    }

    /// <summary>
    /// Does nothing when ModeID is None. Otherwise it asks the user object whether m_sumTarget can
    /// go into the selected slot. A nonzero result picks the error text key
    /// POPUP_SUMPARTY_EQUIP_ERROR_ followed by the number, so 3 gives ..._ERROR_3. Zero sends the
    /// equip request, shows the loading overlay and closes.
    /// </summary>
    void NoticeEquipFunc()
    {
        if (ZenriMexMgr.ModeID == ClientMode.None)
        {
            return;
        }

        var user = ZenriMexMgr.MyUser;
        var mainChar = user.MainCharacter;
        var sum = m_sumTarget;
        popUpSet.NullSet();

        string _desc = string.Empty;
        // On the PVP setup screen the PVE check is replaced by a PVP check.
        byte result = user.IsEnableEquipSummons(sum.OID, mainChar.OID, (byte)m_nSelectDeckIdx, eDeckType.PVE);

        if (UIStateMachine.StaticUIMachine.NowUIStateKey == eUIState.TW_PVPSet)
        {
            result = user.IsEnableEquipSummons(sum.OID, mainChar.OID, (byte)m_nSelectDeckIdx, eDeckType.PVP);
        }

        if (result > 0)
        {
            // result 값에 따라 에러메세지 출력.
            popUpSet.TitleText = LocalizeArdor.GetUIString("POPUP_SUMPARTY_EQUIP_ERROR_T", "UI_ST");
            popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");

            var strBld = new StringBuilder();
            strBld.AppendFormat("POPUP_SUMPARTY_EQUIP_ERROR_{0}", result);
            UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popUpSet, LocalizeArdor.GetUIString(strBld.ToString(), "UI_ST").Replace("\\n", "\n"));
        }
        else
        {
            if (charMgr != null)
            {
                // Hands the chosen slot to the character manager's summon manager before the
                // request goes out.
                charMgr.SummonMgr.m_nSelectIdx = m_nSelectDeckIdx;
            }

            // This reads the state from TownUI. A request is sent only on the character or PVP
            // setup screen, but the loading overlay and close follow in every case.
            if (UIStateMachine.StaticUIMachine.TownUI.NowUIStateKey == eUIState.TW_Character)
            {
                ArdorServerCaller.Instance.C2S_EquipSummons(sum.OID, mainChar.OID, (byte)m_nSelectDeckIdx, eDeckType.PVE);
            }
            else if (UIStateMachine.StaticUIMachine.TownUI.NowUIStateKey == eUIState.TW_PVPSet)
            {
                ArdorServerCaller.Instance.C2S_EquipSummons(sum.OID, mainChar.OID, (byte)m_nSelectDeckIdx, eDeckType.PVP);
            }
            UIStateMachine.StaticUIMachine.Loading.gameObject.SetActive(true);
            CloseFunc();
        }
    }

    /// <summary>
    /// Follows the same flow as NoticeEquipFunc for a filled slot. Both the placed summon and the
    /// one in the slot go to the check and the request, and errors use POPUP_SUMPARTY_SWAP_ERROR_
    /// followed by the result.
    /// </summary>
    void NoticeSwapFunc()
    {
        if (ZenriMexMgr.ModeID == ClientMode.None)
        {
            return;
        }

        var user = ZenriMexMgr.MyUser;
        var mainChar = user.MainCharacter;
        var sum = m_sumTarget;
        
        var slot = SummonIcons[m_nSelectDeckIdx].summon;
        popUpSet.NullSet();

        string _desc = string.Empty;
        byte result = user.IsSwapSummons(sum.OID, slot.OID, mainChar.OID, (byte)m_nSelectDeckIdx, eDeckType.PVE);
        if (UIStateMachine.StaticUIMachine.NowUIStateKey == eUIState.TW_PVPSet)
        {
            result = user.IsSwapSummons(sum.OID, slot.OID, mainChar.OID, (byte)m_nSelectDeckIdx, eDeckType.PVP);
        }

        if (result > 0)
        {
            // result 값에 따라 에러메세지 출력.
            popUpSet.TitleText = LocalizeArdor.GetUIString("POPUP_SUMPARTY_SWAP_ERROR_T", "UI_ST");
            popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");

            var strBld = new StringBuilder();
            strBld.AppendFormat("POPUP_SUMPARTY_SWAP_ERROR_{0}", result);
            UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popUpSet, LocalizeArdor.GetUIString(strBld.ToString(), "UI_ST").Replace("\\n", "\n"));
        }
        else
        {
            if (charMgr != null)
            {
                charMgr.SummonMgr.m_nSelectIdx = m_nSelectDeckIdx;
            }

            // Every state other than the character screen sends the PVP swap.
            if (UIStateMachine.StaticUIMachine.NowUIStateKey == eUIState.TW_Character)
            {
                ArdorServerCaller.Instance.C2S_SwapSummons(sum.OID, slot.OID, mainChar.OID, (byte)m_nSelectDeckIdx, eDeckType.PVE);
            }
            else
            {
                ArdorServerCaller.Instance.C2S_SwapSummons(sum.OID, slot.OID, mainChar.OID, (byte)m_nSelectDeckIdx, eDeckType.PVP);
            }
            UIStateMachine.StaticUIMachine.Loading.gameObject.SetActive(true);
            CloseFunc();
        }
    }

    /// <summary>
    /// Looks up a skill's base description code and shape. An ST_Summon skill is described by the
    /// active skill of its transform at level 1 instead of by itself. Code 1 adds the skill's
    /// damage to m_Damege and code 2 adds it to m_Heal.
    /// </summary>
    void ActiveInfo(int activeID, out int code, out string shape)
    {
        code = 0;
        shape = string.Empty;
        string _desc = string.Empty;

        //ActiveID, 스킬 타입, 스킬 고유값
        var skillInfo = ProtoData.SummonsSkillProto.GetInfo(activeID);

        //변신이 있을 시 변신 스킬을 추가 기술함.
        if (skillInfo.m_Type == (int)eSkillType.ST_Summon)
        {
            // The first option value selects a boss skill at level 1. That skill's first active
            // skill is the one described.
            var sumSkillInfo = ProtoData.BossSkillProto.GetBossSkillInfo(skillInfo.m_optionValue[0], 1);
            var changeInfo = ProtoData.SummonsSkillProto.GetInfo(sumSkillInfo.m_ActiveSkill1);

            _desc = ProtoData.SummonsSkillProto.GetBaseDesc(Convert.ToInt16(changeInfo.m_Type), out code, out shape);

            short[] kdmi = new short[4];
            for (byte i = 0; i < kdmi.Length; i++)
            {
                kdmi[i] = changeInfo.m_optionValue[i];
                if (kdmi[i] == 0)
                {
                    kdmi[i] = -1;
                }
            }

            // Codes 3 and above add nothing to the lists.
            switch (code)
            {
                case 1:
                    {
                        m_Damege.Add(changeInfo.m_Damage);
                    }
                    break;
                case 2:
                    {
                        m_Heal.Add(changeInfo.m_Damage);
                    }
                    break;
                case 3:
                    break;
                default:
                    break;
            }
        }
        else
        {
            _desc = ProtoData.SummonsSkillProto.GetBaseDesc(Convert.ToInt16(skillInfo.m_Type), out code, out shape);

            short[] dmi = new short[4];
            for (byte i = 0; i < dmi.Length; i++)
            {
                dmi[i] = skillInfo.m_optionValue[i];
                if (dmi[i] == 0)
                {
                    dmi[i] = -1;
                }
            }

            switch (code)
            {
                case 1:
                    {
                        m_Damege.Add(skillInfo.m_Damage);
                    }
                    break;
                case 2:
                    {
                        m_Heal.Add(skillInfo.m_Damage);
                    }
                    break;
                case 3:
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Builds one line from the buffers. It gives the damage label, then the lowest and highest
    /// damage after sorting, then the heal range the same way, then the shape label and each
    /// non-empty shape followed by ", ". Damage 300, 120 and 200 sort to "120 ~ 300.", and a single
    /// value is shown alone. Sorting reorders the lists in place.
    /// </summary>
    string ActiveDesc()
    {
        StringBuilder sb = new StringBuilder();

        if (m_Damege.Count > 0)
        {
            sb.AppendFormat("{0} : ", LocalizeArdor.GetUIString("USER_VALUE_DAMAGE", "UI_ST"));
            if (m_Damege.Count > 1)
            {
                m_Damege.Sort((int x, int y) => x.CompareTo(y));
                sb.AppendFormat("{0} ~ {1}.", m_Damege[0], m_Damege[m_Damege.Count - 1]);
            }
            else
            {
                sb.AppendFormat("{0}.", m_Damege[0]);
            }
        }
        // Adds a space between sections, but only once the builder has text.
        if (!string.IsNullOrEmpty(sb.ToString()))
        { sb.Append(" "); }

        if (m_Heal.Count > 0)
        {
            sb.AppendFormat("{0} : ", LocalizeArdor.GetUIString("USER_VALUE_HEAL", "UI_ST"));
            if (m_Heal.Count > 1)
            {
                m_Heal.Sort((int x, int y) => x.CompareTo(y));
                sb.AppendFormat("{0} ~ {1},", m_Heal[0], m_Heal[m_Heal.Count - 1]);
            }
            else
            {
                sb.AppendFormat("{0}.", m_Heal[0]);
            }
        }
        if (!string.IsNullOrEmpty(sb.ToString()))
        { sb.Append(" "); }

        for (byte i = 0; i < m_Shape.Length; i++)
        {
            if (!string.IsNullOrEmpty(m_Shape[i]))
            {
                if (i == 0)
                {
                    sb.AppendFormat("{0} : ", LocalizeArdor.GetUIString("SKILL_SHAPE", "UI_ST"));
                }
                sb.AppendFormat("{0}, ", m_Shape[i]);
            }
        }

        return sb.ToString();
    }

	/// <summary>
	/// Resets the cycle display, name, level bar and reinforcement bar, then fills them from the
	/// summon. A null summon leaves everything reset. Reinforcement is counted in blocks of 15
	/// points.
	/// </summary>
	void LeftInfoFunc(ZenriMex.Summons summon = null)
	{	
		// Repeatrate
		m_Cycle.Init();
		m_Cycle.SetDecoAnim(0, 0, false);
		m_Cycle.SetCloseAnim(0, false);

		// Name
		m_Namelbl.text = string.Empty;
		// LvSlider
		m_LvSlider.value = 0f;
		// Lvlbl
		m_Lvlbl.text = string.Empty;
		// ReinSlider
		m_ReinSlider.value = 0f;
        m_ReinBack.color = new UnityEngine.Color(1f, 1f, 1f, 1f);

        if (summon == null)
		{
			return;
		}

		// ReinforcePoint 47 gives rank 3.
		int rank = Convert.ToInt32(summon.ReinforcePoint) / 15;
		int fullRank = summon.fullReinforce;
		
		m_Cycle.Init();
		m_Cycle.SetDecoAnim(rank, fullRank, false);
		if (summon.isFullReinforce)
		{
			m_Cycle.SetOnAnim(rank, true, true);
		}
		else
		{
			// When the points reach (Rank + maxReinforce + 2) * 15, the rank is shown as fullRank
			// with the full flag. For example, Rank 2 with maxReinforce 3 needs 105 points.
			int nxRank = (summon.Rank + summon.maxReinforce + 2) * 15;
			if (nxRank > summon.ReinforcePoint)
			{
				m_Cycle.SetOnAnim(rank, true);
			}
			else
			{
				rank = fullRank;
				m_Cycle.SetOnAnim(rank, true, true);
			}
		}
		// When fullRank is above 10, the close animation is capped at 10 until the rank reaches
		// 10.
		if (fullRank > 10)
		{
			if (rank < 10)
			{
				m_Cycle.SetCloseAnim(10, false);
			}
			else
			{
				m_Cycle.SetCloseAnim(fullRank, false);
			}
		}
		else
		{
			m_Cycle.SetCloseAnim(fullRank, false);
		}

		m_Cycle.SetRankAnim(summon.Rank, false);
		m_Cycle.SetStarAnim(summon.Rank, false);

		var summonsInfo = ProtoData.SummonsProto.GetSummonsInfo(summon.KindID);

		StringBuilder sb = new StringBuilder();

		sb.Length = 0;
		sb.AppendFormat("Lv.{0} {1}", summon.Level, summonsInfo.Name);
		m_Namelbl.text = sb.ToString();
		
		float nowExp = summon.Exp;
		float nowLvExp = ProtoData.UserLevelProto.GetLevelExp(summon.Level);
		float nextLvExp = ProtoData.UserLevelProto.GetLevelExp(summon.Level + 1);
		// Measures progress through the current level. Exp 150 with level marks 100 and 300 gives
		// 0.25 and the label 25%.
		float exp = (nowExp - nowLvExp) / (nextLvExp - nowLvExp);
		sb.Length = 0;
		sb.AppendFormat("{0}%", string.Format("{0:F0}", exp * 100));
		m_LvSlider.value = exp;
		m_Lvlbl.text = sb.ToString();
		
		float rExp = summon.ReinforcePoint;
		// Progress within the current 15-point block. Exactly 15 points would give remainder 0, so
		// the bar shows full instead. 20 points gives 5/15, about 0.33.
		float rank_1 = summon.ReinforcePoint % 15;
		if (rank_1 == 0 && (rExp / System.Convert.ToSingle(15f) == 1f))
		{
			rank_1 = System.Convert.ToSingle(15f);
		}
		float nextLvPoint = ((summon.ReinforcePoint / 15) + 1) * 15;
		float reinExp = rank_1 / Convert.ToSingle(15);
		// Once ReinforcePoint reaches fullReinforcePoint, the bar is shown full.
		if(summon.fullReinforcePoint > rExp) {
			m_ReinSlider.value = reinExp;
		} else {
			m_ReinSlider.value = 1f;
		}

		// At 150 points or more, which is ten blocks, the bar background turns red. Otherwise it
		// keeps the white set above.
		bool lastRank = ((summon.ReinforcePoint / 15) >= 10) ? true : false;
		if (lastRank == true)
		{
			m_ReinBack.color = UnityEngine.Color.red;
		}
	}

	/// <summary>
	/// Opens skill details for the summon in the selected slot, with PopupClose as the close
	/// callback, and does nothing when the slot is empty.
	/// </summary>
	public void CurrentSummonSkillInfo()
	{
		if(m_curTarget == null) {
			return;
		}
		m_SkillInfo.SetSummonSkillInfo(m_curTarget.KindID, m_curTarget.skillLevel, true, m_curTarget);
		m_SkillInfo.m_CloseFunc = PopupClose;
		NGUITools.SetActive(m_PopupBack.gameObject, true);
	}

	/// <summary>
	/// Same as CurrentSummonSkillInfo, but for the summon being placed.
	/// </summary>
	public void NowSummonSkillInfo()
	{
		if(m_sumTarget == null) {
			return;
		}
		m_SkillInfo.SetSummonSkillInfo(m_sumTarget.KindID, m_sumTarget.skillLevel, true, m_sumTarget);
		m_SkillInfo.m_CloseFunc = PopupClose;
		NGUITools.SetActive(m_PopupBack.gameObject, true);
	}
	
	/// <summary>
	/// Opens the attribute sub-popup behind the backdrop. PopupClose hides the backdrop again.
	/// </summary>
	public void AttributeInfo()
	{
		m_Attribute.OpenFunc(PopupClose);
        NGUITools.SetActive(m_PopupBack.gameObject, true);
	}

	void PopupClose()
	{
		NGUITools.SetActive(m_PopupBack.gameObject, false);
    }
}
