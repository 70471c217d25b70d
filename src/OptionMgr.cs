/*
 * Holds player options as static fields with defaults. Saved options are written to PlayerPrefs by
 * their property setters and read back by OptionSet, which also applies quality settings.
 * CreateSettingResource writes any key not yet stored from the current in-memory values.
 * Runtime-only fields are plain statics that reset each launch.
 */
using UnityEngine;
using ZenriMex;

/// <summary>
/// 옵션 설정. 저장되는 옵션은 값을 바꿀 때 PlayerPrefs 에 기록하고, OptionSet 에서 다시 읽습니다.
/// Effect, GuerillaCall, OptionAttendance* 는 실행 중에만 쓰는 값으로 저장하지 않습니다.
/// </summary>
public static class OptionMgr
{
	#region Keys
	const string KEY_SPEED			= "Option_SpeedSet";
	const string KEY_GRAPHIC		= "Option_GraphicSet";
	const string KEY_BGM			= "Option_BGM";
	const string KEY_EFFECT			= "Option_Effect";
	const string KEY_VIBRATOR		= "Option_Vibrator";
	const string KEY_HELP			= "Option_Help";
	const string KEY_PUSH			= "Option_Push";
	const string KEY_PUSH_GAME		= "Option_PushGame";
	const string KEY_PUSH_NOTICE	= "Option_PushNotice";
	const string KEY_PUSH_NIGHT		= "Option_PushNight";
	const string KEY_HIVE_LOGIN		= "Option_HiveLogIn";
	const string KEY_NEED_REVIEW	= "Option_NeedReview";
	const string KEY_LEVEL			= "Option_Level";
	#endregion Keys

	/// <summary>
	/// 그래픽 품질 단계 수 (0 : 높음, 1 : 중간, 2 : 낮음).
	/// </summary>
	public const int GRAPHIC_LEVEL_COUNT = 3;

	/// <summary>
	/// These initial values are the defaults: OptionSet falls back to them when a key is absent,
	/// and CreateSettingResource writes them.
	/// </summary>
	static int		optionSpeedSet		= 0;
	static int		optionGraphicSet	= 0;
	static bool		optionBGM			= true;
	static bool		optionEffect		= true;
	static bool		optionVibrator		= true;
	static bool		optionHelp			= true;
	static bool		optionPush			= true;
	static bool		optionPushGame		= true;
	static bool		optionPushNotice	= true;
	static bool		optionPushNight		= false;
	static bool		hiveLogIn			= false;
	static bool		needReview			= false;
	static eGameDifficultyType optionLevel = eGameDifficultyType.Easy;

	#region Runtime values
	/// <summary>효과음 재생 허용 (씬에서 켜고 끕니다).</summary>
	public static bool Effect = true;
	/// <summary>게릴라 던전 알림을 이번 접속에서 이미 띄웠는가.</summary>
	public static bool GuerillaCall = false;
	public static bool OptionAttendance = false;
	public static int OptionAttendanceCount = 0;
	public static string OptionAttendanceList = string.Empty;
	#endregion Runtime values

	#region Saved values
	/// <summary>프레임(vSyncCount) 설정.</summary>
	public static int OptionSpeedSet
	{
		get { return optionSpeedSet; }
		// Setters only write PlayerPrefs and do not reapply quality or frame settings;
		// UpdateQualitySettings must be called for a change to take effect.
		set { optionSpeedSet = value; PlayerPrefs.SetInt(KEY_SPEED, value); }
	}

	/// <summary>그래픽 품질 설정 (0 : 높음 ~ 2 : 낮음).</summary>
	public static int OptionGraphicSet
	{
		get { return optionGraphicSet; }
		// Unlike loading, the setter does not clamp, so an out-of-range value is stored as given.
		set { optionGraphicSet = value; PlayerPrefs.SetInt(KEY_GRAPHIC, value); }
	}

	public static bool OptionBGM
	{
		get { return optionBGM; }
		set { optionBGM = value; NHPlayerPrefsHelper.SetBoolean(KEY_BGM, value); }
	}

	public static bool OptionEffect
	{
		get { return optionEffect; }
		set { optionEffect = value; NHPlayerPrefsHelper.SetBoolean(KEY_EFFECT, value); }
	}

	public static bool OptionVibrator
	{
		get { return optionVibrator; }
		set { optionVibrator = value; NHPlayerPrefsHelper.SetBoolean(KEY_VIBRATOR, value); }
	}

	public static bool OptionHelp
	{
		get { return optionHelp; }
		set { optionHelp = value; NHPlayerPrefsHelper.SetBoolean(KEY_HELP, value); }
	}

	public static bool OptionPush
	{
		get { return optionPush; }
		set { optionPush = value; NHPlayerPrefsHelper.SetBoolean(KEY_PUSH, value); }
	}

	public static bool OptionPushGame
	{
		get { return optionPushGame; }
		set { optionPushGame = value; NHPlayerPrefsHelper.SetBoolean(KEY_PUSH_GAME, value); }
	}

	public static bool OptionPushNotice
	{
		get { return optionPushNotice; }
		set { optionPushNotice = value; NHPlayerPrefsHelper.SetBoolean(KEY_PUSH_NOTICE, value); }
	}

	public static bool OptionPushNight
	{
		get { return optionPushNight; }
		set { optionPushNight = value; NHPlayerPrefsHelper.SetBoolean(KEY_PUSH_NIGHT, value); }
	}

	/// <summary>하이브 계정(게스트가 아닌)으로 로그인했는가.</summary>
	public static bool HiveLogIn
	{
		get { return hiveLogIn; }
		set { hiveLogIn = value; NHPlayerPrefsHelper.SetBoolean(KEY_HIVE_LOGIN, value); }
	}

	/// <summary>앱 리뷰 요청이 필요한가.</summary>
	public static bool NeedReview
	{
		get { return needReview; }
		set { needReview = value; NHPlayerPrefsHelper.SetBoolean(KEY_NEED_REVIEW, value); }
	}

	/// <summary>싱글 던전 난이도 선택.</summary>
	public static eGameDifficultyType OptionLevel
	{
		get { return optionLevel; }
		// The enum is stored as its integer value.
		set { optionLevel = value; PlayerPrefs.SetInt(KEY_LEVEL, (int)value); }
	}
	#endregion Saved values

	public static bool isGraphicsLevelLow
	{
		// With 3 levels, only setting 2 or above counts as low.
		get { return optionGraphicSet >= GRAPHIC_LEVEL_COUNT - 1; }
	}

	/// <summary>
	/// 저장된 옵션을 읽습니다. 저장된 값이 없으면 기본값을 씁니다.
	/// </summary>
	public static void OptionSet()
	{
		optionSpeedSet		= PlayerPrefs.GetInt(KEY_SPEED, optionSpeedSet);
		// Graphic quality is clamped to 0..2 on load; the other values are taken as stored.
		optionGraphicSet	= Mathf.Clamp(PlayerPrefs.GetInt(KEY_GRAPHIC, optionGraphicSet), 0, GRAPHIC_LEVEL_COUNT - 1);
		optionBGM			= NHPlayerPrefsHelper.GetBoolean(KEY_BGM, optionBGM);
		optionEffect		= NHPlayerPrefsHelper.GetBoolean(KEY_EFFECT, optionEffect);
		optionVibrator		= NHPlayerPrefsHelper.GetBoolean(KEY_VIBRATOR, optionVibrator);
		optionHelp			= NHPlayerPrefsHelper.GetBoolean(KEY_HELP, optionHelp);
		optionPush			= NHPlayerPrefsHelper.GetBoolean(KEY_PUSH, optionPush);
		optionPushGame		= NHPlayerPrefsHelper.GetBoolean(KEY_PUSH_GAME, optionPushGame);
		optionPushNotice	= NHPlayerPrefsHelper.GetBoolean(KEY_PUSH_NOTICE, optionPushNotice);
		optionPushNight		= NHPlayerPrefsHelper.GetBoolean(KEY_PUSH_NIGHT, optionPushNight);
		hiveLogIn			= NHPlayerPrefsHelper.GetBoolean(KEY_HIVE_LOGIN, hiveLogIn);
		needReview			= NHPlayerPrefsHelper.GetBoolean(KEY_NEED_REVIEW, needReview);
		// The stored integer is cast back without checking that it names a defined difficulty.
		optionLevel			= (eGameDifficultyType)PlayerPrefs.GetInt(KEY_LEVEL, (int)optionLevel);

		// Loading always finishes by applying quality, including expensive changes.
		UpdateQualitySettings(true);
	}

	/// <summary>
	/// 아직 저장된 적 없는 옵션을 현재 값으로 기록해, 설정 항목을 모두 만들어 둡니다.
	/// </summary>
	public static void CreateSettingResource()
	{
		// Assigning through each property writes the key, and the HasKey check leaves existing
		// values untouched. Values come from the in-memory fields, so after OptionSet they are the
		// loaded-or-default ones.
		if (!PlayerPrefs.HasKey(KEY_SPEED))			OptionSpeedSet		= optionSpeedSet;
		if (!PlayerPrefs.HasKey(KEY_GRAPHIC))		OptionGraphicSet	= optionGraphicSet;
		if (!PlayerPrefs.HasKey(KEY_BGM))			OptionBGM			= optionBGM;
		if (!PlayerPrefs.HasKey(KEY_EFFECT))		OptionEffect		= optionEffect;
		if (!PlayerPrefs.HasKey(KEY_VIBRATOR))		OptionVibrator		= optionVibrator;
		if (!PlayerPrefs.HasKey(KEY_HELP))			OptionHelp			= optionHelp;
		if (!PlayerPrefs.HasKey(KEY_PUSH))			OptionPush			= optionPush;
		if (!PlayerPrefs.HasKey(KEY_PUSH_GAME))		OptionPushGame		= optionPushGame;
		if (!PlayerPrefs.HasKey(KEY_PUSH_NOTICE))	OptionPushNotice	= optionPushNotice;
		if (!PlayerPrefs.HasKey(KEY_PUSH_NIGHT))	OptionPushNight		= optionPushNight;
		if (!PlayerPrefs.HasKey(KEY_HIVE_LOGIN))	HiveLogIn			= hiveLogIn;
		if (!PlayerPrefs.HasKey(KEY_NEED_REVIEW))	NeedReview			= needReview;
		if (!PlayerPrefs.HasKey(KEY_LEVEL))			OptionLevel			= optionLevel;
	}

	/// <summary>
	/// 그래픽 품질과 프레임 설정을 적용합니다. 품질 단계는 설정과 반대 순서입니다 (0 => 3).
	/// </summary>
	public static void UpdateQualitySettings(bool applyExpensiveChanges)
	{
		// Example: setting 0 gives quality level 3, 1 gives 2, and 2 gives 1, so level 0 is never
		// selected here. The speed option goes to vSyncCount unchanged.
		QualitySettings.SetQualityLevel(GRAPHIC_LEVEL_COUNT - optionGraphicSet, applyExpensiveChanges);
		QualitySettings.vSyncCount = optionSpeedSet;
	}
}
