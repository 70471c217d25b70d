/*
 * Top-level friend window that shows the tabbed friend views. The close button goes back, and a
 * second button opens the social module's friend-finding screen. When the window comes to the
 * front, the global town UI is put into friend mode.
 */
using ZenriMex;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NHWindow_Friend : NHGUIWindow {
	/// <summary>
	/// LIST aliases DEFAULT (0), so INVITE, REQUEST and ADD are 1, 2 and 3; the value indexes
	/// uitoggle.
	/// </summary>
	enum eTapType {
		DEFAULT = 0,
		LIST = DEFAULT,
		INVITE,
		REQUEST,
		ADD,
	}

	eTapType			tapType = eTapType.DEFAULT;

	public UIToggle[]	uitoggle;
	public UISprite[]	uiSprNewIndicate;
	public UIButton uiBtnHive;
        
	public UIButton uiBtnClose;

	protected void Awake() {
		base.Awake();

		if(uiBtnClose != null) {
			uiBtnClose.onClick.Set(OnBack);
		}
        if(uiBtnHive != null)
        {
            uiBtnHive.onClick.Set(OnHiveClick);
        }

	}

	public override void OnFrontTop(bool forward) {
		base.OnFrontTop(forward);

		NHTownUI_Global.SetGlobalUIState(NHTownUI_Global.eType.Friend);
	}

	/// <summary>
	/// Resets to the list tab, hides all new-indicators, selects the matching toggle, fires the
	/// enter-friend event trigger and fades the screen in.
	/// </summary>
	IEnumerator ShowWindow() {
		tapType = eTapType.DEFAULT;

		if(uiSprNewIndicate.Length > 0) {
			Array.ForEach(uiSprNewIndicate, x => x.cachedGameObject.SetActive(false));
		}

		if(uitoggle.Length > 0) {
			uitoggle[(int)tapType].value = true;
		}

		NHEventManager.Instance.CheckEvent(DataEvent.eTrigger.EnterFriend, null);
		NHLevelTransaction.FadeIn();

		yield break;
	}
		
	void ButtonEvent() {

	}

    /// <summary>
    /// Asks the social module to show its find_friends screen; on failure the returned error is
    /// logged.
    /// </summary>
    void OnHiveClick()
    {
        C2SModule.Parameter _param = new C2SModule.Parameter();
        _param["type"] = "find_friends";
        C2SModule.Error _err;
        if (!C2SModule.Sns.Show(_param, out _err))
        {
            NHMonoSingleton<NHHiveModule>.Instance.Log(_err);
        }

    }
}
