/*
 * The chat popup holds tab toggles, tab bodies, an emoticon panel and a user-pick item, and keeps
 * its latest instance in a static field. Static helpers use that instance to route incoming chat
 * to the open tabs and to show or hide the pick item. Toggling tabs, scrolling any child scroll
 * view, disabling the popup or pressing back each hide the pick item or the pick popup. Showing
 * and hiding the window also broadcasts TownChatShow and TownChatHide to the game's message
 * objects.
 */
using UnityEngine;
using ZenriMex;

public class NHPopup_Chat : NHGUIPopup<NHPopup_Chat>
{
    public UIToggle[] uitoggle;
    public UISprite[] uiSprNewIndicate;

    public GameObject[] uiGoTabBodys;
    

    /// <summary>
    /// Values are used as indexes into uitoggle, so toggle order must match CHANNEL, TOWN, WHISPER.
    /// </summary>
    public enum eTapType : int
    {
        CHANNEL = 0,
        TOWN = 1,
        WHISPER = 2,
        DEFAULT = TOWN
    }

    eTapType tapType;
    public NHPopup_ChatEmoticon uiChatEmoticon;

    public GameObject uiPickAnchor = null;
    public GameObject uiPickObject = null;
    NHGUIItem_ChatPick uiChatPick = null;

    /// <summary>
    /// Set in Awake; PrintChatInfo and UserPick read it with no null check, so they require the
    /// popup to have awoken first.
    /// </summary>
    private static NHPopup_Chat m_instance;
    private UIScrollView[] uiChildScv;

    public override bool isManaged
    {
        get
        {
            return false;
        }
    }

    //-----------------------------------------------------------------------------------------------------------
    protected void Awake()
    {
        base.Awake();
        m_instance = this;

        if (null == uiChatPick)
        {
            // The pick item is created once under uiPickAnchor from uiPickObject and starts
            // hidden.
            uiChatPick = NGUITools.AddChild(uiPickAnchor, uiPickObject).GetComponent<NHGUIItem_ChatPick>();
            uiChatPick.cachedGameObject.SetActive(false);
        }

        for (int n = 0, max = uitoggle.Length; n < max; n++)
        {
            // Any tab change hides an open pick item so it does not stay over a different tab.
            EventDelegate.Add(uitoggle[n].onChange,
                () =>
                {                                        
                    if (uiChatPick.cachedGameObject.activeSelf )
                    {
                       
                        uiChatPick.cachedGameObject.SetActive(false);
                    }
                });
        }

        if (null == uiChildScv)
        {
            // Inactive children are included, so scroll views on tabs that are hidden at Awake
            // also get the clip-move hook.
            uiChildScv = GetComponentsInChildren<UIScrollView>(true);

            System.Array.ForEach(uiChildScv,
                (x) =>
                {
                    UIPanel obj = x.GetComponent<UIPanel>();

                    // Scrolling moves the clip region, and an open pick popup is hidden so it does
                    // not drift away from its target.
                    obj.onClipMove = (UIPanel panel) =>
                    {
                        if (NHPopup_ChatPick.isVisible)
                        {
                           
                            NHGUIWindow.Hide(NHPopup_ChatPick.PopupName);
                        }
                    };
                });
        }
    }

    private void OnEnable()
    {
        
    }

    private void OnDisable()
    {
        if(uiChatPick.cachedGameObject.activeSelf)
        {
            uiChatPick.cachedGameObject.SetActive(false);
        }
    }

    /// <summary>
    /// When the pick item is open, the back key only closes it and returns false instead of using
    /// the base handling.
    /// </summary>
    public override bool OnPressAndroidBackKey()
    {
        if(uiChatPick.cachedGameObject.activeSelf)
        {
            uiChatPick.cachedGameObject.SetActive(false);
            return false;
        }
        else
        {
            return base.OnPressAndroidBackKey();
        }
    }

    public static void ShowPopup(System.Action<PopupReply> _callBack = null)
    {   
        NHGUIPopup<NHPopup_Chat>.Show(_callBack);
    }
    //-----------------------------------------------------------------------------------------------------------
    void ShowWindow()
    {		
		// Each show resets to the TOWN tab, index 1, and clears every new-message indicator.
		tapType = NHPopup_Chat.eTapType.TOWN;

        if ( (null != uiSprNewIndicate)
            && (uiSprNewIndicate.Length > 0) )
        {
            System.Array.ForEach(uiSprNewIndicate,
                (x) =>
                {
                    x.cachedGameObject.SetActive(false);
                });
        }

        if ( (null != uitoggle)
            && (uitoggle.Length > 0) )
        {
            uitoggle[(int)tapType].value = true;
        }


        if (null != NHMessageObjectManager.Instance)
        {
            NHMessageObjectManager.Instance.SendGameMessageToAll(null, eGameMessage.TownChatShow);
        }
    }

    /// <summary>
    /// The info argument is not read; each tab body whose toggle is on is told to pull the latest
    /// message itself. DontRequireReceiver lets bodies without ReceiveChatMessage be skipped
    /// silently.
    /// </summary>
    public static void PrintChatInfo(ChattingMgr.ChatInfo info)
    {
        UIToggle[] uitogs = m_instance.uitoggle;
        for(int i = 0, max = uitogs.Length; i < max; i++)
        {
            if(false == uitogs[i].value)
            {
                continue;
            }

            m_instance.uiGoTabBodys[i].SendMessage("ReceiveChatMessage", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// With active false the pick item is hidden and id and tr are ignored.
    /// </summary>
    public static void UserPick(string id, bool active, Transform tr = null)
    {
        if(false == active)
        {   
            m_instance.uiChatPick.cachedGameObject.SetActive(false);
        }
        else
        {
            m_instance.uiChatPick.ShowItem(id, tr);
        }
    }

    //--------------------------------------------------------------------------------------------------
    public static void ReflashState()
    {
        
    }


    /// <summary>
    /// The base hide runs first, then the hide message carries the same immediately flag to
    /// listeners.
    /// </summary>
    public override void HideWindow(EventDelegate.Callback onFinished = null, bool immediately = false)
    {
        base.HideWindow(onFinished, immediately);

        if (NHMessageObjectManager.Instance != null)
        {
            NHMessageObjectManager.Instance.SendGameMessageToAll(null, eGameMessage.TownChatHide, immediately);
        }
    }

    public static void Hide(bool immediately = false)
    {
        // Returns early when the popup is not visible, so no hide request is sent.
        if(false == isVisible)
        {
            return;
        }

        NHGUIWindow.Hide(NHPopup_Chat.PopupName, immediately);
    }

    /// <summary>
    /// Returns false when no popup instance or emoticon panel exists, instead of throwing.
    /// </summary>
    public static bool ContainsEmoticonChatID(int emoticonChatID)
    {
        bool isContains = false;

        if((null != m_instance) && (null != m_instance.uiChatEmoticon))
        {
            isContains = m_instance.uiChatEmoticon.ContainsEmoticonChatID(emoticonChatID);
        }

        return isContains;
    }

    /// <summary>
    /// Returns 0 when no popup instance or emoticon panel exists.
    /// </summary>
    public static int ToEmoticonID(int emoticonChatID)
    {
        int emoticonID = 0;

        if((null != m_instance) && (null != m_instance.uiChatEmoticon))
        {
            emoticonID = m_instance.uiChatEmoticon.ToEmoticonID(emoticonChatID);
        }

        return emoticonID;
    }
}
