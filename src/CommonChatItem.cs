/*
 * Each instance is one row of the chat list, refilled by CommonChat whenever it is created or
 * recycled. SetInfo picks the labels for a message: the local user's name goes in Sky, another
 * sender's name goes in Orange as a tappable link, and a message with no sender shows only its
 * text. A message that carries a reward gets a localized reward line instead of plain text.
 * Tapping a name forwards to CommonChat's touch menu, and tapping a reward line opens the detail
 * popup for that summon or item.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CommonChatItem : MonoBehaviour
{
    public delegate void VoidFunc(int id);
    public CommonChatLabel Orange;
    public CommonChatLabel Sky;
    public CommonChatLabel Info;
    public UIAnchor m_TxtAnchor;

    public CommonChatLabel SystemMsg;

    /// <summary>
    /// idx holds the 1-based position that CommonChat gives the row when it creates it, and it
    /// stays -1 until then.
    /// </summary>
    [HideInInspector]
    public int idx = -1;

    public VoidFunc clickFunc;
    
    /// <summary>
    /// This holds the last message shown, which the tap handlers read.
    /// </summary>
    ChatMgr.ChatInfo m_chat = new ChatMgr.ChatInfo();
    StringBuilder m_txt = new StringBuilder();
    /// <summary>
    /// This points to the owning chat window and is set by CommonChat when it creates the row.
    /// </summary>
    [HideInInspector]
    public CommonChat chatMgr;

    ZenriMex.User m_user;
    ZenriMex.Summons m_currentSummon;
    ZenriMex.Item m_currentItem;

    public void SetInfo(ChatMgr.ChatInfo _info)
    {
        // The name labels and all three tap handlers are reset first, because a recycled row may
        // still carry the previous message's state.
        NGUITools.SetActive(Sky.gameObject,false);
        NGUITools.SetActive(Orange.gameObject,false);
        NGUITools.SetActive(SystemMsg.gameObject, false);

        Orange.clickFunc = null;
        Sky.clickFunc = null;
        Info.clickFunc = null;

        m_chat = _info;

        // The local user is cached on first fill; a name counts as our own when the user's name
        // equals the message's id.
        if(m_user == null)
           m_user = ZenriMex.ZenriMexMgr.MyUser;
        
        if(String.IsNullOrEmpty(_info.id) == false)
        {
            // 자신
            if(m_user.Name == _info.id)
            {
                Sky.SetText(_info.id);
                NGUITools.SetActive(Sky.gameObject, true);

                // The message text is anchored to whichever name label is visible.
                m_TxtAnchor.container = Sky.gameObject;
            }
            // 상대방
            else
            {
                m_txt.Remove(0, m_txt.Length);               
                // Other senders' names get [l] markup and the TouchID tap handler.
                m_txt.AppendFormat("[l]{0}[/l]", _info.id);
                Orange.clickFunc = TouchID;
                Orange.SetText(m_txt.ToString());                
                NGUITools.SetActive(Orange.gameObject, true);
                m_TxtAnchor.container = Orange.gameObject;
            }
        }
        else
        {    
            // A message without a sender shows its text plainly and shows Sky with empty text, and
            // no reward line is built for it.
            Info.SetText(_info.msg);

            // 아이디가 없으면 테두리도 없에기 위해
            Sky.SetText(string.Empty);
            Orange.SetText(string.Empty);            
            NGUITools.SetActive(Sky.gameObject, true);           
            return;
        }

        if (_info.rewardType == ZenriMex.eRewardType.None)
        {
            Info.SetText(_info.msg);
        }
        else
        {            
            // A reward line fills the localized template with the sender, the message and the
            // reward's name looked up by rewardID, and the line becomes tappable.
            m_txt.Remove(0,m_txt.Length);
                
            switch (_info.rewardType)
            {
                case ZenriMex.eRewardType.Summons:
                    ProtoData.SummonsProtoInfo summons = ProtoData.SummonsProto.GetSummonsInfo(_info.rewardID);
                    m_txt.AppendFormat(LocalizeArdor.GetUIString("TAKEMSG_INFO", "UI_ST"), _info.id, _info.msg, summons.Name);
                    break;

                case ZenriMex.eRewardType.Item:
                        ProtoData.ItemProtoInfo item = ProtoData.ItemProto.GetItemInfo(_info.rewardID);
                        m_txt.AppendFormat(LocalizeArdor.GetUIString("TAKEMSG_INFO","UI_ST"), _info.id, _info.msg, item.m_Name);
                    break;
            }
                Info.SetText(m_txt.ToString());                
                Info.clickFunc = TouchInfo;
            
        }
    }

    void TouchID()
    {        
        // This sends the name label's width and the row's height in camera space so the touch menu
        // can be placed next to the row.
        if(Orange.gameObject.activeSelf)
            chatMgr.TouchMenuFunc(Orange.lbl.width,UIStateMachine.StaticUIMachine.rootCamera.camera.transform.InverseTransformPoint(transform.position).y, m_chat);
    }

    void TouchInfo()
    {
        // Reward details are not opened while the client is in game.
        if (ZenriMex.ZenriMexMgr.ModeID == ZenriMex.ClientMode.InGame)
            return;
        UIStateMachine stateMachine = UIStateMachine.StaticUIMachine;

        if (stateMachine != null)
        {
            switch (m_chat.rewardType)
            {
                case ZenriMex.eRewardType.Summons:
                    ProtoData.SummonsProtoInfo summons = ProtoData.SummonsProto.GetSummonsInfo(m_chat.rewardID);
                    // A new summon or item is built from the proto kind id alone, kept in a field,
                    // and passed to the detail popup.
                    m_currentSummon = new ZenriMex.Summons(new ZenriMex.SummonsInfo() { m_KindID = summons.ID });
                    UIStateMachine.ShowPopup("InDetailSummon", UIStateMachine.StaticUIMachine.rootEvent.transform, (int)UIStateMachine.eCallPopupFuncType.InDetailSummon_Normal, m_currentSummon);
                    break;

                case ZenriMex.eRewardType.Item:
                    ProtoData.ItemProtoInfo item = ProtoData.ItemProto.GetItemInfo(m_chat.rewardID);
                    m_currentItem = new ZenriMex.Item(new ZenriMex.ItemInfo() { m_KindID = item.m_ID });
                    UIStateMachine.ShowPopup("InDetailItem", UIStateMachine.StaticUIMachine.rootEvent.transform, (int)UIStateMachine.eCallPopupFuncType.InDetailItem_SetItem, m_currentItem);
                    break;
            }
        }
    }

    // 파괴될 경우 GC에 Call
    void DestroyFunc()
    {
        if (m_currentSummon != null)
        {
            GC.SuppressFinalize(m_currentSummon);
            m_currentSummon = null;
        }       
    }
}
