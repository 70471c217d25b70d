/*
 * Keeps one shared object of session state that scenes use together: UI and event flags, memory
 * readings, world map first-visit and cloud flags, a two-slot scene name history, a Facebook
 * invite list and a table of pending popup events. World map flags are loaded from PlayerPrefs per
 * user by SetWorldMapData and written back one at a time by the SetWorldMap* setters, which all
 * build keys in one shared StringBuilder. The popup table has one slot per eEventOrdering value;
 * its add, delete, get and set methods share one lock, and the scanning methods walk the slots in
 * enum order. Init records the vsync count that SetActiveTW01Root later restores.
 */
using ZenriMex;
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.CompilerServices;
using System.Runtime;
using UnityEngine;

/// <summary>
/// DontDestroyOnLoad도 ZenriMexMgr의 처리 순서에 대한 의존성을 강하게 가지는 관계로, ZenriMexMgr의 instance 생성 타이밍을
/// 보장하기 위해, Scene Loading 충돌 처리를 위한 데이터 관리 기능도 ZenriMexMgr 내부에 삽입되어 있다.
/// PersistData는 ZenriMexMgr 내부에서 관리하기에 적합하지 않다고 판단되는 유니크 데이터들을 처리하기 위한 클래스
/// 역시 DontDestroyOnLoad 상태
/// 외부 함수와의 충돌이 우려되니, 공개하지 않고 외부 소스에서 필요한 기능들만 서포트하도록 한다.
/// </summary>
public class cPersistData
{
    
    /// <summary>
    /// Created lazily by Instance; the private constructor keeps other code from making a second
    /// copy.
    /// </summary>
    private static cPersistData instance;

    /// <summary>
    /// 랭킹 화면 back키 처리 체크를 위한 변수
    /// </summary>
    public eRankBack m_RankBack = eRankBack.Adventure;

    public bool bNeedReview { get; set; }

    /// <summary>
    /// 싱글 모험모드에서 선택한 현재 난이도
    /// </summary>
    public ZenriMex.eGameDifficultyType m_SingleActLv { get; set; }

    /// <summary>
    /// PVP 결과 랭킹다시 보기 여부
    /// </summary>
    public bool bPvpSetBack;

    /// <summary>
    /// END_PERIOD가 지난 아이템들 삭제 처리된 아이템들이 바로 보이기 위한 변수
    /// </summary>
    public bool bExpireDelete;
    public bool bExpireDeleteShow;

    #region <<페이스북 초대>>
    public long m_InviteTick { get; set; }
    public bool bPostCall { get; set; }
    public bool bMatching { get; set; }
    private List<System.Object> facebookInviteList;
    #endregion

    public int beforExp { get; set; }

    /// <summary>
    /// ArdorEvent.ArdorEvent()
    /// => ZenriMexMgr.ArdorEvent()
    ///    a) 유저 동의 받은 상태 : ZenriMexMgr.DisableLoginContinueUI()
    ///    b) 유저 동의 받지 못한 상태 : ZenriMexMgr.EnableLoginContinueUI()
    /// </summary>
    public int loginEventID { get; set; }

    /// <summary>
    /// Character 능력치 화면 캐싱 체크
    /// </summary>
    public bool bCharStatOpen { get; set; }
    public bool bFriendStatOpen { get; set; }
    public bool bNewUserEventShow;
    public int nNewUserGiftCount = -1;




    #region <<LowMemory 처리>>
    public int physicalMBMemory { get; set; }
    public int physicalMBMemorySpareType1 { get; set; }
    public int physicalMBMemorySpareType2 { get; set; }
    #endregion

    /// <summary>
    /// 가챠 화면에서 보이는 Hero Model 보여줄지에 대한 플래그
    /// </summary>
    public bool bGachaShow { get; set; }

    /// <summary>
    /// 맨 처음 게임 접속의 로드 화면 플래그
    /// </summary>
    public bool bShowLoginWait { get; set; }

    /// <summary>
    /// 출석 이벤트의 이벤트 화면 플래그, 30통신을 고려하여 플래그를 남기는 방식으로 구현
    /// </summary>
    public bool bShowAttendance { get; set; }

    /// <summary>
    /// EVT_NOW
    /// </summary>
    public bool bShowNowEventList { get; set; }

    /// <summary>
    /// 게임 시작 시, 기간이벤트 팝업창이나, ATTENDANCE 팝업창이 얼마나 보이는지를 체크하는 프레임 카운팅 플래그
    /// </summary>
    public bool bLoginEvent { get; set; }

    /// <summary>
    /// 출석여부를 체크하여 초기 ATTENDANCE를 보여줄지에 대한 플래그
    /// </summary>
    public bool bAttendance { get; set; }

    /// <summary>
    /// 출석 보상 팝업인지 구분하는 플래그
    /// </summary>
    public bool AttendenceReward { get; set; }


    public GurelliaInfo m_GurelliaEventInfo = new GurelliaInfo();
    public Action m_GemCallFunc = null;
    #region 
    public Camera TW01Camera { set; get; }

    /// <summary>
    /// Indexed by act or town number; a true entry means a PlayerPrefs key exists for that index
    /// and user (see SetWorldMapData). The array sizes fix the valid index ranges: 0–15 for acts,
    /// 0–4 for towns.
    /// </summary>
    public bool[] bWorldActFirst = new bool[16];
    public bool[] bWorldTownFirst = new bool[5];
    public bool[] bWorldActCloud = new bool[16];
    public bool[] bWorldTownCloud = new bool[5];

    public int bdailyPayStart { get; set; }

    public string GetBundleResourceRootPath
    {
        get
        {
            return "Assets";
        }
    }

    #endregion
    public bool[] m_BoostStackItem = new bool[5];

    public string mRankViewName = string.Empty;

    /// <summary>
    /// Scratch buffer shared by every PlayerPrefs key builder in this class; each one clears it
    /// before appending, so a key never carries text from the previous one.
    /// </summary>
    private StringBuilder m_txt = new StringBuilder();

    /// <summary>
    /// vSyncCount captured in Init and put back by SetActiveTW01Root(true).
    /// </summary>
    private int m_OriVsyncCount;


    /// <summary>
    /// Field initializers run before this body, so m_sceneStore and m_ArrEventUnity already exist
    /// when Init writes into them.
    /// </summary>
    private cPersistData()
    {
        Init();
    }

    /// <summary>
    /// The object is built on the first read of this property and reused afterwards.
    /// </summary>
    public static cPersistData Instance
    {
        get { /*singleton*/if (instance == null) { instance = new cPersistData(); } return instance; }
    }


    /// <summary>
    /// Resets only the members listed here; m_RankBack, the world map arrays, the boost item array
    /// and the gift and expiry flags keep their current values. Calling it again after
    /// SetActiveTW01Root(false) records a vsync count of 0, which later restores would then
    /// reapply.
    /// </summary>
    public void Init()
    {
        bNeedReview = true;
        bShowLoginWait = false;
        bShowAttendance = false;
        bShowNowEventList = false;
        bLoginEvent = false;
        bAttendance = false;
        m_SingleActLv = ZenriMex.eGameDifficultyType.Easy;
        m_InviteTick = 0;
        bPostCall = false;
        bMatching = false;
        bCharStatOpen = false;
        bFriendStatOpen = false;
        facebookInviteList = new List<System.Object>();
        // Clears both scene slots and the counter, so GetCurSceneName and GetOldSceneName return
        // empty until SetSceneStore is called.
        m_sceneStore.m_Name[0] = string.Empty;
        m_sceneStore.m_Name[1] = string.Empty;
        m_sceneStore.idx = 0;
        TW01Camera = null;
        beforExp = 0;
        physicalMBMemory = 0;
        physicalMBMemorySpareType1 = 0;
        physicalMBMemorySpareType2 = 0;
        bGachaShow = true;
        loginEventID = -1;
        // Empties every popup slot, from NEW_USER_EVENT through CROWN_TICKET_ITEM.
        for (int i = 0; i < (int)eEventOrdering.TYPE_END; ++i)
            m_ArrEventUnity[i] = null;

        m_OriVsyncCount = QualitySettings.vSyncCount;
    }

    #region <<SetMethod>>
    public void SetTW01()
    {
        GameObject t_gobj = GameObject.FindWithTag("MainCamera");
        if (t_gobj != null)
            TW01Camera = t_gobj.GetComponent<Camera>();
    }
    /// <summary>
    /// Replaces the contents rather than merging; a null recvData makes AddRange throw after the
    /// list has already been cleared.
    /// </summary>
    public void SetFacebookInviteList( List<System.Object> recvData )
    {        
        facebookInviteList.Clear();
        facebookInviteList.AddRange(recvData);
    }

    /// <summary>
    /// Rebuilds all four flag arrays for the given user: each entry is first cleared, then set true
    /// only when a matching PlayerPrefs key exists, so flags left from a previous user are dropped.
    /// Only the presence of a key matters; the stored int is never read.
    /// </summary>
    public void SetWorldMapData(UInt64 UserOID)
    {
        for (byte n = 0; n < bWorldActFirst.Length; ++n)
            bWorldActFirst[n] = false;
        for (byte n = 0; n < bWorldTownFirst.Length; ++n)
            bWorldTownFirst[n] = false;
        for (byte n = 0; n < bWorldActCloud.Length; ++n)
            bWorldActCloud[n] = false;
        for (byte n = 0; n < bWorldTownCloud.Length; ++n)
            bWorldTownCloud[n] = false;

        // Example: UserOID 12345 and n 3 give the key "12345_First_Act_3"; the other three loops
        // differ only in the middle text.
        for (byte n = 0; n < bWorldActFirst.Length; ++n)
        {
            m_txt.Remove(0, m_txt.Length);
            m_txt.AppendFormat("{0}_First_Act_{1}", UserOID, n);            
            if (PlayerPrefs.HasKey(m_txt.ToString()))
                bWorldActFirst[n] = true;
            else
                bWorldActFirst[n] = false;
        }

        for (byte n = 0; n < bWorldTownFirst.Length; ++n)
        {
            m_txt.Remove(0, m_txt.Length);
            m_txt.AppendFormat("{0}_First_Town_{1}", UserOID, n);            
            if (PlayerPrefs.HasKey(m_txt.ToString()))
                bWorldTownFirst[n] = true;
            else
                bWorldTownFirst[n] = false;
        }
        
        for (byte n = 0; n < bWorldActCloud.Length; ++n)
        {
            m_txt.Remove(0, m_txt.Length);
            m_txt.AppendFormat("{0}_Cloud_Act_{1}", UserOID, n);            
            if (PlayerPrefs.HasKey(m_txt.ToString()))
                bWorldActCloud[n] = true;
            else
                bWorldActCloud[n] = false;
        }

        for (byte n = 0; n < bWorldTownCloud.Length; ++n)
        {
            m_txt.Remove(0, m_txt.Length);
            m_txt.AppendFormat("{0}_Cloud_Town_{1}", UserOID, n);            
            if (PlayerPrefs.HasKey(m_txt.ToString()))
                bWorldTownCloud[n] = true;
            else
                bWorldTownCloud[n] = false;
        }
    }

    /// <summary>
    /// Each of the four SetWorldMap* setters writes its key for the current user from
    /// ZenriMexMgr.MyUser, stores idx as the value, then sets the cached flag; SetWorldMapData must
    /// be given the same OID for the key to be found on the next load. An idx beyond the array
    /// length throws only after the key has been saved.
    /// </summary>
    public void SetWorldMapFirstAct(int idx)
    {
        m_txt.Remove(0, m_txt.Length);
        m_txt.AppendFormat("{0}_First_Act_{1}", ZenriMexMgr.MyUser.UserOID, idx);
        PlayerPrefs.SetInt(m_txt.ToString(), idx);
        bWorldActFirst[idx] = true;
    }

    public void SetWorldMapFirstTown(int idx)
    {
        m_txt.Remove(0, m_txt.Length);
        m_txt.AppendFormat("{0}_First_Town_{1}", ZenriMexMgr.MyUser.UserOID, idx);
        PlayerPrefs.SetInt(m_txt.ToString(), idx);
        bWorldTownFirst[idx] = true;
    }

    public void SetWorldMapCloudAct(int idx)
    {
        m_txt.Remove(0, m_txt.Length);
        m_txt.AppendFormat("{0}_Cloud_Act_{1}", ZenriMexMgr.MyUser.UserOID, idx);
        PlayerPrefs.SetInt(m_txt.ToString(), idx);
        bWorldActCloud[idx] = true;
    }

    public void SetWorldMapCloudTown(int idx)
    {
        m_txt.Remove(0, m_txt.Length);
        m_txt.AppendFormat("{0}_Cloud_Town_{1}", ZenriMexMgr.MyUser.UserOID, idx);
        PlayerPrefs.SetInt(m_txt.ToString(), idx);
        bWorldTownCloud[idx] = true;
    }

    /// <summary>
    /// Two-entry scene history; idx counts filled slots from 1 and points one past the newest name.
    /// </summary>
    public struct sSceneStore
    {
        public string[] m_Name;
        public int idx;
        public sSceneStore(int initval)
        {
            m_Name = new string[2];
            idx = initval;
        }
    }
    /// <summary>
    /// Built with idx 0 and two null names; Init then sets both names to empty.
    /// </summary>
    sSceneStore m_sceneStore = new sSceneStore(0);

    /// <summary>
    /// Alternates writes between the two slots. Trace: A gives idx 1 and slot 0 = A; B gives idx 2
    /// and slot 1 = B; C takes the full branch, sets idx to 1 and overwrites slot 0; D then goes to
    /// slot 1 with idx 2. The newest name is therefore at idx - 1, and the one before it is in the
    /// other slot.
    /// </summary>
    public void SetSceneStore(string LevelName)
    {
        // Both slots are full here, so idx is pulled back to 1 and the older name, in slot 0, is
        // the one overwritten.
        if (m_sceneStore.idx >= m_sceneStore.m_Name.Length)
        {
            m_sceneStore.idx = m_sceneStore.m_Name.Length - 1;
            m_sceneStore.m_Name[m_sceneStore.idx - 1] = LevelName;
        }
        else
        {
            m_sceneStore.idx++;
            m_sceneStore.m_Name[m_sceneStore.idx - 1] = LevelName;
        }        
    }
    #endregion


    #region <<GetMethod>>

    /// <summary>
    /// Returns the slot that is not the newest: with idx 2 it reads slot 0, with idx 1 it reads
    /// slot 1. After only one SetSceneStore call, slot 1 still holds the empty string from Init;
    /// with idx 0 the result is empty.
    /// </summary>
    public string GetOldSceneName()
    {        
        if (m_sceneStore.idx == m_sceneStore.m_Name.Length)
            return m_sceneStore.m_Name[m_sceneStore.idx - 2];
        else if (m_sceneStore.idx == m_sceneStore.m_Name.Length - 1)
            return m_sceneStore.m_Name[m_sceneStore.idx];
        else
            return string.Empty;
    }

    /// <summary>
    /// Newest stored name, or empty before the first SetSceneStore.
    /// </summary>
    public string GetCurSceneName()
    {
        if (m_sceneStore.idx > 0)
            return m_sceneStore.m_Name[m_sceneStore.idx - 1];
        else
            return string.Empty;
    }

    /// <summary>
    /// Linear scan using the culture-sensitive string.Compare; returns true on the first equal
    /// entry.
    /// </summary>
    public bool ExistFacebookInviteList(string facebookID)
    {
        for (int i = 0; i < facebookInviteList.Count; ++i)
        {
            // Entries that are not strings become null here, and Compare treats two nulls as
            // equal, so a null facebookID matches such entries.
            string id = facebookInviteList[i] as string;
            if (string.Compare(id, facebookID) == 0)
                return true;
        }
        return false;
    }

    #endregion

    #region <<TW01_Camera>>
    /// <summary>
    /// Turns the cached main camera on or off and ties vsync to it: off sets vSyncCount to 0, on
    /// restores the value saved by Init. If SetTW01 found no camera, only the vsync change happens.
    /// </summary>
    public void SetActiveTW01Root(bool active)
    {
        if (Instance.TW01Camera != null)
            Instance.TW01Camera.enabled = active;

        if (active)
            QualitySettings.vSyncCount = m_OriVsyncCount;
        else
            QualitySettings.vSyncCount = 0;
    }
    #endregion

    #region <<LowMemory>>
    /// <summary>
    /// Integer division by 1,048,576 truncates; 3,145,727 bytes gives 2.
    /// </summary>
    public int ByteToMByte(int byteData)
    {        
        return byteData / (1024 * 1024);
    }

    /// <summary>
    /// True only when physicalMBMemory is between 1 and 99 and either spare reading lies between 1
    /// and 1000, or both spare readings are still 0. Example: 80, 0, 1500 gives false; 80, 0, 0
    /// gives true; a physicalMBMemory of 0 or 100 gives false whatever the spares are.
    /// </summary>
    public bool IsLowMemory()
    {        
        bool lm = false;

        if (physicalMBMemory > 0 && physicalMBMemory < 100)
        {
            if (physicalMBMemorySpareType1 > 0 && physicalMBMemorySpareType1 <= 1000)
                lm = true;
            if (physicalMBMemorySpareType2 > 0 && physicalMBMemorySpareType2 <= 1000)
                lm = true;
            if (physicalMBMemorySpareType1 == 0 && physicalMBMemorySpareType2 == 0)
                lm = true;
        }

        if (lm)
        { }

        return lm;
    }    

    /// <summary>
    /// Values of 0 or below are ignored, so this method can lower texture resolution (1 halves it)
    /// but cannot set the limit back to 0.
    /// </summary>
    public void SetTextureQuality(int set)
    {
        if (set > 0)
            QualitySettings.masterTextureLimit = set;
    }      
    #endregion

    /// <summary>
    /// A null or empty path returns null without calling Resources.
    /// </summary>
    public UnityEngine.Object WrapperLoadAssetAtPath(string assetPath, System.Type type) 
    {
        if (String.IsNullOrEmpty(assetPath))
            return null;

        return Resources.LoadAssetAtPath(assetPath, type);
    }


    /// <summary>
    /// The order of these values is both the slot index in m_ArrEventUnity and the priority used by
    /// the first-match scans; TYPE_END is the slot count, 5.
    /// </summary>
    public enum eEventOrdering
    {
        NEW_USER_EVENT, ATTENDANCE, LOGIN, EXPIRE_ITEM, CROWN_TICKET_ITEM, TYPE_END
    }

    public enum eEventStatus
    {
        INVALID = -1, STANBY = 0, ING, FINISH, TYPE_END
    }

    public enum eRankBack
    {
        Adventure = 0, PVP, PVE
    }

    /// <summary>
    /// A reference type, so a unit returned by the getters is the stored object, and status changes
    /// made through it show up in the table.
    /// </summary>
    public class cEventUnit
    {
        public Action func;
        public eEventStatus status;
        public cEventUnit(Action f, eEventStatus s)
        {
            func = f;
            status = s;
        }
    }

    public cEventUnit[] ArrEventUnity
    {
        get
        {
            return m_ArrEventUnity;
        }
    }

    /// <summary>
    /// One slot per eEventOrdering value; an empty slot is null.
    /// </summary>
    private cEventUnit[] m_ArrEventUnity = new cEventUnit[(int)eEventOrdering.TYPE_END];

    #region <<StandBy_PopUpEvent_Process>>
    /// <summary>
    /// Shared by all the popup methods below, so each scan or slot update happens as one step with
    /// respect to the others.
    /// </summary>
    private object m_StanEbyLock = new object();

    public int CountPopUpEventUnitByStatus(eEventStatus status)
    {
        int cnt = 0;

        lock (m_StanEbyLock)
        {
            for (int i = 0; i < m_ArrEventUnity.Length; ++i)
            {
                if (m_ArrEventUnity[i] != null && m_ArrEventUnity[i].status == status)
                    cnt++;
            }
        }

        return cnt;
    }

    /// <summary>
    /// Stores into the slot for ordering and replaces any unit already there; there is no queue per
    /// ordering.
    /// </summary>
    public void AddPopUpEventUnit(eEventOrdering ordering, Action func, eEventStatus status)
    {
        cEventUnit ev = new cEventUnit(func, status);        
        lock (m_StanEbyLock)
        {
            m_ArrEventUnity[(int)ordering] = ev;
        }
    }

    public void DelPopUpEventUnit(eEventOrdering ordering)
    {
        lock (m_StanEbyLock)
        {
            m_ArrEventUnity[(int)ordering] = null;
        }        
    }

    /// <summary>
    /// Returns null for an empty slot.
    /// </summary>
    public cEventUnit GetPopUpEventUnit(eEventOrdering ordering)
    {
        cEventUnit ret;

        lock (m_StanEbyLock)
        {
            ret = m_ArrEventUnity[(int)ordering];
        }

        return ret;
    }

    /// <summary>
    /// Scans in eEventOrdering order, so if NEW_USER_EVENT and LOGIN both have the requested
    /// status, the NEW_USER_EVENT unit is returned; returns null when none match.
    /// </summary>
    public cEventUnit GetFirstPopUpEventUnit(eEventStatus status)
    {
        lock (m_StanEbyLock)
        {
            for (int i = 0; i < m_ArrEventUnity.Length; ++i)
            {
                if (m_ArrEventUnity[i] != null && m_ArrEventUnity[i].status == status)
                {
                    return (m_ArrEventUnity[i]);
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Reports INVALID for an empty slot, which keeps it apart from STANBY, ING and FINISH.
    /// </summary>
    public eEventStatus GetStatusPopUpEventUnit(eEventOrdering ordering)
    {
        lock (m_StanEbyLock)
        {
            if (m_ArrEventUnity[(int)ordering] != null)
            {
                return m_ArrEventUnity[(int)ordering].status;
            }
        }

        return eEventStatus.INVALID;
    }

    public bool ExistSomeStatusPopUpEventUnit(eEventStatus status)
    {
        lock (m_StanEbyLock)
        {
            for (int i = 0; i < m_ArrEventUnity.Length; ++i)
            {
                if (m_ArrEventUnity[i] != null && m_ArrEventUnity[i].status == status)
                    return true;
            }
        }

        return false;
    }

    public Action GetFuncPopUpEventUnit(eEventOrdering ordering)
    {
        lock (m_StanEbyLock)
        {
            if (m_ArrEventUnity[(int)ordering] != null)
            {
                return m_ArrEventUnity[(int)ordering].func;
            }
        }

        return null;
    }

    /// <summary>
    /// Changes only an existing unit; returns false and adds nothing when the slot is empty. The
    /// ordering overload of SetStatusFirstPopUpEventUnit does the same.
    /// </summary>
    public bool SetFuncPopUpEventUnitStatus(eEventOrdering ordering, eEventStatus status)
    {
        lock (m_StanEbyLock)
        {
            if (m_ArrEventUnity[(int)ordering] != null)
            {
                m_ArrEventUnity[(int)ordering].status = status;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Matches by reference, so it returns false if the unit has since been deleted or replaced
    /// with a new object by AddPopUpEventUnit.
    /// </summary>
    public bool SetStatusFirstPopUpEventUnit(cEventUnit unit, eEventStatus after_status)
    {
        lock (m_StanEbyLock)
        {
            for (int i = 0; i < m_ArrEventUnity.Length; ++i)
            {
                if (m_ArrEventUnity[i] != null 
                    && m_ArrEventUnity[i] == unit)
                {
                    m_ArrEventUnity[i].status = after_status;
                    return true;
                }
            }
        }

        return false;
    }

    public bool SetStatusFirstPopUpEventUnit(eEventOrdering ordering, eEventStatus after_status)
    {
        lock (m_StanEbyLock)
        {
            if (m_ArrEventUnity[(int)ordering] != null)
            {
                m_ArrEventUnity[(int)ordering].status = after_status;
                return true;
            }
        }

        return false;
    }
    #endregion

    #region <<Guerlia_Event_Info>>
    /// <summary>
    /// A value type, so copying m_GurelliaEventInfo into a local and editing the copy leaves the
    /// stored one unchanged; assign the whole struct back to change it.
    /// </summary>
    public struct GurelliaInfo
    {
        public int ID;
        public long EndTime;
        public GuerillaDGInfo Info;
        public eGameDifficultyType LevelType;
    }
    #endregion
}
