/*
 * Shows a detail popup for one summon: level and experience, reinforcement progress, stats, gem
 * slots, active and leader skills, class and element, intimacy, and a row of action buttons whose
 * set depends on how the popup was opened. ShowWindow dispatches through the deleCall slots filled
 * in Awake to a Show_* handler, which picks one of the *Set builders. Each builder starts with
 * Init to blank every widget and most callbacks, fills the sections, then calls OpenFunc to record
 * the summon's kind, skill level and OID, which later button handlers and server requests read.
 * Button handlers run the caller's callback and then CommonCloseFunc, which clears that shared
 * state and hides the window. When no UIStateMachine exists, OnEnable and OnDisable instead drive
 * a preview from the m_Test fields.
 */
using ZenriMex;
 
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using ProtoData;
using SmoothMoves;

public class InDetailSummon : GUIPopupWindow 
{
    /// <summary>
    /// Each widget here is anchored to the UI root once, in Awake.
    /// </summary>
    [SerializeField]
	public UIWidget [] m_Widgets;
	/// <summary>
	/// Prefabs for the three right-side panels; each is instantiated under m_Panel the first time
	/// its open method runs.
	/// </summary>
	public GameObject RightSkillInfo;
	public GameObject RightAttributeInfo;
	public GameObject RightHelpInfo;

	/// <summary>
	/// Cached panel instances, null until their first open and then reused, so a second open does
	/// not duplicate the panel.
	/// </summary>
	private InRightSkillInfo m_RightSkillInfo;
	private InRightAttributeInfo m_RightAttriInfo;
	private InRightHelpInfo m_RightHelpInfo;

    /// <summary>
    /// Filled by EvolveFunc; the Show_Re* result handlers hide it so a result view never shows the
    /// evolve panel.
    /// </summary>
    public InDetailSummonEvolve m_Evolve;
    public UIWidget m_EvaluateBar;
    public InEvaluateList m_Evaluate;
    public UIButton m_EvolveBtn;
	public UILabel m_AverageScore;
	public UIButton m_SkillViewBtn;
	public UIButton m_SkillInfoBtn;
	public InDetailSummonCycle m_Cycle;
	public UILabel m_Namelbl;
	public UISlider m_LvSlider;
	public UILabel m_Lvlbl;

	/// <summary>
	/// Reinforcement progress within the current block of 15 points; ValueInfo fills it and turns
	/// m_ReinBack red at 10 or more blocks.
	/// </summary>
	public UISlider m_ReinSlider;
	public UISprite m_ReinBack;
	public UILabel m_Reinlbl;
	/// <summary>
	/// Stat labels: "now" holds the current value from ValueInfo, "plus" holds an increase and is
	/// filled only by CompareSet.
	/// </summary>
	public Valuelbl m_ATKlbl;
	public Valuelbl m_DEFlbl;
	public Valuelbl m_HPlbl;
	public Valuelbl m_LUClbl;
	public UISprite m_Activeicon;
	public UILabel m_Activelbl;
	public UILabel m_ActiveLv;
	/// <summary>
	/// Index 1 is shown when the summon has a leader skill and index 0 when it has none; Init hides
	/// both first.
	/// </summary>
	public UISprite[] m_Leadericon;
	public UILabel m_LeaderNmlbl;
	public UILabel m_Leaderlbl;

	/// <summary>
	/// Taken lazily in Init from the parent of the first class icon, so it is null until Init has
	/// run once with a non-empty m_Classicon.
	/// </summary>
	private GameObject m_ClassIconParent;
	public UISprite m_ClassiconBG;
	/// <summary>
	/// Indexed by the class Type from the summon's proto data minus one, so Type 1 uses element 0.
	/// </summary>
	public UISprite[] m_Classicon;
	public UILabel m_Classlbl;
	public UISprite[] m_StyleIcon;
	/// <summary>
	/// The element-to-index order is not 1:1; StateInfo maps element 1 to index 2 and element 3 to
	/// index 0.
	/// </summary>
	public UISprite[] m_Typeicon;
	public UILabel m_TypeDesc;
	/// <summary>
	/// One icon per gem slot; StateInfo either shows the slot's gem or the locked state.
	/// </summary>
	public InDetailSummonJewelIcon [] m_JewelIcon;
	public GameObject m_LeaderMark;
	public UIButton m_LeaderBtn;

	public GameObject m_EvnetMark;
	public GameObject m_FriendShipParent;
	public GameObject m_FriendShipIcon;
	public UISlider m_FriendShipBar;
	public UILabel m_FriendShipBarTxt;
	public UILabel m_FriendCrownValue;

	/// <summary>
	/// While this label has text, Update scrolls it leftwards across m_InfoBack as a marquee.
	/// </summary>
	public UILabel m_Infolbl;
	public UISprite m_InfoBack;
	/// <summary>
	/// Transforms cached by Update on its first frame with text.
	/// </summary>
	private Transform m_InfolblTrans;
	private Transform m_InfoBackTran;

	/// <summary>
	/// Parent of the right-side panels; Init copies the popup's layer onto it so the panels render
	/// with the popup.
	/// </summary>
	public UIPanel m_Panel;
	/// <summary>
	/// Backdrop shown while a right panel or the evolve view is open, and hidden again by
	/// PopupPanelBackEnable.
	/// </summary>
	public UISprite m_PanelBack;

	public UIButton m_BuyBtn;
	public UIButton m_ReinBtn;
	public UIButton m_EquipBtn;
	public UILabel m_EquipTxt;

	/// <summary>
	/// Callbacks supplied by the Show_* handlers; Init and CommonCloseFunc both clear them.
	/// </summary>
	System.Action m_BuyFunc;
	System.Action m_ReinFunc;
	System.Action m_EquipFunc;

	public UIButton	m_OkBtn;

	public UIButton m_ReActionBtn;
	public UILabel m_ReActionBValue;
	public UILabel m_ReActionBTxt;
	
	/// <summary>
	/// Receives the current summon OID when the re-action button is pressed.
	/// </summary>
	System.Action<UInt64> m_ReActionFunc;
	System.Action m_ReDrawFunc;
	/// <summary>
	/// Run by CommonCloseFunc before the popup hides. Init does not clear it, so a handler may set
	/// it before calling a *Set builder.
	/// </summary>
	System.Action m_CloseFunc;

	/// <summary>
	/// Single OK-style button. Init binds it to ConfirmBtnFunc, and most Show_* handlers rebind it
	/// to CloseFunc.
	/// </summary>
	public UIButton m_SingleBtn;
	public UILabel m_SingleTxt;

	/// <summary>
	/// Price widgets for the redraw button; only Show_StoreCashReDraw turns them on.
	/// </summary>
	[System.Serializable]
	public struct StoreValue
	{
		public GameObject	m_Parent;

		public UISprite		m_CashIcon;
		public UISprite		m_FpIcon;
		public UILabel		m_Valuelbl;

		public GameObject	m_Sale;
		public UILabel		m_Salelbl;
	}

	[System.Serializable]
	public struct Valuelbl
	{
		public UILabel plus;
		public UILabel now;
	}

	public delegate void VoidFunc();

	public StoreValue		m_StoreValue;

	public UIButton m_StoreBtn;
	public UILabel m_StoreTxt;

    public Transform m_TutorialRank;

    public Transform m_TutorialState;

    public Transform m_TutorialActive;

	/// <summary>
	/// Whale widgets replace the normal widgets in WhaleSet; Init restores the normal set.
	/// </summary>
	public UIWidget[] m_WhaleWidget;
	public UIWidget[] m_NormalWidget;
	/// <summary>
	/// One mask per element. Init turns all on, and WhaleSet hides the mask matching the summon's
	/// element, or all of them for plain Reinforce.
	/// </summary>
	public UISprite[] m_WhaleTypeMask;
	public UILabel[] m_WhaleTitle;
	public UILabel[] m_WhaleInfo;
	private UIWidget m_Widget;

	/// <summary>
	/// Tint for the class icon and its background when the player's main character has the same
	/// class as the summon.
	/// </summary>
	private Color m_classbuffColor = new Color(0.42745098f, 1f, 0.09411765f, 1f);
	/// <summary>
	/// Shared builder reused by most formatting code; every user clears it before appending, so no
	/// text carries over between sections.
	/// </summary>
	private System.Text.StringBuilder m_txt = new System.Text.StringBuilder();
	/// <summary>
	/// Kind ID of the summon on screen, or -1 when none is open. OpenFunc sets it and
	/// CommonCloseFunc resets it, and SetAverage, the evaluation requests and the event animation
	/// key off it.
	/// </summary>
	private int m_nVisualID = -1;
    /// <summary>
    /// Skill level of the shown summon, passed to the skill info panel and the skill popup.
    /// </summary>
    private byte m_SkillLv = 0;
	/// <summary>
	/// OID of the shown instance. Zero means no owned instance, which skips the leader checks and
	/// the main-summon request.
	/// </summary>
	private UInt64 m_uSummonOID = 0;
	/// <summary>
	/// Per-skill scratch slots that Init resets to 0 and empty strings; ActiveDesc reads the shape
	/// strings.
	/// </summary>
	private int[] m_code = new int[3];
	private string[] m_Shape = new string[3];
	/// <summary>
	/// Values gathered by ActiveInfo by result code, and read by ActiveDesc as min-to-max ranges.
	/// Init clears them.
	/// </summary>
	private List<int> m_Damege = new List<int>();
	private List<int> m_Heal = new List<int>();
    
    /// <summary>
    /// Exposes the kind ID currently shown, -1 if none.
    /// </summary>
    public int m_NowKindID
    {
        get
        {
            return m_nVisualID;
        }
    }
    
    /// <summary>
    /// Runs only when no UIStateMachine exists, as a standalone preview. It needs m_TestID at 0 or
    /// more and all of target, anchor and camera set, or it does nothing.
    /// </summary>
    private void OnEnable()
    {
        if (UIStateMachine.StaticUIMachine == null)
        {
            if (m_TestID < 0)
            {
                return;
            }
            if (m_TestTarget == null || m_TestAnchor == null || m_TestCam == null)
            {
                return;
            }
            // With no test name, the illustration for m_TestID is previewed and the popup is
            // filled from a bare Summons that carries only that kind ID.
            if (string.IsNullOrEmpty(m_TestName))
            {
                if (m_TestBone == null)
                {
                    m_TestBone = new Dictionary<int, BoneAnimation>();
                }

                // Each illustration is instantiated once and kept in m_TestBone, so toggling the
                // object reuses it instead of stacking copies.
                if (!m_TestBone.ContainsKey(m_TestID))
                {
                    BoneAnimation filll = UIDataMgr.Instance.GetSummonIllustBone(m_TestID);
                    if (filll == null)
                        return;
                    BoneAnimation daNewFill = NGUITools.AddChild(m_TestTarget.gameObject, filll.gameObject).GetComponent<BoneAnimation>();
                    daNewFill.transform.localPosition = m_TestAnchor.localPosition;
                    m_TestBone.Add(m_TestID, daNewFill);
                }
                BoneAnimation daShowFill = m_TestBone[m_TestID];
                NGUITools.SetActive(daShowFill.gameObject, true);

                // The looping clip is looked up as "loop" and then "Loop"; if neither exists, the
                // next line would dereference null.
                AnimationStateSM daFill = null;
                daFill = daShowFill["loop"];
                if (daFill == null)
                {
                    daFill = daShowFill["Loop"];
                }
                // Plays the loop at a quarter of normal speed, with both the state and the clip
                // set to wrap so it repeats.
                daFill.normalizedSpeed = 0.25f;
                daFill.wrapMode = WrapMode.Loop;
                daFill.clip.wrapMode = WrapMode.Loop;
                daShowFill.clip = daFill.clip;
                daShowFill.Play(daFill.clip.name);

                // NormalSet fills the widgets, but OpenFunc returns early without a
                // UIStateMachine, so m_nVisualID and the OID stay at their reset values.
                Summons testSummons = new Summons(new SummonsInfo() { m_KindID = m_TestID });
                NormalSet(testSummons);
            }
            else
            {
                // With a test name, an event prefab is loaded from the bundle resources folder by
                // that name and its loop is played the same way, without filling any widgets.
                m_txt.Length = 0;
                m_txt.AppendFormat(cPersistData.Instance.GetBundleResourceRootPath + "/BundleResources/Prefab/EVENT/{0}.prefab", m_TestName);
                GameObject lod = cPersistData.Instance.WrapperLoadAssetAtPath(m_txt.ToString(), typeof(GameObject)) as GameObject;
                BoneAnimation teoFill = NGUITools.AddChild(m_TestTarget.gameObject, lod).GetComponent<BoneAnimation>();
                teoFill.transform.localPosition = m_TestAnchor.localPosition;
                AnimationStateSM fill = null;
                fill = teoFill["loop"];
                if (fill == null)
                {
                    fill = teoFill["Loop"];
                }
                fill.normalizedSpeed = 0.25f;
                fill.wrapMode = WrapMode.Loop;
                fill.clip.wrapMode = WrapMode.Loop;
                teoFill.clip = fill.clip;
                teoFill.Play(fill.clip.name);
            }
        }
    }
    
    /// <summary>
    /// In preview mode, hides the cached illustrations instead of destroying them, so OnEnable can
    /// show them again.
    /// </summary>
    private void OnDisable()
    {
        if (UIStateMachine.StaticUIMachine != null)
        {
            return;
        }
        if (m_TestBone == null)
        {
            return;
        }
        foreach (var bi in m_TestBone)
        {
            NGUITools.SetActive(bi.Value.gameObject, false);
        }
    }

	/// <summary>
	/// Maps deleCall slots 12 to 25 to this popup's handlers; ShowWindow's type argument picks one,
	/// and each handler takes up to three untyped arguments.
	/// </summary>
	protected void Awake()
    {
		deleCall[12] = Show_Normal;
		deleCall[13] = Show_Normal_Whale;
		deleCall[14] = Show_Equip;
		deleCall[15] = Show_UnEquip;
		deleCall[16] = Show_ReReinforce;
		deleCall[17] = Show_ReSkillUp;
		deleCall[18] = Show_ReEvolve;
		deleCall[19] = Show_ReCompose;
		deleCall[20] = Show_StoreCashReDraw;
		deleCall[21] = Show_ReOverRein;
		deleCall[22] = LeaderMarkUpdate;
		deleCall[23] = SetAverage;
		deleCall[24] = EnableEvaluate;
		deleCall[25] = EnableEvaluateReSet;

		if(UIStateMachine.StaticUIMachine !=null)
        {
			// Moves the popup under the event root so it sits in the state machine's event layer
			// hierarchy.
			UIStateMachine.StaticUIMachine.MoveToContentsRoot(UIStateMachine.StaticUIMachine.rootEvent.transform, transform);
		}
		for (byte i = 0; i < m_Widgets.Length; ++i)
			m_Widgets[i].SetAnchor(UIStateMachine.StaticUIMachine.root.gameObject);

		// base.Awake runs after the dispatch table is filled and the anchors are set.
		base.Awake();
	}

	/// <summary>
	/// Returns every section, button and callback (except m_CloseFunc) to its blank state. Each
	/// *Set builder calls it first, so leftovers from the previous summon never show.
	/// </summary>
	void Init()
    {
		// Stops the event animation of the previous summon, if one was recorded, before the
		// widgets are reused.
		if(m_nVisualID > -1)
            UIStateMachine.StaticUIMachine.TownUI.EventAnimFunc(m_nVisualID, false);

		for (byte i = 0; i < m_WhaleWidget.Length; ++i)
			NGUITools.SetActive(m_WhaleWidget[i].gameObject, false);
		for (byte i = 0; i < m_NormalWidget.Length; ++i)
			NGUITools.SetActive(m_NormalWidget[i].gameObject, true);

		m_Namelbl.text = string.Empty;
		m_LvSlider.value = 0.0f;
		m_Lvlbl.text = string.Empty;
		m_ReinSlider.value = 0.0f;
		m_ReinBack.color = new Color(1f, 1f, 1f, 1f);
		m_Reinlbl.text = string.Empty;
		m_ATKlbl.plus.text = string.Empty;
		m_ATKlbl.now.text = string.Empty;
		m_DEFlbl.plus.text = string.Empty;
		m_DEFlbl.now.text = string.Empty;
		m_HPlbl.plus.text = string.Empty;
		m_HPlbl.now.text = string.Empty;
		m_LUClbl.plus.text = string.Empty;
		m_LUClbl.now.text = string.Empty;
		m_Activeicon.spriteName = string.Empty;
		m_Activelbl.text = string.Empty;
		m_ActiveLv.text = string.Empty;
        m_AverageScore.text = string.Empty;
		for (int i = 0; i < m_Leadericon.Length; ++i)
			NGUITools.SetActive(m_Leadericon[i].gameObject, false);
		m_Leaderlbl.text = string.Empty;

		// All class icons and their shared parent start hidden; StateInfo shows the parent again
		// only for class Types below 4.
		for (int i = 0; i < m_Classicon.Length; ++i)
        {
			if (m_ClassIconParent == null)
				m_ClassIconParent = m_Classicon[i].transform.parent.gameObject;
			NGUITools.SetActive(m_ClassIconParent.gameObject, false);
			NGUITools.SetActive(m_Classicon[i].gameObject, false);
		}
		m_Classlbl.text = string.Empty;

		for (int i = 0; i < m_Typeicon.Length; ++i)
			NGUITools.SetActive(m_Typeicon[i].gameObject, false);
		m_TypeDesc.text = string.Empty;

		m_Infolbl.text = string.Empty;
		

		for (int i = 0; i < m_StyleIcon.Length; ++i)
			NGUITools.SetActive(m_StyleIcon[i].gameObject, false);

		for (byte i = 0; i < m_JewelIcon.Length; ++i)
			m_JewelIcon[i].Init();


		// m_CloseFunc is deliberately not cleared here, because Show_Normal sets it before
		// NormalSet calls Init.
		m_BuyFunc = null;
		m_ReinFunc = null;
		m_EquipFunc = null;
		m_ReActionFunc = null;
		m_ReDrawFunc = null;
		
		NGUITools.SetActive(m_BuyBtn.gameObject, false);
		NGUITools.SetActive(m_ReinBtn.gameObject, false);
		NGUITools.SetActive(m_EquipBtn.gameObject, false);

		// EventDelegate.Set replaces any earlier handler, so repeated Init calls do not stack
		// click handlers.
		EventDelegate.Set(m_BuyBtn.onClick, BuyBtnFunc);
		EventDelegate.Set(m_ReinBtn.onClick, ReinBtnFunc);
		EventDelegate.Set(m_EquipBtn.onClick, EquipBtnFunc);


		NGUITools.SetActive(m_OkBtn.gameObject, false);
		NGUITools.SetActive(m_ReActionBtn.gameObject, false);

		EventDelegate.Set(m_OkBtn.onClick, ConfirmBtnFunc);
		EventDelegate.Set(m_ReActionBtn.onClick, ReActionBtnFunc);

		NGUITools.SetActive(m_SingleBtn.gameObject, false);

		EventDelegate.Set(m_SingleBtn.onClick, ConfirmBtnFunc);

		NGUITools.SetActive(m_StoreBtn.gameObject, false);
		NGUITools.SetActive(m_StoreValue.m_Parent.gameObject, false);
		NGUITools.SetActive(m_StoreValue.m_CashIcon.gameObject, false);
		NGUITools.SetActive(m_StoreValue.m_FpIcon.gameObject, false);

		EventDelegate.Set(m_StoreBtn.onClick, ReDrawBtnFunc);

		m_StoreValue.m_Valuelbl.text = string.Empty;

		NGUITools.SetActive(m_StoreValue.m_Sale.gameObject, false);
		m_StoreValue.m_Salelbl.text = string.Empty;

		NGUITools.SetActive(m_EvolveBtn.gameObject, false);
        NGUITools.SetActive(m_Evolve.gameObject, false);

		// Skill buttons start visible; StateInfo and Show_Normal_Whale hide them for summons that
		// have no skill to show.
		NGUITools.SetActive(m_SkillViewBtn.gameObject, true);
		NGUITools.SetActive(m_SkillInfoBtn.gameObject, true);
		NGUITools.SetActive(m_LeaderBtn.gameObject, false);
		NGUITools.SetActive(m_LeaderMark.gameObject, false);

		NGUITools.SetActive(m_FriendShipParent, true);
		m_FriendShipBar.value = 0f;
		m_FriendShipBarTxt.text = string.Empty;
		m_FriendCrownValue.text = string.Empty;

		for (byte i = 0; i < m_WhaleTypeMask.Length; ++i)
			NGUITools.SetActive(m_WhaleTypeMask[i].gameObject, true);
		for (byte i = 0; i < m_WhaleTitle.Length; ++i)
			m_WhaleTitle[i].text = string.Empty;
		for (byte i = 0; i < m_WhaleInfo.Length; ++i)
			m_WhaleInfo[i].text = string.Empty;

		// Clears the skill accumulators so ActiveDesc does not mix values from the previous
		// summon.
		for (byte i = 0; i < m_code.Length; ++i)
			m_code[i] = 0;
		for (byte i = 0; i < m_Shape.Length; ++i)
			m_Shape[i] = string.Empty;
		m_Damege.Clear();
		m_Heal.Clear();

		if (gameObject.layer != m_Panel.gameObject.layer)
			m_Panel.gameObject.layer = gameObject.layer;
		// Closes any open right panel and hides the backdrop so a fresh summon opens with no side
		// view.
		RightMenuOff();
		NGUITools.SetActive(m_PanelBack.gameObject, false);
	}

	/// <summary>
	/// Public close entry point used by the single button and by LibraryFunc.
	/// </summary>
	public void CloseFunc()
    {
        CommonCloseFunc();
	}

	/// <summary>
	/// Opens the evolve view for the current kind and shows the backdrop until the view calls back
	/// to hide it.
	/// </summary>
	public void EvolveFunc()
    {
		m_Evolve.SetEvolveInfo(m_nVisualID);
		m_Evolve.m_CurFunc = PopupPanelBackEnable;
		NGUITools.SetActive(m_PanelBack.gameObject, true);
	}

	/// <summary>
	/// Closes first so the shared state and path entry are cleared before the town UI switches to
	/// the summon book.
	/// </summary>
	public void LibraryFunc()
    {
        CloseFunc();
        UIStateMachine.StaticUIMachine.TownUI.CheageMenuState(eUIState.TW_SumBook);
	}

    /// <summary>
    /// Any other open right panel is closed first, so only one side view shows at a time.
    /// </summary>
    public void AttributeFunc()
    {
        RightMenuOff();
        // Created on first use under m_Panel at the prefab's own local position and moved to the
        // UIEvent layer so it renders with this popup.
        if (m_RightAttriInfo == null)
        {
			m_RightAttriInfo = NGUITools.AddChild(m_Panel.gameObject, RightAttributeInfo).GetComponent<InRightAttributeInfo>();
			m_RightAttriInfo.transform.localPosition = RightAttributeInfo.transform.localPosition;
			UIStateMachine.ChangeLayersRecursively(m_RightAttriInfo.transform, "UIEvent");
		}
		m_RightAttriInfo.OpenFunc(null);
		m_RightAttriInfo.m_CloseFunc = PopupPanelBackEnable;
		NGUITools.SetActive(m_PanelBack.gameObject, true);
    }

    /// <summary>
    /// Looks up the owned instance by OID; for OID 0 the lookup result is passed on as given.
    /// </summary>
    public void SkillInfoFunc()
    {
        RightMenuOff();
        if (m_RightSkillInfo == null)
        {
			m_RightSkillInfo = NGUITools.AddChild(m_Panel.gameObject, RightSkillInfo).GetComponent<InRightSkillInfo>();			
			m_RightSkillInfo.transform.localPosition = RightSkillInfo.transform.localPosition;
			UIStateMachine.ChangeLayersRecursively(m_RightSkillInfo.transform, "UIEvent");
		}
		Summons summons = ZenriMexMgr.MyUser.SummonInven.FindSummons(m_uSummonOID);
		m_RightSkillInfo.SetSummonSkillInfo(m_nVisualID, m_SkillLv, false, summons);
		m_RightSkillInfo.m_CloseFunc = PopupPanelBackEnable;
		NGUITools.SetActive(m_PanelBack.gameObject, true);
    }
	public void IntimacyHelpFunc()
    {
		RightMenuOff();
		if (m_RightHelpInfo == null)
		{
			m_RightHelpInfo = NGUITools.AddChild(m_Panel.gameObject, RightHelpInfo).GetComponent<InRightHelpInfo>();
			m_RightHelpInfo.transform.localPosition = RightHelpInfo.transform.localPosition;
			UIStateMachine.ChangeLayersRecursively(m_RightHelpInfo.transform, "UIEvent");
		}
		m_RightHelpInfo.HelpInfo_Intimacy();
		m_RightHelpInfo.m_CloseFunc = PopupPanelBackEnable;
		NGUITools.SetActive(m_PanelBack.gameObject, true);
	}
	/// <summary>
	/// Hides the backdrop. Every right panel and the evolve view get it as their close callback.
	/// </summary>
	void PopupPanelBackEnable()
    {
        NGUITools.SetActive(m_PanelBack.gameObject, false);
	}

	/// <summary>
	/// Opens the skill detail popup for the current kind and skill level.
	/// </summary>
	public void SkillViewFunc()
	{
		Summons summons = ZenriMexMgr.MyUser.SummonInven.FindSummons(m_uSummonOID);

		UIStateMachine.ShowPopup("InDetailSkillInfo", UIStateMachine.StaticUIMachine.rootPopup.transform, 9, m_nVisualID, m_SkillLv);
	}

	/// <summary>
	/// Asks the server to make this instance the main summon; skipped without a client mode or an
	/// owned instance. LeaderMarkUpdate reflects the result.
	/// </summary>
	public void LeaderSelectFunc()
	{
		if(ZenriMexMgr.ModeID == ClientMode.None)
			return;
		if(m_uSummonOID > 0)
			ArdorServerCaller.Instance.C2S_SetMainSummons(m_uSummonOID);
	}
	void ConfirmBtnFunc()
    {
        CommonCloseFunc();
	}

	/// <summary>
	/// m_BuyFunc is copied first because CommonCloseFunc clears it; the buy action then runs after
	/// the popup has closed.
	/// </summary>
	void BuyBtnFunc()
	{
		var daBuyFunc =m_BuyFunc;
        CommonCloseFunc();
		if (daBuyFunc != null) daBuyFunc();
	}

	/// <summary>
	/// The summon is looked up before closing, since CommonCloseFunc resets m_uSummonOID to 0. The
	/// town UI then opens the summon manager on it.
	/// </summary>
	void ReinBtnFunc()
	{
		Summons targetSummons = ZenriMexMgr.MyUser.SummonInven.FindSummons(m_uSummonOID);
		CommonCloseFunc();
		
		UIStateMachine.StaticUIMachine.TownUI.CheageMenuState(eUIState.TW_SummonMgr, targetSummons);
	}

	/// <summary>
	/// The equip action runs before closing, so m_CloseFunc runs after it.
	/// </summary>
	void EquipBtnFunc()
    {
		if(m_EquipFunc != null)
        {
			m_EquipFunc();
		}
		CommonCloseFunc();
	}

	/// <summary>
	/// The re-action gets the OID while it is still set. m_CloseFunc is dropped so the normal close
	/// callback does not also run.
	/// </summary>
	void ReActionBtnFunc()
    {
		if(m_ReActionFunc != null)
        {
			m_ReActionFunc(m_uSummonOID);
		}
		m_CloseFunc = null;
		CommonCloseFunc();
	}
	void ReDrawBtnFunc()
    {
		if(m_ReDrawFunc != null)
        {
			m_ReDrawFunc();
		}
		CommonCloseFunc();
	}

	/// <summary>
	/// Shared close path: it stops the event animation, hides both fades and resets the kind, skill
	/// level and OID, then runs m_CloseFunc, clears all callbacks, removes the back-navigation path
	/// entry and hides the window.
	/// </summary>
	void CommonCloseFunc()
    {
		if(UIStateMachine.StaticUIMachine != null)
        {
            UIStateMachine.StaticUIMachine.TownUI.EventAnimFunc(m_nVisualID, false);
			NGUITools.SetActive(UIStateMachine.StaticUIMachine.FadeEvent.gameObject, false);
			NGUITools.SetActive(UIStateMachine.StaticUIMachine.FadePageEvent.gameObject, false);
			m_nVisualID = -1;
            m_SkillLv = 0;
			m_uSummonOID = 0;
		}
		// m_CloseFunc runs before the callbacks are cleared and before HideWindow, so a caller can
		// still react while the popup exists.
		if(m_CloseFunc != null)
        {
			m_CloseFunc();
        }

		m_BuyFunc = null;
		m_ReinFunc = null;
		m_CloseFunc = null;
		m_EquipFunc = null;
		m_ReDrawFunc = null;
		m_ReActionFunc = null;
		UIStateMachine.StaticUIMachine.RemovePath(gameObject);
		HideWindow();
	}

	/// <summary>
	/// Records which summon is shown and starts its event animation and fades. Without a
	/// UIStateMachine it returns before setting anything, so the rest of the popup stays inert.
	/// </summary>
	void OpenFunc (int _id, byte _skilID, UInt64 _oid)
    {
		if (UIStateMachine.StaticUIMachine != null)
        {
			UIStateMachine.StaticUIMachine.TownUI.EventAnimFunc(_id, true);
			NGUITools.SetActive(UIStateMachine.StaticUIMachine.FadeEvent.gameObject, true);
			NGUITools.SetActive(UIStateMachine.StaticUIMachine.FadePageEvent.gameObject, true);
			m_SkillLv = _skilID;
			m_nVisualID = _id;
			m_uSummonOID = _oid;
		}
        else
            return;

		// Runs after m_nVisualID is set because SetAverage reads it.
		SetAverage();
        List<int> daEvolveNumlist = SummonsEvolveProto.GetEvolveInfo(m_nVisualID);
        // The evolve button appears only when the evolve list for this kind has more than one
        // entry.
        if (daEvolveNumlist.Count > 1)
            NGUITools.SetActive(m_EvolveBtn.gameObject, true);
		// Registers CommonCloseFunc against this object; CommonCloseFunc's RemovePath undoes it.
		if (UIStateMachine.StaticUIMachine != null)
			UIStateMachine.StaticUIMachine.AddPath(gameObject, CommonCloseFunc);
		// The popup's own widget is looked up and anchored only once, then cached in m_Widget.
		if(m_Widget == null)
        {
			m_Widget = gameObject.GetComponent<UIWidget>();
			if(m_Widget != null)
            {
				m_Widget.SetAnchor(UIStateMachine.StaticUIMachine.root.gameObject);
			}
		}
	}

    /// <summary>
    /// base.ShowWindow is called without the arguments, and the layer is set to UIEvent before the
    /// handler runs, so the widgets it enables are already on that layer.
    /// </summary>
    public override void ShowWindow(int type, object arg1 = null, object arg2 = null, object arg3 = null, float localPositionZ = 0)
    {
        base.ShowWindow();

		UIStateMachine.ChangeLayersRecursively(transform, "UIEvent");
        (deleCall[type])(arg1, arg2, arg3);
    }

	/// <summary>
	/// Marquee for the description: each frame the label moves left, and once its right edge
	/// reaches the backing's left edge it jumps back to the backing's right edge.
	/// </summary>
	void Update()
    {
		if (string.IsNullOrEmpty(m_Infolbl.text))
			return;
		if(m_InfolblTrans == null)
			m_InfolblTrans = m_Infolbl.transform;
		if (m_InfoBackTran == null)
			m_InfoBackTran = m_InfoBack.transform;

		// NGUI corner order is bottom-left, top-left, top-right, bottom-right, so index 0 is a
		// left edge and index 3 a right edge.
		float backMax = m_InfoBack.worldCorners[0].x;
		float backzero = m_InfoBack.localCorners[3].x;
		float infoMin = m_Infolbl.worldCorners[3].x;

		// Both values are negated, which leaves their absolute difference unchanged for the test
		// below.
		backMax *= -1f;
		infoMin *= -1f;

		// The 0.1 tolerance catches the crossing, since the label moves a small amount each frame
		// rather than landing exactly on the edge.
		if (Mathf.Abs(backMax - infoMin) < 0.1f)
			m_InfolblTrans.localPosition = new Vector3(backzero, m_InfolblTrans.localPosition.y, m_InfolblTrans.localPosition.z);
		
		// Speed is 0.2 world units per second regardless of frame rate.
		m_InfolblTrans.Translate(Vector3.left * Time.deltaTime * 0.2f, Space.World);
	}

	/// <summary>
	/// Closes each side view that exists and is active; the ones never created stay null and are
	/// skipped.
	/// </summary>
	void RightMenuOff()
    {
		if (m_RightAttriInfo != null && m_RightAttriInfo.gameObject.activeSelf)
			m_RightAttriInfo.CloseFunc();
		if (m_RightSkillInfo != null && m_RightSkillInfo.gameObject.activeSelf)
            m_RightSkillInfo.CloseFunc();
		if (m_RightHelpInfo != null && m_RightHelpInfo.gameObject.activeSelf)
			m_RightHelpInfo.CloseFunc();
		if (m_Evaluate != null && m_Evaluate.gameObject.activeSelf)
			m_Evaluate.CloseFunc();
	}
	/// <summary>
	/// Fills the name, the experience bar and the reinforcement bar and label, colours the
	/// reinforcement backing, and sets the current stat labels.
	/// </summary>
	void ValueInfo(Summons summon)
    {
		ProtoData.SummonsProtoInfo info = ProtoData.SummonsProto.GetSummonsInfo(summon.KindID);

		m_txt.Remove(0, m_txt.Length);
		m_txt.AppendFormat("Lv.{0} {1}", summon.Level, info.Name);
		m_Namelbl.text = m_txt.ToString();

		// Progress within the current level: with exp 150, level start 100 and next level 200, the
		// ratio is 0.5 and the label shows "50%".
		float nowExp = summon.Exp;
		float beforeLevelExp = ProtoData.UserLevelProto.GetLevelExp(summon.Level);
		float nextLevelExp = ProtoData.UserLevelProto.GetLevelExp(summon.Level + 1);
		float expRatio = (nowExp - beforeLevelExp) / (nextLevelExp - beforeLevelExp);
		m_txt.Remove(0, m_txt.Length);
		m_txt.AppendFormat("{0}%", string.Format("{0:F0}", expRatio * 100.0f));
		m_LvSlider.value = expRatio;
		m_Lvlbl.text = m_txt.ToString();

		// Reinforcement fills in blocks of 15. For 37 points, 37 % 15 = 7, so the slider is at
		// 7/15. Exactly 15 points would give 0, so that case is forced to 15 to show a full bar.
		float nowRein = summon.ReinforcePoint;
		float beforeRein = summon.ReinforcePoint % 15;
		if (beforeRein == 0 && nowRein / Convert.ToSingle(15) == 1)
			beforeRein = Convert.ToSingle(15);

		// Integer division first: 37 / 15 = 2, so nextRein = 3 * 15 = 45, the end of the current
		// block.
		float nextRein = (summon.ReinforcePoint / 15 + 1) * 15;
		float reinRatio = beforeRein / Convert.ToSingle(15);
		m_txt.Remove(0, m_txt.Length);

		// With a cap of 150 and 37 points the label reads "37 / 45". With a cap of 40 it reads "37
		// / Max", and at or above the cap it reads "Max / Max".
		if (summon.fullReinforcePoint > nextRein)
			m_txt.AppendFormat("{0} / {1}", nowRein, nextRein);
		else if (summon.fullReinforcePoint <= nowRein)
			m_txt.AppendFormat("{0} / {1}", "Max", "Max");
		else
			m_txt.AppendFormat("{0} / {1}", nowRein, "Max");

		
		// At or above the cap the slider is pinned full instead of showing the partial block.
		if (summon.fullReinforcePoint > nowRein)
		{
			m_ReinSlider.value = reinRatio;
		}
		else
			m_ReinSlider.value = 1;

		m_Reinlbl.text = m_txt.ToString();


		// 10 or more full blocks (150 points or more) tints the backing red; Init sets it back to
		// white.
		bool overRener = summon.ReinforcePoint / 15 < 10 ? false : true;

		if (overRener)
			m_ReinBack.color = Color.red;

		m_ATKlbl.now.text = summon.ATK.ToString();
		m_DEFlbl.now.text = summon.DEF.ToString();
		m_HPlbl.now.text = summon.HP.ToString();
		m_LUClbl.now.text = summon.LUC.ToString();

	}
	void SkillIcon ()
    {
	}

	/// <summary>
	/// Fills gem slots, active and leader skill, class, element, description and style icon.
	/// Summons with any reinforce element return after the gem slots, leaving the skill and later
	/// sections blank.
	/// </summary>
	void StateInfo (Summons summon)
    {
		if (summon == null)
			return;
		ProtoData.SummonsProtoInfo info = ProtoData.SummonsProto.GetSummonsInfo(summon.KindID);

		for (byte i = 0; i < m_JewelIcon.Length; ++i)
        {
            // Open slots show their gem and closed slots show the locked state.
            if (summon.isOpenGemSlot(i))
            {
				m_JewelIcon[i].SetJewel(summon.GemStoneSlot[i]);
			}
			else
				m_JewelIcon[i].SetUnlock();
		}

		ZenriMex.eElement summonBF = (ZenriMex.eElement)info.Element;
        if ((summonBF == ZenriMex.eElement.Reinforce) ||
            (summonBF == ZenriMex.eElement.Water_ElementReinforce) ||
            (summonBF == ZenriMex.eElement.Fire_ElementReinforce) ||
            (summonBF == ZenriMex.eElement.Wind_ElementReinforce) ||
            (summonBF == ZenriMex.eElement.Earth_ElementReinforce) ||
            (summonBF == ZenriMex.eElement.Dark_ElementReinforce) ||
            (summonBF == ZenriMex.eElement.Light_ElementReinforce))
            return;
        string _spriteName;
        string _desc;
        // The icon is written into m_Activeicon by reference; the description comes back as a
        // format string.
        CommFunc.SkillIconNGUIData(summon.KindID, summon.skillLevel, ref m_Activeicon, out _spriteName, out _desc);

        ProtoData.SkillUpProtoInfo uinfo = ProtoData.SummonsSkillUpProto.GetInfo(summon.KindID, summon.skillLevel);

        if (uinfo != null)
        {
            m_txt.Length = 0;
            // The cooldown is stored in milliseconds and shown in seconds with one decimal, so
            // 2500 becomes "2.5". Literal "\n" sequences become real line breaks.
            m_txt.AppendFormat(_desc, string.Format("{0:n1}", info.BaseSkillCool / 1000f));
            m_Activelbl.text = m_txt.ToString().Replace("\\n", "\n");
            m_ActiveLv.text = "Lv." + summon.skillLevel;
        }


        // When a leader skill exists, its passive description is built from OptionVlu1, or from
        // OptionVlu2 when OptionType1 is 70.
        ProtoData.SummonsBFSKillInfo leaderSkillinfo = ProtoData.SummonsBFSkillProto.GetBFSkillInfo(summon.leaderSkill);
        if (leaderSkillinfo != null)
        {
            NGUITools.SetActive(m_Leadericon[1].gameObject, true);
            if (leaderSkillinfo.OptionType1 != 70)
                m_Leaderlbl.text = ProtoData.SummonsBFSkillProto.GetPassiveDesc(leaderSkillinfo.Type, leaderSkillinfo.TypeID, leaderSkillinfo.OptionVlu1, false);
            else
                m_Leaderlbl.text = ProtoData.SummonsBFSkillProto.GetPassiveDesc(leaderSkillinfo.Type, leaderSkillinfo.TypeID, leaderSkillinfo.OptionVlu2, false);
        }
		else
			NGUITools.SetActive(m_Leadericon[0].gameObject, true);


		if (info != null)
        {
            // Only class Types below 4 get an icon; the class label below is set for every Type.
            if (info.Type < 4)
            {
                NGUITools.SetActive(m_ClassIconParent.gameObject, true);
                for (int i = 0; i < m_Classicon.Length; i++)
                    NGUITools.SetActive(m_Classicon[i].gameObject, false);
				NGUITools.SetActive(m_Classicon[info.Type - 1].gameObject, true);
                m_Classicon[info.Type - 1].color = new Color(1, 1, 1, 1);
				m_ClassiconBG.color = new Color(1, 1, 1, 1);
				User my = ZenriMexMgr.MyUser;
                if (my != null)
                {
                    Character main = my.MainCharacter;
                    // When the main character's KindID equals the summon's class Type, the icon
                    // and its background take the buff tint.
                    if ((byte)main.KindID == info.Type)
                    {
                        m_Classicon[info.Type - 1].color = m_classbuffColor;
						m_ClassiconBG.color = m_classbuffColor;
					}
                }
            }

			m_txt.Remove(0, m_txt.Length);
			switch (info.Type)
            {
                case 1:
                    m_txt.AppendFormat("{0}\n{1}", LocalizeArdor.GetUIString("JOB_FIGHTER_EQUIP"), LocalizeArdor.GetUIString("JOB_FIGHTER_EQUIP_INFO"));
                    break;
                case 2:
                    m_txt.AppendFormat("{0}\n{1}", LocalizeArdor.GetUIString("JOB_WIZARD_EQUIP"), LocalizeArdor.GetUIString("JOB_WIZARD_EQUIP_INFO"));
                    break;
                case 3:
                    m_txt.AppendFormat("{0}\n{1}", LocalizeArdor.GetUIString("JOB_ARCHER_EQUIP"), LocalizeArdor.GetUIString("JOB_ARCHER_EQUIP_INFO"));
                    break;
                default:
                    m_txt.AppendFormat("{0}", LocalizeArdor.GetUIString("JOB_ALL"));
                    break;
            }
            m_Classlbl.text = m_txt.ToString().Replace("\\n", "\n");

			// Elements 1 to 6 each turn on one type icon and set a localized element name; other
			// values leave both blank.
			if (info.Element < 7)
            {
				if (info.Element == 1)
					NGUITools.SetActive(m_Typeicon[2].gameObject, true);
				if (info.Element == 2)
					NGUITools.SetActive(m_Typeicon[1].gameObject, true);
				if (info.Element == 3)
					NGUITools.SetActive(m_Typeicon[0].gameObject, true);
				if (info.Element == 4)
					NGUITools.SetActive(m_Typeicon[3].gameObject, true);
				if (info.Element == 5)
					NGUITools.SetActive(m_Typeicon[4].gameObject, true);
				if (info.Element == 6)
					NGUITools.SetActive(m_Typeicon[5].gameObject, true);

				switch (info.Element)
				{
					case 1:
						m_TypeDesc.text = LocalizeArdor.GetUIString("SORT_WATER");
						break;
					case 2:
						m_TypeDesc.text = LocalizeArdor.GetUIString("SORT_FIRE");
						break;
					case 3:
						m_TypeDesc.text = LocalizeArdor.GetUIString("SORT_WIND");
						break;
					case 4:
						m_TypeDesc.text = LocalizeArdor.GetUIString("SORT_LAND");
						break;
					case 5:
						m_TypeDesc.text = LocalizeArdor.GetUIString("SORT_DARK");
						break;
					case 6:
						m_TypeDesc.text = LocalizeArdor.GetUIString("SORT_LIGHT");
						break;

				}
						
			}
		}
		// Line breaks become spaces so the description stays on one line for the marquee in
		// Update.
		m_Infolbl.text = info.DescFull.Replace("\\n", " ");

		// CriChance picks the style icon, starting from 1 for index 0.
		NGUITools.SetActive(m_StyleIcon[info.CriChance -1].gameObject, true);

		
		
		// Element 7 hides both skill buttons.
		if (info.Element == 7)
        {
			NGUITools.SetActive(m_SkillViewBtn.gameObject, false);
			NGUITools.SetActive(m_SkillInfoBtn.gameObject, false);
		}
	}

	/// <summary>
	/// Hides the intimacy section for a null summon or one with OID 0. Otherwise an IntimacyPer of
	/// 45.5 shows "45.50%" and sets the bar to 0.455.
	/// </summary>
	void FriendShipInfo(Summons summon)
    {
		if (summon == null || summon.OID == 0)
        {
			NGUITools.SetActive(m_FriendShipParent, false);
			return;
		}

        NGUITools.SetActive(m_FriendShipParent, true);

        float _rate = summon.IntimacyPer;

		m_FriendShipBarTxt.text = string.Format("{0:f2}", _rate) + "%" ;
		m_FriendShipBar.value = _rate * 0.01f;
		// Shows the intimacy cost from the inventory for this kind and rank, prefixed with "X ".
		m_FriendCrownValue.text = "X " + ZenriMexMgr.MyUser.SummonInven.GetIntimacyCash(summon.KindID, summon.Rank);
	}

	/// <summary>
	/// Looks up a skill's base description to get its result code and shape, and adds its m_Damage
	/// to m_Damege for code 1 or to m_Heal for code 2. Other codes add nothing.
	/// </summary>
	void ActiveInfo(int activeID, out int code, out string shape)
    {
		code = 0;
		shape = string.Empty;

		string desc = string.Empty;
		ProtoData.SkillProtoInfo info = ProtoData.SummonsSkillProto.GetInfo(activeID);

        // Type 18 skills take their values from a boss skill: the first option value picks the
        // boss entry at level 1, and that entry's first active skill is used in place of this one.
        if (info.m_Type == 18)
        {
            ProtoData.BossSkillInfo bossInfo = ProtoData.BossSkillProto.GetBossSkillInfo(info.m_optionValue[0], 1);
            ProtoData.SkillProtoInfo bossSkillInfo = ProtoData.SummonsSkillProto.GetInfo(bossInfo.m_ActiveSkill1);
            desc = ProtoData.SummonsSkillProto.GetBaseDesc(Convert.ToInt16(bossSkillInfo.m_Type), out code, out shape);
            Int16[] tempInt = new Int16[4];

            // Zero option values become -1 in the local copy.
            for (byte i = 0; i < tempInt.Length; i++)
            {
                tempInt[i] = bossSkillInfo.m_optionValue[i];
                if (tempInt[i] == 0)
                    tempInt[i] = -1;
            }

            switch (code)
            {
                case 1:
                    m_Damege.Add(bossSkillInfo.m_Damage);
                    break;
                case 2:
                    m_Heal.Add(bossSkillInfo.m_Damage);
                    break;
                case 3:
                    break;
                default:
                    break;
            }
        }
        else
        {
            desc = ProtoData.SummonsSkillProto.GetBaseDesc(Convert.ToInt16(info.m_Type), out code, out shape);
            Int16[] tempInt = new Int16[4];

            for (byte i = 0; i < tempInt.Length; i++)
            {
                tempInt[i] = info.m_optionValue[i];
                if (tempInt[i] == 0)
                    tempInt[i] = -1;
            }

            switch (code)
            {
                case 1:
                    m_Damege.Add(info.m_Damage);
                    break;
                case 2:
                    m_Heal.Add(info.m_Damage);
                    break;
                case 3:
                    break;
                default:
                    break;
            }
        }
	}

	/// <summary>
	/// Builds the stat line from the accumulators, for example "Damage : 80 ~ 120. Heal : 50. Shape
	/// : a, b." using the localized labels.
	/// </summary>
	string ActiveDesc(int _activeID)
    {
		ProtoData.SkillProtoInfo activeSkillInfo = null;
		if (_activeID > 0) {
			activeSkillInfo = ProtoData.SummonsSkillProto.GetInfo(_activeID);
		}

		System.Text.StringBuilder str = new System.Text.StringBuilder();

		if(m_Damege.Count > 0)
        {
			str.AppendFormat("{0} : ", LocalizeArdor.GetUIString("USER_VALUE_DAMAGE"));
			if(m_Damege.Count > 1)
            {
				// Sorting ascending puts the smallest value first and the largest last, so the two
				// ends form the range.
				m_Damege.Sort((x, y) => { return x.CompareTo(y); });
				str.AppendFormat("{0} ~ {1}.", m_Damege[0], m_Damege[m_Damege.Count - 1]);
			}
			else
            {
				str.AppendFormat("{0}.", m_Damege[0]);
			}
		}
        // A space separates the sections, added only when something was written before.
        if (!string.IsNullOrEmpty(str.ToString()))
          str.Append(" ");

		if(m_Heal.Count > 0)
        {
			str.AppendFormat("{0} : ", LocalizeArdor.GetUIString("USER_VALUE_HEAL"));
			if (m_Heal.Count > 1)
            {
				m_Heal.Sort((x, y) => { return x.CompareTo(y); });
				// For skill type 17, heal values are shown scaled by 0.01 with a percent sign, so
				// 2500 reads "25%".
				if (activeSkillInfo != null && activeSkillInfo.m_Type == 17) {
					str.AppendFormat("{0}% ~ {1}%.", m_Heal[0]*0.01f, m_Heal[m_Heal.Count - 1] * 0.01f);
				}
				else {
					str.AppendFormat("{0} ~ {1}.", m_Heal[0], m_Heal[m_Heal.Count - 1]);
				}
			}
			else
            {
				if (activeSkillInfo != null && activeSkillInfo.m_Type == 17) {
					str.AppendFormat("{0}%.", m_Heal[0] * 0.01f);
				}
				else {
					str.AppendFormat("{0}.", m_Heal[0]);
				}
			}
		}
        if (!string.IsNullOrEmpty(str.ToString()))
            str.Append(" ");

		// The shape header is written only when slot 0 has text; each non-empty shape is followed
		// by ", ".
		for(byte i = 0; i < m_Shape.Length; ++i)
        {
			if(!string.IsNullOrEmpty(m_Shape[i]))
            {
                if (i == 0)
                    str.AppendFormat("{0} : ", LocalizeArdor.GetUIString("SKILL_SHAPE"));
				str.AppendFormat("{0}, ", m_Shape[i]);
			}
		}

		// If the text ends in ", ", the comma is dropped and a period is appended after the
		// remaining space.
		if (str.Length > 2)
		{
			if (str.ToString()[str.Length - 2].CompareTo(',') == 0)
			{
				str.Remove(str.Length - 2, 1);
				str.Append('.');
			}
		}

		
		return str.ToString();
	}

	/// <summary>
	/// Shows the leader mark for the user's main summon and the leader button for any other owned
	/// instance. It does nothing without a client mode or an OID.
	/// </summary>
	void LeaderMarkUpdate(object arg1 = null, object arg2 = null, object arg3 = null)
	{
		if(ZenriMexMgr.ModeID == ClientMode.None)
			return;
		if(m_uSummonOID <= 0)
			return;

		User user = ZenriMexMgr.MyUser;
		if(user.GetMainSummonChkec(m_uSummonOID))
		{
			NGUITools.SetActive(m_LeaderMark.gameObject, true);
			NGUITools.SetActive(m_LeaderBtn.gameObject, false);
		}
		else
		{
			NGUITools.SetActive(m_LeaderMark.gameObject, false);
			NGUITools.SetActive(m_LeaderBtn.gameObject, true);
		}
	}
	/// <summary>
	/// Preview-only inputs read by OnEnable when no UIStateMachine exists: parent, position anchor,
	/// camera, optional event prefab name and kind ID.
	/// </summary>
	public Transform m_TestTarget;
	public Transform m_TestAnchor;
	public Camera m_TestCam;
	public string m_TestName = null;
    public int m_TestID = -1;
	/// <summary>
	/// Cache of preview illustrations by kind ID, created on first use.
	/// </summary>
	private Dictionary<int, BoneAnimation> m_TestBone;

	/// <summary>
	/// arg1 is the summon and arg2 an optional array of buy, equip and close callbacks. With the
	/// array, the three action buttons show, with buy and equip disabled; without it, only a single
	/// OK button shows.
	/// </summary>
	void Show_Normal_Whale(object arg1 = null, object arg2 = null, object arg3 = null)
    {
		Summons targetSummon = null;
		if(arg1 != null)
			targetSummon = (Summons)arg1;
		WhaleSet(targetSummon);
		NGUITools.SetActive(m_SkillViewBtn.gameObject, false);
		NGUITools.SetActive(m_SkillInfoBtn.gameObject, false);
		NGUITools.SetActive(m_LeaderBtn.gameObject, false);
		NGUITools.SetActive(m_LeaderMark.gameObject, false);

		System.Action[] daArg2 = (System.Action[])arg2;
		if(daArg2 != null)
        {
			m_BuyFunc = daArg2[0];
			m_EquipFunc = daArg2[1];
			m_CloseFunc = daArg2[2];
			
			NGUITools.SetActive(m_BuyBtn.gameObject, true);
			NGUITools.SetActive(m_ReinBtn.gameObject, true);
			NGUITools.SetActive(m_EquipBtn.gameObject, true);
			m_EquipTxt.text = LocalizeArdor.GetUIString("BUTTON_EQUIP");
			m_EquipBtn.isEnabled = false;
			m_BuyBtn.isEnabled = false;
			m_ReinBtn.isEnabled = true;

			// Outside the PVP setup state, a plain Reinforce summon also gets its reinforce button
			// disabled. When the array is passed, arg1 must not be null here.
			if (UIStateMachine.StaticUIMachine.NowUIStateKey != eUIState.TW_PVPSet && targetSummon.element == ZenriMex.eElement.Reinforce)
            {
                m_ReinBtn.isEnabled = false;
            }
		}
		else
        {
			NGUITools.SetActive(m_SingleBtn.gameObject, true);

			EventDelegate.Set(m_SingleBtn.onClick, CloseFunc);

            
            m_SingleTxt.text = LocalizeArdor.GetUIString("BUTTON_OK");
		}
	}

	/// <summary>
	/// arg1 is the summon and arg2 an optional close callback. The callback is stored before
	/// NormalSet, which works because Init leaves m_CloseFunc alone.
	/// </summary>
	void Show_Normal(object arg1 = null, object arg2 = null, object arg3 = null)
    {
		Summons targetSummon = null;

		if (arg1 != null)
			targetSummon = (Summons)arg1;
		if (arg2 != null)
			m_CloseFunc = (System.Action)arg2;

		NormalSet(targetSummon);

		NGUITools.SetActive(m_SingleBtn.gameObject, true);

		EventDelegate.Set(m_SingleBtn.onClick, CloseFunc);

        m_SingleTxt.text = LocalizeArdor.GetUIString("BUTTON_OK");
	}

	/// <summary>
	/// arg2 must be an array with at least three callbacks (buy, equip, close). Equip and buy are
	/// enabled, and reinforce is enabled except in the PVP setup state.
	/// </summary>
	void Show_Equip(object arg1 = null, object arg2 = null, object arg3 = null)
    {
		Summons targetSummon = (Summons)arg1;

		NormalSet(targetSummon);

		NGUITools.SetActive(m_BuyBtn.gameObject, true);
		NGUITools.SetActive(m_ReinBtn.gameObject, true);
		NGUITools.SetActive(m_EquipBtn.gameObject, true);

		m_EquipTxt.text = LocalizeArdor.GetUIString("BUTTON_EQUIP");
		m_EquipBtn.isEnabled = true;
		m_BuyBtn.isEnabled = true;

		if (UIStateMachine.StaticUIMachine.NowUIStateKey != eUIState.TW_PVPSet)
            m_ReinBtn.isEnabled = true;
        else
            m_ReinBtn.isEnabled = false;

        
		System.Action[] daArg2 = (System.Action[])arg2;

		m_BuyFunc = daArg2[0];
		m_EquipFunc = daArg2[1];
		m_CloseFunc = daArg2[2];
	}

	/// <summary>
	/// Same as Show_Equip, except the equip button is labelled for unequipping.
	/// </summary>
	void Show_UnEquip(object arg1 = null, object arg2 = null, object arg3 = null)
    {
		Summons targetSummon = (Summons)arg1;

		NormalSet(targetSummon);

		NGUITools.SetActive(m_BuyBtn.gameObject, true);
		NGUITools.SetActive(m_ReinBtn.gameObject, true);
		NGUITools.SetActive(m_EquipBtn.gameObject, true);

        if (UIStateMachine.StaticUIMachine.NowUIStateKey != eUIState.TW_PVPSet)
            m_ReinBtn.isEnabled = true;
        else
            m_ReinBtn.isEnabled = false;
        
		m_EquipTxt.text = LocalizeArdor.GetUIString("BUTTON_UNEQUIP");
		m_EquipBtn.isEnabled = true;
		m_BuyBtn.isEnabled = true;

		System.Action[] daArg2 = (System.Action[])arg2;

		m_BuyFunc = daArg2[0];
		m_EquipFunc = daArg2[1];
		m_CloseFunc = daArg2[2];
	}

	/// <summary>
	/// arg1 and arg2 are the summon before and after reinforcement, and arg3 the close callback.
	/// The six element-reinforce kinds get the whale layout; everything else, plain Reinforce
	/// included, gets the before/after comparison.
	/// </summary>
	void Show_ReReinforce(object arg1 = null, object arg2 = null, object arg3 = null)
    {
		Summons beforeSummon = (Summons)arg1;
		Summons nowSummon = (Summons)arg2;
		System.Action daArg3 = (System.Action)arg3;

        NGUITools.SetActive(m_Evolve.gameObject, false);
        switch (nowSummon.element)
        {
        case ZenriMex.eElement.Water_ElementReinforce:
        case ZenriMex.eElement.Fire_ElementReinforce:
        case ZenriMex.eElement.Wind_ElementReinforce:
        case ZenriMex.eElement.Earth_ElementReinforce:
        case ZenriMex.eElement.Dark_ElementReinforce:
        case ZenriMex.eElement.Light_ElementReinforce:
            WhaleSet(nowSummon);
            break;
        default:
            CompareSet(beforeSummon, nowSummon);
            break;
        }

		m_CloseFunc = daArg3;

		NGUITools.SetActive(m_SingleBtn.gameObject, true);

		EventDelegate.Set(m_SingleBtn.onClick, CloseFunc);

        m_SingleTxt.text = LocalizeArdor.GetUIString("BUILDUP");
	}

	/// <summary>
	/// Shows the stat comparison after a skill-up with no close callback.
	/// </summary>
	void Show_ReSkillUp(object arg1 = null, object arg2 = null, object arg3 = null)
    {
		Summons beforeSummon = (Summons)arg1;
		Summons nowSummon = (Summons)arg2;

        NGUITools.SetActive(m_Evolve.gameObject, false);
        CompareSet(beforeSummon, nowSummon);

		m_CloseFunc = null;

		NGUITools.SetActive(m_SingleBtn.gameObject, true);

		EventDelegate.Set(m_SingleBtn.onClick, CloseFunc);

		m_SingleTxt.text = LocalizeArdor.GetUIString("SKILLUP");
	}

	/// <summary>
	/// arg2 is the close callback and arg3 the re-action callback. With at least one fusion ticket,
	/// OK and a re-action button showing the ticket count appear; otherwise only a single button.
	/// </summary>
	void Show_ReCompose(object arg1 = null, object arg2 = null, object arg3 = null)
    {
		Summons summons = (Summons)arg1;
		System.Action daArg2 = (System.Action)arg2;
		System.Action<UInt64> daArg3 = (System.Action<UInt64>)arg3;

		NormalSet(summons);

        NGUITools.SetActive(m_Evolve.gameObject, false);
        User user = ZenriMexMgr.MyUser;

		int ticket = user.stackItem.GetCount(eStackItemType.FusionTkt);

        if (0 < ticket)
        {
			NGUITools.SetActive(m_OkBtn.gameObject, true);
			NGUITools.SetActive(m_ReActionBtn.gameObject, true);

			m_ReActionBTxt.text = LocalizeArdor.GetUIString("SUMMON_COMPOSE_CHANGE");
			m_ReActionBValue.text = ticket.ToString();
			m_ReActionFunc = daArg3;
			m_CloseFunc = daArg2;
		}
        else
        {
			m_CloseFunc = daArg2;
			NGUITools.SetActive(m_SingleBtn.gameObject, true);

			EventDelegate.Set(m_SingleBtn.onClick, CloseFunc);

            m_SingleTxt.text = LocalizeArdor.GetUIString("BUILDUP");
		}
	}

	/// <summary>
	/// Shows the evolved summon with a single button; arg2 becomes the close callback.
	/// </summary>
	void Show_ReEvolve(object arg1 = null, object arg2 = null, object arg3 = null)
    {
		Summons summons = (Summons)arg1;
		System.Action daArg2 = (System.Action)arg2;

		NormalSet(summons);

        NGUITools.SetActive(m_Evolve.gameObject, false);

        m_CloseFunc = daArg2;

		NGUITools.SetActive(m_SingleBtn.gameObject, true);

		EventDelegate.Set(m_SingleBtn.onClick, CloseFunc);

        m_SingleTxt.text = LocalizeArdor.GetUIString("BUILDUP");
	}

	/// <summary>
	/// arg3 must be a boxed int, because unboxing to int fails for any other boxed type. It is
	/// shown with group separators, so 12000 reads "12,000" in cultures that use commas.
	/// </summary>
	void Show_ReOverRein(object arg1 = null, object arg2 = null, object arg3 = null)
    {
		Summons summons = (Summons)arg1;
		System.Action<UInt64> daArg2 = (System.Action<UInt64>)arg2;
		int overRein = (int)arg3;

		OverReinforceSet(summons);

		NGUITools.SetActive(m_OkBtn.gameObject, true);
		NGUITools.SetActive(m_ReActionBtn.gameObject, true);

		m_ReActionBTxt.text = LocalizeArdor.GetUIString("OVER_BUILDUP").Replace("\\n", string.Empty);
		m_ReActionBValue.text = string.Format("{0:n0}", overRein);
		m_ReActionFunc = daArg2;
	}

	/// <summary>
	/// Shows the redraw price from INAP entry 3 and its discount against entry 1: prices 100 and 70
	/// give 70/100 = 0.7, so the sale label reads "30%".
	/// </summary>
	void Show_StoreCashReDraw(object arg1 = null, object arg2 = null, object arg3 = null)
    {
		Summons summons = (Summons)arg1;
		System.Action daArg2 = (System.Action)arg2;
		StoreSet(summons);

		ProtoData.INAPTableProto.InApprotoInfo beforInfo = ProtoData.INAPTableProto.GetInfo(1);
		ProtoData.INAPTableProto.InApprotoInfo nowInfo = ProtoData.INAPTableProto.GetInfo(3);

		int value = nowInfo.m_CDPay;
		float dis = Convert.ToSingle(nowInfo.m_CDPay) / Convert.ToSingle(beforInfo.m_CDPay);
		m_txt.Length = 0;

		m_txt.AppendFormat("{0}%", string.Format("{0:F0}", (1.0f - dis) * 100.0f));

		m_StoreValue.m_Valuelbl.text = value.ToString();
		m_StoreValue.m_Salelbl.text = m_txt.ToString();
		m_ReDrawFunc = daArg2;
		m_StoreTxt.text = LocalizeArdor.GetUIString("BUTTON_REDRAW");
		NGUITools.SetActive(m_StoreValue.m_Parent, true);
		NGUITools.SetActive(m_StoreValue.m_Sale, true);
		NGUITools.SetActive(m_StoreValue.m_CashIcon.gameObject, true);
		NGUITools.SetActive(m_StoreBtn.gameObject, true);
	}

	/// <summary>
	/// Standard fill. OpenFunc must come before LeaderMarkUpdate, which reads the OID it sets.
	/// </summary>
	public void NormalSet(Summons summon)
    {
		Init();
		ValueInfo(summon);
		StateInfo(summon);
		FriendShipInfo(summon);
		OpenFunc(summon.KindID, summon.skillLevel, summon.OID);
		LeaderMarkUpdate();

		// Counts full blocks of 15, so 37 points give 2.
		int point = Convert.ToInt32(summon.ReinforcePoint) / 15;

		// The decoration and close animations are reset to zero before being set for this summon,
		// so stale markers from the last summon are cleared.
		m_Cycle.Init();
		m_Cycle.SetDecoAnim(0, 0, false);
		m_Cycle.SetCloseAnim(0, false);
		m_Cycle.SetDecoAnim(point, summon.fullReinforce, true);
		
		// isFullReinforce only changes the last flag of the on animation.
		if (summon.isFullReinforce)
			m_Cycle.SetOnAnim(point, true, true);
		else
			m_Cycle.SetOnAnim(point, true, false);

		m_Cycle.SetCloseAnim(summon.fullReinforce, false);
		m_Cycle.SetRankAnim(summon.Rank, false);
		m_Cycle.SetStarAnim(summon.Rank, false);
	}

    /// <summary>
    /// Whale layout: it swaps the widget groups and shows only name, rank, stars, intimacy, element
    /// mask, fixed titles and info, with no stats or skills. The leader controls stay hidden from
    /// Init because LeaderMarkUpdate is not called.
    /// </summary>
    public void WhaleSet(Summons summon)
    {
        Init();

        for (byte i = 0; i < m_WhaleWidget.Length; ++i)
            NGUITools.SetActive(m_WhaleWidget[i].gameObject, true);
        for (byte i = 0; i < m_NormalWidget.Length; ++i)
            NGUITools.SetActive(m_NormalWidget[i].gameObject, false);

        ProtoData.SummonsProtoInfo info = ProtoData.SummonsProto.GetSummonsInfo(summon.KindID);
        m_txt.Remove(0, m_txt.Length);
        m_txt.AppendFormat("Lv.{0} {1}", summon.Level, info.Name);
        m_Namelbl.text = m_txt.ToString();

		m_Cycle.Init();
		m_Cycle.SetDecoAnim(0, 0, false);
		m_Cycle.SetCloseAnim(0, false);
		m_Cycle.SetRankAnim(summon.Rank, false);
		m_Cycle.SetStarAnim(summon.Rank, false);

        FriendShipInfo(summon);

        switch ((ZenriMex.eElement)info.Element)
        {
        case ZenriMex.eElement.Fire_ElementReinforce:
            NGUITools.SetActive(m_WhaleTypeMask[0].gameObject, false);
            break;
        case ZenriMex.eElement.Water_ElementReinforce:
            NGUITools.SetActive(m_WhaleTypeMask[1].gameObject, false);
            break;
        case ZenriMex.eElement.Wind_ElementReinforce:
            NGUITools.SetActive(m_WhaleTypeMask[2].gameObject, false);
            break;
        case ZenriMex.eElement.Earth_ElementReinforce:
            NGUITools.SetActive(m_WhaleTypeMask[3].gameObject, false);
            break;
        case ZenriMex.eElement.Dark_ElementReinforce:
            NGUITools.SetActive(m_WhaleTypeMask[4].gameObject, false);
            break;
        case ZenriMex.eElement.Light_ElementReinforce:
            NGUITools.SetActive(m_WhaleTypeMask[5].gameObject, false);
            break;
        case ZenriMex.eElement.Reinforce:
            for (byte i = 0; i < m_WhaleTypeMask.Length; ++i)
                NGUITools.SetActive(m_WhaleTypeMask[i].gameObject, false);
            break;
        }

        m_WhaleTitle[0].text = LocalizeArdor.GetUIString("BUILDUP");
        m_WhaleTitle[1].text = LocalizeArdor.GetUIString("COMPOSE");
        m_WhaleTitle[2].text = LocalizeArdor.GetUIString("EVOLVE");
        m_WhaleInfo[0].text = LocalizeArdor.GetUIString("BUILDUP_WHALE_INFO").Replace("\\n", "\n");
        m_WhaleInfo[1].text = LocalizeArdor.GetUIString("DO_NOT_COMPOSE_WHALE").Replace("\\n", "\n");
        m_WhaleInfo[2].text = LocalizeArdor.GetUIString("DO_NOT_EVOLVE_WHALE").Replace("\\n", "\n");
        // Unlike StateInfo, line breaks stay as real breaks here.
        m_Infolbl.text = info.DescFull.Replace("\\n", "\n");

		// OpenFunc runs last, so the event animation and path entry start after the layout is
		// filled.
		OpenFunc(summon.KindID, summon.skillLevel, summon.OID);
    }

	/// <summary>
	/// Like NormalSet, but without the zero resets and with the close animation flag set to true.
	/// </summary>
	public void OverReinforceSet(Summons summon)
    {
		Init();
		ValueInfo(summon);
		StateInfo(summon);
		FriendShipInfo(summon);
		OpenFunc(summon.KindID, summon.skillLevel, summon.OID);
		LeaderMarkUpdate();

		int point = summon.ReinforcePoint / 15;
		int max = summon.fullReinforce;

		m_Cycle.Init();
		m_Cycle.SetDecoAnim(point, max, true);

		if (summon.isFullReinforce)
			m_Cycle.SetOnAnim(point, true, true);
		else
			m_Cycle.SetOnAnim(point, true, false);
		m_Cycle.SetCloseAnim(max, true);
		m_Cycle.SetRankAnim(summon.Rank, false);
		m_Cycle.SetStarAnim(summon.Rank, false);
	}

	/// <summary>
	/// Fills from the new summon, then shows increases only: ATK going from 120 to 150 writes "30",
	/// while an equal or lower value leaves the label blank.
	/// </summary>
	public void CompareSet(Summons before, Summons now)
    {
		NormalSet(now);

		int diff;

		diff = before.ATK >= now.ATK ? 0 : now.ATK - before.ATK;

		if (diff > 0)
			m_ATKlbl.plus.text = (diff).ToString();

		diff = before.DEF >= now.DEF ? 0 : now.DEF - before.DEF;

		if (diff > 0)
			m_DEFlbl.plus.text = (diff).ToString();

		diff = before.HP >= now.HP ? 0 : now.HP - before.HP;

		if (diff > 0)
			m_HPlbl.plus.text = (diff).ToString();

		diff = before.LUC >= now.LUC ? 0 : now.LUC - before.LUC;

		if (diff > 0)
			m_LUClbl.plus.text = (diff).ToString();
	}

	/// <summary>
	/// Shop preview: the close and rank animations get the true flag, and no on animation is set.
	/// </summary>
	public void StoreSet(Summons summon)
    {
		
		Init();
		ValueInfo(summon);
		StateInfo(summon);
		FriendShipInfo(summon);
		OpenFunc(summon.KindID, summon.skillLevel, summon.OID);
		LeaderMarkUpdate();

		int point = summon.ReinforcePoint / 15;
		int max = summon.fullReinforce;

		m_Cycle.Init();
		m_Cycle.SetDecoAnim(point, max, true);
		m_Cycle.SetCloseAnim(max, true);
		m_Cycle.SetRankAnim(summon.Rank, true);
		m_Cycle.SetStarAnim(summon.Rank, false);
	}

	/// <summary>
	/// Like NormalSet, but the evolve button is hidden after OpenFunc, which may have just shown
	/// it.
	/// </summary>
	public void FriendSet(Summons summon)
    {
		Init();
		ValueInfo(summon);
		StateInfo(summon);
		FriendShipInfo(summon);
		OpenFunc(summon.KindID, summon.skillLevel, summon.OID);
		LeaderMarkUpdate();
		NGUITools.SetActive(m_EvolveBtn.gameObject, false);

		int point = Convert.ToInt32(summon.ReinforcePoint) / 15;

		m_Cycle.Init();
		m_Cycle.SetDecoAnim(0, 0, false);
		m_Cycle.SetCloseAnim(0, false);
		m_Cycle.SetDecoAnim(point, summon.fullReinforce, true);

		if (summon.isFullReinforce)
			m_Cycle.SetOnAnim(point, true, true);
		else
			m_Cycle.SetOnAnim(point, true, false);

		m_Cycle.SetCloseAnim(summon.fullReinforce, false);
		m_Cycle.SetRankAnim(summon.Rank, false);
		m_Cycle.SetStarAnim(summon.Rank, false);
	}

    /// <summary>
    /// Like FriendSet, but the close animation is capped at 10 until 10 blocks are filled. With a
    /// cap of 15 and 4 blocks it closes at 10; with 12 blocks it closes at 15.
    /// </summary>
    public void BossMonsterSet(Summons summon)
    {
        Init();
        ValueInfo(summon);
        StateInfo(summon);
        FriendShipInfo(summon);
        OpenFunc(summon.KindID, summon.skillLevel, summon.OID);
        LeaderMarkUpdate();
        NGUITools.SetActive(m_EvolveBtn.gameObject, false);

        int point = Convert.ToInt32(summon.ReinforcePoint) / 15;

        m_Cycle.Init();
        m_Cycle.SetDecoAnim(0, 0, false);
        m_Cycle.SetCloseAnim(0, false);
        m_Cycle.SetDecoAnim(point, summon.fullReinforce, true);

        if (summon.isFullReinforce)
            m_Cycle.SetOnAnim(point, true, true);
        else
            m_Cycle.SetOnAnim(point, true, false);

        if (summon.fullReinforce > 10)
        {
            if (point < 10)
                m_Cycle.SetCloseAnim(10, false);
            else
                m_Cycle.SetCloseAnim(summon.fullReinforce, false);
        }
        else
            m_Cycle.SetCloseAnim(summon.fullReinforce, false);
        m_Cycle.SetRankAnim(summon.Rank, false);
        m_Cycle.SetStarAnim(summon.Rank, false);
    }

	/// <summary>
	/// Also the deleCall handler for slot 23. An Average of 6 triggers a server request when
	/// online; any other value is formatted locally into the score label in parentheses.
	/// </summary>
	public void SetAverage(object arg1 = null, object arg2 = null, object arg3 = null)
    {
		if (m_nVisualID < 0)
			return;
		
		ProtoData.SummonsProtoInfo connectInfo = ProtoData.SummonsProto.GetSummonsInfo(m_nVisualID);

		if(connectInfo.Average == 6)
        {
			if (ZenriMexMgr.ModeID != ClientMode.None)
				ArdorServerCaller.Instance.C2S_GetAverage(connectInfo.ID);
		}
		else
        {
			m_txt.Length = 0;
			m_txt.Append("( ");
			m_txt.AppendFormat(LocalizeArdor.GetUIString("AVERAGE_INFO"), connectInfo.Average);
			m_txt.Append(" )");
			m_AverageScore.text = m_txt.ToString();
		}
	}

	/// <summary>
	/// Resets the page so the reply rebuilds the list from scratch, then requests page 1. Skipped
	/// without a client mode.
	/// </summary>
	public void CallByEvaluate()
	{
		if (ZenriMexMgr.ModeID == ClientMode.None)
			return;
		m_nEvaluatePage = 0;
		ArdorServerCaller.Instance.C2S_GetEvaluate(m_nVisualID, 1);
	}

	/// <summary>
	/// Page last passed to EnableEvaluate; 0 forces a full rebuild of the list.
	/// </summary>
	int m_nEvaluatePage = 0;
	public void EnableEvaluate(object arg1 = null, object arg2 = null, object arg3 = null)
	{
		int page = 1;
		// arg1 must be a boxed byte, since unboxing needs the exact type; without it the page
		// defaults to 1.
		if (arg1 != null)
			page = (byte)arg1;

		// A hidden list or a page of 0 or less gets a full build for the current kind. Otherwise
		// the update gets the page stored by the previous call, and the new page is stored only
		// afterward.
		if (!m_Evaluate.gameObject.activeSelf || m_nEvaluatePage <= 0)
			m_Evaluate.SetEvaluation(m_nVisualID);
		else
			m_Evaluate.SetEvaluationUpdate(m_nEvaluatePage);

		m_nEvaluatePage = page;
	}

	/// <summary>
	/// Same request as CallByEvaluate, but without the client mode check.
	/// </summary>
	public void EnableEvaluateReSet(object arg1 = null, object arg2 = null, object arg3 = null)
	{
		m_nEvaluatePage = 0;
		ArdorServerCaller.Instance.C2S_GetEvaluate(m_nVisualID, 1);
	}
}
