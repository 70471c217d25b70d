/*
 * Connects the game to the C2SModule SDK and handles its results. Initialize registers
 * ResultDelegate as the common result callback and then passes one configuration Parameter to
 * Social.Initialize: staging off, server "kr", and one sub-Parameter per module, with the in-app
 * product id list. ResultDelegate switches on the Api value of each result it receives. Depending
 * on the result, it stores login identifiers in the static fields, drives the LoginInput and
 * friend UI, forwards receipts, nicknames and invite data to ArdorServerCaller, and shows popups.
 * The MAT event methods keep PlayerPrefs flags so that each tracking event stops being sent once
 * its flag is 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZenriMex;
using MiniJSON;
using C2SModule;
using C2SModule.GP;

public static class HiveModuleDelegate
{
    /// <summary>
    /// Set from the nickName of each FRIEND_LIST entry, so with several entries the last one is
    /// kept, although each one is sent to the server.
    /// </summary>
    public static string hiveID;							// 하이브 닉네임
	
    /// <summary>
    /// Filled from the "did" of a successful SNS_LOGIN result and later passed to SetLoginData.
    /// </summary>
    public static string did;								// Device identifier(플랫폼별 비지니스 키)
    /// <summary>
    /// Written by SNS_AUTH for every result type except "select", and used as the "vid" argument of
    /// the Sns.User request.
    /// </summary>
    public static string vid;								// C2S identify 필수
    /// <summary>
    /// Overwritten only when an SNS_AUTH result contains "uid", so a value from an earlier
    /// authentication can remain.
    /// </summary>
    public static string uid;								// did를 하이브 서버로 변환한 값
    /// <summary>
    /// Written together with vid in SNS_AUTH.
    /// </summary>
    public static string sessionToken;					// You need this value to request users’ useful data when you are using Hive server. (변경됨)
    /// <summary>
    /// currentVid and usedVid are set only by a "select" SNS_AUTH result, where both are parsed
    /// with ulong.Parse; a null or non-numeric value throws there.
    /// </summary>
    public static string currentVid;
    public static string usedVid;
	
    /// <summary>
    /// Set by SNS_LOGIN; the TERM_AGREE branch declares a local variable with the same name, so
    /// that branch never changes this field.
    /// </summary>
    public static bool isAuthorized;
    /// <summary>
    /// Holds the "autoLoginType" value that decides whether SNS_LOGIN starts an automatic login or
    /// only shows login buttons.
    /// </summary>
    public static string authType;
    /// <summary>
    /// Set from every successful PROMOTION_SHOW result that does not take the full-banner path; -14
    /// is the only value that sets bCpiBtnActive.
    /// </summary>
    public static int offerwallState;

    /// <summary>
    /// Written by PROMOTION_SHOW and read by SNS_LOGIN when it calls SetUiLabel, so it keeps its
    /// default false unless a PROMOTION_SHOW result arrived first.
    /// </summary>
    private static bool bCpiBtnActive;

    /// <summary>
    /// Becomes true only after Social.Initialize succeeds; nothing in this class resets it.
    /// </summary>
    private static bool m_bInitialized = false;
	
	static HiveModuleDelegate(){}
	/// <summary>
	/// Writes through Console.WriteLine, not Unity's Debug.Log; a null string is ignored.
	/// </summary>
	public static void Log(string str){
		if(str == null) return;
		string tempstr = "log : " + str;
		Console.WriteLine(tempstr);
		
	}
	
	/// <summary>
	/// A null error stands for success, so callers can pass a result's error unconditionally and
	/// nothing is printed when it is null.
	/// </summary>
	public static void Log(C2SModule.Error error){	
		if(error == null) return;
		
		string tempstr = "error log( " + error.code + " ) : " + error.message;
		Console.WriteLine(tempstr);
		
	}
	
	public static bool isSocialInitialized
	{
		get{
			return m_bInitialized;
		}
	}

    /// <summary>
    /// Returns true only when the SDK reports success; the result delegate is registered first so
    /// that results raised during or after initialization reach ResultDelegate.
    /// </summary>
    public static bool Initialize()
    {
        C2SModule.Social.SetCommonResultDelegate(ResultDelegate);

        C2SModule.Parameter dic = new C2SModule.Parameter();
        // Top-level options apply to the whole SDK; each module below gets its own nested
        // Parameter stored under its module key.
        dic["checkAgreement"] = true;
        dic["useStaging"] = false;
        dic["serverId"] = "kr";

        C2SModule.Parameter snsModuleInfo = new C2SModule.Parameter();
        snsModuleInfo["useStaging"] = false;
        dic["Sns"] = snsModuleInfo;

        C2SModule.Parameter inappModuleInfo = new C2SModule.Parameter();

		//HIVE에 등록된 key List를 확인 바랍니다.
		#region pidlist 99900 / 99901 pid list
        List<string> tempList = new List<string>();
        //   상용 pid_list 
        tempList.Add("com.ralratia.nh.android.google.global.normal.50crown");
        tempList.Add("com.ralratia.nh.android.google.global.normal.100crwon");
        tempList.Add("com.ralratia.nh.android.google.global.normal.150crown");
        tempList.Add("com.ralratia.nh.android.google.global.normal.250crown");
        tempList.Add("com.ralratia.nh.android.google.global.normal.500crown");
        tempList.Add("com.ralratia.nh.android.google.global.normal.1000crown");
        tempList.Add("com.ralratia.nh.android.google.global.normal.1500crown");
        tempList.Add("com.ralratia.nh.android.google.global.normal.2500crown");
        tempList.Add("com.ralratia.nh.android.google.global.normal.5000crown");
        tempList.Add("com.ralratia.nh.android.google.global.normal.launchingpack1");
        tempList.Add("com.ralratia.nh.android.google.global.normal.launchingpack2");
        tempList.Add("com.ralratia.nh.android.google.global.normal.specialpack1");
        tempList.Add("com.ralratia.nh.android.google.global.normal.specialpack2");
        tempList.Add("com.ralratia.nh.android.google.global.normal.specialpack3");
        tempList.Add("com.ralratia.nh.android.google.global.normal.30daypack0");
        tempList.Add("com.ralratia.nh.android.google.global.normal.total4050");
		tempList.Add("com.ralratia.nh.android.google.global.normal.goldpack");
		tempList.Add("com.ralratia.nh.android.google.global.normal.enhancepack");
        #endregion
        // These product ids are the ones the in-app module is configured with; INAPP_INFO later
        // reports prices per pid.
        inappModuleInfo["pidList"] = tempList;
        inappModuleInfo["useStaging"] = false;
        dic["Inapp"] = inappModuleInfo;

        C2SModule.Parameter pushModuleInfo = new C2SModule.Parameter();
        pushModuleInfo["useStaging"] = false;
        dic["Push"] = pushModuleInfo;

        C2SModule.Parameter promotionModuleInfo = new C2SModule.Parameter();
        promotionModuleInfo["useStaging"] = false;
        dic["Promotion"] = promotionModuleInfo;

        C2SModule.Error error = null;

        // In the Unity editor the || short-circuits, so Social.Initialize is never called, error
        // stays null, nothing is logged and the method returns false.
        if(Application.isEditor || (C2SModule.Social.Initialize(dic, ref error) != true))
        {
            // error 출력
            // 사업팀 측으로 서비스 스펙 문의
			// c2s 프리 페이즈 연동가이드 및 사용방법 문의
			if(error != null)
    		{
				Log(error);
    		}

			return false;

        }
		else
        {
			// Only this branch makes isSocialInitialized report true.
			m_bInitialized = true;

			return true;
		}
		
    }

    static bool CheckAgreement()
    {
        // True only when the device language is Korean.
        return (SystemLanguage.Korean == Application.systemLanguage) ? true : false;
    }

    //결과에 대해서 반드시 error 값을 체크해야 합니다
    static void ResultDelegate(Api api, Parameter arg, Error error)
    {
        // Every result is logged before dispatch: the api name, the arguments serialized as JSON,
        // and the error when there is one.
        Log("api => " + api.ToString());
        Log(MiniJSON.Json.Serialize(arg));
        Log(error);

        // Api values without a case here are only logged.
        switch(api)
        {
            case Api.PROMOTION_SHOW:
                {
                    if(null != error)
                    {
						return;
                    }

                    // The full-banner flag is one-shot: it is cleared before Promotion.Show
                    // requests a "notice" promotion, so a later PROMOTION_SHOW result takes the
                    // offerwall path below instead of opening another notice.
                    if(ZenriMexMgrComponent.instance.m_bFullBanner)
                    {
                        ZenriMexMgrComponent.instance.m_bFullBanner = false;
                        Parameter arg1 = new Parameter();
        				arg1["type"] = "notice";

        				Parameter addtionalInfo = new Parameter();
                        // PlayerPrefs.GetString returns an empty string when "server_id" was never
                        // saved; the extra info is sent as a JSON string, not as a nested
                        // Parameter.
                        addtionalInfo["server"] = PlayerPrefs.GetString("server_id");
        				addtionalInfo["character"] = "0";

        				arg1["addtionalInfo"] = MiniJSON.Json.Serialize(addtionalInfo);


        				Error error1;
        				if (!Promotion.Show(arg1, out error1))
        				{
        					Log(error1);
        				}
                        return;
                    }

                    GameObject loginInputObj = GameObject.Find("LoginInput");
                    LgoinInput loginMenuUI = (loginInputObj != null) ? loginInputObj.GetComponent<LgoinInput>() : null;
					// The unboxing requires that "offerwallState" is present and boxed as a long;
					// any other type or a missing key throws here.
					offerwallState = (int)(long)arg["offerwallState"];
					// bCpiBtnActive is set only while a LoginInput exists; the button is not shown
					// here, and its state reaches the UI through SetUiLabel in SNS_LOGIN. Any
					// other value hides the button at once.
					if(offerwallState == -14)
					{
						if (loginMenuUI != null)
							bCpiBtnActive = true;
					}
					else
					{
						if (loginMenuUI != null)
						{
							bCpiBtnActive = false;
							loginMenuUI.m_CpiBtn.gameObject.SetActive(false);
						}
					}
                }
                break;
            case Api.SNS_LOGIN:
                {
                    // Unlike the other branches, this one assumes a LoginInput object is in the
                    // scene and looks it up before checking the error.
                    LgoinInput loginMenuUI = GameObject.Find("LoginInput").GetComponent<LgoinInput>();
                    if(error != null)
                    {
                        return;
                    }

					// The (bool) cast requires "isAuthorized" to be present and boxed as a bool.
					isAuthorized = (bool)arg["isAuthorized"];
					did = arg["did"] as string;
				

                    // Auto-login is reset first and set again only by the "platform" and "guest"
                    // branches; later steps use it to decide where Play Games login and bundle
                    // download start.
                    loginMenuUI.m_bAutoLogin = false;

                    if(arg.ContainsKey("autoLoginType"))
                    {                        
                        authType = arg["autoLoginType"] as string;
                        
                        if(authType != null && authType.Equals("platform"))
                        {
                            // "platform" starts an automatic login with no parameters.
                            loginMenuUI.m_bAutoLogin = true;
                            Error retError;
                            if (!C2SModule.Sns.Login(null, out retError))
                            {
                                Log(retError);
                            }
                        }
                        else if(authType != null && authType.Equals("guest"))
                        {
                            // "guest" starts an automatic login with type "guest".
                            loginMenuUI.m_bAutoLogin = true;
                            Error retError;
                            Parameter inDic = new Parameter();
                            inDic["type"] = "guest";
                            if (!C2SModule.Sns.Login(inDic, out retError))
                            {
                                Log(retError);
                            }
                            
                        }
                        else if(authType != null && authType.Equals("authorized"))
						{
							// Outside InTown, the button choice is stored in flags for LoginInput
							// to apply later; in town, the button objects are toggled directly.
							// "authorized" shows only the Hive button.
							if (ZenriMexMgr.ModeID != ClientMode.InTown)
							{
								loginMenuUI.m_bShowHiveBtn = true;
								loginMenuUI.m_bShowGuestBtn = false;
							}
							else {
								loginMenuUI.m_HiveBtn.gameObject.SetActive(true);
								loginMenuUI.m_GuestBtn.gameObject.SetActive(false);
								loginMenuUI.m_TextBtn.gameObject.SetActive(false);
							}

						}
						else
                        {
							// Any other autoLoginType value, including null, shows both the Hive
							// and guest buttons.
							if (ZenriMexMgr.ModeID != ClientMode.InTown)
							{
								loginMenuUI.m_bShowHiveBtn = true;
								loginMenuUI.m_bShowGuestBtn = true;
							}
							else {
								loginMenuUI.m_HiveBtn.gameObject.SetActive(true);
								loginMenuUI.m_GuestBtn.gameObject.SetActive(true);
								loginMenuUI.m_TextBtn.gameObject.SetActive(false);
							}
						}

                    }
					
                    else		// type이 없는 경우. 3.0.6 버전에서는 type이 없을 경우 모두 로그아웃 한 상태이므로 로그인 버튼과 게스트 버튼을 보이도록 한다.
					{
						if (ZenriMexMgr.ModeID != ClientMode.InTown)
						{
							loginMenuUI.m_bShowHiveBtn = true;
							loginMenuUI.m_bShowGuestBtn = true;
						}
						else {
							loginMenuUI.m_HiveBtn.gameObject.SetActive(true);
							loginMenuUI.m_GuestBtn.gameObject.SetActive(true);
							loginMenuUI.m_TextBtn.gameObject.SetActive(false);
						}

                    }

                    // All login-result paths reach this point: the labels are refreshed with the
                    // current bCpiBtnActive, the trackers are enabled, and LoginInput is told that
                    // the SDK setup has finished.
                    loginMenuUI.SetUiLabel(true, bCpiBtnActive);
                    MATInitialize();
                    loginMenuUI.m_bHiveInitEnd = true;

                    // On Android or iPhone outside InTown, Play Games login and bundle download
                    // start here only when no auto-login was started; otherwise the SNS_AUTH
                    // branch starts them, so on each path they start from only one place.
                    if (ZenriMexMgr.ModeID != ClientMode.InTown)
                    {
                        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                        {
                            if (loginMenuUI.m_bAutoLogin == false)
                            {
                                GooglePlayManager.getInstance().firstLoginPGS();
								ZenriMexMgrComponent.instance.BundleDownload();
                            }
                        }
                    }
                }
                break;
            case Api.SNS_AUTH: // 변경됨
                {
                    // This branch works without a LoginInput in the scene; the UI steps below are
                    // skipped when it is absent.
                    GameObject loginInputObj = GameObject.Find("LoginInput");
                    LgoinInput loginMenuUI = null;
                    if (loginInputObj != null)
                    {
                        loginMenuUI = loginInputObj.GetComponent<LgoinInput>();
                    }
                    if(error != null)
                    {
                        return;
                    }

                    if (arg.ContainsKey("type"))
                    {
                        string loginType = arg["type"] as string;
                        // A "select" result carries two vids that are sent to the server as
                        // numbers; in that case vid, sessionToken and uid are not updated and keep
                        // earlier values.
                        if (loginType != null && loginType.Equals("select"))
                        {
                            currentVid = arg["currentVid"] as string;
                            usedVid = arg["usedVid"] as string;
                            ArdorServerCaller.Instance.C2S_UserBaseInfo(ulong.Parse(currentVid), ulong.Parse(usedVid));
                        }
                        else
                        {
                            vid = arg["vid"] as string;
                            sessionToken = arg["sessionToken"] as string;
                            if (arg.ContainsKey("uid"))
                            {
                                uid = arg["uid"] as string;
                            }
                        }
                    }
                    else
                    {
                        // A result without "type" is handled the same way as a non-select type.
                        vid = arg["vid"] as string;
                        sessionToken = arg["sessionToken"] as string;
                        if (arg.ContainsKey("uid"))
                        {
                            uid = arg["uid"] as string;
                        }
                    }
					Log("load cash data");



                    // 하이브에서 게스트 타입 로그인일 경우를 체크.
                    bool bIsGuest = false;
                    // Only type "guest" counts as a guest, so "select", other types and a missing
                    // type all count as a Hive login.
                    if (arg.ContainsKey("type")) 
                    {
                        string type = arg["type"] as string;
                        if(type != null && type.Equals("guest"))
                        {
                            bIsGuest = true;
                        }
                    }

                    OptionMgr.HiveLogIn = (!bIsGuest) ? true : false;

                    if(loginMenuUI != null)
					{
						// After authentication the login buttons are hidden and the text button is
						// shown; the ids passed on may be null or from an earlier login in the
						// "select" case.
						loginMenuUI.m_HiveBtn.gameObject.SetActive(false);
						loginMenuUI.m_GuestBtn.gameObject.SetActive(false);
						loginMenuUI.m_TextBtn.gameObject.SetActive(true);

                        loginMenuUI.SetLoginData(vid, uid, did, sessionToken, bIsGuest);
						// The touch-to-start prompt is shown only if the download has already
						// finished.
						if (loginMenuUI.m_bDowndloadEnd)
						{
							loginMenuUI.SetProcessText(true);
							loginMenuUI.SetProcessText(LocalizeArdor.GetUIString("LOGIN_SCREEN_TOUCH", "UI_ST_LOGIN"));
						}

						// This is the counterpart of the check at the end of SNS_LOGIN: here the
						// Play Games login and bundle download run only for auto-logins.
						if (ZenriMexMgr.ModeID != ClientMode.InTown)
						{
							if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
							{
								if (loginMenuUI.m_bAutoLogin == true)
								{
									GooglePlayManager.getInstance().firstLoginPGS();
									ZenriMexMgrComponent.instance.BundleDownload();
								}
							}
						}

					}

					// For a non-guest login in town, the server is told to register the Hive user
					// and then to log out, and the SDK is asked for user data for the current vid,
					// in that order.
					if(!bIsGuest && ZenriMexMgr.ModeID == ClientMode.InTown)
                    {
						ZenriMex.ArdorServerCaller.Instance.C2S_RegHIveUser();
						ZenriMex.ArdorServerCaller.Instance.C2S_HiveLogout();
                        Parameter arg1 = new Parameter();
                        arg1["vid"] = vid;
						Error error1;
                        if (!C2SModule.Sns.User(arg1, out error1))
                        {
                            Log(error1);
                        }
                        
                    }
                    

					// Called after every SNS_AUTH result that reaches this point; the method's own
					// PlayerPrefs flag limits how often the event is sent.
					MATEventAccountCreate();

                }
                break;
            // Share results need nothing beyond the logging at the top.
            case Api.SNS_SHARE:
                {
                    if (error != null)
                    {
                        return;
                    }
                } break;
            case Api.INAPP_INFO:
                {

                    // There is no error check here. Each "list" entry must be a Dictionary<string,
                    // object>, or the foreach cast throws.
                    if(arg.ContainsKey("list"))
                    {
                        List<object> listGoods = arg["list"] as List<object>;
                        foreach( Dictionary<string, object> item in listGoods )
                        {
                            VCInfo vc = new VCInfo();
                            vc.m_PID = item["pid"] as string;
                            vc.m_formattedString = item["formattedString"] as string;
                            vc.m_LocalizedTitle = item["localizedTitle"] as string;
                            vc.m_LocalizedDesc = item["localizedDescription"] as string;
                            vc.m_CurrencyCode = item["currencyCode"] as string;
                            // Convert.ToInt64 accepts the micros as a long, a double or a numeric
                            // string.
                            vc.m_AmountMicros = Convert.ToInt64(item["amountMicros"]);
                            // Micros are millionths of the price, so 1,500,000 gives 1.5; because
                            // the product is a float, very large amounts lose precision.
                            vc.m_Price = vc.m_AmountMicros * 0.000001f;
                            VCMgr.Instance.SetVCInfo(vc);

                        }
                    }
                        
                }
                break;
            case Api.INAPP_PURCHASE:
                {
                    // Any purchase error is shown as a cancel popup, and only when a UI state
                    // machine exists; the receipt is not processed.
                    if(null != error)
                    {
						#region PURCHACHE CANCEL
						if (null != UIStateMachine.StaticUIMachine)
                        {
                            CommonPopUp.PopupSet tempPopup = new CommonPopUp.PopupSet();
                            tempPopup.TitleText = LocalizeArdor.GetUIString("INAPP_PURCHASE_CANCEL", "UI_ST");
                            tempPopup.LeftText = LocalizeArdor.GetUIString("BUTTON_OK", "UI_ST");
												

							UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(tempPopup, LocalizeArdor.GetUIString("INAPP_PURCHASE_CANCEL_INFO", "UI_ST"));
                        }
						#endregion
                        return;
                    }

                    // The receipt must be present, because a missing or non-dictionary value
                    // leaves receipt null and the indexer throws. The receipt string is sent first
                    // and the signature second, in two separate requests.
                    Dictionary<string, object> receipt = arg["receipt"] as Dictionary<string, object>;
                    string googleReceipt = (string)receipt["GOOGLEPLAY_RECEIPT"];
                    string googleSignature = (string)receipt["GOOGLEPLAY_SIGNATURE"];
                    ArdorServerCaller.Instance.C2S_IABVerifyReq1(googleReceipt);
                    ArdorServerCaller.Instance.C2S_IABVerifyReq2(googleSignature);
                }
                break;
            case Api.INAPP_RESTORE:
                {
                    // Restore uses the same receipt path as purchase, but an error returns
                    // silently without a popup.
                    if( null != error )
					{
						return;
                    }

                    string googleReceipt = "";
                    string googleSignature = "";

                    Dictionary<string, object> receipt = arg["receipt"] as Dictionary<string, object>;
                    googleReceipt = (string)receipt["GOOGLEPLAY_RECEIPT"];
                    googleSignature = (string)receipt["GOOGLEPLAY_SIGNATURE"];

                    ArdorServerCaller.Instance.C2S_IABVerifyReq1(googleReceipt);
                    ArdorServerCaller.Instance.C2S_IABVerifyReq2(googleSignature);
                }
                break;
            case Api.INAPP_PURCHASE_SUCCESS:
                {
                    // Shown without checking the error, whenever a UI state machine exists.
                    if (null != UIStateMachine.StaticUIMachine)
                    {
                        CommonPopUp.PopupSet tempPopup = new CommonPopUp.PopupSet();
                        tempPopup.TitleText = LocalizeArdor.GetUIString("INAPP_PURCHASE_SUCCESS", "UI_ST");
                        tempPopup.LeftText = LocalizeArdor.GetUIString("BUTTON_OK", "UI_ST");
                        
						UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(tempPopup, LocalizeArdor.GetUIString("INAPP_PURCHASE_SUCCESS_INFO", "UI_ST"));
                    }

                }
                break;
            case Api.FRIEND_LIST:
                {
                    // There is no error check here. Every entry's nickName is both stored and sent
                    // to the server.
                    if(arg.ContainsKey("list"))
                    {
                        List<object> sList = arg["list"] as List<object>;
                        foreach(Dictionary<string, object> item in sList)
                        {

                            hiveID = item["nickName"] as string;
							ArdorServerCaller.Instance.C2S_SetHiveNickname(hiveID);
							Log("C2S_SetHiveNickname + " + hiveID);
                        }
                    }
                    // 설문조사나 기타 action에서 facebook 스코프 ID를 받아오고자 할 경우 타입은 facebook으로 닉네임 검색을 하며
                    // 해당 콜백에서 서비스타입이 페이스북이며 facebook id가 파라미터로 들어올 경우 문의 버튼을 활성화 해준다.
                    if( arg.ContainsKey("service") )
                    {
                        // string.Compare returns nonzero for a null service, so only an exact
                        // "facebook" match continues. The first uid received is stored and
                        // registered; once one is stored, the invite dialog opens instead.
                        string serviceType = arg["service"] as string;
                        if( string.Compare(serviceType, "facebook") == 0 )
                        {
                            if( arg.ContainsKey("uid") )
                            {
                                if( string.IsNullOrEmpty( ZenriMexMgr.MyUser.friendlist.MyFacebookAppScopeId ) )
                                {
                                    ZenriMexMgr.MyUser.friendlist.MyFacebookAppScopeId = arg["uid"] as string;
                                    ArdorServerCaller.Instance.C2S_RegFacebookID( ZenriMexMgr.MyUser.friendlist.MyFacebookAppScopeId );
                                }
                                else
                                {
                                    ZenriMexMgr.MyUser.friendlist.FaceBookInviteDialog();
                                }
                            }
                        }
                    }
                }
                break;
            case Api.FRIEND_INVITE:
                {
                    // Each "other" entry becomes a HiveInvite, and only the keys present are
                    // copied. The invite tab is then refreshed, but only if the top UI container
                    // is the friend screen on its INVITE tab.
                    if(arg.ContainsKey("other"))
                    {
                        List<object> sOther = arg["other"] as List<object>;
                        ZenriMex.User myUser = ZenriMexMgr.MyUser;
                        foreach(Dictionary<string, object> item in sOther)
                        {
                            ZenriMex.FriendList.HiveInvite temp = new ZenriMex.FriendList.HiveInvite();
                            if(item.ContainsKey("uid"))
                                temp.uid = item["uid"] as string;
                            if(item.ContainsKey("vid"))
                                temp.vid = item["vid"] as string;
                            if(item.ContainsKey("nickName"))
                                temp.nickName = item["nickName"] as string;
                            if(item.ContainsKey("alias"))
                                temp.alias = item["alias"] as string;
                            if(item.ContainsKey("profileImageURL"))
                                temp.url = item["profileImageURL"] as string;

                            myUser.friendlist.HiveInviteAdd(temp);
                        }

                        if(UIStateMachine.StackPeek() != null)
						{
							Container_Friend UI = UIStateMachine.StackPeek().GetComponent<Container_Friend>();
                        if(UI!=null)
                        {
							if(UI.m_eTap==Container_Friend.eFriendTap.INVITE)
                        	{
                            	UI.InviteFriend.FriendInviteUpdate();
                        	}
                        }
						}
                    }
                    if( arg.ContainsKey("service") )
                    {
                        string serviceType = arg["service"] as string;
                        if( string.Compare(serviceType, "facebook") == 0 )
                        {
                            if( arg.ContainsKey("receivedInvite") )
                            {
								// senderFacebookId ends up as the "to" id of the last item that
								// has one, and receiverFacebookIds collects "from" ids into a
								// comma-separated list, skipping any id already contained in it;
								// for example, from ids "a", "b", "a" give "a,b".
								string senderFacebookId = string.Empty;
                                string receiverFacebookIds = string.Empty;
                                
								//아래는 "to"와 from에 두개의 리스트가 있는 케이스를 대비하여 추가해둔 로직입니다. 일단은 to리스트만 사용하고 있습니다.
                                List<object> sReceivedInvite = arg["receivedInvite"] as List<object>;
                                foreach( Dictionary<string, object> item in sReceivedInvite )
                                {
                                    Dictionary<string, object> to = null;
                                    Dictionary<string, object> from = null;

                                    if( item.ContainsKey("to") )
                                    {
                                        to = item["to"] as Dictionary<string, object>;
                                    }
                                    if( item.ContainsKey("from") )
                                    {
                                        from = item["from"] as Dictionary<string, object>;
                                    }
                                    if( null!=to && to.ContainsKey( "id" ) )
                                    {
                                        senderFacebookId = to["id"] as string;
                                    }
                                    if( null!=from && from.ContainsKey( "id" ) )
                                    {
                                        string tempId = from["id"] as string;
                                        if( false == receiverFacebookIds.Contains(tempId) )
                                        {
                                            if( string.IsNullOrEmpty(receiverFacebookIds) )
                                            {
                                                receiverFacebookIds = tempId;
                                            }
                                            else
                                            {
                                                receiverFacebookIds = receiverFacebookIds + "," + tempId;
                                            }
                                        }
                                    }
                                }

                                if( false == string.IsNullOrEmpty(senderFacebookId) && false == string.IsNullOrEmpty(receiverFacebookIds) )
                                {
									// The key hashes the user OID (0 when there is no user) with
									// both id strings. GetInt returns 0 for a missing key, so the
									// server call is made once for each combination, and the
									// stored 1 blocks repeats on this device.
									var userOID = (ZenriMexMgr.MyUser == null) ? 0UL : ZenriMexMgr.MyUser.UserOID;
									var invitedKey = CommFunc.MakeHashCode(userOID, senderFacebookId, receiverFacebookIds).ToString();
                                    var inited = PlayerPrefs.GetInt(invitedKey);
                                    
                                    if( 0 == inited )
                                    {
                                        ArdorServerCaller.Instance.C2S_InvitedFBFriends( senderFacebookId, receiverFacebookIds );
                                        PlayerPrefs.SetInt(invitedKey, 1);
                                    }

                                }
                            }
                        }
                    }
                }
                break;
            case Api.FRIEND_INVITE_SEND:
                {
					// The popup is prepared up front, and every path below shows it, with either a
					// cancel or a success message.
					CommonPopUp.PopupSet tempPopup = new CommonPopUp.PopupSet();

                    tempPopup.TitleText = LocalizeArdor.GetUIString("FRIEND_INVITE", "UI_ST");
                    tempPopup.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST");

                    if (null != error)
					{
						UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(tempPopup, LocalizeArdor.GetUIString("FRIEND_INVITE_CANCEL", "UI_ST"));
						return;
                    }
                    // A "vid" result means an in-SDK invite, so the server is notified and the
                    // friend invite tab is refreshed if it is open.
                    if( arg.ContainsKey("vid") )
                    {
                        ArdorServerCaller.Instance.C2S_SNSInviteFriend();
						UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(tempPopup, LocalizeArdor.GetUIString("FRIEND_INVITE_SUCCESS", "UI_ST"));

						Container_Friend UI = UIStateMachine.StackPeek().GetComponent<Container_Friend>();
						if(UI!=null)
						{
							if(UI.m_eTap==Container_Friend.eFriendTap.INVITE)
							{
								UI.InviteFriend.FriendInviteUpdate();
							}
						}
					}
                    else if( arg.ContainsKey("facebookId") )
                    {
                        List<object> tempList = arg["facebookId"] as List<object>;
                        // The scope ids are saved only when at least one was returned; an empty
                        // list is shown as cancelled.
                        if( tempList.Count > 0 )
                        {
                            // 페이스북 초대 중복 처리를 위해 스코프 아이디를 저장해둔다.
                            cPersistData.Instance.SetFacebookInviteList( tempList );
                            UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(tempPopup, LocalizeArdor.GetUIString("FRIEND_INVITE_SUCCESS", "UI_ST"));

							
                        }
                        else
                        {
                            UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(tempPopup, LocalizeArdor.GetUIString("FRIEND_INVITE_CANCEL", "UI_ST"));
                        }
                    }
                    else
                    {
						UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(tempPopup, LocalizeArdor.GetUIString("FRIEND_INVITE_CANCEL", "UI_ST"));
                    }
                }
                break;
                case Api.TERM_AGREE:
                {
                    if(arg.ContainsKey("isAuthorized"))
                    {
                        // Convert.ToBoolean accepts a boxed bool or a "true"/"false" string; this
                        // local value shadows the static isAuthorized field.
                        bool isAuthorized = System.Convert.ToBoolean(arg["isAuthorized"]);
                        if(isAuthorized)
                        {
							// 페이스북 스코프 id 받아오기
							Parameter dic = new Parameter();
							dic["service"] = "facebook";
							dic["type"] = "receivedInvite";
							Error error1;
							if (!C2SModule.Sns.Friends(dic, out error1))
							{
								Log(error1);
							}

                        }
                    }

                }
                break;
        }
    }

	/// <summary>
	/// Called from SNS_LOGIN on each successful login result; it switches on the three tracker keys
	/// set below.
	/// </summary>
	private static void MATInitialize()
    {
		Parameter inDic = new Parameter();
		inDic["MAT"] = true;
		inDic["Adjust"] = true;
		inDic["Partytrack"] = true;
		Error e;
		if (!Tracker.SetEnable(inDic, out e)) 
        {
		}

	}

    /// <summary>
    /// PlayerPrefs.GetInt returns 0 for an unset key, so the event is sent until a send succeeds;
    /// the flag is written only when SendEvent returns true, so a failed send is tried again on the
    /// next call.
    /// </summary>
    public static void MATEventLevel15()
    {
		int state = PlayerPrefs.GetInt("MAT_LV");
		if(state == 1)
		{
			return;
		}
		Parameter inDic = new Parameter();
        inDic["event"] = "Level 15";
        Error e;
        if (!Tracker.SendEvent(inDic, out e)) 
        {

        }else{
			PlayerPrefs.SetInt("MAT_LV", 1);
		}
    }

    /// <summary>
    /// Same once-only pattern as the level event, keyed by "MAT_ACCOUNT", so repeated SNS_AUTH
    /// results send it until one send succeeds.
    /// </summary>
    public static void MATEventAccountCreate()
    {
		int state = PlayerPrefs.GetInt("MAT_ACCOUNT");
		if(state == 1)
		{
			return;
		}
        Parameter inDic = new Parameter();
        inDic["event"] = "Account Created";
        Error e;
        if (!Tracker.SendEvent(inDic, out e)) 
        {

        }else{
			PlayerPrefs.SetInt("MAT_ACCOUNT", 1);
		}
    }

	/// <summary>
	/// Here the flag is written before sending, so after the first call the event is never
	/// attempted again, whether or not SendEvent succeeds.
	/// </summary>
	public static void MATEventAct3Clear()
	{
		int state = PlayerPrefs.GetInt("MAT_ACTCLEAR");
		if(state == 1)
		{
			return;
		}
		PlayerPrefs.SetInt("MAT_ACTCLEAR", 1);
		Parameter inDic = new Parameter();
		inDic["event"] = "TutorialComplete";
		Error e;
		if (!Tracker.SendEvent(inDic, out e)) 
		{

		}else{
			PlayerPrefs.SetInt("MAT_ACTCLEAR", 1);
		}
	}
}
