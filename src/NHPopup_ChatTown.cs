/*
 * Town chat panel that mirrors ChattingMgr.Instance.TownChatTxt as a scrolling table of
 * NHGUIItem_ChatIcon rows and sends what the player types. On enable, ReflashState rebuilds the
 * rows from the manager's list; afterwards ReceiveChatMessage appends only the newest entry. Both
 * paths add rows the same way, deleting the oldest row once the count reaches MAX_CHAT_LINE.
 */
using System.Collections.Generic;
using UnityEngine;
using ZenriMex;

/// <summary>
/// NHPopup_ChatTown
///</summary>
public class NHPopup_ChatTown : MonoBehaviour
{
    public UIScrollView uiScvIdentified;
    public UITable uiTableIdentified;
    public GameObject uiGoPrefab;
    public UIInput uiInputDesc;
    public BoxCollider uiDragCollider;

    private List<NHGUIItem_ChatIcon> m_uiChatIcon = new List<NHGUIItem_ChatIcon>();
    /// <summary>
    /// Read from the manager when the component is constructed, so ChattingMgr.Instance must exist
    /// by then.
    /// </summary>
    private int MAX_CHAT_LINE = ChattingMgr.Instance.MAX_CHAT_LINE;

    private void Awake()
    {
        if (uiDragCollider != null) {
            UIEventListener.Get(uiDragCollider.gameObject).onClick = (GameObject obj) => {
                // Clicking the empty chat area passes an empty name to NHPopup_Chat.UserPick.
                NHPopup_Chat.UserPick(string.Empty, false, null);
            };
        }

        if (uiInputDesc != null) {
            EventDelegate.Set(uiInputDesc.onSubmit, delegate() {
                string temp = uiInputDesc.value;
                if (!string.IsNullOrEmpty(temp)) {
                    if (ZenriMexMgr.ModeID == ClientMode.None) {
                        // With no client mode a fixed, locally built ChatInfo is shown and nothing
                        // is sent; the typed text is not used.
                        InputChatMessage(new ChattingMgr.ChatInfo("00", "000000", eRewardType.None, 0));
                    } else { 
                        if (!ChattingMgr.Instance.IsCheatStr(temp)) {
                            // The ban check may rewrite temp through ref before it is sent; its
                            // return value is not used.
                            TableData<TableBanChat,DataBanChat>.Instance.IsBanChat(ref temp);
                            ArdorServerCaller.Instance.C2S_Chat(temp);
                        } else {
                            ArdorServerCaller.Instance.C2S_Cheat(temp);
                        }
                    }
                }
                // The field is cleared on every submit, empty or not.
                uiInputDesc.value = string.Empty;
            });
        }
    }

    private void OnEnable()
    {
        ReflashState(true);
    }

    private void OnDisable()
    {

    }

    private void ReflashState(bool _onlyBody)
    {
        List<ChattingMgr.ChatInfo> list = ChattingMgr.Instance.TownChatTxt;
        for (int i = 0, cnt = list.Count; i < cnt; i++) {
            // Rows already on screen are reused in order, and only the shortfall is created.
            if (m_uiChatIcon.Count > i) {
                m_uiChatIcon[i].SetChatIcon(list[i]);
            } else {
                InputChatMessage(list[i]);
            }
        }
        uiTableIdentified.Reposition();
        uiScvIdentified.ResetPosition();
    }

    public void InputChatMessage(ChattingMgr.ChatInfo cInfo)
    {
        NHGUIItem_ChatIcon item = NGUITools.AddChild(uiTableIdentified.gameObject, uiGoPrefab).GetComponent<NHGUIItem_ChatIcon>();
        item.SetChatIcon(cInfo);
        m_uiChatIcon.Add(item);
        uiTableIdentified.Reposition();
        // The trim runs after the add: with a MAX_CHAT_LINE of 50, the 50th add destroys the first
        // row and leaves 49. Destroy takes effect at the end of the frame, but the list entry is
        // removed at once.
        if (m_uiChatIcon.Count >= MAX_CHAT_LINE) {
            GameObject delTarget = m_uiChatIcon[0].gameObject;
            Destroy(delTarget);
            m_uiChatIcon.RemoveAt(0);
        }
    }
    
    public void ReceiveChatMessage()
    {
        // With an empty list there is nothing to show, so return before indexing Count - 1.
        if (ChattingMgr.Instance.TownChatTxt.Count == 0) {
            return;
        }
        var cInfo = ChattingMgr.Instance.TownChatTxt[ChattingMgr.Instance.TownChatTxt.Count - 1];
        NHGUIItem_ChatIcon item = NGUITools.AddChild(uiTableIdentified.gameObject, uiGoPrefab).GetComponent<NHGUIItem_ChatIcon>();
        item.SetChatIcon(cInfo);
        m_uiChatIcon.Add(item);
        uiTableIdentified.Reposition();
        if (m_uiChatIcon.Count >= MAX_CHAT_LINE) {
            GameObject delTarget = m_uiChatIcon[0].gameObject;
            Destroy(delTarget);
            m_uiChatIcon.RemoveAt(0);
        }
    }
}
