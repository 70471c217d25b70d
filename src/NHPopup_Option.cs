/*
 * Drives the options popup: tab selection, sound, vibration and help toggles, graphics quality and
 * vsync choices, push notification consent, language choice, and account login or logout. Awake
 * wires every toggle and button once so each change writes straight into OptionMgr. ShowWindow
 * then pushes the stored OptionMgr values back into the widgets, with dontShowSimpleMessage muting
 * the first notification event those assignments cause. A language change is only staged while the
 * popup is open and is applied in OnCancel after a Yes/No confirmation. The login coroutines chain
 * NHHiveAPI callbacks and server requests, polling local flags to wait for each asynchronous
 * result.
 */
using ZenriMex;
using System.Collections;
using UnityEngine;

public class NHPopup_Option : NHGUIPopup<NHPopup_Option>
{
	[NHInspectorDecoratorAttribute(true, "Popup Options")]
	public bool	__sep__;

	[NHInspectorDecoratorAttribute(true, "Common", separatorColor = "green", separatorType = NHIDSeparatorType.ShadowLabel)]
	public bool __sub_sep_0__;
	/// <summary>
	/// Filled lazily on the first effect-toggle change, from a UIPlaySound on that toggle, and
	/// played only when effects are switched on.
	/// </summary>
	UIPlaySound effectSound;
	/// <summary>
	/// Tab toggles whose array index is the tab index stored in lastTabIndex and is expected to
	/// line up with objTabContents.
	/// </summary>
	public UIToggle[] uiToggles;
	public GameObject[] objTabContents;
	public UIButton uiButtonPrivacy;
	public UIGrid uiGridButtons;
	public UILabel uiLabelRegion;

	[NHInspectorDecoratorAttribute(true, "Game Info", separatorColor = "green", separatorType = NHIDSeparatorType.ShadowLabel)]
	public bool __sub_sep_1__;
	public UILabel uiLabelHiveLog;
	public UILabel uiLabelGameVer;
	public UILabel uiLabelGameAbout;
	public UILabel uiLabelCSCodeName;
	public UILabel uiLabelCSCode;
	public UIButton uiButtonLanguagePrev;
	public UIButton uiButtonLanguageNext;
	public UILabel uiLabelCurrentLanguage;

	[NHInspectorDecoratorAttribute(true, "Game Settings", separatorColor = "green", separatorType = NHIDSeparatorType.ShadowLabel)]
	public bool __sub_sep_2__;
	public UIToggle uiToggleBGM;
	public UIToggle uiToggleEffect;
	public UIToggle uiToggleVibration;
	public UIToggle uiToggleHelpMsg;
	public GameObject uiGoVibration;
	public UIGrid uiGridGameSet;

	[NHInspectorDecoratorAttribute(true, "Graphics Settings", separatorColor = "green", separatorType = NHIDSeparatorType.ShadowLabel)]
	public bool __sub_sep_3__;
	/// <summary>
	/// Indexed by OptionMgr.OptionGraphicSet and by the loop in Awake, so at least three entries
	/// are needed; uiTogglesVSyncCount is likewise indexed by OptionSpeedSet.
	/// </summary>
	public UIToggle[] uiTogglesQuailty;
	public UIToggle[] uiTogglesVSyncCount;

	[NHInspectorDecoratorAttribute(true, "Notification Settings", separatorColor = "green", separatorType = NHIDSeparatorType.ShadowLabel)]
	public bool __sub_sep_4__;
	public UIGrid uiGridNotification;
	/// <summary>
	/// Ordered by NotificationUI: All, Game, Notice, Night. ShowWindow also reaches Night by the
	/// literal index 3.
	/// </summary>
	public UIToggle[] uiTogglesNotification;
	public GameObject goNightNotification;

	// Popup Options
	/////////////////////////////////
	/// <summary>
	/// 팝업창이 출력될 때 보여질 메뉴입니다.
	/// </summary>
	internal enum OptionType
	{
		Info,                   // 안내
		Settings,               // 설정
		Graphics,               // 그래픽
		Notification,           // 푸쉬알림
	}
	/// <summary>
	/// 토글 on/off에 대한 상태값입니다.
	/// </summary>
    internal enum OnOff
    {
        On,
        Off,
        Count,
    }
	/// <summary>
	/// 3가지 상태의 토글을 Direction을 이용해서 만든 상태표현용입니다.
	/// </summary>
    internal enum TripleState
    {
        Top,
        Mid,
        Btm,
        Count,
    }
	/// <summary>
	/// 푸쉬관련 토글을 저장, 읽어들일 때 사용하는 인덱스에 대한 enum입니다.
	/// </summary>
	internal enum NotificationUI
	{
		All,
		Game,
		Notice,
		Night,
		Count,
	};
	#region member regions
	/// <summary>마지막 메뉴의 인덱스를 저장해두는 변수입니다.</summary>
	int	lastTabIndex
	{
		// Stored in player prefs, so the last tab survives across sessions and defaults to 0 the
		// first time; ShowWindow reads it back to reselect that tab.
		get
		{
			return NHPlayerPrefsHelper.GetInt("NHPopup_Option_LastTabIndex", 0);
		}
		set
		{
			NHPlayerPrefsHelper.SetInt("NHPopup_Option_LastTabIndex", value);
		}
	}
	/// <summary>인덱스를 enum 타입으로 활용할 수 있는 Getter 변수입니다.</summary>
	OptionType lastTabType
	{
		get
		{
			return (OptionType)lastTabIndex;
		}
	}
	/// <summary>
	/// 사용 가능한 언어 이름들의 목록입니다.
	/// </summary>
	string[] __languageNames = null;
    string[] languageNames
	{
		get
		{
			// Loaded from GameConfig once and cached; the prev/next handlers wrap over this
			// array's length.
			if (__languageNames == null)
			{
				__languageNames = GameConfig.GetData(eGameConfig.LANGUAGE_NAME);
			}
			return __languageNames;
		}
	}
	/// <summary>
	/// 매번 다른 언어로 바꾸지 않기 위해 현재 Index를 저장해둡니다.
	/// </summary>
    int currentLanguageIndex = 0;
	/// <summary>
	/// 창이 열리는 시점의 언어와 다르다면 창을 닫을 때 알림 메시지를 출력하기 위해 저장해둡니다.
	/// </summary>
    int baseLanguageIndex = 0;
	#endregion member regions

	
	/// <summary>
	/// 옵션창의 초기화는 미리 수행할 수 있는 것들을 Awake로 넣어뒀습니다.
	/// 나머지 세부옵션의 설정은 창이 Show될 때 수행합니다.
	/// </summary>
	protected void  Awake()
	{
		// Runs the base popup setup before any handlers are attached.
		base.Awake();

		// 2021.03.24 개인정보처리방침 url 링크 삭제로 인하여 구현되어 있던 버튼 비노출
		if (uiButtonPrivacy != null)
		{
			uiButtonPrivacy.gameObject.SetActive(false);
		}
		// 언어 선택의 prev 버튼을 누르면 실행됩니다.
		NHCommonUtils.SetEventHandler(uiButtonLanguagePrev.onClick, () =>
		{
			// Moves back one language with wrap-around. With three names and index 0, prev gives
			// 2. Only the label changes here, because UpdateCurrentLanguageLabel is called without
			// changeLanguage.
			currentLanguageIndex--;
			if (currentLanguageIndex < 0)
			{
				currentLanguageIndex = languageNames.Length - 1;
			}
			UpdateCurrentLanguageLabel();
		});

		// 언어 선택의 next 버튼을 누르면 실행됩니다.
		NHCommonUtils.SetEventHandler(uiButtonLanguageNext.onClick, () =>
		{
			currentLanguageIndex++;
			if (currentLanguageIndex >= languageNames.Length)
			{
				currentLanguageIndex = 0;
			}
			UpdateCurrentLanguageLabel();
		});

		// Each tab toggle gets its own handler with its index bound as an argument, so the closure
		// does not share the loop variable.
		for (int i = 0; i < uiToggles.Length; ++i)
		{
			NHCommonUtils.AddEventHandlerWithArgumentsEx<int>(uiToggles[i].onChange, i)(idx =>
			{
				// Toggles in a group also fire onChange when they switch off, so only the one
				// turning on records its index.
				if (uiToggles[idx].value)
				{
					lastTabIndex = idx;
				}
			});
		}
		NHCommonUtils.SetEventHandler(uiToggleBGM.onChange, () =>
		{
			// The comparison skips work when ShowWindow assigns the value OptionMgr already holds,
			// so BGMPlayer is only told about real changes.
			if (OptionMgr.OptionBGM != uiToggleBGM.value)
			{
				OptionMgr.OptionBGM = uiToggleBGM.value;
				BGMPlayer.instance.SetOn(uiToggleBGM.value);
			}
		});
		NHCommonUtils.SetEventHandler(uiToggleEffect.onChange, () =>
		{
			if (effectSound == null)
			{
				effectSound = uiToggleEffect.GetComponent<UIPlaySound>();
			}
			if (OptionMgr.OptionEffect != uiToggleEffect.value)
			{
				OptionMgr.OptionEffect = uiToggleEffect.value;

				if (uiToggleEffect.value)
					effectSound.Play();
			}
		});
		NHCommonUtils.SetEventHandler(uiToggleVibration.onChange, () =>
		{
			// Turning vibration on gives one Handheld.Vibrate as feedback; turning it off does
			// nothing extra.
			if (OptionMgr.OptionVibrator != uiToggleVibration.value)
			{
				OptionMgr.OptionVibrator = uiToggleVibration.value;

				// 설정이 끈 상태에서 체크박스를 누르면 진동을 1회 울려줍니다.
				if (uiToggleVibration.value)
					Handheld.Vibrate();
			}
		});
		NHCommonUtils.SetEventHandler(uiToggleHelpMsg.onChange, () =>
		{
			if (OptionMgr.OptionHelp != uiToggleHelpMsg.value)
			{
				OptionMgr.OptionHelp = uiToggleHelpMsg.value;
			}
		});

		// Quality and vsync each use three toggles (TripleState.Count), and the toggle index
		// itself is the stored setting value.
		for (int i = 0; i < (int)TripleState.Count; ++i)
		{
			NHCommonUtils.AddEventHandlerWithArgumentsEx(uiTogglesQuailty[i].onChange, i)(idx =>
			{
				// Only the toggle switching on writes the value, so the one switching off in the
				// same change cannot overwrite it.
				if (uiTogglesQuailty[idx].value == true && OptionMgr.OptionGraphicSet != idx)
				{
					OptionMgr.OptionGraphicSet = idx;
				}
			});
			NHCommonUtils.AddEventHandlerWithArgumentsEx(uiTogglesVSyncCount[i].onChange, i)(idx =>
			{
				if (uiTogglesVSyncCount[idx].value == true && OptionMgr.OptionSpeedSet != idx)
				{
					OptionMgr.OptionSpeedSet = idx;
				}
			});
		}

		// Initial values are assigned before the handlers below are attached, so they trigger no
		// message and no Push.Description call.
		uiTogglesNotification[(int)NotificationUI.All].value		= OptionMgr.OptionPush;
		uiTogglesNotification[(int)NotificationUI.Game].value		= OptionMgr.OptionPushGame;
		uiTogglesNotification[(int)NotificationUI.Notice].value		= OptionMgr.OptionPushNotice;
		uiTogglesNotification[(int)NotificationUI.Night].value		= OptionMgr.OptionPushNight;

		// One handler per notification row, with the row's enum bound as its argument. All rows
		// funnel into the shared save and message block after the switch.
		for (NotificationUI notiType = NotificationUI.All; notiType < NotificationUI.Count; ++notiType)
			NHCommonUtils.SetEventHandlerWithArgumentsEx(uiTogglesNotification[(int)notiType].onChange, notiType)(type =>
			{
				bool needToSaveOnServer = false;
				bool needToShowMessage	= false;	// 동의 or 거부 여부에 대한 메시지를 출력함
				bool isNightChange		= false;	// 야간 체크 여부

				int index = (int)type;
				switch (type)
				{
				case NotificationUI.All:
					bool isOnToggle			= uiTogglesNotification[index].value;
					if (OptionMgr.OptionPush != isOnToggle)
					{
						OptionMgr.OptionPush 		= isOnToggle;
						OptionMgr.OptionPushGame 	= isOnToggle;
						OptionMgr.OptionPushNotice	= isOnToggle;
						// Changing All sets Game and Notice to the same value and always clears
						// Night. The toggles are updated one frame later by
						// ChangeToggleNotificationAll, and the running copy is stopped first so
						// only the latest state is applied.
						OptionMgr.OptionPushNight	= false;

						StopCoroutine(nameof(ChangeToggleNotificationAll));
						StartCoroutine(nameof(ChangeToggleNotificationAll), isOnToggle);

						needToSaveOnServer	= true;
						needToShowMessage	= isOnToggle;
						isNightChange		= false;
					}
					break;
				case NotificationUI.Game:
					// Game changes only the local option; needToSaveOnServer stays false, so no
					// message is shown and nothing is sent.
					OptionMgr.OptionPushGame 	= uiTogglesNotification[index].value;
					break;
				case NotificationUI.Notice:
					if (OptionMgr.OptionPushNotice != uiTogglesNotification[index].value)
					{
						OptionMgr.OptionPushNotice 	= uiTogglesNotification[index].value;

						// Two single-frame waits: first Night is cleared when Notice turns off,
						// then on the next frame the Night row is dimmed or restored to match
						// Notice.
						this.MonoAction().WaitForSingleFrame().DoAction(() =>
						{
							//공지사항 비활성시
							if (!OptionMgr.OptionPushNotice)
								uiTogglesNotification[(int)NotificationUI.Night].Set(false, true);

						}).WaitForSingleFrame().DoAction(() =>
						{
							EnableNightNotificationUI(OptionMgr.OptionPushNotice);
						}).Done();

						needToSaveOnServer	= true;
						needToShowMessage	= OptionMgr.OptionPushNotice;
						isNightChange		= false;
					}
					break;
				case NotificationUI.Night:
					if (OptionMgr.OptionPushNight != uiTogglesNotification[index].value)
					{
						OptionMgr.OptionPushNight 	= uiTogglesNotification[index].value;

						needToSaveOnServer	= true;
						needToShowMessage	= OptionMgr.OptionPushNight;
						isNightChange		= true;
					}
					break;
				}
				// Only All, Notice and Night changes reach this point. A message is shown only in
				// Korean, with today's date formatted yyyy.MM.dd and an extra word for night
				// changes; the push state is sent whatever the language.
				if (needToSaveOnServer)
				{
					// Set by ShowWindow so that refreshing the toggles neither pops a message nor
					// resends the push state.
					if (!dontShowSimpleMessage)
					{
						if (NHCommonUtils.LanguageSelectionType == eLanguage.KO)
						{
							if (needToShowMessage)
							{
								NHGUIPopup<NHPopup_SimpleMessage>.Show(NHCommonUtils.Fmt("[게임사] {0} {1}알림 수신에 동의하셨습니다."
									, System.DateTime.Now.ToString("yyyy.MM.dd")
									, isNightChange ? "야간 " : string.Empty), 2f);
							}
							else
							{
								NHGUIPopup<NHPopup_SimpleMessage>.Show(NHCommonUtils.Fmt("[게임사] {0} {1}알림 수신에 거부하셨습니다."
									, System.DateTime.Now.ToString("yyyy.MM.dd")
									, isNightChange ? "야간 " : string.Empty), 2f);
							}
						}
						bool OptionPush = OptionMgr.OptionPush;
						bool OptionPushPush = OptionMgr.OptionPush;
						NHHiveAPI.Push.Description(OptionMgr.OptionPush, true, true, OptionPush, OptionPushPush, OptionMgr.OptionPushNotice, OptionMgr.OptionPushNight);
					}
				}
				// Cleared after every notification event, including unchanged ones, so only the
				// single next event after ShowWindow is muted.
				dontShowSimpleMessage = false;
			});

		// Quality settings are applied once when the popup wakes and again each time it closes
		// through OnCancel.
		OptionMgr.UpdateQualitySettings(true);
	}
	/// <summary>
	/// Consumed and reset inside the notification handler.
	/// </summary>
	bool dontShowSimpleMessage = false;
	void EnableNightNotificationUI(bool enable)
	{
		// Greys out the Night row: a UIWidget alpha of 0.5 instead of 1, and its UIToggle
		// component disabled so it stops reacting. Missing components are skipped.
		if (goNightNotification == null) return;

		var widget = goNightNotification.GetComponent<UIWidget>();
		if (widget != null)
		{
			//NGUI alpha 설정으로 UI를 비활성화 합니다.
			widget.alpha	= enable ? 1f : 0.5f;
		}
		var toggle = goNightNotification.GetComponentInChildren<UIToggle>();
		if (toggle != null)
		{
			toggle.enabled	= enable;
		}
	}
	IEnumerator ChangeToggleNotificationAll(bool state)
	{
		// Waits one frame before setting the child toggles, then one more frame before changing
		// the Night row's look, so the toggle updates settle first.
		yield return null;

		uiTogglesNotification[(int)NotificationUI.Game].Set(state, true);
		uiTogglesNotification[(int)NotificationUI.Notice].Set(state, true);
		uiTogglesNotification[(int)NotificationUI.Night].Set(false, true);

		yield return null;

		EnableNightNotificationUI(state);
	}
	IEnumerator ChangeToggleNightNotification(bool state)
	{
		yield return null;

		// Night is forced off only when Notice is off, while the row's enabled look always follows
		// Notice.
		if (!state)
		{
			uiTogglesNotification[(int)NotificationUI.Night].Set(false, true);
		}
		yield return null;

		EnableNightNotificationUI(state);
	}
	/// <summary>
	/// HiveAPI 호출 완료 후에 옵션창을 출력합니다.
	/// </summary>
	void ShowWindow()
	{
		// Mutes the notification message and server call for the first notification change raised
		// by the assignments below.
		dontShowSimpleMessage = true;
        // lastTabIndex must be a valid index into uiToggles, because a stored value outside the
        // array throws here.
        uiToggles[lastTabIndex].value = true;
        uiToggleBGM.value = OptionMgr.OptionBGM;
        uiToggleEffect.value = OptionMgr.OptionEffect;
        uiToggleVibration.value = OptionMgr.OptionVibrator;
        uiToggleHelpMsg.value = OptionMgr.OptionHelp;

		// Hides the vibration row on devices without vibration, then repositions the grid so no
		// gap is left.
		uiGoVibration.gameObject.SetActive(SystemInfo.supportsVibration);
        uiGridGameSet.Reposition();
        uiTogglesQuailty[OptionMgr.OptionGraphicSet].value = true;
		uiTogglesVSyncCount[OptionMgr.OptionSpeedSet].value = true;

		// Quality level is the inverse of the stored set: OptionGraphicSet 0 gives level 3, 1
		// gives 2, 2 gives 1. vsyncCount takes OptionSpeedSet directly.
		int revertState = ((int)TripleState.Count - (int)OptionMgr.OptionGraphicSet);
		QualitySettings.SetQualityLevel(revertState);
		QualitySettings.vSyncCount = OptionMgr.OptionSpeedSet;

		// The loop assigns each row's widget from its matching OptionMgr flag.
		for (NotificationUI notiType = NotificationUI.All; notiType < NotificationUI.Count; ++notiType)
		{
			int index = (int)notiType;
			switch (notiType)
			{
			case NotificationUI.All:
				uiTogglesNotification[index].value = OptionMgr.OptionPush;
				break;
			case NotificationUI.Game:
				uiTogglesNotification[index].value = OptionMgr.OptionPushGame;
				break;
			case NotificationUI.Notice:
				uiTogglesNotification[index].value = OptionMgr.OptionPushNotice;
				break;
			case NotificationUI.Night:
				uiTogglesNotification[index].value = OptionMgr.OptionPushNight;
				break;
			}
		}
		// Restarted rather than stacked, so the Night row state matches the stored Notice flag a
		// couple of frames after the window opens.
		StopCoroutine(nameof(ChangeToggleNightNotification));
		StartCoroutine(nameof(ChangeToggleNightNotification), OptionMgr.OptionPushNotice);

		bool loggedIn = (NHMonoSingleton<NHHiveModule>.Instance != null) ? NHMonoSingleton<NHHiveModule>.Instance.IsHiveLogined : false;
		var hiveLogIn = OptionMgr.HiveLogIn;
		var isGuest = (NHMonoSingleton<NHHiveModule>.Instance != null) ? NHMonoSingleton<NHHiveModule>.Instance.isGuest : false;
		// The button offers login for guests, or when neither the module nor OptionMgr.HiveLogIn
		// reports a login. Otherwise it offers logout.
		var labelIdx = (isGuest || (!loggedIn && !hiveLogIn)) ? eCommon.OPTION_LOGIN : eCommon.OPTION_LOGOUT;
		var labelStr = TextLoader.Get(Files.Common, (int)labelIdx);
		uiLabelHiveLog.text = labelStr;

		uiLabelGameVer.text = CurrentVersion.version;

		uiLabelGameAbout.text = "about.example";

		uiLabelCSCodeName.text = NHCommonUtils.Fmt("{0} :", TextLoader.Get(eCommon.OPTION_CSCODE));

		//CS코드는 Hive API 호출 후 통신이 완료된 후 값이 설정됨.
		//만약 하이브 api 호출 후 값이 채워지지 않았기 때문에 000000으로 처리함.
		uiLabelCSCode.text = !string.IsNullOrEmpty(NHMonoSingleton<NHHiveModule>.Instance.vid) ? NHMonoSingleton<NHHiveModule>.Instance.vid : "000000";

		// Both indices start at the active language, so OnCancel can tell whether prev/next moved
		// away from it.
		currentLanguageIndex = NHCommonUtils.LanguageSelectionIndex;
		baseLanguageIndex = currentLanguageIndex;
		UpdateCurrentLanguageLabel();

		// 한국어를 제외한 다른 언어에서는 야간 알림 정보를 보여주지 않음.
		if (NHCommonUtils.LanguageSelectionType != eLanguage.KO)
		{
			// Outside Korean, the Night row's parent is hidden and the notification grid is
			// repositioned to close the gap.
			uiTogglesNotification[3].transform.parent.gameObject.SetActive(false);
			uiGridNotification.repositionNow	= true;
			uiGridNotification.Reposition();
		}

		// The privacy button is shown for every language except CHT and CHS.
		if (uiButtonPrivacy != null)
		{
			// 대만은 개인정보보호 버튼을 보여주지 않도록 한다
			uiButtonPrivacy.gameObject.SetActive(NHCommonUtils.LanguageSelectionType != eLanguage.CHT && NHCommonUtils.LanguageSelectionType != eLanguage.CHS);
		}
		uiGridButtons.repositionNow = true;
		uiGridButtons.Reposition();
		// Shows the stored server id, or "kr" when none is stored; NHCommonUtils.Safe wraps the
		// label reference.
		NHCommonUtils.Safe(uiLabelRegion).text = UnityEngine.PlayerPrefs.GetString("server_id", "kr");
		
	}

	/// <summary>
	/// 언어 설정을 바꿔주는 부분입니다.
	/// </summary>
	void UpdateCurrentLanguageLabel(bool changeLanguage = false)
	{
		// Always refreshes the label; the language is applied only when changeLanguage is true,
		// which only the Yes branch of OnCancel passes.
		uiLabelCurrentLanguage.text = languageNames[currentLanguageIndex];
		if (changeLanguage)
			NHCommonUtils.SetLanguage(currentLanguageIndex);
	}


	/// <summary>
	/// 하이브 서버를 호출해서 문의하기를 보여줍니다. (예쁘게 보이지 않더라도 수정할 수 없음)
	/// </summary>
	public void GameInquiry()
	{
		// Errors returned in the callback are only logged, and the popup stays as it is.
		NHHiveAPI.Invoke(NHHiveAPI.Sns.Show, new NHHiveAPI.Sns_Show_Params
		{
			type = NHHiveAPI.Sns.Show_Type.inquiry
		}, (resArgs, resErr) =>
		{
			if (resErr != null)
				NHMonoSingleton<NHHiveModule>.Instance.Log(resErr);
		});
	}
	/// <summary>
	/// 하이브 서버를 호출해서 개인정보취급정책을 보여줍니다.
	/// </summary>
	public void PrivacyInfo()
	{
		NHHiveAPI.Invoke(NHHiveAPI.Social.Show, new NHHiveAPI.Social_Show_Params
		{
			type = NHHiveAPI.Social.Show_Type.privacy_ro,
		}, (resArgs, resErr) =>
		{
			if (resErr != null)
				NHMonoSingleton<NHHiveModule>.Instance.Log(resErr);
		});
	}
	/// <summary>
	/// 브라우저를 열어서 apache 라이센스 페이지를 출력합니다.
	/// </summary>
	public void OpenLicense()
	{
		Application.OpenURL("http://license.example/apache/");
	}

	/// <summary>
	/// 이용약관 페이지를 오픈합니다.
	/// </summary>
	public void AccessTerms()
	{
		NHHiveAPI.Social.Show_Terms();
	}
	
	/// <summary>
	/// 하이브 홈 보여줍니다.
	/// </summary>
	public void HiveFunc()
	{
		NHHiveAPI.Sns.Show_Home();
	}

	/// <summary>
	/// 하이브 로그인 또는 로그아웃을 수행하도록 버튼을 바꿔줍니다.
	/// </summary>
	public void HiveLogInOutFunc()
	{
		// Chooses by OptionMgr.HiveLogIn alone: logout when it is set, otherwise the login
		// coroutine.
		bool haveHiveAccountIDData = OptionMgr.HiveLogIn;
		if (haveHiveAccountIDData == true)
		{
			HiveLogOutFunc();
		}
		else
		{
			// Stops any running login attempt before starting a new one, so two login flows never
			// poll at once.
			StopCoroutine(nameof(HiveLogInFunc));
			StartCoroutine(nameof(HiveLogInFunc));
		}
		
	}
	
	/// <summary>
	/// 하이브 로그인 팝업을 띄웁니다.
	/// </summary>
	IEnumerator HiveLogInFunc()
	{
		// Logs each key/value of a result as a warning with call stacks turned off, then turns
		// them back on.
		System.Action<string, C2SModule.Parameter, C2SModule.Error> output = (c2sMethodName, resArgs, error) =>
		{
			NHDebug.ShowCallstack = false;
			foreach (var kv in resArgs)
			{
				NHDebug.Log(NHDebug.LogType.Warning, kv.ToString());
			}
			NHDebug.ShowCallstack = true;
		};

		bool loginResult		= false;
		string vid_current		= string.Empty;
		string vid_prev			= string.Empty;
		bool loaded				= false;

		// 원래 이쪽으로 오면 그 이전에 하이브 로그인을 수행했으므로 Hive account ID가 있어야 하지만
		// 타이밍 문제로 인해 다시 시도하는 경우가 발생했으니 로그인부터 다시 한 번 수행함.
		{
			// First login call. The callback always sets loaded, even on error, so the wait loop
			// below cannot hang on a failed call.
			NHHiveAPI.Invoke(NHHiveAPI.Sns.Login, null, (resArgs, resErr) =>
			{
				output("Sns.Login - A", resArgs, resErr);
				loaded = true;

				if (resErr != null)
				{
					NHMonoSingleton<NHHiveModule>.Instance.Log(resErr);
				}
				else
				{
					// A result of type select means two accounts were found. Both vids are kept
					// for the account-switch step, and any other result goes to the module's
					// normal login handling.
					if (resArgs.ContainsKey(NHHiveAPI.Sns.Result_Key.type.ToString()) && NHHiveAPI.Sns.Login_Type.select.ToString().Equals(resArgs[NHHiveAPI.Sns.Result_Key.type.ToString()]))
					{
						loginResult = true;
						vid_current = resArgs["currentVid"] as string;
						vid_prev = resArgs["usedVid"] as string;
					}
					else
					{
						NHMonoSingleton<NHHiveModule>.Instance.Result_Sns_Login(resArgs, resErr);
					}

					// Refreshes the widgets after a successful call, whichever branch ran.
					ShowWindow();
				}
			});
		}

		// Polls one frame at a time until the login callback has run.
		while (!loaded)
			yield return null;

		if (loginResult)
		{
			// Both vids are parsed as ulong, so an empty or non-numeric vid throws and ends the
			// coroutine. The request returns base info for both accounts, with the second account
			// in the fields ending in 2.
			NHAsyncServerCaller.Params_S2C_UserBaseInfo responseData = null;
			ErrorCode responseErrorCode = ErrorCode.None;

			// 플레이어의 기본 정보를 가져와서 하이브 계정 전환 창에서 보여준다.
			yield return NHNet.RequestOneToOne<NHAsyncServerCaller.Params_S2C_UserBaseInfo>("C2S_UserBaseInfo", ulong.Parse(vid_current), ulong.Parse(vid_prev)).Invoke((parameters, errCode) =>
			{
				responseData = null;
				responseErrorCode = errCode;

				// success handler
				if (errCode == ErrorCode.None)
				{
					responseData = parameters;
				}
			});

			// Continues only on a non-null success response. A success with null data throws
			// below, and any error code simply ends the flow.
			if (responseErrorCode == ErrorCode.None && responseData != null)
			{
				// show popup
				loaded = false;

				string vid = string.Empty;
				string sessionToken = string.Empty;
				string uid = string.Empty;

				// Second login call of type select, given the name, level, gold and cash of both
				// accounts as display data.
				NHHiveAPI.Invoke(NHHiveAPI.Sns.Login, new NHHiveAPI.Sns_Select_Params
				{
					type = NHHiveAPI.Sns.Login_Type.select,

					currentVidData = new NHHiveAPI.Sns_Select_Params.VidData
					{
						vid = vid_current,
						data = new NHHiveAPI.Sns_Select_Params.VidData_UserData
						{
							Name = responseData.Name,
							Level = responseData.Level.ToString(),
							Gold = responseData.Gold.ToString(),
							Cash = responseData.Cash.ToString(),
						},
					},

					usedVidData = new NHHiveAPI.Sns_Select_Params.VidData
					{
						vid = vid_prev,
						data = new NHHiveAPI.Sns_Select_Params.VidData_UserData
						{
							Name = responseData.Name2,
							Level = responseData.Level2.ToString(),
							Gold = responseData.Gold2.ToString(),
							Cash = responseData.Cash2.ToString(),
						},
					},
				}, (resArgs, resErr) =>
				{
					loaded = true;
					output("Sns.Login - B", resArgs, resErr);

					// Each value is copied only if its key is present, so missing keys leave the
					// empty-string defaults.
					if (resArgs.ContainsKey("vid"))
					{
						vid = resArgs["vid"] as string;
					}
					if (resArgs.ContainsKey("sessionToken"))
					{
						sessionToken = resArgs["sessionToken"] as string;
					}
					if (resArgs.ContainsKey("uid"))
					{
						uid = resArgs["uid"] as string;
					}
				});

				while (!loaded)
					yield return null;

				// An empty vid means no account was chosen, and nothing further happens.
				if (string.IsNullOrEmpty(vid) == false)
				{
					// 재접속 씬에서 선택된 VID를 이용해서 다시 로그인 시도하도록 플래그를 설정한다.
					GlobalData.Instance.m_SelectVIDOnConnectScene   = true;
					GlobalData.Instance.m_SelectedVID               = vid;
					GlobalData.Instance.m_SelectedSessionToken      = sessionToken;
					GlobalData.Instance.m_SelectedUID               = uid;

					// 하이브 로그아웃 코드를 직접 제어할 필요가 없으니 로그인이 실패해도 상관 없음.
					StopCoroutine(nameof(DoHiveLogout));
					StartCoroutine(nameof(DoHiveLogout));
				}
			}
			else if (responseErrorCode == ErrorCode.None)
			{
				throw new System.Exception("Response parameters is null!");
			}
		}
	}
	/// <summary>
	/// 하이브 서버를 호출해서 로그아웃을 수행합니다.
	/// 수행 종료 후 버튼을 변경합니다.
	/// </summary>
	void HiveLogOutFunc()
	{
		// The module's logout handler runs whether or not an error came back; the server-side
		// logout starts only on success.
		NHHiveAPI.Invoke(NHHiveAPI.Sns.Logout, null, (resArgs, resErr) =>
		{
			NHMonoSingleton<NHHiveModule>.Instance.Result_Sns_LogOut(resArgs, resErr);
			if (resErr != null)
				NHMonoSingleton<NHHiveModule>.Instance.Log(resErr);
			else
			{
				// 하이브 로그아웃 코드를 직접 제어할 필요가 없으니 로그인이 실패해도 상관 없음.
				StopCoroutine(nameof(DoHiveLogout));
				StartCoroutine(nameof(DoHiveLogout));
			}
		});
	}
	IEnumerator DoHiveLogout()
	{
		// On success, broadcasts OnHiveLogout to every object under the UI root, and errors are
		// ignored.
		yield return NHNet.RequestOneToOne<NHAsyncServerCaller.Params_S2C_HiveLogout>("C2S_HiveLogout").Invoke((parameters, errCode) =>
		{
			// success handler
			if (errCode == ErrorCode.None)
			{
				UIRoot.Broadcast("OnHiveLogout");
			}
		});
	}
	/// <summary>
	/// 서버에 대한 설정입니다.
	/// 사용하지 않기로 해서 비워둠.
	/// </summary>
	public void SetSearver()
	{
	}
	/// <summary>
	/// 국가별 커뮤니티로 브라우저를 출력합니다.
	/// </summary>
	public void CommunityFunc()
	{
		// Opens a community page by the current language, with any language not listed falling to
		// the default page.
		switch (NHCommonUtils.LanguageSelectionType)
		{
		case eLanguage.KO:
			Application.OpenURL("http://community.example/kr");
			break;
		case eLanguage.JP:
			Application.OpenURL("http://community.example/jp");
			break;
		case eLanguage.CHT:    // 대만 팬페이지
			Application.OpenURL("https://community.example/tw");
			break;
		case eLanguage.CHS:    // 중국 팬페이지
			Application.OpenURL("http://community.example/cn");
			break;
		default:	//English
			Application.OpenURL("http://community.example/en");
			break;
		}
	}
	public override void OnCancel()
	{
		// A staged language change needs a Yes/No confirmation before the popup closes.
		if (baseLanguageIndex != currentLanguageIndex)
		{
			// Yes applies the language, closes the popup, reapplies quality settings and re-enters
			// the normal town, so the scene reloads in the new language.
			NHGUIPopup<NHPopup_YesNo>.Action.Show(TextLoader.Get(eCommon.OPTION_CHANGELANGUAGE_DESC), TextLoader.Get(eCommon.OPTION_CHANGELANGUAGE_TITLE), "Yes", "No").OnOK(() =>
			{
				UpdateCurrentLanguageLabel(true);
				base.OnCancel();
				OptionMgr.UpdateQualitySettings(true);

				NHMonoSingleton<NHNet>.Instance.SendRequest("C2S_EnterTown", ZenriMex.eTownType.Normal);
			}).OnCancel(() =>
			{
				// No
				currentLanguageIndex = baseLanguageIndex;
				// No restores the opening language in the label and keeps the popup open.
				UpdateCurrentLanguageLabel();
			});
		}
		else
		{
			// With no language change, the popup closes straight away and quality settings are
			// reapplied.
			base.OnCancel();
			OptionMgr.UpdateQualitySettings(true);
		}
	}
}
