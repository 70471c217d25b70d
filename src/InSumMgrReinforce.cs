using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using ProtoData;
using ZenriMex;


/// <summary>
/// SetReinforce must run before the click and toggle handlers, because m_Inven is only assigned
/// there and almost every handler dereferences it.
/// </summary>
public class InSumMgrReinforce : MonoBehaviour
{

    /// <summary>
    /// Owning manager: it supplies the inventory (ReadSummonInven), the whale-type check, the
    /// over-reinforce panel and gold-store navigation, and it receives the result summon in
    /// GoToReinforce.
    /// </summary>
    [UnityEngine.HideInInspector]
    public Container_SumMgr    m_SumMgr;
    /// <summary>
    /// The summon held by this icon is the only record of the chosen target; null means no target
    /// is chosen, and ReinforceEquipFunc uses that to decide whether a tap picks a target or a
    /// material.
    /// </summary>
    public TownInvenSummonIcon m_TargetIcon;
    /// <summary>
    /// Fixed material slots. SummonPosition fills the first m_Summon.Count of them in list order,
    /// and a slot's index is the id that SummonRemove receives when the slot is tapped.
    /// </summary>
    public TownInvenSummonIcon[] m_SummonIcon;
    public UILabel m_SummonTitle;
    /// <summary>
    /// Fetched lazily in Init as the first Animation found under the target icon, inactive children
    /// included; TatgetIconSet replays its "ItemInput" clip.
    /// </summary>
    Animation     m_TargetAnim;

    /// <summary>
    /// A pair of labels for one stat: now shows the target's current value and plus shows only a
    /// positive gain predicted by CompareValue.
    /// </summary>
    [System.Serializable]
    public struct Valuelbl
    {
        public UILabel plus;
        public UILabel now;
        
        /// <summary>
        /// Clears both labels and skips any label that is not assigned, so a partly wired prefab
        /// does not throw here.
        /// </summary>
        public void NullSet()
        {
            if (plus != null)
                plus.text = string.Empty;
            if (now != null)
                now.text = string.Empty;
        }
    }
    public GameObject m_lblGroup;
    public Valuelbl   m_ATKlbl;
    public Valuelbl   m_DEFlbl;
    public Valuelbl   m_HPlbl;
    public Valuelbl   m_LUClbl;
    public UIButton   m_OverBtn;
    public UISprite   m_OverSprite;
    public GameObject m_OverInfo;
    public InDetailSummonCycle m_Cycle;
    public UISlider m_ReinSlider;
    public UISprite m_ReinBack;
    public UILabel  m_ReinTxt;
    /// <summary>
    /// Bar position, in reinforcement points, that is currently drawn. ReinforceSet(true) snaps it
    /// to the target's points, and ReieBarPlay moves it toward each new preview value.
    /// </summary>
    float           m_ReinBarValue;
    public UIButton m_ReinBtn;
    public UILabel  m_ReinValueTxt;
    /// <summary>
    /// Cached the first time Init needs it outside a tutorial.
    /// </summary>
    BoxCollider     m_ReinBtnCollider;

    /// <summary>
    /// Result summon from the last reinforcement. SetResultView stores it, GoToReinforce passes it
    /// to the manager, and Init clears it.
    /// </summary>
    ZenriMex.Summons m_ResultSum;
    public InSummonBuildUpAnim m_EventAnim;

    public GameObject m_goReinHelp;

    public UIToggle m_ReinPlusTap;  // 강화 지속기 사용
    public UILabel  m_ReinPlusTxt;  // 강화 지속기 텍스트
    /// <summary>
    /// Chosen materials in slot order. SummonEquip refuses a duplicate OID, and each entry stays
    /// out of the inventory list until TargetRemove or SummonRemove adds it back.
    /// </summary>
    List<ZenriMex.Summons> m_Summon = new List<ZenriMex.Summons>();

    /// <summary>
    /// Mirrors the potion toggle after ReinPlusCheck. Every IsEnableReinforceSummons call passes
    /// it, so point and gold previews include the potion's effect.
    /// </summary>
    bool m_bReinPlus;
    bool m_bReininPlusInit = true;

    TownInven m_Inven;
    /// <summary>
    /// Position in m_Inven.InvenSummon.NowSummons, or -1 when nothing is selected. Because it is an
    /// index and not an OID, it stays valid only until that list changes, which is why RemoveSummon
    /// is always called last.
    /// </summary>
    int       m_nSelectID;

    public int nSelectID
    {
        get { return m_nSelectID; }
    }
    /// <summary>
    /// Combined reinforcement points of target plus materials from the last ReinforceSet(false)
    /// preview. ErrorCheck compares it with the target's cap before it accepts another material.
    /// </summary>
    int       m_CurReinP;

    TownInven.BottomInfoSet m_Infoset = new TownInven.BottomInfoSet(string.Empty, string.Empty, true, true, null, null);

    public GameObject m_EventMark;
    /// <summary>
    /// Scratch OID list. ErrorCheck, CallByReinforce and NoticeReinforceFunc rebuild it from
    /// m_Summon before each use.
    /// </summary>
    List<ulong>   m_OIDs  = new List<ulong>();
    /// <summary>
    /// Shared text buffer. Every user clears it before appending, and ReinforceBar also writes to
    /// it, so text built here must be passed on before the bar is redrawn.
    /// </summary>
    StringBuilder m_txt   = new StringBuilder();

    CommonPopUp.PopupSet m_popUpSet = new CommonPopUp.PopupSet();
    /// <summary>
    /// Copy of the target taken just before the request is sent, so the result popup can show the
    /// stats as they were before.
    /// </summary>
    ZenriMex.Summons m_CurrentSummon;
    bool             m_bTutorial = false;


    /// <summary>
    /// True when every material slot holds a summon; it is also true when there are no slots at
    /// all.
    /// </summary>
    private bool IsSumFull
    {
        get 
        {
            for (byte byLoop = 0; byLoop < this.m_SummonIcon.Length; ++byLoop)
            {
                if (this.m_SummonIcon[byLoop].summon == null)
                    return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Returns the screen to an empty state: no target, no materials, no selection, toggle off and
    /// bar cleared. SetReinforce calls it before it reloads the inventory.
    /// </summary>
    void Init()
    {
        // init
        this.m_TargetIcon.SummonIconSet();
        this.m_SummonTitle.text = string.Empty;
        if (m_TargetAnim == null)
            m_TargetAnim = this.m_TargetIcon.GetComponentsInChildren<UnityEngine.Animation>(true)[0];
        for (byte i = 0; i < m_SummonIcon.Length; ++i)
        {
            UIPanel p = m_SummonIcon[i].gameObject.GetComponent<UIPanel>();
            if (p == null)
                p = m_SummonIcon[i].gameObject.AddComponent<UIPanel>();

            // Each slot gets a higher panel depth than the previous one, so when SummonPosition
            // packs four or more slots closely, later slots draw on top of earlier ones.
            p.depth = i + 2;
            // Tapping a filled material slot takes that material out.
            this.m_SummonIcon[i].clickFunc = SummonRemove;
            this.m_SummonIcon[i].SummonIconSet();
        }

        m_bReinPlus = false;

        m_Summon.Clear();
        SummonPosition();

        ReinforceValueInit();
        SlotSelectAnim();
        m_ReinValueTxt.text = "0";
        m_CurReinP       = 0;
        // With -1, ReinforceEquipFunc does nothing until a new selection is made.
        m_nSelectID = -1;

        m_bReininPlusInit = true;
        // The toggle is reset three ways (start state, value and Set) so that it shows off both
        // now and when it next activates.
        m_ReinPlusTap.startsActive = false;
        m_ReinPlusTap.value = false;
        m_ReinPlusTap.Set(false);

        NGUITools.SetActive(m_OverInfo, false);
        NGUITools.SetActive(m_EventMark.gameObject, false);

        NGUITools.SetActive(m_goReinHelp, false);

        // Outside a tutorial the reinforce button's collider is turned back on; during a tutorial
        // its state is left as it is.
        if (!MyQuestMgr.Instance.NowTutorialPlaying)
        {
            if (m_ReinBtnCollider == null)
                m_ReinBtnCollider = m_ReinBtn.GetComponent<BoxCollider>();
            if (m_ReinBtnCollider != null)
            {
                if (m_ReinBtnCollider.enabled == false)
                    m_ReinBtnCollider.enabled = true;
            }
        }

        m_ResultSum = null;
    }

    /// <summary>
    /// Inventory tap callback registered in SetReinforce. It ignores -1, a client mode of None, and
    /// icons with no summon, then treats the icon's idx as a position in NowSummons.
    /// </summary>
    void IconClick(int idx)
    {
        if (idx == -1)
            return;

        if (ZenriMexMgr.ModeID == ClientMode.None)
            return;

        TownInvenSummonIcon select = m_Inven.IconSummons.Find(x => x.idx == idx);

        if (select == null)
            return;

        if (select.summon == null)
            return;

        SelectSummon(idx);
    }

    /// <summary>
    /// Programmatic selection used by SetReinforce and TargetSearch. If the icon at idx already
    /// shows a summon, the icon's own click handler runs instead; otherwise the inventory marks idx
    /// as selected and SelectSummon runs directly.
    /// </summary>
    void IconSelect(int idx)
    {
        if (idx == -1)
            return;

        if (ZenriMexMgr.ModeID == ClientMode.None)
            return;
        TownInvenSummonIcon select = m_Inven.IconSummons.Find(x => x.idx == idx);

        if (select != null && select.summon != null)
        {
            select.clickFunc(idx);
            return;
        }

        m_Inven.InvenSummon.SummonSelect(idx);

        SelectSummon(idx);
    }

    /// <summary>
    /// Stores idx as m_nSelectID once the inventory list is non-empty and holds a summon there,
    /// then routes the choice. An idx past the end of the list throws on the indexer.
    /// </summary>
    void SelectSummon(int idx)
    {
        if (ZenriMexMgr.ModeID == ClientMode.None)
            return;
        m_Infoset.NullSet();

        if (this.m_Inven.InvenSummon.NowSummons.Count <= 0)
            return;

        ZenriMex.Summons summon = this.m_Inven.InvenSummon.NowSummons[idx];

        if (summon == null)
            return;

        m_nSelectID = idx;

        ReinforceEquipFunc();
    }

    /// <summary>
    /// Routes the selected summon. With no target, it is checked as a target and equipped. With a
    /// target, it is checked as a material, and some materials first raise a yes/no popup whose Yes
    /// runs SummonEquip. SummonEquip reads m_nSelectID again, so the selection must not change
    /// while a popup is open.
    /// </summary>
    void ReinforceEquipFunc()
    {
        if (ZenriMexMgr.ModeID == ClientMode.None)
            return;

        if (m_Inven.InvenSummon.NowSummons.Count <= 0)
            return;

        if (m_nSelectID < 0)
            return;
        if (m_Inven.InvenSummon.NowSummons.Count <= m_nSelectID)
            return;

        if (this.m_Inven.InvenSummon.NowSummons.Count <= 0)
            return;

        ZenriMex.Summons summon = this.m_Inven.InvenSummon.NowSummons[m_nSelectID];
        if (summon == null)
            return;

        m_popUpSet.NullSet();
        m_txt.Remove(0, m_txt.Length);

        // Target 선다가 안되어있다면,
        if (this.m_TargetIcon.summon == null)
        {
            if (ErrorCheck(true, summon) == false)
                return;

            TargetEquip();
        }
        else
        {
            // 재료가 될 애의 체크
            if (ErrorCheck(false, summon) == false)
                return;

            // 각성치가 15 이상이라면
            CommonPopUp.PopupSet popUpSet = new CommonPopUp.PopupSet();

            // Integer division, so any material with at least 15 points warns first. For example,
            // 32 / 15 = 2 raises the popup, while 14 / 15 = 0 does not.
            int nCheckRankUp = summon.ReinforcePoint / 15;

            if (nCheckRankUp > 0)
            {
                popUpSet.TitleText = LocalizeArdor.GetUIString("BUTTON_SUMMGR", "UI_ST");
                popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_NO", "UI_ST");
                popUpSet.RightText = LocalizeArdor.GetUIString("BUTTON_YES", "UI_ST");
                popUpSet.RightFunc = SummonEquip;

                UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popUpSet, LocalizeArdor.GetUIString("SUMMGR_BUILDUP_MAT_WARRRING","UI_ST").Replace("\\n", "\n"));

                return;
            }

            // An equipped material also needs confirmation before it is consumed.
            if (summon.bEquiped)
            {
                popUpSet.TitleText = LocalizeArdor.GetUIString("BUTTON_SUMMGR", "UI_ST");
                popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_NO", "UI_ST");
                popUpSet.RightText = LocalizeArdor.GetUIString("BUTTON_YES", "UI_ST");

                popUpSet.RightFunc = SummonEquip;

                this.m_txt.Remove(0, this.m_txt.Length);
                this.m_txt.AppendFormat("[FF0000]{0}[-]\n{1}", LocalizeArdor.GetUIString("WARRING_TITLE", "UI_ST"), LocalizeArdor.GetUIString("POPUP_SUMMGR_BUILD_ERROR_10", "UI_ST"));

                UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popUpSet, this.m_txt.ToString().Replace("\\n", "\n"));

                return;
            }

            // 원소 강화가 가능한 애들은 경고 메시지를 뛰운다..
            ZenriMex.eElement targetElement = this.m_TargetIcon.summon.element;
            ZenriMex.eElement materielElement = summon.element;

            // A material of an element-reinforce type goes in without a prompt only when the
            // target has the same base element or the same reinforce element; otherwise a warning
            // popup asks for confirmation. Any other material element skips this check.
            switch(materielElement)
            {
                case ZenriMex.eElement.Water_ElementReinforce:
                    if (!(targetElement == ZenriMex.eElement.Water
                        || targetElement == ZenriMex.eElement.Water_ElementReinforce))
                    {
                        WhaleSummonEquipWarring(summon);
                        return;
                    }
                    break;

                case ZenriMex.eElement.Fire_ElementReinforce:
                    if (!(targetElement == ZenriMex.eElement.Fire
                        || targetElement == ZenriMex.eElement.Fire_ElementReinforce))
                    {
                        WhaleSummonEquipWarring(summon);
                        return;
                    }
                    break;

                case ZenriMex.eElement.Wind_ElementReinforce:
                    if (!(targetElement == ZenriMex.eElement.Wind
                        || targetElement == ZenriMex.eElement.Wind_ElementReinforce))
                    {
                        WhaleSummonEquipWarring(summon);
                        return;
                    }
                    break;

                case ZenriMex.eElement.Earth_ElementReinforce:
                    if (!(targetElement == ZenriMex.eElement.Earth
                        || targetElement == ZenriMex.eElement.Earth_ElementReinforce))
                    {
                        WhaleSummonEquipWarring(summon);
                        return;
                    }
                    break;

                case ZenriMex.eElement.Dark_ElementReinforce:
                    if (!(targetElement == ZenriMex.eElement.Dark
                        || targetElement == ZenriMex.eElement.Dark_ElementReinforce))
                    {
                        WhaleSummonEquipWarring(summon);
                        return;
                    }
                    break;

                case ZenriMex.eElement.Light_ElementReinforce:
                    if (!(targetElement == ZenriMex.eElement.Light
                        || targetElement == ZenriMex.eElement.Light_ElementReinforce))
                    {
                        WhaleSummonEquipWarring(summon);
                        return;
                    }
                    break;                

            }

            

            SummonEquip();
        }
    }

    /// <summary>
    /// Puts the selected summon into the target icon and titles it from its proto, snaps the bar to
    /// the target's own points through ReinforceSet(true), then removes it from the inventory list.
    /// The removal comes last because the summon was looked up by index.
    /// </summary>
    void TargetEquip()
    {
        if (ZenriMexMgr.ModeID == ClientMode.None)
            return;

        if (this.m_Inven.InvenSummon.NowSummons.Count <= 0)
            return;

        ZenriMex.Summons summon = this.m_Inven.InvenSummon.NowSummons[m_nSelectID];

        if (summon == null)
            return;

        SummonsProtoInfo proto = SummonsProto.GetSummonsInfo(summon.KindID);
        this.m_TargetIcon.SummonIconSet(summon, 0);
        this.m_SummonTitle.text = proto.Name;

        ReinforceSet(true);

        SlotSelectAnim();

        this.m_Inven.InvenSummon.RemoveSummon(this.m_TargetIcon.summon.OID);
    }

    /// <summary>
    /// Shows the element-mismatch warning and runs SummonEquip only if the player answers Yes.
    /// </summary>
    public void WhaleSummonEquipWarring(ZenriMex.Summons summon)
    {
        CommonPopUp.PopupSet popUpSet = new CommonPopUp.PopupSet();

        popUpSet.TitleText = LocalizeArdor.GetUIString("BUTTON_SUMMGR", "UI_ST");
        popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_NO", "UI_ST");
        popUpSet.RightText = LocalizeArdor.GetUIString("BUTTON_YES", "UI_ST");

        popUpSet.RightFunc = SummonEquip;

        this.m_txt.Remove(0, this.m_txt.Length);
        this.m_txt.AppendFormat("[FF0000]{0}[-]\n{1}", LocalizeArdor.GetUIString("WARRING_TITLE", "UI_ST"), LocalizeArdor.GetUIString("POPUP_SUMMGR_BUILD_ERROR_15", "UI_ST"));

        UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popUpSet, this.m_txt.ToString().Replace("\\n", "\n"));
    }

    /// <summary>
    /// Plays the target icon's "ItemInput" clip and, 0.1 seconds later, runs the same refresh and
    /// inventory removal as the end of TargetEquip; the icon itself must already hold the target.
    /// </summary>
    IEnumerator TatgetIconSet()
    {
        this.m_TargetAnim.Stop();
        this.m_TargetAnim.PlayQueued("ItemInput", QueueMode.PlayNow);
        yield return new WaitForSeconds(0.1f);

        ReinforceSet(true);

        SlotSelectAnim();

        this.m_Inven.InvenSummon.RemoveSummon(this.m_TargetIcon.summon.OID);
    }

    /// <summary>
    /// Appends the selected summon as a material, re-lays the slots, recomputes the preview and
    /// removes the summon from the inventory list. The OID check makes a repeated confirm add
    /// nothing.
    /// </summary>
    void SummonEquip()
    {
        if (ZenriMexMgr.ModeID == ClientMode.None)
            return;

        ZenriMex.Summons summon = this.m_Inven.InvenSummon.NowSummons[m_nSelectID];
        if (summon == null)
            return;

        if (this.m_Summon.FindIndex(x => x.OID == summon.OID) > -1)
            return;

        this.m_Summon.Add(summon);

        SummonPosition();

        ReinforceSet(false);
        SlotSelectAnim();

        this.m_Inven.InvenSummon.RemoveSummon(summon.OID);
    }

    /// <summary>
    /// id is not used; the call depends only on the target icon's contents.
    /// </summary>
    void TargetRemove(int id)
    {
        if (this.m_TargetIcon.summon == null)
            return;

        ZenriMex.Summons summon = this.m_TargetIcon.summon;

        this.m_TargetIcon.SummonIconSet(null, 0);
        this.m_SummonTitle.text= string.Empty;
        // Taking the target out returns it and all materials to the inventory and clears the
        // materials.
        this.m_Inven.InvenSummon.AddSummon(summon.OID);
        for (int i = 0; i < this.m_Summon.Count; i++)
            this.m_Inven.InvenSummon.AddSummon(this.m_Summon[i].OID);

        this.m_Summon.Clear();
        SummonPosition();
        ReinforceValueInit();

        SlotSelectAnim();
    }

    /// <summary>
    /// id is the slot index. The slot's summon is looked up in m_Summon by OID, which works because
    /// SummonPosition fills slots from that list. The material goes back to the inventory and the
    /// preview is recomputed.
    /// </summary>
    void SummonRemove(int id)
    {
        if (id == -1)
            return;

        if (this.m_SummonIcon[id].summon == null)
            return;

        ZenriMex.Summons summon = this.m_SummonIcon[id].summon;

        this.m_Inven.InvenSummon.AddSummon(summon.OID);

        this.m_Summon.RemoveAt(this.m_Summon.FindIndex(x => x.OID == summon.OID));
        SummonPosition();

        ReinforceSet(false);
        SlotSelectAnim();
    }

    /// <summary>
    /// Hides every slot and then shows the first count of them, each filled from m_Summon. For
    /// count 1 the slot sits at x 0. For 2 slots the layout starts at -55 with steps of 110, giving
    /// -55 and 55. For 3 it starts at -110, giving -110, 0 and 110. For four or more the slots
    /// spread evenly from -150 to 150; with 4, the step is 300/3 = 100, giving -150, -50, 50 and
    /// 150.
    /// </summary>
    void SummonPosition()
    {
        int count = this.m_Summon.Count;

        for (byte byLoop = 0; byLoop < this.m_SummonIcon.Length; byLoop++)
        {
            NGUITools.SetActive(m_SummonIcon[byLoop].gameObject, false);

            // With an empty list count - 1 is -1, so no slot is shown. Materials beyond the number
            // of slots are never drawn.
            if (byLoop <= count - 1)
            {
                this.m_SummonIcon[byLoop].SummonIconSet(this.m_Summon[byLoop], byLoop);

                if (count == 1)
                    this.m_SummonIcon[byLoop].transform.localPosition = new Vector3(0, 25f, 0);
                else if (count < 4)
                {
                    float xPosition = count % 2 != 0 ? -110 : -55;
                    this.m_SummonIcon[byLoop].transform.localPosition = new Vector3(xPosition + 110 * byLoop, 25, 0);  
                }
                else
                {
                    float xPosition = -150;
                    float xOffset = 300f / (count - 1);

                    this.m_SummonIcon[byLoop].transform.localPosition = new Vector3(xPosition + xOffset * byLoop, 25, 0);
                }
                NGUITools.SetActive(m_SummonIcon[byLoop].gameObject, true);  
            }
        }
    }

    /// <summary>
    /// Installed as the inventory's sort hook in SetReinforce; its body does nothing with the list.
    /// </summary>
    void SummonSort(List<TownInvenSummonIcon> list)
    {

    }

    /// <summary>
    /// Picks an inventory entry without popups. With no target, it picks the first entry that
    /// passes the target check. With a target that is not fully reinforced, the first condition is
    /// already true, so index 0 is picked. With a full target, it picks the first entry that passes
    /// the material check. If none qualifies it falls back to index 0.
    /// </summary>
    void TargetSearch()
    {
        if (ZenriMexMgr.ModeID == ClientMode.None)
            return;

        m_nSelectID = -1;

        if (this.m_Inven.InvenSummon.NowSummons.Count <= 0)
            return;

        List<ZenriMex.Summons> invenList = this.m_Inven.InvenSummon.NowSummons;

        for (int j = 0; j < invenList.Count; j++)
        {
            if(this.m_TargetIcon.summon == null)
            {
                if (ErrorCheck(true, invenList[j], true) == true)
                {
                    IconSelect(j);
                    return;
                }
            }
            else 
            {
                if (this.m_TargetIcon.summon.isFullReinforce == false || ErrorCheck(false, invenList[j], true) == true)
                {
                    IconSelect(j);
                    return;
                }
            }
        }
        IconSelect(0);
    }

    /// <summary>
    /// Clears the bar, cycle decoration, cost text, stat labels and over-reinforce controls. It
    /// stops the bar coroutine first so a running animation cannot redraw the bar after the reset;
    /// stopping by name works because ReieBarPlay is always started by name.
    /// </summary>
    void ReinforceValueInit()
    {
        StopCoroutine("ReieBarPlay");
        m_Cycle.Init();
        m_Cycle.SetDecoAnim(0,0,false);
        m_Cycle.SetCloseAnim(0,false);

        m_ReinBarValue = 0;
        m_ReinSlider.value = 0;
        m_ReinBack.color = new Color(1, 1, 1, 1);
        m_ReinTxt.text = "0/0";

        m_ReinValueTxt.text = "0";
        m_CurReinP = 0;

        m_ATKlbl.NullSet();
        m_DEFlbl.NullSet();
        m_HPlbl.NullSet();
        m_LUClbl.NullSet();

        NGUITools.SetActive(m_lblGroup, false);
        NGUITools.SetActive(m_goReinHelp, false);
        NGUITools.SetActive(this.m_OverBtn.gameObject, false);
    }

    /// <summary>
    /// isTarget true shows only the target's own points and snaps the bar to them. isTarget false
    /// asks the user model for the combined points and gold of target plus materials with the
    /// potion flag, updates m_CurReinP, and animates the bar toward the new total. Either way, a
    /// bar animation that is already running is stopped first.
    /// </summary>
    void ReinforceSet(bool isTarget = false)
    {
        StopCoroutine("ReieBarPlay");

        if(isTarget)
        {
            if (this.m_TargetIcon.summon == null)
            {
                return;
            }
            else
            {
                ReinforceBar(this.m_TargetIcon.summon, this.m_TargetIcon.summon.ReinforcePoint);
                m_ReinBarValue = Convert.ToSingle(this.m_TargetIcon.summon.ReinforcePoint);
                CycleFunc(this.m_TargetIcon.summon, m_ReinBarValue);

                OverReinforceCheck(true);
                CompareValue();

                if (this.m_TargetIcon.summon.isFullReinforce)
                    this.m_ReinSlider.value = 1f;
            }

        }
        else
        {
            List<UInt64> oids = new List<UInt64>();

            for (byte i = 0; i < m_Summon.Count; ++i)
            {
                if (m_Summon[i] != null)
                    oids.Add(m_Summon[i].OID);
            }

            ZenriMex.User me = ZenriMexMgr.MyUser;

            Int16 nCalReinP = 0;
            int nCalGold    = 0;

            // Requires a target. Callers reach this branch only after a target is equipped, and
            // materials exist only while a target does, because TargetRemove clears them.
            me.IsEnableReinforceSummons(this.m_TargetIcon.summon.OID, oids.ToArray(), out nCalReinP, out nCalGold, m_bReinPlus);

            // The cost turns red with NGUI color markup when the player's gold is less than the
            // computed cost.
            if (me.Gold >= nCalGold)
            {
                this.m_ReinValueTxt.text = string.Format("{0:n0}", nCalGold);
            }
            else
            {
                this.m_txt.Remove(0, this.m_txt.Length);
                this.m_txt.AppendFormat("[FF0000]{0}[-]", string.Format("{0:n0}", nCalGold));

                this.m_ReinValueTxt.text = string.Format("{0:n0}", this.m_txt.ToString());
            }

            int nMatReinP = (this.m_TargetIcon.summon.Rank + this.m_TargetIcon.summon.maxReinforce + 2) * 15;
            int deltaReinP = Mathf.Abs(this.m_CurReinP - nCalReinP);
            this.m_CurReinP = nCalReinP;

            // A stat preview and a disabled over-reinforce check apply only while materials are
            // present; with none, the over-reinforce button is evaluated and the stat labels are
            // hidden.
            if(oids.Count > 0)
            {
                OverReinforceCheck(false);
                CompareValue(this.m_TargetIcon.summon, nCalReinP);
            }
            else
            {
                OverReinforceCheck(true);
                CompareValue();
            }

            CycleFunc(this.m_TargetIcon.summon,nCalReinP);
            // Started by name so that StopCoroutine("ReieBarPlay") in ReinforceSet and
            // ReinforceValueInit can cancel it.
            StartCoroutine("ReieBarPlay", nCalReinP);
        }
    }

    /// <summary>
    /// Moves m_ReinBarValue toward reinP at 12 points per second and redraws each frame, clamping
    /// to reinP and ending when it passes it. For example, going from 20 to 35 takes about 1.25
    /// seconds. When the values are equal, the downward branch overshoots on the first frame and
    /// ends right away.
    /// </summary>
    IEnumerator ReieBarPlay(Int16 reinP)
    {
        if (this.m_TargetIcon.summon == null)
            yield break;

        float  freinP = Convert.ToSingle(reinP);
        ZenriMex.Summons summon = this.m_TargetIcon.summon;

        bool  up = (freinP > m_ReinBarValue) ? true : false;

        while(true)
        {
            if (up)
            {
                m_ReinBarValue += Time.deltaTime*12f;
                if (m_ReinBarValue > freinP)
                {
                    m_ReinBarValue = freinP;
                    ReinforceBar(summon, m_ReinBarValue);
                    break;
                }
            }
            else
            {
                m_ReinBarValue -= Time.deltaTime * 12f;
                if (m_ReinBarValue < freinP)
                {
                    m_ReinBarValue = freinP;
                    ReinforceBar(summon, m_ReinBarValue);
                    break;
                }
            }

            ReinforceBar(summon, m_ReinBarValue);
            yield return null;
        }
    }

    /// <summary>
    /// Draws the bar as progress within the current 15-point step. For 37 points, the remainder 7
    /// gives a fill of 7/15 ≈ 0.47 and a cutoff of ceil(37/15) * 15 = 45, so the label reads "37 /
    /// 45" while the summon's full point total is above 45.
    /// </summary>
    void ReinforceBar(ZenriMex.Summons summon, float reinforcePoint)
    {
        float chkView = reinforcePoint;
        float reinforceBarRemainPoint = reinforcePoint % System.Convert.ToSingle(15);        
        // Only exactly 15 points counts as a completed first step with a full bar. At 30 the
        // remainder is 0, so the bar shows empty and the cutoff is ceil(2) * 15 = 30.
        if(reinforceBarRemainPoint == 0 && ((chkView / System.Convert.ToSingle(15)) == 1))
        {
            reinforceBarRemainPoint = System.Convert.ToSingle(15);
        }

        int sliderCutOffPoint = Mathf.CeilToInt(reinforcePoint / 15) * 15;
        
        float value = reinforceBarRemainPoint / System.Convert.ToSingle(15);
        if (chkView < 0)
            chkView = 0;

        this.m_txt.Remove(0, this.m_txt.Length);

        // Three label forms: the points against the next step's cutoff while the full total is
        // beyond it, "Max / Max" once the points reach the full total, and the points against
        // "Max" while in the final step. The points are printed after conversion to a byte.
        if (summon.fullReinforcePoint > sliderCutOffPoint)
        {
            this.m_txt.AppendFormat("{0} / {1}", System.Convert.ToByte(chkView),sliderCutOffPoint);
        }
        else if (summon.fullReinforcePoint <= chkView)
        {
            this.m_txt.AppendFormat("{0} / {1}", "Max", "Max");
        }
        else
        {
            this.m_txt.AppendFormat("{0} / {1}", System.Convert.ToByte(chkView), "Max");
        }

        // Below the full total, the slider shows the step fraction. At or above it, the slider is
        // empty when the drawn value equals the target's stored points, and full when materials
        // have pushed the value past that.
        if (summon.fullReinforcePoint > chkView)
        {
            this.m_ReinSlider.value = value;
        }
        else if (Mathf.Abs(chkView - summon.ReinforcePoint) <= 0)
        {
            this.m_ReinSlider.value = 0;
        }
        else
        {
            this.m_ReinSlider.value = 1f;
        }

        // At 150 points or more (ten steps) the bar background turns red. Only ReinforceValueInit
        // sets it back to white.
        bool isDanger = (reinforcePoint / 15 >= 10) ? true : false;
        if (isDanger)
        {
            this.m_ReinBack.color = Color.red;
        }

        this.m_ReinTxt.text = this.m_txt.ToString();
    }

    /// <summary>
    /// Lights one cycle mark per completed 15-point step; 37 points lights 2. deco is the target's
    /// full decoration count. When the points reach the cap (Rank + maxReinforce + 2) * 15, for
    /// example (3 + 5 + 2) * 15 = 150, or when the target is already full, the completed state is
    /// shown.
    /// </summary>
    void CycleFunc(ZenriMex.Summons summon, float reinforcePoint)
    {
        int onCnt = System.Convert.ToInt32(reinforcePoint) / 15;
        int deco  = summon.fullReinforce;

        m_Cycle.Init();
        m_Cycle.SetDecoAnim(onCnt, deco,false);
        
        if (summon.isFullReinforce)
        {
            m_Cycle.SetOnAnim(onCnt, true, true);
        }
        else
        {
            int CheckReinPoint = (summon.Rank + summon.maxReinforce + 2) * 15;
            if (CheckReinPoint > reinforcePoint)
            {
                m_Cycle.SetOnAnim(onCnt, true);
            }
            else
            {
                onCnt = deco;
                m_Cycle.SetOnAnim(onCnt,true, true);
            }
        }
        
        // With more than ten decorations, the close animation stops at 10 until at least ten marks
        // are lit; otherwise it uses the full decoration count.
        if (deco > 10)
        {
            if (onCnt < 10)
            {
                m_Cycle.SetCloseAnim(10,false);
            }
            else
            {
                m_Cycle.SetCloseAnim(deco,false);
            }
        }
        else
        {
            m_Cycle.SetCloseAnim(deco,false);
        }
        
        m_Cycle.SetRankAnim(summon.Rank,false);
        m_Cycle.SetStarAnim(summon.Rank,false);
    }

    /// <summary>
    /// Shows the over-reinforce button and its help only for a target that is not of the whale
    /// type, and only when isCheck is true. The button is enabled when the inventory holds another
    /// summon of the same KindID that is not the target and not the main summon, and the
    /// over-reinforce check on the two returns success or the rare-summon code; otherwise the
    /// button is shown dimmed at half alpha with its collider off.
    /// </summary>
    void OverReinforceCheck(bool isCheck = false)
    {
        if(this.m_TargetIcon.summon == null)
        {
            NGUITools.SetActive(m_goReinHelp, false);
            NGUITools.SetActive(this.m_OverBtn.gameObject, false);
        }
        else if(m_SumMgr.OrAttributeWhale(m_TargetIcon.summon))
        {
            NGUITools.SetActive(m_goReinHelp, false);
            NGUITools.SetActive(this.m_OverBtn.gameObject, false);
        }
        else
        {
            if(isCheck)
            {
                ZenriMex.User me = ZenriMexMgr.MyUser;

                Byte Over1OnOff = 0;
                Int32 Over2OnOff = 0;

                // Only the first matching inventory summon is tested; others of the same kind are
                // not tried.
                int nCheckSummon = this.m_Inven.InvenSummon.NowSummons.FindIndex(x => x.KindID == this.m_TargetIcon.summon.KindID
                                                                                      && x.OID != this.m_TargetIcon.summon.OID
                                                                                      && me.GetMainSummonChkec(x.OID) == false);
                if (nCheckSummon > -1)
                {
                    Byte bRet = me.IsEnableMaxReinforceSummons(this.m_TargetIcon.summon.OID, this.m_Inven.InvenSummon.NowSummons[nCheckSummon].OID, out Over1OnOff, out Over2OnOff);

                    if (bRet == (Byte)eCommonReturn.CR_SUCCESS || bRet == (Byte)eCommonReturn.CR_ERROR_REINFORCE_RARE_SUMMON)
                    {
                        this.m_OverBtn.GetComponent<BoxCollider>().enabled = true;
                        m_OverSprite.color = new Color(1, 1, 1, 1);
                    }
                    else
                    {
                        this.m_OverBtn.GetComponent<BoxCollider>().enabled = false;
                        m_OverSprite.color = new Color(1, 1, 1, 0.5f);
                    }
                }
                else
                {
                    this.m_OverBtn.GetComponent<BoxCollider>().enabled = false;
                    m_OverSprite.color = new Color(1, 1, 1, 0.5f);
                }
                
                NGUITools.SetActive(m_goReinHelp, true);
                NGUITools.SetActive(this.m_OverBtn.gameObject, true);
                return;
            }

            NGUITools.SetActive(m_goReinHelp, false);
            NGUITools.SetActive(this.m_OverBtn.gameObject, false);
        }
    }

    /// <summary>
    /// With no summon, or a whale-type summon, the stat group is hidden. Otherwise it builds a
    /// hypothetical summon with the same exp, kind and max reinforce but with reinP points, shows
    /// the current stats, and shows the difference only when it is positive. For example, an ATK of
    /// 1200 rising to 1350 shows "+150".
    /// </summary>
    void CompareValue(ZenriMex.Summons now = null, Int16 reinP = 0)
    {
        if(now == null)
        {
            NGUITools.SetActive(this.m_lblGroup.gameObject, false);
            return;
        }
        else if(m_SumMgr.OrAttributeWhale(now))
        {
            NGUITools.SetActive(this.m_lblGroup.gameObject, false);
            return;
        }
        else
            NGUITools.SetActive(this.m_lblGroup.gameObject, true);

        SummonsInfo summonInfo = new SummonsInfo();
        summonInfo.m_Exp = now.Exp;
        summonInfo.m_KindID = now.KindID;
        summonInfo.m_MaxReinforce = now.maxReinforce;
        summonInfo.m_Reinforce = reinP;

        ZenriMex.Summons afterSummon = new Summons(summonInfo);

        // ATK
        this.m_ATKlbl.now.text = string.Format("{0:n0}", now.ATK);
        this.m_ATKlbl.plus.text = string.Empty;
        
        // DEF
        this.m_DEFlbl.now.text = string.Format("{0:n0}", now.DEF);
        this.m_DEFlbl.plus.text = string.Empty;

        // HP
        this.m_HPlbl.now.text = string.Format("{0:n0}", now.HP);
        this.m_HPlbl.plus.text = string.Empty;

        // LUC
        this.m_LUClbl.now.text = string.Format("{0:n0}", now.LUC);
        this.m_LUClbl.plus.text = string.Empty;

        int nDeltaATK = afterSummon.ATK - now.ATK;
        if (nDeltaATK > 0)
        {
            this.m_ATKlbl.plus.text = "+" + string.Format("{0:n0}", nDeltaATK);
        }

        int deltaDEF = afterSummon.DEF - now.DEF;
        if(deltaDEF > 0)
        {
            this.m_DEFlbl.plus.text = "+" + string.Format("{0:n0}", deltaDEF);
        }

        int deltaHP = afterSummon.HP - now.HP;
        if (deltaHP > 0)
        {
            this.m_HPlbl.plus.text = "+" + string.Format("{0:n0}", deltaHP);
        }

        int deltaLUC = afterSummon.LUC - now.LUC;
        if (deltaLUC > 0)
        {
            this.m_LUClbl.plus.text = "+" + string.Format("{0:n0}", deltaLUC);
        }
    }

    /// <summary>
    /// Turns off the selection highlight on the target icon and on every material slot.
    /// </summary>
    void SlotSelectAnim()
    {
        NGUITools.SetActive(this.m_TargetIcon.select.gameObject, false);

        for (byte i = 0; i < this.m_SummonIcon.Length; ++i)
        {
            NGUITools.SetActive(this.m_SummonIcon[i].select.gameObject, false);
        }
    }

    /// <summary>
    /// Performs its lookups and returns; it changes no state.
    /// </summary>
    void SummonDetailInfo()
    {
        if (m_nSelectID < -1)
            return;

        if (this.m_Inven.InvenSummon.NowSummons.Count <= 0)
            return;

        ZenriMex.Summons summon = this.m_Inven.InvenSummon.NowSummons[m_nSelectID];
        if (summon == null)
            return;
    }

    // 각종 오류 체크...
    // 0. 선다된 애가 없다면 >> 상관없음
    // 1. 서리 소드 - 60 이상, 만렙이 아닐것     ERR_NEED_REIN_MAX_USE_SWORD
    // 2. 서리 로드(본체), 상위 원소 타입         ERR_NEED_REIN_MAX_USE_VANILRAND
    // 3. 선다 최대 강화치보다 작은것들           ERR_NEED_REIN_MAX_USE_WORSE
    // 4. 지배종                                  ERR_NEED_REIN_MAX_USE_WHALE
    // 5. 초월종                                  ERR_NEED_REIN_MAX_USE_OVER_WHALE
    // 6. 특전이 달린 애들 (-> 필요악인듯)       ERR_NEED_REIN_MAX_USE_QUEST_TROPHY      
    // 7. 서리 가디언                             ERR_SAME_ELEMENT_REIN_MORE_60
    // 8. 레어가 다를떄                           ERR_MATE_SUMMON_RARE
    // 9. 원소가 다를떄                           ERR_MATE_SUMMON_ELEMENT
    // 10. 같은 원소                              ERR_MATE_SUMMON_CONTROVERSY_ELEMENT
    // 11. 네임드                                 ERR_SUMMON_NAMED //enum NamedType
    // 12 .오브                                   ERR_OVER_SUMMON
    // 13. 최대 강화치
    // 14. 이벤트 몹 ERR_EVENT_MONSTER
    bool ErrorCheck(bool isTarget = true, ZenriMex.Summons summon = null,bool notErrorMsg = false)
    {
        // isTarget checks the summon as a target against the current materials. Otherwise it
        // checks the summon as one more material against the chosen target. It returns false on
        // rejection and shows the matching localized message unless notErrorMsg is true. A return
        // code that the switch does not list still fails, with an empty message.
        ZenriMex.User me = ZenriMexMgr.MyUser;

        Int16 pointCheck = 0;
        int goldCheck    = 0;

        // The list is rebuilt from m_Summon each call; in the material branch the candidate is
        // then appended, so the check sees the proposed set.
        m_OIDs.Clear();

        for (byte i = 0; i < m_Summon.Count; ++i)
        {
            if (m_Summon[i] != null)
                m_OIDs.Add(m_Summon[i].OID);
        }

        m_popUpSet.NullSet();
        m_popUpSet.TitleText = LocalizeArdor.GetUIString("POPUP_SUMMGR_BUILD_ERROR_T", "UI_ST");
        m_popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");

        m_txt.Remove(0, m_txt.Length);

        if (isTarget)
        {
            byte bRet = me.IsEnableReinforceSummons(summon.OID, m_OIDs.ToArray(),out pointCheck,out goldCheck, m_bReinPlus);
            // Codes numerically above CR_SUCCESS are treated as failures, except that the
            // NPC-invalid and over-limit codes are let through when choosing a target.
            if (bRet > (Byte)eCommonReturn.CR_SUCCESS && bRet != (Byte)eCommonReturn.CR_FAILED_NPC_INVALID && bRet != (Byte)eCommonReturn.CR_ERROR_REINFORCE_OVER_LIMIT)
            {
                // 선다해도 되는짐승인지아닌지..
                switch (bRet)
                {
                    case (byte)eCommonReturn.CR_ERROR_REINFORCE_WORSE_SUMMON: // 너보다 큰애.
                        this.m_txt.AppendFormat("{0}", LocalizeArdor.GetUIString("POPUP_SUMMGR_BUILD_ERROR_1", "UI_ST"));
                        break;

                    case (byte)eCommonReturn.CR_ERROR_REINFORCE_WHALESUMMON: // 지배종....
                        this.m_txt.AppendFormat("{0}", LocalizeArdor.GetUIString("POPUP_SUMMGR_BUILD_ERROR_2", "UI_ST"));
                        break;

                    case (byte)eCommonReturn.CR_ERROR_REINFORCE_OVER_SUMMON: // 초월종....
                        this.m_txt.AppendFormat("{0}", LocalizeArdor.GetUIString("POPUP_SUMMGR_BUILD_ERROR_3", "UI_ST"));
                        break;

                    case (byte)eCommonReturn.CR_ERROR_REINFORCE_HAS_FUNCTION_SUMMON: // 특전이 달린 애들..
                        this.m_txt.AppendFormat("{0}", LocalizeArdor.GetUIString("POPUP_SUMMGR_BUILD_ERROR_5", "UI_ST"));
                        break;
                    case (byte)eCommonReturn.CR_ERROR_REINFORCE_SAME_ELEMENT_MORE_60: // 서리 
                        this.m_txt.AppendFormat("{0}", LocalizeArdor.GetUIString("POPUP_SUMMGR_BUILD_ERROR_6", "UI_ST"));
                        break;
                    case (byte)eCommonReturn.CR_ERROR_REINFORCE_RARE_SUMMON: // 레어가 다를떄
                        this.m_txt.AppendFormat("{0}", LocalizeArdor.GetUIString("POPUP_SUMMGR_BUILD_ERROR_7", "UI_ST"));
                        break;
                    case (byte)eCommonReturn.CR_ERROR_REINFORCE_ELEMENT_SUMMON: // 원소가 다를때
                        this.m_txt.AppendFormat("{0}", LocalizeArdor.GetUIString("POPUP_SUMMGR_BUILD_ERROR_8", "UI_ST"));
                        break;
                    case (byte)eCommonReturn.CR_ERROR_REINFORCE_CONTROVERSY_ELEMENT_SUMMON: // 같은 원소
                        this.m_txt.AppendFormat("{0}", LocalizeArdor.GetUIString("POPUP_SUMMGR_BUILD_ERROR_9", "UI_ST"));
                        break;

                    case (byte)eCommonReturn.CR_ERROR_REINFORCE_NAMED_SUMMON: // 네임드
                        this.m_txt.AppendFormat("{0}", LocalizeArdor.GetUIString("POPUP_SUMMGR_BUILD_ERROR_10", "UI_ST"));
                        break;

                    case (byte)eCommonReturn.CR_ERROR_REINFORCE_AVATAR : // ERR_OVER_SUMMON :
                        this.m_txt.AppendFormat("{0}", LocalizeArdor.GetUIString("POPUP_SUMMGR_BUILD_ERROR_12", "UI_ST"));
                        break;
                }
                if(notErrorMsg == false)
                     UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(m_popUpSet, this.m_txt.ToString().Replace("\\n", "\n"));

                return false;
            }

            return true;
        }
        else
        {
            // Refuses when more than ten materials are already listed, before the candidate is
            // added.
            if (m_OIDs.Count > 10)
            {
                if (notErrorMsg == false)
                    UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(m_popUpSet,LocalizeArdor.GetUIString("FULL_MATERIAL", "UI_ST").Replace("\\n", "\n"));

                return false;
            }

            // 타겟이 선다되었을때의 체크
            m_OIDs.Add(summon.OID);

            // For a material, only the over-limit code is let through; the NPC-invalid code is
            // rejected here with its own message.
            byte bRet = me.IsEnableReinforceSummons(this.m_TargetIcon.summon.OID, m_OIDs.ToArray(), out pointCheck, out goldCheck, m_bReinPlus);
            if (bRet > (Byte)eCommonReturn.CR_SUCCESS &&  bRet != (Byte)eCommonReturn.CR_ERROR_REINFORCE_OVER_LIMIT)
            {
                switch (bRet)
                {
                    case (byte)eCommonReturn.CR_ERROR_REINFORCE_WORSE_SUMMON: // 너보다 큰애.
                        this.m_txt.AppendFormat("{0}", LocalizeArdor.GetUIString("POPUP_SUMMGR_BUILD_ERROR_1", "UI_ST"));
                        break;

                    case (byte)eCommonReturn.CR_ERROR_REINFORCE_WHALESUMMON: // 지배종....
                        this.m_txt.AppendFormat("{0}", LocalizeArdor.GetUIString("POPUP_SUMMGR_BUILD_ERROR_2", "UI_ST"));
                        break;

                    case (byte)eCommonReturn.CR_ERROR_REINFORCE_OVER_SUMMON: // 초월종....
                        this.m_txt.AppendFormat("{0}", LocalizeArdor.GetUIString("POPUP_SUMMGR_BUILD_ERROR_3", "UI_ST"));
                        break;

                    case (byte)eCommonReturn.CR_FAILED_NPC_INVALID: // NPC,
                        this.m_txt.AppendFormat("{0}", LocalizeArdor.GetUIString("POPUP_SUMMGR_BUILD_ERROR_4", "UI_ST"));
                        break;

                    case (byte)eCommonReturn.CR_ERROR_REINFORCE_HAS_FUNCTION_SUMMON: // 특전이 달린 애들..
                        this.m_txt.AppendFormat("{0}", LocalizeArdor.GetUIString("POPUP_SUMMGR_BUILD_ERROR_5", "UI_ST"));
                        break;
                    case (byte)eCommonReturn.CR_ERROR_REINFORCE_SAME_ELEMENT_MORE_60: // 서리 
                        this.m_txt.AppendFormat("{0}", LocalizeArdor.GetUIString("POPUP_SUMMGR_BUILD_ERROR_6", "UI_ST"));
                        break;
                    case (byte)eCommonReturn.CR_ERROR_REINFORCE_RARE_SUMMON: // 레어가 다를떄
                        this.m_txt.AppendFormat("{0}", LocalizeArdor.GetUIString("POPUP_SUMMGR_BUILD_ERROR_7", "UI_ST"));
                        break;
                    case (byte)eCommonReturn.CR_ERROR_REINFORCE_ELEMENT_SUMMON: // 원소가 다를때
                        this.m_txt.AppendFormat("{0}", LocalizeArdor.GetUIString("POPUP_SUMMGR_BUILD_ERROR_8", "UI_ST"));
                        break;
                    case (byte)eCommonReturn.CR_ERROR_REINFORCE_CONTROVERSY_ELEMENT_SUMMON: // 같은 원소
                        this.m_txt.AppendFormat("{0}", LocalizeArdor.GetUIString("POPUP_SUMMGR_BUILD_ERROR_9", "UI_ST"));
                        break;

                    case (byte)eCommonReturn.CR_ERROR_REINFORCE_NAMED_SUMMON: // 네임드
                        this.m_txt.AppendFormat("{0}", LocalizeArdor.GetUIString("POPUP_SUMMGR_BUILD_ERROR_10", "UI_ST"));
                        break;

                    case (byte)eCommonReturn.CR_ERROR_REINFORCE_AVATAR: // ERR_OVER_SUMMON :
                        this.m_txt.AppendFormat("{0}", LocalizeArdor.GetUIString("POPUP_SUMMGR_BUILD_ERROR_12", "UI_ST"));
                        break;
                }
                if (notErrorMsg == false)
                     UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(m_popUpSet,this.m_txt.ToString().Replace("\\n", "\n"));
                return false;
            }

			// m_CurReinP comes from the last preview without the candidate. For example, with Rank
			// 3 and maxReinforce 5 the cap is (3 + 5 + 2) * 15 = 150, so once the current total
			// reaches 150 no further material is accepted.
			int nMatReinP = (this.m_TargetIcon.summon.Rank + this.m_TargetIcon.summon.maxReinforce +2) * 15;
			if(m_CurReinP >= nMatReinP)
				{
				this.m_txt.AppendFormat("{0}", LocalizeArdor.GetUIString("POPUP_SUMMGR_BUILD_ERROR_13", "UI_ST"));
				if (notErrorMsg == false)
					UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(m_popUpSet, this.m_txt.ToString().Replace("\\n", "\n"));
				return false;
				}

            return true;
        }
    }

    /// <summary>
    /// Confirmation callback. It copies the target's exp, kind, max reinforce, points and skill
    /// points into m_CurrentSummon for the before/after popup, gathers the material OIDs, shows the
    /// loading overlay and sends the request with the toggle as 1 or 0 and the tutorial flag.
    /// </summary>
    void CallByReinforce()
    {
        ZenriMex.Summons summon = this.m_TargetIcon.summon;
        SummonsInfo summonInfo = new SummonsInfo();
        summonInfo.m_Exp = summon.Exp;
        summonInfo.m_KindID = summon.KindID;
        summonInfo.m_MaxReinforce = summon.maxReinforce;
        summonInfo.m_Reinforce = summon.ReinforcePoint;
        summonInfo.m_SkillUpPoint = summon.skillLevelPoint;
        m_CurrentSummon = new Summons(summonInfo);            

        this.m_OIDs.Clear();

        for (byte i = 0; i < m_Summon.Count; ++i)
        {
            if (m_Summon[i] != null)
                m_OIDs.Add(m_Summon[i].OID);
        }
        // In tutorial step 7 the popup's close and left buttons get their colliders back so the
        // player can dismiss popups.
        if (MyQuestMgr.Instance.NowTutorialNo == 7)
        {
            UIStateMachine.StaticUIMachine.Popup.CloseBtn.GetComponent<BoxCollider>().enabled = true;
            UIStateMachine.StaticUIMachine.Popup.LeftBtn.GetComponent<BoxCollider>().enabled = true;
        }

        NGUITools.SetActive(UIStateMachine.StaticUIMachine.Loading.gameObject, true);

        ZenriMex.ArdorServerCaller.Instance.C2S_ReinforceSummons(summon.OID, m_OIDs.ToArray(), Convert.ToByte(m_ReinPlusTap.value), MyQuestMgr.Instance.NowTutorialPlaying);
    }

    /// <summary>
    /// Close action of the result popup: it hands the result summon to the manager and asks it to
    /// return to reinforcement.
    /// </summary>
    void GoToReinforce()
    {
        m_SumMgr.TargetSummon = m_ResultSum;
        m_SumMgr.BackaToReinforce();
    }

   /// <summary>
   /// Potion toggle handler. It forces the toggle off when the player has no potions or the target
   /// is already fully reinforced; otherwise m_bReinPlus follows the toggle. The preview is
   /// recomputed only when materials exist, because ReinforceSet(false) needs a target.
   /// </summary>
   public void ReinPlusCheck()
   {
       if (ZenriMexMgr.ModeID == ClientMode.None)
                return;

       m_bReinPlus = true;

       ZenriMex.User me = ZenriMexMgr.MyUser;

       if (me.stackItem.GetCount(eStackItemType.SummonPotion) <= 0)
       {
           m_ReinPlusTap.value = false;
           m_ReinPlusTap.Set(false);
           m_bReinPlus = false;

           return;
       }

       if(m_TargetIcon.summon != null)
           if(m_TargetIcon.summon.isFullReinforce == true)
           {
               m_ReinPlusTap.value = false;
               m_ReinPlusTap.Set(false);
               m_bReinPlus = false;

               return;
           }

       // toggle event
       if (m_ReinPlusTap.value == true)
       {
           m_bReinPlus = true;
       }

       else
       {
           m_bReinPlus = false;       
       }

       if (m_Summon.Count > 0 )
       {
           ReinforceSet();
       }

        m_bReininPlusInit = false;     
    }

   /// <summary>
   /// Shows the outcome. It refreshes the potion count, unchecks the toggle, keeps the result for
   /// GoToReinforce and opens the detail popup with the pre-request copy and the result. The
   /// ErrorCheck call runs without a popup, but it still rebuilds m_OIDs and resets m_popUpSet.
   /// </summary>
   public void SetResultView(ZenriMex.Summons ResultSummon)
   { 
       ZenriMex.Summons befoSum = m_CurrentSummon;
       bool bux = ErrorCheck(true, ResultSummon, true);

       ZenriMex.User me = ZenriMexMgr.MyUser;

       m_ReinPlusTxt.text = me.stackItem.GetCount(eStackItemType.SummonPotion).ToString();
       m_ReinPlusTap.value = false;

        m_ResultSum = ResultSummon;

        UIStateMachine.ShowPopup("InDetailSummon", UIStateMachine.StaticUIMachine.rootEvent.transform, (int)STATE.ST_SUMMGR, m_CurrentSummon, ResultSummon, new System.Action(this.GoToReinforce), 0f);

       System.GC.SuppressFinalize(m_CurrentSummon);
   }

    /// <summary>
    /// Entry point for the screen. It resets, takes the manager's inventory, fills it in Reinforce
    /// mode with IconClick as the tap handler, and, when a summon is given, finds it again by OID
    /// in the refilled list and selects it. Since Init cleared the target, that summon becomes the
    /// target.
    /// </summary>
    public void SetReinforce(ZenriMex.Summons summon)
    {

        this.Init();
        m_Inven = m_SumMgr.ReadSummonInven;
        m_Inven.InvenSummon.bEquipMain = 0;
        m_Inven.SummonIconSort = SummonSort;
        m_Inven.SummonIconUpdate = (null);

        m_Inven.InventorySet(TownInven.eInvenMode.Reinforce, IconClick, false);

        if(summon != null)
        {
            // 쓰레기 재료로 업데이트 되어있을수 있으니 다시 검색..
            if (this.m_Inven.InvenSummon.NowSummons.Count <= 0)
                return;

            int idx = this.m_Inven.InvenSummon.NowSummons.FindIndex(x => x.OID == summon.OID);

            if (idx < 0)
                return;           

            IconSelect(idx);
        }

        ZenriMex.User me = ZenriMexMgr.MyUser;
        m_ReinPlusTxt.text = me.stackItem.GetCount(eStackItemType.SummonPotion).ToString();

        ZenriMex.EventInfo eventInfo = new ZenriMex.EventInfo();
        // The same EventInfo is filled by both lookups; only the two results are used, to show the
        // event mark when either event type is active.
        Boolean bEventInfoItem = me.evnetList.GetEventInfo(eEventType.ReinforcePoint, ref eventInfo);
        Boolean bEventInfoSum = me.evnetList.GetEventInfo(eEventType.ReinforcePrice, ref eventInfo);

        NGUITools.SetActive(m_EventMark, (bEventInfoItem || bEventInfoSum));

        this.m_SumMgr.OverReinforce.OverGrid.Reposition();
        this.m_SumMgr.OverReinforce.OverScroll.ResetPosition();

        MyQuestMgr.Instance.WaitCallComplete = true;
    }

    /// <summary>
    /// Gives the build-up animation the inventory, the target and the non-null materials, and
    /// empties the material slot icons; m_Summon itself is left unchanged. The loop indexes slots
    /// by material position, so it assumes no more materials than slots.
    /// </summary>
    public void SetAnimFunc(ZenriMex.Summons s)
    {
        if (m_EventAnim != null)
            m_EventAnim.m_inven = m_Inven;

        List<ZenriMex.Summons> summon = new List<Summons>();

       for(byte i = 0 ; i < m_Summon.Count ; ++i)
       {         
           if (m_Summon[i] != null)
               summon.Add(m_Summon[i]);

           m_SummonIcon[i].SummonIconSet(null, i);
       }

       m_EventAnim.SetAnimIcons(s, summon.ToArray());
    }

    /// <summary>
    /// Opens the over-reinforce panel for the current target; it does nothing without a target.
    /// </summary>
    public void OverReinforceFunc()
    {
        if (ZenriMexMgr.ModeID == ClientMode.None)
            return;

        if (this.m_TargetIcon.summon == null)
            return;

        m_SumMgr.OverReinforce.SetOverReinforce(this.m_TargetIcon.summon.OID);
    }

    /// <summary>
    /// Reinforce button handler. It stops with a message when there is no target, the target is
    /// fully reinforced or there are no materials. It offers the gold store when the computed cost
    /// exceeds the player's gold, and otherwise asks for confirmation with CallByReinforce as the
    /// Yes action. Only the gold result of the check is used; the return code is not read.
    /// </summary>
    public void NoticeReinforceFunc()
    {
        m_popUpSet.NullSet();
        m_popUpSet.TitleText = LocalizeArdor.GetUIString("POPUP_SUMMGR_BUILD_ERROR_T", "UI_ST");
        m_popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");

        if(this.m_TargetIcon.summon == null)
        {
            UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(m_popUpSet, LocalizeArdor.GetUIString("POPUP_SUMMGR_BUILD_ERROR_0", "UI_ST").ToString().Replace("\\n", "\n"));
            return;
        }

        if (this.m_TargetIcon.summon.isFullReinforce == true)
        {
            // 만렙타겟일시에는 경고메시지가 뜸
            UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(m_popUpSet, LocalizeArdor.GetUIString("POPUP_SUMMGR_BUILD_ERROR_4", "UI_ST").ToString().Replace("\\n", "\n"));
            return;
        }

        this.m_OIDs.Clear();

        for (byte i = 0; i < m_Summon.Count; ++i)
        {
            if (m_Summon[i] != null)
                m_OIDs.Add(m_Summon[i].OID);
        }

        if (m_OIDs.Count <= 0)
        {
            UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(m_popUpSet, LocalizeArdor.GetUIString("POPUP_SUMMGR_BUILD_ERROR_14", "UI_ST").ToString().Replace("\\n", "\n"));
            return;
        }

        ZenriMex.User me = ZenriMexMgr.MyUser;

        Int16 pointCheck = 0;
        int goldCheck = 0;

        Byte bRet = me.IsEnableReinforceSummons(this.m_TargetIcon.summon.OID, m_OIDs.ToArray(), out pointCheck, out goldCheck, m_bReinPlus);

        if (goldCheck > me.Gold)
        {
            m_popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");
            m_popUpSet.RightText = LocalizeArdor.GetUIString("BUTTON_BUY", "UI_ST");
            m_popUpSet.RightFunc = m_SumMgr.GotoGoldStore;
            this.m_txt.Length = 0;
            m_txt.AppendFormat("{0}", LocalizeArdor.GetUIString("BUY_WANT_GOLD_INFO", "UI_ST"));

            UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(m_popUpSet, this.m_txt.ToString().Replace("\\n", "\n"));
            return;
        }

        m_popUpSet.NullSet();
        m_popUpSet.TitleText = LocalizeArdor.GetUIString("BUILDUP", "UI_ST");
        m_popUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_NO", "UI_ST");
        m_popUpSet.RightText = LocalizeArdor.GetUIString("BUTTON_YES", "UI_ST");

        m_popUpSet.RightFunc = CallByReinforce;

        UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(m_popUpSet, LocalizeArdor.GetUIString("POPUP_SUMMGR_BUILD_VALUE", "UI_ST").ToString().Replace("\\n", "\n"));
    }

    /// <summary>
    /// Shows the over-reinforce explanation panel; OnDeActiveOverReinInfo below hides it again.
    /// </summary>
    public void OnActiveOverReinInfo()
    {
        NGUITools.SetActive(m_OverInfo, true);
    }

    public void OnDeActiveOverReinInfo()
    {
        NGUITools.SetActive(m_OverInfo, false);
    }
}
