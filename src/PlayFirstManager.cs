/*
 * Runs the screen shown before hub login. It shows the ids and cash, and every hub, friend or
 * message button opens a login panel as long as isLogin is false. Confirming that panel calls
 * C2SModule.Sns.Login. The in-app and offerwall buttons work without login, and they are blocked
 * only while the login or purchase panel is open.
 */
using UnityEngine;
using MiniJSON;
using ZenriMex;

public class PlayFirstManager : FrizzleMonoBehaviour 
{
	#region declare
	public GameObject loginUI;
	public GameObject inappUI;
	public GameObject logoutObj;
	
	//Inapp Manager
	public GameObject inAppObj;
	/// <summary>
	/// Read by OnTouchHub to stop the login panel opening; the shown code never changes it from
	/// false.
	/// </summary>
	public bool isLogin = false;//로그인 체크용
	
	public UILabel uidLabel;
	public UILabel didLabel;
	public UILabel vidLabel;	
	
	private string image_url;
	private string image_url2;
	#endregion
	#region unity
	private void Start() 
	{
		// vid is passed as the uid argument, so the uid label shows the vid value.
		DisplayUid(CommonModuleDelegate.vid);

		// The cash label is found by tag, and the screen is left unchanged if the object or its
		// UILabel is missing.
		GameObject gameobj = GameObject.FindGameObjectWithTag("cash");
		
		if(null != gameobj)
		{
			CommonModuleDelegate.Log("cash object find");
			
			UILabel cashLabel = gameobj.GetComponent<UILabel>();			
			
			if(null != cashLabel)
			{
				CommonModuleDelegate.Log("cash label find : "+UserInfo.Instance.cash.ToString());
				cashLabel.text = UserInfo.Instance.cash.ToString();
			}
		}
	}	
	#endregion
	#region Util	
	private bool CheckOtherUIOpen()
	{
		if(inappUI.activeSelf || loginUI.activeSelf)
		{
			return true;
		}
		
		return false;
	}
	
	private void DisplayUid(string uid)
	{
		uidLabel.text = uid;
		vidLabel.text = CommonModuleDelegate.vid;	
		didLabel.text = CommonModuleDelegate.did;		
	}
	#endregion
	#region Inapp	
	private void OnTouchInapp()
	{
		if(false == CheckOtherUIOpen())
		{
			C2SModule.Error restoreError;
			if(!C2SModule.Inapp.Restore(null, out restoreError))
			{
				CommonModuleDelegate.Log(restoreError);
			}
			
			SetActiveUI(inappUI, true);
		}
	}
	#endregion	
	#region offerwall
	private void OnTouchOfferwall()
	{
		if(false == CheckOtherUIOpen())
		{
			C2SModule.Parameter par = new C2SModule.Parameter();
			par["type"] = "offerwall";
			C2SModule.Error error = null;			
			if(!C2SModule.Promotion.Show(par, out error))
			{
				CommonModuleDelegate.Log(error);			
			}	
		}
	}	
	#endregion	
	#region Login	
	private void OnTouchHub()
	{
		if(false == CheckOtherUIOpen() && false == this.isLogin)
		{
			SetActiveUI(loginUI, true);
		}
	}
	#endregion	
	#region Friend	
	private void OnTouchFriend()
	{
		// Friend and message buttons both go to OnTouchHub, so before login they only offer the
		// login panel.
		this.OnTouchHub();
	}
	#endregion	
	#region Msg	
	private void OnTouchMessage()
	{
		this.OnTouchHub();
	}	
	#endregion	
	#region Login / Logout	
	private void OnTouchLoginCancel()
	{
		if(loginUI.activeSelf)
		{
			SetActiveUI(loginUI, false);
		}
	}
	
	private void OnTouchLoginOk()
	{
		if(loginUI.activeSelf)
		{
			this.DisplayHubLogin();
		}
	}
	#endregion	
	#region called by others	
	private void DisplayHubLogin()
	{
		C2SModule.Error error;
		
        // A null parameter asks for a login with default options; the login panel stays open, and
        // a failure is only logged.
        if(!C2SModule.Sns.Login(null, out error))
        {
			CommonModuleDelegate.Log(error);
		}
	}
	
	private void OnTouchInappCancel()
	{
		SetActiveUI(inappUI, false);
	}
	
	private void OnTouchInappOk()
	{
		// Unlike the hub screen, this does not check that the purchase panel is open before buying
		// and closing it.
		C2SModule.Parameter arg = new C2SModule.Parameter();
		
		arg["pid"] = BuildInfo.GetInappPid(0);
		C2SModule.Error error;
		
		if(!C2SModule.Inapp.Purchase(arg, out error))
		{
			CommonModuleDelegate.Log(error);
		}
		
		SetActiveUI(inappUI, false);
	}

	#endregion	
	#region SetActiveUI 	
	private void SetActiveUI(GameObject uiObj, bool isActive)
	{
		uiObj.SetActive(isActive);
	}
	#endregion
}
