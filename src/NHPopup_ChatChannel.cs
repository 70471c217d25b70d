/*
 * The channel-chat tab body lists channel messages as icon rows in a table and handles two inputs:
 * one switches the chat channel, the other sends a chat line. Rows are built from the chat
 * manager's ChannelTxt list on enable and when a new message arrives, and the oldest row is
 * destroyed once the count reaches MAX_CHAT_LINE. The channel field is rewritten from the
 * manager's current channel after a join reply or a bad entry.
 */
using System.Collections;
using System.Collections.Generic;
using ZenriMex;
using UnityEngine;

public class NHPopup_ChatChannel : MonoBehaviour
{
    private ushort m_usChannelID
    {
        get
        {
            // Reads 0 when the chat manager does not exist.
            return ChattingMgr.Instance == null ? (ushort)0 : ChattingMgr.Instance.m_usChannel;
        }
    }

    public UIScrollView uiScvIdentified;
    public UITable uiTableIdentified;
    public GameObject uiGoPrefab = null;
    public UIInput uiInputChannel = null;
    public UIInput uiInputDesc = null;
    public BoxCollider uiDragCollider = null;

    List<NHGUIItem_ChatIcon> m_uiChatIcon = new List<NHGUIItem_ChatIcon>();
    /// <summary>
    /// This initializer reads ChattingMgr.Instance when the component is created, so the manager
    /// must exist before this object does.
    /// </summary>
    int MAX_CHAT_LINE = ChattingMgr.Instance.MAX_CHAT_LINE;
    //-----------------------------------------------------------------------------------------------------------
    private void Awake()
    {
        if (null != uiDragCollider)//trigger
        {
            // Clicking the drag area hides the chat user-pick item.
            UIEventListener.Get(uiDragCollider.gameObject).onClick = (obj) =>
            {
                NHPopup_Chat.UserPick(string.Empty, false);
            };
        }

        //input submit
        if (uiInputChannel != null)
        {
            EventDelegate.Set(uiInputChannel.onSubmit, () =>
            {
                int val = -1;
                if (int.TryParse(uiInputChannel.value, out val))
                {
                    // The parsed int is cast unchecked to ushort, so 70000 becomes 4464 and -1
                    // becomes 65535.
                    StartCoroutine("JoinChannelCallBack", (ushort)val);
                }
                else
                {
                    NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.CHAT_CHANNEL_ERROR));
                    // After a non-numeric entry the field is reset to show the current channel.
                    uiInputChannel.value = NHCommonUtils.Fmt(TextLoader.Get(eCommon.CHAT_CHANNEL_ID), m_usChannelID);
                }
            });
        }

        if (uiInputDesc != null)
        {
            EventDelegate.Set(uiInputDesc.onSubmit, () =>
            {
                string ospchat = uiInputDesc.value;
                if (false == string.IsNullOrEmpty(ospchat))
                {
                    if(ZenriMexMgr.ModeID == ClientMode.None)
                    {                        
                        // With no client mode set, a fixed ChatInfo is added locally and nothing
                        // is sent to the server.
                        InputChatMessage(new ChattingMgr.ChatInfo("00", "000000", eRewardType.None, 0, -1, ChattingMgr.ChatInfo.eTakeType.Take_None));
                    }
                    else if (false == ChattingMgr.Instance.IsCheatStr(ospchat))
                    {
                        // The ban-word check takes the text by ref and may change it before it is
                        // sent.
                        TableData<TableBanChat, DataBanChat>.Instance.IsBanChat(ref ospchat); // ban word
                        ArdorServerCaller.Instance.C2S_ChannelChat(ospchat);
                    }
                    else
                    {
                        ArdorServerCaller.Instance.C2S_Cheat(ospchat);
                    }
                }

                // The input is cleared after every submit, including empty ones.
                uiInputDesc.value = string.Empty;
            });
        }
    }

    private void OnEnable()
    {
        if (uiInputChannel != null)
        {
            uiInputChannel.value = NHCommonUtils.Fmt(TextLoader.Get(eCommon.CHAT_CHANNEL_ID), m_usChannelID);
        }

        ReflashState(true);
    }

    private void OnDisable()
    {
    }
    //-----------------------------------------------------------------------------------------------------------
    private void ReflashState(bool _onlyBody)
    {
        // Existing rows are reused for the first entries and new rows are created only for entries
        // beyond them.
        System.Collections.Generic.List<ChattingMgr.ChatInfo> _list = ChattingMgr.Instance.ChannelTxt;

        int max = _list.Count;
        for (int i = 0; i < max; i++)
        {
            if (m_uiChatIcon.Count > i)
            {
                m_uiChatIcon[i].SetChatIcon(_list[i]);
            }
            else
            {
                // Body Only !
                InputChatMessage(_list[i]);
            }
        }

        // Repositioning the table and resetting the scroll view shows the rebuilt rows from the
        // start.
        uiTableIdentified.Reposition();
        uiScvIdentified.ResetPosition();
    }

    public void InputChatMessage(ChattingMgr.ChatInfo cInfo)
    {
        NHGUIItem_ChatIcon newIcon = NGUITools.AddChild(uiTableIdentified.gameObject, uiGoPrefab).GetComponent<NHGUIItem_ChatIcon>();
        newIcon.SetChatIcon(cInfo);
        m_uiChatIcon.Add(newIcon);

        uiTableIdentified.Reposition();

        // Trimming happens after the add, so with a limit of 50 the 50th row removes the oldest
        // and 49 remain.
        if (m_uiChatIcon.Count >= MAX_CHAT_LINE)
        {
            Destroy(m_uiChatIcon[0].gameObject);
            m_uiChatIcon.RemoveAt(0);
        }
    }

    public void ReceiveChatMessage()
    {
        // Reads the last ChannelTxt entry, so the list must be non-empty when this is called.
        ChattingMgr.ChatInfo info = ChattingMgr.Instance.ChannelTxt[ChattingMgr.Instance.ChannelTxt.Count -1];
        NHGUIItem_ChatIcon newIcon = NGUITools.AddChild(uiTableIdentified.gameObject, uiGoPrefab).GetComponent<NHGUIItem_ChatIcon>();
        newIcon.SetChatIcon(info);
        m_uiChatIcon.Add(newIcon);

        uiTableIdentified.Reposition();

        if (m_uiChatIcon.Count >= MAX_CHAT_LINE)
        {
            Destroy(m_uiChatIcon[0].gameObject);
            m_uiChatIcon.RemoveAt(0);
        }
    }

    private IEnumerator JoinChannelCallBack(ushort _channel)
    {
        yield return NHAsyncServerCaller.Request("C2S_JoinChannel", _channel)
                        .OnResult((NHAsyncServerCaller.Delegate_S2C_JoinedChatChannel)((ResultType resultType, NHAsyncServerCaller.Params_S2C_JoinedChatChannel param) =>
                        {
                            // The result type is not checked; the field always shows whatever
                            // channel the manager holds after the reply.
                            uiInputChannel.value = NHCommonUtils.Fmt(TextLoader.Get(eCommon.CHAT_CHANNEL_ID), m_usChannelID);
                        }));

    }
}
