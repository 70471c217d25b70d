/// <summary>
/// 하이브 로그인 상태를 들고 있는 싱글톤입니다.
/// 하이브 로그인/로그아웃 결과를 받아서 로그인 여부와 게스트 여부를 기록합니다.
/// vid 와 로그는 HiveModuleDelegate 의 것을 같이 씁니다.
/// </summary>
public class NHHiveModule : NHMonoSingleton<NHHiveModule>
{
	bool m_bHiveLogined = false;
	bool m_bGuest = false;

	/// <summary>
	/// 하이브에 로그인 되어 있는지 (게스트 포함)
	/// </summary>
	public bool IsHiveLogined
	{
		get { return m_bHiveLogined; }
	}

	/// <summary>
	/// 게스트로 로그인 되어 있는지
	/// </summary>
	public bool isGuest
	{
		get { return m_bGuest; }
	}

	/// <summary>
	/// 하이브 계정 ID. CS 코드로도 씁니다. 로그인 전에는 비어 있습니다.
	/// </summary>
	public string vid
	{
		get { return HiveModuleDelegate.vid; }
	}

	public void Log(string str)
	{
		HiveModuleDelegate.Log(str);
	}

	public void Log(C2SModule.Error error)
	{
		HiveModuleDelegate.Log(error);
	}

	/// <summary>
	/// 하이브 로그인 결과를 기록합니다. 실패하면 그대로 둡니다. type 이 "guest" 이면 게스트 로그인이고, 그 밖에는 계정 로그인입니다.
	/// </summary>
	public void Result_Sns_Login(C2SModule.Parameter resArgs, C2SModule.Error resErr)
	{
		if (resErr != null)
			return;

		if (resArgs.ContainsKey("vid"))
			HiveModuleDelegate.vid = resArgs["vid"] as string;
		if (resArgs.ContainsKey("sessionToken"))
			HiveModuleDelegate.sessionToken = resArgs["sessionToken"] as string;
		if (resArgs.ContainsKey("uid"))
			HiveModuleDelegate.uid = resArgs["uid"] as string;

		m_bGuest = resArgs.ContainsKey("type") && "guest".Equals(resArgs["type"] as string);
		m_bHiveLogined = true;

		OptionMgr.HiveLogIn = !m_bGuest;
	}

	/// <summary>
	/// 하이브 로그아웃 결과를 기록합니다. 실패하면 로그인 상태를 그대로 둡니다.
	/// </summary>
	public void Result_Sns_LogOut(C2SModule.Parameter resArgs, C2SModule.Error resErr)
	{
		if (resErr != null)
			return;

		m_bHiveLogined = false;
		m_bGuest = false;

		OptionMgr.HiveLogIn = false;
	}
}
