/*
 * Displays one party-room slot, switching between an empty panel (search box, invite button) and
 * an occupied panel (name, loading label, 3D character preview). Invites reach the owning room's
 * InviteSlot with this slot's 1-based number, either directly from a submitted search or through
 * the friend list's callback. The room calls SetEmptySlot, SetStandBySlot or SetPartyMember to
 * change what is shown, and the slot's own 3D group is deactivated or rebuilt to match, then
 * removed on destroy.
 */
using System;
using UnityEngine;

public class InWorldPartySlot : MonoBehaviour
{
    public delegate void VoidFunc(int idx, string value);

    public InWorldPartyRoom PartyRoom;
    public EmptySlot SlotEmpty;
    public OnSlot SlotOn;
    public VoidFunc InputFunc;

    [HideInInspector]
    public int idx = -1;

    [Serializable]
    public struct EmptySlot
    {
        public GameObject Parent;
        public UILabel Info;
        public UIButton SearchBtn;
        public UIInput SearchInput;
        public UILabel SearchIDText;
        public UIButton InviteBtn;
    }

    [Serializable]
    public struct OnSlot
    {
        public GameObject Parent;
        public UILabel GuildText;
        public UILabel NameText;
        public UILabel LoadingText;
        public Transform TopLeft;
        public Transform BottomRight;
        [HideInInspector]
        public CommonUI3DGroup UI3D;
    }

    private void Start()
    {
        // this function submit search parameter enter
        EventDelegate.Set(SlotEmpty.SearchInput.onSubmit, OnSummitIDSearch);
        EventDelegate.Set(SlotEmpty.InviteBtn.onClick, InviteFunc);
    }

    private void InviteFunc()
    {
        // The friend list receives the 1-based slot number and the room's InviteSlot as the
        // callback to run when a friend is picked.
        UIStateMachine.StaticUIMachine.TownUI.m_CommonFriend.SetInviteFriend((byte)(idx+1));
        UIStateMachine.StaticUIMachine.TownUI.m_CommonFriend.m_InviteFunc = PartyRoom.InviteSlot;
    }

    private void OnSummitIDSearch()
    {
        if (string.IsNullOrEmpty(SlotEmpty.SearchInput.value)) return;

        string searchEmailData = SlotEmpty.SearchInput.value;

        // If any occupied slot's displayed name contains the input, the search is dropped, so
        // someone already shown or waiting is not invited again.
        for (byte i = 0; i < PartyRoom.PartySlots.Length; i++)
        {
            if(PartyRoom.PartySlots[i].SlotOn.Parent.activeSelf == true)
            {
                if(PartyRoom.PartySlots[i].SlotOn.NameText.text.Contains(searchEmailData))
                {
                    return;
                }
            }
        }

        PartyRoom.InviteSlot((byte)(idx + 1), searchEmailData);
    }
    
    private void OnClickInviteFriend()
    {
    }

    public void SetEmptySlot()
    {
        SlotOn.NameText.text = string.Empty;
        SlotOn.GuildText.text = string.Empty;
        SlotEmpty.Parent.SetActive(true);
        SlotOn.Parent.SetActive(false);

        SingletonUtil<CommonUI3DMgr>.Instance.UnActiveFunc(SlotOn.UI3D);
    }

    public void SetStandBySlot(string name)
    {
        SlotEmpty.Parent.SetActive(false);
        SlotOn.Parent.SetActive(true);
        SlotOn.GuildText.text = "-";
        // StripSymbols removes NGUI markup symbols from the name before it is displayed.
        SlotOn.NameText.text = NGUIText.StripSymbols(name);
        NGUITools.SetActive(SlotOn.LoadingText.gameObject, true);

        SingletonUtil<CommonUI3DMgr>.Instance.UnActiveFunc(SlotOn.UI3D);
    }

    public void SetPartyMember(ZenriMex.TeamUserInfo memberInfo = null )
    {
        if(memberInfo == null)
        {
            SlotEmpty.Parent.SetActive(true);
            SlotOn.Parent.SetActive(false);
            SingletonUtil<CommonUI3DMgr>.Instance.UnActiveFunc(SlotOn.UI3D);
            return;
        }

        SlotEmpty.Parent.SetActive(false);
        SlotOn.Parent.SetActive(true);
        SlotOn.GuildText.text = "-";
        SlotOn.NameText.text = "Lv. " + memberInfo.level + " " + memberInfo.userName ;
        // The loading label stays visible while the member is still an invitee; a preview is built
        // only for members whose isInviteUser is false.
        NGUITools.SetActive(SlotOn.LoadingText.gameObject, memberInfo.isInviteUser);

        if (!memberInfo.isInviteUser)
        {
            ViewCamChracterSet(memberInfo.charKind, memberInfo.costumeID);
        }
    }

    #region Character 3D
    private void ViewCamChracterSet(ZenriMex.eCharacterKind kindID = ZenriMex.eCharacterKind.None, int costumeID = 0)
    {
        // The existing group is passed in and the returned group replaces it in this slot.
        SlotOn.UI3D = SingletonUtil<CommonUI3DMgr>.Instance.Character3DFunc(SlotOn.UI3D, kindID, SlotOn.TopLeft, SlotOn.BottomRight, 0.3f, costumeID);
    }

    private void OnDestroy()
    {
        // Releases this slot's 3D group when the slot is destroyed.
        SingletonUtil<CommonUI3DMgr>.Instance.Remove3DGroup(SlotOn.UI3D);
    }
    #endregion
}
