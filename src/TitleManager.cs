/*
 * Runs the title scene. Play, guest login, and a test reset of the device's login record each call
 * out to the module or a web request. Start hides the play or guest panel after a logout, waits a
 * second, and initializes the common module only when not returning from logout. An open
 * delete-log panel blocks the other buttons until OK closes it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TitleManager : FrizzleMonoBehaviour 
{
	//Delete Log
	public GameObject deleteLogUI;	
	public UILabel failResultLabel;
	
	public GameObject playUI;
	public GameObject guestUI;
		
	private IEnumerator Start() 
	{
		if(UserInfo.Instance.isLogOut)
		{
			if(UserInfo.Instance.isGuset)
			{
				SetActiveUI(playUI, false);
			}else
			{
				SetActiveUI(guestUI, false);
			}
		}
		
		// The one-second wait runs before the interface is blocked and the module is initialized.
		yield return new WaitForSeconds(1.0f);
		
		BlockInterface(true);
		
		if(!UserInfo.Instance.isLogOut)
		{
			CommonModuleDelegate.Initialize();//공통 모듈 Initialize. (게임 오픈 시 1번만 불린다.)
		}
    }
	
	private void Update()
    {
        this.CheckBackButtonEvent();
    }
    
    private void CheckBackButtonEvent()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
	
	private void DeleteFail(string reason){
		
		SetActiveUI(deleteLogUI, true);
		failResultLabel.text = reason;
	}
	
	#region UI On/Off	
	private void SetActiveUI(GameObject uiObj, bool isActive)
	{
		uiObj.SetActive(isActive);
	}
	
	//각종 설정 창을 확인하는 부분
	private bool CheckOtherUIOpen()
	{
		if(deleteLogUI.activeSelf)
		{
			return true;
		}
		
		return false;
	}
	#endregion
	
	private void OnTouchPlay()
	{
		if(false == CheckOtherUIOpen())
		{
			// An authorized user logs in again with default options; anyone else goes to the
			// "1_Playfirst" scene.
			if(CommonModuleDelegate.isAuthorized)
			{
				C2SModule.Error error;
				C2SModule.Sns.Login(null, out error);				
			}
			else
			{	
				UnityEngine.Application.LoadLevelAsync("1_Playfirst");	
			}
		}
	}
	
	private void OnTouchGuest()
	{
		if(false == CheckOtherUIOpen())
		{
			C2SModule.Parameter par = new C2SModule.Parameter();
			par["type"] = "guest";
			C2SModule.Error error;
			if(!C2SModule.Sns.Login(par, out error))
			{
				CommonModuleDelegate.Log(error);
			}
		}
	}
	
	private void OnTouchDeleteLog()
	{
		if(false == CheckOtherUIOpen())
		{
			BlockInterface(true);
			string url = "http://test.hub.example/support_tools/device_login_reset";
			Post(url);
		}
	}	
	#region Test Delete Log
	//androidManifest 수정 - READ_PHONE_STATE 권한 추가
	public WWW Post(string url)
	{
		WWWForm form = new WWWForm();
		// The device id is sent as the device_key; if it is empty, the failure panel is shown and
		// the interface is unblocked without sending anything.
		string privateKey = CommonModuleDelegate.did;
		
		if(string.IsNullOrEmpty(privateKey))
		{
			DeleteFail("Load Fail Did Check ActiveUser(Module) or ActiveUserObj(Unity)");
			BlockInterface(false);
			return null;
		}

		form.AddField("action", "http://test.hub.example/support_tools/device_login_reset");
		form.AddField("device_key", privateKey);
		form.AddField("platform", "A");
		form.AddField("gameindex", "YOUR_GAME_INDEX");
		form.AddField("search_option", "did");	
		form.AddField("delete", 1);	
		
		WWW www = new WWW(url, form);
		StartCoroutine(WaitForRequest(www));	
		return www;
	}
	
	private IEnumerator WaitForRequest(WWW www)
    {
        yield return www;

        // A reply that succeeds can still be refused: text containing "not allowed address" shows
        // a failure. Any other reply counts as success and shows nothing.
        if (www.error == null)
        {
			if(www.text.Contains("not allowed address"))
			{
				DeleteFail("Delete Log Only Use Office Wifi");
			}
        }
        else
        {
			DeleteFail("WaitForRequest Error! Check Error : "+www.error);
        }
		
		// Unblocks the interface after every outcome, matching the BlockInterface(true) in
		// OnTouchDeleteLog.
		BlockInterface(false);
    }	
	#endregion
	private void OnTouchDeleteUIOk()
	{
		SetActiveUI(deleteLogUI, false);
	}
}
