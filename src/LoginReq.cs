/*
 * Sends a login request with the user name, password and device model, but only while connected.
 * It never calls Finish, so the state stays active.
 */
using UnityEngine;
using ZenriMex;
using HutongGames.PlayMaker;

[ActionCategory("AdorNet")]
public class LoginReq : FsmStateAction
{
	public FsmString m_UserName;
	public FsmString m_Password;

	public override void OnEnter()
	{
		if (ZenriMexMgr.isConnected == true)
		{
			ArdorServerCaller.Instance.C2S_LoginReq(m_UserName.Value, m_Password.Value, SystemInfo.deviceModel);
		}
	}
}
