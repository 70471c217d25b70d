/*
 * Whisper chat panel that shows ChattingMgr.Instance.WhisperChatTxt as rows of NHGUIItem_ChatIcon
 * and sends a private message to the name typed in uiInputUserID. ReflashState rebuilds the rows
 * from the manager's list on enable, and ReceiveChatMessage appends the newest entry later. Rows
 * are capped the same way as in the town panel, dropping the oldest once the count reaches
 * MAX_CHAT_LINE.
 */
using System.Collections.Generic;
using UnityEngine;
using ZenriMex;

/// <summary>
/// NHPopup_ChatWhisper
///</summary>
public class NHPopup_ChatWhisper : MonoBehaviour
{
    public UIScrollView uiScvIdentified;
    public UITable uiTableIdentified;
    public GameObject uiGoPrefab;
    public UIInput uiInputUserID;
    public UIInput uiInputDesc;
    public BoxCollider uiDragCollider;

    private List<NHGUIItem_ChatIcon> m_uiChatIcon = new List<NHGUIItem_ChatIcon>();
    /// <summary>
    /// Read from the manager when the component is constructed, so ChattingMgr.Instance must
    /// already exist.
    /// </summary>
    private int MAX_CHAT_LINE = ChattingMgr.Instance.MAX_CHAT_LINE;

    private void Awake()
    {
        if (uiDragCollider != null) {
            UIEventListener.Get(uiDragCollider.gameObject).onClick = (GameObject obj) => {
                // Clicks on the empty chat area pass an empty name to NHPopup_Chat.UserPick.
                NHPopup_Chat.UserPick(string.Empty, false, null);
            };
        }

        if (uiInputUserID != null) {
            EventDelegate.Set(uiInputUserID.onSubmit, delegate() {
                string temp = uiInputUserID.value;
                if (!string.IsNullOrEmpty(temp)) {
                    uiInputUserID.value = temp;
                }
            });
        }
        if (uiInputDesc != null) {
            EventDelegate.Set(uiInputDesc.onSubmit, delegate() {
                // The recipient is whatever the id field holds at the moment the message is
                // submitted.
                string user = uiInputUserID.value;
                string temp = uiInputDesc.value;
                if (!string.IsNullOrEmpty(temp)) {
                    if (ZenriMexMgr.ModeID == ClientMode.None) {
                        // With no client mode a fixed, locally built ChatInfo is shown and nothing
                        // is sent.
                        InputChatMessage(new ChattingMgr.ChatInfo("00", "000000", eRewardType.None, 0));
                    } else {
                        if (string.IsNullOrEmpty(user)) {
                            // With no recipient a message popup is shown and nothing is sent, yet
                            // the typed text is still cleared below.
                            NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.CHAT_WISPER_NOTENTRYID));
                        } else {
                            // Unlike town chat there is no cheat branch; the ban check may rewrite
                            // temp through ref before sending.
                            TableData<TableBanChat,DataBanChat>.Instance.IsBanChat(ref temp);
                            ArdorServerCaller.Instance.C2S_Whisper(user, temp);
                        }
                    }
                }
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
        List<ChattingMgr.ChatInfo> list = ChattingMgr.Instance.WhisperChatTxt;
        for (int i = 0, cnt = list.Count; i < cnt; i++) {
            // Rows already on screen are refreshed by index; only the missing ones are created.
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
        // Once the count reaches MAX_CHAT_LINE the oldest row is destroyed, so at most
        // MAX_CHAT_LINE - 1 rows remain after each add.
        if (m_uiChatIcon.Count >= MAX_CHAT_LINE) {
            GameObject delTarget = m_uiChatIcon[0].gameObject;
            Destroy(delTarget);
            m_uiChatIcon.RemoveAt(0);
        }
    }
    
    public void ReceiveChatMessage()
    {
        // Expects at least one entry in WhisperChatTxt; with an empty list the index is -1 and the
        // lookup throws.
        var cInfo = ChattingMgr.Instance.WhisperChatTxt[ChattingMgr.Instance.WhisperChatTxt.Count - 1];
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
