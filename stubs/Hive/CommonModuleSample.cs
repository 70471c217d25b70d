// Stand-in for the sample scripts that come with the Hive SDK (the C2S "common module" sample), which the
// sample screens in src (TitleManager, PlayFirstManager, HubUserManager) build on: CommonModuleDelegate,
// FrizzleMonoBehaviour, BuildInfo and FriendItem. Plain stored values; the calls go to the C2SModule
// stand-in, which answers as that stand-in does.
using System;
using UnityEngine;

/// <summary>The sample's holder of the SDK state and its results, as HiveModuleDelegate is the game's.</summary>
public static class CommonModuleDelegate
{
	public static string vid;
	public static string uid;
	public static string did;
	public static bool isAuthorized;

	public static void Log(string str)
	{
		if (str == null) return;
		Console.WriteLine("log : " + str);
	}

	public static void Log(C2SModule.Error error)
	{
		if (error == null) return;
		Console.WriteLine("error log( " + error.code + " ) : " + error.message);
	}

	public static void Initialize()
	{
		C2SModule.Error error = null;
		if (!C2SModule.Social.Initialize(new C2SModule.Parameter(), ref error))
		{
			Log(error);
		}
	}
}

/// <summary>Base of the sample screens: blocks touches while a request runs.</summary>
public class FrizzleMonoBehaviour : MonoBehaviour
{
	protected bool isInterfaceBlocked;

	public void BlockInterface(bool block)
	{
		isInterfaceBlocked = block;
	}
}

/// <summary>The sample's build settings: the product ids of its store.</summary>
public static class BuildInfo
{
	/// <summary>The sample has no products here.</summary>
	public static string GetInappPid(int index)
	{
		return string.Empty;
	}
}

/// <summary>One row of the sample's friend list.</summary>
public class FriendItem : MonoBehaviour
{
	public string vid;
	public string uid;
	public string nickName;
}
