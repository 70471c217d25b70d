/*
 * One entry in the friend grid. SetItem stores its index and hides its highlight, and an NGUI
 * click on it calls clickFunc with that index.
 */
using UnityEngine;

#region<< 2014-11-29 >>

public class TownFriendItem : MonoBehaviour {

	public enum eFriendState {
		OnLine = 0,
		OffLine,
		Invite,
	}

	public delegate void VoidFunc(int idx);
	public UISprite FriendIcon;
	public UILabel FriendName;
	public UILabel FriendInfo;
	
	public UISprite Select;
	public VoidFunc clickFunc;
	/// <summary>
	/// -1 until SetItem assigns it.
	/// </summary>
	public int idx = -1;


	public void SetItem(eFriendState state, int id) {
		
		idx = id;
		
		switch (state) {
			case eFriendState.OnLine :
			break;
			
			case eFriendState.OffLine :
			break;
			
			case eFriendState.Invite :
				break;
		}

		Select.gameObject.SetActive(false);
	}

	private void OnClick() {

		if (clickFunc != null) clickFunc(idx);
	}
}
#endregion<< 2014-11-29 >>
