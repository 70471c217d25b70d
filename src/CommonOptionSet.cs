/*
 * Drives an options popup with three tabbed panels: info, sound and notification switches, and
 * graphics. Awake runs Init once to wire every toggle's onChange to a handler and fill the labels.
 * Each ShowWindow then runs SetOption, which syncs the toggles from OptionMgr, registers ExitFunc
 * as the back path and plays the child tweens. Handlers write the chosen value back to OptionMgr
 * and apply it to audio, vibration, push settings or QualitySettings, doing nothing when the
 * stored value already matches. The remaining public methods open external pages or C2SModule
 * views and log failures through HiveModuleDelegate.
 */
using UnityEngine;

public class CommonOptionSet : GUIPopupWindow
{
    public UIButton                     CloseBtn;
    /// <summary>
    /// Tab toggles: index 0, 1 and 2 select m_GameInfo, m_GameSet and m_GraphicSet in
    /// OptionToggleFunc, and m_TapAnim needs a matching entry with a clip for each selected tab.
    /// </summary>
    public UIToggle[]                   m_TapToggle;
    public Animation[]                  m_TapAnim;
    public UIWidget                     m_GameInfo;
    public UIWidget                     m_GameSet;
    public UIWidget                     m_GraphicSet;
    //sound
    public UIToggle[]                   BGMToggle;
    /// <summary>
    /// Like BGMToggle, each of these is a pair where index 0 means on and index 1 means off; Init
    /// and SetOption touch only those two entries.
    /// </summary>
    public UIToggle[]                   EffectToggle;
    public UIToggle[]                   VibratorToggle;
    public UIToggle[]                   HelpMsgToggle;
    public UIToggle[]                   PushMsgToggle;

    /// <summary>
    /// Filled lazily by EFFECT_ON_OFF, and only element 0, the sound under the on toggle, is ever
    /// used.
    /// </summary>
    private UIPlaySound[]               effectSound = null;

    public InOptionLanguage             LanguageOption;
    //server
    public UILabel                      m_HiveLogTex;
    public UILabel                      m_GameVerTxt;
    public UILabel                      m_GameAboutTxt;
    public UILabel                      m_GameCSCodeTxt;

    public UIPanel                      m_Panel;

    private static CommonOptionSet      m_instance = null;
    /// <summary>
    /// Set in both Init and SetOption, so it points at the most recently initialised or opened
    /// popup.
    /// </summary>
    public static CommonOptionSet       Instance { get { return m_instance;}}
    //Graphic
    public UIToggle[]                   m_GraphicTap;
    /// <summary>
    /// m_GraphicTap and m_SpeedTap are indexed by OptionMgr.OptionGraphicSet and
    /// OptionMgr.OptionSpeedSet, so each stored value must be a valid index; the handlers only
    /// write 0 to 2.
    /// </summary>
    public UIToggle[]                   m_SpeedTap;

    /// <summary>
    /// Shared by Init and OptionLocalReload; it is emptied before each label is built so no text
    /// carries over between labels.
    /// </summary>
    private System.Text.StringBuilder   m_txt = new System.Text.StringBuilder();
    /// <summary>
    /// Cached on first use by TweenPlay or TweenEnable and never refreshed.
    /// </summary>
    private UITweener[]                 m_tweener;
    //language
    public GameObject                   m_BtnPrivacy;

    /// <summary>
    /// Init runs first so Instance, the handlers and the labels are ready before the popup is moved
    /// under rootPopupCommon and the base Awake runs.
    /// </summary>
    protected void Awake()
    {
        Init();

        UIStateMachine.StaticUIMachine.MoveToContentsRoot(UIStateMachine.StaticUIMachine.rootPopupCommon.transform, transform);

        base.Awake();
    }
    /// <summary>
    /// Every opening resyncs the toggles from OptionMgr after the base class has shown the window.
    /// </summary>
    public override void ShowWindow(int type, object arg1 = null, object arg2 = null, object arg3 = null, float localPositionZ = 0)
    {
        base.ShowWindow(type, arg1, arg2, arg3, localPositionZ);

        SetOption();
    }
    private void Init()
    {
        m_instance = this;

        // Only indices 0 and 1 are wired, so each switch array needs at least two entries and any
        // extra ones get no handler.
        for (byte cnt = 0; cnt < 2; ++cnt)
        {
            EventDelegate.Set(BGMToggle[cnt].onChange, new EventDelegate.Callback(BGM_ON_OFF));
            EventDelegate.Set(EffectToggle[cnt].onChange, new EventDelegate.Callback(EFFECT_ON_OFF));
            EventDelegate.Set(VibratorToggle[cnt].onChange, new EventDelegate.Callback(VIBRATOR_ON_OFF));
            EventDelegate.Set(HelpMsgToggle[cnt].onChange, new EventDelegate.Callback(HELEMSG_ON_OFF));
            EventDelegate.Set(PushMsgToggle[cnt].onChange, new EventDelegate.Callback(PUSHMSG_ON_OFF));
        }

        for (byte cnt = 0; cnt < m_TapToggle.Length; ++cnt)
        {
            m_TapToggle[cnt].startsActive = false;
            EventDelegate.Set(m_TapToggle[cnt].onChange, OptionToggleFunc);
        }
        // Tab 0, the info panel, is the starting selection.
        m_TapToggle[0].value = true;
         
        for (byte cnt = 0; cnt < m_GraphicTap.Length; ++cnt)
        {
		    // Both Set(false) and value = false are applied to every tab before the stored choice
		    // is marked, so the selection comes only from OptionGraphicSet.
		    m_GraphicTap[cnt].Set (false);
            m_GraphicTap[cnt].value = false;
            m_GraphicTap[cnt].startsActive = false;
            EventDelegate.Set(m_GraphicTap[cnt].onChange, GraphicQualitySet);
        }
        // An OptionGraphicSet outside 0 to Length-1 throws IndexOutOfRangeException here; the same
        // holds for OptionSpeedSet below.
        m_GraphicTap[OptionMgr.OptionGraphicSet].Set(true);
        m_GraphicTap[OptionMgr.OptionGraphicSet].value = true;

        for (byte cnt = 0; cnt < m_SpeedTap.Length; ++cnt)
        {
            m_SpeedTap[cnt].Set(false);
            m_SpeedTap[cnt].value = false;
            m_SpeedTap[cnt].startsActive = false;
            EventDelegate.Set(m_SpeedTap[cnt].onChange, WindowSpeedSet);
        }
        m_SpeedTap[OptionMgr.OptionSpeedSet].Set(true);
        m_SpeedTap[OptionMgr.OptionSpeedSet].value = true;


        // The label names the action available: log out when logged in, log in otherwise.
        if (OptionMgr.HiveLogIn)
            m_HiveLogTex.text = LocalizeArdor.GetUIString("OPTION_LOGOUT", "UI_ST");
        else
            m_HiveLogTex.text = LocalizeArdor.GetUIString("OPTION_LOGIN", "UI_ST");

        m_txt.Remove(0, m_txt.Length);
        m_txt.AppendFormat("{0} : {1}", LocalizeArdor.GetUIString("OPTION_GAMEVER", "UI_ST"), CurrentVersion.version);
        m_GameVerTxt.text = m_txt.ToString();

        m_txt.Remove(0, m_txt.Length);
        m_txt.AppendFormat("{0} : {1}", LocalizeArdor.GetUIString("OPTION_QA", "UI_ST"), "www.support.example");
        m_GameAboutTxt.text = m_txt.ToString();

        m_txt.Remove(0, m_txt.Length);
        m_txt.AppendFormat("{0} : {1}", LocalizeArdor.GetUIString("OPTION_CSCODE", "UI_ST"), HiveModuleDelegate.vid);
        m_GameCSCodeTxt.text = m_txt.ToString();
    }
    /// <summary>
    /// Called on any tab change. All three panels are hidden first, then the first selected tab
    /// plays its animation and shows its panel; if no tab is selected at that moment, all stay
    /// hidden. The info tab also refreshes the privacy button.
    /// </summary>
    private void OptionToggleFunc()
    {
        NGUITools.SetActive(m_GameInfo.gameObject, false);
        NGUITools.SetActive(m_GameSet.gameObject, false);
        NGUITools.SetActive(m_GraphicSet.gameObject, false);

        for (byte cnt=0; cnt < m_TapToggle.Length; ++cnt)
        {
            if (m_TapToggle[cnt].value)
            {
                m_TapAnim[cnt].PlayQueued(m_TapAnim[cnt].clip.name, QueueMode.PlayNow);
                if (cnt == 0)
                {
                    NGUITools.SetActive(m_GameInfo.gameObject, true) ;
                    ActivePrivacyBtn();
                    break;
                }
                else if (cnt == 1)
                {
                    NGUITools.SetActive(m_GameSet.gameObject, true) ;
                    break;
                }
                else if (cnt == 2)
                {
                    NGUITools.SetActive(m_GraphicSet.gameObject, true) ;
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Compares with the language LanguageOption last loaded in SetLanguage or picked through its
    /// Set methods, which is not necessarily the one already applied.
    /// </summary>
    public void ActivePrivacyBtn()
    {
        if (LanguageOption.ChkNowLanguage(eLocalLanguage.CH_sim) || LanguageOption.ChkNowLanguage(eLocalLanguage.TW))
            NGUITools.SetActive(m_BtnPrivacy, false);
        else
            NGUITools.SetActive(m_BtnPrivacy, true);        
    }
    /// <summary>
    /// startsActive is cleared so the stored options decide which side of each pair shows. If
    /// setting a toggle true fires its handler, the handler sees OptionMgr already matching and
    /// does nothing, so opening causes no vibration, sound or push call.
    /// </summary>
    public void SetOption()
    {
        m_instance = this;
        for (byte cnt = 0; cnt < 2; ++cnt)
        {
            BGMToggle[cnt].startsActive = false;
            EffectToggle[cnt].startsActive = false;
            VibratorToggle[cnt].startsActive = false;
            HelpMsgToggle[cnt].startsActive = false;
            PushMsgToggle[cnt].startsActive = false;
        }

        if (OptionMgr.OptionBGM == true)
            BGMToggle[0].value = true;
        else
            BGMToggle[1].value = true;

        if (OptionMgr.OptionEffect == true)
            EffectToggle[0].value = true;
        else
            EffectToggle[1].value = true;

        if (OptionMgr.OptionVibrator == true)
            VibratorToggle[0].value = true;
        else
            VibratorToggle[1].value = true;

        if (OptionMgr.OptionHelp == true)
            HelpMsgToggle[0].value = true;
        else
            HelpMsgToggle[1].value = true;

        if (OptionMgr.OptionPush == true)
            PushMsgToggle[0].value = true;
        else
            PushMsgToggle[1].value = true;

        // Lets back navigation reach ExitFunc; ExitFunc removes this path again.
        UIStateMachine.StaticUIMachine.AddPath(gameObject, new System.Action[] { ExitFunc });
        gameObject.SetActive(true);

        TweenPlay();
    }
    /// <summary>
    /// Either toggle of the pair calls this. It reads which side is true and changes OptionMgr and
    /// BGMPlayer only when that side differs from the stored value; if neither side is true,
    /// nothing happens.
    /// </summary>
    private void BGM_ON_OFF()
    {
        if (BGMToggle[0].value == true)
        {
            if (OptionMgr.OptionBGM == false)
            {
                OptionMgr.OptionBGM = true;
                BGMPlayer.instance.SetOn(true);
            }
        }
        else if (BGMToggle[1].value == true)
        {
            if (OptionMgr.OptionBGM == true)
            {
                OptionMgr.OptionBGM = false;
                BGMPlayer.instance.SetOn(false);
            }
        }
    }
    private void EFFECT_ON_OFF()
    {
        // 개체가 무조건 On된 상태이므로 On/Off에 대한 처리를 코드에서 한다.
        if (effectSound == null)
        {
            // The array is created once, but only the UIPlaySound under the on toggle is looked
            // up; enabling or disabling that component decides whether it plays.
            effectSound = new UIPlaySound[EffectToggle.Length];
            effectSound[0] = EffectToggle[0].GetComponentInChildren<UIPlaySound>();
        }

        if (EffectToggle[0].value == true)
        {
            if (OptionMgr.OptionEffect == false)
            {
                OptionMgr.OptionEffect = true;
                effectSound[0].enabled = true;
                // Plays once as feedback that effects were just turned on.
                effectSound[0].Play();
            }
        }
        else if (EffectToggle[1].value == true)
        {
            if (OptionMgr.OptionEffect == true)
            {
                effectSound[0].enabled = false;
                OptionMgr.OptionEffect = false;
            }
        }
    }
    private void VIBRATOR_ON_OFF()
    {
        if (VibratorToggle[0].value == true)
        {
            if (OptionMgr.OptionVibrator == false)
            {
                OptionMgr.OptionVibrator = true;
                // Vibrates once as feedback when turned on; turning off only stores the choice.
                Handheld.Vibrate();
            }
        }
        else if (VibratorToggle[1].value == true)
        {
            if (OptionMgr.OptionVibrator == true)
            {
                OptionMgr.OptionVibrator = false;
            }
        }        
    }
    /// <summary>
    /// Only stores the choice; the early returns skip the write when nothing changed.
    /// </summary>
    private void HELEMSG_ON_OFF()
    {
        if (HelpMsgToggle[0].value == true)
        {
            if (OptionMgr.OptionHelp == true)
                return;
            
            OptionMgr.OptionHelp = true;
        }
        else if (HelpMsgToggle[1].value == true)
        {
            if (OptionMgr.OptionHelp == false)
                return;
         
            OptionMgr.OptionHelp = false;
        }        
    }
    /// <summary>
    /// Turning on sends a description enabling push with sound and vibration. Turning off sets
    /// usePush and both operation flags to false while leaving sound and vibrate true.
    /// </summary>
    private void PUSHMSG_ON_OFF()
    {
        if (PushMsgToggle[0].value == true)
        {
            if (OptionMgr.OptionPush == true)
                return;
            
            OptionMgr.OptionPush = true;

            C2SModule.Parameter par = new C2SModule.Parameter();
            par["usePush"]          = true;
            par["sound"]            = true;
            par["vibrate"]          = true;
            par["operationGCM"]     = true;
            par["operationLocal"]   = true;

            C2SModule.Error result;
            // OptionMgr.OptionPush has already changed before this call, so a failure is only
            // logged and the stored choice stays as chosen.
            if (false == C2SModule.Push.Description(par, out result))
			{
				HiveModuleDelegate.Log(result);
			}

        }
        else if (PushMsgToggle[1].value == true)
        {
            if (OptionMgr.OptionPush == false)
                return;
            
            OptionMgr.OptionPush = false;

            C2SModule.Parameter par = new C2SModule.Parameter();
            par["usePush"]          = false;
            par["sound"]            = true;
            par["vibrate"]          = true;
            par["operationGCM"]     = false;
            par["operationLocal"]   = false;


            C2SModule.Error result;
            if (false == C2SModule.Push.Description(par, out result))
            {
                HiveModuleDelegate.Log(result);
            }
        }         
    }
    /// <summary>
    /// Rebuilds the same three labels as Init from the current localized strings, so it can be
    /// called after a language change.
    /// </summary>
    public void OptionLocalReload()
    {
        if (OptionMgr.HiveLogIn)
            m_HiveLogTex.text = LocalizeArdor.GetUIString("OPTION_LOGOUT", "UI_ST");
        else
            m_HiveLogTex.text = LocalizeArdor.GetUIString("OPTION_LOGIN", "UI_ST");

        m_txt.Remove(0, m_txt.Length);
        m_txt.AppendFormat("{0} : {1}", LocalizeArdor.GetUIString("OPTION_GAMEVER", "UI_ST"), CurrentVersion.version);
        m_GameVerTxt.text = m_txt.ToString();

        m_txt.Remove(0, m_txt.Length);
        m_txt.AppendFormat("{0} : {1}", LocalizeArdor.GetUIString("OPTION_QA", "UI_ST"), "www.support.example");
        m_GameAboutTxt.text = m_txt.ToString();

        m_txt.Remove(0, m_txt.Length);
        m_txt.AppendFormat("{0} : {1}", LocalizeArdor.GetUIString("OPTION_CSCODE", "UI_ST"), HiveModuleDelegate.vid);
        m_GameCSCodeTxt.text = m_txt.ToString();
    }

    /// <summary>
    /// Opens one of two forum pages: one when eSelectLanguage is KR, the other for every other
    /// language.
    /// </summary>
    public void CommunityFunc()
    {
        if( LocalizeArdor.eSelectLanguage == eLocalLanguage.KR )
            Application.OpenURL("http://m.community-kr.example/forum");
        else
            Application.OpenURL("http://m.community.example/forums/forumdisplay.php?1329-English");
    }
    /// <summary>
    /// Opens a C2SModule.Sns view of type inquiry; a false return is logged, not shown to the
    /// player.
    /// </summary>
    public void AboutQA()
    {
        C2SModule.Parameter par = new C2SModule.Parameter();
        par["type"] = "inquiry"; 
 
        C2SModule.Error result;
        if (false == C2SModule.Sns.Show(par, out result))
        {
            HiveModuleDelegate.Log(result);
        }
    }
    public void PrivacyInfo()
    {
        C2SModule.Parameter par = new C2SModule.Parameter();
        par["type"] = "terms";

        C2SModule.Error result;
        if (false == C2SModule.Social.Show(par, out result))
        {
            HiveModuleDelegate.Log(result);
        }
    }
    public void OpenLicense()
    {
        Application.OpenURL("http://license.example/license/apache/");
    }
    public void AccessTerms()
    {
        C2SModule.Parameter par = new C2SModule.Parameter();
        par["type"] = "terms";

        C2SModule.Error result;
        if (false == C2SModule.Social.Show(par, out result))
        {
            HiveModuleDelegate.Log(result);
        }
    }
    public void SetLanguage()
    {
        LanguageOption.SetLanguage();
    }
    public void SetSearver()
    {
    }
    /// <summary>
    /// Opens the C2SModule.Sns view of type home.
    /// </summary>
    public void HiveFunc()
    {
        C2SModule.Parameter par = new C2SModule.Parameter();
        par["type"] = "home";

        C2SModule.Error result;
        if (false == C2SModule.Sns.Show(par, out result))
        {
            HiveModuleDelegate.Log(result);
        }
    }
    /// <summary>
    /// The label is not changed here; HiveLogTxt updates it separately.
    /// </summary>
    public void HiveLogInOutFunc()
    {
        if (OptionMgr.HiveLogIn == true)
            HiveLogOutFunc();
        else
            HiveLogInFunc();
    }
    private void HiveLogInFunc()
    {
        C2SModule.Error result;
        if (false == C2SModule.Sns.Login(null, out result))
        {
            HiveModuleDelegate.Log(result);
        }
    }
    private void HiveLogOutFunc()
    {
        C2SModule.Error result;
        if (false == C2SModule.Sns.Logout(null, out result))
        {
            HiveModuleDelegate.Log(result);
        }

        // The server logout request is sent whether or not the Sns logout call succeeded.
        ZenriMex.ArdorServerCaller.Instance.C2S_HiveLogout();
    }
    /// <summary>
    /// Tabs 0, 1 and 2 map to QualityLevel Good, Simple and Fast. The first selected tab decides:
    /// the method returns when it matches OptionGraphicSet, otherwise it stores and applies it. The
    /// break only leaves the switch, so scanning continues over the later tabs.
    /// </summary>
    private void GraphicQualitySet()  
    {   
        for (byte cnt=0; cnt < m_GraphicTap.Length; ++cnt)
        {
            if (m_GraphicTap[cnt].value)
            {
                switch(cnt)
                {
                    case 0:
                        if (OptionMgr.OptionGraphicSet == 0)
                            return;
                        else
                        {
                            OptionMgr.OptionGraphicSet = 0;

							QualitySettings.currentLevel	= QualityLevel.Good;
                            // Changing the quality level also loads that level's own vSync
                            // setting, so the speed choice is applied again right after it.
                            QualitySettings.vSyncCount      = OptionMgr.OptionSpeedSet;
                            break;
                        }
                    case 1:
                        if (OptionMgr.OptionGraphicSet == 1)
                            return;
                        else
                        {
                            OptionMgr.OptionGraphicSet = 1;

							QualitySettings.currentLevel	= QualityLevel.Simple;
                            QualitySettings.vSyncCount      = OptionMgr.OptionSpeedSet;
                            break;
                        }
                    case 2:
                        if (OptionMgr.OptionGraphicSet == 2)
                            return;
                        else
                        {
                            OptionMgr.OptionGraphicSet = 2;

							QualitySettings.currentLevel	= QualityLevel.Fast;
                            QualitySettings.vSyncCount      = OptionMgr.OptionSpeedSet;
                            break;
                        }
                }
            }
        }
    }
    /// <summary>
    /// The tab index is used directly as vSyncCount: 0 turns vSync off, 1 waits for every refresh
    /// and 2 for every second one. On a 60 Hz screen, tab 2 therefore caps rendering near 30 frames
    /// per second.
    /// </summary>
    private void WindowSpeedSet()
    {   
        for (byte cnt=0; cnt < m_SpeedTap.Length; ++cnt)
        {
            if (m_SpeedTap[cnt].value)
            {
                switch(cnt)
                {
                    case 0:
                        if (OptionMgr.OptionSpeedSet == 0)
                            return;
                        else
                        {
                            OptionMgr.OptionSpeedSet = 0;
                            QualitySettings.vSyncCount  = OptionMgr.OptionSpeedSet;
                            break;
                        }
                    case 1:
                        if (OptionMgr.OptionSpeedSet == 1)
                            return;
                        else
                        {
                            OptionMgr.OptionSpeedSet = 1;
                            QualitySettings.vSyncCount  = OptionMgr.OptionSpeedSet;
                            break;
                        }
                    case 2:
                        if (OptionMgr.OptionSpeedSet == 2)
                            return;
                        else
                        {
                            OptionMgr.OptionSpeedSet = 2;
                            QualitySettings.vSyncCount  = OptionMgr.OptionSpeedSet;
                            break;
                        }
                }
            }
        }
    }
    /// <summary>
    /// Uses the same label rule as Init, driven by the caller's login state instead of
    /// OptionMgr.HiveLogIn.
    /// </summary>
    public void HiveLogTxt(bool logCheck)
    {
        if (logCheck)
            m_HiveLogTex.text = LocalizeArdor.GetUIString("OPTION_LOGOUT", "UI_ST");
        else
            m_HiveLogTex.text = LocalizeArdor.GetUIString("OPTION_LOGIN", "UI_ST");
    }
    private void GoToTown()
    {
        // Shows the loading overlay before asking the server to leave reward mode.
        UIStateMachine.StaticUIMachine.Loading.gameObject.SetActive(true);
        ZenriMex.ArdorServerCaller.Instance.C2S_ExitRewardMode(false);
    }
    /// <summary>
    /// Undoes SetOption: it rewinds the tweens so the next TweenPlay starts from the beginning,
    /// hides the window, removes the back path and hides the fade overlay.
    /// </summary>
    public void ExitFunc()
    {
        TweenEnable();
        HideWindow();
        UIStateMachine.StaticUIMachine.RemovePath(gameObject);
        UIStateMachine.StaticUIMachine.FadeEvent.gameObject.SetActive(false);
    }
    void TweenEnable()
    {
	    // GetComponentsInChildren without arguments skips inactive children, and the result is
	    // cached. Tweeners that were inactive or added after the first call are never reset or
	    // played.
	    if (null == m_tweener)
			m_tweener = GetComponentsInChildren <UITweener> ();

		for (byte cnt=0; cnt < m_tweener.Length; ++cnt)
            m_tweener[cnt].ResetToBeginning();
    }

    void TweenPlay()
    {
		if (null == m_tweener)
			m_tweener = GetComponentsInChildren <UITweener> ();

		for (byte cnt=0; cnt < m_tweener.Length; ++cnt)
            m_tweener[cnt].PlayForward();
    }
}
