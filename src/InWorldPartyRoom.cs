/*
 * Runs a party-room popup for three stage kinds (boss, weekly multi dungeon and guerrilla).
 * SetBossPartyRoom, SetMultiPartyRoom and SetGuerillaPartyRoom each call Init to reset the slots
 * and the 3D character preview, then set the title and m_mode, show the popup, restart its tweens
 * and choose the close action in exitFunc. Server-driven calls (TeamInfo, InviteWait,
 * InviteCancel, JoinMemberSet) fill the slots and switch exitFunc to LeaveTeam once a team exists.
 * m_mode decides which proto data and game type DungeonGoFunc and InviteSlot send to the server.
 * InWorldPartySlot instances call back into InviteSlot with 1-based slot numbers.
 */
using System;
using UnityEngine;
using ProtoData;
using ZenriMex;

public class InWorldPartyRoom : MonoBehaviour
{
    /// <summary>
    /// Signature for the close action stored in exitFunc.
    /// </summary>
    private delegate void VoidFunc();
    private enum StageMode { Boss, Multi, Gureilla }

    /// <summary>
    /// Set by the Set*PartyRoom methods and JoinMemberSet; GetModeID exposes it as a byte in
    /// declaration order, so Boss is 0, Multi is 1 and Gureilla is 2.
    /// </summary>
    private StageMode m_mode;
    public Container_InWorld InWorld;
    public UILabel Title;
    public UIButton CloseBtn;
    public UIButton CancelBtn;
    public UIButton DungeonGoBtn;
    public UILabel GuildText;
    public UILabel NameText;
    public Transform camTopLeft;
    public Transform camBottomLeft;
    public InWorldPartySlot[] PartySlots;

    /// <summary>
    /// When null, closing only hides this popup; otherwise the stored action runs in place of
    /// hiding.
    /// </summary>
    private VoidFunc exitFunc;
    private UITweener[] m_tweener;
    /// <summary>
    /// Server team position (1 to 3) at which TeamInfo found the local user, or 0 if none matched;
    /// InviteSlot and InviteWait use it to translate between slot numbers and server positions.
    /// </summary>
    private byte m_SlotNm;

    [HideInInspector]
    public byte GetModeID { get { return (byte)m_mode; } }
    private void Start()
    {
        EventDelegate.Set(DungeonGoBtn.onClick, DungeonGoFunc);
        EventDelegate.Set(CloseBtn.onClick, ExitFunc);
        EventDelegate.Set(CancelBtn.onClick, ExitFunc);

        // Gives each slot its 0-based index; the slots add 1 before calling InviteSlot.
        for (byte i = 0; i < PartySlots.Length; i++)
        {
            PartySlots[i].idx = i;
        }
    }

    private void Init()
    {
        // With no client mode, only a Fighter preview with costume 0 is shown, and labels and
        // slots are left untouched.
        if (ZenriMexMgr.ModeID == ClientMode.None)
        {
            ViewCamChracterSet(eCharacterKind.Fighter, 0);
            return;
        }

        // Takes the container from the top of the UI stack only while in the TW_World state and
        // only if none is assigned yet.
        if (UIStateMachine.StaticUIMachine.NowUIStateKey == eUIState.TW_World && InWorld == null)
        {
            InWorld = UIStateMachine.StackPeek().GetComponent<Container_InWorld>();
        }

        var myuser = ZenriMexMgr.MyUser;

        GuildText.text = "-";
        NameText.text = myuser.Name;
        for(byte i = 0; i < PartySlots.Length; i++)
        {
            PartySlots[i].SlotEmpty.SearchInput.value = string.Empty;
            PartySlots[i].SlotEmpty.Parent.SetActive(true);
            PartySlots[i].SlotOn.Parent.SetActive(false);
        }

        // The kind ID of equipment slot 0 selects the preview variant; 0 is passed when that slot
        // is empty.
        if (myuser.MainCharacter.ItemEquipSlots[0] != null)
        {
            ViewCamChracterSet(myuser.MainCharacter.KindID, myuser.MainCharacter.ItemEquipSlots[0].KindID);
        }
        else
        {
            ViewCamChracterSet(myuser.MainCharacter.KindID, 0);
        }
    }

    public void SetBossPartyRoom()
    {
        Init();
        if (InWorld != null)
            InWorld.PopupBack.gameObject.SetActive(true);

        var boss = BossBTLProto.GetBossBTLInfo(0);
        string sTitleTxt = string.Empty;

        // Only m_Type 1 (easy) and 2 (hard) produce a title; any other value leaves the title
        // empty.
        if(boss.m_Type == 1)
        {
            sTitleTxt = boss.m_BossName + " " + LocalizeArdor.GetUIString("LEVEL_EASY", "UI_ST");
        }

        if (boss.m_Type == 2)
        {
            sTitleTxt = boss.m_BossName + " " + LocalizeArdor.GetUIString("LEVEL_HARD", "UI_ST");
        }

        Title.text = sTitleTxt;
        m_mode = StageMode.Boss;
        NGUITools.SetActive(gameObject, true);

        TweenEnable();
        TweenPlay();

        exitFunc = null;
    }

    public void SetGuerillaPartyRoom()
    {
        Init();

        Title.text = LocalizeArdor.GetUIString("GUERILLA_TITLE", "UI_ST");
        m_mode = StageMode.Gureilla;
        NGUITools.SetActive(gameObject, true);

        TweenEnable();
        TweenPlay();

        // Guerrilla rooms close through CloseGuerillaFunc, which also hides the town fade event.
        exitFunc = CloseGuerillaFunc;
    }

    public void SetMultiPartyRoom()
    {
        Init();

        if (InWorld != null)
        {
            InWorld.PopupBack.gameObject.SetActive(true);
        }

        var multi = MultiDungeonProto.GetWeekMultiDGInfo(0, false);
        string sTitleTxt = multi.m_ActNM;

        Title.text = sTitleTxt;
        m_mode = StageMode.Multi;
        NGUITools.SetActive(gameObject, true);

        TweenEnable();
        TweenPlay();

        exitFunc = null;
    }

    private void ExitFunc()
    {
        if (InWorld != null)
            InWorld.PopupBack.gameObject.SetActive(false);

        // The shared 3D preview group is deactivated before either exit path runs.
        SingletonUtil<CommonUI3DMgr>.Instance.UnActiveFunc(UIStateMachine.StaticUIMachine.m_UI3DGroup);
        if (exitFunc != null)
        {
            exitFunc();
        }
        else
        {
            NGUITools.SetActive(gameObject, false);
        }
    }

    /// <summary>
    /// Caches the child tweeners on first use and rewinds them; TweenPlay must follow so the
    /// opening animation replays from the start every time.
    /// </summary>
    private void TweenEnable()
    {
        if (m_tweener == null)
        {
            m_tweener = GetComponentsInChildren<UITweener>();
        }

        for (byte i = 0; i < m_tweener.Length; i++)
        {
            m_tweener[i].ResetToBeginning();
        }
    }

    private void TweenPlay()
    {
        if (m_tweener == null)
        {
            m_tweener = GetComponentsInChildren<UITweener>();
        }

        for (byte i = 0; i < m_tweener.Length; i++)
        {
            m_tweener[i].PlayForward();
        }
    }

    /// <summary>
    /// Guerrilla mode sends nothing here; both requests read proto index 0, the same entry used for
    /// the title.
    /// </summary>
    private void DungeonGoFunc()
    {
        if (m_mode == StageMode.Boss)
        {
            NGUITools.SetActive(UIStateMachine.StaticUIMachine.Loading.gameObject, true);
            var boss = BossBTLProto.GetBossBTLInfo(0);
            ArdorServerCaller.Instance.C2S_CreateGame((short)boss.m_Group, eGameOpenType.BossGame, (eGameDifficultyType)boss.m_Type, 0, 0);
        }

        if (m_mode == StageMode.Multi)
        {
            NGUITools.SetActive(UIStateMachine.StaticUIMachine.Loading.gameObject, true);
            var multi = MultiDungeonProto.GetWeekMultiDGInfo(0, false);
            ArdorServerCaller.Instance.C2S_CreateGame((short)multi.m_ActNo, eGameOpenType.Week, eGameDifficultyType.Normal, 0, 0);
        }
    }

    public void OnwerSet()
    {
        for (byte i = 0; i < PartySlots.Length; i++)
        {
            PartySlots[i].SlotEmpty.SearchBtn.gameObject.SetActive(true);
            PartySlots[i].SlotEmpty.InviteBtn.gameObject.SetActive(true);
            // The localized text stores line breaks as a literal backslash-n sequence, which is
            // replaced with a real newline.
            PartySlots[i].SlotEmpty.Info.text = LocalizeArdor.GetUIString("PARTYROOM_EMPTY_INFO", "UI_ST").Replace("\\n", "\n");
        }

        DungeonGoBtn.isEnabled = true;
    }

    public void NotOwerSet()
    {
        for (byte i = 0; i < PartySlots.Length; i++)
        {
            PartySlots[i].SlotEmpty.SearchBtn.gameObject.SetActive(false);
            PartySlots[i].SlotEmpty.InviteBtn.gameObject.SetActive(false);
            // Non-owners see a 0-based placeholder such as "Slot - 0".
            PartySlots[i].SlotEmpty.Info.text = "Slot - " + i;
        }

        DungeonGoBtn.isEnabled = false;
    }

    public void TeamInfo(Team team)
    {
        // A null team or no client mode leaves the room unchanged; otherwise Init resets every
        // slot before they are refilled.
        if (ZenriMexMgr.ModeID == ClientMode.None) return;

        if (team == null) return;

        Init();

        for (byte i = 0; i < PartySlots.Length; i++)
        {
            PartySlots[i].SlotEmpty.Parent.SetActive(true);
            PartySlots[i].SlotOn.Parent.SetActive(false);
        }

        exitFunc = LeaveTeam;
        var myuser = ZenriMexMgr.MyUser;

        GuildText.text = "-";
        NameText.text = "Lv. " + myuser.Level + " " + myuser.Name;

        m_SlotNm = 0;
        // Reads exactly four team entries: entry 0 is the leader and is skipped, and entries 1 to
        // 3 fill PartySlots 0 to 2. If an entry's name contains the local name (a substring
        // match), that slot shows the leader instead, so the local user never appears in their own
        // slots. Example: local user at entry 2 puts the leader in PartySlots[1] and sets m_SlotNm
        // to 2.
        for (byte i = 0; i < 4; i++)
        {
            var teamUser = team.teamUserList[i];
            if (i == 0)
            {
                continue;
            }

            if (teamUser != null && teamUser.userName.Contains(myuser.Name))
            {
                var leader = team.teamUserList[0];
                PartySlots[i - 1].SetPartyMember(leader);
                m_SlotNm = i;
            }
            else
            {
                PartySlots[i - 1].SetPartyMember(teamUser);
            }
        }
    }

    /// <summary>
    /// slotNm is 1-based from a slot. The slot at m_SlotNm is displaying the leader, so inviting
    /// there sends position 0. Example: with m_SlotNm 2, clicking slot 2 sends 0, and clicking slot
    /// 3 sends 3.
    /// </summary>
    public void InviteSlot(byte slotNm, string Name)
    {
        byte nNm = slotNm;

        if (m_SlotNm == slotNm)
        {
            nNm = 0;
        }

        // Guerrilla mode sends no invite; the other modes show the loading overlay and send the
        // same game data as DungeonGoFunc.
        if (m_mode == StageMode.Boss)
        {
            NGUITools.SetActive(UIStateMachine.StaticUIMachine.Loading.gameObject, true);
            var boss = BossBTLProto.GetBossBTLInfo(0);

            ArdorServerCaller.Instance.C2S_InviteTeam(Name, nNm, (short)boss.m_Group, eGameOpenType.BossGame, (eGameDifficultyType)boss.m_Type);
        }

        if (m_mode == StageMode.Multi)
        {
            NGUITools.SetActive(UIStateMachine.StaticUIMachine.Loading.gameObject, true);
            var multi = MultiDungeonProto.GetWeekMultiDGInfo(0, false);

            ArdorServerCaller.Instance.C2S_InviteTeam(Name, nNm, (short)multi.m_ActNo, eGameOpenType.Week, eGameDifficultyType.Normal);
        }
    }

    public void InviteWait(string name, byte slotNo)
    {
        byte idx = slotNo;
        // Reverses InviteSlot's mapping: server position 0 is shown in the slot recorded in
        // m_SlotNm.
        if(idx == 0)
        {
            idx = m_SlotNm;
        }
        PartySlots[idx - 1].SetStandBySlot(name);
        exitFunc = LeaveTeam;
    }

    /// <summary>
    /// Checks only occupied slots. The match is a substring test on the displayed name, which may
    /// carry a "Lv. " prefix, and every matching slot is emptied.
    /// </summary>
    public void InviteCancel(string name)
    {
        for(byte i = 0; i < PartySlots.Length; i++)
        {
            if (PartySlots[i].SlotEmpty.Parent.activeSelf == false && PartySlots[i].SlotOn.Parent.activeSelf == true)
            {
                if (PartySlots[i].SlotOn.NameText.text.Contains(name))
                {
                    PartySlots[i].SetEmptySlot();
                }
            }
        }
    }

    #region Join Func
    public void JoinMemberSet()
    {
        // The stage comes from the received invite's ActID rather than from index 0 as in the
        // owner paths.
        if (cInviteManager.Instance.m_Invite.OpenType == eGameOpenType.Week)
        {
            var multi = MultiDungeonProto.GetWeekMultiDGInfo(cInviteManager.Instance.m_Invite.ActID, false);
            Title.text = multi.m_ActNM;
            m_mode = StageMode.Multi;
        }

        if (cInviteManager.Instance.m_Invite.OpenType == eGameOpenType.BossGame)
        {
            var boss = BossBTLProto.GetBossBTLInfo((int)cInviteManager.Instance.m_Invite.ActID);
            if (boss.m_Type == 1)
            {
                Title.text = boss.m_BossName + " " + LocalizeArdor.GetUIString("LEVEL_EASY", "UI_ST");
            }

            if (boss.m_Type == 2)
            {
                Title.text = boss.m_BossName + " " + LocalizeArdor.GetUIString("LEVEL_HARD", "UI_ST");
            }

            m_mode = StageMode.Boss;
        }

        exitFunc = LeaveTeam;

        // If the popup is already visible, only the title, mode and exit action change, with no
        // reset and no tween replay.
        if (!gameObject.activeSelf)
        {
            if (InWorld != null)
                NGUITools.SetActive(InWorld.PopupBack.gameObject, true);
            NGUITools.SetActive(gameObject, true);
            TweenEnable();
            TweenPlay();
        }
    }

    private void CloseGuerillaFunc()
    {
        NGUITools.SetActive(UIStateMachine.StaticUIMachine.TownUI.FadeEvent.gameObject, false);
        NGUITools.SetActive(gameObject, false);
    }

    private void LeaveTeam()
    {
        // Shows the loading overlay and requests leaving the team; this method does not hide the
        // popup itself.
        NGUITools.SetActive(UIStateMachine.StaticUIMachine.Loading.gameObject, true);
        ZenriMex.ArdorServerCaller.Instance.C2S_LeaveTeam();
    }
    #endregion

    #region Character 3D
    private void ViewCamChracterSet(ZenriMex.eCharacterKind kindID = ZenriMex.eCharacterKind.None, int id = 0)
    {
        CommonUI3DGroup preObj = UIStateMachine.StaticUIMachine.m_UI3DGroup;
        // The previous shared group is handed to Character3DFunc, and the group it returns
        // replaces it in the state machine's m_UI3DGroup.
        UIStateMachine.StaticUIMachine.m_UI3DGroup = SingletonUtil<CommonUI3DMgr>.Instance.Character3DFunc(preObj, kindID, camTopLeft, camBottomLeft, 0.3f, id);
    }
    #endregion
}
