/*
 * Shows a friend-invite panel. Start anchors the background to the UI root and wires the close
 * button. SetInviteInfo activates the panel and plays its tweens, and ExitFunc rewinds them before
 * hiding it, so each opening replays from the start.
 */
using UnityEngine;

#region<< 2014-11-29 >>

public class TownFriendInvite : MonoBehaviour {
	
	public UIButton GoogleBtn;
	public UIButton FaceBookBtn;
	public UIButton SNSBtn;
	public UIButton CloseBtn;

	public UIWidget BackGround;

	private UITweener[] m_tweener;


	// Use this for initialization
	void Start () {
		// Without a state machine, the background keeps its own anchor.
		if (UIStateMachine.StaticUIMachine != null)
			BackGround.SetAnchor (UIStateMachine.StaticUIMachine.root.transform );

		EventDelegate.Set(CloseBtn.onClick, ExitFunc);
	}

	/// <summary>
	/// Tweens are started once the object is active, so the lookup finds them.
	/// </summary>
	public void SetInviteInfo() {
		gameObject.SetActive(true);
		TweenPlay();
	}

	private void ExitFunc() {
		TweenEnable();
		gameObject.SetActive(false);
	}

	private void TweenEnable() {
		if (m_tweener == null)
			m_tweener = GetComponentsInChildren<UITweener>();
		
		for (byte i = 0; i < m_tweener.Length; i++) {
			m_tweener[i].ResetToBeginning();
		}
	}
	
	private void TweenPlay() {
		if (m_tweener == null)
			m_tweener = GetComponentsInChildren<UITweener>();
		
		for (byte i = 0; i < m_tweener.Length; i++) {
			m_tweener[i].PlayForward();
		}
	}

}
#endregion<< 2014-11-27 >>
