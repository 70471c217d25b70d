/*
 * Runs the signed-in hub screen of a sample app, where each OnTouch handler calls one C2SModule
 * API (promotion, in-app purchase, SNS user, friends, post, push, message). Most handlers first
 * call CheckOtherUIOpen, so they do nothing while the in-app, friend, SNS or message panel is
 * showing. The flags showHubUser and showFBUser are set before FriendListLoad runs. They decide
 * which friend list is fetched, and MakeFriendObj reads them to colour each row and wire its
 * button. OnMsgHub or OnMsgFB stores a recipient in msgTarget and msgTarget2, and OnTouchMsgOK
 * later sends to that recipient.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;
using ZenriMex;

public class HubUserManager : FrizzleMonoBehaviour 
{
	#region declare	
	//Panel
	public GameObject inappUI;
	public GameObject friendUI;
	public GameObject fListBGUI;
	public GameObject fListContentUI;
	public GameObject snsUI;
	public GameObject snsMsgUI;
	public GameObject userUI;
	
	//Friend Manager
	public GameObject friendGrid;
	
	//Inapp Manager
	public GameObject inAppObj;
	
	public GameObject friendPref;
	public GameObject friendNamePref;
	
	public UILabel loginLabel;
	public UILabel uidLabel;
	public UILabel friendTitleLabel;
	public UILabel msgUserNameLabel;
	public UILabel msgTextLabel;	
	public UILabel didLabel;
	public UILabel vidLabel;
	public UILabel userInfoLabel;
	//Friend
	private bool showHubUser;
	private bool showFBUser;
	
	//Msg
	private bool isHubMsg;
	private bool isFBMsg;
	private string image_url;	
	private string image_url2;
	private string msgTarget;
	private string msgTarget2;
	#endregion
	
	#region unity
	private void Start() 
	{
		// The three id labels are copied from CommonModuleDelegate once, when the screen starts;
		// later changes to those values are not shown here.
		vidLabel.text = CommonModuleDelegate.vid;
		uidLabel.text = CommonModuleDelegate.uid;
		didLabel.text = CommonModuleDelegate.did;
		
		// Asks for a notice promotion on entry; a false return only logs the error and does not
		// stop the rest of Start.
		C2SModule.Parameter arg = new C2SModule.Parameter();
		arg["type"] = "notice";
		C2SModule.Error error = null;
		
		if(!C2SModule.Promotion.Show(arg, out error))
		{
			CommonModuleDelegate.Log(error);			
		}
		
		// The cash label is looked up by tag and is not a serialized field, so a scene with no
		// "cash" object or no UILabel on it is skipped quietly.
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
	
	#region Inapp	
	private void OnTouchInapp()
	{
		// Restore is called before the purchase panel opens, and the panel opens even when Restore
		// reports an error.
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
		// Same promotion call as in Start, but with type "offerwall"; no panel of this class is
		// opened.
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
		
	#region Hub	
	private void OnTouchHub()
	{
		if(false == CheckOtherUIOpen())
		{
			C2SModule.Parameter arg = new C2SModule.Parameter();
			arg["type"] = "home";			
			C2SModule.Error error = null;
			if(!C2SModule.Sns.Show(arg, out error))
			{
				CommonModuleDelegate.Log(error);
			}			
		}
	}
	#endregion
	
	#region terms
	private void OnTouchInfo()
	{
		if(false == CheckOtherUIOpen())
		{
			C2SModule.Parameter par = new C2SModule.Parameter();
			par["type"] = "terms";
			C2SModule.Error error = null;
			if(!C2SModule.Social.Show(par, out error))
			{
				CommonModuleDelegate.Log(error);
			}			
		}
	}	
	#endregion
	#region user
	/// <summary>
	/// My User의 정보를 보여줍니다.
	/// </summary>
	private void OnTouchUser()
    {
		// The user panel is not part of CheckOtherUIOpen, so it can open on top of nothing else
		// but does not block the other handlers.
		if(false == CheckOtherUIOpen())
		{
			if(false == CheckOtherUIOpen())
			{
				C2SModule.Parameter arg = new C2SModule.Parameter();
				C2SModule.Error error;
				if(!C2SModule.Sns.User(arg, out error, delegate(C2SModule.Parameter userArg, C2SModule.Error userError)
				{
					//이하 API 실행 결과 ( Success, Failed ) 에 대한 Callback 처리
					CommonModuleDelegate.Log(Json.Serialize(userArg));
					CommonModuleDelegate.Log(userError);
					if(null == userError)//유저의 정보를 가져오기에 성공했다면?	
					{
						// The panel is activated before its label text is set, and both happen
						// only when userError is null.
						SetActiveUI(userUI, true);
						
						//Label을 찾아옵니다.
						UILabel[] labels = userUI.GetComponentsInChildren<UILabel>();
						
						// The callback takes the first entry of "list" as the current user and
						// builds three lines from it; for vid "v1", nickName "abc" and alias "a"
						// the label reads "vid:v1\nNick Name:abc\nAlias:a\n".
						List<object> list = userArg["list"] as List<object>;
						
						Dictionary<string, object> MyUser = list[0] as Dictionary<string, object>;
						
						string SendVid = MyUser["vid"] as string;
						string SendNickName = MyUser["nickName"] as string;
						string SendAlias = MyUser["alias"] as string;
						
						string otherUserInfo = "vid:" + SendVid + "\nNick Name:" + SendNickName + "\nAlias:" + SendAlias + "\n";
						
						SetUserUI(otherUserInfo);	
					}					
				}))
				{
					CommonModuleDelegate.Log(error);
				}                                  
			}
		}    
    }
	
	// user 보여주는 UI 끄기
	private void OnTouchUserClose()
	{
		// Puts the label back to its placeholder text before hiding, so an old user's data is not
		// shown on the next open.
		SetUserUI("Your User info");
		SetActiveUI(userUI, false);
	}
	#endregion
	
	#region friend
	// 친구 리스트 UI 보여주기
	private void OnTouchFriend()
	{
		if(false == CheckOtherUIOpen())
		{
			// Both mode flags are false here (OnTouchFriendClose clears them), so FriendListLoad
			// takes the game-friends path.
			SetFriendUITitle("Your Friends");
			FriendListLoad();
		}
	}
	
	// 친구 리스트 UI 끄기
	private void OnTouchFriendClose()
	{
		// Nothing happens unless the friend panel is open; then all three friend panels are hidden
		// together.
		if(friendUI.activeSelf)
		{
			SetActiveUI(friendUI, false);
			SetActiveUI(fListBGUI, false);
			SetActiveUI(fListContentUI, false);
			
			// Removes every row that MakeFriendObj added under the grid, so the next load starts
			// from an empty list.
			for(int i= friendGrid.transform.childCount-1; i >= 0; i--)
			{
				Destroy(friendGrid.transform.GetChild(i).gameObject);
			}
			
			// Clearing both flags returns the next plain friend request to the game-friends list.
			showFBUser = false;
			showHubUser = false;
			// Resets the scroll view to its start; the clip offset of (0,-10) goes with this zero
			// position.
			fListContentUI.transform.localPosition = new Vector3(0,0,0);
			UIPanel panel = fListContentUI.GetComponent<UIPanel>();
			panel.clipOffset = new Vector2(0,-10);
		}			
	}
	#endregion
	#region msg
	private void OnTouchMessage()
	{
		if(false == CheckOtherUIOpen())
		{			
			SetActiveUI(snsUI, true);            
		}
	}
	#endregion
	
	#region Mercury
	
	private void OnTouchMercury()
	{
		if(false == CheckOtherUIOpen())
		{			
			C2SModule.Parameter par = new C2SModule.Parameter();
			par["type"] = "notice";
			par["forced"] = true;
			par["additionalInfo"] = "test_additional_info";
			C2SModule.Error error = null;			
			if(!C2SModule.Promotion.Show(par, out error))
			{
				CommonModuleDelegate.Log(error);			
			}			
		}
	}
	
	#endregion
	
	#region Friend	
	// 친구 리스트를 불러옵니다.
	//arg.List 가 없는경우 - Hub Friend
	//arg.List가 있는경우 - Hub Friend, FB Friend, Block Friend
	private void FriendListLoad()
	{
		// All three friend panels are shown before the request goes out, so the rows appear inside
		// visible panels when the callback adds them.
		SetActiveUI(friendUI, true);
		SetActiveUI(fListBGUI, true);
		SetActiveUI(fListContentUI, true);
		
		// Either SNS mode flag selects the "other" (not playing) list; with both false, friends
		// who play the game are loaded.
		if(showFBUser || showHubUser)
		{
			this.LoadGameNotPlayFriend();
		}
		else
		{
			this.LoadGamePlayFriend();
		}
	}
		
	private void LoadGameNotPlayFriend()
	{
		if(showHubUser)
		{
			C2SModule.Parameter arg = new C2SModule.Parameter();
			arg["type"] = "other";
			C2SModule.Error error;
			if(!C2SModule.Sns.Friends(arg, out error, delegate(C2SModule.Parameter arg1, C2SModule.Error error1)
			{
				CommonModuleDelegate.Log("api => C2SModule.Sns.Friends");
				CommonModuleDelegate.Log(Json.Serialize(arg1));
				CommonModuleDelegate.Log(error1);
				if(null == error1)//친구 리스트를 가져오기에 성공했다면?
				{                
					// Hub mode reads the "other" array, saves each entry as a HiveInvite in the
					// shared MyUser friend list, and then adds a row for it.
					List<object> others = arg1["other"] as List<object>;
					ZenriMex.User myUser = ZenriMex.ZenriMexMgr.MyUser;	
					
					foreach(Dictionary<string, object> other in others)
					{
						ZenriMex.FriendList.HiveInvite hive = new ZenriMex.FriendList.HiveInvite();
						hive.uid = other["uid"] as string;
						hive.vid = other["vid"] as string;
						hive.nickName = other["nickName"] as string;
						hive.alias = other["alias"] as string;
						hive.url = other["profileImageURL"] as string;					
						myUser.friendlist.HiveInviteAdd(hive);
						MakeFriendObj(other, null, null);
					}
					
					// After all invites are added, the friend screen is refreshed only if it is on
					// top of the UI state stack and showing the INVITE tab.
					Container_Friend muu = UIStateMachine.StackPeek().gameObject.GetComponent<Container_Friend>();
					if(muu != null && muu.m_eTap == Container_Friend.eFriendTap.INVITE)
						muu.InviteFriend.FriendInviteUpdate();
					
				}
			}))                                 
			{
				CommonModuleDelegate.Log(error);
			}       
		}
		else if(showFBUser)
		{	
			// Facebook mode sends the same request with service "facebook" and only builds rows;
			// nothing is stored in MyUser.
			C2SModule.Parameter arg = new C2SModule.Parameter();
			arg["service"] = "facebook";
			arg["type"] = "other";
			C2SModule.Error error;
			if(!C2SModule.Sns.Friends(arg, out error, delegate(C2SModule.Parameter arg1, C2SModule.Error error1)
			{
				CommonModuleDelegate.Log("api => C2SModule.Sns.Friends");
				CommonModuleDelegate.Log(Json.Serialize(arg1));
				CommonModuleDelegate.Log(error1);
				if(null == error1)//친구 리스트를 가져오기에 성공했다면?
				{
					List<object> others = arg1["other"] as List<object>;
					foreach(Dictionary<string, object> other in others)
					{                        
						MakeFriendObj(other, null, null);
					}					
				}
			}))                                 
			{
				CommonModuleDelegate.Log(error);
			}
		}
	}	
	
	//Hub에서 게임을 한사람들
	//이때 받아오는 정보는
	//nickName (없으면 string.Empty)
	//facebookId (받아온 리스트에 socialService : facebook와 같은 값이 있으면 'FB와 연동한 친구')
	//uid
	//vid
	//profileImageURL (iOS&Android Only)	
	private void LoadGamePlayFriend()
	{
		C2SModule.Parameter arg = new C2SModule.Parameter();
		arg["type"] = "game";
		C2SModule.Error error;
		if(!C2SModule.Sns.Friends(arg, out error, delegate(C2SModule.Parameter arg1, C2SModule.Error error1)
		{
			CommonModuleDelegate.Log("api => C2SModule.Sns.Friends");
			CommonModuleDelegate.Log(Json.Serialize(arg1));
			CommonModuleDelegate.Log(error1);
			if(null == error1)//친구 리스트를 가져오기에 성공했다면?
			{
				//arg["game"] 의 list에는
				//nickName (없으면 string.Empty)
				//facebookId (받아온 리스트에 socialService : facebook와 같은 값이 있으면 'FB와 연동한 친구')
				//uid
				//vid
				//profileImageURL (iOS&Android Only)	
				List<object> list = arg1["game"] as List<object>;
				
				CommonModuleDelegate.Log("====>>>> List count : "+list.Count);

				// cnt is raised before the check, so entries 1 to 50 get rows and the loop stops
				// on the 51st; a list of 120 shows 50 rows.
				int cnt = 0;
				
				foreach(Dictionary<string, object> data in list)
				{
					cnt++;
					
					if(cnt > 50)
						break;
					
					MakeFriendObj(data, null, null);
					
				}                
			}    
		}))                                 
		{
			CommonModuleDelegate.Log(error);
		}        		
	}
	
	private GameObject MakeFriendNameObj()
	{
		// Builds one row as a friendPref instance under the grid and a friendNamePref child
		// shifted 180 units left, both at unit scale. It returns the name child, which
		// MakeFriendObj expects to carry the UILabel.
		GameObject newFriend = Instantiate(friendPref, Vector3.zero, Quaternion.identity) as GameObject;
		
		newFriend.transform.parent = friendGrid.transform;
		newFriend.transform.localPosition = new Vector3(0,0,0);
		newFriend.transform.localScale = new Vector3(1f,1f,1f);
		GameObject newFriendName = Instantiate(friendNamePref, Vector3.zero, Quaternion.identity) as GameObject;
		newFriendName.transform.parent = newFriend.transform;
		newFriendName.transform.localPosition = new Vector3(-180,0,0);
		newFriendName.transform.localScale = new Vector3(1f,1f,1f);
		
		return newFriendName;
	}
	
	private void MakeFriendObj(Dictionary<string, object> friendJSON, string socialService, string socialServiceType)
	{		
		GameObject newFriendName = MakeFriendNameObj();
		
		// socialService and socialServiceType are not read; the mode flags decide how the row
		// behaves.
		FriendItem _friendItem = newFriendName.AddComponent<FriendItem>();
		UILabel fname = newFriendName.GetComponent<UILabel>();
		
		// In either SNS mode the name becomes a button that sends OnTouchFriendFB or
		// OnTouchFriendHub to its own object; rows in game-friends mode get no button.
		if(showFBUser)
		{
			//message여부 확인 용
			UIButtonMessage message = newFriendName.AddComponent<UIButtonMessage>();
			message.target = newFriendName.gameObject;
			message.functionName = "OnTouchFriendFB";
		}
		else if(showHubUser)
		{
			//message여부 확인 용
			UIButtonMessage message = newFriendName.AddComponent<UIButtonMessage>();
			message.target = newFriendName.gameObject;
			message.functionName = "OnTouchFriendHub";
		}
		if(showFBUser)
		{
			// In Facebook mode the facebookId is stored in the vid field, which OnMsgFB later
			// receives and sends as the facebookId.
			_friendItem.vid = friendJSON["facebookId"] as string;	
			fname.color = Color.blue;
		}
		else
		{
			_friendItem.vid = friendJSON["vid"] as string;		
			_friendItem.uid = friendJSON["uid"] as string;
			
			// In the other modes blue marks a friend whose entry has a facebookId and red one
			// without it; Facebook rows are always blue.
			if (friendJSON.ContainsKey("facebookId"))
			{
				fname.color = Color.blue;
			}			
			else
			{
				fname.color = Color.red;
			}
		}
				
		if (friendJSON.ContainsKey("nickName")) 
		{
			_friendItem.nickName = friendJSON["nickName"] as string;			
		}
		else
		{
			// A missing nickName gives an empty label and does not throw a missing-key error.
			_friendItem.nickName = string.Empty;
		}
		
		fname.text = _friendItem.nickName;		
		// The grid is laid out again after each row, so rows stack correctly however many arrive.
		friendGrid.GetComponent<UIGrid>().Reposition();
	}
	#endregion	
	#region Logout	
	public void Logout()
	{
		C2SModule.Error restoreError;
		// Logout here only calls Restore and logs a failure; it does not change any panel or flag.
		if(!C2SModule.Inapp.Restore(null, out restoreError))
		{
			CommonModuleDelegate.Log(restoreError);
		}
	}
	
	private void OnTouchInappCancel()
	{
		if(inappUI.activeSelf)
		{
			SetActiveUI(inappUI, false);
		}
	}
	
	private void OnTouchInappOk()
	{
		if(inappUI.activeSelf)
		{
			C2SModule.Parameter arg = new C2SModule.Parameter();
			
			// Buys the product id from BuildInfo.GetInappPid(0), then closes the panel whether or
			// not Purchase returned true.
			arg["pid"] = BuildInfo.GetInappPid(0);
			C2SModule.Error error;
			
			if(!C2SModule.Inapp.Purchase(arg, out error))
			{
				CommonModuleDelegate.Log(error);
			}
			
			SetActiveUI(inappUI, false);
		}
	}

	private void OnTouchLogout()
    {
		if(false == CheckOtherUIOpen())
		{
			Logout();
		}
    }	
	#endregion	
	#region Util	
	private bool CheckOtherUIOpen()
	{
		// userUI is not in this check, so only these four panels block other actions.
		if(inappUI.activeSelf || friendUI.activeSelf ||snsUI.activeSelf||snsMsgUI.activeSelf)
		{
			return true;
		}
		
		return false;
	}
	
	private void SetActiveUI(GameObject uiObj, bool isActive)
	{
		uiObj.SetActive(isActive);
	}
	
	private void SetUserUI(string title)
	{
		userInfoLabel.text = title;
	}
	
	private void SetFriendUITitle(string title)
	{
		friendTitleLabel.text = title;
	}
    #endregion	
	#region Sns Manager	
	private void OnTouchSnsHub()
	{
		if(snsUI.activeSelf)
		{           
			// The flags must be set before FriendListLoad, which reads them; the SNS menu is
			// closed first so that CheckOtherUIOpen does not count it as open.
			showHubUser = true;
			showFBUser = false;
			SetFriendUITitle("Choose Hub Friend");
			OnTouchSnsClose();
	        FriendListLoad();
		}
	}	
	// Facebook계정 연동 친구 메시지 보내기
	private void OnTouchSnsFacebook()
	{
		if(snsUI.activeSelf)
		{
			showHubUser = false;
			showFBUser = true;
			SetFriendUITitle("Choose FB Friend");
			OnTouchSnsClose();
	        FriendListLoad();
		}
	}
	
	#region Post
	private void OnTouchSnsGoogleplus()
	{
		if(snsUI.activeSelf)
		{
			// 게시는 Callback이 없습니다. 실패시 Exception이 날아옵니다.
			C2SModule.Parameter arg = new C2SModule.Parameter();
	        // Posting has no callback; a false return only logs the error, and the menu closes
	        // either way.
	        arg["service"] = "googleplus";
	        arg["message"] = "<Platform Sample App> message Test";
	        C2SModule.Error error;
	        if(!C2SModule.Sns.Post(arg, out error))
			{
				CommonModuleDelegate.Log(error);
			}
	        
	        OnTouchSnsClose();
		}
	}
	
	// 현재 테스트가 불가능
	private void OnTouchSnsSinaweibo()
	{
		if(snsUI.activeSelf)
		{
			OnTouchSnsClose();
		}
	}
	
	private void OnTouchSnsPush()
	{
		if(snsUI.activeSelf)
		{
			C2SModule.Parameter arg = new C2SModule.Parameter();
	        // Registers one push with the listed fields; unlike the post handlers, this one leaves
	        // the SNS menu open.
	        arg["pushId"]  = 11111;
	        arg["title"] = "I'mTitle";
	        arg["message"] = "&lt;Platform Sample App&gt; Test Msg";
	        arg["ticker"] = "that's Ticker";
	        arg["type"] = "bar";
	        arg["icon"] = string.Empty;
	        arg["sound"] = string.Empty;
	        arg["active"] = "app";
	        arg["after"] = (long)5;
	        C2SModule.Error error;
	        if(!C2SModule.Push.Register(arg, out error))
			{
				CommonModuleDelegate.Log(error);
			}
		}
	}
	
	// 창 끄기
	private void OnTouchSnsClose()
	{
		if(snsUI.activeSelf)
		{
			SetActiveUI(snsUI, false);
		}
	}
	#endregion
	#region Sns Msg	
	//메시지 보내기
	private void OnTouchMsgOK()
	{
		if(snsMsgUI.activeSelf)
		{
			// A Hub message goes to the stored vid and uid, and a Facebook message to the stored
			// facebookId; with neither flag set, nothing is sent.
			if(isHubMsg)
			{
				C2SModule.Parameter arg = new C2SModule.Parameter();
		        arg["vid"] = msgTarget;
				arg["uid"] = msgTarget2;
		        arg["message"] = "&lt;Platform Sample App&gt;Message Test";				

				C2SModule.Error error;
		        if(!C2SModule.Sns.Message(arg, out error,
		                delegate(C2SModule.Parameter arg1, C2SModule.Error error1)
		                {
		                    CommonModuleDelegate.Log("api => C2SModule.Sns.Message");
		                    CommonModuleDelegate.Log(Json.Serialize(arg1));
		                    CommonModuleDelegate.Log(error1);
		                    // The callback also closes the message panel, but the panel is already
		                    // hidden by the lines after the call, so this only matters if it runs
		                    // first.
		                    OnTouchMsgClose();
		                }))
				{
					CommonModuleDelegate.Log(error);
				}	
			}
			else if(isFBMsg)
			{
				C2SModule.Parameter arg = new C2SModule.Parameter();
		        arg["service"] = "facebook";
		        arg["facebookId"] = msgTarget;
		        arg["message"] = "&lt;Platform Sample App&gt;Message Test";

				C2SModule.Error error;
		        if(!C2SModule.Sns.Message(arg, out error,
		                delegate(C2SModule.Parameter arg1, C2SModule.Error error1)
		                {
		                    CommonModuleDelegate.Log("api => C2SModule.Sns.Message");
		                    CommonModuleDelegate.Log(Json.Serialize(arg1));
		                    CommonModuleDelegate.Log(error1);
		                    OnTouchMsgClose();
		                }))
				{
					CommonModuleDelegate.Log(error);
				}    
			}
			
			// Both flags and the panel are reset right after the request is sent, not when its
			// callback arrives.
			isHubMsg = false;
			isFBMsg = false;
			
			SetActiveUI(snsMsgUI, false);
		}
	}
	
	// 창 끄기
	private void OnTouchMsgClose()
	{
		if(snsMsgUI.activeSelf)
		{
			SetActiveUI(snsMsgUI, false);
			isHubMsg = false;
			isFBMsg = false;
		}
	}
	
	// Hub Msg버튼 클릭시 Message에 Call하던 함수 Onclick Event로 변경
	public void OnMsgHub(string vid, string uid, string nickName)
	{
		// Sets the Hub mode and records the recipient that OnTouchMsgOK will use, then shows the
		// message panel.
		isHubMsg = true;
		isFBMsg = false;
	
		msgUserNameLabel.text = "Hub TO : " + nickName;	
		msgTarget = vid;
		msgTarget2 = uid;
		
		SetActiveUI(snsMsgUI, true);
	}
	// FB Msg버튼 클릭시 Message에 Call하던 함수 Onclick Event로 변경		
	public void OnMsgFB(string vid, string uid, string nickName)
	{			
		isHubMsg = false;
		isFBMsg = true;
		
		// The vid argument holds the facebookId for Facebook rows (see MakeFriendObj), so
		// msgTarget becomes the facebookId used in OnTouchMsgOK.
		msgTarget = vid;
		msgTarget2 = uid;
		msgUserNameLabel.text = "Facebook TO : " + nickName;
		
		SetActiveUI(snsMsgUI, true);
	}
	
	#endregion
	#endregion
}
