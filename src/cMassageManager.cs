/*
 * Keeps a lazily created singleton that schedules server notices and shows them, and system
 * messages, through CommonSysMsg windows. SetNotice inserts or updates a cMassage keyed by group
 * number. GetNotice drops expired entries and returns the earliest one that has started, and
 * PrintNotice shows it and records its ID in m_noticeID. PrintNoticeOff then removes a one-shot or
 * expired notice, or pushes a repeating one's begin time forward, and clears m_noticeID. Until it
 * runs, the shown notice keeps its past begin time and GetNotice keeps returning it. Both windows
 * are built on first use, taken from the login screen in login mode or copied from a popup prefab
 * otherwise.
 */
using System;
using System.Collections.Generic;
using ZenriMex;
using UnityEngine;
using System.Text;

public class cMassageManager
{
    /// <summary>
    /// Single shared instance, created by the Instance getter on first access and never reset in
    /// this class.
    /// </summary>
    private static cMassageManager m_instance;

    public static cMassageManager Instance
    {
        get
        {
            if (m_instance == null)
                m_instance = new cMassageManager();
            return m_instance;
        }
    }

    /// <summary>
    /// True while a printed notice is tracked: from a PrintNotice call with an ID other than -1
    /// until PrintNoticeOff clears m_noticeID, which DeleteNotice also triggers.
    /// </summary>
    public bool bNoticePrint
    {
        get
        {
            if (m_noticeID == 0)
                return false;
            return true;
        }
    }

    /// <summary>
    /// Reused buffer for the colour-tagged chat line, cleared before each use in PrintNotice.
    /// </summary>
    StringBuilder m_txt = new StringBuilder();

    /// <summary>
    /// ID of the notice currently on show, with 0 meaning none, so a notice whose group number is 0
    /// is never tracked as shown.
    /// </summary>
    long m_noticeID = 0;
    /// <summary>
    /// Window for PrintSystemMsg and the notice window, both filled lazily by CreateSystemMsg and
    /// CreateNoticeMsg.
    /// </summary>
    CommonSysMsg m_SystemMsg;
    CommonSysMsg m_NoticeMsg;

    /// <summary>
    /// Pending notices, at most one per group number because SetNotice updates in place; GetNotice
    /// re-sorts this list on each call.
    /// </summary>
    List<cMassage> m_Notices = new List<cMassage>();

    /// <summary>
    /// Notice 설정
    /// </summary>
    /// <param name="noticeInfo"></param>
    public void SetNotice(NoticeInfo noticeInfo)
    {
        // Group number is the key: an existing group is updated in place and keeps its list
        // position, otherwise a new entry is appended.
        int nIndex = m_Notices.FindIndex(x => x.m_ID == noticeInfo.GroupNo);

        if (nIndex > -1)
        {
            m_Notices[nIndex].SetChangeInfo(noticeInfo.Type, noticeInfo.MsgInfos, noticeInfo.RepeatTerm, noticeInfo.BeginTimeTick, noticeInfo.EndTimeTick);
        }
        else
        {
            m_Notices.Add(new cMassage(noticeInfo.GroupNo, noticeInfo.Type, noticeInfo.MsgInfos, noticeInfo.RepeatTerm, noticeInfo.BeginTimeTick, noticeInfo.EndTimeTick));
        }
    }

    public cMassageManager.cMassage GetNotice()
    {
        if (m_Notices.Count == 0)
        {
            return null;
        }

        // Drops notices whose end tick is already earlier than the current ServerTime tick.
        m_Notices.RemoveAll(x => x.m_EndT < ServerTime.Now.Ticks);
        if (m_Notices.Count == 0)
        {
            return null;
        }

        // Orders by begin tick, then by group number on ties, so equal begins with IDs 7 and 3 put
        // 3 first; the sort reorders m_Notices itself.
        m_Notices.Sort(delegate(cMassageManager.cMassage x, cMassageManager.cMassage y) { if (x.m_BeginT.CompareTo(y.m_BeginT) != 0) return x.m_BeginT.CompareTo(y.m_BeginT); else return x.m_ID.CompareTo(y.m_ID); });
        // Only the head is checked, because if the earliest notice has not begun, none has. With
        // begins at now-10 and now+100 the first is returned; with only now+100, null is returned.
        if (m_Notices[0].m_BeginT > ServerTime.Now.Ticks)
        {
            return null;
        }

        return m_Notices[0];
    }



    /// <summary>
    /// 노티스 메세지를 표시한다
    /// </summary>
    /// <param name="message"></param>
    /// <param name="colorT"></param>
    public void PrintNotice(cMassage message, string colorT = "FF0000")
    {
        // Uses the current language, falling back to US text or an empty string through
        // GetMessage.
        string txt = message.GetMessage(LocalizeArdor.m_eNowLanguage);

        // An ID of -1 is shown without being tracked, so PrintNoticeOff will not reschedule or
        // remove it, and m_noticeID keeps any earlier value.
        if (message.m_ID != -1)
        {
            m_noticeID = message.m_ID;
        }

        // Only center notices use the notice window, with PrintNoticeOff passed as its callback;
        // other types are settled at once by calling PrintNoticeOff directly, and still go to chat
        // below.
        if (message.m_eNotice == ZenriMex.eNoticeType.center)
        {
            CreateNoticeMsg();
            m_NoticeMsg.PrintNotice(txt, PrintNoticeOff);
        }
        else
        {
            PrintNoticeOff();
        }

        if (!string.IsNullOrEmpty(txt))
        {
            // Clears the shared buffer, then wraps the text in an NGUI colour tag: colorT FF0000
            // and text Hi give [FF0000]Hi[-].
            m_txt.Remove(0, m_txt.Length);
            m_txt.AppendFormat("[{0}]{1}[-]", colorT, message.GetMessage(LocalizeArdor.m_eNowLanguage));

            // The same line goes to both channel chat and town chat, with an empty sender.
            SingletonUtil<ChatMgr>.Instance.SetChatInChannel(string.Empty, m_txt.ToString());
            SingletonUtil<ChatMgr>.Instance.SetChatInTown(string.Empty, m_txt.ToString());
        }
    }

    /// <summary>
    /// 시스템 메세지를 출력한다
    /// </summary>
    /// <param name="txt"></param>
    public void PrintSystemMsg(string txt)
    {
        // Ensures the window exists before printing, then passes 4f as PrintMessage's second
        // argument.
        CreateSystemMsg();
        m_SystemMsg.PrintMessage(txt, 4f);
    }

    public void PrintMsgOff()
    {
        // Relies on CreateSystemMsg having set m_SystemMsg beforehand.
        m_SystemMsg.PrintMessageOff();
    }

    public void PrintNoticeOff()
    {
        // Does nothing while no notice is tracked.
        if (m_noticeID != 0)
        {
            // index and testmessage refer to the same cMassage object, since cMassage is a class
            // and both searches use the same ID.
            int index = m_Notices.FindIndex(x => x.m_ID == m_noticeID);
            cMassage testmessage = m_Notices.Find(x => x.m_ID == m_noticeID);

            // The shown notice may already be gone, for example removed as expired by GetNotice or
            // removed by DeleteNotice, so only the tracking is cleared.
            if (index == -1)
            {
                m_noticeID = 0;
                return;
            }

            // A repeat term of 0 marks a one-shot notice, which is dropped once it has been shown.
            if (m_Notices[index].m_RepeatT == 0)
            {
                m_Notices.RemoveAll(x => x.m_ID == m_noticeID);
            }
            else
            {
                if (m_Notices[index].m_EndT < ServerTime.Now.Ticks)
                {
                    m_Notices.RemoveAll(x => x.m_ID == m_noticeID);
                }
                else
                {
                    // Repeating notice: the next showing is m_RepeatT minutes from now, since
                    // TimeSpan takes hours, minutes and seconds; a term of 5 gives now plus
                    // 3,000,000,000 ticks.
                    m_Notices[index].m_BeginT = ServerTime.Now.Ticks + new TimeSpan(0, testmessage.m_RepeatT, 0).Ticks;
                    // testmessage is the same object, so these dates mirror the begin tick just
                    // set and the unchanged end tick.
                    m_Notices[index].m_TestDateBegin = new DateTime(testmessage.m_BeginT);
                    m_Notices[index].m_TestDateEnd = new DateTime(testmessage.m_EndT);
                }
            }
            // Clearing the ID makes bNoticePrint false and lets the next notice be tracked.
            m_noticeID = 0;
        }
    }

    /// <summary>
    /// 노티스 창의 출력을 설정한다
    /// </summary>
    /// <param name="enable"></param>
    public void PrintNoticeEnable(bool enable = false)
    {
        // Nothing to toggle before CreateNoticeMsg has produced a window.
        if (m_NoticeMsg == null)
            return;

        if (m_NoticeMsg.gameObject.activeSelf != enable)
        {
            NGUITools.SetActive(m_NoticeMsg.gameObject, enable);
        }
    }

    /// <summary>
    /// 노티스 메세지를 삭제한다
    /// </summary>
    /// <param name="group"></param>
    /// <param name="id"></param>
    public void DeleteNotice(long group, int id)
    {
        if (m_Notices != null && m_Notices.Count > 0)
        {
            // group is matched against the group number, while id selects which language entries
            // inside that group are dropped.
            int index = m_Notices.FindIndex(x => x.m_ID == group);
            if (index == -1)
            {
                PrintNoticeOff();
                PrintNoticeEnable(false);
                return;
            }
            m_Notices[index].DeleteMessage(id);

            // If any language still has non-empty text after the removal, the group stays in the
            // list.
            foreach (KeyValuePair<eLocalLanguage, NoticeMsgInfo> data in m_Notices[index].m_LocalMsg)
            {
                if (!string.IsNullOrEmpty(data.Value.Msg))
                {
                    PrintNoticeOff();
                    PrintNoticeEnable(false);
                    return;
                }
            }

            // Every remaining text is empty, or no entries remain, so the whole group is removed.
            m_Notices.RemoveAt(index);
        }
        // Every path ends by settling any tracked notice and hiding the notice window; for a group
        // removed above, PrintNoticeOff finds no entry and only clears m_noticeID.
        PrintNoticeOff();
        PrintNoticeEnable(false);
    }

    void CreateSystemMsg()
    {
        // Created once; later calls reuse the existing window.
        if (m_SystemMsg == null)
        {
            // On the login screen the LoginInput object's SysMsg is reused instead of building a
            // window; if that object is missing, the field stays null.
            if (ZenriMexMgr.ModeID == ClientMode.Login)
            {
                GameObject Login = GameObject.Find("LoginInput");
                if (Login != null)
                {
                    LgoinInput msg = Login.GetComponent<LgoinInput>();
                    m_SystemMsg = msg.SysMsg;
                }
            }
            else
            {
                // Outside login, both the UI state machine and its SystemMsg prefab must exist,
                // otherwise nothing is built and a later call tries again.
                if (UIStateMachine.StaticUIMachine == null)
                    return;

                if (UIStateMachine.StaticUIMachine.SystemMsg == null)
                    return;

                Vector3 m_vec = new Vector3(0, 180, 0);

                // Both windows come from the same prefab, so whichever is built second sits at
                // y=120 instead of 180, offset from the first.
                if (m_NoticeMsg != null)
                {
                    m_vec = new Vector3(0, 120, 0);
                }

                // A copy of the prefab is added under the popup root and is left inactive after
                // creation.
                m_SystemMsg = (NGUITools.AddChild(UIStateMachine.StaticUIMachine.rootPopup_Child.gameObject, UIStateMachine.StaticUIMachine.SystemMsg.gameObject)).GetComponent<CommonSysMsg>();
                m_SystemMsg.transform.localPosition = m_vec;

                NGUITools.SetActive(m_SystemMsg.gameObject, false);
            }
        }
    }

    void CreateNoticeMsg()
    {
        if (m_NoticeMsg == null)
        {
            // Unlike CreateSystemMsg, ClientMode.None also takes the login-screen path; in login
            // mode both fields can end up holding the same SysMsg component.
            if (ZenriMexMgr.ModeID == ClientMode.Login || ZenriMexMgr.ModeID == ClientMode.None)
            {
                GameObject Login = GameObject.Find("LoginInput");
                if (Login != null)
                {
                    LgoinInput msg = Login.GetComponent<LgoinInput>();
                    m_NoticeMsg = msg.SysMsg;
                }
            }
            else
            {
                // Mirrors CreateSystemMsg, using y=120 when the system window already exists.
                Vector3 m_vec = new Vector3(0, 180, 0);

                if (m_SystemMsg != null)
                {
                    m_vec = new Vector3(0, 120, 0);
                }

                m_NoticeMsg = (NGUITools.AddChild(UIStateMachine.StaticUIMachine.rootPopup_Child.gameObject, UIStateMachine.StaticUIMachine.SystemMsg.gameObject)).GetComponent<CommonSysMsg>();
                m_NoticeMsg.transform.localPosition = m_vec;

                NGUITools.SetActive(m_NoticeMsg.gameObject, false);
            }
        }
    }

    /// <summary>
    /// One notice group, holding its per-language texts, display type, repeat term in minutes, and
    /// begin and end ticks.
    /// </summary>
    public class cMassage
    {
        public long m_ID;
        /// <summary>
        /// Keyed by client language and filled from the server language codes KO, EN, CHT, CHS and
        /// JP; other codes are dropped.
        /// </summary>
        public Dictionary<eLocalLanguage, NoticeMsgInfo> m_LocalMsg;
        public eNoticeType m_eNotice;
        public byte m_RepeatT;
        public long m_BeginT;
        public long m_NextT;
        public long m_EndT;

        /// <summary>
        /// DateTime views of m_BeginT and m_EndT, refreshed whenever those ticks are set here or
        /// rescheduled by PrintNoticeOff.
        /// </summary>
        public DateTime m_TestDateBegin;
        public DateTime m_TestDateEnd;

        public bool m_bPrint = false;

        public cMassage(long ID, eNoticeType eNotice, NoticeMsgInfo[] info, byte repeatT, long beingT, long endT)
        {
            m_ID = ID;
            if (m_LocalMsg == null)
                m_LocalMsg = new Dictionary<eLocalLanguage, NoticeMsgInfo>();

            // A second entry for the same language in info makes Dictionary.Add throw
            // ArgumentException.
            for (byte i = 0; i < info.Length; ++i)
            {
                switch (info[i].language)
                {
                    case eLanguage.KO:
                        m_LocalMsg.Add(eLocalLanguage.KR, info[i]);
                        break;
                    case eLanguage.EN:
                        m_LocalMsg.Add(eLocalLanguage.US, info[i]);
                        break;
                    case eLanguage.CHT:
                        m_LocalMsg.Add(eLocalLanguage.TW, info[i]);
                        break;
                    case eLanguage.CHS:
                        m_LocalMsg.Add(eLocalLanguage.CH_sim, info[i]);
                        break;
                    case eLanguage.JP:
                        m_LocalMsg.Add(eLocalLanguage.JP, info[i]);
                        break;
                    default:
                        break;
                }
            }

            m_eNotice = eNotice;
            m_RepeatT = repeatT;
            m_BeginT = beingT;
            m_EndT = endT;

            m_bPrint = false;

            m_TestDateBegin = new DateTime(m_BeginT);
            m_TestDateEnd = new DateTime(m_EndT);
        }


        /// <summary>
        /// Notice 정보 변경
        /// </summary>
        /// <param name="eNotice"></param>
        /// <param name="info"></param>
        /// <param name="repeatT"></param>
        /// <param name="beingT"></param>
        /// <param name="endT"></param>
        public void SetChangeInfo(eNoticeType eNotice, NoticeMsgInfo[] info, byte repeatT, long beingT, long endT)
        {
            if (m_LocalMsg == null)
                m_LocalMsg = new Dictionary<eLocalLanguage, NoticeMsgInfo>();

            // Merges rather than replaces: each language in info overwrites or adds its entry,
            // while languages absent from info keep their old text.
            for (byte i = 0; i < info.Length; ++i)
            {
                switch (info[i].language)
                {
                    case eLanguage.KO:
                        if (m_LocalMsg.ContainsKey(eLocalLanguage.KR))
                        {
                            m_LocalMsg[eLocalLanguage.KR] = info[i];
                        }
                        else
                        {
                            m_LocalMsg.Add(eLocalLanguage.KR, info[i]);
                        }
                        break;
                    case eLanguage.EN:
                        if (m_LocalMsg.ContainsKey(eLocalLanguage.US))
                        {
                            m_LocalMsg[eLocalLanguage.US] = info[i];
                        }
                        else
                        {
                            m_LocalMsg.Add(eLocalLanguage.US, info[i]);
                        }
                        break;
                    case eLanguage.CHT:
                        if (m_LocalMsg.ContainsKey(eLocalLanguage.TW))
                        {
                            m_LocalMsg[eLocalLanguage.TW] = info[i];
                        }
                        else
                        {
                            m_LocalMsg.Add(eLocalLanguage.TW, info[i]);
                        }
                        break;
                    case eLanguage.CHS:
                        if (m_LocalMsg.ContainsKey(eLocalLanguage.CH_sim))
                        {
                            m_LocalMsg[eLocalLanguage.CH_sim] = info[i];
                        }
                        else
                        {
                            m_LocalMsg.Add(eLocalLanguage.CH_sim, info[i]);
                        }
                        break;
                    case eLanguage.JP:
                        if (m_LocalMsg.ContainsKey(eLocalLanguage.JP))
                        {
                            m_LocalMsg[eLocalLanguage.JP] = info[i];
                        }
                        else
                        {
                            m_LocalMsg.Add(eLocalLanguage.JP, info[i]);
                        }
                        break;
                    default:
                        break;
                }
            }

            // Type and schedule are replaced outright, so an update also resets a rescheduled
            // repeat's begin tick to the given value.
            m_eNotice = eNotice;
            m_RepeatT = repeatT;
            m_BeginT = beingT;
            m_EndT = endT;

            m_bPrint = false;
            m_TestDateBegin = new DateTime(m_BeginT);
            m_TestDateEnd = new DateTime(m_EndT);
        }

        /// <summary>
        /// 메세지를 가지고 온다
        /// </summary>
        /// <param name="local"></param>
        /// <returns></returns>
        public string GetMessage(eLocalLanguage local)
        {
            // Falls back to US text, then to an empty string, so asking for JP when only KR and US
            // exist returns the US text.
            if (m_LocalMsg.ContainsKey(local))
            {
                NoticeMsgInfo info = m_LocalMsg[local];

                return info.Msg;
            }

            if (m_LocalMsg.ContainsKey(eLocalLanguage.US))
            {
                return m_LocalMsg[eLocalLanguage.US].Msg;
            }

            return string.Empty;
        }

        /// <summary>
        /// 메세지를 삭제한다
        /// </summary>
        /// <param name="id"></param>
        public void DeleteMessage(int id)
        {
            if (m_LocalMsg == null)
                return;

            // Placeholder written over a matching entry just before its key is removed.
            NoticeMsgInfo _delInfo = new NoticeMsgInfo();
            _delInfo.Id = 0;
            _delInfo.language = eLanguage.MAX;
            _delInfo.Msg = string.Empty;

            // Each language is checked on its own, so every entry whose Id equals id is removed
            // and entries with other ids stay.
            if (m_LocalMsg.ContainsKey(eLocalLanguage.KR))
            {
                NoticeMsgInfo info = m_LocalMsg[eLocalLanguage.KR];

                if (info.Id == id)
                {
                    m_LocalMsg[eLocalLanguage.KR] = _delInfo;
                    m_LocalMsg.Remove(eLocalLanguage.KR);
                }
            }

            if (m_LocalMsg.ContainsKey(eLocalLanguage.US))
            {
                NoticeMsgInfo info = m_LocalMsg[eLocalLanguage.US];

                if (info.Id == id)
                {
                    m_LocalMsg[eLocalLanguage.US] = _delInfo;
                    m_LocalMsg.Remove(eLocalLanguage.US);
                }
            }

            if (m_LocalMsg.ContainsKey(eLocalLanguage.TW))
            {
                NoticeMsgInfo info = m_LocalMsg[eLocalLanguage.TW];

                if (info.Id == id)
                {
                    m_LocalMsg[eLocalLanguage.TW] = _delInfo;
                    m_LocalMsg.Remove(eLocalLanguage.TW);
                }
            }

            if (m_LocalMsg.ContainsKey(eLocalLanguage.CH_sim))
            {
                NoticeMsgInfo info = m_LocalMsg[eLocalLanguage.CH_sim];

                if (info.Id == id)
                {
                    m_LocalMsg[eLocalLanguage.CH_sim] = _delInfo;
                    m_LocalMsg.Remove(eLocalLanguage.CH_sim);
                }
            }

            if (m_LocalMsg.ContainsKey(eLocalLanguage.JP))
            {
                NoticeMsgInfo info = m_LocalMsg[eLocalLanguage.JP];

                if (info.Id == id)
                {
                    m_LocalMsg[eLocalLanguage.JP] = _delInfo;
                    m_LocalMsg.Remove(eLocalLanguage.JP);
                }
            }
        }
    }
}
