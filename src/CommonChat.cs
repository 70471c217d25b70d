/*
 * Drives the pop-up chat window, which has channel, town and whisper tabs over one shared list of
 * message rows that are reused as they scroll. The UI state machine opens it through ShowWindow,
 * which runs the handler registered in Awake for that call type. SetChatTown and SetChatGame open
 * the window on the channel tab, while the three Input*Txt handlers add a single incoming message
 * without reopening the window. Switching tabs points m_Chat at the chat manager's list for that
 * mode and refills rows through InputTxt, which builds a pool of at most m_ItemCreateItem rows.
 * Once the pool is full, WrapContent moves rows that leave the view to the other end and refills
 * them. Typed text is length-checked, cheat-checked, filtered and sent to the server by the input
 * handlers near the end.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
public class CommonChat : GUIPopupWindow
{

    /// <summary>
    /// The values also serve as indexes into m_TapToggle and m_TapAnim, and CategoryFunc's switch
    /// relies on this order.
    /// </summary>
    private enum eChatMode
    {
        Channel = 0,    // 채널 체팅
        Town,           // 마을 채팅
        Whisper         // 귓속말
    }
    
    /// <summary>
    /// The current tab decides which incoming messages are drawn and which server call the input
    /// handlers make.
    /// </summary>
    eChatMode m_eChatMode;  // 채팅모드

    // 전체 탭
    public UIWidget[] m_Widgets;
    
    #region CHAT_CATEGORY
    /// <summary>
    /// This is the local x of the first tab, and tab i sits at m_TapStart + i * m_TapWidth; for
    /// example, a start of 10 and a width of 100 put the tabs at 10, 110 and 210.
    /// </summary>
    public float m_TapStart;

    public float m_TapWidth;
    // 탭 토글
    public UIToggle[] m_TapToggle;

    // 탭 애니메이션
    public Animation[] m_TapAnim;
    #endregion CHAT_CATEGORY
    #region CHAT_BASE
    // 채팅 터치메뉴
    public CommonChatTouchMenu TouchMenu;

    public UIButton InviteBtn;
    public UILabel InviteT;

    // 일반채팅
    public UIInput m_CInput;

    // 귓속말
    public UIInput m_WInput;
    // 귓속말 ID
    public UILabel m_WLabel;
    // 체팅창에서 2명이상 귓속말 대상이 있을 경우 타켓ID를 변경하기 위한 InputField
    public UIInput m_SInput;

    /// <summary>
    /// The unread-whisper badge is shown from the chat manager's whisper flag and hidden once the
    /// whisper tab is opened.
    /// </summary>
    public Animation m_NewWhisper;

    #endregion CHAT_BASE

    #region CHAT_MESSAGE

    /// <summary>
    /// This pool of row objects is created on demand by InputTxt up to m_ItemCreateItem rows and
    /// then reused by WrapContent; row i starts at y = -i * m_ItemCellH.
    /// </summary>
    private List<CommonChatItem> m_Item = new List<CommonChatItem>();

    public GameObject CItemObj;

    // 채팅창 메시지 저장
    private List<ChatMgr.ChatInfo> m_Chat;

    // 출력되는 메시지 스크롤 뷰
    public UIScrollView m_Scroll;

    public UIGrid m_Grid;

    /// <summary>
    /// This is the pool size, the most rows InputTxt will create; WrapContent does nothing until
    /// this many rows exist.
    /// </summary>
    public int m_ItemCreateItem;

    public float m_ItemCellW;
    public float m_ItemCellH;

    /// <summary>
    /// These bound the list indexes WrapContent may show, and m_nMaxID follows the message count of
    /// the current tab. When the two are equal, the range check is skipped.
    /// </summary>
    int m_nMinID;
    int m_nMaxID;

    int m_nTopID;

    int m_nBottomID;

    /// <summary>
    /// This is true while the user drags the list, and it stops new messages from springing the
    /// view to the bottom.
    /// </summary>
    bool m_bDragMove;
    #endregion CHAT_MESSAGE

    // 인스턴스
    static CommonChat m_instance;
    /// <summary>
    /// The instance is set in Start, so it stays null until a window has started.
    /// </summary>
    public static CommonChat Instance
    {
        get
        {
            return m_instance;
        }
    }

    /// <summary>
    /// The tweeners under this window are gathered on the first open and replayed on every open.
    /// </summary>
    UITweener[] m_tweener;

    /// <summary>
    /// This callback arrives as param1 when the window opens, and ExitFunc runs it once.
    /// </summary>
    System.Action m_CloseFunc;
    /// <summary>
    /// Whisper messages go to this name. It is set by tapping a sender's name or by typing into
    /// m_SInput, and it is shown in m_WLabel on the whisper tab.
    /// </summary>
    string m_WhisperTarget = string.Empty;
    System.Text.StringBuilder m_txt = new System.Text.StringBuilder();
    /// <summary>
    /// Without a UI state machine, the handlers are not registered and base.Awake is skipped, so
    /// ShowWindow has nothing to dispatch to. Otherwise each call type that the state machine may
    /// send is mapped to its handler, and the window is moved under the common popup root.
    /// </summary>
    protected new void Awake()
    {
        if(UIStateMachine.StaticUIMachine == null)
            return;

        deleCall[(int)UIStateMachine.eCallPopupFuncType.CommonChat_SetChatTown] = SetChatTown;
        deleCall[(int)UIStateMachine.eCallPopupFuncType.CommonChat_SetChatGame] = SetChatGame;
        deleCall[(int)UIStateMachine.eCallPopupFuncType.CommonChat_InputChannelText] = InputChannelTxt;
        deleCall[(int)UIStateMachine.eCallPopupFuncType.CommonChat_InputTownText] = InputTownTxt;
        deleCall[(int)UIStateMachine.eCallPopupFuncType.CommonChat_InputWhisperText] = InputWhisperTxt;

        UIStateMachine.StaticUIMachine.MoveToContentsRoot(UIStateMachine.StaticUIMachine.rootPopupCommon_Child.transform, transform);               

        for(byte i = 0; i < m_Widgets.Length; i++)
        {
        }
        base.Awake();
    }

    protected new void Start()
    {
        base.Start();        
        m_instance = this;
        
        // This keeps each input field to one line of text.
        m_CInput.label.maxLineCount = 1;
        m_WInput.label.maxLineCount = 1;

        m_SInput.label.maxLineCount = 1;
    }
    
    /// <summary>
    /// The registered handler runs first. Opening handlers set isShow to true and message handlers
    /// set it to false, so only an open shows the window and restarts its tweens.
    /// </summary>
    public override void ShowWindow(int type, object arg1 = null, object arg2 = null, object arg3 = null, float localPositionZ = 0.0f)
    {
        ((deleCallFunc)deleCall[type])(arg1,arg2,arg3);

        if(isShow)
        {
	        base.ShowWindow();
            TweenEnable();
            TweenPlay();
        }
    }

    /// <summary>
    /// The window opens with all three tabs laid out side by side. Init clears m_CloseFunc, so the
    /// close callback in param1 has to be stored after Init.
    /// </summary>
    public void SetChatTown(object param1 = null, object param2 = null, object param3 = null)
    {
        isShow = true;
        Init();

        // 모든 탭 활성화
        for (byte i = 0; i < m_TapToggle.Length; i++)
        {
          NGUITools.SetActive(m_TapToggle[i].gameObject, true);
          m_TapToggle[i].transform.localPosition = new Vector3(m_TapStart + ((float)i * m_TapWidth), 2f, 0f);
        }

        CategorySet();
        CategoryFunc();

		UIStateMachine.StaticUIMachine.AddPath(this.gameObject, new System.Action[]{ExitFunc});

        if(param1 != null)
            m_CloseFunc = (System.Action)param1;
    }

    /// <summary>
    /// The window opens without the town tab. The whisper tab is placed at slot Whisper - 1, where
    /// the town tab would sit, so the two visible tabs stay next to each other.
    /// </summary>
    public void SetChatGame(object param1 = null, object param2 = null, object param3 = null)
    {
        isShow = true;
        Init();

        // 탭 3개 모두 활성화
        for(byte i = 0; i < m_TapToggle.Length; i++)
        {
          NGUITools.SetActive(m_TapToggle[i].gameObject, true);          
        }
        // 채팅 채널
        m_TapToggle[(int)eChatMode.Channel].transform.localPosition = new Vector3(m_TapStart + ((float)eChatMode.Channel * m_TapWidth), 2f, 0f);
        // 귓속말
        m_TapToggle[(int)eChatMode.Whisper].transform.localPosition = new Vector3(m_TapStart + ((float)(eChatMode.Whisper-1) * m_TapWidth), 2f, 0f);
        //마을채팅 비활성화
        NGUITools.SetActive(m_TapToggle[(int)eChatMode.Town].gameObject, false);      

        CategorySet();
        CategoryFunc();

        UIStateMachine.StaticUIMachine.AddPath(this.gameObject, new System.Action[]{ExitFunc});

        if(param1 != null)
            m_CloseFunc = (System.Action)param1;
    }

    /// <summary>
    /// Every tab is cleared and its change callback is bound to CategoryFunc; EventDelegate.Set
    /// replaces the earlier binding rather than adding one. The channel tab is then selected, so
    /// each open starts on channel chat.
    /// </summary>
    private void CategorySet()
    {
      // 콜백등록
      for(byte i = 0; i < m_TapToggle.Length; i++)
      {
        // 모두 false로
        m_TapToggle[i].Set(false);
        m_TapToggle[i].value = false;

        // 처음에 활성화 되지 않도록
        m_TapToggle[i].startsActive = false;

        // 변경시 call back
        EventDelegate.Set(m_TapToggle[i].onChange, CategoryFunc);
      }

      // 최초 토글
      m_TapToggle[(int)eChatMode.Channel].Set(true);
      m_TapToggle[(int)eChatMode.Channel].value = true;
    }

    // 토글에 따른 카테고리 변경
    private void CategoryFunc()
    {
        // This runs on a change to any toggle. Only a tab whose value is true switches the mode,
        // refills the list and plays its own animation at once. The switch uses the loop index, so
        // the toggles, the animations and eChatMode must share one order.
        for (byte i = 0; i < m_TapToggle.Length; i++)
        {
            if (m_TapToggle[i].value)
            {
                switch (i)
                {
                    // 채널 체팅
                    case 0: m_eChatMode = eChatMode.Channel;
                        SetChannelChat();
                        break;
                    // 마을 체팅
                    case 1: m_eChatMode = eChatMode.Town;
                        SetTownChat();
                        break;
                    // 귓속말
                    case 2: m_eChatMode = eChatMode.Whisper;
                        SetWhisperChat();
                        break;
                }
                m_TapAnim[i].PlayQueued(m_TapAnim[i].clip.name,QueueMode.PlayNow);
            }
        }
    }

    #region INIT
    /// <summary>
    /// Init prepares a fresh open by clearing the close callback and the list range. It hooks the
    /// scroll callbacks that drive WrapContent and m_bDragMove, draws the list one depth above the
    /// common popup root, and shows the unread-whisper badge from the manager's flag.
    /// </summary>
    void Init()
    {
        m_CloseFunc = null;

        m_nMinID   = 0;
        m_nMaxID   = 0;  
        m_nTopID   = 0;
        m_nBottomID= 0;
       
        m_Scroll.panel.onClipMove = OnMove;
        m_Scroll.onDragStarted = OnDragScroll;
        m_Scroll.onStoppedMoving = OnDragScrollStop;
        m_Scroll.onMomentumMove = OnDragMovement;

        m_Scroll.panel.depth = UIStateMachine.StaticUIMachine.rootPopupCommon_Child.depth+1;

        NGUITools.SetActive(m_NewWhisper.gameObject,SingletonUtil<ChatMgr>.Instance.m_bWhisper);
    }

    void OnDragScroll()
    {
        m_bDragMove = true;
    }

    void OnDragScrollStop()
    {
        m_bDragMove = false;
    }

    void OnDragMovement()
    {

    }
    #endregion INIT

    #region 채팅 체널
    /// <summary>
    /// The channel tab sorts the manager's channel messages and uses the m_WInput row, with a label
    /// showing the channel number, so sending goes through InputWhisperFunc.
    /// </summary>
    private void SetChannelChat()
    {
        SingletonUtil<ChatMgr>.Instance.OrderByChannelChatTxt();

        NGUITools.SetActive(TouchMenu.gameObject, false);
        NGUITools.SetActive(m_CInput.gameObject, false);
        NGUITools.SetActive(m_WInput.gameObject, true);

        //채널 번호 표시
        m_txt.Remove(0, m_txt.Length);        
        m_txt.AppendFormat(LocalizeArdor.GetUIString("CHAT_CHANNEL_TXT", "UI_ST"), SingletonUtil<ChatMgr>.Instance.m_ChatChannel);
        m_WLabel.text = m_txt.ToString();
      

        // 채팅 입력창 초기화
        m_WInput.value = string.Empty;
        m_nMinID = 0;
        m_nMaxID = SingletonUtil<ChatMgr>.Instance.ChannelChatTxt.Count;
        m_Chat = SingletonUtil<ChatMgr>.Instance.ChannelChatTxt;
      
        for (byte i = 0; i < m_Item.Count; i++)
        {
            NGUITools.SetActive(m_Item[i].gameObject, false);
        }

        if (m_nMaxID <= 0)
            return;

        // The counts passed to InputTxt are 1-based, so message i goes to row i + 1. Only the last
        // call moves the view: it jumps straight to the bottom and then runs WrapContent. An empty
        // list has already returned above with every row hidden.
        for (byte i = 0; i < m_Chat.Count - 1; i++)
        {
            InputTxt(m_Chat[i], i + 1, false, false);
        }

        InputTxt(m_Chat[m_Chat.Count - 1], m_Chat.Count, true, true);
    }
    #endregion

    #region 마을채팅
    /// <summary>
    /// The town tab uses the general field m_CInput, which InputFunc sends. Its refill works the
    /// same way as on the channel tab.
    /// </summary>
    private void SetTownChat()
    {
        SingletonUtil<ChatMgr>.Instance.OrderByTownChatTxt();
    
        NGUITools.SetActive(TouchMenu.gameObject, false);
        NGUITools.SetActive(m_WInput.gameObject, false);
        NGUITools.SetActive(m_CInput.gameObject,true);

        m_CInput.value = string.Empty;

        m_nMinID = 0;
        m_nMaxID = SingletonUtil<ChatMgr>.Instance.TownChatTxt.Count;
        m_Chat   = SingletonUtil<ChatMgr>.Instance.TownChatTxt;     

        for (byte i = 0; i < m_Item.Count; i++)
        {
            NGUITools.SetActive(m_Item[i].gameObject, false);
        }

        if (m_nMaxID <= 0)
            return;

        for (byte i = 0; i < m_Chat.Count - 1; i++)
        {
            InputTxt(m_Chat[i], i + 1, false, false);
        }

        InputTxt(m_Chat[m_Chat.Count - 1], m_Chat.Count, true,true);
    }
    #endregion

    #region 귓속말
    /// <summary>
    /// Opening the whisper tab clears the manager's unread flag and the badge. It then shows the
    /// current target in m_WLabel over m_WInput, and the refill works the same way as on the
    /// channel tab.
    /// </summary>
    private void SetWhisperChat()
    {
        // 귓속말 온 표시 확인
        if (SingletonUtil<ChatMgr>.Instance.m_bWhisper)
            SingletonUtil<ChatMgr>.Instance.m_bWhisper = false;

        NGUITools.SetActive(m_NewWhisper.gameObject, false);

        SingletonUtil<ChatMgr>.Instance.OrderByWhisperChatTxt();
      
        NGUITools.SetActive(TouchMenu.gameObject, false);
        NGUITools.SetActive(m_CInput.gameObject, false);
        NGUITools.SetActive(m_WInput.gameObject, true);     
        
        m_WInput.value = string.Empty;
        m_WLabel.text = m_WhisperTarget;

        m_nMinID = 0;
        m_nMaxID = SingletonUtil<ChatMgr>.Instance.WhisperChatTxt.Count;
        m_Chat = SingletonUtil<ChatMgr>.Instance.WhisperChatTxt;
        
        for (byte i = 0; i < m_Item.Count; i++)
        {
            NGUITools.SetActive(m_Item[i].gameObject, false);
        }

        if (m_nMaxID <= 0)
            return;

        for (byte i = 0; i < m_Chat.Count - 1; i++)
        {
            InputTxt(m_Chat[i], i + 1, false, false);
        }

        InputTxt(m_Chat[m_Chat.Count - 1], m_Chat.Count, true, true); 
    }
    #endregion
 

    /// <summary>
    /// The panel calls this whenever its clip area moves, which happens on every scroll step.
    /// </summary>
    void OnMove(UIPanel panel)
    {
        WrapContent();
    }

    /// <summary>
    /// This recycles rows for an endless list once the pool is full. With row height H and n rows,
    /// extents is n*H/2 and the pool spans n*H, so a row more than extents from the view centre is
    /// moved the full span to the other end. Its list index comes from its new y, because rows go
    /// downward and y / H rounds to minus the index. For example, with H = 40 and n = 10, a row at
    /// -440 that is too far above moves to -840 and shows index 21, while one that is too far below
    /// moves to -40 and shows index 1.
    /// </summary>
    void WrapContent()
    {
        if (m_Scroll == null) return;
        if (m_Item.Count < m_ItemCreateItem) return;

        UIPanel panel = m_Scroll.panel;

        int itemSize = Convert.ToInt32(m_ItemCellH);
        int maxitem = m_Item.Count;
        float extents = itemSize * maxitem * 0.5f;  

        // Calculate the visible rectangle of the scrollview
        Vector3[] corners = panel.worldCorners;
        // The panel's four world corners are brought into grid space so they can be compared with
        // row positions. Corners 0 and 2 are opposite, so their midpoint is the view centre.
        for (int i = 0; i < 4; ++i)
        {
            Vector3 v = corners[i];
            v = m_Grid.transform.InverseTransformPoint(v);
            corners[i] = v;
        }

        Vector3 center = Vector3.Lerp(corners[0], corners[2], 0.5f);
        float itemsize = extents * 2f;
        float viewTop = corners[0].y - itemSize;
        float viewBottom = corners[2].y + itemSize;

        for (int i = 0; i < m_Item.Count; ++i)
        {
            Transform t = m_Item[i].transform;
            float distance = t.localPosition.y - center.y;


            // If the object is too far below
            if (distance < -extents)
            {
                Vector3 pos = t.localPosition;
                pos.y += itemsize;
                distance = pos.y-center.y;

                int realIndex = Mathf.RoundToInt(pos.y / itemSize);
                int relIndex = Mathf.Abs(realIndex);

                // The row moves only if the new index is in range; otherwise it stays where it is
                // and is checked again on the next panel move.
                if (m_nMinID == m_nMaxID || (-realIndex >= m_nMinID && realIndex <= m_nMaxID-1))
                {
                        t.localPosition = pos;                     
                        UpdateItem(i, relIndex);
                }                     
                
            }
            // If the object is too far above
            else if (distance > extents)
            {
                Vector3 pos = t.localPosition;
                pos.y -= itemsize;
                distance = pos.y-center.y;

                int realIndex = Mathf.RoundToInt(pos.y / itemSize);
                int relIndex = Mathf.Abs(realIndex);

                
                if (m_nMinID == m_nMaxID || ( relIndex >= m_nMinID && relIndex <= m_nMaxID-1) )
                {
                        t.localPosition = pos;
                        UpdateItem(i, relIndex);
                }                
            }  
        }
    }

    /// <summary>
    /// This fills pooled row itemID with list entry listID, which is 0-based, or hides the row when
    /// listID is past the end of the current list.
    /// </summary>
    void UpdateItem(int itemID, int listID)
    {        
        if (m_Chat.Count > listID)
        {
            NGUITools.SetActive(m_Item[itemID].gameObject, true);
            m_Item[itemID].SetInfo(m_Chat[listID]);
        }
        else
        {
            NGUITools.SetActive(m_Item[itemID].gameObject, false);
        }
                       
    }


    #region 채팅로직

    // 채널채팅
    public void InputChannelTxt(object param1 = null, object param2 = null, object param3 = null)
    {
        // Setting isShow to false keeps ShowWindow from showing the window again for an incoming
        // message.
        isShow = false;

        // param1 is the message and param2 is its boxed 1-based position in the mode's list, so a
        // null param2 throws on unboxing. Messages for another tab, or those arriving while the
        // window is inactive, are dropped.
        ChatMgr.ChatInfo info = (ChatMgr.ChatInfo)param1;
        int count = (int)param2;

        if (m_eChatMode != eChatMode.Channel)
            return;

        // 채팅창이 닫혀있으면 리턴
        if (UIStateMachine.StaticUIMachine == null)
            return;

        if (!gameObject.activeSelf)
            return;

        InputTxt(info, count,true);        
    }

    // 마을채팅
    public void InputTownTxt(object param1 = null, object param2 = null, object param3 = null)
    {
        isShow = false;

        ChatMgr.ChatInfo info = (ChatMgr.ChatInfo)param1;
        int count = (int)param2;

        if (m_eChatMode != eChatMode.Town)
            return;

        // 채팅창이 닫혀있으면 리턴
        if (UIStateMachine.StaticUIMachine == null)
            return;

        if (!gameObject.activeSelf)
            return;

        InputTxt(info, count, true);
    }

    // 귓속말
    public void InputWhisperTxt(object param1 = null, object param2 = null, object param3 = null)
    {
        isShow = false;

        ChatMgr.ChatInfo info = (ChatMgr.ChatInfo)param1;
        int count = (int)param2;

        // Off the whisper tab, only the badge is refreshed from the manager's flag. On the whisper
        // tab the flag is cleared, because the message is seen as it arrives.
        if (m_eChatMode != eChatMode.Whisper)
        {
            NGUITools.SetActive(m_NewWhisper.gameObject, SingletonUtil<ChatMgr>.Instance.m_bWhisper);
            return;
        }
        // 채팅창이 닫혀있으면 리턴
        if (UIStateMachine.StaticUIMachine == null)
            return;

        if (!gameObject.activeSelf)
            return;

        // 귓속말
        SingletonUtil<ChatMgr>.Instance.m_bWhisper = false;
        NGUITools.SetActive(m_NewWhisper.gameObject, SingletonUtil<ChatMgr>.Instance.m_bWhisper);

        InputTxt(info, count, true);
    }

    /// <summary>
    /// This places info at 1-based position count. While the pool is short, a row is created when
    /// count exceeds the pool size, put under the last row, and every row is laid out again at -i *
    /// H. Once the pool is full, positions up to the pool size reuse their row, and later positions
    /// only raise m_nMaxID so that WrapContent can reach them.
    /// </summary>
    void InputTxt(ChatMgr.ChatInfo info, int count, bool bMove = true, bool bComplete = false)
    {       
        if (m_Item.Count < m_ItemCreateItem)
        {
            if (m_Item.Count < count)
            {
                CommonChatItem item = NGUITools.AddChild(m_Grid.gameObject, CItemObj).GetComponent<CommonChatItem>();
                item.transform.localPosition = new Vector3(0f, m_Item.Count * -m_ItemCellH, 0f);
                item.idx = count;

                item.chatMgr = this;

                m_Item.Add(item);
            }

            m_Item[count - 1].SetInfo(info);
            NGUITools.SetActive(m_Item[count - 1].gameObject, true);

            for (int i = 0, imax = m_Item.Count; i < imax; ++i)
            {
                Transform t = m_Item[i].transform;                
                t.localPosition = new Vector3(0f, -i*m_ItemCellH, 0f);
            }
        }
        else if (count <= m_ItemCreateItem)
        {
            m_Item[count - 1].SetInfo(info);
            NGUITools.SetActive(m_Item[count - 1].gameObject, true);
            

            for (int i = 0, imax = m_Item.Count; i < imax; ++i)
            {
                Transform t = m_Item[i].transform;
                t.localPosition = new Vector3(0f, -i * m_ItemCellH, 0f);
            }
        }

        // bMove with bComplete snaps to the bottom and then wraps the rows, while bMove alone
        // springs there at strength 30 unless the user is dragging. A target y of H * count
        // scrolls the list up by count rows; for example, H = 40 and count = 5 give 200.
        if(bMove && !bComplete)      
        {
            if(!m_bDragMove)
                SpringPanel.Begin(m_Scroll.gameObject, new Vector3(-177f,m_ItemCellH*count,0f), 30.0f);
        }
        else if(bMove)
        {
            if(bComplete)
                SpringPanel.Begin(m_Scroll.gameObject, new Vector3(-177f, m_ItemCellH * count, 0f), float.MaxValue).onFinished = WrapContent;
        }

        // The last position drawn becomes the upper end of the range that WrapContent may show.
        m_nMaxID = count;
    }
    
    /// <summary>
    /// This applies m_SInput. On the channel tab a number asks the server to join that channel and
    /// text that is not a number is ignored; on the whisper tab the text becomes the whisper
    /// target. The town tab and an empty field do nothing.
    /// </summary>
    public void InputSwapFunc()
    {
        if (ZenriMex.ZenriMexMgr.ModeID == ZenriMex.ClientMode.None)
            return;

        if (TouchMenu.gameObject.activeSelf)
            NGUITools.SetActive(TouchMenu.gameObject, false);

        if (string.IsNullOrEmpty(m_SInput.value))
            return;

        switch (m_eChatMode)
        {
            // 채팅 채널
            case eChatMode.Channel:
                int ChID = 1;
                if (int.TryParse(m_SInput.value, out ChID))
                {
                    ZenriMex.ArdorServerCaller.Instance.C2S_JoinChannel((ushort)ChID);
                }
                break;
            // 귓속말
            case eChatMode.Whisper:
                m_WhisperTarget = m_SInput.value;
                m_WLabel.text = m_WhisperTarget;
                break;
        }
    }

    // 귓속말 대상 입력 기능
    public void InputWhisperFunc()
    {
        // This sends m_WInput, which both the channel and whisper tabs use, and does nothing on
        // the town tab or when the client mode is None. Text of 50 characters is accepted, while
        // anything longer runs the warning and the text is kept.
        if (ZenriMex.ZenriMexMgr.ModeID == ZenriMex.ClientMode.None)
            return;

        if (m_eChatMode == eChatMode.Town)
            return;

        if (TouchMenu.gameObject.activeSelf)
            NGUITools.SetActive(TouchMenu.gameObject, false);

        switch (m_eChatMode)
        {
            // 채팅 채널
            case eChatMode.Channel:                
                string ChText = m_WInput.value;
                int len = m_WInput.value.Length;
                if (len > 50)
                {
                    LengthWarringPopup();
                    return;
                }
                // Empty text sends nothing but is still cleared. Text whose first token is @# goes
                // out unfiltered as a cheat command, and other text passes through the ban filter,
                // which may rewrite it, before sending.
                if (!string.IsNullOrEmpty(ChText))
                {
                    // 치트가 아닐 경우
                    if (!isCheatStr(ChText))
                    {
                        ProtoData.BanChatProto.IsBanChat(ref ChText);
                        ZenriMex.ArdorServerCaller.Instance.C2S_ChannelChat(ChText);
                    }
                    // 치트일 경우
                    else
                        ZenriMex.ArdorServerCaller.Instance.C2S_Cheat(ChText);
                }
                m_WInput.value = string.Empty;
                break;
            // 귓속말
            case eChatMode.Whisper:              
                // ID가 없을 경우 오류 팝업 띄우기
                if (string.IsNullOrEmpty(m_WhisperTarget) == true)
                {
                    // Without a target, a warning popup is shown and the typed text is kept.
                    CommonPopUp.PopupSet set = default(CommonPopUp.PopupSet);
                    set.TitleText = LocalizeArdor.GetUIString("WARRING_TITLE", "UI_ST");
					set.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");
                    UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(set, LocalizeArdor.GetUIString("CHAT_WHISPER_TARGET_NONE","UI_ST"));                                       
                    break;
                }
                // 입력 내용이 없을 경우 리턴
                if (string.IsNullOrEmpty(m_WInput.value))
                    return;

                string WText = m_WInput.value;
                int lenW = m_WInput.value.Length;
                if (lenW > 50)
                {
                    LengthWarringPopup();
                    return;
                }

                ProtoData.BanChatProto.IsBanChat(ref WText);
                // Spaces are removed from the target name before sending.
                ZenriMex.ArdorServerCaller.Instance.C2S_Whisper(m_WhisperTarget.Replace(" ", string.Empty), WText);                
                m_WInput.value = string.Empty;
                break;
        }
    }

    // 일반채팅, 마을 채팅 기능
    public void InputFunc()
    {
        // This sends m_CInput as channel or town chat, with the same 50-character and cheat rules.
        // On the whisper tab only cheats are sent, and the field is cleared whenever the length
        // check passes.
        if (ZenriMex.ZenriMexMgr.ModeID == ZenriMex.ClientMode.None)
            return;

        if (TouchMenu.gameObject.activeSelf)
            NGUITools.SetActive(TouchMenu.gameObject, false);

        // 입력되지 않으면 리턴
        string InText = m_CInput.value; 
        int len = m_CInput.value.Length;
        if(len>50)
        {
            LengthWarringPopup();
            return;
        }
        if (!string.IsNullOrEmpty(InText))
        {
            // 치트키가 아닐경우
            if (!isCheatStr(InText))
            {
                ProtoData.BanChatProto.IsBanChat(ref InText);
                switch (m_eChatMode)
                {
                    // 채팅 채널
                    case eChatMode.Channel:
                        ZenriMex.ArdorServerCaller.Instance.C2S_ChannelChat(InText);
                        break;
                    // 채팅 마을
                    case eChatMode.Town:
                        ZenriMex.ArdorServerCaller.Instance.C2S_Chat(InText);
                        break;
                }                
            }
            // 치트일경우
            else
                ZenriMex.ArdorServerCaller.Instance.C2S_Cheat(InText);               
        }

        m_CInput.value = string.Empty;
    }

    /// <summary>
    /// "@#"으로 시작할 경우 치트키 전송(확률로 인해)
    /// </summary>
    private bool isCheatStr(string str)
    {
        // Only the first space-separated token counts, so "@# give" is a cheat and "@#give" is
        // not.
        string[] temp = str.Split(' ');
        if (temp.Length > 0 && temp[0] == "@#")
            return true;

        return false;
    }



    #endregion    

    #region 터치메뉴

    // 터치 하면 기능 실행
    public void TouchMenuFunc(float _width, float _height, ChatMgr.ChatInfo _info)
    {        
        // A row calls this when its sender's name is tapped. The tapped sender also becomes the
        // whisper target, which is shown the next time the whisper tab opens.
        TouchMenu.SetInfo(_width, _height, _info);
        m_WhisperTarget = _info.id;
    }

    /// <summary>
    /// 채팅창 종료 시
    /// </summary>
    public void ExitFunc()
    {
		// Closing removes the path entry, hides the window if it is shown, and runs the close
		// callback once before clearing it.
		if(UIStateMachine.StaticUIMachine != null)
			UIStateMachine.StaticUIMachine.RemovePath(this.gameObject);
        
        if (gameObject.activeSelf)
            HideWindow();

        if (m_CloseFunc != null)
        {
            m_CloseFunc();
            m_CloseFunc = null;
        }
    }

    public void EanbleInvite()
    {
        NGUITools.SetActive(TouchMenu.gameObject, false);
    }

    void LengthWarringPopup()
    {
    }

    #endregion

    /// <summary>
    /// Tweeners are looked up on first use and cached, so tweeners added under the window later are
    /// not found, and Unity's default lookup skips inactive children.
    /// </summary>
    private void TweenEnable()
    {
        if (m_tweener == null)
            m_tweener = GetComponentsInChildren<UITweener>();

        for (byte i = 0; i < m_tweener.Length; i++)
        {
            m_tweener[i].ResetToBeginning();
        }
    }

    private void TweenPlay()
    {
        if (m_tweener == null)
            m_tweener = GetComponentsInChildren<UITweener>();

        for (byte i = 0; i < m_tweener.Length; i++)
        {
            m_tweener[i].PlayForward();
        }
    }
}
