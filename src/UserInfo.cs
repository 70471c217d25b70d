using UnityEngine;

public class UserInfo
{
	/// <summary>
	/// The instance is created when the class is first used and lives across all scenes.
	/// </summary>
	private static UserInfo _instance = new UserInfo();
	public static UserInfo Instance
	    {
	        get
	        {
	            return _instance; ;
	        }
	    }
	// UserInfo가 Singleton class
	// 다른 모든 scene에서 사용가능한 객체가 되는 것
	public int cash = 0;			//cash (  현재 보유한 cash량 )
	public bool isLogOut;
	public bool isGuset;
}
