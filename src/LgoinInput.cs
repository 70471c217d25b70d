/*
 * Drives the title and login screen. It sets up localized labels, the version text and title
 * animations, initializes the Hive module and offers guest or Hive login plus banner and offerwall
 * promotions through C2SModule. Session data stored by SetLoginData goes to ZenriMexMgrComponent
 * when the screen is touched, which starts the connection. On a separate path, a typed ID is
 * stripped of symbols, sent once ZenriMexMgr reports a connection, and failed results open
 * ErrPopUp.
 */
using UnityEngine;
using System.Collections;
using ZenriMex;
using System.Collections.Generic;
using System.Text;
using C2SModule;

[RequireComponent(typeof(UIInput))]
public class LgoinInput : MonoBehaviour
{
    public GameObject m_IDInputObj;
    public GameObject m_PassInputObj;
    public GameObject m_ErrorTextLable;
    public UILabel m_ProcessText;
    public UILabel m_VerCode;
    public TweenAlpha m_TouchTextAlpha;
    public BoxCollider m_TouchBoxCollider;
    [HideInInspector]
    public bool m_bShowHiveBtn;
    [HideInInspector]
    public bool m_bShowGuestBtn;
    [HideInInspector]
    public bool m_bAutoLogin;
    /// <summary>
    /// Start resets this to false. DelayHiveInit keeps retrying HiveInit every three seconds until
    /// something sets it to true.
    /// </summary>
    [HideInInspector]
    public bool m_bHiveInitEnd;
    [HideInInspector]
    public bool m_bDowndloadEnd;

    private UIInput m_IDInput;
    private UIInput m_PassInput;
    /// <summary>
    /// Symbol-stripped text from the ID input; SendLogin does nothing while it is null or empty.
    /// </summary>
    private string  m_ID;
    private string  m_Pass;
    private UISprite m_PopupSprite;
    private UILabel m_ErrorText;

    public Animation TitleAnim;
    public AnimationClip TitleIntro;
    public AnimationClip TitleLoop;
    public Animation CircleAnim;
    public AnimationClip CircleIntro;
    public AnimationClip CircleLoop;
    /// <summary>
    /// Reused builder; its Length must be cleared before formatting, or earlier text stays in
    /// front.
    /// </summary>
    private StringBuilder m_StrBuilder = new StringBuilder();
    public UIButton m_GuestBtn;
    public UIButton m_HiveBtn;
    public UIButton m_CpiBtn;
    public UIButton m_TextBtn;

    public CommonSysMsg SysMsg;

    // 서브 타이틀
    public UILabel m_SubTitleTxt;
    public UILabel m_SubTitle2Txt;
    public UILabel m_HiveLoginTxt;
    public UILabel m_GuestLoginTxt;
    public UILabel m_FreeCrwonTxt;

    /// <summary>
    /// Hive session data stored by SetLoginData and handed over in OnTouchScreen; each is null
    /// until SetLoginData runs.
    /// </summary>
    private string m_Vid;
    private string m_Uid;
    private string m_Did;
    private string m_SessionToken;
    private bool m_bGuest;
    /// <summary>
    /// While true, Update checks every frame for the manager instance and clears the flag after one
    /// ConnectTry, so the connect happens once.
    /// </summary>
    private bool m_bCheckZenriMexMgrComponent;

    void Awake()
    {
        // Selects the UI language and hides the login labels; the CPI button and free-crown text
        // are hidden as well, because cpi_active is false.
        SetUiLabel(false, false);
        // The ID field starts hidden, so the ID submit path works only after something activates
        // it.
        if(m_IDInputObj.activeSelf == true)
        {
            m_IDInputObj.SetActive(false);
        }

    }

    // Use this for initialization
    void Start()
    {
        PersistDataSet();
        // Turns off the touch prompt fade and its collider, so screen taps are ignored until
        // SetProcessText(true) is called.
        SetProcessText(false);
        m_bHiveInitEnd = false;
        m_bDowndloadEnd = false;

        m_IDInput = m_IDInputObj.GetComponent<UIInput>();
        m_PassInput = m_PassInputObj.GetComponent<UIInput>();
        m_ErrorText = m_ErrorTextLable.GetComponent<UILabel>();

        m_StrBuilder.Length = 0;
        // The label reads "Ver. " followed by CurrentVersion.version.
        m_VerCode.text = m_StrBuilder.AppendFormat("Ver. {0}",CurrentVersion.version).ToString();

        // CompleteOthers makes each intro start after any clip already playing.
        TitleAnim.PlayQueued(TitleIntro.name, QueueMode.CompleteOthers);
        CircleAnim.PlayQueued(CircleIntro.name, QueueMode.CompleteOthers);

        // Switches each animation to its loop after its intro's length in seconds. Invoke uses
        // method names as strings, so renaming TitleIdleLoop or NewAnimLoop breaks this without a
        // compile error.
        Invoke("TitleIdleLoop", TitleIntro.length);
        Invoke("NewAnimLoop", CircleIntro.length);

        // The flag is cleared here, so GuerillaCall is reset only on the first pass through this
        // screen while GlobalData keeps that flag.
        if (GlobalData.Instance.m_bFirstConnect)
        {
            GlobalData.Instance.m_bFirstConnect = false;
            OptionMgr.GuerillaCall = false;
        }

        GooglePlayManager.getInstance().InitGooglePlayServiceActivity();

		// Calls HiveInit directly; on failure, retries come from the popup's buttons.
		HiveInit ();
    }

    void Update()
    {
        if (m_bCheckZenriMexMgrComponent == true)
        {
            if(ZenriMexMgrComponent.instance != null)
            {
                m_bCheckZenriMexMgrComponent = false;
                ZenriMexMgrComponent.instance.ConnectTry();
            }
        }
     }

    public void SetUiLabel(bool active, bool cpi_active)
    {
        // 언어의 변경이 있으면 해당 언어로 바꾼다.
        string language = AndroidManager.Instance.systemLanguage;
        // Maps the system language code to a UI language. "ja", "zh_CN" and "zh_TW" have their own
        // entries; "en" and any other code, such as "ko", use US.
        switch (language)
        {
            case "ja": LocalizeArdor.m_eNowLanguage = eLocalLanguage.JP; break;
            case "en": LocalizeArdor.m_eNowLanguage = eLocalLanguage.US; break;
            case "zh_CN": LocalizeArdor.m_eNowLanguage = eLocalLanguage.CH_sim; break;
            case "zh_TW": LocalizeArdor.m_eNowLanguage = eLocalLanguage.TW; break;
            default: LocalizeArdor.m_eNowLanguage = eLocalLanguage.US; break;
        }

        // 로그인 버튼이 보이고 있으면 서브타이틀 설명도 켜준다.
        if (active == true)
        {
            NGUITools.SetActive(m_SubTitleTxt.gameObject, true);
            NGUITools.SetActive(m_SubTitle2Txt.gameObject, true);
            NGUITools.SetActive(m_HiveLoginTxt.gameObject, true);
            NGUITools.SetActive(m_GuestLoginTxt.gameObject, true);
            // The CPI button and free-crown text follow cpi_active in both branches, so they can
            // be visible while the other login labels are hidden.
            NGUITools.SetActive(m_CpiBtn.gameObject, cpi_active);
            NGUITools.SetActive(m_FreeCrwonTxt.gameObject, cpi_active);
            NGUITools.SetActive(m_ProcessText.gameObject, true);



            // The login string table for the current language must be loaded before the keys below
            // are read.
            LocalizeArdor.LoadLanguageXml(LocalizeArdor.m_eNowLanguage.ToString(), "UI_ST_LOGIN");

            m_SubTitleTxt.text = LocalizeArdor.GetUIString("NH_SUB_TITLE_1", "UI_ST_LOGIN");
            m_SubTitle2Txt.text = LocalizeArdor.GetUIString("NH_SUB_TITLE_2", "UI_ST_LOGIN");
            m_HiveLoginTxt.text = LocalizeArdor.GetUIString("LOGIN_HIVE", "UI_ST_LOGIN");
            m_GuestLoginTxt.text = LocalizeArdor.GetUIString("LOGIN_GUEST", "UI_ST_LOGIN");
            m_FreeCrwonTxt.text = LocalizeArdor.GetUIString("LOGIN_FREE_CROWN", "UI_ST_LOGIN");
            m_ProcessText.text = LocalizeArdor.GetUIString("HIVE_SERVER_CONNECT", "UI_ST_LOGIN");
        }
        else
        {
            NGUITools.SetActive(m_SubTitleTxt.gameObject, false);
            NGUITools.SetActive(m_SubTitle2Txt.gameObject, false);
            NGUITools.SetActive(m_HiveLoginTxt.gameObject, false);
            NGUITools.SetActive(m_GuestLoginTxt.gameObject, false);
            NGUITools.SetActive(m_FreeCrwonTxt.gameObject, cpi_active);
            NGUITools.SetActive(m_CpiBtn.gameObject, cpi_active);

            NGUITools.SetActive(m_ProcessText.gameObject, false);
        }
    }

    IEnumerator DelayHiveInit()
    {
        // Waits two frames, tries once, and then retries every three seconds until m_bHiveInitEnd
        // becomes true.
        yield return null;
        yield return null;
        HiveInit();
        while (true)
        {
            yield return new WaitForSeconds(3.0f);
            if (m_bHiveInitEnd)
            {
                yield break;
            }
            HiveInit();
        }
    }

    public void HiveInit()
    {
        // 하이브 모듈 초기화
        if (HiveModuleDelegate.Initialize() == false)
        {
            // On failure, OK and close both call HiveInit again, so the popup returns on each
            // failed try until Initialize succeeds.
            CommonPopUp.PopupSet kSet;
            kSet = new CommonPopUp.PopupSet();
            kSet.TitleText = "Error";
            kSet.LeftText = "Ok";
            kSet.CloseFunc = HiveInit;
            kSet.LeftFunc = HiveInit;
            UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(kSet, "Please try to reconnect");
        }
    }

    public void OnIDSubmit()
    {
        m_ID = NGUIText.StripSymbols(m_IDInput.value);

        SendLogin();
    }

    public void OnPassSumit()
    {
        // The password field takes the same path as the ID field: it reads the ID input again and
        // calls SendLogin.
        m_ID = NGUIText.StripSymbols(m_IDInput.value);

        SendLogin();
    }

    public void OnPopupOK()
    {
    }

    /// <summary>
    /// Only stores the session data for OnTouchScreen; nothing is sent here.
    /// </summary>
    public void SetLoginData(string vid,  string uid,  string did, string sessionToken, bool bGeust)
    {
        m_Vid = vid;
        m_Uid = uid;
        m_Did = did;
        m_SessionToken = sessionToken;
        m_bGuest = bGeust;
    }

    public void SetProcessText(string text)
    {
        m_ProcessText.text = text;
    }

    public void SetProcessText(bool bTween = false)
    {
        // One flag turns on both the touch-text fade and the collider that receives screen taps.
        m_TouchTextAlpha.enabled = bTween;
        m_TouchBoxCollider.enabled = bTween;
    }

    public void OnGuestLogin()
    {
        CommonPopUp.PopupSet kSet;
        kSet = new CommonPopUp.PopupSet();
        kSet.NullSet();
        kSet.TitleText = LocalizeArdor.GetUIString("GUEST_LOGIN_BTN_ALERT_TITLE", "UI_ST");
        kSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CANCEL", "UI_ST");
        kSet.RightText = LocalizeArdor.GetUIString("BUTTON_OK", "UI_ST");
        // Only the right button has an action, so cancel just closes the popup.
        kSet.RightFunc = AcceptGuestLogin;

        // Joins four localized lines with the platform newline; literal "\n" sequences inside the
        // strings are then turned into real line breaks.
        string pop = LocalizeArdor.GetUIString("GUEST_LOGIN_BTN_ALERT_MSG1", "UI_ST") + System.Environment.NewLine;
        pop += LocalizeArdor.GetUIString("GUEST_LOGIN_BTN_ALERT_MSG2", "UI_ST") + System.Environment.NewLine;
        pop += LocalizeArdor.GetUIString("GUEST_LOGIN_BTN_ALERT_MSG2_1", "UI_ST") + System.Environment.NewLine;
        pop += LocalizeArdor.GetUIString("GUEST_LOGIN_BTN_ALERT_MSG3", "UI_ST");
        UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(kSet, pop.Replace("\\n", "\n"));
    }

    private void AcceptGuestLogin()
    {
        C2SModule.Parameter _param = new Parameter();
        // Guest login sends type "guest", while OnHiveLogin passes null parameters. In both, a
        // failure is only logged.
        _param["type"] = "guest";
        C2SModule.Error _error;
        if (!C2SModule.Sns.Login(_param, out _error))
            HiveModuleDelegate.Log(_error);
    }


    public void OnHiveLogin()
    {
        C2SModule.Error _error;
        if (!C2SModule.Sns.Login(null, out _error))
            HiveModuleDelegate.Log(_error);
    }

    public void OnTouchScreen()
    {
        // Shows the connecting text and turns the touch prompt back on.
        SetProcessText(LocalizeArdor.GetUIString("HIVE_SERVER_CONNECT", "UI_ST_LOGIN"));
        SetProcessText(true);

        // The session data must be handed over before ConnectTry. If SetLoginData has not run, all
        // its values are null and the guest flag is false.
        ZenriMexMgrComponent.instance.SetHivevid(m_Vid, m_Uid, m_Did, m_SessionToken, m_bGuest);
        ZenriMexMgrComponent.instance.ConnectTry();
        ZenriMexMgrComponent.instance.m_bFullBanner = true;

        // 하이브 퍼블리싱.
        C2SModule.Parameter _param = new Parameter();
        _param["type"] = "fullBanner";
        C2SModule.Parameter _status = new Parameter();
        // The server id saved in PlayerPrefs goes into a JSON string with character "0"; GetString
        // returns an empty string if no id was saved.
        _status["server"] = PlayerPrefs.GetString("server_id");
        _status["character"] = "0";
        _param["addtionalInfo"] = MiniJSON.Json.Serialize(_status);

        C2SModule.Error error;
        if (C2SModule.Promotion.Show(_param, out error) == false)
            HiveModuleDelegate.Log(error);
    }

    public void OnCPIBtnClick()
    {
         // 하이브 퍼블리싱.
        C2SModule.Parameter _param = new Parameter();
        // Builds the same request as the banner in OnTouchScreen, with type "offerwall" instead.
        _param["type"] = "offerwall";
        C2SModule.Parameter _status = new Parameter();
        _status["server"] = PlayerPrefs.GetString("server_id");
        _status["character"] = "0";
        _param["addtionalInfo"] = MiniJSON.Json.Serialize(_status);

        C2SModule.Error error;
        if (C2SModule.Promotion.Show(_param, out error) == false)
            HiveModuleDelegate.Log(error);
    }

    private void SendLogin()
    {
        if (m_ID != null && m_ID != string.Empty)
        {
            // Restarting by name drops any earlier request still waiting for a connection, so only
            // the latest ID is sent.
            StopCoroutine("DoSendLogin");
            StartCoroutine("DoSendLogin");
        }
    }

    IEnumerator DoSendLogin()
    {
        // Checks every frame with no time limit until ZenriMexMgr.isConnected is true.
        while (true)
        {
            if (ZenriMexMgr.isConnected)
            {
                break;
            }
            yield return null;
        }
        // 서버에 로그인 요청.
        ArdorServerCaller.Instance.C2S_LoginReq(m_ID, "1111", SystemInfo.deviceModel);
        // The nick is recorded as soon as the request is sent, before SetLoginResult reports the
        // outcome.
        ZenriMexMgr.loginedNick = m_ID;
    }

    public void SetLoginResult(LoginResult Ret)
    {
        // Success and any result not listed show nothing. Each failure opens ErrPopUp with its own
        // message and no OK callback.
        switch (Ret)
        {
            case LoginResult.Login_Success:
                {

                }
                break;
            case LoginResult.MisMatch_Pass:
                {
                    ErrPopUp.PopupOn(("Password가 다릅니다."));
                }
                break;
            case LoginResult.None_ID:
                {
                    ErrPopUp.PopupOn(("없는 ID입니다."));
                }
                break;
            case LoginResult.Login_Error:
                {
                    ErrPopUp.PopupOn(("Login 서버 오류."));
                }
                break;
        }
    }

    private void NewAnimLoop()
    {
        // Called after the intro's length through Invoke; CompleteOthers still lets the intro
        // finish before the loop starts.
        CircleAnim.PlayQueued(CircleLoop.name, QueueMode.CompleteOthers);
    }
    private void TitleIdleLoop()
    {
        TitleAnim.PlayQueued(TitleLoop.name, QueueMode.CompleteOthers);
    }
    
    void PersistDataSet()
    {
        // Copies the review flag from OptionMgr into the persistent data when the screen starts.
        cPersistData.Instance.bNeedReview = OptionMgr.NeedReview;
    }
}
