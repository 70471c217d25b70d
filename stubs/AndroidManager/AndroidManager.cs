// Stand-in for the AndroidManager plug-in, the bridge to the game's Android activity (device language,
// OS version, MAC address, country, and calls into the activity). It gives this machine's values (English
// where the machine sets no language); the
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
			if (language == "iv")
				language = "en";	// 언어가 없는 기계 (invariant) 는 영어로: 기기에는 언제나 언어가 있다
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
