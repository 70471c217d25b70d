/*
 * Displays one PvP opponent row: level and name, ladder score, up to three summon icons, and
 * either a past result with its score change or a battle button. SetPvpItem resets the row through
 * Init and then fills it from a PVPBaseUserInfo. A reset row has OID 0, which makes GoToBattle and
 * OnClickUserInfo return at once. GoToBattle checks the ticket count and opens a confirm popup
 * whose right button calls GoToPvp, which stores the target in GlobalData and asks the server to
 * start the fight. Clicking a summon icon opens the opponent's details through m_pvpUI, or first
 * requests them from the server when no name is cached.
 */
using System;
using System.Text;

using UnityEngine;
using ZenriMex;

public class InAdventurePvpItem : MonoBehaviour
{
    [HideInInspector]
    public InAdventurePvpUI m_pvpUI;

    public UISprite m_Bg;

    public GameObject m_Win;
    public UILabel m_WinInfo;
    public GameObject m_Lose;
    public UILabel m_LoseInfo;

    public UILabel m_uLevel;
    public UILabel m_uName;

    public UISprite m_LadderIcon;
    public UILabel m_LadderInfo;

    public UIButton m_BattleBtn;
    public UILabel m_BattleTicket;

    public TownInvenSummonIcon[] m_SummonIcon;

    /// <summary>
    /// Opponent shown by this row; an m_UserOID of 0 means the row is empty.
    /// </summary>
    PVPBaseUserInfo m_UserInfo = new PVPBaseUserInfo();
    StringBuilder m_txt = new StringBuilder();
    /// <summary>
    /// Signed score change of the shown result, written into the win or loss label.
    /// </summary>
    short m_changeScore = 0;

    UIDragScrollView m_DragScroll;
    UIScrollView m_Scroll;

    /// <summary>
    /// bDown tracks a held press; bScroll is set when the scroll view moves during that press and
    /// cleared on release.
    /// </summary>
    bool bDown = false;
    bool bScroll = false;

    bool m_bNoneMask = true;

    public void SetPvpItem(PVPBaseUserInfo _info, bool noneMask = true)
    {
        Init();

        // In ClientMode.None the row stays in the blank state Init left it in.
        if (ZenriMexMgr.ModeID == ClientMode.None)
            return;

        m_UserInfo = _info;

        m_txt.Remove(0, m_txt.Length);
        // Level is computed from the opponent's experience, then written as Lv., the level, two
        // spaces and the name.
        m_txt.AppendFormat("Lv.{0}  {1}", ProtoData.UserLevelProto.CaclLevel(m_UserInfo.m_Exp), m_UserInfo.m_Name);
        m_uName.text = m_txt.ToString();
        // n0 writes the score with group separators and no decimals; for example 12345 becomes
        // 12,345 in an English culture.
        m_LadderInfo.text = string.Format("{0:n0}", m_UserInfo.m_Score);

        m_bNoneMask = noneMask;

        ProtoData.SummonsProtoInfo summonProto = null;
        // An ID of 0 means no summon for that class, and the icon keeps the empty state from Init.
        // Icons 0, 1 and 2 are Fighter, Wizard and Archer.
        if (m_UserInfo.m_FighterSummon > 0)
        {
            summonProto = ProtoData.SummonsProto.GetSummonsInfo(m_UserInfo.m_FighterSummon);
            m_SummonIcon[0].SummonIconProtoSet(summonProto);
        }
        if (m_UserInfo.m_WizardSummon > 0)
        {
            summonProto = ProtoData.SummonsProto.GetSummonsInfo(m_UserInfo.m_WizardSummon);
            m_SummonIcon[1].SummonIconProtoSet(summonProto);
        }
        if (m_UserInfo.m_ArcherSummon > 0)
        {
            summonProto = ProtoData.SummonsProto.GetSummonsInfo(m_UserInfo.m_ArcherSummon);
            m_SummonIcon[2].SummonIconProtoSet(summonProto);
        }

        m_changeScore = _info.m_SocreVar;

        // Win and Loss show the stored result; any other value is treated as not yet fought and
        // shows the battle button.
        switch ((ePVPResult)_info.m_VsRet)
        {
            case ePVPResult.Win:
                SetWin();
                break;
            case ePVPResult.Loss:
                SetLose();
                break;
            default:
                SetBattle();
                break;
        }
    }

    void CharacterIconSet(int id)
    {
        // Shows the icon's skill sprite with the rank atlas and picks a sprite name for slots 0 to
        // 2; any other id keeps the atlas but gets no new sprite name.
        NGUITools.SetActive(m_SummonIcon[id].skill.gameObject, true);
        m_SummonIcon[id].skill.atlas = SingletonDontD<UIDataMgr>.Instance.GetRankAtlas();
        switch (id)
        {
            case 0:
                m_SummonIcon[0].skill.spriteName = "Char01"; break;
            case 1:
                m_SummonIcon[1].skill.spriteName = "Char02"; break;
            case 2:
                m_SummonIcon[2].skill.spriteName = "Char03"; break;
        }
    }

    public void GoToBattle()
    {
        // An empty row can't start a fight.
        if (m_UserInfo.m_UserOID == 0)
            return;

        User user = ZenriMexMgr.MyUser;

        CommonPopUp.PopupSet popupSet = new CommonPopUp.PopupSet();
        popupSet.NullSet();

        // Two tickets are needed, the same cost SetBattle shows on the button; with fewer, only an
        // info popup with a close button opens.
        if (user.mana.CurTicket < 2)
        {
            popupSet.TitleText = LocalizeArdor.GetUIString("WORLDMAP_GOACT_FAIL", "UI_ST");
            popupSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");

            UIStateMachine.StaticUIMachine.TownUI.Popup.NormalPopupSet(popupSet, LocalizeArdor.GetUIString("WORLDMAP_GOACT_FAILINFO_TICKET", "UI_ST"));
            return;
        }
        else
        {
            popupSet.TitleText = LocalizeArdor.GetUIString("PVP_ARENA", "UI_ST");
            popupSet.RightText = LocalizeArdor.GetUIString("BATTLE", "UI_ST");
            popupSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CANCEL", "UI_ST");
            popupSet.RightFunc = GoToPvp;

            // Spaces are removed from the name before it is formatted into the localized start
            // message.
            string nullName = m_UserInfo.m_Name.Replace(" ", string.Empty);
            m_txt.Remove(0, m_txt.Length);
            m_txt.AppendFormat(LocalizeArdor.GetUIString("PVP_START_INFO", "UI_ST"), nullName);

            UIStateMachine.StaticUIMachine.TownUI.Popup.NormalPopupSet(popupSet, m_txt.ToString());
        }
    }

    void GoToPvp()
    {
        // The target and the battle flag are stored in GlobalData before the server request is
        // sent.
        GlobalData.Instance.m_PvpTargetOID = m_UserInfo.m_UserOID;
        GlobalData.Instance.m_PvpBattle = true;
        ArdorServerCaller.Instance.C2S_PVPBattleStart(m_UserInfo.m_UserOID);
    }

    void SetBattle()
    {
        // Button Start

        NGUITools.SetActive(m_BattleBtn.gameObject, true);
        m_BattleTicket.text = "2";
    }
    void SetWin()
    {
        NGUITools.SetActive(m_Win.gameObject, true);
        // A change of 15 shows +15; SetLose writes the value as it is, with no added sign.
        m_WinInfo.text = "+" + m_changeScore.ToString();
    }
    void SetLose()
    {
        NGUITools.SetActive(m_Lose.gameObject, true);
        m_LoseInfo.text = m_changeScore.ToString();
    }

    void Init()
    {
        // Every field that any of the three result states can show is cleared first, so a reused
        // row keeps nothing from its previous entry.
        NGUITools.SetActive(m_Win, false);
        m_WinInfo.text = string.Empty;
        NGUITools.SetActive(m_Lose, false);
        m_LoseInfo.text = string.Empty;

        m_uLevel.text = string.Empty;
        m_uName.text = string.Empty;
        m_LadderInfo.text = string.Empty;

        NGUITools.SetActive(m_BattleBtn.gameObject, false);
        m_BattleTicket.text = string.Empty;

        for (byte i = 0; i < m_SummonIcon.Length; ++i)
        {
            m_SummonIcon[i].SummonIconSet();
        }

        m_changeScore = 0;

        m_UserInfo.m_UserOID = 0;
        m_UserInfo.m_Name = string.Empty;
        m_UserInfo.m_Exp = 0;
        m_UserInfo.m_Score = 0;
        m_UserInfo.m_FighterSummon = 0;
        m_UserInfo.m_ArcherSummon = 0;
        m_UserInfo.m_WizardSummon = 0;
        m_UserInfo.m_SubDBID = 0;
        
        // Click handlers are assigned again on every reset; OnClickUserInfo ignores the slot index
        // passed to it.
        for (byte i = 0; i < m_SummonIcon.Length; ++i)
            m_SummonIcon[i].clickFunc = OnClickUserInfo;
    }

    void Start()
    {
        // The scroll view comes from a UIDragScrollView on this object; without one, Update does
        // nothing.
        m_DragScroll = this.gameObject.GetComponent<UIDragScrollView>();
        if (m_DragScroll != null)
        {
            m_Scroll = m_DragScroll.scrollView;
        }
    }

    void Update()
    {
        if (m_Scroll == null)
        {
            return;
        }

        // Any momentum while the press is held counts as a scroll, so the release that follows is
        // treated as the end of a drag.
        if (bDown == true && m_Scroll.currentMomentum != Vector3.zero)
        {
            bScroll = true;
        }
    }

    void OnPress(bool isDown)
    {
        if (isDown == true)
        {
            bDown = true;
        }
        else if (isDown == false)
        {
            bDown = false;

            if (bScroll == true)
            {
                bScroll = false;
                return;
            }
        }
    }

    void OnClickUserInfo(int idx)
    {
        if (m_UserInfo.m_UserOID == 0)
        {
            return;
        }

        if (m_pvpUI == null)
        {
            return;
        }

        PVPInfo info = ZenriMexMgr.MyUser.pvpInfo;
        // An empty cached name means no details are loaded yet: the server is asked for them and
        // no view opens on this click.
        if (info.GetTargetName(m_UserInfo.m_UserOID) == string.Empty)
        {
            ArdorServerCaller.Instance.C2S_PVPTargetUserInfo(m_UserInfo.m_UserOID);
            return;
        }
        m_pvpUI.SetPvpUserView(m_UserInfo.m_UserOID);
    }
}
