/*
 * Drives the evolve screen, where a target summon and a material summon are fused into the
 * target's next form. Clicks in the inventory flow through IconClick or IconSelect into
 * SelectSummon and EquipCheckFunc. There ErrorCheck validates the pick, and TargetEquip or
 * SummonEquip fills the target or material slot and removes that summon from the inventory list.
 * NoticeEvolve then validates both slots and the gold cost before wiring CallByEvolve to the
 * confirmation popup. SetEvolve must run before any click handling, because it assigns m_Inven
 * and, through Init, caches the slot animations. The popup settings, text buffer, selected index
 * and cost are shared fields reused by every step.
 */
using ZenriMex;
using ProtoData;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class InSumMgrEvolve : MonoBehaviour
{
    private TownInven.BottomInfoSet m_Infoset = new TownInven.BottomInfoSet(string.Empty, string.Empty, true, true, null, null);
    /// <summary>
    /// Set by code, not in the inspector; SetEvolve reads the inventory from it, and the gold-store
    /// and reinforce navigation go through it.
    /// </summary>
    [HideInInspector]
    public Container_SumMgr m_SumMgr;
    public UILabel m_resultName;
    public TownInvenSummonIcon ResultIcon;
    public TownInvenSummonIcon TargetIcon;
    public UILabel m_EvolveTxt;
    private Animation m_ResultAnim;
    private Animation m_TargetAnim;
    private Animation m_SummonAnim;
    public InSummonEvolveComposeAnim EvolveAnim;
    private TownInven m_Inven;
    /// <summary>
    /// Index into the inventory's NowSummons list for the current pick; SetEvolve and TargetSearch
    /// reset it to -1 to mean nothing is selected.
    /// </summary>
    private int m_nSelectID;
    /// <summary>
    /// Evolve cost of the current target, filled in by TargetEquip and compared with the user's
    /// gold in NoticeEvolve.
    /// </summary>
    private int m_Gold;
    /// <summary>
    /// A single popup description that each method clears and refills; a field left set by an
    /// earlier call stays until NullSet runs.
    /// </summary>
    private CommonPopUp.PopupSet m_PopUpSet = new CommonPopUp.PopupSet();
    /// <summary>
    /// Result of the last evolve, kept so GoToReinforce can hand it to the manager after the detail
    /// popup closes.
    /// </summary>
    private Summons m_ResultSum;
    /// <summary>
    /// Scratch buffer for popup text and localisation keys, reused by most methods; callers empty
    /// it before appending.
    /// </summary>
    private StringBuilder m_txt = new StringBuilder();
    public TownInvenSummonIcon SummonIcon;

    public InSumMgrEvolve()
    {
    }

    private void CallByEvolve()
    {
        // The loading overlay is shown before the request so the screen is covered while the
        // fusion call is pending.
        NGUITools.SetActive(UIStateMachine.StaticUIMachine.Loading.gameObject, true);
        // Both slots are dereferenced here; NoticeEvolve only binds this as the Yes action after
        // it has checked that both slots hold a summon.
        ArdorServerCaller.Instance.C2S_FusionSummons(this.TargetIcon.summon.OID, this.SummonIcon.summon.OID);
    }

    /// <summary>
    /// Returns true when the summon may go into a slot: as the target when isTarget is set,
    /// otherwise as material for the current target. When notErrorMsg is set, failures are reported
    /// without a popup.
    /// </summary>
    private bool ErrorCheck(bool isTarget = true, Summons summon = null, bool notErrorMsg = false)
    {
        ZenriMex.User myUser = ZenriMexMgr.MyUser;
        int needGold = 0;
        // Clears the shared buffer so the error key built below does not follow text left by an
        // earlier popup.
        this.m_txt.Remove(0, this.m_txt.Length);
        this.m_PopUpSet.NullSet();
        this.m_PopUpSet.TitleText = LocalizeArdor.GetUIString("POPUP_SUMMGR_EVOL_ERROR_T", "UI_ST");
        this.m_PopUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");
        if (isTarget)
        {
            byte result = myUser.IsFusionSummon(summon.OID, out needGold);
            // Codes 0 and 7 both count as acceptable. Any other code maps to the key one above it,
            // so code 3 yields "POPUP_SUMMGR_EVOL_ERROR_4".
            if ((result > 0) && (result != 7))
            {
                this.m_txt.AppendFormat("POPUP_SUMMGR_EVOL_ERROR_{0}", result + 1);
                if (!notErrorMsg)
                {
                    UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(this.m_PopUpSet, LocalizeArdor.GetUIString(this.m_txt.ToString(), "UI_ST").Replace("\\n", "\n"));
                }
                return false;
            }
            return true;
        }
        // Material checks compare the candidate against the summon already in the target slot, so
        // this path needs TargetIcon.summon to be set.
        byte num3 = myUser.IsEnableFusionSummons(this.TargetIcon.summon.OID, summon.OID);
        if ((num3 > 0) && (num3 != 7))
        {
            this.m_txt.AppendFormat("POPUP_SUMMGR_EVOL_ERROR_{0}", num3 + 1);
            if (!notErrorMsg)
            {
                UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(this.m_PopUpSet, LocalizeArdor.GetUIString(this.m_txt.ToString(), "UI_ST").Replace("\\n", "\n"));
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// Routes the selected summon to the first free role: it goes into the target slot while that
    /// slot is empty, and into the material slot after that.
    /// </summary>
    private void EquipCheckFunc()
    {
        if (ZenriMexMgr.ModeID != ClientMode.None)
        {
            if (this.m_nSelectID >= 0)
            {
                if (this.m_Inven.InvenSummon.NowSummons.Count > 0)
                {
                    Summons summons = this.m_Inven.InvenSummon.NowSummons[this.m_nSelectID];
                    if (summons != null)
                    {
                        if (this.TargetIcon.summon == null)
                        {
                            if (this.ErrorCheck(true, summons, false))
                            {
                                this.TargetEquip();
                            }
                        }
                        else if (summons != null)
                        {
                            if (this.ErrorCheck(false, summons, false))
                            {
                                // Using an equipped summon as material first asks for
                                // confirmation; Yes runs SummonEquip, and No leaves the summon in
                                // the inventory.
                                if (summons.bEquiped)
                                {
                                    this.m_PopUpSet.NullSet();
                                    this.m_PopUpSet.TitleText = LocalizeArdor.GetUIString("EVOLVE", "UI_ST");
                                    this.m_PopUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_NO", "UI_ST");
                                    this.m_PopUpSet.RightText = LocalizeArdor.GetUIString("BUTTON_YES", "UI_ST");
                                    this.m_PopUpSet.RightFunc = new CommonPopUp.VoidFunc(this.SummonEquip);
                                    this.m_txt.Remove(0, this.m_txt.Length);
                                    this.m_txt.AppendFormat("[FF0000]{0}[-]\n{1}", LocalizeArdor.GetUIString("WARRING_TITLE", "UI_ST"), LocalizeArdor.GetUIString("POPUP_SUMMFR_COMP_ERROR_12", "UI_ST"));
                                    UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(this.m_PopUpSet, this.m_txt.ToString().Replace("\\n", "\n"));
                                }
                                else
                                {
                                    this.SummonEquip();
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    private void GoToReinforce()
    {
        // Passes the evolved summon to the manager as the new target before switching to the
        // reinforce view.
        this.m_SumMgr.TargetSummon = this.m_ResultSum;
        this.m_SumMgr.BackaToReinforce();
    }

    /// <summary>
    /// Inventory click handler registered by SetEvolve; it ignores -1 and indices whose icon has no
    /// summon bound.
    /// </summary>
    private void IconClick(int idx)
    {
        if (idx != -1)
        {
            if (ZenriMexMgr.ModeID != ClientMode.None)
            {
                TownInvenSummonIcon local1 = this.m_Inven.IconSummons.Find(x => x.idx == idx);
                if ((local1 != null) && (local1.summon != null))
                {
                    this.SelectSummon(idx);
                }
            }
        }
    }

    /// <summary>
    /// Selects by index. When the icon at that index holds a summon, its own click callback runs;
    /// otherwise the inventory selection is set directly and SelectSummon follows.
    /// </summary>
    private void IconSelect(int idx)
    {
        if (idx != -1)
        {
            if ((ZenriMexMgr.ModeID != ClientMode.None) && (idx != -1))
            {
                TownInvenSummonIcon icon = this.m_Inven.IconSummons.Find(x => x.idx == idx);
                if ((icon != null) && (icon.summon != null))
                {
                    icon.clickFunc.Invoke(idx);
                }
                else
                {
                    this.m_Inven.InvenSummon.SummonSelect(idx);
                    this.SelectSummon(idx);
                }
            }
        }
    }

    /// <summary>
    /// Empties the result, target and material slots and clears the name, cost and stored result.
    /// </summary>
    private void Init()
    {
        this.m_resultName.text = string.Empty;
        this.ResultIcon.SummonIconSet(null, 0, false);
        this.TargetIcon.SummonIconSet(null, 0, false);
        this.SummonIcon.SummonIconSet(null, 0, false);
        // Clicking the filled material slot sends that summon back to the inventory through
        // SummonRemove.
        this.SummonIcon.clickFunc = new TownInven.VoidClickFunc(this.SummonRemove);
        // The Animation components are looked up only once and then reused on later calls.
        if (this.m_ResultAnim == null)
        {
            this.m_ResultAnim = this.ResultIcon.GetComponent<Animation>();
        }
        if (this.m_TargetAnim == null)
        {
            this.m_TargetAnim = this.TargetIcon.GetComponent<Animation>();
        }
        if (this.m_SummonAnim == null)
        {
            this.m_SummonAnim = this.SummonIcon.GetComponent<Animation>();
        }
        this.m_EvolveTxt.text = "0";
        this.m_Gold = 0;
        this.m_ResultSum = null;
    }

    /// <summary>
    /// Validation order is target slot, material slot, then gold; only when all three pass does the
    /// Yes button start the evolve.
    /// </summary>
    public void NoticeEvolve()
    {
        this.m_PopUpSet.NullSet();
        this.m_PopUpSet.TitleText = LocalizeArdor.GetUIString("POPUP_SUMMGR_EVOL_ERROR_T", "UI_ST");
        this.m_PopUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");
        if (this.TargetIcon.summon == null)
        {
            UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(this.m_PopUpSet, LocalizeArdor.GetUIString("POPUP_SUMMGR_EVOL_ERROR_0", "UI_ST").ToString().Replace("\\n", "\n"));
        }
        else if (this.SummonIcon.summon == null)
        {
            UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(this.m_PopUpSet, LocalizeArdor.GetUIString("POPUP_SUMMGR_EVOL_ERROR_1", "UI_ST").ToString().Replace("\\n", "\n"));
        }
        else
        {
            ZenriMex.User myUser = ZenriMexMgr.MyUser;
            // Not enough gold for the stored cost opens a popup whose right button leads to the
            // gold store instead of evolving.
            if (this.m_Gold > myUser.Gold)
            {
                this.m_PopUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");
                this.m_PopUpSet.RightText = LocalizeArdor.GetUIString("BUTTON_BUY", "UI_ST");
                this.m_PopUpSet.RightFunc = new CommonPopUp.VoidFunc(this.m_SumMgr.GotoGoldStore);
                this.m_txt.Length = 0;
                this.m_txt.AppendFormat("{0}", LocalizeArdor.GetUIString("BUY_WANT_GOLD_INFO", "UI_ST"));
                UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(this.m_PopUpSet, this.m_txt.ToString().Replace("\\n", "\n"));
            }
            else
            {
                this.m_PopUpSet.NullSet();
                this.m_PopUpSet.TitleText = LocalizeArdor.GetUIString("EVOLVE", "UI_ST");
                this.m_PopUpSet.LeftText = LocalizeArdor.GetUIString("BUTTON_NO", "UI_ST");
                this.m_PopUpSet.RightText = LocalizeArdor.GetUIString("BUTTON_YES", "UI_ST");
                this.m_PopUpSet.RightFunc = new CommonPopUp.VoidFunc(this.CallByEvolve);
                // An equipped target replaces the plain confirmation text with a warning; when the
                // target is not equipped, gems on either summon trigger a different warning.
                if (this.TargetIcon.summon.bEquiped)
                {
                    this.m_txt.Remove(0, this.m_txt.Length);
                    this.m_txt.AppendFormat("{0}\n{1}", LocalizeArdor.GetUIString("POPUP_SUMMGR_EVOL_ERROR_4", "UI_ST"), LocalizeArdor.GetUIString("POPUP_SUMMGR_EVOL_VALUE", "UI_ST"));
                    UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(this.m_PopUpSet, this.m_txt.ToString().Replace("\\n", "\n"));
                }
                else
                {
                    // Empty gem slots are null, so only filled slots are counted. A gem on either
                    // summon, for example one on the material alone, switches to the gem warning.
                    Gemstone[] gemstoneArray = Array.FindAll<Gemstone>(this.TargetIcon.summon.GemStoneSlot, x => x != null);
                    Gemstone[] gemstoneArray2 = Array.FindAll<Gemstone>(this.SummonIcon.summon.GemStoneSlot, x => x != null);
                    if ((gemstoneArray.Length > 0) || (gemstoneArray2.Length > 0))
                    {
                        this.m_txt.Remove(0, this.m_txt.Length);
                        this.m_txt.AppendFormat("[FF0000]{0}[-]\n{1}", LocalizeArdor.GetUIString("WARRING_EQUIP_GEM_DESTROY", "UI_ST"), LocalizeArdor.GetUIString("POPUP_SUMMGR_EVOL_VALUE", "UI_ST"));
                        UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(this.m_PopUpSet, this.m_txt.ToString().Replace("\\n", "\n"));
                    }
                    else
                    {
                        UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(this.m_PopUpSet, LocalizeArdor.GetUIString("POPUP_SUMMGR_EVOL_VALUE", "UI_ST").ToString().Replace("\\n", "\n"));
                    }
                }
            }
        }
    }

    private void SelectSummon(int idx)
    {
        if (ZenriMexMgr.ModeID != ClientMode.None)
        {
            // The index is not range-checked here; callers pass indices that come from the
            // inventory's own icons or list.
            Summons summons = this.m_Inven.InvenSummon.NowSummons[idx];
            if (summons != null)
            {
                this.m_nSelectID = idx;
                this.EquipCheckFunc();
            }
        }
    }

    /// <summary>
    /// Passes the result and both kind IDs to the composition animation, reading the kind IDs
    /// before the two input slots are reset.
    /// </summary>
    public void SetAnimFunc(Summons s)
    {
        // The animation shares this screen's inventory, which is assigned the first time it is
        // needed.
        if (this.EvolveAnim.m_inven == null)
        {
            this.EvolveAnim.m_inven = this.m_Inven;
        }
        this.EvolveAnim.SetAnimIcons(s, this.TargetIcon.summon.KindID, this.SummonIcon.summon.KindID, null);
        this.TargetIcon.SummonIconSet(null, 0, false);
        this.SummonIcon.SummonIconSet(null, 0, false);
    }

    /// <summary>
    /// Resets the screen, binds the inventory in evolve mode with IconClick as its click handler,
    /// and optionally preselects the given summon as the first pick.
    /// </summary>
    public void SetEvolve(Summons summon = null)
    {
        this.Init();
        this.m_nSelectID = -1;
        this.m_EvolveTxt.text = "0";
        this.m_Gold = 0;
        this.m_Inven = this.m_SumMgr.ReadSummonInven;
        // Resets the inventory's bEquipMain flag to 0 before the inventory is set up in evolve
        // mode.
        this.m_Inven.InvenSummon.bEquipMain = 0;
        this.m_Inven.SummonIconSort = new TownInven.SortSummon(this.SummonSort);
        // Clearing the update callback keeps inventory refreshes from calling back into another
        // screen's handler.
        this.m_Inven.SummonIconUpdate = null;
        this.m_Inven.InventorySet(TownInven.eInvenMode.Evolve, new TownInven.VoidClickFunc(this.IconClick), false);
        if (summon != null)
        {
            int idx = this.m_Inven.InvenSummon.NowSummons.FindIndex(x => x.OID == summon.OID);
            if (idx < 0)
            {
                // If the requested summon is not in the current list, the method stops before
                // SlotSelectAnim, so no slot highlight is started.
                return;
            }
            this.IconSelect(idx);
        }
        this.SlotSelectAnim();
    }

    public void SetResultView(Summons ResultSummon)
    {
        this.m_ResultSum = ResultSummon;
        // Opens the detail popup for the new summon, with GoToReinforce passed as the action that
        // follows it.
        UIStateMachine.ShowPopup("InDetailSummon", UIStateMachine.StaticUIMachine.rootEvent.transform, 0x12, ResultSummon, new Action(this.GoToReinforce), null, 0f);
    }

    /// <summary>
    /// Hides every slot marker, then highlights the first empty slot, checking the target before
    /// the material. When both slots are full, no marker shows.
    /// </summary>
    private void SlotSelectAnim()
    {
        NGUITools.SetActive(this.ResultIcon.select.gameObject, false);
        NGUITools.SetActive(this.TargetIcon.select.gameObject, false);
        NGUITools.SetActive(this.SummonIcon.select.gameObject, false);
        if (this.TargetIcon.summon == null)
        {
            NGUITools.SetActive(this.TargetIcon.select.gameObject, true);
            this.m_TargetAnim.enabled = true;
            // Stopping first and queueing with CompleteOthers restarts the looping navigation
            // effect cleanly instead of stacking it on a running clip.
            this.m_TargetAnim.Stop();
            this.m_TargetAnim["SelectPositionNavi"].wrapMode = WrapMode.Loop;
            this.m_TargetAnim.PlayQueued("SelectPositionNavi", QueueMode.CompleteOthers);
        }
        else if (this.SummonIcon.summon == null)
        {
            NGUITools.SetActive(this.SummonIcon.select.gameObject, true);
            this.m_SummonAnim.enabled = true;
            this.m_SummonAnim.Stop();
            this.m_SummonAnim["SelectPositionNavi"].wrapMode = WrapMode.Loop;
            this.m_SummonAnim.PlayQueued("SelectPositionNavi", QueueMode.CompleteOthers);
        }
    }

    /// <summary>
    /// Opens the plain detail popup for the summon at the selected index, doing nothing while no
    /// index is selected or the list is empty.
    /// </summary>
    private void SummonDetailInfo()
    {
        if (this.m_nSelectID >= 0)
        {
            if (this.m_Inven.InvenSummon.NowSummons.Count > 0)
            {
                Summons summons = this.m_Inven.InvenSummon.NowSummons[this.m_nSelectID];
                if (summons != null)
                {
                    UIStateMachine.ShowPopup("InDetailSummon", UIStateMachine.StaticUIMachine.rootEvent.transform, 12, summons, null, null, 0f);
                }
            }
        }
    }

    private void SummonEquip()
    {
        if (ZenriMexMgr.ModeID != ClientMode.None)
        {
            if (this.m_Inven.InvenSummon.NowSummons.Count > 0)
            {
                Summons summon = this.m_Inven.InvenSummon.NowSummons[this.m_nSelectID];
                if (summon != null)
                {
                    // A filled material slot blocks the placement and reports FULL_MATERIAL
                    // instead.
                    if (this.SummonIcon.summon != null)
                    {
                        this.m_txt.AppendFormat("{0}", LocalizeArdor.GetUIString("FULL_MATERIAL", "UI_ST"));
                        UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(this.m_PopUpSet, this.m_txt.ToString().Replace("\\n", "\n"));
                    }
                    else
                    {
                        this.SummonIcon.SummonIconSet(summon, 0, false);
                        this.m_SummonAnim.Stop();
                        ActiveAnimation.Play(this.m_SummonAnim, "ItemInput", AnimationOrTween.Direction.Forward);
                        // Removing the summon from the inventory list keeps it from being picked
                        // again while it sits in the slot.
                        this.m_Inven.InvenSummon.RemoveSummon(summon.OID);
                        // After the slot is filled, the highlight moves on, and with both slots
                        // full no highlight remains.
                        this.SlotSelectAnim();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Click handler for the material slot: it returns the summon to the inventory list and empties
    /// the slot; the index argument is not used.
    /// </summary>
    private void SummonRemove(int idx)
    {
        if (this.SummonIcon.summon != null)
        {
            Summons summon = this.SummonIcon.summon;
            this.m_Inven.InvenSummon.AddSummon(summon.OID);
            this.SummonIcon.SummonIconSet(null, 0, false);
            this.SlotSelectAnim();
        }
    }

    private void SummonSort(List<TownInvenSummonIcon> list)
    {
    }

    private void TargetEquip()
    {
        if ((ZenriMexMgr.ModeID != ClientMode.None) && (this.m_Inven.InvenSummon.NowSummons.Count > 0))
        {
            Summons summon = this.m_Inven.InvenSummon.NowSummons[this.m_nSelectID];
            if (summon != null)
            {
                // The preview is the proto entry named by the target's NextSummonsID, wrapped in a
                // new Summons that carries only that kind ID.
                ProtoData.SummonsProtoInfo summonsInfo = ProtoData.SummonsProto.GetSummonsInfo(summon.KindID);
                ProtoData.SummonsProtoInfo info2 = ProtoData.SummonsProto.GetSummonsInfo(summonsInfo.NextSummonsID);
                Summons ResultIconSummon = new Summons(new SummonsInfo { m_KindID = info2.ID });
                this.m_resultName.text = info2.Name;
                this.ResultIcon.SummonIconSet(ResultIconSummon, 0, false);
                this.TargetIcon.SummonIconSet(summon, 0, false);
                this.m_ResultAnim.Stop();
                this.m_TargetAnim.Stop();
                ActiveAnimation.Play(this.m_ResultAnim, "ItemInput", AnimationOrTween.Direction.Forward);
                ActiveAnimation.Play(this.m_TargetAnim, "ItemInput", AnimationOrTween.Direction.Forward);
                this.m_Inven.InvenSummon.RemoveSummon(summon.OID);
                ZenriMex.User user = ZenriMexMgr.MyUser;
                int FusionGold = 0;
                // Only the cost from the out parameter is used; the code was already checked by
                // ErrorCheck before this method runs.
                user.IsFusionSummon(summon.OID, out FusionGold);
                if (user.Gold >= FusionGold)
                {
                    // A cost of 12500 shows as "12,500" under a culture that uses comma grouping;
                    // when the user has less gold, the same number is wrapped in the red colour
                    // tag.
                    this.m_EvolveTxt.text = string.Format("{0:n0}", FusionGold);
                }
                else
                {
                    this.m_txt.Length = 0;
                    this.m_txt.AppendFormat("[FF0000]{0}[-]", string.Format("{0:n0}", FusionGold));
                    this.m_EvolveTxt.text = this.m_txt.ToString();
                }
                // The cost is stored so NoticeEvolve can block the evolve later if the user's gold
                // is short.
                this.m_Gold = FusionGold;
                this.SlotSelectAnim();
            }
        }
    }

    private void TargetRemove(int idx)
    {
        if (this.TargetIcon.summon != null)
        {
            // Both slot summons are read before Init resets the slots, so both can be returned to
            // the inventory afterwards.
            Summons summon = this.TargetIcon.summon;
            Summons material = this.SummonIcon.summon;
            this.Init();
            this.m_Inven.InvenSummon.AddSummon(summon.OID);
            if (material != null)
                this.m_Inven.InvenSummon.AddSummon(material.OID);
            this.SlotSelectAnim();
        }
    }

    /// <summary>
    /// Auto-picks the first summon that passes ErrorCheck without popups. It looks for a target
    /// while that slot is empty and for material otherwise.
    /// </summary>
    private void TargetSearch()
    {
        if (ZenriMexMgr.ModeID != ClientMode.None)
        {
            this.m_nSelectID = -1;
            if (this.m_Inven.InvenSummon.NowSummons.Count > 0)
            {
                List<Summons> nowSummons = this.m_Inven.InvenSummon.NowSummons;
                // The int counter reaches every entry in the list.
                for (int i = 0; i < nowSummons.Count; i++)
                {
                    if (this.TargetIcon.summon == null)
                    {
                        if (this.ErrorCheck(true, nowSummons[i], true))
                        {
                            this.IconSelect(i);
                            return;
                        }
                    }
                    else if (this.ErrorCheck(false, nowSummons[i], true))
                    {
                        this.IconSelect(i);
                        return;
                    }
                }
                // When no entry passes, the first entry is selected through the usual path, where
                // ErrorCheck reports the problem with a popup.
                this.IconSelect(0);
            }
        }
    }
}
