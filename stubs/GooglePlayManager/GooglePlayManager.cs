// Stand-in for the GooglePlayManager plug-in, the bridge to Google Play Games services (sign-in,
// achievements, video recording). There is no Play Games here: the calls do nothing and recording is
// not supported.
public class GooglePlayManager
{
	private static GooglePlayManager m_Instance = new GooglePlayManager();

	public static GooglePlayManager getInstance()
	{
		return m_Instance;
	}

	public void InitGooglePlayServiceActivity()
	{
	}

	public void firstLoginPGS()
	{
	}

	public void showPGSAchievement()
	{
	}

	public void getGooglePlayServiceLogoutCheck()
	{
	}

	public bool isCaptureSupported()
	{
		return false;
	}

	public void openVideoRecControl()
	{
	}
}
