using UnityEngine;
using ZenriMex;
using HutongGames.PlayMaker;

[ActionCategory("AdorNet")]
public class LoginReq : FsmStateAction
{
	/// <summary>
	/// Sends the login request only while connected; when disconnected nothing is sent and Finish
	/// is never called, so the state stays active.
	/// </summary>
	public override void OnEnter()
	{
		if (ZenriMexMgr.isConnected == true)
		{
			ArdorServerCaller.Instance.C2S_LoginReq("testuser", "PASSWORD", SystemInfo.deviceModel);
		}
	}
}
