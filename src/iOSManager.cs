using UnityEngine;
#if UNITY_IPHONE
using System;
using System.Runtime.InteropServices;

using AOT;

public class iOSManager : MonoBehaviour
{
	#region iosMeftod
    [DllImport("__Internal",EntryPoint="RequestToNativeiOS")]
	private static extern void RequestToNativeiOS(NativeDelegateNotification callback);

	private delegate void NativeDelegateNotification(string param);
	#endregion

	private static string m_SystemLanguage = "ko";
	public static string systemLanguage
	{
		get
		{
			string langStr = LocalizeArdor.GetLocalSaveLanguage();

			if( langStr.CompareTo(string.Empty) == 0 )
			{
				iOSManager.CallSystemLanguage ();
			}
			else
			{
				m_SystemLanguage = UnityLang2iOSLang( langStr );
			}
			return m_SystemLanguage;
		}
	}

	private static string UnityLang2iOSLang(string unityLang)
	{
		string localLanguage = string.Empty;
		switch(unityLang)
		{
		case "KR": case "ko": localLanguage = "ko"; break;
		case "US": localLanguage = "en"; break;
		case "JP": localLanguage = "ja"; break;
		case "CH_sim": localLanguage = "zh-Hans"; break;
		case "TW": localLanguage = "zh-Hant"; break;
		default: localLanguage = "en"; break;
		}
		return localLanguage;
	}


	public static void CallSystemLanguage()
	{
		RequestToNativeiOS( DelegateFromNativeiOS );
	}
	[MonoPInvokeCallback(typeof(NativeDelegateNotification))]
	public static void DelegateFromNativeiOS(string param){ if( !string.IsNullOrEmpty( param ) ) m_SystemLanguage = param; }
}

#endif
