// Stand-in for the AndroidManager plug-in, the bridge to the game's Android activity (device language,
// OS version, MAC address, country, and calls into the activity). It gives this machine's values; the
// MAC address is not read (empty), and calls into the activity do nothing, as there is none.
using System;
using System.Globalization;

public class AndroidManager
{
	/// <summary>The game's Android activity, called by method name.</summary>
	public class Activity
	{
		public void Call(string methodName, params object[] args)
		{
		}
	}

	private static AndroidManager m_Instance = new AndroidManager();

	public static AndroidManager Instance
	{
		get { return m_Instance; }
	}

	public Activity activity = new Activity();

	/// <summary>The language as Android names it: "ja", "en", ... and "zh_CN" / "zh_TW" for Chinese.</summary>
	public string systemLanguage
	{
		get
		{
			string language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
			// A machine with no language set (the invariant culture, "iv") speaks English, as .NET does.
			if (language == "iv")
				return "en";
			if (language == "zh")
				return language + "_" + countryCode;
			return language;
		}
	}

	public string countryCode
	{
		get { return RegionInfo.CurrentRegion.TwoLetterISORegionName; }
	}

	public string osVersion
	{
		get { return Environment.OSVersion.VersionString; }
	}

	public string macAddress
	{
		get { return string.Empty; }
	}
}
