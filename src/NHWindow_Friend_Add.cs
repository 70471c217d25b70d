/*
 * Fills the add-friend view with two lists, pending invites and recommended friends, and pools one
 * prefab instance per entry in each grid. Awake requests the recommended list once, and
 * ReflashState rebuilds both lists on enable and on global events. Typing an ID and pressing
 * invite sends an invite request and refreshes when the server confirms the add.
 */
using ZenriMex;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NHWindow_Friend_Add : MonoBehaviour {
	public UIInput uiInput;
	public UIButton uiBtnInvite;
	public UIScrollView uiScvFriend;
	public UITable uiTableFriend;
	public UIGrid uiGridInvitedFriend;
	public UIGrid uiGridRecommandedFriend;
	public GameObject uiPrefabItem;

	/// <summary>
	/// Icon pools that mirror the invite dictionary and the recommended list; ReflashState grows
	/// and trims them to match.
	/// </summary>
	List<NHGUIItem_FriendAdd> invitedFriends = new List<NHGUIItem_FriendAdd>();
	List<NHGUIItem_FriendAdd> recommandedFriends = new List<NHGUIItem_FriendAdd>();

	void Awake() {
		if(uiBtnInvite != null) {
			uiBtnInvite.onClick.Set(OnSummitID);
		}

		RequestFriendList();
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

		// The dictionary keys are copied into an array so that entries can be addressed by index
		// in key order.
		ulong[] keys = new ulong[_friendlist.InviteToFriends.Count];
		_friendlist.InviteToFriends.Keys.CopyTo(keys, 0);

		if(invitedFriends.Count > 0) {
			// Destroys surplus icons from the end until the pool is no longer longer than the
			// invite list, e.g. 5 icons and 3 invites removes the last 2.
			while(invitedFriends.Count > keys.Length) {
				NGUITools.Destroy(invitedFriends[invitedFriends.Count - 1].gameObject);
				invitedFriends.Remove(invitedFriends[invitedFriends.Count - 1]);
			}
		}

		NHGUIItem_FriendAdd _newIcon = null;

		// Creates icons only for indexes the pool lacks, then rebinds every icon to its entry.
		for(byte i = 0; i < keys.Length; ++i) {
			if(invitedFriends.Count <= i) {
				_newIcon = (NGUITools.AddChild(uiGridInvitedFriend.gameObject, uiPrefabItem).GetComponent<NHGUIItem_FriendAdd>());
				invitedFriends.Add(_newIcon);
			} else {
				_newIcon = invitedFriends[i];
			}

			_newIcon.SetInvetedFriendInfo(_friendlist.InviteToFriends[keys[i]]);
		}

		List<RecommendFriend> recommendFriends = _friendlist.recommendFrinds;

		if(recommandedFriends.Count > 0) {
			// Trims the recommended pool from the end in the same way.
			while(recommandedFriends.Count > recommendFriends.Count) {
				NGUITools.Destroy(recommandedFriends[recommandedFriends.Count - 1].gameObject);
				recommandedFriends.Remove(recommandedFriends[recommandedFriends.Count - 1]);
			}
		}

		for(byte i = 0; i < recommendFriends.Count; ++i) {
			if(recommandedFriends.Count <= i) {
				_newIcon = (NGUITools.AddChild(uiGridRecommandedFriend.gameObject, uiPrefabItem).GetComponent<NHGUIItem_FriendAdd>());
				recommandedFriends.Add(_newIcon);
			} else {
				_newIcon = recommandedFriends[i];
			}

			_newIcon.SetRecommandedFriendInfo(recommendFriends[i]);
		}

		uiGridInvitedFriend.Reposition();
		uiGridRecommandedFriend.Reposition();
		uiTableFriend.Reposition();

		// On a full refresh, the scroll view also returns to the top.
		if(!_onlybody)
			uiScvFriend.ResetPosition();
	}

	/// <summary>
	/// Does nothing for an empty input. On the add-friend reply it refreshes and stops waiting; an
	/// error for this invite request also stops waiting; any other packet keeps the handler
	/// waiting.
	/// </summary>
	public void OnSummitID() {
		if(string.IsNullOrEmpty(uiInput.value))
			return;

		NHNet.Request("C2S_InviteFriend", uiInput.value)
			.OnReceived((SRFCID, parameters) => {
				if(SRFCID == S2CMethodPacketID._S2C_AddFriend) {
					ReflashState(true);

					return NHNet.eWait.Stop;
				} else if(SRFCID == S2CMethodPacketID._S2C_ErrCode) {
					var _p = parameters as NHAsyncServerCaller.Params_S2C_ErrCode;
					if(_p.C2SPacketID == (int)C2SMethodPacketID._C2S_InviteFriend) {
						return NHNet.eWait.Stop;
					}
				}

				return NHNet.eWait.Continue;
			});
	}

	/// <summary>
	/// LoadRecommendFriend runs first; the server request is sent only if that leaves the reload
	/// flag set, and the reply triggers a refresh.
	/// </summary>
	void RequestFriendList() {
		User _myUser = ArdorServer.MyUser;
		FriendList _friendlist = _myUser.friendlist;

		_friendlist.LoadRecommendFriend();

		if(_friendlist.isReLoadRecommendFriend) {
			NHNet.Request("C2S_RecommendFriendList")
				.OnReceived((SRFCID, parameters) => {
					if(SRFCID == S2CMethodPacketID._S2C_RecommendFriend) {
						ReflashState(true);

						return NHNet.eWait.Stop;
					}

					return NHNet.eWait.Continue;
				});
		}
	}
}
