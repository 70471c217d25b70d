/*
 * Fills the invite view: a pooled list of social-network friends, the count of invites sent, and
 * reward rows from the invite reward tables. Awake asks the social module for friends only when
 * none are cached yet and then fills the reward labels. ReflashState runs on enable and on global
 * events. The button opens the social module's user screen.
 */
using ZenriMex;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NHWindow_Friend_Invite : MonoBehaviour {
	[Serializable]
	public struct RewardSet {
		public UILabel uiLabCount;
		public UILabel uiLabReward;
	}

	public GameObject uiPrefabItem;
	public UIButton uiBtnFacebook;
	public UIScrollView uiScvFriend;
	public UIGrid uiGridFriend;
	public UILabel uiLabInviteCount;
	public RewardSet[] rewardSets;

	List<NHGUIItem_FriendInvite> hiveFriends = new List<NHGUIItem_FriendInvite>();

	void Awake() {
		if(uiBtnFacebook != null) {
			uiBtnFacebook.onClick.Set(OnFaceBookInvite);
		}

		RequestRecommendedHiveFriend();
		SetReward();
	}

	void OnEnable() {
		NHGlobalEvent.Add(ReflashState);
		ReflashState(false);
	}

	void OnDisable() {
		NHGlobalEvent.Remove(ReflashState);
	}

	void ReflashState(bool _onlybody) {
		User _myUser = ArdorServer.MyUser;
		FriendList _friendlist = _myUser.friendlist;
		// Shows the number of invites already sent.
		uiLabInviteCount.text = _myUser.friendlist.m_SNSInviteCount.ToString();
		if(hiveFriends.Count > 0) {
			// Trims surplus icons from the end, then creates or rebinds one icon per cached
			// friend.
			while(hiveFriends.Count > _friendlist.HiveInvitedFriend.Count) {
				NGUITools.Destroy(hiveFriends[hiveFriends.Count - 1].gameObject);
				hiveFriends.Remove(hiveFriends[hiveFriends.Count - 1]);
			}
		}

		NHGUIItem_FriendInvite _newIcon = null;

		for(byte i = 0; i < _friendlist.HiveInvitedFriend.Count; ++i) {
			if(hiveFriends.Count <= i) {
				_newIcon = (NGUITools.AddChild(uiGridFriend.gameObject, uiPrefabItem).GetComponent<NHGUIItem_FriendInvite>());
				hiveFriends.Add(_newIcon);
			} else {
				_newIcon = hiveFriends[i];
			}

			_newIcon.SetFriendInfo(_friendlist.HiveInvitedFriend[i]);
		}

		uiGridFriend.Reposition();

		if(!_onlybody)
			uiScvFriend.ResetPosition();
	}

	void RequestRecommendedHiveFriend() {
		User _myUser = ArdorServer.MyUser;
		FriendList _friendlist = _myUser.friendlist;

        // Asks for the full friend list only when the cache is empty; failures are logged.
        if (_myUser.friendlist.HiveInvitedFriend.Count <= 0 )
        {
            C2SModule.Error _err;
            C2SModule.Parameter _param = new C2SModule.Parameter();
            _param["type"] = "all";
            if (!C2SModule.Sns.Friends( _param ,out _err))
            {
                NHMonoSingleton<NHHiveModule>.Instance.Log(_err);
            }
        }
	}

	/// <summary>
	/// Row i reads invite reward entry i + 1, so row 0 uses entry 1. _id holds Invite_FR_CNT, which
	/// is formatted into the reward text, and _cnt holds Invite_RWD, used as the reward-list key
	/// whose RWD_VL fills the count label.
	/// </summary>
	void SetReward() {
		for(byte i = 0; i < rewardSets.Length; ++i) {
			DataInviteRWD _data = TableData<TableInviteRWD, DataInviteRWD>.Instance.Find(i + 1);
            int _id = 0, _cnt = 0;
            _id = _data.Invite_FR_CNT;
			_cnt = _data.Invite_RWD;

			NHCommonUtils.sb.Length = 0;
			NHCommonUtils.sb.AppendFormat(TextLoader.Get(eCommon.FRIEND_INVITE_REWARD), _id);
			rewardSets[i].uiLabReward.text = NHCommonUtils.sb.ToString();

			DataRWDList _rwddata = TableData<TableRWDList, DataRWDList>.Instance.Find(_cnt);
			// If no reward-list entry exists, the count label keeps its existing text.
			if(_rwddata == null) {
				continue;
			}

			rewardSets[i].uiLabCount.text = _rwddata.RWD_VL.ToString();
		}
	}

	void OnFaceBookInvite() {
		C2SModule.Error _err;
		C2SModule.Parameter _param = new C2SModule.Parameter();
		// Asks the social module to open its user screen for the facebook type and logs the error
		// on failure.
		_param["type"] = "facebook";
		if(!C2SModule.Sns.User(_param,out _err))
		{
			NHMonoSingleton<NHHiveModule>.Instance.Log(_err);
		}
	}
}
