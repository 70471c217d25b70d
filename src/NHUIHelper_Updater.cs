/*
 * Maps NGUI widget types to member names, localizes a label or sprite by key, and runs a
 * persistent updater singleton. NHUIHelperUILabelLocalization resolves a key through
 * Localization.Get. It writes the result into the label text, an owning input's default text, or a
 * sprite name. NHUIHelperUpdater calls NHGlobalEvent.UpdateDirty and NHUIHelper.UpdateDirty in
 * every LateUpdate, including edit mode. In play mode it also looks for an object named
 * "PlayMakerGUI" a limited number of times, paced by an NHBeacon, and deactivates it if found.
 */
#define NGUI


using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// @brief Update를 위한 클래스
/// </summary>
public static class NHUIHelperTargetVariable
{
	/// <summary>
	/// Keys are matched by exact runtime type, so a subclass of UILabel or UISprite has no entry;
	/// each value is the name of one member on that widget type, e.g. UISprite maps to
	/// "spriteName".
	/// </summary>
	public static Dictionary<System.Type, string> TABLE = new Dictionary<System.Type, string>() 
	{
		{ typeof(UILabel),			"text" },
		{ typeof(UISprite),			"spriteName" },
		{ typeof(UITexture),		"mainTexture" },
		{ typeof(UIButton),			"onClick" },
	};

	/// <summary>
	/// Uses the Dictionary indexer, so a type with no entry throws KeyNotFoundException instead of
	/// returning null; Name(typeof(UITexture)) returns "mainTexture".
	/// </summary>
	public static string Name(System.Type uiType)
	{
		return TABLE[uiType];
	}
}

/// <summary>
/// Localizes the widget on the same GameObject from a key, falling back to the label's own text as
/// the key when none is set.
/// </summary>
public class NHUIHelperUILabelLocalization : NHUIHelperUserData
{
	public NHUIHelperType backupType;
	public string backupUILocalizeKey;

	public string key;
	/// <summary>
	/// Returns null for an empty key without calling Localization.Get; otherwise it looks the key
	/// up on every read, with no caching.
	/// </summary>
	public string value { get { return string.IsNullOrEmpty(key) ? null : Localization.Get(key); } }

	/// <summary>
	/// OnEnable runs before Start, so the first activation localizes twice and each later re-enable
	/// localizes once.
	/// </summary>
	void OnEnable()
	{		
		OnLocalize();
	}

	void Start()
	{
		OnLocalize();
	}

	/// <summary>
	/// Localization에 의해 불리워지는 텍스트 설정
	/// </summary>
	public void OnLocalize ()
	{
		// If no localization key has been specified, use the label's text as the key
		if(string.IsNullOrEmpty(key))
		{
			// The label text is adopted as the key only while key is empty; e.g. text "BTN_OK"
			// becomes the key, the label then shows Localization.Get("BTN_OK"), and later calls
			// reuse "BTN_OK" rather than the translated text.
			UILabel lb = GetComponent<UILabel>();
			if(lb != null) key = lb.text;
		}
		
		if (!string.IsNullOrEmpty(key))
		{
			// A null or empty translation is dropped by SetValue's guard, leaving the widget as it
			// was.
			SetValue( Localization.Get(key) );
		}
	}

	/// <summary>
	/// 해당 객체에 맞춰서 Value값을 설정
	/// </summary>
	/// <param name="value"></param>
	private void SetValue(string value)
	{
		if(string.IsNullOrEmpty(value)) return;

		// Only UILabel and UISprite are handled; any other widget type, or no widget, makes this a
		// no-op after the lookups.
		UIWidget widget = GetComponent<UIWidget>();
		UILabel label = widget as UILabel;
		UISprite sprite = widget as UISprite;

		if(label != null)
		{
			UIInput input = NGUITools.FindInParents<UIInput>(label.gameObject);
			
			// When this label is the display label of a parent UIInput, the value goes to the
			// input's defaultText instead of being written straight into the label.
			if (input != null && input.label == label)
			{
				input.defaultText = value;
			}
			else
			{
				label.text = value;
			}

			// The font is switched in both branches, including the UIInput case.
			label.trueTypeFont = NHCommonUtils.CurrentLanguageFont;
		}
		else if(sprite != null) 
		{
			UIButton button = NGUITools.FindInParents<UIButton>(sprite.gameObject);
			// A parent button that tweens this sprite also gets its normalSprite replaced, so its
			// normal state shows the localized sprite name rather than the previous one.
			if(button != null && button.tweenTarget == sprite.gameObject) button.normalSprite = value;

			sprite.spriteName = value;
			// Resizes the sprite to the native size of the newly named sprite.
			sprite.MakePixelPerfect();
		}
	}
}


/// <summary>
/// @brief Update 형성을 위한 클래스
/// </summary>
[ExecuteInEditMode]
public class NHUIHelperUpdater : NHMonoSingleton<NHUIHelperUpdater>
{
	#region -- inspector properties --
	/// <summary>
	/// None of the bool fields in this region are read by this class; their attributes carry a
	/// method name, an enable mode (EditorMode, PlayMode or Both) and a button label, and
	/// title-bearing and argument-less entries sit around each group.
	/// </summary>
	[NHInspectorDecoratorAttribute(true, "Utils")]		public bool __Utils__;
	[NHInspectorDecoratorAttribute("ShowBMSettings", true, NHInspectorDecoratorEnableType.EditorMode, buttonLabel="번들 설정")]
										public bool __Show_BMSettings__;
	[NHInspectorDecoratorAttribute]		public bool __Utils_End__;
	
	[NHInspectorDecoratorAttribute(true, "각종 테스트")]				public bool __Tests__;
	[NHInspectorDecoratorAttribute("TestTableData", true, NHInspectorDecoratorEnableType.EditorMode, buttonLabel="TableData 테스트")]
										public bool __Table_Data_Tester__;
	[NHInspectorDecoratorAttribute("TestArdorServer", true, NHInspectorDecoratorEnableType.PlayMode, buttonLabel="ArdorServer Async 테스트")]										
										public bool __Test_ArdorServer_Async__;
	[NHInspectorDecoratorAttribute("TestUpdateDownloadPage", true, NHInspectorDecoratorEnableType.EditorMode, buttonLabel="다운로드 페이지(Index.html) 수정 테스트")]										
										public bool __Test_Update_DownloadPage__;
	[NHInspectorDecoratorAttribute("TestUpdateDownloadPageForIOS", true, NHInspectorDecoratorEnableType.EditorMode, buttonLabel="다운로드 페이지(Index_ios.html) 수정 테스트")]										
										public bool __Test_Update_DownloadPage_For_iOS__;
	[NHInspectorDecoratorAttribute("TestUpdateManifestXML", true, NHInspectorDecoratorEnableType.EditorMode, buttonLabel="Manifest.XML 수정 테스트")]										
										public bool __Test_Update_Manifest_XML__;
	[NHInspectorDecoratorAttribute("TestSerializeTableData", true, NHInspectorDecoratorEnableType.EditorMode, buttonLabel="TableActNode 바이너리 저장 테스트")]										
										public bool __Test_TestActNode_Serialize__;
	[NHInspectorDecoratorAttribute("TestBuildBundle", true, NHInspectorDecoratorEnableType.EditorMode, buttonLabel="번들 빌드 테스트")]										
										public bool __Test_BuildBundle__;
	[NHInspectorDecoratorAttribute("TestBundleOutputAndUploadPath", true, NHInspectorDecoratorEnableType.EditorMode, buttonLabel="번들 경로 & 업로드 테스트")]										
										public bool __Test_BundleOutput_And_Upload__;
	[NHInspectorDecoratorAttribute("TestUploadBinaryAndMainPage", true, NHInspectorDecoratorEnableType.EditorMode, buttonLabel="바이너리 & 메인 페이지 업로드 테스트")]										
										public bool __Test_Binary_And_MainPage_Upload__;
	[NHInspectorDecoratorAttribute("TestBuildBinaryAndUpload", true, NHInspectorDecoratorEnableType.EditorMode, buttonLabel="바이너리 빌드 & 업로드 테스트 [Android]")]										
										public bool __Test_Build_Binary_And_Upload__;
	[NHInspectorDecoratorAttribute("TestBuildBinaryAndUploadForIOS", true, NHInspectorDecoratorEnableType.EditorMode, buttonLabel="바이너리 빌드 & 업로드 테스트 [iOS]")]																				
										public bool __Test_Build_Binary_And_Upload_For_iOS__;
	[NHInspectorDecoratorAttribute("TestBuildBinary", true, NHInspectorDecoratorEnableType.EditorMode, buttonLabel="바이너리 빌드[Android]")]										
										public bool __Test_Build_Binary__;
	[NHInspectorDecoratorAttribute("TestBuildBinaryForIOS", true, NHInspectorDecoratorEnableType.EditorMode, buttonLabel="바이너리 빌드[iOS]")]										
										public bool __Test_Build_Binary_For_iOS__;

	[NHInspectorDecoratorAttribute("TestIOSProject", true, NHInspectorDecoratorEnableType.EditorMode, buttonLabel="iOS 프로젝트 설정 테스트")]										
										public bool __Test_IOS_Project__;
	[NHInspectorDecoratorAttribute("TestIOSCopyImagesAssets", true, NHInspectorDecoratorEnableType.EditorMode, buttonLabel="iOS 이미지 에셋 복사 테스트")]										
										public bool __Test_IOS_Copy_ImageAssets__;
	[NHInspectorDecoratorAttribute("TestIOSUnityAppController", true, NHInspectorDecoratorEnableType.EditorMode, buttonLabel="iOS 소스코드 변경 테스트")]										
										public bool __Test_IOS_UnityAppController__;

	[NHInspectorDecoratorAttribute]		public bool __Tests_End__;

	[NHInspectorDecoratorAttribute(true, "각종 테스트2")]				public bool __Tests_2__;
	[NHInspectorDecoratorAttribute("TestShowConfirmPopup", true, NHInspectorDecoratorEnableType.PlayMode, buttonLabel="Confirm 팝업 테스트")]
										public bool __Show_ConfirmPopup_Tester__;
	[NHInspectorDecoratorAttribute("TestCreateTableItemReinforceRate", true, NHInspectorDecoratorEnableType.Both, buttonLabel="Reinforce 테이블 테스트")]
										public bool __Create_TableReinforec_Tester__;	
	[NHInspectorDecoratorAttribute("TestBundleInfoBind", true, NHInspectorDecoratorEnableType.Both, buttonLabel="번들 정보 묶기 테스트")]
										public bool __BundleInfo_Bind_Tester__;	
	[NHInspectorDecoratorAttribute("TestAppleReceiptParsingAndSending", true, NHInspectorDecoratorEnableType.EditorMode, buttonLabel="Apple 영수증 보내기 테스트")]
										public bool __AppleReceipt_ParsingAndSending_Tester__;	
	[NHInspectorDecoratorAttribute]		public bool __Tests_End_2__;
										
	#endregion
										
	#region -- parameters --
	/// <summary>
	/// Upper bound on signal.resetCount while searching; once resetCount exceeds 3 the search is
	/// abandoned.
	/// </summary>
	const int MAX_SEARCH_COUNT = 3;
	private bool inactivePlayMakerGUI = false;
	private GameObject goPlayMakerGUI = null;
	/// <summary>
	/// Paces the PlayMakerGUI search: the search block only runs on frames where signal.Hit()
	/// returns true, and it calls signal.Reset() after each attempt.
	/// </summary>
	private NHBeacon signal = new NHBeacon(3f);
	#endregion

	#region -- Mono closed code --
	/// <summary>
	/// Keeps one persistent updater: an instance created while the singleton already reports
	/// isInitialized destroys its own GameObject before base.Awake runs.
	/// </summary>
	protected void Awake ()
	{
		if(isInitialized)
		{
			DestroyObject(gameObject);
			return;
		}

		DontDestroyOnLoad(gameObject);
		base.Awake ();
	}

	void LateUpdate()
	{
		NHGlobalEvent.UpdateDirty();
		// Runs outside the isPlaying check, so with ExecuteInEditMode both dirty updates also run
		// in the editor.
		NHUIHelper.UpdateDirty();	// 항상 업데이트 되어야 한다

		if(Application.isPlaying)
		{
			// ReferenceEquals tests the raw C# reference, not Unity's overloaded null check that
			// also treats destroyed objects as null.
			if((object.ReferenceEquals(goPlayMakerGUI, null) || (!goPlayMakerGUI && goPlayMakerGUI.activeSelf)) && signal.Hit())
			{
				bool finish = false;
				
				// The Find call is skipped once resetCount is past MAX_SEARCH_COUNT; e.g. with
				// resetCount 4 and nothing cached, finish becomes true and the cached state is
				// cleared without another search.
				if(null == goPlayMakerGUI && signal.resetCount <= MAX_SEARCH_COUNT) goPlayMakerGUI = GameObject.Find("PlayMakerGUI");
				else if(signal.resetCount > MAX_SEARCH_COUNT) finish = true;

				// A found object is deactivated if active, and in either case the search is marked
				// finished.
				if(goPlayMakerGUI)
				{
					if(goPlayMakerGUI.activeSelf) goPlayMakerGUI.SetActive(false);
					finish = true;
				}

				// 클리어
				if(finish)
				{
					// Clears the counter and cache together; inactivePlayMakerGUI is set on both
					// outcomes, whether the object was found or the search gave up.
					signal.resetCount = 0;
					goPlayMakerGUI = null;
					inactivePlayMakerGUI = true;
				}

				// reset
				signal.Reset();
			}
		}		
	}

	/// <summary>
	/// Drops the cached object reference and flag when a scene loads; resetCount is left as it is.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		inactivePlayMakerGUI = false;
		goPlayMakerGUI = null;
	}
	#endregion
}
